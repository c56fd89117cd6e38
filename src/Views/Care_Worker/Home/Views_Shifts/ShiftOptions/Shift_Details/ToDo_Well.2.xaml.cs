using Garsania.Data;
using Garsania.Models;
using Garsania.Models.OtherModels;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Services;
using Garsania.Services.Webservice_Call;
using Garsania.Services.Webservice_Call.Response_Modals;
using Garsania.Services.Webservice_Call.Serializer_Classes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.LocalDB;
using Newtonsoft.Json;
using Garsania.LocalDB.Tables;
using Garsania.Views.plugins;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class ToDo_Well : ContentPage
    {
        private void OnCancelButtonClicked(object sender, EventArgs args)
        {
            try
            {
                // The reason radios sit in the first child of the button's grandparent layout;
                // this cast chain depends on that exact nesting.
                StackLayout stk = (StackLayout)((StackLayout)((StackLayout)((Button)sender).Parent).Parent).Children[0];
                Grid grdComments = (Grid)stk.Children[1];
                strRadioList.Clear();
                strRadioList.Add("Client refused");
                strRadioList.Add("Done prior to shift started");
                strRadioList.Add("Family assisted with task");
                strRadioList.Add("Medical emergency");
                strRadioList.Add("Needed supplies to perform task");
                strRadioList.Add("No opportunity to assist ");
                strRadioList.Add("No transportation available");
                strRadioList.Add("Not due today");
                // The old radio group at index 1 is replaced by a fresh one so no reason stays
                // selected after cancelling.
                stk.Children.RemoveAt(1);
                Grid strRadios = addElements.createRadioGroup(strRadioList, tappedRadio,"");
                strRadios.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                strRadios.Margin = 5;
                stk.Children.Add(strRadios);
                overlay.IsVisible = false;
                // Clearing the reason keeps a cancelled choice from being sent with the next
                // answer.
                strReason = string.Empty;
            }
            catch (Exception e)
            {

            }
        }
        private async void btnYes(object sender, EventArgs e)
        {
            btnYesClicked = (Button)sender;
            // The selected service id decides the flow: 326, 282, 309 and 334 first ask for a
            // quantity in the unit overlay and post only from OnSaveTimeRecordClick; every other
            // id posts "yes" at once with the current unitTime text.
            if (SelectedId.Equals("326"))
            {
                if (btnYesClicked.Text.Equals(AppResources.dailyrecord_sets))
                {
                    overlayyaxis.Text = "Number of chair setup";
                }
                else
                {
                    overlayyaxis.Text = AppResources.dailyrecord_unit + " " + btnYesClicked.Text;
                }
                ((Entry)this.FindByName("unitTime")).Text = string.Empty;
                overlay_taskYes.IsVisible = true;

            }
            else if (SelectedId.Equals("282"))
            {
                overlayyaxis.Text = AppResources.dailyrecord_pay;
                ((Entry)this.FindByName("unitTime")).Text = string.Empty;
                overlay_taskYes.IsVisible = true;
                return;
            }
            else if (SelectedId.Equals("309"))
            {
                overlayyaxis.Text = AppResources.dailyrecord_unit + " " + btnYesClicked.Text;
                ((Entry)this.FindByName("unitTime")).Text = string.Empty;
                overlay_taskYes.IsVisible = true;
                return;
            }
            else if (SelectedId.Equals("334"))
            {
                overlayyaxis.Text = AppResources.dailyrecord_sets;
                ((Entry)this.FindByName("unitTime")).Text = string.Empty;
                overlay_taskYes.IsVisible = true;
                return;
            }
            else if (SelectedId.Equals("244"))
            {
                strStatus = "yes";
                CallServiceYesNo(btnYesClicked.ClassId, btnYesClicked);
            }
            else if (SelectedId.Equals("289"))
            {
                strStatus = "yes";
                CallServiceYesNo(btnYesClicked.ClassId, btnYesClicked);
            }
            else
            {
                strStatus = "yes";
                CallServiceYesNo(btnYesClicked.ClassId, btnYesClicked);
            }

          
        }

      
        private void OnCancelTimeRecordClick(object sender, EventArgs e)
        {
            overlay_taskYes.IsVisible = false;
        }

        private void OnSaveTimeRecordClick(object sender, EventArgs e)
        {
            overlay_taskYes.IsVisible = false;
            strStatus = "yes";

            try
            {
                // An empty or blank quantity is refused and focus returns to the entry; the
                // overlay is already hidden at this point.
                if (string.IsNullOrWhiteSpace(unitTime.Text))
                {
                    DisplayAlert(AppResources.alert_alert, AppResources.alert_todowell_unitTimeError, AppResources.alert_ok);
                    ((Entry)this.FindByName("unitTime")).Focus();
                    return;
                }
                // btnYesClicked was stored by btnYes, so the save applies to the button that
                // opened the overlay.
                CallServiceYesNo(btnYesClicked.ClassId, btnYesClicked);
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "ToDo_Well" } });
            }
        }

        private async void CallTaskOffline()
        {
            try
            {
                var items = await dbOffline.GetSelectedTask();

                // Only records matching the first stored record's appointment, session, location,
                // employee and client are kept, so an empty result throws on items[0] and is
                // swallowed by the catch below.
                items = items.Where(x => x.AppointmentId.Equals(items[0].AppointmentId) && x.SessionId.Equals(items[0].SessionId) && x.ClientLocationId.Equals(items[0].ClientLocationId) && x.EmployeeId.Equals(items[0].EmployeeId) && x.ClientId.Equals(items[0].ClientId) && x.ClientIdentifier.Equals(items[0].ClientIdentifier)).ToList();

                foreach (var item in items)
                {
                    var task = new Garsania.Models.ResponseJSON.ClockInTaskModel();
                    task.ActivityStatus = item.ActivityStatus;
                    task.ActivityId = item.ActivityId;
                    task.ActivityName = item.ActivityName;
                    task.MinuteDone = item.DurationMinutes;
                    task.Id = item.Id;
                    task.Category = item.Category;
                    task.CategoryId = item.CategoryId;
                    task.SupportStatus = item.SupportStatus;
                    if (SelectedId.Equals("326"))
                    {
                        task.SupportType = "Monthly";
                    }
                    else if (SelectedId.Equals("282"))
                    {
                        task.SupportType = "Daily";
                    }
                    else if (SelectedId.Equals("309"))
                    {
                        task.SupportType = "Monthly";
                    }
                    else if (SelectedId.Equals("244"))
                    {
                        task.SupportType = "As needed";
                    }
                    else if (SelectedId.Equals("334"))
                    {
                        task.SupportType = "4x Monthly";
                    }
                    else if (SelectedId.Equals("289"))
                    {
                        task.SupportType = "As needed";
                    }
                    else
                    {
                        task.SupportType = "Weekly";
                    }

                    task.Value = item.Value;
                    task.X = "0";
                    task.Y = "0";
                    task.CreatedDateTime = "";
                    task.DateCompleted = "";
                    task.Notes = "";
                    // Offline rebuilds take the first localised reason and zero coordinates, since
                    // local records do not carry them.
                    task.Reason = Garsania.Resources.AppResources.todowell_radioReason1;
                    task.HasProgressNote = "0";
                    task.shiftComplete = Garsania.LocalDB.Settings.ShiftComplete;

                    List<ClockInTaskModel> listyes = new List<ClockInTaskModel>();
                    listyes = AppDataStructure.ObjResponseClockInMdl.LstClockInTaskMdl.Where(x => x.IsAddYesNoTask.Equals(true)).ToList();

                    // A non-zero count means the activity is already marked as added in the
                    // clock-in data, which picks the "false" layout and removes it from the
                    // selection.
                    int isExist = listyes.Where(x => x.ActivityId.Equals(item.ActivityId)).ToList().Count;

                    createLayoutOffline(item, isExist);
                }
            }
            catch (Exception e)
            {
            }
        }

        public async Task createLayoutOffline(YesNoTask task, int isExist)
        {
            try
            {
                overlay_taskYes.IsVisible = false;
                // Tasks can only be added while the shift is still clocked in; "0" means not
                // clocked out.
                if (Shift_Summaries.shiftDetails_List[indexValue].shiftClockedOut.Equals("0"))
                {
                    if (isExist.Equals(0))
                    {
                        final_layout.Children.Add(addElements.NewTaskLayoutOffline(task, indexValue, selectedTaskList));
                        // The helper fills its own selectedTaskList while building the layout; its
                        // contents are appended here, so repeated calls can add the same entries
                        // again if the helper does not reset it.
                        selectedTaskList.AddRange(addElements.selectedTaskList);
                    }
                    else
                    {
                        final_layout.Children.Add(addElements.NewTaskLayoutOfflineFalse(task, indexValue));
                        // FindIndex returns -1 when the activity is not in selectedTaskList, and
                        // RemoveAt(-1) then throws into the catch, leaving the layout already
                        // added.
                        int index = selectedTaskList.FindIndex(item => item.ActivityId == task.ActivityId);
                        selectedTaskList.RemoveAt(index);
                    }

                    ((VisualElement)no_search_layout).IsVisible = false;
                    strStatus = "yes";
                }
                else
                {
                    await DisplayAlert(AppResources.alert_alert, AppResources.alter_client_clockOutMsg, AppResources.alert_ok);
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Function ", "createLayout" } });
            }
        }

        async void btnTaskSave_Clicked(Object sender, EventArgs e)
        {
            await SaveAllSelectedTask(false);
        }

        public async Task SaveAllSelectedTask(Boolean isVitals)
        {
            try
            {
                isSaved = false;
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;
                // An empty selection sends nothing and only warns the user, unless called for
                // vitals, where it stays silent.
                if (selectedTaskList.Count > 0)
                {
                    ReqJson_TaskYesNo objReqjson = new ReqJson_TaskYesNo();
                    objReqjson.activityList = selectedTaskList;
                    objReqjson.appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                    objReqjson.clientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation;
                    objReqjson.employeeId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                    objReqjson.clientIdentifier = "";
                    objReqjson.clientId = Shift_Summaries.shiftDetails_List[indexValue].uuid;
                    objReqjson.jwtToken = Settings.SessionId;

                    if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                    {
                        using (var client = new HttpClient())
                        {
                            var contentType = "application/json";

                            var reqJSON = JsonConvert.SerializeObject(objReqjson);
                            var request = await client.PostAsync(Constants.baseUrl + Constants.addAllSelectedTask, new StringContent(reqJSON, Encoding.UTF8, contentType));
                            var response = await request.Content.ReadAsStringAsync();

                            // A non-success status throws here, so the IsSuccessStatusCode branch
                            // below is only reached on success and the spinner is hidden by the
                            // catch on failure.
                            request.EnsureSuccessStatusCode();

                            var responseObj = JsonConvert.DeserializeObject<JsonResponseTask>(response);
                            string responseCode = responseObj.responseCode;
                            // The session token is masked before the request body is logged; when
                            // the token is empty the body is logged unchanged.
                            Segment.Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties() { { "Response Code ", responseObj.responseCode }, { "Response Message ", responseObj.responseMessage }, { "Response WS ", Constants.addAllSelectedTask }, { "Response Json", responseObj }, { "Request Json", String.IsNullOrEmpty(objReqjson.jwtToken) ? reqJSON : reqJSON.Replace(objReqjson.jwtToken, "***") } });
                            if (request.IsSuccessStatusCode)
                            {
                                // Both response codes show the same success message; the server
                                // code does not change what the user sees.
                                if (responseCode.Equals("102"))
                                {
                                    if (!isVitals)
                                    {
                                        await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                                    }
                                }
                                else
                                {
                                    if (!isVitals)
                                    {
                                        await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                                    }
                                }
                                indicatorLayout.IsVisible = false;
                                actIndicator2.IsRunning = false;
                                actIndicator2.IsVisible = false;
                            }
                        }
                    }
                    else
                    {
                        // Offline, the whole selection is stored locally with the session id so it
                        // can be matched to this shift later, as CallTaskOffline does.
                        SelectedTask task = new SelectedTask();
                        task.AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                        task.EmployeeId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                        task.SessionId = Settings.SessionId;
                        task.ClientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation;
                        task.ClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid;
                        task.ClientIdentifier = "";
                        task.Notes = "";
                        task.ListTaskYesNo = objReqjson.activityList;
                        await dbOffline.AddYesNoSelectedTask(task);
                        if (!isVitals)
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                        }
                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsRunning = false;
                        actIndicator2.IsVisible = false;
                    }
                }
                else
                {
                    if (!isVitals)
                    {
                        await DisplayAlert(AppResources.alert_alert, "Please complete your all tasks.", AppResources.alert_ok);
                    }
                }

                // The spinner is hidden again on every path, including an empty selection that
                // skipped both branches.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;

            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Function ", "btnTaskSave_Clicked" } });
            }
        }

        public async Task CallServiceGetData()
        {
            try
            {
                ((VisualElement)no_search_layout).IsVisible = false;
                // The selection is rebuilt from the server each time the task list is loaded;
                // CallGetSelectedTask clears it again before refilling.
                selectedTaskList.Clear();
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    var activities = await WebService.Instance.GetAllTaskListNew(Shift_Summaries.shiftDetails_List[indexValue].jobTitle, SelectedService, Settings.SessionId);
                    if (activities != null)
                    {
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties() { { "Response Code ", activities.StatusCode }, { "Response Message ", activities.StatusMsg }, { "Response WS ", Constants.GetAllTaskListNew }, { "Response Json", activities } });
                        // Any status other than "102" falls back to the locally stored tasks.
                        if (activities.StatusCode.Equals("102"))
                        {
                            if (activities.result != null)
                            {
                                ObservableCollection<GetActivityTaskList> StrTaskList;
                                if (AppDataStructure.TaskActivity == null)
                                {
                                    AppDataStructure.TaskActivity = new List<ClockInTaskModel>();
                                }

                                StrTaskList = activities.result.clockInTaskMdl.lstClockInTaskMdl;

                                AppDataStructure.TaskActivity.Clear();

                                foreach (GetActivityTaskList task in StrTaskList)
                                {
                                    var thisTask = new Garsania.Models.ResponseJSON.ClockInTaskModel();
                                    thisTask.ActivityStatus = task.supportStatus;
                                    thisTask.ActivityId = task.activityId;
                                    thisTask.ActivityName = task.activityName;
                                    thisTask.MinuteDone = task.minuteDone;
                                    thisTask.Id = task.taskout_uuid;
                                    thisTask.Category = task.category;
                                    thisTask.CategoryId = task.categoryId;
                                    thisTask.SupportStatus = task.supportStatus;
                                    if (SelectedId.Equals("326"))
                                    {
                                        thisTask.SupportType = "Monthly";
                                    }
                                    else if (SelectedId.Equals("282"))
                                    {
                                        thisTask.SupportType = "Daily";
                                    }
                                    else if (SelectedId.Equals("309"))
                                    {
                                        thisTask.SupportType = "Monthly";
                                    }
                                    else if (SelectedId.Equals("244"))
                                    {
                                        thisTask.SupportType = "As needed";
                                    }
                                    else if (SelectedId.Equals("334"))
                                    {
                                        thisTask.SupportType = "4x Monthly";
                                    }
                                    else if (SelectedId.Equals("289"))
                                    {
                                        thisTask.SupportType = "As needed";
                                    }
                                    else
                                    {
                                        thisTask.SupportType = "Weekly";
                                    }
                                    thisTask.Value = task.value;
                                    thisTask.X = task.x;
                                    thisTask.Y = task.y;
                                    thisTask.CreatedDateTime = task.createdDateTime;
                                    thisTask.DateCompleted = task.dateCompleted;
                                    thisTask.Notes = "";
                                    thisTask.Reason = Garsania.Resources.AppResources.todowell_radioReason1;
                                    thisTask.HasProgressNote = "0";
                                    thisTask.shiftComplete = Garsania.LocalDB.Settings.ShiftComplete;
                                    // Only activities whose status is the text "true" are passed
                                    // to gettingData.
                                    if (thisTask.ActivityStatus == "true")
                                    {
                                        try
                                        {
                                            gettingData(thisTask);
                                        }
                                        catch (Exception e)
                                        {
                                            await DisplayAlert(AppResources.alert_alert, AppResources.alert_serverdown, AppResources.alert_ok);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no result, the empty-state view is shown only when the
                                // clock-in data has no added yes/no tasks either.
                                List<ClockInTaskModel> listyes = new List<ClockInTaskModel>();
                                listyes = AppDataStructure.ObjResponseClockInMdl.LstClockInTaskMdl.Where(x => x.IsAddYesNoTask.Equals(true)).ToList();
                                if (listyes.Count.Equals(0))
                                {
                                    ((VisualElement)no_search_layout).IsVisible = true;
                                }
                                else
                                {
                                    ((VisualElement)no_search_layout).IsVisible = false;
                                }
                            }
                        }
                        else
                        {
                            CallTaskOffline();
                        }
                        // Previously recorded tasks are reloaded after the list, whether the list
                        // came from the server or from local storage; CallGetSelectedTask is not
                        // awaited.
                        CallGetSelectedTask();
                    }
                    else
                    {
                        CallTaskOffline();
                    }
                }
                else
                {
                    CallTaskOffline();
                }
            }
            catch (Exception e)
            {
                previous_indicator.IsRunning = false;
                previous_indicator.IsVisible = false;
            }
        }
        public async Task createLayout(ClockInTaskModel task, int isExist)
        {
            try
            {
                overlay_taskYes.IsVisible = false;
                if (Shift_Summaries.shiftDetails_List[indexValue].shiftClockedOut.Equals("0"))
                {
                    if (isExist.Equals(0))
                    {
                        final_layout.Children.Add(addElements.NewTaskLayout(task, indexValue, selectedTaskList));

                        selectedTaskList.AddRange(addElements.selectedTaskList);

                    }
                    else
                    {
                        final_layout.Children.Add(addElements.NewTaskLayoutFalse(task, indexValue));
                        // Same rule as the offline layout: the activity must already be in
                        // selectedTaskList, otherwise RemoveAt(-1) throws after the layout was
                        // added.
                        int index = selectedTaskList.FindIndex(item => item.ActivityId == task.ActivityId);
                        selectedTaskList.RemoveAt(index);
                    }

                    ((VisualElement)no_search_layout).IsVisible = false;
                    strStatus = "yes";
                }
                else
                {
                    await DisplayAlert(AppResources.alert_alert, AppResources.alter_client_clockOutMsg, AppResources.alert_ok);
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Function ", "createLayout" } });
            }
        }

        public async Task CallGetSelectedTask()
        {
            try
            {
                selectedTaskList.Clear();

                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    var activities = await WebService.Instance.GetSelectedTask(Shift_Summaries.shiftDetails_List[indexValue].appointmentId, Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID, Settings.SessionId, Shift_Summaries.shiftDetails_List[indexValue].clientLocation, Shift_Summaries.shiftDetails_List[indexValue].uuid, "", SelectedService, SelectedSupportPlanActivityID);
                    // activities is used without a null check here, unlike in CallServiceGetData;
                    // a null reply throws and only the indicator is reset.
                    if (activities.result != null)
                    {
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties() { { "Response Code ", activities.StatusCode }, { "Response Message ", activities.StatusMsg }, { "Response WS ", Constants.GetSelectedTask }, { "Response Json", activities } });
                        if (activities.StatusCode.Equals("102"))
                        {
                            ObservableCollection<GetActivityTaskList> getSelectedTasks;
                            if (AppDataStructure.SelectedTasks == null)
                            {
                                AppDataStructure.SelectedTasks = new List<ClockInTaskModel>();
                            }

                            getSelectedTasks = activities.result.clockInTaskMdl.lstClockInTaskMdl;

                            // Server-recorded tasks seed the selection so that a later save sends
                            // them back together with new answers.
                            selectedTaskList.AddRange(getSelectedTasks);
                            AppDataStructure.SelectedTasks.Clear();

                            foreach (GetActivityTaskList task in getSelectedTasks)
                            {
                                var thisTask = new Garsania.Models.ResponseJSON.ClockInTaskModel();
                                thisTask.ActivityStatus = task.supportStatus;
                                thisTask.ActivityId = task.activityId;
                                thisTask.ActivityName = task.activityName;
                                thisTask.MinuteDone = task.minuteDone;
                                thisTask.CategoryId = task.categoryId;
                                thisTask.Id = task.taskout_uuid;
                                thisTask.Category = task.category;
                                thisTask.SupportStatus = task.supportStatus;
                                if (SelectedId.Equals("326"))
                                {
                                    thisTask.SupportType = "Monthly";
                                }
                                else if (SelectedId.Equals("282"))
                                {
                                    thisTask.SupportType = "Daily";
                                }
                                else if (SelectedId.Equals("309"))
                                {
                                    thisTask.SupportType = "Monthly";
                                }
                                else if (SelectedId.Equals("244"))
                                {
                                    thisTask.SupportType = "As needed";
                                }
                                else if (SelectedId.Equals("334"))
                                {
                                    thisTask.SupportType = "4x Monthly";
                                }
                                else if (SelectedId.Equals("289"))
                                {
                                    thisTask.SupportType = "As needed";
                                }
                                else
                                {
                                    thisTask.SupportType = "Weekly";
                                }
                                thisTask.Value = task.value;
                                thisTask.X = task.x;
                                thisTask.Y = task.y;
                                thisTask.CreatedDateTime = task.createdDateTime;
                                thisTask.DateCompleted = task.dateCompleted;
                                // As in CallServiceGetData, only tasks with status "true" are laid
                                // out.
                                if (thisTask.ActivityStatus == "true")
                                {
                                    try
                                    {
                                        gettingData(thisTask);
                                    }
                                    catch (Exception e)
                                    {
                                        await DisplayAlert(AppResources.alert_alert, AppResources.alert_serverdown, AppResources.alert_ok);
                                    }
                                }
                            }
                        }
                        // The previous-tasks indicator is stopped on every path out of this
                        // method, including failures in the catch.
                        previous_indicator.IsRunning = false;
                        previous_indicator.IsVisible = false;
                    }
                    else
                    {
                        previous_indicator.IsRunning = false;
                        previous_indicator.IsVisible = false;
                    }
                }
                else
                {
                    previous_indicator.IsRunning = false;
                    previous_indicator.IsVisible = false;
                }
            }
            catch (Exception e)
            {
                previous_indicator.IsRunning = false;
                previous_indicator.IsVisible = false;

            }
        }

        public async Task CallServiceYesNo(String quesId, Button btn)
        {
            try
            {
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (var client = new HttpClient())
                    {
                        String supporttype;

                        // This id-to-frequency mapping is repeated in CallTaskOffline,
                        // CallServiceGetData and CallGetSelectedTask; all four must be kept in
                        // step or online and offline records will disagree. Any id not listed
                        // falls through to "Weekly".
                        if (SelectedId.Equals("326"))
                        {
                            supporttype = "Monthly";
                        }
                        else if (SelectedId.Equals("282"))
                        {
                            supporttype = "Daily";
                        }
                        else if (SelectedId.Equals("309"))
                        {
                            supporttype = "Monthly";
                        }
                        else if (SelectedId.Equals("244"))
                        {
                            supporttype = "As needed";
                        }
                        else if (SelectedId.Equals("334"))
                        {
                            supporttype = "4x Monthly";
                        }
                        else if (SelectedId.Equals("289"))
                        {
                            supporttype = "As needed";
                        }
                        else
                        {
                            supporttype = "Weekly";
                        }

                        ReqJson_TaskYesNo taskYesNo = new ReqJson_TaskYesNo();
                        List<GetActivityTaskList> tasklist = new List<GetActivityTaskList>();
                        GetActivityTaskList task = new GetActivityTaskList();
                        // A button whose ClassId is the text "null" has no saved record yet, so an
                        // empty taskout_uuid is sent instead.
                        task.taskout_uuid = quesId.Equals("null") ? "" : quesId;
                        task.SupportType = supporttype;
                        task.activityId = SelectedSupportPlanActivityID;
                        task.supportStatus = strStatus;
                        // The quantity is sent only for a "yes"; any other status sends "0"
                        // whatever the entry holds.
                        task.value = strStatus.Equals("yes") ? ((Entry)this.FindByName("unitTime")).Text : "0";
                        // The reason is sent empty when it is still the bare "Notes:" caption; the
                        // offline path below stores strReason as it stands.
                        task.reason = strReason.Equals("Notes:") ? "" : strReason + "";
                        tasklist.Add(task);
                        taskYesNo.activityList = tasklist;
                        taskYesNo.appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                        taskYesNo.clientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation;
                        taskYesNo.employeeId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                        taskYesNo.clientIdentifier = "";
                        taskYesNo.clientId = Shift_Summaries.shiftDetails_List[indexValue].uuid;
                        taskYesNo.jwtToken = Settings.SessionId;
                        var contentType = "application/json";

                        var reqJSON = JsonConvert.SerializeObject(taskYesNo);
                        var request = await client.PostAsync(Constants.baseUrl + Constants.addAllSelectedTask, new StringContent(reqJSON, Encoding.UTF8, contentType));
                        var response = await request.Content.ReadAsStringAsync();

                        request.EnsureSuccessStatusCode();

                        var responseObj = JsonConvert.DeserializeObject<JsonResponseTask>(response);
                        string responseCode = responseObj.responseCode;
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties() { { "Response Code ", responseObj.responseCode }, { "Response Message ", responseObj.responseMessage }, { "Response WS ", Constants.addAllSelectedTask }, { "Response Json", responseObj }, { "Request Json", String.IsNullOrEmpty(taskYesNo.jwtToken) ? reqJSON : reqJSON.Replace(taskYesNo.jwtToken, "***") } });
                        if (request.IsSuccessStatusCode)
                        {
                            if (responseCode.Equals("102"))
                            {
                                // The button colour reflects the server reply: selected on "102",
                                // unselected for any other code; a missing resource falls back to
                                // Color.Default.
                                btn.BackgroundColor = Application.Current.Resources["bt_radio_selected"] as Xamarin.Forms.Color? ?? Xamarin.Forms.Color.Default;
                            }
                            else
                            {
                                btn.BackgroundColor = Application.Current.Resources["bt_radio_unselected"] as Xamarin.Forms.Color? ?? Xamarin.Forms.Color.Default;
                            }
                            // The recorded list is reloaded before the spinner is hidden so the
                            // screen shows the saved state.
                            await CallGetSelectedTask();
                            indicatorLayout.IsVisible = false;
                            actIndicator2.IsRunning = false;
                            actIndicator2.IsVisible = false;
                        }
                    }
                }
                else
                {
                    // Offline, the single answer is stored locally without a support type, unlike
                    // the online request.
                    ReqJson_TaskYesNo taskYesNo = new ReqJson_TaskYesNo();
                    List<GetActivityTaskList> tasklist = new List<GetActivityTaskList>();
                    GetActivityTaskList task = new GetActivityTaskList();
                    task.taskout_uuid = quesId.Equals("null") ? "" : quesId;
                    task.activityId = SelectedSupportPlanActivityID;
                    task.supportStatus = strStatus;
                    task.value = strStatus.Equals("yes") ? ((Entry)this.FindByName("unitTime")).Text : "0";
                    task.reason = strReason;
                    tasklist.Add(task);
                    taskYesNo.activityList = tasklist;

                    SelectedTask taskOff = new SelectedTask();
                    taskOff.AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                    taskOff.EmployeeId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                    taskOff.SessionId = Settings.SessionId;
                    taskOff.ClientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation;
                    taskOff.ClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid;
                    taskOff.ClientIdentifier = "";
                    taskOff.Notes = "";
                    taskOff.ListTaskYesNo = taskYesNo.activityList;
                    // Each answer is stored as its own record with the current session id, so
                    // CallTaskOffline can group records from one session.
                    await dbOffline.AddYesNoSelectedTask(taskOff);
                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                }
            }
            catch (Exception e)
            {
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
            }
        }
    }
}
