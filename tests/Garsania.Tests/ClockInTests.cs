// A shift card's option tiles, client address, care plan, clock-in with COVID screening, shift hub, facility clients.
using System.Collections.Generic;
using System.Linq;
using Garsania.Models.ResponseJSON;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Care_Worker.Home.Views_Shifts;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Open sets the static shift list itself and then shows an Options_Screen for one entry. From
    /// there the tests drive the option tiles, the clock-in flow, the shift hub and the facility
    /// client pages, and check what the screen shows, what the server store holds and what the
    /// local database holds.
    /// </summary>
    public class ClockInTests
    {
        // The seed's shift as Shift_Summaries lists it (a start still ahead moved to now, so clock-in is open at any hour), then the page pushed as its shift card does.
        static PhoneSession Open(System.Func<Page> page, string facilityShiftId = null)
        {
            // Each session starts from the saved caregiver, so every shift built below belongs to
            // caregiver 11.
            var session = new PhoneSession(PhoneSession.SavedCaregiver);
            session.Screen.Wait(3);
            // Done through Screen.Do because the work sets the static list the pages read and
            // replaces MainPage.
            session.Screen.Do(() =>
            {
                var store = session.Server.Store;
                // Only today's seed shifts (DayOffset 0) become entries, in store order. The pages
                // take an index into this list: per the assertions, 0 is shift 301 (Robert Chen)
                // and 1 is shift 302 (Helen Baker).
                Shift_Summaries.shiftDetails_List = store.Shifts.Where(x => x.DayOffset == 0).Select(s =>
                {
                    // First throws if a shift's client is missing from the seed, which fails the
                    // test during setup.
                    var client = store.Clients.First(c => c.Id == s.ClientId);
                    // A start later than now is replaced by now. For example, a seed start of
                    // 15:00 on a run at 10:00 shows as 10:00 AM, so the time of day never makes
                    // clock-in early, though the dates stay the seed's. Each entry starts with
                    // disease form and screening set to "No", geofence radius 0.5 and 30
                    // check-in/out minutes, until a test changes that entry.
                    return new ShiftDetailsModel
                    {
                        appointmentId = s.Id.ToString(), uuid = client.Id.ToString(), caregiverUUID = "11", loginUUID = "11", clientLocation = s.AgencyId.ToString(),
                        clientName = client.FirstName + " " + client.LastName, careClientName = client.FirstName + " " + client.LastName, address = client.Address,
                        latitude = client.Latitude.ToString(), longitude = client.Longitude.ToString(), fromDate = s.StartTime.ToString("MM/dd/yyyy"), toDate = s.EndTime.ToString("MM/dd/yyyy"),
                        startTime = (s.StartTime > System.DateTime.Now ? System.DateTime.Now : s.StartTime).ToString("hh:mm tt"), endTime = s.EndTime.ToString("hh:mm tt"), status = s.Status, appointmentType = "agency", agencyContactNo = "5550100000",
                        facilityShiftId = facilityShiftId, isDiseaseForm = "No", isDiseaseScreening = "No", geoFenceRadiusForClockIn = "0.5", strCheckInOutMinutes = 30,
                    };
                }).ToList();
                // The page is built in the same Do, after the list is set, so its constructor
                // already sees the new entries.
                Application.Current.MainPage = new NavigationPage(page());
            });
            return session;
        }

        [Fact]
        public void OptionTiles_ShowStoredClockInAndGreyOfflineTiles()
        {
            using (var session = Open(() => new Options_Screen(1)))
            {
                // Adds a clock-in for shift 302 directly to the store, then pushes a fresh
                // Options_Screen so it reads that record. With a clock-in on file, the tile offers
                // Clock out instead of Clock in.
                session.Server.Store.Write(() => session.Server.Store.Collection("shiftListClockIns").Add(new JObject { ["appointmentId"] = "302", ["checkInId"] = "9001", ["checkInTime"] = "13:02" }));
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Options_Screen(1)));

                Assert.True(session.Screen.Find("Clock out (tap)"));
                Assert.False(session.Screen.Find("Clock in (tap)"));

                // Only the push runs offline. Access is turned back on before the asserts, so a
                // failing assert cannot leave later tests without network.
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Options_Screen(1)));
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                // "(tap)" marks a tappable tile, so offline the Sync, Start drive and Clock in
                // tiles all show without it.
                Assert.False(session.Screen.Find("Sync (tap)"));
                Assert.False(session.Screen.Find("Start drive (tap)"));
                Assert.False(session.Screen.Find("Clock in (tap)"));
            }
        }

        [Fact]
        public void ReadyToDrive_StartsAndStopsADriveForTheShift()
        {
            using (var session = Open(() => new Options_Screen(0)))
            {
                // Start drive asks for confirmation. Once started, the tile reads Stop drive, and
                // a dialog that is answered next appears as well.
                session.Screen.Tap("Start drive");
                session.Screen.Answer("Yes");
                Assert.True(session.Screen.WaitFor("Stop drive"));
                session.Screen.Answer("OK");
                session.Screen.Tap("Stop drive");
                session.Screen.Answer("Yes");
                // Stopping reports the distance, 0.00 miles here, and fills endTime on the single
                // drive record for shift 301. The tile then goes back to Start drive.
                Assert.True(session.Screen.WaitFor("distance driven: 0.00 miles"));
                session.Screen.Answer("OK");
                var drive = session.Server.Store.Collection("shiftListDrives").Single();
                Assert.Equal("301", (string)drive["appointmentId"]);
                Assert.NotNull(drive["endTime"]);
                Assert.True(session.Screen.Find("Start drive"));

                // Directions and Call agency are only tapped, with nothing asserted, so the test
                // only requires that they run without an exception.
                session.Screen.Tap("Directions");
                session.Screen.Tap("Call agency");
            }
        }

        [Fact]
        public void SyncTile_StoresTheShiftForOfflineWork()
        {
            using (var session = Open(() => new Options_Screen(0)))
            {
                session.Screen.Tap("Sync");
                Assert.True(session.Screen.WaitFor("Data synced successfully."));
                session.Screen.Answer("OK");

                // Sync writes shift 301 into the local database: the offline appointment flag, the
                // care plan questions and both client addresses. Distinct keeps the first-seen
                // order, so the expected array also checks the order of the five questions.
                var db = Garsania.LocalDB.DBConnection.DefaultManager;
                Assert.True(db.GetOfflineAppointmentID("301").Result);
                Assert.Equal(new[] { "Bathing", "Medication reminder", "Meal preparation", "Low-salt meals only", "Uses a walker indoors" }, db.GetClockInTask("301").Result.Select(x => x.Questions).Distinct());
                Assert.Equal(2, db.Get_ClientAddress("301").Result.Count);

                // Offline, the synced shift still lets Clock in open the ClockIn page.
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                session.Screen.Tap("Clock in");
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                Assert.IsType<Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.ClockIn>(session.CurrentPage);

                // Shift 302 (Helen Baker): each care detail keeps its own note, and both contacts of each kind are kept.
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Options_Screen(1)));
                session.Screen.Tap("Sync");
                Assert.True(session.Screen.WaitFor("Data synced successfully."));
                session.Screen.Answer("OK");
                // Only rows of Type "I" carry these notes, and each of the two keeps its own note,
                // in order.
                Assert.Equal(new[] { "No sugar in tea", "Five small meals a day" }, db.GetClockInTask("302").Result.Where(x => x.Type == "I").Select(x => x.Notes));
                // Both medical contacts and both emergency contacts of shift 302 are kept offline,
                // not just one of each.
                Assert.Equal(2, db.GetMedicalContactsOffline("302").Result.Count);
                Assert.Equal(2, db.GetEmergencyContactsOffline("302").Result.Count);
            }
        }

        [Fact]
        public void ClientAddress_TickOneAndSave()
        {
            using (var session = Open(() => new Options_Screen(0)))
            {
                session.Screen.Tap("Client address");
                Assert.True(session.Screen.WaitFor("88 Birch Road"));
                // The tap finds the unchecked box by its image name. The saved choice is delivery
                // address 502 and not the client's own address, as careClientSelfAddress false
                // shows.
                session.Screen.Tap("check_box_Unchecked.png");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Client address updated successfully."));
                session.Screen.Answer("OK");

                var chosen = session.Server.Store.Collection("clockInChosenAddresses").Single();
                Assert.Equal("502", (string)chosen["careDeliveryAddressId"]);
                Assert.False((bool)chosen["careClientSelfAddress"]);
                // After the success dialog, the screen is back on Options_Screen.
                Assert.IsType<Options_Screen>(session.CurrentPage);
            }
        }

        [Fact]
        public void ClientAddress_OfflineChoiceReplacesTheEarlierOne()
        {
            using (var session = Open(() => new Options_Screen(0)))
            {
                // Sync runs first so the shift's address list is in the local database when the
                // network goes off.
                session.Screen.Tap("Sync");
                session.Screen.WaitFor("Data synced successfully.");
                session.Screen.Answer("OK");
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                // The finally turns network access back on even when a step or assert throws.
                try
                {
                    // Chooses 88 Birch Road and then 14 Oak Street, each in a fresh visit to the
                    // address page.
                    foreach (var address in new[] { "88 Birch Road", "14 Oak Street" })
                    {
                        session.Screen.Tap("Client address");
                        // SkipWhile moves to the address's own line, and First then takes the next
                        // check_box item, which is that address's box.
                        var box = session.Screen.Items().SkipWhile(x => !x.Text.StartsWith(address)).First(x => x.Text.StartsWith("check_box"));
                        session.Screen.TapItem(box);
                        session.Screen.Tap("Save");
                        session.Screen.Answer("OK");
                    }
                    session.Screen.Tap("Client address");
                    // After two offline choices exactly one box is checked, so the later choice
                    // replaced the earlier one instead of being added beside it.
                    Assert.Equal(1, session.Screen.Items().Count(x => x.Text.StartsWith("check_box_Checked")));
                }
                finally
                {
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                }
            }
        }

        [Fact]
        public void CarePlan_ShowsTasksPrnAndNotes()
        {
            using (var session = Open(() => new Options_Screen(0)))
            {
                session.Screen.Tap("Care plan");
                Assert.True(session.Screen.WaitFor("Plan of care for Robert"));
                // Each text is checked on its own and passed as the failure message, so a failure
                // names the missing line.
                foreach (var text in new[] { "Bathing", "Meal preparation", "Medication reminder", "Low-salt meals only", "Uses a walker indoors", "Walk to the mailbox and back every day" })
                {
                    Assert.True(session.Screen.Find(text), text);
                }

                // Helen's two diet items each keep their own notes, under their own question.
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Options_Screen(1)));
                session.Screen.Tap("Care plan");
                Assert.True(session.Screen.WaitFor("Plan of care for Helen"));
                // Take(4) from "Diabetic diet" checks order: each question is followed directly by
                // its own note. "Diabetic diet" comes first, then "Notes: No sugar in tea", then
                // "Small meals" and its note.
                var lines = session.Screen.Items().Select(x => x.Text).SkipWhile(x => x != "Diabetic diet").Take(4);
                Assert.Equal(new[] { "Diabetic diet", "Notes: No sugar in tea", "Small meals", "Notes: Five small meals a day" }, lines);
            }
        }

        [Fact]
        public void ClockIn_WithTheClientOpensTheShiftHub()
        {
            using (var session = Open(() => new Options_Screen(0)))
            {
                // The first Clock in tap opens the ClockIn page. The confirmation line is ticked
                // before that page's own Clock in button is tapped.
                session.Screen.Tap("Clock in");
                Assert.True(session.Screen.WaitFor("I confirm that I am with Robert Chen"));
                session.Screen.Tap("I confirm that I am with Robert Chen and ready to start the shift.");
                session.Screen.Tap("Clock in");
                Assert.True(session.Screen.Find("Clocked in successfully."));
                session.Screen.Answer("OK");

                // A normal clock-in for shift 301 records clockInOverRule "no", writes one log
                // entry with "Clock In Success" and lands on the HomeWellness hub.
                var clockIn = session.Server.Store.Collection("shiftListClockIns").Single();
                Assert.Equal("301", (string)clockIn["appointmentId"]);
                Assert.Equal("no", (string)clockIn["clockInOverRule"]);
                Assert.Equal("Clock In Success", (string)session.Server.Store.Collection("clockInLogs").Single()["clockInStatus"]);
                Assert.IsType<Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.HomeWellness>(session.CurrentPage);
            }
        }

        [Fact]
        public void ClockIn_CarePlanUnreachableSaysSoAndGoesBack()
        {
            using (var session = Open(() => new Options_Screen(0)))
            {
                // Points the API base URL at a local port that the test expects nothing to answer
                // on, so the care plan request made by Clock in fails.
                session.Screen.Do(() => Garsania.Data.Constants.baseUrl = "http://127.0.0.1:1/api");
                session.Screen.Tap("Clock in");
                Assert.True(session.Screen.WaitFor("The care plan could not be loaded, please try again later."));
                session.Screen.Answer("OK");
                // Points the app back at the test server before the last assert runs.
                session.Screen.Do(() => Garsania.Phone.AppAddresses.PointAt(session.Server.BaseUrl));
                Assert.IsType<Options_Screen>(session.CurrentPage);
            }
        }

        [Fact]
        public void ClockIn_TooEarlyIsRefused()
        {
            using (var session = Open(() => new Options_Screen(1)))
            {
                // Helen's visit as tomorrow's: before its day starts.
                session.Screen.Do(() => Shift_Summaries.shiftDetails_List[1].fromDate = System.DateTime.Today.AddDays(1).ToString("MM/dd/yyyy"));
                // Clock in is tapped for Helen's entry, whose fromDate the Do call above set to
                // the next day.
                session.Screen.Tap("Clock in");
                session.Screen.Tap("I confirm that I am with Helen Baker and ready to start the shift.");
                session.Screen.Tap("Clock in");
                // The refusal comes on the final Clock in, and no clock-in record reaches the
                // store.
                Assert.True(session.Screen.Find("Early clock-in is not allowed for this shift."));
                Assert.Empty(session.Server.Store.Collection("shiftListClockIns"));
            }
        }

        [Fact]
        public void ClockIn_OutsideTheFenceAsksAReason()
        {
            // The variable gives the session a device location as latitude and longitude. It is
            // set before Open and cleared in the finally, so later tests run without it.
            System.Environment.SetEnvironmentVariable("GARSANIA_LOCATION", "39.90,-89.70");
            try
            {
                using (var session = Open(() => new Options_Screen(0)))
                {
                    // Turning on clockInOutReasonView for shift 301 lets an out-of-fence clock-in
                    // go on to a reason prompt.
                    session.Screen.Do(() => Shift_Summaries.shiftDetails_List[0].clockInOutReasonView = true);
                    session.Screen.Tap("Clock in");
                    session.Screen.Tap("I confirm that I am with Robert Chen and ready to start the shift.");
                    session.Screen.Tap("Clock in");
                    // 7.58 miles is far beyond the geoFenceRadiusForClockIn of 0.5 that Open sets.
                    Assert.True(session.Screen.Find("You are 7.58 miles away from the client location."));
                    session.Screen.Tap("Ok");
                    session.Screen.Type("Enter Here", "Client was at her daughter's home");
                    session.Screen.Tap("Save");
                    session.Screen.Answer("OK");

                    // The reason is stored in a record of its own, and the clock-in itself is
                    // marked clockInOverRule "yes".
                    Assert.Equal("Client was at her daughter's home", (string)session.Server.Store.Collection("clockInReasons").Single()["clockInOutReason"]);
                    Assert.Equal("yes", (string)session.Server.Store.Collection("shiftListClockIns").Single()["clockInOverRule"]);
                    Assert.IsType<Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.HomeWellness>(session.CurrentPage);
                }
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("GARSANIA_LOCATION", null);
            }
        }

        [Fact]
        public void Covid19_ScreeningThenClockIn()
        {
            using (var session = Open(() => new Options_Screen(0)))
            {
                // Setting isDiseaseForm to "yes" on shift 301 puts the screening in front of
                // clock-in, and the button then reads "Save and clock in".
                session.Screen.Do(() => Shift_Summaries.shiftDetails_List[0].isDiseaseForm = "yes");
                session.Screen.Tap("Clock in");
                session.Screen.Tap("I confirm that I am with Robert Chen and ready to start the shift.");
                // Saving with no symptom chosen is refused with a prompt.
                session.Screen.Tap("Save and clock in");
                Assert.True(session.Screen.Find("Please select the symptoms."));
                session.Screen.Answer("OK");

                // Cough is tapped twice, so it ends up unchosen and only Fever remains. The stored
                // list holds that one symptom with temperature 100.4.
                session.Screen.Tap("Cough");
                session.Screen.Tap("Fever");
                session.Screen.Tap("Cough");
                session.Screen.Type("Fahrenheit", "100.4");
                // This No answer is stored as isTravelHistory "no".
                session.Screen.Tap("No");
                // With the client marked as unable to sign, the last "( ) Sign on pad" item is
                // chosen. Its signature is stored as caregiverSignature.
                session.Screen.Tap("Client is not able to sign");
                var pads = session.Screen.Items().Where(x => x.Text.Contains("( ) Sign on pad")).ToList();
                session.Screen.TapItem(pads.Last());
                // Table["sign"].Run is given the pad's text directly instead of an item Number.
                Garsania.Phone.ScreenCommands.Table["sign"].Run(session.Screen, "signature pad: blank");
                session.Screen.Tap("Save and clock in");
                Assert.True(session.Screen.WaitFor("Clocked in successfully."));
                session.Screen.Answer("OK");

                var screening = session.Server.Store.Collection("clockInScreenings").Single();
                Assert.Equal("Yes", (string)screening["isCoronaSymptoms"]);
                Assert.Equal("no", (string)screening["isTravelHistory"]);
                Assert.Equal("Fever", (string)screening["list"].Single()["symptoms"]);
                Assert.Equal(100.4, (double)screening["list"].Single()["temperature"]);
                // The last segment of the signature URL must name a blob under /blob/media/ in the
                // store.
                Assert.True(session.Server.Store.Blobs.ContainsKey("/blob/media/" + ((string)screening["caregiverSignature"]).Split('/').Last()));
                Assert.Equal("301", (string)session.Server.Store.Collection("shiftListClockIns").Single()["appointmentId"]);
                Assert.IsType<Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.HomeWellness>(session.CurrentPage);
            }
        }

        [Fact]
        public void ShiftHub_TilesOpenTheShiftPages()
        {
            using (var session = Open(() => new Options_Screen(0)))
            {
                // A clock-in for shift 301 is added and a fresh Options_Screen pushed, so Shift
                // details leads to the HomeWellness hub.
                session.Server.Store.Write(() => session.Server.Store.Collection("shiftListClockIns").Add(new JObject { ["appointmentId"] = "301", ["checkInId"] = "9002", ["checkInTime"] = "09:01" }));
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Options_Screen(0)));
                session.Screen.Tap("Shift details");
                Assert.Equal("HomeWellness", session.CurrentPage.GetType().Name);
                var opened = new List<string>();
                // Records the page type each tile opens. Dialogs are answered until none is left,
                // and any page other than the hub is popped, so every tile is tapped from the hub.
                foreach (var tile in new[] { "Vitals", "Care plan", "Medication", "Tasks", "Wellness", "ALERTS", "Add comments", "Clock out" })
                {
                    session.Screen.Tap(tile);
                    opened.Add(session.CurrentPage.GetType().Name);
                    while (session.Screen.OpenDialog != null)
                    {
                        session.Screen.Answer("OK");
                    }
                    if (session.CurrentPage.GetType().Name != "HomeWellness")
                    {
                        session.Screen.Do(() => Application.Current.MainPage.Navigation.PopAsync());
                    }
                }
                // The expected names follow the tile order one for one.
                Assert.Equal(new[] { "Vitals_Wellness", "PlanofCare", "Medication_Form", "ToDo_Well", "WellnessRecord_Home", "Alerts_Home", "ShiftNotesView", "OtherComments" }, opened);
            }
        }

        [Fact]
        public void FacilityClients_ListSearchAndAttendance()
        {
            // Every listed shift carries facilityShiftId 701, and Options_Screen is opened for
            // facility 701 at index 0.
            using (var session = Open(() => new Options_Screen("701", 0), "701"))
            {
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Facility_Clients("701", 0)));
                Assert.True(session.Screen.Find("Helen Baker") && session.Screen.Find("George Miller"));
                // The search narrows the list to George, so Helen's row disappears.
                session.Screen.Type("Search Client", "George");
                Assert.False(session.Screen.Find("Helen Baker"));
                session.Screen.Tap("Mark absent");
                // Picks the Hospital appointment reason by item kind "button" as well as by text.
                session.Screen.TapItem(session.Screen.Items().First(x => x.Kind == "button" && x.Text == "Hospital appointment"));
                session.Screen.Tap("Save");
                Assert.True(session.Screen.Find("Attendance saved successfully."));
                session.Screen.Answer("OK");
                // George is appointment 7012. Marking him absent stores isAttend "no" along with
                // the chosen reason.
                var absent = session.Server.Store.Collection("clockInFacilityAttendance").Single();
                Assert.Equal("7012", (string)absent["appointmentId"]);
                Assert.Equal("no", (string)absent["isAttend"]);
                Assert.Equal("Hospital appointment", (string)absent["absentReason"]);

                // Mark present writes another record, and the last one reads "yes".
                session.Screen.Tap("Mark present");
                session.Screen.Answer("OK");
                Assert.Equal("yes", (string)session.Server.Store.Collection("clockInFacilityAttendance").Last()["isAttend"]);

                // Adds Helen's facility appointment 7011 to the static list so tapping her row
                // opens HomeWellness for her.
                session.Screen.Do(() => Shift_Summaries.shiftDetails_List.Add(new ShiftDetailsModel { appointmentId = "7011", uuid = "102", facilityShiftId = "701", caregiverUUID = "11", loginUUID = "11", clientName = "Helen Baker", careClientName = "Helen Baker", startTime = "08:00", endTime = "16:00" }));
                session.Screen.Tap("Helen Baker");
                Assert.Equal("HomeWellness", session.CurrentPage.GetType().Name);
                Assert.True(session.Screen.Find("Past Shift Info"));
                session.Screen.Tap("Past Shift Info");
                Assert.True(session.Screen.WaitFor("Maria Lopez") && session.Screen.Find("Light housekeeping Reason: Client was asleep"));
                // The filter keeps only the two section headers and the two task lines. Completed
                // tasks must come before incomplete ones, and the incomplete task must carry its
                // reason.
                Assert.Equal(new[] { "Completed tasks", "Medication reminder", "Incomplete tasks", "Light housekeeping Reason: Client was asleep" }, session.Screen.Items().Select(x => x.Text).Where(x => x == "Completed tasks" || x == "Incomplete tasks" || x.StartsWith("Medication reminder") || x.StartsWith("Light housekeeping")));
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PopAsync());
                session.Screen.Tap("Tasks");
                // ToList collects every Yes before any tap, so taps that change the screen do not
                // disturb the loop.
                foreach (var yes in session.Screen.Items().Where(x => x.Text == "Yes").ToList())
                {
                    session.Screen.TapItem(yes);
                }
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Records saved successfully."));
                session.Screen.Answer("OK");

                // Offline, after the shift's Sync: George's absence keeps its reason for the card's Sync, and Helen's last shift shows.
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Options_Screen("701", 0)));
                // Sync stores the facility shift locally before the network is turned off.
                session.Screen.Tap("Sync");
                Assert.True(session.Screen.WaitFor("Data synced successfully."));
                session.Screen.Answer("OK");
                var db = Garsania.LocalDB.DBConnection.DefaultManager;
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                try
                {
                    session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Facility_Clients("701", 0)));
                    session.Screen.Type("Search Client", "George");
                    session.Screen.Tap("Mark absent");
                    session.Screen.TapItem(session.Screen.Items().First(x => x.Kind == "button" && x.Text == "Sick"));
                    session.Screen.Tap("Save");
                    Assert.True(session.Screen.Find("Attendance saved successfully."));
                    session.Screen.Answer("OK");
                    // Joining all local rows for 7012 gives exactly "no Sick", so there is a
                    // single row and it keeps the reason.
                    Assert.Equal("no Sick", string.Join(" ", db.Get_Fac_CL_Attendance("7012").Result.Select(x => x.IsAttend + " " + x.Reason)));

                    // Clearing the search brings Helen's row back.
                    session.Screen.Type("Search Client", "");
                    session.Screen.Tap("Helen Baker");
                    session.Screen.Tap("Past Shift Info");
                    Assert.True(session.Screen.WaitFor("Maria Lopez") && session.Screen.Find("Light housekeeping Reason: Client was asleep"));
                }
                finally
                {
                    // Network access comes back first, whatever failed inside the try.
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                    // The tests share the phone's data folder: George back to present.
                    db.Add_Fac_CL_Attendance(new Garsania.LocalDB.Tables.Fac_Client_Attendance_Table { AppointmentId = "7012", IsAttend = "yes" }).Wait();
                }
            }
        }

        [Fact]
        public void ShiftHub_FacilityClientNotes()
        {
            using (var session = Open(() => new Options_Screen("701", 0), "701"))
            {
                session.Screen.Do(() =>
                {
                    // Adds Helen's 7011 entry and opens the hub at index Count - 1, the entry just
                    // added.
                    Shift_Summaries.shiftDetails_List.Add(new ShiftDetailsModel { appointmentId = "7011", uuid = "102", facilityShiftId = "701", caregiverUUID = "11", loginUUID = "11", clientName = "Helen Baker", careClientName = "Helen Baker", startTime = "08:00", endTime = "16:00" });
                    Application.Current.MainPage.Navigation.PushAsync(new Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.HomeWellness("701", Shift_Summaries.shiftDetails_List.Count - 1));
                });
                session.Screen.Tap("Add notes");
                // The notes editor is found by kind, and its Number is the handle Type fills.
                var editor = session.Screen.Items().First(x => x.Kind == "editor");
                session.Screen.Type(editor.Number.ToString(), "Ate all of lunch, walked after");
                session.Screen.Tap("Save");
                session.Screen.Answer("OK");
                // The note is stored under the key appointmentID for appointment 7011.
                var notes = session.Server.Store.Collection("clockInFacilityNotes").Single();
                Assert.Equal("7011", (string)notes["appointmentID"]);
                Assert.Equal("Ate all of lunch, walked after", (string)notes["notes"]);

                // Leaving and opening a new hub for the same entry must show the saved note again,
                // and the text "running" must not appear.
                session.Screen.Back();
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.HomeWellness("701", Shift_Summaries.shiftDetails_List.Count - 1)));
                session.Screen.Tap("Add notes");
                Assert.True(session.Screen.WaitFor("Ate all of lunch, walked after"));
                Assert.False(session.Screen.Find("running"));
            }
        }

        [Fact]
        public void FacilityClientCovid19_ScreeningThenBackToTheList()
        {
            using (var session = Open(() => new Options_Screen("701", 0), "701"))
            {
                // Setting isDiseaseScreening to "yes" on the stored facility shift makes a
                // client's row open the screening page.
                session.Server.Store.Write(() => session.Server.Store.Collection("clockInFacilityShifts")[0]["isDiseaseScreening"] = "yes");

                // Offline, after the shift's Sync, Helen's row opens her screening as it does online; the shift's Sync sends it once back online.
                session.Screen.Tap("Sync");
                Assert.True(session.Screen.WaitFor("Data synced successfully."));
                session.Screen.Answer("OK");
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                try
                {
                    // Offline, tapping Helen's row opens FacilityClients_Covid19.
                    session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Facility_Clients("701", 0)));
                    session.Screen.Tap("Helen Baker");
                    Assert.Equal("FacilityClients_Covid19", session.CurrentPage.GetType().Name);
                    session.Screen.Tap("Sore throat");
                    session.Screen.Tap("No");
                    session.Screen.Tap("( ) Sign on pad");
                    Garsania.Phone.ScreenCommands.Table["sign"].Run(session.Screen, "signature pad: blank");
                    session.Screen.Tap("Save");
                    Assert.True(session.Screen.WaitFor("Data saved successfully."));
                    session.Screen.Answer("OK");
                }
                finally
                {
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                }
                // Back online, syncFacilityShifts("701", true) is called directly through
                // Screen.OnUi and waited on. It must send the one offline screening for 7011 with
                // facility 701.
                session.Screen.OnUi(() => new Shift_Summaries(System.DateTime.Today.ToString("yyyy-MM-dd")).syncFacilityShifts("701", true)).Wait();
                var offline = session.Server.Store.Collection("clockInScreenings").Single();
                Assert.Equal(new[] { "7011", "701", "Sore throat" }, new[] { (string)offline["appointmentId"], (string)offline["facilityId"], (string)offline["list"].Single()["symptoms"] });
                // Deletes Helen's local screening row so no offline screening for 7011 remains in
                // the local database the tests share.
                var rows = Garsania.LocalDB.DBConnection.DefaultManager.CurrentClient.GetSyncTable<Garsania.LocalDB.Tables.FacilityClient_CoronaSymptoms>();
                rows.DeleteAsync(rows.Where(x => x.AppointmentId == "7011").ToEnumerableAsync().Result.Single()).Wait();

                session.Screen.Do(() =>
                {
                    // Adds George's 7012 entry and opens the client list for facility 701 while
                    // online.
                    Shift_Summaries.shiftDetails_List.Add(new ShiftDetailsModel { appointmentId = "7012", uuid = "103", facilityShiftId = "701", caregiverUUID = "11", loginUUID = "11", clientName = "George Miller", careClientName = "George Miller", startTime = "08:00", endTime = "16:00" });
                    Application.Current.MainPage.Navigation.PushAsync(new Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Facility_Clients("701", 0));
                });
                session.Screen.Tap("George Miller");
                session.Screen.Tap("Sore throat");
                session.Screen.Tap("No");
                session.Screen.Tap("( ) Sign on pad");
                Garsania.Phone.ScreenCommands.Table["sign"].Run(session.Screen, "signature pad: blank");
                session.Screen.Tap("Save");
                // Answers every dialog the save raises.
                while (session.Screen.OpenDialog != null)
                {
                    session.Screen.Answer("OK");
                }

                // George's online screening is stored with facility 701, and the screen returns to
                // the client list. Tapping George again then opens HomeWellness instead of the
                // screening.
                var screening = session.Server.Store.Collection("clockInScreenings").Single(x => (string)x["appointmentId"] == "7012");
                Assert.Equal("701", (string)screening["facilityId"]);
                Assert.Equal("Sore throat", (string)screening["list"].Single()["symptoms"]);
                Assert.Equal("Facility_Clients", session.CurrentPage.GetType().Name);
                session.Screen.Tap("George Miller");
                Assert.Equal("HomeWellness", session.CurrentPage.GetType().Name);
            }
        }
    }
}
