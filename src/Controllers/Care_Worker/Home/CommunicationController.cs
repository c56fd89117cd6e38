// Records each picture placed in a sentence slot of the picture-sentence page.
using Garsania.LocalDB;
using Segment;
using Segment.Model;
using Xamarin.Forms;

namespace Garsania.Controllers.Care_Worker.Home
{
    public static class CommunicationController
    {
        /// <summary>
        /// Tracks which picture went into which slot ("1" to "4").
        /// </summary>
        public static void ShowImgPhraseSentenceController(string slot, ImageSource source)
        {
            Analytics.Client.Track(Settings.MobilePhone, "Communication sentence", new Properties
            {
                { "User Email", Settings.Email },
                { "Slot", slot },
                { "Image", source?.ToString() }
            });
        }
    }
}
