/*
 * Lists a caregiver's tasks for the currently selected care client and lets each pending task be
 * approved or rejected. The uuid constructor stores the caregiver UUID and starts Get_ClientTasks,
 * which posts both UUIDs and binds the returned tasks, marking only "Pending" ones for action.
 * Approve_Task and Reject_Task handle taps: they read the task Id from the tapped Frame's ClassId,
 * post the new status to one shared endpoint, and on success patch that row in place. All three
 * calls share the overlay, the session header, analytics logging and the Unauthorized logout.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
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

namespace Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle.Connection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cg_TaskPlan : ContentPage
    {
        /// <summary>
        /// Caregiver UUID sent as caregiverUUID; it stays empty with the parameterless constructor,
        /// which never loads tasks.
        /// </summary>
        string uuid = "";
        public Cg_TaskPlan()
        {
            InitializeComponent();
        }

        public Cg_TaskPlan(string uuid)
        {
            InitializeComponent();
            this.uuid = uuid;

            // Not awaited, so the constructor returns while the request is still running;
            // exceptions are caught inside the method itself.
            Get_ClientTasks();
        }

        async Task Get_ClientTasks()
        {
            // The overlay is hidden again at the end whatever happens, because the catch swallows
            // every exception and falls through to that line.
            overlay.IsVisible = true;
            try
            {
                using (var cl = new HttpClient())
                {
                    var obj = new JObject();
                    obj.Add("careClientUUID", Connections.agencyData[Settings.indexOfClient].careClientUUID);
                    obj.Add("caregiverUUID", uuid);
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    // reqJSON only goes to analytics; the body actually posted is built from
                    // obj.ToString().
                    var reqJSON = JsonConvert.SerializeObject(obj);
                    var request = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getClientsTask_Independent,
                   new StringContent(obj.ToString(), Encoding.UTF8, "application/json"));

                    var response = await request.Content.ReadAsStringAsync();
                    // Every response is logged, successful or not, before its status is checked.
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getClientsTask_Independent, request.StatusCode.ToString() ?? "", response, reqJSON);

                    if (request.IsSuccessStatusCode)
                    {
                        var result = JsonConvert.DeserializeObject<Res_GetClientsTask>(response);
                        // When dataList is empty, ItemsSource is left as it was. IsVisible comes
                        // from an ordinal, case-sensitive comparison: for two tasks with IsApprove
                        // "Pending" and "Approved", only the first gets true, and "pending" would
                        // also give false.
                        if (result.dataList.Length != 0)
                            clientTaskListV.ItemsSource = result.dataList.Select(arg => { arg.IsVisible = arg.IsApprove.Equals("Pending"); return arg; });
                    }
                    else
                    {
                        // A 401 alerts and logs out; any other failure status is treated as having
                        // no tasks, so the user is told and the page is popped.
                        if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            await DisplayAlert("Message", "There are no tasks created for you, please ask your care provider to create tasks.", "Ok");
                            await Navigation.PopAsync();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "Get_ClientTasks()", "Cg_TaskPlan");
            }

            overlay.IsVisible = false;
        }

        //Approve Request
        async void Approve_Task(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            try
            {
                var frame = (Frame)sender;
                // Walks up from the Frame through the Grid and two StackLayouts to the row's outer
                // StackLayout and takes its second child as the status Label; a different XAML
                // layout throws here, and the catch below handles it.
                var label_ = (Label)(((StackLayout)((StackLayout)((Grid)frame.Parent).Parent).Parent).Children[1]);
                using (var cl = new HttpClient())
                {
                    var obj = new JObject();
                    // The client comes from Connections.agencyData at Settings.indexOfClient, as in
                    // Get_ClientTasks.
                    obj.Add("careClientUUID", Connections.agencyData[Settings.indexOfClient].careClientUUID);
                    // ClassId holds the bound task Id as text. long.Parse throws on an empty or
                    // non-numeric Id, and that exception ends up in the catch without any alert.
                    obj.Add("taskId", long.Parse(frame.ClassId));
                    obj.Add("isApprove", "Approved");
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    var reqJSON = JsonConvert.SerializeObject(obj);
                    var request = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.approveClientsTask_Independent,
                   new StringContent(obj.ToString(), Encoding.UTF8, "application/json"));

                    var response = await request.Content.ReadAsStringAsync();
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.approveClientsTask_Independent, request.StatusCode.ToString() ?? "", response, reqJSON);

                    // Success updates the row in place without reloading the list: the Grid around
                    // the tapped Frame is hidden so the actions can't be tapped again, and the
                    // status text is rewritten.
                    if (request.IsSuccessStatusCode)
                    {
                        ((Grid)frame.Parent).IsVisible = false;
                        // Spans[1] is the second span of the status label, the part showing the
                        // task's status.
                        label_.FormattedText.Spans[1].Text = "Approved";
                        await DisplayAlert("Message", "Task approved successfully.", "Ok");
                    }
                    else
                    {
                        if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                            await DisplayAlert("Message", "Problem occurs in approving task, please try again.", "Ok");
                    }

                }
            }
            catch (Exception s)
            {
                // Failures such as bad casts, a failed parse or network errors are only logged;
                // the user sees no alert.
                Segment_Analytics.Segment_Exception(s.Message, s.StackTrace, "Approve_Task(object sender,EventArgs e)", "Cg_TaskPlan");
            }

            overlay.IsVisible = false;
        }

        //Reject Task
        async void Reject_Task(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            try
            {
                var frame = (Frame)sender;
                var label_ = (Label)(((StackLayout)((StackLayout)((Grid)frame.Parent).Parent).Parent).Children[1]);
                using (var cl = new HttpClient())
                {
                    var obj = new JObject();
                    obj.Add("careClientUUID", Connections.agencyData[Settings.indexOfClient].careClientUUID);
                    obj.Add("taskId", long.Parse(frame.ClassId));
                    // This posts to the same endpoint as approval; only the isApprove value
                    // "Rejected" marks the request as a rejection.
                    obj.Add("isApprove", "Rejected");
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    var reqJSON = JsonConvert.SerializeObject(obj);
                    var request = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.approveClientsTask_Independent,
                   new StringContent(obj.ToString(), Encoding.UTF8, "application/json"));

                    var response = await request.Content.ReadAsStringAsync();
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.approveClientsTask_Independent, request.StatusCode.ToString() ?? "", response, reqJSON);

                    if (request.IsSuccessStatusCode)
                    {
                        ((Grid)frame.Parent).IsVisible = false;
                        // Mirrors the approval path, so the row shows "Rejected" without a refresh
                        // from the server.
                        label_.FormattedText.Spans[1].Text = "Rejected";
                        await DisplayAlert("Message", "Task rejected successfully.", "Ok");
                    }
                    else
                    {
                        if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                            await DisplayAlert("Alert", "Task rejection failed, please try again.", "Ok");
                    }
                }
            }
            catch (Exception s)
            {
                Segment_Analytics.Segment_Exception(s.Message, s.StackTrace, "Reject_Task(object sender,EventArgs e)", "Cg_TaskPlan");
            }

            overlay.IsVisible = false;
        }
    }
}
