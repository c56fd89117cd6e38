/*
 * Shows the unavailability periods for one day as framed cards in the XAML grid named layout, with
 * a heading row for the day and date. The data constructor sorts the array, renders each non-null
 * entry and puts a delete image only on periods that start now or later. That image carries the
 * period id and employee identifier in ClassId and StyleId, and Delete_Tapped reads them to post a
 * delete request. On response code 102 it shows an alert and pops the page. Exceptions in each
 * method are sent to the analytics client, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Home.Views_Calendar
{
    public partial class Unavailibility_Details : ContentPage
    {
        /// <summary>
        /// Label factory used to build every label; the data constructor replaces this instance
        /// with a new one before building anything.
        /// </summary>
        Garsania.Models.OtherModels.AddElements addElements = new Garsania.Models.OtherModels.AddElements();

        /// <summary>
        /// Only loads the XAML, so the grid gets no heading and no cards.
        /// </summary>
        public Unavailibility_Details()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Heading text is day, a comma and a space, then now; for example day "Monday" and now
        /// "March 3" give "Monday, March 3".
        /// </summary>
        public Unavailibility_Details(Garsania.Models.ResponseJSON.UnavailabilityResponseModel[] dataList, string now, string day)
        {
            addElements = new Garsania.Models.OtherModels.AddElements();
            InitializeComponent();
            try
            {

                // One recognizer is shared by every delete image, so Delete_Tapped tells periods
                // apart only through the tapped image passed as sender.
                var tapImage = new TapGestureRecognizer();
                 
                tapImage.Tapped += Delete_Tapped;

               

                // The heading sits in row 0 of layout; cards start at row 1.
                var labelShift = addElements.addLabelsShifts(day +", "+now);
                labelShift.FontAttributes = FontAttributes.Bold;
                labelShift.HorizontalOptions = LayoutOptions.CenterAndExpand;
                labelShift.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                //Add the Labels in the main grid
                layout.Children.Add(labelShift, 0, 0);
                labelShift.Text = day +", "+now;
                labelShift.TextColor = Color.Black;
                // False sorts before true, so non-null entries come first and nulls last;
                // startTime is then compared as text, so the order follows the clock only when all
                // strings share one format.
                dataList = dataList.OrderBy(o => o == null).ThenBy(o => o?.startTime).ToArray();
                for (int i = 0; i < dataList.Length; i++)
                {

                    // Null entries are sorted last, so the first null ends the loop after every
                    // period has been shown.
                    if (dataList[i] == null)
                        break;

                    // Times are re-formatted as 12-hour text, for example "14:30" becomes "02:30
                    // PM"; a value that cannot be parsed throws into the outer catch, which stops
                    // the loop but leaves cards already added on screen.
                    string startTime = DateTime.Parse(dataList[i].startTime).ToString("hh:mm tt");
                    string endTime = DateTime.Parse(dataList[i].endTime).ToString("hh:mm tt");

                    Frame f1 = new Frame();
                    f1.Margin = new Thickness(0, 20, 0, 10);
                    f1.VerticalOptions = LayoutOptions.CenterAndExpand;
                    f1.BackgroundColor = Color.White;
                    Frame f = f1;
                    f.BorderColor = Color.Black;
                    f1.HasShadow = false;
                    f.Padding = new Thickness(10);
                    Grid g1 = new Grid();
                    g1.Margin = new Thickness(0, 0, 0, 10);
                    g1.HorizontalOptions = LayoutOptions.StartAndExpand;
                    g1.VerticalOptions = LayoutOptions.StartAndExpand;

                    Grid g = g1;

                    // Three columns: an auto-width column for agency and times, a 2-star column
                    // for the dates and a 1-star column for the delete icon.
                    g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                    g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                    g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    f.Content = g;

                    Label l1 = addElements.addLabelsShifts(Garsania.Resources.AppResources.inboxdetails_from + startTime);
                    l1.FontAttributes = FontAttributes.Bold;
                    l1.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                    Label l2 = addElements.addLabelsShifts(Garsania.Resources.AppResources.outboxdetails_to + endTime);
                    l2.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));


                    // Only the text before the first space is parsed, so any time portion in
                    // startDate or endDate is dropped before formatting as month-day-year.
                    DateTime date = DateTime.Parse(dataList[i].startDate.Split(' ')[0]);
                    string endDated = DateTime.Parse(dataList[i].endDate.Split(' ')[0]).ToString("MM-dd-yyyy");

                    Label l3 = addElements.addLabelsShifts(Garsania.Resources.AppResources.unavailability_startDate + " " + date.ToString("MM-dd-yyyy"));
                    l3.FontAttributes = FontAttributes.Bold;
                    l3.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                    Label l4 = addElements.addLabelsShifts(Garsania.Resources.AppResources.unavailability_endDate + " " + endDated);
                    l4.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                    StackLayout s1 = new StackLayout { Orientation = StackOrientation.Vertical };
                    s1.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    StackLayout s2 = s1;

                    StackLayout s3 = new StackLayout();
                    s3.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    s3.VerticalOptions = LayoutOptions.StartAndExpand;
                    
                    Label l5 = addElements.addLabelsShifts(Garsania.Resources.AppResources.unavailability_agencyName + " ");
                    l5.FontAttributes = FontAttributes.Bold;
                    l5.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                    Label l6 = addElements.addLabelsShifts(dataList[i].agencyName ?? "");
                    l6.FontAttributes = FontAttributes.Bold;
                    l6.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    // Right column stack: the agency name value, then start and end dates.
                    s3.Children.Add(l6);
                    s3.Children.Add(l3);
                    s3.Children.Add(l4);

                    // Left column stack: the agency heading, then the from and to times.
                    s2.Children.Add(l5);
                    s2.Children.Add(l1);
                    s2.Children.Add(l2);

                    g.Children.Add(s2, 0, 0);
                    g.Children.Add(s3, 1, 0);

                    //check if shift is past or upcomming
                    DateTime dt1 = DateTime.Parse(dataList[i].startDate.Split(' ')[0] + " " + DateTime.Parse(dataList[i].startTime).ToString("hh:mm tt"));

                    DateTime toDate = DateTime.Now;
                    // The start instant joins the start date with the re-formatted start time and
                    // is compared with local now; a period that has already begun gets no delete
                    // icon, so its third column stays empty.
                    if (dt1 >= toDate)
                    {
                        Image imgDelete = new Image
                        {
                            Source = "delete.png"
                        };
                        // These two properties carry the request data into Delete_Tapped, which
                        // reads them back from the sender.
                        imgDelete.ClassId = dataList[i].id;
                        imgDelete.StyleId = dataList[i].employeeUUID;
                        imgDelete.WidthRequest = 40;
                        imgDelete.HeightRequest = 40;
                        imgDelete.VerticalOptions = LayoutOptions.Center;

                        Image imgDelete2 = imgDelete;
                        // A failure to attach the icon is ignored, and the card is still added to
                        // the layout below.
                        try
                        {
                            imgDelete2.GestureRecognizers.Add(tapImage);
                            g.Children.Add(imgDelete2, 2, 0);
                        }
                        catch (Exception)
                        {
                            
                        }
                    }

                    //Add the Labels in the main grid
                    layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    // Each card gets a new auto-height row; because nulls sort last and end the
                    // loop, card i always lands in row i + 1 with no gaps.
                    layout.Children.Add(f, 0, i + 1);
                }
            }
            catch (Exception ex)
            {
                //analytics
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Unavailibilty_Details" } });
            }
        }

        /// <summary>
        /// Replaces the whole main page with a new home page wrapped in a navigation page, so the
        /// current navigation stack is discarded rather than popped.
        /// </summary>
        void OnClick(object sender, System.EventArgs e)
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
                //analytics
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Unavailibilty_Details" } });
            }
        }

        /// <summary>
        /// Declared async void, so every failure must be handled inside; the catch below logs it
        /// and hides the busy indicator.
        /// </summary>
        public async void Delete_Tapped(object sender, EventArgs e)
        {
            try
            {
                var image = (Xamarin.Forms.Image)sender;
                string unavailabilityId = image.ClassId;
                string uuid = image.StyleId;

                // The busy overlay stays visible until the response is parsed or an exception
                // reaches the catch.
                indicatorLayout.IsVisible = true;
                actIndicator2.IsVisible = true;
                actIndicator2.IsRunning = true;
                using (var client = new System.Net.Http.HttpClient())
                {
                    // Form fields sent: the period id from ClassId, the stored session token and
                    // the employee identifier from StyleId.
                    var values = new[]
                    {
                        new KeyValuePair<string, string>("unavailabilityId", unavailabilityId),
                        new KeyValuePair<string, string>("jwtToken", Garsania.LocalDB.Settings.SessionId),
                        new KeyValuePair<string, string>("uuid", uuid),
                    };

                    var content = new FormUrlEncodedContent(values);
                    var response = await client.PostAsync(Garsania.Data.Constants.baseUrl + Garsania.Data.Constants.deleteUnAvailabilityData, content);
                    // A non-success HTTP status throws here and goes to the catch, which hides the
                    // indicator and logs the error with no alert to the user.
                    response.EnsureSuccessStatusCode();
                    string stringResponse = await response.Content.ReadAsStringAsync();

                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<Garsania.Models.ResponseJSON.JsonResponseGetUnavailable>(stringResponse);

                    string responseCode = result.ResponseCode;

                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsVisible = false;
                    actIndicator2.IsRunning = false;

                    //analytics
                    Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Delete Unavailability Response", new Segment.Model.Properties() { { "User Email", Garsania.LocalDB.Settings.Email }, { "Response Message", result.ResponseMessage }, { "Response Code", result.ResponseCode }, { "Response", stringResponse } });

                    // Only code "102" shows the success alert and leaves the page; any other code
                    // leaves it open with no message, and a missing code throws into the catch.
                    if (responseCode.Equals("102"))
                    {
                        await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_unavailability_deleteSuccess, Garsania.Resources.AppResources.alert_ok);

                        // Returns to the previous page; this list is not rebuilt after the delete.
                        await Navigation.PopAsync();

                    }
                }
            }
            catch (Exception ex)
            {
                // The indicator has to be hidden here as well, because the normal path hides it
                // only after deserialization succeeds.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;

                //analytics
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Unavailibilty_Details" } });
            }
        }
    }
}
