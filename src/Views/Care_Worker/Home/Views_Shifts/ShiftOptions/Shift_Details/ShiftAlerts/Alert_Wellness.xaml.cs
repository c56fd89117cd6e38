/*
 * Shows and saves a form of eight yes-or-no shift alerts, each with optional notes, plus general
 * notes, for one shift in Shift_Summaries.shiftDetails_List. The index constructor builds every
 * control in code: a header with the client's name, shift times and photo, a grid where each
 * switch reveals its own notes entry, and a save button. It then starts getProfile, which fills
 * the form from the getClientsShiftAlerts endpoint when online or from the local database
 * otherwise. ReadyBtn_Clicked posts the switched-on alerts to addClientsShiftAlerts when online,
 * or stores an Alerts_Table row offline, and exceptions are logged to Segment analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Resources;
using Garsania.Utils;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.ShiftAlerts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Alert_Wellness : ContentPage
    {
        /// <summary>
        /// Index into Shift_Summaries.shiftDetails_List for the shift this page shows. It is
        /// static, so opening another Alert_Wellness overwrites it for every instance; saves and
        /// OtherComments navigation use the per-page shiftIndex instead.
        /// </summary>
        public static int indexValue;

        /// <summary>
        /// Set once by the index constructor and left at 0 by the parameterless one;
        /// ReadyBtn_Clicked and ClockoutClicked use it to index Shift_Summaries.shiftDetails_List.
        /// </summary>
        int shiftIndex;
        /// <summary>
        /// Local database handle that getProfile reads alerts from and ReadyBtn_Clicked writes
        /// alerts to whenever the device has no internet access.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// The index constructor replaces this recognizer with a fresh one before wiring
        /// ClockoutClicked to it, and only the non-facility header attaches it to a view.
        /// </summary>
        TapGestureRecognizer clockOutTap = new TapGestureRecognizer();

        /// <summary>
        /// Notes entries: entryBox holds general notes, and each of the others belongs to one
        /// switch by role, not by number: entryInjury to switch1, entryHospital to switch2,
        /// entryCondition to switch3, entryAssist to switch4, entryCombative to switch5, entryWoken
        /// to switch6, entryRequire to switch7 and entryIsHosp to switch8.
        /// </summary>
        Entry entryBox, entryInjury, entryHospital, entryCondition,
            entryAssist, entryCombative, entryWoken, entryRequire, entryIsHosp;
        /// <summary>
        /// labelN sits in the same grid row as switchN, so the numbering does not follow screen
        /// order: label5 and switch5 head the form and label6 and switch6 close it.
        /// </summary>
        Label label1, label2, label3, label4, label5, label6, label7, label8;
        /// <summary>
        /// A switch that is on sends or stores the value yes for its alert; a switch that is off
        /// leaves its key out of the request and its field null on the offline row, so no explicit
        /// no is ever recorded.
        /// </summary>
        Switch switch1, switch2, switch3, switch4, switch5, switch6, switch7, switch8;

        /// <summary>
        /// Runs InitializeComponent and takes the database handle but builds none of the controls
        /// made in code, so in an instance made this way the switch and entry fields stay null and
        /// shiftIndex stays 0.
        /// </summary>
        public Alert_Wellness()
        {
            try
            {
                InitializeComponent();
                dbOffline = DBConnection.DefaultManager;
            }
            catch (Exception ex)
            {
                // Each catch in this class reports the stack trace, the message and a class/method
                // tag under the event name Exception, keyed by the MobilePhone setting; this one
                // shows nothing to the user.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Alert_Wellness/Alert_Wellness" } });
            }
        }
        /// <summary>
        /// Builds the whole form for the shift at index. The header, the framed alert grid and the
        /// save row are appended to parent in that order, and getProfile runs last because it
        /// writes into the switches and entries created before it. An exception at any step, such
        /// as an index past the end of the list or an unparseable shift time, is logged and leaves
        /// the page built only up to that step.
        /// </summary>
        public Alert_Wellness(int index)
        {
            clockOutTap = new TapGestureRecognizer();
            try
            {
                // On iOS this sets the text of the back button shown on pages pushed from this
                // one.
                NavigationPage.SetBackButtonTitle(this, "Back");
                InitializeComponent();
                dbOffline = DBConnection.DefaultManager;
                // indexValue is set before anything reads the list, because both header branches
                // and getProfile index the list with it rather than with shiftIndex.
                indexValue = index;
                shiftIndex = index;
                // ClockoutClicked is attached here, before the non-facility branch adds this
                // recognizer to the clock-out row.
                clockOutTap.Tapped += ClockoutClicked;

                // Header container; as the first child added to parent it sits above the alert
                // frame and the save row.
                StackLayout stackLayout = new StackLayout();
                this.parent.Children.Add(stackLayout);

                // Banner image; whichever header branch runs hides it again at its end, so it
                // stays visible only if that branch throws before finishing.
                Image stackImage = new Image()
                {
                    Source = "hospital_well.png",
                    HeightRequest = 170,
                    WidthRequest = 100,
                    Aspect = Aspect.Fill
                };
                stackLayout.Children.Add(stackImage);

                // Facility shifts get a compact header with a 60-unit avatar and no clock-out row;
                // the branch below adds a clock-out row and a 100-unit avatar. The two conditions
                // test the same flag with opposite results, so exactly one branch runs.
                if (Options_Screen.isFacilityShift)
                {
                    // Two-column header grid: column 0 takes two of three star parts and holds the
                    // avatar, column 1 takes one part and holds the name and times. It stays
                    // hidden until its children are in place.
                    Grid btn = new Grid()
                    {
                        Margin = new Thickness(20, 20, 20, 0),
                        IsVisible = false
                    };

                    stackLayout.Children.Add(btn);
                    btn.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                    btn.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    btn.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                    // DateTime.Parse uses the current culture and throws on an unparseable string,
                    // which ends construction through the outer catch. The hh:mm tt format gives a
                    // 12-hour time, so a start of 14:05 shows as 02:05 PM in an English culture.
                    Label lbl_startEnd = new Label { Text = " From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt")
                        + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt") };
                    lbl_startEnd.TextColor = Color.Black;
                    lbl_startEnd.FontSize = 15;

                    Label lbl_name = new Label { Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName };
                    lbl_name.FontAttributes = FontAttributes.Bold;
                    lbl_name.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                    lbl_name.FontSize = 20;

                    // A null, empty or whitespace imgUrl falls back to the bundled placeholder
                    // file name.
                    string imgUrl = "";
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
                        // new Uri accepts only an absolute URI. The placeholder name
                        // sample_User.png is not one, so it throws UriFormatException and the
                        // catch uses the local file instead; a malformed server URL takes the same
                        // path.
                        source = ImageSource.FromUri(new Uri(imgUrl));
                    }
                    catch (Exception)
                    {
                        source = "sample_User.png";
                    }

                    var image = new Image { Source = source };
                    image.HorizontalOptions = LayoutOptions.Center;
                    image.VerticalOptions = LayoutOptions.Center;

                    // A CornerRadius of 30 is half the 60-unit size, so with IsClippedToBounds the
                    // photo is cropped to a circle.
                    var border = new Frame
                    {
                        CornerRadius = 30,
                        HeightRequest = 60,
                        WidthRequest = 60,
                        HorizontalOptions = LayoutOptions.Center,
                        Padding = 0,
                        IsClippedToBounds = true,
                        BackgroundColor = Color.White,
                        Content = image
                    };

                    StackLayout insideGrid_stackLayout = new StackLayout();
                    StackLayout st = new StackLayout();
                    st.HorizontalOptions = LayoutOptions.CenterAndExpand;

                    StackLayout st_horiozntal = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    // Name first, then the shift times; st_horiozntal is added with no children.
                    st.Children.Add(lbl_name);
                    st.Children.Add(lbl_startEnd);
                    st.Children.Add(st_horiozntal);

                    // Grid.Children.Add takes the column before the row, so the text goes to
                    // column 1 and the avatar to column 0, both in row 0.
                    btn.Children.Add(st, 1, 0);
                    btn.Children.Add(border, 0, 0);
                    // The header is shown and the banner hidden only at the end of the branch, so
                    // an exception earlier in it leaves the banner in place and the header hidden.
                    btn.IsVisible = true;
                    stackImage.IsVisible = false;
                }
                // Non-facility shifts: the same header layout as the facility branch with a larger
                // avatar, plus a tappable clock-out row that opens OtherComments.
                if (!Options_Screen.isFacilityShift)
                {
                    Grid btn = new Grid()
                    {
                        Margin = new Thickness(20, 20, 20, 0),
                        IsVisible = false
                    };

                    stackLayout.Children.Add(btn);

                    // The recognizer sits on the row itself, so a tap on either the icon or the
                    // label below fires ClockoutClicked. The row is added to stackLayout after the
                    // header grid, so it appears beneath it.
                    StackLayout stackClock = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        Margin = new Thickness(0, 0, 5, 20),
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.EndAndExpand
                    };
                    //Image button that navs user to OtherComments screen
                    stackClock.GestureRecognizers.Add(clockOutTap);
                    stackLayout.Children.Add(stackClock);

                    Image imgBtn = new Image()
                    {
                        Source = "checkout_well.png",
                        WidthRequest = 30,
                        HeightRequest = 30
                    };
                    stackClock.Children.Add(imgBtn);
                    // Text and the other captions on this page come from AppResources, so they
                    // follow the app's localized resources.
                    Label btnText = new Label()
                    {
                        Text = AppResources.lbl_clockout,
                        FontAttributes = FontAttributes.Bold,
                        Margin = new Thickness(5, 0, 25, 0),
                        VerticalOptions = LayoutOptions.Center,
                        FontSize = 25,
                        TextColor = Color.FromHex("#393f4d")
                    };
                    stackClock.Children.Add(btnText);

                    btn.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                    btn.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    btn.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                    // Same time label as in the facility branch, with the same parsing rules and
                    // the same failure on an unparseable time.
                    Label lbl_startEnd = new Label { Text = " From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt")
                        + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt") };
                    lbl_startEnd.TextColor = Color.Black;
                    lbl_startEnd.FontSize = 15;

                    Label lbl_name = new Label { Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName };
                    lbl_name.FontAttributes = FontAttributes.Bold;
                    lbl_name.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                    lbl_name.FontSize = 20;

                    string imgUrl = "";
                    // Same placeholder fallback as in the facility branch; the Uri step below
                    // turns the placeholder name into the local image.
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

                    var image = new Image { Source = source };
                    image.HorizontalOptions = LayoutOptions.Center;
                    image.VerticalOptions = LayoutOptions.Center;

                    // A radius of 50 on a 100-unit frame gives the same circular crop at the
                    // larger size.
                    var border = new Frame
                    {
                        CornerRadius = 50,
                        HeightRequest = 100,
                        WidthRequest = 100,
                        HorizontalOptions = LayoutOptions.Center,
                        Padding = 0,
                        IsClippedToBounds = true,
                        BackgroundColor = Color.White,
                        Content = image
                    };

                    StackLayout insideGrid_stackLayout = new StackLayout();
                    StackLayout st = new StackLayout();
                    st.HorizontalOptions = LayoutOptions.CenterAndExpand;

                    StackLayout st_horiozntal = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    st.Children.Add(lbl_name);
                    st.Children.Add(lbl_startEnd);
                    st.Children.Add(st_horiozntal);

                    // As in the facility branch, the text goes to column 1 and the avatar to
                    // column 0.
                    btn.Children.Add(st, 1, 0);
                    btn.Children.Add(border, 0, 0);
                    btn.IsVisible = true;
                    stackImage.IsVisible = false;
                }

                // Alert grid: column 0 stretches for the question labels, column 1 is fixed at 50
                // units for the switches, and the notes entries span both columns.
                Grid grid = new Grid()
                {
                    Margin = new Thickness(10, 10, 10, 10),
                    VerticalOptions = LayoutOptions.Fill
                };

                // The framed grid is the second child of parent, so it sits below the header.
                this.parent.Children.Add(
                    new Frame()
                    {
                        Margin = 10,
                        Padding = 0,
                        BorderColor=Color.Black,
                        HasShadow=false,
                        Content = grid,
                        BackgroundColor = Color.White
                    });

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

                // Each star row takes an equal share of the grid's height.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                // The label numbers decide which switch each question pairs with, not where it
                // appears on screen.
                label1 = new Label() { Text = AppResources.lbl_ClientNoInjury };
                label1.TextColor = Color.Black;

                label2 = new Label() { Text = AppResources.lbl_ClientHospital };
                label2.TextColor = Color.Black;
                label3 = new Label() { Text = AppResources.lbl_ClientConditionChange };
                label3.TextColor = Color.Black;

                label4 = new Label() { Text = AppResources.lbl_CGInjuredAssist };
                label4.TextColor = Color.Black;
                label5 = new Label() { Text = AppResources.lbl_CGInjuredCombative };
                label5.TextColor = Color.Black;

                label6 = new Label() { Text = AppResources.lbl_WokenUp };
                label6.TextColor = Color.Black;
                label7 = new Label() { Text = AppResources.lbl_ReqSchedule };
                label7.TextColor = Color.Black;
                label8 = new Label() { Text = AppResources.lbl_ClientHospitalized };
                label8.TextColor = Color.Black;

                // General notes entry; it has no switch and is never hidden, and text in it is
                // enough on its own for an online save to be sent.
                entryBox = new Entry()
                {
                    Placeholder = AppResources.placeHolder_Whappen,
                    TextColor = Color.Black
                };
                // The alert notes entries start empty; their visibility is set in the grid block
                // below and afterwards by switcher_Toggled.
                entryInjury = new Entry { TextColor = Color.Black, BackgroundColor = Color.White };
                entryHospital = new Entry { TextColor = Color.Black, BackgroundColor = Color.White };
                entryCondition = new Entry { TextColor = Color.Black, BackgroundColor = Color.White };
                entryAssist = new Entry { BackgroundColor = Color.White, TextColor = Color.Black };
                entryCombative = new Entry { BackgroundColor = Color.White, TextColor = Color.Black };
                entryWoken = new Entry { BackgroundColor = Color.White, TextColor = Color.Black };
                entryRequire = new Entry { BackgroundColor = Color.White, TextColor = Color.Black };
                entryIsHosp = new Entry { BackgroundColor = Color.White, TextColor = Color.Black };

                //Add to the grid
                grid.Children.Add(label5, 0, 0);
                // Screen order is: injured by a combative client, injured while assisting, fell
                // without injury, fell and taken to hospital, is hospitalized, schedule change,
                // condition changed, woken up. Each question takes an even row and its notes entry
                // the odd row below it.
                grid.Children.Add(entryCombative, 0, 1);
                // Spanning both columns lets the notes entry run under the switch column as well.
                Grid.SetColumnSpan(entryCombative, 2);
                // Hidden until its switch is turned on; every alert entry below starts hidden the
                // same way.
                entryCombative.IsVisible = false;

                grid.Children.Add(label4, 0, 2);
                grid.Children.Add(entryAssist, 0, 3);
                Grid.SetColumnSpan(entryAssist, 2);
                entryAssist.IsVisible = false;

                grid.Children.Add(label1, 0, 4);
                grid.Children.Add(entryInjury, 0, 5);
                Grid.SetColumnSpan(entryInjury, 2);
                entryInjury.IsVisible = false;

                grid.Children.Add(label2, 0, 6);
                grid.Children.Add(entryHospital, 0, 7);
                Grid.SetColumnSpan(entryHospital, 2);
                entryHospital.IsVisible = false;

                grid.Children.Add(label8, 0, 8);
                grid.Children.Add(entryIsHosp, 0, 9);
                Grid.SetColumnSpan(entryIsHosp, 2);
                entryIsHosp.IsVisible = false;

                grid.Children.Add(label7, 0, 10);
                grid.Children.Add(entryRequire, 0, 11);
                Grid.SetColumnSpan(entryRequire, 2);
                entryRequire.IsVisible = false;

                grid.Children.Add(label3, 0, 12);
                grid.Children.Add(entryCondition, 0, 13);
                Grid.SetColumnSpan(entryCondition, 2);
                entryCondition.IsVisible = false;

                grid.Children.Add(label6, 0, 14);
                grid.Children.Add(entryWoken, 0, 15);
                Grid.SetColumnSpan(entryWoken, 2);
                entryWoken.IsVisible = false;

                // Row 16 holds the general notes entry, after the last alert pair in rows 14 and
                // 15.
                grid.Children.Add(entryBox, 0, 16);
                Grid.SetColumnSpan(entryBox, 2);

                //Switches
                switch1 = new Switch();
                switch2 = new Switch();
                switch3 = new Switch();
                switch4 = new Switch();
                switch5 = new Switch();
                switch6 = new Switch();
                switch7 = new Switch();
                switch8 = new Switch();

                // Each switch goes in column 1 of its label's row, so it sits beside its question:
                // switch5 at row 0 down to switch6 at row 14.
                grid.Children.Add(switch5, 1, 0);
                grid.Children.Add(switch4, 1, 2);
                grid.Children.Add(switch1, 1, 4);
                grid.Children.Add(switch2, 1, 6);
                grid.Children.Add(switch8, 1, 8);
                grid.Children.Add(switch7, 1, 10);
                grid.Children.Add(switch3, 1, 12);
                grid.Children.Add(switch6, 1, 14);

                // All eight switches share one handler, which recomputes the visibility of every
                // alert entry rather than only the one whose switch changed.
                switch1.Toggled += switcher_Toggled;
                switch2.Toggled += switcher_Toggled;
                switch3.Toggled += switcher_Toggled;
                switch4.Toggled += switcher_Toggled;
                switch5.Toggled += switcher_Toggled;
                switch6.Toggled += switcher_Toggled;
                switch7.Toggled += switcher_Toggled;
                switch8.Toggled += switcher_Toggled;

                //ready btn
                StackLayout btn_layout = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                // A vertical stack nested in a horizontal one; the EndAndExpand options push the
                // save row to the bottom of parent.
                StackLayout vertical_btn_layout = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.Fill
                };

                // The chained assignment gives both stacks a padding of 3.
                vertical_btn_layout.Padding = btn_layout.Padding = new Thickness(3);
                entryBox.HeightRequest = 40;

                btn_layout.Children.Add(vertical_btn_layout);
                this.parent.Children.Add(btn_layout);

                // Save button; its handler decides between the online request and the offline
                // insert.
                Button readyBtn = new Button()
                {

                    Text = AppResources.btn_Save,
                    TextColor = Color.White,
                    FontSize = 15,
                    FontAttributes = FontAttributes.Bold,
                    BackgroundColor = Color.FromHex("#393f4d")
                };
                vertical_btn_layout.Children.Add(readyBtn);
                readyBtn.Clicked += ReadyBtn_Clicked;
                readyBtn.HorizontalOptions = LayoutOptions.FillAndExpand;

                // getProfile is async void and not awaited: the constructor carries on once it
                // reaches its first await, and the switches and entries are filled later on the UI
                // context. It has to come after the controls above exist.
                getProfile();

                if (ToolbarItems.Count > 0)
                {
                    // The platform IToolbarItemBadgeService implementation draws the current badge
                    // count on the second toolbar item in red with white text.
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Alert_Wellness" } });
            }
        }

        /// <summary>
        /// Runs for every switch change, including changes made in code by getProfile. Each entry's
        /// visibility follows its switch, so turning a switch off hides its entry but keeps the
        /// typed text; ReadyBtn_Clicked then leaves that text out, because it reads notes only for
        /// switches that are on.
        /// </summary>
        private void switcher_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                // switch1 drives entryInjury; the remaining lines pair switch2 with entryHospital
                // and so on through switch8 with entryIsHosp.
                if (switch1.IsToggled) { entryInjury.IsVisible = true; } else { entryInjury.IsVisible = false; }
                if (switch2.IsToggled) { entryHospital.IsVisible = true; } else { entryHospital.IsVisible = false; }
                if (switch3.IsToggled) { entryCondition.IsVisible = true; } else { entryCondition.IsVisible = false; }
                if (switch4.IsToggled) { entryAssist.IsVisible = true; } else { entryAssist.IsVisible = false; }
                if (switch5.IsToggled) { entryCombative.IsVisible = true; } else { entryCombative.IsVisible = false; }
                if (switch6.IsToggled) { entryWoken.IsVisible = true; } else { entryWoken.IsVisible = false; }
                if (switch7.IsToggled) { entryRequire.IsVisible = true; } else { entryRequire.IsVisible = false; }
                if (switch8.IsToggled) { entryIsHosp.IsVisible = true; } else { entryIsHosp.IsVisible = false; }

            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Alert_Wellness/switcher_Toggled" } });
            }
        }
        /// <summary>
        /// Clock-out tap: pushes OtherComments for this page's shift. Facility shifts also pass
        /// Options_Screen.fac_shiftId, read at the moment of the tap.
        /// </summary>
        private void ClockoutClicked(object sender, EventArgs eventArgs)
        {
            try
            {
                if (Options_Screen.isFacilityShift)
                {
                    Navigation.PushAsync(new OtherComments(Options_Screen.fac_shiftId, shiftIndex));
                }
                else
                {
                    Navigation.PushAsync(new OtherComments(shiftIndex));
                }
            }
            catch (Exception ex)
            {
                ex.GetBaseException();
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Alert_Wellness/ClockoutClicked" } });
            }
        }
        /// <summary>
        /// Pushes Notification_Form onto the current navigation stack, so going back returns to
        /// this page.
        /// </summary>
        void OnCancel(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Alert_Wellness" } });
            }
        }
        /// <summary>
        /// Replaces MainPage with a new NavigationPage rooted at Home_Page, which drops the current
        /// navigation stack; the bar uses the same dark hex colour as the save button.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Alert_Wellness/OnClick" } });
            }
        }
        /// <summary>
        /// Fills the form with alerts already recorded for the shift at indexValue. Online it posts
        /// the appointment id and session token to getClientsShiftAlerts; offline it reads
        /// Alerts_Table rows from the local database. Both paths only turn switches on and set
        /// texts, so any control the data does not mention keeps its default. Errors are logged to
        /// Segment and not shown to the user.
        /// </summary>
        private async void getProfile()
        {
            try
            {

                //get full list via API
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // The loading indicator is turned on only for the network path; the lines
                    // after both branches turn it off.
                    indicatorLayout.IsVisible = true;
                    actIndicator2.IsVisible = true;
                    actIndicator2.IsRunning = true;

                    using (var cl = new HttpClient())
                    {
                        // The request body carries just the appointment id and the session token.
                        var clContent = "application/json";
                        JObject oJsonObject = new JObject();
                        oJsonObject.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        oJsonObject.Add("jwtToken", Settings.SessionId);

                        // The URL is Constants.baseUrl followed by the endpoint path, and
                        // StringContent labels the body as UTF-8 application/json.
                        HttpResponseMessage response = await cl.PostAsync(Constants.baseUrl +
                            Constants.getClientsShiftAlerts,

                            new StringContent(oJsonObject.ToString(), Encoding.UTF8, clContent));

                        // The clone without jwtToken is what gets logged, so the token is sent to
                        // the server but never passed to Segment_Webservice; the posted body is
                        // unaffected.
                        JObject logJsonObject = (JObject)oJsonObject.DeepClone();
                        logJsonObject.Remove("jwtToken");
                        string reqJSON = JsonConvert.SerializeObject(logJsonObject);

                        // A non-success HTTP status throws HttpRequestException here, which skips
                        // the form filling and goes to the outer catch.
                        response.EnsureSuccessStatusCode();

                        string content = await response.Content.ReadAsStringAsync();

                        // Newtonsoft matches JSON names to properties case-insensitively, so
                        // ResponseCode and dataList bind from the response whatever their casing.
                        JsonResponselogin jResponse = JsonConvert.DeserializeObject<JsonResponselogin>(content);

                        string ResponseCode = jResponse.ResponseCode;
                        // Segment_Webservice receives the endpoint, the response code, the raw
                        // response and the token-free request.
                        Segment_Analytics.Segment_Webservice(Constants.getClientsShiftAlerts, jResponse.ResponseCode, content, reqJSON);

                        // Only response code 102 fills the form; with any other code the response
                        // is logged and the form keeps its defaults.
                        if (jResponse.ResponseCode.Equals("102"))
                        {
                            try
                            {
                                // If the response has no dataList the property stays null and
                                // nothing is filled.
                                if (jResponse.dataList != null)
                                {
                                    // Each record is applied in turn. A switch that one record
                                    // turns on stays on, and later records overwrite notes text,
                                    // so with two records the last non-blank value for each notes
                                    // field wins.
                                    foreach (var dataObj in jResponse.dataList)
                                    {
                                        // Equals here is an ordinal, case-sensitive match, so Yes
                                        // or YES leaves the switch off. Setting IsToggled raises
                                        // Toggled, so switcher_Toggled shows entryInjury even when
                                        // no notes follow.
                                        if (dataObj.clientFellNoInjury != null && dataObj.clientFellNoInjury.Equals("yes"))
                                        {
                                            switch1.IsToggled = true;
                                            if (!string.IsNullOrWhiteSpace(dataObj.clientFellNoInjuryNotes))
                                            {
                                                entryInjury.IsVisible = true;
                                                entryInjury.Text = dataObj.clientFellNoInjuryNotes;
                                            }
                                        }
                                        // The other seven flags follow the same pattern: yes turns
                                        // the switch on, and non-blank notes go into its entry.
                                        if (dataObj.clientFellTakenToHospital != null && dataObj.clientFellTakenToHospital.Equals("yes"))
                                        {
                                            switch2.IsToggled = true;
                                            if (!string.IsNullOrWhiteSpace(dataObj.clientFellTakenToHospitalNotes))
                                            {
                                                entryHospital.IsVisible = true;
                                                entryHospital.Text = dataObj.clientFellTakenToHospitalNotes;
                                            }
                                        }
                                        if (dataObj.clientConditionHasChanged != null && dataObj.clientConditionHasChanged.Equals("yes"))
                                        {
                                            switch3.IsToggled = true;
                                            if (!string.IsNullOrWhiteSpace(dataObj.clientConditionHasChangedNotes))
                                            {
                                                entryCondition.IsVisible = true;
                                                entryCondition.Text = dataObj.clientConditionHasChangedNotes;
                                            }
                                        }
                                        if (dataObj.caregiverInjuredWhileAssesstigClient != null && dataObj.caregiverInjuredWhileAssesstigClient.Equals("yes"))
                                        {
                                            switch4.IsToggled = true;
                                            if (!string.IsNullOrWhiteSpace(dataObj.caregiverInjuredWhileAssesstigClientNotes))
                                            {
                                                entryAssist.IsVisible = true;
                                                entryAssist.Text = dataObj.caregiverInjuredWhileAssesstigClientNotes;
                                            }
                                        }
                                        if (dataObj.caregiverInjuredByCombativeClient != null && dataObj.caregiverInjuredByCombativeClient.Equals("yes"))
                                        {
                                            switch5.IsToggled = true;
                                            if (!string.IsNullOrWhiteSpace(dataObj.caregiverInjuredByCombativeClientNotes))
                                            {
                                                entryCombative.IsVisible = true;
                                                entryCombative.Text = dataObj.caregiverInjuredByCombativeClientNotes;
                                            }
                                        }
                                        if (dataObj.wokenUpToProvaideCare != null && dataObj.wokenUpToProvaideCare.Equals("yes"))
                                        {
                                            switch6.IsToggled = true;
                                            if (!string.IsNullOrWhiteSpace(dataObj.wokenUpToProvaideCareNotes))
                                            {
                                                entryWoken.IsVisible = true;
                                                entryWoken.Text = dataObj.wokenUpToProvaideCareNotes;
                                            }
                                        }
                                        if (dataObj.clientRequireScheduleChange != null && dataObj.clientRequireScheduleChange.Equals("yes"))
                                        {
                                            switch7.IsToggled = true;
                                            if (!string.IsNullOrWhiteSpace(dataObj.clientRequireScheduleChangeNotes))
                                            {
                                                entryRequire.IsVisible = true;
                                                entryRequire.Text = dataObj.clientRequireScheduleChangeNotes;
                                            }
                                        }
                                        if (dataObj.clientIsHospitalized != null && dataObj.clientIsHospitalized.Equals("yes"))
                                        {
                                            switch8.IsToggled = true;
                                            if (!string.IsNullOrWhiteSpace(dataObj.clientIsHospitalizedNotes))
                                            {
                                                entryIsHosp.IsVisible = true;
                                                entryIsHosp.Text = dataObj.clientIsHospitalizedNotes;
                                            }
                                        }
                                        // General notes are copied whenever they are not null,
                                        // unlike the alert notes, so an empty string clears
                                        // entryBox.
                                        if (dataObj.notes != null)
                                        {
                                            entryBox.Text = dataObj.notes;
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            { }
                        }

                    }
                }
                else
                {
                    // Offline rows are looked up by the same appointment id the online request
                    // uses.
                    var alerts = (await dbOffline.GetAlerts(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();

                    var alertsCount = alerts.Count;
                    // Same field-by-field mapping as the online loop, against Alerts_Table's
                    // PascalCase properties; rows that ReadyBtn_Clicked stores offline hold yes or
                    // null, so they load back here the same way.
                    foreach (Alerts_Table pp in alerts)
                    {
                        if (pp.ClientFellNoInjury != null && pp.ClientFellNoInjury.Equals("yes"))
                        {
                            switch1.IsToggled = true;
                            if (!string.IsNullOrWhiteSpace(pp.ClientFellNoInjuryNotes))
                            {
                                entryInjury.IsVisible = true;
                                entryInjury.Text = pp.ClientFellNoInjuryNotes;
                            }
                        }
                        if (pp.ClientFellTakenToHospital != null && pp.ClientFellTakenToHospital.Equals("yes"))
                        {
                            switch2.IsToggled = true;
                            if (!string.IsNullOrWhiteSpace(pp.ClientFellTakenToHospitalNotes))
                            {
                                entryHospital.IsVisible = true;
                                entryHospital.Text = pp.ClientFellTakenToHospitalNotes;
                            }
                        }
                        if (pp.ClientConditionHasChanged != null && pp.ClientConditionHasChanged.Equals("yes"))
                        {
                            switch3.IsToggled = true;
                            if (!string.IsNullOrWhiteSpace(pp.ClientConditionHasChangedNotes))
                            {
                                entryCondition.IsVisible = true;
                                entryCondition.Text = pp.ClientConditionHasChangedNotes;
                            }
                        }
                        if (pp.CaregiverInjuredWhileAssesstigClient != null && pp.CaregiverInjuredWhileAssesstigClient.Equals("yes"))
                        {
                            switch4.IsToggled = true;
                            if (!string.IsNullOrWhiteSpace(pp.CaregiverInjuredWhileAssesstigClientNotes))
                            {
                                entryAssist.IsVisible = true;
                                entryAssist.Text = pp.CaregiverInjuredWhileAssesstigClientNotes;
                            }
                        }
                        if (pp.CaregiverInjuredByCombativeClient != null && pp.CaregiverInjuredByCombativeClient.Equals("yes"))
                        {
                            switch5.IsToggled = true;
                            if (!string.IsNullOrWhiteSpace(pp.CaregiverInjuredByCombativeClientNotes))
                            {
                                entryCombative.IsVisible = true;
                                entryCombative.Text = pp.CaregiverInjuredByCombativeClientNotes;
                            }
                        }
                        if (pp.WokenUpToProvaideCare != null && pp.WokenUpToProvaideCare.Equals("yes"))
                        {
                            switch6.IsToggled = true;
                            if (!string.IsNullOrWhiteSpace(pp.WokenUpToProvaideCareNotes))
                            {
                                entryWoken.IsVisible = true;
                                entryWoken.Text = pp.WokenUpToProvaideCareNotes;
                            }
                        }
                        if (pp.ClientRequireScheduleChange != null && pp.ClientRequireScheduleChange.Equals("yes"))
                        {
                            switch7.IsToggled = true;
                            if (!string.IsNullOrWhiteSpace(pp.ClientRequireScheduleChangeNotes))
                            {
                                entryRequire.IsVisible = true;
                                entryRequire.Text = pp.ClientRequireScheduleChangeNotes;
                            }
                        }
                        if (pp.ClientIsHospitalized != null && pp.ClientIsHospitalized.Equals("yes"))
                        {
                            switch8.IsToggled = true;
                            if (!string.IsNullOrWhiteSpace(pp.ClientIsHospitalizedNotes))
                            {
                                entryIsHosp.IsVisible = true;
                                entryIsHosp.Text = pp.ClientIsHospitalizedNotes;
                            }
                        }
                        // ReadyBtn_Clicked stores an empty string rather than null when there were
                        // no general notes, so such a row clears entryBox.
                        if (pp.Notes != null)
                        {
                            entryBox.Text = pp.Notes;
                        }
                    }
                }

                // Hides the indicator once either path has finished filling the form.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Alert_Wellness" }, { "Exception WS", Constants.getClientsShiftAlerts } });
            }
        }
        /// <summary>
        /// Saves the form. Online it builds one JSON body and posts it to addClientsShiftAlerts
        /// only if at least one switch is on or general notes were typed, then shows success, the
        /// server's refusal or the nothing-to-save warning. Offline it always stores an
        /// Alerts_Table row and shows success.
        /// </summary>
        async void ReadyBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Turns true once the body would carry anything beyond the identifiers and the
                // token.
                bool goodsend = false;
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    indicatorLayout.IsVisible = true;
                    actIndicator2.IsVisible = true;
                    actIndicator2.IsRunning = true;
                    using (var cl = new HttpClient())
                    {
                        var clContent = "application/json";
                        JObject oJsonObject = new JObject();
                        // appointmentId and caregiverUUID come from the shift at this page's
                        // shiftIndex, which other pages cannot change.
                        oJsonObject.Add("appointmentId", Shift_Summaries.shiftDetails_List[shiftIndex].appointmentId);
                        oJsonObject.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[shiftIndex].caregiverUUID);
                        oJsonObject.Add("jwtToken", Settings.SessionId);

                        try
                        {
                            // Whitespace-only notes are neither sent nor counted toward goodsend.
                            if (!string.IsNullOrWhiteSpace(entryBox.Text))
                            {
                                oJsonObject.Add("notes", entryBox.Text);
                                goodsend = true;
                            }
                        }
                        catch (Exception)
                        {
                            entryBox.Text = "";
                        }

                        // Example: with only switch1 on and entryInjury holding slipped in
                        // hallway, the body has appointmentId, caregiverUUID, jwtToken,
                        // clientFellNoInjury yes and clientFellNoInjuryNotes slipped in hallway,
                        // and goodsend is true. A switch that is off adds nothing, even if its
                        // hidden entry still holds text.
                        if (switch1.IsToggled)
                        {
                            oJsonObject.Add("clientFellNoInjury", "yes");
                            goodsend = true;
                            // A blank entry drops only the notes key; the yes flag is still sent.
                            if (!string.IsNullOrWhiteSpace(entryInjury.Text))
                            {
                                oJsonObject.Add("clientFellNoInjuryNotes", entryInjury.Text);
                            }
                        }
                        // The remaining seven switches repeat the pattern with their own key and
                        // notes entry.
                        if (switch2.IsToggled)
                        {
                            oJsonObject.Add("clientFellTakenToHospital", "yes");
                            goodsend = true;
                            if (!string.IsNullOrWhiteSpace(entryHospital.Text))
                            {
                                oJsonObject.Add("clientFellTakenToHospitalNotes", entryHospital.Text);
                            }
                        }
                        if (switch3.IsToggled)
                        {
                            oJsonObject.Add("clientConditionHasChanged", "yes");
                            goodsend = true;
                            if (!string.IsNullOrWhiteSpace(entryCondition.Text))
                            {
                                oJsonObject.Add("clientConditionHasChangedNotes", entryCondition.Text);
                            }
                        }
                        if (switch4.IsToggled)
                        {
                            oJsonObject.Add("caregiverInjuredWhileAssesstigClient", "yes");
                            goodsend = true;
                            if (!string.IsNullOrWhiteSpace(entryAssist.Text))
                            {
                                oJsonObject.Add("caregiverInjuredWhileAssesstigClientNotes", entryAssist.Text);
                            }
                        }
                        if (switch5.IsToggled)
                        {
                            oJsonObject.Add("caregiverInjuredByCombativeClient", "yes");
                            goodsend = true;
                            if (!string.IsNullOrWhiteSpace(entryCombative.Text))
                            {
                                oJsonObject.Add("caregiverInjuredByCombativeClientNotes", entryCombative.Text);
                            }
                        }
                        if (switch6.IsToggled)
                        {
                            oJsonObject.Add("wokenUpToProvaideCare", "yes");
                            goodsend = true;
                            if (!string.IsNullOrWhiteSpace(entryWoken.Text))
                            {
                                oJsonObject.Add("wokenUpToProvaideCareNotes", entryWoken.Text);
                            }
                        }
                        if (switch7.IsToggled)
                        {
                            oJsonObject.Add("clientRequireScheduleChange", "yes");
                            goodsend = true;
                            if (!string.IsNullOrWhiteSpace(entryRequire.Text))
                            {
                                oJsonObject.Add("clientRequireScheduleChangeNotes", entryRequire.Text);
                            }
                        }
                        if (switch8.IsToggled)
                        {
                            oJsonObject.Add("clientIsHospitalized", "yes");
                            goodsend = true;
                            if (!string.IsNullOrWhiteSpace(entryIsHosp.Text))
                            {
                                oJsonObject.Add("clientIsHospitalizedNotes", entryIsHosp.Text);
                            }
                        }

                        // With no switch on and no general notes, nothing is posted and the
                        // warning alert below is shown instead.
                        if (goodsend)
                        {
                            // As in getProfile, the logged copy drops jwtToken while the posted
                            // body keeps it.
                            JObject logJsonObject = (JObject)oJsonObject.DeepClone();
                            logJsonObject.Remove("jwtToken");
                            string reqJSON = JsonConvert.SerializeObject(logJsonObject);
                            HttpResponseMessage response = await cl.PostAsync(Constants.baseUrl +
                                Constants.addClientsShiftAlerts,

                                new StringContent(oJsonObject.ToString(), Encoding.UTF8, clContent));

                            // A non-success HTTP status throws here, so neither alert below is
                            // shown; the outer catch shows the save-error alert instead.
                            response.EnsureSuccessStatusCode();

                            string content = await response.Content.ReadAsStringAsync();

                            JsonResponselogin jResponse = JsonConvert.DeserializeObject<JsonResponselogin>(content);

                            string ResponseCode = jResponse.ResponseCode;
                            Segment_Analytics.Segment_Webservice(Constants.addClientsShiftAlerts, jResponse.ResponseCode, content, reqJSON);

                            // Only "102" counts as saved. Any other code shows the save-error
                            // alert, while a transport failure throws and reaches the outer catch,
                            // which also shows it.
                            if (ResponseCode.Equals("102"))
                            {
                                // The alert titles, messages and button text are localized
                                // AppResources strings.
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_Alerts_saveSuccess, AppResources.alert_ok);
                            }
                            else
                            {
                                await DisplayAlert(AppResources.alert_error, AppResources.alert_Alerts_saveError, AppResources.alert_ok);
                            }
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_Alerts_saveWarn, AppResources.alert_ok);
                        }
                    }

                    // This is skipped when anything above throws; the outer catch then hides
                    // the indicator.
                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsVisible = false;
                    actIndicator2.IsRunning = false;
                }
                else
                {
                    // Offline save: the fields for switches that are off stay null on the new row.
                    var ai = new Alerts_Table();

                    // ntext stays empty when entryBox is blank, so the stored Notes is an empty
                    // string, not null.
                    string ntext = "";
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(entryBox.Text))
                        {
                            ntext = entryBox.Text.ToString();
                        }
                        else
                            ntext = "";
                    }
                    catch (Exception)
                    {
                        ntext = "";
                    }

                    // The offline mapping mirrors the online one, with yes for each switch that is
                    // on and notes only when non-blank. The row is stored and success shown
                    // whatever was filled in, including an all-off form with blank notes.
                    if (switch1.IsToggled)
                    {
                        ai.ClientFellNoInjury = "yes";
                        if (!string.IsNullOrWhiteSpace(entryInjury.Text))
                        {
                            ai.ClientFellNoInjuryNotes = entryInjury.Text;
                        }
                    }
                    if (switch2.IsToggled)
                    {
                        ai.ClientFellTakenToHospital = "yes";
                        if (!string.IsNullOrWhiteSpace(entryHospital.Text))
                        {
                            ai.ClientFellTakenToHospitalNotes = entryHospital.Text;
                        }
                    }
                    if (switch3.IsToggled)
                    {
                        ai.ClientConditionHasChanged = "yes";
                        if (!string.IsNullOrWhiteSpace(entryCondition.Text))
                        {
                            ai.ClientConditionHasChangedNotes = entryCondition.Text;
                        }
                    }
                    if (switch4.IsToggled)
                    {
                        ai.CaregiverInjuredWhileAssesstigClient = "yes";
                        if (!string.IsNullOrWhiteSpace(entryAssist.Text))
                        {
                            ai.CaregiverInjuredWhileAssesstigClientNotes = entryAssist.Text;
                        }
                    }
                    if (switch5.IsToggled)
                    {
                        ai.CaregiverInjuredByCombativeClient = "yes";
                        if (!string.IsNullOrWhiteSpace(entryCombative.Text))
                        {
                            ai.CaregiverInjuredByCombativeClientNotes = entryCombative.Text;
                        }
                    }
                    if (switch6.IsToggled)
                    {
                        ai.WokenUpToProvaideCare = "yes";
                        if (!string.IsNullOrWhiteSpace(entryWoken.Text))
                        {
                            ai.WokenUpToProvaideCareNotes = entryWoken.Text;
                        }
                    }
                    if (switch7.IsToggled)
                    {
                        ai.ClientRequireScheduleChange = "yes";
                        if (!string.IsNullOrWhiteSpace(entryRequire.Text))
                        {
                            ai.ClientRequireScheduleChangeNotes = entryRequire.Text;
                        }
                    }
                    if (switch8.IsToggled)
                    {
                        ai.ClientIsHospitalized = "yes";
                        if (!string.IsNullOrWhiteSpace(entryIsHosp.Text))
                        {
                            ai.ClientIsHospitalizedNotes = entryIsHosp.Text;
                        }
                    }

                    // The identifiers come from shiftIndex, as in the online body, and the session
                    // token is stored with the row.
                    ai.AppointmentId = Shift_Summaries.shiftDetails_List[shiftIndex].appointmentId;
                    ai.CaregiverUUID = Shift_Summaries.shiftDetails_List[shiftIndex].caregiverUUID;
                    ai.JwtToken = Settings.SessionId;
                    ai.Notes = ntext;

                    // Stores the row in the local database, where getProfile reads it back while
                    // the device is offline.
                    dbOffline.AddAlerts(ai);
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_Alerts_saveSuccess, AppResources.alert_ok);
                }
            }
            catch (Exception ex)
            {
                // Reached by failures on either path: it logs them, hides the indicator the online
                // path may have left on, and shows the save-error alert.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Alert_Wellness/ReadyBtn_Clicked" } });
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
                await DisplayAlert(AppResources.alert_error, AppResources.alert_Alerts_saveError, AppResources.alert_ok);
            }
        }
        /// <summary>
        /// Response shape shared by the load and save endpoints; after a save only ResponseCode is
        /// read, and dataList only after a load.
        /// </summary>
        public class JsonResponselogin
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }

            /// <summary>
            /// Array of alert records; getProfile applies each one in order.
            /// </summary>
            public GetAlerts[] dataList { get; set; }
        }
        /// <summary>
        /// One alert record from getClientsShiftAlerts: eight string flags compared against yes, a
        /// notes field for each flag, and free-text notes. Names are matched to JSON
        /// case-insensitively.
        /// </summary>
        public class GetAlerts
        {
            public string clientFellNoInjury { get; set; }
            public string clientFellTakenToHospital { get; set; }
            public string clientConditionHasChanged { get; set; }
            public string caregiverInjuredWhileAssesstigClient { get; set; }
            public string caregiverInjuredByCombativeClient { get; set; }
            public string wokenUpToProvaideCare { get; set; }
            public string clientRequireScheduleChange { get; set; }
            public string notes { get; set; }
            public string clientIsHospitalized { get; set; }
            public string caregiverInjuredByCombativeClientNotes { get; set; }
            public string caregiverInjuredWhileAssesstigClientNotes { get; set; }
            public string clientConditionHasChangedNotes { get; set; }
            public string clientFellNoInjuryNotes { get; set; }
            public string clientFellTakenToHospitalNotes { get; set; }
            public string wokenUpToProvaideCareNotes { get; set; }
            public string clientRequireScheduleChangeNotes { get; set; }
            public string clientIsHospitalizedNotes { get; set; }
        }
    }
}
