/*
 * Shows the caregiver a list of open shifts fetched from the server and lets them open the details
 * of a shift. Each time the page appears, it clears the card grid and awaits CallServiceAsync.
 * That method swaps the page content for a spinner and posts the caregiver's email, phone and
 * session token. On a success code it builds one framed card per shift in grid1, then restores the
 * scroll view. Each card's button carries its shift's identifiers in AutomationId, StyleId and
 * ClassId, and three parallel lists record the address and shift type per appointment id, so
 * Handle_Clicked can rebuild the arguments for the description page. Every handler catches its
 * exceptions and sends them to Segment as an "Exception" event.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.Resources;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;

namespace Garsania.Views.Care_Worker.Home.Views_Home.OpenShifts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenShift_Form : ContentPage
    {
        /// <summary>
        /// Static, so the value is shared by every instance of the page. CallServiceAsync
        /// overwrites it for each shift, first with the raw server value and then with its
        /// short-time form, so after a load it holds the last rendered shift's start time.
        /// </summary>
        static public string startTime = "";
        /// <summary>
        /// Set the same way as startTime: first the raw fromDate, then the formatted date, leaving
        /// the last shift's date in place after a load.
        /// </summary>
        static public string strDate = "";

        /// <summary>
        /// Set only in Handle_Clicked, from the ClassId of the tapped button.
        /// </summary>
        public static string strClientIdentifier = "";
        /// <summary>
        /// Set only in Handle_Clicked, from the StyleId of the tapped button, which
        /// CallServiceAsync filled with the shift's caregiverUUID.
        /// </summary>
        public static string strCaregiverUUID = "";
        /// <summary>
        /// Overwritten for each shift in CallServiceAsync with careClientName, so it ends up
        /// holding the last shift's client name, not the tapped one's.
        /// </summary>
        public static string strCaregivername = "";
        string appointmentId = "";
        /// <summary>
        /// Shown as the whole page content while the request runs. CallServiceAsync puts the scroll
        /// view back on both the success and the exception path.
        /// </summary>
        ActivityIndicator activity_indicator = new ActivityIndicator { IsRunning = false, IsVisible = false, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
        /// <summary>
        /// Root container wrapped in the ScrollView. grid1 is its only child, added in the
        /// constructors.
        /// </summary>
        StackLayout stack1 = new StackLayout { Margin = 10 };
        Grid grid1 = new Grid { VerticalOptions = LayoutOptions.StartAndExpand };
        Grid grid2 = new Grid { VerticalOptions = LayoutOptions.StartAndExpand };
        /// <summary>
        /// apptID, specifiedAddress and shiftType are appended together for each shift, so the same
        /// index refers to the same shift in all three. They are never cleared, so each reload
        /// appends another copy of every shift.
        /// </summary>
        public List<string> specifiedAddress = new List<string>();
        public List<string> apptID = new List<string>();
        public List<string> shiftType = new List<string>();
        string str = "";
        List<string> dataList = new List<string>();
        public OpenShift_Form()
        {
            InitializeComponent();
            try
            {
                Content = new ScrollView
                {
                    Content = stack1
                };
                stack1.Children.Add(grid1);
                // Stores the text "True" or "False", depending on whether the application
                // properties contain a session id.
                str = Application.Current.Properties.ContainsKey("sessionId").ToString();
                // Records a screen view in Segment, keyed by the caregiver's phone number.
                Segment.Analytics.Client.Screen(Garsania.LocalDB.Settings.MobilePhone, "Open Shift Screen Called", new Segment.Model.Properties()
                    {
                        {
                            "type", "Caregiver App"
                        }
                    });
                if (this.ToolbarItems.Count > 0)
                {
                    // Index 0 is the notifications item declared first in the XAML. The count
                    // check only guards against an empty toolbar.
                    DependencyService.Get<Garsania.Interfaces.IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[0], Garsania.LocalDB.Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                            {
                                { "Exception ", ex.StackTrace },
                                { "Exception Message ", ex.Message },
                                { "Exception Class ", "OpenShift_Form" }
                            });
            }
        }

        public OpenShift_Form(bool isNavigation)
        {
            // Set before InitializeComponent, so Android shows no back arrow when this page is
            // pushed through this overload.
            if (Device.RuntimePlatform == Device.Android)
            {
                NavigationPage.SetHasBackButton(this, false);
            }
            InitializeComponent();
            try
            {
                // Same setup as the parameterless constructor: scroll view around stack1, grid1
                // inside it, analytics screen call and badge on the first toolbar item.
                Content = new ScrollView
                {
                    Content = stack1
                };
                stack1.Children.Add(grid1);
                str = Application.Current.Properties.ContainsKey("sessionId").ToString();
                Segment.Analytics.Client.Screen(Garsania.LocalDB.Settings.MobilePhone, "Open Shift Screen Called", new Segment.Model.Properties()
                    {
                        {
                            "type", "Caregiver App"
                        }
                    });
                if (this.ToolbarItems.Count > 0)
                {
                    DependencyService.Get<Garsania.Interfaces.IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[0], Garsania.LocalDB.Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                            {
                                { "Exception ", ex.StackTrace },
                                { "Exception Message ", ex.Message },
                                { "Exception Class ", "OpenShift_Form" }
                            });
            }
        }

        void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replaces the root page with a new NavigationPage around Home_Page instead of
                // popping, so the existing navigation stack, including this page, is discarded.
                Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                     BarBackgroundColor = Garsania.Data.Constants.barBackgroundColor, BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                            {
                                { "Exception ", ex.StackTrace },
                                { "Exception Message ", ex.Message },
                                { "Exception Class ", "OpenShift_Form" }
                            });
            }
        }

        void Handle_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The cast assumes the handler is wired only to the card buttons built in
                // CallServiceAsync, which store the appointment id, caregiver UUID and client
                // identifier in these three properties.
                var button = (Button)sender;
                appointmentId = button.AutomationId;
                strCaregiverUUID = button.StyleId;
                strClientIdentifier = button.ClassId;
                // IndexOf returns the first match. Because the parallel lists are appended
                // together, that index still gives a matching address and shift type after
                // repeated reloads. If the id is missing, IndexOf gives -1, the list indexer
                // throws, and the catch below tracks it without navigating.
                var position = apptID.IndexOf(appointmentId);
                // Only enabled buttons raise Clicked, and CallServiceAsync enables the button only
                // for shifts whose isActive is "false", so only "Details" buttons reach this push.
                Navigation.PushAsync(new OpenShift_Description(appointmentId, specifiedAddress[position], shiftType[position]));
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                            {
                                { "Exception ", ex.StackTrace },
                                { "Exception Message ", ex.Message },
                                { "Exception Class ", "OpenShift_Form" }
                            });
            }
        }

        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Clearing both the children and the row definitions before reloading keeps
                // revisits from stacking a second set of cards and rows under the old ones.
                grid1.Children.Clear();
                grid1.RowDefinitions.Clear();
                // Awaited inside the try so that anything escaping CallServiceAsync is tracked
                // instead of crashing this async void override.
                await CallServiceAsync();
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                            {
                                { "Exception ", ex.StackTrace },
                                { "Exception Message ", ex.Message },
                                { "Exception Class ", "OpenShift_Form" }
                            });
            }
        }

        async public System.Threading.Tasks.Task CallServiceAsync()
        {
            // Built from two constants: the base URL followed by the open-shift endpoint path.
            string URL = Garsania.Data.Constants.baseUrl + Garsania.Data.Constants.getOpenShiftByEmail;
            try
            {
                activity_indicator.IsRunning = true;
                activity_indicator.IsVisible = true;
                // Replacing Content with the bare indicator hides the list until the response has
                // been handled.
                Content = activity_indicator;
                using (var client = new HttpClient())
                {
                    // Sent as a form-urlencoded body. The session token travels as a form field
                    // named jwtToken rather than as a header.
                    var values = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"emailId",Garsania.LocalDB.Settings.Email },
                        {"caregiverMobilePhone",Garsania.LocalDB.Settings.MobilePhone },
                        {"jwtToken", Garsania.LocalDB.Settings.SessionId}
                    });

                    var response = await client.PostAsync(URL, values);
                    // Throws on any non-2xx status. The catch below then restores the scroll view
                    // and shows the alert, and no cards are built.
                    response.EnsureSuccessStatusCode();
                    var responseString = await response.Content.ReadAsStringAsync();

                    // Deserializing an empty body yields null. The next line would then throw a
                    // NullReferenceException, which the same catch handles.
                    var datas = JsonConvert.DeserializeObject<JsonResponseOpenShift>(responseString);
                    var responseCode = datas.ResponseCode;

                    activity_indicator.IsRunning = false;
                    activity_indicator.IsVisible = false;
                    // The list is put back before the response code is checked, so on a failure
                    // code the alert is shown over the restored, empty page.
                    Content = new ScrollView
                    {
                        Content = stack1
                    };
                    Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Response of WS "+ Garsania.Data.Constants.getOpenShiftByEmail, new Segment.Model.Properties() {
                        {"User Email", Garsania.LocalDB.Settings.Email },
                        {"Response Code", datas.ResponseCode },
                        {"Response Message", datas.ResponseMessage }
                    });

                    if (responseCode.Equals(Garsania.Data.Constants.responseCodeSuccess))
                    {
                        // Grid row for the next card. It starts at zero, so three shifts land in
                        // rows 0, 1 and 2 of column 0.
                        var position = 0;

                        for (var i = 0; i < datas.list.Length; i++)
                        {
                            var mainLabel = new Label
                            {
                                Margin = new Thickness(0, 10, 0, 0)
                            };

                            var titleLabel = new Label
                            {
                                FontSize = 18,
                                FontAttributes = FontAttributes.Bold
                            };

                            titleLabel.TextColor = Color.FromHex("#393f4d");
                            Button button = new Button
                            {
                                HeightRequest = 30,
                                WidthRequest = 30,
                                Margin = 5,
                                FontSize = 20
                            };

                            button.Text = AppResources.btn_Apply;
                            button.FontFamily = "Roboto#500";
                            mainLabel.FontFamily = "Roboto#500";
                            Button buttonDecline = new Button
                            {
                                HeightRequest = 30,
                                WidthRequest = 30,
                                Margin = 5
                            };

                            buttonDecline.Text = AppResources.btn_Decline;

                            button.FontAttributes = FontAttributes.Bold;
                            button.BorderColor = Color.Silver;
                            button.BorderWidth = 1;
                            var btnApply = new Label();

                            string startTime = datas.list[i].startTime.ToString();
                            OpenShift_Form.startTime = datas.list[i].startTime;
                            string endTime = datas.list[i].endTime;
                            OpenShift_Form.strDate = datas.list[i].fromDate;
                            string address = datas.list[i].address;

                            // Both times are parsed with DateTime.Parse and the current culture,
                            // then rendered with "t", the culture's short time pattern. For
                            // example, 14:30 under en-US becomes "2:30 PM". An unparsable value
                            // throws and abandons the whole list.
                            DateTime scheduledStartTime1 = DateTime.Parse(OpenShift_Form.startTime);
                            OpenShift_Form.startTime = string.Format("{0:t}", scheduledStartTime1);

                            DateTime scheduledEndTime2 = DateTime.Parse(endTime);
                            endTime = string.Format("{0:t}", scheduledEndTime2);

                            DateTime scheduledDate1 = DateTime.Parse(OpenShift_Form.strDate);
                            // The pattern gives the short day name, the short month name, the day
                            // without a leading zero and a four-digit year.
                            OpenShift_Form.strDate = string.Format("{0:ddd, MMM d, yyyy}", scheduledDate1);
                            button.WidthRequest = 200;
                            button.HeightRequest = 50;
                            button.BackgroundColor = Color.FromHex("#393f4d");
                            button.TextColor = Color.White;
                            button.Clicked += Handle_Clicked;
                            // Handle_Clicked reads these three properties back when the button is
                            // tapped.
                            button.AutomationId = datas.list[i].appointmentId;
                            button.ClassId = datas.list[i].clientIdentifier;
                            buttonDecline.WidthRequest = 30;
                            buttonDecline.HeightRequest = 30;
                            apptID.Add(datas.list[i].appointmentId);
                            specifiedAddress.Add(datas.list[i].address);
                            shiftType.Add(datas.list[i].shiftType);
                            buttonDecline.BackgroundColor = Color.FromHex("#ffe7f4");
                            buttonDecline.TextColor = Color.OrangeRed;
                            // The button starts disabled. The isActive branch below then sets the
                            // final state.
                            button.IsEnabled = false;
                            button.StyleId = datas.list[i].caregiverUUID;
                            btnApply.StyleId = datas.list[i].careClientName;
                            strCaregivername = btnApply.StyleId;
                            button.BorderRadius = 2;

                            // Compares the raw string. Only an exact "false" gives the enabled
                            // "Details" button; any other value, including "False", shows the
                            // disabled "Applied" state.
                            if (datas.list[i].isActive.Equals("false"))
                            {
                                button.IsEnabled = true;
                                button.Text = AppResources.btn_Details;
                                button.TextColor = Color.White;
                                button.BackgroundColor = Color.FromHex("#393f4d");
                            }
                            else
                            {
                                button.IsEnabled = false;
                                button.Text = AppResources.btn_Applied;
                                button.FontSize = 20;
                                button.BackgroundColor = Color.White;
                            }

                            // The plain text set here is superseded when FormattedText is assigned
                            // further down, so the spans decide what the label shows.
                            mainLabel.Text = AppResources.inboxdetails_from + " " + OpenShift_Form.strDate+ "\n" + OpenShift_Form.startTime + " " + AppResources.outboxdetails_to + " " + endTime;
                            FormattedString formattedString = new FormattedString();

                            if (!string.IsNullOrWhiteSpace(datas.list[i].bonus))
                            {
                                formattedString.Spans.Add(new Span { Text = AppResources.openshift_bonus + " - ", ForegroundColor = Color.Black, FontAttributes = FontAttributes.Bold, FontSize = 18 });
                                // The bonus text is prefixed with a dollar sign, so a bonus of
                                // "25" shows as "$25". The whole bonus line is skipped when the
                                // field is blank or whitespace.
                                formattedString.Spans.Add(new Span { Text = "$"+datas.list[i].bonus , ForegroundColor = Color.Black , FontSize = 18});
                            }

                            formattedString.Spans.Add(new Span { Text = "\n"+ AppResources.inboxdetails_from + " - ", ForegroundColor = Color.Black, FontAttributes = FontAttributes.Bold, FontSize = 16 });

                            Span span1= new Span { Text = OpenShift_Form.strDate + " " + OpenShift_Form.startTime + " " + AppResources.outboxdetails_to + " " + endTime , FontSize = 16 , ForegroundColor = Color.Black};
                            Span span2 = span1;

                             // Compares the raw date strings before formatting. Only when they
                             // differ is the end date parsed and inserted before the end time,
                             // which turns a one-day range into a multi-day one.
                             if (!datas.list[i].fromDate.Equals(datas.list[i].toDate))
                            {
                                DateTime scheduledDate2 = DateTime.Parse(datas.list[i].toDate);
                                string toDate = string.Format("{0:ddd, MMM d, yyyy}", scheduledDate2);
                                span1 = new Span { Text = OpenShift_Form.strDate + " " + OpenShift_Form.startTime + " " + AppResources.outboxdetails_to + " " + toDate +", "+ endTime, FontSize = 16, ForegroundColor = Color.Black };
                                span2 = span1;
                            }

                            formattedString.Spans.Add(span2);

                            if (!string.IsNullOrWhiteSpace(datas.list[i].message))
                            {
                                Span span3 = new Span { Text = "\n"+ AppResources.inboxdetails_message + " - ", FontSize = 16, ForegroundColor = Color.Black, FontAttributes = FontAttributes.Bold };
                                Span span4 = new Span { Text = datas.list[i].message, FontSize = 16, ForegroundColor = Color.Black};
                                formattedString.Spans.Add(span3);
                                formattedString.Spans.Add(span4);
                            }

                            mainLabel.FormattedText = formattedString;

                            var frame = new Frame
                            {
                                Margin = 10,
                                BackgroundColor = Color.White,
                                BorderColor = Color.FromHex("#393f4d"),
                                HasShadow = false,
                                CornerRadius = 5
                            };

                            var stacklayout2 = new StackLayout
                            {
                                Spacing = 0
                            };
                            frame.Content = stacklayout2;
                            // A blank title falls back to the localized default. Non-blank titles
                            // are upper-cased with the current culture.
                            if (!string.IsNullOrWhiteSpace(datas.list[i].title))
                            {
                                titleLabel.Text = datas.list[i].title.ToUpper();
                            }
                            else {
                                titleLabel.Text = AppResources.openshift_title;
                            }

                            stacklayout2.Children.Add(titleLabel);
                            stacklayout2.Children.Add(mainLabel);
                            stacklayout2.Children.Add(button);

                            // Each card gets its own row, and a star-height row definition is
                            // added for it, so all rows share the grid height equally.
                            grid1.Children.Add(frame, 0, position);
                            position++;
                            grid1.RowDefinitions.Add(new RowDefinition()
                            {
                                Height = new GridLength(1, GridUnitType.Star)
                            });
                        }
                    }
                    else
                    {
                        // Any response code other than the success constant is treated as "no open
                        // shifts": after the alert is dismissed, the root page is replaced with
                        // Home_Page.
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_openshift_notFound, AppResources.alert_ok);
                        Application.Current.MainPage = new NavigationPage(new Home_Page())
                        {
                            BarBackgroundColor = Garsania.Data.Constants.barBackgroundColor, BarTextColor = Color.White
                        };
                    }

                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                            {
                                { "Exception ", ex.StackTrace },
                                { "Exception Message ", ex.Message },
                                { "Exception Class ", "OpenShift_Form" }
                            });
                // The indicator may still be the page content if the request or deserialization
                // threw, so the scroll view is restored before the alert.
                activity_indicator.IsRunning = false;
                activity_indicator.IsVisible = false;
                Content = new ScrollView
                {
                    Content = stack1
                };
                await DisplayAlert(AppResources.alert_alert, AppResources.alert_openshift_applyFailed, AppResources.alert_ok);
            }
        }

        void ClickNotifications(Object sender, EventArgs e)
        {
            try
            {
                // Pushed onto the current navigation stack, so back returns to this list.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                            {
                                { "Exception ", ex.StackTrace },
                                { "Exception Message ", ex.Message },
                                { "Exception Class ", "OpenShift_Form" }
                            });
            }
        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // The base result is ignored.
                base.OnBackButtonPressed();
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                            {
                                { "Exception ", ex.StackTrace },
                                { "Exception Message ", ex.Message },
                                { "Exception Class ", "OpenShift_Form" }
                            });
            }
            // Returning false tells Xamarin.Forms the press was not handled, so the platform's
            // default back navigation still runs.
            return false;
        }
    }
}
