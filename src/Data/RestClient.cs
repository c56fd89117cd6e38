// Sends the resend-login-code request: RestClient to a full address, AuthenticationEndpoints to a path on Constants.baseUrl.
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Models.RequestJSON;
using Newtonsoft.Json;

namespace Garsania.Data
{
    public static class RestClient
    {
        // Posts the request as JSON; the callers read nothing from the reply.
        public static async Task RequestVerifyAPIAsync(RequestVerifyAPI request, string url)
        {
            using (var client = new HttpClient())
            {
                await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));
            }
        }
    }

    public static class AuthenticationEndpoints
    {
        public static Task RequestVerifyAPIAsync(RequestVerifyAPI request, string apiPath)
        {
            return RestClient.RequestVerifyAPIAsync(request, Constants.baseUrl + apiPath);
        }
    }
}
