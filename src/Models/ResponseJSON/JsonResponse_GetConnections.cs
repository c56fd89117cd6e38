/*
 * Describes the connections reply: a message and an array of GetConnections, each with a name,
 * phone, email, image link, connection UUID and type string.
 */
namespace Garsania.Models.ResponseJSON
{
   public class JsonResponse_GetConnections
    {
        public string responseMessage { get; set; }
        public GetConnections[] dataList { get; set; }
    }
    public class GetConnections
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MobileNo { get; set; }
        public string EmailId { get; set; }
        public string clientImageUrl { get; set; }
        public string CareClientConnectUUID { get; set; }
        public string type { get; set; }

    }
}
