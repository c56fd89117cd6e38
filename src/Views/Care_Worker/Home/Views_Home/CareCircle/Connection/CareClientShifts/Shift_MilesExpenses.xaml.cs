/*
 * Backs a shift wrap-up page where a care worker answers a safe-shift question and enters miles,
 * expenses and notes, then moves through client signature, caregiver signature and clock-out. The
 * safe-shift answer lives in two toggle images and in whether unsafeShiftReason is visible, which
 * SaveButtonClicked later reads to build its JSON post. Each time the page shows, OnAppearing
 * checks the stored signature settings against this shift's AppointmentId. A match unlocks the
 * caregiver-signature frame, and a matching caregiver signature unlocks the clock-out frame.
 * Clock-out compares the saved device position with the shift's coordinates and passes a yes/no
 * flag to CallServiceFinalClockOut, while the overlay view blocks input during each network call.
 */
#pragma warning disable XLS0011 // Check Build Action
using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.LatestVersion;
using SignaturePad.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection.CareClientShifts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Shift_MilesExpenses : ContentPage
    {
        /// <summary>
        /// Set by the first tap on either safe-shift image; SaveButtonClicked refuses to post until
        /// it is true.
        /// </summary>
        bool haveRespondedSafeShift = false;
        string clientId = "";
        string strAnswer = "";

        /// <summary>
        /// Keeps an empty appointment when the parameterless constructor is used; OnAppearing, the
        /// save handler and clock-out all read AppointmentId or coordinates from it.
        /// </summary>
        CareClientAppointment shift = new CareClientAppointment();

        public Shift_MilesExpenses()
        {
            InitializeComponent();

        }
        /// <summary>
        /// Opens the page for a given appointment; without this constructor shift keeps its empty
        /// default and clientId stays empty.
        /// </summary>
        public Shift_MilesExpenses(CareClientAppointment shift, string clientId)
        {
            InitializeComponent();
            this.shift = shift;
            this.clientId = clientId;
        }

        /// <summary>
        /// Toggles a yes/no pair of images inside one Grid. The partner is the next child if it is
        /// an Image, otherwise the previous one. The state is read back from the source's string
        /// form, such as "File: taskyes.png". Tapping the plain yes image selects yes, resets no
        /// and hides the reason entry; tapping plain no does the reverse and shows the entry.
        /// Tapping an already selected image matches neither branch, so nothing changes, but it
        /// still counts as a response.
        /// </summary>
        void Safe_Shift_ImageClicked(object sender, EventArgs e)
        {
            haveRespondedSafeShift = true;
            Image selectedImg = (Image)sender;
            Grid screenGrid = (Grid)selectedImg.Parent;

            int clickedImgIndex = screenGrid.Children.IndexOf(selectedImg);

            Image otherImg;
            if (screenGrid.Children[clickedImgIndex + 1].GetType().Equals(typeof(Image)))
            {
                otherImg = (Image)screenGrid.Children[clickedImgIndex + 1];
            }
            else
            {
                otherImg = (Image)screenGrid.Children[clickedImgIndex - 1];
            }

            if (selectedImg.Source.ToString().Equals("File: taskyes.png"))
            {
                unsafeShiftReason.IsVisible = false;
                otherImg.Source = "taskno.png";
                selectedImg.Source = "task_select_yes.png";
            }
            else if (selectedImg.Source.ToString().Equals("File: taskno.png"))
            {
                unsafeShiftReason.IsVisible = true;
                otherImg.Source = "taskyes.png";
                selectedImg.Source = "tasknot.png";
            }


        }
        /// <summary>
        /// Posts miles, expenses, notes and the safe-shift answer for this appointment. On success
        /// it reveals the clock-out section.
        /// </summary>
        async void SaveButtonClicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;

            try
            {
                if (!haveRespondedSafeShift)
                {
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_othercomments_safeShiftError, AppResources.alert_ok);
                    overlay.IsVisible = false;
                    return;
                }

                // A new HttpClient is created and disposed for each save.
                using (var cl = new HttpClient())
                {

                    JObject JData = new JObject();
                    JData.Add("jwtToken", Settings.SessionId);
                    JData.Add("caregiverUUID", Settings.EmployeUUID);
                    JData.Add("miles", miles.Text);
                    JData.Add("expenses", expenses.Text);
                    JData.Add("notes", generalComments.Text);
                    JData.Add("appointmentId", shift.AppointmentId);
                    JData.Add("type", "miles");
                    // The reason entry is visible only after choosing no, so its visibility serves
                    // as the answer: visible sends safeShift false, hidden sends true.
                    JData.Add("safeShift", !unsafeShiftReason.IsVisible);
                    JData.Add("safeShiftReason", unsafeShiftReason.Text);

                    // The copy without jwtToken is what goes to analytics, while the full JData,
                    // token included, is what gets posted.
                    var logData = (JObject)JData.DeepClone();
                    logData.Remove("jwtToken");
                    var reqJSON = JsonConvert.SerializeObject(logData);
                    var request = await cl.PostAsync(Constants.baseUrl + Constants.clShiftAddSignatureAndMiles,
                   new StringContent(JData.ToString(), Encoding.UTF8, "application/json"));

                    var responseBody = await request.Content.ReadAsStringAsync();

                    // Logs the endpoint, status, response body and the token-free request whether
                    // or not the call succeeded.
                    Segment_Analytics.Segment_Webservice(Constants.clShiftAddSignatureAndMiles, request.StatusCode.ToString() ?? "", responseBody, reqJSON);

                    if (request.IsSuccessStatusCode)
                    {
                        // clockOutLayout is made visible only here, after a successful save.
                        clockOutLayout.IsVisible = true;
                        await this.DisplayAlert(AppResources.alert_message, AppResources.alert_shiftmilesexpenses_saveSuccess, AppResources.alert_ok);
                    }
                    else
                    {
                        await this.DisplayAlert(AppResources.alert_alert, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                    }


                }
            }
            catch (Exception Ex)
            {
                // Failures, including network errors, are only logged and no alert is shown; the
                // overlay is still cleared below.
                Segment_Analytics.Segment_Exception(Ex.Message, Ex.StackTrace, "SaveButtonClicked(object sender, EventArgs e)", "Shift_MilesExpenses");
            }

            overlay.IsVisible = false;
        }

        /// <summary>
        /// Starts GPS through a MessagingCenter message and unlocks signature steps for this shift.
        /// Because &amp;&amp; binds tighter than ||, the outer test passes when either a client
        /// signature with its id or a voice recording with its id is stored. The inner test then
        /// requires Cl_Sign_Id to equal this AppointmentId as a string.
        /// </summary>
        protected override void OnAppearing()
        {
            MessagingCenter.Send<IMyLocation>(new Garsania.ClockInGPS(), "My_Start_GPS");

            if (!String.IsNullOrWhiteSpace(Settings.ClientSign) && !String.IsNullOrWhiteSpace(Settings.Cl_Sign_Id) || (!String.IsNullOrWhiteSpace(Settings.VoiceRecordURL) && !String.IsNullOrWhiteSpace(Settings.Cl_Voice_Id)))
            {
                if (Settings.Cl_Sign_Id.Equals(shift.AppointmentId + ""))
                {
                    cl_sign.IsVisible = true;
                    cg_frame.BackgroundColor = Color.White;
                    cg_frame.BorderColor = Color.FromHex("#393f4d");
                    lbl_cgSign.TextColor = Color.FromHex("#393f4d");
                    cg_stack.IsEnabled = true;
                }
            }
            // A stored caregiver signature counts only when its id matches this appointment; the
            // clock-out frame is then restyled and enabled.
            if (!String.IsNullOrWhiteSpace(Settings.CaregiverSign) && !String.IsNullOrWhiteSpace(Settings.Cg_Sign_Id) && Settings.Cg_Sign_Id.Equals(shift.AppointmentId + ""))
            {
                cg_sign.IsVisible = true;
                clockOut_frame.BackgroundColor = Color.White;
                clockOut_frame.BorderColor = Color.FromHex("#393f4d");
                lbl_clockOut.TextColor = Color.FromHex("#393f4d");
                clockOut_stack.IsEnabled = true;
            }


        }

        /// <summary>
        /// Stops the clock-in location tracking when the page goes away.
        /// </summary>
        protected override void OnDisappearing()
        {
            DependencyService.Get<IMyLocation>().Stop_ClockInLocation();
        }

        /// <summary>
        /// Opens the full-screen client signature overlay and hides the navigation bar;
        /// OnBackButtonPressed restores both.
        /// </summary>
        void Handle_ClientSign_Tapped(object sender, EventArgs e)
        {
            (overlay_clSign).IsVisible = true;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        void Handle_CgSign_Tapped(object sender, EventArgs e)
        {
            (overlay_cgSign).IsVisible = true;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// When the location check returns true, the user is alerted and sent to location settings.
        /// Otherwise a caregiver signature is required before distances are compared.
        /// </summary>
        async void Handle_ClockOut_Tapped(object sender, EventArgs e)
        {
            // The overlay covers the page for the whole flow and is cleared at the end whichever
            // branch ran.
            overlay.IsVisible = true;

            try
            {
                if (DependencyService.Get<ICheck_LocationAccess>().GetLocationStatus())
                {
                    await DisplayAlert(AppResources.alert_alert, AppResources.alert_location, AppResources.alert_ok);
                    DependencyService.Get<ILocSettings>().OpenSettings();
                }
                else
                {
                    DependencyService.Get<IMyLocation>().Start_ClockInLocation();

                    if (!Settings.CaregiverSign.Equals(""))
                    {
                        // Shift coordinates that are missing or unparseable fall back to 0,0
                        // instead of aborting clock-out.
                        double latitude = 0;
                        double longitude = 0;

                        try
                        {
                            latitude = double.Parse(shift.latitude, CultureInfo.InvariantCulture);
                            longitude = double.Parse(shift.longitude, CultureInfo.InvariantCulture);
                        }
                        catch (Exception ex)
                        {
                            latitude = 0;
                            longitude = 0;
                        }
                        var position = new Xamarin.Forms.Maps.Position(latitude, longitude);


                        // The device position is read from the Latitute and Longitute settings,
                        // and the distance to the shift is measured in miles.
                        var position2 = new Xamarin.Forms.Maps.Position(double.Parse(Settings.Latitute), (double.Parse(Settings.Longitute)));
                        var distance = Xamarin.Essentials.Location.CalculateDistance(latitude, longitude, position2.Latitude, position2.Longitude, DistanceUnits.Miles);

                        // If geoFenceRadiusForClockIn cannot be converted, the radius stays 0, so
                        // distance < radius is false and "yes" is sent.
                        double radius = 0;

                        try
                        {
                            radius = Convert.ToDouble(shift.geoFenceRadiusForClockIn);
                        }
                        catch (Exception ex)
                        {
                        }


                        // Example: 0.2 miles away with a 0.5 radius sends "no", while 0.7 miles
                        // away sends "yes". A distance equal to the radius also sends "yes".
                        if (distance < radius)
                        {
                            await CallServiceFinalClockOut("no");
                        }
                        else
                        {
                            await CallServiceFinalClockOut("yes");
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_taskdetailswell_signError, AppResources.alert_ok);
                        overlay.IsVisible = false;
                    }
                }
            }
            catch (Exception Ex)
            {
                // The saved device coordinates are appended to the logged page name.
                Segment_Analytics.Segment_Exception(Ex.Message, Ex.StackTrace, "Handle_ClockOut_Tapped(object sender, EventArgs e)", "Shift_MilesExpenses" + Settings.Latitute + " - " + Settings.Longitute);
            }


            overlay.IsVisible = false;
        }

        /// <summary>
        /// Erases strokes on the client pad only; no stored signature setting is changed here.
        /// </summary>
        void ClSign_Clear_Clicked(object sender, EventArgs e)
        {
            signaturePadView.Clear();
        }

        void CgSign_Clear_Clicked(object sender, EventArgs e)
        {
            signature_CGPadView.Clear();
        }

        /// <summary>
        /// Inverts reviewCheckBox on each tap of this gesture.
        /// </summary>
        void CheckedReviewTapped_Tapped(object sender, EventArgs e)
        {
            var checkbox = reviewCheckBox;
            if (checkbox.IsChecked)
            {
                checkbox.IsChecked = false;
            }
            else
            {
                checkbox.IsChecked = true;
            }
        }
        private async Task DeleteFCM()
        {
            try
            {
                string contentType = "application/json";
                using (var cl = new HttpClient())
                {
                    string authToken = "";
                    try
                    {
                        JObject jsonObj = new JObject();
                        jsonObj.Add("email", "service.account@mail.example");
                        jsonObj.Add("returnSecureToken", true);
                        jsonObj.Add("password", "YOUR_PASSWORD");

                        if (String.IsNullOrWhiteSpace(authToken))
                        {

                            var response2 = await cl.PostAsync(Constants.identityToolkitHost + "/identitytoolkit/v3/relyingparty/verifyPassword?key=YOUR_API_KEY", new StringContent(
                               jsonObj.ToString() ?? "", Encoding.UTF8, contentType));

                            response2.EnsureSuccessStatusCode();

                            string responseBody2 = await response2.Content.ReadAsStringAsync();

                            GetAuthenticatedToken token = JsonConvert.DeserializeObject<GetAuthenticatedToken>(responseBody2);
                            if (!String.IsNullOrWhiteSpace(token.idToken))
                            {
                                authToken = token.idToken;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }

                    var response = await cl.DeleteAsync(Constants.realtimeDbHost + "/garsania/independentCg/" + Settings.EmployeUUID +
                                ".json?auth=" + authToken);


                    response.EnsureSuccessStatusCode();

                    string responseBody = await response.Content.ReadAsStringAsync();

                    return;
                }
            }
            catch (Exception Ex)
            {
                Segment_Analytics.Segment_Exception(Ex.Message, Ex.StackTrace, "DeleteFCM()", "Shift_MilesExpenses");
                Exception baseException = Ex.GetBaseException();
            }
        }

        /// <summary>
        /// Back first closes whichever signature overlay is open, checking the client one before
        /// the caregiver one, and restores the navigation bar. Returning true consumes the press so
        /// the page stays. With no overlay open, false lets normal back navigation proceed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if ((overlay_clSign).IsVisible)
            {
                (overlay_clSign).IsVisible = false;
                NavigationPage.SetHasNavigationBar(this, true);
                return true;
            }

            if ((overlay_cgSign).IsVisible)
            {
                (overlay_cgSign).IsVisible = false;
                NavigationPage.SetHasNavigationBar(this, true);
                return true;
            }
            return false;
        }

    }
}
