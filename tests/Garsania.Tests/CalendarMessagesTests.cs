// The caregiver's calendar and unavailability, weekly availability, messages and agency polls, reached from Home_Page's tiles.
using System;
using System.Linq;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Server;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Care_Worker.Home.Views_Home;
using Garsania.Views.Care_Worker.Home.Views_Home.Views_Calendar;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Each test starts on Home_Page through FromHome and disposes its session with using. The
    /// tests that turn the network off turn it back on in a finally block, because Connectivity's
    /// setting outlasts the test.
    /// </summary>
    public class CalendarMessagesTests
    {
        // The saved caregiver, unlocked with her PIN, on Home_Page, after tapping one of its tiles (if given).
        static PhoneSession FromHome(string tile, Action prepare = null)
        {
            // The setup lambda runs SavedCaregiver before the optional prepare step, so prepare
            // sees the saved caregiver already in place.
            var session = new PhoneSession(() =>
            {
                PhoneSession.SavedCaregiver();
                prepare?.Invoke();
            });
            // Render is passed as the assert message, so a failure shows what was on screen.
            Assert.True(session.Screen.WaitFor("num1.png"), session.Screen.Render());
            foreach (var digit in new[] { "num1.png", "num2.png", "num3.png", "num4.png" })
            {
                session.Screen.Tap(digit);
            }
            // "Today's shifts" is the first page after unlocking. Home is tapped from there to
            // reach the tiles.
            Assert.True(session.Screen.WaitFor("Today's shifts"), session.Screen.Render());
            session.Screen.Tap("Home");
            Assert.True(session.Screen.WaitFor("Call agency"), session.Screen.Render());
            // With a null tile the session stays on Home. The offline calendar test relies on this
            // to seed local appointments before it opens Calendar.
            if (tile != null)
            {
                session.Screen.Tap(tile);
                session.Screen.Wait(2);
            }
            return session;
        }

        /// <summary>
        /// Walks the Calendar page's layout down to its SfSchedule: ContentPage content, then the
        /// AbsoluteLayout, then its first child Grid, then that Grid's second child. The walk runs
        /// on the UI thread through OnUi. Any change to this layout makes a cast throw.
        /// </summary>
        static ScheduleAppointment[] Entries(PhoneSession session)
        {
            return session.Screen.OnUi(() => ((SfSchedule)((Grid)((AbsoluteLayout)((ContentPage)session.CurrentPage).Content).Children[0]).Children[1]).DataSource.Cast<ScheduleAppointment>().ToArray());
        }

        /// <summary>
        /// Gives the date prefix of a calendar entry's text: the abbreviated weekday, the
        /// abbreviated month and the day without a leading zero, in the current culture.
        /// </summary>
        static string Day(PhoneSession session, int offset)
        {
            return session.Server.Store.StartDate.AddDays(offset).ToString("ddd MMM d");
        }

        [Fact]
        public void Calendar_ShiftsAndUnavailabilityColouredArrowsChangeMonthAndAShiftOpensItsDay()
        {
            using (var session = FromHome("Calendar"))
            {
                // An entry's text reads as "day, start - end" followed by the client.
                // Unavailability shows the agency name with a trailing "*".
                Assert.True(session.Screen.WaitFor(Day(session, 0) + ", 9:00 AM - 11:00 AM Robert Chen"));
                Assert.True(session.Screen.Find(Day(session, 0) + ", 10:00 PM - 11:30 PM Sunrise Home Care*"));
                var entries = Entries(session);
                // Shifts are coloured blue and unavailability grey.
                Assert.Equal(Color.Blue, entries.First(x => x.Subject.StartsWith("Robert Chen")).Color);
                Assert.Equal(Color.Gray, entries.First(x => x.Subject.Contains("*")).Color);

                // The next month has no entries, so an alert comes up and the current month's
                // shifts are cleared.
                session.Screen.Tap("right_arrow.png");
                Assert.Contains("No appointments found.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                Assert.False(session.Screen.Find("Robert Chen"));
                session.Screen.Tap("left_arrow.png");
                Assert.True(session.Screen.WaitFor("Robert Chen"));

                // Tapping a shift entry opens Shift_Summaries for that shift.
                session.Screen.Tap(Day(session, 0) + ", 9:00 AM - 11:00 AM Robert Chen");
                session.Screen.Wait(1);
                Assert.IsType<Shift_Summaries>(session.CurrentPage);
            }
        }

        /// <summary>
        /// This test checks that, with no network, the calendar is built from appointments stored
        /// on the phone.
        /// </summary>
        [Fact]
        public void Calendar_OfflineShowsTheStoredAppointments()
        {
            using (var session = FromHome(null))
            {
                var today = DateTime.Today.ToString("yyyy-MM-dd");
                // The two appointments are written to the local database from Do's async block
                // before the network is cut.
                session.Screen.Do(async () =>
                {
                    await DBConnection.DefaultManager.AddNewAppointment(new AppointmentInfo { AppointmentId = "301", CareClientName = "Robert Chen", ClientName = "Sunrise Home Care", FromDate = today, ToDate = today, StartTime = "09:00:00", EndTime = "11:00:00", Status = "Complete" });
                    // The Cancel status with CancelBy "Caregiver" should show red, next to the
                    // Complete appointment in green.
                    await DBConnection.DefaultManager.AddNewAppointment(new AppointmentInfo { AppointmentId = "302", CareClientName = "Helen Baker", ClientName = "Sunrise Home Care", FromDate = today, ToDate = today, StartTime = "13:00:00", EndTime = "15:00:00", Status = "Cancel", CancelBy = "Caregiver" });
                });
                session.Screen.Wait(1);
                // The network is cut only after Home has loaded, so the calendar is the first page
                // to meet the offline state.
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                try
                {
                    session.Screen.Tap("Calendar");
                    Assert.True(session.Screen.WaitFor("Helen Baker"));
                    // Ordering by StartTime puts the 09:00 Complete entry first (green) and the
                    // 13:00 cancelled entry second (red).
                    Assert.Equal(new[] { Color.Green, Color.Red }, Entries(session).Where(x => x.Subject.Contains("Robert Chen") || x.Subject.Contains("Helen Baker")).OrderBy(x => x.StartTime).Select(x => x.Color));
                }
                finally
                {
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                }
            }
        }

        [Fact]
        public void AddUnavailability_SavedAndShownThenAPeriodOverAShiftNamesItsClient()
        {
            using (var session = FromHome("Calendar"))
            {
                // The period is placed three days after the store's start date, which matches
                // startDayOffset 3 below.
                var day = session.Server.Store.StartDate.AddDays(3);
                session.Screen.Tap("add_blue.png");
                session.Screen.Answer("Add unavailability");
                var today = "(" + DateTime.Today.ToString("yyyy-MM-dd") + ")";
                // The pickers are found by the value they show. Once the start date is changed,
                // the same "(today)" label finds the end date picker. In the same way, the second
                // "(00:00)" finds the end time.
                session.Screen.Date(today, day.ToString("yyyy-MM-dd"));
                session.Screen.Time("(00:00)", "15:00");
                session.Screen.Date(today, day.ToString("yyyy-MM-dd"));
                session.Screen.Time("(00:00)", "18:00");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Unavailability added successfully."));
                session.Screen.Answer("OK");
                Assert.True(session.Screen.Find(day.ToString("ddd MMM d") + ", 3:00 PM - 6:00 PM Sunrise Home Care*"));
                // The server keeps the day as an offset from its start date, and the times as
                // "HH:mm".
                Assert.Contains(session.Server.Store.Collection("calendarUnavailability"), x => (int)x["startDayOffset"] == 3 && (string)x["start"] == "15:00" && (string)x["end"] == "18:00");

                session.Screen.Tap("add_blue.png");
                session.Screen.Answer("Add unavailability");
                // Both date pickers now show the first period's day. They are moved back two days,
                // to the day after the start date, which holds George Miller's shift.
                session.Screen.Date("(" + day.ToString("yyyy-MM-dd") + ")", day.AddDays(-2).ToString("yyyy-MM-dd"));
                session.Screen.Date("(" + day.ToString("yyyy-MM-dd") + ")", day.AddDays(-2).ToString("yyyy-MM-dd"));
                session.Screen.Tap("Mark whole day");
                session.Screen.Tap("Save");
                // The whole-day period over that shift is answered with a message naming its
                // client.
                Assert.True(session.Screen.WaitFor("You have a shift with George Miller"));
                Assert.Equal(3, session.Server.Store.Collection("calendarUnavailability").Count);
            }
        }

        [Fact]
        public void AddUnavailability_WholeDayTickedOnAnEarlierCalendarKeepsThePickedTimes()
        {
            using (var session = FromHome("Calendar"))
            {
                session.Screen.Tap("add_blue.png");
                session.Screen.Answer("Add unavailability");
                // Whole day is ticked on a calendar that is then left. The new sheet must still
                // save the times picked on it.
                session.Screen.Tap("Mark whole day");
                session.Screen.Back();
                session.Screen.Wait(1);
                session.Screen.Tap("Calendar");
                session.Screen.Wait(2);
                session.Screen.Tap("add_blue.png");
                session.Screen.Answer("Add unavailability");
                var today = "(" + DateTime.Today.ToString("yyyy-MM-dd") + ")";
                var day = session.Server.Store.StartDate.AddDays(3).ToString("yyyy-MM-dd");
                session.Screen.Date(today, day);
                session.Screen.Time("(00:00)", "15:00");
                session.Screen.Date(today, day);
                session.Screen.Time("(00:00)", "18:00");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Unavailability added successfully."));
                Assert.Contains(session.Server.Store.Collection("calendarUnavailability"), x => (string)x["start"] == "15:00" && (string)x["end"] == "18:00");
            }
        }

        [Fact]
        public void AddUnavailability_ServerUnreachedUncoversTheCalendarAndSaveWorksAgain()
        {
            using (var session = FromHome("Calendar"))
            {
                session.Screen.Tap("add_blue.png");
                session.Screen.Answer("Add unavailability");
                // Stopping the server makes the Save fail to reach it.
                session.Server.Stop();
                session.Screen.Tap("Save");
                session.Screen.Wait(2);
                // After the failure, the loading overlay must be gone.
                Assert.False(session.Screen.Find("Loading..."));
                session.Screen.Tap("add_blue.png");
                session.Screen.Answer("Add unavailability");
                // A new sheet's Save must be enabled again after the failed one.
                Assert.True(session.Screen.Item("Save").IsEnabled);
            }
        }

        [Fact]
        public void UnavailabilityDetails_AGreyEntryOpensItsDayAndAFuturePeriodIsDeleted()
        {
            using (var session = FromHome("Calendar"))
            {
                // This is the grey unavailability entry the store places the day after its start
                // date.
                session.Screen.Tap(Day(session, 1) + ", 2:00 PM - 6:00 PM Sunrise Home Care*");
                Assert.True(session.Screen.WaitFor("From02:00 PM"));
                Assert.IsType<Unavailibility_Details>(session.CurrentPage);
                // The details page shows the day as "DayOfWeek, yyyy-MM-dd".
                Assert.True(session.Screen.Find(session.Server.Store.StartDate.AddDays(1).DayOfWeek + ", " + session.Server.Store.StartDate.AddDays(1).ToString("yyyy-MM-dd")));
                session.Screen.Tap("delete.png");
                Assert.True(session.Screen.WaitFor("Unavailability deleted successfully."));
                session.Screen.Answer("OK");
                // After the delete, the app returns to the calendar. The period with id 602 is
                // gone from the server and from the entries.
                Assert.IsType<Calendar_Page>(session.CurrentPage);
                Assert.DoesNotContain(session.Server.Store.Collection("calendarUnavailability"), x => (string)x["id"] == "602");
                Assert.False(session.Screen.Find(Day(session, 1) + ", 2:00 PM - 6:00 PM Sunrise Home Care*"));
            }
        }

        // Calendar's "+" sheet → Availability → the first agency.
        static PhoneSession OnAvailability()
        {
            var session = FromHome("Calendar");
            session.Screen.Tap("add_blue.png");
            session.Screen.Answer("Availability");
            // Both agencies are listed. The first agency, Sunrise Home Care, is picked.
            Assert.True(session.Screen.WaitFor("Harbor Care Services"));
            session.Screen.Tap("Sunrise Home Care");
            // The 09:00 to 15:00 period shows that Sunrise's week has loaded.
            Assert.True(session.Screen.WaitFor("From 09:00 AM To 03:00 PM"));
            return session;
        }

        [Fact]
        public void WeeklyAvailability_AnAgencysDaysListedAndADayDeletedAfterConfirming()
        {
            using (var session = OnAvailability())
            {
                Assert.True(session.Screen.Find("From 08:00 AM To 12:00 PM"));
                Assert.True(session.Screen.Find("From 01:00 PM To 05:00 PM"));
                session.Screen.Tap("trash.png");
                // Cancelling the confirmation deletes nothing, so the server still holds three
                // records.
                session.Screen.Answer("Cancel");
                Assert.Equal(3, session.Server.Store.Collection("calendarAvailability").Count);
                session.Screen.Tap("trash.png");
                // Confirming deletes Monday. The records go from three to one, and only Wednesday
                // is left.
                session.Screen.Answer("OK");
                Assert.True(session.Screen.WaitFor("Availability deleted successfully."));
                session.Screen.Answer("OK");
                Assert.False(session.Screen.Find("Monday"));
                Assert.Equal(new[] { "Wednesday" }, session.Server.Store.Collection("calendarAvailability").Select(x => (string)x["day"]));
            }
        }

        [Fact]
        public void AddAvailability_AnOverlappingDayIsRefusedAndTheOthersSaved()
        {
            using (var session = OnAvailability())
            {
                session.Screen.Tap("Add availability");
                // Monday is free from 18:00, and clashes once the times move to 10:00.
                session.Screen.Time("(00:00)", "18:00");
                session.Screen.Time("(23:59)", "19:00");
                // Ticking a day while the times are free raises no alert.
                session.Screen.Check("8");
                Assert.Null(session.Screen.OpenDialog);
                // The start picker now shows 18:00 and the end picker 19:00, so those values are
                // used to find them again.
                session.Screen.Time("(18:00)", "10:00");
                session.Screen.Time("(19:00)", "11:00");
                session.Screen.Check("10");
                session.Screen.Check("14");
                session.Screen.Tap("Save");
                Assert.True(session.Screen.WaitFor("Availability added successfully."));
                session.Screen.Answer("OK");
                // The success alert for the saved days comes first. The refusal of the clashing
                // Monday follows it.
                Assert.Contains("Availability for this day has already been added.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                Assert.True(session.Screen.WaitFor("Thursday"));
                // Only the new periods start at "10:00:00". They are Tuesday and Thursday, in that
                // order.
                var added = session.Server.Store.Collection("calendarAvailability").Where(x => (string)x["startTime"] == "10:00:00").Select(x => (string)x["day"]);
                Assert.Equal(new[] { "Tuesday", "Thursday" }, added);
            }
        }

        /// <summary>
        /// Returns null once the message is deleted from the store. SingleOrDefault throws if two
        /// messages share the id.
        /// </summary>
        static Message Stored(PhoneSession session, int id)
        {
            return session.Server.Store.Messages.SingleOrDefault(x => x.Id == id);
        }

        [Fact]
        public void Inbox_AnUnreadMessageIsMarkedReadAndOpensWithItsAttachmentsAndSelectedOnesAreDeleted()
        {
            using (var session = FromHome("Messages"))
            {
                Assert.True(session.Screen.WaitFor("Harbor Care Services | Weekend cover"));
                // Before any message is opened, the badge counts one unread message.
                Assert.Equal(1, Settings.messageBadge);
                session.Screen.Tap("Helen Baker");
                Assert.True(session.Screen.WaitFor("View attachment 2"));
                Assert.True(session.Screen.Find("Please remind Helen to take her afternoon medication today."));
                // Opening the unread message 403 marks it read on the server and brings the badge
                // down to 0.
                Assert.True(Stored(session, 403).IsRead);
                Assert.Equal(0, Settings.messageBadge);
                session.Screen.Back();
                session.Screen.Wait(2);

                // Helen Baker (Sunrise), Weekend cover (Harbor) and Welcome (Sunrise) picked, Welcome put back.
                session.Screen.Tap("msg_logo.png");
                session.Screen.Tap("msg_logo.png");
                session.Screen.Tap("msg_logo.png");
                // The last image's Number is used as the tap target, which unpicks the Welcome
                // message.
                session.Screen.Tap(session.Screen.Items().Last(x => x.Kind == "image").Number.ToString());
                session.Screen.Tap("Delete");
                Assert.True(session.Screen.WaitFor("Messages deleted successfully."));
                session.Screen.Answer("OK");
                // Messages 403 and 404 are deleted. The unpicked 401 stays and is still listed as
                // Welcome.
                Assert.Null(Stored(session, 403));
                Assert.Null(Stored(session, 404));
                Assert.NotNull(Stored(session, 401));
                Assert.True(session.Screen.WaitFor("Sunrise Home Care | Welcome"));
                Assert.False(session.Screen.Find("Weekend cover"));
            }
        }

        [Fact]
        public void Outbox_SentMessagesOpenWithTheirAttachmentAndOneIsDeleted()
        {
            using (var session = FromHome("Messages"))
            {
                session.Screen.Tap("Outbox");
                Assert.True(session.Screen.WaitFor("Harbor Care Services | Saturday"));
                session.Screen.Tap("Re: Welcome");
                Assert.True(session.Screen.WaitFor("View attachment"));
                // The attachment label carries the attachment's address in its StyleId.
                Assert.Equal("https://mediastorage.example/media/week-schedule.png", ((Label)session.Screen.Item("View attachment").Target).StyleId);
                session.Screen.Back();
                session.Screen.Wait(2);
                // One tap on msg_logo.png picks the first row, the Saturday message 405.
                session.Screen.Tap("msg_logo.png");
                session.Screen.Tap("Delete");
                Assert.True(session.Screen.WaitFor("Messages deleted successfully."));
                session.Screen.Answer("OK");
                Assert.Null(Stored(session, 405));
                Assert.True(session.Screen.WaitFor("Sunrise Home Care | Re: Welcome"));
                Assert.False(session.Screen.Find("Saturday"));

                // Deleting the last one leaves an empty outbox, with no failure alert.
                session.Screen.Tap("msg_logo.png");
                session.Screen.Tap("Delete");
                Assert.True(session.Screen.WaitFor("Messages deleted successfully."));
                session.Screen.Answer("OK");
                session.Screen.Wait(2);
                // No alert may follow the success message.
                Assert.Null(session.Screen.OpenDialog);
                Assert.False(session.Screen.Find("Re: Welcome"));
            }
        }

        [Fact]
        public void Compose_ANewMessageGoesToTheOutboxTabAndAReplyToItsAgencyGoesBack()
        {
            using (var session = FromHome("Messages"))
            {
                session.Screen.Tap("Compose");
                session.Screen.Pick("Select agency", "Harbor Office");
                session.Screen.Tap("Send");
                // Send checks the subject before the message body, so the empty subject is
                // reported first.
                Assert.Contains("Please enter a subject.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                session.Screen.Type("Subject", "Parking");
                session.Screen.Tap("Send");
                Assert.Contains("Please enter a message.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                session.Screen.Type("Type your message here", "Where do I park on Saturday?");
                session.Screen.Tap("Send");
                Assert.True(session.Screen.WaitFor("Message sent successfully."));
                session.Screen.Answer("OK");
                Assert.True(session.Screen.WaitFor("Harbor Care Services | Parking"));
                // The new message goes from caregiver 11 to agency 2, which the picker lists as
                // Harbor Office.
                Assert.Contains(session.Server.Store.Messages, x => x.Subject == "Parking" && x.FromType == "caregiver" && x.FromId == 11 && x.ToType == "agency" && x.ToId == 2);

                session.Screen.Tap("Inbox");
                session.Screen.Tap("Welcome");
                // Reply fills in the sender's office and prefixes the subject with "RE: ".
                session.Screen.Tap("Reply");
                Assert.True(session.Screen.WaitFor("Select agency = Sunrise Office"));
                session.Screen.Type("Type your message here", "Thanks again.");
                session.Screen.Tap("Send");
                Assert.True(session.Screen.WaitFor("Message sent successfully."));
                session.Screen.Answer("OK");
                // After sending the reply, the app stays on Inbox_Details.
                Assert.IsType<Views.Care_Worker.Home.Views_Home.Messages.Inbox_Details>(session.CurrentPage);
                Assert.Contains(session.Server.Store.Messages, x => x.Subject == "RE: Welcome" && x.Body == "Thanks again." && x.ToType == "agency" && x.ToId == 1);
            }
        }

        [Fact]
        public void Compose_ARefusedMessageKeepsWhatWasTyped()
        {
            using (var session = FromHome("Messages"))
            {
                session.Screen.Tap("Compose");
                session.Screen.Pick("Select agency", "Harbor Office");
                // A subject of blanks passes the page's check; the server refuses it.
                session.Screen.Type("Subject", "  ");
                session.Screen.Type("Type your message here", "Where do I park on Saturday?");
                session.Screen.Tap("Send");
                Assert.True(session.Screen.WaitFor("Unable to send the message."), session.Screen.Render());
                session.Screen.Answer("OK");
                // After the server's refusal, the typed message is still on screen.
                Assert.True(session.Screen.Find("Where do I park on Saturday?"));
            }
        }

        [Fact]
        public void Polls_TheAgencysOpenQuestionsAndAnAnsweredOptionShowsItsCheckMark()
        {
            using (var session = FromHome("Messages"))
            {
                session.Screen.Tap("Poll");
                Assert.True(session.Screen.WaitFor("Would you take weekend shifts?"));
                // Answering Thursday makes that option no longer tappable, while the options left,
                // such as Yes, stay tappable.
                session.Screen.Tap("Thursday");
                Assert.True(session.Screen.WaitFor("Thursday"));
                Assert.False(session.Screen.Item("Thursday").CanTap);
                Assert.True(session.Screen.Item("Yes").CanTap);
                // The check mark is searched for by its image file among every element below the
                // page.
                Assert.True(session.Screen.OnUi(() => Descendants(session.CurrentPage).OfType<Image>().Any(x => x.Source is FileImageSource file && file.File == "check_poll.png")));
                // The answer is stored under uuid "11-1" with option 712.
                Assert.Contains(session.Server.Store.Collection("agencyPollAnswers"), x => (string)x["uuid"] == "11-1" && (string)x["optionId"] == "712");

                // Picking the other agency lists its polls and drops Sunrise's.
                session.Screen.Pick("Select agency", "Harbor Care Services");
                Assert.True(session.Screen.WaitFor("Do you need a parking permit?"));
                Assert.False(session.Screen.Find("Which training day suits you?"));
            }
        }

        [Fact]
        public void Polls_NoAgencyAlertsAndUncoversThePage()
        {
            using (var session = FromHome("Messages"))
            {
                // With its agency links removed and AgencyId set to 0, caregiver 11 has no agency,
                // so opening Poll finds nothing to load.
                session.Server.Store.Collection("homeAgencyLinks").RemoveAll(x => (int)x["caregiverId"] == 11);
                session.Server.Store.Caregivers.Single(x => x.Id == 11).AgencyId = 0;
                session.Screen.Tap("Poll");
                Assert.True(session.Screen.WaitFor("No resources found."));
                session.Screen.Answer("OK");
                // The loading overlay must be gone after the alert.
                Assert.False(session.Screen.Find("Loading..."));
            }
        }

        [Fact]
        public void Polls_OpenedOfflineAlertsAndUncoversThePage()
        {
            using (var session = FromHome("Messages"))
            {
                // The network is cut before Poll opens, so the page's first load meets the offline
                // state.
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                try
                {
                    session.Screen.Tap("Poll");
                    Assert.True(session.Screen.WaitFor("Please check your internet connection"));
                    session.Screen.Answer("Ok");
                    Assert.False(session.Screen.Find("Loading..."));
                }
                finally
                {
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                }
            }
        }

        [Fact]
        public void Polls_OfflineAgencyChangeAlertsAndUncoversThePage()
        {
            using (var session = FromHome("Messages"))
            {
                session.Screen.Tap("Poll");
                Assert.True(session.Screen.WaitFor("Would you take weekend shifts?"));
                // The network is cut only after the first agency's polls have loaded, so the check
                // covers the agency change alone.
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                try
                {
                    session.Screen.Pick("Select agency", "Harbor Care Services");
                    Assert.Contains("internet", session.Screen.OpenDialog);
                    session.Screen.Answer("OK");
                    Assert.False(session.Screen.Find("Loading..."));
                }
                finally
                {
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                }
            }
        }

        [Fact]
        public void Polls_ServerUnreachedAlertsOnAgencyChangeAndOnReopening()
        {
            using (var session = FromHome("Messages"))
            {
                session.Screen.Tap("Poll");
                Assert.True(session.Screen.WaitFor("Would you take weekend shifts?"));
                // The server is stopped after the polls have loaded, so the agency change is the
                // first request that fails.
                session.Server.Stop();
                session.Screen.Pick("Select agency", "Harbor Care Services");
                Assert.True(session.Screen.WaitFor("The server is not responding."));
                session.Screen.Answer("OK");
                Assert.False(session.Screen.Find("Loading..."));
                // Going to Compose and back to Poll loads the page again and must raise the same
                // alert.
                session.Screen.Tap("Compose");
                session.Screen.Tap("Poll");
                Assert.True(session.Screen.WaitFor("The server is not responding."));
            }
        }

        /// <summary>
        /// Walks the logical tree depth-first, yielding each child before the children below it,
        /// through recursion over LogicalChildren.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Element> Descendants(Element element)
        {
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (Element below in Descendants(child))
                {
                    yield return below;
                }
            }
        }
    }
}
