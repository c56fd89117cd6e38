/*
 * Describes the agency documents reply: a status pair and an array of Json_AgencyDocs. Each entry
 * names a document with its image link, signature value and validity range, all as text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetAgencyDocs
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public Json_AgencyDocs[] dataList { get; set; }
    }

    public class Json_AgencyDocs
    {
        public string Id { get; set; }
        public string documentsName { get; set; }
        public string esignature { get; set; }
        public string imageUrl { get; set; }
        public string validTill { get; set; }
        public string validForm { get; set; }
    }
}
