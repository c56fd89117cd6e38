/*
 * Loads one day's appointments for the selected client and shows each as a card in a stack layout.
 * The constructor stores the date, sets the day label, wires the shared tap handler and starts
 * GetAppointments without awaiting it. GetAppointments posts a JSON request, and on response code
 * "102" it sorts the appointments by start time. It stores them in the static shiftDetails_List
 * and in CalendarPage.monthly_appointments, then builds a Frame per appointment. Only completed
 * cards are tappable: the tap handler maps the card's ClassId back to an index in
 * shiftDetails_List and opens the ratings page with it. Every other outcome shows a no-shifts
 * alert and may reset the app's main page to Cruiser_Home.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Resources;
using Newtonsoft.Json;
using Segment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Garsania.Views.Care_Cruiser.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurrentShifts : ContentPage
    {
        /// <summary>
        /// Static, so every instance shares it; each successful load replaces it with the sorted
        /// list, and the tap handler turns a tapped card into a position in this list, so card
        /// order and list order must stay the same.
        /// </summary>
        public static List<Models.ResponseJSON.ResponseJson_ClientAppointmentsModel> shiftDetails_List = new List<Models.ResponseJSON.ResponseJson_ClientAppointmentsModel>();
        /// <summary>
        /// Sent as both fromDate and toDate, so the request covers the single day the caller passed
        /// in, in whatever text format the caller used.
        /// </summary>
        string strCurrentDate = "";
        /// <summary>
        /// One recognizer instance is attached to every completed card; the handler tells the cards
        /// apart by the sender Frame, not by the recognizer.
        /// </summary>
        TapGestureRecognizer shiftCompSelected = new TapGestureRecognizer();
        /// <summary>
        /// On Android the badge is set again each time the page appears, so a count changed
        /// elsewhere shows on return; only the first toolbar item gets it, nothing happens when
        /// there are none, and badge-service exceptions are swallowed so appearing never fails.
        /// </summary>
        protected override void OnAppearing()
        {
            if (Device.RuntimePlatform == "Android")
            {
                try
                {
                    if (this.ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>()
                                        .SetBadge(this, this.ToolbarItems[0], LocalDB.Settings.badgeCount.ToString(), Color.Red, Color.White);
                    }

                }
                catch (Exception ex)
                {

                }
            }

        }
        public CurrentShifts(string strCurrentDate,bool v1)
        {
            this.strCurrentDate = strCurrentDate;
            // Must run before lbl_today is touched, because named XAML elements are null until
            // InitializeComponent creates them.
            InitializeComponent();
            // Shows today's day of month from the device clock as two digits (the 7th gives "07"),
            // independent of strCurrentDate.
            lbl_today.Text = DateTime.Now.ToString("dd");
            // Subscribed before GetAppointments builds cards, so the recognizer already has its
            // handler when it is attached to them.
            shiftCompSelected.Tapped += ShiftCompSelected_Tapped;

            try
            {
                // iOS sets the badge once at construction, while Android refreshes it in
                // OnAppearing.
                if (Device.RuntimePlatform == "iOS")
                {
                   if(this.ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>()
                                        .SetBadge(this, this.ToolbarItems[0], LocalDB.Settings.badgeCount.ToString(), Color.Red, Color.White);
                    }
                }
                
            }
            catch (Exception ex)
            {

            }
            // Not awaited: the constructor returns while the request runs, cards are added to
            // layout later, and failures are handled by GetAppointments' own catch.
            GetAppointments();
        }

        private void ShiftCompSelected_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The cast holds because the shared recognizer is only attached to the card Frames
                // built in GetAppointments.
                Frame selectedFrame = (Frame)sender;

                // ClassId was set to the appointment's appointmentId when the card was built, so
                // it carries the id back here.
                string selected_Id = selectedFrame.ClassId;

                int index = 0;
                // Takes every appointment whose id matches; with duplicate ids only the first is
                // used below.
                var selectedData = shiftDetails_List.Where(arg => arg.appointmentId.Equals(selected_Id)).ToList();

                // Position in the sorted static list, e.g. list [A at 09:00, B at 11:00] and B's
                // card tapped gives index 1; with no match selectedData[0] throws and the catch
                // below reports it.
                index = shiftDetails_List.IndexOf(selectedData[0]);

                // PushAsync is not awaited, so only exceptions raised before it returns reach the
                // catch.
                Navigation.PushAsync(new Calendar.CG_Ratings(index));
            }
            catch (Exception ex)
            {
                // Failures go to the analytics client under the phone number, with email, stack
                // trace and the handler's name.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                  "Exception",
                new Segment.Model.Properties()
                {
                    {"Email ", LocalDB.Settings.Email},
                    {"Exception",ex.StackTrace},
                    {"Exception Message",ex.Message},
                     {"Exception Function","ShiftCompSelected_Tapped/CurrentShifts"}
                });
            }
        }
        /// <summary>
        /// Posts the day's request, then branches on HTTP status and, for success, on the body's
        /// responseCode. Only the "102" path builds cards; each path, including the catch, hides
        /// the spinner.
        /// </summary>
        public async Task GetAppointments()
        {
            try
            {

                // The spinner stays up until one of the branches or the catch hides it.
                indicatorLayout.IsVisible = true;

                using (var client = new System.Net.Http.HttpClient())
                {
                    Newtonsoft.Json.Linq.JObject Request = new Newtonsoft.Json.Linq.JObject();

                    var content = "application/json";
                    // agencyData is indexed by the stored client index; an out-of-range index or
                    // null entry throws and ends in the catch.
                    Request.Add("uuid", Cruiser_Home.agencyData[LocalDB.Settings.indexOfClient].careClientUUID);
                    Request.Add("fromDate", strCurrentDate);
                    Request.Add("toDate", strCurrentDate);
                    Request.Add("mobileNo", LocalDB.Settings.MobilePhone);

                    // "caregiver" maps to "independent" and any other value to "agency";
                    // string.Equals is ordinal and case-sensitive, so "Caregiver" maps to
                    // "agency", and a null userType throws into the catch.
                    if (Cruiser_Home.agencyData[LocalDB.Settings.indexOfClient].userType.Equals("caregiver"))
                    {
                        Request.Add("userType", "independent");
                    }
                    else
                    {
                        Request.Add("userType", "agency");
                    }
                    // The session id is sent as the raw Authorization header value, with no scheme
                    // prefix.
                    client.DefaultRequestHeaders.Add("Authorization", LocalDB.Settings.SessionId);
                    // The JObject is serialized into a UTF-8 JSON body; Concat with a single
                    // argument just returns the already joined URL.
                    var myHttpResponse = await client.PostAsync(String.Concat(Cruiser_Constants.baseURL + Cruiser_Constants.getClientAppointmentsByDate), new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(Request), Encoding.UTF8,
                            content));

                    // Serialized again only for the analytics events; the text matches the body
                    // just sent.
                    var json_Request = Newtonsoft.Json.JsonConvert.SerializeObject(Request);
                    if (myHttpResponse.IsSuccessStatusCode)
                    {
                        // Cannot throw here, because IsSuccessStatusCode was already checked.
                        myHttpResponse.EnsureSuccessStatusCode();

                        var httpResponse = await myHttpResponse.Content.ReadAsStringAsync();
                        // Both request and response bodies are logged with the status code on
                        // every successful call.
                        Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                    "Web Service Call",
                    new Segment.Model.Properties()
                    {
                            { "Response WS ",Cruiser_Constants.baseURL+Cruiser_Constants.getClientAppointmentsByDate },
                            { "Status Code ",myHttpResponse.StatusCode},
                            {"Email ",LocalDB.Settings.Email},
                            {"Response Json",httpResponse},
                            {"Request Json",json_Request}
                    });

                        // A missing responseCode makes the Equals call below throw, which the
                        // catch turns into a hidden spinner and an analytics event.
                        var getAppointments = JsonConvert.DeserializeObject<Models.ResponseJSON.ResponseJson_GetAppointmentByDate>(httpResponse);

                        // "102" is the response code this branch treats as a loaded list. Any
                        // other code shows the no-shifts alert and sends the user back to Cruiser_Home.
                        if (getAppointments.responseCode.Equals("102"))
                        {

                            // OrderBy compares the raw startTime strings, not parsed times, and is
                            // stable, so equal times keep the server's order; the cards and the
                            // static list both come from this sorted array.
                            getAppointments.list = getAppointments.list.OrderBy(o => o.startTime).ToArray();
                            shiftDetails_List = getAppointments.list.ToList();

                            // Clearing empties the old list object, which also empties it for any
                            // other holder of that reference, before a fresh list replaces it.
                            CalendarPage.monthly_appointments.Clear();
                            CalendarPage.monthly_appointments = getAppointments.list.ToList();
                            // One card per appointment, appended in sorted order so card order
                            // matches shiftDetails_List indexes.
                            foreach (Models.ResponseJSON.ResponseJson_ClientAppointmentsModel onjAppoint in getAppointments.list)
                            {

                                Frame frame = new Frame()
                                {
                                    Padding = 10,
                                    BorderColor = Color.LightGray,
                                    BackgroundColor = Color.LightGray,
                                    HasShadow = false,
                                    ClassId = onjAppoint.appointmentId
                                };

                                StackLayout horizaontalStack = new StackLayout() { Orientation = StackOrientation.Horizontal };
                                horizaontalStack.BackgroundColor = Color.LightGray;

                                // A 60x60 round avatar filling its bounds.
                                CustomViews.Custom_ImageCircle imageCircle = new CustomViews.Custom_ImageCircle()
                                {
                                    HeightRequest = 60,
                                    WidthRequest = 60,
                                    Aspect = Aspect.AspectFill,

                                };
                                // Only a URL containing "https" is loaded; a blank value or any
                                // other URL, such as a plain http one, falls back to the bundled
                                // placeholder image.
                                if (!string.IsNullOrWhiteSpace(onjAppoint.imgUrl))
                                {
                                    if (onjAppoint.imgUrl.Contains("https"))
                                    {
                                        imageCircle.Source = onjAppoint.imgUrl;
                                    }
                                    else
                                    {
                                        imageCircle.Source = "sample_user.png";
                                    }

                                }
                                else
                                {
                                    imageCircle.Source = "sample_user.png";
                                }

                                horizaontalStack.Children.Add(imageCircle);

                                StackLayout verticalStackLayout = new StackLayout()
                                { Orientation = StackOrientation.Vertical };
                                verticalStackLayout.BackgroundColor = Color.LightGray;
                                horizaontalStack.Children.Add(verticalStackLayout);

                                // The names do not match the content: txt_totalExecutionInMinutes
                                // holds the caregiver name or "Open Shift", txt_cgName holds the
                                // date and time line, and txt_serviceDisplayCode holds the status
                                // text.
                                Label txt_serviceDisplayCode = new Label { FontSize = 12, TextColor = Color.Black };
                                Label txt_cgName = new Label { FontSize = 12, TextColor = Color.Black };
                                Label txt_totalExecutionInMinutes = new Label { FontAttributes = FontAttributes.Bold, FontSize = 20, TextColor = Color.Black };

                                // The bold name label is added only when a name exists, so
                                // nameless appointments have no header line.
                                if (!string.IsNullOrWhiteSpace(onjAppoint.caregiverName))
                                {
                                    txt_totalExecutionInMinutes.Text = onjAppoint.caregiverName;
                                    verticalStackLayout.Children.Add(txt_totalExecutionInMinutes);
                                }

                                // The date line appears only with a fromDate; a start of 14:05 and
                                // end of 15:30 give "<MM-dd-yyyy>, 02:05 PM 03:30 PM", and a
                                // missing time leaves its slot empty.
                                if (!string.IsNullOrWhiteSpace(onjAppoint.fromDate))
                                {
                                    string fromTime = "";
                                    string toTime = "";
                                    string stTime = "";

                                    if (!string.IsNullOrWhiteSpace(onjAppoint.startTime))
                                    {
                                        // DateTime.Parse uses the device culture; text it cannot
                                        // parse throws into the catch, which stops building the
                                        // remaining cards.
                                        DateTime TSData = DateTime.Parse(onjAppoint.startTime);
                                        fromTime = TSData.ToString("hh:mm tt");
                                    }

                                    if (!string.IsNullOrWhiteSpace(onjAppoint.endTime))
                                    {
                                        DateTime TSData = DateTime.Parse(onjAppoint.endTime);
                                        toTime = TSData.ToString("hh:mm tt");
                                    }

                                    DateTime date = DateTime.Parse(onjAppoint.fromDate);
                                    stTime = date.ToString("MM-dd-yyyy");

                                    txt_cgName.Text = stTime + ", " + fromTime + " " + toTime;
                                    verticalStackLayout.Children.Add(txt_cgName);
                                }

                                // Runs after the name label was added, so this swaps its text in
                                // place; a name containing "null, null" marks an appointment with
                                // no caregiver assigned.
                                if (!string.IsNullOrEmpty(onjAppoint.caregiverName) && onjAppoint.caregiverName.Contains("null, null"))
                                {
                                    txt_totalExecutionInMinutes.Text = "Open Shift";
                                }

                                // "Complete" turns the card green, adds a status line and makes it
                                // tappable. "Cancel" adds a status line worded by cancelBy. Any
                                // other status adds the status label with no text.
                                if (!string.IsNullOrWhiteSpace(onjAppoint.status))
                                {
                                    if (onjAppoint.status.Equals("Complete"))
                                    {
                                        frame.BackgroundColor = Color.LightGreen;
                                        verticalStackLayout.BackgroundColor = Color.LightGreen;
                                        horizaontalStack.BackgroundColor = Color.LightGreen;

                                        txt_serviceDisplayCode.Text = "Shift Status: Completed";
                                        verticalStackLayout.Children.Add(txt_serviceDisplayCode);
                                        txt_serviceDisplayCode.TextColor = Color.Black;
                                        txt_cgName.TextColor = Color.Black;
                                        txt_totalExecutionInMinutes.TextColor = Color.Black;
                                        // Completed cards are the only ones given the tap
                                        // recognizer, so only they can open the ratings page.
                                        frame.GestureRecognizers.Add(shiftCompSelected);
                                    }
                                    else if (onjAppoint.status.Equals("Cancel"))
                                    {
                                        // A cancelBy of exactly "Caregiver" gets its own wording;
                                        // null, blank or any other value reads as plain
                                        // "Canceled".
                                        verticalStackLayout.Children.Add(txt_serviceDisplayCode);
                                        if (!string.IsNullOrWhiteSpace(onjAppoint.cancelBy))
                                        {
                                            if (onjAppoint.cancelBy.Equals("Caregiver"))
                                            {
                                                txt_serviceDisplayCode.Text = "Shift Status: Canceled by caregiver";
                                            }
                                            else
                                            {
                                                txt_serviceDisplayCode.Text = "Shift Status: Canceled";
                                            }
                                        }
                                        else
                                        {
                                            txt_serviceDisplayCode.Text = "Shift Status: Canceled";
                                        }
                                    }
                                    else
                                    {

                                        // A null or unparsable toDate throws into the catch and
                                        // stops the remaining cards.
                                        DateTime toDTParse = DateTime.Parse(onjAppoint.toDate);


                                        var utdDateTime = DateTime.Now;

                                        // Formatting now as "yyyy/MM/dd" and parsing it back drops
                                        // the time, so toDate is compared with today's midnight;
                                        // either way the status label is added without text.
                                        if (toDTParse >= DateTime.Parse(utdDateTime.ToString("yyyy/MM/dd")))
                                        {
                                            verticalStackLayout.Children.Add(txt_serviceDisplayCode);

                                        }
                                        else
                                        {
                                            verticalStackLayout.Children.Add(txt_serviceDisplayCode);
                                        }
                                    }
                                }
                                // The row of avatar and text column becomes the card's single
                                // child.
                                frame.Content = horizaontalStack;

                                layout.Children.Add(frame);
                            }
                        }
                        else
                        {
                            // Any code other than "102" shows the alert, waits for it to close,
                            // then replaces the app's main page with a fresh Cruiser_Home
                            // navigation root, dropping this page's stack.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_noShifts, AppResources.alert_ok);
                            Application.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };

                        }
                        // Reached after either responseCode outcome, so the spinner is hidden
                        // whether or not cards were built.
                        indicatorLayout.IsVisible = false;

                    }

                    else if (myHttpResponse.StatusCode.Equals(System.Net.HttpStatusCode.InternalServerError))
                    {

                        // For a 500 the alert comes first, then the request is logged without a
                        // response body.
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_noShifts, AppResources.alert_ok);
                        json_Request = Newtonsoft.Json.JsonConvert.SerializeObject(Request);
                        Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                    "Web Service Call",
                    new Segment.Model.Properties()
                    {
                            { "Response WS ",Cruiser_Constants.baseURL+Cruiser_Constants.getClientAppointmentsByDate },
                            { "Status Code ",myHttpResponse.StatusCode},
                            {"Email ",LocalDB.Settings.Email},
                            {"Request Json",json_Request}
                    });
                        // The home reset happens only while tab_layout is visible; otherwise the
                        // user stays on this page with no cards.
                        if (tab_layout.IsVisible)
                        {
                            Application.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
                        }
                        indicatorLayout.IsVisible = false;
                    }
                    else if (myHttpResponse.StatusCode.Equals(System.Net.HttpStatusCode.NotFound))
                    {
                        // A 404 is handled the same way as a 500: alert, request-only log, then a
                        // conditional home reset.
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_noShifts, AppResources.alert_ok);
                        json_Request = Newtonsoft.Json.JsonConvert.SerializeObject(Request);

                        Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                    "Web Service Call",
                    new Segment.Model.Properties()
                    {
                            { "Response WS ",Cruiser_Constants.baseURL+Cruiser_Constants.getClientAppointmentsByDate },
                            { "Status Code ",myHttpResponse.StatusCode},
                            {"Email ",LocalDB.Settings.Email},
                            {"Request Json",json_Request}
                    });
                        if (tab_layout.IsVisible)
                        {
                            Application.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
                        }
                        indicatorLayout.IsVisible = false;
                    }
                    else
                    {
                        // For any other failing status the home reset comes before the alert, the
                        // reverse of the 500 and 404 branches.
                        if (tab_layout.IsVisible)
                        {
                            Application.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
                        }

                        await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_noShifts, AppResources.alert_ok);
                        json_Request = Newtonsoft.Json.JsonConvert.SerializeObject(Request);
                        Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                    "Web Service Call",
                    new Segment.Model.Properties()
                    {
                            { "Response WS ",Cruiser_Constants.baseURL+Cruiser_Constants.getClientAppointmentsByDate },
                            { "Status Code ",myHttpResponse.StatusCode},
                            {"Email ",LocalDB.Settings.Email},
                            {"Request Json",json_Request}
                    });
                        indicatorLayout.IsVisible = false;

                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception from the request, parsing or card building ends up here: no alert
                // is shown, cards already added stay, and the failure is logged with the endpoint.
                indicatorLayout.IsVisible = false;
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                  "Exception",
                new Segment.Model.Properties()
                {
                    {"Exception ",ex.StackTrace},
                    {"Exception WS",Cruiser_Constants.baseURL+Cruiser_Constants.getClientAppointmentsByDate},
                    {"Exception Message ",ex.Message},
                     {"Exception Class ","Shift_Summaries"},
                     {"Exception Method ","GetAppointments"}
                });
            }

        }
        /// <summary>
        /// Toolbar handler that opens the notifications page on top of the current stack;
        /// exceptions raised while pushing are sent to analytics.
        /// </summary>
        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                  "Exception",
                new Segment.Model.Properties()
                {
                    {"Exception ",ex.StackTrace},
                    {"Exception Message ",ex.Message},
                     {"Exception Class ","Shift_Summarries"}
                });
            }
        }
        /// <summary>
        /// Replaces the whole main page with a new home navigation root instead of pushing onto the
        /// stack, so Back cannot return here.
        /// </summary>
        void Tap_Home(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }

        /// <summary>
        /// Like Tap_Home, this makes the profile page the new root with the same bar colours,
        /// discarding the current navigation stack.
        /// </summary>
        void Tap_Profile(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new Client_Profile()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }
    }

}
