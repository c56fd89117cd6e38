/*
 * Records whether a care client attended a facility shift appointment, with caregiver,
 * appointment, shift and client identifiers and a free-text reason. Every value, including the
 * attendance flag, is a string bound to a fixed JSON key through JsonProperty.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class Fac_Client_Attendance_Table
    {
        private string caregiverUUID, appointmentId, facilityShiftId, careClientUUID, isAttend, reason,id;

        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID
        {
            get => caregiverUUID;
            set => caregiverUUID = value;
        }

        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get => appointmentId;
            set => appointmentId = value;
        }

        [JsonProperty(PropertyName = "facilityShiftId")]
        public string FacilityShiftId
        {
            get => facilityShiftId;
            set => facilityShiftId = value;
        }

        [JsonProperty(PropertyName = "careClientUUID")]
        public string CareClientUUID
        {
            get => careClientUUID;
            set => careClientUUID = value;
        }

        /// <summary>
        /// This is stored as text rather than bool, so any string is accepted. Which values mean
        /// "attended" is decided by the code that writes and reads it.
        /// </summary>
        [JsonProperty(PropertyName = "isAttend")]
        public string IsAttend
        {
            get => isAttend;
            set => isAttend = value;
        }

        [JsonProperty(PropertyName = "reason")]
        public string Reason
        {
            get => reason;
            set => reason = value;
        }


        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }
    }
}
