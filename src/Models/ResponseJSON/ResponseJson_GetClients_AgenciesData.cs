namespace Garsania.Models.ResponseJSON
{
    /// <summary>
    /// dataList uses a type not shown here. Its properties are filled by name matching.
    /// </summary>
    public class ResponseJson_GetClients_AgenciesData
    {
        public string responseCode { get; set; }
        public ResponseJson_AgencySpecificData[] dataList { get; set; }
    }
}
