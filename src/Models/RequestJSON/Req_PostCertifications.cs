/*
 * A certificate upload request for one user and location, and a flat all-string certificate
 * record.
 */
using Garsania.Models.ResponseJSON;
using System.Collections.Generic;

namespace Garsania.Models.RequestJSON
{
    public class JsonRequest_Certificates 
    {
        public string jwtToken { get; set; }
        public string uuid { get; set; }
        public string clientLocationId { get; set; }
        /// <summary>
        /// A field, not a property, created empty so callers can add entries at once without a null
        /// check.
        /// </summary>
        public List<CG_GetCertificates>certifications = new List<CG_GetCertificates>();
    }

    public class CertificationsData
    {
        public string qualification { get; set; }
        public string answer { get; set; }
        public string certificate { get; set; }
        public string expireOn { get; set; }
        public string url { get; set; }
        public string status { get; set; }
        public string id { get; set; }
    }
}
