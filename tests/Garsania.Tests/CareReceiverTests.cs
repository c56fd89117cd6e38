// Jobs of the care receiver: home, profile, visit calendar, today's visits, rating and signing a visit, documents, plan of care, approving tasks.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Garsania.Phone;
using Garsania.Views.Care_Cruiser.Home;
using Garsania.Views.Login;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Care receiver tests that, unlike CareReceiverInvoicesTests, go through the real PIN page and
    /// use the first connection, client 104.
    /// </summary>
    public class CareReceiverTests
    {
        // The seed's care receiver, unlocked with his PIN, on his home with the first connection by
        // company name (Harbor Care Services, client 104) chosen.
        static PhoneSession Home()
        {
            // Setup stores the saved care receiver and picks index 0. It leaves
            // Cruiser_Home.agencyData untouched.
            var session = new PhoneSession(() =>
            {
                PhoneSession.SavedCareReceiver();
                LocalDB.Settings.indexOfClient = 0;
            });
            session.Screen.Wait(4);
            // Taps the four keypad images to enter the PIN on the real PIN page, which then opens
            // home.
            foreach (var key in new[] { "num1.png", "num2.png", "num3.png", "num4.png" })
            {
                session.Screen.Tap(key);
            }
            Assert.True(session.Screen.WaitFor("Harbor Care Services"), session.Screen.Render());
            return session;
        }

        // The calendar's button of a visit today at the time, e.g. "7:00 AM".
        static ScreenItem Visit(PhoneSession session, int dayOffset, string time)
        {
            // The calendar's button text begins with the day formatted as abbreviated day name,
            // abbreviated month, day without a leading zero, a comma and a space, followed by the
            // time. dayOffset also allows days other than today. The day is formatted in the test
            // thread's current culture, and the result is null when no button matches.
            return session.Screen.Items().FirstOrDefault(x => x.Text.StartsWith(DateTime.Today.AddDays(dayOffset).ToString("ddd MMM d, ") + time));
        }

        static JObject Stored(PhoneSession session, int shiftId)
        {
            // Looks up the server's stored record for a visit. Returns null when no record has
            // that shiftId.
            return session.Server.Store.Collection("careReceiverVisits").FirstOrDefault(x => (int)x["shiftId"] == shiftId);
        }

        static void OpenTodaysCompleteVisit(PhoneSession session)
        {
            session.Screen.Tap("Calendar");
            Assert.True(session.Screen.WaitFor("Carter, James"));
            // Today's 7:00 AM visit is the complete one, so tapping it opens the rating page.
            session.Screen.TapItem(Visit(session, 0, "7:00 AM"));
            Assert.True(session.Screen.WaitFor("Robert had breakfast and a short walk."), session.Screen.Render());
        }

        [Fact]
        public void Home_ShowsTheClientTheAgencyAndTheUnreadMessagesBadge()
        {
            using (var session = Home())
            {
                Assert.True(session.Screen.Find("Chen Robert"));
                // The badge counts the unread messages for the active connection.
                Assert.True(session.Screen.WaitFor("Messages (2)"));
                Assert.True(session.Screen.Find("Calendar") && session.Screen.Find("Documents") && session.Screen.Find("Care circle"));
            }
        }

        [Fact]
        public void Calendar_AnExpiredSessionShowsTheAlertAndSignsOut()
        {
            using (var session = Home())
            {
                var store = session.Server.Store;
                // Deleting the session token on the server makes the calendar's request answer as
                // expired.
                store.Write(() => store.Collection("startSessions").RemoveAll(x => (string)x["token"] == "session-carereceiver-21"));
                session.Screen.Tap("Calendar");

                Assert.Contains("Your session has expired.", session.Screen.OpenDialog);
                session.Screen.Answer("Ok");
                Assert.IsType<Mobile_Login>(session.CurrentPage);
                // An empty MobilePhone setting shows that the sign-out also cleared the saved
                // login.
                Assert.Equal("", LocalDB.Settings.MobilePhone);
            }
        }

        [Fact]
        public void ProfileHub_ShowsNameAndPhoneAndSignsOutToLogin()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Profile");
                Assert.True(session.Screen.WaitFor("Chen, Robert"));
                Assert.True(session.Screen.Find("5550100002") && session.Screen.Find("My profile") && session.Screen.Find("Learn the app"));

                session.Screen.Tap("Sign out");
                // Sign out asks for confirmation, and the dialog's button is also labelled "Sign
                // out".
                session.Screen.Answer("Sign out");

                Assert.IsType<Mobile_Login>(session.CurrentPage);
                // The session id is cleared as part of signing out.
                Assert.Equal("", LocalDB.Settings.SessionId);
            }
        }

        [Fact]
        public void MyProfile_SaveWithoutAVerifiedPositionIsRefused_ThenTheLastVerifiedPinIsSaved()
        {
            using (var session = Home())
            {
                // The environment variable is process-wide, so finally clears it even when an
                // assert fails. Otherwise it would carry over into later tests.
                try
                {
                    session.Screen.Tap("Profile");
                    session.Screen.Tap("My profile");
                    Assert.True(session.Screen.WaitFor("14 Oak Street"));
                    session.Screen.Type("Address line 2", "Apt 2");
                    // Saving an edited profile without a position verified on the map must be
                    // refused.
                    session.Screen.Tap("Save");
                    Assert.Contains("Please verify your addres on map", session.Screen.OpenDialog);
                    session.Screen.Answer("Ok");
                    // The refused save must not reach the server at all.
                    Assert.Empty(session.Server.Store.Collection("careReceiverProfiles"));

                    // Sets the location, as "latitude,longitude", that the map verification uses.
                    // The saved Latitude below equals its first part.
                    Environment.SetEnvironmentVariable("GARSANIA_LOCATION", "39.8101,-89.6502");
                    session.Screen.Tap("Verify address");
                    session.Screen.Tap("Confirm Address");
                    session.Screen.Tap("Save");
                    Assert.Contains("Your details are updated successfully.", session.Screen.OpenDialog);
                    session.Screen.Answer("Ok");

                    Assert.IsType<Cruiser_Home>(session.CurrentPage);
                    // Single asserts there is exactly one profile record after the save.
                    var saved = session.Server.Store.Collection("careReceiverProfiles").Single();
                    Assert.Equal("Apt 2", (string)saved["AddressLine"]);
                    Assert.Equal("IL", (string)saved["State"]);
                    Assert.Equal("39.8101", (string)saved["Latitude"]);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("GARSANIA_LOCATION", null);
                }
            }
        }

        [Fact]
        public void MyProfile_InSpanishASavedPositionIsSavedAgainUnchanged()
        {
            using (var session = Home())
            {
                var store = session.Server.Store;
                // Seeds a profile that already holds a verified position, so saving does not
                // require the map.
                store.Write(() => store.Collection("careReceiverProfiles").Add(new JObject { ["careReceiverId"] = 21, ["Address"] = "14 Oak Street", ["City"] = "Springfield", ["State"] = "IL", ["ZipCode"] = "62701", ["Latitude"] = "39.8101", ["Longitude"] = "-89.6502" }));
                // The Spanish culture uses a comma as its decimal separator. A number formatted
                // there becomes "39,8101", so this test catches any round trip of the coordinates
                // through the culture.
                session.Screen.Do(() => CultureInfo.CurrentCulture = new CultureInfo("es-ES"));
                session.Screen.Tap("Profile");
                session.Screen.Tap("My profile");
                Assert.True(session.Screen.WaitFor("14 Oak Street"));
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");

                var saved = store.Collection("careReceiverProfiles").Single();
                Assert.Equal("39.8101", (string)saved["Latitude"]);
                Assert.Equal("-89.6502", (string)saved["Longitude"]);
            }
        }

        [Fact]
        public void MyProfile_ConfirmWithNoPinKeepsTheMapOpen()
        {
            using (var session = Home())
            {
                var store = session.Server.Store;
                // Seeds a profile with no coordinates and an empty State, so the map opens without
                // a pin.
                store.Write(() => store.Collection("careReceiverProfiles").Add(new JObject { ["careReceiverId"] = 21, ["Address"] = "14 Oak Street", ["City"] = "Springfield", ["State"] = "" }));
                session.Screen.Tap("Profile");
                session.Screen.Tap("My profile");
                Assert.True(session.Screen.WaitFor("14 Oak Street"));
                session.Screen.Tap("Verify address");
                // The error count is taken before and after Confirm. Confirming with no pin must
                // add no error and must leave the map open.
                var errors = session.Screen.Errors.Count;
                session.Screen.Tap("Confirm Address");

                Assert.Equal(errors, session.Screen.Errors.Count);
                Assert.True(session.Screen.Find("Confirm Address"));
            }
        }

        [Fact]
        public void Calendar_ColoursTheMonthsVisitsAndACompleteOneOpensTheRating()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Calendar");
                Assert.True(session.Screen.WaitFor("Carter, James"));
                var expected = new[] { (0, "7:00 AM", Color.Green), (0, "4:00 PM", Color.Blue), (-2, "9:00 AM", Color.Red), (1, "12:00 PM", Color.DarkGray), (-3, "2:00 PM", Color.MediumPurple) };
                // Only visits in the current month are checked, because the calendar shows one
                // month. For example, on the first day of a month, offset -2 falls in the previous
                // month and is skipped.
                foreach (var (offset, time, color) in expected.Where(x => DateTime.Today.AddDays(x.Item1).Month == DateTime.Today.Month))
                {
                    // Target is the view behind the screen item. The colour is read from the
                    // Button itself.
                    Assert.Equal(color, ((Button)Visit(session, offset, time).Target).BackgroundColor);
                }

                session.Screen.TapItem(Visit(session, 0, "7:00 AM"));

                Assert.True(session.Screen.WaitFor("Robert had breakfast and a short walk."));
                // The complete visit opens the rating page, CG_Ratings.
                Assert.IsType<Views.Care_Cruiser.Home.Calendar.CG_Ratings>(session.CurrentPage);
            }
        }

        [Fact]
        public void TodaysVisits_ShowACardEachAndTheCompleteOneOpensTheRating()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Today's shifts");
                Assert.True(session.Screen.WaitFor("Shift Status: Completed"));
                // Today has two visits with the same caregiver, so there are two cards.
                Assert.Equal(2, session.Screen.Items().Count(x => x.Text.StartsWith("Carter, James")));

                session.Screen.Tap("Shift Status: Completed");

                // The complete card opens a page that shows the visit's reason text.
                Assert.True(session.Screen.WaitFor("Reason: Client declined"));
            }
        }

        [Fact]
        public void TodaysVisits_NoneShowsTheAlertAndGoesHome()
        {
            using (var session = Home())
            {
                // Removes every shift of client 104, the active connection, so the list request
                // returns nothing.
                session.Server.Store.Write(() => session.Server.Store.Shifts.RemoveAll(x => x.ClientId == 104));
                session.Screen.Tap("Today's shifts");

                Assert.Contains("No shifts found.", session.Screen.OpenDialog);
                // This dialog's button is "OK" in capitals, unlike the other dialogs' "Ok".
                session.Screen.Answer("OK");
                Assert.IsType<Cruiser_Home>(session.CurrentPage);
            }
        }

        [Fact]
        public void Rating_NeedsAThumb_ThenIsStoredAndTheVisitReadsOnly()
        {
            using (var session = Home())
            {
                OpenTodaysCompleteVisit(session);
                // Submitting without picking a thumb must be refused.
                session.Screen.Tap("Submit");
                Assert.Contains("Please rate a caregiver", session.Screen.OpenDialog);
                session.Screen.Answer("Ok");

                session.Screen.Tap("thumbs_up_.png");
                session.Screen.Type("Enter your valued feedback here.(upto 500 characters)", "Gentle and careful.");
                session.Screen.Tap("Submit");
                Assert.Contains("Your rating is submitted.", session.Screen.OpenDialog);
                session.Screen.Answer("Ok");

                var stored = Stored(session, 361);
                // A thumbs up is stored as "1".
                Assert.Equal("1", (string)stored["rating"]);
                Assert.Equal("Gentle and careful.", (string)stored["ratingNotes"]);
                // After the rating, the app goes back to the calendar.
                Assert.IsType<CalendarPage>(session.CurrentPage);
                session.Screen.TapItem(Visit(session, 0, "7:00 AM"));
                Assert.True(session.Screen.WaitFor("Gentle and careful."));
                // Reopening the rated visit shows its notes read-only, with no Submit button.
                Assert.False(session.Screen.Find("Submit"));
            }
        }

        [Fact]
        public void Signing_UploadsTheSignatureAndTheVisitShowsSigned()
        {
            using (var session = Home())
            {
                OpenTodaysCompleteVisit(session);
                session.Screen.Tap("Add signature");
                var pad = session.Screen.Items().First(x => x.Text.Contains("signature pad")).Number;
                // Runs the screen's "sign" command on the pad's item number to draw on it.
                // TextWriter.Null discards the command's output.
                ScreenCommands.Execute(session.Screen, "sign " + pad, TextWriter.Null);
                session.Screen.Tap("SAVE");
                Assert.Contains("Your signature is recorded and saved.", session.Screen.OpenDialog);
                session.Screen.Answer("Ok");

                Assert.False(session.Screen.Find("Add signature"));
                var url = (string)Stored(session, 361)["signatureUrl"];
                // The record's signatureUrl must point at a blob the server actually stored. The
                // blob is looked up by the URL's path.
                Assert.NotNull(session.Server.Store.GetBlob(new Uri(url).AbsolutePath));
                session.Screen.Back();
                session.Screen.TapItem(Visit(session, 0, "7:00 AM"));
                Assert.True(session.Screen.WaitFor("Robert had breakfast and a short walk."));
                // After reopening, the visit no longer offers a signature because it is already
                // signed.
                Assert.False(session.Screen.Find("Add signature"));
            }
        }

        [Fact]
        public void Documents_RowsOpenTheirFileAndEachPlanTypeGetsAButton()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Documents");
                // Switches to Plan of care and back, so the list checked below is the one shown
                // after returning to Documents.
                session.Screen.Tap("Plan of care");
                session.Screen.Tap("Documents");
                Assert.True(session.Screen.WaitFor("Medication list"));
                // Plan types get a button only when the client has a plan of that type, so HOSPICE
                // is absent.
                Assert.True(session.Screen.Find("NURSING") && session.Screen.Find("COMPANION") && !session.Screen.Find("HOSPICE"));
                Assert.True(session.Screen.Find("Care agreement") && session.Screen.Find("Insurance card"));

                var console = Console.Out;
                var printed = new StringWriter();
                Console.SetOut(printed);
                try
                {
                    // Tapping a row's date label opens that row's file. The phone layer reports
                    // the open on standard output.
                    session.Screen.Tap("Nov 05, 2026 03:45 PM");
                }
                finally
                {
                    Console.SetOut(console);
                }
                // The printed link is built from the server's base URL and the blob path.
                Assert.Contains("[phone] open " + session.Server.BaseUrl + "/clientblob/media/insurance_card.jpg", printed.ToString());
            }
        }

        [Fact]
        public void PlanOfCare_ShowsTheTaskGridAndTheDetails()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Documents");
                session.Screen.Tap("Plan of care");
                Assert.True(session.Screen.WaitFor("NURSING"));
                session.Screen.Tap("NURSING");
                Assert.True(session.Screen.WaitFor("Personal Care"));
                // Opening a category shows its tasks with their notes, plus the plan's other
                // categories and its general note.
                session.Screen.Tap("Personal Care");
                Assert.True(session.Screen.Find("Bathing") && session.Screen.Find("Medication reminder") && session.Screen.Find("Use the shower chair."));
                Assert.True(session.Screen.Find("Mobility") && session.Screen.Find("Review the plan with the nurse every month."));

                session.Screen.Tap("Details");
                Assert.True(session.Screen.WaitFor("Allergies"));
                // The Diet tab shows only the client's own diet entries, so a diet note from
                // elsewhere must not appear.
                session.Screen.Tap("Diet");
                Assert.True(session.Screen.Find("Diabetic diet") && session.Screen.Find("Low salt, no sugar in tea."));
                Assert.False(session.Screen.Find("Soft food only"));
            }
        }

        [Fact]
        public void CaregiverTasks_ApproveAndRejectAreStoredAndShownOnReopen()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Care circle");
                Assert.True(session.Screen.WaitFor("Thomas Young"));
                session.Screen.Tap("Thomas Young");
                Assert.True(session.Screen.WaitFor("Tasks"));
                session.Screen.Tap("Tasks");
                Assert.True(session.Screen.WaitFor("Grocery shopping"));

                // Approves the first task, Grocery shopping. The approve confirmation is simply
                // dismissed.
                session.Screen.Tap("✔️");
                session.Screen.Answer("Ok");
                // The reject tap now hits Laundry, the remaining task.
                session.Screen.Tap("✖️");
                Assert.Contains("Task rejected successfully.", session.Screen.OpenDialog);
                session.Screen.Answer("Ok");

                var tasks = session.Server.Store.Collection("careReceiverCaregiverTasks");
                // The server stores each decision as the text "Approved" or "Rejected".
                Assert.Equal("Approved", (string)tasks.First(x => (string)x["Task"] == "Grocery shopping")["IsApprove"]);
                Assert.Equal("Rejected", (string)tasks.First(x => (string)x["Task"] == "Laundry")["IsApprove"]);
                session.Screen.Back();
                session.Screen.Tap("Tasks");
                // Reopened tasks show their decided status, and no approve button remains.
                Assert.True(session.Screen.WaitFor("Laundry | Status : Rejected"), session.Screen.Render());
                Assert.False(session.Screen.Find("✔️"));
            }
        }
    }
}
