/*
 * Availability_Model keeps DateTime times per day, while Json_Add_Availability holds string times
 * plus a list of week days, each wrapped in an object.
 */
using System;

namespace Garsania.Models.RequestJSON
{
    public class Availability_Model
    {
        public string day { get; set; }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
    }

    public class Json_Add_Availability  
    {
        public string jwtToken { get; set; }
        public string caregiverUUID { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        /// <summary>
        /// List is written out in full because only System is imported.
        /// </summary>
        public System.Collections.Generic.List<Request_AddAvailabilityList> weekDays { get; set; }
    }
    public class Request_AddAvailabilityList
    {
        public string days { get; set; }
    }

}
