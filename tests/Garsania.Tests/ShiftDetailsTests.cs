// The to-do tasks, plan of care, medication, alerts, contacts, shift comments and progress notes of a shift, pushed as the shift hub pushes them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Phone;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Care_Worker.Home.Views_Shifts;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.ShiftAlerts;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Each test builds a PhoneSession and drives the shift pages by tapping and typing. Results
    /// are checked on screen and in the collections of session.Server.Store, which are keyed by the
    /// names the test server files posted data under.
    /// </summary>
    public class ShiftDetailsTests
    {
        // The saved caregiver on the seed's shift 302 (Helen Baker, today) at index 0 of the shift list, then the page.
        static PhoneSession OnShift(Func<Page> page, string appointmentId = "302", string client = "102")
        {
            // Starts from the caregiver state that PhoneSession.SavedCaregiver prepares. Every
            // test in this class sees the same seed client and shift unless it passes other ids.
            var session = new PhoneSession(PhoneSession.SavedCaregiver);
            // Gives the app its start-up time before the test replaces the main page.
            session.Screen.Wait(3);
            // The page is taken as a factory and only invoked inside this block after
            // shiftDetails_List is set. Each page under test is built with index 0 and reads that
            // list entry, so building it earlier would find the list empty or stale.
            session.Screen.Do(() =>
            {
                // Replaces the whole static list with one entry. The appointmentId and uuid
                // parameters let a test aim the same pages at another shift or client.
                // isTaskTimeRecord starts as "no", so a task's Yes asks for no minutes until a
                // test flips it.
                Shift_Summaries.shiftDetails_List = new List<ShiftDetailsModel>
                {
                    new ShiftDetailsModel { appointmentId = appointmentId, uuid = client, caregiverUUID = "11", loginUUID = "11", clientLocation = "1", appointmentType = "agency", careClientName = "Helen Baker", startTime = "13:00", endTime = "15:00", isTaskTimeRecord = "no" },
                };
                // Wrapped in a NavigationPage so that Push and Screen.Back have a navigation stack
                // to work on. A bare ContentPage as the main page cannot take PushAsync.
                Application.Current.MainPage = new NavigationPage(page());
            });
            // Lets the first load of the page finish before the test starts asserting.
            session.Screen.Settle();
            return session;
        }

        /// <summary>
        /// Pushes onto the main page's stack rather than replacing it, so the pushed page's
        /// appearing and load logic run as they do in the app.
        /// </summary>
        static void Push(PhoneSession session, Page page)
        {
            session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(page));
            // Waits for the pushed page to load before the caller reads the screen.
            session.Screen.Settle();
        }

        // The first item showing text after the item showing anchor (a task's Yes or No, an overlay's Save).
        static ScreenItem After(PhoneSession session, string anchor, string text)
        {
            // SkipWhile stops at the first item whose text is the anchor, and First then searches
            // from that item on. For items "Light housekeeping", "Yes", "No", "Companionship",
            // "Yes", the anchor "Companionship" with "Yes" returns the second Yes. Throws if the
            // anchor or a later match is missing.
            return session.Screen.Items().SkipWhile(x => x.Text != anchor).First(x => x.Text == text);
        }

        static void Tap(PhoneSession session, string anchor, string text)
        {
            session.Screen.TapItem(After(session, anchor, text));
        }

        static Color Colour(PhoneSession session, string anchor, string text)
        {
            // The cast assumes the matched item's target is a Button; any other control throws
            // InvalidCastException.
            return ((Button)After(session, anchor, text).Target).BackgroundColor;
        }

        static JArray SavedTasks(PhoneSession session)
        {
            // Reads only the last posted batch, so the asserts after a second save see the latest
            // answers, not the earliest.
            return (JArray)session.Server.Store.Collection("shiftSync:completeAllTask").Last()["activityList"];
        }

        [Fact]
        public void ToDo_YesNoWithReasonAndPrnSavedAndShownAgain()
        {
            using (var session = OnShift(() => new ToDo_Well(0)))
            {
                Tap(session, "Light housekeeping", "Yes");
                Tap(session, "Companionship", "No");
                // Saving the reason overlay with nothing chosen must raise the reason dialog and
                // keep the overlay open.
                Tap(session, "Select a reason", "Save");
                Assert.Contains("Please select a reason.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                session.Screen.Tap("Client refused");
                // With a reason picked, the same Save is accepted and closes the overlay.
                Tap(session, "Select a reason", "Save");
                Tap(session, "PRN", "Yes");
                Tap(session, "PRN", "Save");
                Assert.Contains("Records saved successfully.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");

                var tasks = SavedTasks(session);
                // The saved rows are found by activityId: 204 is the task shown as "Light
                // housekeeping" and 206 the one shown as "Companionship", as the seeds of the
                // offline tests below also pair them.
                Assert.Equal("yes", (string)tasks.Single(x => (string)x["activityId"] == "204")["activityStatus"]);
                Assert.Equal("Client refused", (string)tasks.Single(x => (string)x["activityId"] == "206")["activityReason"]);
                Assert.Equal("yes", (string)tasks.Single(x => (string)x["activityId"] == "202")["isPRN"]);
                // A new instance rather than going back, so the colours and the "Completed By"
                // line come from reloaded data, not from the state left on the first page.
                Push(session, new ToDo_Well(0));
                Assert.True(session.Screen.Find("Completed By: Maria Lopez"));
                Assert.Equal(Color.FromHex("#468705"), Colour(session, "Light housekeeping", "Yes"));
                Assert.Equal(Color.OrangeRed, Colour(session, "Companionship", "No"));
            }
        }

        [Fact]
        public void ToDo_MinutesRecordedAndVitalTaskOpensVitals()
        {
            using (var session = OnShift(() => new ToDo_Well(0)))
            {
                Tap(session, "Check blood pressure", "Yes");
                Assert.IsType<Vitals_Wellness>(session.CurrentPage);
                session.Screen.Back();
                // Flipped only after the first page exists, which shows the page reads this flag
                // when Yes is tapped, not only when it loads.
                session.Screen.Do(() => Shift_Summaries.shiftDetails_List[0].isTaskTimeRecord = "yes");
                Tap(session, "Light housekeeping", "Yes");
                // An empty quantity must be refused with a dialog before anything is saved.
                Tap(session, "Enter the quantity or time", "Save");
                Assert.Contains("Please enter the", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                // Yes is tapped again because the refused Save closed the quantity overlay.
                Tap(session, "Light housekeeping", "Yes");
                // Finds the first entry after the overlay's label and types into it by its Number,
                // because the entry itself has no text to search for.
                session.Screen.Type(session.Screen.Items().SkipWhile(x => x.Text != "Enter the quantity or time").First(x => x.Kind == "entry").Number.ToString(), "25");
                Tap(session, "Enter the quantity or time", "Save");
                Tap(session, "PRN", "Save");
                session.Screen.Answer("OK");
                // The typed "25" must reach the server as the number 25 in activityDuration, not
                // as text.
                Assert.Equal(25, (int)SavedTasks(session).Single(x => (string)x["activityId"] == "204")["activityDuration"]);
            }
        }

        [Fact]
        public void ToDo_ReloadShowsTheLatestAnswer()
        {
            using (var session = OnShift(() => new ToDo_Well(0)))
            {
                Tap(session, "Light housekeeping", "Yes");
                Tap(session, "PRN", "Save");
                session.Screen.Answer("OK");
                Tap(session, "Check blood pressure", "Yes");
                // Backing out of the vitals page makes the To-Do page appear again, which is the
                // reload this test checks.
                session.Screen.Back();
                Tap(session, "Light housekeeping", "No");
                session.Screen.Tap("Not due today");
                Tap(session, "Select a reason", "Save");
                Tap(session, "PRN", "Save");
                session.Screen.Answer("OK");
                Tap(session, "Check blood pressure", "Yes");
                session.Screen.Back();
                // The No button is the one read, so the earlier Yes must not still be the one
                // coloured.
                Assert.Equal(Color.OrangeRed, Colour(session, "Light housekeeping", "No"));
            }
        }

        [Fact]
        public void ToDo_FacilityCancelKeepsTheFacilityReason()
        {
            // The facility flag is static, so the finally resets it even when an assert fails.
            // Otherwise every later test would build its pages as facility shifts.
            try
            {
                // Set as the facility card's tap sets it, once the app has started.
                using (var session = OnShift(() => { Options_Screen.isFacilityShift = true; return new ToDo_Well(0); }, "7011"))
                {
                    Assert.True(session.Screen.Find("Meal preparation"));
                    Tap(session, "Meal preparation", "No");
                    // Cancelling the reason overlay and answering No again must bring back the
                    // facility's own reason, not an empty choice.
                    Tap(session, "Select a reason", "Cancel");
                    Tap(session, "Meal preparation", "No");
                    Assert.True(session.Screen.Find("Client cancel facility shift"));
                }
            }
            finally
            {
                Options_Screen.isFacilityShift = false;
            }
        }

        [Fact]
        public async Task ToDo_OfflineAnswersStored()
        {
            // Seeds the local task table for shift 3021 so the page has tasks to show with no
            // network. The rows stay in the shared local database after the test.
            var db = LocalDB.DBConnection.DefaultManager;
            await db.AddYesNoTask(new YesNoTask { AppointmentId = "3021", QueId = "204", Questions = "Light housekeeping", Type = "T", SubCatId = "Household", SubCategory = "Household" });
            await db.AddYesNoTask(new YesNoTask { AppointmentId = "3021", QueId = "206", Questions = "Companionship", Type = "T", SubCatId = "Social", SubCategory = "Social" });
            // Network access is cut for the whole test and restored in the finally, because the
            // connectivity setting outlives the session.
            Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
            try
            {
                using (var session = OnShift(() => new ToDo_Well(0), "3021"))
                {
                    Tap(session, "Companionship", "Yes");
                    Tap(session, "Companionship", "Save");
                    Assert.Contains("Records saved successfully.", session.Screen.OpenDialog);
                    session.Screen.Answer("OK");
                    // The answer must be in the local database as the single selected row for
                    // 3021, since nothing can reach the server.
                    var saved = (await db.GetSelectedTasks("3021")).Single().ListTaskYesNo;
                    Assert.Equal("206", saved.Single().activityId);
                    Assert.Equal("yes", saved.Single().activityStatus);
                }
            }
            finally
            {
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
            }
        }

        [Fact]
        public void PlanOfCare_TasksDetailsPrnNotesAndEachTasksNotes()
        {
            using (var session = OnShift(() => new PlanofCare(0)))
            {
                foreach (var text in new[] { "Light housekeeping", "Companionship", "Check blood pressure", "Medication reminder", "Diabetic diet", "Small meals", "Notes: No sugar in tea", "Notes: Five small meals a day", "Plan of care for Helen" })
                {
                    Assert.True(session.Screen.Find(text), text);
                }
            }
        }

        [Fact]
        public void PlanOfCare_UnreachableSaysSoAndGoesBack()
        {
            // A plain page goes first so the plan of care is pushed on top of it and has a page to
            // return to.
            using (var session = OnShift(() => new ContentPage { Title = "Shift details" }))
            {
                // Points the app's API base at an unreachable address, so loading the care plan
                // fails.
                session.Screen.Do(() => Garsania.Data.Constants.baseUrl = "http://127.0.0.1:1/api");
                Push(session, new PlanofCare(0));
                Assert.True(session.Screen.WaitFor("The care plan could not be loaded, please try again later."));
                session.Screen.Answer("OK");
                // Puts the app back on the test server before the assertion, so later requests in
                // the session reach it again.
                session.Screen.Do(() => Garsania.Phone.AppAddresses.PointAt(session.Server.BaseUrl));
                // After the failure dialog is answered, the plan-of-care page must have left the
                // stack.
                Assert.IsNotType<PlanofCare>(session.CurrentPage);
            }
        }

        [Fact]
        public void Medication_DoseGivenAndUndone()
        {
            using (var session = OnShift(() => new Medication_Form(0)))
            {
                Assert.True(session.Screen.Find("Metformin") && session.Screen.Find("Lisinopril"));
                // Each medication row shows a tick image. Index 1 is the second medication, whose
                // id is expected to be 902.
                var ticks = session.Screen.Items().Where(x => x.Text.Contains("checked_well.png")).ToList();
                session.Screen.TapItem(ticks[1]);
                Assert.True(session.Screen.WaitFor("Recorded at"));
                Assert.Equal("902", (string)session.Server.Store.Collection("shiftDetailsGivenMedications").Single()["medicationId"]);
                // Single, because after one dose exactly one remove image may be on screen.
                session.Screen.TapItem(session.Screen.Items().Single(x => x.Text.Contains("remove.png")));
                Assert.True(session.Screen.WaitFor("Not given"));
                Assert.Empty(session.Server.Store.Collection("shiftDetailsGivenMedications"));
            }
        }

        [Fact]
        public async Task Medication_OfflineDoseKeptPerShift()
        {
            var db = LocalDB.DBConnection.DefaultManager;
            await db.AddMedications(new MedicationTable { AppointmentId = "3022", MedicationId = "903", Status = "first" });
            await db.AddMedications(new MedicationTable { AppointmentId = "3023", MedicationId = "903", Status = "second" });
            // Reading 3022 must return its own "first" row only, not the 3023 row that came later
            // with the same MedicationId.
            Assert.Equal("first", (await db.GetMedications("3022")).Single().Status);
        }

        [Fact]
        public void Alerts_SwitchesWithNotesSavedAndShownAgain()
        {
            using (var session = OnShift(() => new Alert_Wellness(0)))
            {
                // Saving with nothing set must still raise a dialog. Its last button is answered,
                // whatever its text.
                session.Screen.Tap("Save");
                Assert.NotNull(session.Screen.OpenDialog);
                session.Screen.Answer(PhoneDialogs.Current.Buttons.Last());
                var switches = session.Screen.Items().Where(x => x.Kind == "switch").ToList();
                // Switches are toggled by their Number, because they carry no text. Indexes 0 and
                // 2 give two set alerts.
                session.Screen.Check(switches[0].Number.ToString());
                session.Screen.Check(switches[2].Number.ToString());
                var entries = session.Screen.Items().Where(x => x.Kind == "entry").ToList();
                session.Screen.Type(entries[0].Number.ToString(), "Slipped in the kitchen");
                session.Screen.Tap("Save");
                session.Screen.Answer(PhoneDialogs.Current.Buttons.Last());

                var alert = session.Server.Store.Collection("shiftSync:addCaregiverAlerts").Single();
                Assert.Equal("302", (string)alert["appointmentId"]);
                // Counts every property of the posted alert whose value is "yes". Exactly the two
                // toggled switches may be set.
                Assert.Equal(2, alert.Properties().Count(x => (string)x.Value == "yes"));
                Push(session, new Alert_Wellness(0));
                Assert.Equal(2, session.Screen.Items().Count(x => x.Kind == "switch" && ((Switch)x.Target).IsToggled));
            }
        }

        [Fact]
        public void MedicalContacts_OneCardPerPhysicianOrNoneAndBack()
        {
            using (var session = OnShift(() => new Alerts_Home(0)))
            {
                Push(session, new Medical_Contacts(0));
                Assert.True(session.Screen.Find("Dr. Alan Reed") && session.Screen.Find("Dr. Nina Park"));
                // Client 103 is used for the second page. The dialog shows it finds no physicians.
                session.Screen.Do(() => Shift_Summaries.shiftDetails_List[0].uuid = "103");
                Push(session, new Medical_Contacts(0));
                Assert.NotNull(session.Screen.OpenDialog);
                session.Screen.Answer(PhoneDialogs.Current.Buttons.Last());
                // Once the dialog is answered, the first contacts page, built for client 102, must
                // be shown again.
                Assert.True(session.Screen.WaitFor("Dr. Alan Reed"));
            }
        }

        [Fact]
        public void EmergencyContacts_OneCardPerContact()
        {
            using (var session = OnShift(() => new Alerts_Home(0)))
            {
                Push(session, new Emergency_Contacts(0));
                // WaitFor on the first name lets the load finish; the other texts are then checked
                // at once.
                Assert.True(session.Screen.WaitFor("Susan") && session.Screen.Find("Mark"));
                Assert.True(session.Screen.Find("Daughter") && session.Screen.Find("Son"));
            }
        }

        [Fact]
        public void ShiftComments_SavedAndShownAgain()
        {
            using (var session = OnShift(() => new ShiftNotesView(0)))
            {
                // Takes the first text input of either kind, since the page's input may be an
                // editor or an entry.
                var editor = session.Screen.Items().First(x => x.Kind == "editor" || x.Kind == "entry");
                session.Screen.Tap("Save");
                Assert.Contains("Please enter notes", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                session.Screen.Type(editor.Number.ToString(), "Helen was cheerful.");
                session.Screen.Tap("Save");
                session.Screen.Answer(PhoneDialogs.Current.Buttons.Last());
                Assert.Equal("Helen was cheerful.", (string)session.Server.Store.Collection("shiftSync:addServiceExpenses").Single()["comments"]);
                // A new page rather than going back, so the text shown must come from the saved
                // comment.
                Push(session, new ShiftNotesView(0));
                Assert.True(session.Screen.Find("Helen was cheerful."));
            }
        }

        [Fact]
        public async Task ShiftComments_OfflineSaveHidesTheLoadingOverlay()
        {
            var db = LocalDB.DBConnection.DefaultManager;
            // A task row for 3024 is seeded first, so the shift exists in the local database
            // before the page opens.
            await db.AddYesNoTask(new YesNoTask { AppointmentId = "3024", QueId = "204", Questions = "Light housekeeping", Type = "T", SubCatId = "Household", SubCategory = "Household" });
            Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
            try
            {
                using (var session = OnShift(() => new ShiftNotesView(0), "3024"))
                {
                    var editor = session.Screen.Items().First(x => x.Kind == "editor" || x.Kind == "entry");
                    session.Screen.Type(editor.Number.ToString(), "Offline comment.");
                    session.Screen.Tap("Save");
                    // The comment goes to the local table read by GetMilesExpenses, matched by
                    // appointment id.
                    Assert.Equal("Offline comment.", (await db.GetMilesExpenses("3024")).Single().Comments);
                    Assert.False(session.Screen.Find("Loading..."));
                    // Checks both the "Loading..." text and any activity indicator. Either left on
                    // screen would block the page.
                    Assert.DoesNotContain(session.Screen.Items(), x => x.Kind == "activity");
                }
            }
            finally
            {
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
            }
        }

        [Fact]
        public void ProgressNotes_SavedAndShownAgain()
        {
            using (var session = OnShift(() => new NowCompShiftNotes(0)))
            {
                var editor = session.Screen.Items().First(x => x.Kind == "editor" || x.Kind == "entry");
                session.Screen.Type(editor.Number.ToString(), "Walked twice today.");
                session.Screen.Tap("Save");
                Assert.Contains("Data added successfully", session.Screen.OpenDialog);
                // This page's dialog button is "Ok", not the "OK" the other pages use.
                session.Screen.Answer("Ok");
                Assert.Equal("Walked twice today.", (string)session.Server.Store.Collection("shiftSync:addShiftProgressNotes").Single()["notes"]);
                Push(session, new NowCompShiftNotes(0));
                Assert.True(session.Screen.Find("Walked twice today."));
            }
        }
    }
}
