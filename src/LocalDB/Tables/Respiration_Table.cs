/*
 * Stores one respiration reading for an appointment with an action type and token string. It has
 * the same shape as O2Sats_Table, with respirations in place of o2sats. The private
 * auto-properties are storage only, so JSON keys come from the public properties' attributes.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class Respiration_Table
    {
        private string respirations {get;set;}
        private string appointmentId {get;set;}
        private string jwtToken {get;set;}
        private string id {get;set;}
        private string actionType {get;set;}


        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get => appointmentId;
            set => appointmentId = value;
        }

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }

        [JsonProperty(PropertyName = "actionType")]
        public string ActionType
        {
            get => actionType;
            set => actionType = value;
        }

        /// <summary>
        /// This is kept as a string, so a rate of 16 is stored as "16" and needs parsing before use
        /// as a number.
        /// </summary>
        [JsonProperty(PropertyName = "respirations")]
        public string Respirations
        {
            get => respirations;
            set => respirations = value;
        }

        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken
        {
            get => jwtToken;
            set => jwtToken = value;
        }
    }
}
