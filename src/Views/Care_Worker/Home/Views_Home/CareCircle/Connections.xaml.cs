/*
 * Loads the caregiver's connections from a web service each time the page appears, sorts them by
 * first name and rebuilds a grid of tappable cards inside stack_Agency, one card per connection.
 * While the request runs, overlay is shown and the list hidden, and both are restored when the
 * load ends. Each card stores the connection UUID in StyleId, the connection type in AutomationId
 * and the full name in ClassId. A single shared tap recognizer reads those three values to choose
 * and open the detail page. The static agencyData list mirrors the cards built by the latest
 * successful load.
 */
using Garsania.CustomViews;
using Garsania.LocalDB;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection;
using SignaturePad.Forms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Garsania.Data;
using Newtonsoft.Json.Linq;
using Garsania.Resources;
using Garsania.Models.ResponseJSON;

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Connections : ContentPage
    {
        /// <summary>
        /// One recognizer instance is attached to every card, so the handler tells cards apart only
        /// by the sender it receives.
        /// </summary>
        TapGestureRecognizer selectAgency = new TapGestureRecognizer();
     private static bool animation_Invite = true;

        /// <summary>
        /// Static, so it is shared by every instance of this page and outlives it. It is cleared
        /// and refilled in card order on each successful load, and emptied when the service returns
        /// a non-success status.
        /// </summary>
        public static List<GetConnections> agencyData = new List<GetConnections>();
        public Connections()
        {
            InitializeComponent();
            selectAgency.Tapped += SelectAgency_Tapped;
        }


        protected override void OnAppearing()
        {
            Segment_Analytics.Segment_Screen("Connections");
           
            // Not awaited, so OnAppearing returns while the request is still running. Returning
            // from a pushed detail page triggers this again and rebuilds the whole list.
            GetCg_Connections();
            base.OnAppearing();
        }

        #region SelectAgency
        public void SelectAgency_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The cast expects a card Frame built in GetCg_Connections; any other sender
                // throws and is logged by the catch below.
                Frame selectedAgency = (Frame)sender;
                Grid parent = (Grid)selectedAgency.Parent;

                // A card whose type is exactly "Independent" (case-sensitive) opens
                // Connection_Home, and every other type opens Connected_AgencyInfo. Both pages
                // receive the UUID from StyleId and the name from ClassId. A null type throws here
                // and is logged by the catch.
                if (selectedAgency.AutomationId.Equals("Independent"))//ccUUID
                {
                    Navigation.PushAsync(new Connection_Home(selectedAgency.StyleId, selectedAgency.ClassId));
                }
                else
                {
                    Navigation.PushAsync(new Connected_AgencyInfo(selectedAgency.StyleId, selectedAgency.ClassId));
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "SelectAgency_Tapped(object sender, EventArgs e)", pageName: "Connections");
            }
        }
        #endregion

        #region API Call
        public async Task GetCg_Connections()
        {
            try
            {
                // Overlay works as the loading indicator; the lines at the end of the method undo
                // this on both the success and the failure path.
                overlay.IsVisible = true;
                stack_Agency.IsVisible = false;

                //Creating Client
                using (var client = new HttpClient())
                {
                    var contentType = "application/json";
                    JObject MyContents = new JObject();
                    MyContents.Add("caregiverUUID", Settings.EmployeUUID);
                    MyContents.Add("jwtToken", Settings.SessionId);

                    // The deep clone lets the token be masked in the copy that is logged, while
                    // MyContents, which is sent, keeps the real token.
                    JObject logContents = (JObject)MyContents.DeepClone();
                    logContents["jwtToken"] = "***";
                    string body = JsonConvert.SerializeObject(logContents);

                    //Getting response
                    var response = await client.PostAsync(Constants.baseUrl + Constants.getCgConnections, new StringContent(MyContents.ToString(), Encoding.UTF8, contentType));

                    //Reading response string
                    var responseString = await response.Content.ReadAsStringAsync();
                    // The endpoint, status, full response body and masked request body are logged
                    // before the status is checked.
                    Segment_Analytics.Segment_Webservice(Constants.getCgConnections, response.StatusCode.ToString() ?? "", responseString.ToString(), body);

                    if (response.IsSuccessStatusCode)
                    {
                        //Decerializing Json string to model
                        var gCgConnections_JsonResp = JsonConvert.DeserializeObject<JsonResponse_GetConnections>(responseString);

                        // Removes the ScrollView from the previous load so repeated appearances do
                        // not stack lists.
                        stack_Agency.Children.Clear();
                        // OrderBy is stable, so equal first names keep the service's order; for
                        // example Zoe, Adam, Maya becomes Adam, Maya, Zoe. A null dataList throws
                        // and ends up in the outer catch.
                        gCgConnections_JsonResp.dataList = gCgConnections_JsonResp.dataList.OrderBy(o => o.FirstName).ToArray();
                        Grid gridContainer = new Grid();
                        stack_Agency.Children.Add(new ScrollView() { Content = gridContainer });

                        int row = 0;

                        agencyData.Clear();
                        foreach (GetConnections contact in gCgConnections_JsonResp.dataList)
                        {

                            // StyleId, AutomationId and ClassId carry the data that
                            // SelectAgency_Tapped reads when the card is tapped.
                            Frame frame = new Frame()
                            {
                                BorderColor = Color.FromHex("#393f4d"),
                                StyleId = contact.CareClientConnectUUID,
                                AutomationId = contact.type,
                                BackgroundColor = Color.White,
                                HasShadow = false
                            };
                            frame.GestureRecognizers.Add(selectAgency);
                            StackLayout stackView = new StackLayout { Orientation = StackOrientation.Horizontal };
                            frame.Content = stackView;

                            #region Agency Details
                            Frame imgFrame = new Frame
                            {
                                CornerRadius = 30,
                                HeightRequest = 60,
                                WidthRequest = 60,
                                HorizontalOptions = LayoutOptions.Center,
                                Padding = 0,
                                IsClippedToBounds = true,
                                BackgroundColor = Color.White
                            };
                            Custom_ImageCircle profileImage = new Custom_ImageCircle
                            {
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center,
                                HeightRequest = 60,
                                WidthRequest = 60,
                            };
                            imgFrame.Content = profileImage;
                            // A URL that is not blank is loaded from a Uri, and a malformed URL
                            // throws inside the Uri constructor. That error is caught locally, so
                            // the card is still built without an image. A blank URL uses the
                            // bundled placeholder.
                            if (!string.IsNullOrWhiteSpace(contact.clientImageUrl))
                            {
                                try
                                {
                                    if (!string.IsNullOrWhiteSpace(contact.clientImageUrl))
                                    {
                                        profileImage.Source = ImageSource.FromUri(new Uri(contact.clientImageUrl));
                                    }
                                    else
                                    {
                                        profileImage.Source = "sample_User.png";
                                    }
                                }
                                catch (Exception e)
                                {
                                    System.Console.WriteLine("Image Url not in proper format Line: 295 (Home Details)" + e.StackTrace);
                                }
                            }
                            else
                            {
                                profileImage.Source = "sample_User.png";
                            }

                            var userNameLbl = new Label { Text = contact.FirstName + " " + contact.LastName, FontSize = 16, FontAttributes = FontAttributes.Bold };
                            // Holds the name joined by a single space, for example "Ana Ruiz", and
                            // is passed on to the detail page.
                            frame.ClassId = contact.FirstName + " " + contact.LastName;

                            var contactLbl = new Label { Text = contact.MobileNo, FontSize = 14 };
                            var emailLbl = new Label { Text = contact.EmailId, FontSize = 14 };
                            stackView.Children.Add(profileImage);
                            var stacklbl = new StackLayout();
                            stacklbl.Children.Add(userNameLbl);
                            stacklbl.Children.Add(contactLbl);
                            stacklbl.Children.Add(emailLbl);
                            stackView.Children.Add(stacklbl);

                            #endregion
                         
                            agencyData.Add(contact);
                            // The grid has one column, and each contact goes into the next row
                            // with an auto height; the third contact, for example, lands in row 2.
                            gridContainer.Children.Add(frame, 0, row);
                            gridContainer.RowDefinitions.Add(new RowDefinition
                            {
                                Height = new GridLength(1, GridUnitType.Auto)
                            });

                            row++;
                        }
                    }
                    else
                    {
                        // The alert is awaited, so the overlay stays up until the user dismisses
                        // it.
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_connections_notFound, AppResources.alert_ok);
                        agencyData.Clear();
                        overlay.IsVisible = false;
                        stack_Agency.IsVisible = true;
                    }


                    response = null;
                }
            }
            
            catch (Exception ex)
            {
                // Every exception in the load is logged and swallowed, including network, parsing
                // and null-list errors, so callers never see a failure.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallGetClients_ConnectedAgencies()", pageName: "Connections");

                overlay.IsVisible = false;
                stack_Agency.IsVisible = true;
                Console.WriteLine(ex);
            }
            // Runs after both the success path and the catch, so the loading overlay is hidden
            // whenever the method finishes.
            overlay.IsVisible = false;
            stack_Agency.IsVisible = true;
        }
        #endregion

        /// <summary>
        /// An async void event handler; it opens the invite form on top of this page, and returning
        /// from it reloads the list through OnAppearing.
        /// </summary>
        private async void Invite_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Invite_Form());
        }

        void Handle_SKIP_Clicked(object sender, EventArgs e)
        {
            return;
        }

    }
}
