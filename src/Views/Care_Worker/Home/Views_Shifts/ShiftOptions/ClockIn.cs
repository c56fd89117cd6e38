/*
 * Builds the clock-in page in code: a scrolling content stack, topped in an AbsoluteLayout by
 * full-page overlays for a distance alert, a reason-entry form, a clock-in-disabled alert and a
 * loading screen, all starting hidden.
 */
using System;
using System.Collections.Generic;
using Garsania.Resources;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class ClockIn : ContentPage
    {
        private StackLayout parent;
        private Button btnClockIn;
        private ContentView popupReasonAlertBox;
        private Label lblMilesDistance;
        private ContentView popupReasonView;
        private Editor inputReason;
        private ContentView popupClockInDisableAlertBox;
        private Label lblClockInDisable;
        private ContentView actIndicator2;

        /// <summary>
        /// Children added later draw over earlier ones, so the loading overlay, added last, covers
        /// any open popup.
        /// </summary>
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
            btnClockIn.Clicked += BtnClockIn_Clicked;

            parent = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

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

        /// <summary>
        /// Gives each popup the same centred, rounded white card on the dark overlay.
        /// </summary>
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


  
        #region DIST CHECK CLOCK ROUNDTRIP
        /// <summary>
        /// Closes the disabled-clock-in alert and keeps the clock-in button unusable.
        /// </summary>
        internal void ClockInDistanceCheckReasonPopDown()
        {
            popupClockInDisableAlertBox.FadeTo(0, 200);
            popupClockInDisableAlertBox.IsVisible = false;
            btnClockIn.IsEnabled = false;
        }

        #endregion
    }
}
