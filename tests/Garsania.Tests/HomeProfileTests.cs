// The caregiver's home, profile, email and agency set-up, certificates, documents to sign, applied jobs, care points.
using System;
using System.IO;
using System.Linq;
using Garsania.Views.Care_Worker.Home;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    public class HomeProfileTests
    {
        // The saved caregiver's app with a page set as MainPage, the way the bottom tabs and the Home toolbar item set it.
        // store: a change to the server's records before the page is shown.
        static PhoneSession Open(Func<Page> page, Action prepare = null, Action<Server.Store> store = null)
        {
            // PhoneSession runs prepare before the app starts, so these settings are what the app
            // reads on launch; without one, the saved caregiver is used.
            var session = new PhoneSession(prepare ?? PhoneSession.SavedCaregiver);
            // The Store is edited after the server has started but before the page is built, so
            // the page's first requests already see the changed records.
            store?.Invoke(session.Server.Store);
            // Lets pending start-up work settle before MainPage is swapped.
            session.Screen.Wait(3);
            // Do runs the swap on the UI thread. The NavigationPage gives the page a stack, so
            // pushes and PopToRootAsync work and CurrentPage reads its top.
            session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(page()));
            // Gives the new page time to finish its loading requests before a test inspects it.
            session.Screen.Wait(3);
            return session;
        }

        // A caregiver who has not yet verified her email, as PinAuthPage sends her to Profile_Complete.
        static void Unverified()
        {
            // Keeps the saved caregiver and clears only the two flags, so the app treats her email
            // as unverified and no agency as connected.
            PhoneSession.SavedCaregiver();
            LocalDB.Settings.isEmailVerified = false;
            LocalDB.Settings.isAgencyConnected = false;
        }

        [Fact]
        public void HomeDashboard_ShowsCaregiverAndBadges()
        {
            using (var session = Open(() => new Home_Page()))
            {
                Assert.True(session.Screen.Find("Maria Lopez"));
                Assert.True(session.Screen.Find("maria.lopez@example.com"));
                Assert.True(session.Screen.Find("+1 5550100001"));
                // Two open shifts and one unread message in the seed.
                var screen = session.Screen.Render();
                Assert.Contains("label: 2 (tap)", screen);
                Assert.Contains("label: 1 (tap)", screen);
                // The session cleared all settings and SavedCaregiver does not set
                // IsMobileConnected, so true here means launch or the page set it from the server.
                // The next test shows it turns false when the caregiver has no agency.
                Assert.True(LocalDB.Settings.IsMobileConnected);
            }
        }

        [Fact]
        public void HomeDashboard_NoAgencyRefusesGatedTiles()
        {
            // An AgencyId of 0 on caregiver 11 in the server's record is what makes the app see no
            // agency connection.
            using (var session = Open(() => new Home_Page(), null, store => store.Caregivers.Single(x => x.Id == 11).AgencyId = 0))
            {

                Assert.False(LocalDB.Settings.IsMobileConnected);
                // Calendar needs an agency, so the tap raises an alert instead of navigating;
                // after OK, Home_Page is still on top.
                session.Screen.Tap("Calendar");
                Assert.Contains("You are not connected with any agency yet.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                Assert.IsType<Home_Page>(session.CurrentPage);
            }
        }

        [Fact]
        public void HomeTiles_OpenTheirPages()
        {
            using (var session = Open(() => new Home_Page()))
            {
                // Each tile only has to push some page other than Home. Any alert the new page
                // raises while loading is dismissed before popping back, so it cannot block the
                // next tap.
                foreach (var tile in new[] { "Care circle", "Communication", "Feedback", "Certificates", "App tour", "Chat" })
                {
                    session.Screen.Tap(tile);
                    session.Screen.Wait(1);
                    Assert.IsNotType<Home_Page>(session.CurrentPage);
                    if (session.Screen.OpenDialog != null)
                    {
                        session.Screen.Answer("OK");
                    }
                    // Returns to Home_Page without animation, so the next tile is tapped from the
                    // same page.
                    session.Screen.Do(() => Application.Current.MainPage.Navigation.PopToRootAsync(false));
                    session.Screen.Wait(2);
                }
                // Profile is checked by its exact page type, unlike the loop's tiles.
                session.Screen.Tap("Profile");
                session.Screen.Wait(3);
                Assert.IsType<Caregiver_Profile>(session.CurrentPage);
            }
        }
        [Fact]
        public void ProfileSummary_HoursAndPointsPerAgency()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                // Before an agency is picked, the summary shows 320 points, non-zero scheduled
                // hours and the Sign documents row.
                Assert.True(session.Screen.Find("Total points : 320"));
                Assert.False(session.Screen.Find("Scheduled hours : 0"));
                Assert.True(session.Screen.Find("Sign documents"));

                // Picking one agency narrows the figures to that agency: 60 points and 0 hours.
                // The Sign documents row is hidden for it.
                session.Screen.Pick("Select an agency", "Harbor Care Services");
                Assert.True(session.Screen.Find("Total points : 60"));
                Assert.True(session.Screen.Find("Scheduled hours : 0"));
                Assert.False(session.Screen.Find("Sign documents"));
            }
        }

        [Fact]
        public void ProfileComplete_SavesAndVerifiesEmail()
        {
            // Unverified makes the app's settings say unverified, and the store edit makes the
            // server agree, the state in which Profile_Complete is reached.
            using (var session = Open(() => new Profile_Complete(), Unverified, store => store.Caregivers.Single(x => x.Id == 11).EmailVerified = false))
            {
                var caregiver = session.Server.Store.Caregivers.Single(x => x.Id == 11);
                // The page may raise several alerts as it loads; all of them are dismissed before
                // typing.
                while (session.Screen.OpenDialog != null)
                {
                    session.Screen.Answer("OK");
                }
                session.Screen.Type("Email", "maria.l@example.com");
                session.Screen.Tap("Myself");
                session.Screen.Tap("Save");
                // The postal code is required: nothing is sent.
                Assert.Equal("maria.lopez@example.com", caregiver.Email);

                session.Screen.Type("Postal code", "62701");
                // The server prints each outgoing mail as a line "Email to <address>: <link>".
                // Console is redirected only around this Save and restored in finally, even if the
                // tap throws.
                var console = Console.Out;
                var mail = new StringWriter();
                Console.SetOut(mail);
                try
                {
                    session.Screen.Tap("Save");
                    session.Screen.Wait(2);
                }
                finally
                {
                    Console.SetOut(console);
                }
                Assert.Contains("A verification link has been sent", session.Screen.OpenDialog);
                // Saving stores the new address at once but leaves it unverified until the link is
                // followed.
                Assert.Equal("maria.l@example.com", caregiver.Email);
                Assert.False(caregiver.EmailVerified);
                // The link the server printed for the verification mail is opened.
                var link = mail.ToString().Split('\n').Single(x => x.StartsWith("Email to maria.l@example.com: ")).Split(": ")[1].Trim();
                // Following the link over HTTP is what verifies the address on the server. After
                // OK, the app moves on to Shift_Summaries with both flags set.
                Assert.True(new System.Net.Http.HttpClient().GetAsync(link).Result.IsSuccessStatusCode);
                session.Screen.Answer("OK");
                session.Screen.Wait(3);

                Assert.IsType<Shift_Summaries>(session.CurrentPage);
                Assert.True(LocalDB.Settings.isEmailVerified);
                Assert.True(LocalDB.Settings.isAgencyConnected);
                // The postal code goes into a homeProfiles record, which is the only one in that
                // collection after this save.
                Assert.Equal("62701", (string)session.Server.Store.Collection("homeProfiles").Single()["postalCode"]);
            }
        }

        [Fact]
        public void ProfileComplete_EmailOfAnotherPhoneIsRefused()
        {
            using (var session = Open(() => new Profile_Complete(), Unverified, store =>
            {
                store.Caregivers.Single(x => x.Id == 11).EmailVerified = false;
                // A second caregiver, with a different phone, already owns the address about to be
                // entered.
                store.Caregivers.Add(new Server.Caregiver { Id = 12, PhoneNumber = "5550107777", Email = "sam.hill@example.com" });
            }))
            {
                while (session.Screen.OpenDialog != null)
                {
                    session.Screen.Answer("OK");
                }
                session.Screen.Type("Email", "sam.hill@example.com");
                session.Screen.Type("Postal code", "62701");
                session.Screen.Tap("Myself");
                session.Screen.Tap("Save");
                session.Screen.Wait(2);

                // The refusal shows the owner's phone masked to its last four digits: 5550107777
                // appears as ******7777. Caregiver 11's email stays unchanged.
                Assert.Contains("******7777", session.Screen.OpenDialog);
                Assert.Equal("maria.lopez@example.com", session.Server.Store.Caregivers.Single(x => x.Id == 11).Email);
            }
        }
        [Fact]
        public void InviteAgency_ContactPickedThenThankYou()
        {
            using (var session = Open(() => new Profile_Complete(), () =>
            {
                // Clearing the agency flags makes Profile_Complete ask for an agency to invite.
                // contacts.json in the phone's data folder is the address book the contact picker
                // reads.
                PhoneSession.SavedCaregiver();
                LocalDB.Settings.isAgencyConnected = false;
                LocalDB.Settings.hasEnteredAgency = false;
                File.WriteAllText(Path.Combine(Phone.PhoneSettings.DataFolder, "contacts.json"),
                    "[{GivenName:'Sunny',FamilyName:'Care Office',PhoneNumbers:['5550300001','5550300002']},{GivenName:'Amy',FamilyName:'Lee',PhoneNumbers:['5550300009']}]");
            }))
            {
                session.Screen.Type("Agency name", "Sunny Care");
                session.Screen.Type("Agency city", "Springfield");
                session.Screen.Tap("pick_contact.png");
                session.Screen.Wait(2);
                session.Screen.Tap("4");
                // The first contact's second number is chosen, and that number is what the invite
                // stores as contactNo.
                session.Screen.Tap("5550300002");
                session.Screen.Tap("10");
                session.Screen.Wait(2);
                session.Screen.Type("Agency email", "office@sunnycare.example");
                session.Screen.Tap("Save");
                session.Screen.Wait(2);

                Assert.Contains("We will invite your agency", session.Screen.OpenDialog);
                // Single also proves that exactly one invite was stored.
                var invite = session.Server.Store.Collection("homeAgencyInvites").Single();
                Assert.Equal("5550300002", (string)invite["contactNo"]);
                Assert.Equal("Sunny Care", (string)invite["agencyName"]);
                session.Screen.Answer("OK");
                Assert.IsType<Caregiver_Profile>(session.CurrentPage);
            }
        }
        [Fact]
        public void EditProfile_SavesKeepsPhotoAndChangedEmailNeedsVerifying()
        {
            using (var session = Open(() => new Caregiver_Profile(), () =>
            {
                PhoneSession.SavedCaregiver();
                // A profile image and a name that differs from the saved caregiver's are set
                // beforehand, so the asserts show that saving keeps the local ones.
                LocalDB.Settings.ProfileImage = "maria.png";
                LocalDB.Settings.Name = "Maria de Lopez";
            }))
            {
                session.Screen.Tap("My profile");
                session.Screen.Type("Postal code", "62701");
                session.Screen.Tap("Myself");
                // This first save changes only the postal code, so it succeeds without asking for
                // verification.
                session.Screen.Tap("Save");
                session.Screen.Wait(2);
                Assert.Contains("Profile updated successfully.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                Assert.Equal("maria.png", LocalDB.Settings.ProfileImage);
                Assert.Equal("62701", LocalDB.Settings.PostalCode);
                Assert.Equal("Maria de Lopez", LocalDB.Settings.Name);

                // A changed email on the second save sends the caregiver to Profile_Complete and
                // clears verification both locally and on the server.
                session.Screen.Type("Email", "maria.new@example.com");
                session.Screen.Tap("Save");
                session.Screen.Wait(2);
                Assert.IsType<Profile_Complete>(session.CurrentPage);
                Assert.False(LocalDB.Settings.isEmailVerified);
                Assert.False(session.Server.Store.Caregivers.Single(x => x.Id == 11).EmailVerified);
            }
        }
        [Fact]
        public void LanguageSetting_ChangesCultureAndRebuildsHome()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                // The culture is read on the UI thread and restored at the end, since picking a
                // language changes it there and later tests would otherwise run in Spanish.
                var culture = session.Screen.OnUi(() => System.Globalization.CultureInfo.CurrentCulture);
                session.Screen.Tap("App language");
                session.Screen.Pick("Select language", "Spanish");
                session.Screen.Wait(2);

                // Picking Spanish stores es-ES and rebuilds the app from Home_Page.
                Assert.IsType<Home_Page>(session.CurrentPage);
                Assert.Equal("es-ES", LocalDB.Settings.SelectedLanguage);
                Assert.Equal("es-ES", session.Screen.OnUi(() => System.Globalization.CultureInfo.CurrentCulture.Name));
                session.Screen.Do(() => System.Globalization.CultureInfo.CurrentCulture = culture);
            }
        }
        [Fact]
        public void CarePoints_RankRedeemAndHistory()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                session.Screen.Tap("Points");
                session.Screen.Wait(2);
                Assert.True(session.Screen.Find("270 Points"));

                // A first request for 100 points is accepted. A second one, made while the first
                // is pending, is refused with a message naming the pending amount.
                session.Screen.Tap("Request Redemption");
                session.Screen.Type("Points number", "100");
                session.Screen.Tap("Continue");
                session.Screen.Wait(1);
                Assert.Contains("sent sucessfully", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                session.Screen.Tap("Request Redemption");
                session.Screen.Type("Points number", "20");
                session.Screen.Tap("Continue");
                session.Screen.Wait(1);
                Assert.Contains("already requested for. 100 points", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                // The refused request adds nothing, so the count of two is the new request plus
                // one already in the seed. The history below lists that earlier one as 50 points.
                Assert.Equal(2, session.Server.Store.Collection("homeRedemptions").Count);

                session.Screen.Tap("Redeemed Requests");
                session.Screen.Wait(2);
                Assert.True(session.Screen.Find("100 points redeemed"));
                Assert.True(session.Screen.Find("50 points redeemed"));
            }
        }
        [Fact]
        public void DeleteAccount_RequestSentWithTheCaregiversNames()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                session.Screen.Tap("Delete account");
                // Delete with empty notes raises an alert and sends nothing.
                session.Screen.Tap("Delete");
                Assert.Contains("Please enter notes", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                session.Screen.Type("Enter notes here", "Moving abroad");
                session.Screen.Tap("Delete");
                session.Screen.Wait(2);

                Assert.Contains("submitted successfully", session.Screen.OpenDialog);
                // The request carries the first and last name as separate fields, together with
                // the notes.
                var request = session.Server.Store.Collection("homeDeleteRequests").Single();
                Assert.Equal("Maria", (string)request["firstName"]);
                Assert.Equal("Lopez", (string)request["lastName"]);
                Assert.Equal("Moving abroad", (string)request["caregiverNote"]);
            }
        }

        [Fact]
        public void AppTour_SwipeToLetsStartOpensHome()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                session.Screen.Tap("App tour");
                Assert.True(session.Screen.Find("CONNECTIONS"));
                // Two left swipes move the tour to the slide that has Let's start.
                Phone.ScreenCommands.Execute(session.Screen, "swipe 1 left", TextWriter.Null);
                Phone.ScreenCommands.Execute(session.Screen, "swipe 1 left", TextWriter.Null);
                session.Screen.Tap("Let's start");
                session.Screen.Wait(2);

                Assert.IsType<Home_Page>(session.CurrentPage);
            }
        }
        [Fact]
        public void SignOut_ClearsSettingsAndShowsLogin()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                session.Screen.Tap("Sign out");
                Assert.Contains("Are you sure you want to sign out?", session.Screen.OpenDialog);
                // Confirming clears the phone number and the PIN, and returns to Mobile_Login.
                session.Screen.Answer("Sign out");
                session.Screen.Wait(2);

                Assert.IsType<Views.Login.Mobile_Login>(session.CurrentPage);
                Assert.Equal("", LocalDB.Settings.MobilePhone);
                Assert.Equal("", LocalDB.Settings.LockPassword);
                // firstTime is static, so it outlives the session; it is reset so that later tests
                // start from false.
                Assert.True(Home_Page.firstTime);
                Home_Page.firstTime = false;
            }
        }
        [Fact]
        public void AgencyInfo_DocumentsAndCallTabsListTheAgencies()
        {
            using (var session = Open(() => new Home_Page()))
            {
                session.Screen.Tap("Agency documents");
                session.Screen.Wait(2);
                Assert.IsType<Home_AgencyDocs>(session.CurrentPage);
                Assert.True(session.Screen.Find("Harbor Care Services"));

                session.Screen.Tap("Call agency");
                session.Screen.Wait(2);
                // Render marks the selected tab, so this proves the Call agency tab is now the
                // current one.
                Assert.Contains("Call agency (current)", session.Screen.Render());
                Assert.True(session.Screen.Find("Sunrise Home Care"));
            }
        }
        [Fact]
        public void ChangePasscode_NewPinUnlocks()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                session.Screen.Tap("Passcode");
                session.Screen.Type("Old passcode", "9999");
                session.Screen.Type("New passcode", "2468");
                session.Screen.Type("Confirm new passcode", "2468");
                session.Screen.Tap("Save");
                // A wrong old passcode is refused before anything is saved.
                Assert.Contains("The old passcode is incorrect.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                // Only the old field is retyped; the new and confirm fields keep 2468 from before.
                session.Screen.Type("Old passcode", "1234");
                session.Screen.Tap("Save");
                session.Screen.Answer("OK");
                // The new PIN is stored hashed, so the check compares against HashLockPassword of
                // the new digits.
                Assert.Equal(LocalDB.Settings.HashLockPassword("2468"), LocalDB.Settings.LockPassword);
                Assert.IsType<Home_Page>(session.CurrentPage);

                // PinAuthPage is shown directly and the new PIN is entered on its keypad. Reaching
                // Current shifts proves that the new PIN unlocks the app.
                session.Screen.Do(() => Application.Current.MainPage = new Views.LockScreen.PinAuthPage());
                foreach (var digit in "2468")
                {
                    session.Screen.Tap("num" + digit + ".png");
                }
                Assert.True(session.Screen.WaitFor("Current shifts"));
            }
        }
    }
}
