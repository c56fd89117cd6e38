/*
 * Records a care worker's clock-in for the shift at indexValue in
 * Shift_Summaries.shiftDetails_List. With internet access it posts the clock-in to the server;
 * without it, the clock-in is saved to the local database. ClockIn_Button builds form fields from
 * Settings (location, session) and the selected shift, and switches to a facility payload and
 * endpoint when Options_Screen.isFacilityShift is set. Either way it then stores a CheckedIn row
 * and pushes the next page: ADCareAssessment or Facility_Clients for facility shifts, HomeWellness
 * otherwise. It reads and writes static state on Options_Screen and Shift_Summaries, and tracks
 * each outcome with Segment analytics.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Garsania.Models;
using Newtonsoft.Json;
using Garsania.Models.ResponseJSON;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Data;
using Garsania.Resources;
using Segment;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class ClockIn : ContentPage
    {
        /// <summary>
        /// Handles the clock-in click. overGPS is passed through unchanged as clockInOverRule, both
        /// online and offline. indexValue must point into shiftDetails_List, and fac_ShiftId must
        /// be set for facility shifts. Failures inside the HTTP exchange get an alert. Any other
        /// exception falls to the outer catch, which only tracks it and shows nothing.
        /// </summary>
        private async Task ClockIn_Button(string overGPS)
        {
            try
            {
                // checkedBy is the text "Yes" or "No", taken from the checkbox state at the moment
                // of the click.
                var isClockIn = "No";

                if (clockIn_Check.IsChecked)
                {
                    isClockIn = "Yes";
                }

                // Only full Internet access takes the online path. ConstrainedInternet, Local,
                // None and Unknown all fall through to the offline save.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // The indicator stays visible for the whole request and is hidden below, after
                    // either the inner try or the inner catch finishes.
                    actIndicator2.IsVisible = true;
                    // A new HttpClient is created for each click and disposed when the using block
                    // ends.
                    using (var client = new HttpClient())
                    {
                        try
                        {
                            // Home-care payload, identified by appointmentId and careClientUUID.
                            // It is built on every call, even when the facility payload below
                            // replaces it.
                            var keyValues = new List<KeyValuePair<string, string>>
                            {
                                new KeyValuePair<string, string>("inLatitude", Settings.Latitute),
                                new KeyValuePair<string, string>("inLongitude", Settings.Longitute),
                                new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                                new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                new KeyValuePair<string, string>("clientLocationId", Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                                new KeyValuePair<string, string>("checkInTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")),
                                new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                new KeyValuePair<string, string>("careClientUUID", Shift_Summaries.shiftDetails_List[indexValue].uuid),
                                new KeyValuePair<string, string>("checkedBy", isClockIn),
                                new KeyValuePair<string, string>("agencyUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID),
                                new KeyValuePair<string, string>("clockInOverRule", overGPS)
                            };

                            // The fields are sent form-encoded
                            // (application/x-www-form-urlencoded), not as JSON.
                            var content = new FormUrlEncodedContent(keyValues);

                            // Facility shifts swap in a payload where facilityId (fac_ShiftId)
                            // takes the place of appointmentId and careClientUUID. All other
                            // fields match the home-care payload.
                            if (Options_Screen.isFacilityShift)
                            {

                                var keyValuesFac = new List<KeyValuePair<string, string>>
                                {
                                    new KeyValuePair<string, string>("inLatitude", Settings.Latitute),
                                    new KeyValuePair<string, string>("inLongitude", Settings.Longitute),
                                    new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                                    new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                    new KeyValuePair<string, string>("clientLocationId", Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                                    new KeyValuePair<string, string>("checkInTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")),
                                    new KeyValuePair<string, string>("facilityId", fac_ShiftId),
                                    new KeyValuePair<string, string>("checkedBy", isClockIn),
                                    new KeyValuePair<string, string>("agencyUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID),
                                    new KeyValuePair<string, string>("clockInOverRule", overGPS)
                                };

                                content = new FormUrlEncodedContent(keyValuesFac);
                            }

                            // The endpoint is chosen by the same flag as the payload. The full URL
                            // is Constants.baseUrl followed by this path.
                            string clockInURL = Constants.checkInCompleted;

                            if (Options_Screen.isFacilityShift)
                            {
                                clockInURL = Constants.checkInFacilityCompleted;
                            }

                            // Track the event - user will be attributed to the current user
                            Analytics.Client.Track(Settings.MobilePhone, "PatientCheckIn/checkIn WS Called", new Segment.Model.Properties
                            {
                                { "User Email", Settings.Email },
                                { "overGPS",overGPS },
                                { "ShiftType",Options_Screen.isFacilityShift },
                                { "ClockInURL",clockInURL }
                            });

                            // Any non-2xx status throws at the next line and lands in the inner
                            // catch: an alert is shown, a "Clock in Failed" event is tracked,
                            // and the button stays enabled for another try.
                            var response = await client.PostAsync(Constants.baseUrl + clockInURL, content);
                            // Throwing here skips the parsing below, so an error status never
                            // reaches the response-code check.
                            response.EnsureSuccessStatusCode();

                            // Despite its name, responseBodyTask holds the already awaited body
                            // string, not a task.
                            var responseBodyTask = await response.Content.ReadAsStringAsync();

                            var strValue = responseBodyTask;
                            // Malformed JSON throws here, and a body of "null" gives a null
                            // claimModel that throws on the next line. Both land in the inner
                            // catch.
                            var claimModel = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(strValue);
                            var responseCode = claimModel.ResponseCode;

                            // Track the event - user will be attributed to the current user
                            Analytics.Client.Track(Settings.MobilePhone, "Clock in successfully", new Segment.Model.Properties
                                {
                                { "User Email", Settings.Email },
                                { "AppointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId },
                                { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation },
                                { "Response",strValue },
                                { "App Version",Xamarin.Essentials.VersionTracking.CurrentVersion }
                            });

                            // Only the exact string "102" counts as a successful clock-in. Any
                            // other code takes the else branch, and a null ResponseCode throws
                            // into the inner catch.
                            if (responseCode.Equals("102"))
                            {
                                // The server-issued checkInId goes into a static field on
                                // Options_Screen, so other pages can read it after this page is
                                // popped.
                                Options_Screen.strCheckedInId = claimModel.checkInId;
                                // Kept on the device as Options_Screen caches an open visit, so an offline clock-out can show the check-in time.
                                await dbOffline.AddCheckedIn(new CheckedIn { AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId, CheckInTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), CheckinId = claimModel.checkInId });
                                // The alert is awaited first, so the button changes and navigation
                                // happen only after the user dismisses it.
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_clockin_clockInSuccess, AppResources.alert_ok);

                                // Clears the ready-to-drive flag on Options_Screen for this visit.
                                Options_Screen.flagReadyToDrive = false;
                                // Disabling btnClockIn and md2 stops a second clock-in from this
                                // page once the server has accepted one.
                                btnClockIn.IsEnabled = false;
                                btnClockIn.Text = AppResources.btn_ClockedIn;
                                md2.IsEnabled = false;
                                btnClockIn.TextColor = Color.Black;

                                // Adult day care facility shifts go to ADCareAssessment, and other
                                // facility shifts go to Facility_Clients. Both receive fac_ShiftId
                                // and indexValue.
                                if (Options_Screen.isFacilityShift)
                                {
                                    if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                                    {
                                        await Navigation.PushAsync(new ADCareAssessment(fac_ShiftId, indexValue));
                                    }
                                    else
                                    {
                                        await Navigation.PushAsync(new Facility_Clients(fac_ShiftId, indexValue));
                                    }

                                }
                                else
                                {
                                    // Home-care shifts continue to HomeWellness, which receives
                                    // only the list index.
                                    await Navigation.PushAsync(new HomeWellness(indexValue));
                                }
                            }
                            else
                            {
                                // The server answered, but with a code other than "102". This
                                // shows the same message as an exception, and the tracked event
                                // keeps the code, message and raw body so the cases can be told
                                // apart.
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_webServiceDown, AppResources.alert_ok);
                                Analytics.Client.Track(Settings.MobilePhone, "Server is down clock in Failed", new Segment.Model.Properties
                                {
                                { "User Email", Settings.Email },
                                { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId },
                                { "Response Message", claimModel.ResponseMessage },
                                { "Response Code", claimModel.ResponseCode },
                                { "Response",strValue },
                                { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation },
                            });
                            }
                            // Drops the references to the body and the parsed model once the
                            // branches are done.
                            strValue = null;
                            claimModel = null;
                        }
                        catch (Exception ex)
                        {
                            // Covers error statuses, network failures and parse errors from the
                            // inner try. The stack trace and message are sent with the appointment
                            // and client location.
                            Analytics.Client.Track(Settings.MobilePhone, "Clock in Failed", new Segment.Model.Properties
                            {
                                { "User Email", Settings.Email },
                                { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId },
                                { "Exception", ex.StackTrace },
                                { "Exception Message", ex.Message },
                                { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation },
                                { "Line No",  "1636"}
                            });
                            // The user sees the same service-down alert as for a non-"102"
                            // response.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_webServiceDown, AppResources.alert_ok);
                        }

                        // Reached after the inner try or catch completes. It is skipped only if
                        // the catch's own alert throws.
                        actIndicator2.IsVisible = false;
                    }
                }
                else
                {
                    // Set before anything is saved, so the flag is already true even if the local
                    // save below fails.
                    Options_Screen.flagOfflineSync = true;

                    // Never shown on this path; hiding it keeps the page consistent if it was left
                    // visible earlier.
                    actIndicator2.IsVisible = false;
                    // One row holds both FacilityId and AppointmentId, so the same table serves
                    // both shift types. It also holds the same fields the online payloads send.
                    var tableClockIn = new ClockInTable
                    {
                        InLatitude = Settings.Latitute,
                        InLongitude = Settings.Longitute,
                        SessionId = Settings.SessionId,
                        PatientId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                        ClientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation,
                        CheckInTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                        FacilityId = fac_ShiftId,
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        CareClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                        CheckedBy = isClockIn,
                        AgencyUUID = Shift_Summaries.shiftDetails_List[indexValue].loginUUID,
                        ClockInOverRule = overGPS
                    };
                    // The clock-in is queued in the local database; no request is sent on this
                    // path.
                    await dbOffline.AddClockIn(tableClockIn);

                    // Shows the same success message as the online path, even though nothing has
                    // reached the server yet.
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_clockin_clockInSuccess, AppResources.alert_ok);

                    if (Options_Screen.isFacilityShift)
                    {

                        // The facility check-in is keyed by FacShiftId, taken from the shift's
                        // appointmentId rather than fac_ShiftId. It has no CheckinId, because the
                        // server has not issued one.
                        var table = new CheckedIn
                        {
                            CheckInTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                            FacShiftId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId
                        };
                        await dbOffline.AddFacilityCheckedIn(table);

                        if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                        {
                            await Navigation.PushAsync(new ADCareAssessment(fac_ShiftId, indexValue));
                        }
                        else
                        {
                            await Navigation.PushAsync(new Facility_Clients(fac_ShiftId, indexValue));
                        }

                    }
                    else
                    {
                        // The home-care check-in row is keyed by AppointmentId and, like the
                        // facility row, has no CheckinId.
                        var table = new CheckedIn
                        {
                            CheckInTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                            AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId
                        };
                        await dbOffline.AddCheckedIn(table);

                        await Navigation.PushAsync(new HomeWellness(indexValue));
                    }
                }
            }
            catch (Exception ex)
            {
                // Records only the stack trace, the message and the class name. The user gets no
                // alert, and no clock-in state is rolled back.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                    { "Exception ",ex.StackTrace },
                    { "Exception Message ",ex.Message },
                    { "Exception Class ","ClockIn" }
                });
            }
        }
    }
}
