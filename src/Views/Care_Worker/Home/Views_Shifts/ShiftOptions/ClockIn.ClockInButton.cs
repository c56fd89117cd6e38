/*
 * Handles the clock-in button for the shift at indexValue in Shift_Summaries.shiftDetails_List. It
 * checks location status first, then the allowed time window, then measures the device's distance
 * from the appointment coordinates against the shift's clock-in geofence radius. Inside the fence
 * it calls ClockIn_Button("no") and, when online, posts the position to the clock-in log endpoint.
 * Outside the fence the shift's flags choose ShowDialog, CheckDistance or ClockIn_Button("yes").
 * Each outcome and exception is tracked through Segment and is not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Garsania.Data;
using Garsania.LocalDB;
using Xamarin.Essentials;

using Newtonsoft.Json;
using Garsania.Interfaces;
using System.Globalization;
using Plugin.Fingerprint.Abstractions;
using System.ComponentModel.Design;
using Syncfusion.SfSchedule.XForms;
using Garsania.Models.ResponseJSON;
using Garsania.Models.RequestJSON;
using Garsania.Utils;
using Garsania.ViewModels;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class ClockIn : ContentPage
    {
        private async void BtnClockIn_Clicked(object sender, EventArgs e)
        {
            // The outer catch takes whatever the inner one does not, such as a bad index or
            // unparseable startTime or fromDate, and only tracks it; the handler is async void, so
            // an exception escaping it could not be caught by the caller.
            try
            {
                bool gps_ison = DependencyService.Get<ICheck_LocationAccess>().GetLocationStatus();
                // When GetLocationStatus returns true, the user is sent to the location settings
                // and nothing else runs, so no distance or clock-in work happens on this tap.
                if (gps_ison) //location services
                {
                    await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_location, Garsania.Resources.AppResources.alert_ok);
                    DependencyService.Get<ILocSettings>().OpenSettings();
                    return; // retuen from here
                }
                // Start Getting the Caregiver Location
                DependencyService.Get<IMyLocation>().Start_ClockInLocation();
                // The indicator is shown here; each later branch that finishes on this page is
                // responsible for hiding it again.
                actIndicator2.IsVisible = true;

                // Calculate the time difference
                DateTime Now_Time = DateTime.Now;
                // Formatting to "HH:mm" and parsing back drops seconds and gives today's date,
                // e.g. 09:47:33 becomes today at 09:47:00, so comparisons are at minute
                // resolution.
                DateTime Now_ClockInTime = DateTime.Parse(Now_Time.ToString("HH:mm"));

                DateTime scheduled_start_time = DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime);
                DateTime scheduled_start_date = DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].fromDate);
                DateTime fifteen_mintues = DateTime.Parse("00:15");


                // Positive when the worker is early: start 10:00 and now 09:47 gives 13 minutes. A
                // late clock-in gives a negative span, which always satisfies the check below.
                TimeSpan timeDifference = scheduled_start_time.Subtract(Now_ClockInTime);

                // With strCheckInOutMinutes of 15, the 13-minute example is allowed, while 16
                // minutes early is rejected; the clock-in must also be no earlier than the parsed
                // fromDate.
                TimeSpan Time_Allowed = TimeSpan.FromMinutes(Shift_Summaries.shiftDetails_List[indexValue].strCheckInOutMinutes);

                //Ahead of the clock process per agency request 03/21/2020
                if (((timeDifference <= Time_Allowed)) && (Now_ClockInTime >= scheduled_start_date))
                {
                    // This block of code we need to excute 
                    try
                    {
                        double Lat;
                        double Lon;
                        try
                        {
                           
                            // The shift coordinates are parsed with the invariant culture so a dot
                            // decimal separator is read the same on every device locale.
                            Lat= Double.Parse(Shift_Summaries.shiftDetails_List[indexValue].latitude, CultureInfo.InvariantCulture);
                            Lon = Double.Parse(Shift_Summaries.shiftDetails_List[indexValue].longitude, CultureInfo.InvariantCulture);
                        }
                        catch(Exception ex)
                        {
                            // Unparseable shift coordinates fall back to 0,0, so the distance
                            // below is then measured to that point rather than aborting.
                            Lat = 0;
                            Lon = 0;
                        }
                        Xamarin.Forms.Maps.Position AppointmentLocation = new Xamarin.Forms.Maps.Position(Lat, Lon);

                        // The device position is read from Settings; a parse failure here throws
                        // into the inner catch, which tracks it and hides the indicator.
                        Xamarin.Forms.Maps.Position currentLocation = new Xamarin.Forms.Maps.Position(Double.Parse(Settings.Latitute), Double.Parse(Settings.Longitute));

                        // Distance is in miles, the same unit the geofence radius is compared in.
                        double distancemiles = Location.CalculateDistance(new Location(Lat, Lon), new Location(currentLocation.Latitude, currentLocation.Longitude), DistanceUnits.Miles);                             
                       
                        // If geoFenceRadiusForClockIn cannot be converted the radius stays 0, and
                        // since a distance is never below 0 the flow always falls through to the
                        // reason, allow or default branches.
                        double GeoFenceDevice = 0;
                        try
                        {
                            GeoFenceDevice = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].geoFenceRadiusForClockIn);
                        }
                        catch (Exception)
                        {
                        }

                        // Strictly less than: a distance exactly equal to the radius counts as
                        // outside the fence.
                        if(distancemiles< GeoFenceDevice)
                        {
                            // The clock-in call runs before any network check, so logging below
                            // happens only after it completes.
                            await ClockIn_Button("no");




                            //IF YOUR INTERNET IS ON THEN WE NEED TO EXECUTE THIS.....
                            var current = Xamarin.Essentials.Connectivity.NetworkAccess;
                            
                            // Without internet access the log post is skipped; the clock-in call
                            // above has already run either way.
                            if (current.Equals(NetworkAccess.Internet))
                            {
                                using (var client = new HttpClient())
                                {
                                    var content = new FormUrlEncodedContent(new[]
                                    {
                                        new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                        new KeyValuePair<string, string>("latitude", currentLocation.Latitude.ToString()),
                                        new KeyValuePair<string, string>("longitude", currentLocation.Longitude.ToString()),
                                        new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                        new KeyValuePair<string, string>("clockInStatus", "Clock In Success")
                                    });

                                    // EnsureSuccessStatusCode throws on a non-success status,
                                    // sending control to the inner catch after the clock-in call
                                    // has already happened.
                                    HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.logClockIn, content);

                                    response.EnsureSuccessStatusCode();
                                    var responseString2 = await response.Content.ReadAsStringAsync();

                                    // The raw response body is passed to the Segment web-service
                                    // logger under the logClockIn key.
                                    Segment_Analytics.Segment_Webservice(Constants.logClockIn, "", responseString2, "");
                                }
                            }
                           
                        }
                        else if (Shift_Summaries.shiftDetails_List[indexValue].clockInOutReasonView)
                        {
                            // clockInOutReasonView is tested before allowClockinOut, so when both
                            // are set this reason dialog path wins.
                            actIndicator2.IsVisible = false;
                            //Segment Analytics
                            Segment.Analytics.Client.Track(Settings.MobilePhone, "Clock-In is enable with a reason", new Segment.Model.Properties()
                            {
                                { "User Email", Settings.Email},
                                { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId},
                                { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation},
                                { "DistanceMeasured", distancemiles},
                                { "DistanceAgency", GeoFenceDevice },
                            });

                            // Tracking above receives the unrounded distance; only the value shown
                            // in the dialog is rounded, e.g. 0.4567 becomes 0.46.
                            distancemiles = Math.Round(distancemiles,2,MidpointRounding.AwayFromZero);

                        await ShowDialog(distancemiles, GeoFenceDevice);

                        }
                        else if (Shift_Summaries.shiftDetails_List[indexValue].allowClockinOut)
                        {
                            // Reached only when outside the fence and no reason view is enabled;
                            // the rounded distance is handed to CheckDistance.
                            actIndicator2.IsVisible = false;
                            //Segment Analytics
                            Segment.Analytics.Client.Track(Settings.MobilePhone, "Clock-In is disabled from agency", new Segment.Model.Properties()
                            {
                                { "User Email", Settings.Email},
                                { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId},
                                { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation},
                                { "DistanceMeasured", distancemiles},
                                { "DistanceAgency", GeoFenceDevice },
                            });

                            //Decimals enhancement to support Agency Unit Preference of Max 2 decimals
                            //on the Distance Calculator per request 05/13/2020
                            distancemiles = Math.Round(distancemiles,2,MidpointRounding.AwayFromZero);

                            await CheckDistance(distancemiles);
                        }
                        else
                        {
                            // Outside the fence with neither flag set, the clock-in still goes
                            // ahead with "yes", and the indicator is hidden afterwards.
                            await ClockIn_Button("yes");
                            actIndicator2.IsVisible = false;

                        }
                    }
                    catch (Exception ex1)
                    {
                        //Segment Analytics
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception-Clock-In is not enabled", new Segment.Model.Properties()
                        {
                            { "User Email", Settings.Email},
                            { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId},
                            { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation},
                            { "Exception",ex1 },
                            { "ExceptionMessage",ex1.Message },
                            { "Line No", "1117" },
                            { "Latitude", Settings.Latitute},
                            { "Longitude", Settings.Longitute}
                        });

                        // Hiding the indicator here keeps a failed parse or post from leaving the
                        // spinner on screen.
                        actIndicator2.IsVisible = false;
                    }
                }
                else
                {
                    // alert that clock in is not allowed
                    await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_clockin_earlyClockIn, Garsania.Resources.AppResources.alert_ok);
                    //Segment Analytics
                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Early Clock-In is not allowed for the shift", new Segment.Model.Properties()
                    {
                        { "User Email", Settings.Email},
                        { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId},
                        { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation},
                        { "Current Time", Now_ClockInTime.ToString("MM-dd-yyyy HH:mm tt")},
                        { "Time Difference", timeDifference.Minutes},
                        { "Time Allowed", Time_Allowed.Minutes},
                        { "DateTime", DateTime.Now.ToString("MM-dd-yyyy HH:mm tt")}
                    });
                    // After the early clock-in alert and tracking, the page is popped so the
                    // worker returns to the previous screen.
                    await Navigation.PopAsync();
                }
            }
            catch(Exception ex)
            {
                //Segment Analytics
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ", ex.StackTrace},
                    { "Exception Message ", ex.Message},
                    { "Exception Class ", "ClockIn"},
                    { "Line No", "880" },
                });

            }
        }

    }
}
