/*
 * A task summary for a care receiver: one signature at the top level and one row per task with its
 * status, reason and comments.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Res_ClientsTaskSummary
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public string careClientSignature { get; set; }
        public Res_Client_ShiftTask[] appointmentList { get; set; }
    }
    public class Res_Client_ShiftTask
    {
        public string SubCategoryQuestion { get; set; }
        public string ActivityReason { get; set; }
        public string ActivityStatus { get; set; }
        public string Comments { get; set; }
    }
}
