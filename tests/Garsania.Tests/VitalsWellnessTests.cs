// The vitals and the wellness records of a shift, reached as the shift hub pushes them with the shift's index.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Phone;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Each test puts one shift at index 0 of the static shift list, opens a vitals or wellness
    /// page built with that index, and checks the records saved for appointment 301 and what a
    /// reopened page shows.
    /// </summary>
    public class VitalsWellnessTests
    {
        // The saved caregiver, with the seed's shift 301 (Robert Chen, today) at index 0 of the shift list.
        static PhoneSession OnShift(Func<Page> page, bool nowComp = false)
        {
            var session = new PhoneSession(PhoneSession.SavedCaregiver);
            session.Screen.Wait(3);
            session.Screen.Do(() =>
            {
                // The static shift list is replaced on the UI thread, so pages built with index 0
                // read this entry. nowComp sets nowCompFlag, which the hub test shows decides
                // whether the Skin and Goals tiles appear.
                Shift_Summaries.shiftDetails_List = new List<ShiftDetailsModel>
                {
                    new ShiftDetailsModel { appointmentId = "301", caregiverUUID = "11", uuid = "101", appointmentType = "agency", careClientName = "Robert Chen", startTime = "09:00", endTime = "11:00", nowCompFlag = nowComp },
                };
                Application.Current.MainPage = new NavigationPage(page());
            });
            // Settle lets the new page finish loading before the test starts.
            session.Screen.Settle();
            return session;
        }

        static JObject Record(PhoneSession session, string collection)
        {
            // Single throws on zero or several records for appointment 301, so each save must
            // update the shift's one record rather than add another.
            return session.Server.Store.Collection(collection).Single(x => (string)x["appointmentId"] == "301");
        }

        [Fact]
        public void Vitals_WeightBloodPressureAndRefusalSavedAndShownAgain()
        {
            using (var session = OnShift(() => new Vitals_Wellness(0)))
            {
                // The task id is added to the server's shift 301 before saving, so it becomes one
                // of the shift's tasks.
                session.Server.Store.Shifts.Single(x => x.Id == 301).TaskIds.Add(2499);
                session.Screen.Tap("8");
                session.Screen.Tap("Save");
                // Saving item 8 with no value is refused with a dialog.
                Assert.Contains("Can't be null", session.Screen.OpenDialog);
                session.Screen.Answer("Ok");
                session.Screen.Type("lb", "150");
                session.Screen.Tap("Save");
                Assert.Contains("Saved successfully.", session.Screen.OpenDialog);
                session.Screen.Answer("Ok");
                // The next vital is chosen by its item number, and its two values go into the sys
                // and dia fields.
                session.Screen.Tap("11");
                session.Screen.Type("sys", "120");
                session.Screen.Type("dia", "80");
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");
                session.Screen.Tap("14");
                // "Client Refused" is saved as the value itself, in place of a number.
                session.Screen.Tap("Client Refused");
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");

                // All four vitals land in the single record for appointment 301.
                var vitals = Record(session, "vitals");
                Assert.Equal("150", (string)vitals["weight"]);
                Assert.Equal("120", (string)vitals["highBloodPressure"]);
                Assert.Equal("80", (string)vitals["lowBloodPressure"]);
                Assert.Equal("Client Refused", (string)vitals["bloodGlucose"]);
                // Only the shift's own vital task, blood pressure, is done.
                Assert.Equal(new[] { "2499" }, session.Server.Store.Collection("shiftListDoneTasks").Where(x => (string)x["appointmentId"] == "301").Select(x => (string)x["taskId"]));
                // A new page instance shows the saved values with their units.
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Vitals_Wellness(0)));
                Assert.True(session.Screen.Find("150 lb"));
                Assert.True(session.Screen.Find("120/80 mmHg"));
                Assert.True(session.Screen.Find("Client Refused"));
            }
        }

        [Fact]
        public async Task Vitals_OfflineO2KeptForItsShiftAndTicksItsOwnTask()
        {
            // An empty page is enough here, since the vitals page is opened later with its own
            // constructor.
            using (var session = OnShift(() => new ContentPage()))
            {
                var db = LocalDB.DBConnection.DefaultManager;
                // Two yes/no tasks are stored locally for appointment 305 before any save.
                await db.AddYesNoTask(new YesNoTask { AppointmentId = "305", QueId = "2593" });
                await db.AddYesNoTask(new YesNoTask { AppointmentId = "305", QueId = "2594" });
                // Shift 305 is added to the list, so the page can find its client uuid, 102.
                Shift_Summaries.shiftDetails_List.Add(new ShiftDetailsModel { appointmentId = "305", caregiverUUID = "11", uuid = "102" });
                // With the network off, the save goes to the local database. Internet is restored
                // in finally, even if a step throws.
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                try
                {
                    // This constructor takes the caregiver uuid and the appointment id instead of
                    // a list index.
                    session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Vitals_Wellness("11", 305)));
                    session.Screen.Tap("23");
                    session.Screen.Type("%", "97");
                    session.Screen.Tap("Save");
                    session.Screen.Answer("Ok");
                }
                finally
                {
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                }

                Assert.Equal("97", (await db.GetVitalsO2Sats("305")).Single().O2Sats);
                var ticked = (await db.GetSelectedTasks("305")).Single().ListTaskYesNo;
                // Of the two yes/no tasks, only 2594 is ticked.
                Assert.Equal(new[] { "2594" }, ticked.Select(x => x.activityId));
                Assert.Equal("102", (await db.GetSelectedTasks("305")).Single().ClientUUID);
            }
        }

        [Fact]
        public void WellnessHub_TilesOpenTheirRecords()
        {
            using (var session = OnShift(() => new WellnessRecord_Home(0), nowComp: true))
            {
                // Each tile label is mapped to the page type it must open.
                var tiles = new Dictionary<string, Type>
                {
                    ["Mood"] = typeof(Record_Mood), ["Pain"] = typeof(Pain), ["Sleep"] = typeof(Record_Sleep), ["Activity"] = typeof(Record_Activity),
                    ["Nutrition"] = typeof(Nutritions_Home), ["Hydration"] = typeof(Record_Water), ["Client observations"] = typeof(Client_Observations),
                    ["Bowel movement"] = typeof(Client_BowelMovement), ["Skin"] = typeof(SkinIntegrityForm), ["Goals"] = typeof(GoalsView), ["Behaviour"] = typeof(ClientBehavior),
                };
                foreach (var tile in tiles)
                {
                    session.Screen.Tap(tile.Key);
                    // Any dialog raised on opening is answered with its last button. The list is
                    // copied with ToList first, since answering can change PhoneDialogs.All.
                    PhoneDialogs.All.ToList().ForEach(x => session.Screen.Answer(x.Buttons.Last()));
                    Assert.IsType(tile.Value, session.CurrentPage);
                    // Back returns to the hub before the next tile is tapped.
                    session.Screen.Back();
                }
            }
            // Without nowCompFlag, Behaviour is still shown, but Skin and Goals are hidden.
            using (var session = OnShift(() => new WellnessRecord_Home(0)))
            {
                Assert.True(session.Screen.Find("Behaviour"));
                Assert.False(session.Screen.Find("Skin"));
                Assert.False(session.Screen.Find("Goals"));
            }
        }

        [Fact]
        public void Mood_FaceSavedAndShownOnReopening()
        {
            using (var session = OnShift(() => new Record_Mood(0)))
            {
                session.Screen.Tap("4");
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");
                // The tapped face is saved as the word "Good" in overAllMood.
                Assert.Equal("Good", (string)Record(session, "wellness")["overAllMood"]);
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Record_Mood(0)));
                Assert.True(session.Screen.Find("image: good.png"));
            }
        }

        [Fact]
        public void Sleep_FaceSavedAndShownOnReopening()
        {
            using (var session = OnShift(() => new Record_Sleep(0)))
            {
                session.Screen.Tap("6");
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");
                Assert.Equal("Bad", (string)Record(session, "wellness")["sleepQuality"]);
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Record_Sleep(0)));
                // On reopening, the page shows the image for the saved sleep value.
                Assert.True(session.Screen.Find("image: Bad.png"));
            }
        }

        [Fact]
        public void DailyActivities_ToggledSavedAndShownAgain()
        {
            using (var session = OnShift(() => new Record_Activity(0)))
            {
                session.Screen.Tap("Activity");
                session.Screen.Tap("3");
                session.Screen.Tap("10");
                session.Screen.Tap("17");
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");
                // activityStatus holds nine flags joined by "~". The three tapped items set three
                // of them: the first, fifth and ninth.
                Assert.Equal("1~0~0~0~1~0~0~0~1", (string)Record(session, "wellness")["activityStatus"]);
                session.Screen.Tap("Activity");
                // Reopening the Activity tab shows the gray image for each flag that was set, and
                // not for the others.
                Assert.True(session.Screen.Find("friends_gray.png") && session.Screen.Find("music_gray.png") && session.Screen.Find("eat_gray.png"));
                Assert.False(session.Screen.Find("tv_gray.png"));
            }
        }

        [Fact]
        public void FacilityActivities_StatesAndNotesSavedAndShownAgain()
        {
            using (var session = OnShift(() => new Record_Activity(0)))
            {
                session.Screen.Tap("Facility activities");
                session.Screen.Tap("6");
                session.Screen.Tap("18");
                session.Screen.Type("Enter your notes here", "Enjoyed the group");
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");
                var saved = Record(session, "dailyActivityAnswers");
                Assert.Equal("Enjoyed the group", (string)saved["dailyNotes"]);
                // Each answer is stored by activity id: 701 as active and 703 as reject.
                Assert.Equal(new[] { "701:active", "703:reject" }, saved["dailyActivitiesList"].Select(x => x["dailyActivitesId"] + ":" + x["answer"]));

                // Appearing again (back from another page) shows each row once, with its saved state.
                session.Screen.Do(() => session.CurrentPage.Navigation.PushAsync(new ContentPage()));
                // Back makes the page appear again, and Single checks that the rows were not added
                // a second time.
                session.Screen.Back();
                var screen = session.Screen.Render();
                Assert.Single(session.Screen.Items(), x => x.ToString().Contains("1. Morning exercise group"));
                Assert.Contains("fa_active_e.png", screen);
                Assert.Contains("fa_reject_e.png", screen);
            }
        }

        [Fact]
        public void Pain_FacePerAreaSavedAndShownOnReopening()
        {
            using (var session = OnShift(() => new Pain(0)))
            {
                // Rows of six items from 3: right shoulder Bad, then Rad for right elbow, chest and right foot.
                foreach (var item in new[] { "7", "16", "28", "58" })
                {
                    session.Screen.Tap(item);
                }
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");

                var pain = Record(session, "pain");
                // An area that was never tapped is saved as an empty string.
                Assert.Equal(new[] { "Bad", "Rad", "Rad", "Rad", "" }, new[] { "shoulderR", "elbowR", "chest", "footR", "kneeR" }.Select(x => (string)pain[x]));
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Pain(0)));
                Assert.Equal("7. image: Bad.png (tap)", session.Screen.Item("7").ToString());
                // On reopening, the three areas saved as "Rad" show smile.png, found by their item
                // numbers.
                Assert.Equal(new[] { "16", "28", "58" }, session.Screen.Items().Where(x => x.ToString().Contains("smile.png")).Select(x => x.ToString().Split('.')[0]));
            }
        }

        [Fact]
        public void Meals_EachTapSavedAndCounterShowsTheStoredValue()
        {
            using (var session = OnShift(() => new Nutritions_Home(0)))
            {
                // Three taps on item 4 and one on item 5 leave a meal count of 2, each tap
                // changing the count by one.
                foreach (var item in new[] { "4", "4", "4", "5" })
                {
                    session.Screen.Tap(item);
                }
                Assert.Equal("2", (string)Record(session, "intake")["meal"]);
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Nutritions_Home(0)));
                // Item 3 is the counter, and it shows the stored value.
                Assert.Equal("3. label: 2", session.Screen.Item("3").ToString());
                session.Screen.Tap("meal_well.png");
                Assert.IsType<Record_Meal>(session.CurrentPage);
                session.Screen.Tap("add_blue.png");
                session.Screen.Back();
                // Coming back from Record_Meal, the counter shows the value added there.
                Assert.Equal("3. label: 3", session.Screen.Item("3").ToString());
            }
        }

        [Fact]
        public void Hydration_EachDrinkSavedAndShownAgain()
        {
            using (var session = OnShift(() => new Record_Water(0)))
            {
                foreach (var item in new[] { "3", "3", "7", "11", "12", "15" })
                {
                    session.Screen.Tap(item);
                }
                var intake = Record(session, "intake");
                // The six taps leave water 2, coffee 1, tea 0 and juice 1, since items 11 and 12
                // cancel each other out.
                Assert.Equal(new[] { "2", "1", "0", "1" }, new[] { "waterValue", "coffeeValue", "teaValue", "juiceValue" }.Select(x => (string)intake[x]));
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new Record_Water(0)));
                // Counters 2, 6, 10 and 14 are read back from the text after ": ".
                Assert.Equal(new[] { "2", "1", "0", "1" }, new[] { "2", "6", "10", "14" }.Select(x => session.Screen.Item(x).ToString().Split(": ")[1]));
            }
        }

        [Fact]
        public async Task Hydration_OfflineSavesKeepTheOtherDrinks()
        {
            using (var session = OnShift(() => new Record_Water(0)))
            {
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                try
                {
                    session.Screen.Tap("7");
                    session.Screen.Tap("3");
                    session.Screen.Tap("15");
                }
                finally
                {
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                }

                // The local database keeps one wellness row for appointment 301, so each offline
                // tap updates that row and keeps the earlier drinks.
                var row = (await LocalDB.DBConnection.DefaultManager.GetWellness("301")).Single();
                Assert.Equal(new[] { "1", "1", "1" }, new[] { row.Coffee, row.WaterValue, row.Juice });
            }
        }

        [Fact]
        public void Feeding_IntakeAndOutputSavedAndShownAgain()
        {
            using (var session = OnShift(() => new Nutritions_Home(0)))
            {
                session.Screen.Tap("Feeding");
                session.Screen.Tap("Save");
                // Saving with nothing typed leaves the record's list null.
                Assert.Null(Record(session, "feeding")["list"]);
                session.Screen.Type("3", "200");
                session.Screen.Type("5", "150");
                session.Screen.Type("14", "100");
                session.Screen.Type("21", "50");
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");

                // Only the feeding types with a value are saved, and an empty side is written as
                // nothing. For example, Tube_Water with input 100 and no output becomes
                // "Tube_Water:100/".
                Assert.Equal(new[] { "Oral:200/150", "Tube_Water:100/", "Parenteral:/50" }, Record(session, "feeding")["list"].Select(x => x["type"] + ":" + x["inputValue"] + "/" + x["outputValue"]));
                session.Screen.Do(() => session.CurrentPage.Navigation.PushAsync(new Feeding_Records(0)));
                // Feeding_Records lists every entry in screen order, with the empty ones as "".
                Assert.Equal(new[] { "200", "150", "", "", "100", "", "", "50" }, session.Screen.Items().Where(x => x.ToString().Contains("entry:")).Select(x => x.ToString().Split('"')[1]));
            }
        }

        [Fact]
        public void Observations_AnswersAndNotesSavedAndShownAgain()
        {
            AnswerTwoQuestions(() => new Client_Observations(0), "careClientObservation");
        }

        [Fact]
        public void Behaviours_AnswersAndNotesSavedAndShownAgain()
        {
            AnswerTwoQuestions(() => new ClientBehavior(0), "careClientBehavioral");
        }

        // Yes with a note to the first seeded question, No to the second, then Save; the page opened again shows both.
        static void AnswerTwoQuestions(Func<Page> page, string prefix)
        {
            using (var session = OnShift(page))
            {
                // A question left unanswered is saved as unanswered, not as "no".
                session.Screen.Tap("7");
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");
                // Only the second question was answered, so the first is saved as "" while the
                // second is "no".
                Assert.Equal(new[] { "", "no" }, Record(session, prefix)[prefix + "QuestionList"].Select(x => (string)x[prefix + "Answer"]));
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(page()));
                // Item 3 answers the first question with yes, and its notes are typed next.
                session.Screen.Tap("3");
                session.Screen.Type("Notes", "Asked twice for her keys");
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");

                var answers = Record(session, prefix)[prefix + "QuestionList"];
                // The notes are stored with the yes answer, and the second question keeps "no"
                // with empty notes.
                Assert.Equal(new[] { "yes:Asked twice for her keys", "no:" }, answers.Select(x => x[prefix + "Answer"] + ":" + x["notes"]));
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(page()));
                Assert.True(session.Screen.Find("editor: \"Asked twice for her keys\""));
                // On reopening, the yes button of the first question is #468705 and the no button
                // of the second is OrangeRed.
                Assert.Equal(Color.FromHex("#468705"), session.Screen.OnUi(() => ((Button)session.Screen.Item("3").Target).BackgroundColor));
                Assert.Equal(Color.OrangeRed, session.Screen.OnUi(() => ((Button)session.Screen.Item("8").Target).BackgroundColor));
            }
        }

        [Fact]
        public void BowelMovement_SavedAndShownAgain()
        {
            using (var session = OnShift(() => new WellnessRecord_Home(0)))
            {
                session.Screen.Tap("Bowel movement");
                // The date picked on item 2 in year-month-day form is saved in month-day-year
                // form.
                session.Screen.Date("2", "2026-12-12");
                session.Screen.Tap("5");
                session.Screen.Tap("13");
                session.Screen.Tap("17");
                session.Screen.Tap("Save");
                // Missing notes mark the field with a "Can't be null" placeholder, and nothing is
                // stored.
                Assert.True(session.Screen.Find("placeholder \"Can't be null\""));
                Assert.Empty(session.Server.Store.Collection("bowelMovement"));
                session.Screen.Type("19", "Once after lunch");
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");

                var saved = Record(session, "bowelMovement");
                Assert.Equal(new[] { "12-12-2026", "Type 2: Mild constipation", "3-4 times", "No", "Once after lunch" }, new[] { "startDate", "typeConsistency", "observedNumbers", "abdominalPain", "notes" }.Select(x => (string)saved[x]));
                // A successful save returns to the wellness hub.
                Assert.IsType<WellnessRecord_Home>(session.CurrentPage);
                session.Screen.Tap("Bowel movement");
                // Reopening the form shows the picked date and the chosen radio options.
                Assert.True(session.Screen.Find("(2026-12-12)") && session.Screen.Find("(o) Type 2: Mild constipation") && session.Screen.Find("(o) 3-4 times") && session.Screen.Find("(o) No"));
                Assert.True(session.Screen.Find("\"Once after lunch\""));
            }
        }

        [Fact]
        public void SkinIntegrity_SavedAndShownAgain()
        {
            using (var session = OnShift(() => new SkinIntegrityForm(0), nowComp: true))
            {
                session.Screen.Pick("2", "5. Chest");
                // Picking on item 2 twice selects both areas in the same combo box.
                session.Screen.Pick("2", "12. Back");
                session.Screen.Check("6");
                session.Screen.Check("19");
                session.Screen.Type("54", "Ate all of lunch");
                session.Screen.Type("58", "Redness on the back");
                // Saved twice: the second save sends the same 14 areas and 23 boxes, not twice as many.
                for (int i = 0; i < 2; i++)
                {
                    session.Screen.Tap("Save");
                    session.Screen.Answer("Ok");
                }

                var saved = Record(session, "skinIntegrity");
                Assert.Equal(37, saved["list"].Count());
                // Each list entry pairs a key with a boolean "values". Only the two picked areas
                // and the two ticked boxes are true.
                Assert.Equal(new[] { "5. Chest", "12. Back", "Broken skin", "Pink" }, saved["list"].Where(x => (bool)x["values"]).Select(x => (string)x["keys"]));
                Assert.Equal("Ate all of lunch", (string)saved["skinIntake"]);
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new SkinIntegrityForm(0)));
                Assert.Equal(new[] { "6", "19" }, session.Screen.Items().Where(x => x.ToString().Contains("checkbox: [x]")).Select(x => x.ToString().Split('.')[0]));
                Assert.True(session.Screen.Find("\"Redness on the back\"") && session.Screen.Find("\"Ate all of lunch\""));
                // The combo box's SelectedItem is read on the UI thread. If the box or its
                // selection is null, ?. and ?? give an empty array, so the comparison fails
                // instead of throwing.
                Assert.Equal(new[] { "5. Chest", "12. Back" }, session.Screen.OnUi(() => ((IEnumerable<object>)session.CurrentPage.FindByName<Syncfusion.XForms.ComboBox.SfComboBox>("comboBox")?.SelectedItem ?? new object[0]).Select(x => ((Models.RequestJSON.BodyPainModelForSkin)x).keys).ToArray()));
            }
        }

        [Fact]
        public void Goals_ObjectiveAnswersSavedWithTheirGoalAndShownAgain()
        {
            using (var session = OnShift(() => new GoalsView(0), nowComp: true))
            {
                session.Screen.Tap("1. Personal hygiene");
                session.Screen.Tap("5");
                session.Screen.Check("12");
                session.Screen.Check("14");
                session.Screen.Tap("28");
                session.Screen.Tap("34");
                session.Screen.Check("38");
                session.Screen.Tap("55");
                session.Screen.Tap("Save");
                session.Screen.Answer("Ok");

                var saved = Record(session, "goalMappings")["list"];
                // Both objectives are saved under goal 731 with the goalMet choice, the
                // interventions joined by commas and the prompted time.
                Assert.Equal(new[] { "741/731:Objective met:Gestural Prompts,Vocal Cues:3-4", "742/731:Objective not met:Physical Prompts/Hand-over-hand:1-2" },
                    saved.Select(x => x["id"] + "/" + x["goalId"] + ":" + x["goalMet"] + ":" + string.Join(",", x["interventionList"]) + ":" + x["promptedTime"]));
                session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(new GoalsView(0)));
                session.Screen.Tap("1. Personal hygiene");
                Assert.True(session.Screen.Find("(o) Objective met") && session.Screen.Find("(o) 3-4") && session.Screen.Find("(o) Objective not met"));
                // Reopening the goal shows the same three boxes ticked.
                Assert.Equal(new[] { "12", "14", "38" }, session.Screen.Items().Where(x => x.ToString().Contains("checkbox: [x]")).Select(x => x.ToString().Split('.')[0]));
            }
        }
    }
}
