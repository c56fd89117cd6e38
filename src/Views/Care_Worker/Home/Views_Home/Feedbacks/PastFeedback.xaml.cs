/*
 * Loads the signed-in user's past feedback entries from a web service and draws each one as a
 * bordered card on this page. The constructor builds the XAML elements and then starts the
 * request, showing a loading overlay until it finishes. A reply code of "102" turns each returned
 * entry into a card built in code and appends it to past_feeds_layout. Any other code shows a "no
 * feedbacks" alert and leaves the page. Reply text from the service goes through HtmlToPlainText
 * before display. The two click handlers either replace the app's root with the home page or open
 * notifications.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Home.Feedbacks
{ 
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PastFeedback : ContentPage
    {
		public PastFeedback ()
		{
			// This must run first because Get_Past_Feedbacks uses indicatorLayout, actIndicator2
			// and past_feeds_layout, which InitializeComponent creates from the XAML. The next
			// call is not awaited, so the constructor returns while the request is still running
			// and the page first appears with the overlay visible.
			InitializeComponent ();
            Get_Past_Feedbacks();
        }

        private void OnClick(object sender, EventArgs e)
        {
            // Assigning MainPage discards the whole current navigation stack rather than popping
            // it. A fresh NavigationPage is created, so the bar colours must be set again here.
            Application.Current.MainPage = new NavigationPage(new Home_Page())
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White
            };
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            // This pushes onto the current stack, so this page stays underneath and going back
            // returns to it with its cards already built.
            Navigation.PushAsync(new Notification_Form());
        }

        public async Task Get_Past_Feedbacks()
        {
            // The overlay is hidden again only at the end of this method. That point is reached
            // after a successful load and after a caught failure alike.
            indicatorLayout.IsVisible = true;
            actIndicator2.IsVisible = true;

            try
            {
                // A new client is created and disposed for each call of this method.
                using (var client = new HttpClient())
                {
                    var contentType = "application/json";
                    var pm = new JObject();

                    // The request body is a JSON object with two properties, and the mobile number
                    // comes from stored Settings.
                    pm.Add("jwtToken", "");
                    pm.Add("mobileNo", Settings.MobilePhone);

                    HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.getPastFeedback, new StringContent(pm.ToString(), System.Text.Encoding.UTF8, contentType));
                    // Any non-success status throws here, which jumps to the catch block. A server
                    // error therefore shows the exception message rather than the "no feedbacks"
                    // alert.
                    response.EnsureSuccessStatusCode();
                    // This is a compact serialisation of the same JObject that was sent, used only
                    // for the analytics call.
                    string Request = JsonConvert.SerializeObject(pm);
                    string Response = await response.Content.ReadAsStringAsync();
                    // The exchange is logged before deserialising, so a response that later fails
                    // to parse has still been recorded.
                    Segment_Analytics.Segment_Webservice(Constants.getCgReceivedRequests, Constants.addFeedback ?? "", Response, Request);

                    Res_GetPastFeedback res = JsonConvert.DeserializeObject<Res_GetPastFeedback>(Response);

                    // Only code "102" is treated as data. Any other code, including a missing one,
                    // shows the alert and pops the page. A body that deserialises to null throws
                    // on this property access and lands in the catch block.
                    if (res.responseCode == "102")
                    {
                        // Each entry adds one card in dataList order. The layout is never cleared,
                        // so running this method twice would append duplicate cards. A null
                        // dataList throws and is handled by the catch.
                        foreach (Res_PastFeedback rp in res.dataList)
                        {
                            Frame feedframe = new Frame()
                            {
                                BorderColor = Color.FromHex("#393f4d"),
                                HasShadow = false,
                                Padding = 10,
                                BackgroundColor = Color.White
                            };
                            // There are three columns: name and status (auto), divider (auto), and
                            // details (star, taking the remaining width).
                            Grid feedgrid = new Grid();
                            feedgrid.ColumnDefinitions.Add(new ColumnDefinition()
                            {
                                Width = new GridLength(1, GridUnitType.Auto)
                            });
                            feedgrid.ColumnDefinitions.Add(new ColumnDefinition()
                            {
                                Width = new GridLength(1, GridUnitType.Auto)
                            });
                            feedgrid.ColumnDefinitions.Add(new ColumnDefinition()
                            {
                                Width = new GridLength(1, GridUnitType.Star)
                            });

                            StackLayout slName = new StackLayout
                            {
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                Spacing = 0
                            };

                            // Splitting on single spaces puts each word on its own line, so "North
                            // Care Agency" yields three stacked labels. Double spaces produce
                            // empty labels, and a null name throws.
                            string[] splitTitle = rp.AgencyName.Split(' ');
                            for (int i = 0; i < splitTitle.Length; i++)
                            {
                                Label lblName = new Label
                                {
                                    Text = splitTitle[i],
                                    FontSize = 14
                                };

                                slName.Children.Add(lblName);
                            }

                            Frame status_frame = new Frame
                            {
                                Margin = new Thickness(0, 10, 0, 10),
                                Padding = 5,
                                HasShadow = false,
                                BackgroundColor = Color.White
                            };
                            Label lbl_Feedbackstatus = new Label
                            {
                                Text = rp.FeedbackStatus,
                                FontSize = 12,
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            };

                            // Blank status, "Open" or "Active" (case-sensitive) gives green
                            // "active" text. Any other value, such as "Closed" or "open", gives
                            // red "closed" text. In every branch the raw status set above is
                            // replaced.
                            if (!string.IsNullOrWhiteSpace(rp.FeedbackStatus))
                            {
                                if (rp.FeedbackStatus.Equals("Open") || rp.FeedbackStatus.Equals("Active"))
                                {
                                    status_frame.BorderColor = Color.Green;
                                    lbl_Feedbackstatus.TextColor = Color.Green;
                                    lbl_Feedbackstatus.Text = AppResources.feedback_past_active;
                                }
                                else
                                {
                                    status_frame.BorderColor = Color.Red;
                                    lbl_Feedbackstatus.TextColor = Color.Red;
                                    lbl_Feedbackstatus.Text = AppResources.feedback_past_close;
                                }
                            }
                            else
                            {
                                status_frame.BorderColor = Color.Green;
                                lbl_Feedbackstatus.TextColor = Color.Green;
                                lbl_Feedbackstatus.Text = AppResources.feedback_past_active;
                            }

                            // The status badge sits below the name words in the same left-hand
                            // stack.
                            slName.Children.Add(status_frame);
                            status_frame.Content = lbl_Feedbackstatus;

                            // The margin gives 10 units of space on each side and a negative 10
                            // vertically, stretching the divider past the row's top and bottom
                            // into the card padding.
                            BoxView box = new BoxView
                            {
                                Margin = new Thickness(10, -10),
                                Color = Color.FromHex("#393f4d"),
                                WidthRequest = 2
                            };

                            StackLayout sl = new StackLayout
                            {
                                Spacing = 0
                            };

                            #region Issue Date
                            Label lblIssueDateTitle = new Label { FontSize = 12 };

                            var formattedIssueDateString = new FormattedString();
                            formattedIssueDateString.Spans.Add(new Span { Text = AppResources.feedback_past_issueDate, FontAttributes = FontAttributes.Bold, FontSize = 16 });
                            // DateTime.Parse uses the current culture. A null or unparsable
                            // CreatedOn throws, and the catch block then stops the loop, so cards
                            // for earlier entries remain and later ones are never drawn.
                            formattedIssueDateString.Spans.Add(new Span { Text = DateTime.Parse(rp.CreatedOn).ToString("MMM dd, yyyy"), FontSize = 16 });

                            lblIssueDateTitle.FormattedText = formattedIssueDateString;

                            sl.Children.Add(lblIssueDateTitle);
                            #endregion

                            #region issue
                            // The issue and suggestion lines are added only when their text is not
                            // blank, so entries without them get shorter cards.
                            if (!string.IsNullOrWhiteSpace(rp.Issue))
                            {
                                Label lbl_issueTitle = new Label { FontSize = 12 };

                                var formattedIssueString = new FormattedString();
                                formattedIssueString.Spans.Add(new Span { Text = AppResources.feedback_issues + " - ", FontAttributes = FontAttributes.Bold, FontSize = 16 });
                                formattedIssueString.Spans.Add(new Span { Text = rp.Issue, FontSize = 16 });

                                lbl_issueTitle.FormattedText = formattedIssueString;

                                sl.Children.Add(lbl_issueTitle);
                            }
                            #endregion

                            #region Suggestion

                            if (!string.IsNullOrWhiteSpace(rp.Suggest))
                            {
                                Label lblSuggestionTitle = new Label { FontSize = 12 };

                                var formattedSuggetString = new FormattedString();
                                formattedSuggetString.Spans.Add(new Span { Text = AppResources.feedback_suggest + " - ", FontAttributes = FontAttributes.Bold, FontSize = 16 });
                                formattedSuggetString.Spans.Add(new Span { Text = rp.Suggest, FontSize = 16 });
                                lblSuggestionTitle.FormattedText = formattedSuggetString;

                                sl.Children.Add(lblSuggestionTitle);
                            }

                            #endregion

                            #region Response

                            // The reply block appears only when the response text is not blank.
                            // Its date line is added only if RepliedOn is also set, and it is
                            // placed above the response text.
                            if (!string.IsNullOrWhiteSpace(rp.FeedbackResponse))
                            {
                                if (!string.IsNullOrWhiteSpace(rp.RepliedOn))
                                {
                                    Label lblResponseDateTitle = new Label { FontSize = 12 };

                                    var formattedResponseDateString = new FormattedString();
                                    formattedResponseDateString.Spans.Add(new Span { Text = AppResources.feedback_past_issueDate, FontAttributes = FontAttributes.Bold, FontSize = 16 });
                                    formattedResponseDateString.Spans.Add(new Span { Text = DateTime.Parse(rp.RepliedOn).ToString("MMM dd, yyyy"), FontSize = 16 });
                                    lblResponseDateTitle.FormattedText = formattedResponseDateString;

                                    sl.Children.Add(lblResponseDateTitle);
                                }
                                // This overwrites the model's field with plain text. Without it,
                                // markup sent by the server would show as literal tags inside the
                                // Span.
                                rp.FeedbackResponse = HtmlToPlainText(rp.FeedbackResponse);
                                Label lblResponseTitle = new Label { FontSize = 12 };

                                var formattedString2 = new FormattedString();

                                formattedString2.Spans.Add(new Span { Text = AppResources.feedback_past_response, FontAttributes = FontAttributes.Bold, FontSize = 16 });
                                formattedString2.Spans.Add(new Span { Text = rp.FeedbackResponse, FontSize = 16 });
                                lblResponseTitle.FormattedText = formattedString2;

                                sl.Children.Add(lblResponseTitle);
                            }

                            #endregion

                            if (!string.IsNullOrWhiteSpace(rp.attachments))
                            {
                                rp.attachments = rp.attachments.Replace("/", "");
                            }

                            // Each view is placed by column and row 0 of the single-row grid.
                            feedgrid.Children.Add(slName, 0, 0);
                            feedgrid.Children.Add(box, 1, 0);
                            feedgrid.Children.Add(sl, 2, 0);

                            feedframe.Content = feedgrid;
                            past_feeds_layout.Children.Add(feedframe);
                        }
                    }
                    else
                    {
                        // The alert is awaited before popping, so the user dismisses it first and
                        // is then returned to the previous page.
                        await DisplayAlert(AppResources.alert_message, AppResources.feedback_past_noFeedbacks, AppResources.alert_ok);
                        await Navigation.PopAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether network, status, JSON or date parsing, is sent to
                // Segment and shown to the user in an alert; the overlay disappears and whatever
                // was drawn so far remains.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "User Email", Settings.Email },
                    { "Exception", ex.StackTrace },
                    { "Exception Message", ex.Message },
                    { "Exception Class", "Past Feedback" },
                    { "Exception Line", "183" }
                });
                await DisplayAlert(AppResources.alert_message, ex.Message, AppResources.alert_ok);
            }
            // The overlay is hidden here after either outcome.
            indicatorLayout.IsVisible = false;
            actIndicator2.IsVisible = false;
        }

        /// <summary>
        /// This is a stateless helper, so it is static. It turns simple HTML into text with
        /// newlines for line breaks.
        /// </summary>
        private static string HtmlToPlainText(string html)
        {
            // This matches a '>' or the end of input, then one or more non-word or newline
            // characters, then '<'. Because \W also covers punctuation and spaces, "</p>\n  <p>"
            // and "> - <" both collapse to "><".
            const string tagWhiteSpace = @"(>|$)(\W|\n|\r)+<";
            const string stripFormatting = @"<[^>]*(>|$)";
            // This matches "<br>", "<BR>", "<br/>" and "<br />", but mixed case such as "<Br>" is
            // left for the stripping step, which removes it without adding a newline.
            const string lineBreak = @"<(br|BR)\s{0,1}\/{0,1}>";

            // The regexes are rebuilt on every call. Multiline changes only how ^ and $ match, so
            // "$" here also matches before each newline.
            var lineBreakRegex = new Regex(lineBreak, RegexOptions.Multiline);
            var stripFormattingRegex = new Regex(stripFormatting, RegexOptions.Multiline);
            var tagWhiteSpaceRegex = new Regex(tagWhiteSpace, RegexOptions.Multiline);

            // The order matters. Entities are decoded first. Whitespace between tags is then
            // collapsed, so line breaks in the markup do not add to the ones produced next. Breaks
            // become newlines, and only after that are all remaining tags stripped. If stripping
            // ran before the break replacement, the "<br>" tags would vanish without leaving a
            // newline. For example, "Done<br/>&amp; closed" becomes "Done", a newline, then "&
            // closed".
            var text = html;
            text = WebUtility.HtmlDecode(text);
            //Decode html specific characters
            text = tagWhiteSpaceRegex.Replace(text, "><");
            //Replace <br /> with line breaks
            text = lineBreakRegex.Replace(text, Environment.NewLine);
            //Strip formatting
            text = stripFormattingRegex.Replace(text, string.Empty);

            // Entity-decoded text is returned, so a literal "<" that came from "&lt;" has already
            // been exposed to the tag stripping above.
            return text;
        }
    }
}
