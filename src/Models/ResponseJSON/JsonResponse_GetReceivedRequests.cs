/*
 * Describes the received requests reply: a message and an array of RecievedRequests, each with the
 * sender's name, a status, a date and a UUID. RequestId is an int, so it must arrive as a whole
 * number.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetReceivedRequests
    {
        public RecievedRequests[] dataList { get; set; }
        public string responseMessage { get; set; }
    }

    public class RecievedRequests
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string RequestStatus { get; set; }
        public string RequestReceiveDate { get; set; }
        public int RequestId { get; set; }
        public string RequestUUID { get; set; }
    }
}
