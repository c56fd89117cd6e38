// Certificates, certifications, onboarding documents to sign and the training videos, reached from the caregiver's profile and home.
using System;
using System.IO;
using System.Linq;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Care_Worker.Home.Views_Home;
using Garsania.Views.Care_Worker.Home.Views_Profile;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Garsania.Tests
{
    public class CertificatesDocumentsTests
    {
        // The saved caregiver's app with a page set as MainPage, as the bottom tab and the Home toolbar item set it.
        static PhoneSession Open(Func<Page> page, Action<Server.Store> store = null)
        {
            var session = new PhoneSession(PhoneSession.SavedCaregiver);
            // Runs after the session is made but before any page exists, so records a test removes
            // here are already gone when the page first loads; passing null skips it.
            store?.Invoke(session.Server.Store);
            // Lets start-up finish before MainPage is swapped for the page under test.
            session.Screen.Wait(3);
            // Wrapped in a NavigationPage because the pages reached by taps are pushed, and
            // Xamarin.Forms only supports push navigation inside a NavigationPage.
            session.Screen.Do(() => Application.Current.MainPage = new NavigationPage(page()));
            session.Screen.Wait(3);
            // A dialog may be open once the page loads. Answering Cancel closes it, so each test's
            // own taps and OpenDialog checks start from a clear screen.
            if (session.Screen.OpenDialog != null)
            {
                session.Screen.Answer("Cancel");
            }
            return session;
        }

        /// <summary>
        /// Finds one record by its integer id in a named collection of the server store. Single
        /// throws when no record or more than one record matches, which fails the test.
        /// </summary>
        static JObject Stored(PhoneSession session, string collection, int id)
        {
            return session.Server.Store.Collection(collection).Single(x => (int)x["id"] == id);
        }

        /// <summary>
        /// Returns the text an action writes to Console.Out. The finally puts the earlier writer
        /// back even when the action throws, so later output is not swallowed by this StringWriter.
        /// </summary>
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
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        [Fact]
        public void Certificates_ViewForAnAgencyOutsideHr_ListsTheDocumentsOnFileWithValidity()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                // Choosing Harbor Care Services limits the list to that agency's documents.
                session.Screen.Pick("Select an agency", "Harbor Care Services");
                session.Screen.Tap("Certificates");

                // The list fills in after the tap, so the first text is waited for. The remaining
                // checks use Find on the loaded page.
                Assert.True(session.Screen.WaitFor("Valid till: 06-30-2030"));
                Assert.IsType<Certificates>(session.CurrentPage);
                // Both documents on file for the agency show, each with its own validity line.
                Assert.True(session.Screen.Find("Valid till: 01-15-2025"));
                // Driver's License is absent under this agency, although it shows in the
                // certificates list that Certificates_UploadWithExpiry opens without picking an
                // agency.
                Assert.False(session.Screen.Find("Driver's License"));
            }
        }

        [Fact]
        public void Certificates_WithNoAgencyListed_StillOpensTheCertificatesPage()
        {
            // Removes every home-agency link of caregiver 11, the saved caregiver, before the
            // profile loads, so the agency picker has nothing to offer.
            using (var session = Open(() => new Caregiver_Profile(), store => store.Collection("homeAgencyLinks").RemoveAll(x => (int)x["caregiverId"] == 11)))
            {
                session.Screen.Tap("Certificates");
                // The page may list nothing at all, so there is no text to wait for. A plain wait
                // is followed by a check on the page type only.
                session.Screen.Wait(2);
                Assert.IsType<Certificates>(session.CurrentPage);
            }
        }

        [Fact]
        public void Certificates_UploadWithExpiry_IsSavedForReviewAndThePageCloses()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                session.Screen.Tap("Certificates");
                Assert.True(session.Screen.WaitFor("Driver's License"));
                Assert.True(session.Screen.Find("Approved"));
                // The upload image opens a choice of source, and answering Gallery takes the file
                // from there.
                session.Screen.Tap("upload_certificate.png");
                session.Screen.Answer("Gallery");
                session.Screen.Wait(2);
                // The last date-kind item on the screen is the expiry picker. Its Number is the
                // handle that Screen.Date takes to set the value.
                var expiry = session.Screen.Items().Last(x => x.Kind == "date").Number.ToString();
                session.Screen.Date(expiry, "2028-05-20");
                session.Screen.Tap("Save");

                // The success dialog comes first. Answering it closes the certificates page and
                // returns to Caregiver_Profile.
                Assert.Contains("Document uploaded successfully", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                Assert.IsType<Caregiver_Profile>(session.CurrentPage);
                // Record 603 is the one this upload writes. Its documentUrl must point at a blob
                // the store now holds, looked up by the URL's path.
                var stored = Stored(session, "certCertificates", 603);
                Assert.NotNull(session.Server.Store.GetBlob(new Uri((string)stored["documentUrl"]).AbsolutePath));
                // Parsed with the current culture. Only the year 2028, taken from the picked
                // 2028-05-20, is compared, so the stored order of day and month does not matter.
                Assert.Equal(2028, DateTime.Parse((string)stored["validity"], System.Globalization.CultureInfo.CurrentCulture).Year);
                // Every agency approval on the new upload reads "no", so the document waits for
                // review again.
                Assert.All(stored["approvals"], x => Assert.Equal("no", (string)x["isApprove"]));
            }
        }

        [Fact]
        public void SignDocuments_FilterThenDrawnSignature_ShowsTheDocumentSigned()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                session.Screen.Tap("Sign documents");
                Assert.True(session.Screen.WaitFor("Confidentiality Policy"));
                // Completed shows only signed documents and Need to sign only unsigned ones, so
                // each document appears under just one filter.
                session.Screen.Tap("Completed");
                Assert.True(session.Screen.Find("Employment Agreement"));
                Assert.False(session.Screen.Find("Confidentiality Policy"));
                session.Screen.Tap("Need to sign");
                Assert.False(session.Screen.Find("Employment Agreement"));
                session.Screen.Tap("Confidentiality Policy");
                Assert.True(session.Screen.WaitFor("I will keep every client's information private."));
                // Signature opens the signing area. The pad is found by its item text, and its
                // Number is handed to the sign command.
                session.Screen.Tap("Signature");
                var pad = session.Screen.Items().First(x => x.Text.Contains("signature pad")).Number;
                // The drawing goes through the ScreenCommands "sign" command, with its output
                // thrown away into TextWriter.Null.
                Phone.ScreenCommands.Execute(session.Screen, "sign " + pad, TextWriter.Null);
                session.Screen.Tap("Save");

                // This status line shows that the applicant has signed and the employer has not.
                Assert.True(session.Screen.WaitFor("Waiting for employer signature"));
                Assert.IsType<LormeTorSignDocuments>(session.CurrentPage);
                var stored = Stored(session, "signDocuments", 702);
                // A drawn signature is stored as an image: signatureType is "image", and
                // applicantSign is a URL whose path the blob store holds.
                Assert.Equal("image", (string)stored["signatureType"]);
                Assert.NotNull(session.Server.Store.GetBlob(new Uri((string)stored["applicantSign"]).AbsolutePath));
            }
        }

        [Fact]
        public void SignDocuments_BlankIsRefusedThenATypedNameSigns()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                session.Screen.Tap("Sign documents");
                Assert.True(session.Screen.WaitFor("W-4 Withholding"));
                session.Screen.Tap("W-4 Withholding");
                Assert.True(session.Screen.WaitFor("Federal tax withholding for the year."));
                session.Screen.Tap("Signature");
                // Saving with nothing drawn or typed keeps SignDocumentDetails open and leaves
                // applicantSign of record 703 as an empty string.
                session.Screen.Tap("Save");
                Assert.IsType<SignDocumentDetails>(session.CurrentPage);
                Assert.Equal("", (string)Stored(session, "signDocuments", 703)["applicantSign"]);

                // Write switches to a typed signature. The typed name itself becomes
                // applicantSign, with signatureType "text".
                session.Screen.Tap("Write");
                session.Screen.Type("Add name here", "Maria Lopez");
                session.Screen.Tap("Save");

                Assert.True(session.Screen.WaitFor("Waiting for employer signature"));
                var stored = Stored(session, "signDocuments", 703);
                Assert.Equal("Maria Lopez", (string)stored["applicantSign"]);
                Assert.Equal("text", (string)stored["signatureType"]);
            }
        }

        [Fact]
        public void TrainingVideos_FromTheProfileOpensTheTrainingVideosInTheBrowser()
        {
            using (var session = Open(() => new Caregiver_Profile()))
            {
                // The browser opening is checked through what the tap prints. The printed text
                // must hold the video page URL carrying uuid 11 and the caregiver's mobile number.
                var printed = Printed(() => session.Screen.Tap("App training"));

                Assert.IsType<TrainingVideos>(session.CurrentPage);
                Assert.Contains("appvideo_segment.php?uuid=11&mobilePhone=5550100001", printed);
                // Home on the training page leads back to Home_Page.
                session.Screen.Tap("Home");
                Assert.IsType<Home_Page>(session.CurrentPage);
            }
        }

        [Fact]
        public void Certifications_AgencyApprovalsThenSave_ReturnsHome()
        {
            using (var session = Open(() => new Home_Page()))
            {
                session.Screen.Tap("Certificates");
                Assert.True(session.Screen.WaitFor("Driver's License"));
                // The approved.png image opens the approval list for each agency. Both agencies
                // are listed before OK closes it.
                session.Screen.Tap("approved.png");
                Assert.True(session.Screen.Find("Sunrise Home Care"));
                Assert.True(session.Screen.Find("Harbor Care Services"));
                session.Screen.Tap("OK");
                // SAVE sends the approvals. The first approval on record 601 then reads "yes", and
                // answering the dialog returns to Home_Page.
                session.Screen.Tap("SAVE");

                Assert.Contains("Certification added successfully.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                Assert.IsType<Home_Page>(session.CurrentPage);
                Assert.Equal("yes", (string)Stored(session, "certCertificates", 601)["approvals"][0]["isApprove"]);
            }
        }

        [Fact]
        public void Certifications_SaveRefused_StaysOnThePage()
        {
            // Every certificate of caregiver 11 is removed before the page loads. SAVE then shows
            // the failure message, and Certifications stays open.
            using (var session = Open(() => new Home_Page(), store => store.Collection("certCertificates").RemoveAll(x => (int)x["caregiverId"] == 11)))
            {
                session.Screen.Tap("Certificates");
                session.Screen.Wait(2);
                session.Screen.Tap("SAVE");

                Assert.Contains("Unable to add certification.", session.Screen.OpenDialog);
                session.Screen.Answer("OK");
                Assert.IsType<Certifications>(session.CurrentPage);
            }
        }
    }
}
