/*
 * Plain data holder for one row: a serial number plus five string fields, all left at their
 * defaults (zero and null) until set.
 */
namespace Garsania.Helpers
{
    public class Caresmobiexcelreusemapping
    {
        public Caresmobiexcelreusemapping()
        { }

        public int Sno { get; set; }
        public string WebsitePlaceval { get; set; }
        public string MobilePlaceval { get; set; }
        public string Type { get; set; }
        public string Element { get; set; }
        public string ApiName { get; set; }
    }
}
