/*
 * Lets a care worker mark which of nine everyday activities a care client did during one
 * appointment, then saves that choice online or to the local database. Each activity is an Image
 * that toggles between a colored file and a gray file; the gray file means selected, and a
 * matching flag field holds "1" or "0". The parameterized constructor reads the appointment at the
 * given index of Home.Shift_Summaries.shiftDetails_List and starts CallServiceGetData. That method
 * preselects flags from the web service when the device has internet, or from the first local
 * Wellness_Activity_Table row for the appointment otherwise. ClickedSave joins the nine flags into
 * a tilde-separated string in the same order as the activity names and passes it to
 * CallServiceSaveData, which posts or stores it and closes the page on success. Most failures are
 * caught where they happen and reported to Segment analytics instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage.Table;
using Newtonsoft.Json.Linq;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Resources;
using Plugin.Media;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter;
using Segment;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Normal_Activity : ContentPage
    {
        /// <summary>
        /// Index into Home.Shift_Summaries.shiftDetails_List that picks the appointment and client
        /// this page works on; every service call and local lookup reads the list at this index.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Names of the nine activities, sent as the "activity" field on save; their order fixes
        /// which position in the status string belongs to which activity.
        /// </summary>
        String strActivity = "Friends~Tv~Gaming~Travel~Music~Reading~Shopping~Exercise~EatOut";
        /// <summary>
        /// Tilde-joined status string built by ClickedSave just before saving, e.g.
        /// "1~0~0~0~1~0~0~0~0"; it stays empty until then.
        /// </summary>
        String strActivityStatus = "";
        /// <summary>
        /// Flags 1 to 9 follow the order of strActivity: 1 Friends, 2 Tv, 3 Gaming, 4 Travel, 5
        /// Music, 6 Reading, 7 Shopping, 8 Exercise, 9 EatOut. "1" means selected (gray image
        /// shown) and "0" means not selected.
        /// </summary>
        String strActivityStatus1 = "0";
        String strActivityStatus2 = "0";
        String strActivityStatus3 = "0";
        String strActivityStatus4 = "0";
        String strActivityStatus5 = "0";
        String strActivityStatus6 = "0";
        String strActivityStatus7 = "0";
        String strActivityStatus8 = "0";
        String strActivityStatus9 = "0";
        String strActivityFriends = "";
        String strActivityTV = "";
        String strActivityGame = "";
        String strActivityTravel = "";
        String strActivityMusic = "";
        String strActivityReading = "";
        String strActivityShop = "";
        String strActivityExe = "";
        String strActivityEat = "";
        /// <summary>
        /// Local database manager, used when the device has no internet; it is set only by the
        /// constructor that takes an index.
        /// </summary>
        private DBConnection dbOffline;

        /// <summary>
        /// Builds the XAML only: no appointment is read, dbOffline stays unset and indexValue keeps
        /// its default of 0.
        /// </summary>
        public Normal_Activity()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prepares the page for the appointment at indexValue. The index must be valid for
        /// Home.Shift_Summaries.shiftDetails_List; otherwise the label line throws, the catch below
        /// logs it, and no data is loaded.
        /// </summary>
        public Normal_Activity(int indexValue)
        {
            // Sets every field back to the same values as the field initializers, so each flag
            // starts at "0" before any loaded data changes it.
            strActivity = "Friends~Tv~Gaming~Travel~Music~Reading~Shopping~Exercise~EatOut";
            strActivityStatus = "";
            strActivityStatus1 = "0";
            strActivityStatus2 = "0";
            strActivityStatus3 = "0";
            strActivityStatus4 = "0";
            strActivityStatus5 = "0";
            strActivityStatus6 = "0";
            strActivityStatus7 = "0";
            strActivityStatus8 = "0";
            strActivityStatus9 = "0";
            strActivityFriends = "";
            strActivityTV = "";
            strActivityGame = "";
            strActivityTravel = "";
            strActivityMusic = "";
            strActivityReading = "";
            strActivityShop = "";
            strActivityExe = "";
            strActivityEat = "";

            this.indexValue = indexValue;
            
            // Named XAML elements such as act_label_name only exist after this call, so it has to
            // run before the label and the loading overlay are touched.
            InitializeComponent();
            try
            {
               
                dbOffline = DBConnection.DefaultManager;
                 // Builds the question from a resource prefix and the client name, e.g. prefix +
                 // client name + " did today ?".
                 act_label_name.Text = AppResources.lbl_What + Home.Shift_Summaries.shiftDetails_List[indexValue].careClientName + " did today ?";
                // Starts loading without awaiting it, so the constructor returns while the request
                // or local read is still running; CallServiceGetData catches its own exceptions.
                CallServiceGetData();

                // Puts a badge on the second toolbar item using Settings.badgeCount, with red
                // background and white text.
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<Garsania.Interfaces.IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1],Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception ex)
            {
                // Reports the exception to Segment, keyed by the stored mobile phone, with its
                // stack trace and message.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception",new Segment.Model.Properties(){
                    {"Exception ",ex.StackTrace},
                    { "Exception Message ",ex.Message},
                    { "Exception Class ","Mood_Form" }
                            });
            }
        }

        /// <summary>
        /// Shape of the save response; only the code and the message are read. Newtonsoft matches
        /// the JSON keys to these properties without regard to case.
        /// </summary>
        public class JsonResponseSaveFood
        {
            public String ResponseCode { get; set; }
            public String ResponseMessage { get; set; }
        }

        private class JsonResponsegetMood
        {
            public String ResponseCode { get; set; }
            public String ResponseMessage { get; set; }
            public Garsania.Models.ResponseJSON.JsonResponseGetMoodList[] list { get; set; }
        }


        /// <summary>
        /// Fills the nine flags and images from saved data for the appointment. With internet it
        /// asks the web service; without it, it reads the local table. Either way it can only turn
        /// flags on, so anything absent from the data stays at "0".
        /// </summary>
        public async Task CallServiceGetData()
        {
            try
            {

                // Shows the loading overlay, label and spinner; both the normal path and the outer
                // catch hide them again.
                indicatorLayout.IsVisible = true;
                lblLoad.IsVisible = true;
                actIndicator2.IsVisible = true;
                actIndicator2.IsRunning = true;
                NetworkAccess networkAccess = Connectivity.NetworkAccess;
                // Only full internet access takes the web path; any other NetworkAccess value uses
                // the local table.
                if (networkAccess.Equals(NetworkAccess.Internet))
                {
                    try
                    {
                        using (var client = new HttpClient())
                        {
                            // Form fields for the request: the appointment id, the tab name "mood"
                            // and the session token.
                            var details = new FormUrlEncodedContent(new[]
                            {
                            new KeyValuePair<string, string>("appointmentId", Home.Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                            new KeyValuePair<string, string>("tabName", "mood"),
                            new KeyValuePair<string, string>("jwtToken", Settings.SessionId)

                            });
                            HttpResponseMessage localresponse = await client.PostAsync(Garsania.Data.Constants.baseUrl + Garsania.Data.Constants.getWellnessByAppointment, details);
                            // Throws for a non-success HTTP status; the inner catch below then
                            // logs it and the flags keep their defaults.
                            localresponse.EnsureSuccessStatusCode();
                            string result = await localresponse.Content.ReadAsStringAsync();
                            var jresp = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(result);
                            // A missing responseCode becomes "", which fails the "102" check and
                            // leaves everything unselected.
                            String resCode = jresp.GetValue("responseCode")?.ToString() ?? "";
                            
                            // The response is logged whether or not it reports success.
                            Segment.Analytics.Client.Track(Settings.MobilePhone, "Response of WS", new Segment.Model.Properties(){
                                { "ResponseCode",jresp.GetValue("responseCode")},
                                { "Response Message",jresp.GetValue("responseMessage")},
                                { "WebService", Garsania.Data.Constants.getWellnessByAppointment},
                                { "Response Json",result}
                             });
                            // "102" is the only code treated as success; for any other code the
                            // list is not read.
                            if (resCode.Equals("102"))
                            {
                                // Each list entry must hold an "activityList" object. If it is
                                // missing, the cast yields null, the next GetValue throws, and the
                                // inner catch ends the loop with only the earlier entries applied.
                                foreach (var item in (JArray)jresp.GetValue("list"))
                                {
                                    var innerItems = (JObject)((JObject)item).GetValue("activityList");
                                    // A flag is only switched on, never off. With two entries, one
                                    // with Friends "1" and one with Friends "0", Friends ends up
                                    // selected. Values other than "1" are ignored.
                                    if (innerItems.GetValue("Friends") != null)
                                    {
                                        String FriendsStatus = innerItems.GetValue("Friends")?.ToString() ?? "";
                                        if (FriendsStatus.Equals("1"))
                                        {
                                            btnFriends.Source = "friends_gray.png";
                                            strActivityStatus1 = "1";
                                        }
                                    }
                                    // Keys are checked in a different order from the flag numbers,
                                    // so each key must stay matched to its own flag: Music sets
                                    // flag 5 here.
                                    if (innerItems.GetValue("Music") != null)
                                    {
                                        String MusicStatus = innerItems.GetValue("Music")?.ToString()??"";
                                        if (MusicStatus.Equals("1"))
                                        {
                                            btnMusic.Source = "music_gray.png";
                                            strActivityStatus5 = "1";
                                        }
                                    }
                                    // Gaming sets flag 3 and shows the gray game image.
                                    if (innerItems.GetValue("Gaming") != null)
                                    {
                                        String GamingStatus = innerItems.GetValue("Gaming")?.ToString()??"";
                                        if (GamingStatus.Equals("1"))
                                        {
                                            btnGame.Source = "game_gray.png";
                                            strActivityStatus3 = "1";
                                        }
                                    }
                                    // Tv sets flag 2.
                                    if (innerItems.GetValue("Tv") != null)
                                    {
                                        String TvStatus = innerItems.GetValue("Tv")?.ToString()??"";
                                        if (TvStatus.Equals("1"))
                                        {
                                            btnTv.Source = "tv_gray.png";
                                            strActivityStatus2 = "1";
                                        }
                                    }
                                    // Travel sets flag 4.
                                    if (innerItems.GetValue("Travel") != null)
                                    {
                                        String TravelStatus = innerItems.GetValue("Travel")?.ToString()?? "";
                                        if (TravelStatus.Equals("1"))
                                        {
                                            btnTravel.Source = "travel_gray.png";
                                            strActivityStatus4 = "1";
                                        }
                                    }
                                    // Reading sets flag 6.
                                    if (innerItems.GetValue("Reading") != null)
                                    {
                                        String ReadingStatus = innerItems.GetValue("Reading")?.ToString() ?? "";
                                        if (ReadingStatus.Equals("1"))
                                        {
                                            btnReading.Source = "reading_gray.png";
                                            strActivityStatus6 = "1";
                                        }
                                    }
                                    // Shopping sets flag 7.
                                    if (innerItems.GetValue("Shopping") != null)
                                    {
                                        String ShoppingStatus = innerItems.GetValue("Shopping")?.ToString() ?? "";
                                        if (ShoppingStatus.Equals("1"))
                                        {
                                            btnShopping.Source = "shopping_gray.png";
                                            strActivityStatus7 = "1";
                                        }
                                    }
                                    // Exercise sets flag 8.
                                    if (innerItems.GetValue("Exercise") != null)
                                    {
                                        String ExerciseStatus = innerItems.GetValue("Exercise")?.ToString() ?? "";
                                        if (ExerciseStatus.Equals("1"))
                                        {
                                            btnExercise.Source = "exercise_gray.png";
                                            strActivityStatus8 = "1";
                                        }
                                    }
                                    // EatOut sets flag 9 and uses eat_gray.png as its selected
                                    // image.
                                    if (innerItems.GetValue("EatOut") != null)
                                    {
                                        String EatOutStatus = innerItems.GetValue("EatOut")?.ToString() ?? "";
                                        if (EatOutStatus.Equals("1"))
                                        {
                                            btnEat.Source = "eat_gray.png";
                                            strActivityStatus9 = "1";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // This catch swallows the error, so control still reaches the
                        // overlay-hiding lines after the if/else and the page stays usable with
                        // whatever was applied before the failure.
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",e.StackTrace},
                                                { "Exception Message ",e.Message},
                                                { "Exception Class ","Mood_Form"}
                            });
                        e.GetBaseException();
                    }
                }
                else
                {
                    // Offline, the stored rows for the appointment are read and only the first one
                    // is used; with no rows, every flag stays "0".
                    var GetWellnessActivityTable = (await dbOffline.GetWellnessActivity(Home.Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                    if (GetWellnessActivityTable.Count > 0)
                    {
                        String sleepQuality = GetWellnessActivityTable[0].SleepQuality;
                        String overMood = GetWellnessActivityTable[0].OverAllMood;
                        // ActivityStatus is expected to hold nine tilde-separated values in
                        // strActivity order, e.g. "1~0~0~0~1~0~0~0~0". With fewer than nine parts,
                        // one of the indexes below throws and the outer catch hides the overlay.
                        String[] tempActivityStatus = GetWellnessActivityTable[0].ActivityStatus.Split('~');
                        // The split values are copied into the row's per-activity properties,
                        // which are then checked one by one in the same way as the online path.
                        GetWellnessActivityTable[0].friends = tempActivityStatus[0];
                        GetWellnessActivityTable[0].tV = tempActivityStatus[1];
                        GetWellnessActivityTable[0].gaming = tempActivityStatus[2];
                        GetWellnessActivityTable[0].travel = tempActivityStatus[3];
                        GetWellnessActivityTable[0].music = tempActivityStatus[4];
                        GetWellnessActivityTable[0].reading = tempActivityStatus[5];
                        GetWellnessActivityTable[0].shopping = tempActivityStatus[6];
                        GetWellnessActivityTable[0].exercise = tempActivityStatus[7];
                        GetWellnessActivityTable[0].eatOut = tempActivityStatus[8];
                        // Each check also tests for null, then applies only the value "1".
                        if (GetWellnessActivityTable[0].friends != null && GetWellnessActivityTable[0].friends.Equals("1"))
                        {
                            btnFriends.Source = "friends_gray.png";
                            strActivityStatus1 = "1";
                        }
                        if (GetWellnessActivityTable[0].music != null && GetWellnessActivityTable[0].music.Equals("1"))
                        {
                            btnMusic.Source = "music_gray.png";
                            strActivityStatus5 = "1";
                        }
                        if (GetWellnessActivityTable[0].gaming != null && GetWellnessActivityTable[0].gaming.Equals("1"))
                        {
                            btnGame.Source = "game_gray.png";
                            strActivityStatus3 = "1";
                        }
                        if (GetWellnessActivityTable[0].tV != null && GetWellnessActivityTable[0].tV.Equals("1"))
                        {
                            btnTv.Source = "tv_gray.png";
                            strActivityStatus2 = "1";
                        }
                        if (GetWellnessActivityTable[0].travel != null && GetWellnessActivityTable[0].travel.Equals("1"))
                        {
                            btnTravel.Source = "travel_gray.png";
                            strActivityStatus4 = "1";
                        }
                        if (GetWellnessActivityTable[0].reading != null && GetWellnessActivityTable[0].reading.Equals("1"))
                        {
                            btnReading.Source = "reading_gray.png";
                            strActivityStatus6 = "1";
                        }
                        if (GetWellnessActivityTable[0].shopping != null && GetWellnessActivityTable[0].shopping.Equals("1"))
                        {
                            btnShopping.Source = "shopping_gray.png";
                            strActivityStatus7 = "1";
                        }
                        if (GetWellnessActivityTable[0].exercise != null && GetWellnessActivityTable[0].exercise.Equals("1"))
                        {
                            btnExercise.Source = "exercise_gray.png";
                            strActivityStatus8 = "1";
                        }
                        if (GetWellnessActivityTable[0].eatOut != null && GetWellnessActivityTable[0].eatOut.Equals("1"))
                        {
                            btnEat.Source = "eat_gray.png";
                            strActivityStatus9 = "1";
                        }

                    }

                }
                // Hides the overlay after either path. The online failures caught by the inner
                // catch also end up here.
                indicatorLayout.IsVisible = false;
                lblLoad.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
            }
            catch (Exception e)
            {
                // Hides the overlay on failures outside the inner catch as well, such as a bad
                // index or a short local status string, so the spinner does not keep running.
                indicatorLayout.IsVisible = false;
                lblLoad.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",e.StackTrace},
                                                { "Exception Message ",e.Message},
                                                { "Exception Class ","Mood_Form"}
                            });
            }
        }

        /// <summary>
        /// Saves the joined status string for the appointment. With internet it posts to the
        /// wellness endpoint and closes the page only on code "102". Without internet it writes a
        /// local row and closes the page. It expects ClickedSave to have built strActivityStatus
        /// first.
        /// </summary>
        public async Task CallServiceSaveData()
        {
            try
            {
                NetworkAccess networkAccess = Connectivity.NetworkAccess;
                // As when loading, only full internet access counts; any other state saves
                // locally.
                if (networkAccess.Equals(NetworkAccess.Internet))
                {
                    // The overlay is shown only on the online path, because the local save has
                    // nothing to wait for on the network.
                    indicatorLayout.IsVisible = true;
                    lblLoad.IsVisible = true;
                    actIndicator2.IsVisible = true;
                    actIndicator2.IsRunning = true;
                    try
                    {
                        using (var client = new HttpClient())
                        {
                            // The sleepQuality and overAllMood fields are sent as empty strings;
                            // only the activity names and their statuses carry data from this
                            // page.
                            var details = new FormUrlEncodedContent(new[]
                            {
                            new KeyValuePair<string, string>("appointmentId", Home.Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                            new KeyValuePair<string, string>("caregiverUUID", Settings.EmployeUUID),
                            new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                            new KeyValuePair<string, string>("careClientUUID", Home.Shift_Summaries.shiftDetails_List[indexValue].uuid),
                            new KeyValuePair<string, string>("activity", strActivity),
                            new KeyValuePair<string, string>("activityStatus", strActivityStatus),
                            new KeyValuePair<string, string>("sleepQuality", ""),
                            new KeyValuePair<string, string>("overAllMood","")

                            });
                            HttpResponseMessage localresponse = await client.PostAsync(Garsania.Data.Constants.baseUrl + Garsania.Data.Constants.addWellNessMood, details);
                            // A non-success HTTP status throws here and ends in the inner catch,
                            // which shows the save error alert.
                            localresponse.EnsureSuccessStatusCode();
                            string result = await localresponse.Content.ReadAsStringAsync();
                            var jresp = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonResponseSaveFood>(result);
                            String resCode = jresp.ResponseCode;
                            Segment.Analytics.Client.Track(Settings.MobilePhone, "Response of WS", new Segment.Model.Properties(){
                                { "ResponseCode",jresp.ResponseCode},
                                { "Response Message",jresp.ResponseMessage},
                                { "WebService", Garsania.Data.Constants.addWellNessMood},
                                { "Response Json",result}
                             });
                            // The overlay is hidden before either alert, whatever the response
                            // code.
                            indicatorLayout.IsVisible = false;
                            lblLoad.IsVisible = false;
                            actIndicator2.IsVisible = false;
                            actIndicator2.IsRunning = false;
                            // Only "102" counts as a successful save, the same code the load path
                            // accepts.
                            if (resCode.Equals("102"))
                            {
                                // Awaiting the alert waits until the user dismisses it, so the
                                // page closes only after that.
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                                await Navigation.PopAsync();
                            }
                            else
                            {
                                // On any other code the page stays open, so the user can change
                                // the selection and save again.
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveError, AppResources.alert_ok);
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        // The exception path hides the label and the overlay and shows the error
                        // alert. The indicator is left as it is.
                        lblLoad.IsVisible = false;
                        indicatorLayout.IsVisible = false;
                        e.GetBaseException();
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",e.StackTrace},
                                                { "Exception Message ",e.Message},
                                                { "Exception Class ","Mood_Form"}
                            });
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveError, AppResources.alert_ok);
                    }
                }
                else
                    {
                        // Offline row carrying the same values as the online request, with empty
                        // sleep and mood values to start with.
                        var addWellnessActivity = new Wellness_Activity_Table
                        {
                            AppointmentId = Home.Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                            Activity = strActivity,
                            ActivityStatus = strActivityStatus,
                            CareClientUUID = Home.Shift_Summaries.shiftDetails_List[indexValue].uuid,
                            JwtToken = Settings.SessionId,
                            SleepQuality = "",
                            OverAllMood = "",
                            CaregiverUUID = Settings.EmployeUUID
                        };
                        // Looks up any row already stored for this appointment so that its sleep
                        // and mood values can be carried over.
                        var GetWellnessActivityTable = (await dbOffline.GetWellnessActivity(Home.Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                        if (GetWellnessActivityTable.Count > 0)
                        {
                            String sleepQuality = GetWellnessActivityTable[0].SleepQuality;
                            String overMood = GetWellnessActivityTable[0].OverAllMood;
                            // Copies the first stored row's SleepQuality and OverAllMood into the
                            // new row, so those stored values are kept rather than replaced by the
                            // empty strings set above.
                            addWellnessActivity.SleepQuality = sleepQuality;
                            addWellnessActivity.OverAllMood = overMood;
                        }
                        // The row is passed to the local database and its result is not awaited,
                        // so the success alert does not depend on it.
                        dbOffline.AddWellnessActivity(addWellnessActivity);
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                        await Navigation.PopAsync();
                    }
            }
            catch (Exception e)
            {
                // Only logs; no alert is shown here, so a failure in the local save leaves the
                // page open with no message.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",e.StackTrace},
                                                { "Exception Message ",e.Message},
                                                { "Exception Class ","Mood_Form"}
                            });
            }
        }

        /// <summary>
        /// Toggles the Friends image and flag 1. The sender must be the Image that was tapped;
        /// anything else fails the cast and is logged.
        /// </summary>
        void Handle_Clicked(object sender, System.EventArgs e)
        {

            try
            {
                Image img = (Image)sender;

                // FileImageSource.ToString returns "File: " followed by the file name, so the
                // current state is read from the image itself. If the source matches neither name,
                // nothing changes.
                if (img.Source.ToString().Equals("File: friends.png"))
                {
                    
                    // Colored to gray means selected, so the flag becomes "1".
                    img.Source = "friends_gray.png";
                    strActivityStatus1 = "1";
                }
                else if (img.Source.ToString().Equals("File: friends_gray.png"))
                {
                    
                    // Gray back to colored clears the selection, so the flag becomes "0".
                    img.Source = "friends.png";
                    strActivityStatus1 = "0";
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",ex.StackTrace},
                                                { "Exception Message ",ex.Message},
                                                { "Exception Class ","Mood_Form"}
                                });
            }
        }

        /// <summary>
        /// Opens the notification page on top of this one. The push is not awaited, so the catch
        /// only sees errors thrown before the push starts.
        /// </summary>
        void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {

                Navigation.PushAsync(new Notification_Form());

            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",ex.StackTrace},
                                                { "Exception Message ",ex.Message},
                                                { "Exception Class ","Mood_Form"}
                                });
            }

        }

        /// <summary>
        /// Same toggle as Handle_Clicked, for the Tv image and flag 2.
        /// </summary>
        void btnTvClicked(object sender, EventArgs e)
        {
            try
            {

                Image img = (Image)sender;

                // The image state is read from the source's file name, as in Handle_Clicked.
                if (img.Source.ToString().Equals("File: tv.png"))
                {
                    
                    img.Source = "tv_gray.png";
                    strActivityStatus2 = "1";
                }
                else if (img.Source.ToString().Equals("File: tv_gray.png"))
                {
                    
                    img.Source = "tv.png";
                    strActivityStatus2 = "0";
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",ex.StackTrace},
                                                { "Exception Message ",ex.Message},
                                                { "Exception Class ","Mood_Form"}
                                });
            }
        }

        /// <summary>
        /// Toggles the Gaming image between game.png and game_gray.png and keeps flag 3 in step.
        /// </summary>
        void btnGameClicked(object sender, EventArgs e)
        {
            try
            {

                Image img = (Image)sender;

                if (img.Source.ToString().Equals("File: game.png"))
                {
                    
                    img.Source = "game_gray.png";
                    strActivityStatus3 = "1";
                }
                else if (img.Source.ToString().Equals("File: game_gray.png"))
                {
                    
                    img.Source = "game.png";
                    strActivityStatus3 = "0";
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",ex.StackTrace},
                                                { "Exception Message ",ex.Message},
                                                { "Exception Class ","Mood_Form"}
                                });
            }
        }

        /// <summary>
        /// Toggles Travel and flag 4, the fourth position in the saved status string.
        /// </summary>
        void btnTravelClicked(object sender, EventArgs e)
        {
            try
            {

                Image img = (Image)sender;

                if (img.Source.ToString().Equals("File: travel.png"))
                {
                    
                    img.Source = "travel_gray.png";
                    strActivityStatus4 = "1";
                }
                else if (img.Source.ToString().Equals("File: travel_gray.png"))
                {
                    
                    img.Source = "travel.png";
                    strActivityStatus4 = "0";
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",ex.StackTrace},
                                                { "Exception Message ",ex.Message},
                                                { "Exception Class ","Mood_Form"}
                                });
            }
        }

        /// <summary>
        /// Toggles Music and flag 5, the fifth position in the saved status string.
        /// </summary>
        void btnMusicClicked(object sender, EventArgs e)
        {
            try
            {

                Image img = (Image)sender;

                if (img.Source.ToString().Equals("File: music.png"))
                {
                    
                    img.Source = "music_gray.png";
                    strActivityStatus5 = "1";
                }
                else if (img.Source.ToString().Equals("File: music_gray.png"))
                {
                    
                    img.Source = "music.png";
                    strActivityStatus5 = "0";
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",ex.StackTrace},
                                                { "Exception Message ",ex.Message},
                                                { "Exception Class ","Mood_Form"}
                                });
            }
        }

        /// <summary>
        /// Toggles Reading and flag 6.
        /// </summary>
        void btnReadingClicked(object sender, EventArgs e)
        {
            try
            {

                Image img = (Image)sender;

                if (img.Source.ToString().Equals("File: reading.png"))
                {
                    
                    img.Source = "reading_gray.png";
                    strActivityStatus6 = "1";
                }
                else if (img.Source.ToString().Equals("File: reading_gray.png"))
                {
                    
                    img.Source = "reading.png";
                    strActivityStatus6 = "0";
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",ex.StackTrace},
                                                { "Exception Message ",ex.Message},
                                                { "Exception Class ","Mood_Form"}
                                });
            }
        }

        /// <summary>
        /// Toggles Shopping and flag 7.
        /// </summary>
        void btnShoppingClicked(object sender, EventArgs e)
        {
            try
            {

                Image img = (Image)sender;

                if (img.Source.ToString().Equals("File: shopping.png"))
                {
                    
                    img.Source = "shopping_gray.png";
                    strActivityStatus7 = "1";
                }
                else if (img.Source.ToString().Equals("File: shopping_gray.png"))
                {
                    
                    img.Source = "shopping.png";
                    strActivityStatus7 = "0";
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",ex.StackTrace},
                                                { "Exception Message ",ex.Message},
                                                { "Exception Class ","Mood_Form"}
                                });
            }
        }

        /// <summary>
        /// Toggles Exercise and flag 8.
        /// </summary>
        void btnExerciseClicked(object sender, EventArgs e)
        {
            try
            {

                Image img = (Image)sender;

                if (img.Source.ToString().Equals("File: exercise.png"))
                {
                    
                    img.Source = "exercise_gray.png";
                    strActivityStatus8 = "1";
                }
                else if (img.Source.ToString().Equals("File: exercise_gray.png"))
                {
                    
                    img.Source = "exercise.png";
                    strActivityStatus8 = "0";
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",ex.StackTrace},
                                                { "Exception Message ",ex.Message},
                                                { "Exception Class ","Mood_Form"}
                                });
            }
        }

        /// <summary>
        /// Toggles EatOut and flag 9; its unselected file is eat_out.png while its selected file is
        /// eat_gray.png, and both names must match the ones the load path sets.
        /// </summary>
        void btnEatClicked(object sender, EventArgs e)
        {
            try
            {

                Image img = (Image)sender;

                if (img.Source.ToString().Equals("File: eat_out.png"))
                {
                    
                    img.Source = "eat_gray.png";
                    strActivityStatus9 = "1";
                }
                else if (img.Source.ToString().Equals("File: eat_gray.png"))
                {
                    
                    img.Source = "eat_out.png";
                    strActivityStatus9 = "0";
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",ex.StackTrace},
                                                { "Exception Message ",ex.Message},
                                                { "Exception Class ","Normal_Activity"}
                                });
            }
        }

        /// <summary>
        /// Builds the status string from the current flags and starts the save.
        /// </summary>
        void ClickedSave(object sender, System.EventArgs e)
        {
            try
            {

                // Joins the flags in strActivity order. Example: with Friends and Music selected,
                // flags 1 and 5 are "1" and the result is "1~0~0~0~1~0~0~0~0".
                strActivityStatus = strActivityStatus1 + "~" + strActivityStatus2 + "~" + strActivityStatus3 + "~" + strActivityStatus4 + "~" + strActivityStatus5 + "~" + strActivityStatus6 + "~" + strActivityStatus7 + "~" + strActivityStatus8 + "~" + strActivityStatus9;
                if (strActivityStatus.Equals(""))
                {
                    DisplayAlert(AppResources.alert_message, AppResources.alert_normalactivity_saveWarn, AppResources.alert_ok);
                }
                else
                {
                   // The save is started without awaiting it, so this handler returns at once;
                   // CallServiceSaveData shows its own alerts and catches its own errors.
                   CallServiceSaveData();
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                                                { "Exception ",ex.StackTrace},
                                                { "Exception Message ",ex.Message},
                                                { "Exception Class ","Mood_Form"}
                                });
            }

        }
    }
}
