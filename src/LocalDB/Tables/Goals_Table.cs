/*
 * Groups the goal entries of one appointment and login into a single record, with the entries held
 * as a list of GoalDataList objects.
 */
using System.Collections.Generic;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class Goals_Table
    {
        private string id { get; set; }
        private string appointmentId { get; set; }
        private string loginUUID { get; set; }

        /// <summary>
        /// This is exposed as GoalsList but serialized under the key "list". The setter stores the
        /// caller's list reference, so later changes to that list show here.
        /// </summary>
        private List<GoalDataList> list;

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }

        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get => appointmentId;
            set => appointmentId = value;
        }

        [JsonProperty(PropertyName = "loginUUID")]
        public string LoginUUID
        {
            get => loginUUID;
            set => loginUUID = value;
        }

        [JsonProperty(PropertyName = "list")]
        public List<GoalDataList> GoalsList
        {
            get => list;
            set => list = value;
        }
    }
}
