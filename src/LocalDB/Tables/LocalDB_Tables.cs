/*
 * Plain data classes that hold the fields of shift-visit records: clock-in and clock-out points,
 * their reasons, care-task answers, observation and behavior lists, delivery addresses,
 * signatures, symptom forms and absence reasons. Each one maps its public properties to fixed
 * camelCase JSON keys through Newtonsoft.Json attributes, and none of them carries logic. Most
 * classes keep their values in private backing members, either auto-properties or plain fields,
 * and expose them through public properties that read and write them directly. Json.NET serializes
 * public members by default, and no private member carries an attribute, so only the attributed
 * public properties reach the JSON. No call order is needed: callers fill the properties and
 * serialize, or deserialize and read.
 */
using System;
using System.Collections.Generic;
using Garsania.Models.ResponseJSON;
using static Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.FacilityClients_Covid19;
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// The only class here built from public auto-properties with no private backing members. Every
    /// value is a string, including the flag-like and code-like fields, so deserialization does no
    /// numeric or boolean conversion. A key missing from the JSON leaves its property null.
    /// </summary>
    public class Clockin_CareTask
    {

        /// <summary>
        /// The JSON key comes from PropertyName, not from the C# name. Renaming a property is
        /// harmless, but changing a PropertyName changes the wire format for anything that reads or
        /// writes this JSON.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "facShiftId")]
        public string FacShiftId { get; set; }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId { get; set; }
        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }
        [JsonProperty(PropertyName = "subCategory")]
        public string SubCategory { get; set; }
        [JsonProperty(PropertyName = "queId")]
        public string QueId { get; set; }
        [JsonProperty(PropertyName = "answer")]
        public string Answer { get; set; }
        [JsonProperty(PropertyName = "createdOn")]
        public string CreatedOn { get; set; }
        /// <summary>
        /// IsActive and IsActiveIn are separate keys and both are strings, not bools, so any check
        /// on them has to be a string comparison against whatever text the writer used.
        /// </summary>
        [JsonProperty(PropertyName = "isActive")]
        public string IsActive { get; set; }
        [JsonProperty(PropertyName = "isActiveIn")]
        public string IsActiveIn { get; set; }
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
        [JsonProperty(PropertyName = "subCatId")]
        public string SubCatId { get; set; }
        /// <summary>
        /// Questions is one string rather than a list. Any structure inside it is left for callers
        /// to parse.
        /// </summary>
        [JsonProperty(PropertyName = "questions")]
        public string Questions { get; set; }
        [JsonProperty(PropertyName = "responseCode")]
        public string ResponseCode { get; set; }
        [JsonProperty(PropertyName = "notes")]
        public string Notes { get; set; }
        /// <summary>
        /// The C# name PRN is upper-case but it reads and writes the lower-case key "prn".
        /// </summary>
        [JsonProperty(PropertyName = "prn")]
        public string PRN { get; set; }
    }

    /// <summary>
    /// The private auto-properties act only as backing stores for the public attributed pairs
    /// below. Making a backing member public would put a second member on the same JSON name, for
    /// example "id" next to Id.
    /// </summary>
    public class ClientObservationsTable
    {
        private string id { get; set; }
        private string careClientUUID { get; set; }
        private string caregiverUUID { get; set; }
        private string appointmentId { get; set; }
        /// <summary>
        /// There is no initializer, so the list is null until it is assigned or until a
        /// deserialized payload contains "listTaskYesNo". Code that iterates it has to handle null.
        /// </summary>
        private List<Json_CLO_QModel> listTaskYesNo { get; set; }

        [JsonProperty(PropertyName = "listTaskYesNo")]
        public List<Json_CLO_QModel> ListTaskYesNo
        {
            get { return listTaskYesNo; }
            set { listTaskYesNo = value; }
        }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [JsonProperty(PropertyName = "careClientUUID")]
        public string CareClientUUID
        {
            get { return careClientUUID; }
            set { careClientUUID = value; }
        }
        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID
        {
            get { return caregiverUUID; }
            set { caregiverUUID = value; }
        }
    }
    /// <summary>
    /// Has the same shape as ClientObservationsTable (id, client and caregiver UUIDs, appointment)
    /// but carries its list under "behaviorList" with a different element type.
    /// </summary>
    public class ClientBehaviorsTable
    {
        private string id { get; set; }
        private string careClientUUID { get; set; }
        private string caregiverUUID { get; set; }
        private string appointmentId { get; set; }
        /// <summary>
        /// Null until it is set or deserialized, like the observation list above.
        /// </summary>
        private List<CareClientBehavioralQuestionList> behaviorList { get; set; }

        [JsonProperty(PropertyName = "behaviorList")]
        public List<CareClientBehavioralQuestionList> BehaviorList
        {
            get { return behaviorList; }
            set { behaviorList = value; }
        }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [JsonProperty(PropertyName = "careClientUUID")]
        public string CareClientUUID
        {
            get { return careClientUUID; }
            set { careClientUUID = value; }
        }
        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID
        {
            get { return caregiverUUID; }
            set { caregiverUUID = value; }
        }
    }

    /// <summary>
    /// Every field is a string, including the coordinates and the check-in time. The text format of
    /// each is whatever the writer supplied, and nothing here parses or validates it.
    /// </summary>
    public class ClockInTable
    {
        private string id { get; set; }
        private string appointmentId { get; set; }
        /// <summary>
        /// Latitude and longitude are separate string keys. A consumer that needs numbers must
        /// parse both, and must be ready for null or non-numeric text.
        /// </summary>
        private string inLatitude { get; set; }
        private string inLongitude { get; set; }
        private string sessionId { get; set; }
        private string patientId { get; set; }
        private string clientLocationId { get; set; }
        private string checkInTime { get; set; }
        private string facilityId { get; set; }
        private string checkedBy { get; set; }
        private string agencyUUID { get; set; }
        /// <summary>
        /// ClockInOverRule is string-typed, so it is not limited to true/false or to any fixed set
        /// of values.
        /// </summary>
        private string clockInOverRule { get; set; }
        /// <summary>
        /// The clock-in record carries careClientUUID, while ClockOut_Table carries caregiverUUID
        /// instead. Code that pairs a clock-in with its clock-out cannot assume both hold the same
        /// identifier field.
        /// </summary>
        private string careClientUUID { get; set; }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
        [JsonProperty(PropertyName = "inLatitude")]
        public string InLatitude
        {
            get { return inLatitude; }
            set { inLatitude = value; }
        }
        [JsonProperty(PropertyName = "inLongitude")]
        public string InLongitude
        {
            get { return inLongitude; }
            set { inLongitude = value; }
        }
        [JsonProperty(PropertyName = "sessionId")]
        public string SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }
        [JsonProperty(PropertyName = "patientId")]
        public string PatientId
        {
            get { return patientId; }
            set { patientId = value; }
        }
        [JsonProperty(PropertyName = "clientLocationId")]
        public string ClientLocationId
        {
            get { return clientLocationId; }
            set { clientLocationId = value; }
        }
        [JsonProperty(PropertyName = "checkInTime")]
        public string CheckInTime
        {
            get { return checkInTime; }
            set { checkInTime = value; }
        }
        [JsonProperty(PropertyName = "facilityId")]
        public string FacilityId
        {
            get { return facilityId; }
            set { facilityId = value; }
        }
        [JsonProperty(PropertyName = "checkedBy")]
        public string CheckedBy
        {
            get { return checkedBy; }
            set { checkedBy = value; }
        }
        [JsonProperty(PropertyName = "agencyUUID")]
        public string AgencyUUID
        {
            get { return agencyUUID; }
            set { agencyUUID = value; }
        }
        [JsonProperty(PropertyName = "clockInOverRule")]
        public string ClockInOverRule
        {
            get { return clockInOverRule; }
            set { clockInOverRule = value; }
        }
        [JsonProperty(PropertyName = "careClientUUID")]
        public string CareClientUUID
        {
            get { return careClientUUID; }
            set { careClientUUID = value; }
        }
    }

    /// <summary>
    /// Has exactly the same keys and types as ClockOutReasonTable, so JSON written from one class
    /// deserializes cleanly into the other. Only the C# type tells the two apart.
    /// </summary>
    public class ClockInReasonTable
    {
        private string id { get; set; }
        private string appointmentId { get; set; }
        /// <summary>
        /// A bool, unlike most fields here, so it defaults to false when the key is missing from
        /// the JSON rather than to null.
        /// </summary>
        private bool isFacilityShift { get; set; }
        /// <summary>
        /// Stored under "clockInOutReason", the same key the clock-out reason class uses.
        /// </summary>
        private string clockInOutReason { get; set; }
        private string caregiverUUID { get; set; }
        /// <summary>
        /// ReasonFor is a free string. Nothing in this class restricts it to particular values.
        /// </summary>
        private string reasonFor { get; set; }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
        [JsonProperty(PropertyName = "isFacilityShift")]
        public bool IsFacilityShift
        {
            get { return isFacilityShift; }
            set { isFacilityShift = value; }
        }
        [JsonProperty(PropertyName = "clockInOutReason")]
        public string ClockInOutReason
        {
            get { return clockInOutReason; }
            set { clockInOutReason = value; }
        }
        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID
        {
            get { return caregiverUUID; }
            set { caregiverUUID = value; }
        }
        [JsonProperty(PropertyName = "reasonFor")]
        public string ReasonFor
        {
            get { return reasonFor; }
            set { reasonFor = value; }
        }
    }

    /// <summary>
    /// Mirrors ClockInTable but uses the out-prefixed keys "outLatitude", "outLongitude",
    /// "checkOutTime" and "clockOutOverRule".
    /// </summary>
    public class ClockOut_Table
    {
        private string id { get; set; }
        private string appointmentId { get; set; }
        private string outLatitude { get; set; }
        private string outLongitude { get; set; }
        private string sessionId { get; set; }
        private string patientId { get; set; }
        private string clientLocationId { get; set; }
        /// <summary>
        /// A string like checkInTime in ClockInTable, so nothing here checks that it comes after
        /// the matching check-in time.
        /// </summary>
        private string checkOutTime { get; set; }
        private string facilityId { get; set; }
        private string checkedBy { get; set; }
        private string agencyUUID { get; set; }
        private string clockOutOverRule { get; set; }
        /// <summary>
        /// Carries caregiverUUID here, where the clock-in record has careClientUUID.
        /// </summary>
        private string caregiverUUID { get; set; }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
        [JsonProperty(PropertyName = "outLatitude")]
        public string OutLatitude
        {
            get { return outLatitude; }
            set { outLatitude = value; }
        }
        [JsonProperty(PropertyName = "outLongitude")]
        public string OutLongitude
        {
            get { return outLongitude; }
            set { outLongitude = value; }
        }
        [JsonProperty(PropertyName = "sessionId")]
        public string SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }
        [JsonProperty(PropertyName = "patientId")]
        public string PatientId
        {
            get { return patientId; }
            set { patientId = value; }
        }
        [JsonProperty(PropertyName = "clientLocationId")]
        public string ClientLocationId
        {
            get { return clientLocationId; }
            set { clientLocationId = value; }
        }
        [JsonProperty(PropertyName = "checkOutTime")]
        public string CheckOutTime
        {
            get { return checkOutTime; }
            set { checkOutTime = value; }
        }
        [JsonProperty(PropertyName = "facilityId")]
        public string FacilityId
        {
            get { return facilityId; }
            set { facilityId = value; }
        }
        [JsonProperty(PropertyName = "checkedBy")]
        public string CheckedBy
        {
            get { return checkedBy; }
            set { checkedBy = value; }
        }
        [JsonProperty(PropertyName = "agencyUUID")]
        public string AgencyUUID
        {
            get { return agencyUUID; }
            set { agencyUUID = value; }
        }
        [JsonProperty(PropertyName = "clockOutOverRule")]
        public string ClockOutOverRule
        {
            get { return clockOutOverRule; }
            set { clockOutOverRule = value; }
        }
        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID
        {
            get { return caregiverUUID; }
            set { caregiverUUID = value; }
        }
    }
    /// <summary>
    /// A separate type with the same keys as ClockInReasonTable, including the shared
    /// "clockInOutReason" key.
    /// </summary>
    public class ClockOutReasonTable
    {
        private string id { get; set; }
        private string appointmentId { get; set; }
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        private bool isFacilityShift { get; set; }
        private string clockInOutReason { get; set; }
        private string caregiverUUID { get; set; }
        private string reasonFor { get; set; }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
        [JsonProperty(PropertyName = "isFacilityShift")]
        public bool IsFacilityShift
        {
            get { return isFacilityShift; }
            set { isFacilityShift = value; }
        }
        [JsonProperty(PropertyName = "clockInOutReason")]
        public string ClockInOutReason
        {
            get { return clockInOutReason; }
            set { clockInOutReason = value; }
        }
        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID
        {
            get { return caregiverUUID; }
            set { caregiverUUID = value; }
        }
        [JsonProperty(PropertyName = "reasonFor")]
        public string ReasonFor
        {
            get { return reasonFor; }
            set { reasonFor = value; }
        }
    }
    /// <summary>
    /// Keeps the individual address parts and also the ready-made ClientFullAddress and
    /// ClientFullName strings. Nothing in this class keeps the combined strings consistent with the
    /// parts, so changing one does not change the other.
    /// </summary>
    public class ClientMultipleAddressTable
    {
        
        private string appointmentId { get; set; }
        private string careDeliveryAddress { get; set; }
        private string careDeliveryAddressLine2 { get; set; }
        private string careDeliveryCity { get; set; }
        private string careDeliveryState { get; set; }
        private string careDeliveryZipCode { get; set; }
        private string careDeliveryCountry { get; set; }
        /// <summary>
        /// The JSON key is written "uUID", with a lower-case first letter and upper-case rest,
        /// while the C# property is UUID. The key string is what serialization emits.
        /// </summary>
        private string uUID { get; set; }
        private string firstName { get; set; }
        private string lastName { get; set; }
        private string addressType { get; set; }
        private string id { get; set; }
        /// <summary>
        /// A bool that defaults to false. Nothing in this class stops several address objects in
        /// one collection from all being marked as selected.
        /// </summary>
        private bool isSelectedAddress { get; set; }
        private string clientFullAddress { get; set; }
        private string clientFullName { get; set; }
        /// <summary>
        /// Serialized under "relationShip", with a capital S inside the key.
        /// </summary>
        private string relationShip { get; set; }
        [JsonProperty(PropertyName = "relationShip")]
        public string RelationShip
        {
            get { return relationShip; }
            set { relationShip = value; }
        }
        [JsonProperty(PropertyName = "clientFullName")]
        public string ClientFullName
        {
            get { return clientFullName; }
            set { clientFullName = value; }
        }
        [JsonProperty(PropertyName = "clientFullAddress")]
        public string ClientFullAddress
        {
            get { return clientFullAddress; }
            set { clientFullAddress = value; }
        }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
        [JsonProperty(PropertyName = "careDeliveryAddress")]
        public string CareDeliveryAddress
        {
            get { return careDeliveryAddress; }
            set { careDeliveryAddress = value; }
        }
        [JsonProperty(PropertyName = "careDeliveryAddressLine2")]
        public string CareDeliveryAddressLine2
        {
            get { return careDeliveryAddressLine2; }
            set { careDeliveryAddressLine2 = value; }
        }
        [JsonProperty(PropertyName = "careDeliveryCity")]
        public string CareDeliveryCity
        {
            get { return careDeliveryCity; }
            set { careDeliveryCity = value; }
        }
        [JsonProperty(PropertyName = "careDeliveryState")]
        public string CareDeliveryState
        {
            get { return careDeliveryState; }
            set { careDeliveryState = value; }
        }
        [JsonProperty(PropertyName = "careDeliveryZipCode")]
        public string CareDeliveryZipCode
        {
            get { return careDeliveryZipCode; }
            set { careDeliveryZipCode = value; }
        }
        [JsonProperty(PropertyName = "careDeliveryCountry")]
        public string CareDeliveryCountry
        {
            get { return careDeliveryCountry; }
            set { careDeliveryCountry = value; }
        }
        [JsonProperty(PropertyName = "uUID")]
        public string UUID
        {
            get { return uUID; }
            set { uUID = value; }
        }
        [JsonProperty(PropertyName = "firstName")]
        public string FirstName
        {
            get { return firstName; }
            set { firstName = value; }
        }
        [JsonProperty(PropertyName = "lastName")]
        public string LastName
        {
            get { return lastName; }
            set { lastName = value; }
        }
        [JsonProperty(PropertyName = "addressType")]
        public string AddressType
        {
            get { return addressType; }
            set { addressType = value; }
        }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [JsonProperty(PropertyName = "isSelectedAddress")]
        public bool IsSelectedAddress
        {
            get { return isSelectedAddress; }
            set { isSelectedAddress = value; }
        }
    }

    /// <summary>
    /// Holds client and caregiver signatures for one appointment as plain strings. The encoding of
    /// each signature is whatever the writer put in.
    /// </summary>
    public class CoronaSignature
    {
        private string clientSignature { get; set; }
        private string caregiverSignature { get; set; }
        private string appointmentID { get; set; }
        private string id { get; set; }
        private string cgID { get; set; }

        /// <summary>
        /// The public CGUUID property reads and writes the JSON key "cgID". The C# name and the key
        /// differ, so searching the JSON for "CGUUID" finds nothing.
        /// </summary>
        [JsonProperty(PropertyName = "cgID")]
        public string CGUUID
        {
            get { return cgID; }
            set { cgID = value; }
        }
        [JsonProperty(PropertyName = "clientSignature")]
        public string ClientSignature
        {
            get { return clientSignature; }
            set { clientSignature = value; }
        }
        [JsonProperty(PropertyName = "caregiverSignature")]
        public string CaregiverSignature
        {
            get { return caregiverSignature; }
            set { caregiverSignature = value; }
        }
        /// <summary>
        /// Serialized as "appointmentID" with a capital D, unlike the "appointmentId" key used by
        /// every other class here. A consumer that matches keys case-sensitively has to use this
        /// exact spelling.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentID")]
        public string AppointmentID
        {
            get { return appointmentID; }
            set { appointmentID = value; }
        }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
    }
    /// <summary>
    /// Uses plain private fields instead of private auto-properties for backing. The JSON produced
    /// is the same, since neither kind of private member is serialized without an attribute.
    /// </summary>
    public class CheckedIn
    {
        private string facShiftId;
        private string id;
        private string checkOutTime;
        private string checkInTime;
        private string checkInId;
        private string responseCode;
        private string appointmentId;

        [JsonProperty(PropertyName = "facShiftId")]
        public string FacShiftId
        {
            get { return facShiftId; }
            set { facShiftId = value; }
        }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [JsonProperty(PropertyName = "checkOutTime")]
        public string CheckOutTime
        {
            get { return checkOutTime; }
            set { checkOutTime = value; }
        }
        [JsonProperty(PropertyName = "checkInTime")]
        public string CheckInTime
        {
            get { return checkInTime; }
            set { checkInTime = value; }
        }
        /// <summary>
        /// The property is spelled CheckinId, but the key it maps to is "checkInId", with a capital
        /// I.
        /// </summary>
        [JsonProperty(PropertyName = "checkInId")]
        public string CheckinId
        {
            get { return checkInId; }
            set { checkInId = value; }
        }
        /// <summary>
        /// Despite its name, IsResponseCode is a string holding whatever arrives under
        /// "responseCode"; it is not a bool.
        /// </summary>
        [JsonProperty(PropertyName = "responseCode")]
        public string IsResponseCode
        {
            get { return responseCode; }
            set { responseCode = value; }
        }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
    }
    /// <summary>
    /// Combines signatures, string flags, a facility id, a token and a symptom list in one record
    /// for an appointment.
    /// </summary>
    public class FacilityClient_CoronaSymptoms
    {
        private string appointmentId { get; set; }
        /// <summary>
        /// The token is an ordinary attributed property, so it is written out whenever this object
        /// is serialized.
        /// </summary>
        private string jwtToken { get; set; }
        private string caregiverUUID { get; set; }
        private string clientSignature { get; set; }
        private string caregiverSignature { get; set; }
        /// <summary>
        /// IsTravelHistory and IsCoronaSymptoms are strings, not bools, so any check on them has to
        /// match the exact text the writer stored.
        /// </summary>
        private string isTravelHistory { get; set; }
        private string isCoronaSymptoms { get; set; }
        private string facilityId { get; set; }
        private string id { get; set; }
        /// <summary>
        /// Null unless it is assigned or present in the deserialized JSON. It has no initializer.
        /// </summary>
        private List<CoronaSymptomsList> facilityShift_CoronaSymptomsList { get; set; }

        [JsonProperty(PropertyName = "facilityShift_CoronaSymptomsList")]
        public List<CoronaSymptomsList> FacilityShift_CoronaSymptomsList
        {
            get { return facilityShift_CoronaSymptomsList; }
            set { facilityShift_CoronaSymptomsList = value; }
        }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken
        {
            get { return jwtToken; }
            set { jwtToken = value; }
        }
        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID
        {
            get { return caregiverUUID; }
            set { caregiverUUID = value; }
        }
        [JsonProperty(PropertyName = "clientSignature")]
        public string ClientSignature
        {
            get { return clientSignature; }
            set { clientSignature = value; }
        }
        [JsonProperty(PropertyName = "caregiverSignature")]
        public string CaregiverSignature
        {
            get { return caregiverSignature; }
            set { caregiverSignature = value; }
        }
        [JsonProperty(PropertyName = "isTravelHistory")]
        public string IsTravelHistory
        {
            get { return isTravelHistory; }
            set { isTravelHistory = value; }
        }
        [JsonProperty(PropertyName = "isCoronaSymptoms")]
        public string IsCoronaSymptoms
        {
            get { return isCoronaSymptoms; }
            set { isCoronaSymptoms = value; }
        }
        [JsonProperty(PropertyName = "facilityId")]
        public string FacilityId
        {
            get { return facilityId; }
            set { facilityId = value; }
        }
    }

    /// <summary>
    /// Holds both Id and UUID, and both facilityShiftId and shiftId, as independent strings.
    /// Nothing here links the two members of either pair or requires one to be set when the other
    /// is.
    /// </summary>
    public class CoronaSymptomsInfo
    {
        private string id { get; set; }
        private string uuid { get; set; }
        private string facilityUUID { get; set; }
        private string facilityShiftId { get; set; }
        private string shiftId { get; set; }
        private string appointmentId { get; set; }
        private string caregiverUUID { get; set; }
        private string jwtToken { get; set; }
        /// <summary>
        /// The partial name Models.RequestJSON is resolved by searching outward through the
        /// enclosing namespaces: Garsania.LocalDB.Tables, then Garsania.LocalDB, then Garsania. It
        /// therefore binds to Garsania.Models.RequestJSON unless a closer Models namespace is
        /// added.
        /// </summary>
        private List<Models.RequestJSON.AddCoronaList> listCoronaUUID { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [JsonProperty(PropertyName = "uuid")]
        public string UUID
        {
            get { return uuid; }
            set { uuid = value; }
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
        [JsonProperty(PropertyName = "shiftId")]
        public string ShiftId
        {
            get { return shiftId; }
            set { shiftId = value; }
        }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID
        {
            get { return caregiverUUID; }
            set { caregiverUUID = value; }
        }
        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken
        {
            get { return jwtToken; }
            set { jwtToken = value; }
        }
        [JsonProperty(PropertyName = "listCoronaUUID")]
        public List<Models.RequestJSON.AddCoronaList> ListCoronaUUID
        {
            get { return listCoronaUUID; }
            set { listCoronaUUID = value; }
        }
    }
    /// <summary>
    /// Only three string fields, kept in plain private fields like CheckedIn. Any field missing
    /// from the JSON stays null.
    /// </summary>
    public class Fac_ClientAbsenceReasons
    {
        private string id;
        private string reason;
        private string appointmentId;
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        [JsonProperty(PropertyName = "reason")]
        public string Reason
        {
            get { return reason; }
            set { reason = value; }
        }
    }
}
