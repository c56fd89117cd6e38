/*
 * Describes the reminders reply: a status pair and an array of JsonTaskReminder. Each reminder
 * holds a task name and id, an agency name, a creation date and a task status as text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Json_Response_GetReminders
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public JsonTaskReminder[] dataList { get; set; }
    }


    public class JsonTaskReminder
    {
        public string taskName { get; set; }
        public string taskId { get; set; }
        public string agencyName { get; set; }
        public string createdOn { get; set; }
        public string taskStatus { get; set; }


    }

}
