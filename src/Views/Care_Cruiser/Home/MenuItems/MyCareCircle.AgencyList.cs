/*
 * Fetches the user's connected agencies from the server. With the result it either picks the
 * active client and opens the home screen, or, when switchAgency is set, draws each agency as a
 * tappable card and fills this page's detail panel for the selected one. The flow is: show the
 * loading layers, POST the phone number, device token and platform with the session header, then
 * branch first on switchAgency and then on the HTTP status: success, 401 (logout) or any other
 * failure ("not connected" and go home). Both success paths sort the list by company name and then
 * read the entry at Settings.indexOfClient, so that stored index always refers to a position in
 * the sorted list. The shared agencyData list and the Settings values for badge, name and image
 * are rewritten from that entry. Any exception is caught, and the overlay and loading stack are
 * hidden on the way out.
 */
using Garsania.Data;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.LocalDB;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Text;
using System.Net;
using System.Diagnostics;
using Segment;
using Segment.Model;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems
{
    public partial class MyCareCircle : ContentPage
    {
        // True when the agency list is loaded to switch the shown agency.
        bool switchAgency;

        private async Task GetAgencies_API() {
            // The overlay and loading widgets cover the page while the request runs. Only
            // stack_Loading and overlay are hidden again by this method, at the end or on some
            // early branches.
            overlay.IsVisible = true;
            indicator.IsVisible = true;
            loadingLabel.IsVisible = true;
            stack_Loading.IsVisible = true;
            try
            {
                // The HttpClient is disposed when this block ends, which includes after any
                // navigation or alert awaited inside it.
                using (var _client = new HttpClient())
                {
                    string mediaType = "application/json";

                    // The request body carries three fields: the phone number, the push
                    // registration token and the platform string Xamarin reports, such as
                    // "Android" or "iOS".
                    JObject json = new JObject();
                    json.Add("mobileNo", Settings.MobilePhone);
                    json.Add("deviceRegistrationId", Settings.DeviceToken);
                    json.Add("deviceType", Device.RuntimePlatform);
                    // The stored session id is sent as the raw Authorization value, with no scheme
                    // prefix. A 401 reply to it leads to the session-expiry branch.
                    _client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    // The endpoint is formed by joining the two constants as plain strings, so the
                    // base URL must supply any separating slash.
                    var response = await _client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getAgencies, new StringContent(json.ToString(), Encoding.UTF8, mediaType));

                    // The body is always read as text, even for an error status, but it is only
                    // parsed on success.
                    var content = await response.Content.ReadAsStringAsync();
                    // The body is only deserialized for a successful response, so an error response
                    // reaches the Unauthorized or "not connected" branches whatever its body holds.
                    ResponseJson_GetClients_AgenciesData _items_ = response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<ResponseJson_GetClients_AgenciesData>(content) : null;
                    var responseCode = _items_?.responseCode;
                    // When not switching, a successful response only chooses the active agency and
                    // then replaces the app's root page with Cruiser_Home. No agency cards are
                    // built on this path.
                    if (switchAgency == false)
                    {

                        if (response.IsSuccessStatusCode)
                        {
                            // Analytics runs in its own try, so a failure inside the analytics
                            // client is only printed and the agency data is still processed.
                            try
                            {
                                // The user is identified by mobile number. At this point the name
                                // traits hold whatever first and last name Settings already has,
                                // before they are overwritten from the selected agency below.
                                Analytics.Client.Identify(Settings.MobilePhone, new Traits()
                                   .Add("name", Settings.FirstName + " " + Settings.LastName)
                                   .Add("email", Settings.Email)
                                   .Add("mobile phone", Settings.MobilePhone)
                                   .Add("App Version", VersionTracking.CurrentVersion),
                                              new Options().SetContext(new Context()
                                      .Add("device", new Dict()
                                        .Add("manufacturer", DeviceInfo.Manufacturer)
                                        .Add("model", DeviceInfo.Model)
                                        .Add("type", DeviceInfo.Platform)
                                        .Add("token", Settings.DeviceToken)
                                        .Add("devicetype", DeviceInfo.DeviceType))
                                      .Add("app", new Segment.Model.Dict
                                        {
                                            { "name", DeviceInfo.Name },
                                            { "version", DeviceInfo.Version },
                                            { "build", DeviceInfo.VersionString },
                                            { "namespace", "com.telteno" }
                                        })));
                            }
                            catch (Exception e)
                            {

                                Console.WriteLine(e);
                            }
                            // OrderBy with the default string comparer is stable, so agencies with
                            // the same company name keep the server's order. A null companyName
                            // sorts before every other name. For example, "Beta Care", "Alpha
                            // Home" becomes "Alpha Home", "Beta Care", and index 0 then means
                            // Alpha Home.
                            _items_.dataList = _items_.dataList.OrderBy<ResponseJson_AgencySpecificData, string>((o) => { return o.companyName; }).ToArray();


                            // An empty Grid is still appended to stack_Agency here, although
                            // nothing is placed in it on this path.
                            Grid grid = new Grid();
                            stack_Agency.Children.Add(grid);
                            agencyData.Clear();

                            // With an empty list nothing below runs. agencyData stays cleared, the
                            // page does not navigate, and the method ends by hiding the loading
                            // layers.
                            if (_items_.dataList.Length > 0)
                            {
                                // agencyData becomes a copy of the sorted array, so later reads by
                                // index match the sorted order.
                                agencyData = _items_.dataList.ToList();
                                careHubLayout.IsVisible = false;
                                stack_Loading.IsVisible = false;
                                overlay.IsVisible = false;
                                if (_items_.dataList.Length == 1 || Settings.indexOfClient >= _items_.dataList.Length)
                                {
                                    Settings.indexOfClient = 0;
                                }
                                // Settings.indexOfClient is reset when exactly one agency comes
                                // back, or when a stored index is no longer within the list.
                                Settings.messageBadge = Convert.ToInt32(agencyData[Settings.indexOfClient].messageCount);

                                // Settings take the selected client's image and name, so later
                                // screens show the client rather than the signed-in user.
                                Settings.ProfileImage = agencyData[Settings.indexOfClient].clientImageUrl;
                                Settings.FirstName = agencyData[Settings.indexOfClient].clientFirstName;
                                Settings.LastName = agencyData[Settings.indexOfClient].clientLastName;

                                try
                                {
                                    // Both branches install the same fresh Cruiser_Home inside a
                                    // styled NavigationPage as the app's root, which discards this
                                    // page's navigation stack. They differ only in that the
                                    // first-visit branch clears IsFirstVisit.
                                    if (Settings.IsFirstVisit == true)
                                    {
                                        var nav_ = new NavigationPage(new Cruiser_Home());
                                        nav_.BarBackgroundColor = Color.FromHex("#393f4d");
                                        nav_.BarTextColor = Color.White;
                                        Xamarin.Forms.Application.Current.MainPage = nav_;
                                        Settings.IsFirstVisit = false;
                                    }
                                    else
                                    {
                                        var nav_ = new NavigationPage(new Cruiser_Home());
                                        nav_.BarBackgroundColor = Color.FromHex("#393f4d");
                                        nav_.BarTextColor = Color.White;
                                        Xamarin.Forms.Application.Current.MainPage = nav_;
                                    }

                                }
                                catch (Exception)
                                {

                                }

                            }
                        }
                        else if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // The alert is awaited, so the logout only runs after the user
                            // dismisses the session-expiry message.
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            // Any failed status other than 401, such as a 404 or 500, is treated
                            // as "no agency connected". It is tracked, agencyData is emptied, and
                            // the user is sent home after the alert.
                            Analytics.Client.Track(Settings.MobilePhone, "Not connected to agency", new Properties().Add("User Name", Settings.FirstName).Add("User Email", Settings.Email));
                            agencyData.Clear();
                            await DisplayAlert("Messages", "You are not connected to any agency, please send us a feedback from left menu", "Ok");
                            if (Settings.IsFirstVisit == true)
                            {
                                var nav_ = new NavigationPage(new Cruiser_Home());
                                nav_.BarBackgroundColor = Color.FromHex("#393f4d");
                                nav_.BarTextColor = Color.White;
                                Xamarin.Forms.Application.Current.MainPage = nav_;
                                Settings.IsFirstVisit = false;
                            }
                            else
                            {
                                var nav_ = new NavigationPage(new Cruiser_Home());
                                nav_.BarBackgroundColor = Color.FromHex("#393f4d");
                                nav_.BarTextColor = Color.White;
                                Xamarin.Forms.Application.Current.MainPage = nav_;
                            }
                        }

                    }
                    else
                    {
                        // In switch mode the care hub panel is shown and a "Home" toolbar item is
                        // added. Each call appends its own item and wires Tm_Clicked to it.
                        careHubLayout.IsVisible = true;
                        ToolbarItem item_AddMessage = new ToolbarItem();
                        item_AddMessage.Icon = "ic_home.png";
                        item_AddMessage.Priority = 1;
                        item_AddMessage.Order = ToolbarItemOrder.Primary;
                        item_AddMessage.Text = "Home";
                        ToolbarItems.Add(item_AddMessage);

                        item_AddMessage.Clicked += Tm_Clicked;
                        if (response.IsSuccessStatusCode)
                        {
                            try
                            {
                                // Identify, Track and Screen share one try, so if Identify throws,
                                // the two later events for this visit are skipped, but the list is
                                // still built.
                                Analytics.Client.Identify(Settings.MobilePhone, new Traits()
                                   .Add("name", Settings.FirstName + " " + Settings.LastName)
                                   .Add("email", Settings.Email)
                                   .Add("mobile phone", Settings.MobilePhone)
                                   .Add("App Version", VersionTracking.CurrentVersion),
                                              new Options().SetContext(new Context()
                                      .Add("device", new Dict()
                                        .Add("manufacturer", DeviceInfo.Manufacturer)
                                        .Add("model", DeviceInfo.Model)
                                        .Add("type", DeviceInfo.Platform)
                                        .Add("token", Settings.DeviceToken)
                                        .Add("devicetype", DeviceInfo.DeviceType))
                                      .Add("app", new Segment.Model.Dict
                                        {
                                            { "name", DeviceInfo.Name },
                                            { "version", DeviceInfo.Version },
                                            { "build", DeviceInfo.VersionString },
                                            { "namespace", "com.telteno" }
                                        })));

                                Analytics.Client.Track(Settings.MobilePhone, "My Care Hub Screen", new Properties().Add("User Name", Settings.FirstName).Add("User Email", Settings.Email));

                                Analytics.Client.Screen(Settings.MobilePhone, "MyCareHub",
                                    new Properties
                                    {
                                    { "type", "CareHub App" }
                                    });
                            }
                            catch (Exception e)
                            {

                                Console.WriteLine(e);
                            }

                            // The sort gives the cards a fixed order by company name. Card row k,
                            // agencyData[k] and Settings.indexOfClient all use that same order.
                            _items_.dataList = _items_.dataList.OrderBy<ResponseJson_AgencySpecificData, string>((o) => { return o.companyName; }).ToArray();


                            Grid grid = new Grid();
                            stack_Agency.Children.Add(grid);
                            // keys is the next free grid row. Each agency goes into column 0 at
                            // row keys and adds one star-sized row, so rows share the height
                            // equally. With three agencies, rows 0, 1 and 2 are each 1*.
                            int keys = 0;
                            agencyData.Clear();
                            if (switchAgency == true)
                            {


                                foreach (var item in _items_.dataList)
                                {
                                    Frame frame = new Frame
                                    {
                                        BorderColor = Color.FromHex("#21194c"),
                                        HasShadow = false,
                                        Margin = 10
                                    };
                                    // The same selectAgency recognizer instance is attached to
                                    // every card frame.
                                    frame.GestureRecognizers.Add(selectAgency);
                                    StackLayout aa = new StackLayout()
                                    {
                                        Orientation = StackOrientation.Horizontal,
                                    };
                                    frame.Content = aa;
                                    Frame clientAvatar = new Frame
                                    {
                                        CornerRadius = 30,
                                        HeightRequest = 60,
                                        WidthRequest = 60,
                                        HorizontalOptions = LayoutOptions.Center,
                                        Padding = 0,
                                        IsClippedToBounds = true
                                    };
                                    Image CIA = new Image
                                    {
                                        HorizontalOptions = LayoutOptions.Center,
                                        VerticalOptions = LayoutOptions.Center
                                    };
                                    clientAvatar.Content = CIA;
                                    // A blank image URL leaves the avatar Image empty rather than
                                    // trying to load it.
                                    if (!string.IsNullOrWhiteSpace(item.clientImageUrl))
                                    {
                                        try
                                        {
                                            // new Uri throws for a malformed or relative string.
                                            // It is caught here, so one bad URL only leaves that
                                            // card's avatar empty instead of ending the loop.
                                            CIA.Source = ImageSource.FromUri(new Uri(item.clientImageUrl));
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine("Image Url not in proper format Line: 295 (Home Details)" + e.StackTrace);
                                        }
                                    }

                                    // The card shows the last name before the first name. A client
                                    // with last name "Lee" and first name "Sam" appears as "Lee
                                    // Sam", with the company name on the line below.
                                    Label lab = new Label { Text = item.clientLastName + " " + item.clientFirstName, FontSize = 16 };
                                    lab.HorizontalOptions = LayoutOptions.Center;


                                    lab.TextColor = Color.FromHex("#21194c");
                                    lab.FontAttributes = FontAttributes.Bold;

                                    Label lab1 = new Label { Text = item.companyName, FontSize = 14 };
                                    lab1.HorizontalOptions = LayoutOptions.Center;
                                    lab1.TextColor = Color.FromHex("#21194c");

                                    aa.Children.Add(clientAvatar);

                                    StackLayout ss = new StackLayout();
                                    ss.Children.Add(lab);
                                    ss.Children.Add(lab1);

                                    aa.Children.Add(ss);

                                    // Items are added to agencyData in the same loop and order as
                                    // the grid rows, so agencyData[k] is the agency drawn at row
                                    // k.
                                    agencyData.Add(item);
                                    grid.Children.Add(frame, 0, keys);
                                    grid.RowDefinitions.Add(new RowDefinition()
                                    {
                                        Height = new GridLength(1, GridUnitType.Star),
                                    });
                                    keys++;
                                }
                                // The switch button is shown only when there is more than one
                                // agency to choose between.
                                if (_items_.dataList.Length > 1)
                                {
                                    btnSwitchAgency.IsVisible = true;
                                }
                                else
                                {
                                    btnSwitchAgency.IsVisible = false;
                                }

                                // In switch mode the stored index is reset only when exactly one
                                // agency comes back. Otherwise the previously selected index is
                                // reused to fill the panel below.
                                if (_items_.dataList.Length == 1)
                                {
                                    Settings.indexOfClient = 0;
                                }

                                // The rest of this block fills the detail panel from the selected
                                // entry. Each field's label is shown only when its value is not
                                // null or whitespace.
                                Settings.messageBadge = Convert.ToInt32(agencyData[Settings.indexOfClient].messageCount);

                                // The client's image and names are copied into Settings only when
                                // a first name is present. Otherwise the earlier Settings values
                                // stay and only the name label is hidden.
                                if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].clientFirstName))
                                {
                                    Settings.ProfileImage = agencyData[Settings.indexOfClient].clientImageUrl;
                                    Settings.FirstName = agencyData[Settings.indexOfClient].clientFirstName;
                                    Settings.LastName = agencyData[Settings.indexOfClient].clientLastName;
                                    clientName.IsVisible = true;
                                    // clientName uses the same last-name-first order as the cards.
                                    clientName.Text = agencyData[Settings.indexOfClient].clientLastName + " " + agencyData[Settings.indexOfClient].clientFirstName;
                                }
                                else
                                {
                                    clientName.IsVisible = false;
                                }
                                if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].companyName))
                                {
                                    agencyName.IsVisible = true;
                                    agencyNameSpan.Text = agencyData[Settings.indexOfClient].companyName;
                                }
                                else
                                {
                                    agencyName.IsVisible = false;
                                }
                                if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].contactNo))
                                {
                                    agencyPhone.IsVisible = true;
                                    agencyPhoneSpan.Text = agencyData[Settings.indexOfClient].contactNo;
                                }
                                else
                                {
                                    agencyPhone.IsVisible = false;
                                }
                                // A blank URL, or one that new Uri rejects, falls back to the
                                // bundled sample_pic.png placeholder.
                                if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].clientImageUrl))
                                {
                                    try
                                    {
                                        profileImage.Source = ImageSource.FromUri(new Uri(agencyData[Settings.indexOfClient].clientImageUrl));
                                    }
                                    catch (Exception)
                                    {
                                        profileImage.Source = "sample_pic.png";
                                    }
                                }
                                else
                                {
                                    profileImage.Source = "sample_pic.png";
                                }
                                // The type comparison is ordinal and case-sensitive. Exactly
                                // "otherContact" hides the other-contacts section. Any other
                                // non-blank type shows it with each of the four contact rows
                                // present only when its detail is set. A blank type leaves the
                                // section's visibility as it was.
                                if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].type))
                                {
                                    if (agencyData[Settings.indexOfClient].type.Equals("otherContact"))
                                    {
                                        otherContactLayout.IsVisible = false;
                                    }
                                    else
                                    {
                                        otherContactLayout.IsVisible = true;
                                        // Primary, emergency, financial and medical contacts are
                                        // handled separately, so any mix of the four can appear.
                                        if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].otherPrimaryContactDetail))
                                        {
                                            primary.IsVisible = true;
                                            primarySpan.Text = agencyData[Settings.indexOfClient].otherPrimaryContactDetail;
                                        }
                                        else
                                        {
                                            primary.IsVisible = false;
                                        }
                                        if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].otherEmergencyContactDetail))
                                        {
                                            emergency.IsVisible = true;
                                            emergencySpan.Text = agencyData[Settings.indexOfClient].otherEmergencyContactDetail;
                                        }
                                        else
                                        {
                                            emergency.IsVisible = false;
                                        }
                                        if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].otherFinancialContactDetail))
                                        {
                                            financialPOA.IsVisible = true;
                                            financialpoaSpan.Text = agencyData[Settings.indexOfClient].otherFinancialContactDetail;
                                        }
                                        else
                                        {
                                            financialPOA.IsVisible = false;
                                        }
                                        if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].otherMedicalContactDetail))
                                        {
                                            healthPOA.IsVisible = true;
                                            healthpoaSpan.Text = agencyData[Settings.indexOfClient].otherMedicalContactDetail;
                                        }
                                        else
                                        {
                                            healthPOA.IsVisible = false;
                                        }
                                    }
                                }
                            }
                            else if (_items_.dataList.Length > 0)
                            {
                                agencyData.Add(_items_.dataList[0]);
                                Settings.indexOfClient = 0;
                                Settings.ProfileImage = agencyData[Settings.indexOfClient].clientImageUrl;
                                Settings.FirstName = agencyData[Settings.indexOfClient].clientFirstName;
                                Settings.LastName = agencyData[Settings.indexOfClient].clientLastName;
                                stack_Loading.IsVisible = false;
                                overlay.IsVisible = false;
                            }
                        }
                        else if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // As in the other branch, the alert is awaited before the
                            // session-invalid logout runs.
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            // This branch matches the "not connected" handling above, except that
                            // agencyData is cleared after the alert and the loading layers are
                            // hidden before returning.
                            Analytics.Client.Track(Settings.MobilePhone, "Not connected to agency", new Properties().Add("User Name", Settings.FirstName).Add("User Email", Settings.Email));

                            await DisplayAlert("Messages", "You are not connected to any agency, please send us a feedback from left menu", "Ok");
                            agencyData.Clear();
                            if (Settings.IsFirstVisit == true)
                            {
                                var nav_ = new NavigationPage(new Cruiser_Home());
                                nav_.BarBackgroundColor = Color.FromHex("#393f4d");
                                nav_.BarTextColor = Color.White;
                                Xamarin.Forms.Application.Current.MainPage = nav_;
                                Settings.IsFirstVisit = false;
                            }
                            else
                            {
                                var nav_ = new NavigationPage(new Cruiser_Home());
                                nav_.BarBackgroundColor = Color.FromHex("#393f4d");
                                nav_.BarTextColor = Color.White;
                                Xamarin.Forms.Application.Current.MainPage = nav_;
                            }
                            stack_Loading.IsVisible = false;
                            overlay.IsVisible = false;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Network failures, JSON that does not match the response type, and bad list
                // indexes all end here. An analytics event is tracked and the error printed, and
                // the page is left where it was, without navigating.
                Analytics.Client.Track(Settings.MobilePhone, "Exception in Getting Connected Agencies", new Properties().Add("User Name", Settings.FirstName).Add("User Email", Settings.Email));

                overlay.IsVisible = false;
                Console.WriteLine(e);
            }

            // These run on every path out of the try, including after the root page has been
            // replaced, so the loading stack and overlay end hidden on this page.
            stack_Loading.IsVisible = false;
            overlay.IsVisible = false;
        }
    }
}
