// Offline table: one yes/no care task (question) of an appointment, as the plan of care lists it.
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// One question of an appointment's task list, kept so the to-do page can be built offline.
    /// Rows are keyed by QueId plus AppointmentId.
    /// </summary>
    public class YesNoTask
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId { get; set; }
        [JsonProperty(PropertyName = "queId")]
        public string QueId { get; set; }
        [JsonProperty(PropertyName = "questions")]
        public string Questions { get; set; }
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
        [JsonProperty(PropertyName = "prn")]
        public string Prn { get; set; }
        [JsonProperty(PropertyName = "subCatId")]
        public string SubCatId { get; set; }
        [JsonProperty(PropertyName = "subCategory")]
        public string SubCategory { get; set; }
        [JsonProperty(PropertyName = "vitalFlag")]
        public string VitalFlag { get; set; }
    }
}
