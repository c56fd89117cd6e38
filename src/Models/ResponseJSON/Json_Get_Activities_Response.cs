/*
 * Describes the activities reply: a status pair, daily notes and an array of
 * Json_Fac_ActivityList. That type comes from the RequestJSON namespace, which is why the using
 * line is needed.
 */
using Garsania.Models.RequestJSON;

namespace Garsania.Models.ResponseJSON
{
    public class Json_Get_Activities_Response
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public Json_Fac_ActivityList[] dataList { get; set; }
        public string dailyNotes { get; set; }
    }
}
