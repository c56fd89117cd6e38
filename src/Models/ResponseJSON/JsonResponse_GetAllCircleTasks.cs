/*
 * Describes the circle task list for a care client: the client id, a message and an array of
 * CareTasksList entries. Each entry mixes task data with display state such as button colours and
 * visibility.
 */
using Newtonsoft.Json;

namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetAllCircleTasks
    {
        public string careClientUUID { get; set; }
        public string responseMessage { get; set; }
        /// <summary>
        /// With NullValueHandling.Ignore, Json.NET leaves out a null dataList when writing and
        /// leaves the property untouched when the incoming value is null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public CareTasksList[] dataList { get; set; }
    }

    public class CareTasksList
    {
        public string Task { get; set; }
        public string taskId { get; set; }
        public string TaskApproveStatus { get; set; }
        public bool TaskStatus { get; set; }
        public string isApprove { get; set; }
        public string TaskReason { get; set; }
        public string ButtonYesColor { get; set; }
        public string ButtonNoColor { get; set; }
        public string ButtonYesTextColor { get; set; }
        public string ButtonNoTextColor { get; set; }
        public bool IsReasonAvailable { get; set; }
        public bool LayoutVisible { get; set; }


    }
}
