using Garsania.Data;
using Garsania.Models;
using Garsania.Models.OtherModels;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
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
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class ToDo_Well : ContentPage
    {
        private void OnCancelButtonClicked(object sender, EventArgs args)
        {
            try
            {
                // Climbs from the button to its parent's parent and takes the first child as the
                // card stack, expecting a Grid at index 1; any other nesting makes a cast throw,
                // and the empty catch below ends the handler with no effect.
                StackLayout stk = (StackLayout)((StackLayout)((StackLayout)((Button)sender).Parent).Parent).Children[0];
                Grid grdComments = (Grid)stk.Children[1];
                // The list is cleared before refilling so reasons don't pile up over repeated
                // cancels; the facility option is added first, only for facility shifts.
                strRadioList.Clear();
                if (Options_Screen.isFacilityShift == true)
                {
                    strRadioList.Add("Client cancel facility shift");
                }
                strRadioList.Add("Client refused");
                strRadioList.Add("Done prior to shift started");
                strRadioList.Add("Family assisted with task");
                strRadioList.Add("Medical emergency");
                strRadioList.Add("Needed supplies to perform task");
                strRadioList.Add("No opportunity to assist ");
                strRadioList.Add("No transportation available");
                strRadioList.Add("Not due today");
                // Drops the old grid at index 1 and appends a fresh group; if the stack held only
                // those two children, the new group sits at index 1 again for the next cancel.
                stk.Children.RemoveAt(1);
                Grid strRadios = addElements.createRadioGroup(strRadioList, tappedRadio,"");
                strRadios.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                strRadios.Margin = 5;
                stk.Children.Add(strRadios);
                // Clearing strReason keeps an earlier selection from carrying into a later save.
                overlay.IsVisible = false;
                strReason = string.Empty;
            }
            catch (Exception e)
            {

            }
        }

      
        private void OnCancelTimeRecordClick(object sender, EventArgs e)
        {
            // Only hides the dialog; strStatus and the pending task are left as they were.
            overlay_taskYes.IsVisible = false;
        }

        private void OnSaveTimeRecordClick(object sender, EventArgs e)
        {
            // Status is set before validation, so it stays "yes" even when the unit-time check
            // returns early.
            overlay_taskYes.IsVisible = false;
            strStatus = "yes";

            try
            {
                // Whitespace-only input counts as empty; the alert is not awaited, so focus moves
                // to the entry while the alert is up.
                if (string.IsNullOrWhiteSpace(unitTime.Text))
                {
                    DisplayAlert(AppResources.alert_alert, AppResources.alert_todowell_unitTimeError, AppResources.alert_ok);
                    ((Entry)this.FindByName("unitTime")).Focus();
                    return;
                }
                // btnYesClicked must already be set when this runs, otherwise reading ClassId
                // throws and the catch below logs it.
                ToDo_Well_DoTask(btnYesClicked, btnYesClicked.ClassId);
            }
            catch (Exception ex)
            {
                // Failures are sent to Segment under the phone number with the class name rather
                // than shown to the user.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "ToDo_Well" } });
            }
        }

        /// <summary>
        /// async void because it is an event handler; SaveAllSelectedTask catches its own
        /// exceptions.
        /// </summary>
        async void btnTaskSave_Clicked(Object sender, EventArgs e)
        {
            await SaveAllSelectedTask(false);
        }

        /// <summary>
        /// Passing isVitals true suppresses every alert so a vitals save can reuse this silently;
        /// isSaved is reset here and not set back to true in this method.
        /// </summary>
        public async Task SaveAllSelectedTask(Boolean isVitals)
        {
            try
            {
                isSaved = false;
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;
                // With an empty list nothing is posted or stored, and the user is only warned.
                if (selectedTaskList.Count > 0)
                {
                    ReqJson_TaskYesNo objReqjson = new ReqJson_TaskYesNo();
                    objReqjson.activityList = selectedTaskList;
                    // All ids come from the shift at indexValue; an out-of-range index throws into
                    // the catch, which hides the indicator.
                    objReqjson.appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                    objReqjson.clientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation;
                    objReqjson.employeeId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                    objReqjson.clientIdentifier = "";
                    objReqjson.clientId = Shift_Summaries.shiftDetails_List[indexValue].uuid;
                    objReqjson.jwtToken = Settings.SessionId;

                    // Only full Internet access counts as online; any other NetworkAccess value
                    // takes the offline branch.
                    if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                    {
                        using (var client = new HttpClient())
                        {
                            var contentType = "application/json";

                            var reqJSON = JsonConvert.SerializeObject(objReqjson);
                            // The body is read before EnsureSuccessStatusCode, so a failing status
                            // throws into the catch, which means the IsSuccessStatusCode check
                            // below is true whenever it is reached.
                            var request = await client.PostAsync(Constants.baseUrl + Constants.addAllSelectedTask, new StringContent(reqJSON, Encoding.UTF8, contentType));
                            var response = await request.Content.ReadAsStringAsync();

                            request.EnsureSuccessStatusCode();

                            var responseObj = JsonConvert.DeserializeObject<JsonResponseTask>(response);
                            string responseCode = responseObj.responseCode;
                            // The token is masked as "***" in the logged request; with an empty
                            // token Replace would throw on an empty search string, so the raw JSON
                            // is logged.
                            Segment.Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties() { { "Response Code ", responseObj.responseCode }, { "Response Message ", responseObj.responseMessage }, { "Response WS ", Constants.addAllSelectedTask }, { "Response Json", responseObj }, { "Request Json", String.IsNullOrEmpty(objReqjson.jwtToken) ? reqJSON : reqJSON.Replace(objReqjson.jwtToken, "***") } });
                            if (request.IsSuccessStatusCode)
                            {
                                // Both branches show the same success alert, so "102" and other
                                // codes behave alike; a null responseCode would throw here and
                                // fall into the catch.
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
                        // Offline, the same shift ids, session id and activity list are stored
                        // through dbOffline, with empty notes and client identifier.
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

                // Hiding the indicator here covers the empty-list path as well as the branches
                // above.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;

            }
            catch (Exception ex)
            {
                // Hides the indicator so the page doesn't stay busy, and logs under the name
                // btnTaskSave_Clicked whichever caller ran the save.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Function ", "btnTaskSave_Clicked" } });
            }
        }

    }
}
