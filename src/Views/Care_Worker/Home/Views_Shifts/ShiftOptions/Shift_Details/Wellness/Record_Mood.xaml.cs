/*
 * Shows a care worker five mood icons for the client of one shift, lets them pick one, and saves
 * that choice as the client's overall mood. The indexed constructor sets the question label and
 * starts CallServiceGetData. That method loads any mood already recorded, from the web service
 * when the device has internet and from the local database otherwise, and highlights the matching
 * icon. Each icon's tap handler records the chosen label in strAllMood and marks the page as
 * having a selection. ClickedSave then hands off to CallServiceSaveData, which posts the mood or
 * writes a local row, then closes the page. Every step uses indexValue to find the shift in
 * Shift_Summaries.shiftDetails_List.
 */
using System;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Record_Mood : ContentPage
    {

        /// <summary>
        /// Stays empty until one of the mood tap handlers runs; ClickedSave only checks whether it
        /// is empty. A mood loaded by CallServiceGetData does not set it, so saving a preloaded
        /// mood still needs a tap first.
        /// </summary>
        private string strMoodStatus = "";
        /// <summary>
        /// Position of the current shift in Shift_Summaries.shiftDetails_List. The client name,
        /// appointmentId and client uuid used by every request and local row come from this entry,
        /// so it must be a valid index there.
        /// </summary>
        private int indexValue;
        private string strActivityStatus1 = "0";
        private string strActivityStatus2 = "0";
        private string strActivityStatus3 = "0";
        private string strActivityStatus4 = "0";
        private string strActivityStatus5 = "0";
        private string strActivityStatus6 = "0";
        private string strActivityStatus7 = "0";
        private string strActivityStatus8 = "0";
        private string strActivityStatus9 = "0";
        /// <summary>
        /// Local database used when there is no internet; it is assigned only in the indexed
        /// constructor.
        /// </summary>
        private Garsania.LocalDB.DBConnection dbOffline;

        /// <summary>
        /// Mood label sent as overAllMood and written to the local row: "Rad", "Good", "Meh", "Bad"
        /// or "Awful" after a tap, or whatever text the loaded record held.
        /// </summary>
        private string strAllMood = "";

        /// <summary>
        /// Builds only the XAML controls, with no shift index, label text, data load or badge.
        /// </summary>
        public Record_Mood()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resets the selection state, then needs indexValue set before the label and the data load
        /// read the shift list.
        /// </summary>
        public Record_Mood(int indexValue)
        {
            strMoodStatus = "";
            strActivityStatus1 = "0";
            strActivityStatus2 = "0";
            strActivityStatus3 = "0";
            strActivityStatus4 = "0";
            strActivityStatus5 = "0";
            strActivityStatus6 = "0";
            strActivityStatus7 = "0";
            strActivityStatus8 = "0";
            strActivityStatus9 = "0";

            strAllMood = "";

            this.indexValue = indexValue;
            InitializeComponent();

            // Must be assigned before CallServiceGetData runs, because its offline branch reads
            // from this connection.
            dbOffline = Garsania.LocalDB.DBConnection.DefaultManager;

            // Joins the localized prefix, the client's name and the literal "'s mood ?" into the
            // question shown above the icons.
            mood_label_name.Text = AppResources.lbl_HoWas + Shift_Summaries.shiftDetails_List[indexValue].careClientName + "'s mood ?";

            // Not awaited, since a constructor cannot await; the load runs in the background and
            // handles its own exceptions, so the page appears while the spinner shows.
            CallServiceGetData();

            if (ToolbarItems.Count > 0)
            {
                // Puts the stored badge count on the second toolbar item, as white text on red.
                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Garsania.LocalDB.Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
            }


        }
        /// <summary>
        /// Save button handler: refuses to save until a mood icon has been tapped, otherwise starts
        /// the save.
        /// </summary>
        private void ClickedSave(object sender, EventArgs e)
        {
            try
            {
                if (strMoodStatus.Equals(""))
                {
                    // The warning is not awaited; the handler returns at once and nothing is sent.
                    DisplayAlert(AppResources.alert_message, AppResources.alert_recordmood_saveWarn, AppResources.alert_ok);
                }
                else
                {
                    // Started without awaiting; CallServiceSaveData catches its own errors, so
                    // this try only covers what runs before its first await.
                    CallServiceSaveData();
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                .Add("Exception ", ex.StackTrace)
                .Add("Exception Message ", ex.Message)
                .Add("Exception Class ", "Mood_Form"));
            }
        }

        /// <summary>
        /// Shows the loading indicators, fetches the stored mood for this appointment and lights up
        /// the matching icon, then hides the indicators again.
        /// </summary>
        public async Task CallServiceGetData()
        {
            try
            {


                indicatorLayout.IsVisible = true;
                lblLoad.IsVisible = true;
                actIndicator2.IsVisible = true;
                actIndicator2.IsRunning = true;
                // Chooses the source: only NetworkAccess.Internet uses the web service; any other
                // state, such as limited or none, reads the local database.
                var current = Connectivity.NetworkAccess;
                if (current == NetworkAccess.Internet)
                {
                    try
                    {
                        using (var client = new HttpClient())
                        {
                            // The form holds the appointment, the tab name "mood" and the session
                            // token as jwtToken.
                            var formContent = new FormUrlEncodedContent(new[]
                            {
                        new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId ),
                    new KeyValuePair<string, string>("tabName", "mood"),
                                new KeyValuePair<string, string>("jwtToken", Garsania.LocalDB.Settings.SessionId)});
                            var response = await client.PostAsync(Constants.baseUrl + Constants.getWellnessByAppointment, formContent);
                            // A non-success HTTP status throws here; the inner catch logs it and
                            // the data stays unloaded.
                            response.EnsureSuccessStatusCode();

                            var userJsonString = await response.Content.ReadAsStringAsync();

                            JObject json_object = JsonConvert.DeserializeObject<JObject>(userJsonString);
                            // Appending "" turns a missing responseCode, where GetValue returns
                            // null, into an empty string, so the comparison below is simply false
                            // instead of throwing.
                            string responseCode = json_object.GetValue("responseCode") + "";

                            // Reports the endpoint, response code and raw body to the shared
                            // Segment analytics helper.
                            Segment_Analytics.Segment_Webservice(Constants.getWellnessByAppointment, responseCode, userJsonString, "");

                            // "102" is the success code this page accepts from the service; any
                            // other code leaves the icons unchanged.
                            if (responseCode.Equals("102"))
                            {
                                // If "list" is absent the cast gives null and the loop throws; the
                                // inner catch logs that.
                                foreach (JObject getWellness in (JArray)json_object.GetValue("list"))
                                {
                                    // With several entries, strAllMood ends as the last entry's
                                    // value, and each recognized value lights its own icon.
                                    // Matching is exact and case-sensitive: "rad" would light
                                    // nothing yet still be stored and sent on save.
                                    strAllMood = getWellness.GetValue("overAllMood") + "";
                                    if (strAllMood.Equals("Rad"))
                                    {
                                        icon_smile_mood2.Source = "smile.png";
                                    }
                                    else if (strAllMood.Equals("Good"))
                                    {
                                        icon_good_mood2.Source = "good.png";
                                    }
                                    else if (strAllMood.Equals("Meh"))
                                    {
                                        icon_meh_mood2.Source = "meh.png";
                                    }
                                    else if (strAllMood.Equals("Bad"))
                                    {
                                        icon_bad_mood2.Source = "Bad.png";
                                    }
                                    else if (strAllMood.Equals("Awful"))
                                    {
                                        icon_awful_mood2.Source = "awful.png";
                                    }

                                }
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        // Logs to analytics and swallows the error, so execution still reaches the
                        // indicator-hiding lines below.
                        Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                        .Add("Exception ", e.StackTrace)
                        .Add("Exception Message ", e.Message)
                        .Add("Exception Class ", "Record_Mood"));
                        e.GetBaseException();
                    }

                }
                else
                {
                    // Offline path: only the first local row for the appointment is used; with no
                    // rows the icons stay at their defaults and strAllMood stays empty.
                    List<Wellness_Activity_Table> wellness_Activity =
                        (await dbOffline.GetWellnessActivity(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                    if (wellness_Activity.Count > 0)
                    {
                        strAllMood = wellness_Activity[0].OverAllMood;
                        // A row whose OverAllMood is null throws on Equals; the outer catch then
                        // hides the indicators and logs.
                        if (wellness_Activity[0].OverAllMood.Equals("Rad"))
                        {
                            icon_smile_mood2.Source = "smile.png";
                        }
                        else if (wellness_Activity[0].OverAllMood.Equals("Good"))
                        {
                            icon_good_mood2.Source = "good.png";
                        }
                        else if (wellness_Activity[0].OverAllMood.Equals("Meh"))
                        {
                            icon_meh_mood2.Source = "meh.png";
                        }
                        else if (wellness_Activity[0].OverAllMood.Equals("Bad"))
                        {
                            icon_bad_mood2.Source = "Bad.png";
                        }
                        else if (wellness_Activity[0].OverAllMood.Equals("Awful"))
                        {
                            icon_awful_mood2.Source = "awful.png";
                        }

                    }

                }

                // Reached after both the online and offline paths, including after a swallowed
                // online error.
                lblLoad.IsVisible = false;
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
            }
            catch (Exception ex)
            {
                // Hides the indicators when an error escapes, mainly from the offline branch or
                // the setup steps above.
                indicatorLayout.IsVisible = false;
                lblLoad.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Mood_Form"));
            }
        }


        /// <summary>
        /// Selecting Rad: sets the selection flag to "smile", shows the full smile image and
        /// switches the other four to their "_first" images.
        /// </summary>
        private void MoodRad2(object sender, EventArgs args)
        {
            try
            {
                strMoodStatus = "smile";


                icon_smile_mood2.Source = "smile.png";
                icon_good_mood2.Source = "good_first.png";
                icon_meh_mood2.Source = "meh_first.png";
                icon_bad_mood2.Source = "Bad_first.png";
                icon_awful_mood2.Source = "awful_first.png";

                // Set after the icons, unlike the other handlers; nothing reads it in between, so
                // the order has no effect.
                strAllMood = "Rad";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Mood_Form"));
                ex.GetBaseException();
            }
        }
        /// <summary>
        /// Selecting Good: the same pattern as Rad, with the flag set to "good". From here on every
        /// handler uses "good" as the flag, since only its emptiness is checked.
        /// </summary>
        private void MoodGood2(object sender, EventArgs args)
        {
            try
            {
                strAllMood = "Good";
                strMoodStatus = "good";

                icon_good_mood2.Source = "good.png";

                icon_smile_mood2.Source = "smile_first.png";
                icon_meh_mood2.Source = "meh_first.png";
                icon_bad_mood2.Source = "Bad_first.png";
                icon_awful_mood2.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Mood_Form"));
                // Unlike MoodRad2, which swallows the error, this and the later handlers log and
                // then rethrow from the event handler.
                throw ex;
            }
        }
        /// <summary>
        /// Selecting Meh: stores "Meh" and highlights only the meh icon.
        /// </summary>
        private void MoodMeh2(object sender, EventArgs args)
        {
            try
            {
                strMoodStatus = "good";

                strAllMood = "Meh";

                icon_meh_mood2.Source = "meh.png";

                icon_smile_mood2.Source = "smile_first.png";
                icon_good_mood2.Source = "good_first.png";
                icon_bad_mood2.Source = "Bad_first.png";
                icon_awful_mood2.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Mood_Form"));
                throw ex;
            }
        }

        /// <summary>
        /// Selecting Bad: stores "Bad"; the image names for this mood begin with a capital B.
        /// </summary>
        private void MoodBad2(object sender, EventArgs args)
        {
            try
            {
                strMoodStatus = "good";

                strAllMood = "Bad";

                icon_bad_mood2.Source = "Bad.png";

                icon_smile_mood2.Source = "smile_first.png";
                icon_good_mood2.Source = "good_first.png";
                icon_meh_mood2.Source = "meh_first.png";
                icon_awful_mood2.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Mood_Form"));
                throw ex;
            }
        }

        /// <summary>
        /// Selecting Awful: stores "Awful" and dims the other four icons.
        /// </summary>
        private void MoodAwful2(object sender, EventArgs args)
        {
            try
            {
                strMoodStatus = "good";

                strAllMood = "Awful";

                icon_awful_mood2.Source = "awful.png";

                icon_smile_mood2.Source = "smile_first.png";
                icon_good_mood2.Source = "good_first.png";
                icon_meh_mood2.Source = "meh_first.png";
                icon_bad_mood2.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Mood_Form"));
                throw ex;
            }
        }

        /// <summary>
        /// Saves strAllMood for this appointment, to the service when online or to the local
        /// database otherwise. On success it confirms and pops the page. Online, a non-"102" code
        /// shows an error and keeps the page open.
        /// </summary>
        public async Task CallServiceSaveData()
        {
            try
            {
                var current = Connectivity.NetworkAccess;
                if (current == NetworkAccess.Internet)
                {
                    indicatorLayout.IsVisible = true;
                    lblLoad.IsVisible = true;
                    actIndicator2.IsVisible = true;
                    actIndicator2.IsRunning = true;

                    try
                    {
                        using (var client = new HttpClient())
                        {
                            // Only overAllMood carries data; activity, activityStatus and
                            // sleepQuality are sent as empty strings, along with the caregiver,
                            // client and session identifiers.
                            var formContent = new FormUrlEncodedContent(new[]
                            {
                        new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId ),
                        new KeyValuePair<string, string>("caregiverUUID", LocalDB.Settings.EmployeUUID ),
                                new KeyValuePair<string, string>("jwtToken", LocalDB.Settings.SessionId ),
                                            new KeyValuePair<string, string>("careClientUUID", Shift_Summaries.shiftDetails_List[indexValue].uuid),
                                                        new KeyValuePair<string, string>("activity", "" ),
                                            new KeyValuePair<string, string>("activityStatus", ""),
                                                                    new KeyValuePair<string, string>("sleepQuality", ""),
                                                                    new KeyValuePair<string, string>("overAllMood", strAllMood),
                    });
                            var response = await client.PostAsync(Constants.baseUrl + Constants.addWellNessMood, formContent);
                            response.EnsureSuccessStatusCode();

                            var userJsonString = await response.Content.ReadAsStringAsync();

                            // Parses the body with another page's response type, reading only
                            // ResponseCode.
                            string responseCode = JsonConvert.DeserializeObject<Normal_Activity.JsonResponseSaveFood>(userJsonString).ResponseCode;

                            Segment_Analytics.Segment_Webservice(Constants.addWellNessMood, responseCode, userJsonString, "");

                            // Indicators are hidden before either alert, so the spinner does not
                            // stay up behind the dialog.
                            lblLoad.IsVisible = false;
                            indicatorLayout.IsVisible = false;
                            actIndicator2.IsVisible = false;
                            actIndicator2.IsRunning = false;

                            if (responseCode.Equals("102"))
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                                // Returns to the previous page only after the user dismisses the
                                // success alert.
                                await Navigation.PopAsync();
                            }
                            else
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveError, AppResources.alert_ok);

                            }

                        }
                    }
                    catch (Exception e)
                    {
                        // Logs the failure and returns without any alert, so the user stays on the
                        // page with no message.
                        lblLoad.IsVisible = false;
                        indicatorLayout.IsVisible = false;
                        e.GetBaseException();
                        Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                        .Add("Exception ", e.StackTrace)
                        .Add("Exception Message ", e.Message)
                        .Add("Exception Class ", "Mood_Form"));
                        return;
                    }

                }
                else
                {
                    // Offline path: builds a row carrying the mood, the identifiers and the
                    // session token, with the other wellness fields empty for now.
                    Wellness_Activity_Table wellness_activity = new Wellness_Activity_Table()
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        Activity = "",
                        ActivityStatus = "",
                        CareClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                        JwtToken = LocalDB.Settings.SessionId,
                        SleepQuality = "",
                        OverAllMood = strAllMood,
                        CaregiverUUID = LocalDB.Settings.EmployeUUID
                    };

                    // If a row already exists for the appointment, its sleep quality, activity and
                    // activity status are copied, so the row written carries those values instead
                    // of empty strings.
                    List<Wellness_Activity_Table> wellness_Activity = (await dbOffline.GetWellnessActivity(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                    if (wellness_Activity.Count > 0)
                    {
                        wellness_activity.SleepQuality = wellness_Activity[0].SleepQuality;
                        wellness_activity.Activity = wellness_Activity[0].Activity;
                        wellness_activity.ActivityStatus = wellness_Activity[0].ActivityStatus;
                    }
                    await dbOffline.AddWellnessActivity(wellness_activity);

                    // Offline saves always report success once the local write returns, then close
                    // the page.
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);

                    await Navigation.PopAsync();
                }
            }
            catch (Exception e)
            {
                // Catches anything else, including local database errors, and only logs it; the
                // page stays open with no message.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", e.StackTrace)
                    .Add("Exception Message ", e.Message)
                    .Add("Exception Class ", "Mood_Form"));
            }
        }

        private class JsonResponsegetMood
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
            public JsonResponseGetMoodList[] list { get; set; }
        }

    }
}
