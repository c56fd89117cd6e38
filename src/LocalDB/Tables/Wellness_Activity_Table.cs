// Offline table: the activities, sleep and mood recorded during an appointment, waiting to be sent.
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// One activity row per appointment. Activity and ActivityStatus hold "~"-separated lists;
    /// the lower-case members are the nine statuses split out by the activity page, not stored.
    /// </summary>
    public class Wellness_Activity_Table
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId { get; set; }
        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID { get; set; }
        [JsonProperty(PropertyName = "careClientUUID")]
        public string CareClientUUID { get; set; }
        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken { get; set; }
        [JsonProperty(PropertyName = "activity")]
        public string Activity { get; set; }
        [JsonProperty(PropertyName = "activityStatus")]
        public string ActivityStatus { get; set; }
        [JsonProperty(PropertyName = "sleepQuality")]
        public string SleepQuality { get; set; }
        [JsonProperty(PropertyName = "overAllMood")]
        public string OverAllMood { get; set; }

        [JsonIgnore]
        public string friends { get; set; }
        [JsonIgnore]
        public string tV { get; set; }
        [JsonIgnore]
        public string gaming { get; set; }
        [JsonIgnore]
        public string travel { get; set; }
        [JsonIgnore]
        public string music { get; set; }
        [JsonIgnore]
        public string reading { get; set; }
        [JsonIgnore]
        public string shopping { get; set; }
        [JsonIgnore]
        public string exercise { get; set; }
        [JsonIgnore]
        public string eatOut { get; set; }
    }
}
