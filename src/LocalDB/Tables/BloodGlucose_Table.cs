/*
 * Carries one glucose reading with an appointment id, record id, token and action type, all
 * strings that Newtonsoft.Json maps under each JsonProperty key.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class BloodGlucose_Table
    {
        /// <summary>
        /// These are private auto-properties, not fields. Having no JsonProperty, they are skipped
        /// by default serialization, and each public property below only reads and writes one of
        /// them.
        /// </summary>
        private string bloodGlucose { get; set; }
        private string appointmentId { get; set; }
        private string jwtToken { get; set; }
        private string id { get; set; }
        private string actionType { get; set; }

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

        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken
        {
            get { return jwtToken; }
            set { jwtToken = value; }
        }

        [JsonProperty(PropertyName = "actionType")]
        public string ActionType
        {
            get { return actionType; }
            set { actionType = value; }
        }

        [JsonProperty(PropertyName = "bloodGlucose")]
        public string BloodGlucose
        {
            get { return bloodGlucose; }
            set { bloodGlucose = value; }
        }
    }
}
