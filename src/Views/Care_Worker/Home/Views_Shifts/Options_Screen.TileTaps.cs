/*
 * Handles the taps on a shift's options page. Every handler reads the selected shift from
 * Shift_Summaries.shiftDetails_List at indexValue, and branches on isFacilityShift to choose
 * between fac_shiftId and the appointment id. The drive tap is the most involved: it makes sure
 * stored coordinates and location access exist, asks the user to confirm, and posts those
 * coordinates to a drive endpoint. Only a "102" reply flips the drive label and the shift's drive
 * status, and stopping a drive adds the returned distance to the shift. The other handlers open
 * maps or the dialer, fetch goals into the local database, or navigate to the care plan, clock-in
 * and clock-out pages; their caught exceptions are sent to Segment.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts
{
    public partial class Options_Screen : ContentPage
    {
        /// <summary>
        /// Starts or stops a drive for the selected shift. The current drive_Label text decides
        /// which: if it shows the stop-drive text, a drive is in progress and this tap ends it.
        /// Both directions use the same request, and only the endpoint and the id key depend on the
        /// shift type.
        /// </summary>
        private async void OnDriveTappedAsync(object sender, EventArgs args)
        {
            // Anything that escapes the inner blocks lands in the outer catch. That includes the
            // network call itself. The outer catch hides the overlay and reports to Segment, but
            // shows the user no message.
            try
            {
                //To get and store device location info in Locally
                try
                {
                    // The device location is looked up only while none is stored. After that the
                    // Settings coordinates are sent; location tracking (IMyLocation) keeps them current.
                    if (string.IsNullOrWhiteSpace(Settings.Latitute))
                    {
                        // Medium accuracy with a 10-second timeout. The token source is never
                        // cancelled, so only the timeout bounds the wait.
                        GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
                        var cts = new CancellationTokenSource();
                        Location location = await Geolocation.GetLocationAsync(request, cts.Token);

                        if (location != null)
                        {
                            // The stored coordinates are taken from the first reverse-geocoded
                            // placemark, not from the raw fix. If geocoding returns no placemark,
                            // nothing is stored and Settings stays empty.
                            var placemark = (await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude))?.FirstOrDefault();

                            if (placemark != null)
                            {
                                // Written with the current culture, which matches the culture
                                // double.Parse uses when these values are read back further down.
                                Settings.Latitute = placemark.Location.Latitude.ToString();
                                Settings.Longitute = placemark.Location.Longitude.ToString();
                            }

                            // Debug output only; it does not affect what is stored or sent.
                            Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}");
                        }
                    }
                }
                catch (Exception ex)
                {

                }

                //Geolocation permission is disabled
                if (DependencyService.Get<ICheck_LocationAccess>().GetLocationStatus())
                {
                    // Location access is off, so the user is alerted, the denial is tracked, and
                    // device settings are opened. The method then returns before the overlay is
                    // shown, so the user must tap again once access is enabled.
                    await DisplayAlert(AppResources.alert_alert, AppResources.alert_location, AppResources.alert_ok);

                    Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Geolocation is disabled! When Click on Ready-To-Drive Button", new Properties()
                    {
                        { "User Email" ,Garsania.LocalDB.Settings.Email },
                        { "Permission Status " , "Denied" }
                    });

                    // Opens the platform's location settings through the dependency service.
                    // Nothing here waits for the user to come back.
                    DependencyService.Get<ILocSettings>().OpenSettings();

                    return;
                }

                //Get Device Location
                overlay.IsVisible = true;
                // The coordinates sent come from Settings, not from a fresh fix. Both values must
                // parse as numbers in the current culture; if they are still empty, the parse
                // throws into the outer catch.
                var location_Info = new Location(double.Parse(Settings.Latitute), double.Parse(Settings.Longitute));

                string alertMsg = AppResources.alert_optionscreen_startDrive;

                // Picks the confirmation text from the label's state: a visible stop-drive label
                // means the confirmation is about stopping.
                if (drive_Label.Text.Contains(AppResources.optionscreen_stopdrive))
                {
                    alertMsg = AppResources.alert_optionscreen_stopDrive;
                }

                // DisplayAlert returns true for the yes button. Any other answer only hides the
                // overlay that was just shown.
                var res = await DisplayAlert(AppResources.alert_message, alertMsg, AppResources.alert_yes, AppResources.alert_no);

                if (res == true)
                {
                    // A new client is created for each confirmed tap and disposed when the request
                    // finishes.
                    using (var _client = new HttpClient())
                    {
                        /* Request Parameter */
                        JObject js_Object_Request = new JObject();
                        // caregiverUUID always comes from the list entry, even for facility
                        // shifts.
                        js_Object_Request.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);

                        // Facility shifts are identified by fac_shiftId. Other shifts send the
                        // list entry's appointmentId, so the server receives exactly one of the
                        // two keys.
                        if (isFacilityShift)
                        {
                            js_Object_Request.Add("facilityShiftId", fac_shiftId);
                        }
                        else
                        {
                            js_Object_Request.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        }

                        js_Object_Request.Add("latitude", location_Info.Latitude);
                        js_Object_Request.Add("longitude", location_Info.Longitude);
                        // The session token travels in the JSON body, not in a header.
                        js_Object_Request.Add("jwtToken", Settings.SessionId);

                        // reqJSON is used only for the analytics call. The request body is built
                        // from the same JObject with ToString, so it has the same content with
                        // different whitespace.
                        string reqJSON = JsonConvert.SerializeObject(js_Object_Request);

                        var url_drive = Constants.drive_update_service;

                        if (isFacilityShift)
                        {
                            // The endpoint must match the id key chosen above: facilityShiftId
                            // goes to the facility service, appointmentId to the regular one.
                            url_drive = Constants.drive_fac_update_service;
                        }
                        // The POST is outside the inner try. A network failure here therefore
                        // skips the user-facing alert and is handled by the outer catch.
                        var request = await _client.PostAsync(
                            Constants.baseUrl + url_drive,
                             new StringContent(js_Object_Request.ToString(), Encoding.UTF8, "application/json"));

                        try
                        {
                            // A non-success status throws here and is handled by the catch
                            // below, which hides the overlay and shows a message to the user.
                            request.EnsureSuccessStatusCode();

                            string response_Content = await request.Content.ReadAsStringAsync();

                            // The reply supplies ResponseCode, timeDiff and distance. Only
                            // ResponseCode is read when a drive starts.
                            JsonResponse_DriveMileage ws_response = JsonConvert.DeserializeObject<JsonResponse_DriveMileage>(response_Content);

                            overlay.IsVisible = false;

                            // Logs the endpoint, response code, raw reply and request to Segment
                            // before any state changes.
                            Segment_Analytics.Segment_Webservice(url_drive, ws_response.ResponseCode, response_Content, reqJSON);

                            // The label is checked again, not a stored flag, so the branch matches
                            // the confirmation text the user just answered.
                            if (drive_Label.Text.Contains(AppResources.optionscreen_stopdrive))
                            {
                                // Only code "102" counts as success. Any other code leaves the
                                // label and status unchanged and shows no message.
                                if (ws_response.ResponseCode.Equals("102"))
                                {
                                    // The status and label go back to their not-driving state
                                    // before the summary alert is shown.
                                    Shift_Summaries.shiftDetails_List[indexValue].readyTodriveStatus = "DriveOut";

                                    drive_Label.Text = AppResources.optionscreen_startdrive;

                                    //Drive Details
                                    await DisplayAlert(AppResources.alert_message, AppResources.alert_optionscreen_drive_1 + ws_response.timeDiff +
                                        AppResources.alert_optionscreen_drive_2 + ws_response.distance +
                                        AppResources.alert_optionscreen_drive_3, AppResources.alert_ok);


                                    // The returned distance is parsed with the invariant culture
                                    // and added to the shift's running total. For example, a total
                                    // of 2.5 and a reply of "3.5" leave 6. The total accumulates
                                    // over every drive stopped on this shift.
                                    Shift_Summaries.shiftDetails_List[indexValue].readyToDriveDistance +=
                                                            double.Parse(ws_response.distance, CultureInfo.InvariantCulture);
                                }

                            }
                            else
                            {
                                if (ws_response.ResponseCode.Equals("102"))
                                {
                                    // Marks the shift as driving and switches the label to the
                                    // stop-drive text, so the next tap takes the stop branch.
                                    Shift_Summaries.shiftDetails_List[indexValue].readyTodriveStatus = "DriveIn";

                                    drive_Label.Text = AppResources.optionscreen_stopdrive;

                                    await DisplayAlert(AppResources.alert_message, AppResources.alert_optionscreen_drive, AppResources.alert_ok);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Reached on a non-success status, a reply that fails to deserialize,
                            // or a distance that fails to parse. The overlay is hidden before the
                            // retry message is shown.
                            overlay.IsVisible = false;

                            await DisplayAlert(AppResources.alert_alert, "Unable to update the drive. Please try again.", AppResources.alert_ok);
                        }
                    }
                }
                else
                {
                    // The user declined, so the overlay shown before the confirmation is removed.
                    overlay.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;

                Exception exx = ex.GetBaseException();

                //Segment
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties()
                        {
                            { "Exception " ,ex.StackTrace},
                            { "Exception Message " ,ex.Message},
                            { "Exception Class " ,"HomeCare_Form"},
                            { "Function" ,"OnDriveTappedAsync"},
                        });

            }
        }

        /// <summary>
        /// Opens turn-by-turn directions to the selected shift's client. It first requires location
        /// access, exactly like the drive tap, including the Segment event and opening settings.
        /// </summary>
        private async void OnDirectionsTapped(object sender, EventArgs args)
        {
            try
            {
                if (DependencyService.Get<ICheck_LocationAccess>().GetLocationStatus())
                {
                    await DisplayAlert(AppResources.alert_alert, AppResources.alert_location, AppResources.alert_ok);

                    //Segment
                    Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Geolocation is disabled! When Click on Directions Button", new Properties()
                        {
                            { "User Email" ,Garsania.LocalDB.Settings.Email },
                            { "Permission Status " , "Denied" }
                        });

                    DependencyService.Get<ILocSettings>().OpenSettings();

                    return;
                }

                // The URI scheme depends on the platform. On any platform not listed here, nothing
                // is opened.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        // Coordinates are used only when both latitude and longitude are
                        // non-blank; otherwise the address text is used as the destination.
                        if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].latitude) && !string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].longitude))
                        {
                            // Apple Maps: daddr is the destination and dirflg=d asks for driving
                            // directions.
                            Device.OpenUri(new Uri(string.Format("http://maps.apple.com/?daddr=" + Shift_Summaries.shiftDetails_List[indexValue].latitude + "," + Shift_Summaries.shiftDetails_List[indexValue].longitude + "&dirflg=d")));
                        }
                        else
                        {
                            Device.OpenUri(new Uri(string.Format("http://maps.apple.com/?daddr=" + Shift_Summaries.shiftDetails_List[indexValue].address + "&dirflg=d")));
                        }
                        break;
                    case Device.Android:
                        if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].latitude) && !string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].longitude))
                        {
                            // Google Maps with the same destination rule, but without a
                            // travel-mode flag.
                            Device.OpenUri(new Uri(string.Format("http://maps.google.com/?daddr=" + Shift_Summaries.shiftDetails_List[indexValue].latitude + "," + Shift_Summaries.shiftDetails_List[indexValue].longitude)));
                        }
                        else
                        {
                            Device.OpenUri(new Uri(string.Format("http://maps.google.com/?daddr=" + Shift_Summaries.shiftDetails_List[indexValue].address)));
                        }
                        break;
                    case Device.UWP:
                        // Bing Maps on UWP, where only the address is ever used, even when
                        // coordinates are present.
                        Device.OpenUri(new Uri(String.Format("bingmaps:?where=" + Shift_Summaries.shiftDetails_List[indexValue].address)));
                        break;
                }
            }
            catch (Exception ex)
            {
                //Segment
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties()
                            {
                                { "Exception " ,ex.StackTrace},
                                { "Exception Message " ,ex.Message},
                                { "Exception Class " ,"HomeCare_Form"},
                            });

            }
        }

        /// <summary>
        /// Fetches wellness goals and objectives for the selected appointment and client, and
        /// stores each goal as a row in the local database. A non-success status or a null list
        /// stores nothing. Exceptions are tracked to Segment and are not rethrown, so the awaiting
        /// caller sees the call complete normally.
        /// </summary>
        private async Task GetGoalsData()
        {
            try
            {
                using (var _client = new HttpClient())
                {
                    /* Request Parameter */
                    JObject js_Object_Request = new JObject();
                    js_Object_Request.Add("jwtToken", "");
                    // Identifies the appointment, the login and the client (uuid from the list
                    // entry) whose goals are requested.
                    js_Object_Request.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    js_Object_Request.Add("loginUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID);
                    js_Object_Request.Add("careClientUUID", Shift_Summaries.shiftDetails_List[indexValue].uuid);

                    string reqJSON = JsonConvert.SerializeObject(js_Object_Request);

                    var request = await _client.PostAsync(Constants.baseUrl + "/CareClientNowCompObjectiveWS/getCareClientNowCompGoalObjectiveForApp",
                          new StringContent(reqJSON, Encoding.UTF8, "application/json"));

                    // This first analytics entry carries only the HTTP status, placed in the
                    // response-content slot. The reply body is logged separately after it has been
                    // read.
                    Segment_Analytics.Segment_Webservice("/CareClientNowCompObjectiveWS/getCareClientNowCompGoalObjectiveForApp", "", request.StatusCode.ToString() ?? "", reqJSON);

                    // On a non-success status the reply is neither read nor logged, and the local
                    // table is left untouched.
                    if (request.IsSuccessStatusCode)
                    {
                        request.EnsureSuccessStatusCode();

                        string response = await request.Content.ReadAsStringAsync();

                        // Deserialization failures fall through to the catch below.
                        ResGoalsObjectives goal = JsonConvert.DeserializeObject<ResGoalsObjectives>(response);

                        Segment_Analytics.Segment_Webservice("/CareClientNowCompObjectiveWS/getCareClientNowCompGoalObjectiveForApp", request.StatusCode.ToString() ?? "", response, reqJSON);

                        // A missing list means no rows. An empty list also adds nothing.
                        if (goal.list != null)
                        {
                            foreach (var item in goal.list)
                            {
                                // Each goal row is tagged with the current appointment and login,
                                // so it can be found for this shift later, including offline.
                                WellnessGoalsTable table = new WellnessGoalsTable();
                                table.AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                                table.LoginUUID = Shift_Summaries.shiftDetails_List[indexValue].loginUUID; ;
                                table.Goals = item.goals;
                                table.GoalId = item.goalId;
                                table.GoalHeadingCount = item.GoalHeadingCount;
                                table.ObjectiveList = item.objectiveList;

                                //Add Local Table
                                await dbOffline.AddGoals(table);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //Segment
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Client Address Clicked",
                    new Properties(){
                        { "Exception Message", ex.Message },
                        { "Exception", ex.StackTrace },
                        { "Exception Class", "Options_Screen/ClientAddress_Clicked" },
                   });
            }
        }

        /// <summary>
        /// Opens the platform dialer with the agency's contact number for the selected shift.
        /// </summary>
        private void OnCallTapped(object sender, EventArgs args)
        {
            try
            {
                Device.OpenUri(new Uri(String.Format("tel:{0}", Shift_Summaries.shiftDetails_List[indexValue].agencyContactNo)));
            }
            catch (Exception ex)
            {
                //Segment
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties()
                            {
                                { "Exception " ,ex.StackTrace},
                                { "Exception Message " ,ex.Message},
                                { "Exception Class " ,"HomeCare_Form"},
                            });

            }
        }

        /// <summary>
        /// Opens the care plan page. A facility shift passes its fac_shiftId; any other shift
        /// passes the list index.
        /// </summary>
        private void CarePlan_Tapped1(object sender, EventArgs e)
        {
            try
            {
                if (isFacilityShift)
                {
                    Navigation.PushAsync(new Options_CarePlan(fac_shiftId));
                }
                else
                {
                    Navigation.PushAsync(new Options_CarePlan(indexValue));
                }
            }
            catch (Exception ex)
            {
                //Segment
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties()
                            {
                                { "Exception " ,ex.StackTrace},
                                { "Exception Message " ,ex.Message},
                                { "Exception Class " ,"HomeCare_Form"},
                            });

            }
        }

        /// <summary>
        /// Opens clock-in directly when internet access is available. Offline, it opens only if the
        /// shift has a record in the offline store; otherwise it tells the user to connect and sync
        /// first.
        /// </summary>
        private async void OnCheckInTapped(object sender, EventArgs args)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    if (isFacilityShift)
                    {
                        await Navigation.PushAsync(new ClockIn(fac_shiftId, indexValue));
                    }
                    else
                    {
                        await Navigation.PushAsync(new ClockIn(indexValue));
                    }
                }
                else
                {
                    //Offline
                    var record = await dbOffline.GetOfflineAppointmentID(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                    if (isFacilityShift)
                    {
                        record = await dbOffline.GetOfflineAppointmentID(Shift_Summaries.shiftDetails_List[indexValue].facilityShiftId);
                    }

                    //exist data
                    if (record)
                    {
                        if (isFacilityShift)
                        {
                            await Navigation.PushAsync(new ClockIn(fac_shiftId, indexValue));
                        }
                        else
                        {
                            await Navigation.PushAsync(new ClockIn(indexValue));
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_alert, "Please connect with the internet and sync your shift before clock-in", "Ok");
                    }
                }


            }
            catch (Exception ex)
            {
                Exception exx = ex.GetBaseException();

                //Segment
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties()
                            {
                                { "Exception " ,ex.StackTrace},
                                { "Exception Message " ,ex.Message},
                                { "Exception Class " ,"HomeCare_Form"},
                            });

            }
        }

        /// <summary>
        /// Opens the comments page that leads to clock-out, but only while location access is
        /// enabled. Unlike the drive and directions taps, a denial is not tracked to Segment.
        /// </summary>
        private async void OnCheckOutTapped(object sender, EventArgs args)
        {
            try
            {
                if (DependencyService.Get<ICheck_LocationAccess>().GetLocationStatus())
                {
                    await DisplayAlert(AppResources.alert_alert, AppResources.alert_location, AppResources.alert_ok);
                    DependencyService.Get<ILocSettings>().OpenSettings();

                    return;
                }

                if (isFacilityShift)
                {
                    // A facility shift passes both its id and the index, while other shifts pass
                    // only the index; this is the same convention as clock-in.
                    await Navigation.PushAsync(new OtherComments(fac_shiftId, indexValue));
                }
                else
                {
                    await Navigation.PushAsync(new OtherComments(indexValue));
                }
            }
            catch (Exception ex)
            {
                //Segment
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties()
                            {
                                { "Exception " ,ex.StackTrace},
                                { "Exception Message " ,ex.Message},
                                { "Exception Class " ,"HomeCare_Form"},
                            });

            }
        }
    }
}
