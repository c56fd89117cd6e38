/*
 * Holds one progress note's text for an appointment together with a login identifier, each as a
 * string serialized under the key in its JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class ProgressNotesTable
    {
        /// <summary>
        /// All four fields start null, and Notes accepts text of any length.
        /// </summary>
        private string id,appointmentId,loginUUID,notes;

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

        [JsonProperty(PropertyName = "notes")]
        public string Notes
        {
            get => notes;
            set => notes = value;
        }
    }
}
