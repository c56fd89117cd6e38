// Applied jobs and the chat with the employer (AppliedJobs → YaaHrJobMessages), and the picture-sentence talk.
using System;
using System.IO;
using System.Linq;
using Garsania.Phone;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Care_Worker.Home.Views_Profile;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    public class JobsSentencesTests
    {
        // The saved caregiver's app with a page set as MainPage, the way the bottom tabs and the Home toolbar item set it.
        static PhoneSession Open(Func<Page> page, Action<Server.Store> store = null)
        {
            // Always the saved caregiver. The optional callback edits the Store after the server
            // starts and before the page is built.
            var session = new PhoneSession(PhoneSession.SavedCaregiver);
            store?.Invoke(session.Server.Store);
            session.Screen.Wait(3);
            // Do sets MainPage on the UI thread. The waits on either side let start-up settle
            // first and let the page finish loading.
            session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(page()));
            session.Screen.Wait(3);
            return session;
        }

        [Fact]
        public void AppliedJobs_ListThreadAndReply()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                // Agency 1 has HrStatus "yes", so the job profile row shows.
                session.Screen.Tap("Job profile");
                // The list must show the two applied jobs and must not show the title that the
                // third assertion names.
                Assert.True(session.Screen.WaitFor("Live-in caregiver"));
                Assert.True(session.Screen.Find("Weekend home health aide"));
                Assert.False(session.Screen.Find("Night shift companion"));

                session.Screen.Tap("Weekend home health aide");
                Assert.True(session.Screen.WaitFor("Thanks for applying. Could you start this Saturday?"));
                // The harmless mistake: an empty reply is not sent.
                session.Screen.Tap("icon_send.png");
                session.Screen.Type("Type your message here", "I can also do Sundays.");
                session.Screen.Tap("icon_send.png");
                Assert.True(session.Screen.WaitFor("Maria Lopez | I can also do Sundays."));

                // The seed already holds one message from this sender, so the reply makes two. It
                // is the later one, and is checked for its recipient and job post.
                var sent = session.Server.Store.Collection("jobsMessages").Where(x => (string)x["messageFrom"] == "11-1").ToList();
                Assert.Equal(2, sent.Count);
                Assert.Equal("hr-1", (string)sent[1]["messageTo"]);
                Assert.Equal("501", (string)sent[1]["jobPostId"]);
            }
        }

        [Fact]
        public void AppliedJobs_NoneAppliedAlertsAndCloses()
        {
            // With jobsApplications empty there is nothing to list, so the page alerts and closes
            // back to Caregiver_Profile.
            using (var session = Open(() => new Caregiver_Profile(), store => store.Collection("jobsApplications").Clear()))
            {
                session.Screen.Tap("Job profile");
                session.Screen.Wait(2);
                Assert.Contains("No jobs found.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                Assert.IsType<Caregiver_Profile>(session.CurrentPage);
            }
        }

        [Fact]
        public void Sentences_DragFourCardsAndSpeak()
        {
            var said = new StringWriter();
            var console = Console.Out;
            using (var session = Open(() => new Home_Page()))
            {
                // drag runs the screen's drag command, which takes a source and a target image
                // name.
                Action<string> drag = rest => ScreenCommands.Table["drag"].Run(session.Screen, rest);
                session.Screen.Tap("Communication");
                Assert.IsType<SentencesCommunicationView>(session.CurrentPage);

                // Each card is dropped on the square.png slot, and Next moves on to the next slot,
                // building the sentence one word at a time.
                drag("isee.png square.png");
                session.Screen.Tap("Next");
                drag("ic_eating.png square.png");
                session.Screen.Tap("Next");
                drag("ic_two.png square.png");
                session.Screen.Tap("Next");
                drag("apple.png square.png");
                // The harmless mistake: the card already placed (now blank) is dragged again; the sentence stays.
                drag("square.png apple.png");
                Assert.True(session.Screen.Find("I see eating two apple"));

                session.Screen.Pick("Select language", "Spanish (Spain)");
                Console.SetOut(said);
                try
                {
                    session.Screen.Tap("ic_sound.png");
                }
                finally
                {
                    Console.SetOut(console);
                }
                Assert.Contains("[phone] says in Spanish (Spain): I see eating two apple", said.ToString());
            }
        }

        [Fact]
        public void Sentences_ACardDraggedAcrossASlotWithoutLettingGoIsNotPlaced()
        {
            using (var session = Open(() => new Home_Page()))
            {
                session.Screen.Tap("Communication");
                // Target is the Forms view behind each screen item, so its gestures can be raised
                // on it directly.
                var card = (View)session.Screen.Item("isee.png").Target;
                var slot = (Image)session.Screen.Item("square.png").Target;
                session.Screen.Do(() =>
                {
                    // A drag is started, passes over the slot and leaves it with no drop, like a
                    // finger that crosses the slot and moves on.
                    var started = card.GestureRecognizers.OfType<DragGestureRecognizer>().First().SendDragStarting(card);
                    var drop = slot.GestureRecognizers.OfType<DropGestureRecognizer>().First();
                    drop.SendDragOver(new DragEventArgs(started.Data));
                    drop.SendDragLeave(new DragEventArgs(started.Data));
                });
                // The slot's image is still the empty square, so only an actual drop places a
                // card.
                Assert.Equal("square.png", session.Screen.OnUi(() => ((FileImageSource)slot.Source).File));
            }
        }
    }
}
