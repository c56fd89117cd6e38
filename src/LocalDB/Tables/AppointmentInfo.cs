/*
 * Holds one appointment record as private fields behind public get/set properties, each tagged
 * with JsonProperty so Newtonsoft.Json reads and writes it under the exact key given in the
 * attribute. No member checks, converts or derives anything: a setter stores what it is given, a
 * getter hands it back, and no property changes another. Most values are strings, including those
 * named for dates, times, coordinates, counts and several yes/no states. Some flags are bool,
 * ClockOutAfterMinute is int and DitanceInMiles is double, and those types limit what JSON input
 * can bind.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// There is no constructor and no base class besides object, so a new instance starts with null
    /// strings, false bools and zero numbers. A key absent from the JSON leaves its field at that
    /// default, and with default serializer settings null strings are written back out as null
    /// values.
    /// </summary>
    public class AppointmentInfo
    {
        /// <summary>
        /// The backing fields are private and carry no attribute, so Newtonsoft.Json, which by
        /// default maps only public or attributed members, never touches them directly; all JSON
        /// goes through the public properties.
        /// </summary>
        private string clientLocation;
        private string clientRate;
        private string recurrence;
        private string status;
        private string cancelBy;
        private string careClientName;
        private string appointmentId;
        private string clientIdentifier;
        private string imgUrl;
        private string careClientHomePhone;
        private string careClientMobilePhone;
        private string notifyStatus;
        private string isInvoiceCreate;
        private string bookId;
        private string fromDate;
        private string toDate;
        private string startTime;
        private string endTime;
        private string uuid;
        private string shiftId;
        private string address;
        private string clientName;
        private string agencyContactNo;
        private string loginUUID;
        private string latitude;
        private string longitude;
        private string caregiverUUID;
        private string cgAckTime;
        private string caregiverImageUrl;
        private string caregiverName;
        private string isFacility;
        private string facilityUUID;
        private string facilityShiftId;
        private string totalTask;
        private string completeTask;
        /// <summary>
        /// isSynced and isClockedIn start false, so a record built in code reads as not synced and
        /// not clocked in until a setter or the deserializer changes them.
        /// </summary>
        private bool isSynced;
        private string shiftStatusLocal;
        private bool isClockedIn;
        private string id;
        private string notes;
        private string geoFenceRadius;
        private string clockInOutMinuteLimit;
        /// <summary>
        /// A double, so the JSON value must be a number or numeric text; text that cannot be parsed
        /// as a number makes deserialization throw instead of leaving the field at 0.
        /// </summary>
        private double ditanceInMiles;
        private string isVitalReceive;
        private string checkInTime;
        private string checkOutTime;
        private string appointmentType;
        private string isTaskTimeRecord;
        private string isDiseaseForm;
        private string isDiseaseScreening;
        private bool isMiles;
        private bool adultDayCare;
        private bool lastShiftTaskViewFlag;
        private bool nowCompFlag;
        private bool sfcFlag;
        private bool clockInOutReasonView;
        private bool allowClockinOut;
        /// <summary>
        /// The only int here: a value such as 15 or "15" binds, while non-numeric text makes
        /// deserialization throw, unlike ClockInOutMinuteLimit, which is a string and accepts any
        /// text.
        /// </summary>
        private int clockOutAfterMinute;
        private bool shiftNotesmMandatoryFlag;
        private bool notAbleToSignFlag;

        /// <summary>
        /// The attribute string, not the C# name, fixes the JSON key. Renaming a property leaves
        /// the data format alone, but editing the string changes it. Keys such as this one and
        /// "shiftNotesmMandatoryFlag" must stay spelled exactly as here for existing data to bind.
        /// </summary>
        [JsonProperty(PropertyName = "notAbleToSignFlag")]
        public bool NotAbleToSignFlag
        {
            get { return notAbleToSignFlag; }
            set { notAbleToSignFlag = value; }
        }

        [JsonProperty(PropertyName = "shiftNotesmMandatoryFlag")]
        public bool ShiftNotesmMandatoryFlag
        {
            get { return shiftNotesmMandatoryFlag; }
            set { shiftNotesmMandatoryFlag = value; }
        }

        [JsonProperty(PropertyName = "clockOutAfterMinute")]
        public int ClockOutAfterMinute
        {
            get { return clockOutAfterMinute; }
            set { clockOutAfterMinute = value; }
        }

        /// <summary>
        /// On reading, Newtonsoft.Json falls back to a case-insensitive name match, so input keyed
        /// "allowClockInOut" would still fill this property, but output always uses
        /// "allowClockinOut" as written.
        /// </summary>
        [JsonProperty(PropertyName = "allowClockinOut")]
        public bool AllowClockinOut
        { 
            get { return allowClockinOut; }
            set { allowClockinOut = value; }
        }

        [JsonProperty(PropertyName = "clockInOutReasonView")]
        public bool ClockInOutReasonView
        {
            get { return clockInOutReasonView; }
            set { clockInOutReasonView = value; }
        }

        [JsonProperty(PropertyName = "sfcFlag")]
        public bool SfcFlag
        {
            get { return sfcFlag; }
            set { sfcFlag = value; }
        }

        [JsonProperty(PropertyName = "lastShiftTaskViewFlag")]
        public bool LastShiftTaskViewFlag
        {
            get { return lastShiftTaskViewFlag; }
            set { lastShiftTaskViewFlag = value; }
        }

        /// <summary>
        /// The key here is "adultDayCare", while AppointmentInfo_Fac_Clients uses "isAdultDayCare".
        /// The letters differ, not only the case, so JSON shaped for one class leaves this flag
        /// false in the other.
        /// </summary>
        [JsonProperty(PropertyName = "adultDayCare")]
        public bool AdultDayCare
        {
            get { return adultDayCare; }
            set { adultDayCare = value; }
        }

        [JsonProperty(PropertyName = "isMiles")]
        public bool IsMiles
        {
            get { return isMiles; }
            set { isMiles = value; }
        }

        /// <summary>
        /// IsDiseaseForm, IsDiseaseScreening, IsTaskTimeRecord and the other "Is" members typed as
        /// string are never turned into true or false. Whatever text arrives, or null, is stored,
        /// so any test of them has to compare the text itself.
        /// </summary>
        [JsonProperty(PropertyName = "isDiseaseForm")]
        public string IsDiseaseForm
        {
            get { return isDiseaseForm; }
            set { isDiseaseForm = value; }
        }

        [JsonProperty(PropertyName = "isDiseaseScreening")]
        public string IsDiseaseScreening
        {
            get { return isDiseaseScreening; }
            set { isDiseaseScreening = value; }
        }

        [JsonProperty(PropertyName = "isTaskTimeRecord")]
        public string IsTaskTimeRecord
        {
            get { return isTaskTimeRecord; }
            set { isTaskTimeRecord = value; }
        }

        [JsonProperty(PropertyName = "appointmentType")]
        public string AppointmentType
        {
            get { return appointmentType; }
            set { appointmentType = value; }
        }

        /// <summary>
        /// Held as text, so no parsing or range check happens on set; a value like "abc" is kept
        /// without error, where the int ClockOutAfterMinute would reject it.
        /// </summary>
        [JsonProperty(PropertyName = "clockInOutMinuteLimit")]
        public string ClockInOutMinuteLimit
        {
            get { return clockInOutMinuteLimit; }
            set { clockInOutMinuteLimit = value; }
        }

        /// <summary>
        /// GeoFenceRadius, Latitude and Longitude are all strings, so any distance or fence
        /// calculation has to parse the text first, and an empty or malformed value is stored here
        /// unnoticed.
        /// </summary>
        [JsonProperty(PropertyName = "geoFenceRadius")]
        public string GeoFenceRadius
        {
            get { return geoFenceRadius; }
            set { geoFenceRadius = value; }
        }

        [JsonProperty(PropertyName = "notes")]
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }

        /// <summary>
        /// Id, Uuid, AppointmentId, BookId, ShiftId and FacilityShiftId are independent strings;
        /// nothing here links them or enforces uniqueness, so two instances may share any of them.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [JsonProperty(PropertyName = "isClockedIn")]
        public bool IsClockedIn
        {
            get { return isClockedIn; }
            set { isClockedIn = value; }
        }

        [JsonProperty(PropertyName = "isSynced")]
        public bool IsSynced
        {
            get { return isSynced; }
            set { isSynced = value; }
        }

        /// <summary>
        /// ShiftStatusLocal is free text, set separately from IsClockedIn, CheckInTime and
        /// CheckOutTime. Changing one leaves the others as they were, so keeping them consistent is
        /// up to whoever sets them.
        /// </summary>
        [JsonProperty(PropertyName = "shiftStatusLocal")]
        public string ShiftStatusLocal
        {
            get { return shiftStatusLocal; }
            set { shiftStatusLocal = value; }
        }

        [JsonProperty(PropertyName = "clientLocation")]
        public string ClientLocation
        {
            get { return clientLocation; }
            set { clientLocation = value; }
        }

        [JsonProperty(PropertyName = "clientRate")]
        public string ClientRate
        {
            get { return clientRate; }
            set { clientRate = value; }
        }

        [JsonProperty(PropertyName = "recurrence")]
        public string Recurrence
        {
            get { return recurrence; }
            set { recurrence = value; }
        }

        [JsonProperty(PropertyName = "status")]
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        [JsonProperty(PropertyName = "cancelBy")]
        public string CancelBy
        {
            get { return cancelBy; }
            set { cancelBy = value; }
        }

        [JsonProperty(PropertyName = "careClientName")]
        public string CareClientName
        {
            get { return careClientName; }
            set { careClientName = value; }
        }

        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }

        [JsonProperty(PropertyName = "clientIdentifier")]
        public string ClientIdentifier
        {
            get { return clientIdentifier; }
            set { clientIdentifier = value; }
        }

        [JsonProperty(PropertyName = "imgUrl")]
        public string ImgUrl
        {
            get { return imgUrl; }
            set { imgUrl = value; }
        }

        [JsonProperty(PropertyName = "careClientHomePhone")]
        public string CareClientHomePhone
        {
            get { return careClientHomePhone; }
            set { careClientHomePhone = value; }
        }

        [JsonProperty(PropertyName = "careClientMobilePhone")]
        public string CareClientMobilePhone
        {
            get { return careClientMobilePhone; }
            set { careClientMobilePhone = value; }
        }

        [JsonProperty(PropertyName = "notifyStatus")]
        public string NotifyStatus
        {
            get { return notifyStatus; }
            set { notifyStatus = value; }
        }

        [JsonProperty(PropertyName = "isInvoiceCreate")]
        public string IsInvoiceCreate
        {
            get { return isInvoiceCreate; }
            set { isInvoiceCreate = value; }
        }

        [JsonProperty(PropertyName = "bookId")]
        public string BookId
        {
            get { return bookId; }
            set { bookId = value; }
        }

        /// <summary>
        /// FromDate, ToDate, StartTime and EndTime are kept as received text, so no format or order
        /// is enforced. A ToDate earlier than FromDate is stored as is, and comparing them needs
        /// parsing first.
        /// </summary>
        [JsonProperty(PropertyName = "fromDate")]
        public string FromDate
        {
            get { return fromDate; }
            set { fromDate = value; }
        }

        [JsonProperty(PropertyName = "toDate")]
        public string ToDate
        {
            get { return toDate; }
            set { toDate = value; }
        }

        [JsonProperty(PropertyName = "startTime")]
        public string StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        [JsonProperty(PropertyName = "endTime")]
        public string EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        [JsonProperty(PropertyName = "uuid")]
        public string Uuid
        {
            get { return uuid; }
            set { uuid = value; }
        }

        [JsonProperty(PropertyName = "shiftId")]
        public string ShiftId
        {
            get { return shiftId; }
            set { shiftId = value; }
        }

        [JsonProperty(PropertyName = "address")]
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        [JsonProperty(PropertyName = "clientName")]
        public string ClientName
        {
            get { return clientName; }
            set { clientName = value; }
        }

        [JsonProperty(PropertyName = "agencyContactNo")]
        public string AgencyContactNo
        {
            get { return agencyContactNo; }
            set { agencyContactNo = value; }
        }

        [JsonProperty(PropertyName = "loginUUID")]
        public string LoginUUID
        {
            get { return loginUUID; }
            set { loginUUID = value; }
        }

        [JsonProperty(PropertyName = "latitude")]
        public string Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        [JsonProperty(PropertyName = "longitude")]
        public string Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }

        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID
        {
            get { return caregiverUUID; }
            set { caregiverUUID = value; }
        }

        [JsonProperty(PropertyName = "cgAckTime")]
        public string CgAckTime
        {
            get { return cgAckTime; }
            set { cgAckTime = value; }
        }

        [JsonProperty(PropertyName = "caregiverImageUrl")]
        public string CaregiverImageUrl
        {
            get { return caregiverImageUrl; }
            set { caregiverImageUrl = value; }
        }

        [JsonProperty(PropertyName = "caregiverName")]
        public string CaregiverName
        {
            get { return caregiverName; }
            set { caregiverName = value; }
        }

        [JsonProperty(PropertyName = "isFacility")]
        public string IsFacility
        {
            get { return isFacility; }
            set { isFacility = value; }
        }

        [JsonProperty(PropertyName = "facilityUUID")]
        public string FacilityUUID
        {
            get { return facilityUUID; }
            set { facilityUUID = value; }
        }

        [JsonProperty(PropertyName = "facilityShiftId")]
        public string FacilityShiftId
        {
            get { return facilityShiftId; }
            set { facilityShiftId = value; }
        }

        /// <summary>
        /// TotalTask and CompleteTask are strings, so nothing checks that the completed count stays
        /// within the total. Any progress figure, such as "3" of "5", has to parse both first.
        /// </summary>
        [JsonProperty(PropertyName = "totalTask")]
        public string TotalTask
        {
            get { return totalTask; }
            set { totalTask = value; }
        }

        [JsonProperty(PropertyName = "completeTask")]
        public string CompleteTask
        {
            get { return completeTask; }
            set { completeTask = value; }
        }

        /// <summary>
        /// The key "ditanceInMiles" binds only as spelled; a key with different letters is not
        /// matched even by the case-insensitive fallback, and the field then stays 0.
        /// </summary>
        [JsonProperty(PropertyName = "ditanceInMiles")]
        public double DitanceInMiles
        {
            get { return ditanceInMiles; }
            set { ditanceInMiles = value; }
        }

        /// <summary>
        /// The key here is "isVitalReceive", while AppointmentInfo_Fac_Clients maps its similar
        /// value to "isVitalRecieve", so a value under one key does not reach the other class's
        /// property.
        /// </summary>
        [JsonProperty(PropertyName = "isVitalReceive")]
        public string IsVitalReceive
        {
            get { return isVitalReceive; }
            set { isVitalReceive = value; }
        }

        [JsonProperty(PropertyName = "checkInTime")]
        public string CheckInTime
        {
            get { return checkInTime; }
            set { checkInTime = value; }
        }

        [JsonProperty(PropertyName = "checkOutTime")]
        public string CheckOutTime
        {
            get { return checkOutTime; }
            set { checkOutTime = value; }
        }

        [JsonProperty(PropertyName = "nowCompFlag")]
        public bool NowCompFlag
        {
            get { return nowCompFlag; }
            set { nowCompFlag = value; }
        }
    }
}
