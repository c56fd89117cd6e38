/*
 * Lets a care worker choose one of their agencies, then view and delete the weekly availability
 * recorded for it. The constructor starts getAgencyList, which posts the session token and email
 * and builds one tappable card per agency. Tapping a card maps its company name to a caregiverId
 * kept in uuid and calls GetAvailableList, which rebuilds stackUI with one frame per day and
 * refills the static availability_Models list. Each day's trash icon carries its dayId;
 * deleteDay_Clicked copies it into strDayId before deleteSchedule posts uuid and that id.
 * Requests, responses and exceptions are reported through the Segment Analytics client.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Garsania.Data;
using Garsania.Models.ResponseJSON;
using Garsania.Models;
using Garsania.LocalDB;
using Garsania.Models.RequestJSON;
using Garsania.Resources;
using Segment;

namespace Garsania.Views.Care_Worker.Home.Views_Home.Views_Calendar
{
    public partial class Availability_List : ContentPage
    {
        /// <summary>
        /// Agencies loaded by getAgencyList. frame_Tapped searches this list by company name to
        /// find the caregiverId. It only grows and is not cleared here.
        /// </summary>
        List<AgencyContactList> listContacts = new List<AgencyContactList>();
        /// <summary>
        /// Public and static, so its contents outlive this page and are visible to other code.
        /// GetAvailableList clears and refills it, and deleteSchedule removes the entries of a
        /// deleted day.
        /// </summary>
        public static List<Availability_Model> availability_Models = new List<Availability_Model>();
        /// <summary>
        /// Shape of the delete endpoint's reply. deleteSchedule treats a ResponseCode of "102" as
        /// success and anything else as failure.
        /// </summary>
        public class Response_DeleteAvailability
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
        }
        /// <summary>
        /// caregiverId of the agency last tapped. It stays empty until a card is tapped, is sent as
        /// caregiverUUID, and is handed to the Availability page.
        /// </summary>
        string uuid = "";
        /// <summary>
        /// dayId of the day whose trash icon was last tapped. deleteSchedule reads it as daysId
        /// instead of taking it as a parameter.
        /// </summary>
        string strDayId = "";
        public Availability_List()
        {
            InitializeComponent();
            // Not awaited, so the constructor returns while the request is still running; the
            // spinner stays visible until getAgencyList finishes.
            getAgencyList();
        }
        protected override void OnAppearing()
        {
            try
            {
                // On the first appearance uuid is still empty, so nothing loads until an agency is
                // tapped. Once one is chosen, every later appearance reloads the list.
                if (!string.IsNullOrWhiteSpace(uuid))
                {
                    GetAvailableList();
                }
            }
            catch(Exception)
            {

            }
        }
        /// <summary>
        /// Deep-clones the request so removing jwtToken leaves the object that is actually posted
        /// unchanged. The result is used only for logging; for example, a request with jwtToken and
        /// caregiverUUID "x1" is logged as {"caregiverUUID":"x1"}.
        /// </summary>
        static string WithoutToken(JObject request)
        {
            var copy = (JObject)request.DeepClone();
            copy.Remove("jwtToken");
            return JsonConvert.SerializeObject(copy);
        }
        public async Task getAgencyList()
        {
            try
            {
                actIndicator.IsVisible = true;
                indicatorLayout.IsVisible = true;
                using (HttpClient cl = new HttpClient())
                {
                    var json = "application/json";
                    JObject ReqGetUserData = new JObject();
                    ReqGetUserData.Add("jwtToken", Settings.SessionId);
                    ReqGetUserData.Add("email", Settings.Email);
                    var reqJSON = WithoutToken(ReqGetUserData);
                    // The posted body is ReqGetUserData.ToString(), which still holds the token;
                    // reqJSON is only the copy sent to analytics.
                    var response = await cl.PostAsync(Constants.baseUrl + Constants.getCallAgencyList, new StringContent(ReqGetUserData.ToString(), Encoding.UTF8, json));
                    // A non-success status throws here. The catch logs it, and no agency cards are
                    // shown.
                    response.EnsureSuccessStatusCode();
                    var jsonToStr = await response.Content.ReadAsStringAsync();
                    var jsonRes = JsonConvert.DeserializeObject<JsonResponseAgencyData>(jsonToStr);
                    var responseCode = jsonRes.ResponseCode;
                    Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                    {
                        {"Response Code ", jsonRes.ResponseCode },
                        {"Response Message ", jsonRes.ResponseMessage },
                        {"Response WS ", Constants.getCallAgencyList },
                        {"Response Json", jsonToStr },
                        { "Request Json",reqJSON }
                    });
                    // "102" is the only code this page treats as success. Any other code leaves
                    // the contact views hidden and listContacts unchanged.
                    if (responseCode == "102")
                    {
                        stackContacts.IsVisible = true;
                        contact_View.IsVisible = true;
                        foreach (var item in jsonRes.list)
                        {
                            AgencyContactList acl = new AgencyContactList();
                            acl.companyName = item.companyName;
                            acl.caregiverId = item.caregiverId;
                            listContacts.Add(acl);
                            // ClassId holds the company name, and frame_Tapped uses it as the key
                            // back into listContacts. No other link ties a card to its
                            // caregiverId.
                            var frame = new Frame() { BorderColor = Color.FromHex("#393f4d"), Padding = 10, HasShadow = false, Margin = 10, ClassId = item.companyName, BackgroundColor = Color.White };
                            StackLayout sl = new StackLayout()
                            {
                                Orientation = StackOrientation.Horizontal
                            };
                            Label lblCompanyName = new Label()
                            {
                                Text = item.companyName,
                                VerticalTextAlignment = TextAlignment.Center,
                                VerticalOptions = LayoutOptions.Center,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 20,
                                Margin = new Thickness(6,1,0,0)
                            };
                            sl.Children.Add(lblCompanyName);
                            frame.Content = sl;
                            stackContacts.Children.Add(frame);
                            var tapGestRec = new TapGestureRecognizer();
                            tapGestRec.Tapped += frame_Tapped;
                            frame.GestureRecognizers.Add(tapGestRec);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception in Call Agency List WS", new Segment.Model.Properties()
                {
                    {"User Email",Settings.Email },
                    {"Exception", ex.StackTrace },
                    {"Exception Message", ex.Message },
                    {"Function", "Availability_List/getAgencyList" }
                });
            }
            // Runs after both success and a caught exception, so the spinner is hidden either way.
            actIndicator.IsVisible = false;
            indicatorLayout.IsVisible = false;
        }
        async void frame_Tapped(object sender,EventArgs e)
        {
            try
            {
                // Hides the agency picker before the availability loads. GetAvailableList shows
                // the spinner again while its request runs.
                actIndicator.IsVisible = false;
                indicatorLayout.IsVisible = false;
                stackContacts.IsVisible = false;
                contact_View.IsVisible = false;
                var name = ((Frame)sender).ClassId;
                // The loop does not stop at a match, so when two agencies share a name the last
                // one's caregiverId wins. With no match, uuid keeps its previous value.
                foreach (var item in listContacts)
                {
                    if (item.companyName.Equals(name))
                    {
                        uuid = item.caregiverId;
                    }
                }
                await GetAvailableList();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace },
                    {"Exception Message ", ex.Message },
                    {"Exception Class ", "Availability_List/frame_Tapped" }
                });
            }
        }
        public async void AddAvailable_Clicked(object sender,EventArgs es)
        {
            try
            {
                // Passes the current uuid, which is still empty if no agency has been tapped yet.
                await Navigation.PushAsync(new Availability(uuid));
            }
            catch(Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace },
                    {"Exception Message ", ex.Message },
                    {"Exception Class ", "Availability_List/AddAvailable_Clicked" }
                });
            }
        }
        private async Task GetAvailableList()
        {
            try
            {
                indicatorLayout.IsVisible = true;
                actIndicator.IsVisible = true;
                // Clears the old day frames before the request, so a reload never duplicates rows.
                // After a failure the area stays empty or shows only the not-found label.
                stackUI.Children.Clear();
                using (HttpClient cl = new HttpClient())
                {
                    var json = "application/json";

                    JObject reqData = new JObject();
                    reqData.Add("jwtToken", Settings.SessionId);
                    reqData.Add("caregiverUUID",uuid );
                    var reqJSON = WithoutToken(reqData);
                    var response = await cl.PostAsync(Constants.baseUrl + Constants.getAvailabilityData, new StringContent(reqData.ToString(), Encoding.UTF8, json));
                    // Non-success statuses do not throw on this path. A 500 and a 404 both show
                    // the not-found label; any other failing status leaves stackUI empty.
                    if(response.IsSuccessStatusCode)
                    {
                        response.EnsureSuccessStatusCode();
                        var jsonToStr = await response.Content.ReadAsStringAsync();
                        var jsonRes = JsonConvert.DeserializeObject<Response_GetAvailability>(jsonToStr);
                        Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                        {
                            {"Response Code ",jsonRes.responseCode  },
                            {"Response Message ",jsonRes.responseMessage },
                            {"Response WS ",Constants.getAvailabilityData },
                            {"Response Json",jsonToStr },
                            {"Request Json",reqJSON }
                        });
                        // On "102" the static model list is rebuilt from scratch. Any other code
                        // leaves stackUI empty and the models as they were.
                        if (jsonRes.responseCode.Equals("102"))
                        {
                            availability_Models.Clear();
                            // Builds one frame per day entry. A day with no Timing still gets a
                            // frame with its name and a trash icon.
                            foreach (var item in jsonRes.dataList)
                            {
                                var frame = new Frame() { HasShadow = false };
                                frame.BorderColor = Color.FromHex("#393f4d");
                                // The day name stored here is what deleteSchedule reads to remove
                                // every model for that day.
                                frame.ClassId = item.Days;
                                frame.BackgroundColor = Color.White;
                                var grid = new Grid();
                                frame.Content = grid;
                                var layout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                                // The day layout sits in column 0 and the trash icon in column 1.
                                // Their definitions are added further down, and the grid applies
                                // them when it lays out.
                                grid.Children.Add(layout, 0, 0);

                                var label = new Label()
                                {
                                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                    FontAttributes = FontAttributes.Bold
                                };
                                label.TextColor = Color.Black;
                                label.Text = item.Days;
                                layout.Children.Add(label);

                                if (item.Timing != null)
                                {
                                    foreach (var value in item.Timing)
                                    {
                                        var formattedString = new FormattedString();
                                        var availability_Model = new Availability_Model();
                                        availability_Model.day = item.Days;
                                        // DateTime.Parse uses the current culture and throws on
                                        // text it cannot read. That jumps to the catch, leaving
                                        // the remaining days unrendered and the model list partly
                                        // filled. Each Timing entry becomes one model and one
                                        // label; for example, StartTime "09:00" and EndTime
                                        // "17:30" display as "09:00 AM" and "05:30 PM" under an
                                        // en-US culture.
                                        availability_Model.startTime = DateTime.Parse(value.StartTime);
                                        availability_Model.endTime = DateTime.Parse(value.EndTime);
                                        availability_Models.Add(availability_Model);
                                        Label label1 = new Label();
                                        formattedString.Spans.Add(new Span { Text = AppResources.time_from, ForegroundColor = Color.Black, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
                                        formattedString.Spans.Add(new Span { Text = DateTime.Parse(value.StartTime).ToString("hh:mm tt"), ForegroundColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
                                        formattedString.Spans.Add(new Span { Text = AppResources.time_to, ForegroundColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold });
                                        formattedString.Spans.Add(new Span { Text = DateTime.Parse(value.EndTime).ToString("hh:mm tt"), ForegroundColor = Color.Black, FontSize= Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
                                        label1.FormattedText = formattedString;
                                        layout.Children.Add(label1);
                                    }
                                }
                                // StyleId carries the server dayId to deleteDay_Clicked, so it is
                                // what ties a row to the record being deleted.
                                Image trashImage = new Image { Source = "trash.png", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End, HeightRequest = 30, WidthRequest = 30, StyleId = item.dayId };
                                // Android gets a 100-unit icon in a fixed 50-unit column; other
                                // platforms get a 30-unit icon in an Auto-sized column. Both give
                                // the text a single star row and column.
                                if (Device.RuntimePlatform == "Android")
                                {
                                    trashImage.HeightRequest = 100;
                                    trashImage.WidthRequest = 100;
                                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                                }
                                else
                                {
                                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                                }
                                var tapGestRec = new TapGestureRecognizer();
                                // Every icon shares one handler, which finds its own row from the
                                // sender.
                                tapGestRec.Tapped += deleteDay_Clicked;
                                trashImage.GestureRecognizers.Add(tapGestRec);
                                grid.Children.Add(trashImage, 1, 0);
                                stackUI.Children.Add(frame);
                            }
                        }
                    }
                    else
                    {
                        // A 500 and a 404 produce the same label.
                        if(response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                        {
                            Label label_availability_not_found = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold };
                            label_availability_not_found.TextColor = Color.Black;
                            label_availability_not_found.Text = AppResources.availability_notFound;
                            stackUI.Children.Add(label_availability_not_found);
                        }
                        if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                        {
                            Label label_availability_not_found = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold };
                            label_availability_not_found.TextColor = Color.Black;
                            label_availability_not_found.Text = AppResources.availability_notFound;
                            stackUI.Children.Add(label_availability_not_found);
                        }
                    }
                    // Only reached when no exception occurs; the catch below hides the spinner on
                    // its own.
                    indicatorLayout.IsVisible = false;
                    actIndicator.IsVisible = false;
                }
            }
            catch(Exception ex)
            {
                indicatorLayout.IsVisible = false;
                actIndicator.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace },
                    {"Exception Message ", ex.Message },
                    {"Exception Class ", "Availability_List" },
                    {"Function ", "GetAvailableList" }
                });
            }
        }
        public async void deleteDay_Clicked(object sender, EventArgs e)
        {
            try
            {
                // These casts depend on the tree built in GetAvailableList: an Image inside a Grid
                // inside a Frame. Any other structure throws InvalidCastException, which is caught
                // and logged.
                var image = (Image)sender;
                var Parent = (Grid)image.Parent;
                var parentFrame = (Frame)Parent.Parent;
                var day = image.StyleId;
                // Stored before the confirmation dialog, so the id is already set when
                // deleteSchedule runs.
                strDayId = day;
                // DisplayAlert returns true only for the accept button (alert_ok). Cancelling
                // leaves the row and the models untouched.
                if (await DisplayAlert(AppResources.alert_alert, AppResources.alert_availability_deleteConfirm, AppResources.alert_ok, AppResources.btn_Cancel))
                {
                    await deleteSchedule(parentFrame);
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace },
                    {"Exception Message ", ex.Message },
                    {"Exception Class ", "Availability_List/deleteDay_Clicked" },
                    {"Line No","300" }
                });
            }
        }
        public async Task deleteSchedule(Frame frame1)
        {
            indicatorLayout.IsVisible = true;
            actIndicator.IsVisible = true;
            try
            {
                using (HttpClient cl = new HttpClient())
                {
                    var json = "application/json";

                    JObject reqData = new JObject();
                    reqData.Add("jwtToken", Settings.SessionId);
                    reqData.Add("caregiverUUID", uuid);
                    reqData.Add("daysId", strDayId);
                    // This serializes the whole request, token included, as the posted body;
                    // WithoutToken is applied separately for the analytics copy.
                    var reqJSON = JsonConvert.SerializeObject(reqData);
                    var response = await cl.PostAsync(Constants.baseUrl + Constants.deleteAvailabilityData, new StringContent(reqJSON, Encoding.UTF8, json));
                    // A non-success status shows no message here. The spinner is simply hidden
                    // below.
                    if (response.IsSuccessStatusCode)
                    {
                        response.EnsureSuccessStatusCode();
                        var jsonToStr = await response.Content.ReadAsStringAsync();
                        var jsonRes = JsonConvert.DeserializeObject<Response_DeleteAvailability>(jsonToStr);
                        var responseCode = jsonRes.ResponseCode;
                        Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                        {
                            {"Response Code ",jsonRes.ResponseCode  },
                            {"Response Message ",jsonRes.ResponseMessage },
                            {"Response WS ",Constants.deleteAvailabilityData },
                            {"Response Json ",Constants.deleteAvailabilityData },
                            {"Request Json ",WithoutToken(reqData) }
                        });

                        // Any code other than "102" shows the failure alert and keeps the row on
                        // screen.
                        if (responseCode.Equals("102"))
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_availability_deleteSuccess, AppResources.alert_ok);
                            // The frame's parent is stackUI. The row is removed locally instead of
                            // reloading the whole list from the server.
                            var stack = (StackLayout)frame1.Parent;
                            var day = frame1.ClassId;
                            // Removes every model whose day matches the frame's ClassId, that is,
                            // all time ranges of that day, which matches the single frame being
                            // removed.
                            availability_Models.RemoveAll(arg => arg.day.Equals(day));
                            stack.Children.Remove(frame1);
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_error, AppResources.alert_availability_deleteFailed, AppResources.alert_ok);
                        }
                    }
                    indicatorLayout.IsVisible = false;
                    actIndicator.IsVisible = false;
                }
            }
            catch (Exception e)
            {
                indicatorLayout.IsVisible = false;
                actIndicator.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", e.StackTrace },
                    {"Exception Message ", e.Message },
                    {"Exception Function ", "Availability_List/deleteSchedule" }
                });
            }
        }
        public void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replaces the whole navigation stack with a new home page in a fresh
                // NavigationPage, so Back cannot return to this page.
                Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace },
                    {"Exception Message ", ex.Message },
                    {"Exception Class ", "Availability_List/OnClick" },
                    {"Line No","236" }
                });
            }
        }
    }
}
