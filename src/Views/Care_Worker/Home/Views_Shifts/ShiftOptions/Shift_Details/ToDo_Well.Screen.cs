/*
 * Builds a care-task page entirely in code, layering a scrollable main area (hidden client grid,
 * banner, tappable clock-out row) under three full-screen overlays for reason selection, time
 * entry and loading, all hidden at first; button, tap and toolbar events are wired during the
 * build.
 */
using System;
using Garsania.Models;
using Garsania.Resources;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class ToDo_Well : ContentPage
    {
        int taskIndex;
        string taskMethod = "";
        #region Layout
        StackLayout parentRoot;
        Grid clientDetails;
        Image bg_Image;
        StackLayout stackClockOut;
        ContentView overlay;
        StackLayout stackRadioNew;
        Button btnCancelXaml;
        ContentView overlay_taskYes;
        Label lbl_taskName;
        Entry unitTime;
        ContentView indicatorLayout;
        Frame overlay_Content;
        StackLayout stackFrame;
        ActivityIndicator actIndicator2;
        Label loadingLabel;
        #endregion

        /// <summary>
        /// Later children of the AbsoluteLayout draw on top, so the overlays are added after the
        /// main stack to cover it when shown.
        /// </summary>
        private void InitializeComponent()
        {
            Color themeColor = Color.FromHex("#393F4D");
            Color shadeColor = Color.FromHex("#C0808080");

            BackgroundColor = Color.White;
            Title = AppResources.lbl_CareTask;

            AbsoluteLayout rootLayout = new AbsoluteLayout();

            // Main content
            StackLayout mainStack = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(mainStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainStack, AbsoluteLayoutFlags.All);

            parentRoot = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Fill
            };
            StackLayout contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            clientDetails = new Grid
            {
                Margin = new Thickness(20, 20, 20, 0),
                IsVisible = false
            };
            contentStack.Children.Add(clientDetails);
            bg_Image = new Image
            {
                Source = "wellnessbg.png",
                HeightRequest = 170,
                Aspect = Aspect.Fill
            };
            contentStack.Children.Add(bg_Image);
            stackClockOut = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 5, 0),
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            TapGestureRecognizer clockoutTap = new TapGestureRecognizer();
            clockoutTap.Tapped += ClockoutClicked;
            stackClockOut.GestureRecognizers.Add(clockoutTap);
            stackClockOut.Children.Add(new Image
            {
                Source = "checkout_well.png",
                WidthRequest = 30,
                HeightRequest = 30
            });
            stackClockOut.Children.Add(new Label
            {
                Text = AppResources.lbl_clockout,
                TextColor = themeColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 25,
                Margin = new Thickness(5, 0, 25, 0),
                VerticalOptions = LayoutOptions.Center
            });
            contentStack.Children.Add(stackClockOut);
            parentRoot.Children.Add(contentStack);
            mainStack.Children.Add(new ScrollView { Content = parentRoot });
            rootLayout.Children.Add(mainStack);

            // Task status overlay
            overlay = new ContentView
            {
                IsVisible = false,
                Padding = new Thickness(0)
            };
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
            StackLayout overlayStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stackRadioNew = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 20, 0, 0)
            };
            stackRadioNew.Children.Add(new Label
            {
                FontSize = 20,
                Margin = new Thickness(5),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Fill,
                Text = AppResources.lbl_ReasonSelect
            });
            overlayStack.Children.Add(stackRadioNew);
            StackLayout overlayButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            btnCancelXaml = new Button
            {
                Text = AppResources.btn_Cancel,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(5, 0, 5, 0),
                BorderColor = themeColor,
                BorderWidth = 1,
                BackgroundColor = Color.White,
                TextColor = themeColor
            };
            btnCancelXaml.Clicked += OnCancelButtonClicked;
            overlayButtons.Children.Add(btnCancelXaml);
            Button btnOk = new Button
            {
                Text = AppResources.btn_Save,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 5, 0),
                BorderColor = themeColor,
                BorderWidth = 1,
                BackgroundColor = themeColor,
                TextColor = Color.White
            };
            btnOk.Clicked += OnOKButtonClicked;
            overlayButtons.Children.Add(btnOk);
            overlayStack.Children.Add(overlayButtons);
            Frame overlayFrame = new Frame
            {
                Margin = new Thickness(20),
                VerticalOptions = LayoutOptions.Center,
                BorderColor = Color.Black,
                BackgroundColor = Color.White,
                Content = overlayStack
            };
            overlay.Content = new ScrollView { Content = overlayFrame };
            rootLayout.Children.Add(overlay);

            // Time record overlay
            overlay_taskYes = new ContentView
            {
                IsVisible = false,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutBounds(overlay_taskYes, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay_taskYes, AbsoluteLayoutFlags.All);
            AbsoluteLayout taskYesLayout = new AbsoluteLayout();
            ContentView taskYesShade = new ContentView
            {
                IsVisible = true,
                Opacity = 0.2,
                BackgroundColor = shadeColor
            };
            AbsoluteLayout.SetLayoutBounds(taskYesShade, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(taskYesShade, AbsoluteLayoutFlags.All);
            taskYesLayout.Children.Add(taskYesShade);
            ContentView taskYesContent = new ContentView { IsVisible = true };
            AbsoluteLayout.SetLayoutBounds(taskYesContent, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(taskYesContent, AbsoluteLayoutFlags.All);
            StackLayout timeRecordStack = new StackLayout();
            lbl_taskName = new Label
            {
                Text = "Bed Bath",
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            };
            timeRecordStack.Children.Add(lbl_taskName);
            timeRecordStack.Children.Add(new Label
            {
                Text = AppResources.label_todowell_unitTimeLabel,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 20
            });
            unitTime = new Entry
            {
                Visual = VisualMarker.Material,
                BackgroundColor = Color.White,
                Keyboard = Keyboard.Numeric
            };
            timeRecordStack.Children.Add(unitTime);
            Grid timeRecordButtons = new Grid { Margin = new Thickness(0, 10, 0, 10) };
            Button btnCancelTime = new Button
            {
                Text = AppResources.btn_Cancel,
                BackgroundColor = Color.White,
                TextColor = themeColor,
                BorderColor = themeColor,
                BorderWidth = 1
            };
            btnCancelTime.Clicked += OnCancelTimeRecordClick;
            timeRecordButtons.Children.Add(btnCancelTime);
            Button btnSaveTime = new Button { Text = AppResources.btn_Save };
            Grid.SetColumn(btnSaveTime, 1);
            btnSaveTime.Clicked += OnSaveTimeRecordClick;
            timeRecordButtons.Children.Add(btnSaveTime);
            timeRecordStack.Children.Add(timeRecordButtons);
            Frame timeRecordFrame = new Frame
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BorderColor = themeColor,
                CornerRadius = 10,
                Margin = new Thickness(20),
                Content = timeRecordStack
            };
            taskYesContent.Content = new ScrollView { Content = timeRecordFrame };
            taskYesLayout.Children.Add(taskYesContent);
            overlay_taskYes.Content = taskYesLayout;
            rootLayout.Children.Add(overlay_taskYes);

            // Loading overlay
            indicatorLayout = new ContentView
            {
                IsVisible = false,
                BackgroundColor = shadeColor
            };
            AbsoluteLayout.SetLayoutBounds(indicatorLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(indicatorLayout, AbsoluteLayoutFlags.All);
            stackFrame = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 20, 0, 0)
            };
            actIndicator2 = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = true,
                Color = themeColor
            };
            stackFrame.Children.Add(actIndicator2);
            loadingLabel = new Label
            {
                FontSize = 20,
                Margin = new Thickness(5),
                TextColor = themeColor,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Loading..."
            };
            stackFrame.Children.Add(loadingLabel);
            overlay_Content = new Frame
            {
                BorderColor = themeColor,
                Content = stackFrame
            };
            indicatorLayout.Content = overlay_Content;
            rootLayout.Children.Add(indicatorLayout);

            Content = rootLayout;

            ToolbarItem notification = new ToolbarItem { Text = "Notification", Icon = "ic_notifications.png", Order = ToolbarItemOrder.Primary, Priority = 1 };
            notification.Name = "MenuItem1";
            notification.Activated += OnNotificationCLick;
            this.ToolbarItems.Add(notification);
            ToolbarItem messageToolbar = new ToolbarItem { Text = "Home", Icon = "ic_home.png", Priority = 2, Order = ToolbarItemOrder.Primary };
            messageToolbar.Activated += OnClick;
            this.ToolbarItems.Add(messageToolbar);
        }

        private void OnTablet()
        {
            parentRoot.HorizontalOptions = LayoutOptions.CenterAndExpand;
            // On a tablet, the content column is capped at 600 units wide and centred.
            parentRoot.WidthRequest = 600;
        }

        private void OnPhone()
        {
            parentRoot.HorizontalOptions = LayoutOptions.Center;
        }
        /// <summary>
        /// Stops the spinner as well as hiding it, so it does not keep animating while it is not
        /// visible.
        /// </summary>
        void HideLoader()
        {
            indicatorLayout.IsVisible = false;
            actIndicator2.IsRunning = false;
        }
    }

}
