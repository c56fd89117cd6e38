/*
 * Shows one month of a caregiver's shifts and unavailability periods on a Syncfusion schedule. The
 * data comes from web services when the device has internet access and from the local database
 * otherwise, and the user can post a new unavailability period from a form that floats over the
 * schedule. Both constructors build that form inside the hidden frame and hook the schedule's
 * events, and OnAppearing then starts the load. CallServiceGetData fills the shared
 * appointmentCollection with shift entries, appends gray unavailability entries whose Subject
 * carries a '*' marker, and binds the collection to the schedule; the inline-view builder and the
 * tap handler split Subject on that marker to tell the two kinds apart. Swipes, arrow buttons and
 * the month picker move currentMonthStartDate and currentMonthEndDate, and the visible-dates
 * handler reloads that range, with the fromPicker and isFirstTime flags choosing its branch.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.OtherModels;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Views.Care_Worker.Home.Views_Home.Views_Calendar;


using Newtonsoft.Json;

using Segment;

using Syncfusion.SfSchedule.XForms;
using Syncfusion.XForms.ComboBox;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MonthViewSettings = Syncfusion.SfSchedule.XForms.MonthViewSettings;

namespace Garsania.Views.Care_Worker.Home.Views_Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calendar_Page : ContentPage
    {
        /// <summary>
        /// Static, so shared by every instance of this page. Each shift-loading loop overwrites it
        /// with the current shift's caregiverUUID, so after a load it holds the value of the last
        /// shift in sorted order, or keeps its previous value when no shift was read.
        /// </summary>
        public static string strCaregiverUUID = "";
        public static string strDate = "";
        /// <summary>
        /// Static, and overwritten by every shift and every unavailability item in the load loops,
        /// like strEndTime below. After a load, both reflect whichever item was processed last.
        /// </summary>
        public static string strStartTime = "";
        public static string strEndTime = "";
        /// <summary>
        /// Set by the inline-appointment tap handler to the tapped entry's start day in yyyy-MM-dd
        /// form. It is sent as both fromDate and toDate, so the lookup covers that single day.
        /// </summary>
        public static string strValueOfDate = "";
        /// <summary>
        /// The whole-day choice of this page's form, which starts unticked. It is set only by the
        /// checkbox handler.
        /// </summary>
        public bool wholeDayMarked = false;
        DateTime _selectedDate = DateTime.Now;
        /// <summary>
        /// Builds the whole-day checkbox row; the constructors pass checkBoxBtn to it so that taps
        /// on the row reach CheckBoxBtn_Tapped.
        /// </summary>
        AddElements addElements = new AddElements();
        /// <summary>
        /// Set by the month picker just before it navigates the schedule. The next visible-dates
        /// event then reloads the month already chosen instead of stepping one month forward or
        /// back, and resets the flag to false.
        /// </summary>
        bool fromPicker = false;
        /// <summary>
        /// Scratch values for the item being converted in the load loops; afterwards they keep the
        /// last item's values.
        /// </summary>
        string strStartDate = "", strEndDate = "", strCareClientName = "";
        DateTime dates;
        public static DateTime startDate;
        string stringDate = "";
        string calendarSelDate = "";
        List<string> listNew = new List<string>();

        /// <summary>
        /// First and last day of the displayed month, sent to the services as MM-dd-yyyy. Every
        /// assignment sets the start to a 1st and derives the end as start plus one month minus one
        /// day, so a start on the 1st of April ends on the 30th and one in March on the 31st.
        /// </summary>
        DateTime currentMonthStartDate, currentMonthEndDate;
        /// <summary>
        /// Date and time pickers of the add-unavailability form. AddBtn_Clicked reads them, and
        /// nothing in this page resets them, so they keep their last values between openings of the
        /// form.
        /// </summary>
        DatePicker startDateT = new DatePicker(), endDate = new DatePicker();
        TimePicker sTime = new TimePicker(), eTime = new TimePicker();
        JsonResponseGetUnavailable res = new JsonResponseGetUnavailable();
        /// <summary>
        /// Tap recognizer handed to the checkbox group; its Tapped handler toggles wholeDayMarked.
        /// </summary>
        TapGestureRecognizer checkBoxBtn = new TapGestureRecognizer();
        /// <summary>
        /// Grid of the form: the title spans row 0, the From label, start date and start time fill
        /// row 1, and the To label, end date and end time fill row 2.
        /// </summary>
        Grid stack = new Grid() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
        /// <summary>
        /// Floating container of the add-unavailability form. It starts hidden; the edit action
        /// sheet shows it, and Cancel, Save and every online load hide it.
        /// </summary>
        Frame frame = new Frame { HasShadow = false, IsVisible = false, BorderColor = Color.Black, BackgroundColor = Color.White };
        bool firstLoadTime = true;
        /// <summary>
        /// Single collection reused for every load and bound as the schedule's DataSource. Each
        /// loader clears it before refilling, so a reload replaces the previous entries rather than
        /// adding to them.
        /// </summary>
        ScheduleAppointmentCollection appointmentCollection;
        /// <summary>
        /// The first visible-dates event only writes the month title and flips this to false; later
        /// events shift the month and reload.
        /// </summary>
        bool isFirstTime = true;
        /// <summary>
        /// Set only by the constructor that takes a flag. When true, CallServiceGetData clears the
        /// collection once more right before adding shifts.
        /// </summary>
        bool fromNotification;
        /// <summary>
        /// Local database manager that supplies appointments when there is no internet access.
        /// </summary>
        DBConnection dbOffline;

        /// <summary>
        /// Reloads on every appearance, so coming back from a page this one pushed also refreshes
        /// the month. Online, the current month bounds are fetched over HTTP; offline, the local
        /// database is read instead. Any exception is sent to Segment analytics with the page and
        /// method name.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // The collection is emptied and unbound before the fetch so that the old
                    // entries are not shown while the request runs. CallServiceGetData assigns
                    // DataSource again later.
                    appointmentCollection.Clear();
                    schedule.DataSource = null;
                    await CallServiceGetData(currentMonthStartDate.ToString("MM-dd-yyyy"), currentMonthEndDate.ToString("MM-dd-yyyy"));
                }
                else
                {
                    // CallServiceOfflineData is async void, so it is not awaited: OnAppearing
                    // returns at once, and the offline method handles its own exceptions.
                    CallServiceOfflineData();
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page/OnAppearing" }
                });
            }
        }

        /// <summary>
        /// Parameterless constructor. InitializeComponent must run first because schedule,
        /// stackFrame and the other XAML elements used below exist only after it. The constructor
        /// then wires the schedule events, sets the month bounds to the current month and assembles
        /// the add-unavailability form inside frame.
        /// </summary>
        public Calendar_Page()
        {
            InitializeComponent();
            dbOffline = DBConnection.DefaultManager;
            appointmentCollection = new ScheduleAppointmentCollection();
            schedule.VisibleDatesChangedEvent += Schedule_VisibleDatesChangedEvent;
            schedule.MonthInlineAppointmentTapped += Schedule_MonthInlineAppointmentTapped;
            schedule.CellLongPressed += Schedule_CellLongPressed;
            schedule.OnAppointmentLoadedEvent += Schedule_OnAppointmentLoadedEvent;
            schedule.OnMonthInlineAppointmentLoadedEvent += Schedule_OnMonthInlineAppointmentLoadedEvent;
            
            checkBoxBtn.Tapped += CheckBoxBtn_Tapped;
            // A zero header height hides the schedule's own header; Month_Button shows the month
            // title instead.
            schedule.HeaderHeight = 0;
            DateTime lastDayOfCurrentMonth = DateTime.Now;

            // If today is the 15th of a 31-day month, startDate becomes the 1st and endOfMonth the
            // 31st. AddMonths(1).AddDays(-1) also yields the 28th or 29th for February.
            var startDate = new DateTime(lastDayOfCurrentMonth.Year, lastDayOfCurrentMonth.Month, 1);
            var endOfMonth = startDate.AddMonths(1).AddDays(-1);

            DateTime bla = DateTime.Parse(startDate.ToString());
            string bla1 = startDate.ToString("MM-dd-yyyy");

            // These bounds are what OnAppearing loads first and what the visible-dates handler
            // steps from.
            currentMonthStartDate = startDate;
            currentMonthEndDate = endOfMonth;
            DateTime curMonthEnd = DateTime.Parse(endOfMonth.ToString());
            string curMonthEnd1 = endOfMonth.ToString("MM-dd-yyyy");
            Label fromTime = new Label() {
                Text = AppResources.inboxdetails_from,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "Roboto#500",
                FontSize = 12
            };
            Label addUnavailTitle = new Label() {
                Text = AppResources.calendarpage_addUnavailability,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                FontSize = 18
            };
            fromTime.FontAttributes = FontAttributes.None;
            Label toTime = new Label() {
                Text = AppResources.outboxdetails_to,

                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "Roboto#500",
                FontSize = 12
            };
            toTime.FontAttributes = FontAttributes.None;

            Button addBtnStart = new Button() {
                Text = AppResources.btn_Save,
                BackgroundColor = Color.FromHex("#393f4d"),
                TextColor = Color.White,
                BorderWidth = 0,
                WidthRequest = 100
            };
            addBtnStart.Clicked += AddBtn_Clicked;
            Button cancelBtn = new Button() {
                Text = AppResources.btn_Cancel,
                BackgroundColor = Color.White,
                TextColor = Color.FromHex("#393f4d"),
                BorderWidth = 1,
                BorderColor = Color.FromHex("#393f4d"),
                WidthRequest = 100
            };
            cancelBtn.Clicked += CancelBtn_Clicked;

            StackLayout layout = new StackLayout();
            StackLayout buttonLayout = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };
            frame.Content = layout;
            // Column widths are Auto for the labels, Star so that the date pickers take the
            // remaining width, and Auto for the time pickers.
            stack.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            stack.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            stack.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            // The title spans all three columns of row 0.
            stack.Children.Add(addUnavailTitle, 0, 0);
            Grid.SetColumnSpan(addUnavailTitle, 3);

            stack.Children.Add(fromTime, 0, 1);

            startDateT.FontFamily = "Roboto#500";
            endDate.FontFamily = "Roboto#500";
            stack.Children.Add(startDateT, 1, 1);

            sTime.FontFamily = "Roboto#500";
            eTime.FontFamily = "Roboto#500";

            stack.Children.Add(sTime, 2, 1);

            //end label
            stack.Children.Add(toTime, 0, 2);

            endDate.FontSize = 11;
            startDateT.FontSize = 11;
            eTime.FontSize = 11;
            sTime.FontSize = 11;

            stack.Children.Add(endDate, 1, 2);

            //end time

            stack.Children.Add(eTime, 2, 2);

            buttonLayout.Children.Add(cancelBtn);
            buttonLayout.Children.Add(addBtnStart);

            // Order in the frame's layout: the grid first, then the whole-day checkbox row, then
            // Cancel and Save side by side.
            layout.Children.Add(stack);

            //Whole day checkbox
            List<string> stringsCheckboxes = new List<string> { AppResources.calendarpage_markWholeDay };
            // createCheckboxGroup receives the one label text, the shared tap recognizer and a
            // group name. The cast chain after it assumes that its first child is a StackLayout
            // whose second child is a Label; any other shape throws and the constructor fails.
            StackLayout healthAide = addElements.createCheckboxGroup(stringsCheckboxes, checkBoxBtn, "wholeDay");
            healthAide.HorizontalOptions = LayoutOptions.Fill;
            var labelHA = (Label)((StackLayout)((StackLayout)healthAide).Children[0]).Children[1];
            labelHA.FontSize = 12.0;
            labelHA.FontFamily = "Roboto#500";


            // Adding frame to the XAML stackFrame places the form on the page, where it stays
            // hidden until the edit action sheet opens it.
            stackFrame.Children.Add(frame);
            layout.Children.Add(healthAide);
            layout.Children.Add(buttonLayout);

        }
        /// <summary>
        /// Constructor used with a flag, which it stores in fromNotification. It repeats the
        /// parameterless constructor's setup and, on Android only, also removes the back button
        /// from the navigation bar.
        /// </summary>
        public Calendar_Page(bool isNavigate)
        {

            if (Device.RuntimePlatform == "Android")
            {
                NavigationPage.SetHasBackButton(this, false);
            }
            fromNotification = isNavigate;

            InitializeComponent();
            // Here the collection and the database manager are set after InitializeComponent; both
            // only need to exist before the first load.
            appointmentCollection = new ScheduleAppointmentCollection();
            dbOffline = DBConnection.DefaultManager;

            appointmentCollection.Clear();
            schedule.VisibleDatesChangedEvent += Schedule_VisibleDatesChangedEvent;
            schedule.MonthInlineAppointmentTapped += Schedule_MonthInlineAppointmentTapped;
            schedule.CellLongPressed += Schedule_CellLongPressed;
            schedule.OnAppointmentLoadedEvent += Schedule_OnAppointmentLoadedEvent;
            schedule.OnMonthInlineAppointmentLoadedEvent += Schedule_OnMonthInlineAppointmentLoadedEvent;
            
            checkBoxBtn.Tapped += CheckBoxBtn_Tapped;
            schedule.HeaderHeight = 0;
            DateTime lastDayOfCurrentMonth = DateTime.Now;

            var startDate = new DateTime(lastDayOfCurrentMonth.Year, lastDayOfCurrentMonth.Month, 1);
            // Same month bounds as in the parameterless constructor: from the 1st to the last day
            // of the current month.
            var endOfMonth = startDate.AddMonths(1).AddDays(-1);

            DateTime bla = DateTime.Parse(startDate.ToString());
            string bla1 = startDate.ToString("MM-dd-yyyy");

            currentMonthStartDate = startDate;
            currentMonthEndDate = endOfMonth;
            DateTime curMonthEnd = DateTime.Parse(endOfMonth.ToString());
            string curMonthEnd1 = endOfMonth.ToString("MM-dd-yyyy");
            Label fromTime = new Label() {
                Text = AppResources.inboxdetails_from,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "Roboto#500",
                FontSize = 12
            };
            Label addUnavailTitle = new Label() {
                Text = AppResources.calendarpage_addUnavailability,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                FontSize = 18
            };
            fromTime.FontAttributes = FontAttributes.None;
            Label toTime = new Label() {
                Text = AppResources.outboxdetails_to,

                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "Roboto#500",
                FontSize = 12
            };
            toTime.FontAttributes = FontAttributes.None;

            Button addBtnStart = new Button() {
                Text = AppResources.btn_Save,
                BackgroundColor = Color.FromHex("#393f4d"),
                TextColor = Color.White,
                BorderWidth = 0,
                WidthRequest = 100
            };
            addBtnStart.Clicked += AddBtn_Clicked;
            Button cancelBtn = new Button() {
                Text = AppResources.btn_Cancel,
                BackgroundColor = Color.White,
                TextColor = Color.FromHex("#393f4d"),
                BorderWidth = 1,
                BorderColor = Color.FromHex("#393f4d"),
                WidthRequest = 100
            };
            cancelBtn.Clicked += CancelBtn_Clicked;

            StackLayout layout = new StackLayout();
            StackLayout buttonLayout = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };
            // The form is assembled exactly as in the parameterless constructor.
            frame.Content = layout;
            stack.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            stack.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            stack.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            stack.Children.Add(addUnavailTitle, 0, 0);
            Grid.SetColumnSpan(addUnavailTitle, 3);

            stack.Children.Add(fromTime, 0, 1);

            startDateT.FontFamily = "Roboto#500";
            endDate.FontFamily = "Roboto#500";
            stack.Children.Add(startDateT, 1, 1);

            sTime.FontFamily = "Roboto#500";
            eTime.FontFamily = "Roboto#500";

            stack.Children.Add(sTime, 2, 1);

            //end label
            stack.Children.Add(toTime, 0, 2);

            endDate.FontSize = 11;
            startDateT.FontSize = 11;
            eTime.FontSize = 11;
            sTime.FontSize = 11;

            stack.Children.Add(endDate, 1, 2);

            //end time

            stack.Children.Add(eTime, 2, 2);

            buttonLayout.Children.Add(cancelBtn);
            buttonLayout.Children.Add(addBtnStart);

            layout.Children.Add(stack);

            //Whole day checkbox
            List<string> stringsCheckboxes = new List<string> { AppResources.calendarpage_markWholeDay };
            // Same checkbox row and the same cast chain, with the same assumption about the row's
            // child layout.
            StackLayout healthAide = addElements.createCheckboxGroup(stringsCheckboxes, checkBoxBtn, "wholeDay");
            healthAide.HorizontalOptions = LayoutOptions.Fill;
            var labelHA = (Label)((StackLayout)((StackLayout)healthAide).Children[0]).Children[1];
            labelHA.FontSize = 12.0;
            labelHA.FontFamily = "Roboto#500";


            stackFrame.Children.Add(frame);
            layout.Children.Add(healthAide);
            layout.Children.Add(buttonLayout);
        }

        /// <summary>
        /// Only hides the form, the overlay and the loading views. The pickers and the whole-day
        /// flag keep their values for the next opening.
        /// </summary>
        private void CancelBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                frame.IsVisible = false;
                overlay.IsVisible = false;
                indicator.IsVisible = false;
                loadingLabel.IsVisible = false;
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page/CancelBtn_Clicked" }
                });
            }
        }

        /// <summary>
        /// Save handler. It hides the form and shows the loading views before validating, checks
        /// that the start date is not after the end date, builds the start and end strings and
        /// posts them. It then reloads the month or shows conflict alerts, depending on the
        /// response code. Every path ends with the form and the loading views hidden, and every
        /// path past validation gives the button back its Save state.
        /// </summary>
        public async void AddBtn_Clicked(object sender, EventArgs e)
        {
            frame.IsVisible = false;
            indicator.IsVisible = true;
            loadingLabel.IsVisible = true;

            try
            {
                // The cast assumes that the handler is attached only to a Button, as both
                // constructors do.
                var btnSender = (Button)sender;

                // Only the DatePicker dates are compared. A start on the 10th with an end on the
                // 9th is refused with an alert and no request, while equal dates pass whatever the
                // times are.
                if (startDateT.Date > endDate.Date)
                {
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_unavailabelValid, AppResources.alert_ok);
                    frame.IsVisible = false;
                    indicator.IsVisible = false;
                    loadingLabel.IsVisible = false;
                    overlay.IsVisible = false;
                }
                else
                {
                    // Disabling the button while the request is in flight keeps a second tap from
                    // posting the same period twice.
                    btnSender.Text = "Saving.....";
                    btnSender.IsEnabled = false;

                    //start
                    string st1 = startDateT.Date.ToString("MM-dd-yyyy");
                    string st2 = sTime.Time.ToString();
                    // Date and time are joined with a space: MM-dd-yyyy from the picker date plus
                    // the TimeSpan's default hh:mm:ss text. A pick of the 10th of March at 9:30
                    // therefore becomes "03-10-yyyy 09:30:00", with the year in place of yyyy.
                    string startDate = $"{st1} {st2}";

                    //end
                    string et1 = endDate.Date.ToString("MM-dd-yyyy");
                    string et2 = eTime.Time.ToString();
                    string endDate1 = $"{et1} {et2}";

                    // With whole day ticked, the time pickers are ignored, and the period runs
                    // from 00:00:00 on the start date to 23:59:00 on the end date.
                    if (wholeDayMarked)
                    {
                        startDate = $"{st1} 00:00:00";
                        endDate1 = $"{et1} 23:59:00";
                    }

                    HttpClientHandler handler = new HttpClientHandler();
                    using (HttpClient client = new HttpClient(handler))
                    {
                        // Form-encoded body carrying the user's email and session token. TimeZone,
                        // AllDay, Recurrence, Note and Reson are sent as empty strings, so a
                        // whole-day choice reaches the server only through the times above.
                        FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("emailId", Settings.Email),
                            new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                            new KeyValuePair<string, string>("TimeZone", ""),
                            new KeyValuePair<string, string>("AllDay", ""),
                            new KeyValuePair<string, string>("StartDate", startDate),
                            new KeyValuePair<string, string>("EndDate", endDate1),
                            new KeyValuePair<string, string>("Recurrence", ""),
                            new KeyValuePair<string, string>("Note", ""),
                            new KeyValuePair<string, string>("Reson", "")
                        });

                        // A non-success HTTP status throws here and lands in the outer catch,
                        // which restores the button and hides the loading views.
                        HttpResponseMessage resp = await client.PostAsync($"{Constants.baseUrl}{Constants.sendUnAvailabilityData}", content);
                        resp.EnsureSuccessStatusCode();

                        string jso = await resp.Content.ReadAsStringAsync();
                        // The body is parsed into JsonResponseGetUnavailable, and only its
                        // ResponseCode decides what follows.
                        JsonResponseGetUnavailable json = JsonConvert.DeserializeObject<JsonResponseGetUnavailable>(jso);
                        string responseStatus = json.ResponseCode;
                        Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties() {
                            { "User Email", Settings.Email },
                            { "Response Message", res.ResponseMessage },
                            { "Response Code", res.ResponseCode },
                            { "Response Json", jso },
                            { "Response WS", Constants.sendUnAvailabilityData }
                        });
                        Color ColorButton;
                        if (Device.RuntimePlatform == "iOS")
                        {
                            ColorButton = Color.Black;
                        }
                        else if (Device.RuntimePlatform == "Android")
                        {
                            ColorButton = Color.Gray;

                            string ColorHtmlCode = ColorButton.ToString();

                            ColorButton = Color.Gray;
                            ColorButton = Color.Black;

                        }

                        // Code 102 means the period was saved. The month is reloaded before the
                        // success alert, so the new gray entry is already on the schedule when the
                        // alert appears.
                        if (responseStatus.Equals("102"))
                        {
                            try
                            {
                                appointmentCollection.Clear();
                                await CallServiceGetData(currentMonthStartDate.ToString("MM-dd-yyyy"), currentMonthEndDate.ToString("MM-dd-yyyy"));
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_unavailabelSuccess, AppResources.alert_ok);
                            }
                            catch (Exception exx1)
                            {
                                // Rethrown so that the outer catch tracks the error and restores
                                // the button.
                                throw;
                            }
                        }
                        else if (responseStatus.Equals("109"))
                        {
                            // Code 109 shows one alert per entry of dataList, each naming that
                            // person's first and last name between two resource strings. An empty
                            // list shows no alert, and any code other than 102 or 109 shows
                            // nothing at all.
                            foreach (var item in json.dataList)
                            {
                                string fullNames = item.FirstName + " " + item.LastName;
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_unavailabel_1 + fullNames + AppResources.alert_calendarpage_unavailabel_2, AppResources.alert_ok);
                                frame.IsVisible = false;
                                overlay.IsVisible = false;
                                indicator.IsVisible = false;
                                loadingLabel.IsVisible = false;
                            }
                        }

                        // The Save button is reset after any response code; the catch below
                        // resets it when anything throws.
                        btnSender.Text = AppResources.btn_Save;
                        btnSender.IsEnabled = true;
                    }
                    // Reached after any response code. The overlay that the edit action sheet
                    // showed is hidden here too.
                    frame.IsVisible = false;
                    overlay.IsVisible = false;
                    indicator.IsVisible = false;
                    loadingLabel.IsVisible = false;
                    btnSender = null;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the rethrow from the 102 branch, is tracked. The loading
                // views are then hidden and the button gets back its Save text and its enabled
                // state.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page/AddBtn_Clicked" }
                });
                overlay.IsVisible = false;
                indicator.IsVisible = false;
                loadingLabel.IsVisible = false;
                ((Button)sender).Text = AppResources.btn_Save;
                ((Button)sender).IsEnabled = true;
            }
        }

        /// <summary>
        /// Fetches the unavailability periods for the given range. On code 102 it replaces the
        /// collection's contents with gray entries, binds the collection and returns false. Any
        /// other code, and any exception, returns true, which CallServiceGetData takes as the cue
        /// to say that no appointments were found.
        /// </summary>
        public async Task<bool> CallServiceGetUnavailabel_Data(string sDate1, string eDate1)
        {
            try
            {
                HttpClientHandler handler = new HttpClientHandler();
                using (HttpClient client = new HttpClient(handler))
                {
                    FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("emailId", Settings.Email),
                        new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                        new KeyValuePair<string, string>("fromDate", sDate1),
                        new KeyValuePair<string, string>("toDate", eDate1)
                    });

                    // Same endpoint as the tap handler and as the second request in
                    // CallServiceGetData. A non-success status throws and ends as a true result.
                    HttpResponseMessage resp = await client.PostAsync($"{Constants.baseUrl}{Constants.getUnAvailabilityData}", content);
                    resp.EnsureSuccessStatusCode();

                    string jso = await resp.Content.ReadAsStringAsync();
                    JsonResponseGetUnavailable json = JsonConvert.DeserializeObject<JsonResponseGetUnavailable>(jso);
                    string responseStatus = json.ResponseCode;
                    UnavailabilityResponseModel[] list = json.dataList;

                    Analytics.Client.Track(Settings.MobilePhone, "Response of Unavailability/getUnavailabilityByApp", new Segment.Model.Properties() {
                        { "User Email", Settings.Email },
                        { "Response Message", json.ResponseMessage },
                        { "Response Code", json.ResponseCode },
                        { "Response Json", jso }
                    });

                    // Clearing here removes any shift entries already in the collection, so after
                    // this call the schedule shows unavailability only.
                    if (responseStatus.Equals("102"))
                    {
                        appointmentCollection.Clear();

                        foreach (UnavailabilityResponseModel appt in list)
                        {

                            strStartTime = appt.startTime;
                            strEndTime = appt.endTime;
                            // Only the date before the first space is kept, and the separate time
                            // field is appended to it. A startDate of "D 00:00:00" with a
                            // startTime of "09:00" is therefore parsed as "D 09:00" in the current
                            // culture.
                            strStartDate = appt.startDate.Split(' ')[0];
                            strEndDate = appt.endDate.Split(' ')[0];

                            dates = DateTime.Parse(strStartDate);
                            dates.ToString("dd");

                            ScheduleAppointment patientAppintment = new ScheduleAppointment();
                            DateTime accepdateTime = DateTime.Parse(strStartDate + " " + appt.startTime);
                            DateTime accepEnddateTime = DateTime.Parse(strEndDate + " " + appt.endTime);
                            DateTime begintime = accepdateTime;
                            DateTime endtime = accepEnddateTime;
                            patientAppintment.StartTime = begintime;
                            patientAppintment.EndTime = endtime;
                            patientAppintment.Color = Color.Gray;
                            // The '*' in Subject is the marker that the inline-view builder and
                            // the tap handler split on. A part after '*' makes them treat the
                            // entry as unavailability, and the agency name before it becomes the
                            // label.
                            patientAppintment.Subject = appt.agencyName + "* cff ";
                            patientAppintment.MinHeight = 300;

                            appointmentCollection.Add(patientAppintment);
                        }
                        schedule.DataSource = appointmentCollection;
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                // Any exception, including a failed status or a body that cannot be parsed, counts
                // as nothing loaded and returns true.
                return true;
            }

        }

        /// <summary>
        /// Toggles the whole-day box. The sender is the checkbox row, with the Image at index 0 and
        /// the Label at index 1. The state is read from the image itself: a FileImageSource's
        /// ToString gives "File: " followed by its file name, so the comparisons match the two
        /// check_box image names. Assigning a plain string converts to a FileImageSource, which
        /// keeps the next comparison working. Any other source leaves both the image and the flag
        /// unchanged.
        /// </summary>
        private void CheckBoxBtn_Tapped(object sender, EventArgs e)
        {
            try
            {
                var stack = (StackLayout)sender;
                var img = (Image)stack.Children[0];
                var label = (Label)stack.Children[1];

                if (img.Source.ToString().Equals("File: check_box_Unchecked.png"))
                {
                    img.Source = "check_box_Checked.png";
                    wholeDayMarked = true;
                }
                else if (img.Source.ToString().Equals("File: check_box_Checked.png"))
                {
                    img.Source = "check_box_Unchecked.png";
                    wholeDayMarked = false;
                }
            }
            catch (Exception ex)
            {
                var img = (Image)sender;

                if (img.ClassId.Equals("diagnosis"))
                {
                }
                else if (img.ClassId.Equals("devices"))
                {
                }
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page" }
                });
            }
        }

        /// <summary>
        /// Subscribed to CellLongPressed in both constructors; with an empty body, long presses on
        /// a cell do nothing.
        /// </summary>
        private void Schedule_CellLongPressed(object sender, CellTappedEventArgs e)
        {
        }

        /// <summary>
        /// Sets the format string that the month inline view's style uses for appointment times;
        /// any failure is tracked.
        /// </summary>
        void Schedule_OnMonthInlineLoadedEvent(object sender, MonthInlineLoadedEventArgs e)
        {
            try
            {
                e.monthInlineViewStyle.TimeTextFormat = "MMM d, hh:mm:a";
                var appt = e.appointments;
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page" }
                });
            }

        }
        /// <summary>
        /// Supplies the row for each appointment in the month's inline list. Both platform branches
        /// build a left column with the start and end times, a thin bar in the appointment's color,
        /// and a right column with the subject and an agency line. A moon icon is added when the
        /// entry ends on a later calendar day. Assigning e.view replaces the schedule's default
        /// row; an exception before that is only tracked.
        /// </summary>
        private void Schedule_OnMonthInlineAppointmentLoadedEvent(object sender, MonthInlineAppointmentLoadedEventArgs e)
        {
            try
            {
                var btn = new Button() { ImageSource = "moon_night.png" };
                btn.BackgroundColor = (e.appointment as ScheduleAppointment).Color;
                btn.Text = ((ScheduleAppointment)e.appointment).Subject;

                var appointment = e.appointment as ScheduleAppointment;

                if (Device.RuntimePlatform.Equals("iOS"))
                {
                    var itemRootView = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    itemRootView.Padding = 5.0;

                    StackLayout leftAppointmentlabelView = new StackLayout();
                    leftAppointmentlabelView.HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill;
                    leftAppointmentlabelView.VerticalOptions = Xamarin.Forms.LayoutOptions.Fill;

                    StackLayout rightAppointmentlabelView = new StackLayout();
                    rightAppointmentlabelView.VerticalOptions = LayoutOptions.Fill;
                    rightAppointmentlabelView.HorizontalOptions = LayoutOptions.Fill;

                    // Times read like "Mar 05, 09:30 PM", in a font two points smaller than the
                    // default.
                    Label startTimeLabel = new Label() { Text = appointment.StartTime.ToString("MMM dd, hh:mm tt") };
                    startTimeLabel.WidthRequest = 150;
                    startTimeLabel.HeightRequest = 15;
                    startTimeLabel.FontSize = startTimeLabel.FontSize - 2;

                    Label endTimeLabel = new Label() { Text = appointment.EndTime.ToString("MMM dd, hh:mm tt") };
                    endTimeLabel.Margin = new Thickness(0, 0, 0, 5.0);
                    endTimeLabel.WidthRequest = 150;
                    endTimeLabel.HeightRequest = 16;
                    endTimeLabel.FontSize = endTimeLabel.FontSize - 2;

                    leftAppointmentlabelView.Children.Add(startTimeLabel);
                    leftAppointmentlabelView.Children.Add(endTimeLabel);

                    var daySubject = new Label() { Text = appointment.Subject };
                    daySubject.TextColor = Color.Black;
                    daySubject.WidthRequest = 200;
                    daySubject.HeightRequest = 20;
                    daySubject.FontSize = daySubject.FontSize - 1;

                    rightAppointmentlabelView.Children.Add(daySubject);

                    var notes = new Label();
                    notes.TextColor = Color.Black;
                    notes.WidthRequest = 200;
                    notes.HeightRequest = 20;

                    // Shift entries carry clientName in Notes, so Notes is preferred.
                    // Unavailability entries have no Notes, so their raw Subject is used instead;
                    // with neither, the label stays empty.
                    if (!string.IsNullOrWhiteSpace(appointment.Notes))
                    {
                        notes.Text = "Agency: " + appointment.Notes;
                    }
                    else if (!string.IsNullOrWhiteSpace(appointment.Subject))
                    {
                        notes.Text = "Agency: " + appointment.Subject;
                    }
                    notes.FontSize = daySubject.FontSize - 1;
                    rightAppointmentlabelView.Children.Add(notes);

                    try
                    {
                        // A Subject without '*' splits into one element, so reading myArray[1]
                        // throws IndexOutOfRangeException and the empty catch leaves the shift
                        // text as it was. A Subject such as "AgencyA* cff " splits into "AgencyA"
                        // and the rest, so the label becomes "Unavailable" above "AgencyA" and the
                        // row is tagged IsUnavailable.
                        string[] myArray = appointment.Subject.Split('*');
                        var removed = myArray[1];

                        daySubject.Text = "Unavailable" + "\n" + myArray[0];
                        itemRootView.ClassId = "IsUnavailable";
                    }
                    catch (Exception ex)
                    {
                    }

                    // The margin of -20 pulls the color bar back toward the time column.
                    var colorView = new BoxView() { WidthRequest = 5.0, Margin = new Thickness(-20, 0, 0, 0), VerticalOptions = LayoutOptions.Fill, Color = appointment.Color };
                    itemRootView.Children.Add(leftAppointmentlabelView);
                    itemRootView.Children.Add(colorView);
                    itemRootView.Children.Add(rightAppointmentlabelView);

                    // Only the date parts are compared. A shift from 22:00 to 06:00 the next
                    // morning gets the moon icon, while one ending at 23:59 on its start day does
                    // not.
                    if (appointment.EndTime.Date > appointment.StartTime.Date)
                    {
                        var ratInDishImageView = new Image() { Source = "moon_night.png", WidthRequest = 16, HeightRequest = 16, Margin = new Thickness(-60, 0, 0, 0) };
                        itemRootView.Children.Add(ratInDishImageView);
                    }
                    e.view = itemRootView;
                }

                else //Android
                {
                    var itemRootView = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    itemRootView.Padding = 5.0;

                    StackLayout leftAppointmentlabelView = new StackLayout();
                    StackLayout rightAppointmentlabelView = new StackLayout();

                    // Android puts the start and end in a single label, separated by a newline, in
                    // a font one point larger than the default.
                    var daySubject = new Label() { Text = appointment.StartTime.ToString("MMM dd, hh:mm tt") };
                    daySubject.Text += "\n" + appointment.EndTime.ToString("MMM dd, hh:mm tt");
                    daySubject.FontSize = daySubject.FontSize + 1;
                    leftAppointmentlabelView.Children.Add(daySubject);

                    var dayInfo = new Label() { Text = appointment.Subject };
                    dayInfo.TextColor = Color.Black;
                    dayInfo.FontSize = dayInfo.FontSize + 1;
                    rightAppointmentlabelView.Children.Add(dayInfo);

                    // In this branch Notes is always used; concatenating a null Notes gives just
                    // "Agency: ".
                    var notes = new Label() { Text = "Agency: " + appointment.Notes };
                    notes.TextColor = Color.Black;
                    notes.WidthRequest = 200;
                    notes.HeightRequest = 40;
                    notes.FontSize = dayInfo.FontSize - 1;
                    rightAppointmentlabelView.Children.Add(notes);

                    try
                    {
                        // Same '*' test as in the iOS branch, with the same silent fallback for
                        // shift entries.
                        string[] myArray = appointment.Subject.Split('*');
                        var removed = myArray[1];

                        dayInfo.Text = "Unavailable" + "\n" + myArray[0];
                        itemRootView.ClassId = "IsUnavailable";
                    }
                    catch (Exception ex)
                    {
                    }

                    var colorView = new BoxView() { WidthRequest = 5.0, VerticalOptions = LayoutOptions.Fill, Color = appointment.Color };

                    itemRootView.Children.Add(leftAppointmentlabelView);
                    itemRootView.Children.Add(colorView);
                    itemRootView.Children.Add(rightAppointmentlabelView);

                    if (appointment.EndTime.Date > appointment.StartTime.Date)
                    {
                        var ratInDishImageView = new Image() { Source = "moon_night.png", Margin = new Thickness(10, 0, 0, 0) };
                        itemRootView.Children.Add(ratInDishImageView);
                    }
                    e.view = itemRootView;
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page" }
                });
            }

        }
        /// <summary>
        /// Leaves the default view unless the appointment is a Meeting. For a Meeting whose To date
        /// falls on a later day than its From date, the view becomes a button showing the Meeting
        /// image, the Meeting's color and its EventName.
        /// </summary>
        public void Schedule_OnAppointmentLoadedEvent(object sender, AppointmentLoadedEventArgs args)
        {
            try
            {
                if (args.appointment == null || !(args.appointment is Meeting))
                    return;

                if ((args.appointment as Meeting).To.Date > (args.appointment as Meeting).From.Date)
                {
                    var btn = new Button();
                    btn.ImageSource = "Meeting.png";
                    btn.BackgroundColor = (args.appointment as Meeting).Color;
                    btn.Text = (args.appointment as Meeting).EventName;
                    args.view = btn;
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page" }
                });
            }
        }

        /// <summary>
        /// Opens details for a tapped inline entry. An unavailability entry, recognised by the '*'
        /// in Subject, triggers a one-day unavailability lookup; on code 102 this pushes
        /// Unavailibility_Details with the list, the date and the weekday name, and any other code
        /// pushes nothing. A shift entry throws at myArray[1] and lands in the inner catch, which
        /// pushes Shift_Summaries for that day. A failed request for an unavailability entry lands
        /// in the same catch.
        /// </summary>
        public async void Schedule_MonthInlineAppointmentTapped(object sender, MonthInlineAppointmentTappedEventArgs e)
        {
            try
            {
                var appointment = e.Appointment as ScheduleAppointment;

                // A tap that carries no ScheduleAppointment makes this line throw, and the outer
                // catch only tracks the error.
                strValueOfDate = appointment.StartTime.ToString("yyyy-MM-dd");

                try
                {
                    string[] myArray = appointment.Subject.Split('*');
                    var removed = myArray[1];

                    HttpClientHandler handler = new HttpClientHandler();
                    using (HttpClient client = new HttpClient(handler))
                    {
                        FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("emailId", Settings.Email),
                            new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                            new KeyValuePair<string, string>("fromDate", strValueOfDate),
                            new KeyValuePair<string, string>("toDate", strValueOfDate)
                        });

                        HttpResponseMessage resp = await client.PostAsync($"{Constants.baseUrl}{Constants.getUnAvailabilityData}", content);
                        resp.EnsureSuccessStatusCode();

                        string jso = await resp.Content.ReadAsStringAsync();
                        JsonResponseGetUnavailable json = JsonConvert.DeserializeObject<JsonResponseGetUnavailable>(jso);
                        string responseStatus = json.ResponseCode;

                        Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties() {
                            { "User Email", Settings.Email },
                            { "Response Message", json.ResponseMessage },
                            { "Response Code", json.ResponseCode },
                            { "Response Json", jso },
                            { "Response WS", Constants.getUnAvailabilityData }
                        });

                        if (responseStatus.Equals("102"))
                        {
                            // DayOfWeek.ToString gives the enum name, such as "Monday", whatever
                            // the device language is.
                            await Navigation.PushAsync(new Unavailibility_Details(json.dataList, strValueOfDate, appointment.StartTime.DayOfWeek.ToString()));
                        }
                    }
                }
                catch (Exception ex)
                {
                    await Navigation.PushAsync(new Shift_Summaries(appointment.StartTime.ToString("yyyy-MM-dd")));
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page/Schedule_MonthInlineAppointmentTapped" }
                });
            }
        }

        /// <summary>
        /// Keeps the month bounds in step with what the schedule shows and reloads them. The first
        /// event only writes the title. Later events take one of three branches. A picker
        /// navigation reloads the month the picker already set. Otherwise, if the visible dates
        /// contain the first day of the month after the current one, the bounds move forward one
        /// month; if not, they move back one month. Offline, the last two branches shift the bounds
        /// and the title but fetch nothing.
        /// </summary>
        private async void Schedule_VisibleDatesChangedEvent(object sender, VisibleDatesChangedEventArgs e)
        {
            try
            {
                if (!isFirstTime)
                {
                    var visibileDates = e.visibleDates;

                    bool isInARange = false;
                    // Direction test: with March as the current month, nextRangeStart is the 1st
                    // of April. A forward move shows April's grid, which contains the 1st of
                    // April, so isInARange becomes true. A backward move shows February's grid,
                    // which ends in early March and lacks that day. Only the day and month are
                    // compared, not the year.
                    var nextRangeStart = currentMonthStartDate.AddMonths(1);

                    for (int counter = 0; counter < visibileDates.Count; counter++)
                    {
                        if (visibileDates[counter].Day == nextRangeStart.Day && visibileDates[counter].Month == nextRangeStart.Month)
                        {
                            isInARange = true;
                            break;
                        }
                    }

                    // The picker handler has already set both bounds, so only the title and the
                    // data are refreshed here, without a connectivity check.
                    if (fromPicker)
                    {
                        Month_Button.Text = currentMonthStartDate.ToString("MMMM yyyy");
                        appointmentCollection.Clear();
                        schedule.DataSource = null;

                        await CallServiceGetData(currentMonthStartDate.ToString("MM-dd-yyyy"), currentMonthEndDate.ToString("MM-dd-yyyy"));
                        schedule.ResumeAppointmentUpdate();
                    }

                    else if (isInARange)
                    {
                        currentMonthStartDate = currentMonthStartDate.AddMonths(1);

                        Month_Button.Text = currentMonthStartDate.ToString("MMMM yyyy");
                        // Setting SelectedItem keeps the picker in step with the schedule. The
                        // picker handler ignores changes while the picker lacks focus, so this
                        // does not start another navigation.
                        monthYearPicker.SelectedItem = currentMonthStartDate.ToString("MMMM yyyy");
                        currentMonthEndDate = currentMonthStartDate.AddMonths(1).AddDays(-1);


                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            appointmentCollection.Clear();
                            schedule.DataSource = null;

                            await CallServiceGetData(currentMonthStartDate.ToString("MM-dd-yyyy"), currentMonthEndDate.ToString("MM-dd-yyyy"));
                            schedule.ResumeAppointmentUpdate();
                        }
                    }
                    else
                    {
                        currentMonthStartDate = currentMonthStartDate.AddMonths(-1);
                        Month_Button.Text = currentMonthStartDate.ToString("MMMM yyyy");
                        currentMonthEndDate = currentMonthStartDate.AddMonths(1).AddDays(-1);
                        monthYearPicker.SelectedItem = currentMonthStartDate.ToString("MMMM yyyy");

                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            appointmentCollection.Clear();
                            schedule.DataSource = null;
                            monthYearPicker.SelectedItem = currentMonthStartDate.ToString("MMMM yyyy");

                            await CallServiceGetData(currentMonthStartDate.ToString("MM-dd-yyyy"), currentMonthEndDate.ToString("MM-dd-yyyy"));

                            schedule.ResumeAppointmentUpdate();
                        }
                    }

                    // Cleared after every branch, so only the event caused by the picker's own
                    // NavigateTo takes the picker branch.
                    fromPicker = false;
                }
                else
                {
                    isFirstTime = false;
                    Month_Button.Text = currentMonthStartDate.ToString("MMMM yyyy");
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page" }
                });
            }

        }

        /// <summary>
        /// Replaces the application's MainPage with a new navigation stack rooted at Home_Page, so
        /// this page and every page below it are dropped rather than popped.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            try
            {
                var application = Application.Current;
                application.MainPage = new NavigationPage(new Home_Page()) {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page" }
                });
            }
        }
        /// <summary>
        /// Pushes the notifications page without awaiting the push.
        /// </summary>
        void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page" }
                });
            }
        }

        /// <summary>
        /// Main loader for a date range given as MM-dd-yyyy. It shows the overlay and the loading
        /// views, posts the shift request and, on code 102, adds one entry per shift colored by its
        /// status; on any other code it falls back to CallServiceGetUnavailabel_Data. It then posts
        /// the unavailability request, appends gray entries and binds the collection. The loading
        /// views are hidden on every exit path.
        /// </summary>
        public async Task CallServiceGetData(string sDates, string eDates)
        {
            try
            {
                frame.IsVisible = false;
                overlay.IsVisible = true;

                indicator.IsVisible = true;
                loadingLabel.IsVisible = true;

                // Cleared before the request, so a reload never mixes the entries of two months.
                appointmentCollection.Clear();

                try
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    using (HttpClient client = new HttpClient(handler))
                    {
                        FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("emailId", Settings.Email),
                            new KeyValuePair<string, string>("caregiverMobilePhone", Settings.MobilePhone),
                            new KeyValuePair<string, string>("fromDate", sDates),
                            new KeyValuePair<string, string>("toDate", eDates),
                            new KeyValuePair<string, string>("jwtToken", Settings.SessionId)
                       });

                        // The body is parsed whatever the HTTP status is. A body that cannot be
                        // read as JsonResponseGetShiftDetails throws into the general catch below,
                        // which binds whatever the collection holds.
                        HttpResponseMessage resp = await client.PostAsync($"{Constants.baseUrl}{Constants.getAllAppointments}", content);
                        HttpContent cont = resp.Content;
                        string jso = await cont.ReadAsStringAsync();
                        JsonResponseGetShiftDetails json = JsonConvert.DeserializeObject<JsonResponseGetShiftDetails>(jso);
                        string responseStatus = json.ResponseCode;
                        Analytics.Client.Track(Settings.MobilePhone, "Shift/getAllCaregiverShiftForApp WS Response", new Segment.Model.Properties() {
                            { "User Email", Settings.Email },
                            { "Response Message", json.ResponseMessage },
                            { "Response Code", json.ResponseCode },
                            { "Response Json", jso }
                        });

                        if (responseStatus.Equals("102"))
                        {
                            // The collection was already cleared at the start of this method; with
                            // fromNotification set, it is cleared again just before the shifts are
                            // added.
                            if (fromNotification)
                            {
                                appointmentCollection.Clear();
                            }
                            // Share of 100 per shift: with 8 shifts, total is 12.5, its "000.0"
                            // text "012.5" parses back to 12.5, and intValue grows by 12.5 per
                            // shift up to 100 at the last one.
                            int _lsitCount = json.list.Length;
                            double x = double.Parse(_lsitCount.ToString());
                            double total;

                            total = 100 / x;
                            var total1 = double.Parse(total.ToString("000.0"));

                            // Sorting by fromDate and then startTime fixes both the order in which
                            // entries are added and which shift's values the static fields keep at
                            // the end.
                            json.list = json.list.OrderBy(o => o.fromDate).ThenBy(o => o.startTime).ToArray();
                            double intValue = 0;


                            foreach (ShiftDetailsModel model in json.list)
                            {
                                intValue = intValue + total1;
                                strStartTime = model.startTime;
                                strEndTime = model.endTime;
                                strStartDate = model.fromDate;
                                strEndDate = model.toDate;
                                strCareClientName = model.careClientName;

                                // The date and time strings are joined and parsed with the current
                                // culture. A string that does not parse throws into the general
                                // catch, and the shifts added before it are still bound there.
                                DateTime accepdateTime = DateTime.Parse(strStartDate + " " + strStartTime);
                                DateTime accepEnddateTime = DateTime.Parse(strEndDate + " " + strEndTime);

                                // TimeSpan.Parse must also succeed for each start and end time
                                // string, so an unreadable time ends the loop in the same way.
                                var aTime = TimeSpan.Parse(strStartTime);
                                var eTime = TimeSpan.Parse(strEndTime);

                                dates = DateTime.Parse(strStartDate);
                                dates.ToString("dd");

                                // startDate is static and overwritten for each shift, so after the
                                // loop it holds the start day of the last shift in sorted order.
                                startDate = DateTime.Parse(strStartDate);
                                stringDate = dates.ToString("yyyy-MM-dd");

                                DateTime _endDate = DateTime.Parse(strEndDate);

                                var s = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));


                                strCaregiverUUID = model.caregiverUUID;

                                ScheduleAppointment patientAppintment = new ScheduleAppointment();
                                var begintime = accepdateTime;
                                var endtime = accepEnddateTime;
                                patientAppintment.StartTime = begintime;
                                patientAppintment.EndTime = endtime;
                                // Color rules: Blue by default, Green for Complete, and Red for
                                // Cancel. Any other non-empty status gives Blue if toDate is today
                                // or later and Red if it has passed. An empty status stays Blue.
                                patientAppintment.Color = Color.Blue;
                                if ("Complete".Equals(model.status))
                                {
                                    patientAppintment.Color = Color.Green;
                                }

                                if (!string.IsNullOrWhiteSpace(model.status))
                                {
                                    if (model.status.Equals("Complete"))
                                    {
                                        patientAppintment.Color = Color.Green;
                                    }
                                    else if (model.status.Equals("Cancel"))
                                    {
                                        patientAppintment.Color = Color.Red;
                                    }
                                    else if (DateTime.Parse(model.toDate) >= DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd")))
                                    {
                                        // toDate is compared with today at midnight, parsed from
                                        // yyyy/MM/dd text. A shift whose toDate is today stays
                                        // Blue all day, and one whose toDate was yesterday, with a
                                        // status other than Complete or Cancel, turns Red.
                                        patientAppintment.Color = Color.Blue;
                                    }
                                    else
                                    {
                                        patientAppintment.Color = Color.Red;
                                    }
                                }

                                // Subject holds the care client name and, on a second line,
                                // "Agency: " followed by clientName. Notes repeats clientName,
                                // which the iOS inline row prefers for its agency line.
                                patientAppintment.Subject =
                                    model.careClientName + "\nAgency: " + model.clientName;
                                patientAppintment.Notes = model.clientName;
                                appointmentCollection.Add(patientAppintment);
                            }
                        }
                        else
                        {
                            // Any code other than 102 adds no shift entries. The helper then loads
                            // unavailability on its own, clearing and binding the collection if it
                            // succeeds; a true result, meaning it loaded nothing, shows the
                            // literal "No appointments found." alert.
                            bool result = await CallServiceGetUnavailabel_Data(sDates, eDates);
                            if (result)
                            {
                                await DisplayAlert(AppResources.alert_message, "No appointments found.", AppResources.alert_ok);
                            }
                            // Tracked under the resource text of the no-shifts alert, together
                            // with the server's message and code.
                            Analytics.Client.Track(Settings.MobilePhone, AppResources.alert_calendarpage_noShifts, new Segment.Model.Properties() {
                                { "User Email", Settings.Email },
                                { "Response Message", json.ResponseMessage },
                                { "Response Code", json.ResponseCode }
                            });
                        }

                        // Second request for the same range, placing unavailability beside the
                        // shifts. A failure here is caught just below, and that catch still binds
                        // the shifts already collected.
                        try
                        {
                            HttpClientHandler unavailHandler = new HttpClientHandler();
                            using (HttpClient unavailClient = new HttpClient(unavailHandler))
                            {
                                FormUrlEncodedContent unavailContent = new FormUrlEncodedContent(new[]
                                {
                                    new KeyValuePair<string, string>("emailId", Settings.Email),
                                    new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                                    new KeyValuePair<string, string>("fromDate", sDates),
                                    new KeyValuePair<string, string>("toDate", eDates)
                                });

                                HttpResponseMessage unavailResp = await unavailClient.PostAsync($"{Constants.baseUrl}{Constants.getUnAvailabilityData}", unavailContent);
                                unavailResp.EnsureSuccessStatusCode();

                                string unavailJso = await unavailResp.Content.ReadAsStringAsync();
                                JsonResponseGetUnavailable unavailJson = JsonConvert.DeserializeObject<JsonResponseGetUnavailable>(unavailJso);

                                Analytics.Client.Track(Settings.MobilePhone, "Response of Unavailability/getUnavailabilityByApp", new Segment.Model.Properties() {
                                    { "User Email", Settings.Email },
                                    { "Response Message", unavailJson.ResponseMessage },
                                    { "Response Code", unavailJson.ResponseCode },
                                    { "Response Json", unavailJso }
                                });

                                // This tests the shift response's code, not the unavailability
                                // response's. Gray entries are appended only when the shift
                                // request returned 102; after any other shift code, the helper's
                                // entries are the only ones left.
                                if (responseStatus.Equals("102"))
                                {
                                    foreach (UnavailabilityResponseModel appt in unavailJson.dataList)
                                    {
                                        strStartTime = appt.startTime;
                                        strEndTime = appt.endTime;
                                        // Same conversion as in CallServiceGetUnavailabel_Data:
                                        // the date before the first space plus the time field,
                                        // with the '*' marker added to the Subject.
                                        strStartDate = appt.startDate.Split(' ')[0];
                                        strEndDate = appt.endDate.Split(' ')[0];

                                        dates = DateTime.Parse(strStartDate);
                                        dates.ToString("dd");

                                        ScheduleAppointment unavailableAppointment = new ScheduleAppointment();
                                        DateTime accepdateTime = DateTime.Parse(strStartDate + " " + appt.startTime);
                                        DateTime accepEnddateTime = DateTime.Parse(strEndDate + " " + appt.endTime);
                                        DateTime begintime = accepdateTime;
                                        DateTime endtime = accepEnddateTime;
                                        unavailableAppointment.StartTime = begintime;
                                        unavailableAppointment.EndTime = endtime;
                                        unavailableAppointment.Color = Color.Gray;
                                        unavailableAppointment.Subject = appt.agencyName + "* cff ";
                                        unavailableAppointment.MinHeight = 300;

                                        appointmentCollection.Add(unavailableAppointment);
                                    }
                                }
                                // Bound whatever the shift code was, so the shifts collected above
                                // appear even when the gray entries are skipped.
                                schedule.DataSource = appointmentCollection;
                            }

                            firstLoadTime = false;

                            frame.IsVisible = false;
                            overlay.IsVisible = false;

                            indicator.IsVisible = false;
                            loadingLabel.IsVisible = false;
                        }
                        catch (Exception ex)
                        {
                            overlay.IsVisible = false;
                            indicator.IsVisible = false;
                            loadingLabel.IsVisible = false;
                            schedule.DataSource = appointmentCollection;
                            Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                                { "Exception ", ex.StackTrace },
                                { "Exception Message ", ex.Message },
                                { "Exception Class ", "Calendar_Page/CallServiceGetUnavailabel_Data" }
                            });
                        }
                    }
                }
                catch (HttpRequestException ex)
                {
                    // Only a connect failure whose inner exception message contains this exact
                    // text shows the connection alert and is tracked; other request errors are
                    // passed over, and DataSource is not assigned again. If InnerException is
                    // null, this line throws and the outer catch tracks it.
                    if (ex.InnerException.Message.Contains("Error: ConnectFailure (Network is unreachable)"))
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_connectionError, AppResources.alert_ok);
                        Analytics.Client.Track(Settings.MobilePhone, "Request Exception", new Segment.Model.Properties() {
                            { "Exception ", ex.StackTrace },
                            { "Exception Message ", ex.Message },
                            { "Exception Class ", "Calendar Page" }
                        });

                    }
                }
                catch (Exception ex)
                {
                    // Any other failure, such as a parse error, still binds the entries collected
                    // so far.
                    schedule.DataSource = appointmentCollection;
                    Analytics.Client.Track(Settings.MobilePhone, "Exception in WS /Shift/getAllCaregiverShiftForApp on calendar page", new Segment.Model.Properties() {
                        { "User Email", Settings.Email },
                        { "Response Message", res.ResponseMessage },
                        { "Response Code", res.ResponseCode },
                        { "Exception", ex.StackTrace },
                        { "Exception Message", ex.Message }
                    });
                }

                // Reached after every inner path, so the loading views are hidden whether or not
                // the load worked.
                firstLoadTime = false;

                frame.IsVisible = false;
                overlay.IsVisible = false;

                indicator.IsVisible = false;
                loadingLabel.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Reached when one of the catches above throws, for example from DisplayAlert or a
                // null InnerException. It tracks the error and hides the loading views in the same
                // way.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page" }
                });
                firstLoadTime = false;

                frame.IsVisible = false;
                overlay.IsVisible = false;

                indicator.IsVisible = false;
                loadingLabel.IsVisible = false;
            }

            overlay.Content = overlay_Content;
        }
        /// <summary>
        /// Offline counterpart of the shift load. It reads local AppointmentInfo rows, sorts them
        /// by FromDate and StartTime, and adds one entry per row with the same Subject format, but
        /// sets no Notes and adds no unavailability entries. Failures inside the loop are swallowed
        /// without tracking and skip the DataSource assignment.
        /// </summary>
        public async void CallServiceOfflineData()
        {
            try
            {
                appointmentCollection.Clear();

                HttpClient client = new HttpClient();
                try
                {
                    // The date passed to the local query is today's in MM-dd-yyyy form, not the
                    // bounds of the displayed month.
                    var result = (await dbOffline.GetOfflineAppointment(DateTime.Now.ToString("MM-dd-yyyy"))).ToList();
                    var count = result.Count;
                    var responseStatus = "102";
                    try
                    {
                        if (responseStatus.Equals("102"))
                        {
                            result = result.OrderBy(o => o.FromDate).ThenBy(o => o.StartTime).ToList();
                            foreach (AppointmentInfo model in result)
                            {
                                strStartTime = model.StartTime;
                                strEndTime = model.EndTime;
                                strStartDate = model.FromDate;
                                strEndDate = model.ToDate;
                                strCareClientName = model.CareClientName;

                                DateTime accepdateTime = DateTime.Parse(strStartDate + " " + strStartTime);
                                DateTime accepEnddateTime = DateTime.Parse(strEndDate + " " + strEndTime);

                                var aTime = TimeSpan.Parse(strStartTime);
                                var eTime = TimeSpan.Parse(strEndTime);

                                dates = DateTime.Parse(strStartDate);
                                dates.ToString("dd");

                                startDate = DateTime.Parse(strStartDate);
                                stringDate = dates.ToString("yyyy-MM-dd");

                                DateTime _endDate = DateTime.Parse(strEndDate);

                                var s = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));

                                strCaregiverUUID = model.CaregiverUUID;

                                ScheduleAppointment patientAppintment = new ScheduleAppointment();
                                var begintime = accepdateTime;
                                var endtime = accepEnddateTime;
                                patientAppintment.StartTime = begintime;
                                patientAppintment.EndTime = endtime;
                                patientAppintment.Color = Color.Blue;
                                if ("Complete".Equals(model.Status))
                                {
                                    patientAppintment.Color = Color.Green;
                                }

                                // The color rules match the online loader except for Cancel: Red
                                // when CancelBy is "Caregiver", and MediumPurple when it holds
                                // anything else or is empty.
                                if (!string.IsNullOrWhiteSpace(model.Status))
                                {
                                    if (model.Status.Equals("Complete"))
                                    {
                                        patientAppintment.Color = Color.Green;
                                    }
                                    else if (model.Status.Equals("Cancel"))
                                    {
                                        if (!string.IsNullOrWhiteSpace(model.CancelBy))
                                        {
                                            if (model.CancelBy.Equals("Caregiver"))
                                            {
                                                patientAppintment.Color = Color.Red;
                                            }
                                            else
                                            {
                                                patientAppintment.Color = Color.MediumPurple;
                                            }
                                        }
                                        else
                                        {
                                            patientAppintment.Color = Color.MediumPurple;
                                        }
                                    }
                                    else if (DateTime.Parse(model.ToDate) >= DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd")))
                                    {
                                        patientAppintment.Color = Color.Blue;
                                    }
                                    else
                                    {
                                        patientAppintment.Color = Color.Red;
                                    }
                                }

                                patientAppintment.Subject =
                                    model.CareClientName + "\nAgency: " + model.ClientName;

                                appointmentCollection.Add(patientAppintment);
                            }
                            schedule.DataSource = appointmentCollection;
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_noShifts, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.GetBaseException();
                    }
                }
                finally
                {
                    client.Dispose();
                }
                client = null;
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page" }
                });
            }
        }

        /// <summary>
        /// Action sheet offering Availability and Add Unavailability. Availability pushes
        /// Availability_List. Add Unavailability shows the form and the overlay, with the loading
        /// views hidden, and waits for Save or Cancel. The cancel choice returns the cancel text,
        /// which matches neither option, so nothing happens.
        /// </summary>
        private async void Image_Edit_Tapped(object sender, EventArgs e)
        {
            try
            {
                string action;

                action = await DisplayActionSheet("", AppResources.btn_Cancel, null, AppResources.title_Availability, AppResources.calendarpage_addUnavailability);

                if (action.Equals(AppResources.title_Availability))
                {
                    try
                    {
                        await this.Navigation.PushAsync(new Availability_List());
                    }
                    catch (Exception ex)
                    {
                        Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                            { "Exception ", ex.StackTrace },
                            { "Exception Message ", ex.Message },
                            { "Exception Class ", "Calendar_Page" }
                        });
                    }
                }
                else if (action.Equals(AppResources.calendarpage_addUnavailability))
                {
                    try
                    {
                        frame.IsVisible = true;
                        overlay.IsVisible = true;

                        indicator.IsVisible = false;
                        loadingLabel.IsVisible = false;
                    }
                    catch (Exception ex)
                    {
                        Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                            { "Exception ", ex.StackTrace },
                            { "Exception Message ", ex.Message },
                            { "Exception Class ", "Calendar_Page" }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page" }
                });
            }
        }

        /// <summary>
        /// Backward and Forward move the schedule by one view. When the schedule raises its
        /// visible-dates event for the new view, that handler shifts the month bounds and reloads.
        /// </summary>
        private void leftArrow_Clicked(object sender, System.EventArgs es)
        {
            schedule.Backward();
        }

        private void rightArrow_Clicked(object sender, System.EventArgs es)
        {
            schedule.Forward();
        }



        /// <summary>
        /// Acts only while the picker has focus, so the SelectedItem changes made in code by the
        /// visible-dates handler are ignored. For a user's choice it sets fromPicker, writes the
        /// title, parses the month name and year, sets both bounds and navigates; the visible-dates
        /// event that follows reloads the chosen month.
        /// </summary>
        private async void monthYearPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = (Garsania.Views.Controls.MonthYearPicker)sender;
                if (picker.IsFocused)
                {
                    fromPicker = true;
                    var selectedItem = picker.SelectedItem as string;
                    if (!string.IsNullOrEmpty(selectedItem))
                    {
                        Month_Button.Text = selectedItem;
                        // Expected format is "September 2023" so we split into "September" and "2023".
                        var parts = selectedItem.Split(' ');
                        // A selection that does not split into exactly two parts only updates the
                        // title. fromPicker then stays true until the next visible-dates event,
                        // which reloads the unchanged bounds.
                        if (parts.Length == 2)
                        {
                            var monthName = parts[0];
                            // A non-numeric year or an unknown month name throws here; the catch
                            // tracks the error, and the bounds keep their previous values.
                            var year = int.Parse(parts[1]);

                            // Convert "September" to a month number (e.g., 9)
                            var monthNumber = DateTime.ParseExact(monthName, "MMMM", CultureInfo.InvariantCulture).Month;

                            // June yields the 1st to the 30th, and July the 1st to the 31st;
                            // NavigateTo then moves the schedule to that 1st.
                            var startDate = new DateTime(year, monthNumber, 1);
                            var endDate = startDate.AddMonths(1).AddDays(-1);
                            
                            currentMonthStartDate = startDate;
                            currentMonthEndDate = endDate;
                            schedule.NavigateTo(startDate);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Calendar_Page/monthYearPicker_SelectedIndexChanged" }
                });
            }
        }
    }
}
