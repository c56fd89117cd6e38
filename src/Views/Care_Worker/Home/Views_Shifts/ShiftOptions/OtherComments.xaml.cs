/*
 * Builds a shift wrap-up form that asks whether the shift felt safe (yes or no, with a reason
 * field on no), how the shift went (one of three faces), and free-text comments, miles and
 * expenses. The two constructors that take an index first start CallServiceContinue, which
 * compares total and completed task counts and pops the page when tasks remain; it then calls
 * GetShiftDetailService to pre-fill the form from the server or, offline, from the local database.
 * The string fields hold the current answers: the tap handlers and the pre-fill write them, and
 * NextClicked and CallServiceSaveTask read them. Save validates the answers, then either posts
 * form data to one of two endpoints or stores a local row, and moves on to TaskDetails_Well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details;
using static Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.ToDo_Well;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{

    public partial class OtherComments : ContentPage
    {
        /// <summary>
        /// Static, so every OtherComments instance shares it. Both index constructors set it to
        /// true, and CallServiceContinue checks it before showing the incomplete-tasks alert and
        /// popping the page.
        /// </summary>
        public static bool isViewInPresentState = true;
        /// <summary>
        /// Position of the current shift in Shift_Summaries.shiftDetails_List. Every lookup of
        /// appointment id, caregiver id and flags goes through it, so it must be a valid index into
        /// that list when any data method runs.
        /// </summary>
        int indexValue;
        /// <summary>
        /// These hold the answers that are sent on save. They start as empty strings, so a field
        /// the user never fills is posted as "" rather than null. strWorkSafe ends up as "Yes" or
        /// "No", and strHows_Shift as "Hard", "Ok", "Easy" or whatever text was pre-filled.
        /// </summary>
        string facShiftId, strWorkSafe, strExpenses, strComments, strMiles, coronaSymptoms, strHows_Shift;
        /// <summary>
        /// Reason box that is shown only while the "No" image is selected. CallServiceSaveTask
        /// reads its text and sends it as the reason.
        /// </summary>
        Entry noReason;
        Frame frameComments;
        /// <summary>
        /// Built in code rather than in XAML, and placed inside frameComments. Its Text stays null
        /// until the user types or pre-fill sets it, which is why the reads below are guarded.
        /// </summary>
        Editor Entry_Comments;
        Image image1, image2, image3;
        ToolbarItem cancelItem, doneItem;
        /// <summary>
        /// Local database handle. Only the index constructors assign it, so with the parameterless
        /// constructor the offline paths would have no database to use.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// tTotal is the number of counted tasks and toTals the number answered.
        /// CallServiceContinue fills both and pops the page when tTotal is greater than toTals.
        /// </summary>
        int tTotal = 0, toTals = 0;
        /// <summary>
        /// Starts true. It is set to false on the two paths that report incomplete tasks: the 104
        /// reply on save and the count check in CallServiceContinue.
        /// </summary>
        bool ifAllTaskComplete;
        /// <summary>
        /// The yes and no images of the safe-shift row. Update_Tapped swaps their sources, and
        /// GetShiftDetailService sets them directly from saved answers.
        /// </summary>
        Image i1, i2;

        /// <summary>
        /// Shape of the save endpoint's reply. ResponseCode is compared as a string against "102"
        /// and "104".
        /// </summary>
        public class JsonResponse
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
        }

        /// <summary>
        /// Creates the same controls as the other constructors and loads the XAML, but adds nothing
        /// to root and loads no data. indexValue stays 0 and dbOffline stays null.
        /// </summary>
        public OtherComments()
        {
            facShiftId = "";
            strWorkSafe = "";
            strExpenses = "";
            strComments = "";
            strMiles = "";
            coronaSymptoms = "";
            strHows_Shift = "";
            // Hidden until "No" is chosen for the safe-shift question, either by a tap or by
            // pre-fill.
            noReason = new Entry
            {
                Placeholder = AppResources.placeHolder_Whappen,
                Margin = new Thickness(20, 20, 20, 5),
                IsVisible = false,
                HeightRequest = 50,
                TextColor = Color.Black
            };
            frameComments = new Frame()
            {
                HasShadow = false,
                BorderColor = Color.Black,
                Margin = new Thickness(20, 5, 20, 5),
                BackgroundColor = Color.White
            };
            // Grows with its text, so long comments expand the frame instead of scrolling inside a
            // fixed box.
            Entry_Comments = new Editor
            {
                Placeholder = AppResources.entry_PlGComments,
                IsVisible = true,
                AutoSize = EditorAutoSizeOption.TextChanges,
                Keyboard = Keyboard.Chat,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,  
            };
            cancelItem = new ToolbarItem()
            {
                Text = AppResources.btn_Cancel
            };
            doneItem = new ToolbarItem()
            {
                Text = AppResources.lbl_Done
            };
            // Starts true and is only lowered when incomplete tasks are reported.
            ifAllTaskComplete = true;
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for a shift identified only by its list index, leaving facShiftId empty. It
        /// builds the form in code under the XAML root, starts the task-count check without waiting
        /// for it, and pre-fills miles from the shift record.
        /// </summary>
        public OtherComments(int indexValue)
        {
            facShiftId = "";
            strWorkSafe = "";
            strExpenses = "";
            strComments = "";
            strMiles = "";
            coronaSymptoms = "";
            strHows_Shift = "";
            noReason = new Entry
            {
                Placeholder = AppResources.placeHolder_Whappen,
                Margin = new Thickness(20, 20, 20, 5),
                IsVisible = false,
                HeightRequest = 50,
                TextColor = Color.Black
            };
            frameComments = new Frame()
            {
                HasShadow = false,
                BorderColor = Color.Black,
                Margin = new Thickness(20, 5, 20, 5),
                BackgroundColor = Color.White
            };
            Entry_Comments = new Editor
            {
                Placeholder = AppResources.entry_PlGComments,
                IsVisible = true,
                AutoSize = EditorAutoSizeOption.TextChanges,
                Keyboard = Keyboard.Chat,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            cancelItem = new ToolbarItem()
            {
                Text = AppResources.btn_Cancel
            };
            doneItem = new ToolbarItem()
            {
                Text = AppResources.lbl_Done
            };
            ifAllTaskComplete = true;
            // Sets the text shown on the back button of the next page pushed from here.
            NavigationPage.SetBackButtonTitle(this, "Back");
            // Must run before any use of lblMiles, Entry_Miles, Entry_Expenses, root,
            // indicatorLayout or actIndicator2, because those are declared in the XAML.
            InitializeComponent();
            // Stored before the try block, because every following lookup into shiftDetails_List
            // depends on it.
            this.indexValue = indexValue;
            try
            {
                dbOffline = DBConnection.DefaultManager;
                isViewInPresentState = true;
                // Miles are shown only when isMiles is true. When isMiles is false and
                // adultDayCare is true, expenses are hidden as well. For example, isMiles false
                // with adultDayCare true leaves neither the miles nor the expenses field visible,
                // while isMiles true keeps both visible whatever adultDayCare is.
                if (Shift_Summaries.shiftDetails_List[indexValue].isMiles)
                {
                    lblMiles.IsVisible = true;
                    Entry_Miles.IsVisible = true;
                }
                else
                {
                    lblMiles.IsVisible = false;
                    Entry_Miles.IsVisible = false;
                    if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                    {
                        lblMiles.IsVisible = false;
                        Entry_Miles.IsVisible = false;
                        lblExpenses.IsVisible = false;
                        Entry_Expenses.IsVisible = false;
                    }
                }

                // One recognizer is shared by all three face images. TapSmily_Tapped works out
                // which face was tapped from its position in the grid.
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += TapSmily_Tapped;

                // Shared by i1 and i2. Update_Tapped tells the two apart by their index in the
                // grid's Children.
                TapGestureRecognizer workSafe_TapGestureRecognizer = new TapGestureRecognizer();
                workSafe_TapGestureRecognizer.Tapped += Update_Tapped;

                // Two equal-width columns in one 45-unit row, holding the yes and no images side
                // by side.
                Grid gridSafeShift = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(20, 0, 20, 0),
                    RowDefinitions = {
                        new RowDefinition {
                            Height = new GridLength(45)
                        },
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition {
                            Width = new GridLength(1,GridUnitType.Star)
                        },
                        new ColumnDefinition {
                            Width = new GridLength(1,GridUnitType.Star)
                        }
                    },
                };
                i1 = new Image()
                {
                    Source = "taskyes.png",
                };
                i1.GestureRecognizers.Add(workSafe_TapGestureRecognizer);
                i2 = new Image()
                {
                    Source = "taskno.png",
                };
                i2.GestureRecognizers.Add(workSafe_TapGestureRecognizer);
                // i1 (yes) goes in column 1, on the right, and i2 (no) in column 0, on the left.
                // Children keeps insertion order, so i1 is Children[0] and i2 is Children[1],
                // whatever columns they occupy. Update_Tapped relies on that pairing.
                gridSafeShift.Children.Add(i1, 1, 0);

                gridSafeShift.Children.Add(i2, 0, 0);

                // Save button. NextClicked validates the form and then calls CallServiceSaveTask.
                var btn = new Button
                {
                    Text = AppResources.btn_Save,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(20, 0, 20, 0),
                    FontSize = 20,
                    TextColor = Color.White,
                    BackgroundColor = Color.FromHex("#393f4d"),
                    FontAttributes = FontAttributes.Bold,
                };
                btn.Clicked += NextClicked;

                // Goes to the shift details page. BackShiftClicked picks the page type from
                // Options_Screen.isFacilityShift.
                var perform = new Button
                {
                    Text = AppResources.btn_GoShiftDetails,
                    Margin = new Thickness(20, 20, 20, 10),
                    FontSize = 20,
                    TextColor = Color.Black,
                    IsVisible = true,
                    BorderColor = Color.Black,
                    BorderWidth = 1,
                    BackgroundColor = Color.White
                };
                perform.Clicked += BackShiftClicked;

                var safeShift = new Label()
                {
                    Text = AppResources.btn_HaveSafeShift,
                    FontFamily = "Roboto#500",
                    Margin = new Thickness(10, 0, 10, 0),
                    TextColor = Color.Black,
                    FontSize = 20
                };
                // In this constructor the order under root is: safe-shift label, yes/no grid,
                // reason box, comments frame, "how was the shift" label, faces, Save, then the
                // details button. All of it follows whatever root already holds from XAML.
                root.Children.Add(safeShift);
                root.Children.Add(gridSafeShift);
                root.Children.Add(noReason);
                frameComments.Content = Entry_Comments;
                root.Children.Add(frameComments);
                var hw = new Label()
                {
                    Text = AppResources.lbl_HowWasShift,
                    FontFamily = "Roboto#500",
                    Margin = new Thickness(10, 10, 10, 0),
                    TextColor = Color.Black,
                    FontSize = 20
                };
                root.Children.Add(hw);

                // Three fixed 100-unit columns. Each holds a StackLayout with a face image first
                // and a label second, and TapSmily_Tapped depends on that layout and on the
                // Children order sad, neutral, happy.
                Grid smiliesGrid = new Grid
                {
                    ColumnSpacing = 10,
                    Margin = new Thickness(0, 0, 0, 10),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    ColumnDefinitions = {
                        new ColumnDefinition {
                            Width = new GridLength(100)
                        },
                        new ColumnDefinition {
                            Width = new GridLength(100)
                        },
                        new ColumnDefinition {
                            Width = new GridLength(100)
                        }
                    },
                    RowDefinitions = {
                        new RowDefinition {
                            Height = new GridLength(1, GridUnitType.Star)
                        },
                    }
                };

                //smileys 
                var sad = new StackLayout();
                // shift_circle.png marks an unselected face. TapSmily_Tapped only reacts to a
                // tapped image that still shows it.
                image1 = new Image() { Source = "shift_circle.png", HeightRequest = 50, WidthRequest = 50 };
                image1.GestureRecognizers.Add(tapGestureRecognizer);
                sad.Children.Add(image1);
                sad.Children.Add(new Label()
                {
                    Text = AppResources.lbl_Hard,
                    FontFamily = "Roboto#500",
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                });
                smiliesGrid.Children.Add(sad, 0, 0);

                var neutral = new StackLayout();
                image2 = new Image() { Source = "shift_circle.png", HeightRequest = 50, WidthRequest = 50 };
                neutral.Children.Add(image2);
                image2.GestureRecognizers.Add(tapGestureRecognizer);
                neutral.Children.Add(new Label()
                {
                    Text = AppResources.lbl_Ok,
                    FontFamily = "Roboto#500",
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                });
                smiliesGrid.Children.Add(neutral, 1, 0);

                var happy = new StackLayout();
                image3 = new Image() { Source = "shift_circle.png", HeightRequest = 50, WidthRequest = 50 };
                happy.Children.Add(image3);
                image3.GestureRecognizers.Add(tapGestureRecognizer);
                happy.Children.Add(new Label()
                {
                    Text = AppResources.lbl_Easy,
                    FontFamily = "Roboto#500",
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                });
                smiliesGrid.Children.Add(happy, 2, 0);
                root.Children.Add(smiliesGrid);
                root.Children.Add(btn);
                root.Children.Add(perform);
                // Not awaited. The call runs until its first await and then the constructor
                // continues, so the miles lines below run first. Values from GetShiftDetailService
                // can replace them later, once the count check finishes.
                CallServiceContinue();

                // Pre-fills miles from the shift record's readyToDriveDistance. A non-empty Miles
                // value loaded later by GetShiftDetailService replaces it.
                Entry_Miles.Text = Shift_Summaries.shiftDetails_List[indexValue].readyToDriveDistance.ToString() ?? "";
                strMiles = Shift_Summaries.shiftDetails_List[indexValue].readyToDriveDistance.ToString() ?? "";

                // Puts a red badge with white text, showing Settings.badgeCount, on the second
                // toolbar item.
                if (ToolbarItems.Count > 0)
                {
                    //Toolbar badge
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception ex)
            {
                // An exception part-way through leaves the page with whatever controls were added
                // so far. The error is only sent to Segment, keyed by the phone number.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments" }
                });
            }
        }

        /// <summary>
        /// Constructor for facility shifts. It builds the same controls as the index constructor
        /// but places the "how was the shift" label and the faces above the safe-shift question.
        /// facShiftId is kept for facility requests and for the pages pushed next.
        /// </summary>
        public OtherComments(string facShiftId, int indexValue)
        {
            this.facShiftId = "";
            strWorkSafe = "";
            strExpenses = "";
            strComments = "";
            strMiles = "";
            coronaSymptoms = "";
            strHows_Shift = "";
            noReason = new Entry
            {
                Placeholder = AppResources.placeHolder_Whappen,
                Margin = new Thickness(20, 20, 20, 5),
                IsVisible = false,
                HeightRequest = 50,
                TextColor = Color.Black
            };
            frameComments = new Frame()
            {
                HasShadow = false,
                BorderColor = Color.Black,
                Margin = new Thickness(20, 5, 20, 5),
                BackgroundColor = Color.White
            };
            Entry_Comments = new Editor
            {
                Placeholder = AppResources.entry_PlGComments,
                IsVisible = true,
                AutoSize = EditorAutoSizeOption.TextChanges,
                Keyboard = Keyboard.Chat,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            cancelItem = new ToolbarItem()
            {
                Text = AppResources.btn_Cancel
            };
            doneItem = new ToolbarItem()
            {
                Text = AppResources.lbl_Done
            };
            ifAllTaskComplete = true;
            NavigationPage.SetBackButtonTitle(this, "Back");
            InitializeComponent();
            this.indexValue = indexValue;
            // Assigned after InitializeComponent. CallServiceContinue and CallServiceSaveTask send
            // it as the appointment or facility id when Options_Screen.isFacilityShift is true.
            this.facShiftId = facShiftId;
            try
            {
                dbOffline = DBConnection.DefaultManager;
                isViewInPresentState = true;

                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += TapSmily_Tapped;

                if (Shift_Summaries.shiftDetails_List[indexValue].isMiles)
                {
                    lblMiles.IsVisible = true;
                    Entry_Miles.IsVisible = true;
                }
                else
                {
                    lblMiles.IsVisible = false;
                    Entry_Miles.IsVisible = false;
                    if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                    {
                        lblMiles.IsVisible = false;
                        Entry_Miles.IsVisible = false;
                        lblExpenses.IsVisible = false;
                        Entry_Expenses.IsVisible = false;
                    }
                }

                TapGestureRecognizer workSafe_TapGestureRecognizer = new TapGestureRecognizer();
                workSafe_TapGestureRecognizer.Tapped += Update_Tapped;

                Grid gridSafeShift = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(20, 0, 20, 0),
                    RowDefinitions = {
                        new RowDefinition {
                            Height = new GridLength(45)
                        },
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition {
                            Width = new GridLength(1,GridUnitType.Star)
                        },
                        new ColumnDefinition {
                            Width = new GridLength(1,GridUnitType.Star)
                        }
                    },
                };

                var hw = new Label()
                {
                    Text = AppResources.lbl_HowWasShift,
                    FontFamily = "Roboto#500",
                    Margin = new Thickness(10, 10, 10, 0),
                    TextColor = Color.Black,
                    FontSize = 20
                };
                root.Children.Add(hw);

                Grid smiliesGrid = new Grid
                {
                    ColumnSpacing = 10,
                    Margin = new Thickness(0, 0, 0, 10),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    ColumnDefinitions = {
                        new ColumnDefinition {
                            Width = new GridLength(100)
                        },
                        new ColumnDefinition {
                            Width = new GridLength(100)
                        },
                        new ColumnDefinition {
                            Width = new GridLength(100)
                        }
                    },
                    RowDefinitions = {
                        new RowDefinition {
                            // Auto height here sizes the face row to its contents. The index
                            // constructor uses a star row instead.
                            Height = new GridLength(1, GridUnitType.Auto)
                        },
                    }
                };

                //smileys 
                var sad = new StackLayout();
                image1 = new Image() { Source = "shift_circle.png", HeightRequest = 50, WidthRequest = 50 };
                image1.GestureRecognizers.Add(tapGestureRecognizer);
                sad.Children.Add(image1);
                sad.Children.Add(new Label()
                {
                    Text = AppResources.lbl_Hard,
                    FontFamily = "Roboto#500",
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                });
                smiliesGrid.Children.Add(sad, 0, 0);

                var neutral = new StackLayout();
                image2 = new Image() { Source = "shift_circle.png", HeightRequest = 50, WidthRequest = 50 };
                neutral.Children.Add(image2);
                image2.GestureRecognizers.Add(tapGestureRecognizer);
                neutral.Children.Add(new Label()
                {
                    Text = AppResources.lbl_Ok,
                    FontFamily = "Roboto#500",
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                });
                smiliesGrid.Children.Add(neutral, 1, 0);

                var happy = new StackLayout();
                image3 = new Image() { Source = "shift_circle.png", HeightRequest = 50, WidthRequest = 50 };
                happy.Children.Add(image3);
                image3.GestureRecognizers.Add(tapGestureRecognizer);
                happy.Children.Add(new Label()
                {
                    Text = AppResources.lbl_Easy,
                    FontFamily = "Roboto#500",
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                });
                smiliesGrid.Children.Add(happy, 2, 0);
                root.Children.Add(smiliesGrid);

                i1 = new Image()
                {
                    Source = "taskyes.png",
                };
                i1.GestureRecognizers.Add(workSafe_TapGestureRecognizer);
                i2 = new Image()
                {
                    Source = "taskno.png",
                };
                i2.GestureRecognizers.Add(workSafe_TapGestureRecognizer);

                var btn = new Button
                {
                    Text = AppResources.btn_Save,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(20, 0, 20, 0),
                    FontSize = 20,
                    TextColor = Color.White,
                    BackgroundColor = Color.FromHex("#393f4d"),
                    FontAttributes = FontAttributes.Bold,
                };
                btn.Clicked += NextClicked;

                var perform = new Button
                {
                    Text = AppResources.btn_GoShiftDetails,
                    Margin = new Thickness(20, 20, 20, 10),
                    FontSize = 20,
                    TextColor = Color.Black,
                    IsVisible = true,
                    BorderColor = Color.Black,
                    BorderWidth = 1,
                    BackgroundColor = Color.White
                };
                perform.Clicked += BackShiftClicked;

                var safeShift = new Label()
                {
                    Text = AppResources.btn_HaveSafeShift,
                    FontFamily = "Roboto#500",
                    Margin = new Thickness(10, 0, 10, 0),
                    TextColor = Color.Black,
                    FontSize = 20
                };
                // The same insertion order as the other constructor, so i1 is Children[0] and i2
                // is Children[1] for Update_Tapped.
                gridSafeShift.Children.Add(i1, 1, 0);
                gridSafeShift.Children.Add(i2, 0, 0);
                // In this constructor the order under root is: "how was the shift" label and faces
                // (added above), then the safe-shift label, yes/no grid, reason box, comments
                // frame, Save and the details button.
                root.Children.Add(safeShift);
                root.Children.Add(gridSafeShift);
                root.Children.Add(noReason);
                frameComments.Content = Entry_Comments;
                root.Children.Add(frameComments);
                root.Children.Add(btn);
                root.Children.Add(perform);
                // As in the other constructor, this is started without awaiting, so the miles
                // pre-fill below runs before the count check and the data load complete.
                CallServiceContinue();

                Entry_Miles.Text = Shift_Summaries.shiftDetails_List[indexValue].readyToDriveDistance.ToString() ?? "";
                strMiles = Shift_Summaries.shiftDetails_List[indexValue].readyToDriveDistance.ToString() ?? "";

                if (ToolbarItems.Count > 0)
                {
                    //Toolbar badge
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments" }
                });
            }
        }

        /// <summary>
        /// Only calls the base implementation; any exception it throws is logged to Segment.
        /// </summary>
        protected override async void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments" }
                });
            }
        }

        /// <summary>
        /// Opens the notification page. PushAsync is not awaited, so only exceptions thrown
        /// synchronously reach this catch.
        /// </summary>
        void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments" }
                });
            }
        }

        /// <summary>
        /// Toggles the safe-shift answer. Tapping the unselected "no" image (i2, showing
        /// taskno.png) makes it tasknot.png, resets i1 to taskyes.png, sets strWorkSafe to "No" and
        /// shows the reason box. Tapping yes does the mirror. An image that is already selected
        /// matches neither source check, so tapping it again changes nothing.
        /// </summary>
        async void Update_Tapped(object sender, EventArgs e)
        {
            try
            {
                Image image = (Xamarin.Forms.Image)sender;
                Grid parent = (Grid)image.Parent;
                // With only two images in the grid, the other image is whichever of Children[0]
                // and Children[1] was not tapped.
                int index = parent.Children.IndexOf(image);
                Image otherImage;
                if (index == 0)
                    otherImage = (Xamarin.Forms.Image)parent.Children[1];
                else
                    otherImage = (Xamarin.Forms.Image)parent.Children[0];
                // Compares against the text form of a file image source, "File: " followed by the
                // file name, so the source file names here must match the ones set in the
                // constructors.
                if (image.Source.ToString().Equals("File: taskyes.png"))
                {
                    noReason.IsVisible = false;
                    otherImage.Source = "taskno.png";
                    image.Source = "task_select_yes.png";
                    strWorkSafe = "Yes";
                }
                else if (image.Source.ToString().Equals("File: taskno.png"))
                {
                    noReason.IsVisible = true;
                    otherImage.Source = "taskyes.png";
                    image.Source = "tasknot.png";
                    strWorkSafe = "No";
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments" }
                });
            }
        }

        /// <summary>
        /// Save handler. It copies the three text inputs into the fields, then checks that a
        /// safe-shift answer exists, then a shift experience, then notes if the shift requires
        /// them. The first failed check shows an alert and stops, and only a form that passes every
        /// check reaches CallServiceSaveTask.
        /// </summary>
        async void NextClicked(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // Text is null until something is typed or pre-filled, and ToString on null
                    // throws. The catch turns that into an empty string, and the same pattern
                    // guards comments and expenses.
                    strMiles = Entry_Miles.Text.ToString();
                }
                catch (Exception ex)
                {
                    strMiles = "";
                }
                try
                {
                    strComments = Entry_Comments.Text.ToString();
                }
                catch (Exception ex)
                {
                    strComments = "";
                }
                try
                {
                    strExpenses = Entry_Expenses.Text.ToString();
                }
                catch (Exception ex)
                {
                    strExpenses = "";
                }

                // strWorkSafe is only set by Update_Tapped or pre-fill, so a form where neither
                // yes nor no was chosen stops here.
                if (string.IsNullOrWhiteSpace(strWorkSafe))
                {
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_othercomments_safeShiftError, AppResources.alert_ok);
                    return;
                }
                // strHows_Shift is only set by a face tap or pre-fill, so it is empty until one of
                // the three faces is selected.
                if (string.IsNullOrWhiteSpace(strHows_Shift))
                {
                    await DisplayAlert(AppResources.alert_message, AppResources.alertRespHwzShift, AppResources.alert_ok);
                    return;
                }

                // When the shift's notesMandatoryFlag is true, blank or whitespace-only comments
                // show an alert and nothing is saved. Otherwise the save goes ahead, with comments
                // allowed to be empty.
                if (Shift_Summaries.shiftDetails_List[indexValue].notesMandatoryFlag == true)
                {
                    if (string.IsNullOrWhiteSpace(Entry_Comments.Text))
                    {
                        await DisplayAlert(AppResources.alert_alert, AppResources.alertShiftNotes, AppResources.alert_ok);
                    }
                    else
                    {
                        await CallServiceSaveTask();
                    }

                }
                else
                {
                    await CallServiceSaveTask();
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments" }
                });
            }
        }

        /// <summary>
        /// Replaces the whole application main page with a new navigation stack rooted at
        /// Home_Page, dropping every page currently on the stack.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White,
                };
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments" }
                });
            }
        }

        /// <summary>
        /// Pushes a new details page rather than popping, so the stack grows each time. A facility
        /// shift gets Facility_Clients with facShiftId, and any other shift gets HomeWellness with
        /// just the index.
        /// </summary>
        void BackShiftClicked(object sender, EventArgs e)
        {
            try
            {
                if (!Options_Screen.isFacilityShift)
                {
                    Navigation.PushAsync(new HomeWellness(indexValue));
                }
                else
                {
                    Navigation.PushAsync(new Facility_Clients(facShiftId, indexValue));
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments" }
                });
            }
        }

        /// <summary>
        /// Saves the answers. It shows the loading overlay, then, with internet, posts form-encoded
        /// data and branches on the reply code. Without internet it writes an OtherComments_Table
        /// row and always moves on. Every path out of here, including the catch, hides the overlay
        /// again.
        /// </summary>
        public async Task CallServiceSaveTask()
        {
            try
            {
                string strReason = "";
                try
                {
                    // noReason.Text is null when the box was never used, and the catch turns that
                    // into an empty reason.
                    strReason = noReason.Text.ToString();
                }
                catch (Exception ex)
                {
                    strReason = "";
                }

                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;
                indicatorLayout.IsVisible = true;

                // Only NetworkAccess.Internet counts as online. Any other state, such as
                // local-only or constrained access, takes the offline database path.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (HttpClient client = new HttpClient())
                    {
                        // Payload for a regular shift, keyed by the shift's appointmentId.
                        // isCoronaSymptoms is read from Settings.CoronaSymptoms, not from the
                        // page's coronaSymptoms field.
                        FormUrlEncodedContent httpContent = new FormUrlEncodedContent(new[]
                        {
                        new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                        new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                        new KeyValuePair<string, string>("expenses", strExpenses),
                        new KeyValuePair<string, string>("comments", strComments),
                        new KeyValuePair<string, string>("workSafe", strWorkSafe),
                        new KeyValuePair<string, string>("miles", strMiles),
                        new KeyValuePair<string, string>("isCoronaSymptoms", Settings.CoronaSymptoms),
                        new KeyValuePair<string, string>("reason", strReason),
                        new KeyValuePair<string, string>("caregiverShiftExperience", strHows_Shift)
                        });
                        var taskSaveUrl = Constants.AddOtherTasks;
                        // Facility shifts use a different endpoint and replace the whole payload.
                        // It sends facShiftId as facilityId plus caregiverUUID, and leaves out
                        // appointmentId and isCoronaSymptoms.
                        if (Options_Screen.isFacilityShift)
                        {
                            taskSaveUrl = Constants.addFacilityMilesExpenses;
                            httpContent = new FormUrlEncodedContent(new[]
                            {
                            new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                            new KeyValuePair<string, string>("facilityId", facShiftId),
                            new KeyValuePair<string, string>("expenses", strExpenses),
                            new KeyValuePair<string, string>("comments", strComments),
                            new KeyValuePair<string, string>("workSafe", strWorkSafe),
                            new KeyValuePair<string, string>("miles", strMiles),
                            new KeyValuePair<string, string>("caregiverShiftExperience", strHows_Shift),
                            new KeyValuePair<string, string>("reason", strReason),
                            new KeyValuePair<string, string>("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID)
                        });
                        }
                        var response = await client.PostAsync(
                        Constants.baseUrl + taskSaveUrl,
                        httpContent);
                        // A non-success HTTP status throws here and goes to the outer catch, which
                        // logs the error and hides the loading overlay.
                        response.EnsureSuccessStatusCode();
                        var result = await response.Content.ReadAsStringAsync();
                        // If the body lacks ResponseCode, the Equals calls below throw on null and
                        // the outer catch hides the overlay and logs the error.
                        var taskResult = JsonConvert.DeserializeObject<JsonResponse>(result);

                        var taskSaveResponse = taskResult.ResponseCode;
                        // Sends the endpoint path, reply code and raw body to the analytics helper
                        // before the reply is acted on.
                        Utils.Segment_Analytics.Segment_Webservice(taskSaveUrl, taskResult.ResponseCode, result, "");

                        // The overlay is hidden before branching, so the alerts and navigation
                        // below are not covered by it.
                        actIndicator2.IsRunning = false;
                        actIndicator2.IsVisible = false;
                        indicatorLayout.IsVisible = false;

                        // On code 102 the page moves forward to TaskDetails_Well, using the
                        // facility overload with facShiftId when Options_Screen.isFacilityShift is
                        // true.
                        if (taskSaveResponse.Equals("102"))
                        {
                            if (Options_Screen.isFacilityShift)
                                await Navigation.PushAsync(new TaskDetails_Well(facShiftId, indexValue));
                            else
                                await Navigation.PushAsync(new TaskDetails_Well(indexValue));
                        }
                        else if (taskSaveResponse.Equals("104"))
                        {
                            // On code 104 the page shows the incomplete-tasks alert on the main
                            // thread and then pops back to the previous page.
                            ifAllTaskComplete = false;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_othercomments_taskErrors, AppResources.alert_ok);
                                await Navigation.PopAsync();
                            });
                        }
                        else
                        {
                            // Any other code shows the service-down alert and leaves the user on
                            // this page with the answers still filled in.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_webServiceDown, AppResources.alert_ok);
                        }
                    }

                }
                else
                {
                    // Offline rows are keyed by the list entry's appointmentId, including for
                    // facility shifts. GetShiftDetailService's offline branch reads them back by
                    // the same key.
                    OtherComments_Table otherComments = new OtherComments_Table()
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        Expenses = strExpenses,
                        Comments = strComments,
                        Miles = strMiles,
                        WorkSafe = strWorkSafe,
                        Reason = strReason,
                        IsCoronaSymptoms = Settings.CoronaSymptoms,
                        HowsShift = strHows_Shift
                    };
                    await dbOffline.AddMilesExpenses(otherComments);

                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                    indicatorLayout.IsVisible = false;

                    // Offline saves move forward without any reply code, choosing the
                    // TaskDetails_Well overload the same way as the 102 case.
                    if (Options_Screen.isFacilityShift)
                        await Navigation.PushAsync(new TaskDetails_Well(facShiftId, indexValue));
                    else
                        await Navigation.PushAsync(new TaskDetails_Well(indexValue));
                }
            }
            catch (Exception ex)
            {
                // Hides the overlay here too, so a failed request or an unexpected reply does not
                // leave the screen blocked.
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                indicatorLayout.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments" }
                });
            }
        }

        /// <summary>
        /// Pre-fills the form with previously saved answers. Online it posts appointmentId and
        /// loginUUID as JSON. Offline it reads the local rows for the appointment. Only the first
        /// record is used, and only its non-blank values replace what is on screen, so blank saved
        /// values leave the current text and selections alone.
        /// </summary>
        async Task GetShiftDetailService()
        {
            string reqJSON = "";
            try
            {
                var current = Xamarin.Essentials.Connectivity.NetworkAccess;
                if (current.Equals(NetworkAccess.Internet))
                {
                    using (HttpClient client = new HttpClient())
                    {
                        indicatorLayout.IsVisible = true;
                        JObject jsonUser = new JObject();
                        // Unlike the other requests in this page, the body carries no jwtToken.
                        jsonUser.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        jsonUser.Add("loginUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID);


                        reqJSON = JsonConvert.SerializeObject(jsonUser);
                        var content = new StringContent(reqJSON, Encoding.UTF8, "application/json");
                        using (HttpResponseMessage response = await client.PostAsync(
                        Constants.baseUrl + "/Appointment/getServiceAndExpenses",content))
                        {
                            // Logs the HTTP status code, as text, together with the request JSON.
                            Utils.Segment_Analytics.Segment_Webservice("/Appointment/getServiceAndExpenses", "", response.StatusCode.ToString() ?? "", reqJSON);

                            // A non-success status fills nothing, and the overlay is still hidden
                            // below.
                            if (response.IsSuccessStatusCode)
                            {
                                var responseString = await response.Content.ReadAsStringAsync();
                                var json = JsonConvert.DeserializeObject<ResponseShiftMilesExpensesModel>(responseString);

                                // A non-null list is read at index 0. An empty list throws
                                // IndexOutOfRangeException, which the catch logs after hiding the
                                // overlay.
                                if (json.appointmentList != null)
                                {
                                    if (!string.IsNullOrWhiteSpace(json.appointmentList[0].Comments))
                                    {
                                        strComments = json.appointmentList[0].Comments;
                                        Entry_Comments.Text = strComments;
                                    }
                                    if (!string.IsNullOrWhiteSpace(json.appointmentList[0].Miles))
                                    {
                                        strMiles = json.appointmentList[0].Miles;
                                        Entry_Miles.Text = strMiles;
                                    }
                                    if (!string.IsNullOrWhiteSpace(json.appointmentList[0].Expenses))
                                    {
                                        strExpenses = json.appointmentList[0].Expenses;
                                        Entry_Expenses.Text = strExpenses;
                                    }
                                    if (!string.IsNullOrWhiteSpace(json.appointmentList[0].WorkSafe))
                                    {
                                        strWorkSafe = json.appointmentList[0].WorkSafe;
                                        // Matching ignores case. For example, "YES" selects i1 as
                                        // task_select_yes.png, resets i2, and normalizes the field
                                        // to "Yes". Any value other than yes or no is kept as-is,
                                        // with the images left unchanged.
                                        if (strWorkSafe.ToLower().Equals("yes"))
                                        {
                                            noReason.IsVisible = false;
                                            i2.Source = "taskno.png";
                                            i1.Source = "task_select_yes.png";
                                            strWorkSafe = "Yes";
                                        }
                                        else if (strWorkSafe.ToLower().Equals("no"))
                                        {
                                            noReason.IsVisible = true;
                                            i1.Source = "taskyes.png";
                                            i2.Source = "tasknot.png";
                                            strWorkSafe = "No";
                                            // The reason is restored only when the saved answer is
                                            // no, which is also the only case where the reason box
                                            // is visible.
                                            if (!string.IsNullOrWhiteSpace(json.appointmentList[0].Reason))
                                            {
                                                noReason.Text = json.appointmentList[0].Reason;
                                            }
                                        }
                                    }
                                    // The saved text is kept in its original case, so "hard" stays
                                    // "hard" and is sent back that way on save. The matching face
                                    // gets its coloured image, while the other faces keep whatever
                                    // source they already have.
                                    if (!string.IsNullOrWhiteSpace(json.appointmentList[0].CaregiverShiftExperience))
                                    {
                                        strHows_Shift = json.appointmentList[0].CaregiverShiftExperience;
                                        if (strHows_Shift.ToLower().Equals("hard"))
                                        {
                                            image1.Source = "hard_red.png";
                                        }
                                        else if (strHows_Shift.ToLower().Equals("ok"))
                                        {
                                            image2.Source = "ok_org.png";
                                        }
                                        else if (strHows_Shift.ToLower().Equals("easy"))
                                        {
                                            image3.Source = "easy_green.png";
                                        }
                                    }
                                }
                            }
                            indicatorLayout.IsVisible = false;
                        }
                    }
                }
                else
                {
                    // The offline branch applies the same field-by-field rules to the first
                    // locally saved row for this appointment. When no rows exist, the form is left
                    // as built.
                    var savedExpenses = await dbOffline.GetMilesExpenses(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    var dbShiftDetailsMileExpenses = savedExpenses.ToList();
                    if (dbShiftDetailsMileExpenses.Count > 0)
                    {
                        if (!string.IsNullOrWhiteSpace(dbShiftDetailsMileExpenses[0].Comments))
                        {
                            strComments = dbShiftDetailsMileExpenses[0].Comments;
                            Entry_Comments.Text = strComments;
                        }
                        if (!string.IsNullOrWhiteSpace(dbShiftDetailsMileExpenses[0].Miles))
                        {
                            strMiles = dbShiftDetailsMileExpenses[0].Miles;
                            Entry_Miles.Text = strMiles;
                        }
                        if (!string.IsNullOrWhiteSpace(dbShiftDetailsMileExpenses[0].Expenses))
                        {
                            strExpenses = dbShiftDetailsMileExpenses[0].Expenses;
                            Entry_Expenses.Text = strExpenses;
                        }
                        if (!string.IsNullOrWhiteSpace(dbShiftDetailsMileExpenses[0].WorkSafe))
                        {
                            strWorkSafe = dbShiftDetailsMileExpenses[0].WorkSafe;
                            if (strWorkSafe.ToLower().Equals("yes"))
                            {
                                noReason.IsVisible = false;
                                i2.Source = "taskno.png";
                                i1.Source = "task_select_yes.png";
                                strWorkSafe = "Yes";
                            }
                            else if (strWorkSafe.ToLower().Equals("no"))
                            {
                                noReason.IsVisible = true;
                                i1.Source = "taskyes.png";
                                i2.Source = "tasknot.png";
                                strWorkSafe = "No";
                                if (!string.IsNullOrWhiteSpace(dbShiftDetailsMileExpenses[0].Reason))
                                {
                                    noReason.Text = dbShiftDetailsMileExpenses[0].Reason;
                                }
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(dbShiftDetailsMileExpenses[0].HowsShift))
                        {
                            strHows_Shift = dbShiftDetailsMileExpenses[0].HowsShift;
                            if (strHows_Shift.ToLower().Equals("hard"))
                            {
                                image1.Source = "hard_red.png";
                            }
                            else if (strHows_Shift.ToLower().Equals("ok"))
                            {
                                image2.Source = "ok_org.png";
                            }
                            else if (strHows_Shift.ToLower().Equals("easy"))
                            {
                                image3.Source = "easy_green.png";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments/GetNotesService" },
                        { "Exception WS ", "/Appointment/getServiceAndExpenses" },
                        { "Req" ,  reqJSON}
                });
            }
        }

        /// <summary>
        /// Decides whether the form may be filled in. It gets total and completed task counts from
        /// the server, or counts them from the local database when offline. When tTotal is greater
        /// than toTals it shows an alert and pops the page. It then calls GetShiftDetailService in
        /// either case, and hides the overlay once everything has finished.
        /// </summary>
        public async Task CallServiceContinue()
        {
            try
            {
                // The overlay stays up across the count check and the data load, and is cleared by
                // the lines at the end of this method, which run even after an exception.
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;
                List<ClockInTaskModel2> listTask = new List<ClockInTaskModel2>();

                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    try
                    {
                        using (HttpClient client = new HttpClient())
                        {

                            // Facility shifts send shiftType "facility" with facShiftId as
                            // appointmentId, and other shifts send "regular" with the list entry's
                            // appointmentId. clientId and createdBy come from the list entry in
                            // both cases.
                            JObject jsonRequest4 = new JObject();
                            jsonRequest4.Add("jwtToken", Settings.SessionId);
                            jsonRequest4.Add("clientId", Shift_Summaries.shiftDetails_List[indexValue].uuid);
                            jsonRequest4.Add("createdBy", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                            if (Options_Screen.isFacilityShift)
                            {
                                jsonRequest4.Add("shiftType", "facility");
                                jsonRequest4.Add("appointmentId", facShiftId);
                            }
                            else
                            {
                                jsonRequest4.Add("shiftType", "regular");
                                jsonRequest4.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                            }
                            // The copy without jwtToken is only for the analytics log. The request
                            // that is actually sent still carries the token.
                            JObject loggedRequest = (JObject)jsonRequest4.DeepClone();
                            loggedRequest.Remove("jwtToken");
                            string reqJSON = JsonConvert.SerializeObject(loggedRequest);
                            var contentW = new StringContent(
                            jsonRequest4.ToString(),
                            Encoding.UTF8,
                            "application/json");

                            // EnsureSuccessStatusCode throws on a non-success status. The inner
                            // catch swallows that, leaving the counts unchanged.
                            var response = await client.PostAsync(Constants.baseUrl + Constants.getTotalTasks, contentW);
                            response.EnsureSuccessStatusCode();
                            var result = await response.Content.ReadAsStringAsync();
                            var taskResult = JsonConvert.DeserializeObject<JsonResponse_GetTotalTasks>(result);
                            Segment.Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties(){
                                { "User Email ", Settings.Email },
                                { "Response WS ", Constants.getTotalTasks },
                                { "Response Code ", taskResult.responseCode },
                                { "Response Message " , taskResult.responseMessage},
                                { "Response Json ", result },
                                { "Request Json " , reqJSON},
                            });
                            // The counts are only taken from a 102 reply. Any other code leaves
                            // tTotal and toTals at their current values, 0 on first use, so the
                            // check at the end passes.
                            if (taskResult.responseCode.Equals("102"))
                            {
                                Segment.Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties(){
                                    { "User Email ", Settings.Email },
                                    { "Response WS ", Constants.getTotalTasks },
                                    { "Response Code ", taskResult.responseCode },
                                    { "Response Message " , taskResult.responseMessage},
                                    { "TotalTask " , taskResult.appointmentList[0].totalTask},
                                    { "TaskResponded " , taskResult.appointmentList[0].completedTask}
                                });
                                // Both values are cast to int, and only the first entry of
                                // appointmentList is read.
                                tTotal = (int)taskResult.appointmentList[0].totalTask;
                                toTals = (int)taskResult.appointmentList[0].completedTask;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // Offline facility shifts count the tasks of every attending client under
                    // facShiftId.
                    if (Options_Screen.isFacilityShift)
                    {
                        var clientAppointment = await dbOffline.GetClientsList(facShiftId);
                        var dbClients = clientAppointment.ToList();
                        foreach (AppointmentInfo_Fac_Clients clients in dbClients)
                        {
                            var _attendance = await dbOffline.Get_Fac_CL_Attendance(clients.AppointmentId);
                            // A locally recorded attendance answer overrides the client's stored
                            // IsAttend and AbsentReasons.
                            if (_attendance.Count > 0)
                            {
                                clients.IsAttend = _attendance[0].IsAttend;
                                clients.AbsentReasons = _attendance[0].Reason;
                            }

                            // A client is skipped only when IsAttend is exactly "no". The
                            // comparison is case-sensitive, so "No" or a blank value still counts
                            // the client's tasks.
                            bool _isIncludeCl = true;
                            if (string.IsNullOrWhiteSpace(clients.IsAttend))
                            {
                                _isIncludeCl = true;
                            }
                            else
                            {
                                if (clients.IsAttend.Equals("no"))
                                {
                                    _isIncludeCl = false;
                                }
                                else
                                {
                                    _isIncludeCl = true;
                                }
                            }

                            if (_isIncludeCl)
                            {
                                // Only entries with Type "T" and a blank Prn are counted as
                                // required tasks.
                                var yTasks = await dbOffline.GetYesNoTasks(clients.AppointmentId);
                                for (int i = 0; i < yTasks.Count; i++)
                                {
                                    if (yTasks[i].Type.Equals("T"))
                                    {
                                        if (string.IsNullOrWhiteSpace(yTasks[i].Prn))
                                        {
                                            var t = new ClockInTaskModel2
                                            {
                                                questions = yTasks[i].Questions,
                                                queId = yTasks[i].QueId
                                            };
                                            listTask.Add(t);
                                        }
                                    }
                                }
                                // listTask is never cleared between clients, so after the last
                                // client tTotal is the total over all included clients. For
                                // example, 3 tasks for client A and 2 for client B give listTask 5
                                // and tTotal 5, while toTals adds up each client's answered
                                // entries.
                                tTotal = listTask.Count;
                                var savedT = await dbOffline.GetSelectedTasks(clients.AppointmentId);
                                var sT = savedT.ToList();
                                if (sT.Count > 0)
                                {
                                    // Only the first saved record per appointment is read. Entries
                                    // with a blank isPRN are counted as answered, which matches
                                    // the blank-Prn rule used for the totals.
                                    foreach (var item in sT[0].ListTaskYesNo)
                                    {

                                        if (string.IsNullOrWhiteSpace(item.isPRN))
                                        {
                                            toTals++;
                                        }

                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A regular shift offline uses the same task and answer rules for its
                        // single appointment.
                        var yTasks = await dbOffline.GetYesNoTasks(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        for (int i = 0; i < yTasks.Count; i++)
                        {
                            if (yTasks[i].Type.Equals("T"))
                            {
                                if (string.IsNullOrWhiteSpace(yTasks[i].Prn))
                                {
                                    var t = new ClockInTaskModel2
                                    {
                                        questions = yTasks[i].Questions,
                                        queId = yTasks[i].QueId
                                    };
                                    listTask.Add(t);
                                }
                            }
                        }
                        tTotal = listTask.Count;
                        var savedTask = await dbOffline.GetSelectedTasks(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        var sT = savedTask.ToList();
                        if (sT.Count > 0)
                        {
                            foreach (var item in sT[0].ListTaskYesNo)
                            {
                                if (string.IsNullOrWhiteSpace(item.isPRN))
                                {
                                    toTals++;
                                }
                            }
                        }
                    }
                }
                // For example, 5 counted tasks with 3 answered gives 5 > 3, so the alert is shown
                // and the page pops. 5 of 5 or more answered lets the form stay.
                if (tTotal > toTals)
                {
                    try
                    {
                        ifAllTaskComplete = false;
                        // The alert and pop are queued to the main thread. isViewInPresentState is
                        // read when the queued code runs, not when it is queued.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (isViewInPresentState)
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_othercomments_taskErrors, AppResources.alert_ok);
                                await Navigation.PopAsync();
                            }
                        });
                    }
                    catch (IndexOutOfRangeException ex)
                    {
                        // In this path the alert is queued, but the pop is awaited directly, so
                        // the page can leave before the alert appears.
                        if (isViewInPresentState)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_othercomments_taskErrors, AppResources.alert_ok);
                            });
                            await Navigation.PopAsync();
                        }
                    }
                }

                // Runs whether or not the pop above was queued, so saved answers are still loaded
                // into the page.
                await GetShiftDetailService();
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments" }
                });
            }
            // Outside the try, so the overlay is cleared even when counting or loading threw.
            indicatorLayout.IsVisible = false;
            actIndicator2.IsRunning = false;
            actIndicator2.IsVisible = false;
        }

        /// <summary>
        /// Handles a tap on one of the three faces. It finds the face's column from the position of
        /// its StackLayout in smiliesGrid, gives the tapped face its coloured image, resets the
        /// other two to shift_circle.png, and records "Hard", "Ok" or "Easy".
        /// </summary>
        void TapSmily_Tapped(object sender, EventArgs e)
        {
            try
            {
                var image = (Xamarin.Forms.Image)sender;
                // The image sits inside a StackLayout, which sits inside smiliesGrid. The index of
                // that StackLayout in the grid's Children is 0, 1 or 2 for sad, neutral and happy,
                // the order in which the constructors added them.
                var parent = (Xamarin.Forms.StackLayout)image.Parent;
                Grid parent2 = (Grid)parent.Parent;
                var index = parent2.Children.IndexOf(parent);
                if (index == 0)
                {
                    // Only an unselected face, one still showing shift_circle.png, reacts, so
                    // tapping the face that is already selected changes nothing.
                    if (image.Source.ToString().Equals("File: shift_circle.png"))
                    {
                        image.Source = "hard_red.png";
                        ((Image)((StackLayout)parent2.Children[1]).Children[0]).Source = "shift_circle.png";
                        ((Image)((StackLayout)parent2.Children[2]).Children[0]).Source = "shift_circle.png";
                        // The other faces are reset by reaching into the first child of their
                        // StackLayouts, which depends on the image being added before the label.
                        strHows_Shift = "Hard";
                    }
                }
                else if (index == 1)
                {
                    if (image.Source.ToString().Equals("File: shift_circle.png"))
                    {
                        image.Source = "ok_org.png";
                        ((Image)((StackLayout)parent2.Children[0]).Children[0]).Source = "shift_circle.png";
                        ((Image)((StackLayout)parent2.Children[2]).Children[0]).Source = "shift_circle.png";
                        // Selecting the middle face resets the faces at positions 0 and 2.
                        strHows_Shift = "Ok";
                    }
                }
                else if (index == 2)
                {
                    if (image.Source.ToString().Equals("File: shift_circle.png"))
                    {
                        image.Source = "easy_green.png";
                        ((Image)((StackLayout)parent2.Children[0]).Children[0]).Source = "shift_circle.png";
                        ((Image)((StackLayout)parent2.Children[1]).Children[0]).Source = "shift_circle.png";
                        // Selecting the last face resets the faces at positions 0 and 1. The
                        // recorded text is what CallServiceSaveTask sends as
                        // caregiverShiftExperience.
                        strHows_Shift = "Easy";
                    }
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties(){
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "OtherComments/TapSmily_Tapped" }
                });
            }
        }
    }
}
