// Offline table: the skin integrity form of an appointment, waiting to be sent.
using System.Collections.Generic;
using Garsania.Models.RequestJSON;
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// One skin integrity row per appointment, holding the same fields as ReqSkinIntegrity.
    /// </summary>
    public class SkinIntegrityTable
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId { get; set; }
        [JsonProperty(PropertyName = "careClientUUID")]
        public string CareClientUUID { get; set; }
        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID { get; set; }
        [JsonProperty(PropertyName = "loginUUID")]
        public string LoginUUID { get; set; }
        [JsonProperty(PropertyName = "comments")]
        public string Comments { get; set; }
        [JsonProperty(PropertyName = "skinIntake")]
        public string SkinIntake { get; set; }
        [JsonProperty(PropertyName = "skinNotIntake")]
        public string SkinNotIntake { get; set; }
        [JsonProperty(PropertyName = "list")]
        public List<ListSkinIssues> ListSkinIssues { get; set; }
    }
}
