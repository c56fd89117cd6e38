// Offline table: the client and caregiver signature files and the voice note of an appointment.
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// Signatures saved while offline. ClientSignature and CaregiverSignature hold file names in
    /// the device file store; VoiceUrl the voice note's name. Keyed by AppointmentID.
    /// </summary>
    public class Signature_Table
    {
        private string clientSignature { get; set; }
        private string caregiverSignature { get; set; }
        private string voiceUrl { get; set; }
        private string appointmentID { get; set; }
        private string id { get; set; }
        private string cgID { get; set; }

        [JsonProperty(PropertyName = "cgID")]
        public string CGUUID
        {
            get { return cgID; }
            set { cgID = value; }
        }
        [JsonProperty(PropertyName = "clientSignature")]
        public string ClientSignature
        {
            get { return clientSignature; }
            set { clientSignature = value; }
        }
        [JsonProperty(PropertyName = "caregiverSignature")]
        public string CaregiverSignature
        {
            get { return caregiverSignature; }
            set { caregiverSignature = value; }
        }
        [JsonProperty(PropertyName = "voiceUrl")]
        public string VoiceUrl
        {
            get { return voiceUrl; }
            set { voiceUrl = value; }
        }
        [JsonProperty(PropertyName = "appointmentID")]
        public string AppointmentID
        {
            get { return appointmentID; }
            set { appointmentID = value; }
        }
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
    }
}
