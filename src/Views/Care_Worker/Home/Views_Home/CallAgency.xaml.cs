/*
 * Loads the signed-in user's agencies from a web service and shows each one as a tappable card.
 * Tapping a card opens an overlay listing that agency's phone numbers, and tapping a number hands
 * a tel: URI to the platform. getAgencyList flattens every agency's contacts into listContacts,
 * tagging each with its company name. frame_Tapped later filters that list by the name stored in
 * the tapped card's ClassId, so cards only work once loading has finished. One shared recognizer,
 * tappedNumber, serves every number row, and Contact_Cell_Tapped reads the number back from the
 * row's layout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Segment;
using Segment.Model;
using Garsania.LocalDB;
using Garsania.Utils;
using System.Text;
using Xamarin.Essentials;
using System.Net.Http;
using Garsania.Data;
using Garsania.Resources;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Garsania.Views.Care_Worker.Home.Views_Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CallAgency : ContentPage
    {
        /// <summary>
        /// Flat list of every agency's contacts, each tagged with its company name; entries are
        /// only appended, so each call to getAgencyList adds to what is already there.
        /// </summary>
        List<AgencyContactList> listContacts;
        ActivityIndicator indicator;
        StackLayout parentStack;
        ScrollView scrollView;
        /// <summary>
        /// A single recognizer instance attached to every contact row; the tapped row arrives as
        /// sender.
        /// </summary>
        TapGestureRecognizer tappedNumber;
        public CallAgency()
        {
            listContacts = new List<AgencyContactList>();
            indicator = new ActivityIndicator { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, IsRunning = true };
            parentStack = new StackLayout();
            scrollView = new ScrollView();
            tappedNumber = new TapGestureRecognizer();
            try
            {
                InitializeComponent();
                // Hooked once here so rows added later by frame_Tapped only need to add the
                // recognizer, not subscribe again.
                tappedNumber.Tapped += new EventHandler(Contact_Cell_Tapped);
                // Added before the cards so it stays the first child of parentStack, above every
                // agency card.
                Label lbl = new Label { Text = AppResources.callagency_selectAgency, FontSize = 22, TextColor = Color.Black, Margin = 5, VerticalOptions = LayoutOptions.Center, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center };
                parentStack.Children.Add(lbl);
                // Not awaited: the constructor returns while the request runs, and getAgencyList's
                // own catch handles its failures, so this catch mainly sees errors from
                // InitializeComponent and the setup above.
                getAgencyList();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "CallAgency"));
            }
        }
        public async Task getAgencyList()
        {
            try
            {
                // The spinner replaces the whole page content until the loop below swaps in
                // scrollView.
                rootContent.Content = indicator;
                indicator.IsVisible = true;
                indicator.IsRunning = true;
                HttpClient httpClient;
                JObject jsonObject;
                string content;
                using (httpClient = new HttpClient())
                {
                    content = "application/json";
                    jsonObject = new JObject();
                    // The request body is a JSON object such as {"jwtToken": "<session>", "email":
                    // "<email>"}.
                    jsonObject.Add("jwtToken", Settings.SessionId);
                    jsonObject.Add("email", Settings.Email);
                    HttpResponseMessage httpResponse = await httpClient.PostAsync(Constants.baseUrl + Constants.getCallAgencyList, new StringContent(jsonObject.ToString(), Encoding.UTF8, content));
                    // This serialized copy is used only for the analytics call below, not for the
                    // request itself.
                    string request = JsonConvert.SerializeObject(jsonObject);
                    // A non-success status throws here and goes to the catch below, which stops
                    // the spinner and tells the user.
                    httpResponse.EnsureSuccessStatusCode();
                    var responseContent = await httpResponse.Content.ReadAsStringAsync();
                    // If the body deserializes to null, reading ResponseCode throws and the catch
                    // shows the no-agency alert.
                    var data = JsonConvert.DeserializeObject<JsonResponseAgencyData>(responseContent);
                    string jsonCode = data.ResponseCode;
                    Segment_Analytics.Segment_Webservice(Constants.getCallAgencyList, data.ResponseCode, responseContent, request);
                    // Only "102" builds the agency list; any other code shows the no-agency alert
                    // instead.
                    if (jsonCode == "102")
                    {
                        foreach (Agencylist details in data.list)
                        {
                            // An agency without contacts still gets a card, but tapping it adds no
                            // number rows.
                            if (details.contactList != null)
                            {
                                foreach (var item in details.contactList)
                                {
                                    AgencyContactList agencyContact = new AgencyContactList();
                                    agencyContact.contactNo = item.contactNo;
                                    agencyContact.extraString = item.extraString;
                                    agencyContact.companyName = details.companyName;
                                    listContacts.Add(agencyContact);
                                }
                            }

                            // ClassId carries the company name, which frame_Tapped uses as the
                            // key; two agencies with the same name would list each other's numbers
                            // together.
                            Frame frame = new Frame
                            {
                                BorderColor = Color.FromHex("#393f4d"),
                                Padding = 5,
                                HasShadow = false,
                                Margin = 10,
                                ClassId = details.companyName,
                                BackgroundColor = Color.White
                            };
                            StackLayout stack = new StackLayout { Orientation = StackOrientation.Vertical };
                            Frame imageFrame = new Frame { CornerRadius = 30 };
                            imageFrame.HeightRequest = 60;
                            imageFrame.WidthRequest = 60;
                            imageFrame.HorizontalOptions = LayoutOptions.Center;
                            imageFrame.Padding = 0;
                            imageFrame.IsClippedToBounds = true;
                            imageFrame.BackgroundColor = Color.White;
                            Image iconImage = new Image { Source = details.imageUrl, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                            imageFrame.Content = iconImage;
                            stack.Children.Add(imageFrame);
                            Label name = new Label
                            {
                                Text = details.companyName,
                                VerticalTextAlignment = TextAlignment.Center,
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Center,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 20,
                                Margin = new Thickness(3, 0, 0, 0)
                            };
                            stack.Children.Add(name);
                            frame.Content = stack;
                            parentStack.Children.Add(frame);
                            // Set on every pass; if data.list is empty the loop never runs, so an
                            // empty scrollView without the header label is shown.
                            scrollView.Content = parentStack;
                            // Each card gets its own recognizer, and frame_Tapped identifies the
                            // card through sender.
                            TapGestureRecognizer tapContact = new TapGestureRecognizer();
                            tapContact.Tapped += frame_Tapped;
                            frame.GestureRecognizers.Add(tapContact);
                        }
                        rootContent.Content = scrollView;
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
                        overlay.IsVisible = false;
                        indicator.IsVisible = false;
                        stackContacts.IsVisible = false;
                        indicator.IsRunning = false;
                    }
                    // Runs after both branches and leaves the overlay and contact panel hidden
                    // until a card is tapped.
                    overlay.IsVisible = false;
                    indicator.IsVisible = false;
                    stackContacts.IsVisible = false;
                    indicator.IsRunning = false;
                    jsonObject = null;
                    request = null;
                }
                httpClient = null;
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "CallAgency/getAgencyList"));
                // The spinner stops, but rootContent still holds it, so the page stays blank
                // behind the alert.
                indicator.IsRunning = false;
                indicator.IsVisible = false;
                await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
            }
        }
        /// <summary>
        /// Opens the overlay and rebuilds the contact rows for the tapped card by matching ClassId
        /// against each contact's companyName, using a case-sensitive ordinal comparison.
        /// </summary>
        private void frame_Tapped(object sender, EventArgs e)
        {
            try
            {
                overlay.IsVisible = true;
                stackContacts.IsVisible = true;
                // Clearing first keeps rows from a previously tapped agency from piling up.
                stackContacts.Children.Clear();
                var id = ((Frame)sender).ClassId;
                Label label = new Label { FontSize = 18, FontAttributes = FontAttributes.Bold, Text = AppResources.callagency_select };
                label.Margin = 5;
                label.TextColor = Color.Black;
                // A contact whose companyName is null throws here, and the exception is logged and
                // rethrown.
                foreach (var item in listContacts)
                {
                    if (item.companyName.Equals(id))
                    {
                        StackLayout stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                        stackLayout.Padding = 5;
                        // The icon must stay child 0 and the label child 1, because
                        // Contact_Cell_Tapped reads the label at index 1.
                        Image call = new Image { Source = "call.png", HeightRequest = 30, WidthRequest = 30 };
                        Label contactDetail = new Label();
                        contactDetail.Margin = new Thickness(5);
                        var text = new FormattedString();
                        // The number must be the first span, since Contact_Cell_Tapped dials
                        // Spans[0]; the second span holds the extra text on its own line.
                        text.Spans.Add(new Span { Text = item.contactNo, ForegroundColor = Color.Black, FontAttributes = FontAttributes.Bold, FontSize = 17 });
                        text.Spans.Add(new Span { Text = "\n" + item.extraString, ForegroundColor = Color.Black });
                        contactDetail.FormattedText = text;
                        stackLayout.Children.Add(call);
                        stackLayout.Children.Add(contactDetail);
                        // Reuses the shared recognizer; the handler relies on sender to tell the
                        // rows apart.
                        stackLayout.GestureRecognizers.Add(tappedNumber);
                        stackContacts.Children.Add(stackLayout);
                    }
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "CallAgency/frame_Tapped"));
                throw ex;
            }
        }
        /// <summary>
        /// Recovers the number from the tapped row's layout rather than from listContacts.
        /// </summary>
        private void Contact_Cell_Tapped(object sender, EventArgs e)
        {
            try
            {
                var cell = sender as StackLayout;
                // For a row [Image, Label with spans "12345" and "\nOffice"], this picks "12345",
                // and the code below opens "tel:12345".
                Span phoneNumberWithoutPlus = ((Label)cell.Children[1]).FormattedText.Spans[0];
                // The text goes into the URI unchanged, so any spaces or symbols from the service
                // are included; a malformed URI throws and is only logged.
                Device.OpenUri(new Uri(String.Format("tel:{0}", phoneNumberWithoutPlus.Text)));
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "CallAgency"));
            }
        }
        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replaces the whole navigation stack with a fresh home page, so Back cannot
                // return here.
                Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White,
                };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "CallAgency"));
            }
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // Not awaited, so this catch only sees errors raised before the push first yields.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                           .Add("Exception ", ex.StackTrace)
                           .Add("Exception Message ", ex.Message)
                           .Add("Exception Class ", "CallAgency"));
            }
        }

        private async void remindLater(object sender, EventArgs e)
        {
            // Hides only the overlay; stackContacts keeps its current visibility.
            overlay.IsVisible = false;
        }
    }
}
