/*
 * Runs the clock-in flow for the shift selected by indexValue in
 * Shift_Summaries.shiftDetails_List. ClockInTask first checks location status, then applies a time
 * gate: not too early, and not before the shift's from date. It then measures the distance between
 * the stored device coordinates and the shift's client coordinates. Inside the geofence it calls
 * CallServiceClockInDone("no") and posts a "Clock In Success" log. Outside it, it shows the reason
 * popup or the disable popup, or calls CallServiceClockInDone("yes"), then posts a "Clock In
 * Failed" log. ShowReasonView and ShowClockInDisableView only toggle popups and set their message
 * labels, and failures are sent to Segment analytics rather than rethrown.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.ViewModels;
using Garsania.Views.Care_Worker.Home.Views_Shifts;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class Covid_19 : ContentPage
    {
        /// <summary>
        /// Exceptions raised in the body are caught by the outer handler and tracked to Segment
        /// rather than rethrown to the awaiting caller.
        /// </summary>
        public async Task ClockInTask()
        {
            try
            {
                // When this check returns true, the user is told to enable location and the device
                // settings are opened. No clock-in is attempted on that call, so the user has to
                // start it again afterwards.
                if (DependencyService.Get<ICheck_LocationAccess>().GetLocationStatus())
                {
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_location, AppResources.alert_ok);
                    DependencyService.Get<ILocSettings>().OpenSettings();
                }
                else
                {
                    // The busy indicator is shown here. The reason view, the disable path, the
                    // "yes" path and the inner catch hide it, but the in-fence path does not hide
                    // it in this method.
                    indicatorLayout.IsVisible = true;
                    DependencyService.Get<IMyLocation>().Start_ClockInLocation();
                    DateTime currentTime = DateTime.Now;
                    // Formatting to "HH:mm" and parsing back drops seconds and milliseconds and
                    // yields today's date at that time, so the comparisons below work on whole
                    // minutes.
                    currentTime = DateTime.Parse(currentTime.ToString("HH:mm"));
                    DateTime startTime = DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime);
                    DateTime fromDate = (DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].fromDate));
                    DateTime _st = DateTime.Parse("00:15");
                    // Positive while the shift start is still ahead. Example: start 09:00, now
                    // 08:50 and 15 minutes allowed gives 10 ≤ 15, which passes; at 08:30 the
                    // difference is 30, so the early-clock-in branch runs. A late clock-in makes
                    // the difference negative, which always passes this half of the test.
                    TimeSpan timeDifference = startTime.Subtract(currentTime);
                    TimeSpan timeAllowed = TimeSpan.FromMinutes(Shift_Summaries.shiftDetails_List[indexValue].strCheckInOutMinutes);
                    // Both conditions must hold: the user is within the allowed early window and
                    // the time is not before the shift's from date.
                    if (timeDifference <= timeAllowed && currentTime >= fromDate)
                    {
                        try
                        {
                            double _clockInLat = 0;
                            double _clockInLang = 0;
                            // A missing or malformed client coordinate falls back to 0, so the
                            // distance is then measured from latitude 0, longitude 0 instead of
                            // failing the clock-in.
                            try
                            {
                                _clockInLat = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].latitude, CultureInfo.InvariantCulture);
                                _clockInLang = double.Parse(Shift_Summaries.shiftDetails_List[indexValue].longitude, CultureInfo.InvariantCulture);
                            }
                            catch (Exception ex)
                            {
                                _clockInLat = 0;
                                _clockInLang = 0;
                            }
                            Xamarin.Forms.Maps.Position _clocInPosition = new Xamarin.Forms.Maps.Position(_clockInLat, _clockInLang);
                            // Device coordinates are read from LocalDB.Settings as strings. A
                            // parse failure here jumps to the inner catch, which requests location
                            // permission.
                            Xamarin.Forms.Maps.Position _myPosistion = new Xamarin.Forms.Maps.Position(double.Parse(LocalDB.Settings.Latitute), double.Parse(LocalDB.Settings.Longitute));
                            double distanceMiles = Location.CalculateDistance(new Location(_clockInLat, _clockInLang), new Location(_myPosistion.Latitude, _myPosistion.Longitude), DistanceUnits.Miles);
                            // If the agency radius can't be converted it stays 0. Since no
                            // distance is below 0, the out-of-fence branch is then taken.
                            double geo_Fence_Radius_For_ClockIn = 0;
                            try
                            {
                                geo_Fence_Radius_For_ClockIn = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].geoFenceRadiusForClockIn);
                            }
                            catch (Exception ex)
                            {
                            }
                            // The comparison is strictly less than, so a device exactly on the
                            // radius counts as outside.
                            if (distanceMiles < geo_Fence_Radius_For_ClockIn)
                            {
                                await CallServiceClockInDone("no");
                                // The success log is posted only with internet access. A
                                // non-success HTTP status makes EnsureSuccessStatusCode throw into
                                // the inner catch, after CallServiceClockInDone has already run.
                                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                                {
                                    using (var httpClient = new HttpClient())
                                    {
                                        var clockInData = new[]{
                                    new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                    new KeyValuePair<string, string>("latitude", _myPosistion.Latitude.ToString()),
                                    new KeyValuePair<string, string>("longitude",_myPosistion.Longitude.ToString()),
                                    new KeyValuePair<string, string>("appointmentId",Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                    new KeyValuePair<string, string>("clockInStatus","Clock In Success"),
                                };
                                        var resultset = new FormUrlEncodedContent(clockInData);

                                        var response = await httpClient.PostAsync(Data.Constants.baseUrl + Data.Constants.logClockIn, resultset);
                                        response.EnsureSuccessStatusCode();
                                        var stringResponse = await response.Content.ReadAsStringAsync();
                                        // The raw response text is forwarded to Segment_Webservice
                                        // together with the endpoint name.
                                        Utils.Segment_Analytics.Segment_Webservice(Data.Constants.logClockIn, "", stringResponse, "");
                                    }
                                }
                            }
                            else
                            {
                                // Outside the fence the reason popup takes precedence over
                                // allowClockinOut. Only when both flags are false is
                                // CallServiceClockInDone called, with "yes".
                                if (Shift_Summaries.shiftDetails_List[indexValue].clockInOutReasonView)
                                {
                                    Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Clock-In is enable with a reason", new Segment.Model.Properties()
                                    {
                                        {"User Email",LocalDB.Settings.Email },
                                        {"Appointment Id",Shift_Summaries.shiftDetails_List[indexValue].appointmentId },
                                        {"Client Location Id",Shift_Summaries.shiftDetails_List[indexValue].clientLocation },
                                        {"DistanceMeasured",distanceMiles },
                                        {"DistanceAgency",geo_Fence_Radius_For_ClockIn },
                                    });
                                    // Rounding applies only to the displayed value; the unrounded
                                    // distance was already tracked above. For example, 0.4567
                                    // miles becomes 0.46.
                                    distanceMiles = Math.Round(distanceMiles, 2, MidpointRounding.AwayFromZero);
                                    await ShowReasonView(distanceMiles, geo_Fence_Radius_For_ClockIn);
                                }
                                else if (Shift_Summaries.shiftDetails_List[indexValue].allowClockinOut)
                                {
                                    // The indicator is hidden here because ShowClockInDisableView
                                    // does not touch it, unlike ShowReasonView.
                                    indicatorLayout.IsVisible = false;
                                    Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Clock-In is disabled from agency", new Segment.Model.Properties()
                                    {
                                        {"User Email",LocalDB.Settings.Email },
                                        {"Appointment Id",Shift_Summaries.shiftDetails_List[indexValue].appointmentId },
                                        {"Client Location Id",Shift_Summaries.shiftDetails_List[indexValue].clientLocation },
                                        {"DistanceMeasured",distanceMiles },
                                        {"DistanceAgency",geo_Fence_Radius_For_ClockIn },
                                    });
                                    distanceMiles = Math.Round(distanceMiles, 2, MidpointRounding.AwayFromZero);
                                    await ShowClockInDisableView(distanceMiles, geo_Fence_Radius_For_ClockIn);
                                }
                                else
                                {
                                    await CallServiceClockInDone("yes");
                                    indicatorLayout.IsVisible = false;
                                }
                                // This runs after whichever of the three branches above was taken,
                                // so a "Clock In Failed" log is posted even when
                                // CallServiceClockInDone("yes") was called.
                                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                                {
                                    using (var httpClient = new HttpClient())
                                    {
                                        var clockInData = new[]{
                                    new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                    new KeyValuePair<string, string>("latitude", _myPosistion.Latitude.ToString()),
                                    new KeyValuePair<string, string>("longitude",_myPosistion.Longitude.ToString()),
                                    new KeyValuePair<string, string>("appointmentId",Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                    new KeyValuePair<string, string>("clockInStatus","Clock In Failed"),
                                };
                                        var resultset = new FormUrlEncodedContent(clockInData);

                                        var response = await httpClient.PostAsync(Data.Constants.baseUrl + Data.Constants.logClockIn, resultset);
                                        response.EnsureSuccessStatusCode();
                                        var stringResponse = await response.Content.ReadAsStringAsync();
                                        Utils.Segment_Analytics.Segment_Webservice(Data.Constants.logClockIn, "", stringResponse, "");
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure in the geofence block lands here. The indicator is
                            // cleared and location permission is requested before the exception is
                            // tracked.
                            indicatorLayout.IsVisible = false;
                            await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

                            Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception-Clock-In is not enabled", new Segment.Model.Properties()
                            {
                                {"User Email",LocalDB.Settings.Email },
                                {"Appointment Id",Shift_Summaries.shiftDetails_List[indexValue].appointmentId },
                                {"Client Location Id",Shift_Summaries.shiftDetails_List[indexValue].clientLocation },
                                {"Exception",ex },
                                {"Latitude",LocalDB.Settings.Latitute },
                                {"Longitude",LocalDB.Settings.Longitute },
                                {"ExceptionMessage",ex.Message },
                                {"Line No","1117" }
                            });
                        }
                    }
                    else
                    {
                        // Reached when it is too early or before the from date. The user is
                        // alerted, the attempt is tracked with the computed times, and the page is
                        // popped back to the previous screen.
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_clockin_earlyClockIn, AppResources.alert_ok);
                        Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Early Clock-In is not allowed for the shift", new Segment.Model.Properties()
                        {
                            {"User Email",LocalDB.Settings.Email },
                            {"Appointment Id",Shift_Summaries.shiftDetails_List[indexValue].appointmentId },
                            {"Client Location Id",Shift_Summaries.shiftDetails_List[indexValue].clientLocation },
                            { "Current Time",currentTime.ToString("MM-dd-yyyy HH:mm tt")},
                            { "Time Difference",timeDifference.Minutes},
                            { "Time Allowed",timeAllowed.Minutes},
                            { "DateTime",DateTime.Now.ToString("MM-dd-yyyy HH:mm tt") },
                        });
                        await Navigation.PopAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Last-resort handler for the whole method. It tracks the stack trace and the
                // stored coordinates, and leaves the indicator state as it was.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ",ex.StackTrace },
                    {"Exception Message ",ex.Message },
                    {"Exception Class ","ClockInTask_Form" },
                    {"Line No","500" },
                    {"Latitude",LocalDB.Settings.Latitute },
                    {"Longitude",LocalDB.Settings.Longitute },
                });
            }
        }

        /// <summary>
        /// Swaps the reason popup for the disable popup so only one of them is visible, with a
        /// message stating the rounded distance.
        /// </summary>
        internal async Task ShowClockInDisableView(double distanceMiles, double clientDistance)
        {
            try
            {
                popupReasonAlertBox.IsVisible = false;
                popupClockInDisableAlertBox.IsVisible = true;
                lblClockInDisable.Text = "Your clock-in is disabled as you are " + distanceMiles.ToString() + " miles away from the client location.";
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the reason popup with both the rounded distance and the agency radius, asking
        /// whether to clock in. It also hides the busy indicator, including when setting the label
        /// throws.
        /// </summary>
        internal async Task ShowReasonView(double distanceMiles, double clientDistance)
        {
            try
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Show clock in reason popup", new Segment.Model.Properties()
                {
                    {"Mobile No",LocalDB.Settings.MobilePhone },
                });
                popupReasonAlertBox.IsVisible = true;
                lblMilesDistance.Text = "You are " + distanceMiles.ToString() + " miles away from the client location. The permissible geo-location radius setup by your agency is " + clientDistance.ToString() + " miles. Do you want to clock-in?";
                indicatorLayout.IsVisible = false;
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
            }
        }
    }
}
