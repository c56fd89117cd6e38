/*
 * Carries the physician details attached to a care plan alert as strings that Json.NET reads and
 * writes under the keys named in each JsonProperty attribute. Every member passes its value
 * through with no validation or formatting, so a key missing from the JSON leaves its property
 * null.
 */
using System;
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    /// <summary>
    /// This class contains variables that has information about Medical Contacts.
    /// </summary>
    public class Alerts_MedicalContacts
    {
        /// <summary>
        /// Unlike the other members, Id is an auto-property, but it serializes the same way.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        private String appointmentID;
        /// <summary>
        /// The key is "appointmentID" with a capital ID, as in Alerts_EmergencyContacts. What
        /// appears in the JSON is the attribute string, not the property name.
        /// </summary>
        [JsonProperty(PropertyName = "appointmentID")]
        public String AppointmentID
        {
            get { return this.appointmentID; }
            set { this.appointmentID = value; }
        }

        /// <summary>
        /// The address is split into two lines plus city, state, zip code and country, and this
        /// class does not join them.
        /// </summary>
        private string physicianAddressLine1;
        [JsonProperty(PropertyName = "physicianAddressLine1")]
        public string PhysicianAddressLine1
        {
            get { return this.physicianAddressLine1; }
            set { this.physicianAddressLine1 = value; }
        }

        private string physicianAddressLine2;
        [JsonProperty(PropertyName = "physicianAddressLine2")]
        public string PhysicianAddressLine2
        {
            get { return this.physicianAddressLine2; }
            set { this.physicianAddressLine2 = value; }
        }

        private string physicianCity;
        [JsonProperty(PropertyName = "physicianCity")]
        public string PhysicianCity
        {
            get { return this.physicianCity; }
            set { this.physicianCity = value; }
        }

        private string physicianCountry;
        [JsonProperty(PropertyName = "physicianCountry")]
        public string PhysicianCountry
        {
            get { return this.physicianCountry; }
            set { this.physicianCountry = value; }
        }

        /// <summary>
        /// Fax and office phone are free-form strings with no number format enforced.
        /// </summary>
        private string physicianFax;
        [JsonProperty(PropertyName = "physicianFax")]
        public string PhysicianFax
        {
            get { return this.physicianFax; }
            set { this.physicianFax = value; }
        }

        private string physicianName;
        [JsonProperty(PropertyName = "physicianName")]
        public string PhysicianName
        {
            get { return this.physicianName; }
            set { this.physicianName = value; }
        }

        private string physicianOfficePhone;
        [JsonProperty(PropertyName = "physicianOfficePhone")]
        public string PhysicianOfficePhone
        {
            get { return this.physicianOfficePhone; }
            set { this.physicianOfficePhone = value; }
        }

        private string physicianState;
        [JsonProperty(PropertyName = "physicianState")]
        public string PhysicianState
        {
            get { return this.physicianState; }
            set { this.physicianState = value; }
        }

        /// <summary>
        /// The key here is "physicianZipCode", whereas Alerts_EmergencyContacts uses "postalCode",
        /// so the two contact types share no address keys.
        /// </summary>
        private string physicianZipCode;
        [JsonProperty(PropertyName = "physicianZipCode")]
        public string PhysicianZipCode
        {
            get { return this.physicianZipCode; }
            set { this.physicianZipCode = value; }
        }
    }
}
