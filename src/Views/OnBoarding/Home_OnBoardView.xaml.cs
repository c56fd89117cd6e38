/*
 * Onboarding screen that binds a carousel of OnBoardModel items from OnBoardViewModel and shows
 * the start button only on items whose flag asks for it. Skipping clears the first-visit setting
 * and replaces the app's root page with a home screen chosen by the stored user type.
 */
using Garsania.LocalDB;
using Garsania.Models.OtherModels;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.ViewModels;
using Garsania.Views.Care_Cruiser.Home;
using Garsania.Views.Care_Worker.Home;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.OnBoarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home_OnBoardView : ContentPage
    {
        public Home_OnBoardView()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            Segment_Analytics.Segment_Screen("Home_OnBoardView");

            BindingContext = new OnBoardViewModel();
        }

        private void OnCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            var previousItem = e.PreviousItem;

            // The button's visibility follows each item's BtnSkip_Visibility flag, so it appears
            // or hides again as the user swipes back and forth.
            if ((e.CurrentItem as OnBoardModel).BtnSkip_Visibility == true)
            {
                btnStart.IsVisible = true;
            }
            else
            {
                btnStart.IsVisible = false;
            }
        }

        void Skip_OnBoardView(object sender, EventArgs e)
        {
            try
            {
                // Only the exact string "Caregiver" leads to Profile_Complete; any other user type
                // goes to Cruiser_Home.
                if (Settings.UserType.Equals("Caregiver"))
                {
                    Settings.IsFirstVisit = false;
                    // Setting MainPage discards this page rather than pushing onto it, so back
                    // navigation cannot return to onboarding.
                    Application.Current.MainPage = new NavigationPage(new Profile_Complete())
                    { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
                }
                else
                {
                    Settings.IsFirstVisit = false;
                    Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
                    { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the user stays on this page.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Skip_OnBoardView()", "Home_OnBoardView");
            }
        }

    }
}
