// Jobs of the care receiver: invoices, payment and invoice PDF, messages, feedback and more.
using System.IO;
using System.Linq;
using Garsania.LocalDB;
using Garsania.Phone;
using Garsania.Views.Care_Cruiser.Home;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Each test builds its own PhoneSession through Home and disposes it in a using block. Checks
    /// run against both the rendered screen and the server's store, so a passing test shows the
    /// app's request actually reached the server.
    /// </summary>
    public class CareReceiverInvoicesTests
    {
        // The seed's care receiver, past his PIN page, on his home with the Sunrise Home Care
        // connection (client 101, second by company name) chosen.
        static PhoneSession Home()
        {
            // The setup delegate stores the saved care receiver and picks the connection before
            // the app starts. It also clears the static Cruiser_Home.agencyData list, so agency
            // rows left there by an earlier test in the same process don't appear on this test's
            // home page.
            var session = new PhoneSession(() =>
            {
                PhoneSession.SavedCareReceiver();
                // Settings is static and shared across tests, so every setup must set the index
                // again. CareReceiverTests.Home sets 0, and this class sets 1.
                Settings.indexOfClient = 1;
                Cruiser_Home.agencyData.Clear();
            });
            // Lets startup run first. The page assigned next then replaces whatever startup
            // showed.
            session.Screen.Wait(4);
            // As the PIN page does once the PIN is right.
            session.Screen.Do(() => Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new Cruiser_Home()));
            // Passing Render() as the failure message dumps the whole screen, so a failed wait
            // shows what was actually displayed.
            Assert.True(session.Screen.WaitFor("Sunrise Home Care"), session.Screen.Render());
            return session;
        }

        [Fact]
        public void Invoices_ShowPeriodAmountStatusAndPayNowOnOpenOnes()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Invoices");

                // The totals label is matched as one exact string, including its four spaces. Any
                // change to that label's spacing or format fails here.
                Assert.True(session.Screen.WaitFor("Total: $90.00    Due: $30.00"));
                Assert.True(session.Screen.Find("PENDING") && session.Screen.Find("PARTIAL") && session.Screen.Find("COMPLETE"));
                // The seed has one invoice per status, so the counts read as: Pay Now only on the
                // two open ones (PENDING and PARTIAL), and PDF on all three.
                Assert.Equal(2, session.Screen.Items().Count(x => x.Text == "Pay Now"));
                Assert.Equal(3, session.Screen.Items().Count(x => x.Text == "PDF"));
            }
        }

        [Fact]
        public void PayNow_OpensTheGatewayWhichAnswersUnpaid()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Invoices");
                Assert.True(session.Screen.WaitFor("PENDING"));
                // Tap hits the first Pay Now on the screen. The amount in the link and the store
                // lookup below show that it belongs to the pending invoice 503.
                session.Screen.Tap("Pay Now");

                // The gateway link carries the account type, the agency's email and the amount due
                // as query parameters, and 60.00 is the amount for this invoice.
                Assert.True(session.Screen.WaitFor("Payment.php?accountType=moto&agencyEmail=office@sunrisehomecare.example&transactionAmount=60.00"));
                var url = session.Screen.Items().First(x => x.Text.Contains("Payment.php")).Text;
                // The item's text has a label in front of the link, so Substring from the first
                // "http" leaves only the URL. If no "http" were present, IndexOf would give -1 and
                // Substring would throw. Result blocks the test thread until the page arrives.
                var page = new System.Net.Http.HttpClient().GetStringAsync(url.Substring(url.IndexOf("http"))).Result;
                Assert.Contains("INV-0503 is unpaid (Pending)", page);
                // Opening the gateway page only reports the invoice's status. The stored
                // paymentStatus must still be Pending afterwards.
                Assert.Equal("Pending", (string)session.Server.Store.Collection("careReceiverInvoices").First(x => (string)x["invoiceId"] == "503")["paymentStatus"]);
            }
        }

        [Fact]
        public void InvoicePdf_HoldsTheInvoiceLinesAndOnlyItsOwnActivities()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Invoices");
                Assert.True(session.Screen.WaitFor("COMPLETE"));
                // Every PDF is written to this one fixed file, so each tap overwrites the last.
                // The file is therefore read right after each tap.
                var pdf = Path.Combine(PhoneSettings.DataFolder, "files", "Output.pdf");

                // Several items share the text "PDF", so the tap goes by item number. The last
                // button makes the INV-0501 PDF and the first makes INV-0503. The variable names
                // follow the order of reading, not the button's position.
                session.Screen.Tap(session.Screen.Items().Where(x => x.Text == "PDF").Last().Number.ToString());
                // Gives the app time to finish writing the file. Reading earlier could return the
                // previous invoice's PDF.
                session.Screen.Wait(3);
                var first = File.ReadAllText(pdf);
                session.Screen.Tap(session.Screen.Items().Where(x => x.Text == "PDF").First().Number.ToString());
                session.Screen.Wait(3);
                var last = File.ReadAllText(pdf);

                Assert.Contains("INV-0501", first);
                Assert.Contains("Bathing, Medication reminder", first);
                Assert.Contains("INV-0503", last);
                Assert.Contains("Light housekeeping", last);
                // Bathing belongs only to invoice 501's activities. Its absence from 503's PDF
                // shows that the activities are filtered per invoice, not taken from the whole
                // client.
                Assert.DoesNotContain("Bathing", last);
                // The agency's street and its city, state and zip, beside the client's own.
                Assert.Contains("(14 Oak Street ,    Sunrise Home Care)", first);
                // Both lines are matched with their exact spacing and separators, so any change to
                // the PDF's address layout breaks these asserts.
                Assert.Contains("(Springfield, IL, 62701    200 Maple Avenue, )", first);
            }
        }

        [Fact]
        public void InvoicePdf_AnExpiredSessionSignsOutWithoutMakingThePdf()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Invoices");
                Assert.True(session.Screen.WaitFor("COMPLETE"));
                var pdf = Path.Combine(PhoneSettings.DataFolder, "files", "Output.pdf");
                // A PDF left behind by an earlier test would make the final File.Exists check fail
                // even though no PDF was made, so it is removed first.
                if (File.Exists(pdf))
                {
                    File.Delete(pdf);
                }
                var store = session.Server.Store;
                // Removing the care receiver's session token from the server store makes the next
                // authenticated request answer as an expired session. The Write wrapper applies
                // the change to the store.
                store.Write(() => store.Collection("startSessions").RemoveAll(x => (string)x["token"] == "session-carereceiver-21"));

                // The PDF tap is the first authenticated request after the token is gone, so the
                // expired-session dialog comes from it.
                session.Screen.Tap("PDF");
                Assert.Contains("Your session is expired", session.Screen.OpenDialog);
                session.Screen.Answer("Ok");
                // Gives the sign-out after Ok time to finish before checking that no file was
                // written.
                session.Screen.Wait(3);
                Assert.False(File.Exists(pdf));
            }
        }
        // Taps the item on the row of the screen that shows this text (a row's own tappable view).
        static void TapInRow(PhoneSession session, string rowText, string kind)
        {
            // Takes a snapshot of the screen's items in display order. Position in this list is
            // what ties a control to its row.
            var items = session.Screen.Items().ToList();
            // FindIndex returns the first row whose text contains rowText. With no match it
            // returns -1, and the search below then starts from item 0.
            var row = items.FindIndex(x => x.Kind == "row" && x.Text.Contains(rowText));
            // Takes the first item of the wanted kind after the row. If the row has none, this is
            // the next row's item, and if no such item exists anywhere after the row, First
            // throws.
            session.Screen.Tap(items.Skip(row + 1).First(x => x.Kind == kind).Number.ToString());
        }

        [Fact]
        public void Inbox_UnreadMessageIsMarkedReadAndShowsAttachments()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Messages");
                Assert.True(session.Screen.WaitFor("Visit notes"));
                // Opening the unread message is the step expected to mark it as read on the
                // server.
                session.Screen.Tap("March invoice");

                Assert.True(session.Screen.WaitFor("View attachment 2"));
                Assert.True(session.Screen.Find("Your invoice for the first weeks of care is ready in the app."));
                // Read state is checked in the server store rather than on screen, so the assert
                // passes only if the app sent the mark-as-read request.
                Assert.True(session.Server.Store.Messages.First(x => x.Id == 471).IsRead);
                // Going back and opening a second message checks that the list still opens
                // messages after the first one was read.
                session.Screen.Back();
                session.Screen.Tap("Visit notes");
                Assert.True(session.Screen.WaitFor("Robert walked well today"));
                // Guards against an error alert appearing when the second message loads.
                Assert.False(session.Screen.Find("Web service is down"));
            }
        }

        [Fact]
        public void Outbox_ListsSentMessagesAndOpensOne()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Messages");
                Assert.True(session.Screen.WaitFor("Visit notes"));
                session.Screen.Tap("Outbox");
                Assert.True(session.Screen.WaitFor("Thank you"));
                // The row's label, not the row item itself, is the control that opens the message.
                TapInRow(session, "Thursday visit", "label");

                Assert.True(session.Screen.WaitFor("Could the Thursday visit start at ten?"));
                // The opened sent message shows the agency as its recipient.
                Assert.True(session.Screen.Find("Sunrise Home Care"));
            }
        }

        [Fact]
        public void Compose_NewMessageGoesToTheAgencyAndShowsInOutbox()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Messages");
                Assert.True(session.Screen.WaitFor("Visit notes"));
                session.Screen.Tap("Compose");
                session.Screen.Type("Subject", "Ride to clinic");
                session.Screen.Type("Type your message here", "Please arrange a ride on Friday.");
                session.Screen.Tap("Send");
                Assert.True(session.Screen.WaitFor("Message sent successfully"));
                // The sent-message dialog must be dismissed before the app returns to the message
                // list.
                session.Screen.Answer("Ok");

                Assert.True(session.Screen.WaitFor("Ride to clinic"));
                // Tabs render their text with a " (current)" marker. Stripping it shows that the
                // app lands on Outbox, not Inbox, after sending.
                Assert.Equal("Outbox", session.Screen.Items().First(x => x.Kind == "tab" && x.Text.Contains("(current)")).Text.Replace(" (current)", ""));
                // Assumes the store appends new messages, so the last one is the message just
                // sent.
                var sent = session.Server.Store.Messages.Last();
                // The sender is client 101, which is the connection chosen by index 1 in Home, and
                // the receiver is agency 1.
                Assert.Equal(("client", 101, "agency", 1, "Please arrange a ride on Friday."), (sent.FromType, sent.FromId, sent.ToType, sent.ToId, sent.Body));
            }
        }

        [Fact]
        public void DeleteMessages_SendsTheRequestAndTheListNoLongerShowsThem()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Messages");
                Assert.True(session.Screen.WaitFor("Visit notes"));
                // The row's image is the selection control, and Delete then removes the selected
                // messages.
                TapInRow(session, "Visit notes", "image");
                session.Screen.Tap("Delete");
                session.Screen.Wait(2);
                // Only the selected message must disappear. The other inbox message stays, and 472
                // is gone from the server as well.
                Assert.False(session.Screen.Find("Visit notes"));
                Assert.True(session.Screen.Find("March invoice"));
                Assert.DoesNotContain(session.Server.Store.Messages, x => x.Id == 472);

                session.Screen.Tap("Outbox");
                Assert.True(session.Screen.WaitFor("Thank you"));
                // Repeats the selection and delete on the Outbox tab, where the other sent message
                // must survive.
                TapInRow(session, "Thank you", "image");
                session.Screen.Tap("Delete");
                session.Screen.Wait(2);
                Assert.False(session.Screen.Find("Thank you"));
                Assert.True(session.Screen.Find("Thursday visit"));
            }
        }
        [Fact]
        public void Feedback_NeedsAnIssueOrIdeaThenThanksAndListsItWithPastReplies()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Profile");
                Assert.True(session.Screen.WaitFor("App feedback"));
                session.Screen.Tap("App feedback");
                Assert.True(session.Screen.WaitFor("Harbor Care Services"));
                // An agency has to be picked from the list before the feedback form appears.
                session.Screen.Tap("Sunrise Home Care");
                // Submitting with both the issue and the idea fields empty must be refused with a
                // validation alert.
                session.Screen.Tap("Submit feedback");
                Assert.True(session.Screen.WaitFor("Please enter atleast one, issue or idea, for feedback"));
                session.Screen.Answer("Ok");
                session.Screen.Type("Describe any issues you have faced", "The Tuesday visit ended early.");
                session.Screen.Tap("Submit feedback");
                Assert.True(session.Screen.WaitFor("Thank you for your feedback."));
                session.Screen.Answer("Ok");
                // After the thanks dialog, the app returns to home, which shows the Care circle
                // tile.
                Assert.True(session.Screen.WaitFor("Care circle"));
                // The stored feedback belongs to client 101, the connection active since Home.
                Assert.Equal(101, (int)session.Server.Store.Collection("careReceiverFeedback").Last()["clientId"]);

                session.Screen.Tap("Profile");
                Assert.True(session.Screen.WaitFor("App feedback"));
                session.Screen.Tap("App feedback");
                Assert.True(session.Screen.WaitFor("Harbor Care Services"));
                session.Screen.Tap("Sunrise Home Care");
                // Past feedback lists the newly submitted issue next to a seeded entry that
                // already has the agency's response.
                session.Screen.Tap("Past feedback");
                Assert.True(session.Screen.WaitFor("Issue - The Tuesday visit ended early."));
                Assert.True(session.Screen.Find("Response - We are sorry. Maria now starts at 6 pm sharp."));
            }
        }

        [Fact]
        public void CallAgency_ListsAgenciesAndANumberOpensTheDialler()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Call agency");
                Assert.True(session.Screen.WaitFor("Harbor Care Services"));
                session.Screen.Tap("Sunrise Home Care");
                // Each phone number is listed with its label after a slash.
                Assert.True(session.Screen.WaitFor("5550100000 / Office"));
                // The phone layer reports the dialler launch on standard output. Console.Out is
                // swapped for a StringWriter to capture it.
                var console = System.Console.Out;
                var said = new StringWriter();
                System.Console.SetOut(said);
                try
                {
                    session.Screen.Tap("5550100000 / Office");
                }
                finally
                {
                    // Restoring Console.Out in finally keeps later tests' output from being
                    // swallowed, even if the tap throws.
                    System.Console.SetOut(console);
                }
                Assert.Contains("open tel:5550100000", said.ToString());
            }
        }
        [Fact]
        public void CareCircle_TappingAConnectionMakesItTheActiveClient()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Care circle");
                Assert.True(session.Screen.WaitFor("Harbor Care Services"));
                Assert.True(session.Screen.Find("Connected as Robert Chen"));
                Assert.True(session.Screen.Find("AGENCY"));
                // Tapping a connection row is what switches the active client.
                session.Screen.Tap("Harbor Care Services");

                Assert.True(session.Screen.WaitFor("Care circle"));
                // Home set the index to 1, so reading 0 from the static setting proves the tap
                // changed it.
                Assert.Equal(0, Settings.indexOfClient);
                // Home now shows only the newly chosen agency, not the previous one.
                Assert.True(session.Screen.Find("Harbor Care Services") && !session.Screen.Find("Sunrise Home Care"));
            }
        }

        [Fact]
        public void InviteCareProvider_ConnectAndInvitationFormSendRequests()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Care circle");
                Assert.True(session.Screen.WaitFor("Invite"));
                session.Screen.Tap("Invite");
                Assert.True(session.Screen.WaitFor("James Carter"));
                Assert.True(session.Screen.Find("Maria Lopez"));
                // The row's button sends a connect request to that listed caregiver, and the
                // confirmation follows.
                TapInRow(session, "Maria Lopez", "button");
                Assert.True(session.Screen.WaitFor("An invitation has been send through email/sms."));
                session.Screen.Answer("Ok");
                Assert.True(session.Screen.WaitFor("James Carter"));
                // After the request, the invited caregiver drops out of the list while the others
                // stay.
                Assert.False(session.Screen.Find("Maria Lopez"));

                session.Screen.Tap("Create An Invitation");
                session.Screen.Type("First Name", "Lucy");
                session.Screen.Type("Last Name", "Park");
                session.Screen.Type("Email Id", "lucy.park@example.com");
                session.Screen.Tap("Send Invite");
                Assert.True(session.Screen.WaitFor("An invitation has been send to Lucy Park"));
                session.Screen.Answer("Ok");
                // The rendered form shows the Mobile Phone entry with empty text, which checks
                // that the form was cleared after sending.
                Assert.True(session.Screen.Find("entry: \"\" placeholder \"Mobile Phone\""));

                // Only requests sent from the client side are considered, so seeded requests from
                // caregivers can't satisfy the checks.
                var sent = session.Server.Store.Collection("careCircleRequests").Where(x => (string)x["fromType"] == "client").ToList();
                // Cast to int? because the request made from the form has no caregiverId, only an
                // email. A plain int cast would throw on it.
                Assert.Contains(sent, x => (int?)x["caregiverId"] == 11);
                Assert.Contains(sent, x => (string)x["email"] == "lucy.park@example.com");
            }
        }

        [Fact]
        public void Invites_SentOneIsDeletedAndReceivedOneAccepted()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Care circle");
                Assert.True(session.Screen.WaitFor("Invite"));
                session.Screen.Tap("Sent");
                Assert.True(session.Screen.WaitFor("anna.smith@example.com"));
                // The Sent tab here lists one request, so a plain Delete tap hits that request,
                // 652.
                session.Screen.Tap("Delete");
                Assert.True(session.Screen.WaitFor("Request deleted successfully"));
                session.Screen.Answer("Ok");
                Assert.DoesNotContain(session.Server.Store.Collection("careCircleRequests"), x => (int)x["requestId"] == 652);

                session.Screen.Tap("Received");
                Assert.True(session.Screen.WaitFor("Accept"));
                session.Screen.Tap("Accept");
                Assert.True(session.Screen.WaitFor("Connection is successfully established with"));
                // Accepting the received request creates the care receiver 21 to caregiver 12 link
                // in the server store.
                Assert.Contains(session.Server.Store.Collection("careReceiverCaregivers"), x => (int)x["careReceiverId"] == 21 && (int)x["caregiverId"] == 12);

                // The new connection, chosen in the reloaded list, is the one home shows.
                session.Screen.Answer("Ok");
                // Reloads the connections list, in which the new connection must appear and be
                // selectable.
                session.Screen.Tap("Connections");
                Assert.True(session.Screen.WaitFor("James Carter"));
                session.Screen.Tap("James Carter");
                Assert.True(session.Screen.WaitFor("Care circle"));
                // Home now shows the new connection in place of the agency that was chosen before.
                Assert.True(session.Screen.Find("James Carter") && !session.Screen.Find("Sunrise Home Care"), session.Screen.Render());
            }
        }
        [Fact]
        public void AppTraining_ShowsTopicTilesAndATileOpensItsVideo()
        {
            using (var session = Home())
            {
                session.Screen.Tap("Profile");
                Assert.True(session.Screen.WaitFor("Learn the app"));
                session.Screen.Tap("Learn the app");
                Assert.True(session.Screen.WaitFor("Your care circle"));
                Assert.True(session.Screen.Find("Reading your invoices") && session.Screen.Find("Messaging your agency"));
                var console = System.Console.Out;
                var said = new StringWriter();
                // Opening a video is reported on standard output, so the output is captured just
                // as in CallAgency.
                System.Console.SetOut(said);
                try
                {
                    session.Screen.Tap("Messaging your agency");
                    // The wait stays inside the try block so that output printed shortly after the
                    // tap is still captured.
                    session.Screen.Wait(1);
                }
                finally
                {
                    System.Console.SetOut(console);
                }
                // The player link carries uuid 21, the same id used as careReceiverId in the care
                // circle test, together with the tile's video id.
                Assert.Contains("/ext/videos.training.example/apps/view/video/dynamic-player?uuid=21&videoId=72", said.ToString());
            }
        }
        [Fact]
        public void Wellness_ShowsFallRiskChartsAndWhatTheCaregiverRecordedInAShift()
        {
            using (var session = Home())
            {
                // Posts shift vitals straight to the server, as a caregiver's app would, for
                // appointment 301 before Wellness opens. This way the page loads them on its first
                // fetch. Result blocks the test thread until the reply arrives.
                var saved = new System.Net.Http.HttpClient().PostAsync(session.Server.BaseUrl + "/api/VitalsWS/addShiftVitals",
                    new System.Net.Http.StringContent("{\"appointmentId\":\"301\",\"weight\":\"169\",\"pulse\":\"80\",\"respirations\":\"17\"}", System.Text.Encoding.UTF8, "application/json")).Result;
                Assert.True(saved.IsSuccessStatusCode);
                session.Screen.Tap("Wellness");

                Assert.True(session.Screen.WaitFor("Fall Risk"));
                // The weight of 169 just posted must show on the charts.
                Assert.True(session.Screen.WaitFor("= 169"));
                Assert.True(session.Screen.Find("High"));
                // Weight appears once, as a single chart, even though the data holds more than one
                // reading (169 and 172).
                Assert.Equal(1, session.Screen.Items().Count(x => x.Text == "Weight"));
                // An older weight of 172 appears alongside the new 169.
                Assert.True(session.Screen.Find("= 172"));
                // The shift's recorded activities are listed as well.
                Assert.True(session.Screen.Find("Hydration") && session.Screen.Find("Music, TV"));
                // Switching the range to Last 30 Days must still include the posted shift and show
                // a single Pulse chart.
                session.Screen.Tap("Last 30 Days");
                Assert.True(session.Screen.WaitFor("= 169"));
                Assert.Equal(1, session.Screen.Items().Count(x => x.Text == "Pulse"));
                // The 17 posted as respirations appears on screen as "17 bpm".
                Assert.True(session.Screen.Find("17 bpm"));
            }
        }
    }
}
