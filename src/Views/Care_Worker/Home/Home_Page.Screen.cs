/*
 * Builds the home page in code: a profile header, tiles that each call a tap handler, a bottom tab
 * bar, and a hidden loading overlay added last so it covers everything.
 */
using Garsania.Resources;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Home_Page : ContentPage
    {
        Image profile_Image;
        Label cg_Name, cg_Email, cg_Mobile, lbl_today;
        Label notification_counter, openshift_counter, message_counter, reminder_counter;
        /// <summary>
        /// Only the notification badge starts visible; the other three start hidden.
        /// </summary>
        Frame notification_counterframe, openshift_counterframe, message_counterFrame, reminders_counterFrame;
        ContentView indicatorLayout;

        private void InitializeComponent()
        {
            var headerColor = Color.FromHex("#393F4D");
            var headerTextColor = Color.FromHex("#FEFEFE");
            var lightGrayColor = Color.FromHex("#F7F7F7");
            var inactiveTabColor = Color.FromHex("#B3B3B3");

            Title = "Home Page";
            BackgroundColor = Color.White;

            // Header: profile picture, contact details and notifications
            profile_Image = new Image
            {
                HeightRequest = 60,
                WidthRequest = 60,
                Source = "sample_user.png"
            };

            var profileFrame = new Frame
            {
                Padding = new Thickness(0),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Content = profile_Image
            };

            cg_Name = new Label
            {
                TextColor = headerTextColor,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold
            };
            cg_Email = new Label
            {
                TextColor = headerTextColor,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 10
            };
            cg_Mobile = new Label
            {
                TextColor = headerTextColor,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 10
            };

            var contactLayout = new StackLayout
            {
                BackgroundColor = headerColor,
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                VerticalOptions = LayoutOptions.Center,
                Children = { cg_Name, cg_Email, cg_Mobile }
            };

            notification_counter = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                Text = "5"
            };
            notification_counterframe = CreateCounterFrame(notification_counter, true);

            var notificationBadge = new StackLayout
            {
                Children = { notification_counterframe }
            };
            AbsoluteLayout.SetLayoutFlags(notificationBadge, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(notificationBadge, new Rectangle(2.5, -0.5, 0.8, 0.8));

            var notificationsLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = headerColor,
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.Center
            };
            AddTap(notificationsLayout, ClickNotifications);
            notificationsLayout.Children.Add(new Image { Source = "ic_notifications.png", WidthRequest = 30 });
            notificationsLayout.Children.Add(notificationBadge);

            var profileRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(5, 50, 5, 0),
                BackgroundColor = headerColor,
                Children = { profileFrame, contactLayout, notificationsLayout }
            };

            var headerFrame = new Frame
            {
                HasShadow = false,
                BackgroundColor = headerColor,
                HeightRequest = 200,
                CornerRadius = 0,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = headerColor,
                    Children = { profileRow }
                }
            };

            // Quick access card: calendar, open shifts, messages
            var calendarTile = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            Grid.SetColumn(calendarTile, 0);
            AddTap(calendarTile, Tap_Calendar);
            calendarTile.Children.Add(new Image { Source = "tab_home_calendar.png", WidthRequest = 70, HeightRequest = 70 });
            calendarTile.Children.Add(CreateQuickAccessLabel(AppResources.home_tab_calendar));

            openshift_counter = CreateCounterLabel();
            openshift_counterframe = CreateCounterFrame(openshift_counter, false);

            var openShiftIcon = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 70
            };
            openShiftIcon.Children.Add(new Image { Source = "tab_home_openshift.png", WidthRequest = 70 });
            openShiftIcon.Children.Add(CreateBadgeLayout(openshift_counterframe));

            var openShiftTile = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            Grid.SetColumn(openShiftTile, 1);
            AddTap(openShiftTile, Tap_OpenShift);
            openShiftTile.Children.Add(openShiftIcon);
            openShiftTile.Children.Add(CreateQuickAccessLabel(AppResources.home_tab_openshifts));

            message_counter = CreateCounterLabel();
            message_counterFrame = CreateCounterFrame(message_counter, false);

            var messagesIcon = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 70
            };
            messagesIcon.Children.Add(new Image { Source = "tab_home_messages.png", WidthRequest = 70 });
            messagesIcon.Children.Add(CreateBadgeLayout(message_counterFrame));

            var messagesTile = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            Grid.SetColumn(messagesTile, 2);
            AddTap(messagesTile, Tap_Messages);
            messagesTile.Children.Add(messagesIcon);
            messagesTile.Children.Add(CreateQuickAccessLabel(AppResources.home_tab_messages));

            var quickAccessGrid = new Grid
            {
                Padding = new Thickness(20),
                BackgroundColor = Color.White
            };
            quickAccessGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            quickAccessGrid.Children.Add(calendarTile);
            quickAccessGrid.Children.Add(openShiftTile);
            quickAccessGrid.Children.Add(messagesTile);

            var quickAccessFrame = new Frame
            {
                HasShadow = true,
                Margin = new Thickness(20, -70, 20, 0),
                BackgroundColor = Color.White,
                BorderColor = lightGrayColor,
                CornerRadius = 10,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Content = quickAccessGrid
            };

            var headerLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Children = { headerFrame, quickAccessFrame }
            };
            Grid.SetRow(headerLayout, 0);
            Grid.SetColumn(headerLayout, 0);

            // Second row: care circle, communication, reminders
            var careCircleTile = new StackLayout();
            Grid.SetRow(careCircleTile, 0);
            Grid.SetColumn(careCircleTile, 0);
            AddTap(careCircleTile, Tap_CareCircle);
            careCircleTile.Children.Add(new Image { Source = "tab_home_circle.png", WidthRequest = 70, HeightRequest = 70 });
            careCircleTile.Children.Add(CreateTileLabel(AppResources.home_tab_carecircle));

            var communicationTile = new StackLayout();
            Grid.SetRow(communicationTile, 0);
            Grid.SetColumn(communicationTile, 1);
            AddTap(communicationTile, Tap_Communication);
            communicationTile.Children.Add(new Image { Source = "home_communication.png", WidthRequest = 70, HeightRequest = 70 });
            communicationTile.Children.Add(CreateTileLabel(AppResources.home_tab_communication));

            reminder_counter = CreateCounterLabel();
            reminders_counterFrame = CreateCounterFrame(reminder_counter, false);

            var remindersIcon = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 70
            };
            remindersIcon.Children.Add(new Image { Source = "tab_home_reminders.png", WidthRequest = 70 });
            remindersIcon.Children.Add(CreateBadgeLayout(reminders_counterFrame));

            var remindersTile = new StackLayout();
            Grid.SetRow(remindersTile, 0);
            Grid.SetColumn(remindersTile, 2);
            AddTap(remindersTile, Tap_Reminders);
            remindersTile.Children.Add(remindersIcon);
            remindersTile.Children.Add(CreateTileLabel(AppResources.home_tab_reminders));

            var secondRowGrid = new Grid
            {
                Padding = new Thickness(5, 0, 5, 0),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                ColumnSpacing = 0
            };
            Grid.SetRow(secondRowGrid, 1);
            Grid.SetColumn(secondRowGrid, 0);
            secondRowGrid.Children.Add(careCircleTile);
            secondRowGrid.Children.Add(communicationTile);
            secondRowGrid.Children.Add(remindersTile);

            // Third row: agency documents, app training
            var agencyDocsTile = new StackLayout();
            Grid.SetRow(agencyDocsTile, 0);
            Grid.SetColumn(agencyDocsTile, 1);
            AddTap(agencyDocsTile, Tap_AgencyDocs);
            agencyDocsTile.Children.Add(new Image { Source = "tab_home_doc.png", WidthRequest = 70, HeightRequest = 70 });
            agencyDocsTile.Children.Add(CreateTileLabel(AppResources.home_tab_agencydocs));

            var appTrainingTile = new StackLayout();
            Grid.SetRow(appTrainingTile, 0);
            Grid.SetColumn(appTrainingTile, 0);
            AddTap(appTrainingTile, Tap_AppTraining);
            appTrainingTile.Children.Add(new Image { Source = "tab_you_training.png", WidthRequest = 70, HeightRequest = 70 });
            appTrainingTile.Children.Add(CreateTileLabel(AppResources.home_appTraining));

            var thirdRowGrid = new Grid
            {
                ColumnSpacing = 40,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(thirdRowGrid, 2);
            Grid.SetColumn(thirdRowGrid, 0);
            thirdRowGrid.Children.Add(agencyDocsTile);
            thirdRowGrid.Children.Add(appTrainingTile);

            // Fourth row: feedback, call agency, certifications, tour
            var fourthRowGrid = new Grid { HorizontalOptions = LayoutOptions.CenterAndExpand };
            Grid.SetRow(fourthRowGrid, 3);
            var fourthRow = new (string Icon, string Text, EventHandler Handler)[]
            {
                ("tab_home_feedback.png", AppResources.home_tab_feedback, Tap_Feedback),
                ("tab_home_callagency.png", AppResources.home_tab_callagency, Tap_CallAgency),
                ("tab_home_certificates.png", AppResources.home_tab_certificates, Tap_Certificates),
                ("tab_you_tour.png", AppResources.cgprofile_appTour, Tap_Tour),
            };
            for (int i = 0; i < fourthRow.Length; i++)
            {
                var tile = new StackLayout();
                Grid.SetColumn(tile, i);
                AddTap(tile, fourthRow[i].Handler);
                tile.Children.Add(new Image { Source = fourthRow[i].Icon, WidthRequest = 70, HeightRequest = 70 });
                tile.Children.Add(CreateTileLabel(fourthRow[i].Text));
                fourthRowGrid.Children.Add(tile);
            }

            // Help chat
            var chatBotLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(chatBotLayout, 4);
            AddTap(chatBotLayout, Tap_OpenChatBot);
            chatBotLayout.Children.Add(new Image { Source = "helpbot.png", WidthRequest = 60, HeightRequest = 60 });
            chatBotLayout.Children.Add(CreateTileLabel(AppResources.lbl_Chat));

            var mainGrid = new Grid
            {
                RowSpacing = 50
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(300) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.Children.Add(headerLayout);
            mainGrid.Children.Add(secondRowGrid);
            mainGrid.Children.Add(thirdRowGrid);
            mainGrid.Children.Add(fourthRowGrid);
            mainGrid.Children.Add(chatBotLayout);

            var mainContent = new ContentView
            {
                Content = new ScrollView
                {
                    Padding = new Thickness(0, -50, 0, 40),
                    VerticalOptions = LayoutOptions.Fill,
                    Content = mainGrid
                }
            };
            AbsoluteLayout.SetLayoutBounds(mainContent, new Rectangle(0, 0, 1, 0.91));
            AbsoluteLayout.SetLayoutFlags(mainContent, AbsoluteLayoutFlags.All);

            // Bottom tab bar
            var homeTab = new StackLayout();
            Grid.SetRow(homeTab, 0);
            Grid.SetColumn(homeTab, 0);
            homeTab.Children.Add(new Image { Source = "tab_home_icon.png", WidthRequest = 16.9295654296875, HeightRequest = 20 });
            homeTab.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = AppResources.tab_home,
                FontFamily = "Roboto#500",
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#4B4B4B")
            });

            lbl_today = new Label
            {
                Margin = new Thickness(6),
                FontSize = 8,
                TextColor = inactiveTabColor,
                WidthRequest = 20,
                HeightRequest = 20
            };

            var todayIcon = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                HeightRequest = 20
            };
            todayIcon.Children.Add(new Image { Source = "tab_home_today.png", WidthRequest = 20, HeightRequest = 20 });
            todayIcon.Children.Add(lbl_today);

            var shiftsTodayTab = new StackLayout();
            Grid.SetRow(shiftsTodayTab, 0);
            Grid.SetColumn(shiftsTodayTab, 1);
            AddTap(shiftsTodayTab, Tap_ShiftsToday);
            shiftsTodayTab.Children.Add(todayIcon);
            shiftsTodayTab.Children.Add(CreateTabLabel(AppResources.tab_shifttoday));

            var profileTab = new StackLayout();
            Grid.SetRow(profileTab, 0);
            Grid.SetColumn(profileTab, 2);
            AddTap(profileTab, Tap_Profile);
            profileTab.Children.Add(new Image { Source = "tab_home_you.png", WidthRequest = 20, HeightRequest = 20 });
            profileTab.Children.Add(CreateTabLabel(AppResources.tab_title_profile));

            var tabGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            tabGrid.Children.Add(homeTab);
            tabGrid.Children.Add(shiftsTodayTab);
            tabGrid.Children.Add(profileTab);

            var tabBar = new ContentView
            {
                BackgroundColor = lightGrayColor,
                Padding = new Thickness(10),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                Content = tabGrid
            };
            AbsoluteLayout.SetLayoutBounds(tabBar, new Rectangle(0, 1, 1, 0.09));
            AbsoluteLayout.SetLayoutFlags(tabBar, AbsoluteLayoutFlags.All);

            // Loading overlay
            var overlayBackground = new ContentView
            {
                BackgroundColor = Color.WhiteSmoke,
                Opacity = 0.5,
                Visual = VisualMarker.Material,
                IsVisible = true
            };
            AbsoluteLayout.SetLayoutFlags(overlayBackground, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(overlayBackground, new Rectangle(0, 0, 1, 1));

            var overlayContent = new ContentView
            {
                Visual = VisualMarker.Material,
                IsVisible = true,
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new ActivityIndicator
                        {
                            Visual = VisualMarker.Material,
                            IsRunning = true,
                            Color = headerColor
                        },
                        new Label
                        {
                            Text = "Loading...",
                            HorizontalOptions = LayoutOptions.Center,
                            TextColor = Color.Black
                        }
                    }
                }
            };
            AbsoluteLayout.SetLayoutFlags(overlayContent, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(overlayContent, new Rectangle(0, 0, 1, 1));

            var overlayLayout = new AbsoluteLayout();
            overlayLayout.Children.Add(overlayBackground);
            overlayLayout.Children.Add(overlayContent);

            indicatorLayout = new ContentView
            {
                BackgroundColor = Color.Transparent,
                Visual = VisualMarker.Material,
                IsVisible = false,
                Content = overlayLayout
            };
            AbsoluteLayout.SetLayoutFlags(indicatorLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(indicatorLayout, new Rectangle(0, 0, 1, 1));

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(mainContent);
            rootLayout.Children.Add(tabBar);
            rootLayout.Children.Add(indicatorLayout);

            Content = rootLayout;

            void AddTap(View view, EventHandler handler)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += handler;
                view.GestureRecognizers.Add(tap);
            }

            Label CreateCounterLabel()
            {
                return new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.White
                };
            }

            Frame CreateCounterFrame(Label counter, bool isVisible)
            {
                return new Frame
                {
                    IsVisible = isVisible,
                    HeightRequest = 24,
                    WidthRequest = 24,
                    BackgroundColor = Color.Red,
                    CornerRadius = 12,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Content = counter
                };
            }

            StackLayout CreateBadgeLayout(Frame counterFrame)
            {
                var badge = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    Children = { counterFrame }
                };
                AbsoluteLayout.SetLayoutFlags(badge, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(badge, new Rectangle(1, 0, 0.34, 0.34));
                return badge;
            }

            Label CreateQuickAccessLabel(string text)
            {
                return new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = text,
                    FontFamily = "Roboto#500",
                    FontSize = 12,
                    FontAttributes = FontAttributes.None,
                    TextColor = Color.Black
                };
            }

            Label CreateTileLabel(string text)
            {
                return new Label
                {
                    Text = text,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 14
                };
            }

            Label CreateTabLabel(string text)
            {
                return new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Text = text,
                    FontFamily = "Roboto#500",
                    FontSize = 12,
                    FontAttributes = FontAttributes.None,
                    TextColor = inactiveTabColor
                };
            }
        }
    }
}
