/*
 * Builds a medication screen for one shift entirely in code. The screen has a header with the
 * client's photo, name and shift hours, a clock-out link, and a scrolling grid with one card per
 * medication. With internet access the cards come from two web calls, the medication list and the
 * list of doses already given, matched by medication id; without it they come from the local
 * database. Every card's tick icon shares one tap recognizer, whose handler copies the icon's
 * medication id and type into fields and then records a dose or, if the icon already shows the
 * undo image, deletes it. A dose recorded offline is stored locally, and the offline loader later
 * reads that row back as its given time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Segment;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Medication_Form : ContentPage
    {
        /// <summary>
        /// Position of the shift in Shift_Summaries.shiftDetails_List; every shift value on this
        /// page (appointment, client, times, user ids) is read through it, so it must stay a valid
        /// index for that list while the page is open.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Local database manager; it is set in the constructor before either loader runs, because
        /// the offline loader and offline recording both use it.
        /// </summary>
        DBConnection dbOffline;

        /// <summary>
        /// Holds one medication card per row; the loaders add a row definition per item and place
        /// the card at that row index, and the grid is wrapped in a ScrollView so long lists
        /// scroll.
        /// </summary>
        Grid grid = new Grid { VerticalOptions = LayoutOptions.StartAndExpand };
        List<string> listData = new List<string>();
        public static Boolean boolStatus;
        int row;
        /// <summary>
        /// One recognizer is shared by every tick icon on every card; the handler tells the cards
        /// apart through the sender image, not through the recognizer.
        /// </summary>
        TapGestureRecognizer Given = new TapGestureRecognizer();
        /// <summary>
        /// Attached to the clock-out link in the header; it opens the comments page for the same
        /// shift.
        /// </summary>
        TapGestureRecognizer clockOutTap = new TapGestureRecognizer();
        Button btnWellness = new Button { VerticalOptions = LayoutOptions.EndAndExpand, Text = AppResources.btn_Wellness, BackgroundColor = Color.LightGreen, TextColor=Color.White};
        /// <summary>
        /// Set from the tapped icon just before a record or undo call and read by those calls, so
        /// it always refers to the card tapped most recently.
        /// </summary>
        string medicationId = "";
        /// <summary>
        /// Medication type taken from the tapped icon's ClassId; it is sent with a recorded dose
        /// and stored in the offline row.
        /// </summary>
        string strMedicationType = "";

        /// <summary>
        /// Only loads the XAML; none of the header, cards or data loading below is built on this
        /// path.
        /// </summary>
        public Medication_Form()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the whole layout in code under the XAML container named parent, in this order:
        /// header, title, scrolling card grid. It then starts loading the cards.
        /// </summary>
        public Medication_Form(int indexValue)
        {
            
            InitializeComponent();
            // Sets the back-button text shown when another page is pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "Back");
            this.indexValue = indexValue;

            try
            {
                // Taken before any loading starts because the offline path needs it as soon as the
                // layout is built.
                dbOffline = DBConnection.DefaultManager;
                //Segment Analytics
                Analytics.Client.Screen(Settings.MobilePhone, "Medication Screen Called",
                    new Segment.Model.Properties()
                        .Add("type", "Caregiver App"));
                // Handlers are wired once here; the card icons and the clock-out link created
                // later reuse these same recognizers.
                clockOutTap.Tapped += ClockoutClicked;
                Given.Tapped += BtnGiven_Clicked;

                //-------------------All Views---------------
                var headerLayout = new StackLayout
                {
                };
                // Added first so the header sits above the title and the card list; row counts the
                // top-level pieces added.
                parent.Children.Add(headerLayout);
                row++;
                //------------------------------Heading Txt----------
                //---------------Facility Shift
                if (ToolbarItems.Count > 0) {
                    // Puts the stored badge count on the second toolbar item, drawn as white text
                    // on red.
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1],
                        Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
                // Default header image. Exactly one of the two branches below always runs, and
                // each hides this logo once its client header is built.
                Image logo = new Image
                {
                    Source = "hospital_well.png",
                    HeightRequest = 170,
                    WidthRequest = 100,
                    Aspect = Aspect.Fill
                };
                headerLayout.Children.Add(logo);

                // Facility shifts get the client header and, just below, a hidden clock-out link;
                // the home-care branch builds the same header but keeps the link.
                if (Options_Screen.isFacilityShift)
                {
                    // Starts hidden and is made visible only after its content is filled in, so a
                    // failure part way leaves it off screen.
                    Grid gridFacility = new Grid
                    {
                        Margin = new Thickness(20, 20, 20, 0),
                        IsVisible = false
                    };
                    headerLayout.Children.Add(gridFacility);

                    gridFacility.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Auto) });
                    gridFacility.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                    gridFacility.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });


                    // Shows the shift window in 12-hour form; for example a start of 09:00 and end
                    // of 17:00 give " From 09:00 AM To 05:00 PM". Any time that DateTime.Parse
                    // rejects throws to the outer catch.
                    Label lbl = new Label
                    {
                        Text = " From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt"),
                        TextColor = Color.Black,
                        FontSize = 15
                    };
                    Label lbl4 = new Label
                    {
                        Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName,
                        FontAttributes = FontAttributes.Bold,
                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    };
                    lbl4.FontSize = 20;
                    string imgUrl = "";
                    // A blank image URL falls back to the bundled placeholder file name.
                    if (!String.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl))
                    {
                        imgUrl = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
                    }
                    else
                    {
                        imgUrl = "sample_User.png";
                    }
                    ImageSource  imagesource = "sample_User.png";
                    // The placeholder file name is not an absolute URI, so new Uri throws for it
                    // and the catch keeps the placeholder as a file source; only a real absolute
                    // URL loads from the network.
                    try
                    {
                        imagesource = ImageSource.FromUri(new Uri(imgUrl));
                    }
                    catch(Exception abc)
                    {
                       imagesource = "sample_User.png";
                    }
                    // Corner radius 400 / 8 = 50 is half of the 100 by 100 size, and with clipping
                    // on this shows the photo as a circle.
                    var ImageLayout = new Frame
                    {
                        CornerRadius = 400 / 8,
                        HeightRequest = 100,
                        WidthRequest = 100,
                        HorizontalOptions = LayoutOptions.Center,
                        Padding = 0,
                        IsClippedToBounds = true,
                        BackgroundColor = Color.White,
                        Content = new Image
                        {
                            Source = imagesource,
                            
                                HorizontalOptions = LayoutOptions.Center,
                           
                                VerticalOptions = LayoutOptions.Center
                        }
                    };

                    var stack_LabelLayout = new StackLayout { };

                    var stck_Data = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };

                    var itemInfo = new StackLayout { Orientation = StackOrientation.Horizontal };

                    stck_Data.Children.Add(lbl4);
                    stck_Data.Children.Add(lbl);
                    stck_Data.Children.Add(itemInfo);

                    // Client name, times and the empty info row go in column 1, and the round
                    // photo in column 0 to its left.
                    gridFacility.Children.Add(stck_Data, 1, 0);
                    gridFacility.Children.Add(ImageLayout, 0, 0);

                    gridFacility.IsVisible = true;
                    logo.IsVisible = false;
                 }

                // The negative top margin of 60 pulls the link up into the header area, and
                // EndAndExpand pushes it to the right edge.
                var clockOut = new StackLayout { Orientation=StackOrientation.Horizontal, Margin = new Thickness(0, -60, 5, 20), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand};
                headerLayout.Children.Add(clockOut);
                clockOut.GestureRecognizers.Add(clockOutTap);
                Image image = new Image
                {
                    Source = ImageSource.FromFile("checkout_well.png"),
                    WidthRequest = 30,
                    HeightRequest = 30
                    
                };
                clockOut.Children.Add(image);
                // The clock-out link is still built for facility shifts but kept hidden, so
                // tapping cannot reach the comments page from here.
                if (Options_Screen.isFacilityShift)
                {
                    clockOut.IsVisible = false;
                    
                }
                if (!Options_Screen.isFacilityShift)
                {
                    // Same header as the facility branch, built for shifts that are not facility
                    // shifts.
                    Grid gridHomecare = new Grid
                    {
                        Margin = new Thickness(20, 20, 20, 0),
                        IsVisible = false
                    };
                    headerLayout.Children.Add(gridHomecare);

                    gridHomecare.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Auto) });
                    gridHomecare.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                    gridHomecare.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });


                    // Same 12-hour start/end text as the facility header.
                    Label lbl = new Label
                    {
                        Text = " From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt"),
                        TextColor = Color.Black,
                        FontSize = 15
                    };
                    Label lbl4 = new Label
                    {
                        Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName,
                        FontAttributes = FontAttributes.Bold,
                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    };
                    lbl4.FontSize = 20;
                    string imageUrl = "";
                    if (!String.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl))
                    {
                        imageUrl = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
                    }
                    else
                    {
                        imageUrl = "sample_User.png";
                    }
                    ImageSource imgSrc = "sample_User.png";
                    // As above, the placeholder name fails as a URI and is used as a file source
                    // instead.
                    try
                    {
                        imgSrc = ImageSource.FromUri(new Uri(imageUrl));
                    }
                    catch(Exception e)
                    {
                        imgSrc = "sample_User.png";
                    }
                    // Radius 50 on a 100-unit frame gives a round photo.
                    var ImageLayouts = new Frame
                    {
                        CornerRadius = 400 / 8,
                        HeightRequest = 100,
                        WidthRequest = 100,
                        HorizontalOptions = LayoutOptions.Center,
                        Padding = 0,
                        IsClippedToBounds = true,
                        BackgroundColor = Color.White,
                        Content = new Image
                        {
                            Source = imgSrc,

                            HorizontalOptions = LayoutOptions.Center,

                            VerticalOptions = LayoutOptions.Center
                        }
                    };
                    var stackLbl = new StackLayout { };

                    var stck_Data = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };

                    var itemInfo = new StackLayout { Orientation = StackOrientation.Horizontal };

                    stck_Data.Children.Add(lbl4);
                    stck_Data.Children.Add(lbl);
                    stck_Data.Children.Add(itemInfo);

                    gridHomecare.Children.Add(stck_Data, 1, 0);
                    gridHomecare.Children.Add(ImageLayouts, 0, 0);

                    // Shown only after both columns are filled.
                    gridHomecare.IsVisible = true;
                    
                    logo.IsVisible = false;
                   

                }
                // Text for the clock-out link; it sits beside the check-out icon in the same
                // tappable row.
                var clockOutLbl = new Label
                {
                    Text = AppResources.lbl_clockout,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 25,
                    TextColor = Color.FromHex("#393f4d"),
                    Margin = new Thickness(5, 0, 25, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                clockOut.Children.Add(clockOutLbl);



                // Screen title placed between the header and the card list.
                var lbl1 = new Label { Text = AppResources.lbl_Medication, FontAttributes = FontAttributes.Bold, FontSize = 25, TextColor = Color.FromHex("#393f4d"), Margin = new Thickness(20, 10, 0, 0) };
                parent.Children.Add(lbl1);
                row++;

                // The card grid is wrapped in a ScrollView so a long medication list scrolls.
                parent.Children.Add(new ScrollView { Content = grid });


                // Online and offline loading are exclusive. CallServiceGetData is started without
                // being awaited, so the constructor returns while the two requests are still
                // running and the cards appear when they finish.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    CallServiceGetData();
                }
                else
                {
                    CallOfflineData();
                }

                btnWellness.Clicked += btnAddWellness;
            }
            catch (Exception abc)
            {
                // Any failure while building the page is only sent to analytics; the page still
                // opens with whatever was built before the exception.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", abc.StackTrace)
                    .Add("Exception Message ", abc.Message)
                    .Add("Exception Class ", "Medication_Form"));
            }
        }

        /// <summary>
        /// Builds the cards from the medication rows stored locally for this shift's appointment. A
        /// row whose Status holds a time counts as given and gets no tick icon.
        /// </summary>
        async void CallOfflineData()
        {
            try
            {
                // Nothing is fetched over the network here, so the loading indicator is hidden at
                // once.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
                var listOffline = await dbOffline.GetMedications(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                var list = listOffline.ToList();
                int i = list.Count;

                try
                {
                    // Each stored medication gets its own grid row; the row definition is added
                    // before the card is placed at the same index.
                    for (int index = 0; index < list.Count; index++)
                    {
                        var timeOfDayList = new List<string>();
                        var amount = new List<string>();
                        var dosage = new List<string>();
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                        try
                        {
                            // Each time-of-day entry adds one formatted time and, where present,
                            // its amount and its dosage with unit; e.g. time 14:30, dosage 5, unit
                            // mg add "02:30 PM" and "5 mg". An entry whose time cannot be parsed
                            // throws into the empty catch, which ends collection for that
                            // medication, and the card is built with what was gathered.
                            var value = list[index].TimeOfDayList;
                            if (value != null)
                                for (int i1 = 0; i1 < value.Count; i1++)
                                {
                                    var obj = value[i1];
                                    var TimeOfDay = DateTime.Parse(obj.TimeOfDay ?? "").ToString("hh:mm tt");
                                    timeOfDayList.Add(TimeOfDay ?? "");
                                    var Amount = obj.Amount;
                                    if (!String.IsNullOrWhiteSpace(Amount.ToString()))
                                    {
                                        amount.Add(Amount.ToString());
                                    }
                                    var Dosage = obj.Dosage;
                                    var DosageUnit = obj.DosageUnit;
                                    if (!String.IsNullOrWhiteSpace(Dosage.ToString()))
                                    {
                                        dosage.Add(Dosage.ToString() + " " + DosageUnit.ToString());
                                    }
                                }
                        }
                        catch (Exception abc)
                        {
                        }
                        //-------------------------------
                        string strStatus = "";
                        // Set to 1 when the medication already has a recorded dose; it decides
                        // below whether the tick icon is added.
                        int flagId = 0;
                       
                        if (list[index].MedicationId != null)
                        {
                            
                            if (list[index].MedicationId == list[index].MedicationId)
                            {
                                
                                    // Status holds the time string saved by CallServiceGiven when
                                    // a dose was recorded offline; it is parsed back and shown as
                                    // a 12-hour time.
                                    if (list[index].Status != null)
                                    {
                                        flagId = 1;
                                        strStatus = "Recorded at: " + DateTime.Parse(list[index].Status).ToString("hh:mm tt");
                                    }
                                    else
                                    {
                                        strStatus = "Not given";
                                    }

                            }
                        }
                        
                        //------------------------------
                        var layerFrame = new Frame
                        {
                            HasShadow = false,
                            Margin = new Thickness(5, 10, 5, 0),
                            OutlineColor = Color.FromHex("#21184c"),
                            Padding = new Thickness(20),
                            BackgroundColor = Color.White
                        };
                        // Each card is a white outlined frame in column 0 at the grid row matching
                        // this medication's index.
                        grid.Children.Add(layerFrame, 0, index);

                        // Inner two-column grid: the text stack takes two thirds (2* to 1*) and
                        // the icon goes in the last third. BtnGiven_Clicked depends on the text
                        // stack being this grid's first child.
                        var row = new Grid { VerticalOptions = LayoutOptions.Fill };
                        StackLayout layout = new StackLayout() { Orientation = StackOrientation.Vertical };
                        row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                        row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        row.Children.Add(layout, 0, 0);
                       

                        layerFrame.Content = row;

                        //--------------------------------------------------
                        var TimeofDay = list[index].Frequency;
                        var route = list[index].Route;
                        var status = list[index].MedicationStatus;
                        var precautions = list[index].Precautions;
                        var instediction = list[index].Instructions;
                        var unitType = list[index].AmountUnit;
                        // Status text, added to the stack last below; the tap handler finds it as
                        // the last child and rewrites it after a record or undo.
                        Label lbl = new Label { Text = strStatus };
                        // Joined lists read like "5 mg, 10 mg" when a medication has several
                        // time-of-day entries.
                        Label lbl10 = new Label { Text = AppResources.lbl_Dosage + string.Join(", ", dosage) };
                        var lbl_Type = new Label { Text = AppResources.medicationType + unitType };
                        var lbl9 = new Label
                        {
                            Text = AppResources.lbl_TOD + string.Join(", ", timeOfDayList), 
                            
                        };
                        new Label { Text = AppResources.lbl_NoPills + list[index].NumberOfPills };

                        Label lbl12 = new Label { Text = AppResources.lbl_Amount + string.Join(", ", amount) };
                        var lbl3 = new Label { Text = AppResources.lbl_Frequency + TimeofDay };
                        var lbl5 = new Label { Text = AppResources.lbl_Instructions + instediction };
                        Label lbl13 = new Label { Text = AppResources.medicationRoute + route };
                        Label lbl14 = new Label { Text = AppResources.medicationStatus + status };
                        Label lbl15 = new Label { Text = AppResources.medicationPrecautions + precautions };
                        var lbl7 = new Label { Text = list[index].TypeOfMedication, FontAttributes = FontAttributes.Bold };
                        lbl7.FontSize = 23;
                        // The icon carries the medication id in AutomationId and its type in
                        // ClassId; these are what the tap handler reads to know which medication
                        // was tapped.
                        Image addImage = new Image { Source = "checked_well.png", HeightRequest = 40,  WidthRequest = 40, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Start, AutomationId = list[index].MedicationId, ClassId = list[index].TypeOfMedication };
                        addImage.GestureRecognizers.Add(Given);
                        Image changedImage = new Image { Source = "notchecked_well.png", HeightRequest = 40, WidthRequest =40, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Start };
                        layout.Children.Add(lbl7);
                        lbl7.FontAttributes = FontAttributes.Bold;
                        lbl7.FontSize = 23;
                        // The single time of day, if stored, appears under the name in the current
                        // culture's short time pattern.
                        if (!String.IsNullOrWhiteSpace(list[index].TimeofDay))
                        {
                            var Time = DateTime.Parse(list[index].TimeofDay);
                            var time = Time.ToString("t");
                            Label lbl11 = new Label { Text = time };
                            layout.Children.Add(lbl11);
                        }
                        // Each detail line is added only when its value is non-blank, so cards
                        // show only the fields that are filled in. The time-of-day line is the
                        // exception and is always added.
                        if (!String.IsNullOrWhiteSpace(unitType))
                        {
                            layout.Children.Add(lbl_Type);
                        }
                        if (dosage.Count > 0)
                        {
                            layout.Children.Add(lbl10);
                        }
                        layout.Children.Add(lbl9);
                        if (amount.Count > 0)
                        {
                            layout.Children.Add(lbl12);
                        }
                        if (!String.IsNullOrWhiteSpace(TimeofDay))
                        {
                            layout.Children.Add(lbl3);
                        }
                        if (!String.IsNullOrWhiteSpace(route))
                        {
                            layout.Children.Add(lbl13);
                        }
                        if (!String.IsNullOrWhiteSpace(status))
                        {
                            layout.Children.Add(lbl14);
                        }
                        if (!String.IsNullOrWhiteSpace(precautions))
                        {
                            layout.Children.Add(lbl15);
                        }
                        if (!String.IsNullOrWhiteSpace(instediction))
                        {
                            layout.Children.Add(lbl5);
                        }
                        // Must stay the last child of the stack, because BtnGiven_Clicked finds
                        // the status label by that position.
                        layout.Children.Add(lbl);

                        // Only medications without a recorded dose get the tick icon, so an
                        // offline-recorded dose cannot be undone from this list.
                        if (flagId == 0)
                        {
                            row.Children.Add(addImage, 1, 0);
                        }

                    }
                }
                catch (Exception e)
                {
                    // A failure while building cards stops the loop; cards already added stay on
                    // screen.
                    e.GetBaseException();
                }
            }
            catch (Exception ex)
            {
                // Failures reading the local database go to analytics and leave the list empty.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Medication_Form"));
            }
        }

        /// <summary>
        /// Opens the comments page for the same shift index when the clock-out link is tapped.
        /// </summary>
        void ClockoutClicked(object sender, EventArgs eventArgs)
        {
            try
            {
                Navigation.PushAsync(new OtherComments(indexValue));
            }

            catch (Exception e)
            {
                e.GetBaseException();
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", e.StackTrace)
                    .Add("Exception Message ", e.Message)
                    .Add("Exception Class ", "Medication_Form"));
            }
        }

        /// <summary>
        /// Pushes the notifications page on top of this one.
        /// </summary>
        void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Medication_Form"));
            }
        }
        /// <summary>
        /// Pushes the wellness page for the same shift index.
        /// </summary>
        void OnCancel(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new HomeWellness(indexValue));
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Medication_Form"));
            }

        }

        private void btnAddWellness(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns a compact JSON text of a request without its jwtToken, for the analytics log.
        /// The request is deep-cloned first so the token is removed only from the copy, and the
        /// original still carries it when it is sent.
        /// </summary>
        private static string DescribeRequest(JObject request)
        {
            var copy = (JObject)request.DeepClone();
            copy.Remove("jwtToken");
            return JsonConvert.SerializeObject(copy);
        }

        /// <summary>
        /// Replaces the app's root page with a new navigation page on Home_Page, dropping the
        /// current navigation stack and using the app's bar colours.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Medication_Form"));
            }
        }

        /// <summary>
        /// Handles a tap on any card icon. It finds the card's status label, stores the icon's
        /// medication id and type in the shared fields, and then undoes or records the dose
        /// depending on the icon image.
        /// </summary>
        private async void BtnGiven_Clicked(object sender, EventArgs e)
        {
            try
            {
                Image image = (Image)sender;
                var lbl = new Label();
                try
                {
                    // The icon's parent is the card's inner grid, whose first child is the text
                    // stack; the status label is that stack's last child. If this lookup fails, a
                    // detached label is used, so the call still runs but nothing on the card
                    // changes text.
                    var lblLayout = ((StackLayout)((Grid)image.Parent).Children[0]);
                    lbl = (Label)lblLayout.Children[lblLayout.Children.Count - 1];
                }
                catch (Exception abc)
                { }
                // These fields must be set before either service call, since both read them
                // instead of taking parameters.
                medicationId = image.AutomationId;
                strMedicationType = image.ClassId;

                // The undo image is set only after a dose is recorded, so it marks a card whose
                // dose can be deleted; any other image records a new dose.
                if (image.Source.ToString().Contains("remove.png"))
                {
                    await Call_Undo_MedicStatus(lbl, image);
                    return;
                }

                await CallServiceGiven(lbl, image);
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Medication_Form"));
            }
        }

        /// <summary>
        /// Response shape with a code, a message and an array of medication models.
        /// </summary>
        class JsonResponseSaveFood
        {
            public string ResponseCode { get; set; }

            public string ResponseMessage { get; set; }

            public MedicationList_Model[] list { get; set; }
        }

        /// <summary>
        /// Response shape with a code, a message and an array of given-medication entries.
        /// </summary>
        class JsonResponse
        {
            public string ResponseCode { get; set; }

            public string ResponseMessage { get; set; }

            public GivenMedicationList[] list { get; set; }
        }

        /// <summary>
        /// One given dose: the medication id and the time it was given, as text.
        /// </summary>
        public class GivenMedicationList
        {
            public string medicationId { get; set; }

            public string medicineGivenTime { get; set; }

        }

        /// <summary>
        /// Fetches the medication list and the given-dose list for the shift, then builds one card
        /// per medication with its given state. Both requests run one after the other on one
        /// HttpClient, and a failed status on either throws to the outer catch before any card is
        /// built.
        /// </summary>
        public async Task CallServiceGetData()
        {
            try
            {

                // The indicator stays up for both requests and is hidden only after both responses
                // are read.
                indicatorLayout.IsVisible = true;
                actIndicator2.IsVisible = true;
                actIndicator2.IsRunning = true;


                using (var httpClient = new HttpClient())
                {
                    String param = "application/json";


                    // The list request carries the creator and client ids and the session token;
                    // the token is removed only from the logged copy.
                    JObject searchParams = new JObject();
                    searchParams.Add("CreatedBy", Shift_Summaries.shiftDetails_List[indexValue].loginUUID);
                    searchParams.Add("careClientUUID", Shift_Summaries.shiftDetails_List[indexValue].uuid);
                    searchParams.Add("jwtToken", Settings.SessionId);


                    JObject jsonRequestBuilder = new JObject();
                    // The given-dose request sends only the appointment id.
                    jsonRequestBuilder.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                    string reqJSON = DescribeRequest(searchParams);

                    // A non-success status throws here, so no cards are built and the failure goes
                    // to analytics.
                    var response = await httpClient.PostAsync(Constants.baseUrl + Constants.getMedication, new StringContent(searchParams.ToString(), Encoding.UTF8, param));
                    response.EnsureSuccessStatusCode();

                    string responseContent = await response.Content.ReadAsStringAsync();
                    var responseContent2 = responseContent;

                    //Segment Analytics
                    Utils.Segment_Analytics.Segment_Webservice(Constants.getMedication, "", responseContent2, reqJSON);


                    response = await httpClient.PostAsync(Constants.baseUrl + Constants.getGivenMedication, new StringContent(jsonRequestBuilder.ToString(), Encoding.UTF8, param));
                    response.EnsureSuccessStatusCode();

                    reqJSON = JsonConvert.SerializeObject(jsonRequestBuilder);
                    responseContent = await response.Content.ReadAsStringAsync();
                    JObject GivenListResult = JsonConvert.DeserializeObject<JObject>(responseContent);
                    var result1 = JsonConvert.DeserializeObject<JObject>(responseContent2);
                    // The response code comes from the medication list response; it is logged with
                    // the second call and decides whether any cards are built.
                    var ResponseCode = result1.GetValue("responseCode")?.ToString() ?? "";

                    //Segment Analytics
                    Utils.Segment_Analytics.Segment_Webservice(Constants.getGivenMedication, ResponseCode,
                        responseContent, reqJSON);


                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsVisible = false;
                    actIndicator2.IsRunning = false;

                    try
                    {
                        // "102" is the code treated as success. Any other code shows a not-found
                        // alert and pops this page.
                        if (ResponseCode.Equals("102"))
                        {
                            var Medicationlist = (JArray)result1.GetValue("list");

                            for (int index = 0; index < Medicationlist.Count; index++)
                            {

                                var obj = (JObject)Medicationlist[index];
                            

                        
                                string lastGivenTime = "";
                                var TimeOfDay=new List<string>();
                                var amount=new List<string>();
                                var dosage=new List<string>();
                                try
                                {
                                    // Collects each time-of-day entry's time, amount and dosage
                                    // with unit, as the offline loader does; e.g. TimeOfDay
                                    // "08:00", Dosage 2, DosageUnit "tablets" add "08:00 AM" and
                                    // "2 tablets". A parse failure stops collection for this
                                    // medication only.
                                    var value = (JArray)obj.GetValue("timeOfDayList");
                                    if (value != null)
                                        for (int i = 0; i < value.Count; i++)
                                        {
                                            var objTime = (JObject)value[i];
                                            var time = DateTime.Parse((objTime.GetValue("TimeOfDay")?.ToString() ?? ""));
                                            var TimeOfDay1 = time.ToString("hh:mm tt");
                                            TimeOfDay.Add(TimeOfDay1 ?? "");
                                            var Amount = objTime.GetValue("Amount");
                                            if(!String.IsNullOrWhiteSpace(Amount.ToString()))
                                            {
                                                amount.Add(Amount.ToString());
                                            }
                                            var Dosage = objTime.GetValue("Dosage");
                                            var DosageUnit = objTime.GetValue("DosageUnit");
                                            if (!String.IsNullOrWhiteSpace(Dosage.ToString()))
                                            {
                                                dosage.Add(Dosage.ToString() + " " + DosageUnit.ToString());
                                            }
                                        }
                                }
                                catch (Exception e)
                                {
                                }

                                // One row definition per medication, matching the row index the
                                // card is placed at.
                                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                                var MedicationString = obj.GetValue("typeOfMedication")?.ToString() + "\nTime of Day: " + obj.GetValue("timeofDay")?.ToString() + "\n" + obj.GetValue("frequency")?.ToString();
                                string strStatus = "";
                                // Becomes 1 only when a given-dose entry with the same medication
                                // id has a given time.
                                int flagId = 0;
                                // Status is worked out only when the given-dose call also returned
                                // "102"; otherwise it stays empty and the tick icon is shown.
                                if ((GivenListResult.GetValue("responseCode")?.ToString() ?? "").Equals("102"))
                                {
                                    var ListOfGivenMedics = (JArray)GivenListResult.GetValue("list");
                                    if (ListOfGivenMedics != null)
                                        for (int i1 = 0; i1 < ListOfGivenMedics.Count; i1++)
                                        {
                                            var obj1 = (JObject)ListOfGivenMedics[i1];
                                            // Each entry that does not match sets "Not given". A
                                            // match with a time records it and breaks; a match
                                            // without a time continues without touching the
                                            // status. E.g. with entries [A without time, B] the
                                            // card for A ends as "Not given", and with [A, B with
                                            // time] the card for B ends as "Recorded at" B's time.
                                            // An empty list leaves the status empty.
                                            if ((obj.GetValue("medicationId")?.ToString() ?? "") ==
                                                (obj1.GetValue("medicationId")?.ToString() ?? ""))
                                            {
                                                if (obj1.GetValue("medicineGivenTime") != null)
                                                {
                                                    flagId = 1;
                                                    var recordTime = Convert.ToDateTime(obj1.GetValue("medicineGivenTime")?.ToString() ??  "");
                                                    strStatus = "Recorded at " + recordTime.ToString("t");
                                                }
                                                else
                                                {
                                                    continue;
                                                }
                                                break;
                                            }

                                            strStatus = "Not given";
                                        }
                                }

                                // Same card frame as the offline cards, placed in column 0 at this
                                // medication's row.
                                var layerFrame = new Frame
                                {
                                    HasShadow = false,
                               
                                    Margin = new Thickness(5, 10, 5, 0),
                                    OutlineColor = Color.FromHex("#21184c"),
                                    Padding = new Thickness(20),
                                    
                                    BackgroundColor = Color.White
                                };
                                grid.Children.Add(layerFrame, 0, index);

                                // Two-thirds text, one-third icon; the text stack must stay the
                                // first child for the tap handler.
                                var row = new Grid { VerticalOptions = LayoutOptions.Fill };
                                StackLayout layout = new StackLayout() { Orientation = StackOrientation.Vertical };
                                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                row.Children.Add(layout, 0, 0);

                                layerFrame.Content = row;

                                var lbl8 = new Label { Text = obj.GetValue("typeOfMedication")?.ToString() ?? "" };
                                lbl8.FontAttributes = FontAttributes.Bold;

                                string TimeofDay = null;
                                string route = null;
                                string status = null;
                                string precautions = null;
                                string instediction = null;
                                string unitTypeOne = null;
                                // These fields are read in order with no null check, so the first
                                // missing key throws and the fields after it stay null. Their
                                // lines are then left off the card below.
                                try
                                {
                                     TimeofDay = obj.GetValue("frequency").ToString();
                                     route = obj.GetValue("route").ToString();
                                     status = obj.GetValue("medicationStatus").ToString();
                                      precautions = obj.GetValue("precautions").ToString();
                                     instediction = obj.GetValue("instructions").ToString();
                                    unitTypeOne = obj.GetValue("amountUnit").ToString();
                                }
                                catch(Exception abc)
                                {
                                    
                                }
                                // The status label is added to the stack last, where the tap
                                // handler finds it.
                                var lbl = new Label { Text = strStatus };
                                Label lbl10 = new Label { Text = AppResources.lbl_Dosage + string.Join(", ", dosage) };
                                var lbl_Type = new Label { Text = AppResources.medicationType + obj.GetValue("amountUnit")?.ToString() };
                                var lbl9 = new Label
                                {
                                    Text = AppResources.lbl_TOD + string.Join(", ", TimeOfDay)
                                };
                                new Label { Text = AppResources.lbl_NoPills + obj.GetValue("numberOfPills")?.ToString() };

                                var lbl12 = new Label { Text = AppResources.lbl_Amount + string.Join(", ", amount)  };
                                var lbl3 = new Label { Text = AppResources.lbl_Frequency + TimeofDay};
                                var lbl5 = new Label { Text = AppResources.lbl_Instructions + obj.GetValue("instructions")?.ToString() };
                                var lbl13 = new Label { Text = AppResources.medicationRoute + obj.GetValue("route")?.ToString() };
                                var lbl14 = new Label { Text = AppResources.medicationStatus + obj.GetValue("medicationStatus")?.ToString() };
                                var lbl15 = new Label { Text = AppResources.medicationPrecautions + obj.GetValue("precautions")?.ToString() };

                                // Medication id and type ride on the icon as AutomationId and
                                // ClassId, empty when missing, for the tap handler.
                                Image addImage = new Image { Source = "checked_well.png", HeightRequest = 40, WidthRequest = 40, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Start, AutomationId = obj.GetValue("medicationId")?.ToString()??"", ClassId = obj.GetValue("typeOfMedication")?.ToString()??"" };
                                addImage.GestureRecognizers.Add(Given);
                                layout.Children.Add(lbl8);
                                lbl8.FontAttributes = FontAttributes.Bold;
                                lbl8.FontSize = 23;
                                // The optional single time is shown in the current culture's short
                                // time pattern.
                                if (!String.IsNullOrWhiteSpace(obj.GetValue("timeofDay")?.ToString() ?? ""))
                                {
                                    var Time = DateTime.Parse(obj.GetValue("timeofDay")?.ToString() ?? "");
                                    var time = Time.ToString("t");
                                    Label lbl11 = new Label { Text = time };
                                    layout.Children.Add(lbl11);
                                }
                                // Detail lines appear only for non-blank fields; the time-of-day
                                // line is always added.
                                if (!String.IsNullOrWhiteSpace(unitTypeOne))
                                {
                                    layout.Children.Add(lbl_Type);
                                }
                                if (dosage.Count > 0)
                                {
                                    layout.Children.Add(lbl10);
                                }
                                layout.Children.Add(lbl9);
                                if (amount.Count > 0)
                                {
                                    layout.Children.Add(lbl12);
                                }
                                if (!String.IsNullOrWhiteSpace(TimeofDay))
                                {
                                    layout.Children.Add(lbl3);
                                }
                                if (!String.IsNullOrWhiteSpace(route))
                                {
                                    layout.Children.Add(lbl13);
                                }
                                if (!String.IsNullOrWhiteSpace(status))
                                {
                                    layout.Children.Add(lbl14);
                                }
                                if (!String.IsNullOrWhiteSpace(precautions))
                                {
                                    layout.Children.Add(lbl15);
                                }
                                if (!String.IsNullOrWhiteSpace(instediction))
                                {
                                    layout.Children.Add(lbl5);
                                }
                                // Kept last so BtnGiven_Clicked can find it by position.
                                layout.Children.Add(lbl);
                                
                                // An icon is always added. A given dose shows the undo image, so a
                                // tap deletes it; otherwise the tick image means a tap records it.
                                if(flagId==0)
                                {
                                    row.Children.Add(addImage, 1, 0);
                                }
                                else
                                {
                                    addImage.Source = "remove.png";
                                    row.Children.Add(addImage, 1, 0);
                                }
                            }
                        }
                        else
                        {
                            // Shown when the medication list code is not "102"; the page is then
                            // closed.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_medicationform_notFound, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                    }
                    catch (Exception exe)
                    {
                        exe.GetBaseException();
                        // Card-building failures are sent to analytics; cards added before the
                        // error stay.
                        Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                            .Add("Exception ", exe.StackTrace)
                            .Add("Exception Message ", exe.Message)
                            .Add("Exception Class ", "Medication_Form"));
                    }
                    searchParams = null;

                    jsonRequestBuilder = null;

                    reqJSON = null;
                    responseContent2 = null;
                    responseContent = null;
                }
            }
            catch (Exception e)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", e.StackTrace)
                    .Add("Exception Message ", e.Message)
                    .Add("Exception Class ", "Medication_Form"));
            }
        }

        /// <summary>
        /// Records a dose of the medication held in the shared fields. Online it posts to the
        /// service and, on code "102", shows the time and switches the icon to undo. Offline it
        /// stores a local row and hides the icon.
        /// </summary>
        public async Task CallServiceGiven(Label lbl, Image btn)
        {
            try
            {
                // Taken once so the same moment goes into the request or local row and into the
                // label.
                var timeS = DateTime.Now;
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    indicatorLayout.IsVisible = true;
                    actIndicator2.IsVisible = true;
                    actIndicator2.IsRunning = true;

                    using (var httpClient = new HttpClient())
                    {
                        String param = "application/json";

                        JObject jsonRequestBuilder = new JObject();
                        jsonRequestBuilder.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        jsonRequestBuilder.Add("medicationId", medicationId);
                        jsonRequestBuilder.Add("TypeOfMedication", strMedicationType);
                        jsonRequestBuilder.Add("jwtToken", Settings.SessionId);
                        // Sent as a JSON date value built from the local clock.
                        jsonRequestBuilder.Add("medicineGivenTime", timeS);
                        string reqJSON = DescribeRequest(jsonRequestBuilder);

                        var response = await httpClient.PostAsync(Constants.baseUrl + Constants.addMedication, new StringContent(jsonRequestBuilder.ToString(), Encoding.UTF8, param));
                        // On a failed status the user is alerted; the check below then throws into
                        // the catch, so the card is left as it was.
                        if (!response.IsSuccessStatusCode)
                        {
                            indicatorLayout.IsVisible = false;
                            actIndicator2.IsVisible = false;
                            actIndicator2.IsRunning = false;
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_webServiceDown, AppResources.alert_ok);
                        }
                        response.EnsureSuccessStatusCode();
                        var responseContent = await response.Content.ReadAsStringAsync();
                        var response1 = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(responseContent);
                        var ResponseCode = response1.GetValue("responseCode")?.ToString() ?? "";

                        //Segment Analytics
                        Utils.Segment_Analytics.Segment_Webservice(Constants.addMedication, ResponseCode,
                            responseContent, reqJSON);



                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsVisible = false;
                        actIndicator2.IsRunning = false;

                        // Only code "102" updates the card; any other code hides the indicator and
                        // leaves the label and icon unchanged.
                        if (ResponseCode.Equals("102"))
                        {
                            lbl.Text = AppResources.lbl_RecordedAT + timeS.ToString("hh:mm tt");
                            // The undo image makes the next tap on this icon call
                            // Call_Undo_MedicStatus.
                            btn.Source = "remove.png";
                        }
                    }
                }
                else
                {
                    // Status keeps the given time as text in the current culture; CallOfflineData
                    // parses it back to show "Recorded at" and to leave out the tick icon.
                    var medicationTable = new MedicationTable()
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        MedicationId = medicationId,
                        TypeOfMedication = strMedicationType,
                        JwtToken = Settings.SessionId,
                        Status = timeS.ToString()
                    };
                    await dbOffline.AddMedications(medicationTable);
                    lbl.Text = AppResources.lbl_RecordedAT + timeS.ToString("hh:mm tt");
                    // The icon is hidden rather than switched to undo, so an offline record cannot
                    // be undone from this screen.
                    btn.IsVisible = false;
                }
                
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Medication_Form"));
            }
        }

        /// <summary>
        /// Deletes the recorded dose for the medication in the shared fields and, on code "102",
        /// puts the card back to not given with the tick icon. Without internet it does nothing.
        /// </summary>
        public async Task Call_Undo_MedicStatus(Label lbl, Image btn)
        {
            try
            {
                var timeS = DateTime.Now;
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    indicatorLayout.IsVisible = true;
                    actIndicator2.IsVisible = true;
                    actIndicator2.IsRunning = true;

                    using (var httpClient = new HttpClient())
                    {
                        String param = "application/json";

                        JObject jsonRequestBuilder = new JObject();
                        jsonRequestBuilder.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        jsonRequestBuilder.Add("medicationId", medicationId);
                        jsonRequestBuilder.Add("jwtToken", Settings.SessionId);
                        // The delete request names the shift's caregiver as creator and carries
                        // the session token, which is left out of the logged copy.
                        jsonRequestBuilder.Add("CreatedBy", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                        

                        string reqJSON = DescribeRequest(jsonRequestBuilder);
                        var response =
                            await httpClient.PostAsync(Constants.baseUrl + Constants.deleteMedication,
                                new StringContent(jsonRequestBuilder.ToString(), Encoding.UTF8, param));
                        // A failed status throws here into the catch, before the card is changed.
                        response.EnsureSuccessStatusCode();
                        var responseContent = await response.Content.ReadAsStringAsync();
                        var response1 = JsonConvert.DeserializeObject<JObject>(responseContent);
                        var ResponseCode = response1.GetValue("responseCode")?.ToString() ?? "";

                        //Segment Analytics
                        Utils.Segment_Analytics.Segment_Webservice(Constants.deleteMedication, ResponseCode,
                            responseContent, reqJSON);


                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsVisible = false;
                        actIndicator2.IsRunning = false;

                        // Only "102" resets the card; the tick image makes the next tap record a
                        // dose again.
                        if (ResponseCode.Equals("102"))
                        {
                            lbl.Text = AppResources.lbl_NotGiven;
                            btn.Source = "checked_well.png";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the delete call are only sent to analytics, and the card keeps its
                // recorded state.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Medication_Form"));
            }
        }

        
    }
}
