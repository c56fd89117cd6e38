// Offline table: pulse reading of an appointment, waiting to be sent.
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// One pulse reading entry tied to an appointment by AppointmentId.
    /// </summary>
    public class Vitals_Table
    {
        /// <summary>
        /// Each private member is read and written only through its public property, so the
        /// serialized shape is the five camel-case keys below: appointmentId, id, jwtToken,
        /// actionType and pulse.
        /// </summary>
        private string pulse { get; set; }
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

        /// <summary>
        /// Pulse is text: a value such as "72" is stored and serialized as the string "72", not as
        /// a number, so the JSON carries it in quotes.
        /// </summary>
        [JsonProperty(PropertyName = "pulse")]
        public string Pulse
        {
            get { return pulse; }
            set { pulse = value; }
        }
    }
}
