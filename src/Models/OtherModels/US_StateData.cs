/*
 * Holds a list of name/value string pairs, each pair one State_Data, wrapped by US_StateData.
 */
namespace Garsania.Models.OtherModels
{
    public class US_StateData
    {
        public State_Data[] state_dataList { get; set; }
    }

    public class State_Data
    {
        public string name { get; set; }
        public string value { get; set; }
    }
}
