/*
 * Code-behind for a Xamarin.Forms page that keeps one rating string per body part and shows a row
 * of five face icons for each part. The index-taking constructor clears the fourteen strings,
 * builds the XAML, takes the shared DBConnection.DefaultManager, calls CallServicegetPain and puts
 * the badge count on a toolbar item. Each MoodSmile/MoodRad handler writes AppResources.lbl_Rad
 * into its row's string and redraws that row's five icons, so the strings and the icons are the
 * page's shared state. The toolbar handlers either reset the app to a fresh Home_Page or push the
 * notification form, and failures are reported to Segment analytics.
 */
using System;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using Garsania.Resources;
using Segment.Model;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    public partial class Pain : ContentPage
    {
        /// <summary>
        /// Row index passed in by the opening page and kept for the page's lifetime; the
        /// parameterless constructor leaves it at 0.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Shared offline database manager, taken from DBConnection.DefaultManager in the index
        /// constructor; it stays null when the parameterless constructor is used.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// One string per body part holding the chosen rating, where empty means no face has been
        /// tapped for that part. Rows 1 to 10 map in order to shoulder right/left, elbow
        /// right/left, chest, hand right/left, knee right/left and foot right, so for example row 8
        /// writes strKneeRight.
        /// </summary>
        string strShoulderRight="";
        string strShoulderLeft = "";
        string strElbowRight = "";
        string strElbowLeft = "";
        string strChest = "";
        string strHandRight = "";
        string strHandLeft = "";
        string strKneeRight = "";
        string strKneeLeft = "";
        string strFootRight = "";
        string strFootLeft = "";
        string strBack = "";
        string strHipsRight = "";
        string strHipsLeft = "";
        /// <summary>
        /// Builds only the XAML, with no database manager, no call to CallServicegetPain and no
        /// badge, so every rating string keeps its empty initial value.
        /// </summary>
        public Pain()
        {
            InitializeComponent();
        }
        public Pain(int indexValue)
        {
            // Every rating starts empty for each new page instance, before any handler can run.
            strShoulderRight = "";
            strShoulderLeft = "";
            strElbowRight = "";
            strElbowLeft = "";
            strChest = "";
            strHandRight = "";
            strHandLeft = "";
            strKneeRight = "";
            strKneeLeft = "";
            strFootRight = "";
            strFootLeft = "";
            strBack = "";
            strHipsRight = "";
            strHipsLeft = "";
            NavigationPage.SetBackButtonTitle(this, "Back");
            // Creates the XAML-declared elements, and the badge step below reads ToolbarItems only
            // after this has run.
            InitializeComponent();
            this.indexValue = indexValue;
            // A failure in getting the database, loading or badging is tracked and swallowed, so
            // the page is still constructed but may show no loaded data or no badge.
            try
            {
                dbOffline = DBConnection.DefaultManager;
                CallServicegetPain();
                if (ToolbarItems.Count > 0)
                {
                    // The badge text is Settings.badgeCount as a string, drawn with a red
                    // background and white text on the second toolbar item (index 1).
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString(), Color.Red, Color.White);
                }
            }
            catch (Exception ex)
            {
                // Reports the exception to Segment with Settings.MobilePhone as the user id, plus
                // the stack trace, the message and the class name.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
            }
        }
        /// <summary>
        /// Replaces the application's root page instead of pushing. The current navigation stack,
        /// this page included, is dropped, and Home_Page becomes the only page on a new stack with
        /// the dark bar.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
            }
        }
        /// <summary>
        /// Row 1 (strShoulderRight): the tapped smile gets its selected image and the other four
        /// faces get their '_first' images, so only one face in the row looks selected. Tapping
        /// again repeats the same writes.
        /// </summary>
        private void MoodSmile1(object sender, EventArgs args)
        {
            try
            {
                this.strShoulderRight = AppResources.lbl_Rad;
                icon_smile_mood1.Source = "smile.png";
                icon_good_mood1.Source = "good_first.png";
                icon_meh_mood1.Source = "meh_first.png";
                icon_bad_mood1.Source = "Bad_first.png";
                icon_awful_mood1.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // Unlike the other row handlers, this one rethrows after tracking, so the failure
                // reaches whatever raised the event.
                throw ex;
            }
        }
        /// <summary>
        /// Follows the row 1 pattern for row 2 and writes strShoulderLeft. Despite the different
        /// method name, it sets the same lbl_Rad value and smile image.
        /// </summary>
        private void MoodRad2(object sender, EventArgs args)
        {
            try
            {
                this.strShoulderLeft = AppResources.lbl_Rad;
                icon_smile_mood2.Source = "smile.png";
                icon_good_mood2.Source = "good_first.png";
                icon_meh_mood2.Source = "meh_first.png";
                icon_bad_mood2.Source = "Bad_first.png";
                icon_awful_mood2.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                // The exception is not rethrown here, so after tracking the handler returns
                // normally, and the row may be left with only some of its icons updated.
                ex.GetBaseException();
            }
        }
        /// <summary>
        /// Pushes the notification form onto the current stack, so Back returns here. PushAsync is
        /// not awaited, so the catch only sees exceptions thrown synchronously by the call.
        /// </summary>
        private void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
            }
        }
        /// <summary>
        /// Handler for the smile face in row 3. It writes the rating before updating the row's
        /// icons.
        /// </summary>
        private void MoodSmile3(object sender, EventArgs args)
        {
            try
            {
                // If one of the icon assignments below throws, strElbowRight still holds lbl_Rad.
                this.strElbowRight = AppResources.lbl_Rad;
                icon_smile_mood3.Source = "smile.png";
                icon_good_mood3.Source = "good_first.png";
                icon_meh_mood3.Source = "meh_first.png";
                icon_bad_mood3.Source = "Bad_first.png";
                icon_awful_mood3.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                ex.GetBaseException();
            }
        }
        /// <summary>
        /// Row 4: tapping sets strElbowLeft to AppResources.lbl_Rad and icon_smile_mood4 to
        /// smile.png, while the good, meh, bad and awful icons of row 4 revert to their '_first'
        /// images.
        /// </summary>
        private void MoodSmile4(object sender, EventArgs args)
        {
            try
            {
                this.strElbowLeft = AppResources.lbl_Rad;
                icon_smile_mood4.Source = "smile.png";
                icon_good_mood4.Source = "good_first.png";
                icon_meh_mood4.Source = "meh_first.png";
                icon_bad_mood4.Source = "Bad_first.png";
                icon_awful_mood4.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                ex.GetBaseException();
            }
        }
        /// <summary>
        /// Row 5 is the single chest row and has no left/right pair.
        /// </summary>
        private void MoodSmile5(object sender, EventArgs args)
        {
            try
            {
                this.strChest = AppResources.lbl_Rad;
                icon_smile_mood5.Source = "smile.png";
                icon_good_mood5.Source = "good_first.png";
                icon_meh_mood5.Source = "meh_first.png";
                icon_bad_mood5.Source = "Bad_first.png";
                icon_awful_mood5.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                ex.GetBaseException();
            }
        }
        /// <summary>
        /// Row 6 writes strHandRight and redraws only the icons suffixed 6, so the other rows keep
        /// their selections.
        /// </summary>
        private void MoodSmile6(object sender, EventArgs args)
        {
            try
            {
                this.strHandRight = AppResources.lbl_Rad;
                icon_smile_mood6.Source = "smile.png";
                icon_good_mood6.Source = "good_first.png";
                icon_meh_mood6.Source = "meh_first.png";
                icon_bad_mood6.Source = "Bad_first.png";
                icon_awful_mood6.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                ex.GetBaseException();
            }
        }
        /// <summary>
        /// Row 7 writes strHandLeft, which is independent of the row 6 value.
        /// </summary>
        private void MoodSmile7(object sender, EventArgs args)
        {
            try
            {
                this.strHandLeft = AppResources.lbl_Rad;
                icon_smile_mood7.Source = "smile.png";
                icon_good_mood7.Source = "good_first.png";
                icon_meh_mood7.Source = "meh_first.png";
                icon_bad_mood7.Source = "Bad_first.png";
                icon_awful_mood7.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                ex.GetBaseException();
            }
        }
        /// <summary>
        /// Row 8 writes strKneeRight.
        /// </summary>
        private void MoodSmile8(object sender, EventArgs args)
        {
            try
            {
                this.strKneeRight = AppResources.lbl_Rad;
                icon_smile_mood8.Source = "smile.png";
                icon_good_mood8.Source = "good_first.png";
                icon_meh_mood8.Source = "meh_first.png";
                icon_bad_mood8.Source = "Bad_first.png";
                icon_awful_mood8.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                ex.GetBaseException();
            }
        }
        /// <summary>
        /// Row 9 writes strKneeLeft.
        /// </summary>
        private void MoodSmile9(object sender, EventArgs args)
        {
            try
            {
                this.strKneeLeft = AppResources.lbl_Rad;
                icon_smile_mood9.Source = "smile.png";
                icon_good_mood9.Source = "good_first.png";
                icon_meh_mood9.Source = "meh_first.png";
                icon_bad_mood9.Source = "Bad_first.png";
                icon_awful_mood9.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                ex.GetBaseException();
            }
        }
        /// <summary>
        /// Handler for the smile face in row 10.
        /// </summary>
        private void MoodSmile10(object sender, EventArgs args)
        {
            try
            {
                // Only strFootRight changes here, so the ratings already chosen in earlier rows
                // persist.
                this.strFootRight = AppResources.lbl_Rad;
                icon_smile_mood10.Source = "smile.png";
                icon_good_mood10.Source = "good_first.png";
                icon_meh_mood10.Source = "meh_first.png";
                icon_bad_mood10.Source = "Bad_first.png";
                icon_awful_mood10.Source = "awful_first.png";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                ex.GetBaseException();
            }
        }
    }
}
