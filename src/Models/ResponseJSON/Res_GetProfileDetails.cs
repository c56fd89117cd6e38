namespace Garsania.Models.ResponseJSON
{
    /// <summary>
    /// Profile data returned as an array; callers choose which element to use.
    /// </summary>
    public class Res_GetProfileDetails
    {
        public string responseMessage { get; set; }
        public ProfileDetails[] dataList { get; set; }
     }
}
