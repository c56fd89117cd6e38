/*
 * A request that reports activity status for a client visit or facility shift, one entry per
 * activity, plus a plain code-and-message response shape.
 */
using System.Collections.Generic;
namespace Garsania.Models.RequestJSON
{
    public class ReqJson_TaskYesNo
    {
        public string jwtToken { get; set; }
        public string employeeId { get; set; }
        public string clientId { get; set; }
        public string clientIdentifier { get; set; }
        public string appointmentId { get; set; }
        public string clientLocationId { get; set; }
        public string vitalFlag { get; set; }
        public string facilityShiftId { get; set; }
        public List<GetActivityTaskList> activityList { get; set; }
    }

    public class GetActivityTaskList
    {
        public string isPRN { get; set; }
        public string activityId { get; set; }
        public string activityStatus { get; set; }
        public string activityReason { get; set; }
        /// <summary>
        /// Value types: activityDuration defaults to 0 and am and pm default to false when not set,
        /// unlike the string fields, which default to null.
        /// </summary>
        public int activityDuration { get; set; }
        public bool am { get; set; }
        public bool pm { get; set; }
        public string taskCompleteBy { get; set; }
        public string createdBy { get; set; }
    }

    /// <summary>
    /// Here both code and message are strings.
    /// </summary>
    public class JsonResponseTask
    {
        public string responseMessage { get; set; }
        public string responseCode { get; set; }
    }
}
