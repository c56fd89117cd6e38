/*
 * Describes the open shift details reply: a status pair and an array of OpenShiftDetails. Each
 * shift holds the client name, date and time range, address parts, coordinates, allergies, pets
 * and bonus as text, plus an array of GetClientAttributes service attributes.
 */
namespace Garsania.Models.ResponseJSON
{
    public class OpenShiftDetailsResponse
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public OpenShiftDetails[] list { get; set; }
    }
    public class OpenShiftDetails
    {
        public string clientName { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        /// <summary>
        /// address and cityAddress are given alongside separate city, state and zipCode fields.
        /// </summary>
        public string address { get; set; }
        public string cityAddress { get; set; }
        public string allergies { get; set; }
        public string bonus { get; set; }
        public string pets { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string zipCode { get; set; }
        public GetClientAttributes[] serviceAttributeList { get; set; }
    }
    public class GetClientAttributes
    {
        /// <summary>
        /// Each attribute pairs its text with an id.
        /// </summary>
        public string ServiceAttribute { get; set; }
        public string Id { get; set; }
    }

}
