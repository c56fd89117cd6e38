/*
 * Describes the sent requests reply: an array of SentRequests and a message.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetSentRequests
    {
        public SentRequests[] dataList { get; set; }
        public string responseMessage { get; set; }
    }
}
