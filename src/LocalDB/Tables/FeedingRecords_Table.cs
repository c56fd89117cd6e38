/*
 * Keeps feeding data for an appointment as a single JSON string rather than typed fields, so
 * callers serialize and parse its contents. Newtonsoft.Json writes JsonString as one string value,
 * not as nested JSON.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class FeedingRecords_Table
    {
        private string id { get; set; }
        private string appointmentId { get; set; }
        private string jsonString { get; set; }


        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get => appointmentId;
            set => appointmentId = value;
        }

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }

        [JsonProperty(PropertyName = "jsonString")]
        public string JsonString
        {
            get => jsonString;
            set => jsonString = value;
        }
    }
}
