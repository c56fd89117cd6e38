/*
 * Shows a page of training video categories fetched from the server and opens the chosen video in
 * the system browser. Each constructor builds the XAML layout, wires the shared tap recognizer and
 * starts the category request without awaiting it. It then either badges an existing toolbar item
 * or adds notification and home items. GetCategories posts the stored login UUID and session
 * token; on success with code 102 it lays out one tappable frame per category in a two-column
 * grid, storing each category id in the frame's StyleId. SelectCategory_Tapped reads that StyleId
 * back to build the video address, while the toolbar handlers push the notifications page or reset
 * the app to the home page.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SignaturePad.Forms;
using Syncfusion.XForms.ComboBox;
using Xamarin.Essentials;
using Xamarin.Forms;
using Segment.Model;

namespace Garsania.Views.OnBoarding
{
    public partial class LearnApp : ContentPage
    {
        /// <summary>
        /// A single recognizer is attached to every category frame built in GetCategories; the
        /// handler tells frames apart through the sender, so one instance and one Tapped
        /// subscription serve all of them.
        /// </summary>
        TapGestureRecognizer selectCategory = new TapGestureRecognizer();
        public LearnApp()
        {
            InitializeComponent();
            selectCategory.Tapped += SelectCategory_Tapped;
            // Not awaited: the constructor returns while the request runs, and the grid fills in
            // later. The overlay it shows covers the page until the call finishes.
            GetCategories();

            try
            {
                // When toolbar items already exist, only the badge is set, with the count from
                // Settings.badgeCount; the target item is index 0 on Android and index 1 on other
                // platforms. Otherwise the two items are created in code.
                if (ToolbarItems.Count > 0)
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge((Page)this, ToolbarItems[0], Settings.badgeCount.ToString(), Color.Red, Color.White);
                    }
                    else
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge((Page)this, ToolbarItems[1], Settings.badgeCount.ToString(), Color.Red, Color.White);
                    }
                }
                else
                {
                    // Both items use Primary order and equal priority, so they are added with
                    // notifications first and home second.
                    var tapGestureRecognizer = new ToolbarItem { Order = ToolbarItemOrder.Primary, IconImageSource = "ic_notifications.png", Priority = 1 };
                    tapGestureRecognizer.Clicked += ClickNotifications;
                    var close = new ToolbarItem { Order = ToolbarItemOrder.Primary, IconImageSource = "ic_home.png", Priority = 1 };
                    close.Clicked += OnClick;
                    ToolbarItems.Add(tapGestureRecognizer);
                    ToolbarItems.Add(close);
                }
            }
            catch (Exception) { }

        }
        /// <summary>
        /// Builds the page the same way as the parameterless constructor, including the toolbar
        /// badge or the added items.
        /// </summary>
        public LearnApp(string fromHomePage)
        {
            InitializeComponent();
            selectCategory.Tapped += SelectCategory_Tapped;
            GetCategories();

            try
            {
                if (ToolbarItems.Count > 0)
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge((Page)this, ToolbarItems[0], Settings.badgeCount.ToString(), Color.Red, Color.White);
                    }
                    else
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge((Page)this, ToolbarItems[1], Settings.badgeCount.ToString(), Color.Red, Color.White);
                    }
                }
                else
                {
                    var tapGestureRecognizer = new ToolbarItem { Order = ToolbarItemOrder.Primary, IconImageSource = "ic_notifications.png", Priority = 1 };
                    tapGestureRecognizer.Clicked += ClickNotifications;
                    var close = new ToolbarItem { Order = ToolbarItemOrder.Primary, IconImageSource = "ic_home.png", Priority = 1 };
                    close.Clicked += OnClick;
                    ToolbarItems.Add(tapGestureRecognizer);
                    ToolbarItems.Add(close);
                }
            }
            catch (Exception) { }

        }
        public LearnApp(bool isNavigate)
        {
            // SetHasBackButton runs before InitializeComponent and only on Android, so the
            // navigation bar shows no back arrow there.
            if (Device.RuntimePlatform == "Android")
                NavigationPage.SetHasBackButton(this, false);

            InitializeComponent();
            selectCategory.Tapped += SelectCategory_Tapped;
            GetCategories();

            try
            {
                if (ToolbarItems.Count > 0)
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge((Page)this, ToolbarItems[0], Settings.badgeCount.ToString(), Color.Red, Color.White);
                    }
                    else
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge((Page)this, ToolbarItems[1], Settings.badgeCount.ToString(), Color.Red, Color.White);
                    }
                }
                else
                {
                    var tapGestureRecognizer = new ToolbarItem { Order = ToolbarItemOrder.Primary, IconImageSource = "ic_notifications.png", Priority = 1 };
                    tapGestureRecognizer.Clicked += ClickNotifications;
                    var close = new ToolbarItem { Order = ToolbarItemOrder.Primary, IconImageSource = "ic_home.png", Priority = 1 };
                    close.Clicked += OnClick;
                    ToolbarItems.Add(tapGestureRecognizer);
                    ToolbarItems.Add(close);
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Callers in this page start it without awaiting; network, status and JSON failures inside
        /// the try are caught and passed to Segment_Analytics.Segment_Exception rather than
        /// surfaced to the caller.
        /// </summary>
        async public Task GetCategories()
        {
            overlay.IsVisible = true;
            try
            {
                using (var http_Client = new System.Net.Http.HttpClient())
                {
                    string contenttype = "application/json";
                    // The request body carries both the login UUID and the session token from
                    // Settings.
                    JObject jsonLogin = new JObject {
                        { "loginUUID", Settings.EmployeUUID },
                        { "jwtToken", Settings.SessionId
                    }};
                    // Serialize holds only the login UUID and is what analytics records as the
                    // request, so the token does not appear in that record.
                    var Serialize = JsonConvert.SerializeObject(new JObject { { "loginUUID", Settings.EmployeUUID } });
                    var request = await http_Client.PostAsync(Constants.baseUrl + Constants.GetVideoCategories, new System.Net.Http.StringContent(jsonLogin.ToString(), System.Text.Encoding.UTF8, contenttype));
                    string sresult = await request.Content.ReadAsStringAsync();
                    // The body is deserialized before the status check, so a response body that is
                    // not valid JSON ends up in the catch block.
                    JsonResponse_GetVideoCategories Root = JsonConvert.DeserializeObject<JsonResponse_GetVideoCategories>(sresult);
                    // Every response, successful or not, is logged with its status code, raw body
                    // and the UUID-only request.
                    Segment_Analytics.Segment_Webservice(Constants.GetVideoCategories, request.StatusCode.ToString() ?? "", sresult, Serialize);
                    if (request.IsSuccessStatusCode)
                    {
                        // Only responseCode "102" counts as data; any other code with a success
                        // status takes the same Data not found path as an HTTP error.
                        if (Root.responseCode.Equals("102"))
                        {
                            var SolutionGrid = new Grid
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand
                            };
                            // Order counts items and row advances after every second one, giving a
                            // two-column fill: with five categories, Order 0 to 4 land at (col 0,
                            // row 0), (1, 0), (0, 1), (1, 1), (0, 2).
                            int row = 0, Order = 0;
                            // The grid is added to stackCategory once, before any frames, and the
                            // frames appear in it as they are added.
                            stackCategory.Children.Add(SolutionGrid);
                            foreach (JsonResponse_CategoryList Solution in Root.list)
                            {
                                // StyleId stores the category id so the shared tap handler can
                                // read it back from the sender.
                                var frame = new Frame() { BorderColor = Color.FromHex("#393f4d"), StyleId = Solution.id, HasShadow = false };
                                var frame_stackLayout = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0 };
                                frame.Content = frame_stackLayout;
                                frame.GestureRecognizers.Add(selectCategory);
                                var categoryName = new Label()
                                {
                                    Text = Solution.topicName,
                                    FontSize = 14,
                                    FontFamily = "Roboto#500",
                                };
                                frame_stackLayout.Children.Add(categoryName);
                                var categoryImage = new Image() { Source = Solution.imgLink, HeightRequest = 40, WidthRequest = 40, VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.End, Margin = new Thickness(5) };
                                frame_stackLayout.Children.Add(categoryImage);
                                if (Order % 2 == 0)
                                {
                                    SolutionGrid.Children.Add(frame, 0, row);
                                    Order++;
                                }
                                else
                                {
                                    SolutionGrid.Children.Add(frame, 1, row);
                                    row++;
                                    Order++;
                                }
                                // One Auto-height row definition is added per category, so there
                                // are at least as many row definitions as rows used.
                                SolutionGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                            }
                        }
                        else
                        {
                            // Hiding stackCategory removes the category area; the overlay is
                            // hidden only after the user dismisses the alert.
                            stackCategory.IsVisible = false;
                            await DisplayAlert(AppResources.alert_message, "Data not found.", AppResources.alert_ok);
                            overlay.IsVisible = false;
                        }
                    }
                    else
                    {
                        stackCategory.IsVisible = false;
                        await DisplayAlert(AppResources.alert_message, "Data not found.", AppResources.alert_ok);
                        overlay.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallGetClients_ConnectedAgencies()", "Connections");
                overlay.IsVisible = false;
                Console.WriteLine(ex);
            }
            // Clears the overlay on every path that reaches the end, including the success path,
            // where no earlier line hides it.
            overlay.IsVisible = false;
        }
        async void SelectCategory_Tapped(object sender, EventArgs es)
        {
            try
            {
                Segment_Analytics.Segment_Track("Click on Training How do i change language");

                // The cast relies on the sender being a category frame, since selectCategory is
                // attached only to those; its StyleId is the category id set in GetCategories.
                var MainStack = (Frame)sender;
                // Opens the video player in the system-preferred browser, passing the employee
                // UUID and the category id as query parameters, with a toolbar color matching the
                // page's navigation bar.
                await Browser.OpenAsync("https://videos.example/apps/view/video/dynamic-player?uuid=" + Settings.EmployeUUID + "&videoId=" + MainStack.StyleId, new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show,
                    PreferredToolbarColor = Color.FromHex("#393f4d"),
                    PreferredControlColor = Color.White
                });
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "ChangeLanguage_Clicked()", "LearnApp");
            }
        }
        void OnClick(object sender, EventArgs e)
        {
            // Replacing MainPage discards the current navigation stack, so back navigation cannot
            // return to this page.
            try
            {
                // Get the Current Application  
                var current = Xamarin.Forms.Application.Current;
                // Assign the main page of the application  
                current.MainPage = new NavigationPage(new Care_Worker.Home.Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ex)
            {
                // Exceptions are tracked with the stored mobile phone setting as the user id, plus
                // the stack trace, message and a class/method label.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() {
                    { "Exception ", ex.StackTrace},
                    { "Exception Message ",ex.Message},
                    { "Exception Class ","LearnApp/OnClick"}
                });
            }
        }
        // Clicking on notification image will redirect the user to notifications page
        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // Pushes onto the current navigation stack, so back returns to this page, unlike
                // the home item, which replaces the main page.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() {
                    { "Exception ", ex.StackTrace},
                    { "Exception Message ",ex.Message},
                    { "Exception Class ","LearnApp/ClickNotifications"}
                });
            }
        }
    }
}
