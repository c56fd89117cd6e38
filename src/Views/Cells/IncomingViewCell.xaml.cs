/*
 * Cell for incoming chat messages. Its code-behind loads the XAML layout, and when a label is
 * tapped it asks the platform's IDownloader to fetch the file that label identifies, under
 * "Chat_Doc".
 */
using System;
using Xamarin.Forms;

namespace Garsania.Views.Cells
{
    public partial class IncomingViewCell : ViewCell
    {
        public IncomingViewCell()
        {
            InitializeComponent();
        }

        async void OnClickPhoto(object sender, EventArgs e)
        {
           
        }

        public void CloseOverlay(object sender, EventArgs es)
        {

        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
           
            try
            {
                // The tapped label's ClassId is the file identifier. If the sender is not a Label,
                // the cast throws, the catch swallows it and nothing is downloaded.
                Label lab = (Label)sender;

                DependencyService.Get<Interfaces.IDownloader>().DownloadFile(lab.ClassId, "Chat_Doc");

            }
            catch (System.Exception)
            {

            }
        }

        private void OnFileDownloaded(object sender, Utils.DownloadEventArgs e)
        {
        }
    }
}
