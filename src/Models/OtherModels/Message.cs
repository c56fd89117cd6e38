/*
 * Maps a message JSON object through Newtonsoft.Json attributes, so keys written and read come
 * from each PropertyName, not the C# property name.
 */
using Newtonsoft.Json;
using System;

namespace Garsania.Models.OtherModels
{
    public class Message
    {

        [JsonProperty(PropertyName = "personId")]
        public string PersonId { get; set; }


        /// <summary>
        /// Kept as the raw JSON string; nothing here parses it into a date.
        /// </summary>
        [JsonProperty(PropertyName = "messageDateTime")]
        public string MessageDateTime { get; set; }


        [JsonProperty(PropertyName = "imageUrl")]
        public string ImageUrl { get; set; }


        [JsonProperty(PropertyName = "caregiverName")]
        public string CaregiverName { get; set; }


        [JsonProperty(PropertyName = "messageId")]
        public string MessageId { get; set; }

        [JsonProperty(PropertyName = "isVisible")]
        public bool IsVisible { get; set; }


        /// <summary>
        /// Written under the capitalized key Acknowledge, unlike its neighbours; when absent from
        /// input it stays false.
        /// </summary>
        [JsonProperty(PropertyName = "Acknowledge")]
        public bool Acknowledge { get; set; }


        [JsonProperty(PropertyName = "videoUrl")]
        public string VideoUrl { get; set; }

        [JsonProperty(PropertyName = "pdfUrl")]
        public string PDFUrl { get; set; }

        /// <summary>
        /// Reading {"message_index": 3} sets 3; a missing key leaves 0.
        /// </summary>
        [JsonProperty(PropertyName = "message_index")]
        public int Message_Index { get; set; }

        [JsonProperty(PropertyName = "message_text")]
        public string Message_Text { get; set; }

        [JsonProperty(PropertyName = "group_name")]
        public string Group_Name { get; set; }

        /// <summary>
        /// Skipped in both directions, so deserialized messages hold default(DateTime) until code
        /// assigns it.
        /// </summary>
        [JsonIgnore]
        public DateTime TimeReceived { get; set; }

        [JsonProperty(PropertyName = "message_viewICon")]
        public string Message_ViewICon { get; set; }
    }
}
