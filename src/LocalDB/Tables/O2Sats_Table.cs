/*
 * Stores one oxygen saturation reading for an appointment, with an action type and token string,
 * all as strings. The private auto-properties are storage only; Newtonsoft.Json serializes the
 * public wrappers under their attribute keys.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class O2Sats_Table
    {
        private string o2sats {get;set;}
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
        /// The reading stays a string, so a value such as 97 is kept as "97" and must be parsed
        /// before any arithmetic.
        /// </summary>
        [JsonProperty(PropertyName = "o2sats")]
        public string O2Sats
        {
            get => o2sats;
            set => o2sats = value;
        }

        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken
        {
            get => jwtToken;
            set => jwtToken = value;
        }
    }
}
