/*
 * Shows the requests the current caregiver has sent and lets each one be deleted. Each time the
 * page appears, GetSentRequests posts the session token and caregiver UUID as JSON to the
 * sent-requests endpoint. It logs the call to analytics with the token removed, then either binds
 * the returned list or shows a no-requests message. Delete_Clicked posts the same identifiers plus
 * a request ID, shows an alert for the outcome and reloads the list. Both methods cover the page
 * with the overlay while their call runs.
 */
using System;
using System.Net.Http;
using System.Text;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Garsania.Data.Constants;
using Garsania.Models.ResponseJSON;
using System.Net;
using System.Linq;
using Garsania.Resources;
using Garsania.LocalDB;

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pending_Invites : ContentPage
    {
        public Pending_Invites()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every appearance, so coming back to the page fetches the list again.
        /// </summary>
        protected override void OnAppearing()
        {
            Segment_Analytics.Segment_Screen("Pending Invites");
            loadingLabel.Text = AppResources.alert_loading;
            GetSentRequests();
        }

        private async void GetSentRequests()
        {
            overlay.IsVisible = true;
            try
            {
                using (var cl = new HttpClient())
                {
                    JObject json = new JObject();
                    json.Add("jwtToken", Settings.SessionId);
                    json.Add("caregiverUUID", Settings.EmployeUUID);
                    // The analytics copy is a deep clone, so removing jwtToken from it leaves the
                    // token in the body that is actually sent.
                    JObject logJson = (JObject)json.DeepClone();
                    logJson.Remove("jwtToken");
                    string reqJSON = JsonConvert.SerializeObject(logJson);
                    HttpResponseMessage resultData = await cl.PostAsync((baseUrl + getCgSentRequests), new StringContent((json.ToString()), Encoding.UTF8, "application/json"));
                    string response = await resultData.Content.ReadAsStringAsync();
                    var message = JsonConvert.DeserializeObject<JsonResponse_GetSentRequests>(response);
                    Segment_Analytics.Segment_Webservice(getCgSentRequests, resultData.StatusCode.ToString() ?? "", response, reqJSON);
                    if (resultData.IsSuccessStatusCode)
                    {
                        // For a non-empty list, the requests overlay replaces the loading overlay.
                        if (message.dataList.Length != 0)
                        {
                            overlay_requests.IsVisible = true;
                            overlay.IsVisible = false;
                            // Select is lazy, so the flags are set only when the list view
                            // enumerates the items. For example, an item with a whitespace-only
                            // email and a mobile number gets isEmailVisible false and
                            // isMobileVisible true.
                            sentRequests.ItemsSource = message.dataList.Select(arg =>
                            {
                                arg.isEmailVisible = !string.IsNullOrWhiteSpace(arg.RequestPersonEmailId);
                                arg.isMobileVisible = !string.IsNullOrWhiteSpace(arg.RequestPersonMobileNo);
                                return arg;
                            });
                        }
                        else
                        {
                            // For an empty list the loading overlay stays up with its spinner
                            // stopped and the no-requests text shown, so it doubles as the empty
                            // state.
                            sentRequests.ItemsSource = null;
                            indicator.IsRunning = false;
                            loadingLabel.Text = AppResources.lbl_NoRequests;
                        }
                    }
                    else if ((resultData.StatusCode == HttpStatusCode.NotFound) || (resultData.StatusCode == HttpStatusCode.InternalServerError))
                    {
                        // A 404 or 500 response is shown the same way as an empty list.
                        indicator.IsRunning = false;
                        loadingLabel.Text = AppResources.lbl_NoRequests;
                        sentRequests.ItemsSource = null;
                    }
                    else
                    {
                        // Any other failure status only hides the overlay, so whatever list was
                        // bound before stays on screen.
                        overlay.IsVisible = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Network and parsing exceptions are reported and the overlay is hidden so the
                // page can still be used.
                Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "GetSentRequests()", this.GetType().Name);
                overlay.IsVisible = false;
            }
        }

        private async void Delete_Clicked(object sender, System.EventArgs e)
        {
            overlay.IsVisible = true;
            try
            {
                using (var cl = new HttpClient())
                {
                    JObject json = new JObject();
                    json.Add("jwtToken", Settings.SessionId);
                    json.Add("caregiverUUID", Settings.EmployeUUID);
                    // The request ID is read from the ClassId of the tapped button.
                    json.Add("requestId", ((Button)sender).ClassId);
                    JObject logJson = (JObject)json.DeepClone();
                    logJson.Remove("jwtToken");
                    string reqJSON = JsonConvert.SerializeObject(logJson);
                    HttpResponseMessage resultData = await cl.PostAsync((baseUrl + deleteCgSentRequests), new StringContent((json.ToString()), Encoding.UTF8, "application/json"));
                    // The response body is not read on this path, so an empty string is logged in
                    // its place.
                    Segment_Analytics.Segment_Webservice(deleteCgSentRequests, resultData.StatusCode.ToString() ?? "", "", reqJSON);
                    if (resultData.IsSuccessStatusCode)
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_pending_requestdelete, AppResources.alert_ok);
                    }
                    else if ((resultData.StatusCode == HttpStatusCode.NotFound) || (resultData.StatusCode == HttpStatusCode.InternalServerError))
                    {
                        string response = await resultData.Content.ReadAsStringAsync();
                        await DisplayAlert(AppResources.alert_alert, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Delete_Clicked(object sender, System.EventArgs e)", this.GetType().Name);
            }
            // Runs after success, failure or an exception. The reload shows the overlay again and
            // fetches the list, so a deleted request drops out of the view.
            overlay.IsVisible = false;
            GetSentRequests();
        }
    }
}
