/*
 * Shows the care client's sent invitation requests and lets the user delete one. Each time the
 * page appears it logs a screen view and calls GetSentRequests, which posts the client id with the
 * session token and either binds the returned list or shows a "none sent" message. Delete_Clicked
 * posts the id of the tapped request and then calls GetSentRequests again, so the list shows the
 * server's state afterwards. Both methods share the overlay, indicator and label controls, and
 * both sign the user out after an Unauthorized reply.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Garsania.LocalDB;
using Garsania.Data;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.Utils;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pending_Invites : ContentPage
    {
        public Pending_Invites()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every appearance, so the list is fetched again whenever the user comes back to
        /// this page.
        /// </summary>
        protected override void OnAppearing()
        {
            Segment_Analytics.Segment_Screen("Pending Invites");

            loadingLabel.Text = Garsania.Resources.AppResources.alert_loading;

            GetSentRequests();
        }


        /// <summary>
        /// Declared async void, so its callers cannot await it: OnAppearing and Delete_Clicked
        /// start it and return at once.
        /// </summary>
        private async void GetSentRequests()
        {
            // The overlay is hidden only when a non-empty list arrives or an exception is caught.
            // On an empty list or a 404/500 reply it stays up, with the indicator stopped and the
            // label showing a message.
            overlay.IsVisible = true;

            try
            {
                using (var cl = new HttpClient())
                {
                    JObject json = new JObject();
                    json.Add("careClientUUID", Settings.CareClientId);

                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    // This string is used only for the analytics log. The request body itself is
                    // built from json.ToString().
                    string reqJSON = JsonConvert.SerializeObject(json);

                    HttpResponseMessage request = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getSentRequests, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                    string response = await request.Content.ReadAsStringAsync();


                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getSentRequests, request.StatusCode.ToString(), response, reqJSON);

                    if (request.IsSuccessStatusCode)
                    {
                        Res_GetSentRequests result =
                            JsonConvert.DeserializeObject<Res_GetSentRequests>(response);

                        // A reply without a dataList makes this throw, and the catch below then
                        // hides the overlay.
                        if (result.dataList.Length != 0)
                        {
                            overlay_requests.IsVisible = true;

                            overlay.IsVisible = false;

                            sentRequests.ItemsSource = null;

                            // Select is lazy, so the visibility flags are set as the list
                            // enumerates the items. For example, an item whose email is "" gets
                            // isEmailVisible false, so its email row is hidden.
                            sentRequests.ItemsSource = result.dataList.Select(arg =>
                            {
                                arg.isEmailVisible = !string.IsNullOrWhiteSpace(arg.RequestPersonEmailId);
                                arg.isMobileVisible = !string.IsNullOrWhiteSpace(arg.RequestPersonMobileNo);

                                return arg;

                            });
                        }
                        else
                        {
                            indicator.IsRunning = false;

                            loadingLabel.Text = "You haven't sent any requests, please invite from connections tab.";

                        }
                    }
                    else
                    {
                        // A 404 or 500 reply is treated the same as an empty list and shows the
                        // same message.
                        if (request.StatusCode.Equals(HttpStatusCode.NotFound) || request.StatusCode.Equals(HttpStatusCode.InternalServerError))
                        {
                            indicator.IsRunning = false;

                            sentRequests.ItemsSource = null;

                            loadingLabel.Text = "You haven't sent any requests, please invite from connections tab.";
                        }
                        else if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            // The user must dismiss the alert before the session is cleared and
                            // the user is logged out.
                            await DisplayAlert("Messages",
                                 Garsania.Resources.AppResources.alert_expirySession, "Ok");

                            Cruiser_Constants.SessionInvalidLogout();
                        }
                    }
                };
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the overlay is hidden so the page stays usable.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetSentRequests()", "Pending_Invites");

                overlay.IsVisible = false;
            }
        }

        private async void Delete_Clicked(object sender, EventArgs e)
        {
            Segment_Analytics.Segment_Track("Delete request clicked");

            overlay.IsVisible = true;

            try
            {
                using (var cl = new HttpClient())
                {
                    JObject json = new JObject();
                    json.Add("careClientUUID", Settings.CareClientId);
                    // The tapped Button's ClassId is sent as the requestId of the request to
                    // delete.
                    json.Add("requestId", ((Button)sender).ClassId);

                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    string reqJSON = JsonConvert.SerializeObject(json);

                    HttpResponseMessage request = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.deleteRequest, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                    // An empty string is logged as the response because the reply body is never
                    // read here.
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.deleteRequest, request.StatusCode.ToString(), "", reqJSON);

                    if (request.IsSuccessStatusCode)
                    {
                        await DisplayAlert("Message", "Request deleted successfully", "Ok");
                    }
                    else
                    {
                        // A 404 or 500 reply shows nothing, but the list is still reloaded below.
                        if (request.StatusCode.Equals(HttpStatusCode.NotFound) || request.StatusCode.Equals(HttpStatusCode.InternalServerError))
                        {

                        }
                        else if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages",
                                 Garsania.Resources.AppResources.alert_expirySession, "Ok");

                            Cruiser_Constants.SessionInvalidLogout();
                        }
                    }
                };
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Delete_Clicked(object sender, System.EventArgs e)", "Pending_Invites");
            }

            // These two steps run after every outcome, exceptions included. GetSentRequests shows
            // the overlay again at once while it refetches.
            overlay.IsVisible = false;

            GetSentRequests();
        }
    }
}
