/*
 * Holds one notification for an email address: its alert text, read flag and date, each a string
 * serialized under the key in its JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class NotificationTable
    {
        private string alert, id, emailID, flagRead, notifDate;

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }

        [JsonProperty(PropertyName = "alert")]
        public string Alert
        {
            get => alert;
            set => alert = value;
        }

        /// <summary>
        /// The read state is text rather than bool, and the date is not parsed. Sorting or
        /// filtering by either needs conversion by callers.
        /// </summary>
        [JsonProperty(PropertyName = "flagRead")]
        public string FlagRead
        {
            get => flagRead;
            set => flagRead = value;
        }

        [JsonProperty(PropertyName = "emailID")]
        public string EmailID
        {
            get => emailID;
            set => emailID = value;
        }

        [JsonProperty(PropertyName = "notifDate")]
        public string NotifDate
        {
            get => notifDate;
            set => notifDate = value;
        }
    }
}
