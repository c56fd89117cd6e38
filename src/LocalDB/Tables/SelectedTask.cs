// Offline table: the task answers given during one appointment, waiting to be sent.
using System.Collections.Generic;
using Garsania.Models.RequestJSON;
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// The whole task selection of an appointment in one row (one row per appointment). At sync
    /// time it becomes a ReqJson_TaskYesNo.
    /// </summary>
    public class SelectedTask
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId { get; set; }
        [JsonProperty(PropertyName = "facilityShiftId")]
        public string FacilityShiftId { get; set; }
        [JsonProperty(PropertyName = "employeeId")]
        public string EmployeeId { get; set; }
        [JsonProperty(PropertyName = "sessionId")]
        public string SessionId { get; set; }
        [JsonProperty(PropertyName = "clientLocationId")]
        public string ClientLocationId { get; set; }
        [JsonProperty(PropertyName = "clientUUID")]
        public string ClientUUID { get; set; }
        [JsonProperty(PropertyName = "clientIdentifier")]
        public string ClientIdentifier { get; set; }
        [JsonProperty(PropertyName = "notes")]
        public string Notes { get; set; }
        [JsonProperty(PropertyName = "listTaskYesNo")]
        public List<GetActivityTaskList> ListTaskYesNo { get; set; }
    }
}
