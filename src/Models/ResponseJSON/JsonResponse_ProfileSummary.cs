/*
 * Describes the profile summary reply. dataList and messageList both use Summarry_Details, which
 * holds shift, message and reminder counts and hours as text, plus an appReview flag.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_ProfileSummary
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public Summarry_Details[] dataList { get; set; }
        public Summarry_Details[] messageList { get; set; }


    }
    public class Summarry_Details
    {
        public string openShiftCount { get; set; }
        public string upcomingShiftCount { get; set; }
        public string unreadMessageCount { get; set; }
        public string newRemindersCount { get; set; }
        public string scheduleHour { get; set; }
        public string actualHour { get; set; }
        public string reminderCount { get; set; }
        public string countMessageUnread { get; set; }

        /// <summary>
        /// The initializer sets false, which is the bool default, so a missing key leaves appReview
        /// false.
        /// </summary>
        public bool appReview { get; set; } = false;
    }
}
