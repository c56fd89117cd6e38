/*
 * Past feedback entries, each with its issue, suggestion, reply and status text.
 */
namespace Garsania.Models.ResponseJSON
{

    public class Res_GetPastFeedback
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public Res_PastFeedback[] dataList { get; set; }
    }

    public class Res_PastFeedback
    {
        public string Issue { get; set; }
        public string Suggest { get; set; }
        public string Likes { get; set; }
        public string CreatedOn { get; set; }
        public string FeedbackResponse { get; set; }
        public string FeedbackStatus { get; set; }
        public string FeedbackFrom { get; set; }
        public string RepliedOn { get; set; }
        public string AgencyName { get; set; }
        /// <summary>
        /// attachments is one string; nothing here turns it into Res_PastFeed_Attachment values.
        /// </summary>
        public string attachments { get; set; }
    }
    /// <summary>
    /// A separate url-and-tag shape; Res_PastFeedback has no property of this type.
    /// </summary>
    public class Res_PastFeed_Attachment
    {
        public string url { get; set; }
        public string tag { get; set; }
    }
}
