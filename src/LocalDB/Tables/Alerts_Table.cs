/*
 * Describes one care plan alert report exchanged as JSON. For each incident type it holds a flag
 * string and a matching free-text notes string, along with ids that tie the report to an
 * appointment and a caregiver and a general notes field. Each public property wraps a private
 * auto-property, and only the public one carries a JsonProperty key. All values are plain strings
 * passed through unchanged, so callers decide what a flag's text means.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// This class contains variables that has information about CarePlan Alerts 
    /// </summary>
    public class Alerts_Table
    {
        /// <summary>
        /// The private member is itself an auto-property, not a field. Json.NET skips it because it
        /// is private and has no attribute, so the JSON key maps only to the public wrapper even
        /// though the names match.
        /// </summary>
        private string caregiverInjuredByCombativeClientNotes { get; set; }
        [JsonProperty(PropertyName = "caregiverInjuredByCombativeClientNotes")]
        public string CaregiverInjuredByCombativeClientNotes
        {
            get { return this.caregiverInjuredByCombativeClientNotes; }
            set { this.caregiverInjuredByCombativeClientNotes = value; }
        }

        /// <summary>
        /// Spellings such as "Assesstig" and "Provaide" in the attribute strings are what appear in
        /// the JSON. Changing an attribute string changes the key, while renaming the C# property
        /// does not.
        /// </summary>
        private string caregiverInjuredWhileAssesstigClientNotes { get; set; }
        [JsonProperty(PropertyName = "caregiverInjuredWhileAssesstigClientNotes")]
        public string CaregiverInjuredWhileAssesstigClientNotes
        {
            get { return this.caregiverInjuredWhileAssesstigClientNotes; }
            set { this.caregiverInjuredWhileAssesstigClientNotes = value; }
        }

        private string clientConditionHasChangedNotes { get; set; }
        [JsonProperty(PropertyName = "clientConditionHasChangedNotes")]
        public string ClientConditionHasChangedNotes
        {
            get { return this.clientConditionHasChangedNotes; }
            set { this.clientConditionHasChangedNotes = value; }
        }

        private string clientFellNoInjuryNotes { get; set; }
        [JsonProperty(PropertyName = "clientFellNoInjuryNotes")]
        public string ClientFellNoInjuryNotes
        {
            get { return this.clientFellNoInjuryNotes; }
            set { this.clientFellNoInjuryNotes = value; }
        }

        private string clientFellTakenToHospitalNotes { get; set; }
        [JsonProperty(PropertyName = "clientFellTakenToHospitalNotes")]
        public string ClientFellTakenToHospitalNotes
        {
            get { return this.clientFellTakenToHospitalNotes; }
            set { this.clientFellTakenToHospitalNotes = value; }
        }

        private string wokenUpToProvaideCareNotes { get; set; }
        [JsonProperty(PropertyName = "wokenUpToProvaideCareNotes")]
        public string WokenUpToProvaideCareNotes
        {
            get { return this.wokenUpToProvaideCareNotes; }
            set { this.wokenUpToProvaideCareNotes = value; }
        }

        private string clientRequireScheduleChangeNotes { get; set; }
        [JsonProperty(PropertyName = "clientRequireScheduleChangeNotes")]
        public string ClientRequireScheduleChangeNotes
        {
            get { return this.clientRequireScheduleChangeNotes; }
            set { this.clientRequireScheduleChangeNotes = value; }
        }

        private string clientIsHospitalizedNotes { get; set; }
        [JsonProperty(PropertyName = "clientIsHospitalizedNotes")]
        public string ClientIsHospitalizedNotes
        {
            get { return this.clientIsHospitalizedNotes; }
            set { this.clientIsHospitalizedNotes= value; }
        }



        /// <summary>
        /// The flag members start here. Each pairs by name with a Notes property above, for example
        /// ClientIsHospitalized with ClientIsHospitalizedNotes, though the class does not require
        /// notes to appear only alongside a set flag.
        /// </summary>
        private string clientIsHospitalized { get; set; }
        [JsonProperty(PropertyName = "clientIsHospitalized")]
        public string ClientIsHospitalized
        {
            get { return this.clientIsHospitalized; }
            set { this.clientIsHospitalized = value; }
        }

        /// <summary>
        /// The token is an ordinary member of this object, so it is written into the JSON whenever
        /// the object is serialized and read back like any other field.
        /// </summary>
        private string jwtToken { get; set; }
        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken
        {
            get { return this.jwtToken; }
            set { this.jwtToken = value; }
        }

        private string caregiverUUID { get; set; }
        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID
        {
            get { return this.caregiverUUID; }
            set { this.caregiverUUID = value; }
        }

        /// <summary>
        /// The key is "appointmentId" with a lowercase d, unlike the "appointmentID" key of the two
        /// contact classes, so the same id appears under different keys in these payloads.
        /// </summary>
        private string appointmentId { get; set; }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return this.appointmentId; }
            set { this.appointmentId = value; }
        }

        /// <summary>
        /// Id is declared the same way as every other member here, unlike the auto-property Id of
        /// the contact classes.
        /// </summary>
        private string id { get; set; }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// Flags are strings rather than bools, so whatever text the JSON holds is kept as it is,
        /// and an absent flag stays null.
        /// </summary>
        private string clientFellNoInjury { get; set; }
        [JsonProperty(PropertyName = "clientFellNoInjury")]
        public string ClientFellNoInjury
        {
            get { return this.clientFellNoInjury; }
            set { this.clientFellNoInjury = value; }
        }

        private string clientFellTakenToHospital { get; set; }
        [JsonProperty(PropertyName = "clientFellTakenToHospital")]
        public string ClientFellTakenToHospital
        {
            get { return this.clientFellTakenToHospital; }
            set { this.clientFellTakenToHospital = value; }
        }

        private string clientConditionHasChanged { get; set; }
        [JsonProperty(PropertyName = "clientConditionHasChanged")]
        public string ClientConditionHasChanged
        {
            get { return this.clientConditionHasChanged; }
            set { this.clientConditionHasChanged = value; }
        }

        private string caregiverInjuredWhileAssesstigClient { get; set; }
        [JsonProperty(PropertyName = "caregiverInjuredWhileAssesstigClient")]
        public string CaregiverInjuredWhileAssesstigClient
        {
            get { return this.caregiverInjuredWhileAssesstigClient; }
            set { this.caregiverInjuredWhileAssesstigClient = value; }
        }

        private string caregiverInjuredByCombativeClient { get; set; }
        [JsonProperty(PropertyName = "caregiverInjuredByCombativeClient")]
        public string CaregiverInjuredByCombativeClient
        {
            get { return this.caregiverInjuredByCombativeClient; }
            set { this.caregiverInjuredByCombativeClient = value; }
        }

        private string wokenUpToProvaideCare { get; set; }
        [JsonProperty(PropertyName = "wokenUpToProvaideCare")]
        public string WokenUpToProvaideCare
        {
            get { return this.wokenUpToProvaideCare; }
            set { this.wokenUpToProvaideCare = value; }
        }

        private string clientRequireScheduleChange { get; set; }
        [JsonProperty(PropertyName = "clientRequireScheduleChange")]
        public string ClientRequireScheduleChange
        {
            get { return this.clientRequireScheduleChange; }
            set { this.clientRequireScheduleChange = value; }
        }

        /// <summary>
        /// These general notes are separate from the per-incident notes fields, and nothing in this
        /// class combines them.
        /// </summary>
        private string notes { get; set; }
        [JsonProperty(PropertyName = "notes")]
        public string Notes
        {
            get { return this.notes; }
            set { this.notes = value; }
        }
    }
}
