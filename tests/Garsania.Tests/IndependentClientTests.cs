// An independent client's shifts and care tasks — scheduling, editing, clock-in, task answers, miles, signatures and clock-out.
using System;
using System.Linq;
using Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Each test opens a fresh session and shows the connection page for client 602. Shift 681 is
    /// the seeded shift that the tests find as today's 4:00 PM row. Store collections are read
    /// straight after each action to confirm what the server kept.
    /// </summary>
    public class IndependentClientTests
    {
        // The seed's independent client Dorothy Hayes (602) opened as Connections opens an "Independent" connection.
        static PhoneSession Open(Action<JObject> change681 = null)
        {
            var session = new PhoneSession(PhoneSession.SavedCaregiver);
            // The optional change edits shift 681's stored object before the page loads, so a test
            // can start from a shift that is already clocked in. Single throws if the seed does
            // not hold exactly one such shift.
            change681?.Invoke(session.Server.Store.Collection("independentShifts").Single(x => (int)x["appointmentId"] == 681));
            session.Screen.Wait(3);
            session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Connection_Home("602", "Dorothy Hayes")));
            return session;
        }

        // The number of the item k places after the one showing the text (the add form's fields move as shifts are listed).
        static string After(PhoneSession session, string text, int k)
        {
            // For example, if "Add shift" is item 8, After(session, "Add shift", 2) gives "10".
            // First throws when no item has exactly that text.
            return (session.Screen.Items().First(x => x.Text == text).Number + k).ToString();
        }

        static string Day(int offset, string format = "yyyy-MM-dd")
        {
            // Day(0, "ddd MMM d, ") gives today's short weekday, month and day followed by a comma
            // and a space. The tests append a shift time to it to find that shift's row.
            return DateTime.Today.AddDays(offset).ToString(format);
        }

        [Fact]
        public void Scheduling_AddsRecurringShiftsThenShowsTheClashAndTheBusyTime()
        {
            using (var session = Open())
            {
                // The same collection object is read after each save, so the assertions see what
                // the server stored.
                var shifts = session.Server.Store.Collection("independentShifts");
                session.Screen.Tap("add_blue.png");
                // Items 10 and 13 take the start and end dates. An end date one day before the
                // start must be refused with an alert.
                session.Screen.Date("10", Day(3));
                session.Screen.Date("13", Day(2));
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("The end date must not be earlier than the start date."));
                session.Screen.Answer("OK");

                // The range becomes days 3 to 4 at 19:00 to 20:00, item 15 is checked and item 18
                // is set to day 4. The store must then hold exactly one such evening shift on each
                // of days 3 and 4, in that order, with dates stored as MM-dd-yyyy.
                session.Screen.Date("13", Day(3));
                session.Screen.Time("11", "19:00");
                session.Screen.Time("14", "20:00");
                session.Screen.Check("15");
                session.Screen.Date("18", Day(4));
                session.Screen.Type("Notes", "Evening check");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Shift added successfully."));
                session.Screen.Answer("OK");
                Assert.Equal(new[] { Day(3, "MM-dd-yyyy"), Day(4, "MM-dd-yyyy") }, shifts.Where(x => (string)x["notes"] == "Evening check" && (string)x["startTime"] == "19:00").Select(x => (string)x["startDate"]));

                // Saving the reopened form unchanged clashes with the two shifts just added, and
                // the alert lists both of their dates.
                session.Screen.Tap("add_blue.png");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("The caregiver already has shifts on " + Day(3, "MM-dd-yyyy") + ", " + Day(4, "MM-dd-yyyy") + " at this time."));
                session.Screen.Answer("OK");

                // This time today from 09:30 to 10:30 is entered, with item 7 after the heading
                // checked, and the save is refused as busy.
                session.Screen.Tap("add_blue.png");
                session.Screen.Check(After(session, "Add shift", 7));
                session.Screen.Date(After(session, "Add shift", 2), Day(0));
                session.Screen.Date(After(session, "Add shift", 5), Day(0));
                session.Screen.Time(After(session, "Add shift", 3), "09:30");
                session.Screen.Time(After(session, "Add shift", 6), "10:30");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("The caregiver is busy at this time."));
                // Six is the seed's shifts plus the two evening shifts, which shows that none of
                // the refused saves stored anything.
                Assert.Equal(6, shifts.Count);
            }
        }

        [Fact]
        public void Tasks_AddsDeletesAndNotifiesTheClient()
        {
            using (var session = Open())
            {
                var tasks = session.Server.Store.Collection("careReceiverCaregiverTasks");
                session.Screen.Tap("2");
                Assert.True(session.Screen.WaitFor("Evening walk | Status : Pending"));
                // The second "Add tasks" tap is made with the task field still empty and must
                // store nothing, so the collection still has six tasks.
                session.Screen.Tap("Add tasks");
                session.Screen.Tap("Add tasks");
                Assert.Equal(6, tasks.Count);
                session.Screen.Type("1", "Water the plants");
                session.Screen.Tap("Add tasks");
                Assert.True(session.Screen.WaitFor("Care tasks added successfully."));
                session.Screen.Answer("OK");
                // The new task is stored with IsApprove set to Pending and appears with that
                // status after Back.
                Assert.Equal("Pending", (string)tasks.Single(x => (string)x["Task"] == "Water the plants")["IsApprove"]);
                session.Screen.Back();
                Assert.True(session.Screen.WaitFor("Water the plants | Status : Pending"));

                // The control right after a task's row text deletes it. It asks for confirmation,
                // answered Yes, and the task leaves both the store and the screen.
                session.Screen.Tap(After(session, "Prepare lunch | Status : Approved", 1));
                session.Screen.Answer("Yes");
                Assert.True(session.Screen.WaitFor("deleted"));
                session.Screen.Answer("OK");
                Assert.DoesNotContain(tasks, x => (string)x["Task"] == "Prepare lunch");
                Assert.False(session.Screen.Find("Prepare lunch"));

                // Notify must mark every pending task of client 602 as notified. No row may show
                // "Status : Status" in place of a status value.
                session.Screen.Tap("Notify");
                Assert.True(session.Screen.WaitFor("Notification sent successfully."));
                Assert.All(tasks.Where(x => (string)x["careClientUUID"] == "602" && (string)x["IsApprove"] == "Pending"), x => Assert.True((bool)x["notified"]));
                Assert.False(session.Screen.Find("Status : Status"));
            }
        }

        [Fact]
        public void ShiftOptions_EditsThenDeletesAShiftBeforeClockIn()
        {
            using (var session = Open())
            {
                var shifts = session.Server.Store.Collection("independentShifts");
                // A shift row is found by today's date text plus its start time; this row is shift
                // 681.
                session.Screen.Tap(Day(0, "ddd MMM d, ") + "4:00 PM");
                session.Screen.Tap("edit.png");
                // Only the end time (item 7) and the notes change, and both are then checked on
                // the stored shift.
                session.Screen.Time("7", "18:30");
                session.Screen.Type("Notes", "Bring the cuff and the scale.");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Shift updated successfully."));
                session.Screen.Answer("OK");
                var shift = shifts.Single(x => (int)x["appointmentId"] == 681);
                Assert.Equal("18:30", (string)shift["endTime"]);
                Assert.Equal("Bring the cuff and the scale.", (string)shift["notes"]);

                session.Screen.Tap("edit.png");
                // Moving the shift to tomorrow at 15:00 clashes with a shift already on that day.
                // The update is refused, and the stored start date stays today.
                session.Screen.Date("3", Day(1));
                session.Screen.Time("4", "15:00");
                session.Screen.Date("6", Day(1));
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("The caregiver already has shifts on " + Day(1, "MM-dd-yyyy") + " at this time."));
                session.Screen.Answer("OK");
                Assert.Equal(Day(0, "MM-dd-yyyy"), (string)shift["startDate"]);

                // Delete shift is offered only before clock-in, as the next test checks. After
                // deleting, the app returns to the client's scheduling page.
                session.Screen.Tap("Delete shift");
                Assert.True(session.Screen.WaitFor("Shift deleted successfully."));
                session.Screen.Answer("OK");
                Assert.DoesNotContain(shifts, x => (int)x["appointmentId"] == 681);
                Assert.True(session.Screen.WaitFor("Dorothy Hayes / Scheduling"));
            }
        }

        [Fact]
        public void ShiftOptions_ClocksInAndAnswersTasksBeforeClockOut()
        {
            using (var session = Open())
            {
                var shift = session.Server.Store.Collection("independentShifts").Single(x => (int)x["appointmentId"] == 681);
                session.Screen.Tap(Day(0, "ddd MMM d, ") + "4:00 PM");
                session.Screen.Tap("Clock in");
                Assert.True(session.Screen.WaitFor("Clocked in successfully."));
                session.Screen.Answer("OK");
                // Clock-in is stored as text beginning with MM-dd-yyyy HH. Comparing the first 13
                // characters checks the date and hour only.
                Assert.Equal(DateTime.Now.ToString("MM-dd-yyyy HH"), ((string)shift["clockInTime"]).Substring(0, 13));
                Assert.Equal("39.799", (string)shift["inLatitude"]);
                Assert.False(session.Screen.Find("Delete shift"));

                session.Screen.Tap("Tasks");
                // A task row reads "name | Yes | No". The item one after it is taken as Yes and
                // the item two after as No, which asks for a reason.
                session.Screen.Tap(After(session, "Morning medication | Yes | No", 1));
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("saved"));
                session.Screen.Answer("OK");
                // With only one of the two tasks answered, clock-out is refused.
                session.Screen.Tap("CLOCK OUT");
                Assert.True(session.Screen.WaitFor("Please complete all tasks before clocking out."));
                session.Screen.Answer("OK");

                session.Screen.Tap("Tasks");
                session.Screen.Tap(After(session, "Prepare lunch | Yes | No", 2));
                session.Screen.Answer("Client refused");
                session.Screen.Tap(After(session, "Morning medication | Yes | No", 2));
                session.Screen.Answer("Not due today");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("saved"));
                session.Screen.Answer("OK");
                // Answers are kept per task id under the shift's answers object, and a No answer
                // stores its chosen reason as taskReason.
                Assert.Equal("Client refused", (string)shift["answers"]["40012"]["taskReason"]);
                Assert.Equal("Not due today", (string)shift["answers"]["40011"]["taskReason"]);

                session.Screen.Tap("Vitals");
                Assert.True(session.Screen.WaitFor("Blood pressure"));
                session.Screen.Back();
                // With every task answered, CLOCK OUT opens the Other Details page instead of
                // finishing the shift at once.
                session.Screen.Tap("CLOCK OUT");
                Assert.True(session.Screen.WaitFor("== Other Details =="));
            }
        }

        [Fact]
        public void MilesExpenses_SignsAndClocksOutWithinTheGeofence()
        {
            // The shift starts already clocked in today at 16:02, with both tasks answered, so the
            // test begins at the clock-out steps.
            using (var session = Open(x => x.Merge(JObject.Parse("{ clockInTime: '" + Day(0, "MM-dd-yyyy") + " 16:02', answers: { '40011': { taskStatus: true }, '40012': { taskStatus: true } } }"))))
            {
                var shift = session.Server.Store.Collection("independentShifts").Single(x => (int)x["appointmentId"] == 681);
                session.Screen.Tap(Day(0, "ddd MMM d, ") + "4:00 PM");
                session.Screen.Tap("CLOCK OUT");
                // Saving with no answer to the safety question is refused first.
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Please answer whether you felt safe during this shift."));
                session.Screen.Answer("OK");
                session.Screen.Type("Miles", "12");
                session.Screen.Type("Expenses", "8.50");
                // taskno.png answers that the shift did not feel safe, which opens the "What
                // happened?" field. The store then holds safeShift false and that reason.
                session.Screen.Tap("taskno.png");
                session.Screen.Type("What happened?", "A loose dog at the gate");
                session.Screen.Type("General comments", "Quiet visit");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Miles and expenses saved successfully."));
                session.Screen.Answer("OK");
                Assert.Equal("12", (string)shift["miles"]);
                Assert.False((bool)shift["safeShift"]);
                Assert.Equal("A loose dog at the gate", (string)shift["safeShiftReason"]);
                session.Screen.Tap("Client signature");
                // The check box after the hand-over text is ticked. "Not able" then stores the
                // client signature as "No Sign".
                session.Screen.Check(After(session, "Please hand the device to the client to sign.", 1));
                session.Screen.Tap("Not able");
                session.Screen.Answer("OK");
                session.Screen.Tap("Caregiver signature");
                // The "sign" screen command draws on the blank pad. Last is used because more than
                // one Save is listed, and the last one saves the signature.
                Garsania.Phone.ScreenCommands.Table["sign"].Run(session.Screen, "signature pad: blank");
                session.Screen.Tap(session.Screen.Items().Last(x => x.Text == "Save").Number.ToString());
                Assert.True(session.Screen.WaitFor("Signature added successfully."));
                session.Screen.Answer("OK");
                Assert.Equal("No Sign", (string)shift["careClientSignature"]);
                // The caregiver signature is stored as a URL whose path names a blob that the test
                // server keeps.
                Assert.NotNull(session.Server.Store.GetBlob(new Uri((string)shift["caregiverSignature"]).AbsolutePath));

                // Back on the shift and on to clock-out again: the saved signatures of this shift keep the steps open.
                session.Screen.Back();
                session.Screen.Tap("CLOCK OUT");
                // This time taskyes.png answers that the shift felt safe. Saving again must
                // succeed and leave CLOCK OUT enabled.
                session.Screen.Tap("taskyes.png");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Miles and expenses saved successfully."));
                session.Screen.Answer("OK");
                Assert.True(session.Screen.Item("CLOCK OUT").IsEnabled);
                session.Screen.Tap("CLOCK OUT");
                // The clock-out alert repeats the 16:02 clock-in time. Answering Ok marks the
                // shift Complete.
                Assert.True(session.Screen.WaitFor("You clocked in at " + Day(0, "MM-dd-yyyy") + " 16:02"));
                session.Screen.Answer("Ok");
                Assert.Equal("Complete", (string)shift["status"]);
                // The phone is at the default location, and the shift stores overGPS as "no" along
                // with a clock-out time in the current hour.
                Assert.Equal("no", (string)shift["overGPS"]);
                Assert.Equal(DateTime.Now.ToString("MM-dd-yyyy HH"), ((string)shift["clockOutTime"]).Substring(0, 13));
                // After clock-out the app ends on the Home Page.
                Assert.True(session.Screen.WaitFor("== Home Page =="));
            }
        }
    }
}
