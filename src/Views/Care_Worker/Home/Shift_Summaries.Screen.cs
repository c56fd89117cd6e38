/*
 * Builds the page in code: scrolling content above a bottom tab bar, plus a hidden loading overlay
 * that covers the whole page when shown.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Shift_Summaries : ContentPage
    {
        private ContentView content;
        private ScrollView parentScroll;
        private StackLayout layout;
        private ContentView tab_layout;
        private Label lbl_today;
        private ContentView indicatorLayout;

        private void InitializeComponent()
        {
            Title = Garsania.Resources.AppResources.lblCurrentShifts;
            BackgroundColor = Color.White;

            var rootLayout = new AbsoluteLayout();

            // Main scrollable content area
            layout = new StackLayout
            {
                Margin = new Thickness(20, 10, 20, 0)
            };

            parentScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = layout
            };
            Grid.SetRow(parentScroll, 0);

            content = new ContentView
            {
                Content = parentScroll
            };
            AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0, 0, 1, 0.91));
            AbsoluteLayout.SetLayoutFlags(content, AbsoluteLayoutFlags.All);
            rootLayout.Children.Add(content);

            // Bottom tab bar
            var tabGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var homeTab = new StackLayout();
            Grid.SetRow(homeTab, 0);
            Grid.SetColumn(homeTab, 0);
            var homeTap = new TapGestureRecognizer();
            homeTap.Tapped += Tap_Home;
            homeTab.GestureRecognizers.Add(homeTap);
            homeTab.Children.Add(new Image
            {
                Source = "tab_you_home.png",
                WidthRequest = 16.9295654296875,
                HeightRequest = 20
            });
            homeTab.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = Garsania.Resources.AppResources.tab_home,
                FontFamily = "Roboto#500",
                FontSize = 12,
                FontAttributes = FontAttributes.None,
                TextColor = Color.FromHex("#B3B3B3")
            });
            tabGrid.Children.Add(homeTab);

            var todayTab = new StackLayout();
            Grid.SetRow(todayTab, 0);
            Grid.SetColumn(todayTab, 1);
            var todayIconLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                HeightRequest = 20
            };
            todayIconLayout.Children.Add(new Image
            {
                Source = "tab_today_icon.png",
                WidthRequest = 20,
                HeightRequest = 20
            });
            lbl_today = new Label
            {
                Margin = new Thickness(6),
                FontSize = 8,
                TextColor = Color.FromHex("#4B4B4B"),
                WidthRequest = 20,
                HeightRequest = 20
            };
            todayIconLayout.Children.Add(lbl_today);
            todayTab.Children.Add(todayIconLayout);
            todayTab.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = Garsania.Resources.AppResources.tab_shifttoday,
                FontFamily = "Roboto#500",
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#4B4B4B")
            });
            tabGrid.Children.Add(todayTab);

            var profileTab = new StackLayout();
            Grid.SetRow(profileTab, 0);
            Grid.SetColumn(profileTab, 2);
            var profileTap = new TapGestureRecognizer();
            profileTap.Tapped += Tap_Profile;
            profileTab.GestureRecognizers.Add(profileTap);
            profileTab.Children.Add(new Image
            {
                Source = "tab_home_you.png",
                WidthRequest = 20,
                HeightRequest = 20
            });
            profileTab.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = Garsania.Resources.AppResources.tab_title_profile,
                FontFamily = "Roboto#500",
                FontSize = 12,
                FontAttributes = FontAttributes.None,
                TextColor = Color.FromHex("#B3B3B3")
            });
            tabGrid.Children.Add(profileTab);

            tab_layout = new ContentView
            {
                BackgroundColor = Color.FromHex("#F7F7F7"),
                Padding = new Thickness(10),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                Content = tabGrid
            };
            AbsoluteLayout.SetLayoutBounds(tab_layout, new Rectangle(0, 1, 1, 0.09));
            AbsoluteLayout.SetLayoutFlags(tab_layout, AbsoluteLayoutFlags.All);
            rootLayout.Children.Add(tab_layout);

            // Loading overlay
            var overlayLayout = new AbsoluteLayout();

            var dimView = new ContentView
            {
                BackgroundColor = Color.WhiteSmoke,
                Opacity = 0.5,
                Visual = VisualMarker.Material,
                IsVisible = true
            };
            AbsoluteLayout.SetLayoutFlags(dimView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(dimView, new Rectangle(0, 0, 1, 1));
            overlayLayout.Children.Add(dimView);

            var indicatorStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            indicatorStack.Children.Add(new ActivityIndicator
            {
                Visual = VisualMarker.Material,
                IsRunning = true,
                Color = Color.FromHex("#393F4D")
            });
            indicatorStack.Children.Add(new Label
            {
                Text = "Loading...",
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black
            });

            var indicatorView = new ContentView
            {
                Visual = VisualMarker.Material,
                IsVisible = true,
                Content = indicatorStack
            };
            AbsoluteLayout.SetLayoutFlags(indicatorView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(indicatorView, new Rectangle(0, 0, 1, 1));
            overlayLayout.Children.Add(indicatorView);

            indicatorLayout = new ContentView
            {
                BackgroundColor = Color.Transparent,
                Visual = VisualMarker.Material,
                IsVisible = false,
                Content = overlayLayout
            };
            AbsoluteLayout.SetLayoutFlags(indicatorLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(indicatorLayout, new Rectangle(0, 0, 1, 1));
            rootLayout.Children.Add(indicatorLayout);

            Content = rootLayout;

            var notificationsItem = new ToolbarItem
            {
                Name = "MenuItem1",
                Order = ToolbarItemOrder.Primary,
                Priority = 1,
                Icon = "ic_notifications.png"
            };
            notificationsItem.Clicked += ClickNotifications;
            ToolbarItems.Add(notificationsItem);
        }

        void LoadNextShift()
        {

            // Shows the content and hides the overlay, which is already hidden when the page is
            // built.
            content.IsVisible = true;
            indicatorLayout.IsVisible = false;
        }
    }



}
