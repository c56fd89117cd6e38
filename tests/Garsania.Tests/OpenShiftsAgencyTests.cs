// Jobs of the caregiver: open shifts, agency documents, calling the agency, feedback, task reminders; and the care receiver's reminders.
using System;
using System.IO;
using System.Linq;
using Garsania.LocalDB;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Care_Worker.Home.Views_Home.OpenShifts;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    public class OpenShiftsAgencyTests
    {
        // The saved caregiver on her home page, as the PIN page leaves her, with the welcome alert closed.
        static PhoneSession Home(Action prepare = null)
        {
            // A given prepare action replaces the saved caregiver setup.
            var session = new PhoneSession(prepare ?? PhoneSession.SavedCaregiver);
            session.Screen.Wait(3);
            session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Home_Page()));
            // On failure, the rendered screen becomes the assert's message.
            Assert.True(session.Screen.WaitFor("Open shifts"), session.Screen.Render());
            // The welcome alert does not show on every load, so Cancel is only answered when a
            // dialog is open.
            if (session.Screen.OpenDialog != null)
            {
                session.Screen.Answer("Cancel");
            }
            return session;
        }

        // What the phone prints while the action runs (the dialler and browser stand-ins print what they open).
        static string Printed(Action action)
        {
            var console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally keeps later output off this writer even if the action
                // throws.
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        [Fact]
        public void OpenShifts_ListedDetailedAndAppliedFor()
        {
            using (var session = Home())
            {
                // The notification count goes on the notifications item, not on Home.
                Assert.Contains("badge on \"MenuItem1\"", Printed(() => session.Screen.Tap("Open shifts")));
                Assert.True(session.Screen.WaitFor("EVENING COVER"));
                // Two open shifts are listed, each with its own Details item.
                Assert.Equal(2, session.Screen.Items().Count(x => x.Text == "Details"));
                session.Screen.Tap("Details");

                Assert.True(session.Screen.WaitFor("Peanuts"));
                Assert.True(session.Screen.Find("One friendly cat") && session.Screen.Find("$25") && session.Screen.Find("Springfield, IL, 62702") && session.Screen.Find("Lifting up to 25 lb"));
                // The map is read through OnUi, and it is centred on the shift's address to 4
                // places.
                var center = session.Screen.OnUi(() => ((OpenShift_Description)session.CurrentPage).FindByName<Xamarin.Forms.Maps.Map>("address_map").VisibleRegion.Center);
                Assert.Equal(39.8035, center.Latitude, 4);
                session.Screen.Tap("Apply for open shift");
                Assert.True(session.Screen.WaitFor("You have applied for this shift successfully."));
                session.Screen.Answer("OK");

                Assert.True(session.Screen.WaitFor("Applied"));
                // After applying, the applied shift loses its Details item, leaving one.
                Assert.Single(session.Screen.Items(), x => x.Text == "Details");
                // Exactly one application is stored, for appointment 351 and caregiver "11".
                var applied = Assert.Single(session.Server.Store.Collection("openShiftApplications"));
                Assert.Equal("351", (string)applied["appointmentId"]);
                Assert.Equal("11", (string)applied["caregiverUUID"]);
            }
        }
        [Fact]
        public void AgencyDocuments_ChosenAgencysDocumentsWithValidityOpenOnTap()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Agency documents");
                Assert.True(session.Screen.WaitFor("Harbor Care Services"));
                // With more than one agency linked, the page first asks which agency to use.
                session.Screen.Tap("Sunrise Home Care");

                Assert.True(session.Screen.WaitFor("Agency: Sunrise Home Care"));
                Assert.True(session.Screen.Find("Valid from: Jan 01, 2026 / Valid till: Dec 31, 2027") && session.Screen.Find("Infection control policy"));
                // Tapping a document opens its blob URL under the server's BaseUrl.
                Assert.Contains("open " + session.Server.BaseUrl + "/blob/media/employee_handbook.pdf", Printed(() => session.Screen.Tap("Employee handbook")));
                session.Screen.Tap("Switch");
                session.Screen.Tap("Harbor Care Services");
                Assert.True(session.Screen.WaitFor("Valid from: Mar 01, 2026"));
                // The documents change with the chosen agency.
                Assert.True(session.Screen.Find("Code of conduct") && !session.Screen.Find("Employee handbook"));
            }
        }

        [Fact]
        public void AgencyDocuments_OneAgencyLoadsWithoutChooser()
        {
            using (var session = Home())
            {
                // Removing agency 2's link leaves a single agency, so the page loads it without
                // the chooser.
                session.Server.Store.Write(() => session.Server.Store.Collection("homeAgencyLinks").RemoveAll(x => (int)x["agencyId"] == 2));
                session.Screen.Tap("Agency documents");

                Assert.True(session.Screen.WaitFor("Agency: Sunrise Home Care"));
                Assert.True(session.Screen.Find("Employee handbook"));
                Assert.False(session.Screen.Find("Switch") || session.Screen.Find("Code of conduct"));
            }
        }

        [Fact]
        public void CallAgency_AnAgencysNumberOpensTheDialler()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Call agency");
                Assert.True(session.Screen.WaitFor("Harbor Care Services"));
                Assert.True(session.Screen.Find("Sunrise Home Care"));
                session.Screen.Tap("Harbor Care Services");

                Assert.True(session.Screen.WaitFor("5550200000 / Office"));
                // Only the chosen agency's numbers are listed.
                Assert.False(session.Screen.Find("5550100000"));
                // A number opens as a "tel:" URI.
                Assert.Contains("open tel:5550200000", Printed(() => session.Screen.Tap("5550200000 / Office")));
            }
        }
        [Fact]
        public void Feedback_BothFieldsEmptyRefusedThenSentForTheChosenAgency()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Feedback");
                Assert.True(session.Screen.WaitFor("Harbor Care Services"));
                session.Screen.Tap("Harbor Care Services");
                session.Screen.Tap("Submit feedback");
                Assert.True(session.Screen.WaitFor("Please enter your feedback."));
                session.Screen.Answer("OK");
                // With both fields empty nothing is sent, and the seed's 2 feedback records stay.
                Assert.Equal(2, session.Server.Store.Collection("agencyFeedback").Count);

                // Filling one field is enough to send.
                session.Screen.Type("Suggest a feature or improvement", "Remember the last agency I chose.");
                session.Screen.Tap("Submit feedback");
                Assert.True(session.Screen.WaitFor("Thank you! Your feedback has been sent."));
                session.Screen.Answer("OK");
                Assert.True(session.Screen.WaitFor("Open shifts"));
                Assert.IsType<Home_Page>(session.CurrentPage);
                var sent = session.Server.Store.Collection("agencyFeedback").Last();
                // The record takes the chosen agency's id; Harbor Care Services is 2.
                Assert.Equal(2, (int)sent["agencyId"]);
                Assert.Equal("Remember the last agency I chose.", (string)sent["suggest"]);
            }
        }

        [Fact]
        public void PastFeedback_CardsWithAgencyStatusAndTheAgencysReply()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Feedback");
                Assert.True(session.Screen.WaitFor("Sunrise Home Care"));
                session.Screen.Tap("Sunrise Home Care");
                session.Screen.Tap("Past feedback");

                Assert.True(session.Screen.WaitFor("Response: Thank you. Shift changes now send a message"));
                Assert.True(session.Screen.Find("Issues - The shift list did not refresh after a swap.") && session.Screen.Find("Closed"));
                Assert.True(session.Screen.Find("Suggestions - Allow weekend availability by the hour.") && session.Screen.Find("Active"));
                // Past feedback cards from both agencies show.
                Assert.True(session.Screen.Find("Harbor") && session.Screen.Find("Sunrise"));
            }
        }
        [Fact]
        public void TaskReminders_TickAndCrossWithAReasonThenTheListShowsEachState()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Reminders");
                Assert.True(session.Screen.WaitFor("Submit last week's timesheet"));
                // The seeded "Completed" reminder shows its tick chosen: only its cross answers taps.
                Assert.Equal(2, session.Screen.Items().Count(x => x.Text.StartsWith("taskyes.png")));
                session.Screen.Tap("taskyes.png");
                Assert.True(session.Screen.WaitFor("Renew your CPR certificate"));
                // ElementAt(1) is the second cross, reminder 811. The tick tapped above answered
                // 812.
                session.Screen.Tap(session.Screen.Items().Where(x => x.Text.StartsWith("taskno.png")).ElementAt(1).Number.ToString());
                Assert.True(session.Screen.WaitFor("Why was this task not completed?"));
                // The first editor on screen is the reason box.
                session.Screen.Type(session.Screen.Items().First(x => x.Kind == "editor").Number.ToString(), "Waiting for the class date.");
                session.Screen.Tap("Save");
                session.Screen.Wait(2);

                var reminders = session.Server.Store.Collection("reminders");
                Assert.Equal("Completed", (string)reminders.First(x => (string)x["id"] == "812")["taskStatus"]);
                // Caregiver reminders store "Completed" and "Incompleted" with capitals.
                Assert.Equal("Incompleted", (string)reminders.First(x => (string)x["id"] == "811")["taskStatus"]);
                Assert.Equal("Waiting for the class date.", (string)reminders.First(x => (string)x["id"] == "811")["reason"]);
                session.Screen.Back();
                session.Screen.Tap("Reminders");
                Assert.True(session.Screen.WaitFor("Renew your CPR certificate"));
                // After the reload the answered reminders show their chosen mark, so the counts
                // differ from the first load.
                Assert.Single(session.Screen.Items(), x => x.Text.StartsWith("taskyes.png"));
                Assert.Equal(2, session.Screen.Items().Count(x => x.Text.StartsWith("taskno.png")));
            }
        }
        [Fact]
        public void CareReceiverReminders_FromTheHomeTileTickAndCrossThenEachState()
        {
            // The seed's care receiver on his home with the Sunrise Home Care connection (client 101, second by company name) chosen.
            using (var session = new PhoneSession(() =>
            {
                PhoneSession.SavedCareReceiver();
                // indexOfClient picks the connection by its position in the list sorted by company
                // name.
                Settings.indexOfClient = 1;
                // agencyData is static, and clearing it keeps another session's agencies from
                // being reused.
                Views.Care_Cruiser.Home.Cruiser_Home.agencyData.Clear();
            }))
            {
                session.Screen.Wait(4);
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Views.Care_Cruiser.Home.Cruiser_Home()));
                Assert.True(session.Screen.WaitFor("Sunrise Home Care"));
                session.Screen.Tap("Reminders");
                Assert.True(session.Screen.WaitFor("Take the evening blood pressure pill"));
                session.Screen.Tap("taskyes.png");
                Assert.True(session.Screen.WaitFor("Drink a glass of water after lunch"));
                session.Screen.Tap(session.Screen.Items().Where(x => x.Text.StartsWith("taskno.png")).ElementAt(1).Number.ToString());
                Assert.True(session.Screen.WaitFor("Why was this task not completed?"));
                session.Screen.Type(session.Screen.Items().First(x => x.Kind == "editor").Number.ToString(), "I took it in the morning.");
                session.Screen.Tap("Save");
                session.Screen.Wait(2);

                var reminders = session.Server.Store.Collection("careReceiverReminders");
                // Care receiver reminders store their status in lower case.
                Assert.Equal("completed", (string)reminders.First(x => (string)x["taskId"] == "802")["taskStatus"]);
                Assert.Equal("incompleted", (string)reminders.First(x => (string)x["taskId"] == "801")["taskStatus"]);
                session.Screen.Back();
                session.Screen.Tap("Reminders");
                Assert.True(session.Screen.WaitFor("Take the evening blood pressure pill"));
                Assert.Single(session.Screen.Items(), x => x.Text.StartsWith("taskyes.png"));
                Assert.Single(session.Screen.Items(), x => x.Text.StartsWith("taskno.png"));
            }
        }
        [Fact]
        public void CareReceiverReminders_NoneForTheConnectionAlertsAndReturnsHome()
        {
            // Harbor Care Services (client 104, first by company name) has posted no reminders.
            using (var session = new PhoneSession(() =>
            {
                PhoneSession.SavedCareReceiver();
                // Index 0 is Harbor Care Services.
                Settings.indexOfClient = 0;
                Views.Care_Cruiser.Home.Cruiser_Home.agencyData.Clear();
            }))
            {
                session.Screen.Wait(4);
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Views.Care_Cruiser.Home.Cruiser_Home()));
                Assert.True(session.Screen.WaitFor("Harbor Care Services"));
                session.Screen.Tap("Reminders");

                Assert.True(session.Screen.WaitFor("No task reminders found."));
                session.Screen.Answer("OK");
                Assert.True(session.Screen.WaitFor("Call agency"));
                // Closing the alert leaves the care receiver on his home page.
                Assert.IsType<Views.Care_Cruiser.Home.Cruiser_Home>(session.CurrentPage);
            }
        }
    }
}
