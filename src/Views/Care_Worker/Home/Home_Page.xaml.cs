/*
 * Home screen for a care worker. Each time it appears it checks with the server whether the
 * worker's phone is linked to an agency and stores the answer in Settings.IsMobileConnected. When
 * it is linked, it fetches a summary that fills the message, open-shift and reminder badges. Once
 * that check succeeds, it offers an app update if one exists and, for a first-time user, shows a
 * welcome notice that is also saved as an unread local notification. The tap handlers open the
 * feature pages, and several of them stay closed until the phone is linked.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home.Views_Home;
using Garsania.Views.Care_Worker.Home.Views_Home.Feedbacks;
using Garsania.Views.Care_Worker.Home.Views_Home.Messages;
using Garsania.Views.Care_Worker.Home.Views_Home.OpenShifts;
using Garsania.Views.Care_Worker.Home.Views_Profile;
using Garsania.Views.OnBoarding;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.LatestVersion;
using Segment;
using Segment.Model;
using Xamarin.Forms;
using static Garsania.Data.Constants;
using static Garsania.Resources.AppResources;
using static Garsania.LocalDB.Settings;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Home_Page : ContentPage
    {
        /// <summary>
        /// Set again on sign-out and by the profile pages; the lock screens read it.
        /// </summary>
        public static bool firstTime;

        /// <summary>
        /// Reply of the email and account services (addCgEmailAddress, deleteAccount).
        /// </summary>
        public class JsonAddEmailAddress_Res
        {
            public string responseCode { get; set; }
            public string responseMessage { get; set; }
            public string oldMobileNo { get; set; }
        }
       
        /// <summary>
        /// Obtained and initialised in ShowLocalNotificaion, so it is null until that method has
        /// run at least once.
        /// </summary>
        INotificationManager notificationManager;
        /// <summary>
        /// Local copy of the badge count, reloaded from Settings.badgeCount in
        /// ShowLocalNotificaion; ShowNotification increments it and writes it back.
        /// </summary>
        int notificationNumber;

        /// <summary>
        /// The notification badge is set only after the connection check and all of its follow-up
        /// calls have finished, so it reflects any count saved during that chain.
        /// </summary>
        protected async override void OnAppearing()
        {
            await CheckMobileConnection();

            notification_counter.Text = badgeCount.ToString() ?? "";
            if (badgeCount > 0)
            {
                notification_counterframe.IsVisible = true;
            }
            else
            {
                notification_counterframe.IsVisible = false;
            }

           
           
        }

        string AuthType = "";
        /// <summary>
        /// Shared database manager that AddNotification writes notification rows through.
        /// </summary>
        DBConnection manager = DBConnection.DefaultManager;
        /// <summary>
        /// Fills the header from values stored in Settings. No network call happens here; server
        /// data arrives later through OnAppearing.
        /// </summary>
        public Home_Page()
        {

            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            cg_Name.Text = Garsania.LocalDB.Settings.Name;
            cg_Email.Text = Garsania.LocalDB.Settings.Email;
            // The stored number is shown with a "+1 " prefix added for display; the stored value
            // itself is left unchanged.
            cg_Mobile.Text = "+1 "+Garsania.LocalDB.Settings.MobilePhone;

            // The default image from the XAML stays in place when no profile image path is stored.
            if (!String.IsNullOrWhiteSpace(Garsania.LocalDB.Settings.ProfileImage))
            {
                profile_Image.Source = Garsania.LocalDB.Settings.ProfileImage;
            }
            // Day of the month as two digits, for example the 7th becomes "07".
            lbl_today.Text = DateTime.Now.ToString("dd");

        }

        /// <summary>
        /// Runs two independent blocks, each with its own catch, so a failed version check does not
        /// stop the welcome notice. The first block offers a store update when a newer version
        /// exists. The second block shows the first-time welcome.
        /// </summary>
        private async Task ShowLocalNotificaion()
        {
            try
            {
                // get the current version in which app is used
                if (Device.RuntimePlatform == "Android")
                {
                    // On Android the platform service supplies both numbers, and the prompt
                    // appears only when GetVersionNumber() is below GetVersion().
                    var latestVersion = DependencyService.Get<IAndroidVersion>().GetVersion();
                    // check the version number
                    if (DependencyService.Get<IAndroidVersion>().GetVersionNumber() < latestVersion)
                    {
                        if (await DisplayAlert(AppResources.alert_alert, AppResources.alert_newversion, AppResources.update, AppResources.btn_Cancel))
                        {
                            await CrossLatestVersion.Current.OpenAppInStore();
                            if (!String.IsNullOrWhiteSpace(Garsania.LocalDB.Settings.MobilePhone))
                            {
                                Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Update App", new Properties
                                {
                                    {"Exception Class","SplashPage" },
                                    {"Function","MoveToNextPage/CheckVersion" },
                                });
                            }



                        }
                            
                    } 
                }
                // if iOS
                else
                {
                    // Every platform other than Android goes through this branch and asks the
                    // plugin whether the installed version is the latest.
                    var isLatest = await CrossLatestVersion.Current.IsUsingLatestVersion();

                    if (!isLatest)
                    {
                        if (await DisplayAlert(AppResources.alert_alert, AppResources.alert_newversion, AppResources.update, AppResources.btn_Cancel))
                        {
                            await CrossLatestVersion.Current.OpenAppInStore();
                            if (!String.IsNullOrWhiteSpace(Garsania.LocalDB.Settings.MobilePhone))
                            {
                                Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Update App", new Properties
                                {
                                    { "Exception Class","SplashPage" },
                                    { "Function","MoveToNextPage/CheckVersion" },
                                     {"IsLatest",isLatest }
                                });
                            }


                            }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!String.IsNullOrWhiteSpace(Garsania.LocalDB.Settings.MobilePhone))
                {
                    Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties
                    {
                        { "Exception",ex.StackTrace},
                        { "Exception Message",ex.Message },
                        { "Exception Class","Home_Page" },
                        { "Function","MoveToNextPage/CheckVersion" },
                    });
                }


                }

            // Any failure in this block is swallowed, so the page still appears normally if the
            // notification service is missing.
            try
            {
                notificationManager = DependencyService.Get<INotificationManager>();
                // Reloaded on every call so that increments continue from the stored count. For
                // example, a stored 4 becomes 5 after one ShowNotification.
                notificationNumber = Garsania.LocalDB.Settings.badgeCount;
                // Must run before ScheduleNotification is called below.
                notificationManager.Initialize();

             
                if (Garsania.LocalDB.Settings.IsFirstTimeUser)
                {
                    string title = AppResources.alertWelcomeGarsania;
                    string message = AppResources.alertLearnMoreGarsania;
                    notificationManager.ScheduleNotification(title, message);
                    // Alongside the system notification, the same text is recorded in the local
                    // notification list and the badge count goes up.
                    ShowNotification(title, message);
                    if (await DisplayAlert(title, message, AppResources.alert_ok, AppResources.btn_Cancel1))
                    {
                        await Navigation.PushAsync(new TrainingHomeTabs());
                    }

                    // Cleared whichever button is pressed. If an exception is thrown before this
                    // line, for example by the navigation push, the empty catch leaves the flag
                    // true and the welcome repeats on the next appearance.
                    Garsania.LocalDB.Settings.IsFirstTimeUser = false;
                }
            }

            catch (Exception)
            { }
        }

        /// <summary>
        /// The work is queued on the UI thread, so it may finish after this method returns.
        /// </summary>
        void ShowNotification(string title, string message)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Stored alert text is the title and message separated by a newline.
                string notification = title + "\n" + message;

                DateTime CurrentTime = DateTime.Now;
                // The timestamp uses DateTime's default, culture-dependent string format.
                string notif_LastUpdateTemp = CurrentTime.ToString();

                notificationNumber++;
                // Persisted at once so that the next OnAppearing shows the new badge value.
                Garsania.LocalDB.Settings.badgeCount = notificationNumber;
                NotificationTable notif_item = new NotificationTable
                {

                    Alert = notification,
                    EmailID = Garsania.LocalDB.Settings.Email,
                    FlagRead = "UnRead",
                    NotifDate = notif_LastUpdateTemp,

                };
                AddNotification(notif_item);

            }
           );
        }

        /// <summary>
        /// PushAsync is not awaited, so this catch only sees exceptions thrown before the task is
        /// returned, such as from the page constructor.
        /// </summary>
        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties
                               {
                                       { "Exception ",ex.StackTrace},
                                       { "Exception Message ",ex.Message },
                                       { "Exception Class ","HomePage" },
                               });
            }

        }
        /// <summary>
        /// Decides whether agency-only features are available. A "102" reply sets the flag true and
        /// loads the summary. Any other reply sets it false. A thrown exception, including a
        /// non-success HTTP status, also sets it false and tells the user that no agency is
        /// connected.
        /// </summary>
        private async Task CheckMobileConnection()
        {
            // Declared outside the try so the exception log can include the request body.
            var reqJSON = "";
            try
            {
                indicatorLayout.IsVisible = true;
                using (HttpClient cl = new HttpClient())
                {
                    var contentType = "application/json";
                    JObject jObj = new JObject();
                    jObj.Add("loginUUID", EmployeUUID);
                    jObj.Add("email", Email);
                    jObj.Add("mobilePhone", MobilePhone);

                    reqJSON = JsonConvert.SerializeObject(jObj);

                    // The body sent is jObj.ToString(), while reqJSON, the serialized copy, is
                    // used only for analytics logging.
                    var request = await cl.PostAsync(baseUrl + checkMobileConnected, new StringContent(jObj.ToString(), System.Text.Encoding.UTF8, contentType));
                    // A non-success status throws here and leads straight to the catch branch
                    // below.
                    request.EnsureSuccessStatusCode();
                    var response = await request.Content.ReadAsStringAsync();
                    JsonResponseAgencyData responseAgencyData = JsonConvert.DeserializeObject<JsonResponseAgencyData>(response);

                    var responseCode = responseAgencyData.ResponseCode;

                    // Logs the call and its reply to analytics, whatever the response code is.
                    Segment_Analytics.Segment_Webservice(checkMobileConnected, responseAgencyData.ResponseCode, response, reqJSON);

                    // "102" is the response code this page treats as success, both here and in
                    // CallGetSummary.
                    if (responseCode == "102")
                    {
                        Garsania.LocalDB.Settings.IsMobileConnected = true;
                        // CallGetSummary shows and hides the loading indicator by itself; the
                        // indicator is hidden again below in either case.
                        await CallGetSummary();
                       
                    }
                    else
                    {
                        indicatorLayout.IsVisible = false;
                        Garsania.LocalDB.Settings.IsMobileConnected = false;
                    }
                    indicatorLayout.IsVisible = false;
                    // Runs after a reply of any code, but is skipped when the request throws.
                    await ShowLocalNotificaion();
                }
            }
            catch (Exception exp)
            {
                indicatorLayout.IsVisible = false;
                Garsania.LocalDB.Settings.IsMobileConnected = false;
                await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
                Segment_Analytics.Segment_Exception(exp.Message, exp.StackTrace, "CheckMobileConnection() Req: " + reqJSON, "Home_Page API: " + checkMobileConnected);
            }
        }

        /// <summary>
        /// Fetches today's summary and updates the three badges. Any failure, including a
        /// non-numeric unread message count, is caught below, which hides the indicator and logs
        /// the error without telling the user.
        /// </summary>
        private async Task CallGetSummary()
        {
            try
            {
                using (HttpClient cl = new HttpClient())
                {
                    indicatorLayout.IsVisible = true;
                    JObject jObj = new JObject();
                    jObj.Add("emailId", Email);
                    jObj.Add("mobileNumber", MobilePhone);
                    // Date sent in month-day-year form, for example "03-07-2024".
                    jObj.Add("date", DateTime.Now.ToString("MM-dd-yyyy"));
                    var reqJSON = JsonConvert.SerializeObject(jObj);
                    var contentType = "application/json";
                    // The HTTP status is not checked here; the outcome depends only on the
                    // response code in the body.
                    var Client = await cl.PostAsync(baseUrl + getSummaryProfile, new StringContent(jObj.ToString(), System.Text.Encoding.UTF8, contentType));
                    var resposeClient = await Client.Content.ReadAsStringAsync();
                    JsonResponse_ProfileSummary responseSummary = (JsonResponse_ProfileSummary)JsonConvert.DeserializeObject(resposeClient, typeof(JsonResponse_ProfileSummary));

                    var responseCode = responseSummary.responseCode;
                    Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Response", new Segment.Model.Properties
                       {
                                { "Web-Service", getSummaryProfile},
                                { "Response Json",resposeClient },
                                { "Response Code", responseCode },
                                { "Response Message", responseSummary.responseMessage },
                                {"Request Json",reqJSON }

                       });


                    if (responseCode.Equals("102"))
                    {
                        // Every entry in dataList overwrites the same labels, so with several
                        // entries the last non-blank value of each field is the one shown.
                        foreach (var data in responseSummary.dataList)
                        {
                            if (!String.IsNullOrWhiteSpace(data.unreadMessageCount))
                            {
                                // Only the message count is converted to a number and saved to
                                // Settings; the open-shift and reminder counts are shown as the
                                // server's strings.
                                Garsania.LocalDB.Settings.messageBadge = Convert.ToInt32(data.unreadMessageCount);
                                if (Garsania.LocalDB.Settings.messageBadge > 0)
                                {
                                    message_counter.Text = Garsania.LocalDB.Settings.messageBadge.ToString() ?? "";
                                    message_counter.HorizontalOptions = LayoutOptions.Center;
                                    message_counterFrame.IsVisible = true;
                                }
                                else
                                {
                                    message_counterFrame.IsVisible = false;
                                }
                            }

                            // A blank value leaves the badge as it was. The string "0" hides the
                            // badge, and any other string is shown as is, for example "3".
                            if (!String.IsNullOrWhiteSpace(data.openShiftCount))
                            {
                                if (!data.openShiftCount.Equals("0"))
                                {
                                    openshift_counter.Text = data.openShiftCount;
                                    openshift_counter.HorizontalOptions = LayoutOptions.Center;
                                    openshift_counterframe.IsVisible = true;
                                }
                                else
                                {
                                    openshift_counterframe.IsVisible = false;
                                }
                            }

                            // Same handling as the open-shift count: blank leaves the badge
                            // unchanged and "0" hides it.
                            if (!String.IsNullOrWhiteSpace(data.newRemindersCount))
                            {
                                if (!data.newRemindersCount.Equals("0"))
                                {
                                    reminder_counter.Text = data.newRemindersCount;
                                    reminder_counter.HorizontalOptions = LayoutOptions.Center;
                                    reminders_counterFrame.IsVisible = true;
                                }
                                else
                                {
                                    reminders_counterFrame.IsVisible = false;
                                }
                            }
                        }
                    }
                    indicatorLayout.IsVisible = false;

                }
            }
            catch (Exception exp)
            {
                indicatorLayout.IsVisible = false;
                Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties
                        {
                                { "Exception ",exp.StackTrace},
                                { "Exception Message ",exp.Message },
                                { "Exception Class ","HomePage" },
                                { "Exception Method ","CallGetSummary" }
                        });
            }
        }

        /// <summary>
        /// Gated pages read the connection flag set by the most recent CheckMobileConnection. When
        /// the flag is false, an alert is shown instead of navigating.
        /// </summary>
        void Tap_Calendar(object sender, EventArgs e)
        {
            if (Garsania.LocalDB.Settings.IsMobileConnected)
            {
                Navigation.PushAsync(new Calendar_Page());
            }
            else
            {
               // The alert's task is discarded, so the handler returns without waiting for the
               // user to dismiss it.
               _ = DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
            }
           
        }
        void Tap_OpenShift(object sender, EventArgs e)
        {
            if (Garsania.LocalDB.Settings.IsMobileConnected)
            {
                Navigation.PushAsync(new OpenShift_Form());
            }
            else
            {
                _ = DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
            }
        }

        /// <summary>
        /// Opens without a connection check.
        /// </summary>
        void Tap_CareCircle(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Care_Circle());
        }

        void Tap_Communication(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SentencesCommunicationView());
        }


        void Tap_Messages(object sender, EventArgs e)
        {
            if (Garsania.LocalDB.Settings.IsMobileConnected)
            {

                Navigation.PushAsync(new Messages_Forms());
            }
            else
            {
               _ = DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
            }
            
        }


        void Tap_Feedback(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Feedback());
        }
        void Tap_CallAgency(object sender, EventArgs e)
        {
            if (Garsania.LocalDB.Settings.IsMobileConnected)
            {
                Navigation.PushAsync(new CallAgency());
            }
            else
            {
                _ = DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
            }
            
        }

        void Tap_Certificates(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Certifications());
        }


        void Tap_Reminders(object sender, EventArgs e)
        {
            if (Garsania.LocalDB.Settings.IsMobileConnected)
            {

                Navigation.PushAsync(new Task_Reminders());
            }
            else
            {
                _ = DisplayAlert(AppResources.alert_message,AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
            }
        }

        void Tap_AgencyDocs(object sender, EventArgs e)
        {
            if (Garsania.LocalDB.Settings.IsMobileConnected)
            {
                Navigation.PushAsync(new Home_AgencyDocs());
            }
            else
            {
                _ = DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
            }

        }

        void Tap_AppTraining(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Training.Home_Training());
        }

        /// <summary>
        /// Rather than pushing, this replaces the application's main page with a new navigation
        /// stack, so the home page is not left underneath it.
        /// </summary>
        void Tap_ShiftsToday(object sender, EventArgs e)
        {
            if (Garsania.LocalDB.Settings.IsMobileConnected)
            {
                // The shift summary is opened for today's date, in the same month-day-year format
                // used for the summary request.
                Application.Current.MainPage = new NavigationPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"),true))
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White,
                };
            }
            else
            {
                _ = DisplayAlert(AppResources.alert_message,AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
            }
        }

        /// <summary>
        /// Replaces the main page rather than pushing. No connection check applies here.
        /// </summary>
        void Tap_Profile(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new Caregiver_Profile())
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White,
            };
        }

        void Tap_Tour(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Take_A_Tour());
        }

        /// <summary>
        /// Any exception thrown before the push task is returned is swallowed without logging.
        /// </summary>
        void Tap_OpenChatBot(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new ChatBotView());
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Inserts through the shared DBConnection manager, called from ShowNotification on the UI
        /// thread.
        /// </summary>
        void AddNotification(NotificationTable item)
        { manager.InsertNotification(item); }
    }
}
