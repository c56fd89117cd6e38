/*
 * Saves a client's drawn signature for a shift. The pad's strokes are exported as a PNG stream
 * and, when the device has internet access, uploaded to blob storage. The resulting URL and the
 * shift's appointment id are stored in local settings, and the caregiver signature area is then
 * unlocked. A busy overlay covers the page during the work, and any exception is reported to
 * analytics.
 */
using Garsania.Data;
using Garsania.Utils;
using SignaturePad.Forms;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection.CareClientShifts
{
    public partial class Shift_MilesExpenses : ContentPage
    {
        private async void Save_Cl_Sign(object sender, EventArgs e)
        {
            // Shown before the async export and upload so the user cannot interact while they run.
            // It is hidden again after the try block.
            overlay.IsVisible = true;
            try
            {
                using (var image = await signaturePadView.GetImageStreamAsync(SignatureImageFormat.Png, true, true))
                {
                    var length = (image?.Length ?? 0L) / 1000; //Kb
                    Xamarin.Forms.Point[] points = signaturePadView.Points.ToArray();
                    var total = points.Count();
                    var blankCount = points.Count(p => p == Xamarin.Forms.Point.Zero);
                    var notBlank = points.Length > 0;
                    
                    var uploaded = false;
                    // Offline, or with no exported image, nothing is uploaded and uploaded stays
                    // false, which leads to the warning branch below.
                    if(image != null && Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                    {
                        var uri = await Data.BlobContainer.Instance.UploadSignatureAsync(image, ".png");
                        // The stored link is the blob image URI prefix joined with the value the
                        // upload returns.
                        LocalDB.Settings.ClientSign = Constants.blobImgURI + uri;
                        // Records which appointment the stored signature belongs to.
                        LocalDB.Settings.Cl_Sign_Id = shift.AppointmentId.ToString() ?? "";
                        uploaded = true;
                    }
                    
                    // An empty ClientSign, or no upload in this call, means no signature link has
                    // been saved, so the warning is shown and the caregiver area stays locked.
                    if (image == null || !uploaded || LocalDB.Settings.ClientSign.Equals(""))
                    {
                        await DisplayAlert(Garsania.Resources.AppResources.alert_alert, Garsania.Resources.AppResources.alert_clientsignature_facSignWarn, Garsania.Resources.AppResources.alert_ok);
                    }
                    else
                    {
                        image.Dispose();

                        await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_clientsignature_clSignSuccess, Garsania.Resources.AppResources.alert_ok);
                        // On success, the client signature overlay is removed, the navigation bar
                        // is restored, and the caregiver frame is recoloured and enabled for the
                        // next signature.
                        this.overlay_clSign.IsVisible = false;
                        NavigationPage.SetHasNavigationBar(this, true);
                        cl_sign.IsVisible = true;
                        cg_frame.BackgroundColor = Color.White;
                        cg_frame.BorderColor = Color.FromHex("#393f4d");
                        lbl_cgSign.TextColor = Color.FromHex("#393f4d");
                        cg_stack.IsEnabled = true;
                    }

                }

            }
            catch (Exception ex)
            {
                // Exceptions are reported with the method and page names and not rethrown, so
                // execution continues to hide the overlay.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Save_Cl_Sign(object sender, EventArgs e)",
                    "Shift_MilesExpenses");
            }
            overlay.IsVisible = false;
        }
    }
}
