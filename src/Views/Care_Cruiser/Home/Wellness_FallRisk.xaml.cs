using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Garsania.Services;
using Garsania.LocalDB;
using Garsania.Helper;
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
            this.InitializeComponent();

            // On iOS the badge is set once, when the page is built, in cream and dark blue.
            // Android sets it in OnAppearing instead, so the count can refresh each time the page
            // shows.
            if (Device.RuntimePlatform == "iOS")
            {
                try
                {
                    // The badge attaches to the first toolbar item. With no toolbar items the
                    // badge is skipped rather than indexing an empty list.
                    if (ToolbarItems.Count > 0)
                    {
                        // The ?? fallback never applies here, because ToString on the count does
                        // not return null.
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", (Color)Application.Current.Resources["lightCreamColor"], (Color)Application.Current.Resources["darkBlueColor"]);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            CallGetEventsHistory();

            // The window is the current local time minus 7 days. Only the date part is sent, so
            // the range covers 8 calendar dates. For example, on 03-10-2024 the start is
            // 03-03-2024 and the end is 03-10-2024.
            DateTime now = DateTime.Now;
            //last 07 days
            DateTime last07Days = now.AddDays(-7);
            string startDate7 = last07Days.ToString("MM-dd-yyyy");
            string endDate7 = now.ToString("MM-dd-yyyy");

            // The selected range button uses dark blue with cream text and the other button uses
            // the reverse. This must match the styling in Last07_Clicked so the 7-day default
            // looks selected.
            last07.BackgroundColor = (Color)Application.Current.Resources["darkBlueColor"];
            last07.TextColor = (Color)Application.Current.Resources["lightCreamColor"];
            last30.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
            last30.BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"];

            // Loads run in the background without waiting. The constructor returns before the data
            // arrives, and the grid stays hidden until the call succeeds.
            CallGetVitalsHistory(startDate7, endDate7);
        }
        

        /// <summary>
        /// Unlike the other loaders, a failure here also shows the general error toast to the user.
        /// </summary>
        async void CallGetEventsHistory()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                UIAlert.DisplayToastMessage(Garsania.Resource.Language_Strings_GarsaNia.common_msg_general_error);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. Pressing 7 days and then 30 days quickly starts
        /// two loads, and whichever finishes last fills the grid, whatever order the buttons were
        /// pressed in.
        /// </summary>
        async void CallGetVitalsHistory(string startDate, string endDate)
        {
            try
            {
                // Dates are passed as month-day-year strings, not DateTime values, so the format
                // used by the callers must match what GetVitalsHistoryService expects.
                List<VitalHistoryBase> vitalReport = await CompanionService.GetVitalsHistoryService(startDate, endDate);

                ObservableCollection<VitalHistoryBase> VitalReports = new ObservableCollection<VitalHistoryBase>();

                // Each row is copied field by field into a new VitalHistoryBase, so the grid holds
                // its own objects rather than the ones the service returned. An empty result still
                // replaces the grid's rows with an empty list.
                var vitalQuery = from vital in vitalReport
                                 select new
                                 {
                                     fromDate = vital.fromDate,
                                     toDate = vital.toDate,
                                     vitalTimesTaken = vital.vitalTimesTaken,
                                     averageRespiratoryRate = vital.averageRespiratoryRate,
                                     averageBloodPressureSystolic = vital.averageBloodPressureSystolic,
                                     averageBloodPressureDiastolic = vital.averageBloodPressureDiastolic,
                                     averagePulseRate = vital.averagePulseRate,
                                     averageOxygenSaturation = vital.averageOxygenSaturation,
                                     averageTemperature = vital.averageTemperature
                                 };

                foreach (var item in vitalQuery)
                {
                    VitalHistoryBase vitalHistory = new VitalHistoryBase()
                    {
                        fromDate = item.fromDate,
                        toDate = item.toDate,
                        vitalTimesTaken = item.vitalTimesTaken,
                        averageRespiratoryRate = item.averageRespiratoryRate,
                        averageBloodPressureSystolic = item.averageBloodPressureSystolic,
                        averageBloodPressureDiastolic = item.averageBloodPressureDiastolic,
                        averagePulseRate = item.averagePulseRate,
                        averageOxygenSaturation = item.averageOxygenSaturation,
                        averageTemperature = item.averageTemperature
                    };

                    VitalReports.Add(vitalHistory);
                }
                // The grid is shown only after a successful load. If the service call throws, the
                // catch below leaves the previous rows and visibility as they were.
                vitalHistoryDataGrid.ItemsSource = VitalReports;
                vitalHistoryDataGrid.IsVisible = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Builds the mood list but never binds it to any view. The collection is dropped when the
        /// method returns, and failures are only written to the console.
        /// </summary>
        async void CallGetOverAllMoodHistory(string startDate, string endDate)
        {
            try
            {
                List<OverAllMoodHistory> overallmoodReports = await CompanionService.GetOverAllMoodHistoryService(startDate, endDate);

                ObservableCollection<OverAllMoodHistory> overallMoodHistory = new ObservableCollection<OverAllMoodHistory>();

                var overallQuery = from overallmoodReport in overallmoodReports
                                   select new
                                   {
                                       recordDate = overallmoodReport.recordDate,
                                       overallmood = overallmoodReport.overallmood
                                   };

                foreach (var item in overallQuery)
                {
                    OverAllMoodHistory moodHistory = new OverAllMoodHistory()
                    {
                        recordDate = item.recordDate,
                        overallmood = item.overallmood,                        
                    };

                    overallMoodHistory.Add(moodHistory);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Same shape as the mood loader: entries are copied into a local collection that nothing
        /// outside this method reads.
        /// </summary>
        async void CallGetSleepQualityHistory(string startDate, string endDate)
        {
            try
            {
                List<SleepQualityHistory> sleepReports = await CompanionService.GetSleepQualityEntriesService(startDate, endDate);

                ObservableCollection<SleepQualityHistory> sleepQualityHistory = new ObservableCollection<SleepQualityHistory>();

                var sleepQualityQuery = from sleepReport in sleepReports
                                        select new
                                        {
                                            recordDate = sleepReport.recordDate,
                                            sleeplocation = sleepReport.sleeplocation,
                                            durationInMinutes= sleepReport.durationInMinutes,
                                            recordingMethod = sleepReport.recordingMethod
                                        };

                foreach (var item in sleepQualityQuery)
                {
                    SleepQualityHistory sleepQualityHistoryItem = new SleepQualityHistory()
                    {
                        recordDate = item.recordDate,
                        sleeplocation = item.sleeplocation,
                        durationInMinutes = item.durationInMinutes,
                        recordingMethod = item.recordingMethod
                    };

                    sleepQualityHistory.Add(sleepQualityHistoryItem);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Same shape as the mood loader: meal entries are copied into a local collection that is
        /// not shown anywhere.
        /// </summary>
        async void CallGetMealHistory(string startDate, string endDate)
        {
            try
            {
                List<MealHistory> mealReports = await CompanionService.GetMealsEntriesService(startDate, endDate);

                ObservableCollection<MealHistory> mealHistory = new ObservableCollection<MealHistory>();

                var mealHistoryQuery = from mealReport in mealReports
                                        select new
                                        {
                                            recordDate = mealReport.recordDate,
                                            mealType = mealReport.mealType,
                                            foodItems = mealReport.foodItems,
                                            beverage = mealReport.beverage
                                        };

                foreach (var item in mealHistoryQuery)
                {
                    MealHistory mealHistoryItem = new MealHistory()
                    {
                        recordDate = item.recordDate,
                        mealType = item.mealType,
                        foodItems = item.foodItems,
                        beverage = item.beverage
                    };

                    mealHistory.Add(mealHistoryItem);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Same shape as the mood loader: hydration entries are copied into a local collection that
        /// is not shown anywhere.
        /// </summary>
        async void CallGetHydrationHistory(string startDate, string endDate)
        {
            try
            {
                List<HydrationHistory> waterReports = await CompanionService.GetWaterEntriesService(startDate, endDate);

                ObservableCollection<HydrationHistory> waterConsumed = new ObservableCollection<HydrationHistory>();

                var waterQuery = from waterReport in waterReports
                                       select new
                                       {
                                           recordDate = waterReport.recordDate,
                                           waterAmountAvg = waterReport.waterAmountAvg,
                                           waterAmountSum = waterReport.waterAmountSum,
                                           recordingCount = waterReport.recordingCount,
                                           recordingMethod = waterReport.recordingMethod
                                       };

                foreach (var item in waterQuery)
                {
                    HydrationHistory waterItem = new HydrationHistory()
                    {
                        recordDate = item.recordDate,
                        waterAmountAvg = item.waterAmountAvg,
                        waterAmountSum = item.waterAmountSum,
                        recordingCount = item.recordingCount,
                        recordingMethod = item.recordingMethod
                    };

                    waterConsumed.Add(waterItem);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        async void CallGetActivityHistory(string startDate, string endDate)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        async void CallGetPainHistory(string startDate, string endDate)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        // Notifications
        void ClickNotifications(System.Object sender, System.EventArgs e)
        {
            // The push is not awaited, so this handler returns before the navigation finishes.
            Navigation.PushAsync(new Notification_Form());
        }

        /// <summary>
        /// Repeats the constructor's default 7-day setup. Keep the two in step if the range or the
        /// colours change.
        /// </summary>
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

        /// <summary>
        /// 30 days back from now, so 31 calendar dates. For example, an end of 03-31-2024 gives a
        /// start of 03-01-2024.
        /// </summary>
        void Last30_Clicked(System.Object sender, System.EventArgs e)
        {
            DateTime now = DateTime.Now;
            //last 30 days
            DateTime last30Days = now.AddDays(-30);
            string startDate30 = last30Days.ToString("MM-dd-yyyy");
            string endDate30 = now.ToString("MM-dd-yyyy");

            last30.BackgroundColor = (Color)Application.Current.Resources["darkBlueColor"];
            last30.TextColor = (Color)Application.Current.Resources["lightCreamColor"];
            last07.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
            last07.BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"];

            CallGetVitalsHistory(startDate30, endDate30);

        }

       
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Android only. The badge is red with white text here, unlike the iOS colours set in
            // the constructor, and it is refreshed every time the page appears.
            if (Device.RuntimePlatform == "Android")
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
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
