/*
 * Describes one past facility shift for a client: start and end appointment dates, caregiver name,
 * clock-in and clock-out times, and the shift's task list. Dates and times are kept as raw
 * strings, so whatever format arrives reaches callers unchanged, and comparing them needs parsing
 * elsewhere. Each JsonProperty name sets the JSON key Newtonsoft.Json uses for that property.
 */
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class Fac_ClientPastShiftDetailsTable
    {
        private string id,startAppointmentDate, endAppointmentDate,caregiverName,clockInTime,appointmentId, clockOutTime,facilityShiftId;

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }

        [JsonProperty(PropertyName = "startAppointmentDate")]
        public string StartAppointmentDate
        {
            get => startAppointmentDate;
            set => startAppointmentDate = value;
        }

        [JsonProperty(PropertyName = "endAppointmentDate")]
        public string EndAppointmentDate
        {
            get => endAppointmentDate;
            set => endAppointmentDate = value;
        }

        [JsonProperty(PropertyName = "caregiverName")]
        public string CaregiverName
        {
            get => caregiverName;
            set => caregiverName = value;
        }

        [JsonProperty(PropertyName = "clockInTime")]
        public string ClockInTime
        {
            get => clockInTime;
            set => clockInTime = value;
        }

        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get => appointmentId;
            set => appointmentId = value;
        }

        [JsonProperty(PropertyName = "clockOutTime")]
        public string ClockOutTime
        {
            get => clockOutTime;
            set => clockOutTime = value;
        }

        [JsonProperty(PropertyName = "facilityShiftId")]
        public string FacilityShiftId
        {
            get => facilityShiftId;
            set => facilityShiftId = value;
        }

        /// <summary>
        /// This private auto-property is only storage behind TaskList. Newtonsoft.Json skips
        /// private members that lack JsonProperty, so the array is serialized once, under
        /// "taskList", through the public property. The setter keeps the same array reference, and
        /// the value stays null until set.
        /// </summary>
        private ClientPastShiftTask[] taskList { get; set; }

        [JsonProperty(PropertyName = "taskList")]
        public ClientPastShiftTask[] TaskList
        {
            get => taskList;
            set => taskList = value;
        }
    }
}
