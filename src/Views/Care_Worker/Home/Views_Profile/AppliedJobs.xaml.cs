/*
 * Loads the signed-in caregiver's job posts from the jobs API whenever the page appears, keeps
 * only those marked as applied, and shows them in Jobs_ListView. OnAppearing calls
 * CallServiceAsync, which posts the session token and email, stores the parsed posts in jobPosts
 * and then calls RendererUI. RendererUI fills display text and visibility flags on each kept model
 * before binding AllJobsList. If the service answers with any other code, or no applied posts
 * remain, an alert is shown and the page is popped. Tapping a row or its message button opens
 * YaaHrJobMessages for that model and stores its uuid in a static field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppliedJobs : ContentPage
    {
        /// <summary>
        /// Ids of the applied posts, cleared and rebuilt on every render.
        /// </summary>
        private List<string> jobList = new List<string>();
        /// <summary>
        /// Every post from the last successful service call, applied or not; RendererUI reads it by
        /// index.
        /// </summary>
        private List<AllJobPostsModel> jobPosts = new List<AllJobPostsModel>();
        private List<AgencyData> agencyList = new List<AgencyData>();
        /// <summary>
        /// These static fields are shared by every instance of the page. The render loop and the
        /// tap handlers overwrite uuid.
        /// </summary>
        public static string uuid = "";
        public static string strjobId = "";
        public static string strCreatdBy = "";
        /// <summary>
        /// Collection bound to Jobs_ListView; it is cleared and refilled on each render, so it
        /// holds only applied posts.
        /// </summary>
        ObservableCollection<AllJobPostsModel> AllJobsList = new ObservableCollection<AllJobPostsModel>();
        /// <summary>
        /// Holds the same object references as jobPosts in the same order, because AllJobPostsModel
        /// is a class. Writing through list_10[i] or jobPosts[i] changes the same model.
        /// </summary>
        private AllJobPostsModel[] list_10 { get; set; }
        private int totalCount;
        private ScrollView scrollView = new ScrollView();
        private StackLayout stack1 = new StackLayout();
        private Grid grid2 = new Grid() { VerticalOptions = LayoutOptions.StartAndExpand };
        private TapGestureRecognizer tap = new TapGestureRecognizer();
        /// <summary>
        /// Shape of the service reply that Newtonsoft fills by matching property names; jobList
        /// carries the posts.
        /// </summary>
        public class JsonResponseGetJobPostData
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
            public AllJobPostsModel[] jobList { get; set; }
        }
        /// <summary>
        /// Row model. Fields from the server sit beside display-only members (TextEntryLevel,
        /// TextSalary, FullJobAddress and the view flags) that RendererUI computes for the list
        /// bindings.
        /// </summary>
        public class AllJobPostsModel
        {
            public string jobPostId { get; set; }
            public string jobTitle { get; set; }
            public string date { get; set; }
            public string companyName { get; set; }
            public string createdBy { get; set; }
            public string jobStatus { get; set; }
            public string JobExpiredDate { get; set; }
            public string entrylevel { get; set; }
            public string salaryHigh { get; set; }
            public string salaryLow { get; set; }
            public string SalaryType { get; set; }
            public string experience { get; set; }
            public string JobAddress { get; set; }
            public string JobCity { get; set; }
            public string JobState { get; set; }
            public string JobZipCode { get; set; }
            public string type { get; set; }
            public string TextEntryLevel { get; set; }
            public string TextSalary { get; set; }
            public string compContactNo { get; set; }
            public string compEmail { get; set; }
            public bool viewEntryLevel { get; set; }
            public bool viewSalary { get; set; }
            public bool viewExperience { get; set; }
            public bool viewSalaryType { get; set; }
            public bool viewExpDate { get; set; }
            public bool viewAddress { get; set; }
            public bool viewContactNo { get; set; }
            public string FullJobAddress { get; set; }
            public bool IsMessage { get; set; }
            public string ApplyStatus { get; set; }
            public string uuid { get; set; }
        }
        /// <summary>
        /// Fetches the posts and hands them to RendererUI. Every failure ends in the catch, which
        /// hides the indicator and logs to analytics without alerting the user.
        /// </summary>
        public async Task CallServiceAsync()
        {
            var reqJSON = "";
            try
            {
                var current = Connectivity.NetworkAccess;
                // Without internet access no request is made: the indicator is hidden and the list
                // keeps whatever it showed before.
                if (current == NetworkAccess.Internet)
                {
                    using (var cl = new HttpClient())
                    {
                        indicatorLayout.IsVisible = true;
                        string url = Data.Constants.jobsApiHost + "/WebServicesLormeTor-0.0.1-SNAPSHOT/api/JobPost/getJobPostByCaregiver";

                        var ctype = "application/json";

                        // The request body carries the session token and the email from Settings.
                        var oJsonObject = new JObject();
                        oJsonObject.Add("jwtToken", Settings.SessionId);
                        oJsonObject.Add("emailId", Settings.Email);

                        var request = await cl.PostAsync(url, new StringContent(oJsonObject.ToString(), Encoding.UTF8, ctype));
                        var result = await request.Content.ReadAsStringAsync();
                        // A copy without the token is what gets logged, so the analytics record
                        // never contains the session token.
                        var logJsonObject = (JObject)oJsonObject.DeepClone();
                        logJsonObject.Remove("jwtToken");
                        reqJSON = JsonConvert.SerializeObject(logJsonObject);
                        // The call is logged before the status check, so failed HTTP statuses are
                        // recorded too.
                        Utils.Segment_Analytics.Segment_Webservice("/JobPost/getJobPostByCaregiver", request.StatusCode.ToString(), result, reqJSON);
                        // A non-success status throws here and skips parsing, so the list is not
                        // touched.
                        request.EnsureSuccessStatusCode(); //Throw exception if not success

                        var response = JsonConvert.DeserializeObject<JsonResponseGetJobPostData>(result);
                        // Only this exact code leads to rendering. A null ResponseCode throws here
                        // and lands in the catch.
                        if (response.ResponseCode.Equals("102"))
                        {
                            // A null jobList makes ToList throw, which is also caught and logged.
                            jobPosts = response.jobList.ToList();
                            totalCount = jobPosts.Count;
                            await RendererUI();
                        }
                        else
                        {
                            indicatorLayout.IsVisible = false;
                            await DisplayAlert(AppResources.alert_alert, AppResources.jobs_noJobs, AppResources.alert_ok);

                            // The user is sent back after dismissing the no-jobs alert.
                            await Navigation.PopAsync();
                        }
                    }
                }
                // Reached after both branches and on the no-internet path, so the indicator never
                // stays visible.
                indicatorLayout.IsVisible = false;
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetAllJobs /JobPost/getJobPostByCaregiver" + reqJSON, "AppliedJobs");
            }
        }
        /// <summary>
        /// Walks every fetched post, skips any whose ApplyStatus is not exactly "Applied", and
        /// turns raw fields into display text and flags for each kept post. Each field group is
        /// handled independently.
        /// </summary>
        private async Task RendererUI()
        {
            try
            {
                jobList.Clear();
                Jobs_ListView.ItemsSource = null;
                // Take with the full count copies every reference, so index i in list_10 and in
                // jobPosts names the same post.
                list_10 = jobPosts.Take(jobPosts.Count).ToArray();
                AllJobsList.Clear();
                for (int i = 0; i < list_10.Length; i++)
                {
                    // This runs for every post, applied or not, so after the loop uuid holds the
                    // last fetched post's value.
                    uuid = list_10[i].uuid;
                    // The comparison is ordinal and case-sensitive, so "applied" or a blank status
                    // drops the post.
                    if (!string.IsNullOrWhiteSpace(list_10[i].ApplyStatus) && list_10[i].ApplyStatus.Equals("Applied"))
                    {
                        // The address flag set here is replaced further down by the city/state/zip
                        // check. Its final value depends only on those three fields.
                        if (!string.IsNullOrWhiteSpace(list_10[i].JobAddress))
                        {
                            list_10[i].viewAddress = true;
                        }
                        else
                        {
                            list_10[i].viewAddress = false;
                        }
                        list_10[i].IsMessage = true;
                        jobList.Add(jobPosts[i].jobPostId);
                        if (!string.IsNullOrWhiteSpace(list_10[i].entrylevel))
                        {
                            var txtEntryLvl = new Label() { Text = AppResources.jobs_entryLevel };
                            txtEntryLvl.TextColor = Color.Black;
                            // "0" reads as no. Any other non-blank value, such as "1" or "2",
                            // reads as yes.
                            if (list_10[i].entrylevel.Equals("0"))
                            {
                                list_10[i].TextEntryLevel = AppResources.jobs_entryLevel + AppResources.alert_no;
                            }
                            else
                            {
                                list_10[i].TextEntryLevel = AppResources.jobs_entryLevel + AppResources.alert_yes;
                            }
                            list_10[i].viewEntryLevel = true;
                        }
                        else
                        {
                            list_10[i].viewEntryLevel = false;
                        }
                        // The salary text is shown when either bound is present. For example, low
                        // "15" and high "20" give "$15-20", low alone gives "$15", and high "20"
                        // alone gives "$20".
                        if (!string.IsNullOrWhiteSpace(list_10[i].salaryLow) || !string.IsNullOrWhiteSpace(jobPosts[i].salaryHigh))
                        {

                            if (!string.IsNullOrWhiteSpace(list_10[i].salaryLow))
                            {
                                list_10[i].TextSalary = "$" + list_10[i].salaryLow;
                                if (!string.IsNullOrWhiteSpace(list_10[i].salaryHigh))
                                {
                                    list_10[i].TextSalary = "$" + list_10[i].salaryLow + "-" + list_10[i].salaryHigh;
                                }
                            }
                            else
                            {
                                list_10[i].TextSalary = "$" + list_10[i].salaryHigh;
                            }
                            list_10[i].viewSalary = true;
                        }
                        else
                        {
                            list_10[i].viewSalary = false;
                        }
                        if (!string.IsNullOrWhiteSpace(list_10[i].SalaryType))
                        {
                            // A value containing "Data not found" is treated as absent. Otherwise
                            // the salary type is upper-cased in place on the shared model.
                            if (!list_10[i].SalaryType.Contains("Data not found"))
                            {
                                jobPosts[i].SalaryType = jobPosts[i].SalaryType.ToUpper();

                                list_10[i].viewSalaryType = true;
                            }
                            else
                            {
                                list_10[i].viewSalaryType = false;
                            }
                        }
                        else
                        {
                            list_10[i].viewSalaryType = false;
                        }
                        if (!string.IsNullOrWhiteSpace(list_10[i].experience))
                        {
                            // The same "Data not found" check as the salary type decides whether
                            // experience is shown.
                            if (!list_10[i].experience.Contains("Data not found"))
                            {
                                jobPosts[i].experience = jobPosts[i].experience;

                                list_10[i].viewExperience = true;
                            }
                            else
                            {
                                list_10[i].viewExperience = false;

                            }
                        }
                        else
                        {
                            list_10[i].viewExperience = false;
                        }
                        try
                        {
                            // Contact details, the address and the expiry date each sit in their
                            // own try, so a failure in one does not stop the post from being
                            // added.
                            if (!string.IsNullOrWhiteSpace(jobPosts[i].compContactNo))
                            {
                                list_10[i].viewContactNo = true;
                            }
                            else
                            {
                                list_10[i].viewContactNo = false;
                            }
                            // City, state and zip are gathered, skipping blanks, and joined with
                            // ", ". For example, "Springfield", blank and "62701" give
                            // "Springfield, 62701".
                            var list = new List<string>();

                            if (!string.IsNullOrWhiteSpace(list_10[i].JobCity))
                            {
                                list.Add(list_10[i].JobCity);
                            }
                            if (!string.IsNullOrWhiteSpace(list_10[i].JobState))
                            {
                                list.Add(list_10[i].JobState);
                            }
                            if (!string.IsNullOrWhiteSpace(list_10[i].JobZipCode))
                            {
                                list.Add(list_10[i].JobZipCode);
                            }

                            list_10[i].FullJobAddress = string.Join(", ", list);


                            // The address row is shown when at least one of the three parts was
                            // present.
                            if (list.Count > 0)
                            {
                                list_10[i].viewAddress = true;
                            }
                            else
                            {
                                list_10[i].viewAddress = false;
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                        try
                        {
                            // A parsable value is rewritten in place as a three-letter month, a
                            // two-digit day and a four-digit year; the month name follows the
                            // current culture. An unparsable value throws into the empty catch,
                            // which leaves the raw string and the flag's earlier value.
                            if (!string.IsNullOrWhiteSpace(list_10[i].JobExpiredDate))
                            {
                                list_10[i].JobExpiredDate = Convert.ToDateTime(jobPosts[i].JobExpiredDate, System.Globalization.CultureInfo.InvariantCulture).ToString("MMM dd, yyyy");
                                list_10[i].viewExpDate = true;
                            }
                            else
                            {
                                list_10[i].viewExpDate = false;
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        // The post is added even if one of the inner try blocks failed.
                        AllJobsList.Add(list_10[i]);
                    }
                }
                // Setting null first forces the list to rebind even if the same collection
                // instance was already assigned.
                if (AllJobsList.Count > 0)
                {
                    Jobs_ListView.ItemsSource = null;
                    Jobs_ListView.ItemsSource = AllJobsList;
                }
                else
                {
                    // Posts came back but none were applied, so the user is told and the page is
                    // popped.
                    await DisplayAlert(AppResources.alert_message, AppResources.jobs_noJobs, AppResources.alert_ok);
                    await Navigation.PopAsync();

                }
                indicatorLayout.IsVisible = false;
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "RendererUI", "AppliedJobs");
            }
        }
        /// <summary>
        /// Both constructors build the XAML and start with an empty agency list. The data arrives
        /// later in OnAppearing.
        /// </summary>
        public AppliedJobs()
        {
            InitializeComponent();
            agencyList = new List<AgencyData>();
        }
        public AppliedJobs(bool isNavigate)
        {
            InitializeComponent();
            agencyList = new List<AgencyData>();
            // Only on Android is the navigation bar's back button hidden for this page.
            if (Device.RuntimePlatform == "Android")
            {
                NavigationPage.SetHasBackButton(this, false);
            }
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                bool canScroll = scrollView.ContentSize.Height > scrollView.Height;
                double currentScrollY = scrollView.ScrollY;
                double maxScroll = scrollView.ContentSize.Height - scrollView.Height;
            }
            catch (Exception ex)
            {
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "ScrollView_Scrolled", "AppliedJobs");
            }
        }

        private async void ListViewItemAppear(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                var item = (AllJobPostsModel)e.Item;


            }
            catch (Exception ex)
            {
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "ListViewItemAppear", "AppliedJobs");
            }
            return;
        }
        /// <summary>
        /// Runs every time the page becomes visible, including on return from a pushed page. Each
        /// return triggers a fresh request and a full re-render.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                stack1.Children.Clear();
                await CallServiceAsync();
                
            }
            catch (Exception ex)
            {
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "OnAppearing", "AppliedJobs");
            }
        }


        /// <summary>
        /// Clearing the selection lets the same row be tapped again and stops the highlight.
        /// Resetting the cell background to white covers the platform selection color.
        /// </summary>
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            Jobs_ListView.SelectedItem = null;
            var list = (ViewCell)sender;
            list.View.BackgroundColor = Color.White;
        }

        /// <summary>
        /// The button's BindingContext is the row's model. Any other context is ignored, so only a
        /// real row opens the messages page.
        /// </summary>
        private void BtnMessage_Clicked(object sender, EventArgs e)
        {
            try
            {
                var list = (ImageButton)sender;
                if (list.BindingContext is AllJobPostsModel item2)
                {
                   uuid = item2.uuid;
                    Navigation.PushAsync(new YaaHrJobMessages(item2));
                }
            }
            catch (Exception ex)
            {
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "BtnMessage_Clicked", "AppliedJobs");
            }
        }

        /// <summary>
        /// Does the same as the message button, but is raised by tapping the row's Frame.
        /// </summary>
        private void listItemTapped(object sender, EventArgs e)
        {
            try
            {
                var list = (Frame)sender;
                if (list.BindingContext is AllJobPostsModel item2)
                {
                   uuid = item2.uuid;
                   Navigation.PushAsync(new YaaHrJobMessages(item2));
                }
            }
            catch (Exception ex)
            {
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "BtnMessage_Clicked", "AppliedJobs");
            }
        }

        /// <summary>
        /// Replaces the application's root page with a new NavigationPage holding Home_Page. This
        /// discards the whole current navigation stack rather than pushing a page.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                // This handler logs straight to the analytics client, keyed by the user's mobile
                // phone setting, rather than through the shared Utils helper.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", ex.StackTrace).Add("Exception Message ", ex.Message).Add("Exception Class ", "AppliedJobs"));
            }
        }

        /// <summary>
        /// Pushes the notifications page onto the current stack, so back returns here.
        /// </summary>
        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", ex.StackTrace).Add("Exception Message ", ex.Message).Add("Exception Class ", "AppliedJobs"));
            }

        }
    }
}
