/*
 * Shows the care tasks for one care client and lets the caregiver delete a task, add one or notify
 * the client about them. Every time the page appears, it posts the session token, the caregiver id
 * and the client id to the all-tasks endpoint and binds the returned list. The notify control is
 * shown only when some task's isApprove is "Pending". Delete and notify post similar JSON bodies,
 * and a successful delete reloads the list. Each call logs a copy of its body to Segment_Analytics
 * with the token removed, and the overlay marks requests in flight.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_Tasks : ContentPage
    {
        protected override void OnAppearing()
        {
            // The call is not awaited, so the page appears at once while the list loads;
            // GetAllTasks catches and logs its own exceptions.
            GetAllTasks();
        }

        /// <summary>
        /// Client id sent as careClientUUID and passed to AddCareTasks; the parameterless
        /// constructor leaves it "", so requests then carry an empty id.
        /// </summary>
        string strConnectionId = "";
        public View_Tasks()
        {
            InitializeComponent();
        }

        public View_Tasks(string strConnectionId)
        {
            this.strConnectionId = strConnectionId;
            InitializeComponent();
        }

        public async Task GetAllTasks()
        {
            // Shown while the request runs; it is hidden again at the end on every path, because
            // the catch does not rethrow.
            overlay.IsVisible = true;
            try
            {
                using (var cl = new HttpClient())
                {
                    var mediaType = "application/json";
                    JObject json = new JObject();
                    json.Add("jwtToken", Settings.SessionId);
                    json.Add("caregiverUUID", Settings.EmployeUUID);
                    json.Add("careClientUUID", strConnectionId);

                    string reqJSON = JsonConvert.SerializeObject(json);
                    var request = await cl.PostAsync(
                        Constants.baseUrl + Constants.getCareCircleAllTasks, new StringContent(reqJSON, Encoding.UTF8, mediaType));

                    // ToLogJson strips jwtToken, so the logged body holds only the caregiver and
                    // client ids.
                    Segment_Analytics.Segment_Webservice(Constants.getCareCircleAllTasks, request.StatusCode.ToString() ?? "", "", ToLogJson(json));
                    string rep = await request.Content.ReadAsStringAsync();
                    Segment_Analytics.Segment_Webservice(Constants.getCareCircleAllTasks, request.StatusCode.ToString() ?? "", "", ToLogJson(json));
                    //response
                    if (request.IsSuccessStatusCode)
                    {
                        // If dataList is null, ToList throws; the catch logs it, hides the overlay
                        // and leaves the previous list and notify state unchanged.
                        JsonResponse_GetAllCircleTasks jokm = JsonConvert.DeserializeObject<JsonResponse_GetAllCircleTasks>(rep);
                        // ToList applies the "Status : " prefix once, however often the ListView
                        // enumerates the items.
                        clientTaskListV.ItemsSource = jokm.dataList.ToList().Select(arg =>
                         {
                             arg.TaskApproveStatus = "Status : " + arg.isApprove;
                             return arg;
                         }).ToList();

                        clientTaskListV.IsVisible = true;
                        // Matching is exact and case-sensitive: statuses Approved and Pending show
                        // the notify control, while all Approved or an empty list hides it.
                        if (jokm.dataList.ToList().Where(arg =>
                        {
                            return arg.isApprove == "Pending";
                        }).Count() > 0)
                        {
                            notify.IsVisible = true;
                        }
                        else
                        {
                            notify.IsVisible = false;
                        }

                    }
                    //resp error
                    else if (request.StatusCode == HttpStatusCode.NotFound || request.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        var responsesent = await request.Content.ReadAsStringAsync();
                        // Other failing statuses, such as 401, skip this branch, so the old list
                        // stays on screen and no alert appears.
                        notify.IsVisible = false;
                        overlay.IsVisible = false;
                        clientTaskListV.IsVisible = false;
                        // Clearing the source keeps tasks from an earlier load from reappearing if
                        // the list is shown again.
                        clientTaskListV.ItemsSource = null;
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_viewtasks_notfound, AppResources.alert_ok);
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetAllTasks()", "View_Tasks");
                overlay.IsVisible = false;
            }
            overlay.IsVisible = false;
        }

        public async void DeleteTask_Clicked(object sender, EventArgs es)
        {
            overlay.IsVisible = true;
            try
            {
                // The task id is read from the button's ClassId; a sender that is not an
                // ImageButton throws here, and the catch logs it.
                ImageButton imgBtn = (ImageButton)sender;
                var ans = await DisplayAlert(AppResources.alert_alert, "Are you sure you want to delete this task.", AppResources.alert_yes, AppResources.alert_no);
                if (ans)
                {
                    // Declining the prompt sends nothing. DeleteTask toggles the overlay itself,
                    // and the line after the try hides it once more.
                    await DeleteTask(imgBtn.ClassId);
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "DeleteTask_Clicked(object sender, EventArgs es)", "View_Tasks");
            }
            overlay.IsVisible = false;
        }

        async Task DeleteTask(string taskId)
        {
            try
            {
                overlay.IsVisible = true;
                using (var cl = new HttpClient())
                {
                    var mediaType = "application/json";
                    JObject json = new JObject();
                    json.Add("jwtToken", Settings.SessionId);
                    json.Add("caregiverUUID", Settings.EmployeUUID);
                    json.Add("taskId", taskId);

                    string reqJSON = JsonConvert.SerializeObject(json);
                    // The body names only the task and the caregiver, not the care client.
                    var request = await cl.PostAsync(Constants.baseUrl + Constants.deleteClientCareTask, new StringContent(reqJSON, Encoding.UTF8, mediaType));

                    Segment_Analytics.Segment_Webservice(Constants.deleteClientCareTask, request.StatusCode.ToString() ?? "", "", ToLogJson(json));
                    //response
                    if (request.IsSuccessStatusCode)
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_viewtasks_deleteSuccess, AppResources.alert_ok);
                        // Reloading after the alert shows the list without the deleted task;
                        // GetAllTasks shows and hides the overlay on its own.
                        await GetAllTasks();
                    }
                    //resp error
                    else if (request.StatusCode == HttpStatusCode.NotFound || request.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        // Statuses other than 404 and 500 that fail get no alert and simply end
                        // the operation.
                        await DisplayAlert(AppResources.alert_alert, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                    }
                    overlay.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "DeleteTask(string taskId)", "View_Tasks");
            }
        }

        public void AddTask_Clicked(object sender, EventArgs es)
        {
            // Push is not awaited; when the user navigates back, OnAppearing fires again and
            // reloads the list, so new tasks appear.
            Navigation.PushAsync(new AddCareTasks(strConnectionId));
        }

        /// <summary>
        /// Produces the log form of a request body. Deep cloning keeps the removal from touching
        /// the object that was sent: for {"jwtToken":"t","caregiverUUID":"a","taskId":"7"} this
        /// returns {"caregiverUUID":"a","taskId":"7"}.
        /// </summary>
        private static string ToLogJson(JObject json)
        {
            JObject copy = (JObject)json.DeepClone();
            copy.Remove("jwtToken");
            return JsonConvert.SerializeObject(copy);
        }

        /// <summary>
        /// Posts the same three fields as the list request to the notify endpoint. Only success
        /// shows an alert; any failing status ends silently with the overlay hidden.
        /// </summary>
        async void Notify_Clicked(object sender, EventArgs es)
        {
            overlay.IsVisible = true;
            try
            {
                using (var cl = new HttpClient())
                {
                    var mediaType = "application/json";
                    JObject json = new JObject();
                    json.Add("jwtToken", Settings.SessionId);
                    json.Add("caregiverUUID", Settings.EmployeUUID);
                    json.Add("careClientUUID", strConnectionId);

                    string reqJSON = JsonConvert.SerializeObject(json);
                    // The body is json.ToString(), indented JSON with the same fields as reqJSON,
                    // and the server receives it as UTF-8 application/json.
                    var request = await cl.PostAsync(Constants.baseUrl + Constants.notifyClientTasks,
                        new StringContent(json.ToString(), Encoding.UTF8, "application/json"));

                    Segment_Analytics.Segment_Webservice(Constants.notifyClientTasks, request.StatusCode.ToString() ?? "", "", ToLogJson(json));
                    //response
                    if (request.IsSuccessStatusCode)
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_viewtasks_notifySuccess, AppResources.alert_ok);
                    }
                }
            }
            catch (Exception ex)
            {
                // Network or parsing errors are logged without an alert, and the overlay is then
                // hidden.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Notify_Clicked(object sender, EventArgs es)", "View_Tasks");
            }
            overlay.IsVisible = false;
        }
    }
}
