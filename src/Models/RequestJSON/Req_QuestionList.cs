// One care plan question with its day-of-week and as-needed (PRN) answers, as CareTasks collects them.
namespace Garsania.Models.RequestJSON
{
    public class Req_QuestionList
    {
        public string questionId { get; set; }
        public string answer { get; set; }
        public string sunday { get; set; }
        public string monday { get; set; }
        public string tuesday { get; set; }
        public string wednesday { get; set; }
        public string thursday { get; set; }
        public string friday { get; set; }
        public string saturday { get; set; }
        public string prn { get; set; }
    }
}
