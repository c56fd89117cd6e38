/*
 * Runs the sign-off and clock-out steps of a shift page: it marks the client signature as
 * unavailable, uploads the caregiver's drawn signature, and posts the final clock-out. Each step
 * enables the next control. Clear_sign enables the caregiver signature area, and a successful
 * Save_Cg_Sign enables the clock-out area. Signature values and their appointment ids are kept in
 * LocalDB Settings, sent with the signature request, and cleared after a successful clock-out.
 * Both web calls post JSON that carries the session token, log a copy with the token masked, and
 * report the status and body to Segment analytics.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Garsania.Utils;
using static Garsania.LocalDB.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SignaturePad.Forms;
using System.Threading.Tasks;
using Garsania.Models;
using Newtonsoft.Json;
using static Garsania.Data.Constants;
using Newtonsoft.Json.Linq;
using System.Net;
using Garsania.Resources;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Views.Care_Worker.Home;
using Xamarin.Essentials;

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection.CareClientShifts
{
    public partial class Shift_MilesExpenses : ContentPage
    {

        /// <summary>
        /// Maps a JSON object that has an idToken string property.
        /// </summary>
        public class GetAuthenticatedToken
        {
            public string idToken { get; set; }
        }


        /// <summary>
        /// Stores the "No Sign" marker as the client signature, so the later signature request
        /// sends that marker as careClientSignature. It then closes the client overlay and restyles
        /// the caregiver frame as the active step.
        /// </summary>
        private async void Clear_sign(object sender, EventArgs e)
        {
            Garsania.LocalDB.Settings.ClientSign = "No Sign";
            // Concatenating with an empty string turns the appointment id into a string, which
            // ties the marker to this shift.
            Garsania.LocalDB.Settings.Cl_Sign_Id = shift.AppointmentId + "";
            await DisplayAlert(AppResources.alert_message, AppResources.alert_clientsignature_notAble, AppResources.alert_ok);
            overlay.IsVisible = false;
            overlay_clSign.IsVisible = false;
            NavigationPage.SetHasNavigationBar(this, true);
            cl_sign.IsVisible = true;
            cg_frame.BackgroundColor = Color.White;
            cg_frame.BorderColor = Color.FromHex("#393f4d");
            lbl_cgSign.TextColor = Color.FromHex("#393f4d");
            cg_stack.IsEnabled = true;
        }

        /// <summary>
        /// The busy overlay is hidden only after the try/catch, so it also clears when the upload
        /// or post fails.
        /// </summary>
        async void Save_Cg_Sign(object sender, EventArgs e)
        {
            overlay.IsVisible = true;

            try
            {
                // The stream is disposed when the block ends, which happens after both the upload
                // and the post have finished.
                using (Stream stream = await signature_CGPadView.GetImageStreamAsync(SignatureImageFormat.Png, true))
                {
                    long imgSize = (stream?.Length ?? 0) / 1000;
                    Point[] points = signature_CGPadView.Points.ToArray();
                    int totalPointsCount = points.Count();
                    int zeroPointsCount = points.Count(p => p == Point.Zero);
                    bool hasPoints = points.Length > 0;

                    // When there is no image stream or no internet, the method does nothing and
                    // shows no alert; it only hides the overlay.
                    if (stream != null && Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                    {
                        var blobUrl = await BlobContainer.Instance.UploadSignatureAsync(stream, ".png");
                        // The blob path returned by the upload is prefixed with blobImgURI to form
                        // the full URL. It is stored in Settings before the server call, so it
                        // stays saved even if the post fails.
                        Garsania.LocalDB.Settings.CaregiverSign = blobImgURI + blobUrl;
                        Garsania.LocalDB.Settings.Cg_Sign_Id = shift.AppointmentId + "";
                        using (var client = new HttpClient())
                        {
                            dynamic parameters = new JObject();
                            parameters.Add("jwtToken", SessionId);
                            parameters.Add("caregiverUUID", EmployeUUID);
                            parameters.Add("appointmentId", shift.AppointmentId);
                            // ClientSign is whatever Settings holds at this point, for example "No
                            // Sign" after Clear_sign.
                            parameters.Add("careClientSignature", ClientSign);
                            parameters.Add("caregiverSignature", Garsania.LocalDB.Settings.CaregiverSign);
                            parameters.Add("type", "signature");



                            // The request is deep-cloned so that masking the token in the logged
                            // copy leaves the body that is actually sent unchanged.
                            var logged = (JObject)((JObject)parameters).DeepClone();
                            logged["jwtToken"] = "***";
                            var json = Newtonsoft.Json.JsonConvert.SerializeObject(logged);

                            var response = await client.PostAsync(baseUrl + clShiftAddSignatureAndMiles,
                                new StringContent(((JObject)parameters).ToString(), Encoding.UTF8, "application/json"));

                            var content = await response.Content.ReadAsStringAsync();

                            // Sends the endpoint name, the HTTP status, the raw response and the
                            // masked request to analytics, whether or not the call succeeded.
                            Garsania.Utils.Segment_Analytics.Segment_Webservice(Garsania.Data.Constants.clShiftAddSignatureAndMiles, response.StatusCode.ToString() ?? "", content, json);

                            if (response.IsSuccessStatusCode)
                            {

                                await DisplayAlert(AppResources.alert_message, AppResources.pastvisit_addSignSuccess, AppResources.alert_ok);

                                // On success the caregiver overlay closes, the navigation bar
                                // returns, and the clock-out frame is restyled and enabled for the
                                // next step.
                                overlay_cgSign.IsVisible = false;
                                NavigationPage.SetHasNavigationBar(this, true);
                                cg_sign.IsVisible = true;
                                clockOut_frame.BackgroundColor = Color.White;
                                clockOut_frame.BorderColor = Color.FromHex("#393f4d");
                                lbl_clockOut.TextColor = Color.FromHex("#393f4d");
                                clockOut_stack.IsEnabled = true;
                            }
                            else
                            {
                                await DisplayAlert(AppResources.alert_alert, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Upload, network and parse exceptions are only reported to analytics; the user
                // sees no alert.
                Garsania.Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Save_Cg_Sign(object sender, EventArgs e)", "Shift_MilesExpenses");
            }
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Posts the clock-out for the current appointment, using the location held in Settings,
        /// and passes overGPS through unchanged.
        /// </summary>
        async Task CallServiceFinalClockOut(string overGPS)
        {
            overlay.IsVisible = true;
            using (var client = new HttpClient())
            {
                try
                {

                    dynamic parameters = new JObject();
                    parameters.Add("jwtToken", SessionId);
                    parameters.Add("caregiverUUID", EmployeUUID);
                    parameters.Add("careClientUUID", clientId);
                    parameters.Add("appointmentId", shift.AppointmentId);
                    parameters.Add("inLatitude", Garsania.LocalDB.Settings.Latitute);
                    parameters.Add("inLongitude", Garsania.LocalDB.Settings.Longitute);
                    // Uses local device time in month-day-year order with a 24-hour clock.
                    parameters.Add("clockOutTime", DateTime.Now.ToString("MM-dd-yyyy HH:mm"));
                    parameters.Add("overGPS", overGPS);

            
                    var logged = (JObject)((JObject)parameters).DeepClone();
                    logged["jwtToken"] = "***";
                    var json = Newtonsoft.Json.JsonConvert.SerializeObject(logged);

                    var response = await client.PostAsync(baseUrl + clShiftClockOut,
                        new StringContent(((JObject)parameters).ToString(), Encoding.UTF8, "application/json"));

                    var content = await response.Content.ReadAsStringAsync();

                    Garsania.Utils.Segment_Analytics.Segment_Webservice(Garsania.Data.Constants.clShiftClockOut, response.StatusCode.ToString() ?? "", content, json);

                    if (response.IsSuccessStatusCode)
                    {
                        // The clock-in time comes from the response body. If clockInTime is
                        // missing, ToString throws, and the exception is caught below, so no
                        // success alert or navigation happens.
                        shift.ClockInTime = JsonConvert.DeserializeObject<JObject>(content).GetValue("clockInTime").ToString();
                        shift.ClockOutTime = DateTime.Now.ToString("MM-dd-yyyy HH:mm");
                        // The alert shows the clock-out time in a 12-hour format with an AM/PM
                        // marker, which differs from the stored 24-hour value.
                        await DisplayAlert(AppResources.alert_congratulations, AppResources.alert_taskdetailswell_clockOutSuccess_1 + " " + shift.ClockInTime + AppResources.alert_taskdetailswell_clockOutSuccess_2 + " " + DateTime.Now.ToString("MMM dd yyyy hh:mm tt"), "Ok");
                        // Clears all stored signature, signature-id and voice-recording values so
                        // the next shift starts without them.
                        Garsania.LocalDB.Settings.ClientSign = "";
                        Garsania.LocalDB.Settings.CaregiverSign = "";
                        Garsania.LocalDB.Settings.Cg_Sign_Id = "";
                        Garsania.LocalDB.Settings.Cl_Sign_Id = "";
                        Garsania.LocalDB.Settings.VoiceRecordURL = "";
                        // Replacing the main page with a new navigation root means back navigation
                        // cannot return to this shift page.
                        Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_alert, AppResources.alert_taskdetailswell_clockOutError, AppResources.alert_ok);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are reported to analytics and written to the console, and the user
                    // is shown no alert.
                    Garsania.Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallServiceFinalClockOut(string overGPS)", "Shift_MilesExpenses");
                    Console.WriteLine(ex);
                }
            }
            // Runs after both success and failure; on success the page has already been replaced
            // as the main page.
            overlay.IsVisible = false;
        }

    }
}
