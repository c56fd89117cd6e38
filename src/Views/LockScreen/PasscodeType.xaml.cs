/*
 * Lets the user choose how the lock screen is unlocked, either with their own passcode or with the
 * device passcode. Each choice's handler stores the choice as a string in Settings.PasscodeType,
 * then swaps the app's root page for a styled navigation page. That page wraps either the
 * credentials page in "new" mode or the touch passcode page. Any exception is caught and sent to
 * Segment analytics with the user's phone, email and the handler name.
 */
using Garsania.LocalDB;
using Garsania.Resources;
using Segment;
using Segment.Model;
using Syncfusion.XForms.Buttons;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.LockScreen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasscodeType : ContentPage
    {
        public PasscodeType()
        {
            InitializeComponent();
        }
        private void OwnPasscode_StateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                // The choice is saved before navigating, so it is kept even if building the next
                // page throws.
                Settings.PasscodeType = "OwnPasscode";

                    // Replacing MainPage rather than pushing a page leaves no back stack, so the
                    // user cannot return to this choice.
                    Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new UserCredentials("new")) { BarBackgroundColor = Color.FromHex("#393f4d"), Tint = Color.White, BarTextColor = Color.White };
            }
            catch (Exception ex)
            {
                // The exception is only tracked, not rethrown, so on failure the user stays on
                // this page.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                    {
                        { "User Email", Settings.Email},
                        {"Exception ",ex.StackTrace },
                        {"Exception Message",ex.Message },
                        {"Exception Class", "PasscodeType/OwnPasscode_StateChanged" }
                    }
                );

            }
        }

        private void DevicePasscode_StateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                Settings.PasscodeType = "DevicePasscode";

                    // Uses the same bar colours as the own-passcode path, so both routes look
                    // alike.
                    Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new TouchPasscode()) { BarBackgroundColor = Color.FromHex("#393f4d"), Tint = Color.White, BarTextColor = Color.White };
                
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                    {
                        { "User Email", Settings.Email},
                        {"Exception ",ex.StackTrace },
                        {"Exception Message",ex.Message },
                        {"Exception Class", "PasscodeType/DevicePasscode_StateChanged" }
                    }
                );

            }
        }
    }
}
