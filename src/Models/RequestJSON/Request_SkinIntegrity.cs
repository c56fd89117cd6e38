// Request models of the skin integrity form (SkinIntegrityWS/addSkinIntegrityDetail).
using System.Collections.Generic;

namespace Garsania.Models.RequestJSON
{
    /// <summary>
    /// Saves the skin integrity form of an appointment.
    /// </summary>
    public class ReqSkinIntegrity
    {
        public string caregiverUUID { get; set; }
        public string appointmentId { get; set; }
        public string careClientUUID { get; set; }
        public string loginUUID { get; set; }
        public string comments { get; set; }
        public string skinIntake { get; set; }
        public string skinNotIntake { get; set; }
        public List<ListSkinIssues> list { get; set; }
    }

    /// <summary>
    /// One row of the form: the key names the body area or check box, values says whether it is
    /// ticked, other holds the free text of the "Other" rows.
    /// </summary>
    public class ListSkinIssues
    {
        public string keys { get; set; }
        public bool values { get; set; }
        public string other { get; set; }
    }

    /// <summary>
    /// One body area offered in the form's multi-select list.
    /// </summary>
    public class BodyPainModelForSkin
    {
        public string keys { get; set; }
        public bool values { get; set; }
        public string other { get; set; }
    }
}
