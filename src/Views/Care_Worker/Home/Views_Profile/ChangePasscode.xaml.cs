/*
 * A page for changing a four-character lock passcode. A text-change handler keeps each of the
 * three entries within the length limit. The button handler checks, in order, that the old, new
 * and confirm entries are present, that the hash of the old entry matches the stored passcode and
 * that new and confirm are equal. On success it saves the new passcode and replaces the app's main
 * page with a fresh navigation stack rooted at Home_Page. Each handler catches its own exceptions
 * and reports them as an analytics "Exception" event keyed by the stored mobile phone, so a
 * failure leaves the page open instead of crashing.
 */
using System;
using System.Collections.Generic;
using Segment;
using Segment.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasscode : ContentPage
    {
        /// <summary>
        /// Maximum number of characters allowed in each passcode entry; with 4, typing "12345" is
        /// cut back to "1234".
        /// </summary>
        int _limit = 4;
        public ChangePasscode()
        {
            try
            {
                InitializeComponent();
                // Records a screen view keyed by the stored phone number, tagged with the device
                // platform and device type.
                Analytics.Client.Screen(LocalDB.Settings.MobilePhone, "Change Passcode Screen Called", new Properties()
                {
                    { "devicePlatform", Xamarin.Essentials.DeviceInfo.Platform },
                    { "deviceType", Xamarin.Essentials.DeviceInfo.DeviceType }
                });
                if (ToolbarItems.Count > 0)
                {
                    // The badge goes on the second toolbar item, and the stored badge count is
                    // turned into text by concatenating it with an empty string.
                    DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], LocalDB.Settings.badgeCount + "", Color.Red, Color.White);
                }
            }
            catch (Exception exm)
            {
                // The exception is only reported, not rethrown, so the page can still be shown
                // even if setup failed partway.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception " , exm.StackTrace.ToString()},
                    { "Exception Message " , exm.Message.ToString()},
                    { "Exception Class " , "ChangePasscode"}
                });
            }
        }

        /// <summary>
        /// Assigning a new MainPage drops the whole current navigation stack, so the user cannot go
        /// back to this page.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            try
            {
                var mainPage = Application.Current;
                var nav = new NavigationPage(new Home_Page());
                nav.BarBackgroundColor = Color.FromHex("#393f4d");
                nav.BarTextColor = Color.White;
                mainPage.MainPage = nav;
            }
            catch (Exception exm)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception " , exm.StackTrace.ToString()},
                    { "Exception Message " , exm.Message.ToString()},
                    { "Exception Class " , "ChangePasscode"}
                });
            }
        }

        void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // Pushes onto this page's navigation stack, so going back from notifications
                // returns here.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception exm)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception " , exm.StackTrace.ToString()},
                    { "Exception Message " , exm.Message.ToString()},
                    { "Exception Class " , "ChangePasscode"}
                });
            }
        }

        /// <summary>
        /// One handler serves all three entries and checks every entry, not only the sender. Each
        /// pass removes a single character. When it is attached to an entry's TextChanged,
        /// assigning Text raises the event again, so pasting "123456" becomes "12345" and then
        /// "1234".
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string oldpass = Entry_OldPassword.Text;
                string newpass = Entry_NewPassword.Text;
                string confpass = Entry_ConfmPassword.Text;
                // Entry.Text is null until something has been typed, hence the null test before
                // reading Length.
                if (oldpass != null && oldpass.Length > _limit)
                {
                    oldpass = oldpass.Remove(oldpass.Length - 1);
                    Entry_OldPassword.Text = oldpass;
                }
                if (newpass != null && newpass.Length > _limit)
                {
                    newpass = newpass.Remove(newpass.Length - 1);
                    Entry_NewPassword.Text = newpass;
                }
                if (confpass != null && confpass.Length > _limit)
                {
                    confpass = confpass.Remove(confpass.Length - 1);
                    Entry_ConfmPassword.Text = confpass;
                }
            }
            catch (Exception exm)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception " , exm.StackTrace.ToString()},
                    { "Exception Message " , exm.Message.ToString()},
                    { "Exception Class " , "ChangePasscode"}
                });
            }
        }
        private void btnChangePasscode(object sender, EventArgs e)
        {
            try
            {
                // The presence checks come first so that HashLockPassword below is never called
                // with a null old passcode.
                if (Entry_OldPassword.Text == null)
                {
                    DisplayAlert(Garsania.Resources.AppResources.alert_alert, Garsania.Resources.AppResources.alert_settings_oldPass, Garsania.Resources.AppResources.alert_ok);
                }
                else if (Entry_NewPassword.Text == null)
                {
                    DisplayAlert(Garsania.Resources.AppResources.alert_alert, Garsania.Resources.AppResources.alert_settings_newPass, Garsania.Resources.AppResources.alert_ok);
                }
                else if (Entry_ConfmPassword.Text == null)
                {
                    DisplayAlert(Garsania.Resources.AppResources.alert_alert, Garsania.Resources.AppResources.alert_settings_newPassConfirm, Garsania.Resources.AppResources.alert_ok);
                }
                else if (!LocalDB.Settings.HashLockPassword(Entry_OldPassword.Text).Equals(LocalDB.Settings.LockPassword))
                {
                    DisplayAlert(Garsania.Resources.AppResources.alert_alert, Garsania.Resources.AppResources.alert_settings_wrongPass, Garsania.Resources.AppResources.alert_ok);
                }
                else if (Entry_NewPassword.Text != null && Entry_ConfmPassword.Text != null)
                {
                    // The string != operator compares new and confirm character by character and
                    // is case-sensitive.
                    if (Entry_NewPassword.Text != Entry_ConfmPassword.Text)
                    {
                        DisplayAlert(Garsania.Resources.AppResources.alert_alert, Garsania.Resources.AppResources.alert_settings_matchPass, Garsania.Resources.AppResources.alert_ok);
                    }
                    else
                    {
                        if (LocalDB.Settings.HashLockPassword(Entry_OldPassword.Text).Equals(LocalDB.Settings.LockPassword))
                        {
                            LocalDB.Settings.LockPassword = Entry_ConfmPassword.Text.ToString();
                            // DisplayAlert is not awaited, so the main page is replaced right
                            // after the success alert is requested.
                            DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_settings_successPass, Garsania.Resources.AppResources.alert_ok);
                            // Same stack reset as OnClick: a new NavigationPage around Home_Page
                            // with the dark bar colour and white text.
                            var mainPage = Application.Current;
                            var nav = new NavigationPage(new Home_Page());
                            nav.BarBackgroundColor = Color.FromHex("#393f4d");
                            nav.BarTextColor = Color.White;
                            mainPage.MainPage = nav;
                        }
                    }
                }
                else
                {
                    DisplayAlert(Garsania.Resources.AppResources.alert_alert, Garsania.Resources.AppResources.alert_settings_enterPass, Garsania.Resources.AppResources.alert_ok);
                }
            }
            catch (Exception exm)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception " , exm.StackTrace.ToString()},
                    { "Exception Message " , exm.Message.ToString()},
                    { "Exception Class " , "ChangePasscode"}
                });
            }
        }
    }
}
