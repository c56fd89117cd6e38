/*
 * Fetches a care client's activity (mood) history and event (fall-risk) history from the web
 * service and renders the results on this page. Both request methods build a JSON body holding the
 * login id and the care client id of the client at Settings.indexOfClient in
 * Cruiser_Home.agencyData. They send the session id as the Authorization header and pass the
 * request and response to Segment_Analytics. Then they branch on the HTTP status: success fills
 * the UI, 401 shows a session-expiry alert and logs out, and other failures hide the section. Both
 * are async void, so callers cannot await them or see their errors; failures inside the try blocks
 * are logged there.
 */
using System;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Garsania.Data;
using Garsania.LocalDB;
using Syncfusion.SfChart.XForms;
using Garsania.Models;
using Garsania.Models.RequestJSON;
using Garsania.Utils;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;

namespace Garsania.Views.Care_Cruiser.Home
{
    public partial class Wellness_FallRisk : ContentPage
    {
        /// <summary>
        /// Response shape for the event-history call; Newtonsoft matches JSON property names to
        /// these properties case-insensitively by default, so the capitalised ResponseCode still
        /// binds to a lowercase key.
        /// </summary>
        public class JsonGetResponse
        {
            public String ResponseCode { get; set; }
            public History_Event_Model[] list { get; set; }
        }

        /// <summary>
        /// Response shape for a vitals-history reply, whose records arrive under dataList.
        /// </summary>
        public class JsonGetResponse_Vitals
        {
            public String responseCode { get; set; }
            public String responseMessage { get; set; }
            public Res_GetVitalsHistory[] dataList { get; set; }
        }

        /// <summary>
        /// Response shape for the activity call; the reply may carry records under list or
        /// datalist, and CallGetActivityHistory reads only list.
        /// </summary>
        public class JsonGetResponse_Wellness
        {
            public String responseCode { get; set; }
            public String responseMessage { get; set; }
            public Res_GetWellnessHistory[] list { get; set; }
            public Res_GetWellnessHistory[] datalist { get; set; }
        }

        /// <summary>
        /// Pairs a date with a pain value, both kept as display strings.
        /// </summary>
        public class Pain_Table_Model
        {
            public string Date { get; set; }
            public string Pain { get; set; }
        }

        /// <summary>
        /// Turns malformed JSON into a null result so callers can still log the raw body and
        /// inspect the HTTP status; exceptions other than JsonException still propagate to the
        /// caller.
        /// </summary>
        private static T TryDeserialize<T>(string body) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(body);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Requests mood entries for the current care client between the two dates, which are
        /// forwarded unchanged as strings under the "activity" tab, and appends one row per entry
        /// with moods to activityGrid.
        /// </summary>
        private async void CallGetActivityHistory(string startDate, string endDate)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    JObject json = new JObject();
                    json.Add("loginUUID", Settings.CareClientId);
                    json.Add("startDate", startDate);
                    json.Add("endDate", endDate); 
                    json.Add("careClientUUID",  Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    json.Add("tabName", "activity");
                    // The session id is sent as the whole header value, with no scheme prefix; a
                    // fresh HttpClient per call means the header is added only once.
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    // This compact string is only for analytics; the body actually posted is
                    // json.ToString(), which Json.NET formats with indentation but with the same
                    // content.
                    var requestJSON = JsonConvert.SerializeObject(json);

                    HttpResponseMessage response = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getClientsActivityHistory, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                    var jsonString = await response.Content.ReadAsStringAsync();
                    // The body is parsed before the status is checked. A non-JSON or empty body
                    // leaves list1 null, and the status branches below still run.
                    JsonGetResponse_Wellness list1 = TryDeserialize<JsonGetResponse_Wellness>(jsonString.ToString());
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getClientsActivityHistory, list1?.responseCode, jsonString, requestJSON);

