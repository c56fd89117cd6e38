/*
 * Describes the progress notes reply: a status pair and a list of ProgressNotes, each holding a
 * single notes string.
 */
using System.Collections.Generic;

namespace Garsania.Models.ResponseJSON
{
    public class ProgressNotesModel
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }

        public List<ProgressNotes> list { get; set; }
    }

    public class ProgressNotes
    {
        public string notes { get; set; }
    }
}
