// Reply of getConnectedAgencies_ClientSide: an error code, or the connected agencies.
using System.Collections.Generic;

namespace Garsania.Models.ResponseJSON
{
    public class Json_ConnectedAgencies
    {
        public Json_ConnectedAgencies_Error error { get; set; }
        public Json_ConnectedAgencies_Success success { get; set; }
    }

    public class Json_ConnectedAgencies_Error
    {
        /// <summary>
        /// "1003" means no agency is connected.
        /// </summary>
        public string code { get; set; }
    }

    public class Json_ConnectedAgencies_Success
    {
        public List<ResponseJson_AgencySpecificData> data { get; set; }
    }
}
