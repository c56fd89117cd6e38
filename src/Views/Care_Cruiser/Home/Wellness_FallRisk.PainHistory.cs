/*
 * Fetches one client's pain history for a date range from the web service and builds a row in
 * painGrid for each pain entry it returns. CallGetPainHistory posts a JSON body built from
 * Settings and the selected entry of Cruiser_Home.agencyData. It reads the reply as
 * JsonGetResponse_Wellness and reports it to Segment_Analytics. It then walks each history
 * record's painList and builds a two-column Grid per entry: a date cell on the left, and on the
 * right one label-and-icon row for each body region whose rating is not blank. An Unauthorized
 * reply shows an alert and then logs out, any other non-success status hides painWellness, and
 * exceptions raised in the body are logged rather than thrown to the caller.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home
{
	public partial class Wellness_FallRisk : ContentPage
	{
        /// <summary>
        /// startDate and endDate go into the request body exactly as given, with no parsing or
        /// range check here, so their format is whatever the service accepts. The returned task
        /// completes only after all rows have been built or an error has been logged. Rows go into
        /// painGrid from row 1 upward, and this method does not remove children that are already
        /// there.
        /// </summary>
        private async Task CallGetPainHistory(string startDate, string endDate)
        {
            // Everything runs inside this try, including the network call, the UI construction and
            // the logout path. A failure part-way through the loop leaves any rows already added
            // to painGrid in place.
            try
            {

                // A new HttpClient is created for each call and disposed when the using block
                // ends, so the Authorization header added below applies only to this request.
                using (var client = new HttpClient())
                {
                    // The request body is a flat JObject; Settings.CareClientId is sent under the
                    // key loginUUID.
                    JObject jsonObject = new JObject();
                    jsonObject.Add("loginUUID", Settings.CareClientId);
                    // The two dates are sent as plain strings alongside each other and are not
                    // compared or validated.
                    jsonObject.Add("startDate", startDate);
                    jsonObject.Add("endDate", endDate);
                    // patientId and careClientUUID both carry the careClientUUID of the agency
                    // entry at Settings.indexOfClient. An index outside agencyData throws here,
                    // before any network call, and the outer catch handles it.
                    jsonObject.Add("patientId", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    jsonObject.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    // tabName is the fixed string "pain". The reply is read as the shared
                    // JsonGetResponse_Wellness type, and only the painList of each record is used
                    // below.
                    jsonObject.Add("tabName", "pain");
                    // SessionId goes into the Authorization header as is, with no scheme prefix
                    // added here.
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    // respo is the compact serialization of the same JObject and is only passed to
                    // the analytics call. The request itself sends jsonObject.ToString(), which
                    // Json.NET writes indented; the fields and values are the same.
                    string respo = JsonConvert.SerializeObject(jsonObject); 
                    // The URL is baseURL joined directly to the getClientsPainHistory path, with
                    // no separator added. The body is sent as UTF-8 application/json. A network
                    // failure throws here and goes straight to the outer catch.
                    var response = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getClientsPainHistory, new StringContent(jsonObject.ToString(), Encoding.UTF8, "application/json"));

                    // The body is read before the status is checked, so the same text feeds both
                    // the parse below and the analytics report.
                    string jsonResponse = await response.Content.ReadAsStringAsync();
                    // Parsing runs for every status code. For a non-success status, a body that
                    // is not JSON for JsonGetResponse_Wellness leaves json_data null so the status
                    // branches below still run. An empty body also gives a null json_data.
                    JsonGetResponse_Wellness json_data = null;
                    try
                    {
                        // The when filter only absorbs parse errors on non-success replies. On a
                        // success status a JsonException is not caught here, so it reaches the
                        // outer catch and no rows are built.
                        json_data = JsonConvert.DeserializeObject<JsonGetResponse_Wellness>(jsonResponse);
                    }
                    catch (JsonException) when (!response.IsSuccessStatusCode)
                    {
                    }
                    // Analytics receive the endpoint name, the service's own responseCode, the raw
                    // reply and the compact request text. A reply that parsed to null is not
                    // reported.
                    if (json_data != null)
                        Segment_Analytics.Segment_Webservice(Cruiser_Constants.getClientsPainHistory, json_data.responseCode, jsonResponse, respo);

                    // Only a 2xx HTTP status leads to building rows; the service's responseCode
                    // inside the body plays no part in this choice.
                    if (response.IsSuccessStatusCode)
                    {
                        // z is the next painGrid row to fill. It starts at 1, so this method never
                        // places anything in row 0, and rows follow the order of datalist and then
                        // of each painList. For example, two records holding two and one pain
                        // entries fill rows 1, 2 and 3 and leave z at 4.
                        int z = 1;
                        // A record whose painList is null or empty adds nothing and does not move
                        // z.
                        foreach (Res_GetWellnessHistory history_data in json_data.datalist)
                        {
                            if(history_data.painList != null)
                            {
                                if (history_data.painList.Length != 0)
                                {
                                    // painWellness is shown once any record has a non-empty
                                    // painList. When no record has one, its visibility stays as it
                                    // was before the call.
                                    painWellness.IsVisible = true;


                                    // Each pain entry produces exactly one painDetails grid and
                                    // one painGrid row, whatever its regions hold.
                                    foreach (Res_GetPainHistory history in history_data.painList)
                                    {
                                        // painDetails is one entry's row: a fixed 100-unit column
                                        // for the date and a star column taking the remaining
                                        // width, on a single auto-height row.
                                        var painDetails = new Grid() { Margin = 0, ColumnSpacing = 2 };
                                        painDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                                        painDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                        painDetails.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                                        // Both cells read lightCreamColor from
                                        // Application.Current.Resources and cast it to Color; a
                                        // missing key or a value of another type throws and ends
                                        // the build in the outer catch.
                                        StackLayout dateView = new StackLayout { BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"], Padding = 2, VerticalOptions = LayoutOptions.FillAndExpand };
                                        // bodyView declares no row or column definitions of its
                                        // own; its children are placed by index, with the label in
                                        // column 0 and the icon in column 1, one region per row.
                                        Grid bodyView = new Grid { BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"], Padding = 2 };
                                        // The date cell goes in column 0 and the body cell in
                                        // column 1 of painDetails' only row.
                                        painDetails.Children.Add(dateView, 0, 0);
                                        painDetails.Children.Add(bodyView, 1, 0);

                                        Label label;
                                        // The date label is created before the date is known. If
                                        // createdOn is blank, its Text stays unset and the date
                                        // cell shows nothing, but the entry is still drawn.
                                        label = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
                                        Pain_Table_Model painModel = new Pain_Table_Model();
                                        // DateTime.Parse reads createdOn with the current culture.
                                        // A value it cannot read throws FormatException, which
                                        // ends the whole loop in the outer catch, so later entries
                                        // are not drawn.
                                        if (!string.IsNullOrWhiteSpace(history.createdOn))
                                        {
                                            // Date format, Month day(Jan 01)
                                            label.Text = DateTime.Parse(history.createdOn).ToString("MMM dd");
                                            painModel.Date = label.Text;
                                        }
                                        // row counts the regions drawn so far for this entry and
                                        // gives the bodyView row for the next one. With back
                                        // "Good", kneeR "Awful" and every other region blank, Back
                                        // goes to row 0 with good.png, Knee(R) goes to row 1 with
                                        // awful.png, and row ends at 2.
                                        int row = 0;
                                        // Each of the fourteen region blocks follows the same
                                        // pattern. A null, empty or whitespace value skips the
                                        // region without using a row, so the drawn regions are
                                        // packed with no gaps.
                                        if (!string.IsNullOrWhiteSpace(history.back))
                                        {
                                            string image = history.back;
                                            // The region label carries a fixed English caption
                                            // that is not taken from AppResources.
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Back", VerticalOptions = LayoutOptions.Center };
                                            // Icons are given a height of 20 units; no width is
                                            // requested.
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            // The comparison is ordinal and case-sensitive. "Rad"
                                            // maps to smile.png and the other four names map to
                                            // their own lower-case file. Any other text, such as
                                            // "rad", leaves Source unset, yet the label and an
                                            // empty image still take a row.
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            // The label and the icon share the current row, and
                                            // then row moves on for the next region.
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        // Chest lands in row 0 when back was blank and in row 1
                                        // otherwise.
                                        if (!string.IsNullOrWhiteSpace(history.chest))
                                        {
                                            string image = history.chest;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Chest", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        // The left and right elbows are separate fields and
                                        // separate rows, left first.
                                        if (!string.IsNullOrWhiteSpace(history.elbowL))
                                        {
                                            string image = history.elbowL;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Elbow(L)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        // The Elbow(R) row is the number of back, chest and elbowL
                                        // that were drawn, so it ranges from 0 to 3.
                                        if (!string.IsNullOrWhiteSpace(history.elbowR))
                                        {
                                            string image = history.elbowR;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Elbow(R)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        // The Foot(L) row equals the number of the four regions
                                        // above that were not blank.
                                        if (!string.IsNullOrWhiteSpace(history.footL))
                                        {
                                            string image = history.footL;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Foot(L)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        if (!string.IsNullOrWhiteSpace(history.footR))
                                        {
                                            string image = history.footR;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Foot(R)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        // The hips follow the feet. The order of these blocks
                                        // fixes the order on screen, not the order of fields in
                                        // the response.
                                        if (!string.IsNullOrWhiteSpace(history.hipL))
                                        {
                                            string image = history.hipL;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Hip(L)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        if (!string.IsNullOrWhiteSpace(history.hipR))
                                        {
                                            string image = history.hipR;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Hip(R)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        // The hands come after the hips and before the knees in
                                        // this fixed sequence.
                                        if (!string.IsNullOrWhiteSpace(history.handL))
                                        {
                                            string image = history.handL;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Hand(L)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        if (!string.IsNullOrWhiteSpace(history.handR))
                                        {
                                            string image = history.handR;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Hand(R)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        // The knees come after the hands; each side is checked on
                                        // its own, so one knee can appear without the other.
                                        if (!string.IsNullOrWhiteSpace(history.kneeL))
                                        {
                                            string image = history.kneeL;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Knee(L)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        if (!string.IsNullOrWhiteSpace(history.kneeR))
                                        {
                                            string image = history.kneeR;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Knee(R)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        // The shoulders are drawn last. An entry with all fourteen
                                        // regions filled uses bodyView rows 0 to 13 and leaves row
                                        // at 14.
                                        if (!string.IsNullOrWhiteSpace(history.shoulderL))
                                        {
                                            string image = history.shoulderL;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Shoulder(L)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }
                                        if (!string.IsNullOrWhiteSpace(history.shoulderR))
                                        {
                                            string image = history.shoulderR;
                                            Label lblTemp = new Label { FontSize = 14, TextColor = (Color)Application.Current.Resources["darkBlueColor"], HorizontalTextAlignment = TextAlignment.Center, Text = "Shoulder(R)", VerticalOptions = LayoutOptions.Center };
                                            Image imgTemp = new Image { HeightRequest = 20 };
                                            if (image.Equals("Rad"))
                                            {
                                                imgTemp.Source = "smile.png";
                                            }
                                            else if (image.Equals("Good"))
                                            {
                                                imgTemp.Source = "good.png";
                                            }
                                            else if (image.Equals("Meh"))
                                            {
                                                imgTemp.Source = "meh.png";
                                            }
                                            else if (image.Equals("Awful"))
                                            {
                                                imgTemp.Source = "awful.png";
                                            }
                                            else if (image.Equals("Bad"))
                                            {
                                                imgTemp.Source = "bad.png";
                                            }
                                            bodyView.Children.Add(lblTemp, 0, row);
                                            bodyView.Children.Add(imgTemp, 1, row);
                                            row++;
                                        }

                                        // dateView holds only this label. It is centered
                                        // vertically, while dateView fills the row height, so its
                                        // background runs as tall as bodyView.
                                        dateView.Children.Add(label);
                                        // Each entry adds one auto-height row definition to
                                        // painGrid before the row at index z is used.
                                        painGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                                        // painDetails goes into column 0 of row z, and the span
                                        // set next stretches it across two columns of painGrid.
                                        painGrid.Children.Add(painDetails, 0, z);
                                        Grid.SetColumnSpan(painDetails, 2);
                                        // z moves to the next row after every entry is placed,
                                        // including entries whose regions were all blank; those
                                        // still show a date cell and an empty body cell.
                                        z++;
                                    }
                                }
                            }
                        }
                    }
                    else if (response.StatusCode.Equals(System.Net.HttpStatusCode.Unauthorized))
                    {
                        // The alert is awaited, so the logout runs only after the user dismisses
                        // it. Nothing is drawn or hidden on this path.
                        await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                        // An Unauthorized status ends the session.
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                    else
                    {
                        // Any other non-success status hides the pain section; rows already in
                        // painGrid are not removed.
                        painWellness.IsVisible = false;
                    }
                }

                

            }
            catch (Exception ex)
            {
                // The exception message, stack trace, method signature and page name go to
                // analytics, and then the exception is written to the console. Nothing is rethrown
                // and no alert is shown, so the caller sees a completed task.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallGetPainHistory(string startDate, string endDate)", "Wellness_FallRisk");
                Console.WriteLine(ex);

            }

        }
    }
}
