/*
 * Lets a care worker count glasses of water, coffee, tea and juice for one appointment, loading
 * the saved counts when the page opens and saving each change as it is made. The indexed
 * constructor finds the appointment through Shift_Summaries.shiftDetails_List and starts
 * GetDoneData. GetDoneData fills the labels and the int counters from the server when online, or
 * from the local wellness table when offline. Each tap handler changes a counter, copies it into
 * its label and fires an Update*Glass method. That method posts the one label's text to its own
 * endpoint when online, or rewrites the whole local row when offline. The loadingData flag stops
 * taps from changing counters while the load runs.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Models.OtherModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using System;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Record_Water : ContentPage
    {
        /// <summary>
        /// Position of this page's shift in Shift_Summaries.shiftDetails_List. Every request and
        /// every local row gets its appointmentId through this index, so the list must still hold
        /// that entry whenever a load or an update runs.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Local wellness store. Only the indexed constructor assigns it, and only the offline
        /// branches of the load and update methods use it.
        /// </summary>
        LocalDB.DBConnection dbOffline;
        /// <summary>
        /// In-memory counts behind the labels. The minus paths stop them at 0, and GetDoneData
        /// overwrites them with saved values. The update methods send the label text, not these
        /// fields, so each label must match its field before an update starts.
        /// </summary>
        int valueWater, valueMeal, valueCoffee, valueTea, valueJuice;
        AddElements addElements = new AddElements();
        /// <summary>
        /// True from the start of GetDoneData until its finally block. Without it, a tap during
        /// loading would post a count that started from 0, and the arriving saved value would then
        /// replace it on screen.
        /// </summary>
        bool loadingData;

        /// <summary>
        /// Builds only the XAML. indexValue keeps its default of 0, dbOffline stays null and
        /// nothing is loaded, so the counters start at 0.
        /// </summary>
        public Record_Water()
        {
            InitializeComponent();
        }

        public Record_Water(int indexValue)
        {
            addElements = new AddElements();
            this.indexValue = indexValue;
            InitializeComponent();
            // Must be assigned before GetDoneData starts, because the offline branch of
            // GetDoneData reads the store before its first await.
            dbOffline = LocalDB.DBConnection.DefaultManager;
            // Loading starts without being awaited, so the constructor returns before the counts
            // arrive and the labels show their XAML default of 0 until then; taps in that gap
            // are ignored.
            _ = GetDoneData();
            // Puts Settings.badgeCount on the second toolbar item, white on red, through the
            // platform's IToolbarItemBadgeService implementation.
            if (ToolbarItems.Count > 0)
            {
                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
            }
        }

        /// <summary>
        /// Plus handler for water: adds one with no upper limit, shows the result, then saves it.
        /// The label is written before UpdateWaterGlass runs because that method sends
        /// LblWater.Text, not valueWater.
        /// </summary>
        public void OnClickRecord1(object sender, EventArgs args)
        {
            try
            {
                if (loadingData) return;
                valueWater += 1;
                LblWater.Text = valueWater.ToString();
                _ = UpdateWaterGlass();
            }
            catch (Exception ex)
            {
                // Failures go to analytics with Settings.MobilePhone as the user id, together with
                // the stack trace and message. The class label sent is Wellness_Main, not this
                // page's name.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Wellness_Main" }
                });
            }
        }
        /// <summary>
        /// Minus handler for water: the count never drops below 0. At 0 the count stays 0, but the
        /// unchanged value is still sent through UpdateWaterGlass.
        /// </summary>
        void OnMinusClicked(object sender, EventArgs e)
        {
            try
            {
                if (loadingData) return;
                if (valueWater > 0)
                {
                    valueWater -= 1;
                }
                LblWater.Text = valueWater.ToString();
                _ = UpdateWaterGlass();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Wellness_Main" }
                });
            }
        }
        /// <summary>
        /// Serves both the coffee plus image and the coffee minus image. If the sender's Source
        /// text contains add_blue.png the handler adds one; any other image subtracts one, down to
        /// 0. For example, from 2 a tap on the add image gives 3 and a tap on the other image gives
        /// 1. The cast sits outside the try, so a sender that is not an Image throws out of the
        /// handler instead of being tracked.
        /// </summary>
        void OnCoffeeUpdate(object sender, EventArgs e)
        {
            Image image = (Image)sender;
            try
            {
                if (loadingData) return;
                if (image.Source.ToString().Contains("add_blue.png"))
                {
                    valueCoffee += 1;
                }
                else
                {
                    if (valueCoffee > 0)
                    {
                        valueCoffee -= 1;
                    }
                }
                LblCoffee.Text = valueCoffee.ToString();
                _ = UpdateCoffeeGlass();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Wellness_Main" }
                });
            }
        }
        /// <summary>
        /// Same add-or-subtract rule as OnCoffeeUpdate, applied to valueTea and LblTea, with the
        /// result saved through UpdateTeaGlass.
        /// </summary>
        void OnTeaUpdate(object sender, EventArgs e)
        {
            Image image = (Image)sender;
            try
            {
                if (loadingData) return;
                if (image.Source.ToString().Contains("add_blue.png"))
                {
                    valueTea += 1;
                }
                else
                {
                    if (valueTea > 0)
                    {
                        valueTea -= 1;
                    }
                }
                LblTea.Text = valueTea.ToString();
                _ = UpdateTeaGlass();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Wellness_Main" }
                });
            }
        }
        /// <summary>
        /// Same add-or-subtract rule as OnCoffeeUpdate, applied to valueJuice and LblJuice, with
        /// the result saved through UpdateJuiceGlass.
        /// </summary>
        void OnJuiceUpdate(object sender, EventArgs e)
        {
            Image image = (Image)sender;
            try
            {
                if (loadingData) return;
                if (image.Source.ToString().Contains("add_blue.png"))
                {
                    valueJuice += 1;
                }
                else
                {
                    if (valueJuice > 0)
                    {
                        valueJuice -= 1;
                    }
                }
                LblJuice.Text = valueJuice.ToString();
                _ = UpdateJuiceGlass();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Wellness_Main" }
                });
            }
        }

        /// <summary>
        /// Saves the water count. Online, it posts only waterValue, with appointmentId and the
        /// session token, to addClockOutWater. Offline, it writes a complete local wellness row. A
        /// non-success status makes EnsureSuccessStatusCode throw into the catch, so that change is
        /// tracked but not stored locally either.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateWaterGlass()
        {
            try
            {

                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (HttpClient client = new HttpClient())
                    {
                        string contentType = "application/json";

                        JObject data = new JObject();
                        data.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        data.Add("jwtToken", Settings.SessionId);
                        data.Add("waterValue", LblWater.Text);
                        // The copy without jwtToken is what Segment_Analytics receives, so the
                        // token travels only in the request body.
                        var logData = (JObject)data.DeepClone();
                        logData.Remove("jwtToken");
                        var reqJSON = JsonConvert.SerializeObject(logData);
                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.addClockOutWater, new StringContent(data.ToString(), Encoding.UTF8, contentType));
                        response.EnsureSuccessStatusCode();
                        string result = await response.Content.ReadAsStringAsync();
                        // The reply is parsed only to log its ResponseCode with the endpoint and
                        // the token-free request. The counts on screen do not depend on it.
                        var dataRead = JsonConvert.DeserializeObject<JsonResponse>(result);
                        string ResponseCode;
                        ResponseCode = dataRead.ResponseCode;
                        Segment_Analytics.Segment_Webservice(Constants.addClockOutWater, dataRead.ResponseCode, result, reqJSON);
                        if (dataRead.ResponseCode.Equals("102"))
                        { }

                    }
                }
                else
                {
                    // Offline, a new row is built on every call and filled from the stored row, so
                    // AddWellness receives every field and not just water.
                    Garsania.LocalDB.Tables.Wellness_Table wellness = new Garsania.LocalDB.Tables.Wellness_Table();
                    wellness.AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                    wellness.JwtToken = Settings.SessionId;
                    // Copies Meal, Coffee, Tea and Juice from the stored rows for this
                    // appointment. If several rows come back, the last one enumerated wins; if
                    // none come back, those fields stay unset.
                    foreach (var item in await dbOffline.GetWellness(Shift_Summaries.shiftDetails_List[indexValue].appointmentId))
                    {
                        wellness.Meal = item.Meal;
                        wellness.Coffee = item.Coffee;
                        wellness.Tea = item.Tea;
                        wellness.Juice = item.Juice;
                    }
                    // If reading the label throws, an empty water value is stored. GetDoneData
                    // later skips that value because it ignores blank ones.
                    try
                    {
                        wellness.WaterValue = LblWater.Text.ToString();
                    }
                    catch (Exception)
                    {
                        wellness.WaterValue = "";
                    }
                    dbOffline.AddWellness(wellness);
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Wellness_Main" }
                });
            }
        }
        /// <summary>
        /// Coffee counterpart of UpdateWaterGlass: online it posts coffeeValue to
        /// addClockOutCoffee, offline it rewrites the local row with LblCoffee.Text.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateCoffeeGlass()
        {
            try
            {

                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (HttpClient client = new HttpClient())
                    {
                        string contentType = "application/json";

                        JObject data = new JObject();
                        data.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        data.Add("jwtToken", Settings.SessionId);
                        data.Add("coffeeValue", LblCoffee.Text);
                        // As in the water save, the token is removed only from the copy that is
                        // logged.
                        var logData = (JObject)data.DeepClone();
                        logData.Remove("jwtToken");
                        var reqJSON = JsonConvert.SerializeObject(logData);
                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.addClockOutCoffee, new StringContent(data.ToString(), Encoding.UTF8, contentType));
                        response.EnsureSuccessStatusCode();
                        string result = await response.Content.ReadAsStringAsync();
                        var dataRead = JsonConvert.DeserializeObject<JsonResponse>(result);
                        string ResponseCode;
                        ResponseCode = dataRead.ResponseCode;
                        Segment_Analytics.Segment_Webservice(Constants.addClockOutCoffee, dataRead.ResponseCode, result, reqJSON);
                        if (dataRead.ResponseCode.Equals("102"))
                        { }
                    }
                }
                else
                {
                    Garsania.LocalDB.Tables.Wellness_Table wellness = new Garsania.LocalDB.Tables.Wellness_Table();
                    wellness.AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                    wellness.JwtToken = Settings.SessionId;
                    // Carries the other drinks and Meal over from the stored row so that writing
                    // coffee keeps them; the new coffee is set after the loop, row or no row.
                    foreach (var item in await dbOffline.GetWellness(Shift_Summaries.shiftDetails_List[indexValue].appointmentId))
                    {
                        wellness.Meal = item.Meal;
                        wellness.WaterValue = item.WaterValue;
                        wellness.Tea = item.Tea;
                        wellness.Juice = item.Juice;
                    }

                    wellness.Coffee = LblCoffee.Text;

                    dbOffline.AddWellness(wellness);
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Wellness_Main" }
                });
            }
        }
        /// <summary>
        /// Tea counterpart of UpdateWaterGlass: online it posts teaValue to addClockOutTea, offline
        /// it stores LblTea.Text in the local row.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateTeaGlass()
        {
            try
            {

                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (HttpClient client = new HttpClient())
                    {
                        string contentType = "application/json";

                        JObject data = new JObject();
                        data.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        data.Add("jwtToken", Settings.SessionId);
                        data.Add("teaValue", LblTea.Text);
                        var logData = (JObject)data.DeepClone();
                        logData.Remove("jwtToken");
                        var reqJSON = JsonConvert.SerializeObject(logData);
                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.addClockOutTea, new StringContent(data.ToString(), Encoding.UTF8, contentType));
                        response.EnsureSuccessStatusCode();
                        string result = await response.Content.ReadAsStringAsync();
                        var dataRead = JsonConvert.DeserializeObject<JsonResponse>(result);
                        string ResponseCode;
                        ResponseCode = dataRead.ResponseCode;
                        Segment_Analytics.Segment_Webservice(Constants.addClockOutTea, dataRead.ResponseCode, result, reqJSON);
                        if (dataRead.ResponseCode.Equals("102"))
                        { }

                    }
                }
                else
                {
                    Garsania.LocalDB.Tables.Wellness_Table wellness = new Garsania.LocalDB.Tables.Wellness_Table();
                    wellness.AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                    wellness.JwtToken = Settings.SessionId;
                    // Carries Meal, water, juice and coffee over from the stored row so that only
                    // Tea changes. If several rows come back, the last one wins.
                    foreach (var item in await dbOffline.GetWellness(Shift_Summaries.shiftDetails_List[indexValue].appointmentId))
                    {
                        wellness.Meal = item.Meal;
                        wellness.WaterValue = item.WaterValue;
                        wellness.Juice = item.Juice;
                        wellness.Coffee = item.Coffee;
                    }

                    wellness.Tea = LblTea.Text;

                    dbOffline.AddWellness(wellness);
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Wellness_Main" }
                });
            }
        }
        /// <summary>
        /// Juice counterpart of UpdateWaterGlass: online it posts juiceValue to addClockOutJuice,
        /// offline it stores LblJuice.Text in the local row.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateJuiceGlass()
        {
            try
            {

                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (HttpClient client = new HttpClient())
                    {
                        string contentType = "application/json";

                        JObject data = new JObject();
                        data.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        data.Add("jwtToken", Settings.SessionId);
                        data.Add("juiceValue", LblJuice.Text);
                        var logData = (JObject)data.DeepClone();
                        logData.Remove("jwtToken");
                        var reqJSON = JsonConvert.SerializeObject(logData);
                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.addClockOutJuice, new StringContent(data.ToString(), Encoding.UTF8, contentType));
                        response.EnsureSuccessStatusCode();
                        string result = await response.Content.ReadAsStringAsync();
                        var dataRead = JsonConvert.DeserializeObject<JsonResponse>(result);
                        string ResponseCode;
                        ResponseCode = dataRead.ResponseCode;
                        Segment_Analytics.Segment_Webservice(Constants.addClockOutJuice, dataRead.ResponseCode, result, reqJSON);
                        if (dataRead.ResponseCode.Equals("102"))
                        { }

                    }
                }
                else
                {
                    Garsania.LocalDB.Tables.Wellness_Table wellness = new Garsania.LocalDB.Tables.Wellness_Table();
                    wellness.AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                    wellness.JwtToken = Settings.SessionId;
                    // Carries Meal, water, tea and coffee over from the stored row so that only
                    // Juice changes. If several rows come back, the last one wins.
                    foreach (var item in await dbOffline.GetWellness(Shift_Summaries.shiftDetails_List[indexValue].appointmentId))
                    {
                        wellness.Meal = item.Meal;
                        wellness.WaterValue = item.WaterValue;
                        wellness.Tea = item.Tea;
                        wellness.Coffee = item.Coffee;
                    }

                    wellness.Juice = LblJuice.Text;

                    dbOffline.AddWellness(wellness);
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Wellness_Main" }
                });
            }
        }

        /// <summary>
        /// Loads the saved counts into the counters and labels. Online, it posts appointmentId and
        /// the token to getClockOutWater and reads the first list entry only when ResponseCode is
        /// 102. Offline, it reads the first local row. Each of the four values is applied only when
        /// it is not blank, so a missing value leaves its label at the XAML default and its counter
        /// at 0.
        /// </summary>
        public async System.Threading.Tasks.Task GetDoneData()
        {
            // Set before anything else and cleared in finally, so taps are blocked during the load
            // and unblocked again even when the load fails.
            loadingData = true;
            try
            {

                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // The loading indicator is shown only on the online path, where a network wait
                    // follows.
                    indicatorLayout.IsVisible = true;
                    lblLoad.IsVisible = true;
                    actIndicator2.IsRunning = true;
                    actIndicator2.IsVisible = true;
                    using (HttpClient client = new HttpClient())
                    {
                        string contentType = "application/json";

                        JObject data = new JObject();
                        data.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        data.Add("jwtToken", Settings.SessionId);
                        var logData = (JObject)data.DeepClone();
                        logData.Remove("jwtToken");
                        var reqJSON = JsonConvert.SerializeObject(logData);
                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.getClockOutWater, new StringContent(data.ToString(), Encoding.UTF8, contentType));
                        response.EnsureSuccessStatusCode();
                        string result = await response.Content.ReadAsStringAsync();
                        var dataRead = JsonConvert.DeserializeObject<JsonResponse>(result);
                        string ResponseCode;
                        ResponseCode = dataRead.ResponseCode;
                        Segment_Analytics.Segment_Webservice(Constants.getClockOutWater, dataRead.ResponseCode, result, reqJSON);
                        // Any other response code leaves every counter and label unchanged.
                        if (dataRead.ResponseCode.Equals("102"))
                        {

                            // An empty list makes list[0] throw, which ends in the outer catch.
                            // Example: a reply with waterValue 3 and a blank coffeeValue shows 3
                            // for water and leaves coffee at 0.
                            if (!string.IsNullOrWhiteSpace(dataRead.list[0].waterValue))
                            {
                                LblWater.Text = dataRead.list[0].waterValue.ToString();
                                // The label is set before the conversion, so non-numeric text such
                                // as abc appears on screen while valueWater keeps its old value.
                                // Convert.ToInt32 then throws, the remaining drinks are skipped
                                // and control lands in the outer catch.
                                valueWater = Convert.ToInt32(dataRead.list[0].waterValue);
                            }
                            if (!string.IsNullOrWhiteSpace(dataRead.list[0].coffeeValue))
                            {
                                LblCoffee.Text = dataRead.list[0].coffeeValue.ToString();
                                valueCoffee = Convert.ToInt32(dataRead.list[0].coffeeValue);
                            }
                            if (!string.IsNullOrWhiteSpace(dataRead.list[0].teaValue))
                            {
                                LblTea.Text = dataRead.list[0].teaValue.ToString();
                                valueTea = Convert.ToInt32(dataRead.list[0].teaValue);
                            }
                            if (!string.IsNullOrWhiteSpace(dataRead.list[0].juiceValue))
                            {
                                LblJuice.Text = dataRead.list[0].juiceValue.ToString();
                                valueJuice = Convert.ToInt32(dataRead.list[0].juiceValue);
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
                    // Hidden at once, since no network wait follows on the offline path.
                    indicatorLayout.IsVisible = false;
                    lblLoad.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                    // Errors from the local read are dropped here without being tracked, including
                    // a stored count that is not numeric. Counts applied before the error remain.
                    try
                    {
                        // Only the first local row is read here, while the update methods copy
                        // from the last row GetWellness returns.
                        var result = System.Linq.Enumerable.ToList(await dbOffline.GetWellness(Shift_Summaries.shiftDetails_List[indexValue].appointmentId));
                        if (result.Count > 0)
                        {
                            if (!string.IsNullOrWhiteSpace(result[0].WaterValue))
                            {
                                LblWater.Text = result[0].WaterValue.ToString();
                                valueWater = Convert.ToInt32(result[0].WaterValue);
                            }
                            if (!string.IsNullOrWhiteSpace(result[0].Coffee))
                            {
                                LblCoffee.Text = result[0].Coffee.ToString();
                                valueCoffee = Convert.ToInt32(result[0].Coffee);
                            }
                            if (!string.IsNullOrWhiteSpace(result[0].Tea))
                            {
                                LblTea.Text = result[0].Tea.ToString();
                                valueTea = Convert.ToInt32(result[0].Tea);
                            }
                            if (!string.IsNullOrWhiteSpace(result[0].Juice))
                            {
                                LblJuice.Text = result[0].Juice.ToString();
                                valueJuice = Convert.ToInt32(result[0].Juice);
                            }
                        }
                    }
                    catch (Exception ae)
                    {
                        ae.GetBaseException();
                    }

                }
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                lblLoad.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Wellness_Main" }
                });
            }
            finally
            {
                loadingData = false;
            }
        }

        /// <summary>
        /// Reply shape used by both the get and add endpoints. Newtonsoft matches these properties
        /// to JSON keys by name, ignoring case. list carries the saved values, and only its first
        /// entry is read.
        /// </summary>
        public class JsonResponse
        {
            public string ResponseCode
            {
                get;
                set;
            }
            public string ResponseMessage
            {
                get;
                set;
            }
            public GetData[] list
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Values arrive as strings. GetDoneData treats blank ones as absent and converts the rest
        /// with Convert.ToInt32.
        /// </summary>
        public class GetData
        {
            public string waterValue
            {
                get;
                set;
            }
            public string meal
            {
                get;
                set;
            }
            public string teaValue
            {
                get;
                set;
            }
            public string coffeeValue
            {
                get;
                set;
            }
            public string juiceValue
            {
                get;
                set;
            }
        }
    }
}
