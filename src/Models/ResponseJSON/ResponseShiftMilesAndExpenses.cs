/*
 * Miles and expenses per shift, with billable and payable flags, a reason, comments and the
 * caregiver's shift experience.
 */
namespace Garsania.Models.ResponseJSON
{
    public class ResponseShiftMilesExpensesModel
    {
        public string responseCode { get; set; }
        public ResponseJsonShiftmilesExpensesList[] appointmentList { get; set; }
    }

    public class ResponseJsonShiftmilesExpensesList
    {
        /// <summary>
        /// All values, including the Is* flags, are strings; reading a flag means comparing its
        /// text, not testing a bool.
        /// </summary>
        public string Expenses { get; set; }
        public string Miles { get; set; }
        public string IsMilesBillable { get; set; }
        public string IsMilesPayable { get; set; }
        public string IsExpensesBillable { get; set; }
        public string IsExpensesPayable { get; set; }
        public string Reason { get; set; }
        public string Comments { get; set; }
        public string CaregiverShiftExperience { get; set; }
        public string WorkSafe { get; set; }
    }
}
