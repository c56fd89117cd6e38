/*
 * Availability per day, each day holding an array of start and end time pairs as strings, unlike
 * the DateTime values in Availability_Model.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Response_GetAvailability
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public GetAvailabilityList[] dataList { get; set; }
     }

    public class GetAvailabilityList
    {
        public string Days { get; set; }
        public string dayId { get; set; }
        public TimingList[] Timing { get; set; }

    }
    public class TimingList
    {
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }
}
