/*
 * Pairs a record id and an appointment id with one string, JsonString, each exposed to
 * Newtonsoft.Json under its attribute key.
 */
using Newtonsoft.Json;


namespace Garsania.LocalDB.Tables
{
    public class BowelMovement_Table
    {
        private string id { get; set; }
        private string appointmentId { get; set; }
        private string jsonString { get; set; }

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

        /// <summary>
        /// Typed string, so its content is written as one escaped JSON string value, not a nested
        /// object, and must be parsed separately to reach any structure inside it.
        /// </summary>
        [JsonProperty(PropertyName = "jsonString")]
        public string JsonString
        {
            get { return jsonString; }
            set { jsonString = value; }
        }

    }
}
