/*
 * Stores a caregiver's answer to a daily activity during an appointment: the activity's identifier
 * and text, the answer and any daily notes. All seven members are string properties over private
 * fields. Newtonsoft.Json serializes each under the key named in its JsonProperty attribute, so
 * the JSON shape follows those attribute strings rather than the C# names.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class Fac_DailyActivities_Shift_Table
    {
        /// <summary>
        /// Each field starts null, and nothing here links the activity text to its identifier.
        /// </summary>
        private string id,answer,dailyActivityId,appointmentId,caregiverUUID,dailyActivity,dailyNotes;

        [JsonProperty(PropertyName = "dailyNotes")]
        public string DailyNotes
        {
            get => dailyNotes;
            set => dailyNotes = value;
        }

        [JsonProperty(PropertyName = "dailyActivity")]
        public string DailyActivity
        {
            get => dailyActivity;
            set => dailyActivity = value;
        }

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

        [JsonProperty(PropertyName = "answer")]
        public string Answer
        {
            get => answer;
            set => answer = value;
        }

        [JsonProperty(PropertyName = "dailyActivityId")]
        public string DailyActivityId
        {
            get => dailyActivityId;
            set => dailyActivityId = value;
        }

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }
    }
}
