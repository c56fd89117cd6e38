/*
 * Handles two parts of a care worker's shift page: stopping the drive and sending a reason for a
 * clock-in. StopDrive posts the caregiver's stored coordinates and shift identifiers to a
 * drive-update endpoint, which differs for facility shifts. On response code "102" it marks the
 * shift as "DriveOut" and adds the returned distance to the shift. The reason popup opens from
 * AlertReason_Clicked, and SaveClockInReason_Clicked checks the text before calling
 * ServiceClockInReason. That method posts the reason when online, or saves it to the local
 * database otherwise, then finishes the clock-in through CallServiceClockInDone("yes"). All of
 * these members share the selected entry Shift_Summaries.shiftDetails_List[indexValue], the
 * Options_Screen.isFacilityShift flag and the loading overlay indicatorLayout.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
	public partial class Covid_19 : ContentPage
	{
        /// <summary>
        /// Failures are caught here and sent to analytics rather than rethrown, so a caller that
        /// awaits this cannot tell a failed stop from a successful one.
        /// </summary>
        public async Task StopDrive()
        {
            try
            {
                indicatorLayout.IsVisible = true;
                // url_drive names the endpoint that is actually called, because exception tracking
                // reports it after the facility switch below.
                string url_drive = Constants.drive_update_service;

                using (var cl = new HttpClient())
                {
                    JObject obj = new JObject();
                    // Settings.Latitute and Settings.Longitute must hold numbers. A parse failure
                    // is caught by the outer catch, which hides the loading overlay.
                    Location currentClockInLocation = new Location(double.Parse(Settings.Latitute), double.Parse(Settings.Longitute));

                    obj.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                    if (Options_Screen.isFacilityShift)
                    {
                        url_drive = Constants.drive_fac_update_service;
                        // For facility shifts the same appointmentId value is sent under the key
                        // "facilityShiftId".
                        obj.Add("facilityShiftId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    }
                    else
                    {
                        obj.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    }
                    obj.Add("latitude", currentClockInLocation.Latitude);
                    obj.Add("longitude", currentClockInLocation.Longitude);
                    obj.Add("jwtToken", Settings.SessionId);
                    // The comparison is case-sensitive, so any type other than exactly "agency" is
                    // sent as "careclient".
                    if (Shift_Summaries.shiftDetails_List[indexValue].appointmentType.Equals("agency"))
                    {
                        obj.Add("readyToDriveType", "agency");
                    }
                    else
                    {
                        obj.Add("readyToDriveType", "careclient");
                    }

                    // The token is removed only from a deep copy used for logging. The posted body
                    // is still built from obj, so removing it from obj itself would strip the
                    // token from the request.
                    JObject logObj = (JObject)obj.DeepClone();
                    logObj.Remove("jwtToken");
                    string reqJSON = JsonConvert.SerializeObject(logObj);

                    var response = await cl.PostAsync(Constants.baseUrl + url_drive,
                        new StringContent(obj.ToString(), System.Text.Encoding.UTF8, "application/json"));
                    try
                    {
                        // A non-success status throws here, and the inner catch below hides the
                        // overlay and logs the request. No alert is shown in that case.
                        response.EnsureSuccessStatusCode();
                        string result = await response.Content.ReadAsStringAsync();
                        JsonResponse_DriveMileage vgoResponse = JsonConvert.DeserializeObject<JsonResponse_DriveMileage>(result);

                        // The request passed to the log is the copy without the token.
                        Segment_Analytics.Segment_Webservice(url_drive, result, result, reqJSON);

                        // Only code "102" changes the shift. Any other code just hides the overlay
                        // without telling the user.
                        if (vgoResponse.ResponseCode.Equals("102"))
                        {
                            Shift_Summaries.shiftDetails_List[indexValue].readyTodriveStatus = "DriveOut";

                            await DisplayAlert(AppResources.alert_message, AppResources.alert_clockIn_stopDrive + AppResources.alert_optionscreen_drive_1 + vgoResponse.timeDiff + AppResources.alert_optionscreen_drive_2 + vgoResponse.distance + AppResources.alert_optionscreen_drive_3, AppResources.alert_ok);

                            // This runs after the alert is closed, so the distance is added only
                            // once the user has seen it. double.Parse uses the invariant culture and
                            // throws on an empty or non-numeric distance, which the inner catch
                            // logs. By then readyTodriveStatus is already "DriveOut".
                            Shift_Summaries.shiftDetails_List[indexValue].readyToDriveDistance += double.Parse(vgoResponse.distance, CultureInfo.InvariantCulture);
                        }
                        indicatorLayout.IsVisible = false;
                    }
                    catch (Exception ev)
                    {
                        indicatorLayout.IsVisible = false;

                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ev.StackTrace }, { "Exception Message ", ev.Message }, { "Exception Class ", "Covid_19_ClockIn" }, { "Req Json", reqJSON }, { "Function", "StopDrive" }, { "Exception WS", url_drive } });
                    }

                }
            }
            catch (Exception ev)
            {
                indicatorLayout.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ev.StackTrace }, { "Exception Message ", ev.Message }, { "Exception Class ", "Covid_19_ClockIn" }, { "Function", "StopDrive" } });
            }

        }

        /// <summary>
        /// ServiceClockInReason is async void and is not awaited, so this handler returns at once
        /// and the request's errors are handled inside it. Empty or whitespace-only text gets an
        /// alert and nothing is sent.
        /// </summary>
        private void SaveClockInReason_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(inputReason.Text))
            {
                ServiceClockInReason();
            }
            else
            {
                DisplayAlert(AppResources.alert_alert, "Please enter reason", AppResources.alert_ok);
            }
        }

        /// <summary>
        /// Clears the input and closes the popup only after the reason is stored, either by the
        /// server or locally, and CallServiceClockInDone has completed.
        /// </summary>
        async void ServiceClockInReason()
        {
            // The variable is declared outside the try block so that the catch can attach it to
            // the tracked exception. It stays empty if the failure happens before serialization.
            string reqJSON = "";

            try
            {
                // Only NetworkAccess.Internet counts as online. Any other access state takes the
                // offline branch and stores the reason locally.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (var cl = new HttpClient())
                    {
                        indicatorLayout.IsVisible = true;

                        var obj = new JObject();
                        // Unlike StopDrive, the facility case is sent as a flag and the id always
                        // goes under "appointmentId".
                        obj.Add("isFacilityShift", Options_Screen.isFacilityShift);
                        obj.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        obj.Add("clockInOutReason", inputReason.Text);
                        obj.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                        obj.Add("reasonFor", "clockIn");

                        reqJSON = JsonConvert.SerializeObject(obj);

                        var response = await cl.PostAsync(Constants.baseUrl + "/PatientCheckIn/addClockInOutReason"
                            , new StringContent(reqJSON, Encoding.UTF8, "application/json"));

                        // Only the status code is logged as the response, not the body.
                        Segment_Analytics.Segment_Webservice("/PatientCheckIn/addClockInOutReason", "", response.StatusCode.ToString(), reqJSON);

                        // On failure the popup stays open with the typed text, so the user can try
                        // again.
                        if (response.IsSuccessStatusCode)
                        {
                            // If CallServiceClockInDone throws, the catch hides the overlay but
                            // leaves the popup and the text as they are.
                            await CallServiceClockInDone("yes");
                            inputReason.Text = string.Empty;
                            popupReasonView.IsVisible = false;
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alertFailed, AppResources.alertPastShiftNotesFailed, AppResources.alert_ok);
                        }
                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    // The offline record carries the same fields as the online request body, with
                    // ReasonFor fixed to "clockIn".
                    ClockInReasonTable clockInReasonTable = new ClockInReasonTable()
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                        ClockInOutReason = inputReason.Text,
                        IsFacilityShift = Options_Screen.isFacilityShift,
                        ReasonFor = "clockIn"
                    };

                    await dbOffline.AddClockInReasonData(clockInReasonTable);
                    await CallServiceClockInDone("yes");
                    inputReason.Text = string.Empty;
                    popupReasonView.IsVisible = false;

                    // The overlay is hidden even though it was never shown in this branch, which
                    // keeps both paths ending in the same state.
                    indicatorLayout.IsVisible = false;
                }
            }
            catch (Exception ers)
            {
                indicatorLayout.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ers.StackTrace }, { "Exception Message ", ers.Message }, { "Exception Class ", "Covid_19/ServiceClockInReason" }, { "Exception API", "/PatientCheckIn/addClockInOutReason" }, { "Req Json", reqJSON } });
            }
        }

        /// <summary>
        /// Closes both the reason entry popup and its alert box, and leaves the loading overlay
        /// untouched.
        /// </summary>
        private void CancelClockInReason_Clicked(object sender, EventArgs e)
        {
            popupReasonView.IsVisible = false;
            popupReasonAlertBox.IsVisible = false;
        }

        /// <summary>
        /// Moves from the alert box to the reason entry popup. Any exception here is ignored.
        /// </summary>
        private void AlertReason_Clicked(object sender, EventArgs es)
        {
            try
            {
                popupReasonView.IsVisible = true;
                popupReasonAlertBox.IsVisible = false;
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Dismisses the clock-in-disabled alert together with the reason alert box, and hides the
        /// loading overlay.
        /// </summary>
        private void AlertClockInDisable_Clicked(object sender, EventArgs e)
        {
            popupClockInDisableAlertBox.IsVisible = false;
            popupReasonAlertBox.IsVisible = false;
            indicatorLayout.IsVisible = false;
        }
    }
}
