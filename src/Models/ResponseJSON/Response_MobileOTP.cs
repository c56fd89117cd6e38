// Reply of the login-code requests (request and verify) for caregivers and care receivers.
namespace Garsania.Models.ResponseJSON
{
    public class Response_MobileOTP
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public string jwtToken { get; set; }
        public string uuid { get; set; }
        public string clientUUID { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string imgURL { get; set; }
        public string email { get; set; }
        /// <summary>
        /// "1" when the account has an email address.
        /// </summary>
        public string emailStatus { get; set; }
        /// <summary>
        /// "yes" when that email address is verified.
        /// </summary>
        public string isMailVerified { get; set; }
        /// <summary>
        /// "1" when the user is connected with an agency.
        /// </summary>
        public string isConnectedWithAnyAgency { get; set; }
        public string address { get; set; }
        public string addressLine { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postalCode { get; set; }
    }
}
