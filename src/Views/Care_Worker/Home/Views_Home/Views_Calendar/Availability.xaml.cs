/*
 * Lets a caregiver pick weekdays and a start and end time, and posts them to the web service as a
 * new availability entry. save_Clicked first reruns each day's overlap check against the slots
 * held in Availability_List.availability_Models. That check unticks any day that clashes with a
 * stored slot. save_Clicked then builds the weekDays list from the boxes still ticked, rejects an
 * empty list or a start not before the end, and hands the payload to CallWSSaveData. That method
 * posts the JSON, logs the exchange through Segment Analytics with the session token masked, and
 * on code "102" confirms and pops the page.
 */
using Garsania.Data;
using Garsania.Models;
using Garsania.Models.RequestJSON;
using Garsania.Resources;
using Newtonsoft.Json;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Garsania.Views.Care_Worker.Home.Views_Home.Views_Calendar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Availability : ContentPage
    {
        private string caregiverUUID = "";
        /// <summary>
        /// Keeps the caregiver id passed in by the caller; save_Clicked copies it into the payload
        /// on each save.
        /// </summary>
        public Availability(string caregiverUUID)
        {
            this.caregiverUUID = caregiverUUID;
            InitializeComponent();
        }
        List<Models.RequestJSON.Request_AddAvailabilityList> _AddAvailabilityLists = new List<Models.RequestJSON.Request_AddAvailabilityList>();
        /// <summary>
        /// Runs as async void from the save button, so exceptions cannot reach the caller and must
        /// be caught here. The catch only reports them to analytics and shows the user nothing.
        /// </summary>
        public async void save_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A fresh list is built on each tap, so days from an earlier rejected save are not
                // carried into this one.
                List<Models.RequestJSON.Request_AddAvailabilityList> _AddAvailabilityLists = new List<Models.RequestJSON.Request_AddAvailabilityList>();
                var jsonData = new Json_Add_Availability();
                jsonData.caregiverUUID = caregiverUUID;
                // Format only changes how the pickers display the time. The payload below uses
                // TimeSpan.ToString, which gives a 24-hour string such as "14:30:00" whatever the
                // format.
                start_Time.Format = "HH:mm tt";
                end_Time.Format = "HH:mm tt";
                // The session token travels inside the JSON body rather than in a header;
                // CallWSSaveData masks it before logging.
                jsonData.jwtToken = LocalDB.Settings.SessionId;
                jsonData.startTime = start_Time.Time.ToString();
                jsonData.endTime = end_Time.Time.ToString();
                // The day checks must run before the boxes are read. Each one unticks its day if
                // the chosen times overlap a slot already stored for that day, so a clashing day
                // is dropped rather than sent. The handlers never read their event argument, which
                // is why null is passed.
                Sunday_Changed(sender, null);
                Monday_Changed(sender, null);
                Tuesday_Changed(sender, null);
                Wednes_Changed(sender, null);
                Thur_Changed(sender, null);
                Friday_Changed(sender, null);
                Saturday_Changed(sender, null);

                // Day names are sent as fixed English strings. The list order is always Sunday to
                // Saturday, whatever order the boxes were ticked in.
                if (checkSunday.IsChecked)
                {
                    var jsonSunday = new Request_AddAvailabilityList();
                    jsonSunday.days = "Sunday";
                    _AddAvailabilityLists.Add(jsonSunday);
                }
                if (checkMonday.IsChecked)
                {
                    var jsonMonday = new Request_AddAvailabilityList();
                    jsonMonday.days = "Monday";
                    _AddAvailabilityLists.Add(jsonMonday);
                }
                if (checkTues.IsChecked)
                {
                    var jsonTuesday = new Request_AddAvailabilityList();
                    jsonTuesday.days = "Tuesday";
                    _AddAvailabilityLists.Add(jsonTuesday);
                }
                if (checkWed.IsChecked)
                {
                    var jsonWends = new Request_AddAvailabilityList();
                    jsonWends.days = "Wednesday";
                    _AddAvailabilityLists.Add(jsonWends);
                }
                if (checkThur.IsChecked)
                {
                    var jsonThrus = new Request_AddAvailabilityList();
                    jsonThrus.days = "Thursday";
                    _AddAvailabilityLists.Add(jsonThrus);
                }
                if (checkFri.IsChecked)
                {
                    var jsonFriday = new Request_AddAvailabilityList();
                    jsonFriday.days = "Friday";
                    _AddAvailabilityLists.Add(jsonFriday);
                }
                if (checkSat.IsChecked)
                {
                    var jsonSat = new Request_AddAvailabilityList();
                    jsonSat.days = "Saturday";
                    _AddAvailabilityLists.Add(jsonSat);
                }
                // Assigned before validation, but the payload is only posted when both checks
                // below pass.
                jsonData.weekDays = _AddAvailabilityLists;
                // Reached when no days remain, either because none were ticked or because the
                // overlap checks above unticked them all; nothing is posted.
                if (_AddAvailabilityLists.Count <= 0)
                {
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_availability_daySelectWarn, AppResources.alert_ok);
                }
                else if (start_Time.Time >= end_Time.Time)
                {
                    // Reached when the start is not strictly before the end. 09:00 to 09:00 is
                    // refused, and so is a range past midnight such as 22:00 to 02:00, because
                    // TimeSpan values compare within a single day.
                    await DisplayAlert(AppResources.alert_alert, AppResources.alert_availability_timeWarn, AppResources.alert_ok);
                }
                else
                {
                    // Awaited so the page waits for the post. CallWSSaveData catches its own
                    // exceptions, so none normally come back here.
                    await CallWSSaveData(jsonData);
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace, the message and a fixed method label are sent, keyed by
                // the phone number in local settings.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace},
                    { "Exception Message ", ex.Message},
                    { "Exception Function ","Availability/save_Clicked" }
                });
            }
        }
        /// <summary>
        /// Shows the busy overlay first and hides it on every way out: the success branch, both
        /// failure branches and the catch. Nothing is returned; the caller sees the outcome only
        /// through alerts and the page pop.
        /// </summary>
        public async Task CallWSSaveData(Json_Add_Availability jsonData)
        {
            indicatorLayout.IsVisible = true;
            actIndicator.IsVisible = true;
            try
            {

                // A new HttpClient is created for each call and disposed when the using block
                // ends.
                using (var client = new HttpClient())
                {
                    var content = "application/json";
                    var reqJSON = JsonConvert.SerializeObject(jsonData);
                    // Masks the session token before the JSON is sent to analytics. The empty
                    // check is needed because string.Replace throws when the text to replace is
                    // null or empty; in that case the request is logged unchanged.
                    var loggedJSON = string.IsNullOrEmpty(jsonData.jwtToken) ? reqJSON : reqJSON.Replace(jsonData.jwtToken, "***");
                    // The endpoint is the base URL joined with the availability path, and the body
                    // is sent as UTF-8 JSON.
                    var response = await client.PostAsync(Constants.baseUrl + Constants.addAvailabilityData, new StringContent(reqJSON, Encoding.UTF8, content));
                    if (response.IsSuccessStatusCode)
                    {
                        response.EnsureSuccessStatusCode();
                        string responseResult = await response.Content.ReadAsStringAsync();
                        // If the body deserializes to null, reading ResponseCode below throws. The
                        // catch block then hides the overlay and logs the exception without
                        // showing an alert.
                        Response_AddAvailability responseCode = JsonConvert.DeserializeObject<Response_AddAvailability>(responseResult);
                        var code = responseCode.ResponseCode;
                        // Each successful HTTP reply is logged with both bodies before its code is
                        // checked, so rejected saves are recorded too.
                        Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Response", new Properties()
                        {
                            { "Response Code ", responseCode.ResponseCode},
                            { "Response Message ", responseCode.ResponseMessage},
                            { "Response WS ", Constants.addAvailabilityData},
                            { "Response Json", responseResult},
                            { "Request Json",loggedJSON }
                        });
                        // Compared as a string. Any other code, including a missing one, is
                        // treated as a failed save and the page stays open for another try.
                        if (code == "102")
                        {
                            // #### success code

                            await DisplayAlert(AppResources.alert_message, AppResources.alert_availability_addSuccess, AppResources.alert_ok);
                            // Runs only after the user dismisses the success alert, and returns to
                            // the previous page.
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_error, AppResources.alert_facilityactivities_saveError, AppResources.alert_ok);
                        }
                        // Hidden only after the alerts and the pop, so the overlay stays up while
                        // the message is on screen.
                        indicatorLayout.IsVisible = false;
                        actIndicator.IsVisible = false;
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        // A 500 and every other non-success status get the same message; in both
                        // branches the overlay is cleared before the alert.
                        indicatorLayout.IsVisible = false;
                        actIndicator.IsVisible = false;
                        await DisplayAlert(AppResources.alert_alert, AppResources.alert_facilityactivities_saveError, AppResources.alert_ok);

                    }
                    else
                    {
                        indicatorLayout.IsVisible = false;
                        actIndicator.IsVisible = false;
                        await DisplayAlert(AppResources.alert_alert, AppResources.alert_facilityactivities_saveError, AppResources.alert_ok);
                    }

                }
            }
            catch (Exception ex)
            {
                // Network failures, timeouts and parse errors end here. The overlay is cleared and
                // the exception logged, but the user gets no alert.
                indicatorLayout.IsVisible = false;
                actIndicator.IsVisible = false;
                indicatorLayout.IsVisible = false;
                actIndicator.IsVisible = false;
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace},
                    { "Exception Message ", ex.Message},
                    { "Exception Function ","Availability/CallWSSaveData" }
                });
            }
        }
        /// <summary>
        /// Warns and unticks the Sunday box when the chosen times clash with any slot stored for
        /// Sunday. save_Clicked calls it directly; it reads only control state, never its
        /// arguments.
        /// </summary>
        private void Sunday_Changed(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkSunday.IsChecked)
                {
                    // DateTime.Parse of a TimeSpan string such as "09:30:00" yields that time on
                    // the current date, and that value is compared with the stored slot times.
                    var startTime_Temp = DateTime.Parse(start_Time.Time.ToString());
                    var endTime_Temp = DateTime.Parse(end_Time.Time.ToString());
                    var isExist = false;
                    // With no stored slots at all, the check is skipped and the day stays ticked.
                    if (Availability_List.availability_Models.Count > 0)
                    {
                        // Day matching is exact and case-sensitive, so stored days must carry the
                        // same English names used in this filter.
                        var responseList = Availability_List.availability_Models.Where(arg => arg.day.Equals("Sunday")).ToList();
                        if (responseList.Count > 0)
                        {
                            // Together, the three filters catch any overlap with inclusive ends: a
                            // stored start inside the new range, a stored end inside it, or a
                            // stored slot enclosing it. Example: a stored 09:00 to 12:00 against a
                            // new 11:00 to 14:00 matches the second filter. A new 12:00 to 14:00
                            // also matches, because touching ends count as a clash.
                            var _List = responseList.Where(arg => arg.startTime >= startTime_Temp && arg.startTime <= endTime_Temp).ToList();
                            var _List1 = responseList.Where(arg => arg.endTime >= startTime_Temp && arg.endTime <= endTime_Temp).ToList();
                            var _List2 = responseList.Where(arg => arg.startTime <= startTime_Temp && arg.endTime >= endTime_Temp).ToList();
                            if (_List.Count > 0 || _List1.Count > 0 || _List2.Count > 0)
                            {
                                isExist = true;
                            }
                        }
                    }
                    if (isExist)
                    {
                        // The alert is not awaited, so the box is cleared at once while the
                        // message is still showing.
                        DisplayAlert(AppResources.alert_alert, AppResources.alert_availability_dayWarn, AppResources.alert_ok);
                        checkSunday.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Same overlap test as Sunday_Changed, run against the slots stored for Monday.
        /// </summary>
        private void Monday_Changed(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkMonday.IsChecked)
                {
                    var startTime_Temp = DateTime.Parse(start_Time.Time.ToString());
                    var endTime_Temp = DateTime.Parse(end_Time.Time.ToString());
                    var isExist = false;
                    if (Availability_List.availability_Models.Count > 0)
                    {
                        var responseList = Availability_List.availability_Models.Where(arg => arg.day.Equals("Monday")).ToList();
                        if (responseList.Count > 0)
                        {
                            var _List = responseList.Where(arg => arg.startTime >= startTime_Temp && arg.startTime <= endTime_Temp).ToList();
                            var _List1 = responseList.Where(arg => arg.endTime >= startTime_Temp && arg.endTime <= endTime_Temp).ToList();
                            var _List2 = responseList.Where(arg => arg.startTime <= startTime_Temp && arg.endTime >= endTime_Temp).ToList();
                            if (_List.Count > 0 || _List1.Count > 0 || _List2.Count > 0)
                            {
                                isExist = true;
                            }
                        }
                    }

                    if (isExist)
                    {
                        DisplayAlert(AppResources.alert_alert, AppResources.alert_availability_dayWarn, AppResources.alert_ok);
                        // Clearing the box here is what makes save_Clicked leave Monday out of the
                        // request.
                        checkMonday.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Same overlap test as Sunday_Changed, for Tuesday; a clash clears checkTues.
        /// </summary>
        private void Tuesday_Changed(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkTues.IsChecked)
                {
                    // Parse errors or a null slot list throw into the empty catch, which leaves
                    // the box as it was.
                    var startTime_Temp = DateTime.Parse(start_Time.Time.ToString());
                    var endTime_Temp = DateTime.Parse(end_Time.Time.ToString());
                    var isExist = false;
                    if (Availability_List.availability_Models.Count > 0)
                    {
                        var responseList = Availability_List.availability_Models.Where(arg => arg.day.Equals("Tuesday")).ToList();
                        if (responseList.Count > 0)
                        {
                            var _List = responseList.Where(arg => arg.startTime >= startTime_Temp && arg.startTime <= endTime_Temp).ToList();
                            var _List1 = responseList.Where(arg => arg.endTime >= startTime_Temp && arg.endTime <= endTime_Temp).ToList();
                            var _List2 = responseList.Where(arg => arg.startTime <= startTime_Temp && arg.endTime >= endTime_Temp).ToList();
                            if (_List.Count > 0 || _List1.Count > 0 || _List2.Count > 0)
                            {
                                isExist = true;
                            }
                        }
                    }

                    if (isExist)
                    {
                        DisplayAlert(AppResources.alert_alert, AppResources.alert_availability_dayWarn, AppResources.alert_ok);
                        checkTues.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Same overlap test as Sunday_Changed, for slots stored under "Wednesday".
        /// </summary>
        private void Wednes_Changed(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkWed.IsChecked)
                {
                    var startTime_Temp = DateTime.Parse(start_Time.Time.ToString());
                    var endTime_Temp = DateTime.Parse(end_Time.Time.ToString());
                    var isExist = false;
                    if (Availability_List.availability_Models.Count > 0)
                    {
                        var responseList = Availability_List.availability_Models.Where(arg => arg.day.Equals("Wednesday")).ToList();
                        if (responseList.Count > 0)
                        {
                            var _List = responseList.Where(arg => arg.startTime >= startTime_Temp && arg.startTime <= endTime_Temp).ToList();
                            var _List1 = responseList.Where(arg => arg.endTime >= startTime_Temp && arg.endTime <= endTime_Temp).ToList();
                            var _List2 = responseList.Where(arg => arg.startTime <= startTime_Temp && arg.endTime >= endTime_Temp).ToList();
                            if (_List.Count > 0 || _List1.Count > 0 || _List2.Count > 0)
                            {
                                isExist = true;
                            }
                        }
                    }

                    if (isExist)
                    {
                        DisplayAlert(AppResources.alert_alert, AppResources.alert_availability_dayWarn, AppResources.alert_ok);
                        checkWed.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Same overlap test as Sunday_Changed, for Thursday; a clash clears checkThur.
        /// </summary>
        private void Thur_Changed(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkThur.IsChecked)
                {
                    var startTime_Temp = DateTime.Parse(start_Time.Time.ToString());
                    var endTime_Temp = DateTime.Parse(end_Time.Time.ToString());
                    var isExist = false;
                    if (Availability_List.availability_Models.Count > 0)
                    {
                        var responseList = Availability_List.availability_Models.Where(arg => arg.day.Equals("Thursday")).ToList();
                        if (responseList.Count > 0)
                        {
                            var _List = responseList.Where(arg => arg.startTime >= startTime_Temp && arg.startTime <= endTime_Temp).ToList();
                            var _List1 = responseList.Where(arg => arg.endTime >= startTime_Temp && arg.endTime <= endTime_Temp).ToList();
                            var _List2 = responseList.Where(arg => arg.startTime <= startTime_Temp && arg.endTime >= endTime_Temp).ToList();
                            if (_List.Count > 0 || _List1.Count > 0 || _List2.Count > 0)
                            {
                                isExist = true;
                            }
                        }
                    }

                    if (isExist)
                    {
                        DisplayAlert(AppResources.alert_alert, AppResources.alert_availability_dayWarn, AppResources.alert_ok);
                        checkThur.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Same overlap test as Sunday_Changed, for Friday; a clash clears checkFri.
        /// </summary>
        private void Friday_Changed(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkFri.IsChecked)
                {
                    var startTime_Temp = DateTime.Parse(start_Time.Time.ToString());
                    var endTime_Temp = DateTime.Parse(end_Time.Time.ToString());
                    var isExist = false;
                    if (Availability_List.availability_Models.Count > 0)
                    {
                        var responseList = Availability_List.availability_Models.Where(arg => arg.day.Equals("Friday")).ToList();
                        if (responseList.Count > 0)
                        {
                            var _List = responseList.Where(arg => arg.startTime >= startTime_Temp && arg.startTime <= endTime_Temp).ToList();
                            var _List1 = responseList.Where(arg => arg.endTime >= startTime_Temp && arg.endTime <= endTime_Temp).ToList();
                            var _List2 = responseList.Where(arg => arg.startTime <= startTime_Temp && arg.endTime >= endTime_Temp).ToList();
                            if (_List.Count > 0 || _List1.Count > 0 || _List2.Count > 0)
                            {
                                isExist = true;
                            }
                        }
                    }

                    if (isExist)
                    {
                        DisplayAlert(AppResources.alert_alert, AppResources.alert_availability_dayWarn, AppResources.alert_ok);
                        checkFri.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Same overlap test as Sunday_Changed, for Saturday; a clash clears checkSat.
        /// </summary>
        private void Saturday_Changed(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (checkSat.IsChecked)
                {
                    var startTime_Temp = DateTime.Parse(start_Time.Time.ToString());
                    var endTime_Temp = DateTime.Parse(end_Time.Time.ToString());
                    var isExist = false;
                    if (Availability_List.availability_Models.Count > 0)
                    {
                        var responseList = Availability_List.availability_Models.Where(arg => arg.day.Equals("Saturday")).ToList();
                        if (responseList.Count > 0)
                        {
                            var _List = responseList.Where(arg => arg.startTime >= startTime_Temp && arg.startTime <= endTime_Temp).ToList();
                            var _List1 = responseList.Where(arg => arg.endTime >= startTime_Temp && arg.endTime <= endTime_Temp).ToList();
                            var _List2 = responseList.Where(arg => arg.startTime <= startTime_Temp && arg.endTime >= endTime_Temp).ToList();
                            if (_List.Count > 0 || _List1.Count > 0 || _List2.Count > 0)
                            {
                                isExist = true;
                            }
                        }
                    }

                    if (isExist)
                    {
                        DisplayAlert(AppResources.alert_alert, AppResources.alert_availability_dayWarn, AppResources.alert_ok);
                        checkSat.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Flips the Sunday checkbox so a tap on the day's label works like a tap on the box; any
        /// exception is swallowed.
        /// </summary>
        public void lblSunday_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (checkSunday.IsChecked)
                {
                    checkSunday.IsChecked = false;

                }
                else
                {
                    checkSunday.IsChecked = true;
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Flips checkMonday in the same way as lblSunday_Clicked.
        /// </summary>
        public void lblMonday_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (checkMonday.IsChecked)
                {
                    checkMonday.IsChecked = false;
                }
                else
                {
                    checkMonday.IsChecked = true;
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Flips checkTues in the same way as lblSunday_Clicked.
        /// </summary>
        public void lblTuesday_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (checkTues.IsChecked)
                {
                    checkTues.IsChecked = false;
                }
                else
                {
                    checkTues.IsChecked = true;
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Flips checkWed in the same way as lblSunday_Clicked.
        /// </summary>
        public void lblWednes_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (checkWed.IsChecked)
                {
                    checkWed.IsChecked = false;
                }
                else
                {
                    checkWed.IsChecked = true;
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Flips checkThur in the same way as lblSunday_Clicked.
        /// </summary>
        public void lblThur_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (checkThur.IsChecked)
                {
                    checkThur.IsChecked = false;
                }
                else
                {
                    checkThur.IsChecked = true;
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Flips checkFri in the same way as lblSunday_Clicked.
        /// </summary>
        public void lblFriday_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (checkFri.IsChecked)
                {
                    checkFri.IsChecked = false;
                }
                else
                {
                    checkFri.IsChecked = true;
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Flips checkSat in the same way as lblSunday_Clicked.
        /// </summary>
        public void lblSaturday_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (checkSat.IsChecked)
                {
                    checkSat.IsChecked = false;
                }
                else
                {
                    checkSat.IsChecked = true;
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Replaces the app's main page with a new navigation stack rooted at Home_Page. This page
        /// and everything pushed before it are dropped rather than popped, so nothing is saved.
        /// </summary>
        void OnClick(System.Object sender, System.EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ex)
            {
                // Logged with a fixed method label and a fixed line value, not one taken from the
                // exception.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace},
                    { "Exception Message ", ex.Message},
                    { "Exception Class ","Availability/OnClick" },
                    {"Line No","236" }
                });
            }
        }
        /// <summary>
        /// Shape of the reply body. Newtonsoft fills these two properties from the matching JSON
        /// keys and ignores any other keys.
        /// </summary>
        class Response_AddAvailability
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
        }
    }
}
