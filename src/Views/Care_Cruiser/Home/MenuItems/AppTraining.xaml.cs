/*
 * Shows a page that fetches training video categories from a web service, lays them out as
 * tappable tiles in a two-column grid, and opens the chosen category's video in a browser. The
 * constructor attaches the tap handler, sets an iOS toolbar badge and starts the fetch without
 * waiting for it. The fetch posts the stored login id and session token as JSON. It records a
 * token-free copy of the request to analytics, and then either builds tiles or hides the category
 * area and shows an alert. Each tile keeps its category id in StyleId, and one shared tap
 * recognizer reads it back to build the video link.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.Utils;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems
{
    public partial class AppTraining : ContentPage
    {

        /// <summary>
        /// A single recognizer instance is added to every category frame, so the handler tells
        /// frames apart only through its sender.
        /// </summary>
        TapGestureRecognizer selectCategory = new TapGestureRecognizer();

        /// <summary>
        /// Each time the page appears on iOS, the first toolbar item's badge is set again from the
        /// stored badge count, so the number shown follows later changes to that setting.
        /// </summary>
        protected override void OnAppearing()
        {

            if (Device.RuntimePlatform.Equals("iOS"))
            {
                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0],
                    LocalDB.Settings.badgeCount.ToString(), Color.Red, Color.White);
            }


        }

        public AppTraining()
        {
            InitializeComponent();

            // The handler is subscribed once here, and every frame built later shares it through
            // the same recognizer.
            selectCategory.Tapped += SelectCategory_Tapped;
            if (Device.RuntimePlatform.Equals("iOS"))
            {
                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1],
                    LocalDB.Settings.badgeCount.ToString(), Color.Red, Color.White);
            }

            // This call is not awaited, so the constructor returns while the request is still
            // running; the loading overlay covers the page until the call finishes, and its
            // exceptions are caught inside.
            GetCategories();
        }

        public async Task GetCategories()
        {
            // The overlay stays visible for the whole request and is cleared on every path,
            // including the catch block and the final line.
            overlay.IsVisible = true;

            try
            {
                using (var httpClient = new HttpClient())
                {
                    var contentType = "application/json";
                    var jObject = new JObject();

                    jObject.Add("loginUUID", LocalDB.Settings.CareClientId);
                    jObject.Add("jwtToken", LocalDB.Settings.SessionId);
                    jObject.Add("type", "Care Cruiser");
                    // The request is deep-cloned so that removing jwtToken from the log copy
                    // leaves the request body untouched; only this copy reaches analytics.
                    var logObject = (JObject)jObject.DeepClone();
                    logObject.Remove("jwtToken");
                    var jsonString = JsonConvert.SerializeObject(logObject);

                    HttpResponseMessage Responsehttp = await httpClient.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.GetVideoCategories,
                        new StringContent(jObject.ToString(), Encoding.UTF8, contentType));
                    // The endpoint and status code are recorded for every response, before success
                    // is checked.
                    Segment_Analytics.Segment_Webservice(Constants.GetVideoCategories, Responsehttp.StatusCode.ToString(), "", jsonString);

                    if (Responsehttp.IsSuccessStatusCode)
                    {
                        var jsonString1 = await Responsehttp.Content.ReadAsStringAsync();
                        var jsonResult = JsonConvert.DeserializeObject<JsonResponse_GetVideoCategories>(jsonString1);
                        // Only responseCode "102" counts as data; any other code gets the same
                        // hidden area and alert as a failed HTTP status.
                        if (jsonResult.responseCode.Equals("102"))
                        {
                            Grid frameGrid = new Grid
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                            };

                            // i1 is the current row and i2 counts the tiles placed so far. An even
                            // count goes to column 0, and an odd count goes to column 1 and then
                            // moves to the next row. For example, tiles 0 and 1 fill row 0, and
                            // tile 2 starts row 1.
                            int i1 = 0, i2 = 0;
                            stackCategory.Children.Add(frameGrid);
                            foreach (var data in jsonResult.list)
                            {

                                Frame FrameCategory = new Frame()
                                {
                                    HasShadow = false,
                                    BorderColor = Color.FromHex("#393f4d"),
                                    StyleId = data.id
                                };

                                var stackCat = new StackLayout
                                {
                                    Orientation = StackOrientation.Vertical,
                                    Spacing = 0
                                };
                                FrameCategory.Content = stackCat;
                                FrameCategory.GestureRecognizers.Add(selectCategory);
                                var Catlabel = new Label
                                {
                                    Text = data.topicName,
                                    FontSize = 14,
                                    FontFamily = "Roboto#500",
                                };
                                stackCat.Children.Add(Catlabel);

                                Image img = new Image
                                {
                                    Source = data.imgLink,
                                    HeightRequest = 40,
                                    WidthRequest = 40,
                                    VerticalOptions = LayoutOptions.EndAndExpand,
                                    HorizontalOptions = LayoutOptions.End,
                                    Margin = new Thickness(5)
                                };
                                stackCat.Children.Add(img);

                                if (i2 % 2 == 0)
                                {
                                    frameGrid.Children.Add(FrameCategory, 0, i1);
                                    i2++;
                                }
                                else
                                {
                                    frameGrid.Children.Add(FrameCategory, 1, i1);
                                    i1++;
                                    i2++;
                                }
                                // Star height gives every row added here an equal share of the
                                // grid's height.
                                frameGrid.RowDefinitions.Add(new RowDefinition()
                                {
                                    Height = new GridLength(1, GridUnitType.Star)
                                });
                            }
                        }
                        else
                        {
                            stackCategory.IsVisible = false;
                            await DisplayAlert("Message", "Data not found.", "Ok");
                            overlay.IsVisible = false;
                        }
                    }
                    else
                    {
                        stackCategory.IsVisible = false;
                        await DisplayAlert("Message", "Data not found.", "Ok");
                        overlay.IsVisible = false;
                    }
                }
            }
            catch (Exception ae)
            {
                // Failures are only logged and the overlay is hidden; no alert is shown to the
                // user in this case.
                Utils.Segment_Analytics.Segment_Exception(ae.Message, ae.StackTrace,
                    "CallGetClients_ConnectedAgencies()", "Connections");
                overlay.IsVisible = false;

                Console.WriteLine(ae);
            }
            // This also hides the overlay after the success path, which has no hide of its own.
            overlay.IsVisible = false;
        }

        private async void SelectCategory_Tapped(object sender, EventArgs es)
        {
            try
            {
                //URL
                var categoryFrame = (Frame)sender;
                // The tapped frame's StyleId, which is the category id, is passed as videoId,
                // together with the stored client id.
                var url = Cruiser_Constants.trainingVideosHost + "/apps/view/video/dynamic-player?uuid=" + LocalDB.Settings.CareClientId + "&videoId=" + categoryFrame.StyleId;
                var options = new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show,
                    PreferredToolbarColor = Color.FromHex("#393f4d"),
                    PreferredControlColor = Color.White
                };
                // SystemPreferred opens an in-app browser view where the platform offers one,
                // styled with the page's bar colour.
                await Browser.OpenAsync(url, options);
                //URL
            }
            catch (Exception e)
            {
                Segment_Analytics.Segment_Exception(e.Message, e.StackTrace,
                    "ChangeLanguage_Clicked()", "AppTraining");
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            var app = Xamarin.Forms.Application.Current;
            // This replaces the whole main page with a new navigation stack rooted at Cruiser_Home
            // instead of popping back, so this page's stack is dropped.
            app.MainPage = new NavigationPage(new Cruiser_Home())
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White
            };
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            // The notifications page is pushed onto this page's navigation stack, and the returned
            // task is not awaited.
            Navigation.PushAsync(new Notification_Form());
        }
    }
}
