/*
 * Shows the invitations the current care client has received and lets the user accept one. When
 * the page appears, it posts the care client id to the received-requests endpoint, using the
 * session id as the Authorization header. It binds the returned rows to the list and keeps a copy
 * in requests. The accept handler finds the matching request UUID in that copy and posts the
 * acceptance, then reloads the list. The overlay marks busy time, and a 401 from either call shows
 * a session-expiry alert and logs out.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Recieved_Invites : ContentPage
    {
        /// <summary>
        /// Copy of the last loaded rows. Accept_Clicked uses it to map a button's ClassId to a
        /// RequestUUID. It is reset to empty when the server returns no rows, 404 or 500.
        /// </summary>
        private List<RecievedRequests> requests = new List<RecievedRequests>();
        public Recieved_Invites()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            //Segment Analytics
            Segment_Analytics.Segment_Screen("Recieved Invites");

            base.OnAppearing();
            // Resets the label each time the page appears, so an earlier "no request" text is not
            // shown while loading.
            loadingLabel.Text = AppResources.alert_loading;
            GetRecievedRequests();
        }

        private async Task GetRecievedRequests()
        {
            // The overlay is hidden only when rows arrive or an exception occurs. For an empty,
            // 404 or 500 result it stays up with the spinner stopped and the label changed, so it
            // serves as the empty-state message.
            overlay.IsVisible = true;
            try
            {
                using (HttpClient cl = new HttpClient())
                {
                    var obj = new JObject
                    {
                        { "careClientUUID", Settings.CareClientId }
                    };
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    var requestJson = JsonConvert.SerializeObject(obj);
                    var request = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getRecievedRequests,
                        new StringContent(obj.ToString(), System.Text.Encoding.UTF8, "application/json"));
                    var responseBody = await request.Content.ReadAsStringAsync();

                    //Segment Analytics
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getRecievedRequests, request.StatusCode.ToString(),
                        responseBody, requestJson);

                    if (request.IsSuccessStatusCode)
                    {
                        var result = JsonConvert.DeserializeObject<JsonResponse_GetReceivedRequests>(responseBody);
                        if (result.dataList.Length != 0)
                        {
                            overlay.IsVisible = false;
                            // Clearing the source before assigning the new array makes the list
                            // rebind even when the old source was already set.
                            recievedRequests.ItemsSource = null;
                            recievedRequests.ItemsSource = result.dataList;
                            requests = result.dataList.ToList();
                        }
                        else
                        {
                            indicator.IsRunning = false;
                            loadingLabel.Text = AppResources.alert_no_request;
                            requests = new List<RecievedRequests>();
                        }
                    }
                    else if (request.StatusCode == HttpStatusCode.NotFound || request.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        recievedRequests.ItemsSource = null;
                        indicator.IsRunning = false;
                        loadingLabel.Text = AppResources.alert_no_request;
                        requests = new List<RecievedRequests>();
                    }
                    else if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                }
            }
            catch (Exception ex)
            {
                //Segment Analytics
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetRecievedRequests()", "Recieved_Invites");
                overlay.IsVisible = false;
            }
        }

        private async void Accept_Clicked(object sender, EventArgs e)
        {
            // Walks from the button to its parent Grid, then that Grid's first child StackLayout,
            // then its first child Label, and joins the label's spans into the display name. This
            // runs before the try block, so the row template must keep this shape.
            IList<Span> name_arr = (((StackLayout)((Grid)((Button)sender).Parent).Children[0]).Children[0] as Label).FormattedText.Spans;
            string name = "";
            foreach (var item in name_arr) { name += item.Text; }
            //Segment Analytics
            Segment_Analytics.Segment_Track("Accept request button clicked");

            overlay.IsVisible = true;
            try
            {
                string param_careGiverUUID = "";
                try
                {
                    // With no cached rows, the lookup is skipped and caregiverUUID is sent as an
                    // empty string.
                    if (requests.Count > 0)
                    {
                        // Example: ClassId "42" matches the cached row whose RequestId prints as
                        // "42", and that row's RequestUUID is used. If nothing matches, indexing
                        // [0] throws and the empty catch leaves the empty string.
                        param_careGiverUUID = requests.Where(arg => (arg.RequestId.ToString() ?? "") == ((Button)sender).ClassId).ToList()[0].RequestUUID;                       
                    }
                }
                catch(Exception) { }

                using (HttpClient cl = new HttpClient())
                {
                    var obj = new JObject
                    {
                        { "careClientUUID", Settings.CareClientId },
                        { "requestId", ((Button)sender).ClassId },
                        { "caregiverUUID", param_careGiverUUID}
                    };
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    var request = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.acceptRequest,
                        new StringContent(obj.ToString(), System.Text.Encoding.UTF8, "application/json"));

                    // Only success and 401 give feedback; other statuses show no message.
                    if (request.IsSuccessStatusCode)
                    {
                        await DisplayAlert("Message", "Connection is successfully established with " + name, "Ok");
                    }
                    else if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                }
            }
            catch (Exception ex)
            {
                //Segment Analytics
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Accept_Clicked(object sender, System.EventArgs e)",
                    "Recieved_Invites");
            }
            // Runs after success, failure or exception, and then reloads the list from the server.
            // The reload shows the overlay again while it works.
            overlay.IsVisible = false;
            GetRecievedRequests();
        }
    }
}
