/*
 * Goal results for one appointment, one entry per goal with its met flag, interventions and
 * prompted time.
 */
using System.Collections.Generic;

namespace Garsania.Models.RequestJSON
{
    public class ReqGoalsModel
    {
        public string jwtToken { get; set; }
        public string loginUUID { get; set; }
        public string appointmentId { get; set; }
        public List<ReqGoalList> list { get; set; }
    }

    public class ReqGoalList
    {
        public string id { get; set; }
        public string goalId { get; set; }
        public string goalMet { get; set; }
        /// <summary>
        /// Interventions are a list of plain strings; the list is null unless set.
        /// </summary>
        public List<string> interventionList { get; set; }
        public string other { get; set; }
        public string promptedTime { get; set; }

    }


}
