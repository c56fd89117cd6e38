/*
 * Describes the care plan reply. Besides the status pair, it carries plan-wide notes and goals
 * next to an array of Json_GetCarePlan entries, each with its category, subcategory, question and
 * answer.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_CarePlanModel
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public Json_GetCarePlan[] servicesListBOList { get; set; }
        public string notes { get; set; }
        public string goals { get; set; }
    }

    public class Json_GetCarePlan
    {
        public string category { get; set; }
        public string subCategory { get; set; }
        public string queId { get; set; }
        public string answer { get; set; }
        public string createdOn { get; set; }
        /// <summary>
        /// Flags such as isActive, PRN and vitalFlag are text rather than bool, so callers compare
        /// string values.
        /// </summary>
        public string isActive { get; set; }
        public string isActiveIn { get; set; }
        public string subCatId { get; set; }
        public string type { get; set; }
        public string questions { get; set; }
        public string notes { get; set; }
        public string PRN { get; set; }
        public string vitalFlag { get; set; }
    }
}
