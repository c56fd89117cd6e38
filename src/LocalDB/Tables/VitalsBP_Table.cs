// Offline table: a blood pressure reading of an appointment, waiting to be sent.
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// One blood pressure entry (systolic and diastolic) tied to an appointment by AppointmentId.
    /// </summary>
    public class VitalsBP_Table
    {
        /// <summary>
        /// Systolic and diastolic are two separate strings; this class does not check that either
        /// is a number or that the high value is above the low one.
        /// </summary>
        private string highBloodPressure { get; set; }
        private string lowBloodPressure { get; set; }
        /// <summary>
        /// Each private member backs exactly one public property and, being private and
        /// unattributed, is skipped by Json.NET, so the JSON keys are the attribute names such as
        /// appointmentId.
        /// </summary>
        private string appointmentId { get; set; }
        private string jwtToken { get; set; }
        private string id { get; set; }
        private string actionType { get; set; }

        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken
        {
            get { return jwtToken; }
            set { jwtToken = value; }
        }

        [JsonProperty(PropertyName = "actionType")]
        public string ActionType
        {
            get { return actionType; }
            set { actionType = value; }
        }

        [JsonProperty(PropertyName = "highBloodPressure")]
        public string HighBloodPressure
        {
            get { return highBloodPressure; }
            set { highBloodPressure = value; }
        }

        /// <summary>
        /// The attribute string is the JSON key; changing it changes the key written, and JSON
        /// saved under the old key would no longer fill this property.
        /// </summary>
        [JsonProperty(PropertyName = "lowBloodPressure")]
        public string LowBloodPressure
        {
            get { return lowBloodPressure; }
            set { lowBloodPressure = value; }
        }
    }
}
