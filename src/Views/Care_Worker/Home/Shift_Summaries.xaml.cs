/*
 * This page shows one day's shift summary for a care worker, on a date string passed into the
 * constructor, and checks the worker's agency link each time it appears. Each constructor loads
 * the XAML, sets up the tap recognizers, gets the local database manager, and shows the iOS
 * toolbar badge. The two date constructors also store the date and copy it into the static
 * Calendar_Page.strValueOfDate. OnAppearing then goes down one of two paths: offline it awaits
 * CallServiceOfflineData, online it posts the user's identity to the mobile-connection endpoint,
 * and only response code "102" sets Settings.IsMobileConnected and goes on to GetAppointments.
 * Failures are sent to Segment analytics, and the tab handlers swap the app's root page.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Garsania.Utils.Segment_Analytics;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.Resources;
using static Garsania.Data.Constants;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home.Views_Home;

namespace Garsania.Views.Care_Worker.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Shift_Summaries : ContentPage
    {
        /// <summary>
        /// Shared tap recognizer; its Tapped event is wired to ShiftSelected_Tapped in every
        /// constructor.
        /// </summary>
        readonly TapGestureRecognizer shiftSelected = new TapGestureRecognizer();
        /// <summary>
        /// Wired to ShiftCompSelected_Tapped only by the two constructors that take just a date and
        /// an optional toolbar flag; the other two leave it with no handler.
        /// </summary>
        readonly TapGestureRecognizer shiftCompSelected = new TapGestureRecognizer();
        private string saveClockOut_Id;
        SfCircularProgressBar circularProgressBar = new SfCircularProgressBar();
        private string authToken = "";
        /// <summary>
        /// Set to DBConnection.DefaultManager in every constructor, so it is ready before
        /// OnAppearing runs.
        /// </summary>
        private DBConnection dbOffline;
        /// <summary>
        /// Holds the date string passed to a date constructor; the parameterless and notification
        /// constructors leave it as "".
        /// </summary>
        private string strSelectedDate = "";
        /// <summary>
        /// Parsed from strSelectedDate by the single-argument constructor, but set to the current
        /// time by the constructor with the toolbar flag.
        /// </summary>
        private DateTime startDate;

        /// <summary>
        /// This is async void, so any exception that escapes would not reach a caller and could end
        /// the app; the catch below handles every failure of either path.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                // The indicator is shown before branching; each path and each catch hides it
                // again.
                indicatorLayout.IsVisible = true;
                // Offline, the day is rebuilt from the shifts stored on the device.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await CallServiceOfflineData();
                    // Returning here skips the server connection check while offline.
                    return;
                }
                await CheckMobileConnection();
            }
            catch (Exception exp)
            {
                // Reached only by exceptions thrown outside CheckMobileConnection's own handler,
                // such as from CallServiceOfflineData.
                indicatorLayout.IsVisible = false;
                await DisplayAlert(AppResources.alert_message, AppResources.alert_home_api_load_failed,
                    AppResources.alert_ok);
                Segment_Exception(exp.Message, exp.StackTrace, "OnAppearing()", "Shift_Summaries");
            }
        }

        /// <summary>
        /// Posts loginUUID, email and mobilePhone from Settings and stores the result in
        /// Settings.IsMobileConnected. Any exception, including a non-success status, an unreadable
        /// body or a failure inside GetAppointments, lands in the catch, which marks the device as
        /// not connected.
        /// </summary>
        private async Task CheckMobileConnection()
        {
            var reqJSON = "";
            string apiName = Garsania.Data.Constants.checkMobileConnected;
            try
            {
                indicatorLayout.IsVisible = true;
                using (var client = new HttpClient())
                {
                    string cnttype = "application/json";
                    JObject json1 = new JObject();
                    json1.Add("loginUUID", Settings.EmployeUUID);
                    json1.Add("email", Settings.Email);
                    json1.Add("mobilePhone", Settings.MobilePhone);

                    // reqJSON is the compact form kept for analytics; the body actually sent is
                    // json1.ToString(), which holds the same fields in indented form.
                    reqJSON = JsonConvert.SerializeObject(json1);
                    var response = await client.PostAsync(Garsania.Data.Constants.baseUrl + apiName, new StringContent(json1.ToString(), System.Text.Encoding.UTF8, cnttype));

                        // A non-2xx status throws here, so the code below only runs on a success
                        // response.
                        response.EnsureSuccessStatusCode();
                    string responseResult = await response.Content.ReadAsStringAsync();
                
                        var result = JsonConvert.DeserializeObject<JsonResponseAgencyData>(responseResult);
                        string errormessage = result.ResponseCode;
                    // The request and response text are logged under the API name before the code
                    // is checked.
                    Segment_Webservice(apiName, result.ResponseCode, responseResult, reqJSON);
                    // "102" is the only code taken to mean connected; every other code shows the
                    // no-agency alert.
                    if (result.ResponseCode == "102")
                    {
                        Settings.IsMobileConnected = true;
                        // Appointments are awaited before the indicator is hidden below, so the
                        // spinner stays up during that load.
                        await GetAppointments();
                    }
                    else
                    {
                        indicatorLayout.IsVisible = false;
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect,
                            AppResources.alert_ok);
                        Settings.IsMobileConnected = false;
                    }

                    indicatorLayout.IsVisible = false;
                }
            }
            catch (Exception exp)
            {
                indicatorLayout.IsVisible = false;
                // The flag is cleared on failure as well, so a stale true from an earlier run
                // cannot remain.
                Settings.IsMobileConnected = false;
                await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect,
                    AppResources.alert_ok);
                Segment_Exception(exp.Message, exp.StackTrace, "CheckMobileConnection() Req: " + reqJSON,
                    "Shift_Summaries API: " + apiName);
            }
        }

        /// <summary>
        /// Registers the device's push token with the caregiver service: it posts the phone number,
        /// Settings.DeviceToken and Device.RuntimePlatform to a fixed path on apiExampleHost. The
        /// status code is not checked; it is only recorded in the Segment event with both JSON
        /// strings.
        /// </summary>
        private async Task AddDeviceTokenForLormeTor()
        {
            var reqJson = "";
            try
            {
                var httpHandler = new HttpClientHandler();

                using (var client = new HttpClient(httpHandler))
                {
                    JObject json1 = new JObject();
                    string cnttype = "application/json";
                    json1.Add("mobilePhone", Settings.MobilePhone);
                    json1.Add("deviceRegistrationId", Settings.DeviceToken);
                    // RuntimePlatform gives the platform name, such as "iOS" or "Android".
                    json1.Add("deviceType", Device.RuntimePlatform);
                    reqJson = JsonConvert.SerializeObject(json1);
                    var response = await client.PostAsync(Garsania.Data.Constants.apiExampleHost + "/WebServices-0.0.1-SNAPSHOT/api/CaregiverMobileVerificationWS/addCaregiverDeviceId", new StringContent(reqJson, System.Text.Encoding.UTF8, cnttype));
                    string responseResult = await response.Content.ReadAsStringAsync();

                    Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Web Service Call",
                        new Segment.Model.Properties()
                        {
                            {"Response WS ", "/CaregiverMobileVerificationWS/addCaregiverDeviceId"},
                            {"Status Code ", response.StatusCode},
                            {"Email ", Settings.Email},
                            {"Response Json", responseResult},
                            {"Request Json", reqJson}
                        });

                    // The indicator is hidden on both success and failure; errors are only tracked
                    // and show no alert.
                    indicatorLayout.IsVisible = false;
                }
            }
            catch (Exception e)
            {
                indicatorLayout.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", e.StackTrace},
                    {"Exception WS", "/CaregiverMobileVerificationWS/addCaregiverDeviceId" },
                    {"Exception Message ", e.Message},
                    {"Exception Class ", "Shift_Summaries"},
                    {"Exception Method ", "AddDeviceTokenForLormeTor"},
                    {"Req Json", reqJson }
                });
            }
        }

        protected override void OnDisappearing()
        {
            // Clock-in location updates keep running when isDrivingStarted is set, so leaving the
            // page does not stop tracking during a drive.
            if (!isDrivingStarted)
            {
                DependencyService.Get<IMyLocation>().Stop_ClockInLocation();
            }
        }

        /// <summary>
        /// Used when the calendar opens a chosen day: the page always hides the tab bar and stores
        /// the date for OnAppearing.
        /// </summary>
        public Shift_Summaries(string strSelectedDate1)
        {
            try
            {
                // The back button title applies to pages pushed on top of this one.
                NavigationPage.SetBackButtonTitle(this, "Back");
                InitializeComponent();
                tab_layout.IsVisible = false;
                lbl_today.Text = DateTime.Now.ToString("dd");
                // With tab_layout hidden, content gets bounds that start at the origin with width
                // and height 1.
                AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0f, 0f, 1, 1));
                // Static field, so the date is shared with Calendar_Page and every other reader,
                // not just this instance.
                Calendar_Page.strValueOfDate = strSelectedDate1;
                dbOffline = DBConnection.DefaultManager;
                strSelectedDate = strSelectedDate1;
                shiftSelected.Tapped += ShiftSelected_Tapped;
                shiftCompSelected.Tapped += ShiftCompSelected_Tapped;

                #region Create AppBar

                try
                {
                    // If parsing fails, startDate keeps its default value and the catch below lets
                    // construction continue.
                    startDate = DateTime.Parse(strSelectedDate);
                    var dayOfWeek = startDate.DayOfWeek.ToString();
                    var today = startDate.ToString("MMM dd, yyyy");
                    // Expects at least three dash-separated parts with a numeric third part;
                    // anything else throws into the same inner catch.
                    var dateOfShift = int.Parse(strSelectedDate.Split('-')[2]);

                    Label dayOfWeekLbl = new Label
                    {
                        Text = dayOfWeek + ", " + today,
                        FontAttributes = FontAttributes.Bold,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        TextColor = Color.Black
                    };
                }
                catch (Exception e)
                {
                    // The exception is dropped, so a malformed date does not stop the page from
                    // being built.
                    e.GetBaseException();
                }
                #endregion Create AppBar

                #region Set Badge and resignant the event handler

                try
                {
                  
                    // The badge is only set on iOS and only when the page has a toolbar item; it
                    // goes on the first one, with badgeCount's text in white on red.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        if (ToolbarItems.Count > 0)
                        {
                            DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                        }
                    }

                   
                }


                catch (Exception)
                {
                }

                #endregion
            }
            catch (Exception exp)
            {
                // An exception here is reported under "InitializeComponent", and the page may be
                // left only partly set up.
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception",
                    new Segment.Model.Properties()
                    {
                        {"Exception ", exp.StackTrace},
                        {"Exception Message", exp.Message},
                        {"Exception Class", "Shift_Summaries"},
                        {"Function ", "InitializeComponent"},
                    });
            }
        }

        /// <summary>
        /// The flag picks between two layouts: true shows the tab bar and keeps a titled back
        /// button, false hides both and stretches content over the area.
        /// </summary>
        public Shift_Summaries(string strSelectedDate1, bool showToolbar)
        {
            try
            {
                if (showToolbar)
                {
                    NavigationPage.SetBackButtonTitle(this, "Back");
                }
                else
                {
                    NavigationPage.SetHasBackButton(this, false);
                }
                InitializeComponent();
                lbl_today.Text = DateTime.Now.ToString("dd");
                tab_layout.IsVisible = showToolbar;
                if (!showToolbar)
                {
                    AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0f, 0f, 1, 1));
                }

                Calendar_Page.strValueOfDate = strSelectedDate1;
                dbOffline = DBConnection.DefaultManager;
                strSelectedDate = strSelectedDate1;
                shiftSelected.Tapped += ShiftSelected_Tapped;
                shiftCompSelected.Tapped += ShiftCompSelected_Tapped;

                #region Create AppBar

                try
                {
                    // Unlike the single-argument constructor, the date used here is the current
                    // time, not the selected date; the selected date is still split for its third
                    // part.
                    startDate = DateTime.Now;
                    var dayOfWeek = startDate.DayOfWeek.ToString();
                    var today = startDate.ToString("MMM dd, yyyy");
                    var dateOfShift = int.Parse(strSelectedDate.Split('-')[2]);

                    Label dayOfWeekLbl = new Label
                    {
                        Text = dayOfWeek + ", " + today,
                        FontAttributes = FontAttributes.Bold,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        TextColor = Color.Black
                    };
                }
                catch (Exception e)
                {
                    e.GetBaseException();
                }
                #endregion Create AppBar

                #region Set Badge and resignant the event handler

                try
                {
                    if (Device.RuntimePlatform == "iOS")
                    {
                        if (ToolbarItems.Count > 0)
                        {
                            DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                        }
                    }
                }


                catch (Exception)
                {
                }

                #endregion
            }
            catch (Exception exp)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception",
                    new Segment.Model.Properties()
                    {
                        {"Exception ", exp.StackTrace},
                        {"Exception Message", exp.Message},
                        {"Exception Class", "Shift_Summaries"},
                        {"Function ", "InitializeComponent"},
                    });
            }
        }

        /// <summary>
        /// Replaces the whole root page with a new navigation stack, dropping this page and every
        /// page under it; the bar is #393f4d with white text.
        /// </summary>
        void Tap_Home(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }

        /// <summary>
        /// Same root replacement as Tap_Home, but with the profile page at the bottom of the stack.
        /// </summary>
        void Tap_Profile(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new Caregiver_Profile()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }


        /// <summary>
        /// Stores no date, so strSelectedDate stays "" and Calendar_Page.strValueOfDate is left
        /// unchanged.
        /// </summary>
        public Shift_Summaries()
        {
            try
            {
                dbOffline = DBConnection.DefaultManager;
                NavigationPage.SetBackButtonTitle(this, "Back");
                InitializeComponent();
                shiftSelected.Tapped += ShiftSelected_Tapped;
                try
                {
                    if (Device.RuntimePlatform == "iOS")
                    {
                        if (ToolbarItems.Count > 0)
                        {
                            DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                        }
                    }
                }

                catch (Exception)
                {
                }
            }
            catch (Exception es)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception",
                    new Segment.Model.Properties()
                    {
                        {"Exception ", es.StackTrace},
                        {"Exception Message ", es.Message},
                        {"Exception Class ", "Shift_Summaries"}
                    });
            }
        }

        /// <summary>
        /// Hides the back button, so the user can leave only through the page's own controls; no
        /// date is stored here either.
        /// </summary>
        public Shift_Summaries(string strSelectedDate1, bool isNavigation, string fromNotification)
        {
            try
            {
                dbOffline = DBConnection.DefaultManager;
                NavigationPage.SetHasBackButton(this, false);
                NavigationPage.SetBackButtonTitle(this, "Back");
                InitializeComponent();
                shiftSelected.Tapped += ShiftSelected_Tapped;
                try
                {
                    if (Device.RuntimePlatform == "iOS")
                    {
                        if (ToolbarItems.Count > 0)
                        {
                            DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                        }
                    }
                }

                catch (Exception)
                {
                }
            }
            catch (Exception es)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception",
                    new Segment.Model.Properties()
                    {
                        {"Exception ", es.StackTrace},
                        {"Exception Message ", es.Message},
                        {"Exception Class ", "Shift_Summaries"}
                    });
            }
        }

    }
}
