// Today's shift list (Shift_Summaries, after unlocking with the PIN), driving to a shift, opening a shift from its card.
using System;
using System.Linq;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Care_Worker.Home.Views_Shifts;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Each test unlocks the app with the PIN and works on today's shift list against a fake
    /// server. Shifts 301 and 302 are reset on every unlock.
    /// </summary>
    public class ShiftListTests
    {
        // The saved caregiver unlocked with her PIN: today's shifts, with 301 ended an hour ago (past the agency's 30
        // grace minutes) and 302 running until two hours from now.
        static PhoneSession Unlocked(Action prepare = null, Action<Server.Store> addShifts = null)
        {
            // A test may pass its own preparation, but those shown here call
            // PhoneSession.SavedCaregiver inside it so the caregiver is still saved.
            var session = new PhoneSession(prepare ?? PhoneSession.SavedCaregiver);
            var shifts = session.Server.Store.Shifts;
            // Keeps 301 ending today while still in the past. At 00:30 an hour back is 23:30 of
            // the day before, so the end is set to today's midnight instead.
            shifts.Single(x => x.Id == 301).EndTime = DateTime.Now.AddHours(-1) < DateTime.Today ? DateTime.Today : DateTime.Now.AddHours(-1);
            shifts.Single(x => x.Id == 302).EndTime = DateTime.Now.AddHours(2);
            // Runs after the two end times are set and before the PIN is keyed in, so added or
            // moved shifts are already on the server when the list is loaded.
            addShifts?.Invoke(session.Server.Store);
            session.Screen.Wait(3);
            // Keys the PIN 1 2 3 4 on the image keypad, in that order.
            foreach (var key in new[] { "1", "2", "3", "4" })
            {
                session.Screen.Tap("num" + key + ".png");
            }
            // A card of shift 302's client shows the list has loaded. Every test starts from
            // there.
            Assert.True(session.Screen.WaitFor("Helen Baker"));
            return session;
        }

        [Fact]
        public void ShiftList_TodaysCardsThenADayPickedOnTheCalendar()
        {
            using (var session = Unlocked())
            {
                Assert.True(session.Screen.Find("Robert Chen"));
                Assert.True(session.Screen.Find("14 Oak Street, Springfield, IL 62701"));
                Assert.True(session.Screen.Find("27 Elm Street, Springfield, IL 62701"));
                // Today's date and the shift start of 13:00 are shown together as one line on the
                // card.
                Assert.True(session.Screen.Find(DateTime.Today.ToString("MM-dd-yyyy") + ", 01:00 PM"));

                session.Screen.Do(() => session.CurrentPage.Navigation.PushAsync(new Shift_Summaries(DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"))));

                Assert.True(session.Screen.WaitFor("George Miller"));
                Assert.True(session.Screen.Find("5 Cedar Lane"));
                Assert.False(session.Screen.Find("Helen Baker"));
            }
        }

        [Fact]
        public void ShiftList_DayWithoutShiftsPopsBackWithTheAlert()
        {
            using (var session = Unlocked())
            {
                session.Screen.Do(() => session.CurrentPage.Navigation.PushAsync(new Shift_Summaries(DateTime.Today.AddDays(30).ToString("yyyy-MM-dd"))));

                Assert.True(session.Screen.WaitFor("No shifts found."));
                Assert.IsType<Shift_Summaries>(session.CurrentPage);
                Assert.True(session.Screen.Find("Helen Baker"));
            }
        }

        [Fact]
        public void ShiftList_ReappearingShowsEachCardOnce()
        {
            using (var session = Unlocked())
            {
                session.Screen.Tap("Helen Baker");
                Assert.IsType<Options_Screen>(session.CurrentPage);
                session.Screen.Back();

                Assert.True(session.Screen.WaitFor("Helen Baker"));
                Assert.Equal(1, session.Screen.Items().Count(x => x.Name == "Helen Baker"));
            }
        }

        [Fact]
        public void ShiftList_OptionsBackFromAPageSyncsOnce()
        {
            using (var session = Unlocked())
            {
                session.Screen.Tap("Helen Baker");
                session.Screen.Tap("Client address");
                session.Screen.Back();
                Assert.True(session.Screen.WaitFor("Sync"));

                session.Screen.Tap("Sync");
                Assert.True(session.Screen.WaitFor("Data synced successfully."));
                session.Screen.Answer("OK");
                session.Screen.Wait(2);
                Assert.Null(session.Screen.OpenDialog);

                // Back again with no connection: the greyed Sync no longer starts a sync.
                session.Screen.Tap("Client address");
                // Cut after the page is opened and restored in the finally, so going back finds no
                // connection.
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                try
                {
                    session.Screen.Back();
                    Assert.True(session.Screen.WaitFor("Sync"));
                    // With no network, Sync is shown but cannot be tapped.
                    Assert.False(session.Screen.Item("Sync").CanTap);
                }
                finally
                {
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                }
            }
        }

        [Fact]
        public void ShiftList_DriveStartedAndStoppedShowsTimeAndDistance()
        {
            using (var session = Unlocked())
            {
                // Last, because the drive button of shift 302 is the last one in the list; the
                // stored drive is checked against 302 below.
                var drive = session.Screen.Items().Last(x => x.Name == "Start drive");
                session.Screen.TapItem(drive);
                session.Screen.Answer("Yes");
                Assert.Contains("Your drive has started.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                Assert.True(session.Screen.Find("Stop drive"));

                // At the client's door: Robert Chen's place, 5 Cedar Lane.
                LocalDB.Settings.Latitute = "39.8035";
                LocalDB.Settings.Longitute = "-89.6410";
                session.Screen.Tap("Stop drive");
                session.Screen.Answer("Yes");

                // Stopping a few seconds later gives a time under a minute. The pattern allows any
                // seconds and any hundredths of a mile from 0.30 to 0.39.
                Assert.Matches(@"Drive time: 00:00:\d\d, distance driven: 0\.3\d miles\.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                Assert.False(session.Screen.Find("Stop drive"));
                // Single: one drive is stored for the whole start and stop.
                var stored = session.Server.Store.Collection("shiftListDrives").Single();
                Assert.Equal("302", (string)stored["appointmentId"]);
                Assert.Equal("agency", (string)stored["type"]);
            }
        }

        [Fact]
        public void ShiftList_CardsOpenTheirPagesAndAPastShiftIsRefused()
        {
            // Both cards offer clock-in at any hour: a start still ahead is moved to now.
            using (var session = Unlocked(addShifts: store => store.Shifts.Where(x => (x.Id == 301 || x.Id == 302) && x.StartTime > DateTime.Now).ToList().ForEach(x => x.StartTime = DateTime.Now)))
            {
                // 301 has ended, so tapping its card must refuse with the past-shift dialog.
                session.Screen.Tap("Robert Chen");
                Assert.Contains("Past shifts cannot be completed", session.Screen.OpenDialog);
                session.Screen.Answer("OK");

                // Last again picks shift 302's card, whose care-plan button opens
                // Options_CarePlan.
                session.Screen.TapItem(session.Screen.Items().Last(x => x.Name == "Care plan"));
                Assert.IsType<Options_CarePlan>(session.CurrentPage);
                session.Screen.Back();
                Assert.True(session.Screen.WaitFor("Helen Baker"));

                session.Screen.Tap("Clock in");
                Assert.IsType<ClockIn>(session.CurrentPage);

                // Robert's visits are screened before clock-in; Helen's are not, and she is 0.2 miles away, past the agency's fence
                // (her start is moved to now, inside the clock-in window).
                session.Screen.Tap("I confirm that I am with Robert Chen and ready to start the shift.");
                Assert.True(session.Screen.WaitFor("COVID-19 symptoms"));
                // Two backs leave the screening page and then the clock-in page.
                session.Screen.Back();
                session.Screen.Back();
                session.Screen.Tap("Helen Baker");
                // Console output is captured around the one tap and restored in the finally. The
                // assert reads what the tap wrote, and later tests' output must not go into this
                // writer.
                var console = Console.Out;
                var said = new System.IO.StringWriter();
                Console.SetOut(said);
                try
                {
                    session.Screen.Tap("Call agency");
                }
                finally
                {
                    Console.SetOut(console);
                }
                // Calling the agency must write an open of the tel: link for its phone number.
                Assert.Contains("open tel:5550100000", said.ToString());
                session.Screen.Tap("Clock in");
                // Moves 302's start to this minute in the in-memory list that the clock-in page
                // reads, just before confirming.
                session.Screen.Do(() => Shift_Summaries.shiftDetails_List.Single(x => x.appointmentId == "302").startTime = DateTime.Now.ToString("HH:mm"));
                session.Screen.Tap("I confirm that I am with Helen Baker and ready to start the shift.");
                session.Screen.Tap("Clock in");
                // Clock-in is refused with the distance to the client, rounded to a tenth of a
                // mile.
                Assert.True(session.Screen.Find("You are 0.2 miles away from the client location."));
            }
        }

        [Fact]
        public void ShiftList_OfflineRecordsSyncedUnderTheirShift()
        {
            // Shift 309 (George Miller, today) worked offline: clock-in, blood pressure and O2 (no weight), a note, clock-out,
            // as the shift pages store them with `network off`; shift 310 (first on the list) clocked in offline, not out.
            var db = LocalDB.DBConnection.DefaultManager;
            // The local rows are written in the preparation, before the app starts, so the list
            // finds them at first load. Wait() is used because the preparation is a plain Action.
            using (var session = Unlocked(() =>
            {
                PhoneSession.SavedCaregiver();
                db.AddNewAppointment(new LocalDB.Tables.AppointmentInfo { AppointmentId = "309", FromDate = DateTime.Today.ToString("yyyy-MM-dd"), CareClientName = "George Miller" }).Wait();
                db.AddClockIn(new LocalDB.Tables.ClockInTable { AppointmentId = "309", PatientId = "11", CheckInTime = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss.fff"), CheckedBy = "yes" }).Wait();
                db.AddVitalsBP(new LocalDB.Tables.VitalsBP_Table { AppointmentId = "309", ActionType = "bloodpressure", HighBloodPressure = "120", LowBloodPressure = "80" }).Wait();
                db.AddVitalsO2Sats(new LocalDB.Tables.O2Sats_Table { AppointmentId = "309", ActionType = "o2sats", O2Sats = "97" }).Wait();
                db.AddProgressNotes(new LocalDB.Tables.ProgressNotesTable { AppointmentId = "309", LoginUUID = "11", Notes = "Walked to the park." }).Wait();
                db.AddClockOutData(new LocalDB.Tables.ClockOut_Table { AppointmentId = "309", CaregiverUUID = "11", CheckOutTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), CheckedBy = "yes" }).Wait();
                db.AddNewAppointment(new LocalDB.Tables.AppointmentInfo { AppointmentId = "310", FromDate = DateTime.Today.ToString("yyyy-MM-dd"), CareClientName = "Robert Chen" }).Wait();
                db.AddClockIn(new LocalDB.Tables.ClockInTable { AppointmentId = "310", PatientId = "11", CheckInTime = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss.fff"), CheckedBy = "yes" }).Wait();
                // Facility shift 701 clocked in offline, its blood pressure saved under the shift's id as the Vitals page stores it.
                db.AddNewAppointment(new LocalDB.Tables.AppointmentInfo { AppointmentId = "701", FromDate = DateTime.Today.ToString("yyyy-MM-dd"), CareClientName = "Sunrise Adult Day Center", IsFacility = "yes", FacilityShiftId = "701" }).Wait();
                db.AddClockIn(new LocalDB.Tables.ClockInTable { AppointmentId = "701", FacilityId = "701", PatientId = "11", CheckInTime = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss.fff"), CheckedBy = "yes" }).Wait();
                db.AddVitalsBP(new LocalDB.Tables.VitalsBP_Table { AppointmentId = "701", ActionType = "bloodpressure", HighBloodPressure = "132", LowBloodPressure = "84" }).Wait();
            }, store =>
            {
                // Shift 309 is added at the end of the server list and 310 is inserted at index 0,
                // making 310 the first card.
                store.Shifts.Add(new Server.Shift { Id = 309, AgencyId = 1, ClientId = 103, CaregiverId = 11, StartTime = DateTime.Today, EndTime = DateTime.Now.AddHours(2), Status = "Scheduled" });
                store.Shifts.Insert(0, new Server.Shift { Id = 310, AgencyId = 1, ClientId = 101, CaregiverId = 11, StartTime = DateTime.Today, EndTime = DateTime.Now.AddHours(2), Status = "Scheduled" });
            }))
            {
                Assert.True(session.Screen.WaitFor("George Miller"));
                // The first Sync must end with the list back and no "Please wait" left before the
                // second Sync is tapped.
                session.Screen.Tap("Sync");
                Assert.True(session.Screen.WaitFor("George Miller"));
                Assert.False(session.Screen.Find("Please wait"));
                session.Screen.Tap("Sync");

                Assert.True(session.Screen.WaitFor("Shifts synced successfully."));
                session.Screen.Answer("OK");
                Assert.True(session.Screen.WaitFor("Shift status: Completed"));
                // Then facility shift 701's card (the last Sync): its reading goes up and ticks the vital task of its clients.
                session.Screen.TapItem(session.Screen.Items().Last(x => x.Text == "Sync"));
                Assert.True(session.Screen.WaitFor("Sunrise Adult Day Center"));
                // After that sync only one Sync remains on the list.
                Assert.Single(session.Screen.Items(), x => x.Text == "Sync");
                var store = session.Server.Store;
                // SingleOrDefault makes a missing reading fail as null against "132/84", not as an
                // exception. Two readings would still throw.
                Assert.Equal("132/84", store.Collection("vitals").Where(x => (string)x["appointmentId"] == "701").Select(x => $"{x["highBloodPressure"]}/{x["lowBloodPressure"]}").SingleOrDefault());
                // Task 2499 must be marked done for the facility's two clients, 7012 then 7013, in
                // that order.
                Assert.Equal(new[] { "7012", "7013" }, store.Collection("shiftListDoneTasks").Where(x => (string)x["taskId"] == "2499").Select(x => (string)x["appointmentId"]));
                Assert.Equal("Complete", store.Shifts.Single(x => x.Id == 309).Status);
                Assert.Equal("Walked to the park.", (string)store.Collection("shiftSync:addShiftProgressNotes").Single(x => (string)x["appointmentId"] == "309")["notes"]);
                // Readings may arrive through either the vitals or the shift-sync collection, so
                // both are searched for 309.
                var vitals = store.Collection("vitals").Concat(store.Collection("shiftSync:addShiftVitals")).Where(x => (string)x["appointmentId"] == "309").ToList();
                Assert.Contains(vitals, x => (string)x["lowBloodPressure"] == "80");
                Assert.Contains(vitals, x => (string)x["o2sats"] == "97");
                // The tests share the phone's data folder: the shift's local record leaves every day's offline list.
                db.AddNewAppointment(new LocalDB.Tables.AppointmentInfo { AppointmentId = "309" }).Wait();
                db.AddNewAppointment(new LocalDB.Tables.AppointmentInfo { AppointmentId = "310" }).Wait();
                // Shift 701 is every test's: its local rows go, or its card would offer Sync in place of clock-in.
                var appointments = db.CurrentClient.GetSyncTable<LocalDB.Tables.AppointmentInfo>();
                // Each Single demands exactly one local row for 701. Result and Wait block until
                // the delete is done.
                appointments.DeleteAsync(appointments.Where(x => x.AppointmentId == "701").ToEnumerableAsync().Result.Single()).Wait();
                var clockIns = db.CurrentClient.GetSyncTable<LocalDB.Tables.ClockInTable>();
                clockIns.DeleteAsync(clockIns.Where(x => x.AppointmentId == "701").ToEnumerableAsync().Result.Single()).Wait();
                var readings = db.CurrentClient.GetSyncTable<LocalDB.Tables.VitalsBP_Table>();
                readings.DeleteAsync(readings.Where(x => x.AppointmentId == "701").ToEnumerableAsync().Result.Single()).Wait();
            }
        }

        [Fact]
        public void ShiftList_SyncLostNetworkSaysSoAndLeavesTheWait()
        {
            // Shift 311 clocked in and out offline; the network is lost as its Sync is tapped.
            var db = LocalDB.DBConnection.DefaultManager;
            using (var session = Unlocked(() =>
            {
                PhoneSession.SavedCaregiver();
                db.AddNewAppointment(new LocalDB.Tables.AppointmentInfo { AppointmentId = "311", FromDate = DateTime.Today.ToString("yyyy-MM-dd"), CareClientName = "George Miller" }).Wait();
                db.AddClockIn(new LocalDB.Tables.ClockInTable { AppointmentId = "311", PatientId = "11", CheckInTime = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss.fff"), CheckedBy = "yes" }).Wait();
                db.AddClockOutData(new LocalDB.Tables.ClockOut_Table { AppointmentId = "311", CaregiverUUID = "11", CheckOutTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), CheckedBy = "yes" }).Wait();
            }, store => store.Shifts.Add(new Server.Shift { Id = 311, AgencyId = 1, ClientId = 103, CaregiverId = 11, StartTime = DateTime.Today, EndTime = DateTime.Now.AddHours(2), Status = "Scheduled" })))
            {
                Assert.True(session.Screen.WaitFor("George Miller"));
                // The base URL is saved first, so the finally can restore it even if an assert
                // fails.
                var api = Data.Constants.baseUrl;
                Data.Constants.baseUrl = "http://127.0.0.1:1/api";
                try
                {
                    session.Screen.Tap("Sync");
                    Assert.True(session.Screen.WaitFor("Clock out failed, please try again later."));
                    session.Screen.Answer("OK");
                }
                finally
                {
                    Data.Constants.baseUrl = api;
                    // The bare record for 311 is written again in the finally, as the earlier test
                    // does for 309 and 310, so the shared local data does not carry the shift into
                    // later tests.
                    db.AddNewAppointment(new LocalDB.Tables.AppointmentInfo { AppointmentId = "311" }).Wait();
                }
                // The failed sync must not leave "Please wait" on screen, and the card must still
                // be there.
                Assert.False(session.Screen.Find("Please wait"));
                Assert.True(session.Screen.Find("George Miller"));
            }
        }
    }
}
