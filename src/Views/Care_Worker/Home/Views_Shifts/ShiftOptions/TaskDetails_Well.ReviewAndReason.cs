/*
 * Handles the last steps of a shift's task page. It shows and hides the reason popups, and it
 * unlocks the caregiver-signature and clock-out controls once saved signatures match the current
 * appointment. It sends a clock-out reason to the server, or to the offline store when there is no
 * internet, and then runs the final clock-out. It also posts app-review answers and can delete a
 * realtime-database entry using a freshly fetched ID token. Every appointment lookup reads
 * Shift_Summaries.shiftDetails_List at indexValue, so that list and index must be valid before the
 * page appears.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Resources;
using Garsania.Views.Care_Worker;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Garsania.Utils.Segment_Analytics;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class TaskDetails_Well : ContentPage
    {
        /// <summary>
        /// Closes both alert boxes and hides the second activity indicator in one step, so no alert
        /// layer or spinner is left covering the page.
        /// </summary>
        private void AlertClockInDisable_Clicked(object sender, EventArgs e)
        {      
            popupClockOutDisableAlertBox.IsVisible = false;
            popupReasonAlertBox.IsVisible = false;
            actIndicator2.IsVisible = false;           
        }

        /// <summary>
        /// Works in two steps: it first signs in with email and password to get an ID token, then
        /// deletes the node at clientLocation/caregiverUUID under the garsania path, passing the
        /// token as the auth query value. Failures of the delete are sent to analytics and not
        /// rethrown, so callers always see the task complete.
        /// </summary>
        async Task DeleteFCM()
        {
            try
            {
                string mediaType = "application/json";
                var handler = new HttpClientHandler();
                using (HttpClient cl = new HttpClient(handler))
                {
                    // Starts empty, so the sign-in branch below always runs; if sign-in throws,
                    // the inner catch swallows it and the delete still runs with an empty token.
                    string authToken = "";
                    try
                    {
                        JObject jsonBody = new JObject();
                        jsonBody.Add("email", "YOUR_AUTH_EMAIL");
                        jsonBody.Add("returnSecureToken", true);
                        jsonBody.Add("password", "YOUR_AUTH_PASSWORD");
                        if (string.IsNullOrWhiteSpace(authToken))
                        {
                            HttpResponseMessage response = await cl.PostAsync(Constants.identityToolkitHost + "/identitytoolkit/v3/relyingparty/verifyPassword?key=YOUR_FIREBASE_API_KEY",
                                            new StringContent(jsonBody.ToString(), Encoding.UTF8, mediaType));
                            response.EnsureSuccessStatusCode();
                            Options_Screen.GetAuthenticatedToken getAuthenticatedToken = JsonConvert.DeserializeObject<Options_Screen.GetAuthenticatedToken>(await response.Content.ReadAsStringAsync());
                            // Only a non-blank idToken replaces the empty token; a blank one
                            // leaves the delete unauthenticated.
                            if (!String.IsNullOrWhiteSpace(getAuthenticatedToken.idToken))
                            {
                                authToken = getAuthenticatedToken.idToken;
                            }
                        }
                    }
                    catch (Exception ex) { }
                    // The URL is realtimeDbHost + "/garsania/" + clientLocation + "/" +
                    // caregiverUUID + ".json?auth=" + token; for example, location "L1" and
                    // caregiver "U9" address the node L1/U9.
                    HttpResponseMessage res = await cl.DeleteAsync(Constants.realtimeDbHost + "/garsania/" + Shift_Summaries.shiftDetails_List[Options_Screen.indexValue].clientLocation + "/" + Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID + ".json?auth=" + authToken);
                    res.EnsureSuccessStatusCode(); //Throws exception if not success.
                    string data = await res.Content.ReadAsStringAsync();
                }
            }
            catch (Exception e)
            {
                e.GetBaseException();
                // Any failure in the delete request or its status check ends here and is tracked
                // under the user's phone and email.
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties() {
                { "User Email",Garsania.LocalDB.Settings.Email},
                { "Exception",e.StackTrace},
                {"Exception Message",e.Message},
                {"Exception Class ","ClockInTask_Form"}
            });
            }
        }

        /// <summary>
        /// Starts clock-in location tracking, then unlocks steps in order. A client signature or
        /// voice recording for this appointment reveals cl_sign and enables the caregiver-signature
        /// frame. A caregiver signature for this appointment reveals cg_sign and enables clock-out.
        /// </summary>
        protected override void OnAppearing()
        {
            DependencyService.Get<IMyLocation>().Start_ClockInLocation();
            // Needs either a saved client signature with its id, or a saved voice recording with
            // its id; the ids are then matched to appointmentId, so data saved for another
            // appointment does not unlock this one.
            if ((!string.IsNullOrWhiteSpace(Settings.ClientSign) && !string.IsNullOrWhiteSpace(Settings.Cl_Sign_Id))
                || (!string.IsNullOrWhiteSpace(Settings.VoiceRecordURL) && !string.IsNullOrWhiteSpace(Settings.Cl_Voice_Id)))
            {
                if (Settings.Cl_Sign_Id.Equals(Shift_Summaries.shiftDetails_List[indexValue].appointmentId) || Settings.Cl_Voice_Id.Equals(Shift_Summaries.shiftDetails_List[indexValue].appointmentId))
                {
                    cl_sign.IsVisible = true;
                    cg_frame.BackgroundColor = Color.White;
                    cg_frame.BorderColor = Color.FromHex("#393f4d");
                    lbl_cgSign.TextColor = Color.FromHex("#393f4d");
                    cg_stack.IsEnabled = true;
                }
            }
          
            // Adult day care shifts enable both the caregiver-signature and clock-out frames right
            // away, without waiting for any signature.
            if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare == true)
            {
                cg_frame.BackgroundColor = Color.White;
                cg_frame.BorderColor = Color.FromHex("#393f4d");
                lbl_cgSign.TextColor = Color.FromHex("#393f4d");
                cg_stack.IsEnabled = true;
                clockOut_frame.BackgroundColor = Color.White;
                clockOut_frame.BorderColor = Color.FromHex("#393f4d");
                lbl_clockOut.TextColor = Color.FromHex("#393f4d");
                clockOut_stack.IsEnabled = true;
                // For adult day care this check only adds the visible cg_sign marker, because
                // clock-out is already enabled above.
                if (!string.IsNullOrWhiteSpace(Settings.CaregiverSign) && !string.IsNullOrWhiteSpace(Settings.Cg_Sign_Id) && Settings.Cg_Sign_Id.Equals(Shift_Summaries.shiftDetails_List[indexValue].appointmentId))
                {
                    cg_sign.IsVisible = true;
                    clockOut_frame.BackgroundColor = Color.White;
                    clockOut_frame.BorderColor = Color.FromHex("#393f4d");
                    lbl_clockOut.TextColor = Color.FromHex("#393f4d");
                    clockOut_stack.IsEnabled = true;
                }
             
            }
            else
            {
                // For other shifts, clock-out stays disabled until a caregiver signature tied to
                // this appointment has been saved.
                if (!string.IsNullOrWhiteSpace(Settings.CaregiverSign) && !string.IsNullOrWhiteSpace(Settings.Cg_Sign_Id) && Settings.Cg_Sign_Id.Equals(Shift_Summaries.shiftDetails_List[indexValue].appointmentId))
                {
                    cg_sign.IsVisible = true;
                    clockOut_frame.BackgroundColor = Color.White;
                    clockOut_frame.BorderColor = Color.FromHex("#393f4d");
                    lbl_clockOut.TextColor = Color.FromHex("#393f4d");
                    clockOut_stack.IsEnabled = true;
                }
            }
          
      }

        /// <summary>
        /// Location tracking is stopped only when flagReadyToDrive is true; otherwise it keeps
        /// running after the page is left.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (Options_Screen.flagReadyToDrive.Equals(true))
            {
                DependencyService.Get<IMyLocation>().Stop_ClockInLocation();
            }

        }

        /// <summary>
        /// A blank facShiftId picks the index-only constructor; any other value also passes the
        /// facility shift id. The push is not awaited.
        /// </summary>
        private void Handle_ClientSign_Tapped(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(facShiftId))
            {
                Navigation.PushAsync(new ClientSign_Tab(indexValue));
            }
            else
            {
                Navigation.PushAsync(new ClientSign_Tab(facShiftId, indexValue));
            }
        }

        /// <summary>
        /// Uses the same facShiftId rule as the client signature handler, but opens the caregiver
        /// signature page.
        /// </summary>
        private void Handle_CgSign_Tapped(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(facShiftId))
            {
                Navigation.PushAsync(new CaregiverSign(indexValue));
            }
            else
            {
                Navigation.PushAsync(new CaregiverSign(facShiftId, indexValue));
            }
        }

        /// <summary>
        /// Records "Remind Me Later" with remindLater true. AddReview is not awaited here, so
        /// request failures are handled by AddReview's own catch and not by this one.
        /// </summary>
        private void RemindLater(object sender, EventArgs es)
        {
            try
            {
                AddReview("Remind Me Later", true);
            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() {
                { "User Email",Settings.Email},
                        { "Exception Class","TaskDetails_Well/RemindLater"},
                        { "Exception",e.StackTrace} ,
                        { "Exception Message",e.Message}
        });
            }
        }

        /// <summary>
        /// Records "Rate Now" before opening the store. Because AddReview catches its own errors,
        /// the store still opens even if recording fails.
        /// </summary>
        private async void RateNow(object sender, EventArgs es)
        {
            try
            {

                await AddReview("Rate Now", false);

                // On iOS the store page opens through Launcher; on other platforms the
                // IRateYourApp platform service handles it.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await Launcher.OpenAsync(new Uri("https://apps.apple.com/us/app/garsania/id1539855021"));
                }
                else
                {
                    DependencyService.Get<IRateYourApp>().RateMyApp();
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() {
                { "User Email",Settings.Email},
                                { "Exception Class","TaskDetails_Well/RateNow"},
                                { "Exception",ex.StackTrace} ,
                                { "Exception Message",ex.Message}
        });
            }
        }

        /// <summary>
        /// Empty or whitespace-only reasons are rejected with an alert, and no request or offline
        /// save takes place.
        /// </summary>
        private void SaveClockInReason_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(inputReason.Text))
            {
                ServiceClockOutReason();
            }
            else
            {
                this.DisplayAlert(AppResources.alert_alert, "Please enter reason", AppResources.alert_ok);
            }
        }

        /// <summary>
        /// Online, it posts the reason with reasonFor "clockOut". On success it clears the input,
        /// closes the popup and runs the final clock-out with "yes". On failure it shows an alert
        /// and leaves the popup open for another try. Offline, it stores the same fields in
        /// ClockOutReasonTable and then runs the final clock-out. Because the method is async void,
        /// every exception has to be caught here.
        /// </summary>
        async void ServiceClockOutReason()
        {
            string reqJSON = "";
            try
            {
                // Only NetworkAccess.Internet counts as online; every other access state takes the
                // offline branch.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (HttpClient cl = new HttpClient())
                    {
                        indicatorLayout.IsVisible = true;
                        JObject jsonBody = new JObject();
                        jsonBody.Add("isFacilityShift", Options_Screen.isFacilityShift);
                        jsonBody.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        jsonBody.Add("clockInOutReason", inputReason.Text);
                        jsonBody.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                        jsonBody.Add("reasonFor", "clockOut");
                        reqJSON = JsonConvert.SerializeObject(jsonBody);

                        HttpResponseMessage response = await cl.PostAsync(Constants.baseUrl + "/PatientCheckIn/addClockInOutReason",
                                        new StringContent(reqJSON, Encoding.UTF8, "application/json"));

                       // The status code is logged to analytics before success is checked, so
                       // failed calls are recorded too.
                       Garsania.Utils.Segment_Analytics.Segment_Webservice("/PatientCheckIn/addClockInOutReason", "", response.StatusCode.ToString() ?? "", reqJSON);
                       
                        if (response.IsSuccessStatusCode)
                        {
                            inputReason.Text = string.Empty;
                            popupReasonView.IsVisible = false;
                            // The final clock-out starts only after the server has accepted the
                            // reason.
                            await CallServiceFinalClockOut("yes");
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alertFailed, AppResources.alertPastShiftNotesFailed, AppResources.alert_ok);
                        }
                        // Reached after the final clock-out finishes or after the failure alert is
                        // dismissed, so the indicator stays visible throughout.
                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    ClockOutReasonTable obj = new ClockOutReasonTable()
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                        ClockInOutReason = inputReason.Text,
                        IsFacilityShift = Options_Screen.isFacilityShift,
                        ReasonFor = "clockOut"
                    };
                    // The reason is saved locally before the clock-out call; the input and popup
                    // are cleared only after that call returns.
                    await dbOffline.AddClockOutReasonData(obj);
                    await CallServiceFinalClockOut("yes");
                    inputReason.Text = string.Empty;
                    popupReasonView.IsVisible = false;
                    indicatorLayout.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Hides the indicator so that a failed request does not leave the page blocked.
                indicatorLayout.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() {
                { "Exception ", ex.StackTrace },
                {"Exception Message ",ex.Message},
                {"Exception Class ","TaskDetails_Well/ServiceClockOutReason"},
                 { "Exception API","/PatientCheckIn/addClockInOutReason"},
                { "Req Json",reqJSON}
        });
            }
        }

        /// <summary>
        /// Only hides the popup; any text already typed stays in inputReason.
        /// </summary>
        private void CancelClockInReason_Clicked(object sender, EventArgs e)
        {
            popupReasonView.IsVisible = false;
        }

        /// <summary>
        /// Sends the caregiver's answer to the app review prompt ("Rate Now" or "Remind Me Later").
        /// </summary>
        async Task AddReview(string reviewStatus, bool remindLater)
        {
            // Declared outside the try so that the catch can log the exact request body.
            string reqJSON = "";
            try
            {
                using (HttpClient cl = new HttpClient())
                {
                    JObject jsonBody = new JObject();
                    jsonBody.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                    jsonBody.Add("reviewStatus", reviewStatus);
                    jsonBody.Add("remindLater", remindLater);
                    reqJSON = JsonConvert.SerializeObject(jsonBody);

                    HttpResponseMessage response = await cl.PostAsync(Constants.baseUrl + Constants.AddAppReview,
                                    new StringContent(reqJSON, Encoding.UTF8, "application/json"));
                    // Only the status code is logged; a non-success response is never shown to the
                    // user.
                    Segment_Webservice(Constants.AddAppReview, "", response.StatusCode.ToString(), reqJSON);
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() {
                { "Exception ", ex.StackTrace },
                {"Exception Message ",ex.Message},
                {"Exception Class ","TaskDetails_Well/AddReview"},
                { "Req Json",reqJSON}
        });
            }
        }

        /// <summary>
        /// Swaps the reason alert for the reason-entry popup; exceptions here are swallowed.
        /// </summary>
        private void AlertReason_Clicked(object sender, EventArgs es)
        {
            try
            {
                popupReasonView.IsVisible = true;
                popupReasonAlertBox.IsVisible = false;
            }
            catch (Exception ex) { }
        }
    }
}
