/*
 * Declares one asynchronous call that returns a list of ContactModel entries.
 */
using Garsania.Models.OtherModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garsania.Interfaces
{
	public interface ISelectContacts
	{
		Task<List<ContactModel>> GetMobileContacts();
	}
}
