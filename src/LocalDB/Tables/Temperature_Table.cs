// Offline table: temperature reading of an appointment, waiting to be sent.
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// One temperature reading entry tied to an appointment by AppointmentId.
    /// </summary>
    public class Temperature_Table
    {
        /// <summary>
        /// Private backing properties carry no JsonProperty attribute, so Json.NET reads and writes
        /// these values only through the public properties below and their camel-case names; each
        /// public accessor just reads or writes one of them.
        /// </summary>
        private string temperature { get; set; }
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
        /// The reading is kept as text exactly as set; nothing here parses it or checks a range, so
        /// an empty or non-numeric value is stored and serialized unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "temperature")]
        public string Temperature
        {
            get { return temperature; }
            set { temperature = value; }
        }
    }
}
