// The start of the app, login by SMS code, the lock screens, first-visit language and tour.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Garsania.LocalDB;
using Garsania.Phone;
using Garsania.Views.Care_Cruiser.Home;
using Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Login;
using Garsania.Views.LockScreen;
using Garsania.Views.OnBoarding;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Each test builds a PhoneSession and may pass it an action that seeds Settings before the app
    /// starts. It then drives the screen by visible text or item numbers and checks the current
    /// page, Settings and the session's server store. The using block disposes the session when the
    /// test ends.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void Start_NewUserLandsOnLoginWithTheTwoRoles()
        {
            using (var session = new PhoneSession())
            {
                // Lets the start-up sequence run before the first page is checked.
                session.Screen.Wait(4);

                Assert.IsType<Mobile_Login>(session.CurrentPage);
                Assert.True(session.Screen.Find("Providing Care"));
                Assert.True(session.Screen.Find("Receiving Care"));
            }
        }

        [Fact]
        public void Start_SavedUserWithOwnPinLandsOnPinPage()
        {
            // The lambda runs as the session's setup, so these settings exist before the app picks
            // its start page. A saved phone, a role, the OwnPasscode type and a lock password lead
            // to the PIN page instead of login.
            using (var session = new PhoneSession(() =>
            {
                Settings.MobilePhone = "5550100001";
                Settings.UserType = "Caregiver";
                Settings.PasscodeType = "OwnPasscode";
                Settings.LockPassword = "1234";
            }))
            {
                session.Screen.Wait(4);

                Assert.IsType<PinAuthPage>(session.CurrentPage);
            }
        }

        [Fact]
        public void Start_CaregiverRegistersTheDeviceId()
        {
            // SavedCaregiver seeds the saved user, and the device token is set on top of it.
            using (var session = new PhoneSession(() => { PhoneSession.SavedCaregiver(); Settings.DeviceToken = "token-maria"; }))
            {
                session.Screen.Wait(4);

                Assert.IsType<PinAuthPage>(session.CurrentPage);
                // A startDevices record only counts if it matches both the saved phone number and
                // the token.
                Assert.Contains(session.Server.Store.Collection("startDevices"), d => (string)d["mobilePhone"] == "5550100001" && (string)d["deviceRegistrationId"] == "token-maria");
            }
        }

        [Fact]
        public void Start_CareReceiverWithAnUnknownSessionIsLoggedOut()
        {
            // The session id "expired" is not one the server store holds, so the app reports an
            // expired session.
            using (var session = new PhoneSession(() => { PhoneSession.SavedCareReceiver(); Settings.SessionId = "expired"; }))
            {
                Assert.True(session.Screen.WaitFor("Your session has expired"));
                // Each open dialog is answered in turn, so the test does not depend on how many
                // dialogs the logout raises.
                while (session.Screen.OpenDialog != null)
                {
                    session.Screen.Answer("Ok");
                }

                Assert.IsType<Mobile_Login>(session.CurrentPage);
                // Logging out leaves the saved phone as an empty string, not null.
                Assert.Equal("", Settings.MobilePhone);
            }
        }

        [Fact]
        public void Login_ChoosingReceivingCareSetsTheRoleAndShowsThePhoneForm()
        {
            using (var session = new PhoneSession())
            {
                session.Screen.Wait(4);
                // Tapping the role stores it at once, and "Receiving Care" becomes the "Client"
                // user type.
                session.Screen.Tap("Receiving Care");

                Assert.Equal("Client", Settings.UserType);
                Assert.True(session.Screen.Find("Mobile number"));
            }
        }

        [Fact]
        public void Login_RequestCode_ShortNumberWarnsThenTheCodeIsSent()
        {
            using (var session = new PhoneSession())
            {
                // Only six digits are typed, so the app warns before anything is sent.
                RequestCode(session, "Providing Care", "555010");
                Assert.True(session.Screen.Find("Please enter a 10-digit mobile number."));
                // The empty SmsLog shows that the short number never reached the server.
                Assert.Empty(session.Server.Store.SmsLog);

                // The form is still on screen, so the same field is retyped with ten digits.
                session.Screen.Type("Mobile number", "5550100001");
                session.Screen.Tap("Continue");

                Assert.True(session.Screen.WaitFor("Confirm"));
                // Exactly one SMS goes out, and the server keeps the code keyed by phone number,
                // which the other login tests read to type it.
                Assert.Single(session.Server.Store.SmsLog);
                Assert.True(session.Server.Store.OtpCodes.ContainsKey("5550100001"));
            }
        }

        [Fact]
        public void Login_VerifyCode_WrongThenRightSavesTheProfileAndAsksForALock()
        {
            using (var session = new PhoneSession())
            {
                RequestCode(session, "Providing Care", "5550100001");
                Assert.True(session.Screen.WaitFor("Confirm"));
                // The code is read from the server's OtpCodes, so no SMS has to be parsed.
                string code = session.Server.Store.OtpCodes["5550100001"];

                // The wrong code is built from the real one: add one, wrap at a million and pad to
                // six digits. For example, 123456 becomes 123457 and 999999 becomes 000000, so the
                // result always differs from the real code and still has six digits.
                TypeCode(session, ((int.Parse(code) + 1) % 1000000).ToString("D6"));
                Assert.True(session.Screen.WaitFor("Invalid OTP"));
                session.Screen.Answer("Ok");
                TypeCode(session, code);

                // Only the right code moves the app on, to the choice of lock type.
                Assert.True(session.Screen.WaitFor("Own passcode"));
                Assert.IsType<PasscodeType>(session.CurrentPage);
                Assert.Equal("Maria Lopez", Settings.Name);
                Assert.Equal("11", Settings.EmployeUUID);
                Assert.True(Settings.IsFirstVisit && Settings.isAgencyConnected && Settings.isEmailVerified);
                // The token saved in Settings has to match a startSessions record that belongs to
                // user 11.
                Assert.Contains(session.Server.Store.Collection("startSessions"), x => (string)x["token"] == Settings.SessionId && (int)x["userId"] == 11);
            }
        }

        [Fact]
        public void Login_VerifyCode_DisabledAccountIsTurnedAway()
        {
            using (var session = new PhoneSession())
            {
                // This number's account is disabled on the server, so even the correct code ends
                // in the disabled message and no session id is kept.
                RequestCode(session, "Providing Care", "5550100099");
                Assert.True(session.Screen.WaitFor("Confirm"));
                TypeCode(session, session.Server.Store.OtpCodes["5550100099"]);

                Assert.True(session.Screen.WaitFor("Your account has been disabled"));
                Assert.Equal("", Settings.SessionId);
            }
        }

        [Fact]
        public void Login_ResendCode_CareReceiverGetsANewCode()
        {
            using (var session = new PhoneSession())
            {
                RequestCode(session, "Receiving Care", "5550100002");
                Assert.True(session.Screen.WaitFor("Confirm"));
                session.Screen.Tap("Resend OTP");
                // Lets the resend request finish before the SMS log is counted.
                session.Screen.Wait(1);

                // There are two SMS for this number: one from Continue and one from Resend.
                Assert.Equal(2, session.Server.Store.SmsLog.Count(x => x.StartsWith("SMS to 5550100002")));
                // OtpCodes is read after the resend, so the code typed is the newest one stored.
                TypeCode(session, session.Server.Store.OtpCodes["5550100002"]);
                Assert.True(session.Screen.WaitFor("Own passcode"));
            }
        }

        [Fact]
        public void Login_EditNumberResetsTheFormAndTheTermsLinkOpensTheBrowser()
        {
            using (var session = new PhoneSession())
            {
                string printed = Printed(() => RequestCode(session, "Providing Care", "5550100001"));
                Assert.True(session.Screen.WaitFor("Confirm"));
                // One digit goes into the first box, so the edit can be seen to clear what was
                // typed.
                session.Screen.Type(CodeBoxes(session)[0], "4");
                // The edit image takes the user back to the phone form.
                session.Screen.Tap("edit.png");

                Assert.True(session.Screen.Find("Continue"));
                // No code boxes remain once the form is reset.
                Assert.Empty(CodeBoxes(session));
                Assert.True(session.Screen.Item("Mobile number").IsEnabled);
                // The phone prints the address it would open in a browser, so the link is checked
                // from the captured output.
                printed = Printed(() => session.Screen.Tap("Terms and Conditions"));
                Assert.Contains("browser opens https://www.garsania.example/terms-conditions/", printed);
            }
        }

        [Fact]
        public void Lock_ChoosingOwnPasscodeAsksForAPin()
        {
            // An empty PasscodeType makes the app ask for a lock type.
            using (var session = new PhoneSession(() => { PhoneSession.SavedCaregiver(); Settings.PasscodeType = ""; }))
            {
                session.Screen.Wait(4);
                session.Screen.Tap("Own passcode");

                // The stored value is "OwnPasscode", the same value the PIN start test seeds.
                Assert.Equal("OwnPasscode", Settings.PasscodeType);
                Assert.IsType<UserCredentials>(session.CurrentPage);
            }
        }

        [Fact]
        public void Lock_CreatePin_EmptyIsRefusedThenThePinIsKept()
        {
            // An empty LockPassword leads to the page where a PIN is created.
            using (var session = new PhoneSession(() => { PhoneSession.SavedCaregiver(); Settings.LockPassword = ""; }))
            {
                session.Screen.Wait(4);
                // Saving with nothing typed raises a warning, which must be answered before
                // typing.
                session.Screen.Tap("Save");
                Assert.True(session.Screen.Find("Please enter passcode."));
                session.Screen.Answer("Ok");
                session.Screen.Type("Create your passcode", "4321");
                session.Screen.Tap("Save");

                // The raw "LockPassword" setting must not hold the plain PIN.
                // Settings.LockPassword must equal HashLockPassword of the same PIN.
                Assert.NotEqual("4321", Plugin.Settings.CrossSettings.Current.GetValueOrDefault("LockPassword", ""));
                Assert.Equal(Settings.HashLockPassword("4321"), Settings.LockPassword);
                Assert.IsType<PinAuthPage>(session.CurrentPage);
            }
        }

        [Fact]
        public void Lock_UnlockWithPin_WrongThenRightOpensTodaysShifts()
        {
            // SavedCaregiver itself is the setup action, and its PIN is 1234, as the unlock below
            // shows.
            using (var session = new PhoneSession(PhoneSession.SavedCaregiver))
            {
                session.Screen.Wait(4);
                TypePin(session, "9999");
                Assert.True(session.Screen.Find("Invalid Passcode"));
                session.Screen.Answer("Ok");
                TypePin(session, "1234");

                // The right PIN opens the caregiver's shift summary.
                Assert.True(session.Screen.WaitFor("Current shifts"));
                Assert.IsType<Shift_Summaries>(session.CurrentPage);
            }
        }

        [Fact]
        public void Lock_CareReceiverUnlocksToHisHomeWithHisAgencies()
        {
            using (var session = new PhoneSession(PhoneSession.SavedCareReceiver))
            {
                session.Screen.Wait(4);
                TypePin(session, "1234");

                // Waiting for an agency name shows that the home page has loaded its data.
                Assert.True(session.Screen.WaitFor("Harbor Care Services"));
                Assert.IsType<Cruiser_Home>(session.CurrentPage);
                // Connections.agencyData is a static list filled during the unlock, and it must
                // also hold the other agency's client entry.
                Assert.Contains(Connections.agencyData, a => a.companyName == "Sunrise Home Care" && a.clientFirstName == "Robert");
            }
        }

        [Fact]
        public void Lock_DeviceLock_RefusedShowsTheAlertAndAcceptedOpensTodaysShifts()
        {
            // The same setup is used by both sessions below.
            Action saved = () => { PhoneSession.SavedCaregiver(); Settings.PasscodeType = "DevicePasscode"; };
            // With GARSANIA_FINGERPRINT set to "no", the device lock check fails and the
            // TouchPasscode page shows the setup alert.
            Environment.SetEnvironmentVariable("GARSANIA_FINGERPRINT", "no");
            try
            {
                using (var session = new PhoneSession(saved))
                {
                    Assert.True(session.Screen.WaitFor("Please set up a passcode or fingerprint on your device."));
                    Assert.IsType<TouchPasscode>(session.CurrentPage);
                }
            }
            finally
            {
                // The variable is cleared in finally, even when an assertion throws, so the second
                // session and other tests run without it.
                Environment.SetEnvironmentVariable("GARSANIA_FINGERPRINT", null);
            }
            // With the variable unset, the same saved state goes straight to the shifts.
            using (var session = new PhoneSession(saved))
            {
                Assert.True(session.Screen.WaitFor("Current shifts"));
            }
        }

        [Fact]
        public void Language_FirstVisitChoiceStaysAfterARestart()
        {
            // IsFirstVisit set to true makes the app ask for a language after the unlock.
            using (var session = new PhoneSession(() => { PhoneSession.SavedCaregiver(); Settings.IsFirstVisit = true; }))
            {
                session.Screen.Wait(4);
                TypePin(session, "1234");
                session.Screen.Tap("한국어");

                Assert.IsType<StartApp_Tour>(session.CurrentPage);
                Assert.Equal("ko-KR", Settings.SelectedLanguage);
                // Start replaces the app in the same session, which acts as a restart.
                session.Screen.Start(() => new App());
                session.Screen.Wait(4);
                // CultureInfo.CurrentCulture belongs to each thread, so it is read on the UI
                // thread through OnUi.
                Assert.Equal("ko-KR", session.Screen.OnUi(() => CultureInfo.CurrentCulture.Name));
                Assert.Equal("ko-KR", Settings.SelectedLanguage);
            }
        }

        [Fact]
        public void Tour_CareReceiverWhoFinishesItIsNotAskedAgain()
        {
            // Cruiser_Home.firstTime is static and keeps its value between tests in one process,
            // so it is set here and again before the restart.
            using (var session = new PhoneSession(() => { PhoneSession.SavedCareReceiver(); Settings.IsFirstVisit = true; Cruiser_Home.firstTime = true; }))
            {
                session.Screen.Wait(4);
                TypePin(session, "1234");
                session.Screen.Tap("English");
                session.Screen.Tap("Start tour");
                // Two left swipes move through the tour to its last page, where "Let's start" is.
                ScreenCommands.Execute(session.Screen, "swipe 1 left", TextWriter.Null);
                ScreenCommands.Execute(session.Screen, "swipe 1 left", TextWriter.Null);
                session.Screen.Tap("Let's start");

                Assert.IsType<Cruiser_Home>(session.CurrentPage);
                Assert.False(Settings.IsFirstVisit);
                // The static flag is reset before the restart, so only the saved IsFirstVisit
                // decides whether the language and tour come back.
                Cruiser_Home.firstTime = true;
                session.Screen.Start(() => new App());
                session.Screen.Wait(4);
                TypePin(session, "1234");
                Assert.IsType<Cruiser_Home>(session.CurrentPage);
            }
        }

        [Fact]
        public void Background_StopsTheLocationServiceUnlessADriveIsRunning()
        {
            using (var session = new PhoneSession(PhoneSession.SavedCaregiver))
            {
                session.Screen.Wait(4);
                // The "background" command sends the app to the background, and with no drive
                // running the output shows location tracking stopping.
                Assert.Contains("stops tracking the location", Printed(() => ScreenCommands.Execute(session.Screen, "background", TextWriter.Null)));
                // isDrivingStarted is a static flag and is set here to act as a running drive.
                Shift_Summaries.isDrivingStarted = true;
                try
                {
                    Assert.DoesNotContain("stops tracking the location", Printed(() => ScreenCommands.Execute(session.Screen, "background", TextWriter.Null)));
                }
                finally
                {
                    // The flag is reset in finally so it does not carry into other tests.
                    Shift_Summaries.isDrivingStarted = false;
                }
            }
        }

        // From the start: the role, the number, the terms ticked, Continue.
        static void RequestCode(PhoneSession session, string role, string phone)
        {
            // Waits for the login page before the role is tapped.
            session.Screen.Wait(4);
            session.Screen.Tap(role);
            session.Screen.Type("Mobile number", phone);
            // The first checkbox on screen is the one ticked, and it is ticked by its item number.
            session.Screen.Check(session.Screen.Items().First(i => i.Kind == "checkbox").Number.ToString());
            session.Screen.Tap("Continue");
        }

        static string[] CodeBoxes(PhoneSession session)
        {
            // Code boxes are entries whose placeholder is "-". They are returned as item numbers
            // in screen order, and the array is empty once the code form is gone.
            return session.Screen.Items().Where(i => i.Target is Entry entry && entry.Placeholder == "-").Select(i => i.Number.ToString()).ToArray();
        }

        static void TypeCode(PhoneSession session, string code)
        {
            string[] boxes = CodeBoxes(session);
            // Six boxes and six characters are required, so a shorter code or fewer boxes throws.
            for (int i = 0; i < 6; i++)
            {
                session.Screen.Type(boxes[i], code.Substring(i, 1));
            }
            session.Screen.Tap("Confirm");
        }

        // The PIN on PinAuthPage's keypad (buttons num0.png … num9.png).
        static void TypePin(PhoneSession session, string pin)
        {
            foreach (char digit in pin)
            {
                session.Screen.Tap("num" + digit + ".png");
            }
        }

        // What the phone stand-in prints to its console while the action runs.
        static string Printed(Action action)
        {
            TextWriter console = Console.Out;
            var printed = new StringWriter();
            // TextWriter.Synchronized serializes writes, so output written from other threads
            // during the action is captured safely.
            Console.SetOut(TextWriter.Synchronized(printed));
            try
            {
                action();
            }
            finally
            {
                // The console is restored in finally even when the action throws, and the captured
                // text is read afterwards.
                Console.SetOut(console);
            }
            return printed.ToString();
        }
    }
}
