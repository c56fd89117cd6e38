/*
 * Holds a type string and a list of messageId and fromIdentifier pairs, which match the inbox
 * message fields.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Json_Delete_Model
    {
        public Delete_Msg_Model[] messageIdList { get; set; }
        public string type { get; set; }
    }


    public class Delete_Msg_Model
    {
        public string messageId { get; set; }
        public string fromIdentifier { get; set; }
    }
}
