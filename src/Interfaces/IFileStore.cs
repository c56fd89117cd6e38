/*
 * Declares a synchronous path getter plus asynchronous file methods that each take a file name and
 * return a string; saving also takes a MemoryStream, and saving voice takes an aptID.
 */
using System.IO;
using System.Threading.Tasks;

namespace Garsania.Interfaces
{
	public interface IFileStore
	{
		string GetFilePath();
		Task<string> Get_SavePath(string fileName, MemoryStream stream);
		Task<string> Get_SavedFileStream(string fileName);

		Task<string> Get_PDFFileStream(string fileName);

		Task<string> Get_VoiceFileStream(string fileName);

		Task<string> Save_VoiceFileStream(string fileName, string aptID);
	}
}
