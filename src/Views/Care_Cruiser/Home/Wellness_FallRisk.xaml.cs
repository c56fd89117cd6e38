/*
 * A fall-risk wellness page that requests events history once, then vitals history for a seven-day
 * or thirty-day window the user picks. The constructor sets the toolbar badge on iOS, calls
 * CallGetEventsHistory, and loads the seven-day window as the default. Each range button computes
 * its window from the current local time, swaps highlight colors so only the pressed button looks
 * selected, and passes both ends as month-day-year strings. On Android the badge is set in
 * OnAppearing instead, so it runs each time the page shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Garsania.LocalDB;
using Xamarin.Forms;
using Garsania.Interfaces;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfSchedule.XForms;

namespace Garsania.Views.Care_Cruiser.Home
{
    public partial class Wellness_FallRisk : ContentPage
    {
        public Wellness_FallRisk()
        {
            // Must run first, since the code below reads ToolbarItems and the last07 and last30
            // buttons.
            this.InitializeComponent();

            if (Device.RuntimePlatform == "iOS")
            {
                // A badge failure is caught and only logged, so construction still reaches the
                // history calls.
                try
                {
                    // Guards the ToolbarItems[0] index, which would throw on an empty collection.
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", (Color)Application.Current.Resources["lightCreamColor"], (Color)Application.Current.Resources["darkBlueColor"]);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            CallGetEventsHistory();

            DateTime now = DateTime.Now;
            //last 07 days
            DateTime last07Days = now.AddDays(-7);
            // Both ends use the "MM-dd-yyyy" pattern, with a two-digit month and day and a
            // four-digit year, and the start is the same local time seven days earlier.
            string startDate7 = last07Days.ToString("MM-dd-yyyy");
            string endDate7 = now.ToString("MM-dd-yyyy");

            // The active button gets a dark blue background with cream text, and the other gets
            // the inverse; the handlers below use the same scheme.
            last07.BackgroundColor = (Color)Application.Current.Resources["darkBlueColor"];
            last07.TextColor = (Color)Application.Current.Resources["lightCreamColor"];
            last30.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
            last30.BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"];

            CallGetVitalsHistory(startDate7, endDate7);
        }
        

        // Notifications
        void ClickNotifications(System.Object sender, System.EventArgs e)
        {
            // PushAsync is not awaited, so the handler returns before navigation finishes.
            Navigation.PushAsync(new Notification_Form());
        }

        void Last07_Clicked(System.Object sender, System.EventArgs e)
        {
            DateTime now = DateTime.Now;
            //last 07 days
            DateTime last07Days = now.AddDays(-7);
            string startDate7 = last07Days.ToString("MM-dd-yyyy");
            string endDate7 = now.ToString("MM-dd-yyyy");

            last07.BackgroundColor = (Color)Application.Current.Resources["darkBlueColor"];
            last07.TextColor = (Color)Application.Current.Resources["lightCreamColor"];
            last30.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
            last30.BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"];

            CallGetVitalsHistory(startDate7, endDate7);

        }

        void Last30_Clicked(System.Object sender, System.EventArgs e)
        {
            DateTime now = DateTime.Now;
            //last 30 days
            DateTime last30Days = now.AddDays(-30);
            string startDate30 = last30Days.ToString("MM-dd-yyyy");
            string endDate30 = now.ToString("MM-dd-yyyy");

            // Mirrors Last07_Clicked with the roles of the two buttons reversed.
            last30.BackgroundColor = (Color)Application.Current.Resources["darkBlueColor"];
            last30.TextColor = (Color)Application.Current.Resources["lightCreamColor"];
            last07.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
            last07.BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"];

            CallGetVitalsHistory(startDate30, endDate30);

        }

       
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == "Android")
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        // Android uses red and white badge colors, while the iOS path uses the
                        // app's cream and dark blue resources.
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }

        }
    }
}
