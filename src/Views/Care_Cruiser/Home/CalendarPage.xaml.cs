/*
 * Shows a month calendar of the selected client's appointments and keeps it in step with the month
 * being viewed. The constructors store the current month's first and last day. OnAppearing then
 * fetches appointments for that range, or first loads the client and agency list when none is held
 * and fetches from there. Swipes and arrow taps raise VisibleDatesChangedEvent, which moves the
 * stored range one month forward or back and fetches again. Each fetch rebuilds
 * appointmentCollection and the static monthly_appointments list from one sorted result and
 * colours each entry by status. Tapping a green entry opens a ratings page with that entry's
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Syncfusion.SfSchedule.XForms.SfSchedule;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Syncfusion.SfSchedule.XForms;
using Garsania.Data;
using Garsania.Models.ResponseJSON;
using Garsania.Views.Care_Cruiser.Home.Calendar;
using Garsania.LocalDB;
using Garsania.Utils;
using System.Net;

namespace Garsania.Views.Care_Cruiser.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarPage : ContentPage
    {
        /// <summary>
        /// Static, so it outlives the page and is shared by every instance. After a successful
        /// fetch it holds the month's appointments in the same sorted order used to fill
        /// appointmentCollection, so an index in one matches the same appointment in the other.
        /// </summary>
        public static List<ResponseJson_ClientAppointmentsModel> monthly_appointments = new List<ResponseJson_ClientAppointmentsModel>();
        /// <summary>
        /// Lets the first VisibleDatesChangedEvent, raised when the schedule first lays out, only
        /// set the month label without fetching or shifting the month.
        /// </summary>
        bool isFirstTime;
        /// <summary>
        /// First day of the month being viewed, sent as the request's fromDate.
        /// </summary>
        DateTime currentMonthStartDate;
        /// <summary>
        /// Last day of that month, inclusive, sent as toDate.
        /// </summary>
        DateTime currentMonthEndDate;
        private ScheduleAppointmentCollection appointmentCollection;
        /// <summary>
        /// True until the first fetch has finished, successfully or not.
        /// </summary>
        bool firstLoadTime;

        /// <summary>
        /// Needs the XAML to define schedule, overlay and Month_Button, since the handlers use them
        /// once InitializeComponent has run.
        /// </summary>
        public CalendarPage()
        {
            isFirstTime = true;
            appointmentCollection = new ScheduleAppointmentCollection();
            firstLoadTime = true;
            InitializeComponent();
            schedule.HeaderHeight = 0;
            schedule.VisibleDatesChangedEvent += Schedule_VisibleDatesChangedEvent;
            schedule.MonthInlineAppointmentTapped += Schedule_MonthInlineAppointmentTapped;
            DateTime today = DateTime.Now;
     
            // Despite its name this is the first day of the current month. Going forward one month
            // and back one day gives the last day: for a day in March, April 1 minus one day is
            // March 31.
            var previousMonth = new DateTime(today.Year, today.Month, 1);

            var nextMonth = previousMonth.AddMonths(1);
            var lastDayOfMonth = nextMonth.AddDays(-1);
            DateTime.Parse(previousMonth.ToString());
            previousMonth.ToString("MM-dd-yyyy");
            currentMonthStartDate = previousMonth;
            currentMonthEndDate = lastDayOfMonth;

            DateTime.Parse(lastDayOfMonth.ToString());
            lastDayOfMonth.ToString("MM-dd-yyyy");

            // The badge goes on the first toolbar item on Android and on the second on other
            // platforms. The count shown is Settings.badgeCount.
            if(Device.RuntimePlatform=="Android")
            {
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[0], Settings.badgeCount.ToString()??"", Color.Red, Color.White);
                }
            }
            else
            {
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
        }

        /// <summary>
        /// Does the same setup as the parameterless constructor but hides the back button on
        /// Android, and that must happen before InitializeComponent. The isNavigate value is never
        /// read.
        /// </summary>
        public CalendarPage(bool isNavigate)
        {
            isFirstTime = true;
            appointmentCollection = new ScheduleAppointmentCollection();
            firstLoadTime = true;
            if(Device.RuntimePlatform == "Android")
            {
                NavigationPage.SetHasBackButton(this, false);
            }
            InitializeComponent();

            schedule.HeaderHeight = 0;
            schedule.VisibleDatesChangedEvent += Schedule_VisibleDatesChangedEvent;
            schedule.MonthInlineAppointmentTapped += Schedule_MonthInlineAppointmentTapped;
            DateTime today = DateTime.Now;

            var previousMonth = new DateTime(today.Year, today.Month, 1);

            var nextMonth = previousMonth.AddMonths(1);

            var lastDayOfMonth = nextMonth.AddDays(-1);
            DateTime.Parse(previousMonth.ToString());
            previousMonth.ToString("MM-dd-yyyy");
            currentMonthStartDate = previousMonth;
            currentMonthEndDate = lastDayOfMonth;
            DateTime.Parse(lastDayOfMonth.ToString());
            lastDayOfMonth.ToString("MM-dd-yyyy");

            if (Device.RuntimePlatform == "Android")
            {
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            else
            {
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
        }

        /// <summary>
        /// Only green entries open ratings, and green is given only to appointments whose status is
        /// "Complete" and that are not open shifts.
        /// </summary>
        private void Schedule_MonthInlineAppointmentTapped(object sender, MonthInlineAppointmentTappedEventArgs e)
        {
            try
            {
                var appointment = e.Appointment as ScheduleAppointment;
                if (appointment.Color.Equals(Color.Green))
                {
                    // IndexOf finds the position in appointmentCollection, which is also the
                    // appointment's position in monthly_appointments because both lists are built
                    // in one pass.
                    int indexClicked = appointmentCollection.IndexOf(appointment);

                    Navigation.PushAsync(new CG_Ratings(indexClicked));
                }
            }
            catch (Exception ex)
            {
                // Covers a null or non-ScheduleAppointment tap target: the cast then gives null
                // and the Color access throws into this handler.
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Relies on each visible-dates change being a move of exactly one month.
        /// </summary>
        private async void Schedule_VisibleDatesChangedEvent(object sender, VisibleDatesChangedEventArgs e)
        {
            try
            {
                if (!isFirstTime)
                {
                    List<DateTime> visibleDates = e.visibleDates;
                    bool isNextMonth = false;
                    // Direction test: the view counts as moved forward only if some visible date
                    // has the same day and month as the first of the next month. From March 1, the
                    // comparison date is April 1, which appears when April is shown but not when
                    // February is.
                    DateTime nextMonthCompDate = currentMonthStartDate.AddMonths(1);
                    for (int i = 0; i < visibleDates.Count; i++)
                    {
                        if (visibleDates[i].Day == nextMonthCompDate.Day)
                        {
                            if (visibleDates[i].Month == nextMonthCompDate.Month)
                            {
                                isNextMonth = true;
                                break;
                            }
                        }
                    }

                    if (isNextMonth)
                    {
                        currentMonthStartDate = currentMonthStartDate.AddMonths(1);
                        Month_Button.Text = currentMonthStartDate.ToString("MMMM yyyy");
                        currentMonthEndDate = currentMonthStartDate.AddMonths(1).AddDays(-1);
                        appointmentCollection.Clear();
                        await CallGetAppointmentsForClients(currentMonthStartDate.ToString("MM-dd-yyyy"), currentMonthEndDate.ToString("MM-dd-yyyy"));
                    }
                    else
                    {
                        // Any change in which that date is not visible is treated as one month
                        // back, including a change that does not move the month.
                        currentMonthStartDate = currentMonthStartDate.AddMonths(-1);
                        Month_Button.Text = currentMonthStartDate.ToString("MMMM yyyy");
                        currentMonthEndDate = currentMonthStartDate.AddMonths(1).AddDays(-1);
                        appointmentCollection.Clear();
                        await CallGetAppointmentsForClients(currentMonthStartDate.ToString("MM-dd-yyyy"), currentMonthEndDate.ToString("MM-dd-yyyy"));
                    }
                }
                else
                {
                    // The first layout event only clears the flag and shows the month label;
                    // OnAppearing does the first fetch.
                    isFirstTime = false;
                    Month_Button.Text = currentMonthStartDate.ToString("MMMM yyyy");
                }
            }
            catch(Exception ex1)
            {
                // Failures are sent to analytics and the console, and the stored month stays as
                // already updated.
                Segment_Analytics.Segment_Exception(ex1.Message, ex1.StackTrace, "Schedule_VisibleDatesChangedEvent(object sender, VisibleDatesChangedEventArgs e)", "CalendarPage");
                Console.WriteLine("Exception Occurred Line 78(Home_Page Details):" + ex1.StackTrace);
            }
        }


        /// <summary>
        /// Takes fromDate and toDate as MM-dd-yyyy strings. It reads the client at
        /// Settings.indexOfClient in Cruiser_Home.agencyData, so that list must be loaded and the
        /// index valid. The overlay is hidden at the end even after an exception, because the try
        /// block ends before that line.
        /// </summary>
        async Task CallGetAppointmentsForClients(string sDates, string eDates)
        {
            overlay.IsVisible = true;
            if(firstLoadTime)
            {
                appointmentCollection.Clear();
            }
            try
            {
                using (var cl = new HttpClient())
                {
                    var contentType = "application/json";
                    JObject jo = new JObject();

                    jo.Add("uuid", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    jo.Add("fromDate", sDates);
                    jo.Add("toDate", eDates);
                    jo.Add("mobileNo", Settings.MobilePhone);
                    // A "caregiver" user type is sent as "independent"; every other value,
                    // including a different case, is sent as "agency".
                    if (Cruiser_Home.agencyData[Settings.indexOfClient].userType.Equals("caregiver"))
                    {
                        jo.Add("userType", "independent");
                    }
                    else
                    {
                        jo.Add("userType", "agency");
                    }
                    // The session id goes as the raw Authorization header value, with no scheme
                    // prefix.
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    // This serialized copy goes only to analytics; the request body is built
                    // separately from the same JObject.
                    string reqJSON = Newtonsoft.Json.JsonConvert.SerializeObject(jo);
                    var response = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getClientAppointmentsByDate, new StringContent(jo.ToString(), Encoding.UTF8, contentType));
                    if (response != null)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        ResponseJson_GetAppointmentByDate data = null;
                        // A body that isn't valid JSON leaves data null. The status code still
                        // decides the branch, so on a success status the data.list access below
                        // throws into the outer catch and the calendar stays empty.
                        try
                        {
                            data = JsonConvert.DeserializeObject<ResponseJson_GetAppointmentByDate>(result);
                        }
                        catch (JsonException)
                        {
                        }
                        string maina = data?.responseCode;

                        // Both lists are emptied before the status is checked, so after a failed
                        // request neither still shows the previous month.
                        monthly_appointments.Clear();

                        appointmentCollection.Clear();

                        Segment_Analytics.Segment_Webservice(Cruiser_Constants.getClientAppointmentsByDate, data?.responseCode, result, reqJSON);

                        if (response.IsSuccessStatusCode)
                        {
                            // Sorts as text by fromDate and then startTime, so the order is
                            // chronological only if the server sends them in a format that sorts
                            // that way.
                            data.list = data.list.OrderBy(o => o.fromDate).ThenBy(o => o.startTime).ToArray();
                            monthly_appointments = data.list.ToList();
                            foreach (var item in data.list)
                            {
                                string fromTime = item.startTime;
                                string endTime = item.endTime;
                                string fromDate = item.fromDate;
                                string toDate = item.toDate;
                                string caregiverName = item.caregiverName;
                                // Date and time are joined with a space and parsed in the device
                                // culture. One entry that fails to parse ends the loop in the
                                // outer catch and leaves the schedule with the entries added so
                                // far.
                                var startTimestamp = DateTime.Parse(item.fromDate + " " + item.startTime);
                                var endTimestamp = DateTime.Parse(item.toDate + " " + item.endTime);
                                TimeSpan.Parse(fromTime);
                                TimeSpan.Parse(endTime);

                               
                                var startDate11 = DateTime.Parse(fromDate);
                               
                                startDate11.ToString("dd");
                              
                                var dayss = DateTime.Parse(fromDate);
                            
                               
                                dayss.ToString("yyyy-MM-dd");
                               
                                var endDate = DateTime.Parse(toDate);
                              
                                
                                var today = DateTime.Now;
                                DateTime.Parse(today.ToString("yyyy-MM-dd"));
                                
                                var appointment = new ScheduleAppointment();
                                DateTime startTime = startTimestamp; DateTime endTimestampDateTime = endTimestamp;
                                
                                appointment.StartTime = startTime;
                                appointment.EndTime = endTimestampDateTime;
                                // Colour rules, in order: blue by default and for an empty status;
                                // green for "Complete"; for "Cancel", red if cancelBy is
                                // "Caregiver" and dark gray otherwise, including when cancelBy is
                                // empty.
                                appointment.Color = Color.Blue;
                                if (!string.IsNullOrWhiteSpace(item.status))
                                {
                                    if (item.status.Equals("Complete"))
                                    {
                                        appointment.Color = Color.Green;
                                    }
                                    else
                                    {
                                        if (item.status.Equals("Cancel"))
                                        {
                                            if (!string.IsNullOrWhiteSpace(item.cancelBy))
                                            {
                                                if (item.cancelBy.Equals("Caregiver"))
                                                {
                                                    appointment.Color = Color.Red;
                                                }
                                                else
                                                {
                                                    appointment.Color = Color.DarkGray;
                                                }
                                            }
                                            else
                                            {
                                                appointment.Color = Color.DarkGray;
                                            }
                                        }
                                        else
                                        {
                                            // Any other status is blue while toDate is today or
                                            // later and red once it has passed. For example, a
                                            // "Scheduled" entry whose toDate was yesterday shows
                                            // red.
                                            if (DateTime.Parse(item.toDate) >= DateTime.Parse(today.ToString("yyyy/MM/dd")))
                                            {
                                                appointment.Color = Color.Blue;
                                            }
                                            else
                                            {
                                                appointment.Color = Color.Red;
                                            }
                                        }
                                    }
                                }
                                // The subject is the caregiver name and, on a second line, the
                                // selected client's agency name.
                                appointment.Subject = item.caregiverName + "\nAgency: " + Cruiser_Home.agencyData[Settings.indexOfClient].companyName;
                                // A caregiver name containing "null, null" marks an unassigned
                                // shift. It is relabelled "Open Shift" and turned purple, which
                                // overrides any status colour, so a completed open shift cannot be
                                // tapped into ratings.
                                if (item.caregiverName.Contains("null, null"))
                                {
                                    appointment.Subject = "Open Shift" + "\nAgency: " + Cruiser_Home.agencyData[Settings.indexOfClient].companyName;
                                    appointment.Color = Color.MediumPurple;
                                }
                                appointmentCollection.Add(appointment);

                            }
                            // Sets the same collection instance as the data source each time;
                            // later Clear and Add calls change that instance.
                            this.schedule.DataSource = this.appointmentCollection;
                        }
                        else
                        {
                            // A 401 shows the session-expiry alert before logging out; the alert
                            // is awaited so the logout waits for the user. Any other failure
                            // status is reported as no appointments.
                            if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                            {
                                await DisplayAlert("Messages", Garsania.Resources.AppResources.alert_expirySession, "Ok");
                                Cruiser_Constants.SessionInvalidLogout();
                            }
                            else
                            {
                                await DisplayAlert("Message", "No appointments found.", "Ok");
                            }
                        }
                        result = null;
                        response = null;
                        
                    }
                }
            }
            catch (Exception ex1)
            {
                Segment_Analytics.Segment_Exception(ex1.Message, ex1.StackTrace, "CallGetAppointmentsForClients(string sDates, string eDates)", "CalendarPage");
            }
            // Cleared even when the request failed, so the extra Clear at the top runs only on the
            // first call.
            firstLoadTime = false;
            this.overlay.IsVisible = false;

        }

        /// <summary>
        /// Makes a new NavigationPage around Cruiser_Home the app's root page, which drops the
        /// whole navigation stack.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White
            };
        }

        void ClickNotifications(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Notification_Form());
        }
        void Image_Edit_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs each time the page is shown, including on return from ratings or notifications. It
        /// reloads the stored month rather than today's month, so the month being viewed is kept.
        /// The fetches are started without await, so this method returns before any data arrives.
        /// </summary>
        protected override void OnAppearing()
        {
            monthly_appointments.Clear();
            appointmentCollection.Clear();
            // With no agency list held, or an empty one, the client list is loaded first, and that
            // method then starts the appointment fetch itself.
            if (Cruiser_Home.agencyData != null)
            {
                if (Cruiser_Home.agencyData.Count > 0)
                {
                    CallGetAppointmentsForClients(currentMonthStartDate.ToString("MM-dd-yyyy"), currentMonthEndDate.ToString("MM-dd-yyyy"));
                }
                else
                {
                    CallGetClients_ConnectedAgencies();
                }
            }
            else
            {
                CallGetClients_ConnectedAgencies();
            }

            if (Device.RuntimePlatform == "Android")
            {
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            else
            {
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }


        }

        /// <summary>
        /// Loads the agencies and clients linked to this phone and device, publishes the list to
        /// both Cruiser_Home and Connections, and clamps the selected index to fit it. It then
        /// starts the appointment fetch for the stored month and copies the selected client's name
        /// and image into Settings.
        /// </summary>
        public async Task CallGetClients_ConnectedAgencies()
        {
            try
            {
                using (var cl = new HttpClient())
                {
                    var contentType = "application/json";
                    JObject jo = new JObject();
                    jo.Add("mobileNo", Settings.MobilePhone);
                    jo.Add("deviceRegistrationId", Settings.DeviceToken);
                    jo.Add("deviceType", Device.RuntimePlatform);

                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    string reqJSON = Newtonsoft.Json.JsonConvert.SerializeObject(jo);
                    var response = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getAgencies, new StringContent(jo.ToString(), Encoding.UTF8, contentType));
                    // Logs only the HTTP status; the response body is passed to analytics as an
                    // empty string.
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getAgencies, response.StatusCode.ToString()??"", "", reqJSON);
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        var Data = JsonConvert.DeserializeObject<ResponseJson_GetClients_AgenciesData>(content);

                        // Only response code "102" is treated as data; any other code on a success
                        // status changes nothing and fetches no appointments.
                        if (Data.responseCode.Equals("102"))
                        {
                            Data.dataList = Data.dataList.OrderBy(o => o.companyName).ToArray();
                            Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData.Clear();
                            Cruiser_Home.agencyData = Data.dataList.ToList();

                            Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData = Data.dataList.ToList();
                            // Resets a selection that no longer fits: index 3 with two entries
                            // becomes 0. The code reads no other part of the list when doing so.
                            if (Settings.indexOfClient >= Data.dataList.Length)
                            {
                                Settings.indexOfClient = 0;
                            }
                            if (Data.dataList.Length == 1)
                            {
                                Settings.indexOfClient = 0;
                            }
                            try
                            {
                                if (Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData.Count == 1)
                                {
                                    Garsania.LocalDB.Settings.indexOfClient = 0;
                                }
                            }
                            catch (Exception)
                            {
                            }
                            // Started without await, so the Settings updates below run while the
                            // request is still going.
                            CallGetAppointmentsForClients(currentMonthStartDate.ToString("MM-dd-yyyy"), currentMonthEndDate.ToString("MM-dd-yyyy"));
                            // The profile fields are copied only when the selected client has a
                            // first name, so an empty name leaves the earlier values in place.
                            if (!string.IsNullOrWhiteSpace(Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData[Garsania.LocalDB.Settings.indexOfClient].clientFirstName))
                            {
                                Settings.ProfileImage = Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData[Garsania.LocalDB.Settings.indexOfClient].clientImageUrl;
                                Settings.FirstName = Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData[Garsania.LocalDB.Settings.indexOfClient].clientFirstName;
                                Settings.LastName = Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData[Garsania.LocalDB.Settings.indexOfClient].clientLastName;
                            }
                        }
                    }
                    else
                    {
                        // Unlike the appointment fetch, a 401 here logs out without showing an
                        // alert. Other failures clear only the Connections list and leave
                        // Cruiser_Home.agencyData unchanged.
                        if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            var content = await response.Content.ReadAsStringAsync();
                            Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData.Clear();
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                Segment_Analytics.Segment_Exception(ex1.Message, ex1.StackTrace, "CallGetClients_ConnectedAgencies()", "Client CalendarPage");
                // After any exception it still tries the appointment fetch with whatever agency
                // list and index are already held.
                CallGetAppointmentsForClients(currentMonthStartDate.ToString("MM-dd-yyyy"), currentMonthEndDate.ToString("MM-dd-yyyy"));
                Console.WriteLine(ex1);
            }
        }

        /// <summary>
        /// Moves the schedule back one view, which raises VisibleDatesChangedEvent and so triggers
        /// the month shift and fetch.
        /// </summary>
        void leftArrow_Clicked(System.Object sender, System.EventArgs es)
        {
            schedule.Backward();
        }

        /// <summary>
        /// Moves the schedule forward one view; the fetch then follows through
        /// VisibleDatesChangedEvent.
        /// </summary>
        void rightArrow_Clicked(System.Object sender, System.EventArgs es)
        {
            schedule.Forward();
        }
    }
}
