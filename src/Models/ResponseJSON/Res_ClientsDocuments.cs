/*
 * A single document entry: its link, a tag and its creation time, all strings.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Res_ClientsDocuments
    {
        public string url { get; set; }
        public string tag { get; set; }
        public string createdOn { get; set; }
    }
}
