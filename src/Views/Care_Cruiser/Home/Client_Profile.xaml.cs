/*
 * Shows the signed-in user's profile summary from stored Settings values and sends taps on its
 * rows to other pages or actions. The constructor fills the image, name, phone and email once. The
 * toolbar badge comes from Settings.badgeCount: on iOS it is set once in the constructor, on
 * Android each time the page appears. Some taps push onto the current navigation stack, while Home
 * and Shifts Today replace the application's main page with a new NavigationPage, which drops the
 * back stack. Notifications, Rating and Invite failures are sent to Segment as "Exception" events
 * keyed by the stored mobile phone.
 */
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Views.Login;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views.Care_Cruiser.Home
{
    public partial class Client_Profile : ContentPage
    {
        /// <summary>
        /// Runs on every appearance, so on Android the badge is refreshed after returning from
        /// other pages. Badge errors are swallowed so the page still shows.
        /// </summary>
        protected override void OnAppearing()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                //to change the badgecount
                try
                {
                    // The badge goes on the first toolbar item. If the page has no toolbar items,
                    // no badge is set.
                    if (ToolbarItems.Count > 0)
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
                catch (Exception e)
                {
                }
            }
        }

        public Client_Profile()
        {
            InitializeComponent();
            try
            {
                if (!string.IsNullOrWhiteSpace(Settings.ProfileImage))
                {
                    // Only values containing "https" load as remote images. Any other non-blank
                    // value, for example one starting with "http:", falls back to the bundled
                    // placeholder, the same as a blank setting.
                    if (Settings.ProfileImage.Contains("https"))
                    {
                        profile_image.Source = ImageSource.FromUri(new Uri(Settings.ProfileImage));
                    }
                    else
                    {
                        profile_image.Source = "sample_pic.png";
                    }
                }
                else
                {
                    profile_image.Source = "sample_pic.png";
                }
                // Builds "Last, First". LastName "Doe" and FirstName "Jane" give "Doe, Jane". Only
                // FirstName gives "Jane", and only LastName leaves the text as "Doe, ".
                if (!string.IsNullOrWhiteSpace(Settings.LastName))
                {
                    cg_name.Text = Settings.LastName + ", ";
                }

                if (!string.IsNullOrWhiteSpace(Settings.FirstName))
                {
                    cg_name.Text += Settings.FirstName;
                }

                // The phone is assigned without a blank check, unlike the email, so an empty
                // setting shows an empty label.
                cg_mobile.Text = Settings.MobilePhone;

                if (!string.IsNullOrWhiteSpace(Settings.Email))
                {
                    cg_email.Text = Settings.Email;
                }
            }
            catch (Exception e)
            {
            }
            // A separate try block, so an error while filling the profile fields does not stop the
            // iOS badge from being set.
            try
            {
                //to change the badgecount
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (ToolbarItems.Count > 0)
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception e)
            {
            }
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so this catch only sees exceptions thrown before the
                // navigation task is returned.
                Navigation.PushAsync(new Notification_Form());
            }
            catch(Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
            {
                { "Exception ", ex.StackTrace },
                { "Exception Message ", ex.Message },
                { "Exception Class ", "Caregiver_Profile" }
            });
            }
        }
        private void Tap_ShiftsToday(object sender, EventArgs e)
        {
            var currentApp = Xamarin.Forms.Application.Current;
            // CurrentShifts receives today's date as two-digit month and day and a four-digit
            // year, joined by dashes. Making this page the MainPage discards the current
            // navigation history.
            var navPage = new NavigationPage(new CurrentShifts(DateTime.Now.ToString("MM-dd-yyyy"),true));
            navPage.BarBackgroundColor = Color.FromHex("#393f4d");
            navPage.BarTextColor = Color.White;
            currentApp.MainPage = navPage;
        }

        private void Tap_Home(object sender, EventArgs e)
        {
            var currentApp = Xamarin.Forms.Application.Current;
            // Same bar colours as the shifts page, so both replacement roots look alike.
            var navPage = new NavigationPage(new Cruiser_Home());
            navPage.BarBackgroundColor = Color.FromHex("#393f4d");
            navPage.BarTextColor = Color.White;
            currentApp.MainPage = navPage;
        }

        private async void Tap_MyProfile(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MenuItems.My_Profile(true));
        }

        private void Tap_Feedback(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MenuItems.Feedbacks.FeedBack());
        }

        private void Tap_Language(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Care_Worker.Home.Views_Profile.Lang_Setting());
        }

        private void Tap_Tour(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Care_Worker.Home.Views_Profile.Take_A_Tour());
        }
        private void Tap_Training(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MenuItems.AppTraining());
        }
        private void Tap_Rating(object sender, EventArgs e)
        {
            try
            {
                // DependencyService resolves the platform's rating implementation. If it fails,
                // the error is tracked instead of crashing the page.
                DependencyService.Get<IRateYourApp>().RateMyApp();
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
            {
                { "Exception ", ex.StackTrace },
                { "Exception Message ", ex.Message },
                { "Exception Class ", "GiveRatings" }
            });
            }
        }

        private async void Tap_Invite(object sender, EventArgs e)
        {
            try
            {
                // Opens the system share sheet with a fixed invitation text that holds one store
                // link per platform.
                await Share.RequestAsync(new ShareTextRequest
                {
                    Title = "Try Garsania App",
                    Subject = "Try Garsania App",
                    Text = "Hey! Checkout Garsania App, I use it for managing my professional profile, viewing and applying to jobs for Home Care Agencies" + "\n" + "iOS: https://apps.example/ios" + " \n " + "Android: https://apps.example/android"
                });
                if (DeviceInfo.VersionString.Contains("13") == true)
                {
                    if (DeviceInfo.Idiom.Equals(DeviceIdiom.Tablet))
                    {
                        await Share.RequestAsync(new ShareTextRequest
                        {
                            Title = "Try Garsania App",
                            Subject = "Try Garsania App",
                            Text = "Hey! " + "\n" + "Checkout Garsania App, I use it for managing my professional profile, viewing and applying to jobs for Home Care Agencies" + "\n" + "iOS:https://apps.example/ios" + " \n " + "Android: https://apps.example/android"
                        });
                    }
                }
            }
            catch(Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "ShareGarsania_Form" }
                });
            }
        }

        /// <summary>
        /// DisplayAlert returns true only when the sign-out button is chosen. Cancel leaves the
        /// session untouched.
        /// </summary>
        private async void Tap_Signout(object sender, EventArgs e)
        {
            try
            {
                bool answer = await DisplayAlert(Garsania.Resources.AppResources.alert_alert, Garsania.Resources.AppResources.alert_signout, Garsania.Resources.AppResources.cgprofile_signout, Garsania.Resources.AppResources.btn_Cancel);
                if (answer)
                {
                    // Stored settings are cleared first. The static Cruiser_Home.firstTime flag is
                    // then reset so that page starts over for the next sign-in.
                    Settings.ClearAllValues();
                    Cruiser_Home.firstTime = true;
                    Cruiser_Home.firstTime = true;
                    // Stored notifications are deleted before the login page becomes the main
                    // page, so the next session starts without them.
                    await DBConnection.DefaultManager.DeleteAllNotifications();
                    Xamarin.Forms.Application.Current.MainPage = new Mobile_Login();
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
