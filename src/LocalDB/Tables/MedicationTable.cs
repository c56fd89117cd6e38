/*
 * Describes one medication for a care client and appointment: identifiers, dosage, route,
 * frequency, amount and unit, pill count, prescriber, pharmacy, instructions and status values.
 * Each private auto-property is storage only; Newtonsoft.Json skips it as an unattributed private
 * member. Instead, it reads and writes the public property whose JsonProperty string sets the JSON
 * key. Every scalar, numeric ones included, is kept as a string, so this class does no parsing or
 * validation.
 */
using System.Collections.Generic;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class MedicationTable
    {
        private string id { get; set; }
        private string careClientUUID { get; set; }
        private string medicationId { get; set; }
        private string status { get; set; }
        private string dosage { get; set; }
        private string givenFor { get; set; }
        private string frequency { get; set; }
        private string route { get; set; }
        private string timeofDay { get; set; }
        private string amount { get; set; }
        private string createdBy { get; set; }
        private string typeOfMedication { get; set; }
        private string instructions { get; set; }
        private string pharmacyName { get; set; }
        private string precautions { get; set; }
        private string prescribedBy { get; set; }
        private string appointmentId { get; set; }
        /// <summary>
        /// The token string travels with the row and is serialized under jwtToken like any other
        /// field.
        /// </summary>
        private string jwtToken { get; set; }
        private string amountUnit { get; set; }
        private string medicationStatus { get; set; }


        /// <summary>
        /// MedicationStatus and Status are separate values with separate keys, so setting one
        /// leaves the other unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "medicationStatus")]
        public string MedicationStatus
        {
            get => medicationStatus;
            set => medicationStatus = value;
        }


        /// <summary>
        /// This is declared apart from the others but exposed through NumberOfPills like them. As a
        /// string, a count such as 2 is stored as "2".
        /// </summary>
        private string numberOfPills { get; set; }

        /// <summary>
        /// Holds time-of-day entries as MedTimeOfDayModel objects, serialized as a JSON array under
        /// timeOfDayList. The setter keeps the list reference it is given.
        /// </summary>
        private List < MedTimeOfDayModel > timeOfDayList { get; set; }

        [JsonProperty(PropertyName = "timeOfDayList")]
        public List<MedTimeOfDayModel> TimeOfDayList
        {
            get => timeOfDayList;
            set => timeOfDayList = value;
        }

        [JsonProperty(PropertyName = "route")]
        public string Route
        {
            get => route;
            set => route = value;
        }

        /// <summary>
        /// The unit sits beside Amount in its own field. A value of 5 with unit mg is therefore two
        /// strings, "5" and "mg", which callers must keep together.
        /// </summary>
        [JsonProperty(PropertyName = "amountUnit")]
        public string AmountUnit
        {
            get => amountUnit;
            set => amountUnit = value;
        }

        [JsonProperty(PropertyName = "numberOfPills")]
        public string NumberOfPills
        {
            get => numberOfPills;
            set => numberOfPills = value;
        }

        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get => appointmentId;
            set => appointmentId = value;
        }

        [JsonProperty(PropertyName = "jwtToken")]
        public string JwtToken
        {
            get => jwtToken;
            set => jwtToken = value;
        }

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }

        [JsonProperty(PropertyName = "careClientUUID")]
        public string CareClientUUID
        {
            get => careClientUUID;
            set => careClientUUID = value;
        }

        [JsonProperty(PropertyName = "medicationId")]
        public string MedicationId
        {
            get => medicationId;
            set => medicationId = value;
        }

        [JsonProperty(PropertyName = "status")]
        public string Status
        {
            get => status;
            set => status = value;
        }

        [JsonProperty(PropertyName = "dosage")]
        public string Dosage
        {
            get => dosage;
            set => dosage = value;
        }

        [JsonProperty(PropertyName = "givenFor")]
        public string GivenFor
        {
            get => givenFor;
            set => givenFor = value;
        }

        [JsonProperty(PropertyName = "frequency")]
        public string Frequency
        {
            get => frequency;
            set => frequency = value;
        }
        /// <summary>
        /// Amount and NumberOfPills are independent strings; nothing here derives one from the
        /// other.
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public string Amount
        {
            get => amount;
            set => amount = value;
        }


        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy
        {
            get => createdBy;
            set => createdBy = value;
        }

        /// <summary>
        /// The key is timeofDay with a lowercase o, distinct from timeOfDayList. Nothing in this
        /// class keeps this single string and that list in step.
        /// </summary>
        [JsonProperty(PropertyName = "timeofDay")]
        public string TimeofDay
        {
            get => timeofDay;
            set => timeofDay = value;
        }

        [JsonProperty(PropertyName = "typeOfMedication")]
        public string TypeOfMedication
        {
            get => typeOfMedication;
            set => typeOfMedication = value;
        }

        [JsonProperty(PropertyName = "instructions")]
        public string Instructions
        {
            get => instructions;
            set => instructions = value;
        }

        [JsonProperty(PropertyName = "pharmacyName")]
        public string PharmacyName
        {
            get => pharmacyName;
            set => pharmacyName = value;
        }

        [JsonProperty(PropertyName = "precautions")]
        public string Precautions
        {
            get => precautions;
            set => precautions = value;
        }

        [JsonProperty(PropertyName = "prescribedBy")]
        public string PrescribedBy
        {
            get => prescribedBy;
            set => prescribedBy = value;
        }
    }
}
