/*
 * Lock screen page that keeps the user out of the app until a device biometric or passcode check
 * succeeds. On its first appearance it starts a Plugin.Fingerprint prompt, and SetResultAsync
 * receives the result. On success, UserNavigate picks a new root page from the user type and
 * onboarding flags in Settings and swaps Application.Current.MainPage on the main thread. On
 * failure, iOS prompts again if a device passcode is set, and other platforms send the user to the
 * device passcode settings. Each method reports exceptions to Segment analytics under the stored
 * phone number and then swallows them, so the page stays up.
 */
using Garsania;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Resources;
using Garsania.Views.Care_Cruiser.Home;
using Garsania.Views.OnBoarding;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Garsania.Views.Care_Worker.Home;
using Segment;

namespace Garsania.Views.LockScreen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TouchPasscode : ContentPage
    {

        /// <summary>
        /// Replaced with a new source on each AuthenticateAsync call, and its token is handed to
        /// the plugin prompt.
        /// </summary>
        CancellationTokenSource _cancel;
        /// <summary>
        /// Guards OnAppearing so that only the first appearance of this page instance starts a
        /// prompt, and later appearances skip it.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Holds the method name from the biometric dependency service, compared below against
        /// "None", "TouchId", "FaceId" and "PassCode".
        /// </summary>
        private string AuthType;
        protected override async void OnAppearing()
        {
            if (!_initialized)
            {
                _initialized = true;
                // The detected type is awaited but not stored, and the prompt that follows does
                // not depend on it.
                await CrossFingerprint.Current.GetAuthenticationTypeAsync();
                await AuthenticateAsync("Garsania Passcode");
            }

            // Runs only after the awaited prompt and its result handling finish, because both
            // awaits above come first.
            base.OnAppearing();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Garsania.Views.LockScreen.TouchPasscode"/> class.
        /// </summary>
        public TouchPasscode()
        {
            InitializeComponent();
            // Hides the navigation bar, so the lock screen offers no way back.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Authenticates the user with the device biometrics and retries while the method is available.
        /// </summary>
        private async Task GetAuthResults()
        {
            // Platform service call that resolves to true only when the user passes the biometric
            // check.
            bool isAuthUserIDWithTouchID = await DependencyService.Get<IBiometricAuthenticateService>().AuthenticateUserIDWithTouchID();

            if (isAuthUserIDWithTouchID)
            {
                UserNavigate();
            }
            else
            {
                lbl.Text = "Authentication failed";
                // Fetched only after a failure, so the hint below can name the method the device
                // offers.
                AuthType = DependencyService.Get<IBiometricAuthenticateService>().GetAuthenticationType();

                // "None" means the device reports no usable method, so the label keeps the failure
                // text.
                if (!AuthType.Equals("None"))
                {
                    lbl.Text = "Please use " + AuthType + " to unlock";

                    // Only these three method names start another attempt, while other non-"None"
                    // values just leave the hint on screen.
                    if (AuthType.Equals("TouchId") || AuthType.Equals("FaceId") || AuthType.Equals("PassCode"))
                    {
                        GetAuthResults();
                    }
                }


            }

        }

        private async Task UserNavigate()
        {
            try
            {
                // Both strings count as the client role and are stored as "Client", so later
                // checks see a single value. If UserType were null, Equals would throw and the
                // catch below would log it.
                if (Settings.UserType.Equals("Care Cruiser") || Settings.UserType.Equals("Client"))
                {

                    Settings.UserType = "Client";
                    // A static flag on the client home page. While it is set, IsFirstVisit chooses
                    // between language selection and home, and otherwise the user goes straight
                    // home.
                    if (Cruiser_Home.firstTime)
                    {
                        if (Settings.IsFirstVisit)
                        {
                            // Replacing MainPage changes the UI, so it is posted to the main
                            // thread, because this method can be reached after awaits.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage = new NavigationPage(new Langauage_Selection())
                                {
                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                    BarTextColor = Color.White
                                };
                            });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
                                {
                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                    BarTextColor = Color.White
                                };
                            });
                        }
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
                            {
                                BarBackgroundColor = Color.FromHex("#393f4d"),
                                BarTextColor = Color.White
                            };
                        });

                        var model = DeviceInfo.Manufacturer;
                    }
                }
                else
                {
                    // Any other user type is treated as a caregiver and stored that way.
                    Settings.UserType = "Caregiver";
                    // Clears the caregiver home page's static first-time flag before routing.
                    Home_Page.firstTime = false;
                    // Shift summaries open only when the agency is connected, the email is
                    // verified and an agency has been entered, and a single false sends the user
                    // to the onboarding branch.
                    if (Settings.isAgencyConnected && Settings.isEmailVerified && Settings.hasEnteredAgency)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Today's date is passed as text in the month-day-year pattern with
                            // dash separators, together with a true flag.
                            Application.Current.MainPage = new NavigationPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true))
                            {
                                BarBackgroundColor = Color.FromHex("#393f4d"),
                                BarTextColor = Color.White
                            };
                        });

                    }
                    else
                    {
                        // Same first-visit split as the client branch, except that returning
                        // caregivers land on Profile_Complete instead of a home page.
                        if (Settings.IsFirstVisit)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage = new NavigationPage(new Langauage_Selection())
                                {
                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                    BarTextColor = Color.White
                                };
                            });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Application.Current.MainPage = new NavigationPage(new Profile_Complete())
                                {
                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                    BarTextColor = Color.White
                                };
                            });
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Logs the stack trace and message with class and method names, then swallows the
                // exception, so the user stays on the lock screen.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties {
                                                                                        {"Exception ", e.StackTrace},
                                                                                        {"Exception Message", e.Message},
                                                                                        {"Exception Class", "TouchPasscode"},
                                                                                        {"Function ", "UserNavigate"}
                                                                                    });
            }

        }
        /// <summary>
        /// Shows the plugin's authentication dialog with an optional cancel caption, fallback
        /// caption and too-fast help text, each passed through as given (null when omitted).
        /// Alternative authentication is allowed so the device passcode can stand in for
        /// biometrics, and no extra confirmation step is required.
        /// </summary>
        private async Task AuthenticateAsync(string reason, string cancel = null, string fallback = null, string tooFast = null)
        {
            try
            {
                // A fresh source for this prompt, kept in the field alongside the token handed to
                // the plugin below.
                _cancel = new CancellationTokenSource();

                var dialogConfig = new AuthenticationRequestConfiguration("Garsania", reason)
                {
                    CancelTitle = cancel,
                    FallbackTitle = fallback,
                    AllowAlternativeAuthentication = true,
                    ConfirmationRequired = false
                };
                dialogConfig.HelpTexts.MovedTooFast = tooFast;

                // Completes when the user finishes or dismisses the dialog, and the result carries
                // the Authenticated flag, a status and an error message.
                var result = await CrossFingerprint.Current.AuthenticateAsync(dialogConfig, _cancel.Token);

                // All outcomes, success and failure alike, are handled in SetResultAsync.
                await SetResultAsync(result);
            }
            catch (Exception e)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties {
                                                                        {"Exception", e.StackTrace},
                                                                                        {"Exception Message", e.Message},
                                                                                        {"Exception Class", "TouchPasscode"},
                                                                                        {"Function ", "AuthenticateAsync"}
                                                                                    });
            }

        }

        async Task SetResultAsync(FingerprintAuthenticationResult result)
        {
            try
            {
                // A successful check leads straight into role-based navigation.
                if (result.Authenticated)
                {
                    await UserNavigate();
                }
                else
                {
                    // Shows the plugin's status and error message so the user sees why the check
                    // failed.
                    lbl.Text = $"{result.Status}: {result.ErrorMessage}";
                    if (Device.RuntimePlatform == "iOS")
                    {
                        // If a device passcode is set, the prompt is shown again. Because
                        // AuthenticateAsync calls back into this method, the loop continues until
                        // the user succeeds or the passcode check reports false.
                        if (await DependencyService.Get<ICheckPasscodeIOS>().CheckPasscodeEnableDisable())
                        {
                            await AuthenticateAsync("Garsania Passcode");
                        }
                        else
                        {
                            // With no passcode set, the user is told to add one and no new prompt
                            // is started here.
                            await DisplayAlert(AppResources.alert_alert, AppResources.alertAddiOSPasscode, AppResources.alert_ok);
                            lbl.Text = AppResources.alertAddiOSPasscode;
                        }
                    }
                    else
                    {

                        lbl.Text = $"{result.Status}: {result.ErrorMessage}";
                        await DisplayAlert(AppResources.alert_alert, AppResources.alertAddPasscode, AppResources.alert_ok);
                        // Non-iOS platforms open the device passcode settings after the alert, and
                        // no new prompt is started from this branch.
                        await DependencyService.Get<IDevicePasscodeSettings>().OpenPasscode();
                    }
                }
            }
            catch (Exception e)
            {
                // Logged and swallowed like the other handlers, so a failed alert or dependency
                // call leaves the page as it is.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties {
                                                                        {"Exception ", e.StackTrace},
                                                                                        {"Exception Message", e.Message},
                                                                                        {"Exception Class", "TouchPasscode"},
                                                                                        {"Function ", "SetResultAsync"}
                                                                          });
            }
        }

        /// <summary>
        /// Event handler that starts a new prompt on demand, independent of the first-appearance
        /// guard.
        /// </summary>
        async void OnAuthenticate(object sender, EventArgs e)
        {
            await AuthenticateAsync("Prove you have fingers!");
        }

        async void OnAuthenticateLocalized(object sender, EventArgs e)
        {
            // Same as OnAuthenticate but passes explicit cancel, fallback and too-fast captions to
            // the dialog.
            await AuthenticateAsync("Beweise, dass du Finger hast!", "Abbrechen", "Anders!", "Viel zu schnell!");
        }
    }
}
