/*
 * Shows the user's connections (agencies, clients or caregivers) as a list of tappable cards and
 * opens the home screen for the one the user picks. Each time the page appears it posts the user's
 * phone number and device details to the agencies endpoint, sorts the returned entries by company
 * name and builds one card per entry in a single-column grid. The static agencyData list is
 * refilled in the same loop, so card position in the grid and position in agencyData match, and
 * Settings.indexOfClient is the shared index into both. The stored card is highlighted after
 * loading; tapping a card moves the highlight, stores the new index and profile values in
 * Settings, and replaces the app's main page with Cruiser_Home.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.CustomViews;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media.Abstractions;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using Grid = Xamarin.Forms.Grid;
using Image = Xamarin.Forms.Image;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle
{
    public partial class Connections : ContentPage
    {
        /// <summary>
        /// Static, so it is shared by every instance of this page; it is cleared and refilled on
        /// each successful load, and Settings.indexOfClient indexes into it.
        /// </summary>
        public static List<ResponseJson_AgencySpecificData> agencyData = new List<ResponseJson_AgencySpecificData>();

        /// <summary>
        /// One recognizer instance is attached to every card, so the handler relies on the sender
        /// to tell which card was tapped.
        /// </summary>
        TapGestureRecognizer selectAgency = new TapGestureRecognizer();

        public Connections()
        {
            InitializeComponent();

            //Tap Gesture for Selecting any client
            selectAgency.Tapped += SelectAgency_Tapped;
        }

        protected override void OnAppearing()
        {
            // The load task is discarded rather than awaited, so base.OnAppearing runs at once and
            // the list is fetched again every time the page becomes visible.
            Segment_Analytics.Segment_Screen("Connections");
            //call service to get client/connected agencies
            _= CallGetClients_ConnectedAgencies();

            base.OnAppearing();
        }

        /// <summary>
        /// Relies on the grid holding only card frames, added in the same order as agencyData, so a
        /// card's child index is also its index into agencyData.
        /// </summary>
        public void SelectAgency_Tapped(object sender, EventArgs e)
        {
            try
            {
                //get frame View that user selected
                Frame frame = (Frame)sender;

                //get grid related to selected frame
                Grid currentGrid = (Grid)frame.Parent;
               
                //get previously selected agency and set its background normal
                ((Frame)currentGrid.Children[Settings.indexOfClient]).BackgroundColor = Color.Transparent;

                //set currently selected view
                frame.BackgroundColor = (Color)Application.Current.Resources["darkCreamColor"];

                //save current client's value in local DB
                Settings.indexOfClient = currentGrid.Children.IndexOf(frame);

                //get current clients data
                Settings.messageBadge = Convert.ToInt32(agencyData[Settings.indexOfClient].messageCount);

                //get profile image & name from client/agency data
                if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].clientFirstName))
                {
                    // Profile image and names are overwritten only when the entry has a non-blank
                    // client first name; otherwise the previous Settings values stay.
                    Settings.ProfileImage = agencyData[Settings.indexOfClient].clientImageUrl;
                    Settings.FirstName = agencyData[Settings.indexOfClient].clientFirstName;
                    Settings.LastName = agencyData[Settings.indexOfClient].clientLastName;
                }

                bool isUserCaregiver = agencyData[Settings.indexOfClient].userType.Equals("caregiver") ? true : false;
                // Cruiser_Home reads the index in its own list, so it gets this page's reloaded list.
                Cruiser_Home.agencyData = agencyData.ToList();
                // Replacing MainPage instead of pushing means this page is not left on a
                // navigation back stack.
                App.Current.MainPage = new NavigationPage(new Cruiser_Home())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception m)
            {
                 Segment_Analytics.Segment_Exception(m.Message, m.StackTrace, "SelectAgency_Tapped(object sender, EventArgs e)", "Connections");
            }
        }

        /// <summary>
        /// Shows a loading overlay, calls the agencies service, and on responseCode "102" rebuilds
        /// the card list and restores the highlight from Settings.indexOfClient. The overlay is
        /// hidden and the list shown again after the try/catch in every path that returns normally,
        /// including errors that were caught.
        /// </summary>
        public async Task CallGetClients_ConnectedAgencies()
        {
            try
            {
                overlay.IsVisible = true;
                stack_Agency.IsVisible = false;

                //Making Rest Service Call
                using (var client = new HttpClient())
                {
                    string contentType = "application/json";
                    //serialize
                    var objRequestJson = new JObject();
                    // The request body carries the stored mobile number, the device registration
                    // token and the platform name from Device.RuntimePlatform.
                    objRequestJson.Add("mobileNo", Settings.MobilePhone);
                    objRequestJson.Add("deviceRegistrationId", Settings.DeviceToken);
                    objRequestJson.Add("deviceType", Device.RuntimePlatform);
                    
                    //Adding token key to header
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    //converting request to String
                    var RequestJsonFinal = JsonConvert.SerializeObject(objRequestJson);

                    // The endpoint is the base URL joined with the agencies path from
                    // Cruiser_Constants.
                    Uri webService = new Uri(Cruiser_Constants.baseURL + Cruiser_Constants.getAgencies);

                    var response = await client.PostAsync(webService,
                        new StringContent(objRequestJson.ToString(), Encoding.UTF8, contentType));

                    // Logs the call with its status code and the serialized request text;
                    // RequestJsonFinal is used here only, while the body sent is
                    // objRequestJson.ToString().
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getAgencies, response.StatusCode.ToString()??"",
                        "", RequestJsonFinal);

                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();

                        //Deserializing our response
                        ResponseJson_GetClients_AgenciesData RetrieveClientResponse =
                            JsonConvert.DeserializeObject<ResponseJson_GetClients_AgenciesData>(result);

                        // A successful HTTP status is not enough: the cards are rebuilt only when
                        // the body's responseCode is "102". For any other code the stack has just
                        // been cleared, so the page shows no cards and agencyData keeps its
                        // earlier contents.
                        var checkResponse = RetrieveClientResponse.responseCode;

                        //Clear stack previous data
                        stack_Agency.Children.Clear();
                        
                        if (checkResponse.Equals("102"))
                        {
                            //Registring user properties 
                            try
                            {
                                // Identifies the user to Segment with name, email, phone and app
                                // version plus device and app context; its own try/catch keeps a
                                // failure here from stopping the list from being built.
                                var version = Xamarin.Essentials.VersionTracking.CurrentVersion;
                                Analytics.Client.Identify(Settings.MobilePhone, new Traits
                                {
                                    {"name", Settings.FirstName + " " + Settings.LastName},
                                    {"email", Settings.Email},
                                    {"mobile phone", Settings.MobilePhone},
                                    {"App Version", version}
                                }, new Options().SetContext(new Context
                                {
                                    {
                                        "device", new Dict
                                        {
                                            
                                            {"manufacturer", DeviceInfo.Manufacturer},
                                            {"model", DeviceInfo.Model},
                                            {"type", DeviceInfo.Platform},
                                            {"token", Settings.DeviceToken},
                                            {"devicetype", DeviceInfo.DeviceType}
                                        }
                                    },
                                    {
                                        "app", new Dict
                                        {
                                            {"name", DeviceInfo.Name},
                                            {"version", DeviceInfo.Version},
                                            {"build", DeviceInfo.VersionString},
                                            {"namespace", "com.example.careapp"}
                                        }
                                    }
                                }));
                            }
                            catch (Exception e)
                            {
                                Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "CallGetClients_ConnectedAgencies()", "Connections");
                                Console.WriteLine(e);
                            }
                            
                            //Arranging in ascending order
                            RetrieveClientResponse.dataList =
                                RetrieveClientResponse.dataList.OrderBy(o => o.companyName).ToArray();
                            
                            //initialize grid
                            Grid gridAgency = new Grid();
                            //add scroll to grid
                            stack_Agency.Children.Add(new ScrollView
                            {
                                Content = gridAgency
                            });
                            int rowGrid = 0;

                            // Emptied just before the loop so that it ends up holding exactly the
                            // sorted entries, one per grid row, in the same order.
                            agencyData.Clear();
                            //Iterating Through All Agencies as well as Clients
                            foreach (var item in RetrieveClientResponse.dataList)
                            {
                                // Each card gets the shared tap recognizer, so tapping it calls
                                // SelectAgency_Tapped with the card as sender.
                                var card = new Frame
                                {
                                    BorderColor = (Color) Application.Current.Resources["darkBlueColor"],
                                    HasShadow = false
                                    , GestureRecognizers =
                                    {
                                        selectAgency
                                    }
                                };

                                //adding stack layout on each frame
                                var frameStackLayout = new StackLayout
                                    {Orientation = StackOrientation.Horizontal};
                                card.Content = frameStackLayout;

                                //create imageView for Client
                                var background = new Frame { CornerRadius = 30 };
                                background.HeightRequest = 60;
                                background.WidthRequest = 60;
                                background.HorizontalOptions = LayoutOptions.Center;
                                background.Padding = 0;
                                background.IsClippedToBounds = true;
                                var image = new Custom_ImageCircle
                                {
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.Center,
                                    HeightRequest = 60,
                                    WidthRequest = 60
                                };

                                background.Content = image;

                                // A clientImageUrl is used only if it contains "https"; any other
                                // non-blank value falls back to the bundled placeholder image. The
                                // type branches below may replace this source again.
                                if (!string.IsNullOrWhiteSpace(item.clientImageUrl))
                                {
                                    if (item.clientImageUrl.Contains("https"))
                                    {
                                        image.Source = item.clientImageUrl;
                                    }
                                    else
                                    {
                                        image.Source = "sample_pic.png";
                                        Console.WriteLine("Image Url not in proper format Line: 295 (Home Details)");
                                    }
                                }
                                
                                Label lblclientName = new Label();
                                lblclientName.Text = item.clientFirstName + " " + item.clientLastName;
                                lblclientName.FontSize = 16;
                                lblclientName.TextColor = (Color) Application.Current.Resources["darkBlueColor"];
                                lblclientName.FontAttributes = FontAttributes.Bold;

                                Label lblCompanyName = new Label();
                                lblCompanyName.Text = item.companyName;
                                lblCompanyName.FontSize = 14;
                                lblCompanyName.TextColor = (Color) Application.Current.Resources["darkBlueColor"];

                                Label lblAgencyMobNo = new Label();
                                lblAgencyMobNo.Text = "Mob: " + item.contactNo;
                                lblAgencyMobNo.FontSize = 14;
                                lblAgencyMobNo.TextColor = (Color) Application.Current.Resources["darkBlueColor"];

                                Label lblOtherContact = new Label();
                                lblOtherContact.Text = item.userType.ToUpper();

                                lblOtherContact.FontSize = 14;
                                lblOtherContact.TextColor = (Color) Application.Current.Resources["darkBlueColor"];

                                // The entry's type picks how the card reads: "client" shows the
                                // agency name and image labelled AGENCY, any other non-blank type
                                // shows the client's name with the other contact labelled FAMILY
                                // and keeps the client image, and a blank type shows the company
                                // labelled CAREGIVER with the agency image.
                                if (!string.IsNullOrWhiteSpace(item.type))
                                {
                                    if (item.type.Equals("client"))
                                    {
                                        lblclientName.Text = item.companyName;
                                        lblCompanyName.Text = "Connected as " + item.clientFirstName + " " +
                                                              item.clientLastName;
                                        lblOtherContact.Text = "AGENCY";
                                        
                                        // Unlike the other branches, this image URL is assigned
                                        // without the "https" check or placeholder fallback.
                                        image.Source = item.imageUrl;
                                    }
                                    else
                                    {
                                        lblclientName.Text = item.clientFirstName + " " + item.clientLastName;
                                        lblCompanyName.Text = "Connected as " + item.otherContactFirstName + " " +
                                                              item.otherContactLastName;
                                        lblOtherContact.Text = "FAMILY";
                                    }
                                }
                                else
                                {
                                    // With a blank type, an imageUrl containing "https" is used; a
                                    // non-https or blank value falls back to the placeholder.
                                    if (!string.IsNullOrWhiteSpace(item.imageUrl))
                                    {
                                        if (item.imageUrl.Contains("https"))
                                        {
                                            image.Source = item.imageUrl;
                                        }
                                        else
                                        {
                                            image.Source = "sample_pic.png";
                                            Console.WriteLine("Image Url not in proper format Line: 295 (Home Details)");
                                        }
                                    }
                                    else
                                    {
                                        image.Source = "sample_pic.png";
                                        Console.WriteLine("Image Url not in proper format Line: 295 (Home Details)");
                                    }

                                    lblclientName.Text = item.companyName;
                                    lblCompanyName.Text = "Connected as " + item.clientFirstName + " " +
                                                          item.clientLastName;
                                    lblOtherContact.Text = "CAREGIVER";
                                }

                                // The image goes first in the horizontal layout and the label
                                // stack second; the highlight code later reaches the labels as
                                // child 1 of this layout.
                                frameStackLayout.Children.Add(image);
                                //Stacklayout to hold client and agency detail
                                var vStackLayout = new StackLayout();
                                // Label order is name, company, mobile, role; the highlight code
                                // turns children 0 to 3 white by these positions.
                                vStackLayout.Children.Add(lblclientName);
                                vStackLayout.Children.Add(lblCompanyName);
                                vStackLayout.Children.Add(lblAgencyMobNo);
                                vStackLayout.Children.Add(lblOtherContact);

                                frameStackLayout.Children.Add(vStackLayout);

                                // Added in the same iteration as its card, which keeps agencyData
                                // index and grid child index equal.
                                agencyData.Add(item);

                                //add frameview on gridview
                                gridAgency.Children.Add(card, 0, rowGrid);
                                //Adding row one by one
                                gridAgency.RowDefinitions.Add(new RowDefinition()
                                {
                                    Height = new GridLength(1, GridUnitType.Star)
                                });
                                rowGrid++;
                                
                            }

                            // Keeps a stored index from a longer earlier list from pointing past
                            // the end; for example, an index of 5 with 3 returned entries becomes
                            // 0.
                            if (Settings.indexOfClient >= RetrieveClientResponse.dataList.Length)
                            {
                                Settings.indexOfClient = 0;
                            }

                            // With a single connection the first card is always the one
                            // highlighted.
                            if (RetrieveClientResponse.dataList.Length == 1)
                            {
                                Settings.indexOfClient = 0;
                            }

                            //select any client default yourself
                            var currentClient = (Frame) gridAgency.Children[Settings.indexOfClient];


                            currentClient.BackgroundColor = (Color) Application.Current.Resources["darkCreamColor"];
                            // Sets the message badge from the highlighted entry on each load, not
                            // only when a card is tapped.
                            Settings.messageBadge = Convert.ToInt32(agencyData[Settings.indexOfClient].messageCount);

                            // Child 0 of the card's horizontal layout is the image and child 1 is
                            // the label stack; the four labels are turned white for contrast
                            // against the cream highlight.
                            var stackValue = (StackLayout) ((StackLayout) currentClient.Content).Children[1];
                            ((Label) stackValue.Children[0]).TextColor = Color.White;
                            ((Label) stackValue.Children[1]).TextColor = Color.White;
                            ((Label) stackValue.Children[2]).TextColor = Color.White;
                            ((Label) stackValue.Children[3]).TextColor = Color.White;

                            // Same rule as the tap handler: profile values are replaced only when
                            // the client first name is non-blank.
                            if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].clientFirstName))
                            {
                                Settings.ProfileImage = agencyData[Settings.indexOfClient].clientImageUrl;
                                Settings.FirstName = agencyData[Settings.indexOfClient].clientFirstName;
                                Settings.LastName = agencyData[Settings.indexOfClient].clientLastName;
                            }
                        }
                    }
                    else if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        // A 401 status is treated as an expired session: the user is alerted
                        // first, then the session-invalid logout runs.
                        await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");

                        //Logout Here
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                    else
                    {
                        // Any other failing status shows the same "not connected" message whatever
                        // the body says, and empties agencyData so no stale entry can be selected.
                        var result1 = await response.Content.ReadAsStringAsync();
                        
                        await DisplayAlert("Messages","You are not connected to any agency/caregivers, please send us a feedback from left menu or you can invite users", "Ok");
                        agencyData.Clear();
                        overlay.IsVisible = false;
                        stack_Agency.IsVisible = true;
                    }
                }
            }
            catch (Exception e)
            {
                Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "CallGetClients_ConnectedAgencies()", "Connections");
                overlay.IsVisible = false;
                stack_Agency.IsVisible = true;
                Console.WriteLine(e);
            }
            // Runs after both the normal path and the catch, so the overlay is cleared and the
            // list shown again once loading ends.
            overlay.IsVisible = false;
            stack_Agency.IsVisible = true;
        }

        

        /// <summary>
        /// Pushes the invite page on top of the current navigation stack, so the user can return
        /// here with back.
        /// </summary>
        async void Invite_Clicked(object sender, EventArgs e)
        {
            Segment_Analytics.Segment_Track("Click on invite button");
            await Navigation.PushAsync(new Invite_CareProviders());
        }
    }
}
