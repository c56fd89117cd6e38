/*
 * Sends a care worker's offline clock-out records for one appointment or facility shift to the
 * server from the Shift_Summaries page. The stored records are read from the offline store,
 * Call_CheckInID is awaited once with the first record, and then each record is posted in turn
 * while the device has internet access. Whether the shift is a facility shift decides the endpoint
 * and the form fields. A "102" reply fills the progress bar, shows a success alert and navigates
 * away, then the selected shift is saved locally as completed and CallServiceOfflineData runs. The
 * check-in id sent with each record comes from the page field saveClockOut_Id, not from the
 * record.
 */
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Plugin.LatestVersion.Abstractions;
using Plugin.Settings;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ProgressBar;
using System;
using Xamarin.Essentials;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using Color = Xamarin.Forms.Color;
using Page = Xamarin.Forms.Page;
using Garsania.LocalDB;
using Segment;
using Garsania.Models.RequestJSON;
using Garsania.Data;
using Garsania.Models.ResponseJSON;
using Garsania.LocalDB.Tables;
using Garsania.Models;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Shift_Summaries : ContentPage
    {
        /// <summary>
        /// Sends the clock-out records stored offline for one appointment (or facility shift, when
        /// flagFacility is true) to the server. index selects the entry in shiftDetails_List that
        /// is written back to the local store as completed after a successful sync. Any exception
        /// from the local store, the network or JSON parsing is caught at the bottom, reported to
        /// Segment and shown to the worker instead of being thrown to the caller.
        /// </summary>
        private async Task SyncClockOutData(string aptId, bool flagFacility, int index)
        {
            try
            {
                // The lookup is by appointment id only, so for a facility shift aptId must be the
                // facility id that was stored in the record's AppointmentId.
                var getClockOutData = await dbOffline.GetClockOutData(aptId);

                // The records are copied into a list so that Count and the [0] index below can be
                // used on them.
                List<ClockOut_Table> clockOut_Tables_List = getClockOutData.ToList();

                if (clockOut_Tables_List.Count > 0)
                {
                    // This runs before the loop, so whatever it prepares is in place before the
                    // first post, and every record is then sent with the same saveClockOut_Id.
                    await Call_CheckInID(clockOut_Tables_List[0], flagFacility);

                    foreach (ClockOut_Table itm in clockOut_Tables_List)
                    {
                        // Without internet the record is passed over with no post and no alert,
                        // and the loop moves on to the next one.
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            // A new client is made for each record and disposed when that record's
                            // request is done.
                            using (HttpClient httpClient = new HttpClient())
                            {
                                // Regular appointment form: it carries appointmentId and
                                // checkInId, and clockOutOverRule comes from the stored record.
                                FormUrlEncodedContent apiContent = new FormUrlEncodedContent(new[]
                               {
                                    new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                                    new KeyValuePair<string, string>("appointmentId", itm.AppointmentId),
                                    new KeyValuePair<string, string>("checkInId", saveClockOut_Id),
                                    new KeyValuePair<string, string>("outLatitude", itm.OutLatitude),
                                    new KeyValuePair<string, string>("outLongitude", itm.OutLongitude),
                                    new KeyValuePair<string, string>("clientLocationId", itm.ClientLocationId),
                                    new KeyValuePair<string, string>("checkOutTime", itm.CheckOutTime),
                                    new KeyValuePair<string, string>("checkedBy", "yes"),
                                    new KeyValuePair<string, string>("agencyUUID", itm.AgencyUUID),
                                    new KeyValuePair<string, string>("caregiverUUID", itm.CaregiverUUID),
                                     new KeyValuePair<string, string>("clockOutOverRule", itm.ClockOutOverRule),
                               });

                                var uri = string.Empty;
                                uri = Constants.finalClockOut;

                                if (flagFacility)
                                {
                                    // Facility shifts use their own path and a rebuilt form that
                                    // replaces the one above.
                                    uri = Constants.finalFacilityClockOut;

                                    // The facility form sends the record's AppointmentId as
                                    // facilityId, has no checkInId, and always sends
                                    // clockOutOverRule as "yes".
                                    apiContent = new FormUrlEncodedContent(new[]
                                    {
                                    new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                                    new KeyValuePair<string, string>("facilityId", itm.AppointmentId),
                                    new KeyValuePair<string, string>("outLatitude", itm.OutLatitude),
                                    new KeyValuePair<string, string>("outLongitude", itm.OutLongitude),
                                    new KeyValuePair<string, string>("clientLocationId", itm.ClientLocationId),
                                    new KeyValuePair<string, string>("checkOutTime", itm.CheckOutTime),
                                    new KeyValuePair<string, string>("checkedBy", "yes"),
                                    new KeyValuePair<string, string>("agencyUUID", itm.AgencyUUID),
                                    new KeyValuePair<string, string>("caregiverUUID", itm.CaregiverUUID),
                                    new KeyValuePair<string, string>("clockOutOverRule", "yes"),
                               });
                                }

                                // The full URL is the base URL followed by whichever path was
                                // chosen above.
                                var response = await httpClient.PostAsync(Constants.baseUrl + uri, apiContent);

                                // A non-success HTTP status throws here, which skips the remaining
                                // records and lands in the outer catch, which shows the failure.
                                response.EnsureSuccessStatusCode();

                                var jsonResponse = await response.Content.ReadAsStringAsync();

                                var jsonObj = JsonConvert.DeserializeObject<Json_GeneralResponse>(jsonResponse);

                                // A body without a response code leaves this null, and the Equals
                                // call below then throws into the outer catch.
                                string ResponseCode = jsonObj.ResponseCode;

                                // The reply is logged with the path and the raw body before its
                                // code is checked, so failed replies are recorded as well.
                                Segment_Analytics.Segment_Webservice(uri, jsonObj.ResponseCode, jsonResponse, "");

                                // "102" is treated as success and "104" as failure; any other code
                                // shows nothing and the loop goes on to the next record.
                                if (ResponseCode.Equals("102"))
                                {
                                    // Setting the bar to 100 shows a completed sync before the
                                    // alert appears.
                                    circularProgressBar.Progress = 100;

                                    await DisplayAlert(AppResources.alert_message, AppResources.alert_shiftsummaries_syncSuccess, AppResources.alert_ok);

                                    // When the tab layout is showing, the root page is replaced by
                                    // a fresh summary for today's date in month-day-year form with
                                    // dashes; otherwise this page is popped.
                                    if (tab_layout.IsVisible)
                                    {
                                        // The new root is wrapped in a NavigationPage with the bar
                                        // colours set here, because replacing MainPage drops the
                                        // old navigation stack.
                                        Application.Current.MainPage = new NavigationPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true))
                                        {
                                            BarBackgroundColor = Color.FromHex("#393f4d"),
                                            BarTextColor = Color.White,
                                        };
                                    }
                                    else
                                    {
                                        await Navigation.PopAsync();
                                    }

                                    // Errors while saving the completed shift are swallowed here,
                                    // so they never reach the outer catch and no failure alert
                                    // follows the success alert already shown.
                                    try
                                    {
                                        // index must fall inside shiftDetails_List; an index out
                                        // of range throws and ends up in the empty catch below.
                                        var shift = shiftDetails_List[index];

                                        // Most fields are copied from the shift, but AppointmentId
                                        // comes from the synced record and Status is set to the
                                        // localized completed text. The nullable string flags fall
                                        // back to "", and strCheckInOutMinutes is turned into a
                                        // string.
                                        AppointmentInfo appointmentInfo = new AppointmentInfo
                                        {
                                            LoginUUID = shift.loginUUID,
                                            Uuid = shift.uuid,
                                            ClientLocation = shift.clientLocation,
                                            Address = shift.address,
                                            AgencyContactNo = shift.agencyContactNo,
                                            ClientName = shift.clientName,
                                            Latitude = shift.latitude,
                                            Longitude = shift.longitude,
                                            CaregiverUUID = shift.caregiverUUID,
                                            CaregiverName = shift.caregiverName,
                                            CaregiverImageUrl = shift.caregiverImageUrl,
                                            CareClientName = shift.careClientName,
                                            StartTime = shift.startTime,
                                            FromDate = shift.fromDate,
                                            ToDate = shift.toDate,
                                            AppointmentId = itm.AppointmentId,
                                            Status = AppResources.shiftsummaries_completed,
                                            IsFacility = shift.isFacility,
                                            EndTime = shift.endTime,
                                            CancelBy = shift.cancelBy,
                                            FacilityShiftId = shift.facilityShiftId,
                                            Notes = shift.notes,
                                            GeoFenceRadius = shift.geoFenceRadiusForClockIn,
                                            ClockInOutMinuteLimit = shift.strCheckInOutMinutes.ToString(),
                                            DitanceInMiles = shift.readyToDriveDistance,
                                            IsVitalReceive = shift.isVitalReceive ?? "",
                                            AppointmentType = shift.appointmentType ?? "",
                                            IsTaskTimeRecord = shift.isTaskTimeRecord ?? "",
                                            IsDiseaseScreening = shift.isDiseaseScreening ?? "",
                                            IsDiseaseForm = shift.isDiseaseForm ?? "",
                                            IsMiles = shift.isMiles,
                                            ClockInOutReasonView = shift.clockInOutReasonView,
                                        };

                                        // The appointment is written to the local store as
                                        // completed, and CallServiceOfflineData runs only after
                                        // that write finishes.
                                        await dbOffline.AddNewAppointment(appointmentInfo);

                                        await CallServiceOfflineData();
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                // This is a separate check rather than an else branch, which works
                                // only because one code cannot equal both "102" and "104".
                                if (ResponseCode.Equals("104"))
                                {
                                    // The failure text here is a literal string, unlike the other
                                    // messages, which come from AppResources.
                                    await DisplayAlert(AppResources.alert_message, "Clock out failed, please try again later.", AppResources.alert_ok);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Nothing to clock out yet: the page's own layout comes back in place of the
                    // progress bar.
                    Content = (View)content.Parent;
                }
            }
            catch (Exception ex)
            {
                // The event is keyed by the phone number setting and records the stack trace, the
                // message and a class label.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties {
                    { "Exception ", ex.StackTrace},{"Exception Message ", ex.Message },{"Exception Class ", "Shift_Summarries"} });
                // The page's own layout comes back in place of the progress bar, and the worker is
                // told the clock-out did not go through.
                Content = (View)content.Parent;
                // The worker sees the same message as for a "104" reply, so a thrown error and a
                // server refusal look alike on screen.
                await DisplayAlert(AppResources.alert_message, "Clock out failed, please try again later.", AppResources.alert_ok);
            }
        }
    }
}
