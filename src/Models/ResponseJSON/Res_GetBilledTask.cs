/*
 * A list of client tasks with no response code; Id is a double and IsVisible defaults to false.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Res_GetClientsTask
    {
        public string responseMessage { get; set; }
        public ClientsTask_Independent[] dataList { get; set; }
    }
    public class ClientsTask_Independent
    {
        public string Task { get; set; }
        public double Id { get; set; }
        public string IsApprove { get; set; }
        public bool IsVisible { get; set; }
    }
}
