/*
 * Returns a client's care log as two separate arrays: log entries, each holding its own
 * activities, and signatures per appointment.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Res_ClientsCareLog
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public Get_ClientsCareLog[] careLogList { get; set; }
        public Get_ClientsSignature[] signatureList { get; set; }
    }

    public class Get_ClientsCareLog
    {
        public string createdOn { get; set; }
        public string clientSignatureUrl { get; set; }
        public string signatureUrl { get; set; }
        /// <summary>
        /// Activities sit one level below careLogList, inside each log entry.
        /// </summary>
        public ClientsActivityList[] activityList { get; set; }
    }
    public class ClientsActivityList
    {
        /// <summary>
        /// appointmentId is an int here but a string in Get_ClientsSignature, so matching an
        /// activity to its signatures means converting one side, for example 42 to "42".
        /// </summary>
        public int appointmentId { get; set; }
        public string activityName { get; set; }
        public string createdOn { get; set; }
        /// <summary>
        /// serviceId is an int and defaults to 0 when not set.
        /// </summary>
        public int serviceId { get; set; }
        public string activityStatus { get; set; }
        public string activityReason { get; set; }
        public string employeeName { get; set; }
        public string activityMapId { get; set; }
        public string queId { get; set; }
        public string caregiverUUID { get; set; }
        public string notes { get; set; }
        public string aprovalStatus { get; set; }
        public string subCatId { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
    }
    public class Get_ClientsSignature
    {
        public string appointmentId { get; set; }
        public string caregiverSignature { get; set; }
        public string clientSignature { get; set; }
        public string nurseSignature { get; set; }
    }
}
