/*
 * Describes the inbox reply: a status pair and an array of JsonResponse_InboxMsgList messages.
 * Each message carries sender, patient and location identifiers, its text and timing, and display
 * fields such as logo, colour and view flag.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_InboxMsg
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public JsonResponse_InboxMsgList[] messageList { get; set; }
    }
    public class JsonResponse_InboxMsgList
    {
        public string patientId { get; set; }
        public string clientLocationId { get; set; }
        public string fromIdentifier { get; set; }
        public string messageTitle { get; set; }
        public string message { get; set; }
        /// <summary>
        /// messageId and fromIdentifier are the same pair that Delete_Msg_Model carries, so a
        /// message here supplies both values for a Delete_Msg_Model entry.
        /// </summary>
        public string messageId { get; set; }
        public string createdOn { get; set; }
        public string senderName { get; set; }
        public string contactNo { get; set; }
        public string messageFrom { get; set; }
        public string time { get; set; }
        public string logoImage { get; set; }
        public string isView { get; set; }
        public string companyName { get; set; }
        public string bgColor { get; set; }
        public string patientIdentifier { get; set; }
        public string userType { get; set; }
        public string sendBy { get; set; }


    }
}
