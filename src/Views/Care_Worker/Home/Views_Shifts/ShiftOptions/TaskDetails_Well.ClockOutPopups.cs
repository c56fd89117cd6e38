/*
 * Fills in and shows the clock-out distance popups: one asks whether to clock out despite being
 * outside the agency's permitted radius, the other says clock-out is disabled. Both take the
 * worker's distance and the permitted radius in miles.
 */
using Garsania.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class TaskDetails_Well : ContentPage
    {
        /// <summary>
        /// Both numbers are concatenated with default double formatting, so 1.5 and 0.5 give "You
        /// are 1.5 miles away ... radius ... is 0.5 miles".
        /// </summary>
        async Task ShowReasonView(double distanceMiles, double clientDistance)
        {
            try
            {
                popupReasonAlertBox.IsVisible = true;
                lblMilesDistance.Text = "You are " + distanceMiles + " miles away from the client location. The permissible geo-location radius setup by your agency is " + clientDistance + " miles. Do you want to clock-out?";
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// The reason popup is hidden before the disabled popup is shown, so the two never appear
        /// together.
        /// </summary>
        async Task ShowClockOutDisableView(double distanceMiles, double clientDistance)
        {
            try
            {
                popupReasonAlertBox.IsVisible = false;
                popupClockOutDisableAlertBox.IsVisible = true;
                lblClockOutDisable.Text = "Your clock-out is disabled as you are " + distanceMiles + " miles away from the client location.";
            }
            catch (Exception e)
            {

            }
        }
    }
}
