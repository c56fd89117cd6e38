/*
 * Loads the care tasks already recorded for the selected appointment and restyles the matching
 * task rows on the page. With full internet access it posts the session token, client uuid and
 * appointment id to the service and, when the response code is "102", reads the first care log's
 * activity list. Without it, it reads the stored task list from the local database and turns each
 * activity id into a name. Both paths fill doneActivityName and doneActivityStatus side by side
 * and match each row in taskStack by the text of its first label. A busy indicator is shown for
 * the whole call and hidden on success or on any exception, which is reported to analytics.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class ToDo_Well : ContentPage
    {
        /// <summary>
        /// Shape of the service's JSON reply; in this method only ResponseCode, ResponseMessage and
        /// careLogList are read.
        /// </summary>
        public class JsonResponseGetClockStatus
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
            public string checkOutTime { get; set; }
            public ClockInTaskModel[] servicesListBOList { get; set; }
            public ClockInTask[] careLogList { get; set; }
            public ClockInTaskModel2[] servicesListTask2 { get; set; }
        }

        /// <summary>
        /// One care log entry. Only the first entry's activityList is used, as the recorded
        /// activities for the appointment.
        /// </summary>
        public class ClockInTask
        {
            public string createdOn { get; set; }
            public ClockInTaskModel[] activityList { get; set; }
        }

        public class ClockInTaskModel2
        {
            public string questions { get; set; }
            public string queId { get; set; }
            public string type { get; set; }
            public string activityDuration { get; set; }
        }

        /// <summary>
        /// Only restyles rows that already exist in taskStack, so the rows must be built first, and
        /// indexValue must be a valid index into Shift_Summaries.shiftDetails_List. Being async
        /// void, callers cannot await it, so every failure is caught inside.
        /// </summary>
        private async void clockInNow()
        {
            try
            {
                // Both lists must stay index-aligned with each other, so leftovers from an earlier
                // call are cleared before either path refills them.
                doneActivityName.Clear();
                doneActivityStatus.Clear();
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;
                // Only NetworkAccess.Internet takes the online path; constrained, local or unknown
                // access all fall to the offline database branch.
                var current = Connectivity.NetworkAccess;
                if (current.Equals(NetworkAccess.Internet))
                {
                    using (var httpClient = new HttpClient())
                    {
                        FormUrlEncodedContent getuserdetails = new FormUrlEncodedContent(new[]
{
    new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
    new KeyValuePair<string, string>("clientUUID", Shift_Summaries.shiftDetails_List[indexValue].uuid),
    new KeyValuePair<string, string>("appointmentIds", Shift_Summaries.shiftDetails_List[indexValue].appointmentId)
});
                        var response = await httpClient.PostAsync(Constants.baseUrl + Constants.getSelectedCareTask, getuserdetails);
                        // A non-success status throws here, so the outer catch hides the indicator
                        // and leaves every row unstyled.
                        response.EnsureSuccessStatusCode();
                        string result = await response.Content.ReadAsStringAsync();
                        var Json = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(result);
                        //Segment Log
                        var responseMessage = Json.ResponseCode;
                        // Sends the response code, message and full raw body to analytics, keyed
                        // by the stored phone number.
                        Analytics.Client.Track(Settings.MobilePhone, "Response of WS " + Constants.getSelectedCareTask, new Properties() { { "User Email", Settings.Email }, { "Response Message", Json.ResponseMessage }, { "Response Code", Json.ResponseCode }, { "Response Json", result } });

                        // Any code other than "102" leaves the rows untouched; only the indicator
                        // is hidden afterwards.
                        if (responseMessage.Equals("102"))
                        {
                            List<ClockInTaskModel> saveData = new List<ClockInTaskModel>();
                            // Throws if careLogList is null or empty. saveData and
                            // doneActivityName are filled in the same order, so one index
                            // addresses both.
                            for (var data = 0; data < Json.careLogList[0].activityList.Length; data++)
                            {
                                saveData.Add(Json.careLogList[0].activityList[data]);
                                doneActivityName.Add(Json.careLogList[0].activityList[data].activityName);
                                doneActivityStatus.Add(Json.careLogList[0].activityList[data].activityStatus);
                            }
                            // Each row's first child is the label holding the task name. IndexOf
                            // returns the first match, so if two activities share a name, both
                            // rows use the first record. For example, with names ["Bath","Meal"] a
                            // row reading "Meal" gets index 1 and saveData[1].
                            for (var loop = 0; loop < taskStack.Count; loop++)
                            {
                                StackLayout stackContainer = taskStack[loop];
                                Label StackContainerName = (Label)stackContainer.Children[0];

                                var checkIndex = doneActivityName.IndexOf(StackContainerName.Text);
                                if (checkIndex >= 0)
                                {
                                    // This relies on a fixed row layout. Child 1 is a stack whose
                                    // child 0 is a stack holding the first button, and whose child
                                    // 1 is a stack holding the second button at index 0; child 2
                                    // is the completed-by label. A row that does not fit this
                                    // layout throws InvalidCastException, which ends the loop for
                                    // all later rows.
                                    var stackParentAA = (StackLayout)stackContainer.Children[1];
                                    var mainStack = (StackLayout)stackParentAA.Children[0];
                                    if (!string.IsNullOrWhiteSpace(saveData[checkIndex].taskCompleteBy))
                                    {
                                        var taskComBy = (Label)stackContainer.Children[2];
                                        taskComBy.Text = "Completed By: " + saveData[checkIndex].taskCompleteBy;
                                    }

                                    var aa = (Button)mainStack.Children[0];
                                    var aa1 = (Button)((StackLayout)stackParentAA.Children[1]).Children[0];
                                    // Both buttons are bound to the matched record whatever its
                                    // status, so a later tap can read it.
                                    aa.BindingContext = saveData[checkIndex];
                                    aa1.BindingContext = saveData[checkIndex];

                                    // The comparison is ordinal and case-sensitive, so only the
                                    // exact status "yes" paints the first button green; any other
                                    // value takes the else branch.
                                    if (doneActivityStatus[checkIndex].Equals("yes"))
                                    {
                                        aa.BackgroundColor = Color.FromHex("#468705");
                                        aa.TextColor = Color.White;
                                        aa.BindingContext = saveData[checkIndex];
                                    }
                                    else
                                    {
                                        // Tasks named in PRN_Tasks are not highlighted orange-red
                                        // when their status is not "yes".
                                        var index2 = PRN_Tasks.IndexOf(StackContainerName.Text);
                                        if (index2 < 0)
                                        {
                                            aa1.BackgroundColor = Color.OrangeRed;
                                            aa1.TextColor = Color.White;
                                            aa1.BindingContext = saveData[checkIndex];
                                        }

                                    }

                                    // Builds a GetActivityTaskList from the same activity, using
                                    // checkIndex into activityList; this is valid because saveData
                                    // was filled in that order. It is then appended to
                                    // selectedTaskList. Blank fields are left unset. Any exception
                                    // here is swallowed, so the remaining rows are still
                                    // processed.
                                    if (doneActivityStatus.Count > 0)
                                    {
                                        try
                                        {
                                            GetActivityTaskList gettask = new GetActivityTaskList();
                                            if (!string.IsNullOrWhiteSpace(Json.careLogList[0].activityList[checkIndex].queId))
                                            {
                                                gettask.activityId = Json.careLogList[0].activityList[checkIndex].queId;
                                            }
                                            if (!string.IsNullOrWhiteSpace(Json.careLogList[0].activityList[checkIndex].activityStatus))
                                            {
                                                gettask.activityStatus = Json.careLogList[0].activityList[checkIndex].activityStatus;
                                            }
                                            // Unlike the other fields, the duration is copied even
                                            // when it is null or empty.
                                            gettask.activityDuration = Json.careLogList[0].activityList[checkIndex].activityDuration;

                                            if (!string.IsNullOrWhiteSpace(Json.careLogList[0].activityList[checkIndex].activityReason))
                                            {
                                                gettask.activityReason = Json.careLogList[0].activityList[checkIndex].activityReason;
                                            }
                                            if (!string.IsNullOrWhiteSpace(Json.careLogList[0].activityList[checkIndex].createdBy))
                                            {
                                                gettask.createdBy = Json.careLogList[0].activityList[checkIndex].createdBy;
                                            }

                                            selectedTaskList.Add(gettask);
                                        }
                                        catch (Exception)
                                        {

                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                else
                {
                    // The offline path reads stored tasks for the same appointment id. Only the
                    // first stored record's ListTaskYesNo is used.
                    var data = await dbOffline.GetSelectedTasks(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                    var res = data.ToList();
                    if (res.ToList().Count > 0)
                    {
                        var task = res.ToList()[0].ListTaskYesNo;
                        // Here selectedTaskList is replaced by the stored list rather than
                        // appended to, as the online path does.
                        selectedTaskList = task;
                        if (task.Count > 0)
                        {
                            List<GetActivityTaskList> taskList = new List<GetActivityTaskList>();
                            for (var loop = 0; loop < task.Count; loop++)
                            {
                                // Each activity id is resolved to its name with a separate awaited
                                // lookup, because rows are matched by name. taskList keeps the
                                // same order, so checkIndex addresses all three lists.
                                var name = await dbOffline.GetActivityTaskName(task[loop].activityId);
                                doneActivityName.Add(name);
                                doneActivityStatus.Add(task[loop].activityStatus);
                                taskList.Add(task[loop]);
                            }

                            for (var loop = 0; loop < taskStack.Count; loop++)
                            {
                                StackLayout stackContainer = taskStack[loop];
                                Label StackContainerName = (Label)stackContainer.Children[0];

                                var checkIndex = doneActivityName.IndexOf(StackContainerName.Text);
                                if (checkIndex >= 0)
                                {
                                    var stackParentAA = (StackLayout)stackContainer.Children[1];
                                    var mainStack = (StackLayout)stackParentAA.Children[0];
                                    if (!string.IsNullOrWhiteSpace(taskList[checkIndex].taskCompleteBy))
                                    {
                                        var taskComBy = (Label)stackContainer.Children[2];
                                        taskComBy.Text = "Completed By: " + taskList[checkIndex].taskCompleteBy;
                                    }

                                    // In this branch a button gets a binding context only when it
                                    // is coloured. The first button is bound for "yes", the second
                                    // for other statuses on tasks not in PRN_Tasks.
                                    var aa = (Button)mainStack.Children[0];
                                    if (doneActivityStatus[checkIndex].Equals("yes"))
                                    {
                                        aa.BackgroundColor = Color.FromHex("#468705");
                                        aa.TextColor = Color.White;
                                        aa.BindingContext = taskList[checkIndex];
                                    }
                                    else
                                    {
                                        var index = PRN_Tasks.IndexOf(StackContainerName.Text);
                                        if (index < 0)
                                        {

                                            var aa1 = (Button)((StackLayout)stackParentAA.Children[1]).Children[0];
                                            aa1.BackgroundColor = Color.OrangeRed;
                                            aa1.TextColor = Color.White;
                                            aa1.BindingContext = taskList[checkIndex];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The indicator is reached here on both paths, including when the response code is
                // not "102" or no stored tasks exist.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Rows styled before the exception keep their colours; only the indicator is reset
                // before the exception is logged.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                //Segment Log
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "ToDo_Well" } });
            }
        }


    }
}
