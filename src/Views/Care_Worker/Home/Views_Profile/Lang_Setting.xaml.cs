/*
 * Lets the user pick the app's display language from a picker and switches the app to it. The
 * constructors fill two parallel lists: the localized language names shown in the picker, and
 * `shortCode`, which holds the culture code at the same index. They preselect the saved language
 * and only then hook the change handler. A change sets the current culture and
 * `AppResources.Culture`, saves the code in `Settings`, and rebuilds the root page for the user's
 * role. Each handler sends any exception to Segment analytics and then carries on.
 */
using Garsania.LocalDB;
using Garsania.Resources;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lang_Setting : ContentPage
    {
        /// <summary>
        /// Culture codes in the same order as the picker's items, so `shortCode[i]` is the culture
        /// for item `i`. For example, index 3 ("english") maps to "en-US". A new instance starts
        /// with this list empty, and a constructor fills it once.
        /// </summary>
        private List<string> shortCode = new List<string>();
        public Lang_Setting()
        {
            try
            {
             
                Title = "Language";
                InitializeComponent();
                // Runs after `InitializeComponent`, before any culture is built from the picker
                // choice.
                AddCallendars();

                List<string> list = new List<string>();
                list.Add(AppResources.bengali);
                list.Add(AppResources.Cambodian);
                list.Add(AppResources.chinese);
                list.Add(AppResources.english);
                list.Add(AppResources.gujarati);
                list.Add(AppResources.hindi);
                list.Add(AppResources.korean);
                list.Add(AppResources.lao);
                list.Add(AppResources.persian);
                list.Add(AppResources.spanish);
                list.Add(AppResources.swahili);
                list.Add(AppResources.thai);
                list.Add(AppResources.vietnamese);
                // The order here must match the `shortCode` additions below; inserting a language
                // in only one list shifts every mapping after it.
                pickersLang.ItemsSource = list;

                shortCode.Add("bn-IN");
                shortCode.Add("km");
                shortCode.Add("zh-CN");
                shortCode.Add("en-US");
                shortCode.Add("gu-IN");
                shortCode.Add("hi-IN");
                shortCode.Add("ko-KR");
                shortCode.Add("lo");
                shortCode.Add("fa");
                shortCode.Add("es-ES");
                shortCode.Add("sw");
                shortCode.Add("th");
                shortCode.Add("vi-VN");
                var language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                // If the saved code is not in the list, `IndexOf` gives -1, and the picker then
                // shows no selection.
                int getPosition = shortCode.IndexOf(Settings.SelectedLanguage);
                pickersLang.SelectedIndex = getPosition;

                // The handler is attached only after the initial selection is set. Setting
                // `SelectedIndex` earlier would fire the handler and replace the main page while
                // this page is still being built.
                pickersLang.SelectedIndexChanged += PickersLang_SelectedIndexChanged;
            }
            catch (Exception ex)
            {
                // Exceptions are reported with the phone number as the user id and then swallowed,
                // so the page stays open, possibly half initialized.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Lang_Setting" } });

            }
        }


        /// <summary>
        /// Builds the same page as the parameterless constructor, but also hides the back button on
        /// Android.
        /// </summary>
        public Lang_Setting(bool isNavigate)
        {
            if (Device.RuntimePlatform == "Android")
            {
                NavigationPage.SetHasBackButton(this, false);
            }
            try
            {

                Title = "Language";
                InitializeComponent();
                AddCallendars();

                List<string> list = new List<string>();
                list.Add(AppResources.bengali);
                list.Add(AppResources.Cambodian);
                list.Add(AppResources.chinese);
                list.Add(AppResources.english);
                list.Add(AppResources.gujarati);
                list.Add(AppResources.hindi);
                list.Add(AppResources.korean);
                list.Add(AppResources.lao);
                list.Add(AppResources.persian);
                list.Add(AppResources.spanish);
                list.Add(AppResources.swahili);
                list.Add(AppResources.thai);
                list.Add(AppResources.vietnamese);
                pickersLang.ItemsSource = list;

                shortCode.Add("bn-IN");
                shortCode.Add("km");
                shortCode.Add("zh-CN");
                shortCode.Add("en-US");
                shortCode.Add("gu-IN");
                shortCode.Add("hi-IN");
                shortCode.Add("ko-KR");
                shortCode.Add("lo");
                shortCode.Add("fa");
                shortCode.Add("es-ES");
                shortCode.Add("sw");
                shortCode.Add("th");
                shortCode.Add("vi-VN");
                var language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                int getPosition = shortCode.IndexOf(Settings.SelectedLanguage);
                pickersLang.SelectedIndex = getPosition;

                pickersLang.SelectedIndexChanged += PickersLang_SelectedIndexChanged;
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Lang_Setting" } });

            }
        }

        /// <summary>
        /// Leaves the page by making a fresh root navigation page. This drops the existing
        /// navigation stack instead of popping back. Users whose `UserType` is "Caregiver" get
        /// `Home_Page`; all others get `Cruiser_Home`.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            try
            {
                if (Settings.UserType.Equals("Caregiver"))
                {
                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Home_Page())
                    {
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };
                }
                else
                {
                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Care_Cruiser.Home.Cruiser_Home())
                    {
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Lang_Setting" } });
               
            }
        }

        /// <summary>
        /// Pushes the notification form onto this page's navigation stack.
        /// </summary>
        void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Lang_Setting" } });

            }
        }


        /// <summary>
        /// Applies the picked language and restarts the UI from a new root page, so pages built
        /// next read `AppResources` under the new culture.
        /// </summary>
        private void PickersLang_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {
                // If nothing is selected (index -1), the lookup throws
                // `ArgumentOutOfRangeException`. The catch below handles it, and no setting
                // changes.
                var language_selected = shortCode[pickersLang.SelectedIndex];
                // Builds the culture from the code. A code the platform does not know would throw
                // here, before anything is saved.
                CultureInfo.CurrentCulture = new CultureInfo(language_selected);
                // The saved code is what the constructors later match with `IndexOf` to restore
                // the selection.
                Settings.SelectedLanguage = (shortCode[pickersLang.SelectedIndex]);
                // Points resource lookups at the new culture, so strings such as the picker's
                // language names are fetched in that language from now on.
                AppResources.Culture = CultureInfo.CurrentCulture;
                // The same role check and root-page setup as `OnClick`; a change to one should
                // probably be made to both.
                if (Settings.UserType.Equals("Caregiver"))
                {
                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Home_Page())
                    {
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };
                }
                else
                {
                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Care_Cruiser.Home.Cruiser_Home())
                    {
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Lang_Setting" } });
                
            }
        }
        /// <summary>
        /// Creates one instance each of the Gregorian, Persian, Um Al Qura and Thai Buddhist
        /// calendars and throws it away at once. The only effect is that these calendar types are
        /// referenced and constructed.
        /// </summary>
        public void AddCallendars()
        {
            new System.Globalization.GregorianCalendar();
            new System.Globalization.PersianCalendar();
            new System.Globalization.UmAlQuraCalendar();
            new System.Globalization.ThaiBuddhistCalendar();
        }
    }
}
