/*
 * Describes the client observation questions reply: a status pair and an array of Json_CLO_QModel,
 * each with a question id, question, answer and notes as text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetCLOQuestions
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }

        public Json_CLO_QModel[] dataList { get; set; }
    }
    public class Json_CLO_QModel
    {
        public string careClientObservationQuestionId { get; set; }
        public string careClientObservationQuestion { get; set; }
        public string careClientObservationAnswer { get; set; }
        public string notes { get; set; }
    }
}
