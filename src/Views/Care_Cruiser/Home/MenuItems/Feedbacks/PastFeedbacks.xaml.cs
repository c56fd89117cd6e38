/*
 * Shows the signed-in user's past feedback entries as cards. The constructor starts a request that
 * POSTs the stored mobile number and login id, with the session id as the Authorization header, to
 * the past-feedback endpoint. It then builds one card per returned entry in code and appends it to
 * past_feeds_layout. A 401 response shows a session-expiry alert and logs out. Any other
 * non-success status shows a message and pops the page. Exceptions are reported to Segment
 * analytics, and the loading overlay is hidden afterwards in every case. The toolbar badge is set
 * once in the constructor on iOS and on every appearance on Android.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Garsania.Data.Cruiser_Constants;
using static Garsania.Data.Constants;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems.Feedbacks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PastFeedbacks : ContentPage
    {
        void OnClick(object sender, EventArgs e)
        {
            // This replaces the application's root page rather than pushing, so the whole
            // navigation stack is discarded and Back cannot return here.
            Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White,
            };
        }
        void ClickNotifications(object sender, EventArgs e)
        {
            // The notifications page is pushed without awaiting, so the handler returns before the
            // transition finishes.
            Navigation.PushAsync(new Notification_Form());
        }
        public PastFeedbacks()
        {
            InitializeComponent();
            Segment_Analytics.Segment_Screen("Past Feedback");
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the badge goes on the second toolbar item, while OnAppearing uses the
                // first on Android. It is set only here, so on iOS the count shown is the one read
                // at construction.
                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], LocalDB.Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
            }
            // The returned task is not awaited, so the constructor returns while the request is
            // still in flight. The method catches its own exceptions, so none escape unobserved.
            Get_Past_Feedbacks();
        }
        protected override void OnAppearing()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                // On Android the badge is refreshed each time the page appears, so a count changed
                // on another page shows up on return.
                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], LocalDB.Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
            }
        }
        /// <summary>
        /// Sets the overlay around the whole call, builds the request, deserializes the reply and
        /// branches on the HTTP status. Each call adds cards to past_feeds_layout without clearing
        /// it first.
        /// </summary>
        public async Task Get_Past_Feedbacks()
        {
            overlay.IsVisible = true;
            try
            {
                using (HttpClient _client = new HttpClient())
                {
                    string tipo = "application/json";
                    
                    JObject jsonObject = new JObject();
                    jsonObject.Add("mobileNo", LocalDB.Settings.MobilePhone);
                    jsonObject.Add("loginUUID", LocalDB.Settings.CareClientId);
                    // The session id is sent as the raw header value, with no scheme prefix.
                    _client.DefaultRequestHeaders.Add("Authorization", LocalDB.Settings.SessionId);
                    // This compact serialization is only passed to analytics. The request body
                    // below uses the JObject's indented ToString form, so the two texts can differ
                    // in whitespace.
                    var Segment_JSON = JsonConvert.SerializeObject(jsonObject);
                    HttpResponseMessage response = await _client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getPastFeedback, new StringContent(jsonObject.ToString(), Encoding.UTF8, tipo));
                    var stringData = await response.Content.ReadAsStringAsync();
                    // The body is deserialized before the status is checked, so error replies must
                    // also parse as Res_GetPastFeedback. If the body is empty, res is null and the
                    // next access throws into the catch below.
                    var res = JsonConvert.DeserializeObject<Res_GetPastFeedback>(stringData);
                    var statusValue = res.responseCode;
                    // The call is logged to analytics for both success and failure, before the
                    // status branch.
                    Segment_Analytics.Segment_Webservice(Constants.getPastFeedback, res.responseCode, stringData, Segment_JSON);
                    if (response.IsSuccessStatusCode)
                    {
                        // Cards are added in the order the server returns them. A null dataList
                        // throws here and is reported by the catch, leaving the page empty.
                        foreach (var item in res.dataList)
                        {
                            Frame feedFrame = new Frame()
                            {
                                BorderColor = (Color)Application.Current.Resources["darkBlueColor"],
                                HasShadow = false,
                                Padding = 10
                            };

                            // The card is a one-row, three-column grid. The agency name and status
                            // go on the left, a vertical separator in the middle, and the dated
                            // details on the right.
                            Grid grid = new Grid();
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                            // The name and detail columns are equal star widths and the middle one
                            // is sized to the separator, so long detail text wraps inside the card.
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                            StackLayout stackLayout = new StackLayout
                            {
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                Spacing = 0
                            };

                            // Each space-separated word becomes its own label, stacked vertically.
                            // For example, "North Side Care" renders as three lines. Consecutive
                            // spaces produce empty labels.
                            var agencyName = item.AgencyName.Split(' ');
                            for (int i = 0; i < agencyName.Length; i++)
                            {
                                var name = new Label()
                                {
                                    Text = agencyName[i],
                                    TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                                    FontSize = 14
                                };
                                stackLayout.Children.Add(name);
                            }

                            Frame feedCategory = new Frame()
                            {
                                Margin = new Thickness(0, 10, 0, 10),
                                Padding = 5,
                                HasShadow = false,
                            };
                            // The server status text is overwritten below, so only "ACTIVE" or
                            // "CLOSED" is ever displayed.
                            Label fdstatus = new Label()
                            {
                                Text = item.FeedbackStatus,
                                FontSize = 12,
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            };
                            if (!string.IsNullOrWhiteSpace(item.FeedbackStatus))
                            {
                                // The comparison is exact and case-sensitive. "Open" and "Active"
                                // map to ACTIVE, but "open", "Closed" or any other value maps to
                                // CLOSED.
                                if (item.FeedbackStatus.Equals("Open") || item.FeedbackStatus.Equals("Active"))
                                {
                                    feedCategory.BorderColor = Color.Green;
                                    fdstatus.TextColor = Color.Green;
                                    fdstatus.Text = "ACTIVE";
                                }
                                else
                                {
                                    feedCategory.BorderColor = Color.Red;
                                    fdstatus.TextColor = Color.Red;
                                    fdstatus.Text = "CLOSED";
                                }
                            }
                            else
                            {
                                // A missing or blank status is treated as active.
                                feedCategory.BorderColor = Color.Green;
                                fdstatus.TextColor = Color.Green;
                                fdstatus.Text = "ACTIVE";
                            }
                            stackLayout.Children.Add(feedCategory);
                            // The label is attached after the frame is added to the layout; the
                            // order does not matter to the result.
                            feedCategory.Content = fdstatus;

                            // The horizontal margin of 10 spaces the line from both columns. The
                            // vertical margin of -10 cancels the card's padding of 10, so the line
                            // runs the full card height.
                            BoxView separator = new BoxView
                            {
                                Margin = new Thickness(10, -10),
                                Color = (Color)Application.Current.Resources["darkBlueColor"],
                                WidthRequest = 2
                            };

                            StackLayout feedFrameDetail = new StackLayout() { Spacing = 0 };

                            Label issueDate = new Label()
                            {
                                FontSize = 12,
                                TextColor = (Color)Application.Current.Resources["darkBlueColor"]
                            };
                            issueDate.FormattedText = new FormattedString();
                            issueDate.FormattedText.Spans.Add(new Span
                            {
                                Text = "Issue Date - ",
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 16
                            });
                            // DateTime.Parse uses the current culture and throws on an unparseable
                            // CreatedOn. That exception ends the loop, so this card and all later
                            // cards are not shown.
                            issueDate.FormattedText.Spans.Add(new Span
                            {
                                Text = DateTime.Parse(item.CreatedOn).ToString("MMM dd, yyyy"),
                                FontSize = 16
                            });
                            feedFrameDetail.Children.Add(issueDate);


                            // The issue, suggestion and response rows are each added only when
                            // their text is non-blank, so a card may show just the date.
                            if (!string.IsNullOrWhiteSpace(item.Issue))
                            {
                                Label title = new Label()
                                {
                                    FontSize = 12,
                                    TextColor = (Color)Application.Current.Resources["darkBlueColor"]
                                };
                                title.FormattedText = new FormattedString();
                                title.FormattedText.Spans.Add(new Span
                                {
                                    Text = "Issue - ",
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = 16
                                });
                                title.FormattedText.Spans.Add(new Span
                                {
                                    Text = item.Issue,
                                    FontSize = 16
                                });
                                feedFrameDetail.Children.Add(title);
                            }
                            if (!string.IsNullOrWhiteSpace(item.Suggest))
                            {
                                Label suggestions = new Label()
                                {
                                    FontSize = 12,
                                    TextColor = (Color)Application.Current.Resources["darkBlueColor"]
                                };
                                suggestions.FormattedText = new FormattedString();
                                suggestions.FormattedText.Spans.Add(new Span
                                {
                                    Text = "Suggesstions - ",
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = 16
                                });
                                suggestions.FormattedText.Spans.Add(new Span
                                {
                                    Text = item.Suggest,
                                    FontSize = 16
                                });
                                feedFrameDetail.Children.Add(suggestions);
                            }
                            // The response block requires response text. A reply date without text
                            // is not shown, and text without a date shows without the "Responded
                            // On" row.
                            if (!string.IsNullOrWhiteSpace(item.FeedbackResponse))
                            {
                                if (!string.IsNullOrWhiteSpace(item.RepliedOn))
                                {
                                    Label issueresposneDate = new Label()
                                    {
                                        FontSize = 12,
                                        TextColor = (Color)Application.Current.Resources["darkBlueColor"]
                                    };
                                    issueresposneDate.FormattedText = new FormattedString();
                                    issueresposneDate.FormattedText.Spans.Add(new Span
                                    {
                                        Text = "Responded On - ",
                                        FontAttributes = FontAttributes.Bold,
                                        FontSize = 16
                                    });
                                    issueresposneDate.FormattedText.Spans.Add(new Span
                                    {
                                        Text = DateTime.Parse(item.RepliedOn).ToString("MMM dd, yyyy"),
                                        FontSize = 16
                                    });
                                    feedFrameDetail.Children.Add(issueresposneDate);
                                }
                                // Server replies may contain HTML, so tags are stripped before
                                // display. The converted text is also written back onto the item.
                                item.FeedbackResponse = HtmlToPlainText(item.FeedbackResponse);
                                Label responseLabel = new Label()
                                {
                                    FontSize = 12,
                                    TextColor = (Color)Application.Current.Resources["darkBlueColor"]
                                };
                                responseLabel.FormattedText = new FormattedString();
                                responseLabel.FormattedText.Spans.Add(new Span
                                {
                                    Text = "Response - ",
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = 16
                                });
                                responseLabel.FormattedText.Spans.Add(new Span
                                {
                                    Text = item.FeedbackResponse,
                                    FontSize = 16
                                });
                                feedFrameDetail.Children.Add(responseLabel);
                            }
                            if (!string.IsNullOrWhiteSpace(item.attachments))
                            {
                                // Every '/' is removed from the attachment string. For example,
                                // "docs/a.png" becomes "docsa.png".
                                item.attachments = item.attachments.Replace("/", "");
                            }
                            // Grid.Children.Add(view, column, row) places the three parts in
                            // columns 0, 1 and 2 of row 0.
                            grid.Children.Add(stackLayout, 0, 0);
                            grid.Children.Add(separator, 1, 0);
                            grid.Children.Add(feedFrameDetail, 2, 0);
                            feedFrame.Content = grid;
                            past_feeds_layout.Children.Add(feedFrame);
                        }
                    }
                    else
                    {
                        // A 401 is treated as an expired session. Any other failing status is
                        // taken to mean there is no feedback history.
                        if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            // This runs only after the user dismisses the alert, because the alert
                            // is awaited.
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            await DisplayAlert("Message", "No feedbacks are posted previously", "OK");
                            // This pops back to the previous page, so the page must have been
                            // pushed onto a navigation stack.
                            await Navigation.PopAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only reported to analytics; the user sees no alert. Cards built
                // before the failure stay on screen.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Get_Past_Feedbacks()", "PastFeedback");
            }
            // The catch does not rethrow, so this line runs after both success and failure and
            // always removes the overlay.
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Converts an HTML fragment to text in four ordered passes. For example,
        /// "&lt;p&gt;Hello&lt;/p&gt;\n&lt;p&gt;World&lt;br/&gt;&lt;/p&gt;" first collapses
        /// "&gt;\n&lt;" to "&gt;&lt;", then turns "&lt;br/&gt;" into a newline, then strips the
        /// remaining tags, giving "HelloWorld" followed by a newline. Block tags add no separation,
        /// so adjacent paragraphs run together.
        /// </summary>
        private static string HtmlToPlainText(string html)
        {
            // This matches "<br>", "<br/>", "<br />" and the upper-case "BR" forms. Mixed case
            // such as "<Br>" is not matched and is later stripped as an ordinary tag.
            var lineBreakRegex = new Regex("<(br|BR)\\s{0,1}\\/{0,1}>", RegexOptions.Multiline);
            // Multiline lets "$" match at each line end. An unclosed "<" therefore removes
            // everything up to the end of its line, so "a < b" becomes "a ".
            var stripFormattingRegex = new Regex("<[^>]*(>|$)", RegexOptions.Multiline);
            // This removes any run of non-word characters, not just whitespace, between a tag end
            // and the next tag. For example, "</b>, <i>" becomes "</b><i>".
            var removeWhiteSpace = new Regex("(>|$)(\\W|\\n|\\r)+<", RegexOptions.Multiline);
            var text = html;
            //Decode html specific characters
            text = System.Net.WebUtility.HtmlDecode(text);
            //Remove tag whitespace/line breaks
            text = removeWhiteSpace.Replace(text, "><");
            //Replace <br /> with line breaks
            text = lineBreakRegex.Replace(text, Environment.NewLine);
            //Strip formatting
            text = stripFormattingRegex.Replace(text, string.Empty);
            // Entities were decoded in the first pass, so encoded text such as "&lt;x&gt;" becomes
            // a real tag and is stripped by the last pass.
            return text;
        }
    }
}
