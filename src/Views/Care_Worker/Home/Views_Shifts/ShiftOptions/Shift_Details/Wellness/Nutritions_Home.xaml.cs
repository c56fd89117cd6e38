/*
 * Shows and edits a meal count for one shift, picked by an index into
 * Shift_Summaries.shiftDetails_List. Each time the page appears, GetDoneData loads the saved
 * count, from the server when there is internet and from the local database otherwise. It puts the
 * count in both LblMeal and valueMeal. The plus and minus buttons change valueMeal, copy it to the
 * label, and call UpdateMealBowl. That method posts the label text to the server, or saves a local
 * Wellness_Table row when the post cannot be made or fails before success. Two more buttons open
 * related pages for the same shift index.
 */
using Garsania.LocalDB;
using Garsania.Models.OtherModels;
using Garsania.Resources;
using Garsania.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Garsania.Utils.Segment_Analytics;
using Garsania.LocalDB.Tables;
using static Garsania.Data.Constants;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Nutritions_Home : ContentPage
    {
        /// <summary>
        /// Local database handle, used when offline or when the server save fails; only the
        /// index-taking constructor sets it.
        /// </summary>
        DBConnection dbOffline;

        /// <summary>
        /// Running meal count. It is kept equal to LblMeal.Text, and the label text, not this
        /// number, is what gets saved.
        /// </summary>
        int valueMeal;
        /// <summary>
        /// Position of this shift in Shift_Summaries.shiftDetails_List; every request and local row
        /// uses that entry's appointmentId.
        /// </summary>
        int indexValue;

        AddElements addElements = new AddElements();
        /// <summary>
        /// Builds the layout only, leaving indexValue at 0 and dbOffline unset.
        /// </summary>
        public Nutritions_Home()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The index is stored before InitializeComponent, and the local database is taken from
        /// DBConnection.DefaultManager.
        /// </summary>
        public Nutritions_Home(int indexValue)
        {
            this.indexValue = indexValue;
            InitializeComponent();
            dbOffline = DBConnection.DefaultManager;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs without await each time the page appears, so the page can show before the saved
            // count arrives and a tap made meanwhile can be overwritten when it does.
            this.GetDoneData();
        }
        void Meal_Clicked(object sender, EventArgs ex)
        {
            // Record_Meal gets the same index, so it works on the same shift; the push is not
            // awaited.
            Navigation.PushAsync(new Record_Meal(this.indexValue));
        }

        void Feeding_Clicked(object sender, EventArgs ex)
        {
            try
            {
                // Any exception from building or pushing the page is tracked with its stack trace
                // and message and is not rethrown.
                Navigation.PushAsync(new Feeding_Records(this.indexValue));
            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                     { "Exception " , e.StackTrace},
                     { "Exception Message " , e.Message},
                     { "Exception Class " , "Nutritions_Home"}
                }
                        );
                
            }
        }

        void OnClickRecord2(object sender, EventArgs args)
        {
            try
            {
                // No upper bound: a count of 2 becomes 3, the label shows "3", and UpdateMealBowl
                // sends "3".
                valueMeal += 1;
                this.LblMeal.Text = valueMeal.ToString();

                UpdateMealBowl();
            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                     { "Exception " , e.StackTrace},
                     { "Exception Message " , e.Message},
                     { "Exception Class " , "Record_Meal"}
                }); ;

            }
        }

        void OnMinus_MealClicked(object sender, EventArgs e)
        {
            try
            {
                // Stops at zero, but the label refresh and save still run, so tapping minus at 0
                // saves "0" again.
                if (valueMeal > 0)
                {
                    valueMeal -= 1;
                }
                this.LblMeal.Text = valueMeal.ToString();
                UpdateMealBowl();

            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                     { "Exception " , ex.StackTrace},
                     { "Exception Message " , ex.Message},
                     { "Exception Class " , "Wellness_Main"}
                });

            }
        }



        /// <summary>
        /// Being async void, callers do not wait for it, so two quick taps start two saves that are
        /// not ordered against each other.
        /// </summary>
        public async void UpdateMealBowl()
        {
            try
            {

                // Records that the server accepted the post. The exception filter below uses it,
                // so only failures before acceptance fall through to the offline save.
                bool savedOnline = false;
                // Without internet access the server is skipped and the count goes straight to a
                // local row.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    try
                    {

                    using (var cl = new HttpClient())
                    {
                        var url = (Constants.baseUrl + Constants.addClockOutMeal);

                        string content_type = "application/json";
                        var inputData = new JObject();
                        inputData.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        inputData.Add("jwtToken", Settings.SessionId);
                        // The meal is sent as the label's text, so it matches what the user sees.
                        inputData.Add("meal", this.LblMeal.Text);

                        // The logged copy drops jwtToken, while the request body still carries it.
                        var logData = (JObject)inputData.DeepClone();
                        logData.Remove("jwtToken");
                        string json_addString = JsonConvert.SerializeObject(logData);
                        var response = await cl.PostAsync(url, new StringContent(inputData.ToString(), Encoding.UTF8, content_type));
                        // A non-success status throws here, and the count is then kept offline
                        // below instead.
                        response.EnsureSuccessStatusCode();
                        // Set right after the success check, so an error while reading or parsing
                        // the reply no longer matches the filter. It then reaches the outer catch
                        // and is tracked, and no local row is written.
                        savedOnline = true;
                        string resultString = await response.Content.ReadAsStringAsync();

                        JsonResponse jsonResult = JsonConvert.DeserializeObject<JsonResponse>(resultString);

                        var responseCode = jsonResult.ResponseCode;

                        Segment_Webservice(addClockOutMeal, responseCode, resultString, json_addString);

                        if (jsonResult.ResponseCode.Equals("102"))
                        {

                        }
                    }
                    }
                    catch (Exception) when (!savedOnline)
                    {
                    }
                }
                // Reached when there is no internet or when the post failed before a success
                // status.
                if (!savedOnline)
                {

                    // A fresh row is built on every save, carrying the appointment and the session
                    // token.
                    Wellness_Table wellness = new Wellness_Table();
                    wellness.AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                    wellness.JwtToken = Settings.SessionId;

                    // The stored drinks are read first and copied onto the new row so that
                    // saving the meal count does not lose them; when several rows exist, the last
                    // one's values win.
                    var wellnessData = await this.dbOffline.GetWellness(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                    foreach (var wellnessValue in wellnessData)
                    {
                        wellness.WaterValue = (wellnessValue.WaterValue);
                        wellness.Coffee = wellnessValue.Coffee;
                        wellness.Tea = wellnessValue.Tea;
                        wellness.Juice = wellnessValue.Juice;
                    }

                    try
                    {
                        // A null label text makes ToString throw, which leads to the fallback
                        // below.
                        wellness.Meal = this.LblMeal.Text.ToString();
                    }
                    catch (Exception)
                    {
                        // Falls back to an empty meal so the row is still saved with its drinks.
                        wellness.Meal = "";
                    }

                    this.dbOffline.AddWellness(wellness);

                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                     { "Exception " , ex.StackTrace},
                     { "Exception Message " , ex.Message},
                     { "Exception Class " , "Wellness_Main"}
                });

            }
        }

        /// <summary>
        /// Also async void and started from OnAppearing. The loading indicator appears only on the
        /// network path and is hidden again on every path, including failures.
        /// </summary>
        public async void GetDoneData()
        {

            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Shows the loading indicator while the server request runs.
                    this.indicatorLayout.IsVisible = true;
                    this.lblLoad.IsVisible = true;
                    this.actIndicator2.IsRunning = true;
                    this.actIndicator2.IsVisible = true;

                    using (var cl = new HttpClient())
                    {
                        var url = (Constants.baseUrl + Constants.getClockOutWater);

                        string content_type = "application/json";
                        var inputData = new JObject();
                        inputData.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        inputData.Add("jwtToken", Settings.SessionId);

                        var logData = (JObject)inputData.DeepClone();
                        logData.Remove("jwtToken");
                        string json_addString = JsonConvert.SerializeObject(logData);
                        var response = await cl.PostAsync(url, new StringContent(inputData.ToString(), Encoding.UTF8, content_type));
                        // A non-success status throws to the outer catch, which hides the
                        // indicator and tracks the error.
                        response.EnsureSuccessStatusCode();
                        string resultString = await response.Content.ReadAsStringAsync();

                        JsonResponse jsonResult = JsonConvert.DeserializeObject<JsonResponse>(resultString);

                        var responseCode = jsonResult.ResponseCode;

                        Garsania.Utils.Segment_Analytics.Segment_Webservice(Garsania.Data.Constants.getClockOutWater, responseCode, resultString, json_addString);

                        if (jsonResult.ResponseCode.Equals("102"))
                        {
                            // Only the first list entry is read; an empty or missing list throws
                            // and ends in the outer catch, which also hides the indicator.
                            if (jsonResult.list[0].meal != null)
                            {
                                // The label is set before the number is parsed. A non-numeric meal
                                // stays on screen, and the parse throws to the outer catch with
                                // valueMeal unchanged.
                                this.LblMeal.Text = jsonResult.list[0].meal;
                                // For a meal of "4", valueMeal becomes 4, so the next plus tap
                                // gives 5.
                                this.valueMeal = Convert.ToInt32(jsonResult.list[0].meal);
                                
                            }
                        }


                    }



                    this.indicatorLayout.IsVisible = false;
                    this.lblLoad.IsVisible = false;
                    this.actIndicator2.IsRunning = false;
                    this.actIndicator2.IsVisible = false;

                    
                }
                else
                {

                    // Offline, nothing is fetched over the network, so the indicator is simply
                    // kept hidden.
                    this.indicatorLayout.IsVisible = false;
                    this.lblLoad.IsVisible = false;
                    this.actIndicator2.IsRunning = false;
                    this.actIndicator2.IsVisible = false;


                    //Offline data retrieved

                    try
                    {


                        // Loads this appointment's local rows and reads only the first one.
                        // UpdateMealBowl, by contrast, copies drinks from the last row.
                        List<Wellness_Table> getWellness = (await dbOffline.GetWellness(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();

                        var lengthCount = getWellness.Count;

                        // An empty list throws here. The inner catch only calls GetBaseException,
                        // so the label and count keep their current values and nothing is tracked.
                        if (getWellness[0].Meal != null)
                        {

                            LblMeal.Text = getWellness[0].Meal;
                            valueMeal = Convert.ToInt32(getWellness[0].Meal);

                        }


                    }
                    catch (Exception ex)
                    {
                        ex.GetBaseException();
                    }
                
                }





            }
            catch (Exception e)
            {
                // Hides the indicator so a failed load does not leave it spinning.
                this.indicatorLayout.IsVisible = false;
                this.lblLoad.IsVisible = false;
                this.actIndicator2.IsRunning = false;
                this.actIndicator2.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                     { "Exception " , e.StackTrace},
                     { "Exception Message " , e.Message},
                     { "Exception Class " , "Wellness_Main"}
                });

            }
        }



        /// <summary>
        /// Reply shape for both requests. ResponseCode is compared as a string, and list holds the
        /// entries read after a "102" code.
        /// </summary>
        public class JsonResponse
        {
            public string ResponseCode { get; set; }

            public string ResponseMessage { get; set; }

            public GetData[] list { get; set; }
        }


        /// <summary>
        /// One entry of the reply list, with values kept as strings; this page reads only meal and
        /// converts it with Convert.ToInt32.
        /// </summary>
        public class GetData
        {
            public string waterValue { get; set; }
            public string meal { get; set; }

        }
    }
}
