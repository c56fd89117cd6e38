/*
 * Ties an array of observation question entries to one care receiver, appointment and caregiver;
 * the element type is imported from the ResponseJSON namespace.
 */
using Garsania.Models.ResponseJSON;
namespace Garsania.Models.RequestJSON
{
    public class JsonAdd_CLO_QAnswers
    {
        public string jwtToken { get; set; }
        public string careClientUUID { get; set; }
        public string appointmentId { get; set; }
        public string caregiverUUID { get; set; }
        public Json_CLO_QModel[] careClientObservationQuestionList { get; set; }
    }
}
