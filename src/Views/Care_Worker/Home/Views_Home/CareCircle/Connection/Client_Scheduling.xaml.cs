/*
 * Loads one calendar month of a client's appointments from a web service, shows them as colored
 * entries in a month schedule, and posts new shifts entered in an add form. The month window lives
 * in currentMonthStartDate and currentMonthEndDate. Paging the schedule moves that window by one
 * month and reloads it, and so do the page appearing and a successful save. Each load clears and
 * refills two lists in step, the schedule's appointment collection and monthShifts, so a tapped
 * appointment's index picks its source shift for the options page. A version counter lets only the
 * newest of overlapping loads apply its result and hide the busy overlay.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Client_Scheduling : ContentPage
    {
        /// <summary>
        /// Client identifier passed in by the caller; it is sent as careClientUUID on every load
        /// and save and handed to the shift options page.
        /// </summary>
        string strConnectionId = "";
        /// <summary>
        /// Data source of the schedule; entry i is built from monthShifts[i], so both lists must be
        /// cleared and filled together.
        /// </summary>
        ScheduleAppointmentCollection appointmentCollection =
            new ScheduleAppointmentCollection();

        bool firstLoadTime = true;
        /// <summary>
        /// Incremented at the start of each load; a load whose number no longer matches when its
        /// response arrives discards that response.
        /// </summary>
        int loadVersion = 0;
        /// <summary>
        /// First and last day of the month being shown; formatted as MM-dd-yyyy, they bound each
        /// appointment request.
        /// </summary>
        DateTime currentMonthStartDate;
        DateTime currentMonthEndDate;
        /// <summary>
        /// Sorted shifts of the loaded month, in the same order as appointmentCollection.
        /// </summary>
        List<CareClientAppointment> monthShifts =
            new List<CareClientAppointment>();
        /// <summary>
        /// Wires the paging and tap handlers and sets the month window to the month holding the
        /// current local date; the first load happens in OnAppearing.
        /// </summary>
        public Client_Scheduling(string strConnectionId)
        {
            this.strConnectionId = strConnectionId;
            InitializeComponent();
            schedule.VisibleDatesChangedEvent +=
                new EventHandler<VisibleDatesChangedEventArgs>
                    (Schedule_VisibleDatesChangedEvent);

            schedule.MonthInlineAppointmentTapped +=
                new EventHandler<MonthInlineAppointmentTappedEventArgs>
                    (Schedule_MonthInlineAppointmentTapped);
            this.schedule.HeaderHeight = 0;
            DateTime currentDateTime = DateTime.Now;

            var startDate = new DateTime(currentDateTime.Year,
                currentDateTime.Month, 1);
            // Going to the first of the next month and back one day gives this month's last day,
            // e.g. day 30 for a 30-day month, or day 29 in a leap-year February.
            var endDate = startDate.AddMonths(1).AddDays(-1);

            this.currentMonthStartDate = startDate;
            this.currentMonthEndDate = endDate;
        }

        /// <summary>
        /// Opens the options page for the tapped shift unless that shift is completed.
        /// </summary>
        private void Schedule_MonthInlineAppointmentTapped(object sender,
            MonthInlineAppointmentTappedEventArgs e)
        {
            try
            {
                ScheduleAppointment appointment =
                    e.Appointment as ScheduleAppointment;
                // Green is the color given to shifts with status Complete, so those don't open the
                // options page.
                if (appointment.Color == Color.Green)
                    return;
                // The position in the appointment collection is the position in monthShifts
                // because both come from the same sorted list; an appointment not in the
                // collection gives -1, and the resulting indexing exception is caught and written
                // to the console.
                var index =
                    appointmentCollection.IndexOf(appointment);
                Navigation.PushAsync(
                    new CareClientShifts.ShiftOptions(
                        monthShifts[index],strConnectionId));
            }
            catch (Exception err)
            {
                Console.WriteLine(err);

            }
        }

        /// <summary>
        /// Lets the first visible-dates change only set the month label, since the month window
        /// already holds the current month.
        /// </summary>
        bool isFirstTime = true;
        /// <summary>
        /// Moves the month window by one month when the schedule's visible dates change, then
        /// reloads that month.
        /// </summary>
        private async void
            Schedule_VisibleDatesChangedEvent(object sender,
                VisibleDatesChangedEventArgs e)
        {
            try
            {
                if (!isFirstTime)
                {
                    var visibleDatesList = e.visibleDates;
                    bool isMonthInside = false;
                    // First day of the month after the current one; finding it among the visible
                    // dates marks a move forward.
                    var nextMonthStartDatestr =
                        currentMonthStartDate.AddMonths(1);
                    // Only day and month are compared, not year; with a window starting on the
                    // first of one month, a view that lists the first of the following month
                    // counts as forward.
                    for (int i = 0; i < visibleDatesList.Count; i++)
                    {
                        if (visibleDatesList[i].Day ==
                            nextMonthStartDatestr.Day)
                        {
                            if (visibleDatesList[i].Month ==
                                nextMonthStartDatestr.Month)
                            {
                                isMonthInside = true;
                                break;
                            }
                        }
                    }
                    
                    // Advances the window and label, then clears both lists before loading,
                    // because the load only appends to them.
                    if(isMonthInside == true)
                    {

                        currentMonthStartDate =
                            currentMonthStartDate.AddMonths(1);

                        Month_Button.Text =
                            currentMonthStartDate.ToString("MMMM yyyy");
                        
                        // The end is derived again from the new start, so months of 28, 29, 30 or
                        // 31 days each get their true last day.
                        currentMonthEndDate = currentMonthStartDate.AddMonths(1).AddDays(-1);

                        appointmentCollection.Clear();
                        monthShifts.Clear();
                        await CallGetAppointmentsForClients(
                            currentMonthStartDate.ToString("MM-dd-yyyy"),
                            currentMonthEndDate.ToString("MM-dd-yyyy"));
                    }
                    else
                    {

                        // Any view that lacks that day, however far it has moved, shifts the
                        // window back exactly one month.
                        currentMonthStartDate =
                            currentMonthStartDate.AddMonths(-1);

                        Month_Button.Text =
                            currentMonthStartDate.ToString("MMMM yyyy");
                        
                        currentMonthEndDate = currentMonthStartDate.AddMonths(1).AddDays(-1);

                        appointmentCollection.Clear();
                        monthShifts.Clear();
                        await CallGetAppointmentsForClients(
                            currentMonthStartDate.ToString("MM-dd-yyyy"),
                            currentMonthEndDate.ToString("MM-dd-yyyy"));
                        
                    }
                }
                else
                {
                    // Only the label is set here; no load is started, as OnAppearing already loads
                    // the current month.
                    isFirstTime = false;
                    Month_Button.Text =
                        currentMonthStartDate.ToString("MMMM yyyy");
                }
            }
            catch (Exception err)
            {
                // Errors from paging are only written to the console.
                Console.WriteLine(
                    "Exception Occurred Line 78(Home_Page Details):" +
                    err.StackTrace);
            }
        }

        /// <summary>
        /// Parameterless constructor: no event handlers are wired, strConnectionId stays empty and
        /// both month fields keep DateTime's default value.
        /// </summary>
        public Client_Scheduling()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reloads the current month each time the page appears, including on return from a pushed
        /// page such as the shift options.
        /// </summary>
        protected override void OnAppearing()
        {
            appointmentCollection.Clear();
            monthShifts.Clear();
            // The load isn't awaited, so this method returns while the request runs; loadVersion
            // keeps an earlier, slower load from overwriting a later one.
            CallGetAppointmentsForClients(currentMonthStartDate.ToString("MM-dd-yyyy"),
                currentMonthEndDate.ToString("MM-dd-yyyy"));
        }

        /// <summary>
        /// Validates the add form, builds the request body and hands it to SaveShift; each failed
        /// check shows an alert, focuses the offending picker and stops.
        /// </summary>
        public async void BtnSave_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (start_Date.Date > end_Date.Date)
                {
                    await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_clientscheduling_valid_1,
                        Garsania.Resources.AppResources.alert_ok);
                    end_Date.Focus();
                    return;
                }

                // On the same day the start time must not be later than the end time; equal times
                // pass.
                if (start_Date.Date.Equals(end_Date.Date))
                {
                    if (start_Time.Time > end_Time.Time)
                    {
                        await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_clientscheduling_valid_2,
                            Garsania.Resources.AppResources.alert_ok);
                        end_Time.Focus();
                        return;
                    }
                }
                else
                {
                    // Across days the end date must be exactly the day after the start, so a shift
                    // runs at most overnight into the next day; an end two days after the start is
                    // rejected.
                    if (start_Date.Date.AddDays(1) != end_Date.Date)
                    {
                        await DisplayAlert(Garsania.Resources.AppResources.alert_message,
                            Garsania.Resources.AppResources.alert_clientscheduling_valid_3,
                            Garsania.Resources.AppResources.alert_ok);
                        end_Date.Focus();
                        return;
                    }
                }

                if (isRecurring.IsChecked)
                {
                    var diff = repeatUntil.Date.Subtract(start_Date.Date);
                    // A recurrence ending up to 180 days after the start date passes; 181 days or
                    // more is rejected.
                    if (diff.TotalDays > 180)
                    {
                        await DisplayAlert(Garsania.Resources.AppResources.alert_message,
                            Garsania.Resources.AppResources.alert_clientscheduling_valid_4,
                            Garsania.Resources.AppResources.alert_ok);
                        repeatUntil.Focus();
                        return;
                    }
                }


                // Both dates go through MM-dd-yyyy text, are parsed back with the invariant
                // culture and formatted again, giving the month-day-year strings the service
                // receives.
                var sDate = DateTime.Parse(start_Date.Date.ToString("MM-dd-yyyy"), CultureInfo.InvariantCulture);
                string startDate = sDate.ToString("MM-dd-yyyy");

                var eDate = DateTime.Parse(end_Date.Date.ToString("MM-dd-yyyy"), CultureInfo.InvariantCulture);
                string endDate = eDate.ToString("MM-dd-yyyy");


                // A TimeSpan's default text, such as 14:30:00, parses as that time on the current
                // day; HH:mm then yields 24-hour hours and minutes, here 14:30, dropping seconds.
                var startTime = DateTime.Parse(start_Time.Time.ToString());
                string startTimeStr = startTime.ToString("HH:mm");


                var endTime = DateTime.Parse(end_Time.Time.ToString());
                string endTimeStr = endTime.ToString("HH:mm");


                JObject jsonData = new JObject();

                // Session token, worker identifier and client identifier head the body, as in the
                // load request.
                jsonData.Add("jwtToken", LocalDB.Settings.SessionId);
                jsonData.Add("caregiverUUID", LocalDB.Settings.EmployeUUID);
                jsonData.Add("careClientUUID", strConnectionId);

                jsonData.Add("startDate", startDate);

                jsonData.Add("startTime", startTimeStr);

                jsonData.Add("endDate", endDate);

                jsonData.Add("endTime", endTimeStr);

                // repeatUntil is sent only for recurring shifts; without it the request describes
                // a single shift.
                if (isRecurring.IsChecked)
                {
                    jsonData.Add("repeatUntil", repeatUntil.Date.ToString("MM-dd-yyyy"));
                }

                // notes is always present; blank or whitespace-only text is sent as an empty
                // string.
                if (!string.IsNullOrWhiteSpace(edtr_Notes.Text))
                {
                    jsonData.Add("notes", edtr_Notes.Text);
                }
                else
                {
                    jsonData.Add("notes", "");
                }

                await SaveShift(jsonData);
            }
            catch (Exception err)
            {
                // Errors go to the analytics exception log, not to the user.
                Utils.Segment_Analytics.Segment_Exception(err.Message,
                    err.StackTrace, "BtnSave_Clicked(object sender, EventArgs e)", "Client_Scheduling");
            }
        }

        /// <summary>
        /// Posts the new shift and reports the result in an alert; on any 2xx status it also
        /// reloads the month and closes the add form.
        /// </summary>
        async Task SaveShift(JObject jsonData)
        {
            overlay.IsVisible = true;
            try
            {
                using (HttpClient cl = new HttpClient())
                {
                    string mediaType = "application/json";
                    string reqJSON = JsonConvert.SerializeObject(jsonData);
                    // The logged copy leaves out jwtToken, so the session token isn't written to
                    // the webservice log.
                    JObject loggedData = (JObject)jsonData.DeepClone();
                    loggedData.Remove("jwtToken");
                    HttpResponseMessage request = await cl.PostAsync(
                        Data.Constants.baseUrl +
                        Data.Constants.addAppointment,
                        new StringContent(reqJSON,
                            Encoding.UTF8,
                            mediaType));
                    string responseStr = await request.Content
                        .ReadAsStringAsync();
                    Utils.Segment_Analytics.Segment_Webservice(Data.Constants.addAppointment,
                        request.StatusCode + "", responseStr, JsonConvert.SerializeObject(loggedData));
                    // Any 2xx status lands here, and the body is read as an add-shift response.
                    if (request.IsSuccessStatusCode)
                    {

                        JsonResponse_AddShift responseMessage =
                            JsonConvert.DeserializeObject<JsonResponse_AddShift>(responseStr);

                        // Sends the service's response code and message to analytics, keyed by the
                        // stored mobile phone setting.
                        Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Response",
                            new Segment.Model.Properties()
                            {
                                {"Response Code ", responseMessage.responseCode},
                                {"Response Message ", responseMessage.responseMessage},
                                {"Response WS ", Data.Constants.addAppointment}
                            });
                        
                        // Only 200 counts as a clean add. Any other 2xx code is shown as a clash,
                        // with the startDate of each entry in the response list joined by commas
                        // into the message, so two clashing shifts list their two start dates.
                        if (request.StatusCode == HttpStatusCode.OK)
                        {
                        
                            await DisplayAlert(Garsania.Resources.AppResources.alert_message,
                                Garsania.Resources.AppResources.alert_clientscheduling_addSuccess,
                                Garsania.Resources.AppResources.alert_ok);

                        }
                        else
                        {
                            var startdateOfUnavailShifts = responseMessage.list.ToList();
                            var shiftTimes = string.Join(", ",
                                startdateOfUnavailShifts.Select(i => i.startDate)
                            );


                            await DisplayAlert(Garsania.Resources.AppResources.alert_error
                                               , Garsania.Resources.AppResources.alert_clientscheduling_busy_1 + " " + shiftTimes 
                                               + " " +Garsania.Resources.AppResources.alert_clientscheduling_busy_2,
                                               Garsania.Resources.AppResources.alert_ok);
                        }

                        // Both lists are cleared before reloading because the load appends; the
                        // reload isn't awaited.
                        appointmentCollection.Clear();
                        monthShifts.Clear();
                        CallGetAppointmentsForClients(
                            currentMonthStartDate.ToString("MM-dd-yyyy"),
                            currentMonthEndDate.ToString("MM-dd-yyyy"));
                        // The add form closes only on a 2xx response; on error statuses it stays
                        // open with its values.
                        overlayAdd.IsVisible = false;
                        overlay.IsVisible = false;


                    }
                    else if (request.StatusCode ==
                             HttpStatusCode.InternalServerError)
                    {
                        // 500, 400, 404 and any unlisted status show the same send-failure
                        // message; 409, 403 and 401 each get their own message.
                        overlay.IsVisible = false;
                        await DisplayAlert(Garsania.Resources.AppResources.alert_error,
                            Garsania.Resources.AppResources.alert_invite_sentFail,
                            Garsania.Resources.AppResources.alert_ok);
                    }
                    else if (request.StatusCode == HttpStatusCode.Conflict)
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert(Garsania.Resources.AppResources.alert_alert,
                            Garsania.Resources.AppResources.alert_clientscheduling_busy,
                            Garsania.Resources.AppResources.alert_ok);
                    }
                    else if (request.StatusCode == HttpStatusCode.BadRequest)
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert(Garsania.Resources.AppResources.alert_error,
                            Garsania.Resources.AppResources.alert_invite_sentFail,
                            Garsania.Resources.AppResources.alert_ok);
                    }
                    else if (request.StatusCode == HttpStatusCode.Forbidden)
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert(Garsania.Resources.AppResources.alert_error,
                            Garsania.Resources.AppResources.alert_shiftoptions_noTaskError,
                            Garsania.Resources.AppResources.alert_ok);
                    }
                    else if (request.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert(Garsania.Resources.AppResources.alert_error,
                            Garsania.Resources.AppResources.alert_shiftoptions_TaskApproveError,
                            Garsania.Resources.AppResources.alert_ok);
                    }
                    else if (request.StatusCode == HttpStatusCode.NotFound)
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert(Garsania.Resources.AppResources.alert_error,
                            Garsania.Resources.AppResources.alert_invite_sentFail,
                            Garsania.Resources.AppResources.alert_ok);
                    }
                    else
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert(Garsania.Resources.AppResources.alert_error,
                            Garsania.Resources.AppResources.alert_invite_sentFail,
                            Garsania.Resources.AppResources.alert_ok);
                    }
                }
            }
            catch (Exception err)
            {
                // A thrown request or parse error hides the overlay and is logged to analytics
                // without an alert.
                overlay.IsVisible = false;
                Utils.Segment_Analytics.Segment_Exception(err.Message,
                    err.StackTrace, "SaveShift(JObject jsonData)", "Client_Scheduling");
            }
        }

        /// <summary>
        /// Shows the add form overlay; Cancel_Clicked hides it again without sending anything.
        /// </summary>
        void Image_Edit_Tapped(object sender, EventArgs e)
        {
            overlayAdd.IsVisible = true;
        }

        void Cancel_Clicked(object sender, EventArgs e)
        {
            overlayAdd.IsVisible = false;
        }

        /// <summary>
        /// Requests shifts between two MM-dd-yyyy dates, turns each into a colored schedule
        /// appointment and replaces monthShifts with the same sorted list. It appends to
        /// appointmentCollection without clearing it, so callers clear both lists first.
        /// </summary>
        async Task CallGetAppointmentsForClients(string sDates,
            string eDates)
        {
            // Taking the new number before any await lets any later call supersede this one.
            int loadId = ++loadVersion;
            overlay.IsVisible = true;

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    JObject jsonData = new JObject();

                    jsonData.Add("jwtToken", LocalDB.Settings.SessionId);
                    jsonData.Add("caregiverUUID", LocalDB.Settings.EmployeUUID);
                    jsonData.Add("careClientUUID", strConnectionId);

                    jsonData.Add("startDate", sDates);
                    jsonData.Add("endDate", eDates);

                    JObject loggedData = (JObject)jsonData.DeepClone();
                    loggedData.Remove("jwtToken");
                    var strJSON = JsonConvert.SerializeObject(loggedData);

                    // The posted body is the full object including the token; only the logged
                    // string omits it.
                    HttpResponseMessage response =
                        await client.PostAsync(
                            Data.Constants.baseUrl +
                            Data.Constants.getCareClientAppointment,
                            new StringContent(jsonData.ToString(),
                                Encoding.UTF8,
                                "application/json"));

                    HttpContent stream =
                        response.Content;

                    string strJsonData =
                        await stream.ReadAsStringAsync();

                    // A newer load has started since this one, so its result is dropped.
                    if (loadId != loadVersion)
                        return;

                    Utils.Segment_Analytics.Segment_Webservice(Data.Constants.getCareClientAppointment, response.StatusCode + "",strJsonData, strJSON);
                    
                    // The body is parsed before the status is checked, so a body that isn't valid
                    // JSON, success or not, ends in the catch block.
                    JsonResponse_GetCareClientAppointment dataObjects =
                        JsonConvert
                            .DeserializeObject<
                                JsonResponse_GetCareClientAppointment>(
                                strJsonData);

                    if (response.IsSuccessStatusCode)
                    {
                        // Sorting by start date, then start time, fixes the order used by both the
                        // schedule and monthShifts, which the tap handler relies on.
                        dataObjects.list = dataObjects.list.OrderBy(o => o.StartDate)
                            .ThenBy
                            (o => o.startTime).ToArray();
                        foreach (var appdata in dataObjects.list)
                        {
                            // Date and time text are joined with a space and parsed with the
                            // current culture.
                            var startDateTime = DateTime.Parse(appdata.StartDate + " " + appdata.startTime);
                            var endDateTime = DateTime.Parse(appdata.EndDate + " " + appdata.EndTime);

                            ScheduleAppointment appointment =
                                new ScheduleAppointment();
                            var applicationstartTime = startDateTime;
                            var applicationendTime = endDateTime;

                            appointment.StartTime = applicationstartTime;
                            appointment.EndTime = applicationendTime;
                            // Blue is the default, and it stays for an empty status and for
                            // Cancel.
                            appointment.Color = Color.Blue;

                            if (!string.IsNullOrWhiteSpace(appdata.Status))
                            {

                                // Complete is green, which also blocks tapping; other statuses are
                                // blue if the shift's end date is today or later and gray if it
                                // ended before today.
                                if (appdata.Status.Equals("Complete"))
                                {
                                    appointment.Color = Color.Green;
                                }
                                else if (!appdata.Status.Equals("Cancel"))
                                {
                                    DateTime endDTime = DateTime.Parse(appdata.EndDate);
                                    var curdate = DateTime.Now;
                                    // Formatting now as yyyy/MM/dd and parsing it back gives today
                                    // at midnight, so a shift whose end date is today compares as
                                    // not earlier and stays blue, while one that ended yesterday
                                    // turns gray.
                                    var recentDate = DateTime.Parse(curdate.ToString("yyyy/MM/dd"));

                                    if (endDTime >= recentDate)
                                    {
                                        appointment.Color = Color.Blue;
                                    }
                                    else
                                    {
                                        appointment.Color = Color.Gray;
                                    }
                                }
                            }

                            appointment.Subject = "Status: " + appdata.Status;
                            appointment.MinHeight = 200;
                            appointmentCollection.Add(appointment);
                        }

                        // The data source is assigned after the loop so the whole month is shown
                        // at once; monthShifts is then set so index i in both lists refers to the
                        // same shift.
                        this.schedule.DataSource = appointmentCollection;
                        this.monthShifts = dataObjects.list.ToList();
                    }
                    else
                    {
                        // A non-success status shows a not-found message naming the month taken
                        // from the label.
                        await DisplayAlert(Garsania.Resources.AppResources.alert_message,
                            Garsania.Resources.AppResources.alert_clientscheduling_notfound1+" "+ Month_Button.Text,
                            Garsania.Resources.AppResources.alert_ok);
                    }
                }
            }
            catch (Exception err)
            {
                // Exceptions are logged under the CalendarPage label.
                Utils.Segment_Analytics.Segment_Exception(err.Message,
                    err.StackTrace, "CallGetAppointmentsForClients(string sDates, string eDates)", "CalendarPage");
            }

            // Reached after success, failure or an exception, but not by a superseded load, which
            // returned earlier and leaves the overlay to the newest load.
            firstLoadTime = false;
            overlay.IsVisible = false;
        }
    }
}
