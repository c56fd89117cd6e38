/*
 * Lists the care receiver's agency and independent caregiver links. Each element carries ids, an
 * access token, the company's contact details, the receiver's own name and image, other contacts,
 * and two sets of address fields.
 */
namespace Garsania.Models.ResponseJSON
{
    /// <summary>
    /// One element per agency or independent caregiver the care receiver is connected with. Its
    /// properties are filled by name matching.
    /// </summary>
    public class ResponseJson_GetClients_AgenciesData
    {
        public string responseCode { get; set; }
        /// <summary>
        /// Null unless set; check it before iterating.
        /// </summary>
        public ResponseJson_AgencySpecificData[] dataList { get; set; }
    }

    public class ResponseJson_AgencySpecificData
    {
        /// <summary>
        /// Every property is a string, so an absent value is null, not empty.
        /// </summary>
        public string careClientUUID { get; set; }
        public string clientId { get; set; }
        public string clientLocationId { get; set; }
        public string clientIdentifier { get; set; }
        public string clientAccessToken { get; set; }
        public string patientIdentifier { get; set; }
        public string companyName { get; set; }
        public string contactNo { get; set; }
        public string contactUUID { get; set; }
        public string imageUrl { get; set; }
        public string userType { get; set; }
        public string type { get; set; }
        public string clientFirstName { get; set; }
        public string clientLastName { get; set; }
        public string clientImageUrl { get; set; }
        /// <summary>
        /// messageCount is a string, so comparing it with zero needs parsing first.
        /// </summary>
        public string messageCount { get; set; }
        /// <summary>
        /// Each other*ContactDetail field holds one contact's details as a single string.
        /// </summary>
        public string otherContactFirstName { get; set; }
        public string otherContactLastName { get; set; }
        public string otherPrimaryContactDetail { get; set; }
        public string otherEmergencyContactDetail { get; set; }
        public string otherFinancialContactDetail { get; set; }
        public string otherMedicalContactDetail { get; set; }
        public string agencyPaymentEmailId { get; set; }
        /// <summary>
        /// The patient* fields and the unprefixed address fields below are two separate addresses;
        /// keep them apart when reading or copying them.
        /// </summary>
        public string patientAddressLine1 { get; set; }
        public string patientAddressLine2 { get; set; }
        public string patientCity { get; set; }
        public string patientState { get; set; }
        public string patientZip { get; set; }
        public string address { get; set; }
        public string addressLine { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string zip { get; set; }
        public string description { get; set; }
    }
}
