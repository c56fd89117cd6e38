/*
 * Holds one emergency contact attached to a care plan alert as a flat set of strings that Json.NET
 * maps to and from JSON. Each JsonProperty attribute fixes the JSON key, so a C# property can be
 * renamed without changing the JSON, but editing an attribute string changes the key. Nothing is
 * validated or computed here. A key absent from the incoming JSON leaves its property null, since
 * no member has an initializer.
 */
using System;
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// Alerts_EmergencyContacts model for the CarePlan alert's emergency contacts
    /// </summary>  
    public class Alerts_EmergencyContacts
    {
        /// <summary>
        /// Id is an auto-property, while the other members wrap explicit private fields. Both forms
        /// serialize the same way through the public property.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// The field is private and has no attribute, so only the public AppointmentID is
        /// serialized, under "appointmentID" with a capital ID.
        /// </summary>
        private String appointmentID;
        [JsonProperty(PropertyName = "appointmentID")]
        public String AppointmentID
        {
            get { return this.appointmentID; }
            set { this.appointmentID = value; }
        }

        private String lastName;
        [JsonProperty(PropertyName = "lastName")]
        public String LastName
        {
            get { return this.lastName; }
            set { this.lastName = value; }
        }

        private String firstName;
        [JsonProperty(PropertyName = "firstName")]
        public String FirstName
        {
            get { return this.firstName; }
            set { this.firstName = value; }
        }

        private String relationship;
        [JsonProperty(PropertyName = "relationship")]
        public String Relationship
        {
            get { return this.relationship; }
            set { this.relationship = value; }
        }

        /// <summary>
        /// Address is a single string, and city, state, postal code and country are kept in their
        /// own properties without being combined.
        /// </summary>
        private String address;
        [JsonProperty(PropertyName = "address")]
        public String Address
        {
            get { return this.address; }
            set { this.address = value; }
        }

        private String family;
        [JsonProperty(PropertyName = "family")]
        public String Family
        {
            get { return this.family; }
            set { this.family = value; }
        }

        private String country;
        [JsonProperty(PropertyName = "country")]
        public String Country
        {
            get { return this.country; }
            set { this.country = value; }
        }

        private String city;
        [JsonProperty(PropertyName = "city")]
        public String City
        {
            get { return this.city; }
            set { this.city = value; }
        }

        private String state;
        [JsonProperty(PropertyName = "state")]
        public String State
        {
            get { return this.state; }
            set { this.state = value; }
        }

        private String postalCode;
        [JsonProperty(PropertyName = "postalCode")]
        public String PostalCode
        {
            get { return this.postalCode; }
            set { this.postalCode = value; }
        }

        /// <summary>
        /// Other, mobile and work phones are held separately, and this class defines no order of
        /// preference among them.
        /// </summary>
        private String otherPhone;
        [JsonProperty(PropertyName = "otherPhone")]
        public String OtherPhone
        {
            get { return this.otherPhone; }
            set { this.otherPhone = value; }
        }

        private String email;
        [JsonProperty(PropertyName = "email")]
        public String Email
        {
            get { return this.email; }
            set { this.email = value; }
        }

        private String mobilePhone;
        [JsonProperty(PropertyName = "mobilePhone")]
        public String MobilePhone
        {
            get { return this.mobilePhone; }
            set { this.mobilePhone = value; }
        }

        /// <summary>
        /// The instruction is free text kept as received, with no length limit applied here.
        /// </summary>
        private String emergencyInstruction;
        [JsonProperty(PropertyName = "emergencyInstruction")]
        public String EmergencyInstruction
        {
            get { return this.emergencyInstruction; }
            set { this.emergencyInstruction = value; }
        }

        private String workPhone;
        [JsonProperty(PropertyName = "workPhone")]
        public String WorkPhone
        {
            get { return this.workPhone; }
            set { this.workPhone = value; }
        }

        /// <summary>
        /// This links the contact to a care plan by id only, and the plan itself is not embedded.
        /// </summary>
        private String carePlanId;
        [JsonProperty(PropertyName = "carePlanId")]
        public String CarePlanId
        {
            get { return this.carePlanId; }
            set { this.carePlanId = value; }
        }
    }
}
