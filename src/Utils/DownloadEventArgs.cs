// Raised by IDownloader.OnFileDownloaded when a download ends.
using System;

namespace Garsania.Utils
{
    public class DownloadEventArgs : EventArgs
    {
    }
}
