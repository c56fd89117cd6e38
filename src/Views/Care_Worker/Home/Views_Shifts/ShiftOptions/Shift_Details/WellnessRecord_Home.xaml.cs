/*
 * Builds the wellness hub page for one shift, identified by its position in the static
 * Shift_Summaries.shiftDetails_List. The constructor reads that entry and the static
 * Options_Screen.isFacilityShift flag to decide which sections show. For facility shifts it also
 * draws a client header (photo, name and time range) into the clientDetails grid. Each tap handler
 * pushes a record page and passes the same index, so every form works on the same shift entry.
 * Failures are sent to Segment under the user's phone number instead of being thrown.
 */
using System;
using Xamarin.Forms;
using Garsania.LocalDB;
using Garsania.Models.OtherModels;
using Segment.Model;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class WellnessRecord_Home : ContentPage
    {
        /// <summary>
        /// Index into Shift_Summaries.shiftDetails_List. It is handed unchanged to every page this
        /// one opens. It stays 0 when the parameterless constructor is used.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Helper that creates the preformatted labels used in the facility header.
        /// </summary>
        AddElements addElements = new AddElements();
        public WellnessRecord_Home()
        {
            InitializeComponent();
        }
        /// <summary>
        /// All shift-dependent setup happens here. The list entry at indexValue must exist, or the
        /// first lookup throws and the outer catch handles it.
        /// </summary>
        public WellnessRecord_Home(int indexValue)
        {
            addElements = new AddElements();
            this.indexValue = indexValue;
            InitializeComponent();

            // Any exception in this setup is tracked, and the catch also hides the overlay and
            // indicator so the page is not left blocked.
            try
            {
                // The goals and skin-integrity frames appear only when the shift entry has
                // nowCompFlag set.
                if (Shift_Summaries.shiftDetails_List[indexValue].nowCompFlag)
                {
                    fmGoals.IsVisible = true;
                    fmSkin.IsVisible = true;
                }
                else
                {
                    fmGoals.IsVisible = false;
                    fmSkin.IsVisible = false;
                }

                if (Options_Screen.isFacilityShift)
                {
                    // Two auto-sized columns and one auto-sized row. Column 0 later holds the
                    // photo frame and column 1 the name and time stack, both in row 0.
                    clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Auto) });
                    clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                    clientDetails.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    //Views that are shown if it is a facility shift
                    //To hide the clock out view
                    stackClockOut.IsVisible = false;
                    //Display time period of shift request
                    Label time = addElements.addLabelsShifts($"From {DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt")} To {DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt")}");
                    // The label text comes from the shift's start and end strings parsed with
                    // DateTime.Parse. For example, 14:05 and 16:30 give "From 02:05 PM To 04:30
                    // PM". An unparseable string throws to the outer catch, which leaves the
                    // header unbuilt.
                    time.TextColor = Color.Black;
                    time.FontSize = 15;
                    //Display name of client
                    Label clientNameValue = addElements.addLabelsShifts(Shift_Summaries.shiftDetails_List[indexValue].careClientName);
                    clientNameValue.FontAttributes = FontAttributes.Bold;
                    clientNameValue.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    // This fixed size of 20 replaces the Medium named size assigned on the line
                    // above.
                    clientNameValue.FontSize = 20;
                    //Display image of client
                    string UrlValue = "";
                    // A blank or whitespace image URL falls back to the bundled placeholder image
                    // name.
                    if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl))
                    {
                        UrlValue = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
                    }
                    else
                        UrlValue = "sample_User.png";

                    ImageSource imgSource = "sample_User.png";
                    try
                    {
                        // new Uri needs an absolute URI. The bare placeholder name, or any
                        // malformed URL, throws here, and the catch switches to the local
                        // placeholder image instead.
                        imgSource = ImageSource.FromUri(new Uri(UrlValue));
                    }
                    catch (Exception)
                    {
                        imgSource = "sample_User.png";
                    }

                    // A 100x100 frame with corner radius 50, clipped to its bounds, displays the
                    // photo as a circle.
                    Frame imgFrame = new Frame { CornerRadius = 50 };
                    imgFrame.HeightRequest = 100;
                    imgFrame.WidthRequest = 100;
                    imgFrame.HorizontalOptions = LayoutOptions.Center;
                    imgFrame.Padding = 0;
                    imgFrame.IsClippedToBounds = true;

                    imgFrame.Content = new Image { Source = imgSource, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

                    StackLayout stackLayout2 = new StackLayout();

                    StackLayout stackDetails = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
                    // Empty horizontal stack placed under the time label.
                    StackLayout stackV2 = new StackLayout { Orientation = StackOrientation.Horizontal };

                    stackDetails.Children.Add(clientNameValue);
                    stackDetails.Children.Add(time);

                    stackDetails.Children.Add(stackV2);

                    // Grid.Children.Add(view, left, top): the details go in column 1, the photo in
                    // column 0, both in row 0.
                    clientDetails.Children.Add(stackDetails, 1, 0);
                    clientDetails.Children.Add(imgFrame, 0, 0);
                    //Display the diff views inside the grid
                    clientDetails.IsVisible = true;
                    // The generic background image is hidden once the client header is shown.
                    bg_Image.IsVisible = false;
                }
                else
                {
                    // On non-facility shifts the stackParentClck view is hidden.
                    stackParentClck.IsVisible = false;
                }

                // The loading overlay and indicator are removed only after all setup succeeds. The
                // catch below does the same on failure.
                overlay.IsVisible = false;
                indicatorLayout.IsVisible = false;

            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;
                indicatorLayout.IsVisible = false;
                // The stack trace and message are tracked under the phone number from Settings,
                // tagged with "Wellness_Main".
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Wellness_Main" } });
            }
        }
        //Handle tap on pain
        void OnClickPain(object sender, EventArgs args)
        {
            try
            {
                // PushAsync is not awaited. Only exceptions thrown synchronously, such as from the
                // Pain constructor, reach this catch.
                Navigation.PushAsync(new Wellness.Pain(indexValue));
            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "Wellness_Main" } });
            }
        }
        /// <summary>
        /// Opens the mood record page for the same shift index.
        /// </summary>
        void OnClickMood(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Wellness.Record_Mood(indexValue));
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Wellness_Main" } });
            }

        }
        //Handle record activity tap
        void OnClickActivity(object sender, EventArgs args)
        {
            try
            {
                // Opens the activity record page for the same shift index.
                Navigation.PushAsync(new Wellness.Record_Activity(indexValue));
            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "Wellness_Main" } });
            }
        }
        //Handle record sleep click
        void OnClickSleep(object sender, EventArgs e)
        {
            try
            {
                // Opens the sleep record page for the same shift index.
                Navigation.PushAsync(new Wellness.Record_Sleep(indexValue));
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Wellness_Main" } });
            }

        }
        //Handle the Record nutrition tap
        void OnClickNutrition(object sender, EventArgs ex)
        {
            try
            {
                // Any exception here is discarded without being tracked, unlike the other
                // handlers.
                Navigation.PushAsync(new Wellness.Nutritions_Home(indexValue));
            }
            catch (Exception)
            {

            }

        }
        //Handle Hydration 
        void OnClickHydration(object sender, EventArgs es)
        {
            try
            {
                // As with nutrition, a failure opening the water page is discarded silently.
                Navigation.PushAsync(new Wellness.Record_Water(indexValue));
            }
            catch (Exception)
            {

            }

        }
        //Handle clock out tap
        void ClockoutClicked(object sender, EventArgs eventArgs)
        {
            try
            {
                // Facility shifts pass both Options_Screen.fac_shiftId and the index to
                // OtherComments. Other shifts pass only the index.
                if (Options_Screen.isFacilityShift)
                {
                    Navigation.PushAsync(new OtherComments(Options_Screen.fac_shiftId, indexValue));
                }
                else
                {
                    Navigation.PushAsync(new OtherComments(indexValue));
                }
            }
            catch (Exception ed)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ed.StackTrace }, { "Exception Message ", ed.Message }, { "Exception Class ", "Wellness_Main" } });
                var d = ed.GetBaseException();
            }
        }
        //Nav to Notifications
        void OnNotificationClick(object sender, EventArgs e)
        {
            try
            {
                // Opens the notifications page, which takes no shift index.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ed)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ed.StackTrace }, { "Exception Message ", ed.Message }, { "Exception Class ", "Mood_Form" } });
            }

        }
        void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replaces the application's root page with a new NavigationPage around Home_Page.
                // This drops the whole current navigation stack rather than pushing onto it.
                Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ed)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ed.StackTrace }, { "Exception Message ", ed.Message }, { "Exception Class ", "Wellness_Main" } });
            }

        }
        //Handle client observation tap
        void Handle_ClientObservation_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // Opens the client observations page. Its tracking tag below also names the
                // handler.
                Navigation.PushAsync(new Wellness.Client_Observations(indexValue));
            }
            catch (Exception ed)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ed.StackTrace }, { "Exception Message ", ed.Message }, { "Exception Class ", "Wellness_Main/Handle_ClientObservation_Tapped" } });
            }
        }
        /// <summary>
        /// Opens the bowel movement record page for the same shift index.
        /// </summary>
        void Handle_Bowel_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Wellness.Client_BowelMovement(indexValue));
            }
            catch (Exception ed)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ed.StackTrace }, { "Exception Message ", ed.Message }, { "Exception Class ", "Wellness_Main/Handle_Bowel_Tapped" } });
            }
        }
        /// <summary>
        /// Opens the skin integrity form. Its frame is visible only when nowCompFlag was set in the
        /// constructor.
        /// </summary>
        void OnClickSkinIntegrity(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Wellness.SkinIntegrityForm(indexValue));
            }
            catch (Exception ed)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ed.StackTrace }, { "Exception Message ", ed.Message }, { "Exception Class ", "Wellness_Main/OnClickSkinIntegrity" } });
            }
        }

        /// <summary>
        /// Opens the goals view, which is reachable only when the goals frame was shown for
        /// nowCompFlag.
        /// </summary>
        void Goals_Clicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new GoalsView(indexValue));
            }
            catch (Exception ed)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ed.StackTrace }, { "Exception Message ", ed.Message }, { "Exception Class ", "Wellness_Main/Goals_Clicked" } });
            }
        }

        /// <summary>
        /// Opens the client behaviour page for the same shift index.
        /// </summary>
        void Behaviour_Clicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Wellness.ClientBehavior(indexValue));
            }
            catch (Exception ed)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ed.StackTrace }, { "Exception Message ", ed.Message }, { "Exception Class ", "Wellness_Main/Behaviour_Clicked" } });
            }
        }
    }
}
