/*
 * Shows a care worker's agency documents. On construction the page posts the stored email to the
 * agency-list service. If exactly one agency comes back, its documents load at once; otherwise the
 * page builds one tappable frame per agency so the user can pick one. Picking sets the shared uuid
 * field, which getAgencySpecificDocs sends with the session token to fetch that agency's
 * documents. Each document becomes a grid row whose ClassId is its index into doc_url, and one
 * shared tap handler opens the matching URL.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Models.ResponseJSON;
using Segment;
using Segment.Model;

namespace Garsania.Views.Care_Worker.Home.Views_Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Agency_Docs : ContentPage
    {
        /// <summary>
        /// Caregiver id of the chosen agency, sent as "uuid" by getAgencySpecificDocs; it stays
        /// empty until getAgencyList or frame_Tapped assigns it.
        /// </summary>
        string uuid = "";
        /// <summary>
        /// Name/id pairs for the multi-agency case, because a picker frame carries only the company
        /// name and frame_Tapped must look the id up here.
        /// </summary>
        List<Garsania.Models.ResponseJSON.AgencyContactList> listContacts = new List<Garsania.Models.ResponseJSON.AgencyContactList>();
        /// <summary>
        /// One recognizer is shared by every document image, name label and text stack, so the
        /// handler tells rows apart only through the sender's ClassId.
        /// </summary>
        TapGestureRecognizer grid_ChildTap = new TapGestureRecognizer();
        /// <summary>
        /// Document URLs by row index: cleared at the start of each document load and appended in
        /// the same order as the row ClassIds 0, 1, 2 and so on.
        /// </summary>
        List<string> doc_url = new List<string>();

        public Agency_Docs()
        {

            InitializeComponent();
            // The handler must be wired before any document rows exist, since
            // getAgencySpecificDocs attaches this same recognizer to them.
            grid_ChildTap.Tapped += Grid_ChildTap_Tapped;
            // The task is started without awaiting it, so the constructor returns at once and the
            // list fills in when the request completes; getAgencyList catches its own exceptions.
            getAgencyList();
        }

        /// <summary>
        /// Replaces the whole main page with a new Home_Page in a styled navigation page rather
        /// than popping, so this page's navigation stack is discarded.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application myApp = Application.Current;
                myApp.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White,
                };
            }
            catch (Exception ed)
            {
                // Errors are tracked through the Segment client, with the stored mobile phone
                // number as the user id.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                    {
                        { "Exception ", ed.StackTrace},
                        { "Exception Message ", ed.Message},
                        { "Exception Class ", "Agency_Docs/OnClick"}
                    });
            }
        }

        void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so this catch sees only exceptions thrown before the
                // push's first await.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ed)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                    {
                        { "Exception ", ed.StackTrace},
                        { "Exception Message ", ed.Message},
                        { "Exception Class ", "Agency_Docs/ClickNotifications"}
                    });
            }
        }

        /// <summary>
        /// Posts the user's email, then branches on the response: code "102" with one agency loads
        /// documents directly, "102" with several builds the picker, and any other code shows the
        /// no-agency alert.
        /// </summary>
        public async Task getAgencyList()
        {
            indicatorLayout.IsVisible = true;
            actIndicator2.IsVisible = true;
            try
            {
                using (var client = new HttpClient())
                {
                    string headervalue = "application/json";
                    JObject jObjMessage = new JObject();
                    // The token field is sent empty here; the request identifies the user by the
                    // stored email alone.
                    jObjMessage.Add("jwtToken", "");
                    jObjMessage.Add("email", LocalDB.Settings.Email);
                    var respobject = await client.PostAsync(Constants.baseUrl + Constants.getCallAgencyList, new StringContent(jObjMessage.ToString(), Encoding.UTF8, headervalue));
                    // Serialized only for the analytics log; the body actually posted comes from
                    // jObjMessage.ToString().
                    var reqstring = JsonConvert.SerializeObject(jObjMessage);
                    // A non-success HTTP status throws here and lands in the catch, which hides
                    // the loading indicator.
                    respobject.EnsureSuccessStatusCode();
                    var responsebody = await respobject.Content.ReadAsStringAsync();
                    var responseData = JsonConvert.DeserializeObject<JsonResponseAgencyData>(responsebody);
                    var Responsecode = responseData.ResponseCode;
                    Segment_Analytics.Segment_Webservice(Constants.getCallAgencyList, responseData.ResponseCode, responsebody, reqstring);
                    // A null ResponseCode makes this comparison false, so it is handled the same
                    // as any other non-"102" code.
                    if (Responsecode == "102")
                    {
                        // Shown first so the multi-agency branch needs no extra work; the
                        // single-agency branch hides the picker again.
                        stackContacts.IsVisible = true;
                        contact_View.IsVisible = true;
                        agncy_Name.IsVisible = true;
                        // With exactly one agency there is nothing to pick or switch to. The
                        // indicator stays visible because getAgencySpecificDocs hides it when it
                        // finishes. An empty list takes the else branch, which builds no frames. A
                        // null list throws and ends in the catch.
                        if (responseData.list.Length == 1)
                        {
                            stackContacts.IsVisible = false;
                            contact_View.IsVisible = false;
                            btn_switch.IsVisible = false;
                            uuid = responseData.list[0].caregiverId;
                            // Appends the company name to the label's existing text, whereas
                            // frame_Tapped replaces the text with the resource prefix plus the
                            // name.
                            lbl_ag_name.Text += responseData.list[0].companyName;
                            getAgencySpecificDocs();
                        }
                        else
                        {
                            // The indicator is hidden here because no document request follows
                            // until the user taps a frame.
                            indicatorLayout.IsVisible = false;
                            actIndicator2.IsVisible = false;
                            foreach (Garsania.Models.ResponseJSON.Agencylist _agency in responseData.list)
                            {
                                Garsania.Models.ResponseJSON.AgencyContactList agencyContactLists = new Garsania.Models.ResponseJSON.AgencyContactList();
                                agencyContactLists.companyName = _agency.companyName;
                                agencyContactLists.caregiverId = _agency.caregiverId;
                                listContacts.Add(agencyContactLists);

                                Frame frame = new Frame();
                                frame.BorderColor = Color.FromHex("#393f4d");
                                frame.Padding = 10;
                                frame.HasShadow = false;
                                frame.Margin = 10;
                                // The company name is the only key frame_Tapped gets back from a
                                // tapped frame.
                                frame.ClassId = _agency.companyName;
                                frame.BackgroundColor = Color.White;
                                Frame myFrame = frame;
                                StackLayout stackLayout = new StackLayout()
                                {
                                    Orientation = StackOrientation.Vertical,
                                };
                                Label label = new Label()
                                {
                                    Text = _agency.companyName,
                                    VerticalOptions = LayoutOptions.Center,
                                    VerticalTextAlignment = TextAlignment.Center,
                                    TextColor = Color.Black,
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = 20,
                                    Margin = new Thickness(6, 1, 0, 0),
                                };
                                Label myTextLabel = label;
                                stackLayout.Children.Add(myTextLabel);
                                myFrame.Content = stackLayout;
                                stackContacts.Children.Add(myFrame);

                                // Each frame gets its own recognizer, all routed to frame_Tapped.
                                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                                tapGestureRecognizer.Tapped += frame_Tapped;
                                myFrame.GestureRecognizers.Add(tapGestureRecognizer);


                            }
                        }
                    }
                    else
                    {
                        stackContacts.IsVisible = false;
                        contact_View.IsVisible = false;
                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsVisible = false;
                        agncy_Name.IsVisible = false;
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
                    }
                }
            }
            catch (Exception ef)
            {
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception in Call Agency List WS", new Properties()
            {
                {"User Email",LocalDB.Settings.Email},
                {"Exception",ef.StackTrace},
                {"Exception WS",Constants.getCallAgencyList},
                {"Exception Message",ef.Message},
                {"Exception Class","Agency_Docs/getAgencyList" }
            });
            }
        }

        /// <summary>
        /// Hides the picker, maps the tapped frame's company name back to a caregiver id, updates
        /// the agency label and reloads documents for that id.
        /// </summary>
        void frame_Tapped(object sender, EventArgs e)
        {
            try
            {
                actIndicator2.IsVisible = false;
                indicatorLayout.IsVisible = false;
                stackContacts.IsVisible = false;
                contact_View.IsVisible = false;
                // The cast holds because frame_Tapped is attached only to the picker frames built
                // in getAgencyList.
                var frame = (Frame)sender;
                string classId = frame.ClassId;
                // The loop does not stop at the first match, so with duplicate company names the
                // last entry's id wins. With no match, uuid keeps its previous value.
                foreach (var agency in listContacts)
                {
                    if (agency.companyName.Equals(classId))
                    {
                        uuid = agency.caregiverId;

                        lbl_ag_name.Text = AppResources.agencydocs_agency + classId;
                    }
                }
                getAgencySpecificDocs();
            }
            catch (Exception ed)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties()
                    {
                        { "Exception ", ed.StackTrace},
                        { "Exception Message ", ed.Message},
                        { "Exception Class ", "Agency_Docs/frame_Tapped"}
                    });
            }
        }

        /// <summary>
        /// Opens the document behind a tapped row by reading the row index from the sender's
        /// ClassId.
        /// </summary>
        void Grid_ChildTap_Tapped(object sender, EventArgs e)
        {
            try
            {
                string id = "";
                try
                {
                    // For another sender type, as yields null and .ClassId throws
                    // NullReferenceException, so the nested catches fall through Image, Label and
                    // StackLayout in that order.
                    id = (sender as Image).ClassId;
                }
                catch (Exception le)
                {
                    Console.WriteLine(le);
                    try
                    {
                        id = (sender as Label).ClassId;
                    }
                    catch (Exception ef)
                    {
                        Console.WriteLine(ef);
                        try
                        {
                            id = (sender as StackLayout).ClassId;
                        }
                        catch (Exception et)
                        {
                            Console.WriteLine(et);
                        }
                    }
                }
                // A ClassId of "2" opens doc_url[2]. An empty id makes Convert.ToInt32 throw a
                // FormatException, and an index past the list throws ArgumentOutOfRangeException;
                // the outer catch only writes either one to the console.
                Device.OpenUri(new Uri(doc_url[Convert.ToInt32(id)]));
            }
            catch (Exception ed)
            {
                Console.WriteLine(ed);
            }
        }

        /// <summary>
        /// Rebuilds the document list for the current uuid, one grid row plus a separator line per
        /// document, and hides the indicator whether or not the request succeeds.
        /// </summary>
        public async Task getAgencySpecificDocs()
        {
            indicatorLayout.IsVisible = true;
            actIndicator2.IsVisible = true;

            // Clearing and re-adding stack_top_agency keeps the header and drops earlier rows;
            // doc_url is cleared with them so row indexes restart at 0.
            stack_docs.Children.Clear();
            stack_docs.Children.Add(stack_top_agency);
            doc_url.Clear();
            try
            {
                JObject samp = new JObject();
                // Unlike the agency-list request, this one sends the stored session id as the
                // token.
                samp.Add("jwtToken", LocalDB.Settings.SessionId);
                samp.Add("uuid", uuid);
                var reqstring = JsonConvert.SerializeObject(samp);
                using (var client = new HttpClient())
                {
                    var respobject = await client.PostAsync(Constants.baseUrl + Constants.getAgencySpecificDocs, new StringContent(samp.ToString(), Encoding.UTF8, "application/json"));
                    respobject.EnsureSuccessStatusCode();
                    var responsebody = await respobject.Content.ReadAsStringAsync();
                    var responseData = JsonConvert.DeserializeObject<JsonResponse_GetAgencyDocs>(responsebody);
                    // The call is logged under Constants.showMessageDetails with an empty response
                    // code.
                    Segment_Analytics.Segment_Webservice(Constants.showMessageDetails, "", responsebody, reqstring);
                    // A null responseCode throws here and is swallowed by the outer catch.
                    if (responseData.responseCode.Equals("102"))
                    {
                        // Row index, stamped as ClassId on every tappable view in the row; it
                        // matches the row's position in doc_url because both advance together at
                        // the end of each iteration.
                        int sample = 0;
                        foreach (Json_AgencyDocs docs in responseData.dataList)
                        {
                            var downloadImage = new Image { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, HeightRequest = 40, WidthRequest = 40, ClassId = sample.ToString() ?? "" };

                            // The extension is the text after the last dot. For example,
                            // "…/report.PDF" gives "PDF", which lowercases to "pdf" and shows the
                            // PDF icon. A URL with no dot yields the whole string and falls to the
                            // generic icon.
                            string[] types = docs.imageUrl.Split('.');
                            var extension = types[types.Length - 1];
                            if (extension.ToLower().Equals("pdf"))
                            {
                                downloadImage.Source = "doc_pdf.png";
                            }
                            else if (extension.ToLower().Equals("png") || extension.ToLower().Equals("jpeg") || extension.ToLower().Equals("jpg"))
                            {
                                // Image documents show the file itself as a thumbnail loaded from
                                // its URL.
                                downloadImage.Source = ImageSource.FromUri(new Uri(docs.imageUrl));
                            }
                            else
                            {
                                downloadImage.Source = "doc_other.png";
                            }
                            downloadImage.GestureRecognizers.Add(grid_ChildTap);

                            var doc_name = new Label { FontSize = 18, FontAttributes = FontAttributes.Bold, Text = docs.documentsName, TextColor = Color.Black, ClassId = sample.ToString() ?? "" };
                            StackLayout s = new StackLayout() { ClassId = sample.ToString() ?? "" };
                            s.Children.Add(doc_name);
                            s.GestureRecognizers.Add(grid_ChildTap);
                            // The validity label is added only when the validForm field has text;
                            // validTill is appended only inside that case.
                            if (!string.IsNullOrWhiteSpace(docs.validForm))
                            {
                                // If either date cannot be parsed, the empty catch drops the whole
                                // validity label but keeps the row.
                                try
                                {
                                    var doc_validForm = new Label { FontSize = 16, FontAttributes = FontAttributes.Bold };
                                    // DateTime.Parse uses the current culture; the output shows
                                    // the month abbreviation, a two-digit day and a four-digit
                                    // year.
                                    doc_validForm.Text = AppResources.agencydocs_validFrom + DateTime.Parse(docs.validForm).ToString("MMM dd, yyyy");
                                    doc_validForm.TextColor = Color.Gray;
                                    doc_validForm.ClassId = sample.ToString() ?? "";
                                    if (!string.IsNullOrWhiteSpace(docs.validTill))
                                    {
                                        doc_validForm.Text += "\n" + AppResources.agencydocs_validTill + DateTime.Parse(docs.validTill).ToString("MMM dd, yyyy");
                                    }
                                    s.Children.Add(doc_validForm);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // Both the name label and its stack get the recognizer, so a tap on
                            // the name or on the stack's area opens the document.
                            doc_name.GestureRecognizers.Add(grid_ChildTap);
                            // Two columns: a fixed 60-unit column for the icon and a star column
                            // taking the remaining width for the text; one auto-height row.
                            var g = new Grid
                            {
                                Margin = new Thickness(20, 10, 20, 10),
                                ClassId = sample.ToString() ?? ""
                            };
                            g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
                            g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                            g.Children.Add(downloadImage, 0, 0);
                            g.Children.Add(s, 1, 0);
                            // Added only after the row is built, at index sample, keeping doc_url
                            // aligned with the ClassIds.
                            doc_url.Add(docs.imageUrl);
                            sample++;

                            stack_docs.Children.Add(g);
                            //line
                            stack_docs.Children.Add(new BoxView { Color = Color.FromHex("#007dbf"), HeightRequest = 0.5 });

                        }
                    }
                    else
                    {
                        // Shown only for a non-"102" code; a "102" response with an empty dataList
                        // leaves just the header.
                        var noAgency = new Label { FontSize = 20, FontAttributes = FontAttributes.Bold, Text = AppResources.agencydocs_nodocs };
                        noAgency.TextColor = Color.Black;
                        noAgency.HorizontalTextAlignment = TextAlignment.Center;
                        stack_docs.Children.Add(noAgency);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Placed after the try/catch so it runs on success and on swallowed failures alike; a
            // failed request leaves only the header on screen.
            indicatorLayout.IsVisible = false;
            actIndicator2.IsVisible = false;
        }
        /// <summary>
        /// Shows the agency picker again without clearing the current documents; the frames built
        /// during the first load are reused.
        /// </summary>
        void Handle_Clicked(object sender, System.EventArgs e)
        {
            stackContacts.IsVisible = true;
            contact_View.IsVisible = true;
        }
    }
}
