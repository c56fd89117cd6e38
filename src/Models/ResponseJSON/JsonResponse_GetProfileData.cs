/*
 * Describes the profile hours reply: a status pair and an array of Json_GetCgHours. Each entry
 * pairs a company name and caregiver UUID with scheduled and worked hours, care points and an
 * hours status, all as text.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetProfileData
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public Json_GetCgHours[] list { get; set; }
    }

    public class Json_GetCgHours
    {
        public string CompanyName { get; set; }
        public string scheduledHour { get; set; }
        public string workedHour { get; set; }
        public string carePoints { get; set; }
        public string HrStatus { get; set; }
        public string CaregiverUUID { get; set; }
    }
}
