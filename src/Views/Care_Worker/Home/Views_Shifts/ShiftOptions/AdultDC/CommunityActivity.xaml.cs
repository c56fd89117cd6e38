/*
 * Shows a facility shift's daily activities, each with four answer images (active, passive,
 * reject, unable), and saves the chosen answers with optional notes. Get_Client_Fac_Activities
 * builds the rows from the web service when the device has internet, or from the local database
 * otherwise. It also seeds the parallel selectedId and selectedAnswers lists from answers already
 * stored. Img_Gesture_Tapped keeps those lists in step with the images the user enables or clears,
 * and Save_Fac_Activities turns them into a save request or into local rows. The shift is read
 * from the static shiftDetails_List of Facility_Clients and Shift_Summaries, so those lists must
 * be filled before this page loads or saves.
 */
using Garsania.LocalDB;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Garsania.Data.Constants;
using Garsania.LocalDB.Tables;
using Segment;
using Segment.Model;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.AdultDC
{
    public partial class CommunityActivity : ContentPage
    {
        /// <summary>
        /// Deserialized from both the load and the save responses. The save path reads only
        /// responseCode from it, while the load path also uses dataList and dailyNotes.
        /// </summary>
        public class Json_Get_Activities_Response
        {
            public string responseCode { get; set; }
            public string responseMessage { get; set; }
            public Json_Fac_ActivityList[] dataList { get; set; }
            public string dailyNotes { get; set; }
        }

        /// <summary>
        /// Body of the save request. dailyNotes stays null when the notes box is blank, and
        /// facilityShiftId is empty unless the two-argument constructor was used.
        /// </summary>
        public class Json_Add_Activities_Model
        {
            public string jwtToken { get; set; }
            public string caregiverUUID { get; set; }
            public string appointmentId { get; set; }
            public string dailyNotes { get; set; }
            public string facilityShiftId { get; set; }
            public Json_Fac_ActivityList[] dailyActivitiesList { get; set; }
        }

        /// <summary>
        /// One activity row. Loading reads DailyActivity, Id and answer, while saving fills only
        /// dailyActivitesId and answer.
        /// </summary>
        public class Json_Fac_ActivityList
        {
            public string DailyActivity { get; set; }
            public string Id { get; set; }
            public string answer { get; set; }
            public string dailyActivitesId { get; set; }
        }

        /// <summary>
        /// Reloading here is harmless because the loader clears the layout and both selection lists
        /// before it adds rows, so the rows are not duplicated.
        /// </summary>
        protected override void OnAppearing()
        {
            Get_Client_Fac_Activities();
            base.OnAppearing();
        }

        /// <summary>
        /// indexValue selects the shift's entry in Shift_Summaries' list. The activities are saved
        /// alike for every client of the shift, so the first client's entry in Facility_Clients'
        /// list is read.
        /// </summary>
        int indexValue;
        /// <summary>
        /// selectedId and selectedAnswers are parallel lists: the answer at index k belongs to the
        /// activity id at index k. Every add and remove touches both lists, so they always keep the
        /// same length.
        /// </summary>
        List<string> selectedId = new List<string>();
        List<string> selectedAnswers = new List<string>();
        /// <summary>
        /// One recognizer is shared by every answer image, so a single handler serves all rows and
        /// finds the row from the tapped image's parent grid.
        /// </summary>
        TapGestureRecognizer img_Gesture = new TapGestureRecognizer();
        /// <summary>
        /// Sent as facilityShiftId on save. It stays empty unless the two-argument constructor sets
        /// it.
        /// </summary>
        string facShiftId = "";
        DBConnection dbOffline;

        public CommunityActivity()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the offline database and the tap handler. Loading waits for OnAppearing.
        /// </summary>
        public CommunityActivity(int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;
            dbOffline = DBConnection.DefaultManager;

            img_Gesture.Tapped += Img_Gesture_Tapped;
        }

        /// <summary>
        /// Hides the notes label and frame, but edit_notes is still filled on load and read on
        /// save. Loading starts here and runs again in OnAppearing.
        /// </summary>
        public CommunityActivity(int indexValue,string facShiftId)
        {
            this.facShiftId = facShiftId;
            InitializeComponent();
            this.indexValue = indexValue;

            lblNotes.IsVisible = false;
            fmNotes.IsVisible = false;

            dbOffline = DBConnection.DefaultManager;

            img_Gesture.Tapped += Img_Gesture_Tapped;
            Get_Client_Fac_Activities();
        }

        /// <summary>
        /// async void, so callers cannot await it. The overlay covers the page until the end of the
        /// method, and any exception is caught so the overlay is still hidden.
        /// </summary>
        public async void Get_Client_Fac_Activities()
        {
            overlay.IsVisible = true;

            try
            {
                // With internet the rows come from the web service. Without it they come from the
                // stored Fac_DailyActivities_Shift_Table rows for the first client's appointment.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (var client = new HttpClient())
                    {
                        // The request identifies the shift by the first client's caregiverUUID and
                        // appointmentId.
                        var task = new JObject();
                        task.Add("jwtToken", Garsania.LocalDB.Settings.SessionId);
                        task.Add("caregiverUUID", Facility_Clients.shiftDetails_List[0].caregiverUUID);
                        task.Add("appointmentId", Facility_Clients.shiftDetails_List[0].appointmentId);

                        var result = await client.PostAsync(baseUrl + getClient_FacActivities, new StringContent(task.ToString(), Encoding.UTF8, "application/json"));
                        result.EnsureSuccessStatusCode();
                        var contents = await result.Content.ReadAsStringAsync();
                        // A copy without jwtToken is serialized for the analytics event, so the
                        // session token is not sent with it, while the original request keeps the
                        // token.
                        var loggedRequest = (JObject)task.DeepClone();
                        loggedRequest.Remove("jwtToken");
                        var json_string = JsonConvert.SerializeObject(loggedRequest);
                        Segment_Analytics.Segment_Webservice(getClient_FacActivities, "", contents, json_string);
                        var responseData = JsonConvert.DeserializeObject<Json_Get_Activities_Response>(contents);

                        // Only responseCode "102" builds the rows. Any other code shows the
                        // not-found alert and pops this page.
                        if (responseData.responseCode.Equals("102"))
                        {
                            // The clear runs before the rows are built, so a reload starts from an
                            // empty layout and empty selection lists.
                            fa_layout.Children.Clear();
                            selectedId.Clear();
                            selectedAnswers.Clear();
                            // Numbers the labels from 1, so the first activity is shown as "1. "
                            // followed by its name.
                            int i = 1;

                            foreach (var items in responseData.dataList)
                            {
                                var activity = new Label() { Text = i + ". " + items.DailyActivity };
                                activity.TextColor = Color.Black;

                                var fa_grid = new Grid { Margin = new Thickness(20, 0, 0, 10) };
                                // ClassId carries the activity id so the tap handler knows which
                                // activity an image belongs to. A null id becomes "", so all such
                                // rows share one key in the selection lists.
                                var fa_active = new Image { HeightRequest = 35, WidthRequest = 35, Source = "fa_active_d", ClassId = (items.Id != null ? items.Id : "") };
                                var fa_passive = new Image { HeightRequest = 35, WidthRequest = 35, Source = "fa_passive_d", ClassId = (items.Id != null ? items.Id : "") };
                                var fa_reject = new Image { HeightRequest = 35, WidthRequest = 35, Source = "fa_reject_d", ClassId = (items.Id != null ? items.Id : "") };
                                var fa_unable = new Image { HeightRequest = 35, WidthRequest = 35, Source = "fa_unable_d", ClassId = (items.Id != null ? items.Id : "") };

                                // A stored answer is added to the selection lists and lights its
                                // "_e" image. For example, answer "reject" on id "7" adds
                                // "7"/"reject" and shows fa_reject_e.png.
                                if (!string.IsNullOrWhiteSpace(items.answer))
                                {
                                    selectedId.Add(items.Id);
                                    selectedAnswers.Add(items.answer);

                                    if (items.answer.Equals("active"))
                                        fa_active.Source = "fa_active_e.png";
                                    else if (items.answer.Equals("passive"))
                                        fa_passive.Source = "fa_passive_e.png";
                                    else if (items.answer.Equals("reject"))
                                        fa_reject.Source = "fa_reject_e.png";
                                    else if (items.answer.Equals("unable"))
                                        fa_unable.Source = "fa_unable_e.png";
                                }

                                // The order these are added does not matter. The tap handler
                                // depends only on the grid order below.
                                fa_active.GestureRecognizers.Add(img_Gesture);
                                fa_reject.GestureRecognizers.Add(img_Gesture);
                                fa_passive.GestureRecognizers.Add(img_Gesture);
                                fa_unable.GestureRecognizers.Add(img_Gesture);

                                // Columns 0 to 3 match the tap handler's Children[0..3] lookups
                                // (active, passive, reject, unable), so this add order must not
                                // change.
                                fa_grid.Children.Add(fa_active, 0, 0);
                                fa_grid.Children.Add(fa_passive, 1, 0);
                                fa_grid.Children.Add(fa_reject, 2, 0);
                                fa_grid.Children.Add(fa_unable, 3, 0);

                                fa_layout.Children.Add(activity);
                                fa_layout.Children.Add(fa_grid);

                                i++;
                            }

                            // Notes left blank on the server keep whatever text edit_notes already
                            // holds.
                            if (!string.IsNullOrWhiteSpace(responseData.dailyNotes))
                            {
                                edit_notes.Text = responseData.dailyNotes;
                            }
                        }
                        else
                        {
                            // Leaving the page here means the user cannot save when the server
                            // returns no activity list.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityactivities_notFound, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                    }
                }
                else
                {
                    // An empty local list leaves the page as it is, with no alert and nothing
                    // cleared.
                    var list = await dbOffline.Get_Fac_Shift_DA(Facility_Clients.shiftDetails_List[0].appointmentId);
                    if(list.Count > 0)
                    {
                        var i = 1;
                        fa_layout.Children.Clear();
                        selectedId.Clear();
                        selectedAnswers.Clear();
                        foreach (Fac_DailyActivities_Shift_Table item in list)
                        {
                            var activity = new Label() { Text = i + ". " + item.DailyActivity };
                            activity.TextColor = Color.Black;

                            var fa_grid = new Grid { Margin = new Thickness(20, 0, 0, 10) };
                            // Offline rows use DailyActivityId as the ClassId, which is the same
                            // key the offline save writes back.
                            var fa_active = new Image { HeightRequest = 35, WidthRequest = 35, Source = "fa_active_d", ClassId = (item.DailyActivityId != null ? item.DailyActivityId : "") };
                            var fa_passive = new Image { HeightRequest = 35, WidthRequest = 35, Source = "fa_passive_d", ClassId = (item.DailyActivityId != null ? item.DailyActivityId : "") };
                            var fa_reject = new Image { HeightRequest = 35, WidthRequest = 35, Source = "fa_reject_d", ClassId = (item.DailyActivityId != null ? item.DailyActivityId : "") };
                            var fa_unable = new Image { HeightRequest = 35, WidthRequest = 35, Source = "fa_unable_d", ClassId = (item.DailyActivityId != null ? item.DailyActivityId : "") };

                            if (!string.IsNullOrWhiteSpace(item.Answer))
                            {
                                selectedId.Add(item.DailyActivityId);
                                selectedAnswers.Add(item.Answer);

                                if (item.Answer.Equals("active"))
                                    fa_active.Source = "fa_active_e.png";
                                else if (item.Answer.Equals("passive"))
                                    fa_passive.Source = "fa_passive_e.png";
                                else if (item.Answer.Equals("reject"))
                                    fa_reject.Source = "fa_reject_e.png";
                                else if (item.Answer.Equals("unable"))
                                    fa_unable.Source = "fa_unable_e.png";
                            }

                            fa_active.GestureRecognizers.Add(img_Gesture);
                            fa_reject.GestureRecognizers.Add(img_Gesture);
                            fa_passive.GestureRecognizers.Add(img_Gesture);
                            fa_unable.GestureRecognizers.Add(img_Gesture);

                            fa_grid.Children.Add(fa_active, 0, 0);
                            fa_grid.Children.Add(fa_passive, 1, 0);
                            fa_grid.Children.Add(fa_reject, 2, 0);
                            fa_grid.Children.Add(fa_unable, 3, 0);

                            fa_layout.Children.Add(activity);
                            fa_layout.Children.Add(fa_grid);

                            i++;
                        }

                        // The notes are read from the first stored row, because saving writes the
                        // same notes on every row.
                        if (!string.IsNullOrWhiteSpace((list[0]).DailyNotes))
                        {
                            edit_notes.Text = (list[0]).DailyNotes;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Runs after a success or after a caught exception, but not when the page was popped
            // on a non-"102" code, since that path also returns here.
            overlay.IsVisible = false;
        }

        /// <summary>
        /// The source name is the state: "_e" means chosen and "_d" means not chosen. Tapping a
        /// chosen image clears it, and tapping an unchosen one chooses it for that row.
        /// </summary>
        void Img_Gesture_Tapped(object sender, EventArgs e)
        {
            var image_Source = (Image)sender;
            // The parent is the four-column row grid built by the loader, so its Children are
            // reached by position.
            var parentGrid = (Grid)image_Source.Parent;

            // The else-if chain runs in order and takes the first name match, so its order decides
            // which branch a source string takes.
            if (image_Source.Source.ToString().Contains("_e.png"))
            {
                if (image_Source.Source.ToString().Contains("active"))
                    image_Source.Source = "fa_active_d.png";
                else if (image_Source.Source.ToString().Contains("passive"))
                    image_Source.Source = "fa_passive_d.png";
                else if (image_Source.Source.ToString().Contains("reject"))
                    image_Source.Source = "fa_reject_d.png";
                else if (image_Source.Source.ToString().Contains("unable"))
                    image_Source.Source = "fa_unable_d.png";

                // Clearing the row's answer removes the pair from both lists. For example, with
                // ids ["3","5"] and answers ["active","unable"], clearing "5" leaves ["3"] and
                // ["active"].
                var index = selectedId.IndexOf(image_Source.ClassId);
                if (index >= 0)
                {
                    selectedId.RemoveAt(index);
                    selectedAnswers.RemoveAt(index);
                }
            }
            else
            {
                // Each branch lights the tapped image and resets the row's other three images by
                // grid position, so only one image per row shows "_e".
                var answer = "";
                if (image_Source.Source.ToString().Contains("active"))
                {
                    image_Source.Source = "fa_active_e.png";
                    answer = "active";

                    // Children[1] is the passive image because the loader adds it to the grid
                    // second.
                    var passiveImageSource = (Image)parentGrid.Children[1];
                    passiveImageSource.Source = "fa_passive_d.png";

                    var rejectImageSource = (Image)parentGrid.Children[2];
                    rejectImageSource.Source = "fa_reject_d.png";

                    var unableImageSource = (Image)parentGrid.Children[3];
                    unableImageSource.Source = "fa_unable_d.png";
                }
                else if (image_Source.Source.ToString().Contains("passive"))
                {
                    image_Source.Source = "fa_passive_e.png";
                    answer = "passive";

                    var activeImageSource = (Image)parentGrid.Children[0];
                    activeImageSource.Source = "fa_active_d.png";

                    var rejectImageSource = (Image)parentGrid.Children[2];
                    rejectImageSource.Source = "fa_reject_d.png";

                    var unableImageSource = (Image)parentGrid.Children[3];
                    unableImageSource.Source = "fa_unable_d.png";
                }
                else if (image_Source.Source.ToString().Contains("reject"))
                {
                    image_Source.Source = "fa_reject_e.png";
                    answer = "reject";

                    var activeImageSource = (Image)parentGrid.Children[0];
                    activeImageSource.Source = "fa_active_d.png";

                    var passiveImageSource = (Image)parentGrid.Children[1];
                    passiveImageSource.Source = "fa_passive_d.png";

                    var unableImageSource = (Image)parentGrid.Children[3];
                    unableImageSource.Source = "fa_unable_d.png";
                }
                else if (image_Source.Source.ToString().Contains("unable"))
                {
                    image_Source.Source = "fa_unable_e.png";
                    answer = "unable";

                    var activeImageSource = (Image)parentGrid.Children[0];
                    activeImageSource.Source = "fa_active_d.png";

                    var passiveImageSource = (Image)parentGrid.Children[1];
                    passiveImageSource.Source = "fa_passive_d.png";

                    var rejectImageSource = (Image)parentGrid.Children[2];
                    rejectImageSource.Source = "fa_reject_d.png";
                }

                // If the activity already has an answer, it is replaced in place. Otherwise a new
                // pair is appended, so an id appears at most once.
                var index = selectedId.IndexOf(image_Source.ClassId);
                if (index >= 0)
                {
                    selectedAnswers[index] = answer;
                }
                else
                {
                    selectedId.Add(image_Source.ClassId);
                    selectedAnswers.Add(answer);
                }
            }
        }

        /// <summary>
        /// async void event handler. Both branches take their answers only from the selection
        /// lists, so activities with no answer are not sent or written.
        /// </summary>
        async void Save_Fac_Activities(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            try
            {
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (var cl = new HttpClient())
                    {
                        var endPoint = "";
                        var json_string = "";

                        Json_Add_Activities_Model model = new Json_Add_Activities_Model();
                        // The target is Shift_Summaries' entry at indexValue, while the rows were
                        // loaded through Facility_Clients.
                        model.facilityShiftId = facShiftId;
                        model.jwtToken = Garsania.LocalDB.Settings.SessionId;
                        model.caregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                        model.appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;

                        // Blank notes leave dailyNotes null, and Newtonsoft's default settings
                        // write it as null in the request.
                        if (!string.IsNullOrWhiteSpace(edit_notes.Text))
                        {
                            model.dailyNotes = edit_notes.Text;
                        }

                        var activityList = new List<Json_Fac_ActivityList>();

                        // The pairs are rebuilt in list order. For example, ids ["3","8"] with
                        // answers ["active","reject"] become two dailyActivitiesList entries.
                        for (int i = 0; i < selectedId.Count; i++)
                        {
                            var activity = new Json_Fac_ActivityList();
                            activity.dailyActivitesId = selectedId[i];
                            activity.answer = selectedAnswers[i];

                            activityList.Add(activity);
                        }

                        model.dailyActivitiesList = activityList.ToArray();

                        json_string = JsonConvert.SerializeObject(model);

                        // The save endpoint is a fixed path joined to baseUrl, whereas loading
                        // uses the getClient_FacActivities constant.
                        endPoint = "/DailyActivityWS/addDailyActivityByFacilityId";

                        var result = await cl.PostAsync(baseUrl + endPoint, new StringContent(json_string, Encoding.UTF8, "application/json"));
                        result.EnsureSuccessStatusCode();
                        var contents = await result.Content.ReadAsStringAsync();
                        var responseData = JsonConvert.DeserializeObject<Json_Get_Activities_Response>(contents);
                        // The request is logged without jwtToken, so the session token is not
                        // sent with the event.
                        model.jwtToken = null;
                        json_string = JsonConvert.SerializeObject(model);
                        Segment_Analytics.Segment_Webservice(endPoint, responseData.responseCode, contents, json_string);
                        // "102" shows the success alert. "104" and any other code both show the
                        // save-error text, but under different titles.
                        if (responseData.responseCode.Equals("102"))
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityactivities_saveSuccess, AppResources.alert_ok);
                        }
                        else if (responseData.responseCode.Equals("104"))
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityactivities_saveError, AppResources.alert_ok);
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_error, AppResources.alert_facilityactivities_saveError, AppResources.alert_ok);
                        }
                    }
                }
                else
                {
                    // Offline, every selected pair is written once per client of the shift. For
                    // example, three clients and two answers give six rows.
                    foreach (Models.ResponseJSON.ShiftDetailsModel items in Facility_Clients.shiftDetails_List)
                    {
                        for (int i = 0; i < selectedId.Count; i++)
                        {

                            var item = new Fac_DailyActivities_Shift_Table();
                            item.DailyActivityId = selectedId[i];
                            item.Answer = selectedAnswers[i];
                            item.AppointmentId = items.appointmentId;
                            item.CaregiverUUID = items.caregiverUUID;
                            // Each row stores the raw notes text, which may be null or blank, and
                            // the offline loader reads the notes back from the first row.
                            item.DailyNotes = edit_notes.Text;

                            await dbOffline.Add_Fac_Shift_DA(item);
                        }
                    }

                    // The success alert is shown once, after every row is written. A failure
                    // partway through goes to the catch, and the error alert is shown instead.
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityactivities_saveSuccess, AppResources.alert_ok);
                }
            }
            catch (Exception)
            {
                await DisplayAlert(AppResources.alert_error, AppResources.alert_facilityactivities_saveError, AppResources.alert_ok);
            }

            overlay.IsVisible = false;
        }

        /// <summary>
        /// Replaces the app's main page with a new NavigationPage rooted at Home_Page, which drops
        /// the current navigation stack instead of popping it.
        /// </summary>
        void OnClick(System.Object sender, System.EventArgs e)
        {
            try
            {
                var mainPage = Application.Current;

                // The bar color and text color are set on the new page before it becomes MainPage.
                var nav = new NavigationPage(new Home_Page());

                nav.BarBackgroundColor = Color.FromHex("#393f4d");
                nav.BarTextColor = Color.White;

                mainPage.MainPage = nav;
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityActivity" } });
            }
        }

        /// <summary>
        /// Opens the notifications page on top of the current navigation stack.
        /// </summary>
        void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so this catch covers only exceptions thrown before its
                // task returns.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityActivity" } });
            }
        }
    }
}
