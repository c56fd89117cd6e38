/*
 * Collects end-of-shift answers for an appointment: expenses, miles, comments, a work-safety
 * answer, a reason, a symptom answer and how the shift went. Each is a string behind a private
 * auto-property, and only the public properties reach JSON, under the key named in each attribute.
 */
using Newtonsoft.Json;

namespace Garsania.LocalDB.Tables
{
    public class OtherComments_Table
    {
        private string id {get;set;}
        private string appointmentId {get;set;}
        /// <summary>
        /// Expenses and miles are strings, so an amount like 12.50 is stored as "12.50", and any
        /// sum over shifts needs parsing first.
        /// </summary>
        private string expenses {get;set;}
        private string comments {get;set;}
        private string workSafe {get;set;}
        private string miles {get;set;}
        private string reason {get;set;}
        /// <summary>
        /// The isCoronaSymptoms key also appears in NormalShift_CovidInfo. The two classes hold
        /// separate values, and nothing here keeps them in step.
        /// </summary>
        private string isCoronaSymptoms {get;set;}
        private string howsShift {get;set;}

        [JsonProperty(PropertyName = "appointmentId")]
        public string AppointmentId
        {
            get => appointmentId;
            set => appointmentId = value;
        }

        [JsonProperty(PropertyName = "expenses")]
        public string Expenses
        {
            get => expenses;
            set => expenses = value;
        }

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => id;
            set => id = value;
        }

        [JsonProperty(PropertyName = "comments")]
        public string Comments
        {
            get => comments;
            set => comments = value;
        }

        [JsonProperty(PropertyName = "workSafe")]
        public string WorkSafe
        {
            get => workSafe;
            set => workSafe = value;
        }

        [JsonProperty(PropertyName = "miles")]
        public string Miles
        {
            get => miles;
            set => miles = value;
        }

        [JsonProperty(PropertyName = "reason")]
        public string Reason
        {
            get => reason;
            set => reason = value;
        }

        [JsonProperty(PropertyName = "isCoronaSymptoms")]
        public string IsCoronaSymptoms
        {
            get => isCoronaSymptoms;
            set => isCoronaSymptoms = value;
        }

        [JsonProperty(PropertyName = "howsShift")]
        public string HowsShift
        {
            get => howsShift;
            set => howsShift = value;
        }
    }
}
