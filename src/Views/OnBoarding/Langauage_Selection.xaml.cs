/*
 * Lets the user pick the app's language during onboarding. Each button handler writes a language
 * tag into Settings.SelectedLanguage, sets the current culture to a matching culture name, and
 * points AppResources at that culture. It then pushes StartApp_Tour onto the navigation stack. The
 * handlers share no state besides these globals and differ only in the two strings they use. The
 * culture is set before the tour page is constructed, so that page's resource lookups see the new
 * language.
 */
using Garsania.LocalDB;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.OnBoarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Langauage_Selection : ContentPage
    {
        public Langauage_Selection()
        {
            InitializeComponent();
            // Hides the navigation bar for this page when it is shown inside a NavigationPage, so
            // the language list has the whole screen.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public async void English_Clicked(object sender, EventArgs es)
        {
            try
            {
                // The choice is kept in two forms: the stored value carries a region, as in en-US,
                // while the culture applied below uses only the neutral name en.
                Settings.SelectedLanguage = "en-US";
                // Setting CurrentCulture changes how dates and numbers are formatted on the
                // current thread; which strings are used is set separately by the next line.
                CultureInfo.CurrentCulture = new CultureInfo("en");
                // AppResources reads localized strings through this culture, so text fetched after
                // this point, such as in the tour page's constructor, comes from the matching
                // resource set, or from the default set when none matches.
                Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
                // Pushed onto the stack rather than replacing it, so this page stays beneath the
                // tour.
                await Navigation.PushAsync(new StartApp_Tour());
            }
            catch (Exception)
            {

            }

        }

        public async void Korean_Clicked(object sender, EventArgs es)
        {
            // Repeats the English steps with ko-KR stored and ko applied; unlike that handler,
            // nothing in this method catches exceptions.
            Settings.SelectedLanguage = "ko-KR";
            CultureInfo.CurrentCulture = new CultureInfo("ko");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());

        }

        public async void Spanish_Clicked(object sender, EventArgs es)
        {
            Settings.SelectedLanguage = "es-ES";
            CultureInfo.CurrentCulture = new CultureInfo("es");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());
        }


        public async void Swahili_Clicked(object sender, EventArgs es)
        {
            // Swahili stores the bare tag sw, so the stored value and the applied culture name are
            // the same string, as with lo, fa and km below.
            Settings.SelectedLanguage = "sw";
            CultureInfo.CurrentCulture = new CultureInfo("sw");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());
        }

        public async void Hindi_Clicked(object sender, EventArgs es)
        {
            Settings.SelectedLanguage = "hi-IN";
            CultureInfo.CurrentCulture = new CultureInfo("hi");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());
        }

        public async void Gujarati_Clicked(object sender, EventArgs es)
        {
            Settings.SelectedLanguage = "gu-IN";
            CultureInfo.CurrentCulture = new CultureInfo("gu");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());
        }

        public async void Thai_Clicked(object sender, EventArgs es)
        {
            Settings.SelectedLanguage = "th-TH";
            CultureInfo.CurrentCulture = new CultureInfo("th");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());
        }

        public async void Lao_Clicked(object sender, EventArgs es)
        {
            Settings.SelectedLanguage = "lo";
            CultureInfo.CurrentCulture = new CultureInfo("lo");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());
        }
        public async void Vietnamese_Clicked(object sender, EventArgs es)
        {
            Settings.SelectedLanguage = "vi-VN";
            CultureInfo.CurrentCulture = new CultureInfo("vi");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());
        }
        public async void Chinese_Clicked(object sender, EventArgs es)
        {
            Settings.SelectedLanguage = "yue-HK";
            CultureInfo.CurrentCulture = new CultureInfo("zh");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());
        }
        public async void Persian_Clicked(object sender, EventArgs es)
        {
            Settings.SelectedLanguage = "fa";
            CultureInfo.CurrentCulture = new CultureInfo("fa");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());
        }
        public async void Cambodian_Clicked(object sender, EventArgs es)
        {
            Settings.SelectedLanguage = "km";
            CultureInfo.CurrentCulture = new CultureInfo("km");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());
        }
        public async void Bengali_Clicked(object sender, EventArgs es)
        {
            // Stores the India-region tag bn-IN while applying the neutral bn culture, the same
            // pattern as hi-IN and gu-IN above.
            Settings.SelectedLanguage = "bn-IN";
            CultureInfo.CurrentCulture = new CultureInfo("bn");
            Garsania.Resources.AppResources.Culture = CultureInfo.CurrentCulture;
            await Navigation.PushAsync(new StartApp_Tour());
        }
    }
}
