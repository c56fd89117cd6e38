/*
 * Shows and records a client's bowel-movement entry (date, notes, stool type, how many times, and
 * abdominal pain) for one appointment in the selected shift. When the page opens with a client
 * index, it loads any existing entry, either from the web service when there is internet access or
 * from rows saved on the device. The radio-button handlers keep the current choices in three
 * string fields, and the save button sends them through SaveInfo. SaveInfo posts them online, or
 * stores them as a JSON row keyed by appointment id when offline. The offline loader reads those
 * same rows back.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Client_BowelMovement : ContentPage
    {
        #region variable

        /// <summary>
        /// Position in Shift_Summaries.shiftDetails_List of the shift being edited; every load and
        /// save reads its uuid and appointmentId from that entry, so an index outside the list
        /// throws inside those methods' try blocks.
        /// </summary>
        private int indexValue;
        /// <summary>
        /// The current stool-type choice, taken from the clicked radio button's text or from a
        /// loaded record, and sent as typeConsistency; it stays empty until one of those sets it.
        /// </summary>
        string strConstipation = "";
        /// <summary>
        /// The current "number of times" choice, sent as observedNumbers; empty until chosen or
        /// loaded.
        /// </summary>
        string strNumberOfTimes = "";
        /// <summary>
        /// The current abdominal-pain Yes/No choice, sent as abdominalPain; empty until chosen or
        /// loaded.
        /// </summary>
        string strAbdominalYesNo = "";
        /// <summary>
        /// Local database manager used to read and write bowel-movement rows when there is no
        /// internet access.
        /// </summary>
        DBConnection dbOffline;
        #endregion
        #region constructor

        /// <summary>
        /// Builds the page without a client index, so indexValue stays 0 and no existing entry is
        /// loaded.
        /// </summary>
        public Client_BowelMovement()
        {
            InitializeComponent();
            dbOffline = DBConnection.DefaultManager;
        }

        /// <summary>
        /// Builds the page for the shift at clientIndex and starts loading its saved entry.
        /// </summary>
        public Client_BowelMovement(int clientIndex)
        {
            InitializeComponent();
            dbOffline = DBConnection.DefaultManager;

            indexValue = clientIndex;
            // The online or offline source is chosen once, at construction; neither loader is
            // awaited, so the constructor returns before the fields are filled.
            if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
            {
                Get_BowelsData();
            }
            else
            {
                Get_BowelsData_Offline();
            }
        }
        #endregion

        #region Get Bowels data

        /// <summary>
        /// Fills the form from the JSON rows stored on the device for this appointment, then hides
        /// the loading overlay whether it succeeds or throws.
        /// </summary>
        private async void Get_BowelsData_Offline()
        {
            try
            {
                // Rows are looked up by appointment id, the same key SaveInfo writes in its
                // offline branch.
                var localData = await dbOffline.Get_Clients_BowelsRecords(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                var jsonData = localData.ToList();

                if (jsonData != null && jsonData.Count > 0)
                {
                    // Each stored row is applied in turn, so a later row overwrites fields set by
                    // an earlier one; a field left blank in a later row keeps the earlier value.
                    foreach (var item in jsonData)
                    {
                        // The JSON is the object built in SaveInfo, so its notes, startDate,
                        // typeConsistency, observedNumbers and abdominalPain keys map onto the
                        // model's properties of the same names.
                        var local = JsonConvert.DeserializeObject<Add_BowelDataModel>(item.JsonString);

                        if (!string.IsNullOrWhiteSpace(local.notes))
                        {
                            edtrBowel.Text = local.notes;
                        }
                        if (!string.IsNullOrWhiteSpace(local.startDate))
                        {
                            // startDate is written by SaveInfo as "MM-dd-yyyy" and parsed here
                            // with that exact format in the same culture, so a day-first culture
                            // cannot swap day and month.
                            DateTime date = DateTime.ParseExact(local.startDate, "MM-dd-yyyy", CultureInfo.CurrentCulture);
                            dtBowel.Date = date;
                        }
                        if (!string.IsNullOrWhiteSpace(local.typeConsistency))
                        {
                            // The field is set before the label comparison, so a stored value that
                            // matches none of the labels still selects no button but is resent
                            // unchanged by the next save.
                            strConstipation = local.typeConsistency;

                            if (local.typeConsistency.Equals(AppResources.lblConstipation))
                            {
                                radioConstipation.IsChecked = true;
                            }
                            else if (local.typeConsistency.Equals(AppResources.lblMildConstipation))
                            {
                                radioMildConstipation.IsChecked = true;
                            }
                            else if (local.typeConsistency.Equals(AppResources.lblConstipationNormal))
                            {
                                radioConstipationNormal.IsChecked = true;
                            }
                            else if (local.typeConsistency.Equals(AppResources.lblConstipationType4Normal))
                            {
                                radioConstipationType4Normall.IsChecked = true;
                            }
                            else if (local.typeConsistency.Equals(AppResources.lblType5LackingFibre))
                            {
                                radioType5LackingFibre.IsChecked = true;
                            }
                            else if (local.typeConsistency.Equals(AppResources.lblType6MildDiarrhea))
                            {
                                radioType6MildDiarrhea.IsChecked = true;
                            }
                            else if (local.typeConsistency.Equals(AppResources.lblType7SevereDiarrhea))
                            {
                                radioType7SevereDiarrhea.IsChecked = true;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(local.observedNumbers))
                        {
                            strNumberOfTimes = local.observedNumbers;

                            // The stored text is compared with the AppResources labels, so a
                            // button is selected only when the saved text equals one of those
                            // labels exactly.
                            if (local.observedNumbers.Equals(AppResources.lbl1_2Times))
                            {
                                radioTimes1.IsChecked = true;
                            }
                            if (local.observedNumbers.Equals(AppResources.lbl3_4Times))
                            {
                                radioTimes2.IsChecked = true;
                            }
                            if (local.observedNumbers.Equals(AppResources.lbl5Times))
                            {
                                radipTimes3.IsChecked = true;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(local.abdominalPain))
                        {
                            strAbdominalYesNo = local.abdominalPain;

                            if (local.abdominalPain.Equals(AppResources.btn_Yes))
                            {
                                radioYes.IsChecked = true;
                            }
                            if (local.abdominalPain.Equals(AppResources.btn_No))
                            {
                                radioNo.IsChecked = true;
                            }
                        }
                    }
                }

                // Hides the overlay after all rows are applied, including when no rows exist.
                overlay_loading.IsVisible = false;
            }
            catch (Exception)
            {
                overlay_loading.IsVisible = false;
            }

        }

        /// <summary>
        /// Asks the web service for the saved bowel-movement entries of this client and
        /// appointment, and fills the form from the first entry in the returned list.
        /// </summary>
        private async Task Get_BowelsData()
        {
            try
            {
                overlay_loading.IsVisible = true;
                using (var httpClient = new HttpClient())
                {
                    // The request body identifies the employee, the client and the appointment;
                    // the same three keys open the body that SaveInfo sends.
                    JObject data = new JObject();
                    data.Add("CreatedBy", Settings.EmployeUUID);
                    data.Add("careClientUUID", Shift_Summaries.shiftDetails_List[indexValue].uuid);
                    data.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                    JsonConvert.SerializeObject(data);

                    var reqJSON = JsonConvert.SerializeObject(data);

                    // The JObject's own ToString is what is posted; reqJSON is only passed to the
                    // analytics calls.
                    var request = await httpClient.PostAsync(Constants.baseUrl + Constants.getAllBowelMovements, new StringContent(data.ToString(), Encoding.UTF8, "application/json"));

                    // Logs the call with its status code; after a successful read, the call is
                    // logged again with the response body.
                    Segment_Analytics.Segment_Webservice(Constants.getAllBowelMovements, "", request.StatusCode.ToString() ?? "", reqJSON);

                    // A failed status skips all form filling and only hides the overlay in the
                    // else branch below.
                    if (request.IsSuccessStatusCode)
                    {
                        request.EnsureSuccessStatusCode();

                        var users = await request.Content.ReadAsStringAsync();
                        var Jsondata = JsonConvert.DeserializeObject<JsonResponse_BowelMovement>(users);

                        Segment_Analytics.Segment_Webservice(Constants.getAllBowelMovements, "", users, reqJSON);
                        overlay_loading.IsVisible = false;

                        // Only list[0] is read; an empty list makes that index throw, which lands
                        // in the catch below and leaves the form empty.
                        if (Jsondata.list != null)
                        {
                            if (!string.IsNullOrWhiteSpace(Jsondata.list[0].BowelDate))
                            {
                                // The parse, format and parse round trip keeps only the date part.
                                // Both parses use the invariant culture, as in the offline path.
                                DateTime bowelDate = DateTime.Parse(Jsondata.list[0].BowelDate, CultureInfo.InvariantCulture);
                                // For example, a BowelDate carrying an afternoon time comes out as
                                // the same day at midnight, which is the form the date picker
                                // shows.
                                var dateOnly = bowelDate.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                                DateTime date = DateTime.ParseExact(dateOnly, "MM-dd-yyyy", CultureInfo.InvariantCulture);
                                dtBowel.Date = date;
                            }
                            if (!string.IsNullOrWhiteSpace(Jsondata.list[0].Notes))
                            {
                                edtrBowel.Text = Jsondata.list[0].Notes;
                            }
                            if (!string.IsNullOrWhiteSpace(Jsondata.list[0].TypeConsistency))
                            {
                                // As in the offline path, the raw value is kept in the field even
                                // when it matches no radio label.
                                strConstipation = Jsondata.list[0].TypeConsistency;

                                if (Jsondata.list[0].TypeConsistency.Equals(AppResources.lblConstipation))
                                {
                                    radioConstipation.IsChecked = true;
                                }
                                else if (Jsondata.list[0].TypeConsistency.Equals(AppResources.lblMildConstipation))
                                {
                                    radioMildConstipation.IsChecked = true;
                                }
                                else if (Jsondata.list[0].TypeConsistency.Equals(AppResources.lblConstipationNormal))
                                {
                                    radioConstipationNormal.IsChecked = true;
                                }
                                else if (Jsondata.list[0].TypeConsistency.Equals(AppResources.lblConstipationType4Normal))
                                {
                                    radioConstipationType4Normall.IsChecked = true;
                                }
                                else if (Jsondata.list[0].TypeConsistency.Equals(AppResources.lblType5LackingFibre))
                                {
                                    radioType5LackingFibre.IsChecked = true;
                                }
                                else if (Jsondata.list[0].TypeConsistency.Equals(AppResources.lblType6MildDiarrhea))
                                {
                                    radioType6MildDiarrhea.IsChecked = true;
                                }
                                else if (Jsondata.list[0].TypeConsistency.Equals(AppResources.lblType7SevereDiarrhea))
                                {
                                    radioType7SevereDiarrhea.IsChecked = true;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(Jsondata.list[0].ObservedNumbers))
                            {
                                strNumberOfTimes = Jsondata.list[0].ObservedNumbers;

                                if (Jsondata.list[0].ObservedNumbers.Equals(AppResources.lbl1_2Times))
                                {
                                    radioTimes1.IsChecked = true;
                                }
                                if (Jsondata.list[0].ObservedNumbers.Equals(AppResources.lbl3_4Times))
                                {
                                    radioTimes2.IsChecked = true;
                                }
                                if (Jsondata.list[0].ObservedNumbers.Equals(AppResources.lbl5Times))
                                {
                                    radipTimes3.IsChecked = true;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(Jsondata.list[0].AbdominalPain))
                            {
                                strAbdominalYesNo = Jsondata.list[0].AbdominalPain;

                                if (Jsondata.list[0].AbdominalPain.Equals(AppResources.btn_Yes))
                                {
                                    radioYes.IsChecked = true;
                                }
                                if (Jsondata.list[0].AbdominalPain.Equals(AppResources.btn_No))
                                {
                                    radioNo.IsChecked = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-success response leaves the form at its defaults.
                        overlay_loading.IsVisible = false;
                    }
                }
            }

            catch (Exception ex)
            {
                // Any failure, including a null or empty list, hides the overlay and sends the
                // stack trace, message and endpoint name to Segment under the employee's phone
                // number.
                overlay_loading.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception WS ", Constants.getAllBowelMovements }, { "Exception Class ", "Client_BowelMovement/SaveInfo" } });
            }
        }
        #endregion

        #region Saving Information

        /// <summary>
        /// Saving bowel movement data
        /// </summary>
        public async Task SaveInfo()
        {
            // Builds one JSON object from the form and either posts it to the add endpoint or,
            // without internet access, stores it locally for this appointment. After either path
            // succeeds, it shows a success alert and leaves the page.
            try
            {
                overlay_loading.IsVisible = true;
                using (var httpClient = new HttpClient())
                {
                    JObject data = new JObject();
                    data.Add("CreatedBy", Settings.EmployeUUID);
                    data.Add("careClientUUID", Shift_Summaries.shiftDetails_List[indexValue].uuid);
                    data.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                    // Notes are added only when not blank; Button_Clicked already blocks saving
                    // with blank notes.
                    if (!string.IsNullOrWhiteSpace(edtrBowel.Text))
                    {
                        data.Add("notes", edtrBowel.Text);
                    }
                    // Formatted as month-day-year with dashes, so the 7th of March becomes
                    // "03-07-" followed by the four-digit year; the offline loader parses exactly
                    // this pattern.
                    data.Add("startDate", dtBowel.Date.ToString("MM-dd-yyyy"));
                    // Unselected choices are sent as empty strings, not left out.
                    data.Add("typeConsistency", strConstipation);
                    data.Add("observedNumbers", strNumberOfTimes);
                    data.Add("abdominalPain", strAbdominalYesNo);

                    // Serialized before the connectivity check so that the offline branch can
                    // store the same body the online branch would post.
                    var local = JsonConvert.SerializeObject(data);
                    if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                    {

                        var reqJSON = JsonConvert.SerializeObject(data);

                        var request = await httpClient.PostAsync(Constants.baseUrl + Constants.addBowelMovements, new StringContent(data.ToString(), Encoding.UTF8, "application/json"));

                        // A non-success status throws here, so the request goes to the catch
                        // block, which hides the overlay and logs the error.
                        request.EnsureSuccessStatusCode();

                        var users = await request.Content.ReadAsStringAsync();

                        // The parsed response is not read further; only the raw body is passed on
                        // to analytics.
                        var Jsondata = JsonConvert.DeserializeObject<JsonResponse_GetCLOQuestions>(users);

                        Segment_Analytics.Segment_Webservice(Constants.addBowelMovements, "", users, reqJSON);

                        overlay_loading.IsVisible = false;
                        if (request.IsSuccessStatusCode)
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_vitalswellness_saveSuccess, AppResources.alert_ok);

                            // Removes this page from the navigation stack, returning to the page
                            // that pushed it.
                            await Navigation.PopAsync();
                        }
                        else
                        {

                            await DisplayAlert(AppResources.alert_message, AppResources.Alert_DataNotSaved, AppResources.alert_ok);
                        }
                    }
                    else
                    {
                        // One row per save: it is keyed by appointment id and holds the full JSON
                        // body, which Get_BowelsData_Offline later replays in row order.
                        BowelMovement_Table bowels_clientTable = new BowelMovement_Table()
                        {
                            AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                            JsonString = local
                        };
                        await dbOffline.Add_Clients_BowelsRecords(bowels_clientTable);

                        await DisplayAlert(AppResources.alert_message, AppResources.alert_vitalswellness_saveSuccess, AppResources.alert_ok);

                        await Navigation.PopAsync();
                    }

                    // Hides the overlay on paths that reach the end of the using block.
                    overlay_loading.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Errors from the request, status check, database or navigation are caught here,
                // so a failed save leaves the user on the page with the overlay hidden.
                overlay_loading.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception WS ", Constants.addBowelMovements }, { "Exception Class ", "Client_BowelMovement/SaveInfo" } });
            }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Bowel movement record as stored offline
        /// </summary>
        public class Add_BowelDataModel
        {
            /// <summary>
            /// Shape used to read back the offline JSON; of its properties, only notes, startDate,
            /// typeConsistency, observedNumbers and abdominalPain are read by the offline loader.
            /// </summary>
            public string loginUUID { get; set; }
            public string appointmentId { get; set; }
            public string jwtToken { get; set; }
            public string bowelDate { get; set; }
            public string bowelNotes { get; set; }
            public string notes { get; set; }
            public string startDate { get; set; }
            public string careClientUUID { get; set; }
            public string typeConsistency { get; set; }
            public string observedNumbers { get; set; }
            public string abdominalPain { get; set; }
        }

        /// <summary>
        /// Button click call WS for saving data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Clicked(object sender, EventArgs e)
        {
            // Notes are required before saving: blank or whitespace notes focus the editor and
            // show a red placeholder instead of saving.
            try
            {
                if (string.IsNullOrWhiteSpace(edtrBowel.Text))
                {
                    edtrBowel.Focus();

                    // The warning is put in the placeholder, which shows only while the editor is
                    // empty; a later valid save resets the color but not this text.
                    edtrBowel.Placeholder = "Can't be null";
                    edtrBowel.PlaceholderColor = Color.Red;
                }
                else
                {
                    edtrBowel.PlaceholderColor = Color.Default;
                    // SaveInfo is started without awaiting, so this handler returns at once;
                    // SaveInfo's own try/catch handles its failures.
                    SaveInfo();
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Selected or unselected constipation type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioConstipation_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The sender is cast to the InputKit RadioButton, so a handler wired to any other
                // control throws here and is logged in the catch.
                var radiobtn = (Plugin.InputKit.Shared.Controls.RadioButton)sender;

                // The button's displayed text is the stored value, which the loaders later compare
                // with the AppResources labels.
                strConstipation = radiobtn.Text;

            }
            catch (Exception ex)
            {
                overlay_loading.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception WS ", Constants.addBowelMovements }, { "Exception Class ", "Client_BowelMovement/radioConstipation_Clicked" } });
            }
        }

        /// <summary>
        /// when user selected no of times
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioNoOfTimes_Clicked(object sender, EventArgs e)
        {
            try
            {
                var radiobtn = (Plugin.InputKit.Shared.Controls.RadioButton)sender;

                // Stores the clicked button's text as the value sent in observedNumbers.
                strNumberOfTimes = radiobtn.Text;
            }
            catch (Exception ex)
            {
                overlay_loading.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Client_BowelMovement/radioNoOfTimes_Clicked" } });
            }
        }

        /// <summary>
        /// when user selected Yes/No
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioAbdominalPain_Clicked(object sender, EventArgs e)
        {
            try
            {
                var radiobtn = (Plugin.InputKit.Shared.Controls.RadioButton)sender;

                // Stores the clicked button's text, which is compared with the Yes and No labels
                // when the entry is loaded again.
                strAbdominalYesNo = radiobtn.Text;
            }
            catch (Exception ex)
            {
                overlay_loading.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Client_BowelMovement/radioAbdominalPain_Clicked" } });
            }
        }
        #endregion
    }
}
