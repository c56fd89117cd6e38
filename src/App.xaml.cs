/*
 * Serves as the application entry point. The constructor makes the Android window resize for the
 * keyboard, turns on the experimental carousel and indicator views, and applies the saved language
 * to the culture and resource strings. It then shows the splash page inside a navigation stack. On
 * start it launches App Center analytics, and on sleep it stops clock-in location tracking unless
 * driving has started.
 */
using System;
using System.Net.Http;
using Garsania.Interfaces;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Microsoft.AppCenter;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using Xamarin.Forms;

namespace Garsania
{
    public partial class App : Application
    {
        public static string DefaultImageId = "default_image";
        public static string ImageIdToSave = null;
        public static int bagdgeNo = 0;
        public App()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.SetWindowSoftInputModeAdjust(this, Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
            // These flags must be set before any page using those views is built, so they come
            // before MainPage is created.
            Xamarin.Forms.Device.SetFlags(new[] { "CarouselView_Experimental", "IndicatorView_Experimental" });
            // CurrentCulture is set first because AppResources.Culture copies it on the next line.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(LocalDB.Settings.SelectedLanguage);
            AppResources.Culture = System.Globalization.CultureInfo.CurrentCulture;
            // The root page of your application
            MainPage = new NavigationPage(new Views.SplashPage());
        }

        protected async override void OnStart()
        {
            AppCenter.Start("ios={ios-app-secret};" +
                            "android={android-app-secret}",
                   typeof(Segment.Analytics));
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            try
            {
                // location service keeps running while driving; otherwise it is stopped when the app goes to sleep
                if (!Views.Care_Worker.Home.Shift_Summaries.isDrivingStarted)
                {
                    // Any exception from stopping is swallowed, so the app can still go to sleep.
                    DependencyService.Get<IMyLocation>().Stop_ClockInLocation();
                }
            }
            catch (Exception e)
            {

            }
        }

        protected override void OnResume()
        {
        }

        /// <summary>
        /// Holds a response code, a message and an array of AppVersionResponseModel entries, for
        /// deserializing response JSON.
        /// </summary>
        private class JsonResponseGetData
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
            public AppVersionResponseModel[] dataList { get; set; }
        }
    }
}
