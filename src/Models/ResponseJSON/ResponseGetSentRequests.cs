/*
 * Requests the user has sent, one entry per person with name, contact details, status and date.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Res_GetSentRequests
    {
        public SentRequests[] dataList { get; set; }
        public string responseMessage { get; set; }
     }

    public class SentRequests
    {
        public string RequestPersonFirstName { get; set; }
        public string RequestPersonLastName { get; set; }
        public string RequestPersonEmailId { get; set; }
        public string RequestStatus { get; set; }
        public string RequestPersonMobileNo { get; set; }
        public int RequestId { get; set; }
        public string RequestDate { get; set; }
        /// <summary>
        /// Both visibility flags default to false and RequestId defaults to 0 when not set.
        /// </summary>
        public bool isEmailVisible { get; set; }
         public bool isMobileVisible { get; set; }
    }
}