                    // On success list1 is dereferenced directly, so a null result or a null list
                    // makes the foreach throw, and the outer catch logs it without touching
                    // activityWellness.
                    if (response.IsSuccessStatusCode)
                    {
                        // Row index for generated rows; starting at 1 keeps row 0 of activityGrid
                        // free for whatever it already holds.
                        int a = 1;
                        activityWellness.IsVisible = true;
                        foreach (var item in list1.list)
                        {
                            // Entries with no moods are skipped and do not consume a row index, so
                            // rows stay contiguous.
                            if(item.moodList!=null && item.moodList.Length>0)
                            {
                                // Each row is its own two-column grid: a fixed 100-unit date cell
                                // and a star-sized cell that takes the remaining width for the
                                // mood list.
                                Grid mgrid = new Grid()
                                {
                                    ColumnSpacing = 2,
                                    Margin = 0
                                };
                                mgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                                mgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                mgrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                                StackLayout first1 = new StackLayout
                                {
                                    BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["lightCreamColor"],
                                    Padding = 2
                                };
                                StackLayout second1 = new StackLayout
                                {
                                    BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["lightCreamColor"],
                                    Padding = 2
                                };

                                mgrid.Children.Add(first1, 0, 0);
                                mgrid.Children.Add(second1, 1, 0);

                                Label fdate = new Label();
                                // DateTime.Parse follows the current culture; an unparseable
                                // createOn throws, the outer catch handles it, and no further rows
                                // are added for the remaining entries.
                                DateTime fstart = DateTime.Parse(item.createOn);
                                // A creation date of 5 March renders as "Mar 05" under an English
                                // culture.
                                fdate.Text = fstart.ToString("MMM dd");
                                fdate.FontSize = 14;
                                fdate.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["darkBlueColor"];
                                fdate.HorizontalTextAlignment = TextAlignment.Center;

                                Label tdate = new Label
                                {
                                    FontSize = 14
                                };
                                tdate.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["darkBlueColor"];
                                tdate.HorizontalTextAlignment = TextAlignment.Center;
                               
                                // Joins moods with a comma separator and none after the last, so
                                // ["Happy", "Calm"] becomes "Happy, Calm".
                                for (int i = 0; i < item.moodList.Length; i++)
                                {
                                    if(i == item.moodList.Length-1)
                                        tdate.Text += item.moodList[i];
                                    else
                                        tdate.Text += item.moodList[i] + ", ";
                                }
                                    

                                first1.Children.Add(fdate);
                                second1.Children.Add(tdate);

                                activityGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                                // A new row definition is added first so row a exists; the span
                                // makes the row grid cover both columns of activityGrid.
                                activityGrid.Children.Add(mgrid, 0, a);
                                Grid.SetColumnSpan(mgrid, 2);

                                a++;
                            }                       
                        }
                    }                
                    else
                    {
                        if (response.StatusCode.Equals(System.Net.HttpStatusCode.Unauthorized))
                        {
                            // The alert is awaited so the user dismisses the expiry message before
                            // the logout runs.
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            // Any other failed status hides the activity section instead of
                            // showing an error.
                            activityWellness.IsVisible = false;
                        }
                    }
                }
                catch (Exception exp)
                {
                    // Unlike CallGetEventsHistory, this path shows no alert; the error goes only
                    // to analytics and the console.
                    Segment_Analytics.Segment_Exception(exp.Message, exp.StackTrace, "CallGetActivityHistory(string startDate, string endDate)", "Wellness_FallRisk");
                    Console.WriteLine(exp);
                }
            }

        }

        /// <summary>
        /// Loads event history for the current care client with no date range and shows its
        /// fall-risk value in fallRisk and frameRisk, covering the page with overlay while the call
        /// runs.
        /// </summary>
        private async void CallGetEventsHistory()
        {
            // The overlay is hidden only after the try/catch, so it clears on success, on a failed
            // status and on a caught exception alike.
            overlay.IsVisible = true;
            try
            {
                using (var client = new HttpClient())
                {
                    JObject json = new JObject();
                    json.Add("loginUUID", Settings.CareClientId);
                    json.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                    var requestJSON = JsonConvert.SerializeObject(json);

                    HttpResponseMessage response = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getClientsEventHistory, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                    var jsonString = await response.Content.ReadAsStringAsync();

                    // If the body is empty or not JSON, list stays null and the status branches
                    // below still run.
                    JsonGetResponse list = TryDeserialize<JsonGetResponse>(jsonString.ToString());
                    var responseCode = list?.ResponseCode;
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getClientsEventHistory, list?.ResponseCode, jsonString, requestJSON);


                    if (response.IsSuccessStatusCode)
                    {
                            // Every item writes to the same two controls, so the last item in the
                            // list decides what is shown; an empty list leaves them unchanged.
                            foreach (var item in list.list)
                            {
                                if (!String.IsNullOrWhiteSpace(item.fallRisk))
                                {
                                    fallRisk.Text = item.fallRisk;

                                    // Matching ignores case, so "yes" or "Yes" turns the frame and
                                    // text red; any other non-blank value such as "No" turns them
                                    // green, and the text shows the value as received.
                                    if (item.fallRisk.ToUpper().Equals("YES"))
                                    {
                                        frameRisk.BorderColor = Color.Red;
                                        fallRisk.TextColor = Color.Red;
                                    }
                                    else
                                    {
                                        frameRisk.BorderColor = Color.Green;
                                        fallRisk.TextColor = Color.Green;
                                    }
                                }
                                else
                                {
                                    // A null, empty or whitespace-only fallRisk shows "Not Given"
                                    // in light gray, widened to 200 units to fit.
                                    fallRisk.Text = "Not Given";
                                    fallRisk.WidthRequest = 200;

                                    frameRisk.BorderColor = Color.LightGray;
                                    fallRisk.TextColor = Color.LightGray;
                                }
                            }
                    }
                    else
                    {
                        if (response.StatusCode.Equals(System.Net.HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            // Any failed status other than 401 hides both the fall-risk layout and
                            // its heading label.
                            fallRiskLayout.IsVisible = false;
                            fallrisk_label.IsVisible = false;

                        }
                    }
                }
            }
            catch(Exception exp)
            {
                Segment_Analytics.Segment_Exception(exp.Message, exp.StackTrace, "CallGetEventsHistory()", "Wellness_FallRisk");
                Console.WriteLine(exp);
                // Any exception here, including the one thrown when a successful response has no
                // parsable list, shows this fixed message.
                await DisplayAlert("Error", "No wellness data is recorded", "Ok");
            }

            overlay.IsVisible = false;
        }
    }
}
