/*
 * Carries one contact's given and family names, email and phone lists, and a selection flag; it
 * holds no logic.
 */
using System.Collections;
using System.Collections.Generic;

namespace Garsania.Models.OtherModels
{
    public class ContactModel
    {
        /// <summary>
        /// Non-generic IList, so items come back as object and need a cast.
        /// </summary>
        public IList EmailId { set; get; }
        public IList PhoneNumbers { set; get; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public bool IsSelected { get; set; }

    }
}
