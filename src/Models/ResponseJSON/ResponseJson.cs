/*
 * Plain data shapes that Newtonsoft.Json fills from the app's server replies, and that the pages
 * then read and bind to. Most replies share one pattern: an outer wrapper with a response code and
 * message beside an array or list of item records, each item a flat set of mostly string
 * properties. Some records also carry Xamarin.Forms colour and visibility members that pages set
 * after the reply arrives. Those marked JsonIgnore never take part in reading or writing JSON.
 * Quiz_GetQLists is the only type with behaviour of its own: it raises change notifications so
 * that bound answer frames repaint.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Garsania.Models.ResponseJSON
{
    /// <summary>
    /// One version record. All three values, termsFlag included, are string properties, so reading
    /// them as a number or a flag is left to the code that uses them.
    /// </summary>
    public class AppVersionResponseModel
    {
        public string version { get; set; }
        public string appUrl { get; set; }
        public string termsFlag { get; set; }
    }

    /// <summary>
    /// Reply wrapper whose records arrive as an array under dataList. When deserializing,
    /// Newtonsoft falls back to a case-insensitive name match, so a key such as responseCode still
    /// fills ResponseCode. A reply without a dataList key leaves the array null.
    /// </summary>
    public class JsonResponse_AppVersion
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public AppVersionResponseModel[] dataList { get; set; }
    }

    /// <summary>
    /// Address reply. Unlike several wrappers here, it names its array list and uses lower-case
    /// code and message names.
    /// </summary>
    public class ClientAddressModel
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public AddressListModel[] list { get; set; }
    }

    /// <summary>
    /// Holds the raw address parts from the reply together with display helpers (ClientFullAddress,
    /// ClientFullName, isSelectedAddress and the three Is...Visible flags). None of these is marked
    /// JsonIgnore, so all of them are read from JSON and written to it. A bool member missing from
    /// the reply stays false, but a JSON null for a bool makes Newtonsoft throw. A string member
    /// given null simply becomes null.
    /// </summary>
    public class AddressListModel
    {
        public string CareDeliveryAddress { get; set; }
        public string CareDeliveryAddressLine2 { get; set; }
        public string CareDeliveryCity { get; set; }
        public string CareDeliveryState { get; set; }
        public string CareDeliveryZipCode { get; set; }
        public string CareDeliveryCountry { get; set; }
        public string UUID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string addressType { get; set; }
        public string Id { get; set; }
        public bool isSelectedAddress { get; set; }
        public string ClientFullAddress { get; set; }
        public string RelationShip { get; set; }
        public bool IsNameVisible { get; set; }
        public bool IsRelationVisible { get; set; }
        public bool IsAddressVisible { get; set; }
        public string ClientFullName { get; set; }
    }

    /// <summary>
    /// One appointment's clock-out state with its activity breakdown. JsonResponsePastShift carries
    /// an array of these in appointmentList.
    /// </summary>
    public class ClockOutSignatureModel
    {
        public string appointmentId { get; set; }
        public string status { get; set; }
        public ClockOutDataList[] activityList { get; set; }
    }

    /// <summary>
    /// totalComplete and totalIncomplete are text, while activityDuration is a double. A JSON
    /// number such as 12.5 therefore lands directly in activityDuration, but the two counts must be
    /// parsed before any arithmetic.
    /// </summary>
    public class ClockOutDataList
    {
        public string activityName { get; set; }
        public string serviceId { get; set; }
        public string activityStatus { get; set; }
        public string activityMapId { get; set; }
        public string totalComplete { get; set; }
        public string totalIncomplete { get; set; }
        public string activityReason { get; set; }
        public double activityDuration { get; set; }
    }

    /// <summary>
    /// On these two properties the JsonProperty names fix the key written when the object is
    /// serialized. On reading, Newtonsoft tries an exact match first and then a case-insensitive
    /// one. dataList has no attribute and is a List rather than an array, so items can be added or
    /// removed after loading.
    /// </summary>
    public class JobMessagesModel
    {
        [JsonProperty("responseCode")]
        public string ResponseCode { get; set; }

        [JsonProperty("responseMessage")]
        public string ResponseMessage { get; set; }

        public List<AllJobMessageListModel> dataList { get; set; }
    }

    /// <summary>
    /// Every attribute here either repeats its property's name or differs from it only in the case
    /// of the first letter. Their effect is therefore the exact spelling on output: for example,
    /// ImageUrl is written as imageUrl and Message_Text as message_Text. Flags such as IsView,
    /// IsRead and the two IsActive values are strings, while IsVisible is a bool, so only IsVisible
    /// throws on a JSON null.
    /// </summary>
    public class AllJobMessageListModel
    {
        [JsonProperty("Body")]
        public string Body { get; set; }

        [JsonProperty("ClientIsActive")]
        public string ClientIsActive { get; set; }

        [JsonProperty("CreatedBy")]
        public string CreatedBy { get; set; }

        [JsonProperty("EmployeeIsActive")]
        public string EmployeeIsActive { get; set; }

        [JsonProperty("CreatedOn")]
        public string CreatedOn { get; set; }

        [JsonProperty("IsView")]
        public string IsView { get; set; }

        [JsonProperty("JobPostId")]
        public string JobPostId { get; set; }

        [JsonProperty("LogoImage")]
        public string LogoImage { get; set; }

        [JsonProperty("MessageFrom")]
        public string MessageFrom { get; set; }

        [JsonProperty("MessageId")]
        public string MessageId { get; set; }

        [JsonProperty("MessageTo")]
        public string MessageTo { get; set; }

        [JsonProperty("MessageType")]
        public string MessageType { get; set; }

        [JsonProperty("Subject")]
        public string Subject { get; set; }

        [JsonProperty("type")]
        public string type { get; set; }

        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        [JsonProperty("PdfUrl")]
        public string PdfUrl { get; set; }

        [JsonProperty("IsRead")]
        public string IsRead { get; set; }

        [JsonProperty("IsVisible")]
        public bool IsVisible { get; set; }

        [JsonProperty("messageDateTime")]
        public string MessageDateTime { get; set; }

        [JsonProperty("message_Text")]
        public string Message_Text { get; set; }

        [JsonProperty("caregiverName")]
        public string CaregiverName { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }
    }

    /// <summary>
    /// Besides the agency array, this reply carries two counters as ints. A missing key leaves a
    /// counter at 0. A numeric string such as "4" still converts to 4, but a non-numeric value
    /// stops deserialization with an error.
    /// </summary>
    public class JsonResponseAgencies
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public int totalUnreadMessages { get; set; }
        public int totalUnappliedJobs { get; set; }
        public AgencyData[] list { get; set; }
    }

    /// <summary>
    /// Mixes agency, client and caregiver identity fields in one record. Property names follow the
    /// reply's spelling as they stand. Because matching falls back to ignoring case, a key spelled
    /// AgencyContactNo would still fill AgencyCOntactNo.
    /// </summary>
    public class AgencyData
    {
        public string firstName { get; set; }
        public string caregiverId { get; set; }
        public string LogoImage { get; set; }
        public string clientIdentifier { get; set; }
        public string clientId { get; set; }
        public string type { get; set; }
        public string ClientLocationId { get; set; }
        public string clientLocation { get; set; }
        public string miles { get; set; }
        public string caregiverIdentifier { get; set; }
        public string CompanyName { get; set; }
        public string clientFirstName { get; set; }
        public string clientLastName { get; set; }
        public string AgencyCOntactNo { get; set; }
        public string caregiverFirstName { get; set; }
        public string caregiverLastName { get; set; }
        public string caregiverImgUrl { get; set; }
        public string KyckPayerId { get; set; }
        public string KyckPayeeId { get; set; }
        public string EmailId { get; set; }
        public string emailAdded { get; set; }
        public string IsVerified { get; set; }
        /// <summary>
        /// workedHours is numeric, unlike miles above, which stays text and needs parsing before
        /// use.
        /// </summary>
        public double workedHours { get; set; }
        public string ExternalCgUUID { get; set; }
        public string AgencyImportFrom { get; set; }
        /// <summary>
        /// These three bools read as false when an agency record omits them.
        /// </summary>
        public bool IsCoronaFormVisibility { get; set; }
        public bool EnableClockInOut { get; set; }
        public bool isClockIn { get; set; }
        public string cgConnectUUID { get; set; }
    }

    /// <summary>
    /// Agency list reply. requestedCarePoint is a single string beside the list and is not repeated
    /// per agency.
    /// </summary>
    public class JsonResponseAgencyData
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public string requestedCarePoint { get; set; }
        public Agencylist[] list { get; set; }
    }

    /// <summary>
    /// Holds both firstName and FirstName. Newtonsoft looks for a property with exactly the key's
    /// spelling before trying a case-insensitive match. So a key "firstName" fills the first
    /// property, a key "FirstName" fills the second, and each keeps its own value. Serializing the
    /// object writes both keys.
    /// </summary>
    public class Agencylist
    {
        public string firstName { get; set; }
        public string caregiverId { get; set; }
        public string clientIdentifier { get; set; }
        public string clientLocation { get; set; }
        public string clientId { get; set; }
        public string caregiverIdentifier { get; set; }
        public string userType { get; set; }
        public string contactNo { get; set; }
        public string companyName { get; set; }
        public string imageUrl { get; set; }
        public string patientUUID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string isImportedToHr { get; set; }
        /// <summary>
        /// Nested contacts for this agency. Each entry carries its own company name and caregiver
        /// id, so one agency row can hold several numbers.
        /// </summary>
        public AgencyContactList[] contactList { get; set; }
    }

    public class AgencyContactList
    {
        public string contactNo { get; set; }
        public string extraString { get; set; }
        public string companyName { get; set; }
        public string caregiverId { get; set; }
    }

    /// <summary>
    /// The absence reasons arrive under appointmentList, not list or dataList. The reply's key must
    /// match this property name, ignoring case, or the array stays null.
    /// </summary>
    public class JsonResponseClientAbsenceReasons
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public ClientAbsenceReasonModel[] appointmentList { get; set; }
    }

    /// <summary>
    /// Id is kept as text, so a numeric id in the JSON, such as 3, reads as "3".
    /// </summary>
    public class ClientAbsenceReasonModel
    {
        public string Id { get; set; }
        public string Reason { get; set; }
        // Colour of the reason button, white until it is picked; not part of the reply
        [JsonIgnore]
        public Xamarin.Forms.Color bgColor { get; set; }
    }

    /// <summary>
    /// Has two lists of the same question type under different keys, dataList and
    /// careClientBehavioralQuestionList. Each list is filled only from its own key, so any list
    /// whose key is absent is null. The jwtToken and the three identifiers sit in the same object,
    /// so serializing it writes all of them together.
    /// </summary>
    public class JsonResponseClientBehavioralModel
    {
        public string jwtToken { get; set; }
        public string careClientUUID { get; set; }
        public string appointmentId { get; set; }
        public string caregiverUUID { get; set; }
        public List<CareClientBehavioralQuestionList> dataList { get; set; }
        public List<CareClientBehavioralQuestionList> careClientBehavioralQuestionList { get; set; }
    }

    /// <summary>
    /// One question with its answer and notes, all as text. This type does not limit the answer to
    /// any set of values.
    /// </summary>
    public class CareClientBehavioralQuestionList
    {
        public string careClientBehavioralQuestionId { get; set; }
        public string careClientBehavioralQuestion { get; set; }
        public string careClientBehavioralAnswer { get; set; }
        public string notes { get; set; }
    }

    /// <summary>
    /// Past shifts for one client. Each entry nests its own task array.
    /// </summary>
    public class JsonResponseClientPastShift
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public ClientPastShiftInfo[] list { get; set; }
    }

    /// <summary>
    /// Dates and clock times are strings. Ordering or comparing shifts needs parsing first, because
    /// plain string order matches time order only when every value uses the same fixed-width
    /// format.
    /// </summary>
    public class ClientPastShiftInfo
    {
        public string Id { get; set; }
        public string StartAppointmentDate { get; set; }
        public string EndAppointmentDate { get; set; }
        public string CaregiverName { get; set; }
        public string ClockInTime { get; set; }
        public string ClockOutTime { get; set; }
        public ClientPastShiftTask[] TaskList { get; set; }
    }

    /// <summary>
    /// ActivityDuration is a string here, unlike the double in ClockOutDataList and the int in
    /// ClockInTaskModel. The same JSON value 15 therefore arrives as "15" in this type.
    /// </summary>
    public class ClientPastShiftTask
    {
        public string ActivityName { get; set; }
        public string ServiceActivityId { get; set; }
        public string ActivityStatus { get; set; }
        public string ActivityReason { get; set; }
        public string ActivityMapId { get; set; }
        public string SubCategoryQuestion { get; set; }
        public string ActivityDuration { get; set; }
    }

    /// <summary>
    /// Reply to sending a message: a code, a message and one EmployeeUniqueId string, with no list.
    /// </summary>
    public class JsonResponseComposeMsg
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public string EmployeeUniqueId { get; set; }
    }
    
    /// <summary>
    /// Emergency contacts reply, with its array under list.
    /// </summary>
    public class JsonResponseEmergency
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public GetContacts[] list { get; set; }
    }

    /// <summary>
    /// Each contact holds three separate phone fields and an address split into parts. Any of them
    /// is null when its key is missing from the reply.
    /// </summary>
    public class GetContacts
    {
        public string lastName { get; set; }
        public string firstName { get; set; }
        public string relationship { get; set; }
        public string address { get; set; }
        public string family { get; set; }
        public string country { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postalCode { get; set; }
        public string otherPhone { get; set; }
        public string email { get; set; }
        public string mobilePhone { get; set; }
        public string emergencyInstruction { get; set; }
        public string workPhone { get; set; }
        public string carePlanId { get; set; }
    }
    
    /// <summary>
    /// The array key is spelled attechment here. The property must keep that spelling (case aside)
    /// for the reply's array to load; renaming it would leave the array null.
    /// </summary>
    public class JsonResponseFeedbackData
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public AttachmentList[] attechment { get; set; }
    }
    
    /// <summary>
    /// One attachment: its url plus a free-text tag.
    /// </summary>
    public class AttachmentList
    {
        public string url { get; set; }
        public string tag { get; set; }
    }
    
    public class JsonResponseGetCertification
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public CG_GetCertificates[] certificateList { get; set; }
    }

    /// <summary>
    /// Reply fields sit beside view state (ActionDocImg, DocStatus, the two Is...Visible flags and
    /// IsEnableDP) in one record, so the same object is the item the certificates page works with.
    /// Approval is recorded twice: as IsApprove text on the certificate itself, and per agency in
    /// approveStatus.
    /// </summary>
    public class CG_GetCertificates
    {
        public string Certification { get; set; }
        public string status { get; set; }
        public string documentUrl { get; set; }
        public string certificationID { get; set; }
        public Cg_Cert_ApproveStatus[] approveStatus { get; set; }
        public string validity { get; set; }
        public string ActionDocImg { get; set; }
        public string DocStatus { get; set; }
        public bool IsExpiryVisible { get; set; }
        public bool IsStatusVisible { get; set; }
        public string IsApprove { get; set; }
        public string StartDate { get; set; }
        public bool IsEnableDP { get; set; }
        // Colours of the status badge, set by the certificates page from the approval state
        public Xamarin.Forms.Color StatusBgColor { get; set; }
        public Xamarin.Forms.Color StatusTxtColor { get; set; }
    }
    
    /// <summary>
    /// One agency's approval of a certificate, identified by AgencyUUID together with the
    /// caregiver's UUID.
    /// </summary>
    public class Cg_Cert_ApproveStatus
    {
        public string CaregiverUUID { get; set; }
        public string IsApprove { get; set; }
        public string CompanyName { get; set; }
        public string AgencyUUID { get; set; }
    }
    
    /// <summary>
    /// Clock status reply. The check-in and check-out times and the check-in id are text, and the
    /// shift's tasks come under servicesListBOList.
    /// </summary>
    public class JsonResponseGetClockStatus
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public string checkOutTime { get; set; }
        public string checkInTime { get; set; }
        public string checkInId { get; set; }
        public string isCaregiverSign { get; set; }
        public ClockInTaskModel[] servicesListBOList { get; set; }
    }
    
    /// <summary>
    /// activityDuration is an int, so it reads as 0 when the key is missing. am and pm are bools
    /// that default to false. PRN, vitalFlag, taskCompleteBy and the other flags are strings.
    /// </summary>
    public class ClockInTaskModel
    {
        public string questions { get; set; }
        public string queId { get; set; }
        public string type { get; set; }
        public string createdOn { get; set; }
        public string subCatId { get; set; }
        public int activityDuration { get; set; }
        public string subCategory { get; set; }
        public string activityName { get; set; }
        public string activityStatus { get; set; }
        public string PRN { get; set; }
        public string activityReason { get; set; }
        public string vitalFlag { get; set; }
        public bool am { get; set; }
        public bool pm { get; set; }
        public string taskCompleteBy { get; set; }
        public string createdBy { get; set; }
    }
    
    /// <summary>
    /// Mood reply with no code or message. activityList is a single object, not an array, so a JSON
    /// array under that key would fail to load.
    /// </summary>
    public class JsonResponseGetMoodList
    {
        public string sleepQuality { get; set; }
        public string overAllMood { get; set; }
        public JsonResponseMood activityList { get; set; }
    }

    /// <summary>
    /// One text value per activity, named after the property. EatOut and TV must match the reply's
    /// keys, case aside.
    /// </summary>
    public class JsonResponseMood
    {
        public string Shopping { get; set; }
        public string Music { get; set; }
        public string Gaming { get; set; }
        public string Friends { get; set; }
        public string EatOut { get; set; }
        public string Travel { get; set; }
        public string TV { get; set; }
        public string Reading { get; set; }
        public string Exercise { get; set; }
    }
    
    /// <summary>
    /// Pain values per body part, held as text. Left and right sides are separate properties ending
    /// in L and R, and they sit beside the patient id, the record id and createdOn.
    /// </summary>
    public class JsonResponseGetPain
    {
        public string patientId { get; set; }
        public string elbowL { get; set; }
        public string shoulderL { get; set; }
        public string shoulderR { get; set; }
        public string elbowR { get; set; }
        public string chest { get; set; }
        public string handL { get; set; }
        public string handR { get; set; }
        public string kneeL { get; set; }
        public string kneeR { get; set; }
        public string footL { get; set; }
        public string footR { get; set; }
        public string back { get; set; }
        public string hipL { get; set; }
        public string hipR { get; set; }
        public string createdOn { get; set; }
        public string activityPainId { get; set; }
    }
    
    /// <summary>
    /// Quiz reply. The questions are nested two levels deep, first dataList and then quationList.
    /// The two int durations sit at the top level and read as 0 when absent.
    /// </summary>
    public class JsonResponseGetQuizQuestions
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public Quiz_GetQuestions[] dataList { get; set; }
        public int totalDuration { get; set; }
        public int watchDuration { get; set; }
    }
    
    /// <summary>
    /// Groups questions under one categoryId and emailId. quationList keeps the reply's spelling so
    /// that the key still matches.
    /// </summary>
    public class Quiz_GetQuestions
    {
        public Quiz_GetQLists[] quationList { get; set; }
        public string categoryId { get; set; }
        public string emailId { get; set; }
    }

    /// <summary>
    /// Holds four answer options and the chosen answer as text. It implements
    /// INotifyPropertyChanged so a page can recolour one answer frame after loading and have the
    /// binding repaint it without rebuilding the list. Only the four BgFrame properties notify;
    /// changing answer or answerStatus raises nothing.
    /// </summary>
    public class Quiz_GetQLists : System.ComponentModel.INotifyPropertyChanged
    {
        public string quizOptionOne { get; set; }
        public string quizOptionTwo { get; set; }
        public string quizOptionThree { get; set; }
        public string quizOptionFour { get; set; }
        public string quizQuestionId { get; set; }
        public string quizQuestion { get; set; }
        public string answer { get; set; }
        public string answerStatus { get; set; }

        /// <summary>
        /// Background colours of the four answer frames; a change repaints the bound frame.
        /// </summary>
        Xamarin.Forms.Color bgFrame1, bgFrame2, bgFrame3, bgFrame4;
        /// <summary>
        /// Each setter stores the value and then notifies, with no equality check. Assigning the
        /// same colour again still raises PropertyChanged. Setting BgFrame1 and then BgFrame2
        /// raises two separate events, each named for its own property.
        /// </summary>
        public Xamarin.Forms.Color BgFrame1 { get { return bgFrame1; } set { bgFrame1 = value; Changed(nameof(BgFrame1)); } }
        public Xamarin.Forms.Color BgFrame2 { get { return bgFrame2; } set { bgFrame2 = value; Changed(nameof(BgFrame2)); } }
        public Xamarin.Forms.Color BgFrame3 { get { return bgFrame3; } set { bgFrame3 = value; Changed(nameof(BgFrame3)); } }
        public Xamarin.Forms.Color BgFrame4 { get { return bgFrame4; } set { bgFrame4 = value; Changed(nameof(BgFrame4)); } }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name. With no subscriber, the null-conditional
        /// call does nothing instead of throwing. Callers pass nameof, so renaming a property keeps
        /// the event name in step.
        /// </summary>
        void Changed(string name)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
    }

    public class JsonResponseGetShiftDetails
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public ShiftDetailsModel[] list { get; set; }
    }

    /// <summary>
    /// The widest record here: one shift with client, caregiver, facility and employee details,
    /// location and clock-in limits, many flags and a nested task list. Most flags are strings, but
    /// some are bools (isClockedIn, isMiles, allowClockinOut and others). Check each member's type
    /// before testing it, because a bool given a JSON null throws while a string just becomes null.
    /// </summary>
    public class ShiftDetailsModel
    {
        public string clientLocation { get; set; }
        public string clientRate { get; set; }
        public string recurrence { get; set; }
        public string status { get; set; }
        public string cancelBy { get; set; }
        public string careClientName { get; set; }
        public string appointmentId { get; set; }
        public string clientIdentifier { get; set; }
        public string imgUrl { get; set; }
        public string careClientHomePhone { get; set; }
        public string careClientMobilePhone { get; set; }
        public string notifyStatus { get; set; }
        public string isInvoiceCreate { get; set; }
        public string bookId { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string timeRange { get; set; }
        public string uuid { get; set; }
        public string shiftId { get; set; }
        public string address { get; set; }
        public string clientName { get; set; }
        public string agencyContactNo { get; set; }
        public string loginUUID { get; set; }
        /// <summary>
        /// Coordinates are held as text. A JSON number 40.7 becomes the string "40.7" and must be
        /// parsed before any distance calculation.
        /// </summary>
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string caregiverUUID { get; set; }
        public string cgAckTime { get; set; }
        public string caregiverImageUrl { get; set; }
        public string caregiverName { get; set; }
        public string totalTask { get; set; }
        public string completeTask { get; set; }
        public string imgStatus { get; set; }
        public string isFacility { get; set; }
        public string facilityShiftId { get; set; }
        public string facilityUUID { get; set; }
        public string patientDeviceToken { get; set; }
        public string patientDeviceType { get; set; }
        /// <summary>
        /// The geofence radius and the minute limit are text, while readyToDriveDistance,
        /// strCheckInOutMinutes and clockOutAfterMinute further down are numeric.
        /// </summary>
        public string geoFenceRadiusForClockIn { get; set; }
        public string clockInOutMinuteLimit { get; set; }
        public string isAttend { get; set; }
        public string isAttendReason { get; set; }
        public string readyTodriveStatus { get; set; }
        public string isVitalReceive { get; set; }
        public string isTaskTimeRecord { get; set; }
        public bool isClockedIn { get; set; }
        public string checkInTime { get; set; }
        public string checkOutTime { get; set; }

        public string carePlanNotes { get; set; }

        public string isDiseaseForm { get; set; }
        public bool SymptomsCompleted { get; set; }
        public string isDiseaseScreening { get; set; }
        public bool isMiles { get; set; }
        public bool isDistanceCalculation { get; set; }
        public bool isFirstShift { get; set; }
        public bool adultDayCare { get; set; }
        public string btn_MarkAbsent { get; set; }
        public bool clientSign { get; set; }
        /// <summary>
        /// Nested care plan items for the shift. The array is null when the key is missing.
        /// </summary>
        public Json_GetCarePlan[] taskList { get; set; }
        public string btn_SignText { get; set; }
        public bool IsAbsentVisible { get; set; }
        public bool IsSignatureVisible { get; set; }
        // Colours of the facility client row and its buttons, set by the client list; not part of the reply
        [JsonIgnore]
        public Xamarin.Forms.Color FrameBgColor { get; set; }
        [JsonIgnore]
        public Xamarin.Forms.Color MarkBGColor { get; set; }
        [JsonIgnore]
        public Xamarin.Forms.Color AbsenceTxtColor { get; set; }
        [JsonIgnore]
        public Xamarin.Forms.Color SignBtnBGColor { get; set; }
        [JsonIgnore]
        public Xamarin.Forms.Color SignBtnTxtColor { get; set; }

        public string isEmployee { get; set; }
        public string employeeUUID { get; set; }
        public string employeeName { get; set; }
        public string employeeImageUrl { get; set; }
        public bool lastShiftTaskViewFlag { get; set; }
        public string notes { get; set; }
        public double readyToDriveDistance { get; set; }
        /// <summary>
        /// strCheckInOutMinutes is a double. A numeric string in the reply still converts, but a
        /// non-numeric one makes deserialization throw.
        /// </summary>
        public double strCheckInOutMinutes { get; set; }
        public string appointmentType { get; set; }
        public bool nowCompFlag { get; set; }
        public bool sfcFlag { get; set; }
        public bool clockInOutReasonView { get; set; }
        public bool allowClockinOut { get; set; }
        /// <summary>
        /// An int, so a fractional or missing value cannot be kept as-is; a missing key reads as 0.
        /// </summary>
        public int clockOutAfterMinute { get; set; }
        public bool notesMandatoryFlag { get; set; }
        public bool notAbleToSignFlag { get; set; }
    }

    public class JsonResponseGetUnavailable
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public UnavailabilityResponseModel[] dataList { get; set; }
    }

    /// <summary>
    /// Carries two date shapes side by side: startDate and endDate with startTime and endTime, and
    /// StartAppointmentDate with EndAppointmentDate. It also has both id and Id. For that pair,
    /// which differ only by case, Newtonsoft first looks for a property with exactly the key's
    /// spelling. A reply key id therefore fills id, and Id fills Id.
    /// </summary>
    public class UnavailabilityResponseModel
    {
        public string clientLocationId { get; set; }
        public string employeeIdentifier { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string endDate { get; set; }
        public string startDate { get; set; }
        public string agencyName { get; set; }
        public string id { get; set; }
        public string employeeUUID { get; set; }
        public string EndAppointmentDate { get; set; }
        public string StartAppointmentDate { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Id { get; set; }
    }
    
    public class JsonResponseMedical
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public GetPhysicians[] list { get; set; }
    }
    
    /// <summary>
    /// Physician contact record, with the address split into two lines plus city, state, zip code
    /// and country.
    /// </summary>
    public class GetPhysicians
    {
        public string physicianAddressLine1 { get; set; }
        public string physicianAddressLine2 { get; set; }
        public string physicianCity { get; set; }
        public string physicianCountry { get; set; }
        public string physicianFax { get; set; }
        public string physicianName { get; set; }
        public string physicianOfficePhone { get; set; }
        public string physicianState { get; set; }
        public string physicianZipCode { get; set; }
    }
    
    public class JsonResponseOpenShift
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public OpenShiftResponse[] list { get; set; }
    }

    /// <summary>
    /// rating, bonus, isActive and shiftType are all text, so rating and bonus need parsing before
    /// any numeric use.
    /// </summary>
    public class OpenShiftResponse
    {
        public string address { get; set; }
        public string appointmentId { get; set; }
        public string careClientName { get; set; }
        public string endTime { get; set; }
        public string fromDate { get; set; }
        public string startTime { get; set; }
        public string toDate { get; set; }
        public string caregiverUUID { get; set; }
        public string isActive { get; set; }
        public string clientName { get; set; }
        public string rating { get; set; }
        public string clientIdentifier { get; set; }
        public string message { get; set; }
        public string title { get; set; }
        public string bonus { get; set; }
        public string shiftType { get; set; }
    }
    
    /// <summary>
    /// Outbox reply that can carry two arrays of different shapes: dataList of sent-message details
    /// and messageList of list rows. Each is filled only from its own key, so the other stays null
    /// when its key is absent.
    /// </summary>
    public class JsonResponseOutbox
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public JsonResponseMsgSendDetails[] dataList { get; set; }
        public JsonResponse_Outbox_List[] messageList { get; set; }
    }

    /// <summary>
    /// clientIdentfier keeps the reply's spelling; changing it would stop the key from matching.
    /// messageAttachment holds one url per attachment.
    /// </summary>
    public class JsonResponseMsgSendDetails
    {
        public string patientId { get; set; }
        public string messageFrom { get; set; }
        public string messageTitle { get; set; }
        public string message { get; set; }
        public string photoUrl { get; set; }
        public string messageId { get; set; }
        public string createdOn { get; set; }
        public string isDelivered { get; set; }
        public string createdBy { get; set; }
        public string fromIdentifier { get; set; }
        public string boxType { get; set; }
        public string clientIdentfier { get; set; }
        public JsonAttachment[] messageAttachment { get; set; }
    }

    /// <summary>
    /// Holds the same fields as JsonResponseSendMsgList, minus the sender first and last names,
    /// attachments, sendBy and the local text colour. bgColor here is a string taken from the
    /// reply, not a Xamarin colour.
    /// </summary>
    public class JsonResponse_Outbox_List
    {
        public string patientId { get; set; }
        public string clientLocationId { get; set; }
        public string fromIdentifier { get; set; }
        public string messageTitle { get; set; }
        public string message { get; set; }
        public string messageId { get; set; }
        public string createdOn { get; set; }
        public string senderName { get; set; }
        public string contactNo { get; set; }
        public string messageFrom { get; set; }
        public string time { get; set; }
        public string logoImage { get; set; }
        public string isView { get; set; }
        public string companyName { get; set; }
        public string bgColor { get; set; }
        public string patientIdentifier { get; set; }

        public string userType { get; set; }
    }

    /// <summary>
    /// Holds two collections: appointmentList as an array, and list as a public field that starts
    /// out empty.
    /// </summary>
    public class JsonResponsePastShift
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public ClockOutSignatureModel[] appointmentList { get; set; }
        /// <summary>
        /// Newtonsoft fills public fields as well as properties. By default it adds the reply's
        /// items into this existing list instead of replacing it. When the reply has no list key,
        /// the field stays an empty list rather than null.
        /// </summary>
        public List<PreviousShiftDetail> list = new List<PreviousShiftDetail>();
    }

    /// <summary>
    /// One earlier shift as shown in a history row. rating, approvalStatus and isCaregiverSign are
    /// text.
    /// </summary>
    public class PreviousShiftDetail
    {
        public string careClientName { get; set; }
        public string checkInTime { get; set; }
        public string checkOutTime { get; set; }
        public string rating { get; set; }
        public string isCaregiverSign { get; set; }
        public string notes { get; set; }
        public string approvalStatus { get; set; }
    }
    
    /// <summary>
    /// Message row used by the message lists. Its fields are those of JsonResponse_Outbox_List plus
    /// the sender's first and last names, attachments and sendBy. bgColor stays the reply's string,
    /// while textColor is a separate local colour.
    /// </summary>
    public class JsonResponseSendMsgList
    {
        public string patientId { get; set; }
        public string clientLocationId { get; set; }
        public string fromIdentifier { get; set; }
        public string messageTitle { get; set; }
        public string message { get; set; }
        public string messageId { get; set; }
        public string createdOn { get; set; }
        public string senderName { get; set; }
        public string contactNo { get; set; }
        public string messageFrom { get; set; }
        public string time { get; set; }
        public string logoImage { get; set; }
        public string isView { get; set; }
        public string companyName { get; set; }
        public string bgColor { get; set; }
        /// <summary>
        /// Set by the message lists from isView; not part of the reply.
        /// </summary>
        [JsonIgnore]
        public Xamarin.Forms.Color textColor { get; set; }
        public string patientIdentifier { get; set; }
        public string userType { get; set; }
        public string senderFName { get; set; }
        public string senderLName { get; set; }
        public JsonAttachment[] messageAttachment { get; set; }
        public string sendBy { get; set; }
    }

    /// <summary>
    /// Only a url. Both JsonResponseMsgSendDetails and JsonResponseSendMsgList use this type for
    /// their attachments.
    /// </summary>
    public class JsonAttachment
    {
        public string url { get; set; }
    }
    
    /// <summary>
    /// responseCode is an int here, unlike the string codes in the other replies, so code that
    /// compares another reply's code as text does not carry over. A JSON value "200" still reads as
    /// 200, and a missing code reads as 0.
    /// </summary>
    public class JsonResponseSignDocuments
    {
        public int responseCode { get; set; }
        public string responseMessage { get; set; }
        public List<SignDocumentsDataList> dataList { get; set; }
    }

    /// <summary>
    /// The ids are ints and IsComplete is a bool, so a JSON null in any of them makes
    /// deserialization throw, and a missing key reads as 0 or false. DateTime is a plain string
    /// property, so any date work needs a parse first.
    /// </summary>
    public class SignDocumentsDataList
    {
        public int Id { get; set; }
        public bool IsComplete { get; set; }
        public int JobPostId { get; set; }
        public int OnboardingDocumentsId { get; set; }
        public string Body { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public string DateTime { get; set; }
        public string agencyUUID { get; set; }
        public string EmployeeSign { get; set; }
        public string ApplicantSign { get; set; }
        // Colour of the status badge, set by the sign documents page from Status
        public Xamarin.Forms.Color StatusColor { get; set; }
    }
}
