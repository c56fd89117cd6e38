/*
 * Describes the polls reply: a status pair and an array of PollingData. Each poll holds a
 * question, a reaction flag, an answer count as text and its options (PollingQuestions).
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_Polls
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public PollingData[] dataList { get; set; }
    }

    public class PollingData
    {
        public string PollId { get; set; }
        public string PollQuestion { get; set; }
        public string CreatedOn { get; set; }
        public bool isReacted { get; set; }
        public string totalAns { get; set; }
        public string type { get; set; }
        public PollingQuestions[] optionsList { get; set; }
    }

    public class PollingQuestions
    {
        public string PollOptionId { get; set; }
        public string PollOptions { get; set; }
        public string pollAnswer { get; set; }
        public double optionProgress { get; set; }
        /// <summary>
        /// The initializer sets 0, which is the same as the double default, so an option with no
        /// percentage in the data reads as 0.
        /// </summary>
        public double optionsPercentage { get; set; } = 0;
    }
}
