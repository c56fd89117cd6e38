/*
 * Shows the agencies linked to one care-circle connection as a scrollable list of cards, each with
 * a logo, name, tappable phone number, email and address. The constructor stores the connection
 * id, builds the XAML, wires one shared tap handler, then starts the fetch without awaiting it.
 * The fetch posts the logged-in user's id, session token and the connection id as JSON, passes a
 * masked copy of the request and the raw reply to Segment_Analytics, then sorts the agencies by
 * company name and adds one framed card per grid row. The loading overlay ends hidden and the list
 * area shown on every path.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Connected_AgencyInfo : ContentPage
    {
        /// <summary>
        /// One recognizer instance is attached to every contact label, so the handler can only tell
        /// them apart by the sender; the number to dial therefore travels on each label's ClassId.
        /// </summary>
        TapGestureRecognizer selectedContact = new TapGestureRecognizer();

        /// <summary>
        /// strUUID is sent as the "uuid" field of the agency request.
        /// </summary>
        string strUUID = "", strName = "";
        public Connected_AgencyInfo(string CareClientConnectUUID, string Name)
        {
            strUUID = CareClientConnectUUID;
            strName = Name;
            InitializeComponent();
            selectedContact.Tapped += SelectedContact_Tapped;
            // Must stay after InitializeComponent because it touches overlay and stack_Agency. It
            // is not awaited, so the constructor returns while the request runs; its exceptions
            // are caught inside the method rather than surfacing here.
            GetCg_AgencyInfo();
        }

        void SelectedContact_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The cast assumes the recognizer is only ever attached to Labels. ClassId holds
                // the raw ContactNo from the card, passed to the dialer unchanged; a failed cast
                // or a dialer error, such as an empty number, is reported below instead of
                // crashing the page.
                var mylabel = (Label)sender;
                PhoneDialer.Open(mylabel.ClassId);
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message,ex.StackTrace,"SelectedContact_Tapped()","Connected_AgencyInfo");   
            }
        }


        public async Task GetCg_AgencyInfo()
        {
            // Shown before the first await so it covers the whole network wait.
            overlay.IsVisible = true;
            try
            {
                
                using (HttpClient client = new HttpClient())
                {
                    string mediaType = "application/json";
                    JObject jObject = new JObject();                
                    jObject.Add("loginUUID", Garsania.LocalDB.Settings.EmployeUUID);
                    jObject.Add("jwtToken", Garsania.LocalDB.Settings.SessionId);
                    jObject.Add("uuid", strUUID);
                    // DeepClone gives an independent copy, so masking jwtToken with "***" for the
                    // analytics record leaves the real token in jObject, which is what is actually
                    // posted.
                    JObject logObject = (JObject)jObject.DeepClone();
                    logObject["jwtToken"] = "***";
                    string strRequest = JsonConvert.SerializeObject(logObject);
                    
                    HttpResponseMessage reply = await client.PostAsync(Constants.baseUrl + Constants.getCGConnectedAgencyInfo, new StringContent(jObject.ToString(), Encoding.UTF8, mediaType));
                    string vs = await reply.Content.ReadAsStringAsync();
                    // Status and body are reported for every reply, successful or not, before the
                    // status is checked.
                    Segment_Analytics.Segment_Webservice(Constants.getCGConnectedAgencyInfo,reply.StatusCode.ToString(),vs,strRequest);
                    if (reply.IsSuccessStatusCode)
                    {                                             
                        var myValue = JsonConvert.DeserializeObject<JsonResponse_GetCircleAgencyInfo>(vs);
                       
                        // Clearing first keeps a repeated call from stacking a second list under
                        // the first.
                        stack_Agency.Children.Clear();

                        // Sorted with the default string comparer. A null list makes OrderBy
                        // throw, which lands in the catch below and still reveals the page with no
                        // cards.
                        myValue.list = myValue.list.OrderBy(o => o.CompanyName).ToArray();
                        Grid grid = new Grid();
                        ScrollView scrollView = new ScrollView
                        {
                            Content = grid
                        };

                        stack_Agency.Children.Add(scrollView);

                        // count is the grid row for the current agency: each card goes in column 0
                        // at row count with a matching Auto-height row definition, so three
                        // agencies fill rows 0, 1 and 2, each as tall as its card.
                        int count = 0;
                        foreach (var item in myValue.list)
                        {                           
                            var stackContent = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Center,
                            };

                            var frame = new Frame
                            {
                                HasShadow = false,
                                BorderColor = Color.FromHex("#393f4d"),
                                BackgroundColor = Color.White,
                                Content = stackContent
                            };

                            var image = new CustomViews.Custom_ImageCircle
                            {
                                HorizontalOptions=LayoutOptions.Center,
                                VerticalOptions=LayoutOptions.Center,
                                HeightRequest=100,
                                WidthRequest=100,
                            };

                            // Only values containing "https:" are fetched; anything else,
                            // including plain http addresses, gets the bundled placeholder. A
                            // malformed https string makes the Uri constructor throw, and the
                            // catch leaves the image without a source while the rest of the card
                            // is still built.
                            if (!String.IsNullOrWhiteSpace(item.LogoImage))
                            {
                                try
                                {
                                    if (item.LogoImage.Contains("https:"))
                                    {
                                        image.Source = ImageSource.FromUri(new Uri(item.LogoImage));
                                    }
                                    else
                                    {
                                        image.Source = "sample_User.png";
                                    }
                                }
                                catch (Exception ex)
                                {
                                     Console.WriteLine("Image Url not in proper format Line: 295 (Home Details)"+ex.StackTrace);
                                }
                            }
                            else
                            {
                                image.Source = "sample_User.png";
                            }

                            var lblName = new Label
                            {
                                FontSize = 14,
                                FormattedText = new FormattedString
                                {
                                    Spans =
                                    {
                                        new Span { Text = AppResources.unavailability_agencyName, FontAttributes = FontAttributes.Bold, ForegroundColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) },
                                        new Span { Text = ": " + item.CompanyName, ForegroundColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }
                                    }
                                }
                            };

                            // ClassId is what SelectedContact_Tapped reads to dial, so it must
                            // hold the number itself, not the display text.
                            var lblContact = new Label
                            {
                                FontSize = 14,
                                ClassId = item.ContactNo,
                                FormattedText = new FormattedString
                                {
                                    Spans =
                                    {
                                        new Span { Text = AppResources.lbl_contactAgency, FontAttributes = FontAttributes.Bold, ForegroundColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) },
                                        new Span { Text = ": " + item.ContactNo, ForegroundColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }
                                    }
                                },
                                GestureRecognizers = { selectedContact, }
                            };

                            var lblEmail = new Label
                            {
                                FontSize = 14,
                                FormattedText = new FormattedString
                                {
                                    Spans =
                                    {
                                        new Span { Text = AppResources.lbl_Email, FontAttributes = FontAttributes.Bold, ForegroundColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) },
                                        new Span { Text = ": " + item.EmailId, ForegroundColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }
                                    }
                                }
                            };

                            // Parts are joined as Address + "," + AddressLine + " " + City, so "12
                            // High St", "Flat 2", "Leeds" becomes "12 High St,Flat 2 Leeds"; a
                            // null part becomes an empty string and leaves the separator behind.
                            var lblAddress = new Label
                            {
                                FontSize = 14,
                                FormattedText = new FormattedString
                                {
                                    Spans =
                                    {
                                        new Span { Text = AppResources.lbl_Address, FontAttributes = FontAttributes.Bold, ForegroundColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) },
                                        new Span { Text = ": " + item.Address + "," + item.AddressLine + " " + item.City, ForegroundColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) }
                                    }
                                }
                            };

                            stackContent.Children.Add(new StackLayout
                            {
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Center,
                                Children = { image, lblName, lblContact, lblEmail, lblAddress }
                            });

                            // Placing the card in a row before that row's definition exists still
                            // works, because the grid lays out after the loop adds the definition.
                            grid.Children.Add(frame, 0, count);
                            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                            count ++;
                        }

                    }
                    else
                    {
                        // On a non-success status no cards are built and the list area is not
                        // cleared, so it shows whatever it already held.
                        overlay.IsVisible = false;
                        stack_Agency.IsVisible = true;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception from the request, deserialization or card building ends up here;
                // cards added before the failure stay on screen.
                Segment_Analytics.Segment_Exception(ex.Message,ex.StackTrace,"GetCg_AgencyInfo()","Connected_AgencyInfo");   
                overlay.IsVisible = false;
                stack_Agency.IsVisible = true;
                Console.WriteLine(ex);
            }
            // Runs after success and after both failure branches, so the overlay is hidden and the
            // list shown whichever path was taken.
            overlay.IsVisible = false;
            stack_Agency.IsVisible = true;
        }
    }
}
