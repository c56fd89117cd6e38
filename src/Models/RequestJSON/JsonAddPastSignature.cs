/*
 * Pairs a token with a response code and message, all held as strings.
 */
namespace Garsania.Models.RequestJSON
{
    public class JsonAddPastSignature
    {
        public string jwtToken { get; set; }
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
    }
}
