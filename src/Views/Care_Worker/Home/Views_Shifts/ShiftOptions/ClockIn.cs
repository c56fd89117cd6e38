using System;
using System.Collections.Generic;
using Garsania.Resources;
using Garsania.ViewModels.Care_Worker;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class ClockIn : ContentPage
    {
        /// <summary>
        /// The button is created hidden and disabled.
        /// </summary>
        private StackLayout parent;
        private Button btnClockIn;
        private ContentView popupReasonAlertBox;
        private Label lblMilesDistance;
        private ContentView popupReasonView;
        private Editor inputReason;
        private ContentView popupClockInDisableAlertBox;
        private Label lblClockInDisable;
        private ContentView actIndicator2;

        public ClockIn()
        {
            InitializeComponent();
            Title = AppResources.title_ClockIn;
        }

        private void InitializeComponent()
        {
            var accentColor = Color.FromHex("#393F4D");
            var overlayColor = Color.FromHex("#C5000000");

            BackgroundColor = Color.White;
            Title = AppResources.title_ClockIn;

            var root = new AbsoluteLayout();

            // Main content
            btnClockIn = new Button
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Segoe UI",
                IsVisible = false,
                TextColor = Color.White,
                BackgroundColor = accentColor,
                BorderWidth = 1,
                FontSize = 20,
                IsEnabled = false,
                BorderColor = Color.Silver,
                Margin = new Thickness(20),
                Text = AppResources.title_ClockIn
            };
            btnClockIn.Clicked += ClockIn_Clicked;

            parent = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            parent.Children.Add(btnClockIn);

            var scrollView = new ScrollView { Content = parent };
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
            root.Children.Add(scrollView);

            // Geofence reason alert
            lblMilesDistance = new Label
            {
                TextColor = accentColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16
            };

            var btnAlertReasonOk = new Button
            {
                Text = "Ok",
                BackgroundColor = accentColor,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 100,
                Padding = new Thickness(10),
                CornerRadius = 10,
                Margin = new Thickness(10),
                FontSize = 18
            };
            btnAlertReasonOk.Clicked += AlertReason_Clicked;

            var alertReasonStack = new StackLayout();
            alertReasonStack.Children.Add(lblMilesDistance);
            alertReasonStack.Children.Add(btnAlertReasonOk);

            popupReasonAlertBox = new ContentView
            {
                IsVisible = false,
                BackgroundColor = overlayColor,
                Content = CreatePopupFrame(alertReasonStack)
            };
            AbsoluteLayout.SetLayoutBounds(popupReasonAlertBox, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupReasonAlertBox, AbsoluteLayoutFlags.All);
            root.Children.Add(popupReasonAlertBox);

            // Geofence reason entry
            var lblReasonPrompt = new Label
            {
                Text = "Enter reason for clock-in beyond geo-location radius.",
                TextColor = accentColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16
            };

            inputReason = new Editor
            {
                Placeholder = "Enter Here",
                Visual = VisualMarker.Material,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AutoSize = EditorAutoSizeOption.TextChanges,
                TextColor = Color.Black,
                FontSize = 15
            };

            var inputReasonFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                BorderColor = Color.LightGray,
                Padding = new Thickness(0),
                CornerRadius = 2,
                HasShadow = false,
                Content = inputReason
            };

            var btnSaveReason = new Button
            {
                Text = "Save",
                BackgroundColor = accentColor,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            btnSaveReason.Clicked += SaveClockInReason_Clicked;

            var btnCancelReason = new Button
            {
                Text = "Cancel",
                BackgroundColor = Color.FromHex("#FFE7F4"),
                TextColor = Color.OrangeRed,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            btnCancelReason.Clicked += CancelClockInReason_Clicked;

            var reasonButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10)
            };
            reasonButtons.Children.Add(btnSaveReason);
            reasonButtons.Children.Add(btnCancelReason);

            var reasonStack = new StackLayout();
            reasonStack.Children.Add(lblReasonPrompt);
            reasonStack.Children.Add(inputReasonFrame);
            reasonStack.Children.Add(reasonButtons);

            popupReasonView = new ContentView
            {
                IsVisible = false,
                BackgroundColor = overlayColor,
                Content = CreatePopupFrame(reasonStack)
            };
            AbsoluteLayout.SetLayoutBounds(popupReasonView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupReasonView, AbsoluteLayoutFlags.All);
            root.Children.Add(popupReasonView);

            // Clock in disabled alert
            lblClockInDisable = new Label
            {
                TextColor = accentColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16
            };

            var btnClockInDisableOk = new Button
            {
                Text = "Ok",
                BackgroundColor = accentColor,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 100,
                Padding = new Thickness(10),
                CornerRadius = 10,
                Margin = new Thickness(10),
                FontSize = 18
            };
            btnClockInDisableOk.Clicked += AlertClockInDisable_Clicked;

            var clockInDisableStack = new StackLayout();
            clockInDisableStack.Children.Add(lblClockInDisable);
            clockInDisableStack.Children.Add(btnClockInDisableOk);

            popupClockInDisableAlertBox = new ContentView
            {
                IsVisible = false,
                BackgroundColor = overlayColor,
                Content = CreatePopupFrame(clockInDisableStack)
            };
            AbsoluteLayout.SetLayoutBounds(popupClockInDisableAlertBox, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupClockInDisableAlertBox, AbsoluteLayoutFlags.All);
            root.Children.Add(popupClockInDisableAlertBox);

            // Loading indicator
            var loadingStack = new StackLayout
            {
                Padding = new Thickness(12),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            loadingStack.Children.Add(new ActivityIndicator
            {
                IsRunning = true,
                Color = accentColor
            });
            loadingStack.Children.Add(new Label
            {
                Text = "Loading...",
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black
            });

            actIndicator2 = new ContentView
            {
                IsVisible = false,
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 0),
                Content = loadingStack
            };
            AbsoluteLayout.SetLayoutBounds(actIndicator2, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(actIndicator2, AbsoluteLayoutFlags.All);
            root.Children.Add(actIndicator2);

            Content = root;

            var homeItem = new ToolbarItem
            {
                Name = "MenuItem1",
                Icon = "ic_home.png",
                Order = ToolbarItemOrder.Primary,
                Text = "Home",
                Priority = 1
            };
            homeItem.Activated += OnClick;
            ToolbarItems.Add(homeItem);
        }

        private static Frame CreatePopupFrame(View content)
        {
            return new Frame
            {
                HasShadow = true,
                CornerRadius = 10,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20),
                BorderColor = Color.LightGray,
                Content = content
            };
        }


        void ClockIn_Clicked(object sender, EventArgs e)
        {
            // The invite code page receives three strings in this order: code, display label,
            // compact label.
            var inviteClockIn = new List<string>();
            inviteClockIn.Add("CLCKIN");
            inviteClockIn.Add("Clock In");
            inviteClockIn.Add("ClockIn");
            
            Navigation.PushAsync(new ClockInInviteCodePage(inviteClockIn));
        }

  
        #region DIST CHECK CLOCK ROUNDTRIP
        internal void ClockInDistanceCheckReasonPopDown()
        {
            // The fade is not awaited, so IsVisible is set false right away and the popup
            // disappears without the animation showing.
            popupClockInDisableAlertBox.FadeTo(0, 200);
            popupClockInDisableAlertBox.IsVisible = false;
            btnClockIn.IsEnabled = false;
        }

        async void AlertClockInDisable_Clicked(object sender, EventArgs e)
        {
            await popupClockInDisableAlertBox.FadeTo(0, 200);
            popupClockInDisableAlertBox.IsVisible = false;
            // Closing the disabled-clock-in alert re-enables the button, while
            // ClockInDistanceCheckReasonPopDown closes the same box and keeps it disabled.
            btnClockIn.IsEnabled = true;
        }

      

        public void AlertReason_Clicked(object sender, EventArgs e)
        {
            popupReasonAlertBox.FadeTo(0, 200);
            popupReasonAlertBox.IsVisible = false;
            // The alert leads straight into the reason entry: hiding one overlay and showing the
            // other swaps them in one step.
            popupReasonView.IsVisible = true;
       
        }



   

        public void CancelClockInReason_Clicked(object sender, EventArgs e)
        {
            popupReasonView.IsVisible = false;
            popupReasonAlertBox.IsVisible = false;

        }

        /// <summary>
        /// DIST CHECK CLOCK ROUNDTRIP SELECTED REASON
        /// </summary>
        public void ReasonSelectedDistClockRoundtrip(int ReasonSelected)
        {
            // Replaces the page's binding context with a fresh view model on every call, so any
            // state bound to the previous context is dropped.
            BindingContext = new ShiftListViewModel(Navigation, "");
            lblMilesDistance.Text = "Geofence Reason Selected";
            popupReasonView.FadeTo(0, 200);
            popupReasonView.IsVisible = false;
            

            // Only 0, 1, 3 and 4 map to a code; any other value, including 2, leaves
            // inputReason.Text unchanged.
            switch (ReasonSelected)
            {
                case 0:
                    // CW in a Emergency 
                    inputReason.Text = "CWEMERG";
                    break;
                case 1:
                    // Logic to UpDate Clock In LAG Time
                    inputReason.Text = "LAGTIME";
                    break;
                case 3:
                    // CW Helping Someone else
                    inputReason.Text = "CAREHLP";
                    break;
                case 4:
                    // CW Holiday
                    inputReason.Text = "HOLIDAY";
                    break;
            }
        }

    

        void SaveClockInReason_Clicked(object sender, EventArgs e)
        {
            // Save only hides the overlays; the text in inputReason stays as entered or as set by
            // ReasonSelectedDistClockRoundtrip.
            popupReasonView.FadeTo(0, 200);
            popupReasonView.IsVisible = false;
            popupReasonAlertBox.IsVisible = false;
        }



        #endregion
    }
}
