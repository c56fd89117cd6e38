/*
 * Loads and saves the free-text notes for one shift, chosen by its index in
 * Shift_Summaries.shiftDetails_List. Building the page starts GetNotesService, which fills the
 * notes editor. When the device has internet access it posts the appointment and login identifiers
 * as JSON and reads the first returned appointment's Comments. Otherwise it reads the first
 * locally stored miles/expenses record. The save button checks that the text is not blank and then
 * runs AddNotesService, which either posts form data to one of two endpoints, chosen by
 * Options_Screen.isFacilityShift, or stores a local record after checking that at least one
 * required task exists. Both services send any exception to analytics tracking.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.ToDo_Well;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShiftNotesView : ContentPage
    {
        /// <summary>
        /// Position in the shared Shift_Summaries.shiftDetails_List. Every service call reads
        /// appointmentId, loginUUID or caregiverUUID from that entry, so it must be a valid index
        /// when the page is built.
        /// </summary>
        int indexValue;

        /// <summary>
        /// Stays empty when the one-argument constructor is used. It only takes part as the
        /// facilityId form field and the offline client lookup key, and both are reached only when
        /// Options_Screen.isFacilityShift is true.
        /// </summary>
        string facShiftId = "";

        DBConnection dbOffline;
        /// <summary>
        /// InitializeComponent must run before GetNotesService because that method writes to
        /// inputNotes and indicatorLayout. The returned task is not awaited, so the page can appear
        /// before the notes arrive.
        /// </summary>
        public ShiftNotesView(int indexValue)
        {
            this.indexValue = indexValue;
            InitializeComponent();
            this.dbOffline = DBConnection.DefaultManager;
            GetNotesService();
        }
        /// <summary>
        /// Same start-up as the other constructor, but also keeps the facility shift id for
        /// facility saves.
        /// </summary>
        public ShiftNotesView(int indexValue, string facShiftId)
        {
            this.indexValue = indexValue;
            this.facShiftId = facShiftId;
            InitializeComponent();
            this.dbOffline = DBConnection.DefaultManager;
            GetNotesService();
        }

        private void btnSave_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Whitespace-only input such as "   " counts as empty, so it gets the alert and no
                // network or database work is done.
                if (string.IsNullOrWhiteSpace(inputNotes.Text))
                {
                    DisplayAlert(Garsania.Resources.AppResources.alert_alert, "Please enter notes", Garsania.Resources.AppResources.alert_ok);
                }
                else
                {
                    // AddNotesService is started without awaiting. Its exceptions end up in its
                    // own catch block, not in the one here.
                    AddNotesService();
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties()
               .Add("Exception ", ex.StackTrace)
               .Add("Exception Message ", ex.Message)
               .Add("Exception Class ", "ShiftNotesView/btnSave_Clicked"));
            }
        }

        /// <summary>
        /// Fills inputNotes with previously saved comments. If there are no comments, the editor
        /// text is left as it was.
        /// </summary>
        async Task GetNotesService()
        {
            string reqJSON = "";
            try
            {
                // Only NetworkAccess.Internet counts as online. Every other access level,
                // including constrained internet, takes the local database path.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (var client = new HttpClient())
                    {
                        // The indicator stays visible during the request and is hidden either
                        // after the response or in the catch block.
                        indicatorLayout.IsVisible = true;
                        var postData = new JObject
                        {
                            {"appointmentId",  Shift_Summaries.shiftDetails_List[indexValue].appointmentId},
                            {"loginUUID",  Shift_Summaries.shiftDetails_List[indexValue].loginUUID},
                        };
                        reqJSON = JsonConvert.SerializeObject(postData);
                        var response = await client.PostAsync(Constants.baseUrl + "/Appointment/getServiceAndExpenses", new StringContent(reqJSON, Encoding.UTF8, "application/json"));
                        // The status code and request body are logged to analytics before the
                        // success check, so failed responses are recorded too.
                        Segment_Analytics.Segment_Webservice("/Appointment/getServiceAndExpenses", "", response.StatusCode.ToString() ?? "", reqJSON);
                        if (response.IsSuccessStatusCode)
                        {
                            var result = JsonConvert.DeserializeObject<ResponseShiftMilesExpensesModel>(await response.Content.ReadAsStringAsync());
                            // Only the first appointment entry is used. Blank Comments leave the
                            // editor unchanged rather than clearing it.
                            if (result.appointmentList != null && !string.IsNullOrWhiteSpace(result.appointmentList[0].Comments))
                            {
                                inputNotes.Text = result.appointmentList[0].Comments;
                            }
                        }
                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    // Offline, the notes come from the first stored miles/expenses record for this
                    // appointment, if there is one.
                    var listOthers = (await dbOffline.GetMilesExpenses(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                    if (listOthers.Count > 0 && !string.IsNullOrWhiteSpace(listOthers[0].Comments))
                    {
                        inputNotes.Text = listOthers[0].Comments;
                    }
                }
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties()
                .Add("Exception ", ex.StackTrace)
                .Add("Exception Message ", ex.Message)
                .Add("Exception Class ", "ShiftNotesView/GetNotesService")
                .Add("Exception WS ", "/Appointment/getServiceAndExpenses")
                .Add("Req", reqJSON));
            }
        }

        /// <summary>
        /// Saves the notes. Online, it posts form data and branches on the response code. Offline,
        /// it writes an OtherComments_Table row, but only if at least one required task exists.
        /// </summary>
        async Task AddNotesService()
        {
            string reqJSON = "";
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {

                    using (var client = new HttpClient())
                    {
                        // Expenses, miles, work-safe, reason and experience are sent as empty
                        // strings. Only comments and the stored corona-symptom setting carry data.
                        FormUrlEncodedContent values = new FormUrlEncodedContent(new[]
                        {
                        new KeyValuePair<string, string>("jwtToken",Settings.SessionId),
                        new KeyValuePair<string, string>("appointmentId",Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                        new KeyValuePair<string, string>("expenses","" ),
                        new KeyValuePair<string, string>("comments", inputNotes.Text),
                        new KeyValuePair<string, string>("workSafe",""),
                        new KeyValuePair<string, string>("miles", "" ),
                        new KeyValuePair<string, string>("isCoronaSymptoms",Settings.CoronaSymptoms),
                        new KeyValuePair<string, string>("reason", "" ),
                        new KeyValuePair<string, string>("caregiverShiftExperience", "" )
                    });

                        string taskSaveUrl = Constants.AddOtherTasks;
                        // Facility shifts replace both the URL and the payload. They send
                        // facilityId and caregiverUUID instead of appointmentId, and they drop
                        // isCoronaSymptoms.
                        if (Options_Screen.isFacilityShift)
                        {
                            taskSaveUrl = Constants.addFacilityMilesExpenses;
                            values = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("jwtToken",Settings.SessionId),
                        new KeyValuePair<string, string>("facilityId",facShiftId),
                        new KeyValuePair<string, string>("expenses",""),
                        new KeyValuePair<string, string>("comments", inputNotes.Text),
                        new KeyValuePair<string, string>("workSafe",""),
                        new KeyValuePair<string, string>("miles", "" ),
                        new KeyValuePair<string, string>("caregiverShiftExperience", "" ),
                        new KeyValuePair<string, string>("reason", "" ),
                        new KeyValuePair<string, string>("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID)
                    });
                        }
                        var response = await client.PostAsync(Constants.baseUrl + taskSaveUrl, values);
                        // A non-success HTTP status throws here. The catch block then shows the
                        // data-not-saved alert, and the response-code branches are skipped.
                        response.EnsureSuccessStatusCode();
                        string responseBody = await response.Content.ReadAsStringAsync();
                        OtherComments.JsonResponse responseString = JsonConvert.DeserializeObject<OtherComments.JsonResponse>(responseBody);
                        var responseCode = responseString.ResponseCode;
                        Segment_Analytics.Segment_Webservice(taskSaveUrl, responseString.ResponseCode, responseBody, inputNotes.Text);
                        actIndicator2.IsRunning = false;
                        actIndicator2.IsVisible = false;
                        indicatorLayout.IsVisible = false;
                        if (responseCode.Equals("102"))
                        {
                            await DisplayAlert(AppResources.alert_success, AppResources.alert_vitalswellness_saveSuccess, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                        else if (responseCode.Equals("104"))
                        {
                            // This alert and navigation are queued on the main thread and not
                            // awaited, so the method returns before they finish.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_atleast_onetaskRequire, AppResources.alert_ok);
                                await Navigation.PushAsync(new ToDo_Well(indexValue));
                            });
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_webServiceDown, AppResources.alert_ok);
                        }
                    }
                }
                else
                {
                    // Collects the tasks that count toward the at-least-one-task rule. It is only
                    // used for its Count.
                    List<ClockInTaskModel2> listTask = new List<ClockInTaskModel2>();
                    indicatorLayout.IsVisible = false;
                    if (Options_Screen.isFacilityShift)
                    {
                        // For a facility shift, tasks are gathered across every client of the
                        // facility shift who is treated as attending.
                        var clientsList = (await dbOffline.GetClientsList(facShiftId)).ToList();

                        foreach (var clients in clientsList)
                        {
                            // When a stored attendance record exists, its first entry overrides
                            // the client's IsAttend and AbsentReasons.
                            var clientsAttendance_Offline = await dbOffline.Get_Fac_CL_Attendance(clients.AppointmentId);
                            if (clientsAttendance_Offline.Count > 0)
                            {
                                clients.IsAttend = clientsAttendance_Offline[0].IsAttend;
                                clients.AbsentReasons = clientsAttendance_Offline[0].Reason;
                            }

                            // A client counts as attending unless IsAttend is exactly "no". Null,
                            // empty, "No" and "yes" all count as attending, because the comparison
                            // is case-sensitive.
                            bool isAttend = true;
                            if (string.IsNullOrWhiteSpace(clients.IsAttend))
                            {
                                isAttend = true;
                            }
                            else if (clients.IsAttend.Equals("no"))
                            {
                                isAttend = false;
                            }
                            else
                            {
                                isAttend = true;
                            }

                            if (isAttend)
                            {
                                var all_Task_List_View = await dbOffline.GetYesNoTasks(clients.AppointmentId);

                                for (int i = 0; i < all_Task_List_View.Count; i++)
                                {
                                    // A task counts only when Type is exactly "T" and Prn is
                                    // blank. For example, a "T" task with Prn "1" is skipped.
                                    if (all_Task_List_View[i].Type.Equals("T") && string.IsNullOrWhiteSpace(all_Task_List_View[i].Prn))
                                    {
                                        ClockInTaskModel2 task = new ClockInTaskModel2();
                                        task.questions = all_Task_List_View[i].Questions;
                                        task.queId = all_Task_List_View[i].QueId;
                                        listTask.Add(task);
                                    }
                                }
                            }
                        }

                        if (listTask.Count == 0)
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_atleast_onetaskRequire, AppResources.alert_ok);
                            await Navigation.PushAsync(new ToDo_Well(indexValue));
                            return;
                        }

                        // The local row is keyed by the shift's appointmentId, not facShiftId, and
                        // leaves the same fields empty as the online payload.
                        var otherComments_Offline = new OtherComments_Table
                        {
                            AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                            Expenses = "",
                            Comments = inputNotes.Text,
                            Miles = "",
                            WorkSafe = "",
                            Reason = "",
                            IsCoronaSymptoms = Settings.CoronaSymptoms,
                            HowsShift = ""
                        };
                        // After the local save there is no alert and the page stays open, unlike
                        // the online "102" path.
                        await dbOffline.AddMilesExpenses(otherComments_Offline);
                    }
                    else
                    {
                        // For a non-facility shift, the same task rule is checked against the
                        // single appointment's tasks.
                        var all_Task_List_View = await dbOffline.GetYesNoTasks(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                        for (int i = 0; i < all_Task_List_View.Count; i++)
                        {
                            if (all_Task_List_View[i].Type.Equals("T") && string.IsNullOrWhiteSpace(all_Task_List_View[i].Prn))
                            {
                                ClockInTaskModel2 task = new ClockInTaskModel2();
                                task.questions = all_Task_List_View[i].Questions;
                                task.queId = all_Task_List_View[i].QueId;
                                listTask.Add(task);
                            }
                        }

                        if (listTask.Count == 0)
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_atleast_onetaskRequire, AppResources.alert_ok);
                            await Navigation.PushAsync(new ToDo_Well(indexValue));
                            return;
                        }

                        var otherComments_Offline = new OtherComments_Table
                        {
                            AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                            Expenses = "",
                            Comments = inputNotes.Text,
                            Miles = "",
                            WorkSafe = "",
                            Reason = "",
                            IsCoronaSymptoms = Settings.CoronaSymptoms,
                            HowsShift = ""
                        };
                        // Same row shape as the facility branch, stored under the shift's
                        // appointmentId.
                        await dbOffline.AddMilesExpenses(otherComments_Offline);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached on an HTTP failure status, a parse failure, a missing response code or a
                // database error. It hides the indicator, logs the error and tells the user the
                // data was not saved.
                indicatorLayout.IsVisible = false;
                Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties()
                .Add("Exception ", ex.StackTrace)
                .Add("Exception Message ", ex.Message)
                .Add("Exception Class ", "ShiftNotesView/AddNotesService")
                .Add("Exception WS ", "/ShiftForNotes/addShiftProgressNotes")
                .Add("Req", reqJSON));
                await DisplayAlert(AppResources.alert_message, AppResources.Alert_DataNotSaved, AppResources.alert_ok);
            }
        }
    }
}
