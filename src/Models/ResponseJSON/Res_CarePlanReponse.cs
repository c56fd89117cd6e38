/*
 * Describes a care plan three levels deep: subcategories hold questions, and each question holds
 * saved answers and category levels. Res_CarePlanType is a separate, shorter response that lists
 * plan types.
 */
using System;

namespace Garsania.Models.ResponseJSON
{
    /// <summary>
    /// Plan-wide notes sit here, beside the subcategory array; per-subcategory notes are in
    /// CategoryNotes.
    /// </summary>
    public class Res_CarePlanResponse
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public Res_CarePlan_Nurse[] servicesListBOList { get; set; }
        public string notes { get; set; }
    }

    public class Res_CarePlan_Nurse
    {
        public string SubCategoryId { get; set; }
        public string SubCategory { get; set; }
        public string CategoryNotes { get; set; }
        public Task_QuestionList[] QuestionList { get; set; }
    }
    public class Task_QuestionList
    {
        public string QuestionId { get; set; }
        public string Question { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// A question's answers and its category levels are arrays, so one question can hold
        /// several of each; either may be null.
        /// </summary>
        public Task_Answers[] UserAnwser { get; set; }
        public Task_CategoryLevel[] CategoryLevel { get; set; }
    }
    /// <summary>
    /// One saved answer: the yes/no answer, the days it is due and whether it is as needed.
    /// </summary>
    public class Task_Answers
    {
        public string Answer { get; set; }
        /// <summary>
        /// The days are strings, not bools, so a due day is read by comparing the text.
        /// </summary>
        public string Sunday { get; set; }
        public string Monday { get; set; }
        public string Tuesday { get; set; }
        public string Wednesday { get; set; }
        public string Thursday { get; set; }
        public string Friday { get; set; }
        public string Saturday { get; set; }
        public string PRN { get; set; }
    }
    public class Task_CategoryLevel
    {
        public string NumberOfSubCategory { get; set; }
        public string LevelFirst { get; set; }
        public string LevelSecond { get; set; }
    }

    /// <summary>
    /// There is no responseMessage here, unlike Res_CarePlanResponse.
    /// </summary>
    public class Res_CarePlanType
    {
        public string responseCode { get; set; }
        public Res_TypeList_CarePlan[] servicesListBOList { get; set; }
    }

    public class Res_TypeList_CarePlan
    {
        public string carePlanType { get; set; }
        public string carePlanId { get; set; }
        /// <summary>
        /// isUserCarePlan is a string, not a bool.
        /// </summary>
        public string isUserCarePlan { get; set; }
    }
}
