/*
 * Builds a shift alerts menu in code: three bordered tiles for records, emergency contacts and
 * medical contacts, each pairing an icon with a localized label, stacked in a scrolling column.
 * One shared tap handler tells the tiles apart by their ClassId and pushes the matching alerts
 * page, passing on the index the page was created with. While that push is awaited, the page shows
 * only a spinner, then puts the scrolling menu back. Two more handlers open a notification form or
 * replace the app's main page with a fresh navigation stack rooted at the home page. Failures are
 * reported to Segment analytics under the stored mobile phone number instead of being rethrown.
 */
using Garsania.LocalDB;
using Garsania.Models;
using Garsania.Resources;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.ShiftAlerts;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Segment;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class Alerts_Home : ContentPage
    {
        /// <summary>
        /// Column holding the three tiles and then the hidden child layout; it is kept in a field
        /// so Btn_Clicked can wrap the same instance in a new ScrollView after navigation.
        /// </summary>
        private StackLayout root;
        /// <summary>
        /// Starts hidden and is appended after the tiles; nothing in this class fills it or makes
        /// it visible.
        /// </summary>
        private StackLayout child;
        /// <summary>
        /// Becomes the entire page content while a navigation push is in progress.
        /// </summary>
        private ActivityIndicator activityIndicator;

        /// <summary>
        /// Creates the same controls as the indexed constructor but adds no tiles and leaves
        /// indexValue at 0, so Content is whatever InitializeComponent sets.
        /// </summary>
        public Alerts_Home()
        {
            root = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(20),
                AutomationId = "QuestionTest"
            };
            child = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false
            };
            activityIndicator = new ActivityIndicator
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            InitializeComponent();
        }

        /// <summary>
        /// Index passed to each alerts page opened from this menu; it stays 0 unless the indexed
        /// constructor sets it.
        /// </summary>
        private int indexValue = 0;


        /// <summary>
        /// The index is stored before the tiles are built, so every later tap can pass it on.
        /// </summary>
        public Alerts_Home(int indexValue)
        {
            root = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(20),
                AutomationId = "QuestionTest"
            };
            child = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false
            };
            activityIndicator = new ActivityIndicator
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            InitializeComponent();
            try
            {
                this.indexValue = indexValue;

                // The ClassId values records, emergency and medical are the keys Btn_Clicked
                // compares against, so renaming one here means renaming it there as well.
                Frame btn_Records = new Frame { HasShadow = false, BorderColor = Color.FromHex("#393f4d"), CornerRadius = 5, ClassId = "records", Margin = new Thickness(0, 20, 0, 0), BackgroundColor = Color.White }, btn_Emergency_Contacts = new Frame { HasShadow = false, BorderColor = Color.FromHex("#393f4d"), CornerRadius = 5, ClassId = "emergency", Margin = new Thickness(0, 20, 0, 0), BackgroundColor = Color.White }, btn_Medical_Contacts = new Frame { HasShadow = false, BorderColor = Color.FromHex("#393f4d"), CornerRadius = 5, ClassId = "medical", Margin = new Thickness(0, 20, 0, 0), BackgroundColor = Color.White };
                // Content is set before the tiles exist; root is then filled in place, so the
                // ScrollView shows each tile once it is attached.
                Content = new ScrollView { Content = root };
                
                var grid_Records = new Grid { ColumnSpacing = 20, HorizontalOptions = LayoutOptions.Center };
                var grid_Emergency = new Grid { ColumnSpacing = 20, HorizontalOptions = LayoutOptions.Center };
                var grid_Medical = new Grid { ColumnSpacing = 20, HorizontalOptions = LayoutOptions.Center };

                var lblRecords = new Label { Text = AppResources.alerts_Record, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center };
                var lblEContacts = new Label { Text = AppResources.alerts_EmergencyContacts, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center };
                var lblMContacts = new Label { Text = AppResources.alerts_MedicalContacts, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center };

                var btnRecords = new Image { Source = "record_alerts.png", HorizontalOptions = LayoutOptions.Center, WidthRequest = 50, HeightRequest = 50 };
                var btnEContacts = new Image { Source = "emergency_contact.png", HorizontalOptions = LayoutOptions.Center, WidthRequest = 50, HeightRequest = 50 };
                var btnMContacts = new Image { Source = "medical_contact.png", HorizontalOptions = LayoutOptions.Center, WidthRequest = 50, HeightRequest = 50 };

                // Each grid gets one explicit 50-unit row to match the 50 by 50 icon, and the
                // caption is placed in row 1 below it.
                grid_Records.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                grid_Emergency.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                grid_Medical.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });

                grid_Medical.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid_Emergency.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid_Records.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // Column 0 row 0 holds the icon and row 1 the caption, so each tile reads icon
                // over text.
                grid_Records.Children.Add(btnRecords, 0, 0);
                grid_Records.Children.Add(lblRecords, 0, 1);
                grid_Emergency.Children.Add(btnEContacts, 0, 0);
                grid_Emergency.Children.Add(lblEContacts, 0, 1);
                grid_Medical.Children.Add(btnMContacts, 0, 0);
                grid_Medical.Children.Add(lblMContacts, 0, 1);

                btn_Records.Content = grid_Records;
                btn_Emergency_Contacts.Content = grid_Emergency;
                btn_Medical_Contacts.Content = grid_Medical;

                // One recognizer instance serves all three tiles; the sender it passes to
                // Btn_Clicked is the tapped Frame, which is how the handler knows which tile was
                // hit.
                var tapAlerts = new TapGestureRecognizer();
                tapAlerts.Tapped += Btn_Clicked;
                btn_Records.GestureRecognizers.Add(tapAlerts);
                btn_Emergency_Contacts.GestureRecognizers.Add(tapAlerts);
                btn_Medical_Contacts.GestureRecognizers.Add(tapAlerts);

                root.Children.Add(btn_Records);
                root.Children.Add(btn_Emergency_Contacts);
                root.Children.Add(btn_Medical_Contacts);
                // child is added last, so anything later shown in it would sit under the tiles.
                root.Children.Add(child);
            }
            catch (Exception e)
            {
                // Logs an Exception event keyed by the stored mobile phone, with the stack trace,
                // message and a class tag; the page keeps whatever content was set before the
                // throw.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", e.StackTrace },
                    {"Exception Message ", e.Message },
                    {"Exception Class ", "Alerts_Home" }
                });
            }
        }

        
        /// <summary>
        /// Casts sender to Frame, so it only works when attached to a Frame's tap; a ClassId that
        /// matches none of the three keys skips navigation but still restores the menu.
        /// </summary>
        public async void Btn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The spinner replaces the whole page, so the tiles cannot be tapped again while
                // the push is awaited.
                Content = activityIndicator;
                this.activityIndicator.IsRunning = true;
                activityIndicator.IsVisible = true;
                Frame Frame = (Frame)sender;
                if (Frame.ClassId.Equals("records"))
                {
                    // Each of the three alerts pages receives the same indexValue this menu was
                    // built with.
                    await Navigation.PushAsync(new Shift_Details.ShiftAlerts.Alert_Wellness(indexValue));
                }
                else if (Frame.ClassId.Equals("emergency"))
                {
                    await Navigation.PushAsync(new Shift_Details.ShiftAlerts.Emergency_Contacts(indexValue));
                }
                else if (Frame.ClassId.Equals("medical"))
                {
                    await Navigation.PushAsync(new Shift_Details.ShiftAlerts.Medical_Contacts(indexValue));
                }

                // A new ScrollView wraps the existing root, so the tiles come back without being
                // rebuilt; this runs once PushAsync completes, meaning after the new page is
                // pushed, not when the user comes back.
                Content = new ScrollView { Content = root };
                this.activityIndicator.IsRunning = false;
                activityIndicator.IsVisible = false;
            }
            catch (Exception ee)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ee.StackTrace },
                    {"Exception Message ", ee.Message },
                    {"Exception Class ", "Alerts_Home/Btn_Clicked" }
                });
            }
        }
        /// <summary>
        /// PushAsync is not awaited, so the catch only sees exceptions thrown before it returns its
        /// task.
        /// </summary>
        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace },
                    {"Exception Message ", ex.Message },
                    {"Exception Class ", "Alerts_Home"}
                });
            }
        }
        /// <summary>
        /// Assigning MainPage discards the current navigation stack instead of pushing, starting
        /// fresh from the home page with white bar text on the dark bar colour.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarTextColor = Color.White, BarBackgroundColor = Color.FromHex("#393f4d") };
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace },
                    {"Exception Message ", ex.Message },
                    {"Exception Class ", "Alerts_Home" }
                });
            }
        }
    }
}
