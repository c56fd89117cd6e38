/*
 * Describes a bare reply that carries only a response code and a message.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Json_GeneralResponse
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
    }
}
