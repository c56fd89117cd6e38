/*
 * Holds one signature record for a facility shift as plain strings: appointment, shift, client and
 * login identifiers, plus the signature and voice URLs. Each public property reads and writes a
 * private field. Its JsonProperty name fixes the key Newtonsoft.Json uses when writing or reading
 * the object. Renaming a C# property therefore leaves stored JSON intact, but changing the
 * attribute string does not.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class Fac_CL_SignTable
    {
        /// <summary>
        /// All seven values start null, and nothing in this class checks or formats them.
        /// </summary>
        private string appointmentId,facilityShiftId,signatureUrl,careClientUUID,voiceUrl,loginUUID,id;

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }

        [JsonProperty(PropertyName = "voiceUrl")]
        public string VoiceUrl
        {
            get => voiceUrl;
            set => voiceUrl = value;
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

        [JsonProperty(PropertyName = "signatureUrl")]
        public string SignatureUrl
        {
            get => signatureUrl;
            set => signatureUrl = value;
        }

        [JsonProperty(PropertyName = "careClientUUID")]
        public string CareClientUUID
        {
            get => careClientUUID;
            set => careClientUUID = value;
        }

        [JsonProperty(PropertyName = "loginUUID")]
        public string LoginUUID
        {
            get => loginUUID;
            set => loginUUID = value;
        }
    }
}
