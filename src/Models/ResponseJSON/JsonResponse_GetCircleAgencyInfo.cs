/*
 * Describes the connected agency reply: a message and an array of GetConnectedCircleAgencyList
 * entries. Each entry holds a company's contact details, address parts and logo image as text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetCircleAgencyInfo
    {
        public string responseMessage { get; set; }
        public GetConnectedCircleAgencyList[] list { get; set; }
    }

    public class GetConnectedCircleAgencyList
    {
        /// <summary>
        /// Address and AddressLine are separate fields next to City, State, Zip and Country, so
        /// callers choose how to join them.
        /// </summary>
        public string Address { get; set; }
        public string AddressLine { get; set; }
        public string City { get; set; }
        public string ClientId { get; set; }
        public string CompanyName { get; set; }
        public string ContactNo { get; set; }
        public string Country { get; set; }
        public string EmailId { get; set; }
        public string LastName { get; set; }
        public string LogoImage { get; set; }
        public string Name { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
    }
}
