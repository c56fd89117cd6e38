/*
 * Links a facility shift and a caregiver to a list of care receivers.
 */
using System.Collections.Generic;

namespace Garsania.Models.RequestJSON
{
    public class ReqJsonAddCoronaForFacility
    {
        public string jwtToken { get; set; }
        public string facilityShiftId { get; set; }
        public string caregiverUUID { get; set; }
        public List<AddCoronaList> careClientUUIDList { get; set; }
    }

    /// <summary>
    /// Each list entry is an object holding one UUID, not a bare string.
    /// </summary>
    public class AddCoronaList
    {
        public string careClientUUID { get; set; }
    }
}
