/*
 * A Xamarin.Forms page that shows and saves feeding input and output values for one shift's
 * appointment. The appointment is chosen by indexValue from Shift_Summaries.shiftDetails_List. The
 * indexed constructor loads existing values, either from the web service when there is internet or
 * from JSON rows kept in the local database, and fills eight entry fields: an input and an output
 * for each of Oral, Tube_Formula, Tube_Water and Parenteral. Saving builds one list entry per type
 * that has any text. When online it posts the list; otherwise it stores the serialized
 * Add_FeedingDataModel locally, which the offline loader later reads back with the same class.
 * Exceptions are reported through Segment Analytics under Settings.MobilePhone, and the overlay
 * covers the page while work runs.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Feeding_Records : ContentPage
    {
        /// <summary>
        /// Index into Shift_Summaries.shiftDetails_List that picks the appointment every request
        /// and local lookup uses; the parameterless constructor leaves it at 0.
        /// </summary>
        int indexValue = 0;
        /// <summary>
        /// Local database manager, assigned only by the indexed constructor.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// Only builds the XAML: no data is loaded and dbOffline stays unassigned.
        /// </summary>
        public Feeding_Records()
        {
            InitializeComponent();
        }
        public Feeding_Records(int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;
            try
            {
                // Must be set before Get_FeedingData_Offline runs, since that method reads from
                // it.
                dbOffline = DBConnection.DefaultManager;
                // Connectivity is checked once here to pick the data source; the save handler
                // checks it again on its own.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // Both loaders are async void, so the constructor does not wait for them and
                    // the fields fill in later; their errors are handled inside them rather than
                    // by the catch below.
                    Get_FeedingData();
                }
                else
                {
                    Get_FeedingData_Offline();
                }
                // The badge is placed on the second toolbar item, with Settings.badgeCount as its
                // text, in red with white text.
                if (ToolbarItems.Count > 0)
                {
                    //notification badge
                    DependencyService
                  .Get<IToolbarItemBadgeService>()
                  .SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "",
                            Color.Red, Color.White);
                }
            }
            catch (Exception ex)
            {
                // The exception is tracked under the phone number with its stack trace, message
                // and this page's class name.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", "Feeding_Records"},
                });
            }
        }
        /// <summary>
        /// Replaces the app's whole main page with a new navigation stack rooted at Home_Page, so
        /// this page is discarded rather than popped.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            try
            {
                App.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", "Feeding_Records"},
                });
            }
        }
        /// <summary>
        /// PushAsync is not awaited, so only errors raised before its first await reach this catch.
        /// </summary>
        void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", "Feeding_Records"},
                });
            }
        }
        /// <summary>
        /// Save handler: validates that something was entered, builds the payload, and either posts
        /// it or stores it locally.
        /// </summary>
        async void Add_FeedingData(System.Object sender, System.EventArgs e)
        {
            // The overlay stays up for the whole handler and is hidden at the end on every path,
            // including the all-empty and error paths.
            overlay.IsVisible = true;
            // When all eight fields are blank nothing is sent or stored; focus moves to the oral
            // input field instead.
            if (string.IsNullOrWhiteSpace(oralIPText.Text) && string.IsNullOrWhiteSpace(oralOPText.Text) &&
                string.IsNullOrWhiteSpace(tubeFormulaIPText.Text) && string.IsNullOrWhiteSpace(tubeFormulaOPText.Text) &&
                string.IsNullOrWhiteSpace(tubeWaterIPText.Text) && string.IsNullOrWhiteSpace(tubeWaterOPText.Text) &&
                string.IsNullOrWhiteSpace(parenteralIPText.Text) && string.IsNullOrWhiteSpace(parenteralOPText.Text))
            {
                oralIPText.Focus();
            }
            else
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        Add_FeedingDataModel add_feedingModel = new Add_FeedingDataModel();
                        add_feedingModel.appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                        add_feedingModel.loginUUID = Settings.EmployeUUID;
                        add_feedingModel.jwtToken = Settings.SessionId;
                        List<Add_FeedingTypeModel> addList = new List<Add_FeedingTypeModel>();
                        // A type is included when either of its two fields has text, and the other
                        // value is sent as it stands. For example, Oral input "200" with an empty
                        // output gives one entry of type Oral, inputValue "200", and whatever the
                        // output field holds.
                        if (!string.IsNullOrWhiteSpace(oralOPText.Text) || !string.IsNullOrWhiteSpace(oralIPText.Text))
                        {
                            Add_FeedingTypeModel feedingModel = new Add_FeedingTypeModel();
                            feedingModel.type = "Oral";
                            feedingModel.inputValue = oralIPText.Text;
                            feedingModel.outputValue = oralOPText.Text;
                            addList.Add(feedingModel);
                        }
                        if (!string.IsNullOrWhiteSpace(tubeFormulaIPText.Text) || !string.IsNullOrWhiteSpace(tubeFormulaOPText.Text))
                        {
                            Add_FeedingTypeModel feedingModel = new Add_FeedingTypeModel();
                            feedingModel.type = "Tube_Formula";
                            feedingModel.inputValue = tubeFormulaIPText.Text;
                            feedingModel.outputValue = tubeFormulaOPText.Text;
                            addList.Add(feedingModel);
                        }
                        if (!string.IsNullOrWhiteSpace(tubeWaterIPText.Text) || !string.IsNullOrWhiteSpace(tubeWaterOPText.Text))
                        {
                            Add_FeedingTypeModel feedingModel = new Add_FeedingTypeModel();
                            feedingModel.type = "Tube_Water";
                            feedingModel.inputValue = tubeWaterIPText.Text;
                            feedingModel.outputValue = tubeWaterOPText.Text;
                            addList.Add(feedingModel);
                        }
                        if (!string.IsNullOrWhiteSpace(parenteralIPText.Text) || !string.IsNullOrWhiteSpace(parenteralOPText.Text))
                        {
                            Add_FeedingTypeModel feedingModel = new Add_FeedingTypeModel();
                            feedingModel.type = "Parenteral";
                            feedingModel.inputValue = parenteralIPText.Text;
                            feedingModel.outputValue = parenteralOPText.Text;
                            addList.Add(feedingModel);
                        }
                        // Entries come out in the fixed order Oral, Tube_Formula, Tube_Water,
                        // Parenteral, with unfilled types left out.
                        add_feedingModel.list = addList.ToArray();
                        // Full payload including jwtToken; this exact string is what gets posted
                        // or stored offline.
                        var json_addString = JsonConvert.SerializeObject(add_feedingModel);
                        // Logging copy built from an anonymous object with only three fields, so
                        // the token does not go into the analytics event.
                        var json_logString = JsonConvert.SerializeObject(new { add_feedingModel.loginUUID, add_feedingModel.appointmentId, add_feedingModel.list });
                        if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                        {
                            // A non-2xx status makes the next line throw into the catch below,
                            // which logs it and shows an error alert.
                            var response_json = await client.PostAsync(Constants.baseUrl + Constants.addClientdFeedingData, new StringContent(json_addString, Encoding.UTF8, "application/json"));
                            // A non-success status throws into the catch below, which logs it and
                            // shows an error alert.
                            response_json.EnsureSuccessStatusCode();
                            var updateMsg = await response_json.Content.ReadAsStringAsync();
                            var responseModel = JsonConvert.DeserializeObject<Json_GeneralResponse>(updateMsg);
                            #region Response of WS Analytics Event
                            Analytics.Client.Track(Settings.MobilePhone, "Response of WS", new Properties
                            {
                                {"ResponseCode", responseModel.ResponseCode},
                                {"Response Message", responseModel.ResponseMessage},
                                {"WebService", Constants.addClientdFeedingData},
                                {"Response Json", updateMsg},
                                {"Request Json", json_logString}
                            });
                            #endregion
                            // Only "102" counts as saved. "104" and every other code show the same
                            // save-error text and differ only in the alert title.
                            if (responseModel.ResponseCode.Equals("102"))
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                            }
                            else if (responseModel.ResponseCode.Equals("104"))
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveError, AppResources.alert_ok);
                            }
                            else
                            {
                                await DisplayAlert(AppResources.alert_error, AppResources.alert_feedingrecords_saveError, AppResources.alert_ok);
                            }
                        }
                        else
                        {
                            // Offline the whole JSON string, token included, is kept with the
                            // appointment id so Get_FeedingData_Offline can find it by that id.
                            FeedingRecords_Table table = new FeedingRecords_Table()
                            {
                                AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                                JsonString = json_addString
                            };
                            await dbOffline.Add_Clients_FeedingRecords(table);
                            // The user sees the same success alert as an online save, although the
                            // data is only held locally.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                    {
                        {"Exception ", ex.StackTrace},
                        {"Exception Message ", ex.Message},
                        {"Exception Class ", "Feeding_Records"},
                    });
                    // Any failure, such as no network during the post, a bad status, unreadable
                    // JSON or an index outside the shift list, ends in this one generic error
                    // alert.
                    await DisplayAlert(AppResources.alert_error, AppResources.alert_feedingrecords_saveError, AppResources.alert_ok);
                }
            }
            overlay.IsVisible = false;
        }
        /// <summary>
        /// Loads saved values from the web service and copies them into the entry fields.
        /// </summary>
        async void Get_FeedingData()
        {
            overlay.IsVisible = true;
            try
            {
                using (var client = new HttpClient())
                {
                    // Request body carrying the appointment id, the employee UUID and the session
                    // token.
                    var values_list = new JObject();
                    values_list.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    values_list.Add("loginUUID", Settings.EmployeUUID);
                    values_list.Add("jwtToken", Settings.SessionId);
                    // The clone is stripped of jwtToken for logging only; values_list itself still
                    // carries the token when posted.
                    var logValues = (JObject)values_list.DeepClone();
                    logValues.Remove("jwtToken");
                    var json_addString = JsonConvert.SerializeObject(logValues);
                    var response_json = await client.PostAsync(Constants.baseUrl + Constants.getClientdFeedingData, new StringContent(values_list.ToString(), Encoding.UTF8, "application/json"));
                    response_json.EnsureSuccessStatusCode();
                    var updateMsg = await response_json.Content.ReadAsStringAsync();
                    // The response field names are lowercase (responseCode), unlike
                    // Json_GeneralResponse used by the save handler.
                    var responseModel = JsonConvert.DeserializeObject<Get_FeedingResponse>(updateMsg);
                    #region Response of WS Analytics Event                    
                    Analytics.Client.Track(Settings.MobilePhone, "Response of WS", new Properties
                    {
                        {"ResponseCode", responseModel.responseCode},
                        {"Response Message", responseModel.responseMessage},
                        {"WebService", Constants.getClientdFeedingData},
                        {"Response Json", updateMsg},
                        {"Request Json", json_addString}
                    });
                    #endregion
                    // Only "102" fills the fields; any other code leaves them as they are and
                    // shows nothing to the user.
                    if (responseModel.responseCode.Equals("102"))
                    {
                        // Input and output are applied independently, so a blank value never
                        // clears a field. Types other than the four, matched case-sensitively, are
                        // ignored. If a type appears twice, the later item's non-blank values win.
                        foreach (var item in responseModel.list)
                        {
                            if (!string.IsNullOrWhiteSpace(item.type))
                            {
                                if (!string.IsNullOrWhiteSpace(item.inputValue))
                                {
                                    if (item.type.Equals("Oral"))
                                    {
                                        oralIPText.Text = item.inputValue;
                                    }
                                    if (item.type.Equals("Tube_Formula"))
                                    {
                                        tubeFormulaIPText.Text = item.inputValue;
                                    }
                                    if (item.type.Equals("Tube_Water"))
                                    {
                                        tubeWaterIPText.Text = item.inputValue;
                                    }
                                    if (item.type.Equals("Parenteral"))
                                    {
                                        parenteralIPText.Text = item.inputValue;
                                    }
                                }
                                if (!string.IsNullOrWhiteSpace(item.outputValue))
                                {
                                    if (item.type.Equals("Oral"))
                                    {
                                        oralOPText.Text = item.outputValue;
                                    }
                                    if (item.type.Equals("Tube_Formula"))
                                    {
                                        tubeFormulaOPText.Text = item.outputValue;
                                    }
                                    if (item.type.Equals("Tube_Water"))
                                    {
                                        tubeWaterOPText.Text = item.outputValue;
                                    }
                                    if (item.type.Equals("Parenteral"))
                                    {
                                        parenteralOPText.Text = item.outputValue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Load failures are only logged; the fields stay empty and no alert is shown.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", "Feeding_Records"},
                });
            }
            overlay.IsVisible = false;
        }
        /// <summary>
        /// Rebuilds the fields from rows saved locally by the offline branch of Add_FeedingData.
        /// </summary>
        async void Get_FeedingData_Offline()
        {
            overlay.IsVisible = true;
            try
            {
                // Fetches every stored row for this shift's appointment id and materializes them
                // into a list.
                var update = (await dbOffline.Get_Clients_FeedingRecords(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                // With no rows the fields are left empty.
                if (update != null && update.Count > 0)
                {
                    // Rows are applied in the order returned, and a later row's non-blank value
                    // overwrites an earlier one. For example, row one with Oral input "100" and
                    // output "50", then row two with Oral input "150" and a blank output, leaves
                    // input 150 and output 50.
                    foreach (var jsonString in update)
                    {
                        // JsonString holds a whole serialized Add_FeedingDataModel, so it is read
                        // back with the same class; only its list is used here.
                        var responseModel = JsonConvert.DeserializeObject<Add_FeedingDataModel>(jsonString.JsonString);
                        foreach (var item in responseModel.list)
                        {
                            // Same field-mapping rules as the online loader: a blank type skips
                            // the item and blank values do not overwrite.
                            if (!string.IsNullOrWhiteSpace(item.type))
                            {
                                if (!string.IsNullOrWhiteSpace(item.inputValue))
                                {
                                    if (item.type.Equals("Oral"))
                                    {
                                        oralIPText.Text = item.inputValue;
                                    }
                                    if (item.type.Equals("Tube_Formula"))
                                    {
                                        tubeFormulaIPText.Text = item.inputValue;
                                    }
                                    if (item.type.Equals("Tube_Water"))
                                    {
                                        tubeWaterIPText.Text = item.inputValue;
                                    }
                                    if (item.type.Equals("Parenteral"))
                                    {
                                        parenteralIPText.Text = item.inputValue;
                                    }
                                }
                                if (!string.IsNullOrWhiteSpace(item.outputValue))
                                {
                                    if (item.type.Equals("Oral"))
                                    {
                                        oralOPText.Text = item.outputValue;
                                    }
                                    if (item.type.Equals("Tube_Formula"))
                                    {
                                        tubeFormulaOPText.Text = item.outputValue;
                                    }
                                    if (item.type.Equals("Tube_Water"))
                                    {
                                        tubeWaterOPText.Text = item.outputValue;
                                    }
                                    if (item.type.Equals("Parenteral"))
                                    {
                                        parenteralOPText.Text = item.outputValue;
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors such as unreadable stored JSON are only logged; fields already filled by
                // earlier rows keep their values.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", "Feeding_Records"},
                });
            }
            // Hidden after both the success path and the catch.
            overlay.IsVisible = false;
        }

        #region model structure
        /// <summary>
        /// Request body for the save endpoint and the format of the JSON stored offline. Newtonsoft
        /// writes the property names as they are, so the lowercase names are the JSON keys.
        /// </summary>
        public class Add_FeedingDataModel
        {
            public string loginUUID { get; set; }
            public string appointmentId { get; set; }
            /// <summary>
            /// Holds only the types that had at least one value when the record was saved.
            /// </summary>
            public Add_FeedingTypeModel[] list { get; set; }
            /// <summary>
            /// Session token sent with the request; the logging copy leaves it out, but offline
            /// rows keep it.
            /// </summary>
            public string jwtToken { get; set; }
        }
        /// <summary>
        /// One feeding type with its input and output kept as raw entry text, never parsed as
        /// numbers.
        /// </summary>
        public class Add_FeedingTypeModel
        {
            /// <summary>
            /// Expected to be one of Oral, Tube_Formula, Tube_Water or Parenteral, which the
            /// loaders compare case-sensitively.
            /// </summary>
            public string type { get; set; }
            public string inputValue { get; set; }
            public string outputValue { get; set; }
        }
        /// <summary>
        /// Shape of the load endpoint's reply; its list reuses Add_FeedingTypeModel so items map
        /// straight onto the entry fields.
        /// </summary>
        public class Get_FeedingResponse
        {
            /// <summary>
            /// Compared with "102" to decide whether the list is applied.
            /// </summary>
            public string responseCode { get; set; }
            public string responseMessage { get; set; }
            public Add_FeedingTypeModel[] list { get; set; }
        }
        #endregion
    }
}
