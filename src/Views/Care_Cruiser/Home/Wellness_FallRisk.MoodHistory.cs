/*
 * Fetches the selected care client's overall-mood history for a date range and renders each dated
 * mood as a row in moodGrid. The request uses the login and session values in Settings and the
 * client picked through Cruiser_Home.agencyData at Settings.indexOfClient, so both must be set
 * before the call. On success, moodWellness is shown and one two-cell row (date, mood icon) is
 * added per record that has a non-blank mood. An Unauthorized reply alerts and logs the user out,
 * any other failure hides moodWellness, and exceptions are sent to analytics and the console.
 */
using System;
using System.Text;

using Garsania.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.Data;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Garsania.Models;
using Garsania.Resources;
using Syncfusion.XForms.ProgressBar;
using Garsania.Models.ResponseJSON;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using Garsania.LocalDB;
using Xamarin.Essentials;
using Garsania.Utils;
using System.Net;

namespace Garsania.Views.Care_Cruiser.Home
{
    public partial class Wellness_FallRisk : ContentPage
    {
        public async void CallGetOverAllMoodHistory(string startDate, string endDate)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    JObject memberjsonObj = new JObject();
                    {
                        memberjsonObj.Add("loginUUID", Settings.CareClientId);
                        memberjsonObj.Add("startDate", startDate);
                        memberjsonObj.Add("endDate", endDate);
                        // An indexOfClient outside agencyData throws here, before any request is
                        // made, and ends in the catch block.
                        memberjsonObj.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                        memberjsonObj.Add("tabName", "overallmood");
                    }
                    // The session id is sent as the raw Authorization header value, with no scheme
                    // prefix.
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    // This serialized copy is passed only to analytics. The posted body is built
                    // separately from memberjsonObj.ToString(), so both come from the same
                    // JObject.
                    string requestBodyData = JsonConvert.SerializeObject(memberjsonObj);
                    HttpResponseMessage resp = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getClientsWellnessHistory, new StringContent(memberjsonObj.ToString(), Encoding.UTF8, "application/json"));
                    string responseContent = await resp.Content.ReadAsStringAsync();
                    // The body is parsed before the status is checked, because analytics needs
                    // responseCode on every outcome. A body that yields a null object (an empty
                    // reply) skips this record so the Unauthorized branch is still reached.
                    var jsonObject = JsonConvert.DeserializeObject<JsonGetResponse_Wellness>(responseContent);
                    //*Calling Segment*
                    if (jsonObject != null)
                        Segment_Analytics.Segment_Webservice(Cruiser_Constants.getClientsWellnessHistory, jsonObject.responseCode, responseContent, requestBodyData);
                    if (resp.IsSuccessStatusCode)
                    {
                        moodWellness.IsVisible = true;
                        // c is the moodGrid row index. It starts at 1, so row 0 is never filled
                        // here, and it only advances when a row is added. For moods "Good", "",
                        // "Bad", rows 1 and 2 are filled with no gap.
                        int c = 1;
                        foreach (Res_GetWellnessHistory info in jsonObject.list)
                        {

                            if (!string.IsNullOrWhiteSpace(info.overAllMood))
                            {
                                // Each record gets its own inner grid: a fixed 100-unit date
                                // column and a star column holding the icon, both on cream
                                // backgrounds.
                                Grid fallGrid = new Grid { ColumnSpacing = 2 };
                                fallGrid.Margin = new Thickness(0);
                                fallGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
                                fallGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                fallGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                                StackLayout stk1 = new StackLayout
                                {
                                    BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"],
                                    Padding = 2
                                };
                                StackLayout stk2 = new StackLayout
                                {
                                    BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"],
                                    Padding = 2
                                };
                                fallGrid.Children.Add(stk1, 0, 0);
                                fallGrid.Children.Add(stk2, 1, 0);
                                Label fallRiskRecordDate = new Label();
                                // createOn is parsed as a date, so "2021-03-05" shows as "Mar
                                // 05". A value that cannot be parsed throws and stops the rest of
                                // the list.
                                fallRiskRecordDate.Text = DateTime.Parse(info.createOn).ToString("MMM dd");
                                fallRiskRecordDate.FontSize = 14;
                                fallRiskRecordDate.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                                fallRiskRecordDate.HorizontalTextAlignment = TextAlignment.Center;
                                Image fallImage = new Image();
                                fallImage.HeightRequest = 20;
                                // The match is exact and case-sensitive. A mood outside these five
                                // leaves the image without a source, but the row is still added
                                // with an empty icon cell.
                                switch (info.overAllMood)
                                {
                                    case "Rad": fallImage.Source = ImageSource.FromFile("smile.png");
                                        break;
                                    case "Good": fallImage.Source = ImageSource.FromFile("good.png");
                                        break;
                                    case "Meh": fallImage.Source = ImageSource.FromFile("meh.png");
                                        break;
                                    case "Awful": fallImage.Source = ImageSource.FromFile("awful.png");
                                        break;
                                    case "Bad": fallImage.Source = ImageSource.FromFile("Bad.png");
                                        break;
                                }
                                stk1.Children.Add(fallRiskRecordDate);
                                stk2.Children.Add(fallImage);
                                // The inner grid goes into column 0 of row c, and the span below
                                // stretches it across both moodGrid columns.
                                moodGrid.Children.Add(fallGrid, 0, c);
                                Grid.SetColumnSpan(fallGrid, 2);
                                c++;
                            }
                        }
                    }
                    else
                    {

                        // Only Unauthorized leads to logout. The alert is awaited first, so the
                        // user dismisses it before the session is cleared.
                        if (resp.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            // Any other failing status hides the whole mood section. Rows already
                            // present in moodGrid are not removed here.
                            moodWellness.IsVisible = false;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                //*Calling Segment*
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallGetOverAllMoodHistory(string startDate, string endDate)", "Wellness_FallRisk");
                // This catches network errors, JSON errors, a null list and the date parse
                // failure. Each is reported to analytics with the method and class names, then
                // written to the console, so the page stays as it was.
                Console.WriteLine(ex);
            }
        }
    }
}
