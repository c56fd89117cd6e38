/*
 * Holds one client's appointment record as private fields behind public get/set properties, each
 * tagged with a JsonProperty key for Newtonsoft.Json. Most keys match those of AppointmentInfo. It
 * adds members named for attendance, absence and signing, plus display values that include four
 * Xamarin.Forms Color fields. Setters store values unchanged and getters return them, with no
 * checks and no member updating another.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Garsania.LocalDB.Tables
{
    public partial class AppointmentInfo_Fac_Clients
    {
        /// <summary>
        /// Private, unattributed backing fields; Newtonsoft.Json by default ignores non-public
        /// members without attributes, so only the public properties carry data in and out.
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
        private bool isSynced;
        private string shiftStatusLocal;
        private bool isClockedIn;
        private string id;
        /// <summary>
        /// facShiftId and facilityShiftId are separate fields under separate keys. Setting one
        /// never touches the other, so input that carries only one leaves the other null.
        /// </summary>
        private string facShiftId;
        private string isAttend;
        private string absentReasons;
        private string isVitalRecieve;
        private string isTaskTimeRecord;
        private string isDiseaseScreening;
        private bool isMiles;
        private string imgStatus;
        private string timeRange;
        private string btn_MarkAbsent;
        private bool isAdultDayCare;
        private bool clientSign;
        private bool isSignatureVisible;
        private bool isAbsentVisible;
        private bool lastShiftTaskViewFlag;
        private bool nowCompFlag;
        /// <summary>
        /// Color is a value type, so these four fields are never null; when unset, each holds
        /// default(Color), with all of its stored components zero.
        /// </summary>
        private Color signBtnBGColor;
        private Color absenceTxtColor;
        private Color markBGColor;
        private Color frameBgColor;

        [JsonProperty(PropertyName = "lastShiftTaskViewFlag")]
        public bool LastShiftTaskViewFlag
        {
            get { return lastShiftTaskViewFlag; }
            set { lastShiftTaskViewFlag = value; }
        }

        /// <summary>
        /// IsSignatureVisible, IsAbsentVisible and ClientSign are plain bools with no link to each
        /// other or to IsAttend, so whoever sets one must set the related ones too.
        /// </summary>
        [JsonProperty(PropertyName = "isSignatureVisible")]
        public bool IsSignatureVisible
        {
            get { return isSignatureVisible; }
            set { isSignatureVisible = value; }
        }

        [JsonProperty(PropertyName = "isAbsentVisible")]
        public bool IsAbsentVisible
        {
            get { return isAbsentVisible; }
            set { isAbsentVisible = value; }
        }

        /// <summary>
        /// The Color properties carry JsonProperty keys like the data members, so they take part in
        /// JSON too. No converter is attached here, so Newtonsoft.Json's default handling of the
        /// struct decides what is written and read.
        /// </summary>
        [JsonProperty(PropertyName = "signBtnBGColor")]
        public Color SignBtnBGColor
        {
            get { return signBtnBGColor; }
            set { signBtnBGColor = value; }
        }

        [JsonProperty(PropertyName = "clientSign")]
        public bool ClientSign
        {
            get { return clientSign; }
            set { clientSign = value; }
        }

        /// <summary>
        /// The key here is "isAdultDayCare", while AppointmentInfo uses "adultDayCare". The letters
        /// differ, so even case-insensitive matching does not carry the value between the two
        /// shapes.
        /// </summary>
        [JsonProperty(PropertyName = "isAdultDayCare")]
        public bool IsAdultDayCare
        {
            get { return isAdultDayCare; }
            set { isAdultDayCare = value; }
        }

        /// <summary>
        /// Btn_MarkAbsent, TimeRange and ImgStatus are strings kept exactly as set. Nothing here
        /// derives TimeRange from StartTime and EndTime, so the two can disagree.
        /// </summary>
        [JsonProperty(PropertyName = "btn_MarkAbsent")]
        public string Btn_MarkAbsent
        {
            get { return btn_MarkAbsent; }
            set { btn_MarkAbsent = value; }
        }

        [JsonProperty(PropertyName = "timeRange")]
        public string TimeRange
        {
            get { return timeRange; }
            set { timeRange = value; }
        }

        [JsonProperty(PropertyName = "imgStatus")]
        public string ImgStatus
        {
            get { return imgStatus; }
            set { imgStatus = value; }
        }

        [JsonProperty(PropertyName = "absenceTxtColor")]
        public Color AbsenceTxtColor
        {
            get { return absenceTxtColor; }
            set { absenceTxtColor = value; }
        }

        [JsonProperty(PropertyName = "isMiles")]
        public bool IsMiles
        {
            get { return isMiles; }
            set { isMiles = value; }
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

        /// <summary>
        /// Keyed "isVitalRecieve", which differs in letters from AppointmentInfo's
        /// "isVitalReceive". A value under either key binds only to its own class, and the other
        /// property stays null.
        /// </summary>
        [JsonProperty(PropertyName = "isVitalRecieve")]
        public string IsVitalRecieve
        {
            get { return isVitalRecieve; }
            set { isVitalRecieve = value; }
        }

        /// <summary>
        /// IsAttend is text, not bool, and AbsentReasons is set independently of it. A record can
        /// hold reasons whatever IsAttend says, because no member checks the pair.
        /// </summary>
        [JsonProperty(PropertyName = "isAttend")]
        public string IsAttend
        {
            get { return isAttend; }
            set { isAttend = value; }
        }

        [JsonProperty(PropertyName = "absentReasons")]
        public string AbsentReasons
        {
            get { return absentReasons; }
            set { absentReasons = value; }
        }

        /// <summary>
        /// Id, Uuid, AppointmentId, BookId, ShiftId, FacilityShiftId and FacShiftId are unrelated
        /// strings here; nothing enforces uniqueness or consistency among them.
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
        /// ShiftStatusLocal is free text with no tie to IsClockedIn or IsSynced; setting it leaves
        /// both bools as they were.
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
        /// FromDate, ToDate, StartTime and EndTime are stored as received text, so their format and
        /// order are not checked, and comparing them needs parsing first.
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

        /// <summary>
        /// Latitude and Longitude are strings, so a non-numeric or empty value is stored without
        /// error, and any position math has to parse them first.
        /// </summary>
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
        /// TotalTask and CompleteTask are strings, so nothing keeps the completed count within the
        /// total, and any progress arithmetic has to parse both.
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

        [JsonProperty(PropertyName = "facShiftId")]
        public string FacShiftId
        {
            get { return facShiftId; }
            set { facShiftId = value; }
        }

        [JsonProperty(PropertyName = "markBGColor")]
        public Color MarkBGColor
        {
            get { return markBGColor; }
            set { markBGColor = value; }
        }

        [JsonProperty(PropertyName = "frameBgColor")]
        public Color FrameBgColor
        {
            get { return frameBgColor; }
            set { frameBgColor = value; }
        }

        [JsonProperty(PropertyName = "nowCompFlag")]
        public bool NowCompFlag
        {
            get { return nowCompFlag; }
            set { nowCompFlag = value; }
        }
    }
}
