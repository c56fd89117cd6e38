/*
 * Fetches a care client's sleep-quality history for a date range from the wellness history
 * endpoint and draws each rated entry as a dated row with an image in sleepGrid. The request is
 * built from shared state: Settings for the login, session and selected client index, and
 * Cruiser_Home.agencyData for the client record. The response is sent to Segment analytics, then
 * rows are built on success, the session is ended on 401, or the section is hidden on any other
 * failure. Exceptions are caught and reported rather than passed to the caller.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Diagnostics;
using Garsania.Resources;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Garsania.Data;
using Garsania;
using Garsania.LocalDB;

namespace Garsania.Views.Care_Cruiser.Home
{
    public partial class Wellness_FallRisk : ContentPage
    {
        /// <summary>
        /// This is async void, so callers cannot await it and every exception is handled by the
        /// outer catch. startDate and endDate are sent exactly as given, without parsing.
        /// </summary>
        async void CallGetSleepQualityHistory(string startDate, string endDate)
        {

            try
            {

                // A new client is created and disposed on every call.
                using (HttpClient client = new HttpClient())
                {


                    // Request Body
                    JObject data = new JObject();

                    data.Add("loginUUID", Settings.CareClientId);
                    data.Add("startDate", startDate);
                    data.Add("endDate", endDate);
                    // Settings.indexOfClient must point into an already loaded
                    // Cruiser_Home.agencyData; an index out of range throws and ends in the outer
                    // catch.
                    data.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    data.Add("tabName", "sleepquality");

                    // The session id is sent as the raw Authorization header value, with no scheme
                    // prefix.
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    // This serialized copy goes to analytics as the request record, while the HTTP
                    // body is built from data.ToString().
                    var text = JsonConvert.SerializeObject(data);

                    HttpResponseMessage response = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getClientsWellnessHistory, new StringContent(data.ToString(), Encoding.UTF8, "application/json"));

                    var content = await response.Content.ReadAsStringAsync();

                    // Parsed before the status check; a body that is empty or not this shape
                    // leaves json null and the analytics call is skipped.
                    JsonGetResponse_Wellness json = null;
                    try
                    {
                        json = JsonConvert.DeserializeObject<JsonGetResponse_Wellness>(content);
                    }
                    catch (JsonException)
                    {
                    }

                    if (json != null)
                    {
                        // Logs the endpoint, the responseCode from the body, the raw response text
                        // and the request text.
                        Segment_Analytics.Segment_Webservice(Cruiser_Constants.getClientsWellnessHistory, json.responseCode, content, text);
                    }

                    if (response.IsSuccessStatusCode)
                    {


                        // r is the sleepGrid row index. Starting at 1 puts three usable entries in
                        // rows 1, 2 and 3, and this method never writes to row 0.
                        int r = 1;
                        // The section is shown even when no entry passes the filter below.
                        sleepWellness.IsVisible = true;

                        foreach (var item in json.list)
                        {
                            // Entries whose sleepQuality is empty or whitespace are skipped and
                            // use no row index.
                            if (!string.IsNullOrWhiteSpace(item.sleepQuality) && !string.IsNullOrWhiteSpace(item.sleepQuality))
                            {
                                // Each entry gets its own grid with a fixed 100-unit date column
                                // and a star column for the image.
                                var datagrid = new Grid
                                {

                                    ColumnSpacing = 2,
                                    Margin = 0,
                                };

                                datagrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
                                datagrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                //first column will be fixed
                                //2nd will take rest of the space  
                                datagrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                                var sleepDateStack = new StackLayout
                                {

                                    BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"],
                                    Padding = 2,

                                };
                                var sleepImageStack = new StackLayout
                                {

                                    BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"],
                                    Padding = 2,

                                };
                                datagrid.Children.Add(sleepDateStack, 0, 0);
                                datagrid.Children.Add(sleepImageStack, 1, 0);

                                Label txtDate = new Label();
                                // DateTime.Parse uses the current culture. If createOn cannot be
                                // parsed, it throws and stops the loop, but rows already added
                                // stay in sleepGrid.
                                DateTime dt = DateTime.Parse(item.createOn);
                                // "MMM dd" gives the culture's abbreviated month name and a
                                // two-digit day, so day 5 shows as "05".
                                txtDate.Text = dt.ToString("MMM dd");
                                txtDate.FontSize = 14;
                                txtDate.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                                txtDate.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;

                                Image sleepImage = new Image { HeightRequest = 20 };

                                // Maps the five known rating strings to image files. Any other
                                // value matches no case and leaves the image without a source, so
                                // that row shows only the date.
                                switch (item.sleepQuality)
                                {
                                    case "Rad":
                               
                                        sleepImage.Source = "smile.png";
                                        break;

                                    case "Good":
                                 
                                        sleepImage.Source = "good.png";
                                        break;

                                    case "Meh":
                                
                                        sleepImage.Source = "meh.png";
                                        break;

                                    case "Awful":
                                  
                                        sleepImage.Source = "awful.png";
                                        break;

                                    case "Bad":
                                 
                                        sleepImage.Source = "bad.png";

                                        break;
                                }

                                sleepDateStack.Children.Add(txtDate);
                                sleepImageStack.Children.Add(sleepImage);

                                // The row grid is placed at column 0 of row r, then spanned across
                                // both sleepGrid columns.
                                sleepGrid.Children.Add(datagrid, 0, r);

                                Grid.SetColumnSpan(datagrid, 2);
                                r = r + 1;
                            }

                       

                        }
                    }
                    else
                    {
                        // On 401 the alert is awaited before logout, so the user sees the expiry
                        // message first.
                        if(response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            // Any other failure hides the section but does not remove rows added
                            // earlier.
                            sleepWellness.IsVisible = false;
                        }
                    
                    }
                }
            }
            catch (Exception es)
            {

                // Reports the message, stack trace, method signature and page name, then also
                // writes the exception to the console.
                Segment_Analytics.Segment_Exception(es.Message, es.StackTrace, "CallGetSleepQualityHistory(string startDate, string endDate)", "Wellness_FallRisk");
                Console.WriteLine(es);
            }
        }
    }
}
