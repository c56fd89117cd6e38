namespace Garsania.Models.ResponseJSON
{
    /// <summary>
    /// The caregivers a care receiver can invite; each element fills one row of Invite_CareProviders.
    /// </summary>
    public class Res_GetTelteNoUsers
    {
        public string responseMessage { get; set; }
        public TelteNoUsers[] dataList { get; set; }
    }

    public class TelteNoUsers
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ImageUrl { get; set; }
        public string UUID { get; set; }
        public string messageId { get; set; }
    }
}
