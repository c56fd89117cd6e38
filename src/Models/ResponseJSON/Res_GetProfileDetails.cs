/*
 * Profile data as an array, with one person's name, contact details, address, image and map
 * coordinates per element.
 */
namespace Garsania.Models.ResponseJSON
{
    public class Res_GetProfileDetails
    {
        public string responseMessage { get; set; }
        public ProfileDetails[] dataList { get; set; }
     }

    public class ProfileDetails
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailId { get; set; }
        public string MobileNo { get; set; }
        public string Address { get; set; }
        public string AddressLine { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string ImgURL { get; set; }
        /// <summary>
        /// Coordinates are strings and need parsing before they can be used as numbers.
        /// </summary>
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        /// <summary>
        /// A bool that defaults to false when not set.
        /// </summary>
        public bool ProfileAccess { get; set; }
    }
}
