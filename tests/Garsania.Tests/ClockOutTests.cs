// Clock-out notes and miles, the shift summary and final clock-out, client and caregiver signatures.
using System.Linq;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Care_Worker.Home.Views_Shifts;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Each test opens a session through Open, drives the screen by visible text, and then checks
    /// three things: the records the fake server stored, the static Settings values, and which page
    /// ends up on top. The tests share static state (Shift_Summaries.shiftDetails_List,
    /// Options_Screen.isFacilityShift, Settings, Connectivity), so each test resets or restores
    /// what it changes.
    /// </summary>
    public class ClockOutTests
    {
        // Today's shifts as Shift_Summaries lists them (Helen Baker's 302 at index 1; a start still ahead moved to now), Helen clocked in, then the page pushed as its caller does.
        static PhoneSession Open(System.Func<Page> page, System.Action prepare = null)
        {
            // The six signature and voice settings are blanked before prepare runs, so a test's
            // prepare can still preset one of them (for example CaregiverSign "sign.png" with
            // Cg_Sign_Id "302"). Without the blanking, a signature saved by one test would still
            // be present when the next test starts.
            var session = new PhoneSession(() => { PhoneSession.SavedCaregiver(); Settings.ClientSign = Settings.Cl_Sign_Id = Settings.CaregiverSign = Settings.Cg_Sign_Id = Settings.VoiceRecordURL = Settings.Cl_Voice_Id = ""; prepare?.Invoke(); });
            // The session is given a pause before the store is seeded and the main page is
            // replaced.
            session.Screen.Wait(3);
            var store = session.Server.Store;
            // FinalClockOut_SendsTheCheckInIdAndGoesHome expects this row's checkInId 9005 to
            // appear in the checkOut post, and its checkInTime 13:02 to appear in the clock-out
            // dialog.
            store.Write(() => store.Collection("shiftListClockIns").Add(new JObject { ["appointmentId"] = "302", ["checkInId"] = "9005", ["checkInTime"] = "13:02" }));
            session.Screen.Do(() =>
            {
                // The list keeps the store's order of today's shifts for caregiver 11. Tests that
                // edit an entry use index 1 or 0, the same number they pass to the page they push.
                Shift_Summaries.shiftDetails_List = store.Shifts.Where(x => x.DayOffset == 0 && x.CaregiverId == 11).Select(s =>
                {
                    // First throws if a shift's ClientId has no client, so every seeded shift for
                    // caregiver 11 today must have a matching client.
                    var client = store.Clients.First(c => c.Id == s.ClientId);
                    // caregiverUUID and loginUUID are "11" to match the filter above. Dates use
                    // MM/dd/yyyy and times use hh:mm tt. For example, a shift starting at 15:30
                    // when it is now 14:10 gets startTime "02:10 PM", while its fromDate keeps the
                    // shift's own date.
                    return new ShiftDetailsModel
                    {
                        appointmentId = s.Id.ToString(), uuid = client.Id.ToString(), caregiverUUID = "11", loginUUID = "11", clientLocation = "1", clientName = client.FirstName + " " + client.LastName,
                        careClientName = client.FirstName + " " + client.LastName, latitude = client.Latitude.ToString(), longitude = client.Longitude.ToString(), fromDate = s.StartTime.ToString("MM/dd/yyyy"),
                        toDate = s.EndTime.ToString("MM/dd/yyyy"), startTime = (s.StartTime > System.DateTime.Now ? System.DateTime.Now : s.StartTime).ToString("hh:mm tt"), endTime = s.EndTime.ToString("hh:mm tt"), status = s.Status, appointmentType = "agency",
                        isMiles = true, geoFenceRadiusForClockIn = "0.5", isTaskTimeRecord = "no",
                    };
                }).ToList();
                // The facility tests set this static to true, so it is reset here; otherwise the
                // next test would inherit the facility flag.
                Options_Screen.isFacilityShift = false;
                // page() is only called here, after the list is filled, so the page is built when
                // the list already holds today's shifts. Wrapping it in a NavigationPage lets the
                // tests push further pages onto it.
                Application.Current.MainPage = new NavigationPage(page());
            });
            // The caller disposes the session through its using block.
            return session;
        }

        /// <summary>
        /// Searches depth-first through logical children. It returns true if this element, or any
        /// descendant, is an Image whose source name (as read by ScreenReader.ImageName) equals
        /// name.
        /// </summary>
        static bool HasImage(Element element, string name)
        {
            return (element is Image image && Garsania.Phone.ScreenReader.ImageName(image.Source) == name) || ((IElementController)element).LogicalChildren.Any(x => HasImage(x, name));
        }

        // Ends the recording pages' endless timer animation, which would otherwise keep ticking into the next test.
        static void StopAnimations(Element element)
        {
            (element as VisualElement)?.AbortAnimation("animate");
            // Recursing into logical children stops the animation on nested views as well as on
            // the page itself.
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                StopAnimations(child);
            }
        }

        /// <summary>
        /// Clock-out is first refused while no task answers exist. Once answers are stored, the
        /// miles, expenses, work-safe reason and comments are entered, and they must come back both
        /// in the summary and in the saved expenses record.
        /// </summary>
        [Fact]
        public void OtherComments_NeedsEveryTaskThenSavesNotesAndMiles()
        {
            // HomeWellness is the root page so that, when OtherComments turns the caregiver away,
            // the test can check the page falls back to HomeWellness.
            using (var session = Open(() => new HomeWellness(1)))
            {
                // Nothing has been stored in completeAllTask for 302 at this point, which is what
                // triggers the task warning.
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new OtherComments(1)));
                Assert.True(session.Screen.WaitFor("Please complete all tasks before clocking out."));
                session.Screen.Answer("OK");
                Assert.IsType<HomeWellness>(session.CurrentPage);

                // ToDo_Well's answers: the PRN medication reminder needs none.
                var answers = new JArray(new[] { ("204", "yes"), ("206", "yes"), ("2499", "no") }.Select(x => new JObject { ["activityId"] = x.Item1, ["activityStatus"] = x.Item2 }));
                // Stores the answers for shift 302: activities 204 and 206 are "yes" and 2499 is
                // "no".
                session.Server.Store.Write(() => session.Server.Store.Collection("shiftSync:completeAllTask").Add(new JObject { ["appointmentId"] = "302", ["activityList"] = answers }));
                session.Screen.Tap("Clock out");
                session.Screen.Type("Please enter miles", "12.5");
                session.Screen.Type("Please enter expenses", "8.75");
                session.Screen.Tap("taskno.png");
                session.Screen.Type("What happened?", "Slippery front steps");
                session.Screen.Type("Add comments", "Helen ate lunch and walked");
                // Takes the items that come before the first item whose text is exactly "OK", and
                // taps the last of them whose text starts with "shift_circle".
                session.Screen.TapItem(session.Screen.Items().TakeWhile(x => x.Text != "OK").Last(x => x.Text.StartsWith("shift_circle")));
                session.Screen.Tap("Save");

                Assert.True(session.Screen.WaitFor("12.5 Miles"));
                // The summary counts are checked as the page renders them: 2 tasks completed and 2
                // not completed.
                Assert.True(session.Screen.Find("2 tasks completed") && session.Screen.Find("2 tasks not completed") && session.Screen.Find("Reason: Slippery front steps"));
                var saved = session.Server.Store.Collection("shiftSync:addServiceExpenses").Single();
                // The keys and expected values are paired by position. workSafe is expected to be
                // "No" after taskno.png was tapped, and reason and comments are the typed texts.
                Assert.Equal(new[] { "302", "12.5", "8.75", "No", "Slippery front steps", "Helen ate lunch and walked" }, new[] { "appointmentId", "miles", "expenses", "workSafe", "reason", "comments" }.Select(x => (string)saved[x]));
                // After saving, the caregiver lands on TaskDetails_Well rather than on Home_Page.
                Assert.IsType<TaskDetails_Well>(session.CurrentPage);
            }
        }

        [Fact]
        public void FinalClockOut_SendsTheCheckInIdAndGoesHome()
        {
            // The caregiver signature for 302 is already in Settings before the test starts.
            using (var session = Open(() => new Options_Screen(1), () => { Settings.CaregiverSign = "sign.png"; Settings.Cg_Sign_Id = "302"; }))
            {
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new TaskDetails_Well(1)));
                session.Screen.Tap("CLOCK OUT");
                // The 13:02 comes from the clock-in row that Open seeds.
                Assert.True(session.Screen.WaitFor("You clocked in at 13:02"));
                session.Screen.Answer("Ok");

                var store = session.Server.Store;
                // Single also proves that exactly one checkOut was posted.
                Assert.Equal("9005", (string)store.Collection("shiftSync:checkOut").Single()["checkInId"]);
                Assert.Equal("Clock Out Success", (string)store.Collection("clockOutLogs").Single()["clockInStatus"]);
                // The store's own shift 302 is expected to change to "Complete".
                Assert.Equal("Complete", store.Shifts.Single(x => x.Id == 302).Status);
                // A successful clock-out empties CaregiverSign.
                Assert.Equal("", Settings.CaregiverSign);
                Assert.IsType<Home_Page>(session.CurrentPage);
            }
        }

        /// <summary>
        /// The shift's end date is moved to yesterday with a 30-minute clock-out allowance. The end
        /// time on yesterday's date plus 30 minutes has therefore already passed, and the clock-out
        /// must be turned away.
        /// </summary>
        [Fact]
        public void FinalClockOut_AfterTheGracePeriodIsRefused()
        {
            using (var session = Open(() => new HomeWellness(1), () => { Settings.CaregiverSign = "sign.png"; Settings.Cg_Sign_Id = "302"; }))
            {
                session.Screen.Do(() =>
                {
                    // Only entry 1 (Helen's 302) is changed; its toDate becomes yesterday in the
                    // same MM/dd/yyyy format Open uses.
                    Shift_Summaries.shiftDetails_List[1].toDate = System.DateTime.Today.AddDays(-1).ToString("MM/dd/yyyy");
                    Shift_Summaries.shiftDetails_List[1].clockOutAfterMinute = 30;
                    Application.Current.MainPage.Navigation.PushAsync(new TaskDetails_Well(1));
                });
                session.Screen.Tap("CLOCK OUT");
                Assert.True(session.Screen.WaitFor("Past shifts cannot be completed, please contact your agency"));
                // Being refused also means nothing was posted to checkOut.
                Assert.Empty(session.Server.Store.Collection("shiftSync:checkOut"));
            }
        }

        [Fact]
        public void ClientSignature_DrawnOrRecordedIsUploadedForTheShift()
        {
            using (var session = Open(() => new TaskDetails_Well(1)))
            {
                session.Screen.Tap("Client signature");
                // The review confirmation is ticked first, so the only thing missing at the first
                // Save is the drawing.
                session.Screen.Tap("The client has reviewed the tasks.");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.Find("Please add the signature first."));
                session.Screen.Answer("OK");
                // The "sign" screen command draws a stroke on the signature pad.
                Garsania.Phone.ScreenCommands.Table["sign"].Run(session.Screen, "signature pad: blank");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Client signature saved successfully."));
                session.Screen.Answer("OK");
                Assert.Equal("302", Settings.Cl_Sign_Id);
                // The blob key is built from the last path segment of the URL stored in
                // ClientSign.
                Assert.True(session.Server.Store.Blobs.ContainsKey("/blob/media/" + Settings.ClientSign.Split('/').Last()));

                // Cl_Sign_Id is cleared so the voice path starts without a client signature. The
                // assertion further down confirms the voice save does not set it.
                Settings.Cl_Sign_Id = "";
                session.Screen.Tap("Client signature");
                session.Screen.Tap("Voice");
                // The voice page is kept so its animations can be stopped at the end, after other
                // pages may have been pushed over it.
                var voicePage = session.CurrentPage;
                // The recording's timer animation repeats for ever, so the screen never goes idle.
                session.Screen.MaxSettleMilliseconds = 1000;
                session.Screen.Tap("ic_record.png");
                session.Screen.Tap("ic_stop.png");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Voice recorded successfully."));
                Assert.Equal("302", Settings.Cl_Voice_Id);
                Assert.Equal("", Settings.Cl_Sign_Id);
                Assert.True(session.Server.Store.Blobs.ContainsKey("/blob/media/" + Settings.VoiceRecordURL.Split('/').Last()));
                // The animations are stopped inside Do, like the other page changes.
                session.Screen.Do(() => StopAnimations(voicePage));
            }
        }

        [Fact]
        public void CaregiverSignature_IsUploadedWithTheShiftsSignatures()
        {
            // A client signature for 302 is already stored, and the caregiver post is expected to
            // carry it along.
            using (var session = Open(() => new TaskDetails_Well(1), () => { Settings.ClientSign = "client.png"; Settings.Cl_Sign_Id = "302"; }))
            {
                session.Screen.Tap("Caregiver signature");
                // Exactly one item on the screen mentions the signature pad.
                Assert.Single(session.Screen.Items(), x => x.Text.Contains("signature pad"));
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Please draw your signature."));
                session.Screen.Answer("OK");
                Garsania.Phone.ScreenCommands.Table["sign"].Run(session.Screen, "signature pad: blank");
                // The picture is stored but the shift's signature post cannot reach the server: the page is free again to retry.
                var signPage = session.CurrentPage;
                // Nothing listens on port 1 of the loopback address, so the signature post fails
                // while the drawn picture is still kept.
                session.Screen.Do(() => Garsania.Data.Constants.baseUrl = "http://127.0.0.1:1/api");
                session.Screen.Tap("Save");
                // After the wait, the busy indicator must be hidden again, so the failed save does
                // not leave the page locked.
                session.Screen.Wait(2);
                Assert.False(session.Screen.OnUi(() => signPage.FindByName<ContentView>("indicatorLayout").IsVisible));
                // Points the app back at the test server before the retry.
                session.Screen.Do(() => Garsania.Phone.AppAddresses.PointAt(session.Server.BaseUrl));
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Signature added successfully."));
                session.Screen.Answer("OK");

                var saved = session.Server.Store.Collection("shiftSync:addSignatureAndMiles").Single();
                Assert.Equal("302", (string)saved["appointmentId"]);
                // clientSignatureUrl carries the preset Settings value unchanged.
                Assert.Equal("client.png", (string)saved["clientSignatureUrl"]);
                Assert.True(session.Server.Store.Blobs.ContainsKey("/blob/media/" + ((string)saved["signatureUrl"]).Split('/').Last()));
                Assert.Equal("302", Settings.Cg_Sign_Id);
                Assert.IsType<TaskDetails_Well>(session.CurrentPage);
            }
        }

        /// <summary>
        /// A completed past visit shows its times and task reasons. A visit with a rating shows the
        /// thumb-up image and accepts a late signature with notes. A facility shift also offers a
        /// signature.
        /// </summary>
        [Fact]
        public void PastVisit_RatingThenALateSignatureWithNotes()
        {
            using (var session = Open(() => new ContentPage()))
            {
                var store = session.Server.Store;
                // The seeded completed shift 311 (no clock-in row) as the list's entry 0: its seeded times and the seed visit's answers.
                session.Screen.Do(() =>
                {
                    // Entry 0 holds 311 only while the page is being built. It is set back to 301
                    // straight away because the later pages in this test open 301.
                    Shift_Summaries.shiftDetails_List[0].appointmentId = "311";
                    Application.Current.MainPage.Navigation.PushAsync(new PastVisit_Details("", "311", 0));
                    Shift_Summaries.shiftDetails_List[0].appointmentId = "301";
                });
                // The check-in date is seven days before the store's StartDate at 10:00 AM. The
                // rendered screen is passed as the failure message.
                Assert.True(session.Screen.WaitFor("Check-in time " + store.StartDate.AddDays(-7).ToString("MM/dd/yyyy") + " 10:00 AM"), session.Screen.Render());
                Assert.True(session.Screen.WaitFor("Light housekeeping Reason: Client was asleep") && session.Screen.Find("Medication reminder"), session.Screen.Render());

                store.Write(() =>
                {
                    // The clock-in row for 301 carries a check-out time of 10:59, and a rating of
                    // "10.00" is stored alongside it.
                    store.Collection("shiftListClockIns").Add(new JObject { ["appointmentId"] = "301", ["checkInId"] = "9006", ["checkInTime"] = "09:01", ["checkOutTime"] = "10:59" });
                    store.Collection("clockOutRatings").Add(new JObject { ["appointmentId"] = "301", ["rating"] = "10.00" });
                });
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new PastVisit_Details("", "301", 0)));
                Assert.True(session.Screen.WaitFor("Client name: Robert Chen"));
                // A rating of "10.00" is expected to show the image named rating_thumbUp.png
                // somewhere on the page.
                Assert.True(session.Screen.OnUi(() => HasImage(session.CurrentPage, "rating_thumbUp.png")));

                session.Screen.Tap("Add signature");
                Garsania.Phone.ScreenCommands.Table["sign"].Run(session.Screen, "signature pad: blank");
                session.Screen.Type("Enter Here", "Robert walked to the mailbox twice");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Signature added successfully."));
                session.Screen.Answer("OK");

                var late = store.Collection("clockOutPastSignatures").Single();
                // The late signature is posted with isFacilityShift "no" and the typed notes.
                Assert.Equal(new[] { "301", "no", "Robert walked to the mailbox twice" }, new[] { "appointmentId", "isFacilityShift", "notes" }.Select(x => (string)late[x]));
                Assert.True(store.Blobs.ContainsKey("/blob/media/" + ((string)late["signatureUrl"]).Split('/').Last()));

                // A facility shift clocked out without the caregiver's signature offers it too.
                store.Write(() => store.Collection("shiftListClockIns").Add(new JObject { ["appointmentId"] = "701", ["checkInId"] = "9007", ["checkInTime"] = "08:00", ["checkOutTime"] = "12:00" }));
                // This two-argument constructor opens facility shift 701 instead of an
                // appointment.
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new PastVisit_Details("701", 0)));
                Assert.True(session.Screen.WaitFor("Add signature"));
            }
        }

        [Fact]
        public void FacilityClockOut_AsksWhichClientsHaveCovidSymptoms()
        {
            using (var session = Open(() => new ContentPage()))
            {
                session.Screen.Do(() =>
                {
                    // Entry 0 is made to look like facility shift 701, and the static flag is set.
                    // Open resets that flag for the next test.
                    Shift_Summaries.shiftDetails_List[0].facilityShiftId = "701";
                    Options_Screen.isFacilityShift = true;
                    Application.Current.MainPage.Navigation.PushAsync(new Facility_Clients("701", 0));
                });
                session.Screen.Tap("Clock out");
                // The symptom list shows the facility's clients; tapping George Miller marks him
                // as having symptoms.
                Assert.True(session.Screen.WaitFor("George Miller"));
                session.Screen.Tap("George Miller");
                session.Screen.Tap("Save");
                session.Screen.Answer("OK");

                var alert = session.Server.Store.Collection("shiftSync:addCoronaSymptomAlertForFacilityShift").Single();
                Assert.Equal("701", (string)alert["facilityShiftId"]);
                // George Miller is client 103, and he is the only client in the alert.
                Assert.Equal("103", (string)alert["careClientUUIDList"].Single()["careClientUUID"]);
                // Once the symptom alert is saved, the flow moves on to OtherComments.
                Assert.IsType<OtherComments>(session.CurrentPage);
            }
        }

        [Fact]
        public void FacilityClientAbsence_OtherSavesTheTypedReason()
        {
            using (var session = Open(() => new ContentPage()))
            {
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Facility_Clients("701", 0)));
                session.Screen.Tap("Mark absent");
                // The item with Kind "button" is chosen because other items may also carry the
                // text "Other".
                session.Screen.TapItem(session.Screen.Items().First(x => x.Kind == "button" && x.Text == "Other"));
                session.Screen.Type("Enter Here", "Family wedding");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Attendance saved successfully."));
                // Single also proves that exactly one attendance record was saved.
                Assert.Equal("Family wedding", (string)session.Server.Store.Collection("clockInFacilityAttendance").Single()["absentReason"]);
            }
        }

        [Fact]
        public void FacilityClientSignature_DrawnAndRecordedIsSaved()
        {
            using (var session = Open(() => new ContentPage()))
            {
                session.Screen.Do(() =>
                {
                    Shift_Summaries.shiftDetails_List[0].facilityShiftId = "701";
                    Options_Screen.isFacilityShift = true;
                    Application.Current.MainPage.Navigation.PushAsync(new Facility_Clients("701", 0));
                });
                // Taps the item whose text is "14".
                session.Screen.Tap("14");
                Garsania.Phone.ScreenCommands.Table["sign"].Run(session.Screen, "signature pad: blank");
                // The recording's timer animation repeats for ever, so the screen never goes idle.
                session.Screen.MaxSettleMilliseconds = 1000;
                session.Screen.Tap("ic_record.png");
                session.Screen.Tap("ic_stop.png");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Signature uploaded successfully."));
                session.Screen.Answer("OK");

                var saved = session.Server.Store.Collection("shiftSync:addCareClientSignatureForFacilityShift").Single();
                // Client 103's signature is posted under appointment 7012 for facility shift 701.
                Assert.Equal(new[] { "7012", "701", "103" }, new[] { "appointmentID", "facilityShiftId", "careClientUUID" }.Select(x => (string)saved[x]));
                // Both the signature and the voice recording must have been uploaded as blobs. The
                // URL is the assertion message.
                foreach (var url in new[] { (string)saved["signatureUrl"], (string)saved["voiceUrl"] })
                {
                    Assert.True(session.Server.Store.Blobs.ContainsKey("/blob/media/" + url.Split('/').Last()), url);
                }

                // Offline: the list comes from the clients the facility shift's Sync stored, each row
                // offers Signature, and each client's signature keeps its own image, which the card's Sync uploads. Each client gets
                // a stroke of its own (the sign command always draws the same one) and a freshly opened list (after a save the
                // overlay shows play, not record).
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Options_Screen("701", 0)));
                // Sync is run while online so the facility's clients are stored on the device
                // before the network is cut.
                session.Screen.Tap("Sync");
                Assert.True(session.Screen.WaitFor("Data synced successfully."));
                session.Screen.Answer("OK");
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                // Connectivity is global to the session, so finally restores Internet access even
                // if an assertion fails.
                try
                {
                    // The different y values give each client a stroke of its own, so the two
                    // saved images can be told apart.
                    foreach (var (client, y) in new[] { ("Helen Baker", 10), ("George Miller", 30) })
                    {
                        session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Facility_Clients("701", 0)));
                        var row = session.Screen.Items().First(x => x.Kind == "row" && x.Text.Contains(client));
                        Assert.EndsWith("Mark absent | Signature", row.Text);
                        // Picks the first "Signature" item numbered after the client's row, which
                        // is that row's button.
                        session.Screen.TapItem(session.Screen.Items().First(x => x.Number > row.Number && x.Text == "Signature"));
                        session.Screen.Do(() => session.CurrentPage.FindByName<SignaturePad.Forms.SignaturePadView>("signaturePad").AddStroke(new[] { new Point(10, y), new Point(80, 40) }));
                        session.Screen.Tap("ic_record.png");
                        session.Screen.Tap("ic_stop.png");
                        session.Screen.Tap("Save");
                        Assert.True(session.Screen.WaitFor("Signature uploaded successfully"));
                        // Dismisses every dialog that is still open before the next client's list
                        // is opened.
                        while (session.Screen.OpenDialog != null)
                        {
                            session.Screen.Answer("OK");
                        }
                    }
                }
                finally
                {
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                }
                // Each appointment must have exactly one local signature row, named
                // FacClientSignature_ followed by its id and .png.
                var signs = new[] { "7011", "7012" }.Select(x => DBConnection.DefaultManager.GetFacCLSignatureData(x).Result.Single()).ToList();
                Assert.Equal(new[] { "FacClientSignature_7011.png", "FacClientSignature_7012.png" }, signs.Select(x => x.SignatureUrl));
                var files = signs.Select(x => System.IO.File.ReadAllBytes(System.IO.Path.Combine(DependencyService.Get<Garsania.Interfaces.IFileStore>().GetFilePath(), x.SignatureUrl))).ToList();
                // Different file bytes show that the second save did not overwrite the first
                // client's image.
                Assert.NotEqual(files[0], files[1]);

                // Runs the facility sync for 701 on the UI thread and waits for it to finish.
                session.Screen.OnUi(() => new Shift_Summaries(System.DateTime.Today.ToString("yyyy-MM-dd")).syncFacilityShifts("701", true)).Wait();
                // Skip(1) drops the online upload from the first half of this test, leaving only
                // what the sync posted.
                var uploaded = session.Server.Store.Collection("shiftSync:addCareClientSignatureForFacilityShift").Skip(1).ToList();
                Assert.Equal(new[] { "7011", "7012" }, uploaded.Select(x => (string)x["appointmentID"]));
                var blobs = uploaded.Select(x => session.Server.Store.Blobs["/blob/media/" + ((string)x["signatureUrl"]).Split('/').Last()].Data).ToList();
                Assert.NotEqual(blobs[0], blobs[1]);
                // Every page on the stack may have a recording overlay, so animations are stopped
                // on all of them.
                session.Screen.Do(() => ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.ToList().ForEach(StopAnimations));
            }
        }

        /// <summary>
        /// When the signature image cannot be written offline, the page must say it was not
        /// uploaded. It must also leave no local row with an empty SignatureUrl.
        /// </summary>
        [Fact]
        public void FacilityClientSignature_OfflineSaveFailureSaysNotUploaded()
        {
            using (var session = Open(() => new Options_Screen("701", 0)))
            {
                session.Screen.Tap("Sync");
                Assert.True(session.Screen.WaitFor("Data synced successfully."));
                session.Screen.Answer("OK");
                // The phone cannot write the image: a folder holds its file name.
                var blocked = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(DependencyService.Get<Garsania.Interfaces.IFileStore>().GetFilePath(), "FacClientSignature_7013.png"));
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                try
                {
                    session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Facility_Clients("701", 0)));
                    var row = session.Screen.Items().First(x => x.Kind == "row" && x.Text.Contains("Robert Chen"));
                    session.Screen.TapItem(session.Screen.Items().First(x => x.Number > row.Number && x.Text == "Signature"));
                    session.Screen.Tap("Save");
                    // The first Save, with nothing drawn, is refused before any file is written.
                    Assert.True(session.Screen.WaitFor("Please draw the client signature."));
                    session.Screen.Answer("Ok");
                    session.Screen.Do(() => session.CurrentPage.FindByName<SignaturePad.Forms.SignaturePadView>("signaturePad").AddStroke(new[] { new Point(10, 50), new Point(80, 40) }));
                    session.Screen.Tap("Save");
                    Assert.True(session.Screen.WaitFor("Signature could not be uploaded. Please try again."));
                    session.Screen.Answer("OK");
                    // The recording prompt must not appear after the failure.
                    Assert.False(session.Screen.Find("Please Record Below"));
                    Assert.DoesNotContain(DBConnection.DefaultManager.GetFacCLSignatureData("7013").Result, x => string.IsNullOrEmpty(x.SignatureUrl));
                }
                finally
                {
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                    // Removing the folder frees the file name for later tests.
                    blocked.Delete();
                }
            }
        }

        [Fact]
        public void OfflineShift_ClockedOutOfflineAfterAnOnlineClockIn()
        {
            // Helen clocks in online, then the network drops before the final clock-out: the clock-out is kept on the device
            // (the list's Sync button is only for shifts clocked in offline).
            using (var session = Open(() => new ContentPage(), () => { Settings.CaregiverSign = "sign.png"; Settings.Cg_Sign_Id = "302"; }))
            {
                var db = DBConnection.DefaultManager;
                // A CheckedIn row for 302 is added to the local database before clocking in; the
                // same call is repeated at the end of the test.
                db.AddCheckedIn(new Garsania.LocalDB.Tables.CheckedIn { AppointmentId = "302" }).Wait();
                // Clearing the server's clock-in rows removes the 13:02 row that Open seeded, so
                // Clock in is offered on the Options screen.
                session.Server.Store.Write(() => session.Server.Store.Collection("shiftListClockIns").Clear());
                session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new Options_Screen(1)));
                session.Screen.Tap("Clock in");
                session.Screen.Tap("I confirm that I am with Helen Baker and ready to start the shift.");
                session.Screen.Tap("Clock in");
                session.Screen.Answer("OK");
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                try
                {
                    session.Screen.Do(() => Application.Current.MainPage.Navigation.PushAsync(new TaskDetails_Well(1)));
                    session.Screen.Tap("CLOCK OUT");
                    // Offline, the dialog is expected to show today's date in MM-dd-yyyy form
                    // where the online flow showed a time.
                    Assert.True(session.Screen.WaitFor("You clocked in at " + System.DateTime.Today.ToString("MM-dd-yyyy")));
                    session.Screen.Answer("OK");
                }
                finally
                {
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                }
                Assert.IsType<Home_Page>(session.CurrentPage);
                // The clock-out is kept on the device as a single row for caregiver 11.
                Assert.Equal("11", db.GetClockOutData("302").Result.Single().CaregiverUUID);
                // No checkOut was posted, because the network was off.
                Assert.Empty(session.Server.Store.Collection("shiftSync:checkOut"));
                db.AddCheckedIn(new Garsania.LocalDB.Tables.CheckedIn { AppointmentId = "302" }).Wait();
            }
        }
    }
}
