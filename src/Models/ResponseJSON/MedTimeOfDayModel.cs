/*
 * Describes one time-of-day dose entry: the time, amount, dosage and dosage unit, all as text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class MedTimeOfDayModel
    {
        public string TimeOfDay { get; set; }
        public string Amount { get; set; }
        public string Dosage { get; set; }
        public string DosageUnit { get; set; }
    }
}
