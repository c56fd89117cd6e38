/*
 * Records pain readings for one patient and appointment, split by body region: left and right
 * shoulder, elbow, hand, hip, knee and foot, plus chest and back. Each region is a string property
 * over a private auto-property. Newtonsoft.Json writes only the public properties, each under the
 * key in its JsonProperty attribute. Nothing here parses, ranges or cross-checks the readings, so
 * any text a caller sets is kept as is.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class Pain_Table
    {
        private string patientId {get;set;}
        /// <summary>
        /// Regions use an L or R suffix for left and right, while chest and back have no side. Any
        /// region left unset stays null and is written to JSON as null under the default settings.
        /// </summary>
        private string elbowL {get;set;}
        private string shoulderL {get;set;}
        private string shoulderR {get;set;}
        private string elbowR {get;set;}
        private string chest {get;set;}
        private string handL {get;set;}
        private string handR {get;set;}
        private string kneeL {get;set;}
        private string kneeR {get;set;}
        private string footL {get;set;}
        private string footR {get;set;}
        private string back {get;set;}
        private string hipL {get;set;}
        private string hipR {get;set;}
        /// <summary>
        /// createdOn is a raw string, not a DateTime, so its format is whatever the writer chose,
        /// and ordering records by it needs parsing.
        /// </summary>
        private string createdOn {get;set;}
        /// <summary>
        /// activityPainId, patientId, clientLocationId, appointmentId and id are independent
        /// identifier strings; this class does not tie one to another.
        /// </summary>
        private string activityPainId {get;set;}
        private string appointmentId {get;set;}
        /// <summary>
        /// The token string is stored with the readings and serialized under jwtToken like the
        /// other fields.
        /// </summary>
        private string jwtToken {get;set;}
        private string id {get;set;}
        private string clientLocationId {get;set;}

        [JsonProperty(PropertyName = "clientLocationId")]
        public string ClientLocationId
        {
            get => clientLocationId;
            set => clientLocationId = value;
        }

        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken
        {
            get => jwtToken;
            set => jwtToken = value;
        }

        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get => appointmentId;
            set => appointmentId = value;
        }

        [JsonProperty(PropertyName = "patientId")]
        public string PatientId
        {
            get => patientId;
            set => patientId = value;
        }

        /// <summary>
        /// A reading such as 3 is stored as "3". Compared as strings, "10" orders before "9", so
        /// readings should be parsed before comparing.
        /// </summary>
        [JsonProperty(PropertyName = "elbowL")]
        public string ElbowL
        {
            get => elbowL;
            set => elbowL = value;
        }

        [JsonProperty(PropertyName = "shoulderL")]
        public string ShoulderL
        {
            get => shoulderL;
            set => shoulderL = value;
        }

        [JsonProperty(PropertyName = "shoulderR")]
        public string ShoulderR
        {
            get => shoulderR;
            set => shoulderR = value;
        }

        [JsonProperty(PropertyName = "elbowR")]
        public string ElbowR
        {
            get => elbowR;
            set => elbowR = value;
        }

        [JsonProperty(PropertyName = "chest")]
        public string Chest
        {
            get => chest;
            set => chest = value;
        }

        [JsonProperty(PropertyName = "handL")]
        public string HandL
        {
            get => handL;
            set => handL = value;
        }

        [JsonProperty(PropertyName = "handR")]
        public string HandR
        {
            get => handR;
            set => handR = value;
        }

        [JsonProperty(PropertyName = "kneeL")]
        public string KneeL
        {
            get => kneeL;
            set => kneeL = value;
        }

        [JsonProperty(PropertyName = "kneeR")]
        public string KneeR
        {
            get => kneeR;
            set => kneeR = value;
        }

        [JsonProperty(PropertyName = "footL")]
        public string FootL
        {
            get => footL;
            set => footL = value;
        }

        [JsonProperty(PropertyName = "footR")]
        public string FootR
        {
            get => footR;
            set => footR = value;
        }

        [JsonProperty(PropertyName = "back")]
        public string Back
        {
            get => back;
            set => back = value;
        }

        [JsonProperty(PropertyName = "hipL")]
        public string HipL
        {
            get => hipL;
            set => hipL = value;
        }

        [JsonProperty(PropertyName = "hipR")]
        public string HipR
        {
            get => hipR;
            set => hipR = value;
        }

        [JsonProperty(PropertyName = "createdOn")]
        public string CreatedOn
        {
            get => createdOn;
            set => createdOn = value;
        }

        [JsonProperty(PropertyName = "activityPainId")]
        public string ActivityPainId
        {
            get => activityPainId;
            set => activityPainId = value;
        }

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }
    }
}
