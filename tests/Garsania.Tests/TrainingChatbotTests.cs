// Training and chatbot: how-to videos, Caregiver Academy and its quizzes, Covid-19 training, the support chatbot and its rating.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Garsania.Models.ResponseJSON;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.OnBoarding;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Each test opens a page on a saved caregiver session and checks text, dialogs and the records
    /// in the server store.
    /// </summary>
    public class TrainingChatbotTests
    {
        // The saved caregiver's app with a page set as MainPage, the way the Home toolbar item sets it.
        // store: a change to the server's records before the page is shown.
        static PhoneSession Open(Func<Page> page, Action<Server.Store> store = null)
        {
            var session = new PhoneSession(PhoneSession.SavedCaregiver);
            // The store is changed before any waiting, so the change is in place before the page
            // loads its data.
            store?.Invoke(session.Server.Store);
            session.Screen.Wait(3);
            // Do runs the swap on the UI thread; the second wait lets the new page load.
            session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(page()));
            session.Screen.Wait(2);
            return session;
        }

        // What the phone printed (the browser it opened) while the action ran.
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
                // The console is restored in finally even when the action throws.
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        // The Caregiver Academy tab of the home page's training tabs, with Sunrise Home Care's categories shown.
        static PhoneSession Academy(Action<Server.Store> store = null)
        {
            var session = Open(() => new TrainingHomeTabs("fromHomePage"), store);
            session.Screen.Tap("Caregiver Academy");
            return session;
        }

        // The quiz questions that the open LearningQuizNVideosView shows.
        static List<Quiz_GetQLists> Questions(PhoneSession session)
        {
            // The carousel's ItemsSource is read on the UI thread. ToList copies only the
            // references, so a question taken from the list still shows colour changes the page
            // makes later.
            return session.Screen.OnUi(() => ((IEnumerable<Quiz_GetQLists>)session.CurrentPage.FindByName<CarouselView>("quizCarouselView").ItemsSource).ToList());
        }

        [Fact]
        public void LearnApp_ShowsTopicTilesAndATileOpensItsVideo()
        {
            using (var session = Open(() => new Home_Page()))
            {
                session.Screen.Tap("App training");
                session.Screen.Tap("App training");
                Assert.True(session.Screen.WaitFor("Messaging your agency"));
                Assert.True(session.Screen.Find("Clocking in and out"));

                // Tapping a topic opens a browser, and the printed address must carry uuid 11 and
                // that topic's video id.
                var printed = Printed(() => session.Screen.Tap("Messaging your agency"));
                Assert.Contains("browser opens https://videos.example/apps/view/video/dynamic-player?uuid=11&videoId=82", printed);
            }
        }

        [Fact]
        public void Academy_ShowsEachAgencysCategoriesHoursAndOnPremisesTrainings()
        {
            using (var session = Academy())
            {
                Assert.True(session.Screen.WaitFor("Medication reminders"));
                Assert.True(session.Screen.Find("Infection control"));
                // Besides the category names, the academy shows a date, an hour count and the
                // period of an on-premises training.
                Assert.True(session.Screen.Find("11-20-2026"));
                Assert.True(session.Screen.Find("1 Hour"));
                Assert.True(session.Screen.Find("Starts from 01-01-2026 To 12-31-2026"));
                Assert.True(session.Screen.Find("CPR and first aid"));
                Assert.True(session.Screen.Find("0.75 Hours"));

                // Picking the other agency replaces the list, so the first agency's categories and
                // trainings disappear.
                session.Screen.Pick("Select agency", "Harbor Care Services");
                Assert.True(session.Screen.WaitFor("Safe lifting"));
                Assert.False(session.Screen.Find("Fall prevention"));
                Assert.False(session.Screen.Find("CPR and first aid"));
            }
        }

        [Fact]
        public void Academy_WithoutAnAgencyLinkSaysNoResources()
        {
            // Clearing homeAgencyLinks removes every agency link before the page loads.
            using (var session = Academy(store => store.Collection("homeAgencyLinks").Clear()))
            {
                Assert.True(session.Screen.WaitFor("No resources found. Your agency is not connected with LormeTor"));
            }
        }

        [Fact]
        public void Quiz_MarksTheTappedWrongOptionAndSavesTheRightAnswer()
        {
            using (var session = Academy())
            {
                session.Screen.Tap("Infection control");
                Assert.True(session.Screen.WaitFor("Videos"));
                // Opening the video comes before the quiz, as the locked-quiz test shows it must.
                Assert.Contains("browser opens https://web.example/video-player/video?uuid=11-1&videoId=91", Printed(() => session.Screen.Tap("Videos")));
                session.Screen.Tap("Quiz");
                Assert.True(session.Screen.WaitFor("How long should you wash your hands?"));

                session.Screen.Tap("5 seconds");
                Assert.Contains("Wrong answer", session.Screen.OpenDialog);
                // The same question object is checked after both answers.
                var question = Questions(session)[0];
                // The tapped wrong option gets a #ff6353 frame, and the other frame stays
                // transparent.
                Assert.Equal(Color.FromHex("#ff6353"), question.BgFrame1);
                Assert.Equal(Color.Transparent, question.BgFrame2);
                session.Screen.Answer("OK");

                session.Screen.Tap("At least 20 seconds");
                Assert.Contains("Well done, this is correct", session.Screen.OpenDialog);
                // After the right answer, the same object's second frame becomes #1b66f6.
                Assert.Equal(Color.FromHex("#1b66f6"), question.BgFrame2);
                session.Screen.Answer("OK");
                var store = session.Server.Store;
                // The right answer is saved to trainingQuizAnswers, while trainingQuizLogs keeps
                // every tapped option in order, including the wrong one.
                Assert.Contains(store.Collection("trainingQuizAnswers"), x => (string)x["questionId"] == "911" && (string)x["uuid"] == "11-1");
                Assert.Equal(new[] { "5 seconds", "At least 20 seconds" }, store.Collection("trainingQuizLogs").Where(x => (string)x["quizQuestionId"] == "911").Select(x => (string)x["option"]));
            }
        }

        [Fact]
        public void Quiz_ARightAnswerThatIsNotSavedStaysOnItsQuestion()
        {
            using (var session = Academy())
            {
                session.Screen.Tap("Infection control");
                Assert.True(session.Screen.WaitFor("Videos"));
                Printed(() => session.Screen.Tap("Videos"));
                session.Screen.Tap("Quiz");
                Assert.True(session.Screen.WaitFor("How long should you wash your hands?"));
                // The server is stopped after the question has loaded, so saving the right answer
                // fails.
                session.Server.Stop();

                session.Screen.Tap("At least 20 seconds");
                Assert.Contains("Data not saved", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                // The carousel stays at position 0 because it only moves on after an answer is
                // saved.
                Assert.Equal(0, session.Screen.OnUi(() => session.CurrentPage.FindByName<CarouselView>("quizCarouselView").Position));
            }
        }

        [Fact]
        public void Quiz_StaysLockedUntilTheVideoIsWatched()
        {
            using (var session = Academy())
            {
                session.Screen.Tap("Medication reminders");
                Assert.True(session.Screen.WaitFor("Videos"));
                // The video is never opened, so tapping Quiz shows the lock message.
                session.Screen.Wait(1);
                session.Screen.Tap("Quiz");
                Assert.Contains("Please complete the training video first", session.Screen.OpenDialog);
            }
        }

        [Fact]
        public void Covid19_ShowsTheTopicAndOnlyItsQuizAnswers()
        {
            using (var session = Open(() => new Home_Page()))
            {
                session.Screen.Tap("App training");
                Assert.True(session.Screen.WaitFor("COVID-19 SAFETY"));
                session.Screen.Tap("quiz_training.png");

                Assert.True(session.Screen.WaitFor("Video Name: Wearing a mask"));
                Assert.True(session.Screen.Find("Your Answer: Once a week"));
                Assert.True(session.Screen.Find("Video Name: Cleaning surfaces"));
                // Only this topic's answers are listed, not answers from other videos.
                Assert.False(session.Screen.Find("Clocking in at a visit"));
            }
        }

        [Fact]
        public void ChatBot_AnswersFromItsListAndRecordsEachPair()
        {
            using (var session = Open(() => new Home_Page()))
            {
                session.Screen.Tap("Chat");
                // This Send has an empty box, and only the two typed questions end up recorded.
                session.Screen.Tap("Send");
                session.Screen.Type("Type a message", "How do I clock in for my shift?");
                session.Screen.Tap("Send");
                Assert.True(session.Screen.WaitFor("Team GarsaNia: Open today's shift and tap Clock in"));
                session.Screen.Type("Type a message", "What is the weather tomorrow?");
                session.Screen.Tap("Send");
                Assert.True(session.Screen.WaitFor("Team GarsaNia: Sorry, I have no answer to that question."));

                var records = session.Server.Store.Collection("chatbotRecords");
                // Questions are recorded in the order they were asked, and each record carries the
                // user's uuid.
                Assert.Equal(new[] { "How do I clock in for my shift?", "What is the weather tomorrow?" }, records.Select(x => (string)x["question"]));
                Assert.All(records, x => Assert.Equal("11", (string)x["uuid"]));
            }
        }

        [Fact]
        public void ChatBot_RatingIsSavedAndThanked()
        {
            using (var session = Open(() => new Home_Page()))
            {
                session.Screen.Tap("Chat");
                session.Screen.Type("Type a message", "How do I change my passcode?");
                session.Screen.Tap("Send");
                // The thumbs-up image appears only once an answer is shown.
                Assert.True(session.Screen.WaitFor("thumbs_up_.png"));
                session.Screen.Tap("thumbs_up_.png");
                session.Screen.Type("Start writing", "Clear and quick");
                session.Screen.Tap("Submit");

                Assert.Contains("Thanks for your feedback!", session.Screen.OpenDialog);
                var rating = Assert.Single(session.Server.Store.Collection("chatbotRatings"));
                // A thumbs up is saved as rating 5, together with the typed notes.
                Assert.Equal(5, (int)rating["rating"]);
                Assert.Equal("Clear and quick", (string)rating["notes"]);
            }
        }

        [Fact]
        public void ChatBot_GivesUpAfterOneRetryWhileTheServiceFails()
        {
            // Clearing chatbotQA before the page opens makes the chatbot service fail.
            using (var session = Open(() => new Home_Page(), store => store.Collection("chatbotQA").Clear()))
            {
                session.Screen.Tap("Chat");
                session.Screen.Type("Type a message", "How do I clock in?");
                session.Screen.Tap("Send");

                // The app gives up once the editor is back to empty. The question shows once on
                // screen, and nothing is recorded.
                Assert.True(session.Screen.WaitFor("editor: \"\" placeholder \"Type a message\"", 5));
                Assert.Single(session.Screen.Items(), x => x.Text.Contains("How do I clock in?"));
                Assert.Empty(session.Server.Store.Collection("chatbotRecords"));
            }
        }
    }
}
