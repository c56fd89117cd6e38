/*
 * Clicking the alert-reason control on the clock-in page shows the reason popup and hides the
 * alert box.
 */
using Garsania.ViewModels;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class ClockIn : ContentPage
    {

        private void AlertReason_Clicked(object sender, EventArgs es)
        {
            // Any exception from toggling visibility is caught and ignored, so it never reaches
            // the UI caller.
            try
            {
                popupReasonView.IsVisible = true;
                popupReasonAlertBox.IsVisible = false;
            }
            catch (Exception e)
            {
            }
        }

    }
}
