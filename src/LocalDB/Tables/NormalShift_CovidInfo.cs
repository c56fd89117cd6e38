/*
 * Captures a COVID-19 screening record for a normal shift. It holds appointment, caregiver and
 * facility identifiers, client and caregiver signatures, travel-history and symptom answers, and a
 * list of symptom entries. Values are strings except the symptom list, and every public property
 * maps to the JSON key named in its attribute.
 */
using System.Collections.Generic;
using static Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Covid_19;
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class NormalShift_CovidInfo
    {
        private string appointmentId { get; set; }
        private string jwtToken { get; set; }
        private string caregiverUUID { get; set; }
        private string clientSignature { get; set; }
        private string caregiverSignature { get; set; }
        /// <summary>
        /// Both answers are strings, not bools, so whatever marks yes or no is set by the writing
        /// code and passed through unchanged.
        /// </summary>
        private string isTravelHistory { get; set; }
        private string isCoronaSymptoms { get; set; }
        private string facilityId { get; set; }
        private string id { get; set; }

        /// <summary>
        /// Serialized as a JSON array under normalShift_CoronaSymptomsList. The setter keeps the
        /// caller's list object, and the value stays null until assigned.
        /// </summary>
        private List<CoronaSymptomsList> normalShift_CoronaSymptomsList { get; set; }

        [JsonProperty(PropertyName = "normalShift_CoronaSymptomsList")]
        public List<CoronaSymptomsList> NormalShift_CoronaSymptomsList
        {
            get => normalShift_CoronaSymptomsList;
            set => normalShift_CoronaSymptomsList = value;
        }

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

        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken
        {
            get => jwtToken;
            set => jwtToken = value;
        }

        [JsonProperty(PropertyName = "caregiverUUID")]
        public string CaregiverUUID
        {
            get => caregiverUUID;
            set => caregiverUUID = value;
        }

        [JsonProperty(PropertyName = "clientSignature")]
        public string ClientSignature
        {
            get => clientSignature;
            set => clientSignature = value;
        }

        [JsonProperty(PropertyName = "caregiverSignature")]
        public string CaregiverSignature
        {
            get => caregiverSignature;
            set => caregiverSignature = value;
        }

        [JsonProperty(PropertyName = "isTravelHistory")]
        public string IsTravelHistory
        {
            get => isTravelHistory;
            set => isTravelHistory = value;
        }

        [JsonProperty(PropertyName = "isCoronaSymptoms")]
        public string IsCoronaSymptoms
        {
            get => isCoronaSymptoms;
            set => isCoronaSymptoms = value;
        }

        [JsonProperty(PropertyName = "facilityId")]
        public string FacilityId
        {
            get => facilityId;
            set => facilityId = value;
        }
    }
}
