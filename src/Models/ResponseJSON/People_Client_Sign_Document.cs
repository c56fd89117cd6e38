/*
 * A list of documents to sign, each with its body, signature image link and signed PDF link; the
 * wrapper's responseCode is an int, not a string as in many other response shapes in this
 * document.
 */
using System.Collections.Generic;

namespace Garsania.Models.ResponseJSON
{
    public class SignDocumentDetailsModel
    {
        public int responseCode { get; set; }
        public string responseMessage { get; set; }
        public List<SignDocumentsModelList> dataList { get; set; }
    }
    public class SignDocumentsModelList
    {
        /// <summary>
        /// Every document entry carries its own token and UUIDs, not just the wrapper.
        /// </summary>
        public string jwtToken { get; set; }
        public string loginUUID { get; set; }
        public string agencyUUID { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string body { get; set; }
        public string clientLocationId { get; set; }
        public string applicantUUID { get; set; }
        public string jobPostId { get; set; }
        public string onboardingDocumentsMappingApplicantId { get; set; }
        public string signatureUrl { get; set; }
        public string finalPDFUrlWithSign { get; set; }
        /// <summary>
        /// Defaults to false when not set.
        /// </summary>
        public bool complete { get; set; }
        public string applicantSign { get; set; } 
    }
}
