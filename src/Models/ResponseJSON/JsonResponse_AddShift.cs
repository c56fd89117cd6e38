/*
 * Describes the add-shift reply: a status code, a message and a list of start dates kept as text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_AddShift
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public AddShiftResponse[] list { get; set; }
    }

    public class AddShiftResponse
    {
        public string startDate { get; set; }
    }
}
