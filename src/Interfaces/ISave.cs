/*
 * Declares an async save that takes a file name, a content type and a MemoryStream.
 */
using System.IO;
using System.Threading.Tasks;

namespace Garsania.Interfaces
{
	public interface ISave
	{
		Task Save(string filename, string contentType, MemoryStream stream);
	}
}
