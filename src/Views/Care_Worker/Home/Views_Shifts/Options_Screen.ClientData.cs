/*
 * Downloads shift data for offline use (daily activities, medications, care plan tasks, client
 * absence reasons and delivery addresses) by posting to backend endpoints with HttpClient and
 * writing each returned item into local tables through dbOffline. Each fetch builds its request
 * from its parameters, Settings.SessionId and the shift entry at
 * Shift_Summaries.shiftDetails_List[indexValue], so indexValue must point at a valid shift before
 * these run. Activities, medications, care plan tasks and absence reasons are stored only when the
 * server's response code is "102", while addresses are stored whenever a list comes back. Calls
 * are reported through Segment_Analytics, and exceptions are caught inside each method. The
 * remaining members build a circular progress overlay and push the shift details and notifications
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Fingerprint;
using Segment;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Data;
using System.Net.Http;


namespace Garsania.Views.Care_Worker.Home.Views_Shifts
{
    public partial class Options_Screen : ContentPage
    {
        #region " Get Home Care Check Tasks ": Get Home Care Check Tasks for offline storage.

        /// <summary>
        /// Fetches the daily activities for one appointment and caregiver and stores one
        /// Fac_DailyActivities_Shift_Table row per activity, tagged with both ids so they can be
        /// looked up offline.
        /// </summary>
        public async System.Threading.Tasks.Task Get_Client_Fac_Activities(string aptID, string cgUUID)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var objJson = new JObject();
                    objJson.Add("jwtToken", Settings.SessionId);
                    objJson.Add("caregiverUUID", cgUUID);
                    objJson.Add("appointmentId", aptID);

                    // The logged copy has jwtToken removed, but the request body on the next line
                    // is built from objJson and still carries the token.
                    var reqJSON = RequestWithoutToken(objJson);
                    var postData = new StringContent(objJson.ToString(), Encoding.UTF8, "application/json");
                    var request1 = await client.PostAsync(Constants.baseUrl + Constants.getClient_FacActivities, postData);
                    // EnsureSuccessStatusCode throws on any non-2xx status, so the body is parsed
                    // only for successful HTTP replies; the throw lands in the catch below and
                    // nothing is stored.
                    request1.EnsureSuccessStatusCode();
                    string response = await request1.Content.ReadAsStringAsync();

                    Json_Get_Activities_Response parsedObj = JsonConvert.DeserializeObject<Json_Get_Activities_Response>(response);

                    Segment_Analytics.Segment_Webservice(Constants.getClient_FacActivities, parsedObj.responseCode, "", reqJSON);


                    // "102" is the success code used throughout this file; any other code leaves
                    // the local table untouched while the call is still reported to analytics
                    // above.
                    if (parsedObj.responseCode.Equals("102"))
                    {
                        foreach (var item in parsedObj.dataList)
                        {
                            // dailyNotes belongs to the whole response, so every activity row for
                            // this appointment gets the same notes copied in.
                            var fac_da = new Fac_DailyActivities_Shift_Table
                            {
                                DailyNotes = parsedObj.dailyNotes,
                                DailyActivity = item.DailyActivity,
                                DailyActivityId = item.Id,
                                Answer = item.answer,
                                AppointmentId = aptID,
                                CaregiverUUID = cgUUID
                            };
                            // Rows are inserted one at a time; if an insert throws, rows added
                            // before it stay, and the catch below ends the loop without tracking
                            // the exception.
                            await dbOffline.Add_Fac_Shift_DA(fac_da);
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Fetches the client's medications and stores them as MedicationTable rows for this
        /// appointment. It makes two posts on the same HttpClient: getMedication with the creator,
        /// client and token, then getGivenMedication with only the appointment id.
        /// </summary>
        public async System.Threading.Tasks.Task CallServiceMedication(string aptId,string careClientUUUID)
        {
            try
            {
                using (var client = new HttpClient())
                {
                string sContentType = "application/json";
                var objJson = new JObject();
                var objJsonMedication = new JObject();

                // Reads the creator from the current shift entry; an indexValue outside the list
                // throws and is handled by the outer catch, so no request is sent.
                objJson.Add("CreatedBy", Shift_Summaries.shiftDetails_List[indexValue].loginUUID);
                objJson.Add("careClientUUID", careClientUUUID);
                objJson.Add("jwtToken", Settings.SessionId);

                // appointmentId goes into a separate object that is only used for the second
                // request, so the first request is keyed by client, not appointment.
                objJsonMedication.Add("appointmentId", aptId);
                var reqJSON = RequestWithoutToken(objJson);
                var postData = new StringContent(objJson.ToString(), Encoding.UTF8, sContentType);
                var request1 = await client.PostAsync(Constants.baseUrl + Constants.getMedication, postData);
                request1.EnsureSuccessStatusCode();
                string response = await request1.Content.ReadAsStringAsync();
                

                // The response code is passed as empty because the getMedication body has not been
                // parsed yet at this point.
                Segment_Analytics.Segment_Webservice(Constants.getMedication, "", "", reqJSON);

                // reqJSON is reused to hold the second request's payload, which has no token, for
                // the getGivenMedication analytics call.
                reqJSON = JsonConvert.SerializeObject(objJsonMedication);
                var postDataNew = new StringContent(objJsonMedication.ToString(), Encoding.UTF8, sContentType);
                var request2 = await client.PostAsync(Constants.baseUrl + Constants.getGivenMedication, postDataNew);
                request2.EnsureSuccessStatusCode();
                string aptfinalString = await request2.Content.ReadAsStringAsync();

                    // Parses the getMedication body read earlier; this result is what gets stored
                    // and whose code is reported for getGivenMedication.
                    JsonResponse_Medication res = JsonConvert.DeserializeObject<JsonResponse_Medication>(response);
                    Segment_Analytics.Segment_Webservice(Constants.getGivenMedication, res.ResponseCode, "", reqJSON);
                    if (res.ResponseCode.Equals("102"))
                    {
                        // Sorts by timeofDay before inserting so rows are written in that order;
                        // OrderBy is stable, so entries with the same time keep their server
                        // order.
                        res.list = res.list.OrderBy(o => o.timeofDay).ToArray();

                        for (int i = 0; i < res.list.Length; i++)
                        {
                            // Each insert has its own try so one failing medication is skipped and
                            // the remaining ones are still stored.
                            try
                            {
                                MedicationTable medication = new MedicationTable
                                {
                                    AppointmentId = aptId,
                                    CareClientUUID = careClientUUUID,

                                    TimeofDay = res.list[i].timeofDay,
                                    TypeOfMedication = res.list[i].typeOfMedication,
                                    Frequency = res.list[i].frequency,
                                    Dosage = res.list[i].dosage,
                                    Instructions = res.list[i].instructions,
                                    MedicationId = res.list[i].medicationId,
                                    NumberOfPills = res.list[i].numberOfPills,
                                    AmountUnit = res.list[i].amountUnit,
                                    Amount = res.list[i].amount
                                };
                                await dbOffline.AddMedications(medication);
                            }
                            catch (Exception)
                            {

                            }
                        };
                    }

                }
            }
            catch (Exception ex)
            {
                // Failures are tracked under the phone number from Settings, with stack trace,
                // message and class name, so they can be traced per user.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, object>
                  {  { "Exception ", ex.StackTrace },
                     { "Exception Message ", ex.Message },
                     {"Exception Class ","Options_Screen"}
                  });
            }
        }

        /// <summary>
        /// Records locally that the appointment was checked in against the given facility shift id,
        /// with no network call; a failed insert is only tracked, not rethrown.
        /// </summary>
        public async System.Threading.Tasks.Task SaveAptCheckIn(string aptId,string facShiftId)
        {
            try
            {
                CheckedIn checkedIn = new CheckedIn
                {
                    AppointmentId = aptId,
                    FacShiftId = facShiftId
                };
                await dbOffline.AddCheckedIn(checkedIn);
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, object>
                {   { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    {"Exception Class ","Options_Screen"}
                });
            }
        }

        #endregion

        #region Open Shift Details page
        private void ShiftDetailsE_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Passes indexValue so the details page opens for the same shift entry this screen
                // works with.
                Navigation.PushAsync(new ShiftOptions.HomeWellness(indexValue));
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, object>
                    {
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        {"Exception Class ","Options_Screen"},
                        {"Line No","153"}
                    });
            }
        }
        #endregion

        #region Care Plan Tasks
        /// <summary>
        /// Fetches the care plan for an appointment and writes every service item twice: once as a
        /// Clockin_CareTask with full details and once as a slimmer YesNoTask with question, type
        /// and flags.
        /// </summary>
        public async System.Threading.Tasks.Task GetCarePlan(string aptID, string careClientId)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // Unlike the JSON calls in this file, this endpoint takes form-urlencoded
                    // fields, and the token is sent under the key sessionId.
                    var data = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                        new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                        new KeyValuePair<string, string>("patientId", careClientId),
                        new KeyValuePair<string, string>("appointmentId", aptID),
                });

                    var request1 = await client.PostAsync(Constants.baseUrl + Constants.getFacilityPOCare, data);
                    request1.EnsureSuccessStatusCode();
                    string response = await request1.Content.ReadAsStringAsync();

                    JsonResponseGet res = JsonConvert.DeserializeObject<JsonResponseGet>(response);
                    string categoryId = res.responseCode;

                    // No request payload is passed to analytics here, only the endpoint and the
                    // response code.
                    Segment_Analytics.Segment_Webservice(Constants.getFacilityPOCare, res.responseCode, "","");
                    if (categoryId == "102")
                    {
                        foreach (var item in res.servicesListBOList)
                        {
                            // FacShiftId comes from page state (fac_shiftId), not a parameter, so
                            // it must hold the current facility shift before this runs or rows are
                            // stored with whatever value it has.
                            Clockin_CareTask careTask = new Clockin_CareTask
                            {
                                AppointmentId = aptID,
                                Category = item.category,
                                Answer = item.answer,
                                SubCategory = item.subCategory,
                                QueId = item.queId,
                                CreatedOn = item.createdOn,
                                IsActive = item.isActive,
                                IsActiveIn = item.isActiveIn,
                                Type = item.type,
                                SubCatId = item.subCatId,
                                Questions = item.questions,
                                ResponseCode = res.responseCode,
                                Notes = item.notes,
                                FacShiftId = fac_shiftId,
                                PRN = item.PRN
                            };
                            await dbOffline.AddClockInTask(careTask);


                            // VitalFlag is copied only into the YesNoTask row; the
                            // Clockin_CareTask row above does not carry it.
                            YesNoTask yn = new YesNoTask
                            {
                                AppointmentId = aptID,
                                SubCategory = item.subCategory,
                                QueId = item.queId,
                                Type = item.type,
                                SubCatId = item.subCatId,
                                Questions = item.questions,
                                Prn = item.PRN,
                                VitalFlag =item.vitalFlag
                            };
                            // If this second insert throws, the Clockin_CareTask for the same item
                            // is already stored and the loop stops at the outer catch.
                            await dbOffline.AddYesNoTask(yn);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, object>
                {   { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    {"Exception Class ","HomeCare_Form"}
                });
            }
        }
        #endregion

        #region GetClientAbsenceReasons

        /// <summary>
        /// Loads the list of client absence reasons for the logged-in user and stores each under
        /// the given appointmentId. The appointment id is not sent; it only tags the stored rows.
        /// </summary>
        async System.Threading.Tasks.Task GetClientAbsentReasons(string appointmentId)
        {

            try
            {
                using (var client = new HttpClient())
                {
                    // Shows the overlay while the request runs; it is hidden again either on the
                    // success path or in the catch.
                    overlay.IsVisible = true;
                    string sContentType = "application/json";

                    var objJson = new JObject();
                    objJson.Add("loginUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID);

                    var postData = new StringContent(objJson.ToString(), Encoding.UTF8, sContentType);
                    var request1 = await client.PostAsync(Constants.baseUrl + "/Appointment/getAdcCancelReason", postData);
                    request1.EnsureSuccessStatusCode();
                    
                    var responseBody = await request1.Content.ReadAsStringAsync();
                    JsonResponseClientAbsenceReasons jsonResponse = JsonConvert.DeserializeObject<JsonResponseClientAbsenceReasons>(responseBody);
                    // EnsureSuccessStatusCode has already passed by here, so this branch is the
                    // normal path that stores reasons and hides the overlay.
                    if (request1.IsSuccessStatusCode)
                    {
                        if (jsonResponse.responseCode.Equals("102"))
                        {
                            // A null appointmentList with code "102" stores nothing but still
                            // reaches the overlay hide below.
                            if (jsonResponse.appointmentList != null)
                            {
                                foreach (var item in jsonResponse.appointmentList)
                                {
                                    var fac_cl = new Fac_ClientAbsenceReasons
                                    {
                                        AppointmentId = appointmentId,
                                        Id=item.Id,
                                        Reason = item.Reason
                                    };

                                    await dbOffline.Add_Fac_CL_AbsenceReasons(fac_cl);
                                }
                            }
                        }
                        overlay.IsVisible = false;

                    }
                }

            }
            catch (Exception ex)
            {
                // Hides the overlay on any failure, including network errors, non-2xx statuses and
                // index or parse errors, so the page is not left blocked.
                overlay.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, object>
                  {     { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        {"Exception Class ","Options_Screen"},
                        {"Line No","1585"}
                  });
            }
        }

        #endregion

        #region GetAddressAPI
        /// <summary>
        /// Fetches the client's care delivery addresses and stores each as a
        /// ClientMultipleAddressTable row, adding a joined one-line address and a full name. The
        /// request uses the shift entry's own appointmentId, while the stored rows use the
        /// parameter.
        /// </summary>
        async System.Threading.Tasks.Task GetAddressAPI(string appointmentId)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    string sContentType = "application/json";

                    var objJson = new JObject();
                    objJson.Add("uuid", Shift_Summaries.shiftDetails_List[indexValue].uuid);
                    objJson.Add("loginUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID);
                    objJson.Add("appointmentid", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                    var postData = new StringContent(objJson.ToString(), Encoding.UTF8, sContentType);
                    var request1 = await client.PostAsync(Constants.baseUrl + "/CareContactInformation/getCareClientCareDeliveryAddress", postData);

                    // The serialized request is kept only for the analytics call below; this body
                    // holds no token.
                    var reqJSON = JsonConvert.SerializeObject(objJson);
                    request1.EnsureSuccessStatusCode();
                    
                    string response = await request1.Content.ReadAsStringAsync();
                    ClientAddressModel jsonResponse = JsonConvert.DeserializeObject<ClientAddressModel>(response);

                    Segment_Analytics.Segment_Webservice("/CareContactInformation/getCareClientCareDeliveryAddress", jsonResponse.responseCode, "", reqJSON);
                    // Unlike the other fetches there is no "102" check: any non-null list is
                    // stored regardless of responseCode.
                    if (request1.IsSuccessStatusCode)
                    {

                        if (jsonResponse.list != null)
                        {
                            foreach (var item in jsonResponse.list)
                            {
                                var clt_add = new ClientMultipleAddressTable
                                {
                                    AppointmentId = appointmentId,
                                    Id = item.Id,
                                    AddressType = item.addressType,
                                    FirstName = item.FirstName,
                                    LastName = item.LastName,
                                    CareDeliveryAddress = item.CareDeliveryAddress,
                                    CareDeliveryAddressLine2 = item.CareDeliveryAddressLine2,
                                    CareDeliveryCity = item.CareDeliveryCity,
                                    CareDeliveryCountry = item.CareDeliveryCountry,
                                    CareDeliveryState = item.CareDeliveryState,
                                    CareDeliveryZipCode = item.CareDeliveryZipCode,
                                    UUID = item.UUID,
                                    IsSelectedAddress = item.isSelectedAddress,
                                    RelationShip = item.RelationShip
                                };

                                var fulladdress = new List<string>();

                                if (!string.IsNullOrWhiteSpace(item.CareDeliveryAddress))
                                {
                                    fulladdress.Add(item.CareDeliveryAddress);
                                }
                                if (!string.IsNullOrWhiteSpace(item.CareDeliveryAddressLine2))
                                {
                                    fulladdress.Add(item.CareDeliveryAddressLine2);
                                }
                                if (!string.IsNullOrWhiteSpace(item.CareDeliveryCity))
                                {
                                    fulladdress.Add(item.CareDeliveryCity);
                                }
                                if (!string.IsNullOrWhiteSpace(item.CareDeliveryState))
                                {
                                    fulladdress.Add(item.CareDeliveryState);
                                }
                                if (!string.IsNullOrWhiteSpace(item.CareDeliveryCountry))
                                {
                                    fulladdress.Add(item.CareDeliveryCountry);
                                }
                                if (!string.IsNullOrWhiteSpace(item.CareDeliveryZipCode))
                                {
                                    fulladdress.Add(item.CareDeliveryZipCode);
                                }

                                
                                // The joined value is also written back onto the response item,
                                // not just the table row.
                                item.ClientFullAddress = string.Join(", ", fulladdress);

                                clt_add.ClientFullAddress = item.ClientFullAddress;
                                // The full name is set only when FirstName is non-blank; a null
                                // LastName then gives "First " with a trailing space, and a blank
                                // FirstName leaves ClientFullName unset on the row.
                                if (!string.IsNullOrWhiteSpace(item.FirstName))
                                {
                                    item.ClientFullName = item.FirstName + " " + item.LastName;
                                    clt_add.ClientFullName = item.ClientFullName;
                                }
                                await dbOffline.AddClient_Address(clt_add);

                            }
                        }                        
                    }
                }

            }
            catch (Exception)
            {
                
            }
        }

        #endregion
        #region Show Progess Bar
        /// <summary>
        /// Fills circularProgressBar with a two-row grid of labels and shows it inside the page
        /// overlay, replacing whatever content the overlay had.
        /// </summary>
        void ShowProgessBar()
        {
            try
            {
                Grid grid = new Grid();
                // Star heights of 3 and 1 split the grid 3:1, so the first row takes three
                // quarters of the height.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                Label fromLabel = new Label();
                fromLabel.BindingContext = circularProgressBar;
                // Binds the label to the bar's Progress with a percent format, so a Progress of 40
                // shows as "40%" and updates as the bar changes.
                fromLabel.SetBinding(Label.TextProperty, new Binding { Path = "Progress", StringFormat = "{0}%" });
                fromLabel.HorizontalTextAlignment = TextAlignment.Center;
                // The percentage sits at the bottom of the top row and "Please wait" at the top of
                // the bottom row, so the two labels meet at the row boundary.
                fromLabel.VerticalOptions = LayoutOptions.End;
                fromLabel.FontSize = 15;
                fromLabel.TextColor = Color.FromHex("#393f4d");
                Grid.SetRow(fromLabel, 0);
                grid.Children.Add(fromLabel);

                Label loadingLabel = new Label();
                loadingLabel.Text = "Please wait";
                loadingLabel.HorizontalTextAlignment = TextAlignment.Center;
                loadingLabel.VerticalOptions = LayoutOptions.Start;
                loadingLabel.FontSize = 15;
                loadingLabel.TextColor = Color.FromHex("#393f4d");
                Grid.SetRow(loadingLabel, 1);
                grid.Children.Add(loadingLabel);

                // The grid becomes the bar's inner content, then the bar becomes the overlay
                // content, so both labels appear in the ring's center.
                circularProgressBar.Content = grid;
                overlay.IsVisible = true;
                overlay.Content = circularProgressBar;
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, object>
                  {     { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        {"Exception Class ","HomeCare_Form"}
                  });
            }
        }
        #endregion

        /// <summary>
        /// Returns the request as a JSON string without jwtToken, for use as an analytics payload.
        /// </summary>
        private static string RequestWithoutToken(JObject request)
        {
            // Works on a deep clone so the caller's object keeps its token for the actual HTTP
            // request; Remove on a missing key simply returns false.
            var copy = (JObject)request.DeepClone();
            copy.Remove("jwtToken");
            return JsonConvert.SerializeObject(copy);
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // Opens the notifications page on top of the current navigation stack.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, object>
                  {     { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        {"Exception Class ","HomeCare_Form"},
                        {"Function","ClickNotifications"}
                  });
            }
        }
    }
}
