// Offline table: one goal of an appointment with its objectives and the answers given.
using System.Collections.Generic;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// One row per goal, keyed by AppointmentId plus GoalId.
    /// </summary>
    public class WellnessGoalsTable
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId { get; set; }
        [JsonProperty(PropertyName = "loginUUID")]
        public string LoginUUID { get; set; }
        [JsonProperty(PropertyName = "goalId")]
        public string GoalId { get; set; }
        [JsonProperty(PropertyName = "goalHeadingCount")]
        public string GoalHeadingCount { get; set; }
        [JsonProperty(PropertyName = "goals")]
        public string Goals { get; set; }
        [JsonProperty(PropertyName = "objectiveList")]
        public List<GoalsObjectiveList> ObjectiveList { get; set; }
    }
}
