/*
 * Lets a caregiver add a free-text care task for one client connection. The click handler checks
 * the entry and starts AddClientCareTasks, which posts the session token, caregiver UUID,
 * connection id and task text as JSON. It logs the exchange to analytics without the token and
 * reports the outcome in an alert. The overlay stays visible while the request runs.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JsonConvert = Newtonsoft.Json.JsonConvert;

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCareTasks : ContentPage
    {
        /// <summary>
        /// Sent as careClientUUID. It stays empty when the parameterless constructor is used.
        /// </summary>
        readonly string strConnectionId = "";
        public AddCareTasks()
        {
            InitializeComponent();
        }

        public AddCareTasks(string strConnectionId)
        {
            this.strConnectionId = strConnectionId;
            InitializeComponent();
        }

        public void AddTask_Clicked(object sender, EventArgs es)
        {
            try
            {
                // Blank or whitespace-only text sends nothing. The entry gets focus and its
                // placeholder turns red as a prompt.
                if (string.IsNullOrWhiteSpace(entryTask.Text))
                {
                    entryTask.Focus();
                    entryTask.PlaceholderColor = Color.Red;
                }
                else
                {
                    entryTask.PlaceholderColor = Color.Default;
                    // The returned task is not awaited, so this handler returns before the request
                    // finishes. Failures of the request are caught inside AddClientCareTasks, not
                    // by this catch.
                    AddClientCareTasks();
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "AddTask_Clicked(object sender, EventArgs es)", "AddCareTasks");
            }
        }

        public async Task AddClientCareTasks()
        {
            try
            {
                overlay.IsVisible = true;
                using (var cl = new HttpClient())
                {
                    string mediaType = "application/json";

                    var info = new JObject();
                    info.Add("jwtToken", Settings.SessionId);
                    info.Add("caregiverUUID", Settings.EmployeUUID);
                    info.Add("careClientUUID", strConnectionId);
                    info.Add("task", entryTask.Text);

                    var reqJSON = JsonConvert.SerializeObject(info);
                    // Deep clone, so removing the token for the log copy leaves the request body
                    // untouched.
                    var logInfo = (JObject)info.DeepClone();
                    logInfo.Remove("jwtToken");
                    var logJSON = JsonConvert.SerializeObject(logInfo);
                    string url = Constants.baseUrl + Constants.addClientCareTasks;

                    var request = await cl.PostAsync(url,
                        new StringContent(reqJSON, Encoding.UTF8, mediaType));

                    var response = await request.Content.ReadAsStringAsync();
                    // Logs the endpoint, status code, raw response and the token-free request
                    // body.
                    Segment_Analytics.Segment_Webservice(Constants.addClientCareTasks, request.StatusCode + "", response, logJSON);
                    if (request.IsSuccessStatusCode)
                    {
                        // Clearing the entry on success means another tap with no new text is
                        // stopped by the blank check.
                        entryTask.Text = null;
                        var jsonResponse = JsonConvert.DeserializeObject<JsonResponse_GetAllCircleTasks>(response);

                        await DisplayAlert(AppResources.alert_message, AppResources.alert_addcaretasks_success, AppResources.alert_ok);
                    }
                    else if (request.StatusCode == HttpStatusCode.NotFound || request.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        await request.Content.ReadAsStringAsync();
                        overlay.IsVisible = false;
                        await DisplayAlert(AppResources.alert_alert, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                    }
                    // Reached after success or any status, so the overlay is always hidden once a
                    // response arrives.
                    overlay.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // An exception skips the normal hide, so the overlay is cleared here.
                overlay.IsVisible = false;
                Segment_Analytics.Segment_Exception(ex.Message+ Constants.addClientCareTasks, ex.StackTrace, "AddClientCareTasks()", "AddCareTasks");
            }
        }
    }
}
