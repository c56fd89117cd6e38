/*
 * Hosts the start of the onboarding tour with two choices. Starting the tour pushes the onboarding
 * home view onto the current navigation stack. Skipping replaces the application's root page with
 * a new dark-barred navigation page, chosen by the stored user type, and clears the stored
 * first-visit flag. When either handler catches an exception, it reports it to analytics under the
 * stored phone number, with the stored email, the message, the stack trace and the handler's name.
 */
using Garsania.Views.Care_Cruiser.Home;
using Garsania.Views.Care_Worker.Home;
using Segment.Model;
using Segment;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.OnBoarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartApp_Tour : ContentPage
    {
        public StartApp_Tour()
        {
            InitializeComponent();
            // Hiding the bar only shows when this page is hosted inside a NavigationPage, as it is
            // when pushed or wrapped.
            NavigationPage.SetHasNavigationBar(this, false);
        }
        public void StartTour_Clicked(object sender, EventArgs es)
        {
            try
            {
                this.Navigation.PushAsync(new Home_OnBoardView());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties() { { "User Email", LocalDB.Settings.Email }, { "Exception Message", ex.Message }, { "Exception", ex.StackTrace }, { "Function", "StartTour_Clicked" } });
            }

        }

        public void Skip_OnBoard(object sender, EventArgs es)
        {
            try
            {
                // The match is exact and case-sensitive, so any other value, including
                // "caregiver", goes to the Cruiser_Home branch. A null UserType throws here and is
                // reported by the catch, and the page stays as it was.
                if (Garsania.LocalDB.Settings.UserType.Equals("Caregiver"))
                {
                    Garsania.LocalDB.Settings.IsFirstVisit = false;
                    var nav = new NavigationPage(new Profile_Complete())
                    {
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };
                    Application.Current.MainPage = nav;
                }
                else
                {
                    var nav = new NavigationPage(new Cruiser_Home())
                    {
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };
                    Application.Current.MainPage = nav;
                    // Here the flag is cleared after the root swap, so if setting MainPage throws,
                    // the flag stays set.
                    Garsania.LocalDB.Settings.IsFirstVisit = false;
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Properties() { { "User Email", LocalDB.Settings.Email }, { "Exception Message", ex.Message }, { "Exception", ex.StackTrace }, { "Function", "Skip_OnBoard" } });
            }

        }

    }
}
