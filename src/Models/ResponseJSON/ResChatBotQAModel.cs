/*
 * Describes the chat bot reply: a status pair, an answer string and a list of ChatBotQAList
 * entries, each an int id with a role and content.
 */
using System.Collections.Generic;

namespace Garsania.Models.ResponseJSON
{
    public class ResChatBotQAModel
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public string answer { get; set; }

        public List<ChatBotQAList> chatBotQAList { get; set; }

    }

    public class ChatBotQAList
    {
        public int Id { get; set; }
        public string Role { get; set; }
        public string Content { get; set; }
    }
}
