/*
 * Runs an onboarding carousel bound to an OnBoardViewModel, showing the start button only on items
 * whose flag allows it, and on skip clears the first-visit setting and replaces the app's root
 * page with a home page chosen by the stored user type.
 */
namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    using Garsania.Models.OtherModels;
    using Garsania.ViewModels;
   
    using System;

    using LocalDB;
    using Garsania.Views.Care_Cruiser.Home;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Take_A_Tour : ContentPage
    {
        private int current;
        public Take_A_Tour()
        {
            try
            {
                NavigationPage.SetHasNavigationBar(this, false);


                InitializeComponent();
                BindingContext = new OnBoardViewModel();
            }
            catch (Exception ex)
            {
                // A setup failure is sent to Segment under the stored phone number rather than
                // rethrown, so the page can still open without its binding context.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "UserType" }
                });
            }
        }

        private void OnCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // The cast expects every carousel item to be an OnBoardModel.
            if ((e.CurrentItem as OnBoardModel).BtnSkip_Visibility)
            {
                btnStart.IsVisible = true;
            }
            else
            {
                btnStart.IsVisible = false;
            }
        }

        private void Skip_OnBoardView(object sender, EventArgs e)
        {
            // The flag is cleared before navigating.
            Settings.IsFirstVisit = false;
            if (Settings.UserType.Equals("Caregiver"))
            {


                // Setting MainPage, rather than pushing a page, leaves the tour off the new
                // navigation stack, so back cannot return to it; any user type other than
                // "Caregiver" goes to Cruiser_Home.
                Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            else
            {
                Application.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
        }
    }
} 
