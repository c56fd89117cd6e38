/*
 * Daily notes and activity entries for one caregiver and appointment, with the token beside them.
 */
namespace Garsania.Models.RequestJSON
{
    public class Json_Add_Activities_Model
    {
        public string jwtToken { get; set; }
        public string caregiverUUID{ get; set; }
        public string appointmentId{ get; set; }
         public string dailyNotes { get; set; }
         public Json_Fac_ActivityList[] dailyActivitiesList { get; set; }
     }

    /// <summary>
    /// Two property names start with a capital letter and two do not; name-based mapping sees each
    /// name exactly as written.
    /// </summary>
    public class Json_Fac_ActivityList
    {
        public string DailyActivity { get; set; }
        public string Id{ get; set; }
        public string answer{ get; set; }
        public string dailyActivitesId{ get; set; }
    }
}
