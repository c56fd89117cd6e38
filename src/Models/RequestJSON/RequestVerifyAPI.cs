// Request body that asks the server to send the login code again.
namespace Garsania.Models.RequestJSON
{
    public class RequestVerifyAPI
    {
        public string mobilePhone { get; set; }
    }
}
