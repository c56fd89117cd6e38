/*
 * Holds three small types; two of them carry a Value and Label pair serialized by Newtonsoft under
 * lowercase "value" and "label" keys.
 */
namespace Garsania.Models
{
    using Newtonsoft.Json;

    #pragma warning disable SA1402 // File may only contain a single type
    public class CgEdit
    {
        /// <summary>
        /// Both arguments are ignored and the type holds no state.
        /// </summary>
        public CgEdit(string todaydate, string mindate)
        { }
    }

    public class Urinepeople
    {
        /// <summary>
        /// Arguments are ignored, so Value and Label stay null until assigned.
        /// </summary>
        public Urinepeople(string todaydate, string mindate)
        { }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }
    }

    public partial class UrineLevels
    {
        /// <summary>
        /// Arguments are ignored here as well.
        /// </summary>
        public UrineLevels(string todaydate, string mindate)
        { }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }
    }
    #pragma warning restore SA1402 // File may only contain a single type
}
