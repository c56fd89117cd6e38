/*
 * Lets a care worker view and record a sleep-quality rating for the client of one shift, chosen
 * from five faces. The indexed constructor picks the shift from Shift_Summaries.shiftDetails_List
 * and starts CallServiceGetData. That method shows any stored rating, fetched from the server when
 * online or from the local wellness table otherwise. Tapping a face sets strSleepStatus and
 * strSleepQuality and swaps the icon images. ClickedSave refuses to save until a face has been
 * tapped, then CallServiceSaveData posts the rating or writes it to the local table and closes the
 * page on success. Failures are reported as Segment "Exception" events.
 */
using System;

using Xamarin.Forms;
using Garsania.Resources;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Garsania.LocalDB.Tables;
using Segment;
using Segment.Model;
using Garsania.Data;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using static Garsania.Utils.Segment_Analytics;
using Garsania.Utils;
using Garsania.LocalDB;
using Garsania.Interfaces;
using System.Threading.Tasks;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    public partial class Record_Sleep : ContentPage
    {
        /// <summary>
        /// Position of this shift in Shift_Summaries.shiftDetails_List. Every load and save reads
        /// appointmentId, uuid or careClientName through it, so the list must still hold that entry
        /// while the page is open.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Rating that is sent or stored: one of "Rad", "Good", "Meh", "Bad" or "Awful". It is set
        /// both by loading a stored rating and by the face handlers.
        /// </summary>
        string strSleepQuality = "";
        /// <summary>
        /// Set only by the face handlers, so it records that the user tapped a face on this visit.
        /// ClickedSave checks it but it is never sent. MoodSmile1 stores "Smile" here while
        /// strSleepQuality gets "Rad".
        /// </summary>
        string strSleepStatus = "";
        /// <summary>
        /// Local database used when there is no internet; it is assigned only in the indexed
        /// constructor.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// Leaves indexValue at 0 and dbOffline null and loads nothing; only the layout is built.
        /// </summary>
        public Record_Sleep()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Builds the page for the shift at indexValue. The index is stored before
        /// CallServiceGetData runs because that call reads the shift's appointmentId through it.
        /// </summary>
        public Record_Sleep(int indexValue)
        {
            strSleepQuality = "";
            strSleepStatus = "";

            this.indexValue = indexValue;
            InitializeComponent();

            dbOffline = DBConnection.DefaultManager;
            // The prompt joins the localized prefix, the client name from the shift entry and a
            // fixed English tail.
            sleep_label_name.Text = AppResources.lbl_HoWas + Shift_Summaries.shiftDetails_List[indexValue].careClientName + "'s sleep quality ?";
            // Not awaited: the constructor returns while the fetch runs. Exceptions raised in the
            // method's body are caught inside it, so none reach this constructor.
            CallServiceGetData();

            // Puts a badge showing Settings.badgeCount, red with white text, on the second toolbar
            // item through the platform IToolbarItemBadgeService.
            if (ToolbarItems.Count > 0)
            {
                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
            }
        }

        /// <summary>
        /// Shows the loader, then marks any rating already saved for this appointment. Online it
        /// posts to getWellnessByAppointment; offline it reads the first local row for the
        /// appointment. Only the matching icon is switched to its full image; the others keep
        /// whatever Source they already had. It sets strSleepQuality but not strSleepStatus, so the
        /// user must still tap a face before ClickedSave will save.
        /// </summary>
        public async Task CallServiceGetData()
        {
            try
            {
                indicatorLayout.IsVisible = true;
                lblLoad.IsVisible = true;
                actIndicator2.IsVisible = true;
                actIndicator2.IsRunning = true;

                // Full internet access picks the server path. Any other state, including
                // constrained or unknown access, falls back to the local table.
                if (Xamarin.Essentials.Connectivity.NetworkAccess.Equals(Xamarin.Essentials.NetworkAccess.Internet))
                {
                    try
                    {
                        using (var client = new HttpClient())
                        {
                            // The form carries the appointment, the tab name "mood" and the
                            // session token as jwtToken.
                            var values = new FormUrlEncodedContent(new[]
                          {
                             new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                             new KeyValuePair<string, string>("tabName", "mood"),
                             new KeyValuePair<string, string>("jwtToken", Settings.SessionId)
                          });

                            var response = await client.PostAsync(Constants.baseUrl + Constants.getWellnessByAppointment, values);
                            // A non-success HTTP status throws here and goes to the inner catch,
                            // which skips all icon updates.
                            response.EnsureSuccessStatusCode();

                            var responseString = await response.Content.ReadAsStringAsync();
                            JObject response1 = JsonConvert.DeserializeObject<JObject>(responseString);
                            // A missing responseCode becomes "", so the comparison below fails
                            // quietly instead of throwing.
                            string response_code = response1.GetValue("responseCode")?.ToString() ?? "";

                            // Passes the endpoint, the response code and the raw body to
                            // Segment_Webservice before the code is checked, so non-"102" replies
                            // are reported too.
                            Segment_Webservice(Constants.getWellnessByAppointment, response1.GetValue("responseCode")?.ToString() ?? "", responseString, "");


                            // Only code "102" is read as a result. Any other code leaves the icons
                            // and strSleepQuality unchanged.
                            if (response_code.Equals("102"))
                            {
                                // If the body has no "list", GetValue returns null, the cast
                                // yields null and the foreach throws, landing in the inner catch.
                                var Jresult = (JArray)response1.GetValue("list");
                                // Each item highlights its own icon, so several items can light
                                // several faces, while strSleepQuality ends as the last item's
                                // value. A missing sleepQuality becomes "" and matches no branch.
                                foreach (JObject item in Jresult)
                                {
                                    strSleepQuality = item.GetValue("sleepQuality")?.ToString() ?? "";

                                    // "Rad" is the value stored for the smile face; the other four
                                    // values share their icon's name.
                                    if (strSleepQuality.Equals("Rad"))
                                    {
                                        icon_smile_mood1.Source = "smile.png";
                                    }
                                    else if (strSleepQuality.Equals("Good"))
                                    {
                                        icon_good_mood1.Source = "good.png";
                                    }
                                    else if (strSleepQuality.Equals("Meh"))
                                    {
                                        icon_meh_mood1.Source = "meh.png";

                                    }
                                    else if (strSleepQuality.Equals("Bad"))
                                    {
                                        icon_bad_mood1.Source = "Bad.png";

                                    }
                                    else if (strSleepQuality.Equals("Awful"))
                                    {
                                        icon_awful_mood1.Source = "awful.png";

                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reports the failure as a Segment "Exception" event keyed by
                        // Settings.MobilePhone and does not rethrow. Control then falls through to
                        // hide the loader below.
                        Client client_analytics = Segment.Analytics.Client;
                        string client_name = Settings.MobilePhone;
                        var event_name = "Exception";
                        Segment.Model.Properties properties = new Segment.Model.Properties();
                        properties.Add("Exception ", ex.StackTrace);
                        properties.Add("Exception Message ", ex.Message);
                        properties.Add("Exception Class ", "Record_SleepActivity");
                        client_analytics.Track(client_name, event_name, properties);
                    }
                }
                else
                {
                    // Reads the locally saved wellness rows for this appointment; only the first
                    // row is used.
                    List<Wellness_Activity_Table> results = (await dbOffline.GetWellnessActivity(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                    if (results.Count > 0)
                    {
                        // If the stored SleepQuality is null, the Equals call below throws and the
                        // outer catch hides the loader.
                        strSleepQuality = results[0].SleepQuality;

                        if (results[0].SleepQuality.Equals("Rad"))
                        {
                            icon_smile_mood1.Source = "smile.png";
                        }
                        else if (results[0].SleepQuality.Equals("Good"))
                        {
                            icon_good_mood1.Source = "good.png";
                        }
                        else if (results[0].SleepQuality.Equals("Meh"))
                        {
                            icon_meh_mood1.Source = "meh.png";
                        }
                        else if (results[0].SleepQuality.Equals("Bad"))
                        {
                            icon_bad_mood1.Source = "Bad.png";
                        }
                        else if (results[0].SleepQuality.Equals("Awful"))
                        {
                            icon_awful_mood1.Source = "awful.png";
                        }


                    }
                }

                // Reached after an online success, after an online failure swallowed by the inner
                // catch, and on the offline path.
                indicatorLayout.IsVisible = false;
                lblLoad.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
            }
            catch (Exception ex)
            {
                // The outer catch hides the loader itself because the hiding lines above were
                // skipped.
                indicatorLayout.IsVisible = false;
                lblLoad.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
                Client client_analytics = Segment.Analytics.Client;
                string client_name = Settings.MobilePhone;
                var event_name = "Exception";
                Segment.Model.Properties properties = new Segment.Model.Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "Record_SleepActivity");
                client_analytics.Track(client_name, event_name, properties);
            }

        }


        /// <summary>
        /// Save button handler. Without a tapped face it only shows a warning. Otherwise it starts
        /// CallServiceSaveData without awaiting it, so this catch sees only exceptions thrown
        /// before that method's first await.
        /// </summary>
        void ClickedSave(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(strSleepStatus))
                {
                    // The alert is not awaited, so the handler returns at once.
                    DisplayAlert(AppResources.alert_alert, AppResources.alert_recordsleep_saveWarn, AppResources.alert_ok);
                }
                else
                {
                    CallServiceSaveData();
                }
            }
            catch (Exception ex)
            {
                Client client_analytics = Segment.Analytics.Client;
                string client_name = Garsania.LocalDB.Settings.MobilePhone;
                var event_name = "Exception";
                Segment.Model.Properties properties = new Segment.Model.Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "Mood_Form");
                client_analytics.Track(client_name, event_name, properties);
            }
        }


       

        /// <summary>
        /// Sends the chosen strSleepQuality for this appointment. Online it posts to
        /// addWellNessMood. On code "102" it shows a success alert and pops the page; on any other
        /// code it shows the error alert and the page stays. Offline it writes a
        /// Wellness_Activity_Table row, then shows success and pops the page without any server
        /// reply.
        /// </summary>
        public async Task CallServiceSaveData()
        {
            try
            {
                if (Xamarin.Essentials.Connectivity.NetworkAccess.Equals(Xamarin.Essentials.NetworkAccess.Internet))
                {
                    // The loader is shown only on the online path; the offline path has no wait
                    // indicator.
                    indicatorLayout.IsVisible = true;
                    lblLoad.IsVisible = true;
                    actIndicator2.IsVisible = true;
                    actIndicator2.IsRunning = true;
                    try
                    {
                        using (var client = new HttpClient())
                        {
                            // Besides the appointment, client and caregiver ids and the token,
                            // only sleepQuality carries a value. activity, activityStatus and
                            // overAllMood are sent as empty strings.
                            var values = new FormUrlEncodedContent(new[]
                            {
                                new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                new KeyValuePair<string, string>("caregiverUUID", Settings.EmployeUUID),
                                new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                                new KeyValuePair<string, string>("careClientUUID", Shift_Summaries.shiftDetails_List[indexValue].uuid),
                                new KeyValuePair<string, string>("activity", ""),
                                new KeyValuePair<string, string>("activityStatus", ""),
                                new KeyValuePair<string, string>("sleepQuality", strSleepQuality),
                                new KeyValuePair<string, string>("overAllMood","")
                            });

                            var response = await client.PostAsync(Constants.baseUrl + Constants.addWellNessMood, values);
                            response.EnsureSuccessStatusCode();

                            var responseString = await response.Content.ReadAsStringAsync();
                            // Newtonsoft matches JSON names to properties without regard to case,
                            // so a "responseCode" field fills ResponseCode.
                            var jsonResponseSaveFoods = JsonConvert.DeserializeObject<JsonResponseSaveFood>(responseString);
                            // ResponseCode is null if the body lacks it; the Equals call below
                            // then throws and the inner catch shows the error alert.
                            string response_code = jsonResponseSaveFoods.ResponseCode;

                            Segment_Webservice(Constants.addWellNessMood, jsonResponseSaveFoods.ResponseCode, responseString, "");

                            indicatorLayout.IsVisible = false;
                            lblLoad.IsVisible = false;
                            actIndicator2.IsVisible = false;
                            actIndicator2.IsRunning = false;


                            // After the success alert is dismissed, PopAsync returns to the
                            // previous page.
                            if (response_code.Equals("102"))
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                                await Navigation.PopAsync();
                            }
                            else
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveError, AppResources.alert_ok);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // On a network or parse failure the label and panel are hidden and an
                        // error alert is shown; the page stays open.
                        lblLoad.IsVisible = false;
                        indicatorLayout.IsVisible = false;
                        Client client_analytics = Segment.Analytics.Client;
                        string client_name = Settings.MobilePhone;
                        var event_name = "Exception";
                        Properties properties = new Properties();
                        properties.Add("Exception ", ex.StackTrace);
                        properties.Add("Exception Message ", ex.Message);
                        properties.Add("Exception Class ", "Record_SleepActivity");
                        client_analytics.Track(client_name, event_name, properties);
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveError, AppResources.alert_ok);
                    }


                }
                else
                {
                    // The offline row starts with the chosen sleep quality, empty mood and
                    // activity fields, the session token and both ids.
                    Wellness_Activity_Table activity_Table = new Wellness_Activity_Table
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        Activity = "",
                        ActivityStatus = "",
                        CareClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                        JwtToken = Settings.SessionId,
                        SleepQuality = strSleepQuality,
                        OverAllMood = "",
                        CaregiverUUID = Settings.EmployeUUID,
                    };
                    // If a row already exists for the appointment, its mood, activity and activity
                    // status are copied in. Saving sleep then keeps them instead of writing them
                    // back empty.
                    List<Wellness_Activity_Table> results = (await dbOffline.GetWellnessActivity(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                    if (results.Count > 0)
                    {
                        activity_Table.OverAllMood = results[0].OverAllMood;
                        activity_Table.Activity = results[0].Activity;
                        activity_Table.ActivityStatus = results[0].ActivityStatus;
                    }

                    dbOffline.AddWellnessActivity(activity_Table);
                    // Success is reported as soon as AddWellnessActivity returns.
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // Only reports to Segment: no alert is shown and the page stays open.
                Client client_analytics = Segment.Analytics.Client;
                string client_name = Settings.MobilePhone;
                var event_name = "Exception";
                Properties properties = new Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "Record_SleepActivity");
                client_analytics.Track(client_name, event_name, properties);
            }
        }

        /// <summary>
        /// Face handler for "Awful": it sets both strings, gives the chosen face its full image and
        /// gives the other four their "_first" images. The other four handlers follow the same
        /// pattern for their own face.
        /// </summary>
        void MoodAwful1(object sender, EventArgs args)
        {
            try
            {
                strSleepStatus = "Awful";
                strSleepQuality = "Awful";
                icon_awful_mood1.Source = "awful.png";
                icon_smile_mood1.Source = "smile_first.png";
                icon_good_mood1.Source = "good_first.png";
                icon_meh_mood1.Source = "meh_first.png";
                icon_bad_mood1.Source = "Bad_first.png";
            }
            catch (Exception ex)
            {
                Client client_analytics = Segment.Analytics.Client;
                string client_name = Settings.MobilePhone;
                var event_name = "Exception";
                Segment.Model.Properties properties = new Segment.Model.Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "Record_SleepActivity");
                client_analytics.Track(client_name, event_name, properties);
                // After reporting, the exception is thrown again to whatever raised the event.
                throw ex;
            }
        }

        /// <summary>
        /// Smile face: strSleepStatus gets "Smile", but the value saved is "Rad", which is what
        /// CallServiceGetData maps back to this icon.
        /// </summary>
        void MoodSmile1(object sender, EventArgs args)
        {
            try
            {
                strSleepStatus = "Smile";
                icon_smile_mood1.Source = "smile.png";
                icon_good_mood1.Source = "good_first.png";
                icon_meh_mood1.Source = "meh_first.png";
                icon_bad_mood1.Source = "Bad_first.png";
                icon_awful_mood1.Source = "awful_first.png";
                strSleepQuality = "Rad";
            }
            catch (Exception ex)
            {
                Client client_analytics = Segment.Analytics.Client;
                string client_name = Settings.MobilePhone;
                var event_name = "Exception";
                Properties properties = new Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "Record_Sleep");
                client_analytics.Track(client_name, event_name, properties);
                throw ex;
            }
        }

        /// <summary>
        /// Good face: stores "Good" in both fields and puts the "_first" image on the other four
        /// faces.
        /// </summary>
        void MoodGood1(object sender, EventArgs args)
        {
            try
            {
                strSleepStatus = "Good";
                strSleepQuality = "Good";
                icon_good_mood1.Source = "good.png";
                icon_smile_mood1.Source = "smile_first.png";
                icon_meh_mood1.Source = "meh_first.png";
                icon_bad_mood1.Source = "Bad_first.png";
                icon_awful_mood1.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Client client_analytics = Segment.Analytics.Client;
                string client_name = Settings.MobilePhone;
                var event_name = "Exception";
                Properties properties = new Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "Record_SleepActivity");
                client_analytics.Track(client_name, event_name, properties);
                throw ex;
            }
        }

        /// <summary>
        /// Meh face: stores "Meh" in both fields and puts the "_first" image on the other four
        /// faces.
        /// </summary>
        void MoodMeh1(object sender, EventArgs args)
        {
            try
            {
                strSleepStatus = "Meh";
                strSleepQuality = "Meh";
                icon_meh_mood1.Source = "meh.png";
                icon_smile_mood1.Source = "smile_first.png";
                icon_good_mood1.Source = "good_first.png";
                icon_bad_mood1.Source = "Bad_first.png";
                icon_awful_mood1.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Client client_analytics = Segment.Analytics.Client;
                string client_name = Settings.MobilePhone;
                var event_name = "Exception";
                Properties properties = new Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "Record_SleepActivity");
                client_analytics.Track(client_name, event_name, properties);
                throw ex;
            }
        }


        /// <summary>
        /// Bad face: stores "Bad" in both fields; its full image is "Bad.png" with a capital B, as
        /// in the load path.
        /// </summary>
        void MoodBad1(object sender, EventArgs args)
        {
            try
            {
                strSleepStatus = "Bad";
                strSleepQuality = "Bad";
                icon_bad_mood1.Source = "Bad.png";
                icon_smile_mood1.Source = "smile_first.png";
                icon_good_mood1.Source = "good_first.png";
                icon_meh_mood1.Source = "meh_first.png";
                icon_awful_mood1.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Client client_analytics = Segment.Analytics.Client;
                string client_name = Settings.MobilePhone;
                var event_name = "Exception";
                Properties properties = new Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "Record_SleepActivity");
                client_analytics.Track(client_name, event_name, properties);
                throw ex;
            }
        }

        /// <summary>
        /// Save response body; CallServiceSaveData compares its ResponseCode with "102".
        /// </summary>
        public class JsonResponseSaveFood
        {
            public string ResponseCode
            {
                get;
                set;
            }
            public string ResponseMessage
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Response shape holding a code, a message and an array of JsonResponseGetMoodList entries
        /// under list.
        /// </summary>
        class JsonResponsegetMood
        {
            public string ResponseCode
            {
                get;
                set;
            }
            public string ResponseMessage
            {
                get;
                set;
            }

            public Models.ResponseJSON.JsonResponseGetMoodList[] list
            {
                get;
                set;
            }
        }




    }
}
