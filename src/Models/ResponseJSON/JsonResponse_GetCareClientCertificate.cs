/*
 * Describes the caregiver certificates reply: a status pair and an array of GetCGCertificates.
 * Each entry holds its id, name, location id, link, status and validity as text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetCGCertificates
    {
        public string responseMessage { get; set; }
        public string responseCode { get; set; }
        public GetCGCertificates[] certificateList { get; set; }
    }

    public class GetCGCertificates
    {
        public string certificateId { get; set; }
        public string certification { get; set; }
        public string clientLocationId { get; set; }
        public string url { get; set; }
        public string status { get; set; }
        public string validity { get; set; }
    }
}
