/*
 * Runs a sign-in or sign-up page built around a phone number, a six-box one-time code, a care-role
 * choice and a terms agreement. The constructor records whether the page is in login mode,
 * identifies the analytics client with device traits, whitens the two role frames on iOS and, on
 * Android only, starts a notification permission check. Tapping a role frame shows the login stack
 * and stores the chosen user type in local settings. The checkbox and its tappable label both gate
 * the register button, and the code boxes move focus forward and drop non-digits. Editing the
 * number resets the page to its number-entry state.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using System.Net.Http;
using Garsania.Utils;
using Garsania.Interfaces;
using Segment.Model;
using Segment;
using Garsania.Views.Controls;
using Xamarin.Essentials;
using Device = Xamarin.Forms.Device;
using Object = System.Object;


namespace Garsania.Views.Login
{
    public partial class Mobile_Login : ContentPage
    {
        /// <summary>
        /// Set once in the constructor; when true, editing the number keeps the terms layout
        /// hidden.
        /// </summary>
        bool isLogin;
        /// <summary>
        /// Only ever cleared here, when the number is edited.
        /// </summary>
        Entry otpEntry = new Entry();

        public Mobile_Login(bool isLogin)
        {

            otpEntry = new Entry();
            this.isLogin = isLogin;
            InitializeComponent();
            // Sends a fixed user id along with platform, manufacturer, device name and OS version
            // traits, so each install reports under the same id.
            Analytics.Client.Identify("garsania-randomUser", new Traits
            {
                { "Platform", Device.RuntimePlatform},
                { "Manufacturer", DeviceInfo.Manufacturer },
                { "Device Name", DeviceInfo.Name },
                 { "OS Version", DeviceInfo.VersionString },

            });

            // Compares with the literal "iOS", which matches the value of Device.iOS.
            if (Device.RuntimePlatform == "iOS")
            {
                fmProvideCare.BackgroundColor = Color.White;
                fmReceiveCare.BackgroundColor = Color.White;
            }

            // The method is async void, so the constructor does not wait for the permission check
            // to finish.
            CheckAndRequestNotificationService();


        }


        async void CheckAndRequestNotificationService()
        {
            try
            {
                // Other platforms skip the permission request entirely.
                if (Device.RuntimePlatform == Device.Android)
                {
                    // Resolves the platform-specific implementation of the permission service
                    // through DependencyService.
                    var notificationService = DependencyService.Get<IPostNotificationPermissionService>();
                    await notificationService.CheckAndRequestPermissions();
                }
            }
            catch (Exception ex)
            {
            }

        }

        async void ConfirmBtn_Clicked(object sender, EventArgs e)
        {

            // Each click swaps the code label between English and Arabic. The subtitle text is
            // chosen to match whichever language is now shown.
            if (otpLabel.Text == "OTP")
            {
                otpLabel.Text = "رمز";
                subTitleLabel.Text = "حسابك جاهز";

            }
            else if (otpLabel.Text == "رمز")
            {
                otpLabel.Text = "OTP";
                subTitleLabel.Text = "Your account is ready";

            }
        }







        /// <summary>
        /// Opens the terms page in the platform browser; the returned task is not awaited.
        /// </summary>
        void Handle_Terms_Tapped(System.Object sender, System.EventArgs e)
        {

            Xamarin.Essentials.Browser.OpenAsync("https://www.garsania.example/terms-conditions/");
        }
        /// <summary>
        /// Applies the button state for the current checkbox value: checked means enabled with a
        /// dark fill and white border, unchecked means disabled with a white fill and gray border.
        /// Handle_Tapped sets the same two styles, so a change to one should be made in both.
        /// </summary>
        void Handle_CheckBoxTap(System.Object sender, System.EventArgs e)
        {
            if (checkBox.IsChecked)
            {
                Btn_Register.IsEnabled = true;
                Btn_Register.BackgroundColor = Color.FromHex("#393f4d");
                Btn_Register.BorderColor = Color.White;
            }
            else
            {

                Btn_Register.IsEnabled = false;
                Btn_Register.BackgroundColor = Color.White;
                Btn_Register.BorderColor = Color.Gray;


            }
        }

        /// <summary>
        /// Returns the page to number entry by clearing all six code boxes, hiding the confirm
        /// button, code frame and edit icon, and showing register again with the phone, country
        /// code and checkbox re-enabled.
        /// </summary>
        void EditNumberTapped_Event(System.Object sender, System.EventArgs e)
        {
            try
            {
                otp1.Text = string.Empty;
                otp2.Text = string.Empty;
                otp3.Text = string.Empty;
                otp4.Text = string.Empty;
                otp5.Text = string.Empty;
                otp6.Text = string.Empty;
                Btn_Confirm.IsVisible = false;
                Btn_Register.IsVisible = true;
                otpEntry.Text = null;
                frame_OTP.IsVisible = false;
                phoneEntry.IsEnabled = true;
                countryCode.IsEnabled = true;
                editNumberImg.IsVisible = false;
                checkBox.IsEnabled = true;
                // The terms layout only returns in registration mode.
                if (!isLogin)
                {
                    termsConditionsLayout.IsVisible = true;
                }
            }
            catch (Exception ex)
            {

                // Any failure is tracked under the current phone text as the user id, with the
                // stack trace, message and class name as properties.
                Analytics.Client.Track(phoneEntry.Text, "Exception",
                                  new Segment.Model.Properties()
                                  {
                                      {"Exception ", ex.StackTrace },
                                      {"Exception Message ", ex.Message },
                                      {"Exception Class ", "Mobile_Login" },

                                  });

            }
        }

        /// <summary>
        /// Flips the checkbox from a tap elsewhere and applies the matching button style directly,
        /// rather than reading the new value back.
        /// </summary>
        void Handle_Tapped(System.Object sender, System.EventArgs e)
        {
            if (!checkBox.IsChecked)
            {
                checkBox.IsChecked = true;
                Btn_Register.IsEnabled = true;
                Btn_Register.BackgroundColor = Color.FromHex("#393f4d");
                Btn_Register.BorderColor = Color.White;
            }

            else
            {
                checkBox.IsChecked = false;
                Btn_Register.IsEnabled = false;
                Btn_Register.BackgroundColor = Color.White;
                Btn_Register.BorderColor = Color.Gray;

            }

        }


        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {

            try
            {
                // A sender that is not a Frame throws here, and that exception is swallowed by the
                // catch below.
                Frame frame = (Frame)sender;
                stackLogin.IsVisible = true;
                if (Device.RuntimePlatform == "iOS")
                {
                    frame.BackgroundColor = Color.White;
                }
                // Only ClassId "ProvideCare" selects caregiver; any other ClassId selects client,
                // and a null ClassId throws into the catch.
                if (frame.ClassId.Equals("ProvideCare"))
                {
                    checkProvideCare.IsVisible = true;
                    checkReceiveCare.IsVisible = false;
                    fmReceiveCare.HasShadow = false;
                    fmProvideCare.HasShadow = true;
                    // The choice is stored as the string "Caregiver" or "Client" in local
                    // settings.
                    Garsania.LocalDB.Settings.UserType = "Caregiver";
                }
                else
                {
                    checkProvideCare.IsVisible = false;
                    checkReceiveCare.IsVisible = true;
                    fmReceiveCare.HasShadow = true;
                    fmProvideCare.HasShadow = false;
                    Garsania.LocalDB.Settings.UserType = "Client";


                }

            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// The handlers from otp1 to otp5 chain focus forward: a box holding exactly one character
        /// moves focus to the next box. For example, typing 7 into otp3 moves focus to otp4, while
        /// deleting or pasting several characters leaves focus where it is. otp6 has no such
        /// handler, so the chain stops there.
        /// </summary>
        void otp1_Completed(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (e.NewTextValue.Length == 1)
                {
                    otp2.Focus();
                }
            }
            catch (Exception ex)
            {

            }

        }
        void otp2_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (e.NewTextValue.Length == 1)
                {
                    otp3.Focus();
                }
            }
            catch (Exception ex)
            {

            }

        }
        void otp3_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (e.NewTextValue.Length == 1)
                {
                    otp4.Focus();
                }
            }
            catch (Exception ex)
            {

            }

        }
        void otp4_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (e.NewTextValue.Length == 1)
                {
                    otp5.Focus();
                }
            }
            catch (Exception ex)
            {

            }

        }
        void otp5_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (e.NewTextValue.Length == 1)
                {
                    otp6.Focus();
                }
            }
            catch (Exception ex)
            {

            }

        }

        // Keeps only the digits typed into a code box.
        void NumericValidation_TextChanged(object sender, EventArgs e)
        {
            // For example, "4a" becomes "4". Setting Text raises this handler again, but the text
            // is then all digits, so the handler changes nothing the second time.
            var entry = sender as Entry;
            if (entry != null && !string.IsNullOrEmpty(entry.Text) && !entry.Text.All(char.IsDigit))
            {
                entry.Text = new string(entry.Text.Where(char.IsDigit).ToArray());
            }
        }








    }
}
