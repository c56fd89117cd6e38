/*
 * Collects a care receiver's recent health history for one nurse: falls, hospitalizations,
 * medication changes and physician appointments, all as strings.
 */
namespace Garsania.Models.RequestJSON
{
    public class History_Event_Model
    {
        public string careClientUUID { get; set; }
        public string nurseUUID { get; set; }

        /// <summary>
        /// Yes/no answers and dates are plain strings with no parsing or checks here; a value that
        /// is never set stays null.
        /// </summary>
        public string hasClientFallenRecently { get; set; }
        public string fallenDate { get; set; }
        public string reasonForFall { get; set; }
        public string doesClientHaveHistoryOfFalls{ get; set; }
        public string fallRisk { get; set; }

        public string hasClientHadAnyRecentHospitalizations { get; set; }
        public string hospitalizationDate { get; set; }
        public string anyNewMedicationsOrDiagnosesNotReflectedOnLists { get; set; }
        public string newMedicationDetails { get; set; }

        /// <summary>
        /// Follow-up fields for medication changes, appointments and hospital stays sit side by
        /// side; nothing here ties a detail field to the yes/no question it answers.
        /// </summary>
        public string hasClientHadAnyRecentMedicationChanges { get; set; }
        public string dateOfMedicationChanges { get; set; }
        public string dateOfAppointment { get; set; }
        public string physicianName { get; set; }
        public string lengthOfStayOfHospitalization { get; set; }
        public string reasonForHospitalization { get; set; }
        public string speciality { get; set; }
        public string reasonForAppointment { get; set; }
        public string anyChangesInLastAppointment { get; set; }
        public string describeTheChange { get; set; }
    }
}
