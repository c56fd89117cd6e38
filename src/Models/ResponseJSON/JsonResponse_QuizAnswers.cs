/*
 * Describes the quiz answers reply: a status pair and an array of QuizAnswerList. Each entry ties
 * a caregiver UUID and a video id to a question count and the answers given.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_QuizAnswers
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public QuizAnswerList[] list { get; set; }
    }

    public class QuizAnswerList
    {
        public string CaregiverUUID { get; set; }
        public string videoName { get; set; }

        public string PlayerVideoId { get; set; }
        public string totalQuestion { get; set; }
        public QuizUserAnswers[] answer { get; set; }
    }

    public class QuizUserAnswers
    {
        public string correctAnswer { get; set; }
        public string question { get; set; }
        /// <summary>
        /// Each answer keeps the question, the correct answer and PlayerVideoQuestionAnswer side by
        /// side as text.
        /// </summary>
        public string PlayerVideoQuestionAnswer { get; set; }
    }
}
