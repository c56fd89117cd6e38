/*
 * Handles two taps on a shift row: a drive button that starts or stops a drive by posting the
 * stored coordinates to a drive service, and a clock button that opens the matching clock-in or
 * clock-out page. Both handlers find the shift by matching the button's ClassId against
 * appointmentId in shiftDetails_List, and read the button's StyleId as a facility shift id. When a
 * shift's clockOutAfterMinute is non-zero, the drive action and clock-out are refused once the
 * shift end plus that many minutes has passed. Agency shifts open shift option pages by list
 * index, while other shifts are copied into a CareClientAppointment for care-client pages. The
 * drive handler writes shared state: isDrivingStarted, indicatorLayout, and the list item's
 * readyTodriveStatus, readyToDriveDistance and isDistanceCalculation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Garsania.LocalDB;
using Garsania.Data;
using System.Threading;
using System.Threading.Tasks;
using Garsania.Resources;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Segment;
using Garsania.Interfaces;
using System.Linq.Expressions;
using Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection.CareClientShifts;
using Xamarin.Essentials;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Shift_Summaries : ContentPage
    {
        /// <summary>
        /// Works in two phases. It first tries to fill the saved coordinates from the device, and
        /// any error there is swallowed so the tap still goes on. It then finds the tapped shift
        /// and posts a start or stop drive request. Because the handler is async void, an exception
        /// not caught inside it does not return to any caller.
        /// </summary>
        private async void OnDriveTappedAsync(object sender, EventArgs args)
        {
            try
            {
                // The device position is looked up only while no latitude is stored. After that
                // the saved Settings coordinates are sent on every drive tap; location tracking
                // (IMyLocation) keeps them up to date as the worker moves.
                if (string.IsNullOrWhiteSpace(Settings.Latitute))
                {
                    // Uses medium accuracy with a ten-second limit. If no fix arrives, location is
                    // null and nothing is stored, so Settings.Latitute stays blank.
                    var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
                    CancellationTokenSource cts = new CancellationTokenSource();
                    var location = await Geolocation.GetLocationAsync(request, cts.Token);

                    if (location != null)
                    {
                        // Reverse geocoding runs on the fix, and the coordinates saved are those
                        // of the first placemark's Location, not the raw fix. With no placemark,
                        // Settings stay empty.
                        var placemarks = await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude);

                        var placemark = placemarks?.FirstOrDefault();

                        if (placemark != null)
                        {
                            // Stored as strings. They are read back with double.Parse when the
                            // request is built further down.
                            Settings.Latitute = placemark.Location.Latitude.ToString();
                            Settings.Longitute = placemark.Location.Longitude.ToString();
                        }
                        // Writes the raw device fix to the console, including altitude, whether or
                        // not a placemark was found.
                        Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}");

                    }

                }
            }
            catch (Exception)
            {
            }
            // ClassId carries the appointmentId of the row the button belongs to.
            Button button_drive = (sender as Button);
            // If several shifts match, only the first is used. If none match, temp_List[0] throws
            // on the next line, before the second try block begins.
            List<ShiftDetailsModel> temp_List = shiftDetails_List.Where(arg => arg.appointmentId.Equals(button_drive.ClassId)).ToList();
            // IndexOf returns the position of that same item, and every later read and write goes
            // through this index, so changes land on the list entry the page shows.
            var indexOfButton = shiftDetails_List.IndexOf(temp_List[0]);
            var isFacilityShift = false;
            // Any non-blank StyleId marks a facility shift. Its value is then sent as
            // facilityShiftId in place of appointmentId.
            if (!string.IsNullOrWhiteSpace(button_drive.StyleId))
            {
                isFacilityShift = true;
            }
            try
            {
                // A clockOutAfterMinute of 0 means no deadline, so the drive request goes ahead
                // whatever the shift end. A non-zero value leads to the else branch, which checks
                // the deadline first.
                if (shiftDetails_List[indexOfButton].clockOutAfterMinute == 0)
                {
                    // When GetLocationStatus returns true, the worker sees the location alert and
                    // is sent to location settings, and the tap ends with no request.
                    if (DependencyService.Get<ICheck_LocationAccess>().GetLocationStatus())
                    {
                        await DisplayAlert(AppResources.alert_alert, AppResources.alert_location, AppResources.alert_ok);
                        DependencyService.Get<ILocSettings>().OpenSettings();
                        return;
                    }
                    // The loading indicator is shown before the confirmation prompt. Each later
                    // exit hides it again: a declined prompt, a readable response, the inner catch
                    // and the outer catch.
                    indicatorLayout.IsVisible = true;
                    // If Settings.Latitute is still blank because the lookup above found nothing,
                    // double.Parse throws. The outer catch then hides the indicator and logs to
                    // analytics without telling the worker.
                    Location drivePosition = new Location(double.Parse(Settings.Latitute), double.Parse(Settings.Longitute));
                    var heyText = AppResources.alert_optionscreen_startDrive;
                    // The button's current text sets the direction. If it contains the stop-drive
                    // label the tap is a stop, otherwise a start. The same check picks the prompt
                    // here and the response handling later.
                    if (button_drive.Text.Contains(AppResources.optionscreen_stopdrive))
                    {
                        heyText = AppResources.alert_optionscreen_stopDrive;
                    }
                    // Answering no takes the else branch, which only hides the indicator.
                    if (await DisplayAlert(AppResources.alert_message, heyText, AppResources.alert_yes, AppResources.alert_no))
                    {
                        // Set as soon as the worker confirms, before the request is sent. A failed
                        // response puts back the earlier value.
                        var previousDistanceCalculation = shiftDetails_List[indexOfButton].isDistanceCalculation;
                        shiftDetails_List[indexOfButton].isDistanceCalculation = true;
                        using (var httpClient = new HttpClient())
                        {
                            var requestModel = new JObject();
                            // The body holds the caregiver UUID, either facilityShiftId or
                            // appointmentId, the coordinates, the session id as jwtToken, and
                            // readyToDriveType.
                            requestModel.Add("caregiverUUID", shiftDetails_List[indexOfButton].caregiverUUID);
                            if (isFacilityShift)
                            {
                                requestModel.Add("facilityShiftId", button_drive.StyleId);
                            }
                            else
                            {
                                requestModel.Add("appointmentId", shiftDetails_List[indexOfButton].appointmentId);
                            }
                            requestModel.Add("latitude", drivePosition.Latitude);
                            requestModel.Add("longitude", drivePosition.Longitude);
                            requestModel.Add("jwtToken", Settings.SessionId);
                            // The comparison is exact and case-sensitive, so any appointmentType
                            // other than "agency" is sent as careclient. A null appointmentType
                            // throws into the outer catch.
                            if (temp_List[0].appointmentType.Equals("agency"))
                            {
                                requestModel.Add("readyToDriveType", "agency");
                            }
                            else
                            {
                                requestModel.Add("readyToDriveType", "careclient");
                            }

                            // This serialized copy goes only to the analytics call. The body
                            // actually posted is built from requestModel.ToString().
                            var requestJSON = JsonConvert.SerializeObject(requestModel);
                            // Facility shifts post to drive_fac_update_service and all others to
                            // drive_update_service, both under Constants.baseUrl.
                            var url = Constants.drive_update_service;
                            if (isFacilityShift)
                            {
                                url = Constants.drive_fac_update_service;
                            }

                            // The send sits outside the inner try. An exception raised while
                            // posting goes to the outer catch, which logs it and shows no alert.
                            var response = await httpClient.PostAsync(Constants.baseUrl + url, new StringContent(requestModel.ToString(), Encoding.UTF8, "application/json"));
                            try
                            {
                                // A non-success status throws into the catch below, which hides
                                // the loading indicator and tells the worker.
                                response.EnsureSuccessStatusCode();
                                var result = await response.Content.ReadAsStringAsync();
                                // The response is expected to carry ResponseCode, timeDiff and
                                // distance, all read as strings.
                                JsonResponse_DriveMileage jsonResponse_DriveMileage = JsonConvert.DeserializeObject<JsonResponse_DriveMileage>(result);
                                indicatorLayout.IsVisible = false;
                                // Reports the service url, the response text (passed twice) and
                                // the request JSON to analytics.
                                Utils.Segment_Analytics.Segment_Webservice(url, result, result, requestJSON);
                                if (button_drive.Text.Contains(AppResources.optionscreen_stopdrive))
                                {
                                    // Only ResponseCode "102" changes state. Any other code leaves
                                    // the button text, status and isDrivingStarted as they were;
                                    // the indicator is already hidden and no message appears.
                                    if (jsonResponse_DriveMileage.ResponseCode.Equals("102"))
                                    {
                                        //reached destination time
                                        isDrivingStarted = false;
                                        // A successful stop sets the status to DriveOut, puts the
                                        // start label back on the button and clears the page-level
                                        // isDrivingStarted flag.
                                        shiftDetails_List[indexOfButton].readyTodriveStatus = "DriveOut";
                                        button_drive.Text = AppResources.optionscreen_startdrive;
                                        await DisplayAlert(AppResources.alert_message, AppResources.alert_optionscreen_drive_1 + jsonResponse_DriveMileage.timeDiff + AppResources.alert_optionscreen_drive_2 + jsonResponse_DriveMileage.distance + AppResources.alert_optionscreen_drive_3, AppResources.alert_ok);
                                        // The distance is parsed with the invariant culture, so
                                        // "12.5" means 12.5 on any device. For example, a stored
                                        // 3.0 plus "12.5" gives 15.5. This runs only after the
                                        // worker dismisses the summary alert.
                                        shiftDetails_List[indexOfButton].readyToDriveDistance = shiftDetails_List[indexOfButton].readyToDriveDistance + Double.Parse(jsonResponse_DriveMileage.distance, CultureInfo.InvariantCulture);
                                    }
                                }
                                else
                                {
                                    // A successful start sets the status to DriveIn, shows the
                                    // stop label and sets isDrivingStarted, so the next tap on
                                    // this button is a stop.
                                    if (jsonResponse_DriveMileage.ResponseCode.Equals("102"))
                                    {
                                        isDrivingStarted = true;
                                        shiftDetails_List[indexOfButton].readyTodriveStatus = "DriveIn";
                                        button_drive.Text = AppResources.optionscreen_stopdrive;
                                        await DisplayAlert(AppResources.alert_message, AppResources.alert_optionscreen_drive, AppResources.alert_ok);
                                    }
                                }
                                // Returns only after a readable response. When the request fails,
                                // the method falls through after the analytics call and alert.
                                return;
                            }
                            catch (Exception ex_openshiftdetail)
                            {
                                // Reports the stack trace, message and service url under the
                                // worker's phone number. It then puts back the earlier
                                // isDistanceCalculation value, hides the indicator and asks the
                                // worker to retry. Nothing else in this branch follows, so the
                                // method ends after the alert.
                                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                                {
                                    { "Exception ", ex_openshiftdetail.StackTrace },
                                    { "Exception Message ", ex_openshiftdetail.Message },
                                    { "Exception Class ", "Shift_Summaries" },
                                    { "Function", "OnDriveTappedAsync" },
                                    { "Exception WS", url}
                                });
                                shiftDetails_List[indexOfButton].isDistanceCalculation = previousDistanceCalculation;
                                indicatorLayout.IsVisible = false;
                                await DisplayAlert(AppResources.alert_alert, "Drive could not be updated, please try again", AppResources.alert_ok);
                            }
                        }
                    }
                    else
                    {
                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    // The deadline is toDate and endTime joined with a space, parsed with the
                    // device culture, plus clockOutAfterMinute. For example, endTime "17:00" with
                    // 30 gives 17:30 on toDate, so a tap at 17:20 goes on and one at 17:40 is
                    // refused. A string that will not parse throws into the outer catch.
                    DateTime shiftEndTime = DateTime.Parse(shiftDetails_List[indexOfButton].toDate + " " + shiftDetails_List[indexOfButton].endTime).AddMinutes(shiftDetails_List[indexOfButton].clockOutAfterMinute);
                    // DateTime.Now is already local time, so ToLocalTime leaves it unchanged and
                    // the deadline is compared with the device clock.
                    if (shiftEndTime > DateTime.Now.ToLocalTime())
                    {
                        // From here to the end of this branch the steps are the same as the
                        // no-deadline branch above, with the service url held in url_drive.
                        if (DependencyService.Get<ICheck_LocationAccess>().GetLocationStatus())
                        {
                            await DisplayAlert(AppResources.alert_alert, AppResources.alert_location, AppResources.alert_ok);
                            DependencyService.Get<ILocSettings>().OpenSettings();
                            return;
                        }
                        indicatorLayout.IsVisible = true;
                        Location drivePosition = new Location(double.Parse(Settings.Latitute), double.Parse(Settings.Longitute));
                        var heyText = AppResources.alert_optionscreen_startDrive;
                        if (button_drive.Text.Contains(AppResources.optionscreen_stopdrive))
                        {
                            heyText = AppResources.alert_optionscreen_stopDrive;
                        }
                        if (await DisplayAlert(AppResources.alert_message, heyText, AppResources.alert_yes, AppResources.alert_no))
                        {
                            // As above, the flag is set on confirmation and put back if the
                            // response cannot be read.
                            var previousDistanceCalculation = shiftDetails_List[indexOfButton].isDistanceCalculation;
                            shiftDetails_List[indexOfButton].isDistanceCalculation = true;
                            using (var httpClient = new HttpClient())
                            {
                                var requestModel = new JObject();
                                requestModel.Add("caregiverUUID", shiftDetails_List[indexOfButton].caregiverUUID);
                                if (isFacilityShift)
                                {
                                    requestModel.Add("facilityShiftId", button_drive.StyleId);
                                }
                                else
                                {
                                    requestModel.Add("appointmentId", shiftDetails_List[indexOfButton].appointmentId);
                                }
                                requestModel.Add("latitude", drivePosition.Latitude);
                                requestModel.Add("longitude", drivePosition.Longitude);
                                requestModel.Add("jwtToken", Settings.SessionId);
                                if (temp_List[0].appointmentType.Equals("agency"))
                                {
                                    requestModel.Add("readyToDriveType", "agency");
                                }
                                else
                                {
                                    requestModel.Add("readyToDriveType", "careclient");
                                }

                                var requestJSON = JsonConvert.SerializeObject(requestModel);
                                var url_drive = Constants.drive_update_service;
                                if (isFacilityShift)
                                {
                                    url_drive = Constants.drive_fac_update_service;
                                }
                                var response = await httpClient.PostAsync(Constants.baseUrl + url_drive, new StringContent(requestModel.ToString(), Encoding.UTF8, "application/json"));
                                try
                                {
                                    response.EnsureSuccessStatusCode();
                                    var result = await response.Content.ReadAsStringAsync();
                                    JsonResponse_DriveMileage jsonResponse_DriveMileage = JsonConvert.DeserializeObject<JsonResponse_DriveMileage>(result);
                                    indicatorLayout.IsVisible = false;
                                    Utils.Segment_Analytics.Segment_Webservice(url_drive, result, result, requestJSON);
                                    if (button_drive.Text.Contains(AppResources.optionscreen_stopdrive))
                                    {
                                        if (jsonResponse_DriveMileage.ResponseCode.Equals("102"))
                                        {
                                            //reached destination time
                                            isDrivingStarted = false;
                                            shiftDetails_List[indexOfButton].readyTodriveStatus = "DriveOut";
                                            button_drive.Text = AppResources.optionscreen_startdrive;
                                            await DisplayAlert(AppResources.alert_message, AppResources.alert_optionscreen_drive_1 + jsonResponse_DriveMileage.timeDiff + AppResources.alert_optionscreen_drive_2 + jsonResponse_DriveMileage.distance + AppResources.alert_optionscreen_drive_3, AppResources.alert_ok);
                                            // Adds the returned distance to the running total with
                                            // the invariant culture, as in the branch above.
                                            shiftDetails_List[indexOfButton].readyToDriveDistance = shiftDetails_List[indexOfButton].readyToDriveDistance + Double.Parse(jsonResponse_DriveMileage.distance, CultureInfo.InvariantCulture);
                                        }
                                    }
                                    else
                                    {
                                        if (jsonResponse_DriveMileage.ResponseCode.Equals("102"))
                                        {
                                            isDrivingStarted = true;
                                            shiftDetails_List[indexOfButton].readyTodriveStatus = "DriveIn";
                                            button_drive.Text = AppResources.optionscreen_stopdrive;
                                            await DisplayAlert(AppResources.alert_message, AppResources.alert_optionscreen_drive, AppResources.alert_ok);
                                        }
                                    }
                                    return;
                                }
                                catch (Exception ex_openshiftdetail)
                                {
                                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                                    {
                                        { "Exception ", ex_openshiftdetail.StackTrace },
                                        { "Exception Message ", ex_openshiftdetail.Message },
                                        { "Exception Class ", "Shift_Summaries" },
                                        { "Function", "OnDriveTappedAsync" },
                                        { "Exception WS", url_drive}
                                    });
                                    shiftDetails_List[indexOfButton].isDistanceCalculation = previousDistanceCalculation;
                                    indicatorLayout.IsVisible = false;
                                    await DisplayAlert(AppResources.alert_alert, "Drive could not be updated, please try again", AppResources.alert_ok);
                                }
                            }
                        }
                        else
                        {
                            indicatorLayout.IsVisible = false;
                        }
                    }
                    else
                    {
                        // Past the deadline, nothing is sent and the indicator was never shown.
                        // The worker is told, and analytics records the user's email with the
                        // computed deadline.
                        await DisplayAlert(AppResources.alert_alert, "Past shifts cannot be completed, please contact your agency", AppResources.alert_ok);
                        Analytics.Client.Track(Settings.MobilePhone, "Past shifts cannot be completed, please contact your agency", new Segment.Model.Properties()
                            {
                                { "User Email", Settings.Email },
                                { "Calculated Time", shiftEndTime }
                            });
                    }
                }
            }
            catch (Exception ex_openshiftdetail)
            {
                // Catches anything outside the inner try, including a missing coordinate, a bad
                // date string or a failed send. It hides the indicator and logs under the class
                // label HomeCare_Form, with no message to the worker.
                indicatorLayout.IsVisible = false;
                var baseEx = ex_openshiftdetail.GetBaseException();
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ", ex_openshiftdetail.StackTrace },
                    { "Exception Message ", ex_openshiftdetail.Message },
                    { "Exception Class ", "HomeCare_Form" },
                    { "Function", "OnDriveTappedAsync" }
                });
            }
        }


        /// <summary>
        /// Synchronous handler that chooses a page from the button text: the clock-out label, the
        /// clock-in label, or any other text, which does nothing. PushAsync is started without
        /// being awaited, so the handler returns before the new page appears.
        /// </summary>
        private void BtnClockInOut_Clicked(object sender, EventArgs e)
        {
            try
            {
                var button_click = (sender as Button);
                string strName = button_click.Text;
                string selected_Id = button_click.ClassId;
                var indexOfButton = 0;
                // Same lookup as the drive handler. When nothing matches, temp_List[0] throws into
                // the catch below, which only logs.
                List<ShiftDetailsModel> temp_List = shiftDetails_List.Where(arg => arg.appointmentId.Equals(selected_Id)).ToList();
                indexOfButton = shiftDetails_List.IndexOf(temp_List[0]);
                // The text must equal the localized label exactly. A label with extra text falls
                // through both branches.
                if (strName.Equals(AppResources.lbl_clockout))
                {
                    // As in the drive handler, 0 means clock-out has no deadline.
                    if (shiftDetails_List[indexOfButton].clockOutAfterMinute == 0)
                    {
                        if (temp_List[0].appointmentType.Equals("agency"))
                        {
                            // Here a StyleId that is not null counts as a facility shift even when
                            // empty. The drive handler also requires it to be non-blank.
                            if (button_click.StyleId != null)
                            {
                                // The static Options_Screen.isFacilityShift is set before the
                                // push, so the opened page can read which kind of shift it serves.
                                // The value stays until the next tap sets it again.
                                Views_Shifts.Options_Screen.isFacilityShift = true;
                                // OtherComments gets the facility shift id and the list index, not
                                // the shift model itself.
                                Navigation.PushAsync(new Views_Shifts.ShiftOptions.OtherComments(button_click.StyleId, indexOfButton));
                            }
                            else
                            {
                                Views_Shifts.Options_Screen.isFacilityShift = false;
                                Navigation.PushAsync(new Views_Shifts.ShiftOptions.OtherComments(indexOfButton));
                            }
                        }
                        else
                        {
                            // Shifts that are not agency shifts are copied into a
                            // CareClientAppointment. appointmentId is parsed as a double, and the
                            // times are parsed to TimeSpan, so "17:30" becomes 17 hours 30
                            // minutes. A value that will not parse throws into the catch and no
                            // page opens.
                            ShiftDetailsModel shiftModel = temp_List[0];
                            CareClientAppointment gettingData_fromAPI_cloct = new CareClientAppointment
                            {
                                AppointmentId = double.Parse(shiftModel.appointmentId),
                                CareClientName = shiftModel.careClientName,
                                ClockInTime = shiftModel.checkInTime,
                                ClockOutTime = shiftModel.checkOutTime,
                                EndDate = shiftModel.toDate,
                                EndTime = TimeSpan.Parse(shiftModel.endTime),
                                geoFenceRadiusForClockIn = shiftModel.geoFenceRadiusForClockIn,
                                latitude = shiftModel.latitude,
                                longitude = shiftModel.longitude,
                                Notes = shiftModel.notes,
                                StartDate = shiftModel.fromDate,
                                startTime = TimeSpan.Parse(shiftModel.startTime),
                                Status = shiftModel.status
                            };
                            // Clock-out for a care-client shift opens Shift_MilesExpenses with the
                            // copied appointment and the shift's uuid.
                            Navigation.PushAsync(new Views_Home.CareCircle.Connection.CareClientShifts.Shift_MilesExpenses(gettingData_fromAPI_cloct, shiftModel.uuid));//for HomecareClient
                        }

                    }
                    else
                    {
                        // Same deadline as the drive handler: toDate and endTime plus
                        // clockOutAfterMinute, compared with the device clock.
                        DateTime shiftEndTime = DateTime.Parse(shiftDetails_List[indexOfButton].toDate + " " + shiftDetails_List[indexOfButton].endTime).AddMinutes(shiftDetails_List[indexOfButton].clockOutAfterMinute);
                        if (shiftEndTime > DateTime.Now.ToLocalTime())
                        {
                            if (temp_List[0].appointmentType.Equals("agency"))
                            {
                                if (button_click.StyleId != null)
                                {
                                    Views_Shifts.Options_Screen.isFacilityShift = true;
                                    Navigation.PushAsync(new Views_Shifts.ShiftOptions.OtherComments(button_click.StyleId, indexOfButton));
                                }
                                else
                                {
                                    Views_Shifts.Options_Screen.isFacilityShift = false;
                                    Navigation.PushAsync(new Views_Shifts.ShiftOptions.OtherComments(indexOfButton));
                                }
                            }
                            else
                            {
                                ShiftDetailsModel shiftModel = temp_List[0];
                                CareClientAppointment gettingData_fromAPI_cloct = new CareClientAppointment
                                {
                                    AppointmentId = double.Parse(shiftModel.appointmentId),
                                    CareClientName = shiftModel.careClientName,
                                    ClockInTime = shiftModel.checkInTime,
                                    ClockOutTime = shiftModel.checkOutTime,
                                    EndDate = shiftModel.toDate,
                                    EndTime = TimeSpan.Parse(shiftModel.endTime),
                                    geoFenceRadiusForClockIn = shiftModel.geoFenceRadiusForClockIn,
                                    latitude = shiftModel.latitude,
                                    longitude = shiftModel.longitude,
                                    Notes = shiftModel.notes,
                                    StartDate = shiftModel.fromDate,
                                    startTime = TimeSpan.Parse(shiftModel.startTime),
                                    Status = shiftModel.status
                                };
                                Navigation.PushAsync(new Views_Home.CareCircle.Connection.CareClientShifts.Shift_MilesExpenses(gettingData_fromAPI_cloct, shiftModel.uuid));//for HomecareClient
                            }
                        }
                        else
                        {
                            // The alert is not awaited, so the analytics event is sent while the
                            // alert is still showing.
                            DisplayAlert(AppResources.alert_alert, "Past shifts cannot be completed, please contact your agency", AppResources.alert_ok);
                            Analytics.Client.Track(Settings.MobilePhone, "Past shifts cannot be completed, please contact your agency", new Segment.Model.Properties()
                            {
                                { "User Email", Settings.Email },
                                { "Calculated Time", shiftEndTime }
                            });
                        }
                    }
                }
                else if (strName.Equals(AppResources.title_ClockIn))
                {
                    // Clock-in has no deadline check. Only the appointment type and StyleId decide
                    // which page opens.
                    if (temp_List[0].appointmentType.Equals("agency"))
                    {
                        if (button_click.StyleId != null)
                        {
                            Views_Shifts.Options_Screen.isFacilityShift = true;
                            // Opens the ClockIn page with the facility shift id and list index.
                            // The overload at 425 takes only the index.
                            Navigation.PushAsync(new Views_Shifts.ShiftOptions.ClockIn(button_click.StyleId, indexOfButton));
                        }
                        else
                        {
                            Views_Shifts.Options_Screen.isFacilityShift = false;
                            Navigation.PushAsync(new Views_Shifts.ShiftOptions.ClockIn(indexOfButton));
                        }
                    }
                    else
                    {
                        ShiftDetailsModel shiftModel = temp_List[0];
                        CareClientAppointment gettingData_fromAPI_cloct = new CareClientAppointment
                        {
                            AppointmentId = double.Parse(shiftModel.appointmentId),
                            CareClientName = shiftModel.careClientName,
                            ClockInTime = shiftModel.checkInTime,
                            ClockOutTime = shiftModel.checkOutTime,
                            EndDate = shiftModel.toDate,
                            EndTime = TimeSpan.Parse(shiftModel.endTime),
                            geoFenceRadiusForClockIn = shiftModel.geoFenceRadiusForClockIn,
                            latitude = shiftModel.latitude,
                            longitude = shiftModel.longitude,
                            Notes = shiftModel.notes,
                            StartDate = shiftModel.fromDate,
                            startTime = TimeSpan.Parse(shiftModel.startTime),
                            Status = shiftModel.status
                        };
                        // A care-client clock-in opens the care-client ShiftOptions page with the
                        // same appointment copy and uuid used for clock-out.
                        Navigation.PushAsync(new Views_Home.CareCircle.Connection.CareClientShifts.ShiftOptions(gettingData_fromAPI_cloct, shiftModel.uuid));//for HomecareClient
                    }
                }

            }
            catch (Exception ex_openoptionscreen)
            {
                // Any exception in the handler is logged to analytics under BtnClockInOut_Clicked,
                // and the worker sees no message.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                            {
                                { "Exception ", ex_openoptionscreen.StackTrace },
                                { "Exception Message ", ex_openoptionscreen.Message },
                                { "Exception Class ", "Shift_Summaries" },
                                { "Exception Function ", "BtnClockInOut_Clicked" }
                            });
            }
        }
    }
}
