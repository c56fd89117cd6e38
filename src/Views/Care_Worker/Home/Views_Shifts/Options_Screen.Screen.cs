/*
 * Builds the shift options page in code: an eight-tile two-column grid plus a full-width address
 * tile, most tiles wired to tap handlers, under a hidden grey loading overlay, with named elements
 * registered in the page's name scope.
 */
using Garsania.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts
{
    public partial class Options_Screen : ContentPage
    {
        Frame drive_frame;
        TapGestureRecognizer ClickReadyDrive;
        Image imgReadyDrive;
        Label drive_Label;
        Frame direction_frame;
        TapGestureRecognizer tap_direction;
        Image img_direction;
        Label lbl_direction;
        Frame sync_frame;
        Image sync_Image;
        Label sync_Label;
        Frame careplan_frame;
        TapGestureRecognizer CarePlan_Tapped;
        Frame clockin_frame;
        TapGestureRecognizer clockin_Tap;
        Image clockin_Img;
        Label clockin_Lbl;
        Frame clockOut_Frame;
        Image clockOut_Btn;
        Label clockOut_Label;
        Frame details_Frame;
        Image shiftBtn;
        Label details_Label;
        Frame ClientAddressView;
        /// <summary>
        /// Starts hidden; it is added after the grid, so it covers the tiles when shown.
        /// </summary>
        ContentView overlay;
        StackLayout stackFrame;
        ActivityIndicator indicator;
        Label loadingLabel;

        private void InitializeComponent()
        {
            var accentColor = Color.FromHex("#393F4D");

            Frame CreateTile(int row, int column, Image image, string icon, Label label, string text)
            {
                image.Source = icon;
                image.HeightRequest = 50;
                image.WidthRequest = 50;
                Grid.SetRow(image, 0);

                label.Text = text;
                label.TextColor = accentColor;
                label.FontSize = 13;
                label.Margin = new Thickness(0, 0, 0, 10);
                label.HorizontalOptions = LayoutOptions.Center;
                label.VerticalOptions = LayoutOptions.Center;
                Grid.SetRow(label, 1);

                var tileContent = new Grid
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 10, 0, 0),
                    Children = { image, label }
                };

                var frame = new Frame
                {
                    CornerRadius = 20,
                    HasShadow = false,
                    BorderColor = accentColor,
                    Padding = new Thickness(0, 8, 0, 8),
                    BackgroundColor = Color.White,
                    Content = tileContent
                };
                Grid.SetRow(frame, row);
                Grid.SetColumn(frame, column);
                return frame;
            }

            this.BackgroundColor = Color.White;
            this.Title = AppResources.titleOptions;

            var grid = new Grid
            {
                ColumnSpacing = 20,
                RowSpacing = 20,
                Margin = new Thickness(20)
            };
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            imgReadyDrive = new Image();
            drive_Label = new Label();
            drive_frame = CreateTile(0, 0, imgReadyDrive, "drive_enabled.png", drive_Label, AppResources.optionscreen_startdrive);
            drive_frame.BackgroundColor = Color.Transparent;
            ClickReadyDrive = new TapGestureRecognizer();
            ClickReadyDrive.Tapped += OnDriveTappedAsync;
            drive_frame.GestureRecognizers.Add(ClickReadyDrive);
            grid.Children.Add(drive_frame);

            img_direction = new Image();
            lbl_direction = new Label();
            direction_frame = CreateTile(0, 1, img_direction, "directions_new.png", lbl_direction, AppResources.optionsScreen_direction);
            tap_direction = new TapGestureRecognizer();
            tap_direction.Tapped += OnDirectionsTapped;
            direction_frame.GestureRecognizers.Add(tap_direction);
            grid.Children.Add(direction_frame);

            sync_Image = new Image();
            sync_Label = new Label();
            sync_frame = CreateTile(1, 0, sync_Image, "sync_enabled.png", sync_Label, AppResources.optionscreen_sync);
            grid.Children.Add(sync_frame);

            careplan_frame = CreateTile(1, 1, new Image(), "careplan_enabled.png", new Label(), AppResources.optionsScreen_careplan);
            CarePlan_Tapped = new TapGestureRecognizer();
            CarePlan_Tapped.Tapped += CarePlan_Tapped1;
            careplan_frame.GestureRecognizers.Add(CarePlan_Tapped);
            grid.Children.Add(careplan_frame);

            clockin_Img = new Image();
            clockin_Lbl = new Label();
            clockin_frame = CreateTile(2, 0, clockin_Img, "clock_in_enabled.png", clockin_Lbl, AppResources.optionscreen_clockin);
            clockin_Tap = new TapGestureRecognizer();
            clockin_Tap.Tapped += OnCheckInTapped;
            clockin_frame.GestureRecognizers.Add(clockin_Tap);
            grid.Children.Add(clockin_frame);

            clockOut_Btn = new Image();
            clockOut_Label = new Label();
            clockOut_Frame = CreateTile(2, 1, clockOut_Btn, "clockout_enabled.png", clockOut_Label, AppResources.optionsScreen_clockout);
            var clockOutTap = new TapGestureRecognizer();
            clockOutTap.Tapped += OnCheckOutTapped;
            clockOut_Frame.GestureRecognizers.Add(clockOutTap);
            grid.Children.Add(clockOut_Frame);

            shiftBtn = new Image();
            details_Label = new Label();
            details_Frame = CreateTile(3, 0, shiftBtn, "shiftdetails_enabled.png", details_Label, AppResources.optionscreen_shiftdetails);
            grid.Children.Add(details_Frame);

            var callagencyFrame = CreateTile(3, 1, new Image(), "callagency_enabled.png", new Label(), AppResources.optionsScreen_callAgency);
            var callagencyTap = new TapGestureRecognizer();
            callagencyTap.Tapped += OnCallTapped;
            callagencyFrame.GestureRecognizers.Add(callagencyTap);
            grid.Children.Add(callagencyFrame);

            ClientAddressView = CreateTile(4, 0, new Image(), "options_address.png", new Label(), AppResources.headingClientAddress);
            Grid.SetColumnSpan(ClientAddressView, 2);
            var clientAddressTap = new TapGestureRecognizer();
            clientAddressTap.Tapped += ClientAddress_Clicked;
            ClientAddressView.GestureRecognizers.Add(clientAddressTap);
            grid.Children.Add(ClientAddressView);

            indicator = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = true,
                Color = accentColor
            };

            loadingLabel = new Label
            {
                FontSize = 20,
                Margin = new Thickness(5),
                TextColor = accentColor,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Loading..."
            };

            stackFrame = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 20, 0, 0),
                Children = { indicator, loadingLabel }
            };

            overlay = new ContentView
            {
                IsVisible = false,
                BackgroundColor = Color.FromRgba(128, 128, 128, 192),
                Content = new Frame
                {
                    BorderColor = accentColor,
                    Content = stackFrame
                }
            };
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);

            Content = new AbsoluteLayout
            {
                Children = { grid, overlay }
            };

            var notificationsItem = new ToolbarItem
            {
                Name = "MenuItem1",
                Order = ToolbarItemOrder.Primary,
                Icon = "ic_notifications.png",
                Priority = 1
            };
            notificationsItem.Clicked += ClickNotifications;
            ToolbarItems.Add(notificationsItem);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void Register(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            Register("drive_frame", drive_frame);
            Register("ClickReadyDrive", ClickReadyDrive);
            Register("imgReadyDrive", imgReadyDrive);
            Register("drive_Label", drive_Label);
            Register("direction_frame", direction_frame);
            Register("tap_direction", tap_direction);
            Register("img_direction", img_direction);
            Register("lbl_direction", lbl_direction);
            Register("sync_frame", sync_frame);
            Register("sync_Image", sync_Image);
            Register("sync_Label", sync_Label);
            Register("careplan_frame", careplan_frame);
            Register("CarePlan_Tapped", CarePlan_Tapped);
            Register("clockin_frame", clockin_frame);
            Register("clockin_Tap", clockin_Tap);
            Register("clockin_Img", clockin_Img);
            Register("clockin_Lbl", clockin_Lbl);
            Register("clockOut_Frame", clockOut_Frame);
            Register("clockOut_Btn", clockOut_Btn);
            Register("clockOut_Label", clockOut_Label);
            Register("details_Frame", details_Frame);
            Register("shiftBtn", shiftBtn);
            Register("details_Label", details_Label);
            Register("ClientAddressView", ClientAddressView);
            Register("overlay", overlay);
            Register("stackFrame", stackFrame);
            Register("indicator", indicator);
            Register("loadingLabel", loadingLabel);
        }
    }
}
