/*
 * Sets the look and enabled state of the clock-in, clock-out, details and ready-to-drive tiles on
 * the shift options page from the caregiver's check-in state for the shift at indexValue in
 * Shift_Summaries.shiftDetails_List. CheckClockStatus asks the server. When the server reports an
 * open check-in, it stores a CheckedIn row through dbOffline and keeps the check-in id in
 * strCheckedInId. The two offline methods rebuild the same tile state from rows already stored
 * locally: one reads home-care check-ins, the other facility check-ins and shows facility labels.
 * All three read the shared static indexValue, so it must point at the current shift before any of
 * them runs. Failures are sent to Segment analytics under the user's phone number and are not
 * rethrown.
 */
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Collections.Generic;
using Garsania.Models.ResponseJSON;
using Garsania.Data;
using Newtonsoft.Json.Serialization;
using Garsania.Utils;
using Garsania.Resources;
using Segment;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Options_Screen : ContentPage
    {
        #region Public Variables
        public static int valueOfBgTask = 0;
        public static bool flagOfflineSync = false;
        /// <summary>
        /// Position of the current shift in Shift_Summaries.shiftDetails_List. A value outside the
        /// list makes the indexer throw, and each method's outer catch handles that.
        /// </summary>
        public static int indexValue = 0;
        public static bool flagReadyToDrive = false;
        public static string fac_shiftId = "";
        /// <summary>
        /// Check-in id of the open visit, set by all three status methods whenever they find a
        /// check-in. Later steps need it to refer to that check-in.
        /// </summary>
        public static string strCheckedInId = "";
        public static bool isFacilityShift = false;
        #endregion

        /// <summary>
        /// JSON model holding a single idToken string.
        /// </summary>
        public class GetAuthenticatedToken //Get Authenticated Token Model
        {
            public string idToken { get; set; }
        }

        #region GoogleETA Models
        /// <summary>
        /// Root of an ETA response: one rows array plus an overall status string, in the row,
        /// element and duration layout of a Google Distance Matrix reply.
        /// </summary>
        public class GoogleETA_Custom
        {
            public GoogleDirectionsRows_Custom[] rows { get; set; }

            public string status { get; set; }
        }

        public class GoogleDirectionsRows_Custom
        {
            public GoogleDirectionsElements_Custom[] elements { get; set; }
        }

        /// <summary>
        /// One origin-destination cell: its duration and its own per-element status.
        /// </summary>
        public class GoogleDirectionsElements_Custom
        {
            public GoogleDirectionsDurations_Custom duration { get; set; }

            public string status { get; set; }
        }

        /// <summary>
        /// text is the readable duration; value is the numeric duration, which that API gives in
        /// seconds.
        /// </summary>
        public class GoogleDirectionsDurations_Custom
        {
            public string text { get; set; }

            public int value { get; set; }
        }
        #endregion
        #region listing of careplan
        /// <summary>
        /// Care plan listing reply: a response code and message, an array of Json_GetCarePlan
        /// services and free-text notes.
        /// </summary>
        public class JsonResponseGet
        {
            public string responseCode { get; set; }
            public string responseMessage { get; set; }
            public Json_GetCarePlan[] servicesListBOList { get; set; }
            public string notes { get; set; }
        }
        #endregion

        #region Normal Methods
        /// <summary>
        /// Rebuilds tile state from stored home-care check-ins for the current appointment. Each
        /// row rewrites the tiles in turn, so with several rows the last one decides. An empty list
        /// changes nothing, and the tiles keep whatever state they had.
        /// </summary>
        private async Task CheckClockStatusOffline()
        {
            try
            {
                var list = (await dbOffline.GetCheckedIn(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                // Errors inside the loop are swallowed without being reported. Only failures from
                // the database read or the list index reach the outer catch.
                try
                {
                    foreach (var item in list)
                    {
                        // A stored check-in time means the visit has started. The clock-in tap
                        // handler is removed so the shift cannot be clocked in twice, and
                        // clock-out is enabled.
                        if (!string.IsNullOrWhiteSpace(item.CheckInTime))
                        {
                            clockin_frame.GestureRecognizers.Remove(clockin_Tap);
                            clockin_frame.BorderColor = Color.LightGray;
                            clockin_Img.Source = "clockin_disabled.png";
                            clockin_Lbl.TextColor = Color.LightGray;

                            clockOut_Btn.Source = "clockout_enabled.png";
                            clockOut_Frame.BorderColor = Color.FromHex("#393f4d");
                            clockOut_Label.TextColor = Color.FromHex("#393f4d");
                            clockOut_Frame.IsEnabled = true;
                            details_Frame.IsEnabled = true;
                            strCheckedInId = item.CheckinId;
                            // No check-out yet, so the visit is still open: shift details becomes
                            // active, and ready-to-drive loses its tap handler while the caregiver
                            // is on site.
                            if (item.CheckOutTime == null)
                            {
                                shiftBtn.Source = "shiftdetails_enabled.png";
                                details_Label.TextColor = Color.FromHex("#393f4d");
                                drive_frame.GestureRecognizers.Remove(ClickReadyDrive);
                                drive_frame.BorderColor = Color.LightGray;
                                drive_Label.TextColor = Color.LightGray;
                            }
                        }
                        else
                        {
                            clockOut_Btn.Source = "clockout_disabled.png";
                            clockOut_Frame.BorderColor = Color.LightGray;
                            clockOut_Label.TextColor = Color.LightGray;
                            clockOut_Frame.IsEnabled = false;

                            shiftBtn.Source = "shiftdetailsdisabled.png";
                            details_Label.TextColor = Color.LightGray;
                            details_Frame.BorderColor = Color.LightGray;
                            details_Frame.IsEnabled = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
            catch (Exception ex)
            {
                var track = Analytics.Client;
                track.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "HomeCare_Form" } });
            }
        }

        /// <summary>
        /// Facility version of the offline check. It only touches the tiles when at least one
        /// stored row exists for the appointment. The details tile is relabelled with the facility
        /// text in every branch.
        /// </summary>
        private async Task CheckFacilityClockStatusOffline()
        {
            try
            {
                var list = (await dbOffline.GetFacilityCheckedInData(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                var checkCount = list.Count;
                try
                {
                    if (checkCount > 0)
                    {
                        foreach (var item in list)
                        {
                            // Same clock-in lockout and clock-out enabling as the home-care path,
                            // but strCheckedInId is set first.
                            if (!string.IsNullOrWhiteSpace(item.CheckInTime))
                            {
                                strCheckedInId = item.CheckinId;
                                clockin_frame.GestureRecognizers.Remove(clockin_Tap);
                                clockin_frame.BorderColor = Color.LightGray;
                                clockin_Img.Source = "clockin_disabled.png";
                                clockin_Lbl.TextColor = Color.LightGray;

                                clockOut_Btn.Source = "clockout_enabled.png";
                                clockOut_Frame.BorderColor = Color.FromHex("#393f4d");
                                clockOut_Label.TextColor = Color.FromHex("#393f4d");
                                clockOut_Frame.IsEnabled = true;
                                details_Frame.IsEnabled = true;

                                // An open facility check-in enables the client list and disables
                                // ready-to-drive.
                                if (item.CheckOutTime == null)
                                {
                                    shiftBtn.Source = "clientlists_enabled.png";
                                    details_Label.TextColor = Color.FromHex("#393f4d");
                                    details_Label.Text = AppResources.optionscreen_facilitydetails;
                                  
                                    drive_frame.GestureRecognizers.Remove(ClickReadyDrive);
                                    drive_frame.BorderColor = Color.LightGray;
                                    drive_Label.TextColor = Color.LightGray;
                                    // Stops at the first open check-in, so later rows, which may
                                    // be closed or not started, cannot undo the enabled state.
                                    break;
                                }
                                else
                                {
                                    details_Label.Text = AppResources.optionscreen_facilitydetails;

                                    shiftBtn.Source = "clientlist_disabled.png";
                                    details_Frame.BorderColor = Color.LightGray;
                                    details_Label.TextColor = Color.LightGray;
                                }
                            }
                            else
                            {
                                details_Label.Text = AppResources.optionscreen_facilitydetails;

                                shiftBtn.Source = "clientlist_disabled.png";
                                details_Frame.BorderColor = Color.LightGray;
                                details_Label.TextColor = Color.LightGray;

                                clockOut_Btn.Source = "clockout_disabled.png";
                                clockOut_Frame.BorderColor = Color.LightGray;
                                clockOut_Label.TextColor = Color.LightGray;
                                clockOut_Frame.IsEnabled = false;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    var track = Analytics.Client;
                    track.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "HomeCare_Form" } });
                }
            }
            catch (Exception ex)
            {
                var track = Analytics.Client;
                track.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "HomeCare_Form" } });
            }
        }

        /// <summary>
        /// Online status check for the current shift. It shows the overlay, posts the caregiver,
        /// session, client location and appointment ids as form fields, and sets the tiles from the
        /// reply.
        /// </summary>
        private async Task CheckClockStatus()
        {
            try
            {
                overlay.IsVisible = true;
                // A fresh HttpClient is created per call and disposed in the finally block below.
                HttpClient client = new HttpClient();
                try
                {
                    var keyValues = new KeyValuePair<string, string>[]
                    {
                      new KeyValuePair<string, string>("employeeId",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                      new KeyValuePair<string, string>("sessionId",Settings.SessionId),
                      new KeyValuePair<string, string>("clientLocationId",Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                      new KeyValuePair<string, string>("appointmentId",Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                     };

                    var req = new FormUrlEncodedContent(keyValues);
                    var res = await client.PostAsync(Constants.baseUrl + Constants.checkCheckedIn,
                                req);
                    // A non-2xx status throws here. Control then skips the rest of the try, and
                    // the outer catch hides the overlay and logs the error.
                    var output = res.EnsureSuccessStatusCode();
                    var response = await output.Content.ReadAsStringAsync();
                    var query = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(response);
                    // A null response code makes the Equals call below throw, which the outer
                    // catch also handles.
                    var validate = query.ResponseCode;
                    // Every reply is logged to analytics with its endpoint and response code
                    // before the tiles change.
                    Segment_Analytics.Segment_Webservice(Constants.checkCheckedIn, query.ResponseCode, response, "");
                    // Response code "102" is handled as an existing check-in for this appointment.
                    // Any other code is treated as not checked in.
                    if (validate.Equals("102"))
                    {
                        // Open check-in: clock-out and details are enabled and clock-in is locked
                        // out, the same as the offline path.
                        if (query.checkOutTime == null)
                        {
                            shiftBtn.Source = "shiftdetails_enabled.png";
                            details_Label.TextColor = Color.FromHex("#393f4d");
                            details_Frame.BorderColor = Color.FromHex("#393f4d");

                            clockOut_Btn.Source = "clockout_enabled.png";
                            clockOut_Frame.BorderColor = Color.FromHex("#393f4d");
                            clockOut_Label.TextColor = Color.FromHex("#393f4d");
                            clockOut_Frame.IsEnabled = true;
                            details_Frame.IsEnabled = true;

                            clockin_frame.GestureRecognizers.Remove(clockin_Tap);
                            clockin_frame.BorderColor = Color.LightGray;
                            clockin_Img.Source = "clockin_disabled.png";
                            clockin_Lbl.TextColor = Color.LightGray;

                            // Caches the server's check-in locally under the appointment id.
                            // CheckClockStatusOffline later reads it back through GetCheckedIn
                            // when there is no connection.
                            CheckedIn checkedIn = new CheckedIn()
                            {
                                CheckOutTime = query.checkOutTime,
                                CheckInTime = query.checkInTime,
                                CheckinId = query.checkInId,
                                IsResponseCode = query.ResponseCode,
                                AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId
                            };
                            await dbOffline.AddCheckedIn(checkedIn);
                            strCheckedInId = query.checkInId;
                        }
                        else
                        {
                            shiftBtn.Source = "shiftdetailsdisabled.png";
                            details_Label.TextColor = Color.LightGray;
                            details_Frame.BorderColor = Color.LightGray;
                        }
                    }
                    else
                    {
                        // Not checked in: clock-out and details are greyed and disabled. Clock-in
                        // is left untouched so the caregiver can still start the visit.
                        clockOut_Btn.Source = "clockout_disabled.png";
                        clockOut_Frame.BorderColor = Color.LightGray;
                        clockOut_Label.TextColor = Color.LightGray;
                        clockOut_Frame.IsEnabled = false;

                        shiftBtn.Source = "shiftdetailsdisabled.png";
                        details_Label.TextColor = Color.LightGray;
                        details_Frame.BorderColor = Color.LightGray;
                        details_Frame.IsEnabled = false;

                    }
                }
                finally
                {
                    // Runs whether or not the request succeeded, so the client is released even
                    // when an exception heads to the outer catch.
                    if (client != null)
                        ((IDisposable)client).Dispose();
                }
                client = null;
                // Reached only when the request and the tile updates succeed; the catch block
                // hides the overlay on every failure path.
                overlay.IsVisible = false;
            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;
                // Same analytics report as the offline methods, but tagged with this page's class
                // name.
                var track = Analytics.Client;
                track.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Options_Screen" } });
            }

        }
        #endregion
    }
}
