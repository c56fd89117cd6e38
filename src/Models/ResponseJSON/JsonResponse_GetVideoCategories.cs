/*
 * Describes the video categories reply: a status pair and an array of JsonResponse_CategoryList,
 * each with a topic name, an id and an image link.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetVideoCategories
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public JsonResponse_CategoryList[] list { get; set; }
    }

    public class JsonResponse_CategoryList
    {
        public string topicName { get; set; }
        public string id { get; set; }
        public string imgLink { get; set; }
    }
}
