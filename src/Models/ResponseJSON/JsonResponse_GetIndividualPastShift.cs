/*
 * Describes the past shift reply for one individual: a status pair and an array of
 * IndividualShift. Each shift holds clock times, the caregiver's name, a rating and a signature
 * flag as text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetIndividualPastShift
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public IndividualShift[] list { get; set; }
    }

    public class IndividualShift
    {
        public string ClockInTime { get; set; }
        public string ClockOutTime { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        /// <summary>
        /// Completed and incomplete tasks share the IndividualTask shape, which is a task name with
        /// its reason.
        /// </summary>
        public IndividualTask[] taskCompletedList { get; set; }
        public IndividualTask[] taskIncompletedList { get; set; }
        public string isCaregiverSignature { get; set; }
        public string rating { get; set; }
    }

    public class IndividualTask
    {
        public string TaskReason { get; set; }
        public string Task { get; set; }
    }
}
