/*
 * Records a meal count for one shift appointment, picked by indexValue from the shared static
 * Shift_Summaries.shiftDetails_List. The indexed constructor starts GetDoneData, which fills the
 * count from the server when online or from the local wellness table when offline. The plus and
 * minus buttons change valueMeal, copy it into LblMeal, and call UpdateMealBowl. UpdateMealBowl
 * sends the label text to the server, or stores it locally when there is no internet. The
 * loadingData flag makes the buttons do nothing while the load runs, so a loaded value cannot
 * overwrite a tap.
 */
#region Namespaces
using System;
using Garsania.Data;
using Garsania.Resources;
using Garsania.LocalDB;
using Garsania.Models.OtherModels;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Net.Http;
using System.Text;
using Garsania.Utils;
using Analytics = Segment.Analytics;
using Garsania.LocalDB.Tables;
using Newtonsoft.Json.Linq;
#endregion

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Record_Meal : ContentPage
    {
        #region Local Declaration
        readonly AddElements addElements = new AddElements();
        /// <summary>
        /// Shared DBConnection.DefaultManager that holds the offline wellness rows, read and
        /// written per appointment id.
        /// </summary>
        readonly DBConnection dbOffline;
        /// <summary>
        /// Position in Shift_Summaries.shiftDetails_List whose appointmentId goes into every
        /// request and local query; the parameterless constructor leaves it at 0.
        /// </summary>
        int indexValue;
        /// <summary>
        /// In-memory count kept equal to LblMeal.Text; the label text, not this field, is what gets
        /// saved.
        /// </summary>
        int valueMeal;
        /// <summary>
        /// True from the start of GetDoneData until its finally block, while tap handlers return
        /// early.
        /// </summary>
        bool loadingData;
        #endregion
        #region Constructor
        /// <summary>
        /// Leaves indexValue at 0 and loads no saved count.
        /// </summary>
        public Record_Meal()
        {
            InitializeComponent();
            dbOffline = DBConnection.DefaultManager;
        }
        public Record_Meal(int indexValue)
        {
            // Must be set before GetDoneData, which reads it to find the appointment.
            this.indexValue = indexValue;
            InitializeComponent();
            dbOffline = DBConnection.DefaultManager;
            // Async void and not awaited: it runs until its first await, then the constructor
            // continues.
            GetDoneData();
            if (ToolbarItems.Count > 0)
            {
                // Puts the badge count text on the toolbar item at position 1, in red with white
                // text.
                DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(
                this,
                 ToolbarItems[1],
                 Settings.badgeCount.ToString() ?? "",
                      Color.Red,
                      Color.White
                        );
            }
        }
        #endregion
        #region OnClick Methods
        void OnClickRecord2(object sender, EventArgs args)
        {
            try
            {
                if (loadingData) return;
                // No upper limit; for example, a count of 2 becomes 3, the label shows "3" and "3"
                // is saved.
                valueMeal++;
                LblMeal.Text = valueMeal.ToString();
                // Each tap starts its own unawaited save of the current label text.
                UpdateMealBowl();
            }
            catch (Exception e)
            {
                // Failures are sent to Segment under the phone number, with the stack trace and
                // message.
                Analytics.Client.Track(Settings.MobilePhone ?? "", "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", e.StackTrace},
                    {"Exception Message ", e.Message},
                    {"Exception Class ", "Record_Meal"},
                });
            }
        }

        void OnMinus_MealClicked(object sender, EventArgs e)
        {
            try
            {
                if (loadingData) return;
                // The count stops at zero: minus at 0 leaves 0, but the value is still saved
                // again.
                if (valueMeal > 0)
                {
                    valueMeal--;
                }
                LblMeal.Text = valueMeal.ToString();
                UpdateMealBowl();
            }
            catch (Exception exception)
            {
                Analytics.Client.Track(Settings.MobilePhone ?? "", "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", exception.StackTrace},
                    {"Exception Message ", exception.Message},
                    {"Exception Class ", "Wellness_Main"},
                });
            }
        }
        #endregion
        #region UpdateMealBowl,GetDoneData Methods
        /// <summary>
        /// Called after each button change, not awaited. Connectivity is checked at call time.
        /// Online, the label text is posted for the appointment. Offline, a full wellness row is
        /// written locally. Errors on the online path go to the outer catch and are only tracked.
        /// </summary>
        public async void UpdateMealBowl()
        {
            try
            {
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (var cl = new HttpClient())
                    {
                        const string contentType = "application/json";
                        var jsonObject = new JObject
                        {
                            {
                                "appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId
                            },
                            {
                                "jwtToken", Settings.SessionId
                            },
                            {
                                "meal", LblMeal.Text
                            },
                        };
                        // The log copy hides the token as "***"; the unmasked jsonObject is what
                        // gets posted.
                        var logObject = (JObject)jsonObject.DeepClone();
                        logObject["jwtToken"] = "***";
                        var reqJSON = JsonConvert.SerializeObject(logObject);
                        var response = await cl.PostAsync(Constants.baseUrl + Constants.addClockOutMeal, new StringContent(jsonObject.ToString(), Encoding.UTF8,
                            contentType));
                        // A non-success status throws into the outer catch, so that value is
                        // neither saved locally nor retried.
                        response.EnsureSuccessStatusCode();
                        var json = await response.Content.ReadAsStringAsync();
                        var du = JsonConvert.DeserializeObject<JsonResponse>(json);
                        var rString = du.ResponseCode;
                        // Logs the endpoint, response code, raw reply and masked request.
                        Segment_Analytics.Segment_Webservice(Constants.addClockOutMeal, rString, json, reqJSON);
                    }
                }
                else
                {
                    // The local row carries all drinks, so the stored water, tea, juice and coffee
                    // values are copied over. When there are several stored rows the last one
                    // wins; when there are none they keep their defaults.
                    var wellness = new Wellness_Table
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        JwtToken = Settings.SessionId
                    };
                    foreach (var x in await dbOffline.GetWellness(Shift_Summaries.shiftDetails_List[indexValue].appointmentId))
                    {
                        wellness.WaterValue = x.WaterValue;
                        wellness.Tea = x.Tea;
                        wellness.Juice = x.Juice;
                        wellness.Coffee = x.Coffee;
                    }
                    try
                    {
                        // A null label makes ToString throw, and Meal is then stored as an empty
                        // string.
                        wellness.Meal = LblMeal.Text.ToString();
                    }
                    catch (Exception)
                    {
                        wellness.Meal = "";
                    }
                    // The add call is not awaited here.
                    dbOffline.AddWellness(wellness);
                }
            }
            catch (Exception e)
            {
                Analytics.Client.Track(Settings.MobilePhone ?? "", "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", e.StackTrace},
                    {"Exception Message ", e.Message},
                    {"Exception Class ", "Wellness_Main"},
                });
            }
        }

        /// <summary>
        /// Called from the constructor without awaiting, so the page can show before the saved
        /// count arrives; taps in that gap are ignored.
        /// </summary>
        public async void GetDoneData()
        {
            // Set before any await, so taps are blocked from the first moment.
            loadingData = true;
            try
            {
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    indicatorLayout.IsVisible = true;                   
                    lblLoad.IsVisible = true;
                    actIndicator2.IsRunning = true;
                    actIndicator2.IsVisible = true;
                    using (var cl = new HttpClient())
                    {
                        const string contentType = "application/json";
                        var jsonObject = new JObject
                        {
                            {
                                "appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId
                            },
                            {
                                "jwtToken", Settings.SessionId
                            },
                        };
                        var logObject = (JObject)jsonObject.DeepClone();
                        logObject["jwtToken"] = "***";
                        var reqJSON = JsonConvert.SerializeObject(logObject);
                        // The meal count is read from this endpoint's reply, in the meal field of
                        // the first list entry.
                        var response = await cl.PostAsync(Constants.baseUrl + Constants.getClockOutWater, new StringContent(jsonObject.ToString(), Encoding.UTF8,
                            contentType));
                        response.EnsureSuccessStatusCode();
                        var json = await response.Content.ReadAsStringAsync();                        
                        var du = JsonConvert.DeserializeObject<JsonResponse>(json);
                        var rString = du.ResponseCode;
                        Segment_Analytics.Segment_Webservice(Constants.getClockOutWater, rString, json, reqJSON);
                        // Only code "102" carries data; any other code leaves the label and the
                        // count at their current values.
                        if (du.ResponseCode.Equals("102"))
                        {
                            // list[0] assumes a non-empty list when the code is "102"; an empty or
                            // missing list throws and lands in the outer catch, which hides the
                            // indicator.
                            if (du.list[0].meal != null)
                            {
                                LblMeal.Text = du.list[0].meal;
                                // The label is set before conversion, so non-numeric text such as
                                // "two" shows on screen and then throws FormatException into the
                                // outer catch, leaving valueMeal unchanged.
                                valueMeal = Convert.ToInt32(du.list[0].meal);
                            }
                        }

                    }
                    // When the request or parsing throws, the catch below hides the indicator
                    // instead.
                    indicatorLayout.IsVisible = false;
                    lblLoad.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                }
                else
                {
                   // Offline, the indicator is hidden at once, because only local storage is read.
                   indicatorLayout.IsVisible = false;                    
                   lblLoad.IsVisible = false;
                   actIndicator2.IsRunning = false;
                   actIndicator2.IsVisible = false;
                    try
                    {
                        // Only the first stored row for this appointment is used.
                        var wellness = (await dbOffline.GetWellness(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                        // With no stored rows, indexing throws and the inner catch leaves the
                        // count at 0.
                        if (wellness[0].Meal != null)
                        {
                            LblMeal.Text = wellness[0].Meal;
                            valueMeal = Convert.ToInt32(wellness[0].Meal);
                        }
                    }
                    catch (Exception l)
                    {
                        // This catch discards the error, so offline load failures are not tracked.
                        l.GetBaseException();
                    }
                }
            }
            catch (Exception e)
            {
               indicatorLayout.IsVisible = false;
               lblLoad.IsVisible = false;
               actIndicator2.IsRunning = false;
               actIndicator2.IsVisible = false;
               Analytics.Client.Track(Settings.MobilePhone ?? "", "Exception", new Segment.Model.Properties()
               {
                   {"Exception ", e.StackTrace},
                   {"Exception Message ", e.Message},
                   {"Exception Class ", "Wellness_Main"},
               });
            }
            finally
            {
                // Runs on every path, so the buttons work again even after a failed load.
                loadingData = false;
            }
        }
        #endregion
        #region On Notification CLick
        void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so only errors thrown before its first await reach
                // this catch.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception exception)
            {
                Analytics.Client.Track(Settings.MobilePhone ?? "", "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", exception.StackTrace},
                    {"Exception Message ", exception.Message},
                    {"Exception Class ", "Wellness_Main"},
                });
            }
        }
        #endregion
        /// <summary>
        /// Reply shape shared by both requests; only ResponseCode and list are read here.
        /// </summary>
        public class JsonResponse
        {

            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }

            public GetData[] list { get; set; }

        }
        /// <summary>
        /// One entry of the reply list; meal stays a string until GetDoneData converts it.
        /// </summary>
        public class GetData
        {
            public string waterValue { get; set; }
            public string meal { get; set; }
        }
    }
}
