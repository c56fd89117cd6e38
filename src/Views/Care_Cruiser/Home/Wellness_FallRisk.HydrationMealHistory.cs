/*
 * Fetches a care client's hydration and meal history from one wellness-history endpoint and draws
 * each as a line chart appended to the page's wellness layout. Both methods post the same JSON
 * request and differ only in the tabName value and in which field of each returned entry they
 * plot. Each reply is recorded through Segment_Analytics. On success, entries with a whole-number
 * value and a parsable createOn become chart points; an Unauthorized reply instead shows the
 * session-expiry alert and logs out. Exceptions thrown within a call are caught, recorded and
 * written to the console.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Garsania.Data.Cruiser_Constants;

namespace Garsania.Views.Care_Cruiser.Home
{
    public partial class Wellness_FallRisk : ContentPage
    {
        /// <summary>
        /// This method is async void, so callers cannot await it or observe its failures; the catch
        /// at its end handles every exception raised inside. startDate and endDate are sent exactly
        /// as given, with no parsing or checking here.
        /// </summary>
        async void CallGetHydrationHistory(string startDate, string endDate)
        {
            try
            {
                // A new client is created for each call and disposed when the using block ends,
                // after the reply body has been read.
                using (HttpClient client = new  HttpClient())
                {
                    var json = new JObject();
                    json.Add("loginUUID", Garsania.LocalDB.Settings.CareClientId);
                    json.Add("startDate", startDate);
                    json.Add("endDate", endDate);
                    // Settings.indexOfClient must be a valid index into Cruiser_Home.agencyData;
                    // otherwise the indexing throws and the outer catch records it before any
                    // request is sent.
                    json.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    // The tabName value selects what the endpoint returns; the meal method sends
                    // "meal" to the same URL.
                    json.Add("tabName", "hydration");

                    // The session id is used as the raw Authorization header value, with no scheme
                    // prefix added here.
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    // requestedBody is used only for the analytics record. The body actually
                    // posted is json.ToString(), which holds the same fields in indented form.
                    string requestedBody = JsonConvert.SerializeObject(json);
                    var response = await client.PostAsync(baseURL + getClientsWellnessHistory, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));

                    // The body is read whatever the status code, so the analytics record below
                    // covers failed calls as well as successful ones.
                    var responseString = await response.Content.ReadAsStringAsync();
                    // A body that is not valid JSON throws here and goes to the outer catch, so
                    // neither the analytics record nor the 401 handling runs for that reply.
                    JsonGetResponse_Wellness responseObj = JsonConvert.DeserializeObject<JsonGetResponse_Wellness>(responseString);
                    // Reads responseObj.responseCode before the status check; a body that
                    // deserializes to null (an empty reply) skips this record so the
                    // Unauthorized branch is still reached.
                    if (responseObj != null)
                        Segment_Analytics.Segment_Webservice(getClientsWellnessHistory, responseObj.responseCode, responseString, requestedBody);

                    if (response.IsSuccessStatusCode)
                    {
                        // The chart is built before the entries are checked; if none qualify, it
                        // is discarded without being added to the page.
                        SfChart chart = new SfChart()
                        {
                            HeightRequest = 200,
                            WidthRequest = 380,
                            BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"],
                            AreaBorderColor = (Color)Application.Current.Resources["darkBlueColor"], 
                        };

                        CategoryAxis categoryAxis = new CategoryAxis();
                        categoryAxis.Title.Text = "Shift Date";
                        categoryAxis.Title.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                        categoryAxis.LabelRotationAngle = -45;
                        categoryAxis.PlotOffset = 2;
                        categoryAxis.AxisLineOffset = 2;
                        chart.PrimaryAxis = categoryAxis;

                        NumericalAxis numericalAxis = new NumericalAxis();
                        numericalAxis.Title.Text = "Hydration (No. of Glasses)";
                        numericalAxis.Title.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                        // A minimum of 0 makes the value axis start at zero rather than at the
                        // lowest plotted value.
                        numericalAxis.Minimum = 0;
                        chart.SecondaryAxis = numericalAxis;

                        chart.Title.Text = "Hydration";
                        chart.Title.FontSize = 20;
                        chart.Title.BackgroundColor = Color.Transparent;
                        chart.Title.BorderColor = Color.Transparent;
                        chart.Title.TextColor = (Color)Application.Current.Resources["darkBlueColor"];

                        
                        List<Res_GetWellnessHistory> newList = new List<Res_GetWellnessHistory>();

                        // A successful reply whose list is null, or whose body deserialized to
                        // null, throws here; the outer catch records it and no chart is added.
                        foreach (var obj in responseObj.list)
                        {
                            // Null, empty or whitespace-only hydration values are skipped without
                            // raising an exception.
                            if (!string.IsNullOrWhiteSpace(obj.hydration))
                            {
                                try
                                {
                                    // Data and Date are written onto the deserialized entry itself
                                    // because the series binds to those two properties by name.
                                    // For example, hydration "3" or " 3 " gives Data 3, since
                                    // surrounding spaces are accepted by the parse.
                                    obj.Data = Convert.ToInt32(obj.hydration);
                                    // createOn is parsed as a date; entries whose value does not
                                    // parse are dropped by the inner catch, as are hydration
                                    // values that are not whole numbers, such as "2.5".
                                    obj.Date = DateTime.Parse(obj.createOn).ToString("MMM dd");

                                    // Entries are kept in reply order; nothing here sorts them by
                                    // date.
                                    newList.Add(obj);
                                }
                                catch (Exception ex)
                                {
                                    // A per-entry failure is only written to the console, so one
                                    // bad entry does not stop the remaining ones from being
                                    // plotted.
                                    Console.WriteLine(ex);
                                }
                            }
                        }

                        if (newList.Count > 0)
                        {
                            // The binding paths "Date" and "Data" must match the
                            // Res_GetWellnessHistory property names that the loop fills in.
                            LineSeries lineSeries = new LineSeries()
                            {
                                ItemsSource = newList,
                                XBindingPath = "Date",
                                LegendIcon = ChartLegendIcon.HorizontalLine,                             
                            };
                            lineSeries.DataMarker = new ChartDataMarker() { MarkerWidth = 5, MarkerHeight = 5,ShowLabel=false, ShowMarker = true,MarkerBorderWidth=2,MarkerColor = Color.White,MarkerBorderColor = (Color)Application.Current.Resources["darkBlueColor"] };
                            lineSeries.YBindingPath = "Data";

                            chart.Series.Add(lineSeries);
                            // Each successful call appends a new framed chart to wellness, so
                            // repeated calls stack further charts instead of replacing earlier
                            // ones. If both methods run at once, their charts appear in the order
                            // the replies finish.
                            wellness.Children.Add(new Frame
                            {
                                BorderColor = (Color)Application.Current.Resources["darkBlueColor"],
                                Padding = 1,
                                Content = chart
                            });
                        }
                    }
                    else
                    {
                        // Only 401 is handled; any other failure code falls through with no
                        // message shown.
                        if(response.StatusCode.Equals(System.Net.HttpStatusCode.Unauthorized))
                        {
                            // The alert is awaited, so it has been dismissed before
                            // SessionInvalidLogout runs.
                            await DisplayAlert("Messages", Garsania.Resources.AppResources.alert_expirySession, "Ok");
                            SessionInvalidLogout();
                        }
                    }
                }



            }

            catch (Exception e)
            {
                // The method and page names passed here identify where the exception arose in the
                // record.
                Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "CallGetHydrationHistory(string startDate, string endDate)", "Wellness_FallRisk");
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Follows the same flow as CallGetHydrationHistory but plots the meal field with
        /// meal-specific titles. A change to the request, parsing or chart layout in one method has
        /// to be repeated in the other to keep the two charts consistent.
        /// </summary>
        async void CallGetMealHistory(string startDate, string endDate)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    var json = new JObject();
                    json.Add("loginUUID", Garsania.LocalDB.Settings.CareClientId);
                    json.Add("startDate", startDate);
                    json.Add("endDate", endDate);
                    json.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    json.Add("tabName","meal");
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    string requestedBody = JsonConvert.SerializeObject(json);
                    var response = await client.PostAsync(baseURL + getClientsWellnessHistory, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));

                    var responseString = await response.Content.ReadAsStringAsync();
                    JsonGetResponse_Wellness responseObj = JsonConvert.DeserializeObject<JsonGetResponse_Wellness>(responseString);
                    if (responseObj != null)
                        Segment_Analytics.Segment_Webservice(getClientsWellnessHistory, responseObj.responseCode, responseString, requestedBody);

                    if (response.IsSuccessStatusCode)
                    {
                        SfChart chart = new SfChart()
                        {
                            HeightRequest = 200,
                            WidthRequest = 380,
                            BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"],
                            AreaBorderColor = (Color)Application.Current.Resources["darkBlueColor"],
                        };

                        CategoryAxis categoryAxis = new CategoryAxis();
                        categoryAxis.Title.Text = "Shift Date";
                        categoryAxis.Title.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                        categoryAxis.LabelRotationAngle = -45;
                        categoryAxis.PlotOffset = 2;
                        categoryAxis.AxisLineOffset = 2;
                        chart.PrimaryAxis = categoryAxis;

                        NumericalAxis numericalAxis = new NumericalAxis();
                        numericalAxis.Title.Text = "Meal (No. of Meals)";
                        numericalAxis.Title.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                        numericalAxis.Minimum = 0;
                        chart.SecondaryAxis = numericalAxis;

                        chart.Title.Text = "Meal";
                        chart.Title.FontSize = 20;
                        chart.Title.BackgroundColor = Color.Transparent;
                        chart.Title.BorderColor = Color.Transparent;
                        chart.Title.TextColor = (Color)Application.Current.Resources["darkBlueColor"];

                        List<Res_GetWellnessHistory> newList = new List<Res_GetWellnessHistory>();

                        foreach (var obj in responseObj.list)
                        {
                            // Entries with no meal value are skipped, so a day that has hydration
                            // but no meal data drops out of this chart only.
                            if (!string.IsNullOrWhiteSpace(obj.meal))
                            {
                                try
                                {
                                    // For example, meal "2" gives Data 2. The Date label keeps
                                    // only the month and day, so entries from different years can
                                    // share a label.
                                    obj.Data = Convert.ToInt32(obj.meal);
                                    // As with hydration, entries whose meal value is not a whole
                                    // number or whose createOn does not parse as a date are
                                    // skipped.
                                    obj.Date = DateTime.Parse(obj.createOn).ToString("MMM dd");

                                    newList.Add(obj);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex);
                                }
                            }
                        }

                        // With no qualifying entries, no frame is added, so the meal chart is
                        // absent rather than shown empty.
                        if (newList.Count > 0)
                        {
                            LineSeries lineSeries = new LineSeries()
                            {
                                ItemsSource = newList,
                                XBindingPath = "Date",
                                LegendIcon = ChartLegendIcon.HorizontalLine,

                            };
                            lineSeries.DataMarker = new ChartDataMarker() { MarkerWidth = 5, MarkerHeight = 5, ShowLabel = false, ShowMarker = true, MarkerBorderWidth = 2, MarkerColor = Color.White, MarkerBorderColor = (Color)Application.Current.Resources["darkBlueColor"] };
                            lineSeries.YBindingPath = "Data";


                            chart.Series.Add(lineSeries);

                            wellness.Children.Add(new Frame
                            {
                                BorderColor = (Color)Application.Current.Resources["darkBlueColor"],
                                Padding = 1,
                                Content = chart
                            });

                        }

                    }
                    else
                    {
                        if (response.StatusCode.Equals(System.Net.HttpStatusCode.Unauthorized))
                        {
                            // If both calls come back 401, each one shows this alert and calls
                            // SessionInvalidLogout on its own.
                            await DisplayAlert("Messages", Garsania.Resources.AppResources.alert_expirySession, "Ok");
                            SessionInvalidLogout();
                        }
                    }

                }



            }

            catch (Exception e)
            {
                // The context string names this method, so its records can be told apart from
                // those of the hydration method.
                Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "CallGetMealHistory(string startDate, string endDate)", "Wellness_FallRisk");
                Console.WriteLine(e);
            }
        }
    }
}
