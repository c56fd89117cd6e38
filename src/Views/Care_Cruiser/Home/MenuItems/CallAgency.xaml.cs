/*
 * Shows a page listing care agencies fetched from the server and lets the user dial one of an
 * agency's numbers. The constructor builds the header and shared controls, then starts
 * getAgencyList. That method posts the user's ids, flattens each agency's contacts into
 * listContacts tagged with the company name, and draws one tappable frame per agency. Tapping a
 * frame makes frame_Tapped fill the stackContacts overlay with that agency's numbers, found by
 * matching company name. Tapping a number makes Contact_Cell_Tapped read it back out of the row
 * and open a tel: URI, while the other handlers go home, open notifications or hide the overlay.
 */
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Constants = Garsania.Data.Constants;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems
{
    public partial class CallAgency : ContentPage
    {

        /// <summary>
        /// Flat list of every contact of every agency, each stamped with its agency's company name
        /// so frame_Tapped can filter by it; getAgencyList only appends to it and nothing here
        /// clears it.
        /// </summary>
        List<AgencyContactList> listContacts;
        /// <summary>
        /// Set as rootContent's content while the request runs, then swapped for scrollView once
        /// the agencies are drawn.
        /// </summary>
        ActivityIndicator indicator;
        /// <summary>
        /// Holds the header label followed by one frame per agency, and becomes scrollView's
        /// content.
        /// </summary>
        StackLayout parentStack;
        ScrollView scrollView;

        public CallAgency()
        {
            listContacts = new List<AgencyContactList>();

            indicator = new ActivityIndicator()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true,
            };

            parentStack = new StackLayout();
            scrollView = new ScrollView();
            // One recognizer shared by every contact row built in frame_Tapped; the sender it
            // passes is the tapped row.
            tappedNumber = new TapGestureRecognizer();

            InitializeComponent();

            // Badge errors are swallowed so a missing service or toolbar item cannot stop the page
            // from being built.
            try
            {
                if (Device.RuntimePlatform == "iOS" && ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception e)
            {

            }
            // Subscribed once here; frame_Tapped attaches this same recognizer to each row, so
            // every row reaches Contact_Cell_Tapped.
            tappedNumber.Tapped += Contact_Cell_Tapped;

            // Added before getAgencyList runs so it stays the first child, above the agency
            // frames.
            parentStack.Children.Add(new Label()
            {
                Text = "Tap on an agency to call",
                FontSize = 22,
                TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                Margin = 5,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
            });

            // Not awaited: the constructor returns while the request is still running, and the
            // page shows the indicator until it finishes.
            getAgencyList();
        }

        TapGestureRecognizer tappedNumber;

        public async Task getAgencyList()
        {
            try
            {
                // The whole content area is replaced by the spinner until either the agency list
                // or the catch path takes over.
                rootContent.Content = indicator;
                indicator.IsVisible = true;
                indicator.IsRunning = true;

                using (HttpClient httpClient = new HttpClient())
                {
                    var value = "application/json";

                    JObject paramsData = new JObject();
                    paramsData.Add("loginUUID", Settings.CareClientId);
                    paramsData.Add("mobileNumber", Settings.MobilePhone);

                    // The serialized copy is used only for the analytics call, while the request
                    // body is built from the same JObject.
                    String getAllContactsParams = JsonConvert.SerializeObject(paramsData);

                    // The session id is sent as the bare Authorization value, with no scheme in
                    // front of it.
                    httpClient.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    var response = await httpClient.PostAsync(Data.Cruiser_Constants.baseURL + Data.Cruiser_Constants.getCallAgencyList, new StringContent(paramsData.ToString(), Encoding.UTF8, value));

                    string responseString = await response.Content.ReadAsStringAsync();
                    // The body is parsed before the status check. An empty or non-JSON body leaves
                    // jsonResponseData null so the status branches below still run.
                    JsonResponseAgencyData jsonResponseData = null;
                    try
                    {
                        jsonResponseData = JsonConvert.DeserializeObject<JsonResponseAgencyData>(responseString);
                    }
                    catch (JsonException)
                    {
                    }

                    // Every response, successful or not, is logged with its body, the parsed
                    // response code when there is one, and the request parameters.
                    Segment_Analytics.Segment_Webservice(Constants.getCallAgencyList, jsonResponseData?.ResponseCode, responseString, getAllContactsParams);
                    if (response.IsSuccessStatusCode)
                    {
                        // If a success response has a body that did not parse, jsonResponseData is
                        // null here, and the resulting exception goes to the outer catch, which
                        // shows the retry alert.
                        foreach (var item in jsonResponseData.list)
                        {
                            if (item.contactList != null)
                            {
                                foreach (AgencyContactList listItem in item.contactList)
                                {
                                    // A new entry is built instead of reusing listItem so
                                    // companyName comes from the parent agency; for example,
                                    // agency A with two numbers adds two entries, both named A.
                                    AgencyContactList agencyContact = new AgencyContactList();
                                    agencyContact.contactNo = listItem.contactNo;
                                    agencyContact.extraString = listItem.extraString;
                                    agencyContact.companyName = item.companyName;
                                    listContacts.Add(agencyContact);
                                }
                            }

                            // ClassId carries the company name so frame_Tapped can tell which
                            // agency was tapped from the sender alone.
                            Frame frame = new Frame()
                            {
                                BorderColor = Color.FromHex("#21194c"),
                                Padding = (Thickness)new Thickness(5, 5, 5, 5),
                                HasShadow = false,
                                Margin = (Thickness)new Thickness(10, 10, 10, 10),
                                ClassId = item.companyName
                            };

                            StackLayout horizontalLayout = new StackLayout()
                            {
                                Orientation = StackOrientation.Horizontal
                            };

                            // A 60 by 60 frame with corner radius 30 and clipping turns the agency
                            // image into a circle.
                            var frameProfileImage = new Frame()
                            {
                                CornerRadius = 30,
                                HeightRequest = 60,
                                WidthRequest = 60,
                                HorizontalOptions = LayoutOptions.Center,
                                Padding = 0,
                                IsClippedToBounds = true
                            };

                            var profileImage = new Image()
                            {
                                Source = item.imageUrl,
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center

                            };
                            frameProfileImage.Content = profileImage;

                            horizontalLayout.Children.Add(frameProfileImage);


                            var labelAgencyName = new Label()
                            {
                                Text = item.companyName,
                                VerticalTextAlignment = TextAlignment.Center,
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Center,
                                TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 20,
                                Margin = new Thickness(3, 0, 0, 0)
                            };

                            horizontalLayout.Children.Add(labelAgencyName);

                            frame.Content = horizontalLayout;

                            parentStack.Children.Add(frame);

                            // Reassigned on every pass with the same parentStack, which ends the
                            // same as setting it once.
                            scrollView.Content = parentStack;

                            // Each frame gets its own recognizer routed to frame_Tapped.
                            var tapped = new TapGestureRecognizer();
                            tapped.Tapped += frame_Tapped;
                            frame.GestureRecognizers.Add(tapped);
                        }

                        // Only the success path swaps in scrollView; on other statuses rootContent
                        // keeps the now hidden indicator.
                        rootContent.Content = scrollView;
                    }
                    else
                    {
                        var responseCode = response.StatusCode;

                        // Only 401 is handled, with an alert and a forced logout; other failure
                        // codes leave the page without any alert.
                        if (responseCode.Equals(System.Net.HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", Garsania.Resources.AppResources.alert_expirySession, "Ok");
                            Data.Cruiser_Constants.SessionInvalidLogout();
                        }
                    }
                    
                    // Runs on both status paths, leaving the contact overlay closed until a frame
                    // is tapped.
                    overlay.IsVisible = false;
                    indicator.IsVisible = false;
                    stackContacts.IsVisible = false;

                    indicator.IsRunning = false;
                }
            }
            catch (Exception e)
            {
                // Network, parsing and layout errors land here: they are logged, the spinner stops
                // and the user is asked to try again.
                Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "getAgencyList()", nameof(CallAgency));
                indicator.IsRunning = false;
                indicator.IsVisible = false;
                await DisplayAlert("Messages", "Unable to load agencies. Please try again.", "Ok");
            }
        }

        /// <summary>
        /// Response shape: list holds one entry per agency, each with its name, image URL and
        /// contact list.
        /// </summary>
        public class JsonResponseAgencyData
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
            public Agencylist[] list { get; set; }
        }

        private void frame_Tapped(object sender, EventArgs e)
        {
            try
            {
                overlay.IsVisible = true;
                stackContacts.IsVisible = true;

                // Cleared first so reopening the overlay for another agency shows only that
                // agency's numbers.
                stackContacts.Children.Clear();

                string companyName = (((Frame)sender).ClassId);

                Label agencyInstruction = new Label
                {
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold,
                    Text = "Select a number to call an agency",
                    Margin = 5,
                    TextColor = (Color)Application.Current.Resources["darkBlueColor"]
                };

                // Matches by company name, so agencies that share a name show their numbers
                // together.
                foreach (AgencyContactList item in listContacts)
                {
                    if (item.companyName.Equals(companyName))
                    {
                        StackLayout contactLayout = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Padding = (Thickness)new Thickness(5, 5, 5, 5)
                        };

                        Image callImage = new Image
                        {
                            Source = "call.png",
                            HeightRequest = 30,
                            WidthRequest = 30
                        };

                        Label txtPhoneNumber = new Label
                        {
                            Margin = new Thickness(5, 5, 5, 5)
                        };

                        // The number has to stay the first span, and the label the second child of
                        // the row, because Contact_Cell_Tapped reads them back by those positions.
                        FormattedString formattedString = new FormattedString();
                        formattedString.Spans.Add(new Span { Text = item.contactNo, ForegroundColor = (Color)Application.Current.Resources["darkBlueColor"], FontAttributes = FontAttributes.Bold, FontSize = 17 });
                        formattedString.Spans.Add(new Span { Text = "\n" + item.extraString, ForegroundColor = (Color)Application.Current.Resources["darkBlueColor"] });
                        txtPhoneNumber.FormattedText = formattedString;

                        contactLayout.Children.Add(callImage);
                        contactLayout.Children.Add(txtPhoneNumber);

                        // Adding the shared recognizer again on each tap is harmless because the
                        // rows are rebuilt after the clear.
                        contactLayout.GestureRecognizers.Add(tappedNumber);
                        stackContacts.Children.Add(contactLayout);
                    }
                }
            }
            catch (Exception error)
            {
                Segment_Analytics.Segment_Exception(error.Message, error.StackTrace, "frame_Tapped(object sender, EventArgs e)", nameof(CallAgency));
                Console.WriteLine(error);
            }
        }

        private void Contact_Cell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Relies on the row layout from frame_Tapped: child 0 is the icon, child 1 the
                // label, and span 0 the number, so a contact number of 5551234 opens tel:5551234.
                StackLayout stackLayout = (StackLayout)sender;
                Label label = (Label)stackLayout.Children[1];
                Span spannedText = (Span)label.FormattedText.Spans[0];
                // Any cast or URI error is only written to the console, so a bad number does
                // nothing visible.
                Device.OpenUri(new System.Uri(string.Format("tel:{0}", spannedText.Text)));

            }

            catch (Exception error)
            {
                Console.WriteLine(error);
            }
        }

        /// <summary>
        /// Replaces the app root with a new navigation page on Cruiser_Home instead of popping,
        /// which discards the current stack; platforms other than iOS and Android do nothing.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                try
                {
                    Application.Current.MainPage = new NavigationPage(new Cruiser_Home())     // Navigation page added for iOS. Otherwise black background
                    {
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };
                }
                catch (Exception error)
                {
                    Console.WriteLine("" + error.StackTrace);
                }
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                try
                {
                    Application.Current.MainPage = new NavigationPage(new Cruiser_Home())     
                    { 
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };
                }
                catch (Exception error)
                {
                    Console.WriteLine("" + error.StackTrace);
                }

            }
        }

        [Obsolete]
        protected override void OnAppearing()
        {
            // Only iOS refreshes the badge on each appearance, here on the first toolbar item, and
            // any failure is ignored.
            Device.OnPlatform(iOS: () =>
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }

                }
                catch (Exception)
                {

                }
                return;
            });
        }


        private void ClickNotifications(object sender, EventArgs e)
        {
            // The push is not awaited, so the handler returns before navigation completes.
            Navigation.PushAsync(new Notification_Form());
        }

        private void remindLater(object sender, EventArgs e)
        {
            // Hides only the overlay; stackContacts keeps its rows until the next frame tap clears
            // them.
            overlay.IsVisible = false;
        }
    }
}
