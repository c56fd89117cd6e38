/*
 * Records a care worker's Yes or No answer for one shift task and keeps it in selectedTaskList.
 * The tapped button's grandparent layout holds the Yes button in its first child and the No button
 * in its second, so the pair is recolored to show the chosen answer. An answer entry is then built
 * from the task id, the page's current strStatus, unitTime and strReason, and it replaces any
 * earlier answer for the same id. A task whose bound ClockInTaskModel names a creator can be
 * changed only by the caregiver of the shift at indexValue. Any failure is reported to Segment
 * analytics instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.Models.ResponseJSON;
using Garsania.Models.RequestJSON;
using Garsania.LocalDB.Tables;
using Garsania.Resources;
using Segment;
using Segment.Model;


namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class ToDo_Well : ContentPage
    {
        /// <summary>
        /// btn is the Yes or No button of one task row, and quesId is the activity id stored in the
        /// entry. The returned task completes after the list update, or after the alert when the
        /// change is refused.
        /// </summary>
        private async Task ToDo_Well_DoTask(Button btn, string quesId)
        {
            try
            {
                // These casts expect the button to sit in a StackLayout inside another
                // StackLayout. Any other layout throws InvalidCastException, which the outer catch
                // handles, and nothing is recorded.
                StackLayout mainLayout = (StackLayout)((StackLayout)btn.Parent).Parent;
                // The as cast gives null when the binding context is not a ClockInTaskModel, which
                // selects the first branch, where no owner check is made.
                ClockInTaskModel taskData = btn.BindingContext as ClockInTaskModel;


                if (taskData == null) /* Its user defined Scheduled Task */
                {
                    // The answer is chosen by comparing the button text with the localized Yes
                    // label, so any other text counts as No.
                    if (btn.Text.Equals(AppResources.btn_Yes))
                    {
                        btn.TextColor = Color.White;
                        btn.BackgroundColor = Color.FromHex("#468705");
                        try
                        {
                            // The lookup of the No button is wrapped so that a missing or
                            // differently shaped sibling only skips resetting its colors, and the
                            // answer is still recorded.
                            var btn1 = ((Button)((StackLayout)mainLayout.Children[1]).Children[0]);
                            btn1.TextColor = Color.OrangeRed;
                            btn1.BackgroundColor = Color.FromHex("#FFE7F4");
                        }
                        catch (Exception ex) { }
                    }
                    else
                    {
                        btn.TextColor = Color.White;
                        btn.BackgroundColor = Color.OrangeRed;
                        // This lookup of the Yes button is not wrapped. If it fails, the outer
                        // catch runs and the recording steps below are skipped.
                        var btn0 = ((Button)((StackLayout)mainLayout.Children[0]).Children[0]);
                        btn0.TextColor = Color.FromHex("#468705");
                        btn0.BackgroundColor = Color.FromHex("#def7c5");
                    }

                    GetActivityTaskList request_AddTask = new GetActivityTaskList();
                    request_AddTask.activityId = quesId;
                    // strStatus and strReason are page fields read as they stand, so they must be
                    // set before this call. The status does not come from which button was tapped.
                    request_AddTask.activityStatus = strStatus;
                    if (!string.IsNullOrWhiteSpace(unitTime.Text))
                    {
                        try
                        {
                            // Input that is not a number, or is out of range, such as "abc" or
                            // "99999999999", makes int.Parse throw. The error is swallowed and
                            // activityDuration keeps its default value on the new object.
                            request_AddTask.activityDuration = int.Parse(unitTime.Text);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    // A null or blank reason is sent as an empty string, so activityReason is
                    // never null.
                    if (!string.IsNullOrWhiteSpace(strReason))
                        request_AddTask.activityReason = strReason;
                    else
                        request_AddTask.activityReason = "";

                    /* Check if only those Tasks in PRN section that were defined as PRN else every Task present in PRN section is non PRN by default */
                    if (PRN_TasksQueID.IndexOf(quesId) >= 0)
                    {
                        // isPRN is set only when quesId is found in PRN_TasksQueID. Otherwise it
                        // keeps whatever value the new object starts with.
                        request_AddTask.isPRN = "yes";
                    }

                    // For example, if the list holds an entry for "12" answered Yes and No is then
                    // tapped on "12", that entry is removed and the new one is appended. The list
                    // keeps a single entry for "12", now at the end. Only the first match is
                    // removed.
                    List<GetActivityTaskList> res = selectedTaskList.Where(arg => arg.activityId.Equals(request_AddTask.activityId)).ToList();
                    if (res.Count > 0)
                    {
                        selectedTaskList.Remove(res[0]);
                    }
                    selectedTaskList.Add(request_AddTask);
                    // Both inputs are cleared after recording so that the next task answered does
                    // not inherit this task's duration or reason.
                    unitTime.Text = "";
                    strReason = string.Empty;
                }
                else
                {
                    // A task with a blank createdBy falls to the final branch and is recorded for
                    // anyone, like a user-defined task.
                    if (!string.IsNullOrWhiteSpace(taskData.createdBy))
                    {
                        // shiftDetails_List is indexed by this page's indexValue. An index out of
                        // range throws, the outer catch handles it, and nothing is recorded.
                        if (taskData.createdBy.Equals(Shift_Summaries.shiftDetails_List[this.indexValue].caregiverUUID))
                        {
                            if (btn.Text.Equals(AppResources.btn_Yes))
                            {
                                btn.TextColor = Color.White;
                                btn.BackgroundColor = Color.FromHex("#468705");
                                try
                                {
                                    var btn1 = ((Button)((StackLayout)mainLayout.Children[1]).Children[0]);
                                    btn1.TextColor = Color.OrangeRed;
                                    btn1.BackgroundColor = Color.FromHex("#FFE7F4");
                                }
                                catch (Exception ex) { }
                            }
                            else
                            {
                                btn.TextColor = Color.White;
                                btn.BackgroundColor = Color.OrangeRed;
                                var btn0 = ((Button)((StackLayout)mainLayout.Children[0]).Children[0]);
                                btn0.TextColor = Color.FromHex("#468705");
                                btn0.BackgroundColor = Color.FromHex("#def7c5");
                            }

                            GetActivityTaskList request_AddTask = new GetActivityTaskList();
                            request_AddTask.activityId = quesId;
                            request_AddTask.activityStatus = strStatus;
                            if (!string.IsNullOrWhiteSpace(unitTime.Text))
                            {
                                try
                                {
                                    request_AddTask.activityDuration = int.Parse(unitTime.Text);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(strReason))
                                request_AddTask.activityReason = strReason;
                            else
                                request_AddTask.activityReason = "";

                            /* Check if only those Tasks in PRN section that were defined as PRN else every Task present in PRN section is non PRN by default */
                            if (PRN_TasksQueID.IndexOf(quesId) >= 0)
                            {
                                request_AddTask.isPRN = "yes";
                            }

                            List<GetActivityTaskList> res = selectedTaskList.Where(arg => arg.activityId.Equals(request_AddTask.activityId)).ToList();
                            if (res.Count > 0)
                            {
                                selectedTaskList.Remove(res[0]);
                            }
                            selectedTaskList.Add(request_AddTask);
                            unitTime.Text = "";
                            strReason = string.Empty;
                        }
                        else
                        {
                            // A refused change leaves the button colors and selectedTaskList as
                            // they were.
                            await DisplayAlert(AppResources.alert_alert, "You can change your own task only", AppResources.alert_ok);
                        }
                    }
                    else
                    {
                        // These steps repeat the recoloring and recording of the owner branch
                        // without any creator check.
                        if (btn.Text.Equals(AppResources.btn_Yes))
                        {
                            btn.TextColor = Color.White;
                            btn.BackgroundColor = Color.FromHex("#468705");
                            try
                            {
                                var btn1 = ((Button)((StackLayout)mainLayout.Children[1]).Children[0]);
                                btn1.TextColor = Color.OrangeRed;
                                btn1.BackgroundColor = Color.FromHex("#FFE7F4");
                            }
                            catch (Exception ex) { }
                        }
                        else
                        {
                            btn.TextColor = Color.White;
                            btn.BackgroundColor = Color.OrangeRed;
                            var btn0 = ((Button)((StackLayout)mainLayout.Children[0]).Children[0]);
                            btn0.TextColor = Color.FromHex("#468705");
                            btn0.BackgroundColor = Color.FromHex("#def7c5");
                        }

                        GetActivityTaskList request_AddTask = new GetActivityTaskList();
                        request_AddTask.activityId = quesId;
                        request_AddTask.activityStatus = strStatus;
                        if (!string.IsNullOrWhiteSpace(unitTime.Text))
                        {
                            try
                            {
                                request_AddTask.activityDuration = int.Parse(unitTime.Text);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(strReason))
                            request_AddTask.activityReason = strReason;
                        else
                            request_AddTask.activityReason = "";

                        /* Check if only those Tasks in PRN section that were defined as PRN else every Task present in PRN section is non PRN by default */
                        if (PRN_TasksQueID.IndexOf(quesId) >= 0)
                        {
                            request_AddTask.isPRN = "yes";
                        }

                        List<GetActivityTaskList> res = selectedTaskList.Where(arg => arg.activityId.Equals(request_AddTask.activityId)).ToList();
                        if (res.Count > 0)
                        {
                            selectedTaskList.Remove(res[0]);
                        }
                        selectedTaskList.Add(request_AddTask);
                        unitTime.Text = "";
                        strReason = string.Empty;
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is tracked with the stored phone setting as the user id and the
                // stack trace, message and class name as properties. It is not rethrown, so the
                // caller carries on as if the tap succeeded.
                Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties()
                    {
                        { "Exception ", ex.StackTrace},
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "ToDo_Well" },
                    });
            }
        }
    }
}
