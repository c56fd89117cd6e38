// The notification list that every page's bell pushes: the unread local notifications; reading one marks it read, and it can be deleted.
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Notification_Form : ContentPage
    {
        DBConnection manager = DBConnection.DefaultManager;
        ObservableCollection<NotificationTable> notifications = new ObservableCollection<NotificationTable>();

        public Notification_Form()
        {
            InitializeComponent();
            list_notifications.ItemsSource = notifications;
        }

        /// <summary>
        /// Opening the list counts as seeing the notifications, so the badge count starts again
        /// from 0.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Settings.badgeCount = 0;
            App.bagdgeNo = 0;
            DependencyService.Get<IClearBadge>()?.ClearBadge();
            await LoadNotifications();
        }

        async Task LoadNotifications()
        {
            try
            {
                notifications.Clear();
                // Only the rows still flagged "UnRead" come back.
                var unread = await manager.GetNotificationAsync();
                if (unread != null)
                {
                    foreach (var item in unread)
                    {
                        notifications.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                TrackException(ex, "LoadNotifications");
            }
            lbl_noFound.IsVisible = notifications.Count == 0;
        }

        /// <summary>
        /// Shows the whole notification. Closing it marks it read, which takes it off the unread
        /// list; Delete removes it from the store after a confirmation.
        /// </summary>
        async void Notification_Tapped(object sender, ItemTappedEventArgs e)
        {
            list_notifications.SelectedItem = null;
            var item = e.Item as NotificationTable;
            if (item == null)
            {
                return;
            }
            try
            {
                bool delete = await DisplayAlert(item.NotifDate, item.Alert, AppResources.btn_Delete, AppResources.alert_ok);
                if (delete && await DisplayAlert(AppResources.alert_alert, AppResources.alert_notification_deleteConfirm, AppResources.btn_Delete, AppResources.btn_Cancel))
                {
                    await manager.DeleteSingleNotifications(item.Id);
                }
                else
                {
                    item.FlagRead = "Read";
                    manager.InsertNotification(item);
                }
                notifications.Remove(item);
                lbl_noFound.IsVisible = notifications.Count == 0;
            }
            catch (Exception ex)
            {
                TrackException(ex, "Notification_Tapped");
            }
        }

        async void DeleteAll_Clicked(object sender, EventArgs e)
        {
            try
            {
                await manager.DeleteAllNotifications();
                notifications.Clear();
                lbl_noFound.IsVisible = true;
            }
            catch (Exception ex)
            {
                TrackException(ex, "DeleteAll_Clicked");
            }
        }

        void TrackException(Exception ex, string method)
        {
            Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
            {
                { "Exception ", ex.StackTrace },
                { "Exception Message ", ex.Message },
                { "Exception Class ", "Notification_Form" },
                { "Exception Method ", method }
            });
        }
    }
}
