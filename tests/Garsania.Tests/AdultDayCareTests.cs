// A facility shift's adult-day-care tasks and activities (ADCareAssessment's Task and Activity tabs), reached from its card.
using System;
using System.Linq;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Every test opens its own session through OpenTab and disposes it with using. The assembly's
    /// CollectionBehavior attribute runs them one at a time, so the shared phone data and
    /// Xamarin.Forms state are touched by one test at a time.
    /// </summary>
    public class AdultDayCareTests
    {
        // The saved caregiver unlocked with her PIN, on the card of the adult-day-care shift 701 (running until two hours
        // from now) → Options → Shift details → the tab.
        static PhoneSession OpenTab(string tab, Action<Server.Store> change = null)
        {
            // The session is built from the saved-caregiver setup first, and the store is changed
            // afterwards. The shift's end time and the test's own change are therefore in place
            // before the PIN is entered and the day's shifts load.
            var session = new PhoneSession(PhoneSession.SavedCaregiver);
            // Single throws if the store holds no shift 701 or more than one.
            session.Server.Store.Shifts.Single(x => x.Id == 701).EndTime = DateTime.Now.AddHours(2);
            // The test's change runs after the end time is set, so it could also overwrite that
            // end time. A null change skips this step.
            change?.Invoke(session.Server.Store);
            session.Screen.Wait(3);
            // The PIN 1234 is entered one key at a time on the pad's images. For example, key "1"
            // becomes "num1.png".
            foreach (var key in new[] { "1", "2", "3", "4" })
            {
                session.Screen.Tap("num" + key + ".png");
            }
            // The card must appear before it is tapped. If it does not, the assert fails the test
            // here instead of failing on a later tap.
            Assert.True(session.Screen.WaitFor("Sunrise Adult Day Center"));
            session.Screen.Tap("Sunrise Adult Day Center");
            session.Screen.Tap("Shift details");
            // CLOCK OUT shows that the shift details have loaded before the tab is tapped.
            Assert.True(session.Screen.WaitFor("CLOCK OUT"));
            session.Screen.Tap(tab);
            return session;
        }

        // Clients List → CLOCK OUT → the screening's Save reaches the other details with no "complete all tasks" alert.
        static void ClockOutGoesOn(PhoneSession session)
        {
            session.Screen.Tap("Clients List");
            session.Screen.Tap("CLOCK OUT");
            // After CLOCK OUT, the COVID-19 screening comes first, and its Save leads on to the
            // other details.
            Assert.True(session.Screen.WaitFor("COVID-19 symptoms"));
            session.Screen.Tap("Save");
            Assert.True(session.Screen.WaitFor("Other details"));
            // The pause gives a late alert time to appear before Find checks that it is absent.
            session.Screen.Wait(3);
            Assert.False(session.Screen.Find("Please complete all tasks before clocking out."));
        }

        /// <summary>
        /// This test uses two sessions. The first records task minutes and a refusal reason. The
        /// second records no task times, so the vital task goes through Vitals instead.
        /// </summary>
        [Fact]
        public void Tasks_YesWithMinutesAndNoWithAReasonAreSavedForEveryClient()
        {
            // Setting isTaskTimeRecord to "yes" on the first agency rule record makes a Yes answer
            // open a minutes entry. Both Yes paths below type into that entry.
            using (var session = OpenTab("Task", store => store.Collection("shiftListAgencyRules")[0]["isTaskTimeRecord"] = "yes"))
            {
                Assert.True(session.Screen.WaitFor("Check blood pressure"));
                // The buttons are captured once, before any answer. Yes and No come in pairs per
                // task, and the list ends with the submit button. For example, buttons[3] is the
                // second task's No, which is saved as "206 no 0 Client refused".
                var buttons = session.Screen.Items().Where(x => x.Kind == "button").ToList();
                // Submitting with no answers must raise the incomplete-tasks alert.
                session.Screen.TapItem(buttons.Last());
                Assert.True(session.Screen.Find("Please complete your all tasks."));
                session.Screen.Answer("OK");

                session.Screen.TapItem(buttons[0]);
                // The minutes entry is found as the single entry on screen, and its Number is used
                // as the target for typing.
                session.Screen.Type(session.Screen.Items().Single(x => x.Kind == "entry").Number.ToString(), "15");
                // Last is used because more than one Save is on screen, and the overlay's Save is
                // the last one.
                session.Screen.TapItem(session.Screen.Items().Last(x => x.Text == "Save"));
                session.Screen.TapItem(buttons[3]);
                // Saving a No with no reason picked is refused with an alert.
                session.Screen.TapItem(session.Screen.Items().Last(x => x.Text == "Save"));
                Assert.True(session.Screen.Find("Please select a reason."));
                session.Screen.Answer("OK");
                session.Screen.Tap("Client refused");
                session.Screen.TapItem(session.Screen.Items().Last(x => x.Text == "Save"));
                // Indexes 4, 6 and 8 are the Yes buttons of the third, fourth and fifth tasks.
                // Each is saved with 10 minutes.
                foreach (var yes in new[] { 4, 6, 8 })
                {
                    session.Screen.TapItem(buttons[yes]);
                    session.Screen.Type(session.Screen.Items().Single(x => x.Kind == "entry").Number.ToString(), "10");
                    session.Screen.TapItem(session.Screen.Items().Last(x => x.Text == "Save"));
                }
                session.Screen.TapItem(buttons.Last());
                Assert.True(session.Screen.WaitFor("Records saved successfully."));

                // One record is kept for each client appointment of shift 701. The test expects
                // them in the order 7011, 7012, 7013.
                var saved = session.Server.Store.Collection("shiftSync:completeAllTask").Where(x => (string)x["facilityShiftId"] == "701").ToList();
                Assert.Equal(new[] { "7011", "7012", "7013" }, saved.Select(x => (string)x["appointmentId"]));
                // Each entry reads as "id status duration reason". A Yes has an empty reason,
                // which leaves the trailing blank. A No carries a duration of 0 and the picked
                // reason.
                Assert.Equal(new[] { "203 yes 15 ", "206 no 0 Client refused", "205 yes 10 ", "2499 yes 10 ", "201 yes 10 " }, saved[1]["activityList"].Select(x => $"{x["activityId"]} {x["activityStatus"]} {x["activityDuration"]} {x["activityReason"]}"));

                // Every client's tasks answered, the facility clock-out goes on to the other details.
                session.Screen.Answer("OK");
                ClockOutGoesOn(session);
            }

            // With no task time recorded, Yes on the vital task opens Vitals: the reading saved there marks the task done
            // for the clients that have it, so the clock-out goes on.
            using (var session = OpenTab("Task"))
            {
                Assert.True(session.Screen.WaitFor("Check blood pressure"));
                var buttons = session.Screen.Items().Where(x => x.Kind == "button").ToList();
                // Yes on the first four tasks asks for no minutes here, because isTaskTimeRecord
                // was not set.
                foreach (var yes in new[] { 0, 2, 4, 6 })
                {
                    session.Screen.TapItem(buttons[yes]);
                }
                Assert.True(session.Screen.WaitFor("O2 saturation"));
                // ElementAt(1) picks the second Record button on the Vitals page.
                session.Screen.TapItem(session.Screen.Items().Where(x => x.Text == "Record").ElementAt(1));
                session.Screen.Type("sys", "120");
                session.Screen.Type("dia", "80");
                session.Screen.Tap("Save");
                Assert.Contains("Saved successfully.", session.Screen.OpenDialog);
                session.Screen.Answer("Ok");
                // Back returns to the Task tab. The buttons list captured before Vitals opened is
                // reused, so the tab must keep the same button objects.
                session.Screen.Back();
                // The fifth task's Yes is the last answer left before submitting.
                session.Screen.TapItem(buttons[8]);
                session.Screen.TapItem(buttons.Last());
                Assert.True(session.Screen.WaitFor("Records saved successfully."));
                session.Screen.Answer("OK");
                ClockOutGoesOn(session);
            }
        }

        // A reason overlay that is cancelled offers every reason again when it opens next.
        [Fact]
        public void Tasks_CancelledReasonsAreAllOfferedAgain()
        {
            using (var session = OpenTab("Task"))
            {
                Assert.True(session.Screen.WaitFor("Check blood pressure"));
                // ElementAt(1) is the first task's No.
                var no = session.Screen.Items().Where(x => x.Kind == "button").ElementAt(1);
                session.Screen.TapItem(no);
                session.Screen.Tap("Cancel");
                session.Screen.TapItem(no);
                // The reason "Client cancel facility shift" must be offered again after the
                // Cancel.
                Assert.True(session.Screen.Find("Client cancel facility shift"));
            }
        }

        // An answer changed from Yes to No and saved shows as No when the tab opens again.
        [Fact]
        public void Tasks_ChangedAnswerShowsAsChangedWhenTheTabOpensAgain()
        {
            using (var session = OpenTab("Task"))
            {
                // The first pass answers Yes on the first task. The second pass answers No with a
                // reason. Each pass saves and then goes through Clients List back to Task, so the
                // tab loads again.
                foreach (var answer in new[] { 0, 1 })
                {
                    Assert.True(session.Screen.WaitFor("Check blood pressure"));
                    session.Screen.TapItem(session.Screen.Items().Where(x => x.Kind == "button").ElementAt(answer));
                    if (answer == 1)
                    {
                        session.Screen.Tap("Client refused");
                        session.Screen.TapItem(session.Screen.Items().Last(x => x.Text == "Save"));
                    }
                    session.Screen.Tap("Save");
                    Assert.True(session.Screen.WaitFor("Records saved successfully."));
                    session.Screen.Answer("OK");
                    session.Screen.Tap("Clients List");
                    session.Screen.Tap("Task");
                }
                Assert.True(session.Screen.WaitFor("Check blood pressure"));
                var no = session.Screen.Items().Where(x => x.Kind == "button").ElementAt(1);
                // The button's colour is read through OnUi, so the read happens on the UI thread.
                Assert.Equal(Xamarin.Forms.Color.OrangeRed, session.Screen.OnUi(() => ((Xamarin.Forms.Button)no.Target).BackgroundColor));
            }
        }

        // A client marked absent while offline still shows as absent when the list loads online again.
        [Fact]
        public void ClientsList_AbsenceMarkedOfflineShowsOnline()
        {
            // The default manager is the phone's local database, which the tests share.
            var db = LocalDB.DBConnection.DefaultManager;
            try
            {
                // The store argument is not used. The change writes an offline absence for
                // appointment 7013 into the local database before unlocking, and Wait blocks until
                // the write is done.
                using (var session = OpenTab("Clients List", store => db.Add_Fac_CL_Attendance(new LocalDB.Tables.Fac_Client_Attendance_Table { AppointmentId = "7013", IsAttend = "no", Reason = "Sick" }).Wait()))
                {
                    // "Mark present" is offered only for a client who shows as absent.
                    Assert.True(session.Screen.WaitFor("Mark present"));
                }
            }
            finally
            {
                // The tests share the phone's data folder: the client back to present.
                db.Add_Fac_CL_Attendance(new LocalDB.Tables.Fac_Client_Attendance_Table { AppointmentId = "7013", IsAttend = "yes" }).Wait();
            }
        }

        /// <summary>
        /// This test ticks answers on the Activity tab, saves them, and checks them on the server
        /// and again after the tab reloads.
        /// </summary>
        [Fact]
        public void Activities_TickedAnswersAreSavedForEveryClientAndShownAgain()
        {
            // Two more of Maria's shifts earlier today put 701 at index 3 of the day's list, past its three clients.
            using (var session = OpenTab("Activity", store => store.Shifts.AddRange(new[] { 8, 10 }.Select(h => new Server.Shift { Id = store.NextId(), AgencyId = 1, ClientId = 101, CaregiverId = 11, StartTime = DateTime.Today.AddHours(h), EndTime = DateTime.Today.AddHours(h).AddMinutes(30), Status = "Scheduled" }))))
            {
                // The third activity's label shows that the activity list has loaded.
                Assert.True(session.Screen.WaitFor("3. Music session"));
                var icons = session.Screen.Items().Where(x => x.Kind == "image").ToList();
                // The taps on icons[5] and icons[4] are each made twice, so they cancel out. Only
                // icons[0] and icons[10] stay ticked, and they are saved as "701 active" and "703
                // reject".
                session.Screen.TapItem(icons[0]);
                session.Screen.TapItem(icons[5]);
                session.Screen.TapItem(icons[5]);
                session.Screen.TapItem(icons[10]);
                // An answer ticked and unticked again leaves the earlier answers as they were.
                session.Screen.TapItem(icons[4]);
                session.Screen.TapItem(icons[4]);
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Facility activities saved successfully."));
                session.Screen.Answer("OK");

                var saved = session.Server.Store.Collection("dailyActivityAnswers").Where(x => (string)x["facilityShiftId"] == "701").ToList();
                // One record is saved for each of the three clients.
                Assert.Equal(3, saved.Count);
                Assert.Equal(new[] { "701 active", "703 reject" }, saved[2]["dailyActivitiesList"].Select(x => $"{x["dailyActivitesId"]} {x["answer"]}"));
                session.Screen.Tap("Clients List");
                session.Screen.Tap("Activity");
                // After the tab loads again, the ticked answers show as their "_e" icons, and the
                // unticked passive answer does not.
                Assert.True(session.Screen.WaitFor("fa_reject_e.png") && session.Screen.Find("fa_active_e.png"));
                Assert.False(session.Screen.Find("fa_passive_e.png"));
            }
        }
    }
}
