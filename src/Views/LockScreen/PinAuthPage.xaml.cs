/*
 * Locks the app behind a keypad passcode or device biometrics, and on success replaces the
 * application's root page with a screen chosen by user type and stored flags. Keypad taps append
 * digits to the passcode field. When the entry's text changes and at least four digits are held,
 * checkValidate hashes them and compares the result with the stored lock password. A biometric
 * success in CheckPasscode goes to MoveNext, which holds nearly the same routing. For client users
 * each constructor also starts an agency request without waiting on it, and that request refreshes
 * the shared agency list and the selected client's details in Settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Care_Cruiser.Home;
using Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.OnBoarding;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.LockScreen
{
    public partial class PinAuthPage : ContentPage
    {
        private string passcode = "";
        /// <summary>
        /// Backing store for Command, with a null default and one-way binding from the source to
        /// the page.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(PinAuthPage), null, BindingMode.OneWay);
        private Stack<string> codes;
        /// <summary>
        /// Static, so every instance shares it. The static constructor starts it false, each
        /// instance constructor sets it true, and checkValidate clears it before comparing the
        /// passcode, whether or not the code matches.
        /// </summary>
        public static bool isLocked;
        // Colours of the keypad, set once in the static constructor
        public static Color ColorPrimary, ColorTextAccent, ColorTextSecondary;
        /// <summary>
        /// Routing hint read by MoveNext and checkValidate. For clients, any non-blank value other
        /// than "new" goes straight to Cruiser_Home. For caregivers, any non-blank value skips the
        /// Shift_Summaries branch.
        /// </summary>
        private string typeOf = "";

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        static PinAuthPage()
        {
            ColorPrimary = Color.FromHex("3574FA");
            ColorTextAccent = Color.FromHex("384951");
            ColorTextSecondary = Color.FromHex("b2b2b2");
            isLocked = false;
        }

        /// <summary>
        /// For clients the agency request is started without awaiting, so the page is built at once
        /// while the request runs, and its exceptions are caught inside that method.
        /// </summary>
        public PinAuthPage()
        {
            InitializeComponent();
            if (Settings.UserType.Equals("Client"))
            {
                CallGetClients_ConnectedAgencies();
            }
            NavigationPage.SetHasNavigationBar(this, false);
            if (AppInfo.RequestedTheme == AppTheme.Dark)
            {
                entryPasscode.BackgroundColor = Color.Black;
                entryPasscode.TextColor = Color.White;
            }
            isLocked = true;
            // Capacity hint of six; the stack still grows past that if more are pushed.
            codes = new Stack<string>(6);
            if (Device.RuntimePlatform == "Android")
            {
                entryPasscode.FontSize = 100d;
                return;
            }
            entryPasscode.FontSize = 60d;
        }

        /// <summary>
        /// Same setup as the parameterless constructor, plus the routing hint; isLocked is set true
        /// only after the other steps.
        /// </summary>
        public PinAuthPage(string typeOf)
        {
            InitializeComponent();
            if (Settings.UserType.Equals("Client"))
            {
                CallGetClients_ConnectedAgencies();
            }
            this.typeOf = typeOf;
            if (AppInfo.RequestedTheme == AppTheme.Dark)
            {
                entryPasscode.BackgroundColor = Color.Black;
                entryPasscode.TextColor = Color.White;
            }
            NavigationPage.SetHasNavigationBar(this, false);
            if (Device.RuntimePlatform == "Android")
            {
                entryPasscode.FontSize = 100d;
            }
            else
            {
                entryPasscode.FontSize = 60d;
            }
            isLocked = true;
        }

        /// <summary>
        /// Assigning MainPage replaces the whole root rather than pushing, so the lock page and any
        /// earlier stack are dropped.
        /// </summary>
        private static void SetMainPage(Page page)
        {
            NavigationPage navigationPage = new NavigationPage(page);
            navigationPage.BarBackgroundColor = Color.FromHex("#393f4d");
            navigationPage.BarTextColor = Color.White;
            Application.Current.MainPage = navigationPage;
        }

        /// <summary>
        /// Sends an "Exception" event to Segment keyed by the stored mobile phone, carrying the
        /// email, stack trace, message and the caller label passed in.
        /// </summary>
        private static void TrackException(Exception ex, string exceptionClass)
        {
            Properties properties = new Properties
            {
                { "User Email", Settings.Email },
                { "Exception ", ex.StackTrace },
                { "Exception Message", ex.Message },
                { "Exception Class", exceptionClass }
            };
            Analytics.Client.Track(Settings.MobilePhone, "Exception", properties);
        }

        /// <summary>
        /// async void, so callers cannot await it, and exceptions from the awaited fingerprint
        /// calls land in the catch below.
        /// </summary>
        private async void CheckPasscode()
        {
            try
            {
                // The false argument asks only whether biometrics are usable, without allowing a
                // fallback to the device credential.
                if (await CrossFingerprint.Current.IsAvailableAsync(false))
                {
                    FingerprintAuthenticationResult result = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration("Heads up!", "I would like to use your biometric, please!"));
                    if (result.Authenticated)
                    {
                        MoveNext();
                    }
                    else
                    {
                        // A failed or cancelled scan calls this method again, which rechecks
                        // availability and shows the prompt anew. The cycle ends only on success,
                        // on biometrics becoming unavailable, or on an exception.
                        CheckPasscode();
                    }
                }
                else
                {
                    // Without biometrics the user is sent to the credentials screen with "new".
                    // The styling matches SetMainPage, with an added white Tint.
                    NavigationPage navigationPage = new NavigationPage(new UserCredentials("new"));
                    navigationPage.BarBackgroundColor = Color.FromHex("#393f4d");
                    navigationPage.Tint = Color.White;
                    navigationPage.BarTextColor = Color.White;
                    Application.Current.MainPage = navigationPage;
                }
            }
            catch (Exception ex)
            {
                TrackException(ex, "PinAuthPage/Button_Clicked");
            }
        }

        /// <summary>
        /// Chooses the post-unlock root page. Clients go to language selection or Cruiser_Home;
        /// everyone else is relabelled "Caregiver" and goes to Shift_Summaries, language selection
        /// or Profile_Complete.
        /// </summary>
        private void MoveNext()
        {
            try
            {
                // "Care Cruiser" is normalised to "Client" here, so later checks of UserType only
                // see "Client".
                if (Settings.UserType.Equals("Care Cruiser") || Settings.UserType.Equals("Client"))
                {
                    Settings.UserType = "Client";
                    // The static first-time flag is cleared on the first unlock, so every later
                    // unlock in the same process lands on Cruiser_Home. Example: typeOf "new" with
                    // IsFirstVisit true gives language selection once, then Cruiser_Home on later
                    // unlocks.
                    if (Cruiser_Home.firstTime)
                    {
                        Cruiser_Home.firstTime = false;
                        if (!string.IsNullOrWhiteSpace(typeOf) && !typeOf.Equals("new"))
                        {
                            SetMainPage(new Cruiser_Home());
                        }
                        else if (Settings.IsFirstVisit)
                        {
                            SetMainPage(new Langauage_Selection());
                        }
                        else
                        {
                            SetMainPage(new Cruiser_Home());
                        }
                    }
                    else
                    {
                        SetMainPage(new Cruiser_Home());
                    }
                }
                else
                {
                    Settings.UserType = "Caregiver";
                    if (string.IsNullOrWhiteSpace(typeOf))
                    {
                        if (Home_Page.firstTime)
                        {
                            Home_Page.firstTime = false;
                            // All three stored flags must be true to skip Profile_Complete on the
                            // first caregiver unlock.
                            if (Settings.isAgencyConnected && Settings.isEmailVerified && Settings.hasEnteredAgency)
                            {
                                // Today's date is passed as a month-day-year string in
                                // "MM-dd-yyyy" form.
                                SetMainPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true));
                            }
                            else
                            {
                                SetMainPage(new Profile_Complete());
                            }
                        }
                        else
                        {
                            SetMainPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true));
                        }
                    }
                    else if (Settings.IsFirstVisit)
                    {
                        SetMainPage(new Langauage_Selection());
                    }
                    else
                    {
                        SetMainPage(new Profile_Complete());
                    }
                }
            }
            catch (Exception ex)
            {
                TrackException(ex, "PinAuthPage/checkValidate");
            }
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the back press was handled, so the hardware back
        /// button cannot dismiss the lock page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Joins the digits into one string and uses the same hash comparison as checkValidate.
        /// </summary>
        private bool PinView_Validator(IList<char> arg)
        {
            string code = "";
            foreach (char digit in arg)
            {
                code += digit.ToString();
            }
            if (Settings.HashLockPassword(code).Equals(Settings.LockPassword))
            {
                return true;
            }
            return false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Tests the passcode field, not the event's new text. Any length of four or more triggers
        /// validation, so a fifth tap held only in the field would also be checked.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (passcode.Length >= 4)
                {
                    checkValidate(passcode);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes the last digit if there is one. The entry is updated only while four or fewer
        /// digits remain, matching what Button_Clicked displays. Example: "123" becomes "12" and
        /// the entry shows "12".
        /// </summary>
        private void ButtonClose_Clicked(object sender, EventArgs es)
        {
            try
            {
                if (passcode.Length > 0)
                {
                    passcode = passcode.Remove(passcode.Length - 1, 1);
                }
                if (passcode.Length <= 4)
                {
                    entryPasscode.Text = passcode;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hashes the keyed code and compares it with the stored hash. On a match it routes like
        /// MoveNext, except that a first-time caregiver with incomplete agency or email flags pops
        /// the navigation stack instead of opening Profile_Complete.
        /// </summary>
        private void checkValidate(string passcode)
        {
            try
            {
                // Cleared before the comparison, so a wrong code also leaves the flag false.
                isLocked = false;
                if (Settings.HashLockPassword(passcode).Equals(Settings.LockPassword))
                {
                    try
                    {
                        if (Settings.UserType.Equals("Care Cruiser") || Settings.UserType.Equals("Client"))
                        {
                            Settings.UserType = "Client";
                            if (Cruiser_Home.firstTime)
                            {
                                Cruiser_Home.firstTime = false;
                                if (!string.IsNullOrWhiteSpace(typeOf) && !typeOf.Equals("new"))
                                {
                                    SetMainPage(new Cruiser_Home());
                                }
                                else if (Settings.IsFirstVisit)
                                {
                                    SetMainPage(new Langauage_Selection());
                                }
                                else
                                {
                                    SetMainPage(new Cruiser_Home());
                                }
                            }
                            else
                            {
                                SetMainPage(new Cruiser_Home());
                            }
                        }
                        else
                        {
                            Settings.UserType = "Caregiver";
                            if (string.IsNullOrWhiteSpace(typeOf))
                            {
                                if (Home_Page.firstTime)
                                {
                                    Home_Page.firstTime = false;
                                    if (Settings.isAgencyConnected && Settings.isEmailVerified && Settings.hasEnteredAgency)
                                    {
                                        SetMainPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true));
                                    }
                                    else
                                    {
                                        // PopAsync is not awaited. Unlike the other branches it
                                        // removes the top page from the current stack rather than
                                        // replacing the root.
                                        Navigation.PopAsync();
                                    }
                                }
                                else
                                {
                                    SetMainPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true));
                                }
                            }
                            else if (Settings.IsFirstVisit)
                            {
                                SetMainPage(new Langauage_Selection());
                            }
                            else
                            {
                                SetMainPage(new Profile_Complete());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        TrackException(ex, "PinAuthPage/checkValidate");
                    }
                }
                else
                {
                    // This is not awaited, so the method returns while the alert is still showing.
                    // The keyed passcode and the entry are cleared for the next try.
                    this.passcode = "";
                    entryPasscode.Text = "";
                    DisplayAlert("Alert!", "Invalid Passcode", "Ok");
                }
            }
            catch (Exception ex)
            {
                TrackException(ex, "PinAuthPage/checkValidate");
            }
        }

        /// <summary>
        /// Posts the phone number, device token and platform to the agencies endpoint. On success
        /// it refreshes Connections.agencyData and the selected client's profile fields in
        /// Settings. On 401 it logs the session out, and on other failures it empties the list.
        /// Every exception is caught and reported to Segment.
        /// </summary>
        public async Task CallGetClients_ConnectedAgencies()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string contentType = "application/json";
                    JObject payload = new JObject();
                    payload.Add("mobileNo", Settings.MobilePhone);
                    payload.Add("deviceRegistrationId", Settings.DeviceToken);
                    payload.Add("deviceType", Device.RuntimePlatform);
                    // The stored session id is sent as the raw Authorization header value, with no
                    // scheme prefix.
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    string requestJson = JsonConvert.SerializeObject(payload);
                    // The body is sent from payload.ToString(), while the separately serialised
                    // requestJson is only passed on for logging.
                    HttpResponseMessage response = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getAgencies, new StringContent(payload.ToString(), Encoding.UTF8, contentType));
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getAgencies, response.StatusCode.ToString() ?? "", "", requestJson);
                    if (response.IsSuccessStatusCode)
                    {
                        ResponseJson_GetClients_AgenciesData result = JsonConvert.DeserializeObject<ResponseJson_GetClients_AgenciesData>(await response.Content.ReadAsStringAsync());
                        // Only response code "102" is treated as carrying agency data; any other
                        // code leaves the list and settings unchanged.
                        if (result.responseCode.Equals("102"))
                        {
                            try
                            {
                                // The traits use the names held before this response, since
                                // Settings.FirstName and LastName are updated further down from
                                // the selected agency.
                                Traits traits = new Traits
                                {
                                    { "name", Settings.FirstName + " " + Settings.LastName },
                                    { "email", Settings.Email },
                                    { "mobile phone", Settings.MobilePhone },
                                    { "App Version", VersionTracking.CurrentVersion }
                                };
                                Context context = new Context();
                                context.Add("device", new Dict
                                {
                                    { "manufacturer", DeviceInfo.Manufacturer },
                                    { "model", DeviceInfo.Model },
                                    { "type", DeviceInfo.Platform },
                                    { "token", Settings.DeviceToken },
                                    { "devicetype", DeviceInfo.DeviceType }
                                });
                                context.Add("app", new Dict
                                {
                                    { "name", DeviceInfo.Name },
                                    { "version", DeviceInfo.Version },
                                    { "build", DeviceInfo.VersionString },
                                    { "namespace", "ai.garsania.app" }
                                });
                                Analytics.Client.Identify(Settings.MobilePhone, traits, new Options().SetContext(context));
                            }
                            catch (Exception ex)
                            {
                                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallGetClients_ConnectedAgencies()", "Cruiser_Home");
                                Console.WriteLine(ex);
                            }
                            // Sorted by company name before storing, so indexOfClient refers to a
                            // position in the sorted list.
                            result.dataList = result.dataList.OrderBy(o => o.companyName).ToArray();
                            Connections.agencyData.Clear();
                            Connections.agencyData = result.dataList.ToList();
                            // Keeps the stored index in range. Example: index 3 with two agencies
                            // resets to 0. A single agency also forces 0.
                            if (Settings.indexOfClient >= result.dataList.Length)
                            {
                                Settings.indexOfClient = 0;
                            }
                            if (result.dataList.Length == 1)
                            {
                                Settings.indexOfClient = 0;
                            }
                            try
                            {
                                if (Connections.agencyData.Count == 1)
                                {
                                    Settings.indexOfClient = 0;
                                }
                            }
                            catch (Exception)
                            {
                            }
                            // With an empty list the index is reset to 0 above, then this lookup
                            // throws and the outer catch reports it. Profile fields are copied
                            // only when the selected entry has a non-blank first name.
                            if (!string.IsNullOrWhiteSpace(Connections.agencyData[Settings.indexOfClient].clientFirstName))
                            {
                                Settings.ProfileImage = Connections.agencyData[Settings.indexOfClient].clientImageUrl;
                                Settings.FirstName = Connections.agencyData[Settings.indexOfClient].clientFirstName;
                                Settings.LastName = Connections.agencyData[Settings.indexOfClient].clientLastName;
                            }
                        }
                    }
                    else if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // The alert is awaited, so the logout runs only after the user dismisses
                        // it.
                        await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                    else
                    {
                        // The body is read and discarded, and the shared list is emptied, so other
                        // screens see no agencies.
                        await response.Content.ReadAsStringAsync();
                        Connections.agencyData.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallGetClients_ConnectedAgencies()", "PinAuthPage");
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Each keypad button carries its digit in ClassId, which is appended as text.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                Button button = (Button)sender;
                passcode += button.ClassId;
                // The entry shows at most four digits. Later taps still grow the passcode field,
                // but the entry text is no longer updated.
                if (passcode.Length < 5)
                {
                    entryPasscode.Text = passcode;
                }
            }
            catch (Exception ex)
            {
                TrackException(ex, "PinAuthPage/Button_Clicked");
            }
        }
    }
}
