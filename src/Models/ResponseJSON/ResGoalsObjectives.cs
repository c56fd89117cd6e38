/*
 * Describes the goals and objectives reply as a four-level tree. Each GoalDataList holds
 * GoalsObjectiveList objectives, each objective holds NowCompObjectiveMapping records, and each
 * record holds GoalsInterventionList interventions.
 */
using System.Collections.Generic;

namespace Garsania.Models.ResponseJSON
{
    public class ResGoalsObjectives
    {
        /// <summary>
        /// Unlike most replies here, responseCode is an int, so it must arrive as a whole number.
        /// </summary>
        public int responseCode { get; set; }
        public string responseMessage { get; set; }
        public List<GoalDataList> list { get; set; }
    }
    public class GoalDataList
    {
        public string goalId { get; set; }
        public string goals { get; set; }
        public string GoalHeadingCount { get; set; }
        public string promptedTime { get; set; }
        public List<GoalsObjectiveList> objectiveList { get; set; }
    }
    public class GoalsObjectiveList
    {
        public string id { get; set; }
        public string objective { get; set; }
        public string ObjectiveHeadingCount { get; set; }
        public List<NowCompObjectiveMapping> nowCompObjectiveMapping { get; set; }
    }

    public class NowCompObjectiveMapping
    {
        public string Id { get; set; }
        /// <summary>
        /// GoalMet, Other and promptedTime are text, and promptedTime also appears on the goal
        /// itself.
        /// </summary>
        public string GoalMet { get; set; }
        public string Other { get; set; }
        public string promptedTime { get; set; }
        public List<GoalsInterventionList> interventionList { get; set; }

    }
    public class GoalsInterventionList
    {
        public string Intervention { get; set; }
    }
}
