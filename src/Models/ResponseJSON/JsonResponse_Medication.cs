/*
 * Describes the medication reply: a status pair and an array of MedicationList_Model. Each entry
 * describes one medication's dosage, route, frequency, prescriber, pharmacy and precautions as
 * text.
 */
using System.Collections.Generic;

namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_Medication
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public MedicationList_Model[] list { get; set; }
    }

    public class MedicationList_Model
    {
        public string careClientUUID { get; set; }
        public string medicationId { get; set; }
        public string status { get; set; }
        public string dosage { get; set; }
        public string givenFor { get; set; }
        public string frequency { get; set; }
        public string route { get; set; }
        /// <summary>
        /// timeofDay and amount are single text values, while timeOfDayList below holds separate
        /// entries per time, each with its own amount, dosage and unit.
        /// </summary>
        public string timeofDay { get; set; }
        public string amount { get; set; }
        public string createdBy { get; set; }
        public string typeOfMedication { get; set; }
        public string instructions { get; set; }
        public string pharmacyName { get; set; }
        public string precautions { get; set; }
        public string prescribedBy { get; set; }
        public string numberOfPills { get; set; }
        public string amountUnit { get; set; }
        /// <summary>
        /// Each MedTimeOfDayModel entry gives a time of day, an amount, a dosage and a dosage unit.
        /// </summary>
        public List<MedTimeOfDayModel> timeOfDayList { get; set; }
        public string medicationStatus { get; set; }
    }

}
