/*
 * Keeps the signed-in user's profile, agency links, badge counts, signature ids, passcode and UI
 * preferences in the device's persistent key-value store, with one string key per static property.
 * Every getter and setter goes straight through AppSettings to CrossSettings.Current, and nothing
 * is cached here, so each read hits storage, each write is kept at once, and values survive app
 * restarts. A key that was never written reads back as the default passed in its getter, such as
 * "", false, 0, "en" or "1". LockPassword is the only getter that can also write, and
 * ClearAllValues wipes every key except DeviceToken.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Garsania.LocalDB
{
    /// <summary>
    /// Application Settings- Used to store user data locally
    /// </summary>
    public class Settings
    {
        /// This will be used to from any instance to get/addUpdate the settings
        private static ISettings AppSettings
        {
            get
            {
                // The store is fetched on every access rather than kept in a field, so every
                // property reads and writes through whatever CrossSettings.Current returns at call
                // time.
                return CrossSettings.Current;
            }
        }

        public static string EmployeUUID
        {
            get
            {
                // What is stored is the key string, not the property name, so changing the string
                // leaves any value saved under the old key unread, and this getter returns ""
                // again.
                return AppSettings.GetValueOrDefault("EmployeUUID", "");
            }
            set
            {
                // Each setter writes immediately, so there is no separate save step to call after
                // a batch of assignments.
                AppSettings.AddOrUpdateValue("EmployeUUID", value);
            }
        }

        public static string MobilePhone
        {
            get
            {
                // Some keys are lowerCamel ("mobilePhone", "address", "city"), while most match
                // the property name. Each key must stay unique across the class, or two properties
                // would overwrite each other.
                return AppSettings.GetValueOrDefault("mobilePhone", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("mobilePhone", value);
            }
        }

        public static string Address
        {
            get
            {
                return AppSettings.GetValueOrDefault("address", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("address", value);
            }
        }


        public static string AddressLine
        {
            get
            {
                return AppSettings.GetValueOrDefault("addressLine", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("addressLine", value);
            }
        }

        public static string City
        {
            get
            {
                return AppSettings.GetValueOrDefault("city", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("city", value);
            }
        }

        public static string State
        {
            get
            {
                return AppSettings.GetValueOrDefault("state", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("state", value);
            }
        }

        public static string PostalCode
        {
            get
            {
                return AppSettings.GetValueOrDefault("postalCode", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("postalCode", value);
            }
        }

        /// <summary>
        /// Stored as its SHA-256 hash under its own key, so readers compare a typed passcode
        /// through HashLockPassword. A passcode saved in plain text by an earlier version is hashed
        /// on first read. ClearAllValues removes it on logout along with the rest of the user data.
        /// </summary>
        public static string LockPassword
        {
            get
            {
                // An unset passcode comes back as "" and skips the block below.
                var stored = AppSettings.GetValueOrDefault("LockPassword", "");
                // A hash from HashLockPassword is 64 characters long, so any other non-empty
                // length marks a value that is not yet in that form.
                if (!string.IsNullOrEmpty(stored) && stored.Length != 64)
                {
                    stored = HashLockPassword(stored);
                    // The hash is written back, so later reads find 64 characters and return at
                    // once. This is the one getter that changes storage as a side effect.
                    AppSettings.AddOrUpdateValue("LockPassword", stored);
                }
                return stored;
            }
            set
            {
                // Callers assign the typed passcode, not a hash, because assigning a value that is
                // already a hash would hash it a second time.
                AppSettings.AddOrUpdateValue("LockPassword", HashLockPassword(value));
            }
        }

        /// <summary>
        /// The stored form of a passcode: "" and null stay as they are, so an unset passcode still
        /// reads back empty.
        /// </summary>
        public static string HashLockPassword(string passcode)
        {
            if (string.IsNullOrEmpty(passcode))
            {
                // Returning before hashing keeps "" at length 0, so the getter's non-empty check
                // passes it through as unset.
                return passcode;
            }
            // SHA256.Create returns a disposable hasher, so a fresh one is made and disposed on
            // each call, and the method keeps no state between calls.
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                // The passcode's UTF-8 bytes hash to 32 bytes. BitConverter.ToString renders them
                // as uppercase hex pairs joined by dashes, which is 32 × 3 − 1 = 95 characters.
                // Removing the dashes leaves 64 uppercase hex characters, which is the length the
                // getter tests for. A typed passcode must go through this same method, not another
                // hex encoder, to produce a string equal to the stored one.
                return System.BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(passcode))).Replace("-", "");
            }
        }

        /// <summary>
        /// This is the one value that ClearAllValues reads first and writes back after wiping the
        /// store, so it outlives logout. If it was unset, the clear leaves it stored as "".
        /// </summary>
        public static string DeviceToken
        {
            get
            {
                return AppSettings.GetValueOrDefault("DeviceToken", "");
            }
            set
            {
                // Storing "" and never storing at all both read back as "" through the getter.
                AppSettings.AddOrUpdateValue("DeviceToken", value);
            }
        }

        public static string ProfileImage
        {
            get
            {
                return AppSettings.GetValueOrDefault("ProfileImage", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("ProfileImage", value);
            }
        }

        public static string Name
        {
            get
            {
                return AppSettings.GetValueOrDefault("Name", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("Name", value);
            }
        }


        public static string SessionId
        {
            get
            {
                return AppSettings.GetValueOrDefault("SessionId", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("SessionId", value);
            }
        }

        public static bool hasEnteredAgency
        {
            get
            {
                // Flags use the bool overload of GetValueOrDefault, which is picked by the false
                // default. They read false until first set and again after ClearAllValues.
                return AppSettings.GetValueOrDefault("hasEnteredAgency", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("hasEnteredAgency", value);
            }
        }

        public static bool isAgencyConnected
        {
            get
            {
                return AppSettings.GetValueOrDefault("isAgencyConnected", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("isAgencyConnected", value);
            }
        }

        public static string Email
        {
            get
            {
                return AppSettings.GetValueOrDefault("Email", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("Email", value);
            }
        }

        public static bool isEmailVerified
        {
            get
            {
                return AppSettings.GetValueOrDefault("isEmailVerified", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("isEmailVerified", value);
            }
        }

        public static int messageBadge
        {
            get
            {
                // Badge counters are plain ints that default to 0. This class does no incrementing
                // or bounds checking, so callers read the value, adjust it and assign it back.
                return AppSettings.GetValueOrDefault("messageBadge", 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue("messageBadge", value);
            }
        }

        public static int badgeCount
        {
            get
            {
                return AppSettings.GetValueOrDefault("badgeCount", 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue("badgeCount", value);
            }
        }

        public static string Latitute
        {
            get
            {
                // Coordinates are kept as strings rather than numbers, so callers parse and format
                // them. An unset value reads as "".
                return AppSettings.GetValueOrDefault("Latitute", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("Latitute", value);
            }
        }

        public static string Longitute
        {
            get
            {
                return AppSettings.GetValueOrDefault("Longitute", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("Longitute", value);
            }
        }


        public static string ClientSign
        {
            get
            {
                return AppSettings.GetValueOrDefault("ClientSign", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("ClientSign", value);
            }
        }


        public static string Cl_Sign_Id
        {
            get
            {
                // The signature and its id sit under separate keys, so assigning one leaves the
                // other unchanged.
                return AppSettings.GetValueOrDefault("Cl_Sign_Id", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("Cl_Sign_Id", value);
            }
        }

        public static string Cl_Voice_Id
        {
            get
            {
                return AppSettings.GetValueOrDefault("Cl_Voice_Id", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("Cl_Voice_Id", value);
            }
        }


        public static string CaregiverSign
        {
            get
            {
                return AppSettings.GetValueOrDefault("CaregiverSign", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("CaregiverSign", value);
            }
        }

        public static string Cg_Sign_Id
        {
            get
            {
                return AppSettings.GetValueOrDefault("Cg_Sign_Id", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("Cg_Sign_Id", value);
            }
        }

        public static int notificationId
        {
            get
            {
                return AppSettings.GetValueOrDefault("notificationId", 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue("notificationId", value);
            }
        }

        public static string VoiceRecordURL
        {
            get
            {
                return AppSettings.GetValueOrDefault("VoiceRecordURL", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("VoiceRecordURL", value);
            }
        }


        public static string SelectedLanguage
        {
            get
            {
                // The fallback is "en" rather than "", so a fresh install or a cleared store still
                // yields a usable language code.
                return AppSettings.GetValueOrDefault("SelectedLanguage", "en");
            }
            set
            {
                AppSettings.AddOrUpdateValue("SelectedLanguage", value);
            }
        }

        /// <summary>
        /// contactUUID (and, below, the name) of the agency last shown on MyCareCircle; null until
        /// one is saved.
        /// </summary>
        public static string LastSelectedAgency
        {
            get
            {
                // Null is passed as the default, so callers must handle null here, unlike most
                // string settings in this class, which fall back to "".
                return AppSettings.GetValueOrDefault("LastSelectedAgency", null);
            }
            set
            {
                AppSettings.AddOrUpdateValue("LastSelectedAgency", value);
            }
        }

        public static string LastSelectedName
        {
            get
            {
                // This also defaults to null. It lives under its own key, so it and
                // LastSelectedAgency are written separately and can disagree if only one is
                // assigned.
                return AppSettings.GetValueOrDefault("LastSelectedName", null);
            }
            set
            {
                AppSettings.AddOrUpdateValue("LastSelectedName", value);
            }
        }

        /// <summary>
        /// Push player id of this device (ILatestVersion.GetPlayerId).
        /// </summary>
        public static string PlayerId
        {
            get
            {
                return AppSettings.GetValueOrDefault("PlayerId", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("PlayerId", value);
            }
        }

        /// <summary>
        /// Font family of the care hub labels; empty means the platform font.
        /// </summary>
        public static string amFontFamily
        {
            get
            {
                // The value is returned exactly as stored, with no check that the named font
                // exists.
                return AppSettings.GetValueOrDefault("amFontFamily", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("amFontFamily", value);
            }
        }

        public static bool IsFirstVisit
        {
            get
            {
                // This reads false both on a fresh install and after ClearAllValues, so it is true
                // only once some caller has assigned true.
                return AppSettings.GetValueOrDefault("IsFirstVisit", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsFirstVisit", value);
            }
        }

        public static bool IsFirstVisitOnCircle
        {
            get
            {
                return AppSettings.GetValueOrDefault("IsFirstVisitOnCircle", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsFirstVisitOnCircle", value);
            }
        }

        public static string CGWorkFor
        {
            get
            {
                return AppSettings.GetValueOrDefault("CGWorkFor", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("CGWorkFor", value);
            }
        }

        public static string CoronaSymptoms
        {
            get
            {
                return AppSettings.GetValueOrDefault("CoronaSymptoms", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("CoronaSymptoms", value);
            }
        }

        public static string UserType
        {
            get
            {
                return AppSettings.GetValueOrDefault("UserType", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("UserType", value);
            }
        }

        /// <summary>
        /// Country calling code shown on the login page, without the "+".
        /// </summary>
        public static string MobilityCountryCode
        {
            get
            {
                // The fallback is "1" rather than "", so an unset or cleared store still yields a
                // calling code.
                return AppSettings.GetValueOrDefault("MobilityCountryCode", "1");
            }
            set
            {
                AppSettings.AddOrUpdateValue("MobilityCountryCode", value);
            }
        }

        public static int indexOfClient
        {
            get
            {
                // An unset index reads 0, which cannot be told apart from a stored 0.
                return AppSettings.GetValueOrDefault("indexOfClient", 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue("indexOfClient", value);
            }
        }


        public static string CareClientId
        {
            get
            {
                return AppSettings.GetValueOrDefault("CareClientId", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("CareClientId", value);
            }
        }


        public static string FirstName
        {
            get
            {
                return AppSettings.GetValueOrDefault("FirstName", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("FirstName", value);
            }
        }

        public static string LastName
        {
            get
            {
                return AppSettings.GetValueOrDefault("LastName", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("LastName", value);
            }
        }

        public static string ClientName
        {
            get
            {
                return AppSettings.GetValueOrDefault("ClientName", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("ClientName", value);
            }
        }

        public static string ClientMobileNo
        {
            get
            {
                return AppSettings.GetValueOrDefault("ClientMobileNo", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("ClientMobileNo", value);
            }
        }

        public static string ClientEmail
        {
            get
            {
                return AppSettings.GetValueOrDefault("ClientEmail", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("ClientEmail", value);
            }
        }

        public static bool IsAppRating
        {
            get
            {
                return AppSettings.GetValueOrDefault("IsAppRating", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsAppRating", value);
            }
        }

        public static bool IsChatBotRating
        {
            get
            {
                return AppSettings.GetValueOrDefault("IsChatBotRating", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsChatBotRating", value);
            }
        }



        public static bool isClientProfileDone
        {
            get
            {
                return AppSettings.GetValueOrDefault("isClientProfileDone", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("isClientProfileDone", value);
            }
        }

        public static bool IsFirstTimeUser
        {
            get
            {
                return AppSettings.GetValueOrDefault("IsFirstTimeUser", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsFirstTimeUser", value);
            }
        }


        public static string PasscodeType
        {
            get
            {
                // This is stored separately from LockPassword and untouched by its hashing, and
                // the class does not tie the two together.
                return AppSettings.GetValueOrDefault("PasscodeType", "");
            }
            set
            {
                AppSettings.AddOrUpdateValue("PasscodeType", value);
            }
        }

        public static bool IsMobileConnected
        {
            get
            {
                return AppSettings.GetValueOrDefault("IsMobileConnected", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsMobileConnected", value);
            }
        }


        /// <summary>
        /// Performing logout activity should call this method to 
        /// reset all the existing values in the local setting
        /// </summary> 
        public static void ClearAllValues()
        {
            //Storing our devicetoken temporary as we have flushed whole user related data   
            string strDeviceToken = DeviceToken;

            //Flushing User Data   
            AppSettings.Clear();

            //Restoring our DeviceToken from tempStore  
            DeviceToken = strDeviceToken;

        }
    }
}
