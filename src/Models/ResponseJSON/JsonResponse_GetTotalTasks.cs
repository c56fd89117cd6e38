/*
 * Describes the appointment task totals: a status pair and an array of JsonR_AppointmentTasks. The
 * total and completed counts are doubles, so they can be used directly in arithmetic.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetTotalTasks
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public JsonR_AppointmentTasks[] appointmentList { get; set; }
    }

    public class JsonR_AppointmentTasks
    {
        public double totalTask { get; set; }
        public double completedTask { get; set; }
    }
}
