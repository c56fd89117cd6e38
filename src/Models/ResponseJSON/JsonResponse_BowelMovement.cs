/*
 * Describes the bowel movement notes reply: a status code, a message and an array of
 * BowelNotesModel records whose fields, the date and observed count included, are all text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_BowelMovement
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public BowelNotesModel[] list { get; set; }
    }

    public class BowelNotesModel
    {
        public string Notes { get; set; }
        public string BowelDate { get; set; }
        public string AbdominalPain { get; set; }
        public string ObservedNumbers { get; set; }
        public string TypeConsistency { get; set; }
    }
}
