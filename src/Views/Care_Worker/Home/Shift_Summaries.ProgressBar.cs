/*
 * Shows a progress indicator in place of the page's content and handles a click that returns to
 * the home screen. ShowProgessBar puts a two-row grid inside the circularProgressBar field and
 * then makes that bar the whole page content. OnClick replaces the application's main page with a
 * new navigation stack. Both methods catch every exception and report it to Segment analytics
 * under Settings.MobilePhone instead of rethrowing it.
 */
using System;
using Xamarin.Forms;
using Syncfusion.XForms.ProgressBar;
using Segment;
using Segment.Model;
using Garsania.LocalDB;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Shift_Summaries : ContentPage
    {
        private void ShowProgessBar()
        {
            try
            {
                Grid progressGrid = new Grid();
                // The rows split the height 3:1, so their boundary sits three quarters of the way
                // down. The percentage label hugs the bottom of the top row and "Please wait" hugs
                // the top of the bottom row, which makes the two lines meet there.
                progressGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(3, GridUnitType.Star) });
                progressGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                var progressLabel1 = new Label();
                progressLabel1.BindingContext = circularProgressBar;
                // Progress is read from the bar through the binding, so a Progress of 42 displays
                // as "42%".
                progressLabel1.SetBinding(Label.TextProperty, new Binding("Progress", stringFormat: "{0}%"));
                progressLabel1.HorizontalTextAlignment = TextAlignment.Center;
                progressLabel1.VerticalOptions = LayoutOptions.End;
                progressLabel1.FontSize = 15;
                progressLabel1.TextColor = Color.FromHex("007cee");
                Grid.SetRow(progressLabel1, 0);
                progressGrid.Children.Add(progressLabel1);

                var progressLabel2 = new Label();
                progressLabel2.Text = "Please wait";
                progressLabel2.HorizontalTextAlignment = TextAlignment.Center;
                progressLabel2.VerticalOptions = LayoutOptions.Start;
                progressLabel2.FontSize = 15;
                progressLabel2.TextColor = Color.FromHex("007cee");
                Grid.SetRow(progressLabel2, 1);
                progressGrid.Children.Add(progressLabel2);

                circularProgressBar.Content = progressGrid;

                // The page shows only the bar from now on, and the earlier content stays hidden
                // until Content is set again.
                this.Content = circularProgressBar;
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the caller carries on.
                Analytics.Client.Track(Settings.MobilePhone, "Exception",
                    new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Date_Shifts"));
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Assigning MainPage drops the current navigation stack, which leaves Home_Page as
                // the new root with no back step to this page.
                Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception",
                    new Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "Date_Shifts"));
            }
        }
    }
}
