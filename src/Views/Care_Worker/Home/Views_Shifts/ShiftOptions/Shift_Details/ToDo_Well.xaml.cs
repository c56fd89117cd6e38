using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.OtherModels;
using Garsania.Models.RequestJSON;
using Garsania.Resources;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Care_Worker.Home.Views_Shifts;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details;
using Newtonsoft.Json;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToDo_Well : ContentPage
    {
        /// <summary>
        /// Loads the XAML, wires the save button and sets the back title, but builds no header or
        /// reason list, and indexValue stays 0.
        /// </summary>
        public ToDo_Well()
        {
            InitializeComponent();
            // btnSaveTask is a field created in code further down; C# runs field initializers
            // before any constructor body, so the button already exists when this handler is
            // attached.
            btnSaveTask.Clicked += btnTaskSave_Clicked;
            NavigationPage.SetBackButtonTitle(this, "Back");
        }

        /// <summary>
        /// Position of the shift in Shift_Summaries.shiftDetails_List, used for the header and
        /// passed on to OtherComments at clock-out.
        /// </summary>
        private int indexValue;
        Action action;
        AddElements addElements = new AddElements();
        List<String> listInst = new List<string>();
        /// <summary>
        /// strReason holds the text of the checked reason and is empty when none is checked;
        /// noClicked is the ClassId of the last "No" button; strStatus becomes "no" once a reason
        /// is confirmed.
        /// </summary>
        String strStatus = "", strReason = "", noClicked = "";
        List<String> doneActivityName = new List<string>();
        List<String> doneActivityStatus = new List<string>();
        Button btnNoClicked, btnYesClicked;
        String btnId = "";
        /// <summary>
        /// Texts for the reason radio group; the list is cleared and refilled before each rebuild
        /// so that the facility-only reason is not added twice.
        /// </summary>
        List<string> strRadioList = new List<string>();
        List<GetActivityTaskList> selectedTaskList = new List<GetActivityTaskList>();
        /// <summary>
        /// Set to true once a "not done" reason has been submitted.
        /// </summary>
        bool isSaved = false;
        List<string> PRN_Tasks = new List<string>();
        List<string> PRN_TasksQueID = new List<string>();
        /// <summary>
        /// Builds the header for the shift at indexValue and the reason radio group; a failure at
        /// any step stops the remaining setup and is only reported to Segment.
        /// </summary>
        public ToDo_Well(int indexValue)
        {
            NavigationPage.SetHasBackButton(this, true);
            NavigationPage.SetBackButtonTitle(this, "Back");
            // InitializeComponent creates clientDetails, stackClockOut, bg_Image and
            // stackRadioNew, so it has to run before the code below uses them.
            InitializeComponent();
            btnSaveTask.Clicked += btnTaskSave_Clicked;
            this.indexValue = indexValue;
            try
            {

                // Facility shift: the clock-out area is hidden and the text column is centred;
                // apart from that, the header matches the non-facility branch.
                if (Options_Screen.isFacilityShift == true)
                {
                    // Two auto-width columns and one auto row; the photo goes in column 0 and the
                    // name/time stack in column 1.
                    clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Auto) });
                    clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                    clientDetails.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    stackClockOut.IsVisible = false;
                    // Times are shown in 12-hour form; for example, start "14:05" and end "16:30"
                    // give " From 02:05 PM To 04:30 PM", and an unparsable time throws into the
                    // outer catch.
                    var detailOfShift = new Label { Text = " From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt") };
                    detailOfShift.TextColor = Color.Black;
                    detailOfShift.FontSize = 15;
                    var nameOfclient = new Label { Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                    nameOfclient.FontSize = 20;
                    string s = "";
                    // A blank image URL falls back to the name of the bundled placeholder file.
                    if (!(String.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl)))
                    {
                        s = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
                    }
                    else
                    {
                        s = "sample_User.png";
                    }
                    ImageSource imgeSource = "sample_User.png";
                    // new Uri needs an absolute URI, so both the placeholder name and a malformed
                    // URL throw here, and the catch shows the local placeholder file instead.
                    try
                    {
                        imgeSource = ImageSource.FromUri(new Uri(s));
                    }
                    catch (Exception s1)
                    {
                        imgeSource = "sample_User.png";
                    }
                    // A round 100x100 photo: the corner radius is half the size and the frame
                    // clips its content.
                    var imgView = new Frame { HeightRequest = 100, WidthRequest = 100, HorizontalOptions = LayoutOptions.Center, CornerRadius = 50, Padding = 0, IsClippedToBounds = true, BackgroundColor = Color.White, Content = new Image { Source = imgeSource, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center } };
                    var detail = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, Children = { nameOfclient, detailOfShift, new StackLayout { Orientation = StackOrientation.Horizontal } } };
                    clientDetails.Children.Add(detail, 1, 0);
                    clientDetails.Children.Add(imgView, 0, 0);
                    clientDetails.IsVisible = true;
                    bg_Image.IsVisible = false;

                }
                // Non-facility shift: the same header, but the clock-out area stays visible and
                // the text stack fills the remaining width.
                if (Options_Screen.isFacilityShift == false)
                {
                    clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Auto) });
                    clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                    clientDetails.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    var detailOfShift = new Label { Text = " From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt") };
                    detailOfShift.TextColor = Color.Black;
                    detailOfShift.FontSize = 15;
                    var nameOfclient = new Label { Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                    nameOfclient.FontSize = 20;
                    string s = "";
                    if (!(String.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl)))
                    {
                        s = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
                    }
                    else
                    {
                        s = "sample_User.png";
                    }
                    ImageSource imgeSource = "sample_User.png";
                    try
                    {
                        imgeSource = ImageSource.FromUri(new Uri(s));
                    }
                    catch (Exception e)
                    {
                        imgeSource = "sample_User.png";
                    }
                    var imgView = new Frame { HeightRequest = 100, WidthRequest = 100, HorizontalOptions = LayoutOptions.Center, CornerRadius = 50, Padding = 0, IsClippedToBounds = true, BackgroundColor = Color.White, Content = new Image { Source = imgeSource, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center } };
                    // FillAndExpand here, where the facility branch uses CenterAndExpand, is the
                    // only difference in layout between the two headers.
                    var detail = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { nameOfclient, detailOfShift, new StackLayout { Orientation = StackOrientation.Horizontal } } };
                    clientDetails.Children.Add(detail, 1, 0);
                    clientDetails.Children.Add(imgView, 0, 0);
                    clientDetails.IsVisible = true;
                    bg_Image.IsVisible = false;
                }
                // Local database manager, kept in the dbOffline field.
                dbOffline = DBConnection.DefaultManager;

                // When the page has toolbar items, the stored badge count is shown in red on the
                // second item, ToolbarItems[1].
                if (this.ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }

                // A single recognizer is shared by every reason row; TappedRadio_Tapped uses the
                // sender to tell which row was tapped.
                tappedRadio = new TapGestureRecognizer();
                tappedRadio.Tapped += TappedRadio_Tapped;

                // Only facility shifts offer the extra "Client cancel facility shift" reason,
                // which is listed first.
                if (Options_Screen.isFacilityShift == true)
                {
                    strRadioList.Add("Client cancel facility shift");
                }
                strRadioList.Add("Client refused");
                strRadioList.Add("Done prior to shift started");
                strRadioList.Add("Family assisted with task");
                strRadioList.Add("Medical emergency");
                strRadioList.Add("Needed supplies to perform task");
                strRadioList.Add("No opportunity to assist ");
                strRadioList.Add("No transportation available");
                strRadioList.Add("Not due today");

                // createRadioGroup turns each reason into a row in a Grid and attaches tappedRadio
                // to the rows.
                Grid grid_Radio = addElements.createRadioGroup(strRadioList, tappedRadio, "");
                grid_Radio.Margin = 5;
                stackRadioNew.Children.Add(grid_Radio);


            }
            catch (Exception e)
            {
                // Exceptions are tracked as a Segment "Exception" event keyed by the stored mobile
                // phone number, with the stack trace, the message and this class name.
                Segment.Client client = Analytics.Client;
                string id = Settings.MobilePhone;
                string text = "Exception";
                Segment.Model.Properties properties = new Segment.Model.Properties();
                properties.Add("Exception ", e.StackTrace);
                properties.Add("Exception Message ", e.Message);
                properties.Add("Exception Class ", "ToDo_Well");
                client.Track(id, text, properties);

            }

        }


        /// <summary>
        /// Adds nothing and leaves back navigation to the base page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {

            return base.OnBackButtonPressed();
        }

        DBConnection dbOffline;
        #region Tasks and Sub_Task
        List<StackLayout> taskStack = new List<StackLayout>();
        List<string> existingSub = new List<string>();
        StackLayout parentTaskStack = new StackLayout { Padding = 10 };
        /// <summary>
        /// The save button is created in code with the localized Save text; both constructors
        /// attach btnTaskSave_Clicked to it.
        /// </summary>
        Button btnSaveTask = new Button { Text = AppResources.btn_Save, VerticalOptions = LayoutOptions.EndAndExpand, Padding = 10, Margin = 10, BackgroundColor = Color.FromHex("#393f4d"), TextColor = Color.White };

        /// <summary>
        /// Handler for a task's "No" button: it remembers the button and its ClassId, then shows
        /// the overlay with the reason picker.
        /// </summary>
        private void btnCancel(object sender, EventArgs e)
        {
            try
            {
                btnNoClicked = (Button)sender;
                var button = (Button)sender;
                noClicked = button.ClassId;
                btnId = button.ClassId;
                overlay.IsVisible = true;
            }
            catch (Exception ex)
            {
                Segment.Client client = Analytics.Client;
                string id = Settings.MobilePhone;
                string text = "Exception";
                Segment.Model.Properties properties = new Segment.Model.Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "ToDo_Well");
                client.Track(id, text, properties);

            }
        }

        /// <summary>
        /// Opens the notifications page on top of the current navigation stack.
        /// </summary>
        private void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception exception)
            {
                Segment.Client client = Analytics.Client;
                string id = Settings.MobilePhone;
                string text = "Exception";
                Segment.Model.Properties properties = new Segment.Model.Properties();
                properties.Add("Exception ", exception.StackTrace);
                properties.Add("Exception Message ", exception.Message);
                properties.Add("Exception Class ", "ToDo_Well");
                client.Track(id, text, properties);

            }
        }

        TapGestureRecognizer tappedRadio;
        /// <summary>
        /// Radio behaviour for the reason rows: each row is a StackLayout holding an Image at index
        /// 0 and a Label at index 1, inside a Grid.
        /// </summary>
        private void TappedRadio_Tapped(object sender, EventArgs e)
        {
            try
            {
                StackLayout radio_StackLayout = (StackLayout)sender;
                var stack_parent = (Grid)radio_StackLayout.Parent;
                var position = stack_parent.Children.IndexOf(radio_StackLayout);
                Image image_radio = (Image)radio_StackLayout.Children[0];
                Label label_radio_Name = (Label)radio_StackLayout.Children[1];
                // The reason is recorded before the checked state is looked at, so tapping an
                // unchecked row selects its text straight away.
                strReason = label_radio_Name.Text.ToString();

                // A file image source turns into "File: " followed by its file name, so this test
                // matches only a row already showing checked_radio.png; tapping that row unchecks
                // it and clears the reason.
                if (image_radio.Source.ToString().Equals("File: checked_radio.png"))
                {
                    image_radio.Source = "radio_unchecked.png";
                    strReason = string.Empty;
                }
                else
                {
                    // Checks only the tapped row and unchecks every other row, which assumes every
                    // child of the grid is a row built the same way.
                    for (int i = 0; i < stack_parent.Children.Count; i++)
                    {
                        Image image_radio_1 = (Image)((StackLayout)stack_parent.Children[i]).Children[0];
                        if (i == position)
                        {
                            image_radio_1.Source = "checked_radio.png";
                        }
                        else
                        {
                            image_radio_1.Source = "radio_unchecked.png";
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                Segment.Client client = Analytics.Client;
                string id = Settings.MobilePhone;
                string text = "Exception";
                Segment.Model.Properties properties = new Segment.Model.Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "ToDo_Well");
                client.Track(id, text, properties);

            }
        }


        /// <summary>
        /// Clock-out opens the comments page: facility shifts pass Options_Screen.fac_shiftId
        /// together with the index, and other shifts pass only the index.
        /// </summary>
        void ClockoutClicked(object sender, EventArgs eventArgs)
        {

            try
            {

                if (Options_Screen.isFacilityShift)
                {
                    Navigation.PushAsync(new OtherComments(Options_Screen.fac_shiftId, indexValue));
                }
                else
                {
                    Navigation.PushAsync(new OtherComments(indexValue));
                }
            }
            catch (Exception ee)
            {
                ee.GetBaseException();
                Segment.Client client = Analytics.Client;
                string id = Settings.MobilePhone;
                string text = "Exception";
                Segment.Model.Properties properties = new Segment.Model.Properties();
                properties.Add("Exception ", ee.StackTrace);
                properties.Add("Exception Message ", ee.Message);
                properties.Add("Exception Class ", "ToDo_Well");
                client.Track(id, text, properties);

            }


        }

        void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replacing MainPage with a new NavigationPage drops the whole back stack and
                // starts again at Home_Page.
                Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ex)
            {
                Segment.Client client = Analytics.Client;
                string id = Settings.MobilePhone;
                string text = "Exception";
                Segment.Model.Properties properties = new Segment.Model.Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "ToDo_Well");
                client.Track(id, text, properties);

            }
        }


        async void OnOKButtonClicked(object sender, EventArgs args)
        {
            try
            {
                Button btn = (Button)sender;
                var btnContext = btn.BindingContext;
                Grid gridTaskReason;
                // Walks up from the OK button two levels, then takes child 0 as the stack that
                // holds the reason grid at index 1; a change to this layout breaks the casts.
                StackLayout parentStackTitle = (StackLayout)((StackLayout)btn.Parent).Parent;
                StackLayout stackP3 = (StackLayout)parentStackTitle.Children[0];
                gridTaskReason = (Grid)stackP3.Children[1];
                strStatus = "no";
                // Without a reason, an alert is shown and the overlay stays open, so nothing is
                // saved.
                if (String.IsNullOrWhiteSpace(strReason))
                {

                    await DisplayAlert(AppResources.alert_alert, AppResources.alert_todowell_reasonError, AppResources.alert_ok);
                    overlay.IsVisible = true;
                    return;
                }
                // Awaited so that the overlay is hidden and isSaved is set only after the task
                // update has finished.
                await ToDo_Well_DoTask(btnNoClicked, noClicked);
                overlay.IsVisible = false;
                isSaved = true;

                // Builds the reason list again in the same order as the constructor, with the
                // facility entry first when that applies.
                strRadioList.Clear();
                if (Options_Screen.isFacilityShift == true)
                {
                    strRadioList.Add("Client cancel facility shift");
                }
                strRadioList.Add("Client refused");
                strRadioList.Add("Done prior to shift started");
                strRadioList.Add("Family assisted with task");
                strRadioList.Add("Medical emergency");
                strRadioList.Add("Needed supplies to perform task");
                strRadioList.Add("No opportunity to assist ");
                strRadioList.Add("No transportation available");
                strRadioList.Add("Not due today");

                // Removes the old reason grid so that no checked row is carried over to the next
                // task.
                stackP3.Children.RemoveAt(1);
               
                Grid grid_Radio = addElements.createRadioGroup(strRadioList, tappedRadio, "");
                // The new grid gets an extra auto-height row that the constructor's grid does not
                // have.
                grid_Radio.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                grid_Radio.Margin = 5;
                // The new grid is appended at the end, so it is back at index 1 only if stackP3
                // had exactly two children.
                stackP3.Children.Add(grid_Radio);

            }
            catch (Exception ex)
            {
                Segment.Client client = Analytics.Client;
                string id = Settings.MobilePhone;
                string text = "Exception";
                Segment.Model.Properties properties = new Segment.Model.Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "ToDo_Well");
                client.Track(id, text, properties);

            }

        }
        #endregion
    }
}
