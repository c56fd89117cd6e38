// The care receiver's home page: shows the selected client and agency and opens the care receiver pages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Garsania.Views.Care_Cruiser.Home.MenuItems;
using Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle;
using Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle.Connection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cruiser_Home : ContentPage
    {
        /// <summary>
        /// True until the first home visit after sign-in; the lock screens read it to decide on
        /// the language selection, and the logout sets it back.
        /// </summary>
        public static bool firstTime = true;

        /// <summary>
        /// The agencies and caregivers the care receiver is connected with, sorted by companyName.
        /// Settings.indexOfClient is a position in this list.
        /// </summary>
        public static List<ResponseJson_AgencySpecificData> agencyData = new List<ResponseJson_AgencySpecificData>();

        /// <summary>
        /// Logs a screen view each time a new home page is built.
        /// </summary>
        public Cruiser_Home()
        {
            InitializeComponent();
            Segment_Analytics.Segment_Screen("Cruiser_Home");
        }

        protected override void OnAppearing()
        {
            // OnAppearing runs on every return to this page, so the badge, the selected client and
            // the unread count are refreshed each time.
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.Android)
            {
                try
                {
                    // The badge goes on the first toolbar item and only on Android. Failures are
                    // only written to the console, so the rest of OnAppearing still runs.
                    if (ToolbarItems.Count > 0)
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            // The agency list is fetched only when nothing is loaded yet, as the other care
            // receiver pages do.
            if (agencyData != null && agencyData.Count > 0)
            {
                ShowSelectedClient();
            }
            else
            {
                // Not awaited. CallGetClients_ConnectedAgencies shows and hides its own overlay
                // and ends by calling ShowSelectedClient.
                CallGetClients_ConnectedAgencies();
            }
        }

        /// <summary>
        /// Shows the client's name and the agency of the entry at Settings.indexOfClient.
        /// </summary>
        void ShowSelectedClient()
        {
            if (agencyData == null || agencyData.Count == 0)
                return;
            // An out-of-range index is reset and stored. For example, index 5 with 3 entries
            // becomes 0, so the indexing below is in range.
            if (Settings.indexOfClient < 0 || Settings.indexOfClient >= agencyData.Count)
                Settings.indexOfClient = 0;
            ResponseJson_AgencySpecificData selected = agencyData[Settings.indexOfClient];
            // Last name comes first. Trim drops the joining space when one part is empty or null:
            // null + " " + "Ann" gives "Ann".
            lblClientName.Text = (selected.clientLastName + " " + selected.clientFirstName).Trim();
            lblAgencyName.Text = selected.companyName;
            // Only image URLs that contain "https" are loaded; anything else shows the bundled
            // placeholder.
            imgClient.Source = !string.IsNullOrWhiteSpace(selected.clientImageUrl) && selected.clientImageUrl.Contains("https") ? selected.clientImageUrl : "sample_pic.png";
            // The caregiver's task plan is for independent caregivers only.
            btnCaregiverTasks.IsVisible = !string.IsNullOrWhiteSpace(selected.userType) && selected.userType.Equals("caregiver");
            // Fetched every time a client is shown, so switching clients updates the Messages tile
            // for the new one.
            CallGetHomeCounter(selected.careClientUUID);
        }

        /// <summary>
        /// Puts the selected client's unread message count on the Messages tile. The path starts
        /// with "/", so it is joined to the base without the base's trailing slash.
        /// </summary>
        async void CallGetHomeCounter(string careClientUUID)
        {
            try
            {
                using (var cl = new HttpClient())
                {
                    JObject jo = new JObject();
                    // The body carries the logged-in care receiver's id, and the client id for
                    // whom the count is wanted.
                    jo.Add("loginUUID", Settings.CareClientId);
                    jo.Add("careClientUUID", careClientUUID);
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    var response = await cl.PostAsync(Cruiser_Constants.baseURL.TrimEnd('/') + Cruiser_Constants.getCruiserHomeData, new StringContent(jo.ToString(), Encoding.UTF8, "application/json"));
                    var content = await response.Content.ReadAsStringAsync();
                    // The HTTP status is logged as the response code, with the request body as
                    // text.
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getCruiserHomeData, response.StatusCode.ToString() ?? "", content, jo.ToString());
                    if (response.IsSuccessStatusCode)
                    {
                        var data = JObject.Parse(content);
                        if (((string)data["responseCode"]).Equals("102"))
                        {
                            // The count is kept in Settings.messageBadge as well as on the tile.
                            // With 3 unread the text is home_tab_messages + " (3)"; with 0 it is
                            // the plain label.
                            Settings.messageBadge = Convert.ToInt32((string)data["unreadMessageCount"]);
                            btnMessages.Text = Garsania.Resources.AppResources.home_tab_messages + (Settings.messageBadge > 0 ? " (" + Settings.messageBadge + ")" : "");
                        }
                    }
                    else if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        // On a 401 the user is told the session expired and logged out. Any other
                        // failed status leaves the tile as it was.
                        await DisplayAlert("Messages", Garsania.Resources.AppResources.alert_expirySession, "Ok");
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallGetHomeCounter()", "Cruiser_Home");
            }
        }

        /// <summary>
        /// Loads the care receiver's connections and stores them in both agencyData lists. It keeps
        /// Settings.indexOfClient in range and shows the selected entry. The overlay covers the
        /// page until the call ends.
        /// </summary>
        public async Task CallGetClients_ConnectedAgencies()
        {
            overlay.IsVisible = true;
            try
            {
                using (var cl = new HttpClient())
                {
                    var contentType = "application/json";
                    JObject jo = new JObject();
                    // The phone number and device registration are sent, and the session id goes
                    // in the Authorization header.
                    jo.Add("mobileNo", Settings.MobilePhone);
                    jo.Add("deviceRegistrationId", Settings.DeviceToken);
                    jo.Add("deviceType", Device.RuntimePlatform);

                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    string reqJSON = JsonConvert.SerializeObject(jo);
                    var response = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getAgencies, new StringContent(jo.ToString(), Encoding.UTF8, contentType));
                    // Only the status is logged here; the response body is passed as an empty
                    // string.
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getAgencies, response.StatusCode.ToString() ?? "", "", reqJSON);
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        var Data = JsonConvert.DeserializeObject<ResponseJson_GetClients_AgenciesData>(content);
                        if (Data.responseCode.Equals("102"))
                        {
                            // Both agency lists start with the same sorted entries; Connections
                            // hands its reloaded list back here when an entry is chosen.
                            Data.dataList = Data.dataList.OrderBy(o => o.companyName).ToArray();
                            // Connections gets its own list built from the same sorted array as
                            // agencyData, so changing one list does not change the other.
                            Connections.agencyData.Clear();
                            agencyData = Data.dataList.ToList();
                            Connections.agencyData = Data.dataList.ToList();
                            // An index past the end of the new list falls back to the first entry.
                            // For example, 4 with 2 entries becomes 0.
                            if (Settings.indexOfClient >= Data.dataList.Length)
                            {
                                Settings.indexOfClient = 0;
                            }
                            // The client's picture and names are copied into Settings only when
                            // the selected entry has a non-blank first name.
                            if (agencyData.Count > 0 && !string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].clientFirstName))
                            {
                                Settings.ProfileImage = agencyData[Settings.indexOfClient].clientImageUrl;
                                Settings.FirstName = agencyData[Settings.indexOfClient].clientFirstName;
                                Settings.LastName = agencyData[Settings.indexOfClient].clientLastName;
                            }
                            ShowSelectedClient();
                        }
                    }
                    else if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        // The overlay is hidden before the session alert is shown, and the logout
                        // follows the alert.
                        overlay.IsVisible = false;
                        await DisplayAlert("Messages", Garsania.Resources.AppResources.alert_expirySession, "Ok");
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallGetClients_ConnectedAgencies()", "Cruiser_Home");
                Console.WriteLine(ex);
            }
            // Reached after success, failure and caught exceptions alike, so the overlay never
            // stays up once the call ends.
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Pushes a page onto this home page's navigation stack.
        /// </summary>
        async void Open(Page page)
        {
            try
            {
                await Navigation.PushAsync(page);
            }
            catch (Exception ex)
            {
                // A failed push is tracked under the phone number as the user id.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Cruiser_Home" }
                });
            }
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            Open(new Notification_Form());
        }

        void Tap_Calendar(object sender, EventArgs e)
        {
            Open(new CalendarPage());
        }

        void Tap_Messages(object sender, EventArgs e)
        {
            Open(new Messages_Forms());
        }

        void Tap_Documents(object sender, EventArgs e)
        {
            Open(new MyDocuments());
        }

        void Tap_Invoices(object sender, EventArgs e)
        {
            Open(new All_Invoices());
        }

        void Tap_Wellness(object sender, EventArgs e)
        {
            Open(new Wellness_FallRisk());
        }

        void Tap_CareCircle(object sender, EventArgs e)
        {
            Open(new Care_Circle());
        }

        void Tap_CaregiverTasks(object sender, EventArgs e)
        {
            // For an independent caregiver the connection's contactUUID is the caregiver.
            Open(new Cg_TaskPlan(agencyData[Settings.indexOfClient].contactUUID));
        }

        void Tap_CallAgency(object sender, EventArgs e)
        {
            Open(new CallAgency());
        }

        // Task_Reminders' care receiver path (getReminders/addReminders) returns here.
        void Tap_Reminders(object sender, EventArgs e)
        {
            Open(new Garsania.Views.Care_Worker.Home.Views_Home.Task_Reminders());
        }

        void Tap_ShiftsToday(object sender, EventArgs e)
        {
            // Replaces the whole main page with a new navigation stack instead of pushing, so Back
            // does not lead here. Today's date is passed as month-day-year with dashes.
            Application.Current.MainPage = new NavigationPage(new CurrentShifts(DateTime.Now.ToString("MM-dd-yyyy"), true)) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }

        void Tap_Profile(object sender, EventArgs e)
        {
            // Like Tap_ShiftsToday, this swaps the main page for a new navigation stack with the
            // same bar colours.
            Application.Current.MainPage = new NavigationPage(new Client_Profile()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }
    }
}
