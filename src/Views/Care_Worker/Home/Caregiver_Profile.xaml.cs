/*
 * Shows the signed-in caregiver's profile. Name, email, phone and photo come from Settings, and
 * each agency's scheduled hours, worked hours and care points for the current week come from a web
 * service. Each constructor fills the header and starts CallService_GetCgHours, which posts the
 * email, session token and this week's Sunday-to-Saturday range. It stores the returned rows in
 * listCg and adds each company name to agencyPicker. Selecting index 0 triggers
 * AgencyPicker_SelectedIndexChanged, which reads listCg at the picker's index to fill the hour and
 * point labels and to show or hide the HR-only rows. Tap handlers push or swap in other pages,
 * share an invite, rate the app or sign out.
 */
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;
using Garsania.LocalDB;
using Garsania.Data;
using Garsania.Interfaces;
using Xamarin.Essentials;
using Garsania.Models.RequestJSON;
using Garsania.Resources;
using Segment;

namespace Garsania.Views.Care_Worker.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Caregiver_Profile : ContentPage
    {
        /// <summary>
        /// Rows from the last reply with code 102, in the same order as agencyPicker's items, so a
        /// picker index is also a list index; AgencyPicker_SelectedIndexChanged and
        /// Tap_Certificates both read it that way.
        /// </summary>
        List<Json_GetCgHours> listCg = new List<Json_GetCgHours>();

        /// <summary>
        /// Static, so one value is shared by every instance of this page; each constructor replaces
        /// it with a new empty Json_GetCgHours.
        /// </summary>
        public static Json_GetCgHours selectedAgency;

        /// <summary>
        /// Neither parameter is read here; the body matches the parameterless constructor except
        /// that on Android the back button is hidden before InitializeComponent runs.
        /// </summary>
        public Caregiver_Profile(bool isNavigate, string fromNotification)
        {
            if (Device.RuntimePlatform == "Android")
            {
                NavigationPage.SetHasBackButton(this, false);
            }

            InitializeComponent();

            selectedAgency = new Json_GetCgHours();
            // Every step after creating selectedAgency, badge included, sits in a try with an
            // empty catch, so a failure skips the remaining steps and the page still opens with
            // their XAML defaults.
            try
            {
                cg_name.Text = Settings.Name;
                cg_email.Text = Settings.Email;
                // The +1 prefix is added here; Settings.MobilePhone follows it exactly as stored.
                cg_mobile.Text = "+1 " + Settings.MobilePhone;

                if (!string.IsNullOrWhiteSpace(Settings.ProfileImage))
                {
                    profile_image.Source = Settings.ProfileImage;
                }

                //Today Date
                lbl_today.Text = DateTime.Now.ToString("dd");

                // Not awaited, so the constructor returns while the request runs; the picker and
                // hour labels are filled later, when the reply arrives.
                CallService_GetCgHours();

                // iOS only: set the badge on the first toolbar item.
                try
                {
                    if (Device.RuntimePlatform == Device.iOS && ToolbarItems.Count > 0)
                    {
                        // The badge shows Settings.badgeCount in white on red on the first toolbar
                        // item; the count check keeps a page without toolbar items from indexing
                        // past the end.
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception ex)
                {
                }
            }
            catch (Exception e)
            { }
        }

        /// <summary>
        /// Same steps as the two-argument constructor, without the Android back-button change.
        /// </summary>
        public Caregiver_Profile()
        {
            InitializeComponent();

            selectedAgency = new Json_GetCgHours();
            try
            {
                cg_name.Text = Settings.Name;
                cg_email.Text = Settings.Email;
                cg_mobile.Text = "+1 " + Settings.MobilePhone;

                if (!string.IsNullOrWhiteSpace(Settings.ProfileImage))
                {
                    profile_image.Source = Settings.ProfileImage;
                }

                //Today Date
                lbl_today.Text = DateTime.Now.ToString("dd");

                CallService_GetCgHours();

                // iOS only: set the badge on the first toolbar item.
                try
                {
                    if (Device.RuntimePlatform == Device.iOS && ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception ex)
                {
                }
            }
            catch (Exception e)
            { }
        }

        /// <summary>
        /// Unlike the other constructors, this one hides the connected and tab_layout views and
        /// wraps only the badge step in a try, so an exception while filling the header reaches the
        /// caller.
        /// </summary>
        public Caregiver_Profile(bool isAgencyConnected)
        {
            InitializeComponent();
            selectedAgency = new Json_GetCgHours();
            connected.IsVisible = false;
            tab_layout.IsVisible = false;

            cg_name.Text = Settings.Name;
            cg_email.Text = Settings.Email;
            cg_mobile.Text = "+1 " + Settings.MobilePhone;

            if (!string.IsNullOrWhiteSpace(Settings.ProfileImage))
            {
                profile_image.Source = Settings.ProfileImage;
            }

            //Today Date
            lbl_today.Text = DateTime.Now.ToString("dd");

            CallService_GetCgHours();

            try
            {
                if (Device.RuntimePlatform == Device.iOS && ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets the badge again each time the page shows, so a Settings.badgeCount changed while
        /// another page was on top is picked up.
        /// </summary>
        protected override void OnAppearing()
        {
            try
            {
                // iOS only: set the badge on the first toolbar item.
                if (Device.RuntimePlatform == Device.iOS && ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Calling WS To get List of Agencies
        /// </summary>
        private async Task CallService_GetCgHours()
        {
            // Shown first; the last line of the method hides it again whatever the outcome.
            loading.IsVisible = true;

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    //Get Week Date
                    List<DayOfWeek> days = new List<DayOfWeek>()
                    {
                        DayOfWeek.Sunday,
                        DayOfWeek.Monday,
                        DayOfWeek.Tuesday,
                        DayOfWeek.Wednesday,
                        DayOfWeek.Thursday,
                        DayOfWeek.Friday,
                        DayOfWeek.Saturday,
                    };

                    var now = DateTime.Now;
                    var dayOfWeek = now.DayOfWeek;
                    // All seven days are in the list in Sunday-first order, so the index is the
                    // day's offset from Sunday: 0 on Sunday up to 6 on Saturday.
                    var sundayIndex = days.IndexOf(dayOfWeek);

                    // On a Sunday the index is 0 and the week starts today.
                    if (sundayIndex >= 0)
                    {
                        // Worked example: on a Wednesday the index is 3, so the range runs from
                        // today minus 3 days (Sunday) to today plus 3 days (Saturday); on a
                        // Saturday it runs from 6 days back to today.
                        DateTime prevSun = DateTime.Now.AddDays(-sundayIndex);
                        DateTime mondayTime = DateTime.Now.AddDays(6 - sundayIndex);

                        JObject data = new JObject();
                        data.Add("emailId", Settings.Email);
                        data.Add("jwtToken", Settings.SessionId);
                        // Both dates go out as two-digit month, two-digit day and four-digit year,
                        // joined by dashes.
                        data.Add("fromDate", prevSun.ToString("MM-dd-yyyy"));//"2020-09-06"
                        data.Add("toDate", mondayTime.ToString("MM-dd-yyyy")); //"2020-09-12"
                                                                               //for caregiver, he should not specify the agencyId in the body,
                                                                               //hence only for agency, it is required.
                        HttpResponseMessage response = await client.PostAsync
                            (Constants.baseUrl + Constants.getCgHours_Agency,
                            new StringContent(data.ToString(), Encoding.UTF8, "application/json"));
                        // Every reply, successful or not, is logged to Segment under the
                        // caregiver's phone number, with the endpoint and the HTTP status code.
                        Analytics.Client.Track(Settings.MobilePhone, "Web Service Call", new Segment.Model.Properties()
                        {
                            {"Response WS ", Constants.getCgHours_Agency},
                            {"Status Code ", response.StatusCode},
                            {"Email ", Settings.Email }
                        });

                        if (response.IsSuccessStatusCode)
                        {
                            var responseData = await response.Content.ReadAsStringAsync();
                            JsonResponse_GetProfileData responseTemp = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonResponse_GetProfileData>(responseData);

                            // Only response code 102 fills the list and the picker; any other code
                            // in a successful HTTP reply leaves them as they were and leaves
                            // connected visible.
                            if (responseTemp.responseCode.Equals("102"))
                            {

                                listCg.Clear();
                                // listCg and the picker items are both built from
                                // responseTemp.list in the same order, which keeps their indexes
                                // aligned.
                                listCg = responseTemp.list.ToList();

                                foreach (Json_GetCgHours objResponse in responseTemp.list)
                                {
                                    agencyPicker.Items.Add(objResponse.CompanyName);
                                }

                                // Setting the index raises SelectedIndexChanged, which fills the
                                // hour, point and HR rows for the first agency.
                                agencyPicker.SelectedIndex = 0;
                                agencyPicker.SelectedItem = responseTemp.list[0].CompanyName;
                            }
                        }
                        else
                            connected.IsVisible = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception in the request, parsing or picker update is logged here with its
                // stack trace and message instead of reaching the caller.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", e.StackTrace},
                    {"Exception Message ", e.Message},
                    {"Exception Class ", "Caregiver_Profile"},
                    {"Exception Method ", "CallService_GetCgHours"},
                });
            }

            // Runs after the catch too, so the spinner is hidden whether the call succeeded or
            // failed.
            loading.IsVisible = false;
        }

        /// <summary>
        /// Reads the listCg row at the picker's current index, which relies on listCg and the
        /// picker items lining up. A blank scheduled or worked hour is shown as 0.
        /// </summary>
        private void AgencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(listCg[agencyPicker.SelectedIndex].scheduledHour))
            {
                lbl_sch_hours.Text = AppResources.cgprofile_schHours + " : " + listCg[agencyPicker.SelectedIndex].scheduledHour;
            }
            else
            {
                lbl_sch_hours.Text = AppResources.cgprofile_schHours + " : 0";
            }

            if (!string.IsNullOrWhiteSpace(listCg[agencyPicker.SelectedIndex].workedHour))
            {
                lbl_work_hours.Text = AppResources.cgprofile_workHours + " : " + listCg[agencyPicker.SelectedIndex].workedHour;
            }
            else
            {
                lbl_work_hours.Text = AppResources.cgprofile_workHours + " : 0";
            }

            //set Total Points
            lbl_cgpoints_total.Text = AppResources.cgprofile_totalpoints + " : " + listCg[agencyPicker.SelectedIndex].carePoints;

            //Set Progress on Total Points
            try
            {
                // carePoints must parse as a double; otherwise the parse throws and the empty
                // catch skips both the progress bar and the HR rows, leaving them as they were.
                double cgPoints = double.Parse(listCg[agencyPicker.SelectedIndex].carePoints);
                // Points fall into bands ending at 100, 500, 1000, 2000, 4000 and 8000. The
                // divisor is the band's top divided by 100, and the end labels show the band's
                // limits. Example: 300 points lands in the 100–500 band, giving 300 / 5 = 60, with
                // labels 100 and 500. Above 8000 no branch matches, so the bar and labels keep
                // their previous values.
                if (cgPoints <= 100)
                {
                    cgpoint_progress.Progress = cgPoints;
                    cgpoint_start.Text = "0";
                    cgpoint_end.Text = "100";
                }
                else if (cgPoints <= 500)
                {
                    double tempPoint = cgPoints / 5;
                    cgpoint_progress.Progress = tempPoint;
                    cgpoint_start.Text = "100";
                    cgpoint_end.Text = "500";
                }
                else if (cgPoints <= 1000)
                {
                    double tempPoint = cgPoints / 10;
                    cgpoint_progress.Progress = tempPoint;
                    cgpoint_start.Text = "500";
                    cgpoint_end.Text = "1000";
                }
                else if (cgPoints <= 2000)
                {
                    double tempPoint = cgPoints / 20;
                    cgpoint_progress.Progress = tempPoint;
                    cgpoint_start.Text = "1000";
                    cgpoint_end.Text = "2000";
                }
                else if (cgPoints <= 4000)
                {
                    double tempPoint = cgPoints / 40;
                    cgpoint_progress.Progress = tempPoint;
                    cgpoint_start.Text = "2000";
                    cgpoint_end.Text = "4000";
                }
                else if (cgPoints <= 8000)
                {
                    double tempPoint = cgPoints / 80;
                    cgpoint_progress.Progress = tempPoint;
                    cgpoint_start.Text = "4000";
                    cgpoint_end.Text = "8000";
                }

                // The comparison is exact and case-sensitive: only the string yes shows the
                // job-message and sign-document rows and their separators; any other, blank or
                // null value hides all four.
                if (!string.IsNullOrWhiteSpace(listCg[agencyPicker.SelectedIndex].HrStatus))
                {
                    if (listCg[agencyPicker.SelectedIndex].HrStatus.Equals("yes"))
                    {
                        stackJobMessages.IsVisible = true;
                        boxJobMessages.IsVisible = true;
                        stackSignDoc.IsVisible = true;
                        boxSignDoc.IsVisible = true;
                    }
                    else
                    {
                        stackJobMessages.IsVisible = false;
                        boxJobMessages.IsVisible = false;
                        stackSignDoc.IsVisible = false;
                        boxSignDoc.IsVisible = false;
                    }
                }
                else
                {
                    stackJobMessages.IsVisible = false;
                    boxJobMessages.IsVisible = false;
                    stackSignDoc.IsVisible = false;
                    boxSignDoc.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // Not awaited, so the catch only sees exceptions thrown before PushAsync hands
                // back its task.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", "Caregiver_Profile"}
                });
            }
        }

        //Bottom Nav taps
        private void Tap_ShiftsToday(object sender, EventArgs e)
        {
            // Replaces the whole main page instead of pushing, so the current navigation stack is
            // dropped; the shift summary opens for today's date, in the same MM-dd-yyyy form the
            // service request uses.
            Application.Current.MainPage = new NavigationPage(
            new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true))
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White
            };
        }

        private void Tap_Home(object sender, EventArgs e)
        {
            // Also swaps out the main page, with the same bar colors as the shifts page.
            Application.Current.MainPage = new NavigationPage(new Home_Page())
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White
            };
        }

        private void Tap_EditProfile(object sender, EventArgs e)
        {
            // This and the following profile taps push onto the current stack without awaiting, so
            // going back returns to this page.
            Navigation.PushAsync(new Views_Profile.Edit_Profile());
        }

        private void Tap_Feedback(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Views_Home.Feedbacks.Feedback());
        }

        private void Tap_Language(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Views_Profile.Lang_Setting());
        }

        private void Tap_Tour(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Views_Profile.Take_A_Tour());
        }

        private void Tap_Passcode(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Views_Profile.ChangePasscode());
        }

        private void Tap_Training(object sender, EventArgs e)
        {
            Navigation.PushAsync(new OnBoarding.TrainingHomeTabs());
        }

        private void Tap_TrainingVideos(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Views_Profile.TrainingVideos());
        }

        private void Tap_Rating(object sender, EventArgs e)
        {
            try
            {
                // Rating is handed to the platform implementation of IRateYourApp found through
                // DependencyService; any exception is logged to Segment.
                DependencyService.Get<IRateYourApp>().RateMyApp();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", "GiveRatings"}
                });
            }
        }

        private async void Tap_Invite(object sender, EventArgs e)
        {
            try
            {
                // The share sheet carries a fixed title, subject and message with both store
                // links.
                await Share.RequestAsync(new ShareTextRequest
                {
                    Title = "Try Garsania App",
                    Subject = "Try Garsania App",
                    Text = "Hey! Checkout Garsania App, I use it for managing my professional profile, viewing and applying to jobs for Home Care Agencies\niOS: https://apps.example/ios/app \n Android: https://apps.example/android/app"
                });

                // When the OS version string contains 13 and the device is a tablet, the share
                // sheet is requested a second time after the first one completes; any version
                // string holding those two digits together matches.
                if (DeviceInfo.VersionString.Contains("13"))
                {
                    if (DeviceInfo.Idiom.Equals(DeviceIdiom.Tablet))
                    {
                        await Share.RequestAsync(new ShareTextRequest
                        {
                            Title = "Try Garsania App",
                            Subject = "Try Garsania App",
                            Text = "Hey! \nCheckout Garsania App, I use it for managing my professional profile, viewing and applying to jobs for Home Care Agencies\niOS:https://apps.example/ios/app \n Android: https://apps.example/android/app"
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", "ShareGarsania_Form"}
                });
            }
        }

        private async void Tap_Signout(object sender, EventArgs e)
        {
            try
            {
                //Sure to Signout
                var answer = await DisplayAlert(AppResources.alert_alert,
                                                    AppResources.alert_signout,
                                                    AppResources.cgprofile_signout, AppResources.btn_Cancel);
                // Only the confirm button returns true; cancel leaves everything as it is.
                if (answer)
                {
                    // Settings are cleared and Home_Page.firstTime is reset before the local
                    // notifications are deleted and the login page replaces the main page. If the
                    // delete throws, the empty catch leaves the user on this page with the
                    // settings already cleared.
                    Settings.ClearAllValues();
                    Home_Page.firstTime = true;
                    await DBConnection.DefaultManager.DeleteAllNotifications();
                    Application.Current.MainPage = new Login.Mobile_Login();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Navigation failures on either branch are swallowed by the empty catch, leaving the user
        /// on this page.
        /// </summary>
        private async void Tap_Certificates(object sender, EventArgs e)
        {
            try
            {
                // HR-status "yes" opens the HR certificates page; every other or blank value, an
                // empty list or no selection opens the standard certificates page.
                if (agencyPicker.SelectedIndex >= 0 && !string.IsNullOrWhiteSpace(listCg[agencyPicker.SelectedIndex].HrStatus))
                {
                    // Same case-sensitive yes test as AgencyPicker_SelectedIndexChanged, so the
                    // certificates page chosen matches whether the HR rows are shown.
                    if (listCg[agencyPicker.SelectedIndex].HrStatus.Equals("yes"))
                    {
                        await Navigation.PushAsync(new Views_Profile.LormeTorCertificates());
                    }
                    else
                    {
                        //for existing functionality
                        await Navigation.PushAsync(new Views_Profile.Certificates());
                    }
                }
                else
                {
                    //for existing functionality
                    await Navigation.PushAsync(new Views_Profile.Certificates());
                }

            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// This and the remaining handlers await PushAsync inside a try with an empty catch, so a
        /// failed navigation leaves the user here without a message.
        /// </summary>
        private async void Tap_CarePoints(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new CarePointsView());
            }
            catch (Exception ex)
            {
            }
        }

        private async void Tap_SignDocuments(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new Views_Profile.LormeTorSignDocuments());
            }
            catch (Exception ex)
            {
            }
        }

        private async void Tap_Jobs(object sender, EventArgs e)
        {
            try
            {
                // Opens the applied-jobs page on the current stack; going back returns here.
                await Navigation.PushAsync(new Views_Profile.AppliedJobs());
            }
            catch (Exception ex)
            {
            }
        }
    }
}
