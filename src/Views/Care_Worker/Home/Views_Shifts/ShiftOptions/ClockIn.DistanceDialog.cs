/*
 * Shows a warning on the clock-in page when the worker is outside the allowed distance: ShowDialog
 * makes the reason popup visible and writes the worker's distance and the agency radius into its
 * label.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Garsania.Views.Care_Worker;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Care_Worker.Home.Views_Shifts;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using SignaturePad.Forms;
using System.Security.Cryptography;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class ClockIn : ContentPage
    {
        /// <summary>
        /// Contains no await, so the returned task is already complete when the popup is shown.
        /// </summary>
        public async Task ShowDialog(double distanceMiles, double clientDistance)
        {
            try
            {   
                popupReasonAlertBox.IsVisible = true;
                // The doubles are joined as they are, without rounding, so 1.5 and 0.25 read "You
                // are 1.5 miles away… radius… is 0.25 miles."
                lblMilesDistance.Text = "You are " + distanceMiles + " miles away from the client location. The permissible geo-location radius setup by your agency is " + clientDistance + " miles. Do you want to clock-in?";
            }
            catch (Exception ex)
            {
                
            }
        }
    }
}
