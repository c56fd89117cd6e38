// The caregiver's care circle (connections, agency info), inviting a person, invites sent and received.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Garsania.Views.Care_Worker.Home.Views_Home;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    /// <summary>
    /// Each test builds a fresh session for the saved caregiver and disposes it at the end. The
    /// caregiver is id 11 in the store edits and request filters. Results are checked both on
    /// screen and in the server's store collections.
    /// </summary>
    public class CareCircleTests
    {
        // The saved caregiver's app with the care circle pushed as Home_Page's "Care circle" tile pushes it.
        static PhoneSession Open(Func<Page> page = null, Action<Server.Store> store = null)
        {
            var session = new PhoneSession(PhoneSession.SavedCaregiver);
            // The store is edited before the page is put on screen, so whatever the page fetches
            // comes from the edited data. A null action leaves the seed as it is.
            store?.Invoke(session.Server.Store);
            session.Screen.Wait(3);
            // The page is wrapped in a NavigationPage so that taps can push further pages and Back
            // can return. With no page factory, the care circle itself is shown.
            session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(page?.Invoke() ?? new Care_Circle()));
            session.Screen.Wait(2);
            return session;
        }

        static void TapInRow(PhoneSession session, string rowText, string kind)
        {
            // Items are in screen order, so the first item of the kind after the matching row is
            // taken as that row's control. If no row matches, FindIndex gives -1 and Skip(0)
            // starts from the top, so the first control of that kind on the screen is tapped. If
            // none follows, First throws.
            var items = session.Screen.Items().ToList();
            var row = items.FindIndex(x => x.Kind == "row" && x.Text.Contains(rowText));
            session.Screen.Tap(items.Skip(row + 1).First(x => x.Kind == kind).Number.ToString());
        }

        static JObject[] Requests(PhoneSession session, string fromType)
        {
            // The filtering runs under the store's Lock, and ToArray copies the matches before the
            // lock is released. The assertions then work on a snapshot rather than on a collection
            // that may change.
            lock (session.Server.Store.Lock)
            {
                // The (int?) cast makes a request with no caregiverId come out as null, which is
                // not equal to 11, so that request is left out rather than throwing.
                return session.Server.Store.Collection("careCircleRequests").Where(x => (int?)x["caregiverId"] == 11 && (string)x["fromType"] == fromType).ToArray();
            }
        }

        [Fact]
        public void Connections_ListsAgenciesAndClientsAndAnAgencyNumberOpensTheDialler()
        {
            using (var session = Open())
            {
                Assert.True(session.Screen.WaitFor("Dorothy Hayes"));
                Assert.True(session.Screen.Find("Walter Green") && session.Screen.Find("Sunrise Home Care") && session.Screen.Find("office@harborcare.example"));
                // Tapping the agency opens its details page, which is recognised by its "Agency
                // name:" line.
                session.Screen.Tap("Harbor Care Services");
                Assert.True(session.Screen.WaitFor("Agency name: Harbor Care Services"));
                // Console.Out is swapped for a StringWriter because the dial only shows up as a
                // line written to the console. The finally block restores the real writer even if
                // the tap throws, so later output is not lost.
                var console = Console.Out;
                var said = new StringWriter();
                Console.SetOut(said);
                try
                {
                    session.Screen.Tap("Contact: 5550200000");
                }
                finally
                {
                    Console.SetOut(console);
                }
                Assert.Contains("dials 5550200000", said.ToString());

                // Back returns to the connections list. Tapping a client opens a page titled with
                // that client's name, and its "Scheduling" text is awaited before the title is
                // read.
                session.Screen.Back();
                Assert.True(session.Screen.WaitFor("Walter Green"));
                session.Screen.Tap("Walter Green");
                Assert.True(session.Screen.WaitFor("Scheduling"));
                Assert.Equal("Walter Green", session.CurrentPage.Title);
            }
        }

        [Fact]
        public void Connections_NoneShowsNotFoundAlert()
        {
            using (var session = Open(null, store =>
            {
                // All three sources of a connection are cleared: the caregiver's agency id, every
                // home-agency link, and every care-receiver link of caregiver 11. That leaves the
                // list with nothing to show.
                store.Caregivers.Single(x => x.Id == 11).AgencyId = 0;
                store.Collection("homeAgencyLinks").Clear();
                store.Collection("careReceiverCaregivers").RemoveAll(x => (int)x["caregiverId"] == 11);
            }))
            {
                // Checking that the seeded agency is absent as well makes sure the alert is not
                // showing over a list that was still drawn.
                Assert.True(session.Screen.WaitFor("No connections found."));
                Assert.False(session.Screen.Find("Harbor Care Services"));
            }
        }

        [Fact]
        public void InviteForm_ConnectsASuggestionAndSendsTheForm()
        {
            // The invite form is opened directly as the root page instead of through the care
            // circle.
            using (var session = Open(() => new Views.Care_Worker.Home.Views_Home.CareCircle.Invite_Form()))
            {
                Assert.True(session.Screen.WaitFor("Grace Bell"));
                Assert.True(session.Screen.Find("Robert Chen"));
                // Connecting a suggestion removes it from the list while the other suggestion
                // stays. It also stores a caregiver-side request for care receiver 26.
                TapInRow(session, "Grace Bell", "button");
                Assert.True(session.Screen.WaitFor("Invitation sent successfully."));
                session.Screen.Answer("OK");
                Assert.True(session.Screen.WaitFor("Robert Chen"));
                Assert.False(session.Screen.Find("Grace Bell"));
                Assert.Contains(Requests(session, "caregiver"), x => (int)x["careReceiverId"] == 26);

                session.Screen.Tap("Create invite");
                session.Screen.Type("First name", "Nora");
                session.Screen.Type("Last name", "Quinn");
                // Item 4 is the country-code entry. With a code lacking the plus sign and a
                // five-digit mobile number, sending must open no dialog and store no request for
                // the new name.
                session.Screen.Type("4", "1");
                session.Screen.Type("Mobile phone", "55512");
                session.Screen.Tap("Send invite");
                session.Screen.Wait(1);
                Assert.Null(session.Screen.OpenDialog);
                Assert.DoesNotContain(Requests(session, "caregiver"), x => (string)x["receiverFirstName"] == "Nora");

                // With both fields corrected the invite goes out. Afterwards the mobile entry is
                // found empty again, and the stored request carries the number and the "+1" code.
                session.Screen.Type("4", "+1");
                session.Screen.Type("Mobile phone", "5551234567");
                session.Screen.Tap("Send invite");
                Assert.True(session.Screen.WaitFor("An invitation has been sent to Nora Quinn."));
                session.Screen.Answer("OK");
                Assert.True(session.Screen.Find("entry: \"\" placeholder \"Mobile phone\""));
                Assert.Contains(Requests(session, "caregiver"), x => (string)x["receiverFirstName"] == "Nora" && (string)x["receiverMobileNo"] == "5551234567" && (string)x["receiverCountryCode"] == "+1");
            }
        }

        [Fact]
        public void SentInvites_DeletedUntilNoRequests()
        {
            using (var session = Open())
            {
                // Each Tap("Delete") hits a Delete button on the Sent list. After the first
                // request goes, the second is removed the same way and the empty message follows.
                session.Screen.Tap("Sent");
                Assert.True(session.Screen.WaitFor("linda.park@example.com"));
                Assert.True(session.Screen.Find("Paul Reed"));
                session.Screen.Tap("Delete");
                Assert.True(session.Screen.WaitFor("Request deleted successfully."));
                session.Screen.Answer("OK");
                Assert.True(session.Screen.WaitFor("Paul Reed"));
                Assert.False(session.Screen.Find("Linda Park"));
                session.Screen.Tap("Delete");
                Assert.True(session.Screen.WaitFor("Request deleted successfully."));
                session.Screen.Answer("OK");
                Assert.True(session.Screen.WaitFor("No requests found."));
                // No caregiver-side request of caregiver 11 is left in the store, so the deletes
                // reached the server and did not only change the list.
                Assert.Empty(Requests(session, "caregiver"));
            }
        }

        [Fact]
        public void ReceivedInvites_CareReceiversInviteAcceptedBecomesAConnection()
        {
            using (var session = Open())
            {
                // Robert Chen invites Maria by the care receiver's invitation form, as Invite_CareProviders sends it.
                using (var client = new HttpClient())
                {
                    // The Authorization header carries care receiver 21's session value, and the
                    // form names 21 as the client. The request therefore reaches the server as
                    // that care receiver's invitation, addressed by mobile number and name.
                    client.DefaultRequestHeaders.Add("Authorization", "session-carereceiver-21");
                    var form = new JObject { ["careClientUUID"] = "21", ["requestPersonEmailId"] = "", ["requestPersonMobileNo"] = "5550100001", ["requestPersonFirstName"] = "Maria", ["requestPersonLastName"] = "Lopez", ["countryCode"] = "+1" };
                    // .Result blocks until the post completes, so the request is already stored
                    // before the Received tab is opened.
                    Assert.True(client.PostAsync(session.Server.BaseUrl + "/client/api/CareClientRequestWS/addCareClientRequest", new StringContent(form.ToString(), Encoding.UTF8, "application/json")).Result.IsSuccessStatusCode);
                }
                session.Screen.Tap("Received");
                Assert.True(session.Screen.WaitFor("Robert Chen"));
                Assert.True(session.Screen.Find("Evelyn Ward") && session.Screen.Find("Frank Moore"));
                // Accepting the newest request drops it from the list while the older ones stay.
                // It must also add a care-receiver link from 21 to 11, which is checked in the
                // store below.
                TapInRow(session, "Robert Chen", "button");
                Assert.True(session.Screen.WaitFor("You are now connected with Robert Chen"));
                session.Screen.Answer("OK");
                Assert.True(session.Screen.WaitFor("Frank Moore"));
                Assert.False(session.Screen.Find("Robert Chen"));

                // The Connections tab then lists the new client, and its email is awaited before
                // the store is read.
                session.Screen.Tap("Connections");
                Assert.True(session.Screen.WaitFor("robert.chen@example.com"));
                lock (session.Server.Store.Lock)
                {
                    Assert.Contains(session.Server.Store.Collection("careReceiverCaregivers"), x => (int)x["careReceiverId"] == 21 && (int)x["caregiverId"] == 11);
                }
            }
        }
    }
}
