/*
 * Builds the option screen for one shift, reading everything from the shared
 * Shift_Summaries.shiftDetails_List entry picked by the index given to a constructor. Each indexed
 * constructor greys out the vitals tile when the shift's isVitalReceive is exactly "no". It then
 * builds a client header (round photo, name, time range and a notes button) in the clientDetails
 * grid. The one-argument constructor builds the header only for non-facility shifts and the
 * two-argument one only for facility shifts, reading the static Options_Screen.isFacilityShift
 * flag. For facility shifts, EditNotes_Clicked opens an inline notes editor and loads saved notes,
 * and FacNotes_Save_Clicked writes them, each going to the web service when online and to the
 * local database otherwise. The remaining handlers push detail pages with the same index, and most
 * failures are reported as Segment "Exception" events rather than shown.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Resources;
using Garsania.Utils;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeWellness : ContentPage
	{
		/// <summary>
		/// Position of this shift in Shift_Summaries.shiftDetails_List. The constructors index the
		/// list with it directly and every detail page receives it, so it must be in range for the
		/// list as it is at construction time.
		/// </summary>
		int indexValue;
        /// <summary>
        /// Local database manager, assigned only by the indexed constructors; the parameterless
        /// constructor leaves it null.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// Facility shift id, left empty unless the two-argument constructor sets it. It is sent as
        /// facilityShiftId on save and handed to ShiftNotesView and ClientPastShiftDetails.
        /// </summary>
        string facShiftId = "";
        /// <summary>
        /// Only loads the XAML layout: no shift is bound, no header is built and no badge is set.
        /// </summary>
        public HomeWellness()
		{
            NavigationPage.SetBackButtonTitle(this, "Back");
            InitializeComponent();
        }

        /// <summary>
        /// Entry point for non-facility shifts: the client header with the photo and a notes button
        /// is built only when Options_Screen.isFacilityShift is false.
        /// </summary>
        public HomeWellness(int indexValue)
        {
            NavigationPage.SetBackButtonTitle(this, "Back");
            InitializeComponent();
            this.indexValue = indexValue;

            try
            {
                dbOffline = DBConnection.DefaultManager;

                // A null or blank value keeps vitals enabled, and the comparison is exact and
                // case-sensitive, so "no" disables the tile while "No" or "false" leave it
                // enabled.
                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isVitalReceive) && Shift_Summaries.shiftDetails_List[indexValue].isVitalReceive.Equals("no"))
                {
                    vital_image.Source = "vitals_disable_well.png";
                    vital_label.TextColor = Color.WhiteSmoke;
                    // The three named controls are disabled together with the greyed image, so no
                    // part of the tile stays enabled.
                    f1.IsEnabled = false;
                    vital_image.IsEnabled = false;
                    stackf1.IsEnabled = false;
                }

                // The header is built inside the outer try, so any failure below leaves
                // clientDetails hidden and bg_Image showing as the XAML set them.
                if (!Options_Screen.isFacilityShift)
                {

                    // Column 0 (2*) takes two thirds of the width and holds the photo frame;
                    // column 1 (1*) holds the text stack. The definitions are added at run time,
                    // so the XAML grid is expected to start without them.
                    clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                    clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    clientDetails.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });


                    // Only the colour changes here; the label keeps its XAML text, unlike the
                    // facility path, which replaces it.
                    clockOut_label.TextColor = Color.FromHex("#393f4d");

                    // DateTime.Parse uses the current culture and "hh:mm tt" gives 12-hour time,
                    // so a start of "14:30" shows as "02:30 PM". An unparsable time throws
                    // FormatException, which the outer catch reports.
                    var from_To_label = new Label { Text = " From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt"), };
                    from_To_label.TextColor = Color.Black;
                    from_To_label.FontSize = 15;
                    var name_label = new Label { Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName };
                    name_label.FontAttributes = FontAttributes.Bold;
                    name_label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    // Overrides the named size set on the line above, so the name is always drawn
                    // at size 20.
                    name_label.FontSize = 20;

                    // A blank URL falls back to the asset name. That name is not an absolute URI,
                    // so new Uri throws below and the catch keeps the local placeholder image.
                    var imgUrl = "";
                    if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl))
                    {
                        imgUrl = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
                    }
                    else
                    {
                        imgUrl = "sample_User.png";
                    }

                    ImageSource source = "sample_User.png";
                    try
                    {
                        // Any URL that System.Uri rejects as not absolute, such as "photo.jpg",
                        // ends in the catch and the placeholder; a well-formed URL is loaded
                        // remotely.
                        source = ImageSource.FromUri(new Uri(imgUrl));
                    }
                    catch (Exception)
                    {
                        source = "sample_User.png";
                    }
                    // A corner radius of half the 100-unit size, with clipping on, draws the photo
                    // as a circle.
                    Frame imgFrame = new Frame { CornerRadius = 50, HeightRequest = 100, WidthRequest = 100, HorizontalOptions = LayoutOptions.Center, Padding = 0, IsClippedToBounds = true };
                    var imgProfilePic = new Image { Source = source, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                    imgFrame.Content = imgProfilePic;

                    var clientStackLayout = new StackLayout();

                    StackLayout layout = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand };
                    StackLayout layout1 = new StackLayout() { Orientation = StackOrientation.Horizontal };

                    layout.Children.Add(name_label);
                    layout.Children.Add(from_To_label);
                    layout.Children.Add(layout1);

                    // nowCompFlag picks both the caption and the handler: a progress-notes button
                    // opening NowCompShiftNotes, or a comments button opening ShiftNotesView.
                    if (Shift_Summaries.shiftDetails_List[indexValue].nowCompFlag)
                    {
                        var button12 = new Button { Text = AppResources.headingProgressNotes, BackgroundColor = Color.FromHex("#393f4d"), TextColor = Color.White, HeightRequest = 40, FontSize = 15 };
                        layout.Children.Add(button12);
                        button12.Clicked += Shift_notesNowComp_Clicked;
                    }
                    else
                    {
                        var button12 = new Button { Text = AppResources.entry_PlGComments, BackgroundColor = Color.FromHex("#393f4d"), TextColor = Color.White, HeightRequest = 40, FontSize = 15 };
                        layout.Children.Add(button12);
                        button12.Clicked += Shift_notes_Clicked;
                    }

                    // Grid.Children.Add(view, left, top) places the text stack in column 1 and the
                    // photo in column 0, both in row 0.
                    clientDetails.Children.Add(layout, 1, 0);
                    clientDetails.Children.Add(imgFrame, 0, 0);

                    // Reached only if every step above succeeded, so the header and the hidden
                    // background image switch together.
                    clientDetails.IsVisible = true;
                    bg_Image.IsVisible = false;
                }
                // The badge is attached to the second toolbar item, so this needs at least two
                // items. With only one, the indexer throws and the catch reports it. The count
                // comes from the static Settings.badgeCount.
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().
                            SetBadge(this, ToolbarItems[1],
                            Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);

                }

            }
            catch (Exception e)
            {
                // Exceptions are reported as a Segment track event under the phone number, with
                // stack trace, message and a class tag. The page is still shown, possibly only
                // partly set up.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "Home_Wellness" } });
            }
        }
        /// <summary>
        /// Wired only from the non-facility header. The facility flag is read again at click time,
        /// so if it has changed since construction the facility id (possibly empty) is passed on.
        /// </summary>
        void Shift_notes_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (Options_Screen.isFacilityShift)
                {
                    // PushAsync is not awaited, so this try only catches exceptions thrown
                    // synchronously, such as from the target page's constructor. The other
                    // navigation handlers below work the same way.
                    Navigation.PushAsync(new Shift_Details.ShiftNotesView(indexValue, facShiftId));
                }
                else
                {
                    Navigation.PushAsync(new Shift_Details.ShiftNotesView(indexValue));
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Home_Wellness/Shift_notes_Clicked" } });
            }
        }
        /// <summary>
        /// Used when the shift's nowCompFlag is set; opens the progress notes page for the same
        /// list entry.
        /// </summary>
        void Shift_notesNowComp_Clicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Shift_Details.NowCompShiftNotes(indexValue));

            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Home_Wellness/Shift_notes_Clicked" } });
            }
        }

        /// <summary>
        /// Entry point for facility shifts. It stores facShiftId before the try, so the id is kept
        /// even if building the header fails.
        /// </summary>
        public HomeWellness(string facShiftId, int indexValue)
        {
            NavigationPage.SetBackButtonTitle(this, "Back");
            InitializeComponent();
            this.facShiftId = facShiftId;
            this.indexValue = indexValue;

            try
            {
                dbOffline = DBConnection.DefaultManager;

                NavigationPage.SetBackButtonTitle(this, "Back");
                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isVitalReceive) && Shift_Summaries.shiftDetails_List[indexValue].isVitalReceive.Equals("no"))
                {
                    vital_image.Source = "vitals_disable_well.png";
                    vital_label.TextColor = Color.WhiteSmoke;
                    f1.IsEnabled = false;
                    vital_image.IsEnabled = false;
                    stackf1.IsEnabled = false;
                }

                // For facility shifts the clock-out entry becomes a past-shift link only when
                // lastShiftTaskViewFlag is set, and is hidden otherwise. ClockoutClicked matches
                // the exact text "Past Shift Info", so both strings must change together.
                if (Options_Screen.isFacilityShift)
                {
                    if (Shift_Summaries.shiftDetails_List[indexValue].lastShiftTaskViewFlag)
                    {
                        clockOut_label.Text = "Past Shift Info";
                        clockOut_label.TextColor = Color.Black;
                        stackClockOut.IsVisible = true;
                        imgClockOut.Source = "pastshift.png";
                    }
                    else
                    {
                        stackClockOut.IsVisible = false;
                    }
                }

                // Same header as the non-facility constructor, but the time prefix comes from
                // resources, and the single button opens the inline notes editor instead of
                // pushing a page.
                if (Options_Screen.isFacilityShift)
                {

                    clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                    clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    clientDetails.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });


                    var from_To_label = new Label { Text = AppResources.time_from + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt"), };
                    from_To_label.TextColor = Color.Black;
                    from_To_label.FontSize = 15;
                    var name_label = new Label { Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName };
                    name_label.FontAttributes = FontAttributes.Bold;
                    name_label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    name_label.FontSize = 20;

                    var imgUrl = "";
                    if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl))
                    {
                        imgUrl = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
                    }
                    else
                    {
                        imgUrl = "sample_User.png";
                    }

                    ImageSource source = "sample_User.png";
                    try
                    {
                        source = ImageSource.FromUri(new Uri(imgUrl));
                    }
                    catch (Exception)
                    {
                        source = "sample_User.png";
                    }
                    Frame imgFrame = new Frame { CornerRadius = 50, HeightRequest = 100, WidthRequest = 100, HorizontalOptions = LayoutOptions.Center, Padding = 0, IsClippedToBounds = true };
                    var imgProfilePic = new Image { Source = source, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                    imgFrame.Content = imgProfilePic;

                    var clientStackLayout = new StackLayout();

                    StackLayout layout = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand };
                    StackLayout layout1 = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    // This button opens the overlay editor through EditNotes_Clicked; saving
                    // happens later through FacNotes_Save_Clicked.
                    var button12 = new Button { Text = AppResources.btn_addNotes, BackgroundColor = Color.FromHex("#393f4d"), TextColor = Color.White, WidthRequest = 50, HeightRequest = 40, FontSize = 15 };
                    button12.Clicked += EditNotes_Clicked;


                    layout.Children.Add(name_label);
                    layout.Children.Add(from_To_label);
                    layout.Children.Add(layout1);
                    layout.Children.Add(button12);


                    clientDetails.Children.Add(layout, 1, 0);
                    clientDetails.Children.Add(imgFrame, 0, 0);

                    clientDetails.IsVisible = true;
                    bg_Image.IsVisible = false;
                }
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().
                            SetBadge(this, ToolbarItems[1],
                            Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);

                }

            }
            catch (Exception e)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "Home_Wellness" } });
            }
        }

        /// <summary>
        /// Shows the busy overlay and the editor first, then fills the editor with saved notes. Any
        /// exception is swallowed, so on failure the editor stays open with whatever text it
        /// already held, and the overlay is still hidden at the end.
        /// </summary>
        async void EditNotes_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            fac_notes_layout.IsVisible = true;
            // Awaited, so the load below starts only after the scroll animation finishes.
            await fac_notes_scroll.ScrollToAsync(0, 1, true);

            try
            {
                // Only full internet access uses the web service; any other NetworkAccess value,
                // including constrained or local-only, reads the local table.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        JObject json = new JObject();
                        json.Add("appointmentID", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        json.Add("loginUUID", Settings.EmployeUUID);
                        json.Add("jwtToken", Settings.SessionId);

                        // The token is masked on a deep copy, so analytics gets "***" while the
                        // request below still carries the real session id.
                        JObject logJson = (JObject)json.DeepClone();
                        logJson["jwtToken"] = "***";
                        string reqJSON = JsonConvert.SerializeObject(logJson);
                        // The HTTP status is not checked: the body is always deserialized, and a
                        // non-JSON or null body throws into the silent catch.
                        var response = await httpClient.PostAsync(Constants.baseUrl
                            + Constants.getClientNotes_Fac, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                        string responseResult = await response.Content.ReadAsStringAsync();
                        Json_Fac_Notes_Response jsonObject = JsonConvert.DeserializeObject<Json_Fac_Notes_Response>(responseResult);
                        // Logs the endpoint, the response code, the raw response and the masked
                        // request for every call that parsed.
                        Segment_Analytics.Segment_Webservice(Constants.getClientNotes_Fac, jsonObject.responseCode, responseResult, reqJSON);

                        // Only "102" loads text. Each non-blank note overwrites the last, so rows
                        // "a", "", "b" leave "b"; if there are no rows or all are blank, the
                        // earlier text stays.
                        if (jsonObject.responseCode.Equals("102"))
                        {
                            foreach (Json_Fac_Notes_Model row in jsonObject.dataList)
                            {
                                if (!string.IsNullOrWhiteSpace(row.notes))
                                {
                                    fac_notes_text.Text = row.notes;
                                }
                            }
                        }

                    }
                }
                else
                {
                    // Offline reads rows for the same appointment id from the local table, using
                    // the same rule that the last non-blank note wins.
                    var data = await dbOffline.Get_Clients_Fac_Notes(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    foreach (Fac_Client_Notes_Table row in data)
                    {
                        if (!string.IsNullOrWhiteSpace(row.Notes))
                        {
                            fac_notes_text.Text = row.Notes;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Runs after success and after a swallowed exception alike, so the overlay never stays
            // up.
            fac_notes_text.Focus();
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Only hides the editor. The typed text is kept and shown again on the next open unless a
        /// later load finds a non-blank note.
        /// </summary>
        private void FacNotes_Cancel_Clicked(object sender, EventArgs e)
        {
            fac_notes_layout.IsVisible = false;
            fac_notes_text.Unfocus();
        }

        /// <summary>
        /// Closes the editor before showing the overlay. Blank or whitespace text skips saving with
        /// no alert. Online saves post the notes with appointment, login, token and facility shift
        /// id; offline saves write the same fields, without the token, to the local table and
        /// always report success.
        /// </summary>
        private async void FacNotes_Save_Clicked(object sender, EventArgs e)
        {
            fac_notes_layout.IsVisible = false;
            fac_notes_text.Unfocus();

            overlay.IsVisible = true;
            if (!string.IsNullOrWhiteSpace(fac_notes_text.Text))
            {
                try
                {
                    if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                    {
                        using (HttpClient httpClient = new HttpClient())
                        {
                            JObject json = new JObject();
                            json.Add("appointmentID", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                            json.Add("loginUUID", Settings.EmployeUUID);
                            json.Add("jwtToken", Settings.SessionId);
                            json.Add("notes", fac_notes_text.Text);
                            json.Add("facilityShiftId", facShiftId);

                            JObject logJson = (JObject)json.DeepClone();
                            logJson["jwtToken"] = "***";
                            string reqJSON = JsonConvert.SerializeObject(logJson);
                            var response = await httpClient.PostAsync(Constants.baseUrl
                                + Constants.addClientNotes_Fac, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                            string responseResult = await response.Content.ReadAsStringAsync();
                            Json_Fac_Notes_Response jsonObject = JsonConvert.DeserializeObject<Json_Fac_Notes_Response>(responseResult);
                            Segment_Analytics.Segment_Webservice(Constants.addClientNotes_Fac, jsonObject.responseCode, responseResult, reqJSON);

                            // "102" shows the success text. "104" shows the error text under the
                            // plain message title. Any other code shows it under the error title,
                            // for example "500" gives alert_error with saveError.
                            if (jsonObject.responseCode.Equals("102"))
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_homewellness_saveSuccess, AppResources.alert_ok);
                            }
                            else if (jsonObject.responseCode.Equals("104"))
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_homewellness_saveError, AppResources.alert_ok);
                            }
                            else
                            {
                                await DisplayAlert(AppResources.alert_error, AppResources.alert_homewellness_saveError, AppResources.alert_ok);
                            }
                        }
                    }
                    else
                    {
                        // The offline row carries the facility shift id, so a later save can send
                        // it with the note.
                        Fac_Client_Notes_Table fac_Notes_Table = new Fac_Client_Notes_Table()
                        {
                            AppointmentID = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                            LoginUUID = Settings.EmployeUUID,
                            Notes = fac_notes_text.Text,
                            FacilityShiftId = facShiftId
                        };

                        await dbOffline.Add_Fac_Notes(fac_Notes_Table);
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_homewellness_saveSuccess, AppResources.alert_ok);
                    }


                }
                catch (Exception)
                {
                    // Covers network, parsing and database failures; a null deserialized body also
                    // lands here because responseCode is read on it.
                    await DisplayAlert(AppResources.alert_error, AppResources.alert_homewellness_saveError, AppResources.alert_ok);
                }
            }

            // This runs after success, after a blank note and after a failed save alike.
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Response shape shared by the get and add endpoints. Json.NET matches these property
        /// names to the JSON keys, and only responseCode and dataList are read.
        /// </summary>
        public class Json_Fac_Notes_Response
        {
            public string responseCode { get; set; }
            public string responseMessage { get; set; }
            public Json_Fac_Notes_Model[] dataList { get; set; }
        }
        /// <summary>
        /// One row of dataList; only the notes text is used, when loading the editor.
        /// </summary>
        public class Json_Fac_Notes_Model
        {
            public string notes { get; set; }
        }

        /// <summary>
        /// Expects the tapped StackLayout's second child to be a Label; any other layout throws a
        /// cast or index exception that the catch reports. Facility shifts navigate only when that
        /// label reads "Past Shift Info", while non-facility shifts always open OtherComments.
        /// </summary>
        private void ClockoutClicked(Object sender, EventArgs eventArgs)
        {
            try
            {
                var label = (Label)((StackLayout)sender).Children[1];

                if (Options_Screen.isFacilityShift)
                {
                    if (label.Text.Equals("Past Shift Info"))
                    {
                        Navigation.PushAsync(new ClientPastShiftDetails(facShiftId, indexValue));
                    }
                }
                else
                {
                    Navigation.PushAsync(new OtherComments(indexValue));
                }
            }
            catch (Exception e)
            {
                e.GetBaseException();
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "Home_Wellness" } });
            }
        }

        void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replaces the whole navigation stack with a fresh one rooted at Home_Page, using
                // the app's dark bar colour, so Back cannot return to this page.
                Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Home_Wellness" } });
            }
        }
        void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {
                // Pushed onto this page's stack, so Back returns here.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Home_Wellness" } });
            }

        }


        void VitalsClicked(Object sender, EventArgs args)
        {
            try
            {
                // Passes the same indexValue, so the vitals page reads the same list entry; the
                // tile's controls are disabled in the constructors when the shift has
                // isVitalReceive set to "no".
                Navigation.PushAsync(new Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Vitals_Wellness(indexValue));
            }
            catch (Exception ex)
            {
                ex.GetBaseException();
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Home_Wellness" } });
            }

        }

        void CarePlanClicked(Object sender, EventArgs args)
        {
            try
            {
                // Opens the care plan for the same list entry.
                Navigation.PushAsync(new Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.PlanofCare(indexValue));
            }
            catch (Exception ex)
            {
                ex.GetBaseException();
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Home_Wellness" } });
            }

        }

        void WellnessClicked(Object sender, EventArgs args)
        {
            try
            {
                // Opens the wellness record for the same list entry.
                Navigation.PushAsync(new Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.WellnessRecord_Home(indexValue));
            }
            catch (Exception ex)
            {
                ex.GetBaseException();
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Home_Wellness" } });
            }

        }

        void MedicationClicked(Object sender, EventArgs args)
        {
            try
            {
                // Opens the medication form for the same list entry.
                Navigation.PushAsync(new Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Medication_Form(indexValue));
            }
            catch (Exception ex)
            {
                ex.GetBaseException();
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Home_Wellness" } });
            }

        }

        void EmergencyClicked(Object sender, EventArgs args)
        {
            try
            {
                // Opens the alerts page for the same list entry.
                Navigation.PushAsync(new Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Alerts_Home(indexValue));
            }
            catch (Exception ex)
            {
                ex.GetBaseException();
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Home_Wellness" } });
            }
        }

        void ToDoClicked(Object sender, EventArgs args)
        {
            try
            {
                // Opens the to-do list for the same list entry; failures are reported the same way
                // as the other handlers.
                Navigation.PushAsync(new Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.ToDo_Well(indexValue));
            }
            catch (Exception ex)
            {
                ex.GetBaseException();
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Home_Wellness" } });
            }
        }
    }
}
