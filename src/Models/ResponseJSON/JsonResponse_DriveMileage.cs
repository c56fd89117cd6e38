/*
 * Describes the drive mileage reply: a status pair plus a distance and a time difference, both
 * held as text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_DriveMileage
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public string distance { get; set; }
        public string timeDiff { get; set; }
    }
}
