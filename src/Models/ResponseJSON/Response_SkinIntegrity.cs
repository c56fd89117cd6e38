/*
 * Skin issue records, each holding a set of named skin checks that have a true or false value and
 * optional other text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class ResSkinIntegrityModel
    {

        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        /// <summary>
        /// ObservableCollection raises events on add and remove, so bound lists follow those
        /// changes; the type name is written out in full.
        /// </summary>
        public  System.Collections.ObjectModel.ObservableCollection<ResGetSkinIssues> list { get; set; }
    }

    public class ResGetSkinIssues
    {
        public string Id { get; set; }
        public string CareClientUUID { get; set; }
        public string CaregiverUUID { get; set; }
        public string Comments { get; set; }
        public string SkinIntake { get; set; }
        public string SkinNotIntake { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<SkinIntegrityValue> SkinIntegrityValues { get; set; }
    }

    public class SkinIntegrityValue
    {
        public string Id { get; set; }
        public string Keys { get; set; }
        public bool values { get; set; }
        public string Other { get; set; }

    }
}
