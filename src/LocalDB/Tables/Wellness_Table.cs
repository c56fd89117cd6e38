// Offline table: the water, meal and drink counts of an appointment, waiting to be sent.
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// One nutrition row per appointment. Each count is kept as text, as the pages show it.
    /// </summary>
    public class Wellness_Table
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId { get; set; }
        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken { get; set; }
        [JsonProperty(PropertyName = "waterValue")]
        public string WaterValue { get; set; }
        [JsonProperty(PropertyName = "meal")]
        public string Meal { get; set; }
        [JsonProperty(PropertyName = "coffee")]
        public string Coffee { get; set; }
        [JsonProperty(PropertyName = "tea")]
        public string Tea { get; set; }
        [JsonProperty(PropertyName = "juice")]
        public string Juice { get; set; }
    }
}
