/*
 * Declares an async download by url and folder that returns a string, plus a completion event
 * carrying DownloadEventArgs.
 */
using Garsania.Utils;
using System;
using System.Threading.Tasks;

namespace Garsania.Interfaces
{
	public interface IDownloader
	{
		Task<string> DownloadFile(string url, string folder);

		event EventHandler<DownloadEventArgs> OnFileDownloaded;
	}
}
