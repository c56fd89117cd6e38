/*
 * Shows one care-client shift to the caregiver and sends its changes as JSON POSTs: editing dates
 * and notes, deleting, clocking in, answering the shift's approved tasks and then going on to
 * clock-out. The page moves between a read-only state and an edit state by toggling its controls,
 * and it opens an overlay that lists the tasks. The shift object is shared state. Its ClockInTime
 * decides whether the clock button clocks in or out, whether task requests carry the appointment
 * id, and whether task answers can be saved. Unsaved yes/no answers build up in all_tasks, and the
 * task counts from the last load control whether clock-out may go ahead.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection.CareClientShifts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShiftOptions : ContentPage
    {
        /// <summary>
        /// Care-client UUID sent in every request except delete; it is fixed when the page is
        /// built.
        /// </summary>
        readonly string clientId = "";
        /// <summary>
        /// The shift shown and used as BindingContext. Button_ClockIn_Clicked sets its ClockInTime
        /// in place, and later task loads read that value.
        /// </summary>
        readonly CareClientAppointment shift = new CareClientAppointment();
        /// <summary>
        /// Task answers not yet saved, one JObject per task holding taskId, taskStatus and, for a
        /// No, taskReason. Save_Task_Clicked sends them all as taskList and then clears the list.
        /// </summary>
        List<JObject> all_tasks = new List<JObject>();
        /// <summary>
        /// Set by GetAllTasks. total_tasks is the number of tasks returned, and selected_tasks is
        /// the number already answered, either Yes or a No with a reason. Clock-out goes ahead only
        /// when the two are equal.
        /// </summary>
        int total_tasks, selected_tasks;

        #region Page Events

        public ShiftOptions()
        {
            InitializeComponent();
        }

        public ShiftOptions(CareClientAppointment shift, string clientId)
        {
            InitializeComponent();
            // Deleting is allowed only before clock-in, so a shift with any non-blank ClockInTime
            // gets IsDeleteAvailable false.
            shift.IsDeleteAvailable = string.IsNullOrWhiteSpace(shift.ClockInTime);
            // A clocked-in shift gets the clock-out label and the vitals button. A shift not yet
            // clocked in gets the clock-in label and no vitals button.
            if (!string.IsNullOrWhiteSpace(shift.ClockInTime))
            {
                shift.ClockStatus = AppResources.btn_CLOCKOUT;
                vitals_button.IsVisible = true;
            }
            else
            {
                shift.ClockStatus = AppResources.title_ClockIn;
                vitals_button.IsVisible = false;
            }

            // BindingContext is set after ClockStatus and IsDeleteAvailable have been changed, so
            // the bindings read the updated values.
            BindingContext = shift;
            this.shift = shift;
            this.clientId = clientId;
            // The task load is started without awaiting it and with show false. It fills
            // total_tasks and selected_tasks, which the clock-out check needs, but it does not
            // open the task overlay.
            _ = GetAllTasks(false);
        }

        public async void BtnSave_Clicked(object sender, EventArgs e)
        {
            try
            {

                // The three checks run in order and stop at the first failure, moving focus to the
                // field to correct. Together they accept only a shift that ends on the same day,
                // with an end time not earlier than the start time, or one that ends on the next
                // day.
                if (start_Date.Date > end_Date.Date)
                {
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_clientscheduling_valid_1, AppResources.alert_ok);
                    _ = end_Date.Focus();
                    return;
                }

                if (start_Date.Date.Equals(end_Date.Date) && start_Time.Time > end_Time.Time)
                {
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_clientscheduling_valid_2, AppResources.alert_ok);
                    _ = end_Time.Focus();
                    return;
                }

                // This rejects any span longer than one day. If the end date is two days after the
                // start date, start equals neither the end date nor the end date minus one day, so
                // an alert is shown. An end date exactly one day later passes this check, whatever
                // the times are.
                if (start_Date.Date != end_Date.Date && start_Date.Date != end_Date.Date.AddDays(-1))
                {
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_clientscheduling_valid_3, AppResources.alert_ok);
                    _ = end_Date.Focus();
                    return;
                }

                // The dates are sent as "MM-dd-yyyy" strings built from the picker dates.
                var start_date_str = DateTime.Parse(start_Date.Date.ToString("MM-dd-yyyy"), CultureInfo.InvariantCulture).ToString("MM-dd-yyyy");
                var end_date_str = DateTime.Parse(end_Date.Date.ToString("MM-dd-yyyy"), CultureInfo.InvariantCulture).ToString("MM-dd-yyyy");
                // TimeSpan.ToString gives a value such as "14:30:00". DateTime.Parse reads it as
                // that time on today's date, and formatting with "HH:mm" gives "14:30".
                var start_time_str = DateTime.Parse(start_Time.Time.ToString()).ToString("HH:mm");
                var end_time_str = DateTime.Parse(end_Time.Time.ToString()).ToString("HH:mm");

                // The appointment id is taken from overlayAdd's ClassId, not from the shift field.
                // Delete_Clicked reads it the same way.
                JObject request = new JObject
                {
                    { "jwtToken", Settings.SessionId },
                    { "caregiverUUID", Settings.EmployeUUID },
                    { "careClientUUID", clientId },
                    { "appointmentId", overlayAdd.ClassId },
                    { "startDate", start_date_str },
                    { "startTime", start_time_str },
                    { "endDate", end_date_str },
                    { "endTime", end_time_str }
                };

                // The notes key is always present in the request. Blank or whitespace-only text is
                // sent as an empty string.
                if (!string.IsNullOrWhiteSpace(edtr_Notes.Text))
                {
                    request.Add("notes", edtr_Notes.Text);
                }
                else
                {
                    request.Add("notes", "");
                }
                await SaveShift(request);
            }
            catch (Exception ex)
            {
                _ = Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "BtnSave_Clicked(object sender, EventArgs e)", "ShiftOptions");
            }
        }
        /// <summary>
        /// Posts the edited shift. overlay is shown as a busy indicator and is hidden in every
        /// branch and in the catch block. Only a 200 response locks the form again.
        /// </summary>
        private async Task SaveShift(JObject jsonData)
        {
            overlay.IsVisible = true;
            try
            {
                using (HttpClient cl = new HttpClient())
                {

                    string contentType = "application/json";
                    string reqJSON = JsonConvert.SerializeObject(jsonData);
                    HttpResponseMessage request = await cl.PostAsync(Constants.baseUrl + Constants.updateCgAppointment, new StringContent(reqJSON, System.Text.Encoding.UTF8, contentType));
                    string responseText = await request.Content.ReadAsStringAsync();

                    // Only 2xx responses are parsed. Other status codes get an alert chosen by
                    // code, and their body is not read for details.
                    if (request.IsSuccessStatusCode)
                    {
                        var addShiftResponse = JsonConvert.DeserializeObject<JsonResponse_AddShift>(responseText);

                        var ResponseCode = addShiftResponse.responseCode;

                        // The request is logged from a deep copy with jwtToken removed, so the
                        // request that was sent keeps its token.
                        var loggedRequest = (JObject)jsonData.DeepClone();
                        loggedRequest.Remove("jwtToken");
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties { { "Response Code ", addShiftResponse.responseCode }, { "Response Message ", addShiftResponse.responseMessage }, { "Response WS ", Constants.addAppointment }, { "Response Json", responseText }, { "Request Json", JsonConvert.SerializeObject(loggedRequest) } });

                        // A 2xx status other than 200 is treated as a scheduling clash. The start
                        // dates of the clashing entries in the response list are joined with ", "
                        // inside the busy message.
                        if (request.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_clientscheduling_updateSuccess, AppResources.alert_ok);

                            cancel_button.IsVisible = false;
                            save_button.IsVisible = false;
                            start_Date.IsEnabled = false;
                            start_Time.IsEnabled = false;
                            end_Date.IsEnabled = false;
                            end_Time.IsEnabled = false;
                            edtr_Notes.IsEnabled = false;
                            tasks_button.IsVisible = true;

                            clock_button.IsVisible = true;
                            edit_image.IsVisible = true;
                        }
                        else
                        {
                            //Got Busy
                            var getlist = addShiftResponse.list.ToList();
                            // For entries with start dates "a" and "b", show becomes "a, b", which
                            // sits between the two busy message texts.
                            string show = string.Join(", ", getlist.Select(i => i.startDate));
                            await DisplayAlert(AppResources.alert_error, AppResources.alert_clientscheduling_busy_1 + " " + show + " " + AppResources.alert_clientscheduling_busy_2, AppResources.alert_ok);
                        }
                        overlay.IsVisible = false;
                    }

                    else if (request.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert(AppResources.alert_error, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                    }
                    else if (request.StatusCode == System.Net.HttpStatusCode.Conflict)
                    {
                        overlay.IsVisible = false;
                        // Only 409 gets the busy wording. The 500, 400 and 404 branches, and any
                        // other status, show the same send-failure alert.
                        await DisplayAlert(AppResources.alert_alert, AppResources.alert_clientscheduling_busy, AppResources.alert_ok);
                    }
                    else if (request.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert(AppResources.alert_error, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                    }
                    else if (request.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert(AppResources.alert_error, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                    }
                    else
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert(AppResources.alert_error, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                    }
                }
            }
            catch (Exception ex)
            {
                _ = Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "SaveShift(JObject jsonData)", "Shift_Options");
                overlay.IsVisible = false;
            }
        }

        /// <summary>
        /// Switches to edit mode by showing Save and Cancel, enabling the pickers and notes, and
        /// hiding the buttons that act on the saved shift. Cancel_Clicked reverses exactly this set
        /// of controls.
        /// </summary>
        public void EditShift_Tapped(object sender, EventArgs e)
        {
            cancel_button.IsVisible = true;
            save_button.IsVisible = true;
            start_Date.IsEnabled = true;
            start_Time.IsEnabled = true;
            end_Date.IsEnabled = true;
            end_Time.IsEnabled = true;
            edtr_Notes.IsEnabled = true;
            tasks_button.IsVisible = false;
            clock_button.IsVisible = false;
            edit_image.IsVisible = false;
        }
        /// <summary>
        /// Leaves edit mode by toggling controls only. Values already changed in the pickers and
        /// notes editor are not reset.
        /// </summary>
        void Cancel_Clicked(object sender, EventArgs e)
        {
            cancel_button.IsVisible = false;
            save_button.IsVisible = false;
            start_Date.IsEnabled = false;
            start_Time.IsEnabled = false;
            end_Date.IsEnabled = false;
            end_Time.IsEnabled = false;
            edtr_Notes.IsEnabled = false;
            tasks_button.IsVisible = true;
            clock_button.IsVisible = true;
            edit_image.IsVisible = true;
        }

        /// <summary>
        /// overlay is shown again after the awaited load, because GetAllTasks hides it when it
        /// finishes.
        /// </summary>
        private async void Tasks_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            await GetAllTasks(true);
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Loads the approved tasks for this client and builds the task list and its counts. show
        /// decides whether the task overlay opens. Any failure is logged and leaves the previous
        /// list and counts in place.
        /// </summary>
        private async Task GetAllTasks(bool show)
        {
            overlay.IsVisible = true;
            try
            {
                using (HttpClient cl = new HttpClient())
                {
                    JObject request = new JObject
                        {
                            { "jwtToken", Settings.SessionId },
                            { "caregiverUUID", Settings.EmployeUUID },
                            { "careClientUUID", clientId },
                        };

                    // The appointment id is sent only after clock-in. Before that the request
                    // names only the caregiver and the client.
                    if (!string.IsNullOrWhiteSpace(shift.ClockInTime))
                        request.Add("appointmentId", shift.AppointmentId);

                    // The log gets a copy without the token, while the body that is posted is the
                    // full request.
                    var loggedRequest = (JObject)request.DeepClone();
                    loggedRequest.Remove("jwtToken");
                    var reqJSON = JsonConvert.SerializeObject(loggedRequest);
                    HttpResponseMessage serverResponse = await cl.PostAsync(Constants.baseUrl + Constants.getApprovedTasks, new StringContent(request.ToString(), System.Text.Encoding.UTF8, "application/json"));
                    string response = await serverResponse.Content.ReadAsStringAsync();
                    _ = Segment_Analytics.Segment_Webservice(Constants.getApprovedTasks, serverResponse.StatusCode.ToString() ?? "", response, reqJSON);

                    if (serverResponse.IsSuccessStatusCode)
                    {
                        var tasks = JsonConvert.DeserializeObject<JsonResponse_GetAllCircleTasks>(response);

                        // While the task overlay is open the navigation bar is hidden.
                        // Close_Task_Clicked, Save_Task_Clicked and OnBackButtonPressed show it
                        // again.
                        overlayTasks.IsVisible = show;
                        NavigationPage.SetHasNavigationBar(this, !show);

                        // Select is deferred. The mapping runs again each time mapped is
                        // enumerated, both by the ListView and by each Count below. It writes the
                        // same values on every run, so the results match.
                        var mapped = tasks.dataList.Select(arg =>
                        {
                            try
                            {
                                // DEFAULT COLORS
                                arg.ButtonYesColor = "#def7c5";
                                arg.ButtonYesTextColor = "#468705";
                                arg.ButtonNoColor = "#FFE7F4";
                                arg.ButtonNoTextColor = "OrangeRed";

                                // The colours reflect the saved answer. A stored reason highlights
                                // No. If there is no reason and TaskStatus is true, Yes is
                                // highlighted. Otherwise both buttons keep the default pale
                                // colours.
                                if (!string.IsNullOrWhiteSpace(arg.TaskReason))
                                {
                                    arg.IsReasonAvailable = true;
                                    arg.ButtonNoColor = "OrangeRed";
                                    arg.ButtonNoTextColor = "White";
                                }
                                else if (arg.TaskStatus == true)
                                {
                                    arg.IsReasonAvailable = false;
                                    arg.ButtonYesColor = "#468705";
                                    arg.ButtonYesTextColor = "White";
                                }

                                // The answer buttons are made visible only once the shift is
                                // clocked in, so tasks can be seen before clock-in but not
                                // answered.
                                if (!string.IsNullOrWhiteSpace(shift.ClockInTime))
                                {
                                    arg.LayoutVisible = true;
                                }
                            }
                            catch (Exception)
                            {
                                //do nothing
                            }
                            return arg;
                        });

                        task_list.ItemsSource = mapped;

                        // A task counts as answered if it has a reason or a true status. A task
                        // with status false and no reason is not counted.
                        var selected_list = mapped.Where(arg => !string.IsNullOrWhiteSpace(arg.TaskReason) || arg.TaskStatus == true);

                        // For example, 6 tasks with 4 answered give total_tasks 6 and
                        // selected_tasks 4, and clock-out is then refused.
                        total_tasks = mapped.Count();
                        selected_tasks = selected_list.Count();

                        // Saving answers is offered only after clock-in, matching the answer
                        // buttons enabled above.
                        saveTaskButton.IsVisible = !string.IsNullOrWhiteSpace(shift.ClockInTime);
                    }
                    else
                    {
                        // Any non-success status, not only 404, shows the not-found alert.
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_viewtasks_notfound, AppResources.alert_ok);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                _ = Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetAllTasks(bool show)", "ShiftOptions");
            }

            // This runs after both success and failure, so a caller that wants the overlay to stay
            // visible must show it again after awaiting.
            overlay.IsVisible = false;
        }

        /// <summary>
        /// One button serves both actions, and which one runs depends on its current text. After a
        /// successful clock-in the text is changed, so the next tap takes the clock-out path.
        /// </summary>
        private async void Button_ClockIn_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            try
            {
                // Contains is used rather than equality, so any label containing the clock-out
                // text counts as clock-out.
                if (((Button)sender).Text.Contains(AppResources.btn_CLOCKOUT))
                {
                    // The counts come from the last GetAllTasks run. Answers tapped but not yet
                    // saved do not change them until Save_Task_Clicked reloads the tasks.
                    if (total_tasks == selected_tasks)
                        await Navigation.PushAsync(new Shift_MilesExpenses(shift, clientId));
                    else
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_othercomments_taskErrors, AppResources.alert_ok);

                }
                else
                {
                    using (HttpClient cl = new HttpClient())
                    {
                        // The clock-in request sends the coordinates currently held in Settings
                        // and the device's local time formatted as "MM-dd-yyyy HH:mm".
                        JObject request = new JObject
                            {
                                { "jwtToken", Settings.SessionId },
                                { "caregiverUUID", Settings.EmployeUUID },
                                { "careClientUUID", clientId },
                                { "appointmentId", shift.AppointmentId },
                                { "inLatitude", Settings.Latitute },
                                { "inLongitude", Settings.Longitute },
                                { "clockInTime", DateTime.Now.ToString("MM-dd-yyyy HH:mm") }
                            };

                        var loggedRequest = (JObject)request.DeepClone();
                    loggedRequest.Remove("jwtToken");
                    var reqJSON = JsonConvert.SerializeObject(loggedRequest);
                        HttpResponseMessage serverResponse = await cl.PostAsync(Constants.baseUrl + Constants.clShiftClockIn, new StringContent(request.ToString(), System.Text.Encoding.UTF8, "application/json"));
                        string response = await serverResponse.Content.ReadAsStringAsync();
                        _ = Segment_Analytics.Segment_Webservice(Constants.clShiftClockIn, serverResponse.StatusCode.ToString() ?? "", response, reqJSON);

                        if (serverResponse.IsSuccessStatusCode)
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_clockin_clockInSuccess, AppResources.alert_ok);
                            // The ClockInTime change is kept on the shared shift object. Later
                            // task loads then send appointmentId, make the answer buttons visible
                            // and show the save button.
                            shift.ClockInTime = DateTime.Now.ToString("MM-dd-yyyy HH:mm");
                            clock_button.Text = AppResources.btn_CLOCKOUT;
                            delete_button.IsVisible = false;
                            edit_image.IsVisible = false;
                            vitals_button.IsVisible = true;
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_clockin_clockinfailed, AppResources.alert_ok);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                _ = Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Button_ClockIn_Clicked(object sender, EventArgs e)", "ShiftOptions");
            }
            overlay.IsVisible = false;
        }
        /// <summary>
        /// Deletes the appointment identified by overlayAdd.ClassId. On success it shows a
        /// confirmation and leaves the page. On failure it stays on the page with an alert.
        /// </summary>
        private async void Delete_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            try
            {
                JObject request = new JObject
                {
                    { "jwtToken", Settings.SessionId },
                    { "caregiverUUID", Settings.EmployeUUID },
                    { "appointmentId", overlayAdd.ClassId }
                };
                using (HttpClient cl = new HttpClient())
                {
                    string contentType = "application/json";
                    // The body that is posted includes the token. Only the copy passed to the log
                    // call has it removed.
                    string reqJSON = JsonConvert.SerializeObject(request);
                    var loggedRequest = (JObject)request.DeepClone();
                    loggedRequest.Remove("jwtToken");
                    HttpResponseMessage request1 = await cl.PostAsync(Constants.baseUrl + Constants.deleteCgAppointment, new StringContent(reqJSON, System.Text.Encoding.UTF8, contentType));
                    string responseText = await request1.Content.ReadAsStringAsync();

                    _ = Segment_Analytics.Segment_Webservice(Constants.deleteCgAppointment, request1.StatusCode.ToString() ?? "", responseText, JsonConvert.SerializeObject(loggedRequest));
                    if (request1.IsSuccessStatusCode)
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_shiftoptions_deletesuccess, AppResources.alert_ok);
                        // The pop is not awaited, so the overlay is hidden by the final line while
                        // the page is leaving.
                        _ = Navigation.PopAsync();
                    }
                    else
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert(AppResources.alert_error, AppResources.alert_facilityactivities_saveError, AppResources.alert_ok);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                _ = Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Delete_Clicked(object sender, EventArgs e)", "ShiftOptions");
            }
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Records a Yes answer. The handler depends on the item layout: the tapped button and its
        /// partner sit in one StackLayout, Yes at index 0 and No at index 1, and the reason label
        /// is child 2 of the enclosing StackLayout.
        /// </summary>
        private void Button_Yes_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            var parent = (StackLayout)btn.Parent;
            var root = (StackLayout)parent.Parent;
            var getlabel = (Label)root.Children[2];
            getlabel.IsVisible = false;

            // White text marks a button that is already selected, so tapping Yes twice changes
            // nothing and adds no second entry.
            if (btn.TextColor != Color.White)
            {
                btn.TextColor = Color.White;
                btn.BackgroundColor = Color.FromHex("#468705");

                var rebtn = (Button)parent.Children[1];
                rebtn.TextColor = Color.OrangeRed;
                rebtn.BackgroundColor = Color.FromHex("#FFE7F4");

                JObject request_AddTask = new JObject
                {
                    { "taskId", btn.ClassId },
                    { "taskStatus", true }
                };


                // taskId comes from the button's ClassId. Any earlier answer for the same task is
                // removed before the new one is added, so all_tasks holds at most one entry per
                // task and the latest tap wins.
                var get_task = all_tasks.Where(arg => arg.GetValue("taskId").Equals(request_AddTask.GetValue("taskId"))).ToList();

                // Existing Task already 
                if (get_task.Count > 0)
                {
                    all_tasks.Remove(get_task[0]);
                }


                all_tasks.Add(request_AddTask);
            }
        }

        /// <summary>
        /// Records a No answer with a reason. It uses the same item layout as Button_Yes_Clicked,
        /// but it first asks for the reason and then highlights No and resets Yes.
        /// </summary>
        private async void Button_No_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            var parent = (StackLayout)btn.Parent;
            var root = (StackLayout)parent.Parent;
            var getlabel = (Label)root.Children[2];


            // A reason is requested even when No is already selected. In that case the chosen
            // reason is not stored, because the block below does not run.
            var fetchReason = await GetReason();

            // "Close" is the action sheet's cancel text. Choosing it leaves the task's answer
            // unchanged.
            if (fetchReason.Equals("Close"))
                return;

            if (btn.TextColor != Color.White)
            {
                getlabel.IsVisible = true;
                getlabel.Text = "Reason : " + fetchReason;
                btn.TextColor = Color.White;
                btn.BackgroundColor = Color.OrangeRed;

                var rebtn = (Button)parent.Children[0];
                rebtn.TextColor = Color.FromHex("#468705");
                rebtn.BackgroundColor = Color.FromHex("#def7c5");



                JObject request_AddTask = new JObject
                {
                    { "taskId", btn.ClassId },
                    { "taskStatus", false },
                    { "taskReason", fetchReason }
                };

                // The answer replaces any earlier Yes or No for the same taskId. The reason text
                // is stored exactly as it was chosen.
                var get_task = all_tasks.Where(arg => arg.GetValue("taskId").Equals(request_AddTask.GetValue("taskId"))).ToList();

                // Existing Task already 
                if (get_task.Count > 0)
                {
                    all_tasks.Remove(get_task[0]);
                }

                all_tasks.Add(request_AddTask);
            }
        }

        /// <summary>
        /// Shows the fixed reason list and returns either the chosen reason or "Close". A null
        /// result, which DisplayActionSheet returns when the sheet is dismissed without a choice,
        /// triggers an alert and the question is asked again.
        /// </summary>
        private async Task<string> GetReason()
        {
            string[] reasons = { "Client refused", "Done prior to shift started", "Family assisted with task", "Medical emergency", "Needed supplies to perform task", "No opportunity to assist ", "No transportation available", "Not due today" };

            var answer = await DisplayActionSheet(AppResources.lbl_SelectReason, "Close", null, reasons);
            if (answer == null)
            {
                await DisplayAlert(AppResources.alert_alert, AppResources.alert_todowell_reasonError, AppResources.alert_ok);
                // The method keeps recursing until the user picks a reason or Close, so a null
                // result never reaches the caller.
                return await GetReason();
            }
            else
                return answer;

        }

        /// <summary>
        /// Closes the task overlay without saving. Answers already tapped stay in all_tasks and are
        /// sent with the next save.
        /// </summary>
        void Close_Task_Clicked(object sender, EventArgs e)
        {
            overlayTasks.IsVisible = false;
            NavigationPage.SetHasNavigationBar(this, true);
        }

        /// <summary>
        /// Sends every buffered answer for this appointment in one request. On success it reloads
        /// the tasks so the stored answers and counts are refreshed, then empties the buffer.
        /// </summary>
        private async void Save_Task_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;

            try
            {
                using (HttpClient cl = new HttpClient())
                {
                    JObject request = new JObject
                        {
                            { "jwtToken", Settings.SessionId },
                            { "caregiverUUID", Settings.EmployeUUID },
                            { "appointmentId", shift.AppointmentId }
                        };

                    // An empty all_tasks is sent as an empty taskList array.
                    request.Add("taskList", JArray.FromObject(all_tasks));


                    var loggedRequest = (JObject)request.DeepClone();
                    loggedRequest.Remove("jwtToken");
                    var reqJSON = JsonConvert.SerializeObject(loggedRequest);
                    HttpResponseMessage serverResponse = await cl.PostAsync(Constants.baseUrl + Constants.clShiftRespondTasks, new StringContent(request.ToString(), System.Text.Encoding.UTF8, "application/json"));
                    string response = await serverResponse.Content.ReadAsStringAsync();
                    _ = Segment_Analytics.Segment_Webservice(Constants.clShiftRespondTasks, serverResponse.StatusCode.ToString() ?? "", response, reqJSON);

                    if (serverResponse.IsSuccessStatusCode)
                    {
                        overlayTasks.IsVisible = false;
                        NavigationPage.SetHasNavigationBar(this, true);
                        // The tasks are reloaded so the answered count is recounted, whatever
                        // was answered again.
                        await GetAllTasks(false);

                        // The buffer is cleared only on success. After a failure the answers stay
                        // in all_tasks, so a retry sends them again.
                        all_tasks.Clear();
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                    }
                }
            }
            catch (Exception ex)
            {
                _ = Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Save_Task_Clicked(object sender, EventArgs e)", "ShiftOptions");
            }

            overlay.IsVisible = false;
        }
        /// <summary>
        /// Opens the vitals page for the signed-in caregiver and this appointment. The button is
        /// visible only once the shift is clocked in.
        /// </summary>
        private void Button_Vitals_Clicked(object sender, EventArgs e)
        {
            _ = Navigation.PushAsync(new Vitals_Wellness(Settings.EmployeUUID, shift.AppointmentId));
        }

        /// <summary>
        /// Hardware back first closes an open task overlay and shows the navigation bar again.
        /// Returning true consumes the press; returning false lets the normal page navigation go
        /// ahead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (overlayTasks.IsVisible)
            {
                overlayTasks.IsVisible = false;
                NavigationPage.SetHasNavigationBar(this, true);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The platform location service is started while the page is visible and stopped in
        /// OnDisappearing, so each start is matched by a stop.
        /// </summary>
        protected override void OnAppearing()
        {
            DependencyService.Get<IMyLocation>().Start_ClockInLocation();
        }

        protected override void OnDisappearing()
        {
            DependencyService.Get<IMyLocation>().Stop_ClockInLocation();
        }

        #endregion
    }
}
