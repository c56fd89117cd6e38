/*
 * Shows a symptom-screening question for a shift and records the answer before moving on to the
 * next step of the shift. The three constructors each pick a mode, stored in strUserType. "Normal"
 * asks a yes/no question about one client read from Shift_Summaries.shiftDetails_List at
 * indexValue. "Facility" builds a checkbox row per facility client, loaded from a web service when
 * online or from the local database otherwise, so several clients can be marked. "Independ" keeps
 * an appointment and client id to hand forward. SaveClicked then routes by mode, with Facility
 * saving any ticked clients through SaveFacilityClients before continuing to OtherComments.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection.CareClientShifts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Syncfusion.XForms.Chat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoronaVirus_Symptoms : ContentPage
    {
        /// <summary>
        /// Client UUIDs currently ticked in facility mode. CheckBox_CheckedChanged adds and removes
        /// entries, and SaveFacilityClients sends the list as careClientUUIDList.
        /// </summary>
        List<AddCoronaList> selectedClientsList = new List<AddCoronaList>();
        /// <summary>
        /// Static, so it is shared by every instance of this page. GetOfflineClientList clears it
        /// and refills it with one ShiftDetailsModel per local client; GetClientList clears it on a
        /// "102" response.
        /// </summary>
        public static List<ShiftDetailsModel> shiftDetails_List = new List<ShiftDetailsModel>();
        /// <summary>
        /// Appointment handed in by the third constructor and passed unchanged to
        /// Shift_MilesExpenses on save.
        /// </summary>
        Models.ResponseJSON.CareClientAppointment shift = new Models.ResponseJSON.CareClientAppointment();

        DBConnection dbOffline;

        /// <summary>
        /// Mode selector that SaveClicked compares by exact string against "Normal", "Independ" and
        /// "Facility". Any other value makes Save do nothing.
        /// </summary>
        string strUserType = "";
        string clientId = "";
        /// <summary>
        /// Stays empty until a Yes/No button or a ticked checkbox sets it. Normal mode will not
        /// continue while it is blank or whitespace.
        /// </summary>
        string strAnswer = "";
        string facShiftId = "";
        /// <summary>
        /// Position of the current shift in Shift_Summaries.shiftDetails_List. It is used to read
        /// the client name, caregiver UUID and appointment id, and is passed on to OtherComments.
        /// </summary>
        int indexValue;

        /// <summary>
        /// One recognizer shared by every client label, so a tap on any name runs LblNameTaped.
        /// Only the facility constructor subscribes its Tapped handler.
        /// </summary>
        TapGestureRecognizer tap = new TapGestureRecognizer();

        /// <summary>
        /// Normal mode. indexValue must be a valid index into Shift_Summaries.shiftDetails_List, or
        /// reading the client name for the question throws.
        /// </summary>
        public CoronaVirus_Symptoms(int indexValue)
        {
            strUserType = "Normal";
            this.indexValue = indexValue;
            // InitializeComponent must run before the named XAML elements such as
            // viewFacilityClients and lblQuestion are used, because they are null until it creates
            // them.
            InitializeComponent();
            viewFacilityClients.IsVisible = false;
            view_normal_shift.IsVisible = true;
            dbOffline = DBConnection.DefaultManager;
            lblQuestion.Text = "Is " + Shift_Summaries.shiftDetails_List[indexValue].careClientName + " suffering from fever, cough, shortness of breath, or sore throat?";
         }
        /// <summary>
        /// Facility mode. It shows the client checklist instead of the yes/no pair and loads the
        /// clients belonging to facShiftId.
        /// </summary>
        public CoronaVirus_Symptoms(string facShiftId, int indexValue)
        {
            strUserType = "Facility";
            this.facShiftId = facShiftId;
            this.indexValue = indexValue;
            InitializeComponent();

            viewFacilityClients.IsVisible = true;
            view_normal_shift.IsVisible = false;
            // Subscribed once here. The same recognizer is then attached to every label the list
            // loaders create.
            tap.Tapped += LblNameTaped;

            // dbOffline must be assigned before the offline branch below, because
            // GetOfflineClientList queries it.
            dbOffline = DBConnection.DefaultManager;
            lblQuestion1.Text = "Select the client suffering from fever, cough, shortness of breath, or sore throat?";

            // Only reported Internet access counts as online. Every other access state falls back
            // to the local database.
            if (Xamarin.Essentials.Connectivity.NetworkAccess.Equals(Xamarin.Essentials.NetworkAccess.Internet))
            {
                // Not awaited, so the constructor returns while the list loads, and the overlay
                // covers the page until loading ends.
                GetClientList();
            }
            else
            {
                GetOfflineClientList();
            }
        }
        /// <summary>
        /// Independ mode. It keeps the appointment and client id so SaveClicked can hand them to
        /// Shift_MilesExpenses.
        /// </summary>
        public CoronaVirus_Symptoms(Models.ResponseJSON.CareClientAppointment shift, string clientId)
        {
            strUserType = "Independ";
            this.shift = shift;
            this.clientId = clientId;
            InitializeComponent();

            // Not awaited, like the facility constructor's load, so the page appears while the
            // request runs.
            GetClientList();

            dbOffline = DBConnection.DefaultManager;
        }

        /// <summary>
        /// The tapped label's parent is the horizontal row built by the list loaders, and its first
        /// child is the checkbox, so flipping IsChecked here raises CheckedChanged. Selection
        /// bookkeeping therefore happens in CheckBox_CheckedChanged rather than in this handler. A
        /// sender of any other shape fails the casts and the exception is swallowed.
        /// </summary>
        private void LblNameTaped(object sender, EventArgs e)
        {
            try
            {
                CheckBox b = (CheckBox)((StackLayout)((Label)sender).Parent).Children[0];
                AddCoronaList d = new AddCoronaList();

                if (b.IsChecked)
                {
                    b.IsChecked = false;
                    // The color is reset only when unchecking; CheckBox_CheckedChanged sets it to
                    // black when a box is checked.
                    b.Color = Color.Black;
                }
                else
                {
                    b.IsChecked = true;
                }
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Posts the facility shift id to the getAllFacilityClients service and logs the call to
        /// analytics. On response code "102" it rebuilds rootLayout with one checkbox-and-label row
        /// per client, sorted by start time.
        /// </summary>
        public async Task GetClientList()
        {
            try
            {
                this.overlay.IsVisible = true;

                // Cleared before the request, so rows from an earlier load never remain beside new
                // ones, even when the request fails.
                this.rootLayout.Children.Clear();

                using (var client = new HttpClient())
                {

                    var jsonMediaType = "application/json";
                    var req1 = new JObject();
                    req1.Add("facilityShiftId", this.facShiftId);
                    var requestJson = JsonConvert.SerializeObject(req1);
                    // The body sent is req1.ToString(); requestJson is the compact serialization,
                    // used only for the analytics log.
                    HttpResponseMessage request1 = await client.PostAsync(Constants.baseUrl + Constants.getAllFacilityClients, new StringContent(req1.ToString(), Encoding.UTF8, jsonMediaType));
                    // A non-success HTTP status throws here, which skips building the list and
                    // lands in the catch that hides the overlay.
                    request1.EnsureSuccessStatusCode();


                    var responseJson = await request1.Content.ReadAsStringAsync();
                    var responseData = JsonConvert.DeserializeObject<JsonResponse_ClientModel>(responseJson);

                    // Track user event
                    Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Response of WS " + Constants.getAllFacilityClients, new Segment.Model.Properties()
                    .Add("User Email", Garsania.LocalDB.Settings.Email)
                    .Add("Response Message", responseData.ResponseMessage)
                    .Add("Response Code", responseData.ResponseCode)
                    .Add("Response Json", responseJson)
                    .Add("TotalClients", responseData.list.Length)
                    .Add("Request Json", requestJson));


                    // Only response code "102" builds rows; any other code leaves rootLayout empty
                    // and just hides the overlay.
                    if (responseData.ResponseCode.Equals("102"))
                    {
                        shiftDetails_List.Clear();
                        // Sorted before the rows are built, so clients starting at 07:30, 08:15
                        // and 09:00 appear in that order whatever order the service returned.
                        responseData.list = responseData.list.OrderBy(o => o.startTime).ToList().ToArray();

                        foreach (ShiftDetailsModel ob in responseData.list)
                        {
                            var layout = new StackLayout { Orientation = StackOrientation.Horizontal };
                            // StyleId carries the client UUID, which CheckBox_CheckedChanged
                            // copies into selectedClientsList.
                            var chkbox = new CheckBox
                            {
                                VerticalOptions = LayoutOptions.Center,
                                Visual = VisualMarker.Material,
                                StyleId = ob.uuid,
                            };

                            layout.Children.Add(chkbox);

                            // The label carries the same UUID and sits second in the row, after
                            // the checkbox that LblNameTaped finds at index 0.
                            var labelName = new Label()
                            {
                                Text = ob.careClientName,
                                TextColor = Color.Black,
                                FontSize = 18,
                                VerticalOptions = LayoutOptions.Center,
                                StyleId = ob.uuid,
                            };
                            layout.Children.Add(labelName);
                            // Hooked after the box is created unchecked, so building the row does
                            // not fire the handler.
                            chkbox.CheckedChanged += CheckBox_CheckedChanged;
                            labelName.GestureRecognizers.Add(tap);
                            rootLayout.Children.Add(layout);
                        }

                    }
                }

                
                // Reached only when nothing threw; on the failure path the catch hides the overlay
                // instead.
                this.overlay.IsVisible = false;
            }
            catch (Exception ex)
            {
                this.overlay.IsVisible = false;
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "HomeCare_ClientList")
                    .Add("Line No", "496"));
            }
        }        /// <summary>
                 /// GetOfflineClientList data from local database
                 /// </summary>
                 /// <returns></returns>
        public async Task GetOfflineClientList()
        {
            try
            {
                // Builds the same checkbox rows as GetClientList, but from local rows, and also
                // maps each client into the static shiftDetails_List.
                overlay.IsVisible = true;
                //Get clients from LocalDB using facility shift id
                List<AppointmentInfo_Fac_Clients> list = (await dbOffline.GetClientsList(facShiftId)).ToList();
                // An empty local result leaves both the rows and shiftDetails_List untouched, and
                // the overlay is still hidden at the end.
                if (list.Count > 0)
                {
                    CoronaVirus_Symptoms.shiftDetails_List.Clear();
                    // Sorted once before the loop, so the rows on screen and the shiftDetails_List
                    // entries share the same start-time order.
                    list = list.OrderBy(o => o.StartTime).ToList();
                    
                    foreach (var str in list)
                    {
                        var layout = new StackLayout { Orientation = StackOrientation.Horizontal };
                        var chkbox = new CheckBox
                        {
                            VerticalOptions = LayoutOptions.Center,
                            Visual = VisualMarker.Material,
                            StyleId = str.Uuid,
                        };
                        layout.Children.Add(chkbox);
                        var labelName = new Label()
                        {
                            Text = str.CareClientName,
                            TextColor = Color.Black,
                            FontSize = 18,
                            VerticalOptions = LayoutOptions.Center,
                            StyleId = str.Uuid,
                        };
                        layout.Children.Add(labelName);
                        chkbox.CheckedChanged += CheckBox_CheckedChanged;
                        labelName.GestureRecognizers.Add(tap);
                        rootLayout.Children.Add(layout);

                        List<SelectedTask> selTasks = (await dbOffline.GetSelectedTasks(str.AppointmentId)).ToList();

                        //Map client data to ShiftDetailsModel
                        ShiftDetailsModel shift_Om = new ShiftDetailsModel();
                        {
                            // isClockedIn is set to false for every offline entry. The other
                            // fields are copied from the matching local columns.
                            shift_Om.isClockedIn = false;
                            shift_Om.loginUUID = str.LoginUUID;
                            shift_Om.uuid = str.Uuid;
                            shift_Om.clientLocation = str.ClientLocation;
                            shift_Om.address = str.Address;
                            shift_Om.agencyContactNo = str.AgencyContactNo;
                            shift_Om.appointmentId = str.AppointmentId;
                            shift_Om.latitude = str.Latitude;
                            shift_Om.longitude = str.Longitude;
                            shift_Om.caregiverUUID = str.CaregiverUUID;

                            shift_Om.caregiverName = str.CaregiverName;
                            shift_Om.caregiverImageUrl = str.CaregiverImageUrl;
                            shift_Om.careClientName = str.CareClientName;
                            shift_Om.startTime = str.StartTime;
                            shift_Om.fromDate = str.FromDate;
                            shift_Om.toDate = str.ToDate;
                            shift_Om.imgUrl = str.ImgUrl;
                            shift_Om.endTime = str.EndTime;

                            // Taken from the page rather than from the row, so every entry carries
                            // the shift id that was queried.
                            shift_Om.facilityShiftId = facShiftId;
                            //Shift Task
                            shift_Om.totalTask = str.TotalTask;
                            shift_Om.completeTask = str.CompleteTask;
                            shift_Om.isAttend = str.IsAttend;
                            // The local AbsentReasons column fills isAttendReason.
                            shift_Om.isAttendReason = str.AbsentReasons;
                            shift_Om.isVitalReceive = str.IsVitalRecieve;
                            shift_Om.isTaskTimeRecord = str.IsTaskTimeRecord;
                            // Added inside the loop, so shiftDetails_List ends with one entry per
                            // local client in start-time order.
                            CoronaVirus_Symptoms.shiftDetails_List.Add(shift_Om);
                        };
                    }

                }

            }
            catch (Exception ex)
            {
                // Rows and entries added before the failure remain on screen and in the list.
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "HomeCare_ClientList"));

            }

            // Placed outside the try, so the overlay is hidden on both the success and failure
            // paths.
            overlay.IsVisible = false;
        }
        /// <summary>
        /// Keeps selectedClientsList in step with the ticked boxes. Ticking appends an entry with
        /// the box's UUID and sets strAnswer to "Yes"; unticking removes the first entry with that
        /// UUID.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                CheckBox checkB = (CheckBox)sender;
                AddCoronaList ob = new AddCoronaList();
                if (checkB.IsChecked)
                {
                    {
                        ob.careClientUUID = checkB.StyleId;
                    };
                    // Check, uncheck, check on one box leaves a single entry, because the uncheck
                    // removed the first one.
                    selectedClientsList.Add(ob);
                    // strAnswer is not reset when every box is cleared again.
                    strAnswer = "Yes";
                    checkB.Color = Color.Black;
                }
                else
                {
                    // Entries are only ever added with StyleId set, so careClientUUID is non-null
                    // for every item this compares.
                    List<AddCoronaList> list = selectedClientsList.Where(arg => arg.careClientUUID.Equals(checkB.StyleId)).ToList();
                    if (list.Count > 0)
                        selectedClientsList.Remove(list[0]);
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "CoronaVirus_Symptoms/CheckBox_CheckedChanged"));
            }
        }

        

        /// <summary>
        /// Highlights the Yes button, records the answer in strAnswer for SaveClicked, and persists
        /// it in Settings.CoronaSymptoms, which outlives this page.
        /// </summary>
        private void ButtonYes_Clicked(object sender, EventArgs e)
        {
            try
            {
                btnYes.BackgroundColor = Color.FromHex("#468705");
                btnNo.BackgroundColor = Color.FromHex("#FFE7F4");
                btnYes.TextColor = Color.White;
                strAnswer = "Yes";
                Garsania.LocalDB.Settings.CoronaSymptoms = "Yes";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("User Email", Garsania.LocalDB.Settings.Email)
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Function", "CoronaVirus_Symptoms/ButtonYes_Clicked"));
            }
        }
        /// <summary>
        /// Highlights the No button and stores "No" in both strAnswer and Settings.CoronaSymptoms.
        /// </summary>
        private void ButtonNo_Clicked(object sender, EventArgs e)
        {
            try
            {
                btnYes.BackgroundColor = Color.FromHex("#def7c5");
                btnNo.BackgroundColor = Color.Red;
                btnNo.TextColor = Color.White;
                strAnswer = "No";

                Garsania.LocalDB.Settings.CoronaSymptoms = "No";
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("User Email", Garsania.LocalDB.Settings.Email)
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Function", "CoronaVirus_Symptoms/ButtonNo_Clicked"));
            }
        }

        /// <summary>
        /// Routes by mode. The navigation and alert calls are not awaited, so the handler returns
        /// as soon as they start.
        /// </summary>
        private void SaveClicked(object sender, EventArgs e)
        {
            try
            {
                if (strUserType.Equals("Normal"))
                {
                    // Only Normal mode checks strAnswer; a blank answer shows an alert and the
                    // page stays open.
                    if (string.IsNullOrWhiteSpace(strAnswer))
                    {
                        DisplayAlert(AppResources.alert_alert, AppResources.alertRespondCorona, AppResources.alert_ok);
                    }
                    else
                    {
                        Navigation.PushAsync(new OtherComments(indexValue));
                    }
                }
                else if (strUserType.Equals("Independ"))
                {
                    Navigation.PushAsync(new Shift_MilesExpenses(shift, clientId));
                }
                else if (strUserType.Equals("Facility"))
                {
                    // With no client ticked, nothing is saved and the flow goes straight to
                    // OtherComments. With one or more ticked, SaveFacilityClients does both the
                    // save and the navigation.
                    if (selectedClientsList.Count > 0)
                        SaveFacilityClients();
                    else
                    {
                        Navigation.PushAsync(new OtherComments(facShiftId, indexValue));
                    }
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "CoronaVirus_Symptoms/SaveClicked"));
            }
        }

        /// <summary>
        /// async void, so SaveClicked cannot await it, and its failures end in its own catch.
        /// Online, it posts the ticked UUIDs with the caregiver, shift id and session token;
        /// otherwise it writes a CoronaSymptomsInfo record to the local database. Either path shows
        /// a success alert and then pushes OtherComments.
        /// </summary>
        private async void SaveFacilityClients()
        {
            try
            {
                ReqJsonAddCoronaForFacility ob = new ReqJsonAddCoronaForFacility();
                ob.careClientUUIDList = selectedClientsList;
                // Same Internet-only test as the facility constructor, so limited connectivity
                // takes the local-save path.
                if (Xamarin.Essentials.Connectivity.NetworkAccess.Equals(Xamarin.Essentials.NetworkAccess.Internet))
                {

                    overlay.IsVisible = true;

                    using (var client = new HttpClient())
                    {

                        var jsonMediaType = "application/json";
                        ob.careClientUUIDList = selectedClientsList;
                        // Read from the Shift_Summaries entry at indexValue, so that index must
                        // also be valid in facility mode.
                        ob.caregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                        ob.facilityShiftId = this.facShiftId;
                        ob.jwtToken = Garsania.LocalDB.Settings.SessionId;
                        var reqJSON = JsonConvert.SerializeObject(ob);
                        // The logged copy leaves out jwtToken, so the session token does not reach
                        // analytics.
                        var logJSON = JsonConvert.SerializeObject(new ReqJsonAddCoronaForFacility
                        {
                            careClientUUIDList = ob.careClientUUIDList,
                            caregiverUUID = ob.caregiverUUID,
                            facilityShiftId = ob.facilityShiftId
                        });
                        HttpResponseMessage request = await client.PostAsync(Constants.baseUrl + Constants.addCoronaForFacility, new StringContent(reqJSON, Encoding.UTF8, jsonMediaType));
                        // The status is checked before the body is parsed, so an error body that is
                        // not JSON still shows the user the failure alert.
                        var responseJson1 = await request.Content.ReadAsStringAsync();
                        // On a non-success status it shows an alert, hides the overlay and returns
                        // without saving locally.
                        if (!request.IsSuccessStatusCode)
                        {
                            await this.DisplayAlert(AppResources.alert_alert, "Data not saved, Please try again later.", AppResources.alert_ok);
                            overlay.IsVisible = false;
                            return;
                        }
                        var responseData1 = JsonConvert.DeserializeObject<JsonResponseTask>(responseJson1);

                        Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Response", new Segment.Model.Properties()
                        .Add("Response Status", request.StatusCode)
                        .Add("Response Message", responseData1.responseMessage)
                        .Add("WS", Constants.addCoronaForFacility)
                        .Add("Response code", responseData1.responseCode)
                        .Add("Response Json", responseJson1)
                        .Add("Request Json ", logJSON));

                        if (request.IsSuccessStatusCode)
                        {
                            request.EnsureSuccessStatusCode();
                            // The success alert is awaited before navigation, so the user
                            // dismisses it before OtherComments opens.
                            await this.DisplayAlert(AppResources.alert_message, AppResources.alert_vitalswellness_saveSuccess, AppResources.alert_ok);
                            await Navigation.PushAsync(new OtherComments(facShiftId, indexValue));
                        }
                        else
                        {
                            await this.DisplayAlert(AppResources.alert_alert, "Data not saved, Please try again later.", AppResources.alert_ok);
                        }

                        overlay.IsVisible = false;

                        // This return skips the local save below, so an online submission never
                        // also writes to the database.
                        return;
                    }

                }


                //Save to local database
                {
                    // Reached only without Internet access. The record holds everything the online
                    // request carries plus the shift's appointment id.
                    CoronaSymptomsInfo coronaInfo = new CoronaSymptomsInfo();
                    {
                        coronaInfo.AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                        coronaInfo.FacilityShiftId = this.facShiftId;
                        coronaInfo.CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                        coronaInfo.JwtToken = Garsania.LocalDB.Settings.SessionId;
                        // Assigning the list copies the reference, so this is the same list object
                        // as selectedClientsList.
                        coronaInfo.ListCoronaUUID = ob.careClientUUIDList;
                    }

                    //Save CoronaList in database
                    await dbOffline.AddCoronaSymptoms(coronaInfo);
                    await this.DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                    await Navigation.PushAsync(new OtherComments(facShiftId, indexValue));
                }


                // Hides the overlay after the local save and navigation complete.
                overlay.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Any failure, whether network, database or navigation, hides the overlay and is
                // logged; the user sees no alert and stays on the page.
                overlay.IsVisible = false;
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "CoronaVirus_Symptoms/SaveFacilityClients"));
            }
        }

    }
}
