/*
 * Describes the users reply: a message and an array of CareCruiserUsers, each with a first and
 * last name, an image link and a UUID.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetCareCruiserUsers
    {
        public string responseMessage { get; set; }
        public CareCruiserUsers[] dataList { get; set; }
    }

    public class CareCruiserUsers
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string ImageUrl { get; set; }
        public string UUID { get; set; }
    }
}
