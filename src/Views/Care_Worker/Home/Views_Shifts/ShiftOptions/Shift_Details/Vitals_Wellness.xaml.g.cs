#pragma warning disable 1591

using System;
using Garsania.Resources;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details {
    public partial class Vitals_Wellness : ContentPage {
        // The named controls of the page, created in InitializeComponent below.
        private StackLayout top_layout, stackClockOut, stackRefused, MyLayout1, MyLayout2, MyLayout3, MyLayout4, MyLayout5, MyLayout6, MyLayout7;
        private Grid clientDetails;
        private Image bg_Image;
        private Label weightLBL, bloodLBL, glucoseLBL, respirationLBL, pulseLBL, temperatureLBL, o2Sat, addTitle;
        private ContentView overlay;
        private Entry EnteredRecord, EnteredRecord2;

        private void InitializeComponent() {
            Color titleColor = Color.FromHex("#393F4D");
            Color valueColor = Color.FromHex("#21184C");
            Color borderColor = Color.FromHex("#EEEEEE");

            Frame CreateTile(StackLayout layout, string image, Label valueLabel, string unit, string title, EventHandler onRecord, bool expand) {
                LayoutOptions horizontal = expand ? LayoutOptions.CenterAndExpand : LayoutOptions.Center;
                layout.Children.Add(new Image { Source = image, HeightRequest = 50, VerticalOptions = LayoutOptions.Center });
                valueLabel.Text = unit;
                valueLabel.TextColor = valueColor;
                valueLabel.VerticalOptions = LayoutOptions.Center;
                valueLabel.HorizontalOptions = horizontal;
                valueLabel.FontSize = 18;
                layout.Children.Add(valueLabel);
                layout.Children.Add(new Label { Text = title, FontSize = 13, VerticalOptions = LayoutOptions.Center, HorizontalOptions = horizontal });
                Button record = new Button {
                    Text = AppResources.btn_Record,
                    TextColor = Color.Black,
                    VerticalOptions = expand ? LayoutOptions.CenterAndExpand : LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.White,
                    BorderWidth = 1,
                    WidthRequest = 150,
                    HeightRequest = 40
                };
                record.Clicked += onRecord;
                layout.Children.Add(record);
                return new Frame {
                    BorderColor = borderColor,
                    BackgroundColor = Color.White,
                    HasShadow = false,
                    CornerRadius = 0,
                    Content = layout
                };
            }

            BackgroundColor = Color.White;
            Title = AppResources.title_Vitals;

            AbsoluteLayout root = new AbsoluteLayout { VerticalOptions = LayoutOptions.Fill };

            StackLayout main = new StackLayout { Orientation = StackOrientation.Vertical };
            AbsoluteLayout.SetLayoutBounds(main, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(main, AbsoluteLayoutFlags.All);

            top_layout = new StackLayout { Orientation = StackOrientation.Vertical, IsVisible = true };
            clientDetails = new Grid { Margin = new Thickness(20, 20, 20, 0), HeightRequest = 170, IsVisible = false };
            top_layout.Children.Add(clientDetails);
            bg_Image = new Image { Source = "hospital_well.png", HeightRequest = 170, Aspect = Aspect.Fill };
            top_layout.Children.Add(bg_Image);

            stackClockOut = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, -60, 5, 0),
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            TapGestureRecognizer clockOutTap = new TapGestureRecognizer();
            clockOutTap.Tapped += ClockoutClicked;
            stackClockOut.GestureRecognizers.Add(clockOutTap);
            stackClockOut.Children.Add(new Image { Source = "checkout_well.png", WidthRequest = 30, HeightRequest = 30 });
            stackClockOut.Children.Add(new Label {
                Text = AppResources.lbl_clockout,
                TextColor = titleColor,
                FontSize = 25,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(5, 0, 25, 0),
                VerticalOptions = LayoutOptions.Center
            });
            top_layout.Children.Add(stackClockOut);
            main.Children.Add(top_layout);

            Grid vitals = new Grid { RowSpacing = 0, ColumnSpacing = 0, BackgroundColor = Color.White };
            vitals.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            vitals.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            vitals.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            MyLayout1 = new StackLayout();
            weightLBL = new Label();
            vitals.Children.Add(CreateTile(MyLayout1, "record_weight.png", weightLBL, AppResources.lbl_LB, AppResources.lbl_Weight, OnClickRecord1, true), 0, 0);

            MyLayout2 = new StackLayout();
            bloodLBL = new Label();
            vitals.Children.Add(CreateTile(MyLayout2, "record_blood.png", bloodLBL, AppResources.lbl_MMHG, AppResources.lbl_BloodPressure, OnClickRecord2, true), 1, 0);

            MyLayout3 = new StackLayout();
            glucoseLBL = new Label();
            vitals.Children.Add(CreateTile(MyLayout3, "record_glucose.png", glucoseLBL, AppResources.lbl_MGDL, AppResources.lbl_Glucose, OnClickRecord3, false), 0, 1);

            MyLayout4 = new StackLayout();
            respirationLBL = new Label();
            vitals.Children.Add(CreateTile(MyLayout4, "respiration.png", respirationLBL, AppResources.lbl_RespBMP, AppResources.lbl_Respirations, OnClickRecord4, false), 1, 1);

            MyLayout5 = new StackLayout();
            pulseLBL = new Label();
            vitals.Children.Add(CreateTile(MyLayout5, "pulse.png", pulseLBL, AppResources.lbl_BMP, AppResources.lbl_Pulse, OnClickRecord5, false), 0, 2);

            MyLayout6 = new StackLayout();
            temperatureLBL = new Label();
            vitals.Children.Add(CreateTile(MyLayout6, "temperature.png", temperatureLBL, AppResources.lbl_F, AppResources.lbl_Temperature, OnClickRecord6, false), 1, 2);

            MyLayout7 = new StackLayout();
            o2Sat = new Label();
            Frame o2Frame = CreateTile(MyLayout7, "o2sat.png", o2Sat, AppResources.lbl_o2Unit, AppResources.lbl_O2Sat, OnClickRecord7, false);
            Grid.SetRow(o2Frame, 3);
            Grid.SetColumnSpan(o2Frame, 2);
            vitals.Children.Add(o2Frame);

            main.Children.Add(new ScrollView { Content = vitals });
            root.Children.Add(main);

            overlay = new ContentView {
                IsVisible = false,
                BackgroundColor = Color.FromHex("#C0808080"),
                Padding = new Thickness(10, 0)
            };
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);

            StackLayout dialog = new StackLayout {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HeightRequest = 270,
                WidthRequest = 300,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 20, 0, 0)
            };

            addTitle = new Label {
                BackgroundColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 40,
                WidthRequest = 250,
                FontSize = 20,
                Margin = new Thickness(5),
                TextColor = valueColor,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Text = AppResources.lbl_AddWeight
            };
            dialog.Children.Add(addTitle);

            EnteredRecord = new Entry {
                Placeholder = "Record",
                TextColor = Color.Black,
                HeightRequest = 40,
                Keyboard = Keyboard.Numeric,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 250
            };
            dialog.Children.Add(EnteredRecord);

            EnteredRecord2 = new Entry {
                Placeholder = "Record",
                IsVisible = false,
                Keyboard = Keyboard.Numeric,
                TextColor = Color.Black,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 250
            };
            dialog.Children.Add(EnteredRecord2);

            stackRefused = new StackLayout { Margin = new Thickness(25, 0, 0, 0), Orientation = StackOrientation.Vertical };
            dialog.Children.Add(stackRefused);

            StackLayout buttons = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 300,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            Button cancel = new Button {
                Text = AppResources.btn_Cancel,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(5, 0, 5, 0),
                BorderWidth = 1,
                WidthRequest = 120,
                BorderColor = titleColor,
                BackgroundColor = Color.White,
                TextColor = titleColor
            };
            cancel.Clicked += OnCancelButtonClicked;
            buttons.Children.Add(cancel);

            Button save = new Button {
                Text = AppResources.btn_Save,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(5, 0, 5, 0),
                WidthRequest = 100,
                BackgroundColor = titleColor,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold
            };
            save.Clicked += OnOKButtonClicked;
            buttons.Children.Add(save);

            dialog.Children.Add(buttons);
            overlay.Content = dialog;
            root.Children.Add(overlay);

            Content = root;

            ToolbarItem notificationItem = new ToolbarItem {
                Name = "MenuItem1",
                Icon = "ic_notifications.png",
                Order = ToolbarItemOrder.Primary,
                Text = "Notification",
                Priority = 1
            };
            notificationItem.Activated += OnNotificationCLick;
            ToolbarItems.Add(notificationItem);

            ToolbarItem homeItem = new ToolbarItem {
                Text = "Home",
                Icon = "ic_home.png",
                Priority = 2,
                Order = ToolbarItemOrder.Primary
            };
            homeItem.Activated += OnClick;
            ToolbarItems.Add(homeItem);
        }
    }
}
