/*
 * Groups a token, a uuid and an array of certificate entries into one internal request shape.
 */
using Garsania.Models.ResponseJSON;
namespace Garsania.Models.RequestJSON
{
    class CG_SendQualificationDetail
    {
        public string jwtToken { get; set; }
        public string uuid { get; set; }
        public CG_GetCertificates[] certifications { get; set; }
    }
}
