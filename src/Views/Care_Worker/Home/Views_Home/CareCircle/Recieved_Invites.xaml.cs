/*
 * Loads the care-circle requests that the signed-in caregiver has received from the web service,
 * shows them in a list, and lets the caregiver accept one. Both requests post the stored session
 * token and caregiver UUID as JSON, and both log the call to analytics with the token taken out.
 * The shared overlay covers the page while a request runs. It stays up as an empty-state panel
 * when there is nothing to show. After an accept, the list is always reloaded.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.Data;
using Garsania.LocalDB;
using System.Net.Http;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Recieved_Invites : ContentPage
    {
        public Recieved_Invites()
        {
            InitializeComponent();
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Resets the label, because an earlier visit may have left the no-requests message on
            // it.
            loadingLabel.Text = "Loading...";
            GetRecievedRequests();
        }


        /// <summary>
        /// The overlay is hidden only when requests arrive, on an unexpected status, or on an
        /// exception. When the list is empty or the call returns 404 or 500, the overlay stays
        /// visible with a stopped indicator and a message.
        /// </summary>
        private async Task GetRecievedRequests()
        {
            overlay.IsVisible = true;
            
            try
            {
                using (var cl = new HttpClient())
                {
                    JObject JOBJ = new JObject
                    {
                        { "jwtToken", LocalDB.Settings.SessionId },
                        { "caregiverUUID", LocalDB.Settings.EmployeUUID }
                    };

                    HttpResponseMessage resp = await cl.PostAsync(Garsania.Data.Constants.baseUrl + Constants.getCgReceivedRequests, new StringContent(JOBJ.ToString(), Encoding.UTF8, "application/json"));

                    // Logs a deep copy so the token can be removed from the analytics payload
                    // without changing the body that was sent.
                    JObject logObj = (JObject)JOBJ.DeepClone();
                    logObj.Remove("jwtToken");
                    string req = JsonConvert.SerializeObject(logObj);
                    Segment_Analytics.Segment_Webservice(Garsania.Data.Constants.getCgReceivedRequests, resp.StatusCode.ToString() ?? "", "", req);

                    if (resp.IsSuccessStatusCode)
                    {
                        string content1 = await resp.Content.ReadAsStringAsync();
                        JsonResponse_GetReceivedRequests jresp = JsonConvert.DeserializeObject<JsonResponse_GetReceivedRequests>(content1);

                        

                        // Any non-empty array replaces the list; an empty one clears it so no
                        // earlier items stay behind the message.
                        if (jresp.dataList.Length > 0)
                        {
                            overlay.IsVisible = false;

                            recievedRequests.ItemsSource = jresp.dataList;
                        }
                        else
                        {
                            indicator.IsRunning = false;
                            loadingLabel.Text = Garsania.Resources.AppResources.lbl_No_Rec_Requests;
                            recievedRequests.ItemsSource = null;

                        }
                    }
                    else if (resp.StatusCode == System.Net.HttpStatusCode.NotFound || resp.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        string content = await resp.Content.ReadAsStringAsync();

                        indicator.IsRunning = false;
                        loadingLabel.Text = Garsania.Resources.AppResources.lbl_No_Rec_Requests;
                        recievedRequests.ItemsSource = null;


                    }
                    else
                    {
                        // For any other failure status only the overlay is hidden, so whatever
                        // list was shown before stays on screen.
                        overlay.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetRecievedRequests()", "Recieved_Invites");
                overlay.IsVisible = false;
            }
        }

        async void Accept_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;

            try
            {
                // Gets the sender's name from the visual tree: the button's parent Grid, its first
                // child StackLayout, then that layout's first child Label. Changing the item
                // layout makes a cast throw, which ends up in the catch below.
                IList<Span> texts = ((Label)((StackLayout)((Grid)((Button)sender).Parent).Children[0]).Children[0]).FormattedText.Spans;
                string name = "";

                foreach (Span text in texts)
                {
                    name += text.Text;
                }
                
                using (var cl = new HttpClient())
                {

                    JObject JOBJ = new JObject();
                    JOBJ.Add("jwtToken", LocalDB.Settings.SessionId);
                    JOBJ.Add("caregiverUUID", LocalDB.Settings.EmployeUUID);
                    // The request id travels on the button's ClassId.
                    JOBJ.Add("requestId", ((Button)sender).ClassId);

                    

                    HttpResponseMessage request = await cl.PostAsync(Garsania.Data.Constants.baseUrl + Constants.acceptCgReceivedRequests, new StringContent(JOBJ.ToString(), Encoding.UTF8, "application/json"));

                    string content = await request.Content.ReadAsStringAsync();

                    JObject logObj = (JObject)JOBJ.DeepClone();
                    logObj.Remove("jwtToken");
                    string req = JsonConvert.SerializeObject(logObj);
                    Segment_Analytics.Segment_Webservice(Garsania.Data.Constants.acceptCgReceivedRequests, request.StatusCode.ToString() ?? "", content, req);

                    if (request.IsSuccessStatusCode)
                    {
                        await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_recieved_connectSuccess + " " + name, Garsania.Resources.AppResources.alert_ok);
                    }
                    else if (request.StatusCode == System.Net.HttpStatusCode.NotFound || request.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_invite_sentFail, Garsania.Resources.AppResources.alert_ok);
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Accept_Clicked(object sender, System.EventArgs e)", "Recieved_Invites");
            }

            // Runs after success, failure or exception alike; the reload then shows the overlay
            // again while it fetches.
            overlay.IsVisible = false;
            // Refresh list after accept data
            GetRecievedRequests();

        }
    }
}
