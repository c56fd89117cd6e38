namespace Garsania.Models.ResponseJSON
{
    /// <summary>
    /// The element type TelteNoUsers is used as named; its fields come from the server.
    /// </summary>
    public class Res_GetTelteNoUsers
    {
        public string responseMessage { get; set; }
        public TelteNoUsers[] dataList { get; set; }
    }
}
