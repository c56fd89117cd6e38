/*
 * Holds a free-text note tied to an appointment, a facility shift and a login identifier, as
 * strings mapped to JSON keys.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class Fac_Client_Notes_Table
    {
        /// <summary>
        /// These private auto-properties serve only as storage. Newtonsoft.Json ignores them
        /// because they are private and unattributed, so each value is serialized once through its
        /// public wrapper.
        /// </summary>
        private string loginUUID { get; set; }
        private string appointmentID { get; set; }
        private string notes { get; set; }
        private string facilityShiftId { get; set; }
        private string id { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }

        [JsonProperty(PropertyName = "appointmentID")]
        public string AppointmentID
        {
            get => appointmentID;
            set => appointmentID = value;
        }

        [JsonProperty(PropertyName = "facilityShiftId")]
        public string FacilityShiftId
        {
            get => facilityShiftId;
            set => facilityShiftId = value;
        }

        [JsonProperty(PropertyName = "notes")]
        public string Notes
        {
            get => notes;
            set => notes = value;
        }

        [JsonProperty(PropertyName = "loginUUID")]
        public string LoginUUID
        {
            get => loginUUID;
            set => loginUUID = value;
        }
    }
}
