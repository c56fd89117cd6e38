/*
 * Fetches per-shift data from the web service and writes it into the offline database through
 * dbOffline, so the shift screens can work from local tables. Most methods read the selected shift
 * from Shift_Summaries.shiftDetails_List at indexValue. Others take the ids as arguments. Each
 * builds a JSON or form-encoded POST body and sends it to Constants.baseUrl plus an endpoint path.
 * Each reply is deserialized and reported to Segment_Analytics with the request text (jwtToken
 * removed) or an empty string; in most methods, a response code of "102" then turns it into table
 * rows. Several methods move circularProgressBar to fixed values (16, 32, 48, 64, 80), and every
 * async method catches its own exceptions instead of passing them to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Garsania.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using Syncfusion.XForms.ProgressBar; 
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts
{
    
    public partial class Options_Screen : ContentPage
    {
       
        /// <summary>
        /// Builds the request text handed to Segment_Analytics. It works on a deep clone, so
        /// removing jwtToken leaves the JObject that is still posted afterwards untouched; if the
        /// key is absent, Remove just returns false. Example: {"jwtToken":"t","appointmentId":"5"}
        /// comes back as {"appointmentId":"5"} while the caller's object keeps both keys.
        /// </summary>
        private static string RequestForAnalytics(JObject request)
        {
            var copy = (JObject)request.DeepClone();
            copy.Remove("jwtToken");
            return JsonConvert.SerializeObject(copy);
        }

        #region FacilityServices

        #region Get_Clients_FacActivities
        /// <summary>
        /// Downloads the facility daily activities for the selected shift and stores one
        /// Fac_DailyActivities_Shift_Table row per entry in dataList. The shift's caregiverUUID and
        /// appointmentId are both sent and copied onto every row, and the reply's single dailyNotes
        /// value is repeated on each row.
        /// </summary>
        public async Task Get_Client_Fac_Activities()
        {
            try
            {  
                    using (var cl = new System.Net.Http.HttpClient())
                    {
                        JObject req = new JObject();
                        // The token travels in the JSON body, not a header; RequestForAnalytics
                        // strips it again for logging only.
                        req.Add("jwtToken", Settings.SessionId);
                        req.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                        req.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        // Built from the same req that is posted, so the logged request matches
                        // the sent one except for the token.
                        string reqJSON = RequestForAnalytics(req);
                        // The posted body is req itself, so it still contains jwtToken.
                        var request = await cl.PostAsync(Constants.baseUrl + Constants.getClient_FacActivities, new System.Net.Http.StringContent(req.ToString(), Encoding.UTF8, "application/json"));
                        // A non-success HTTP status throws here, so nothing is logged to Segment
                        // and no rows are written; the catch below only prints the stack trace.
                        request.EnsureSuccessStatusCode();
                        var response = await request.Content.ReadAsStringAsync();
                        // A body that does not fit this model throws into the same catch; a body
                        // of null deserializes to null and the responseCode access below then
                        // throws.
                        var parsedObj = JsonConvert.DeserializeObject<Json_Get_Activities_Response>(response);
                        // Segment Webservice Status
                        Segment_Analytics.Segment_Webservice(Constants.getClient_FacActivities, parsedObj.responseCode, response, reqJSON);
                        // Only response code "102" leads to rows being stored; any other code has
                        // already been logged above and the method ends without writing.
                        if (parsedObj.responseCode.Equals("102"))
                        {
                            // A null dataList throws here, after the reply has been logged, and
                            // ends in the catch with nothing stored.
                            foreach (var item in parsedObj.dataList)
                            {
                                Fac_DailyActivities_Shift_Table dA = new Fac_DailyActivities_Shift_Table()
                                {
                                    DailyNotes = parsedObj.dailyNotes,
                                    DailyActivity = item.DailyActivity,
                                    DailyActivityId = item.Id,
                                    Answer = item.answer,
                                    AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                                    CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                                };
                                // Rows are inserted one at a time in dataList order; if an insert
                                // fails, the loop stops and the rows already added stay.
                                await dbOffline.Add_Fac_Shift_DA(dA);
                            }
                        }
                    }

            }
            catch (Exception facActivity_Exception)
            {
                // Failures here go only to the debug output, unlike the methods below that send
                // them to Segment.
                Debug.WriteLine(facActivity_Exception.StackTrace);
            }
        }
        #endregion
        #region GetMedication_Form
        /// <summary>
        /// Makes two POSTs on the same HttpClient: getMedication with the creator and client ids
        /// plus the token, then getGivenMedication with only the appointmentId. The MedicationTable
        /// rows are built by deserializing the getMedication reply, sorted by timeofDay, one row
        /// per entry.
        /// </summary>
        public async Task CallServiceMedication()
        {
            try
            {
                using (var cl = new System.Net.Http.HttpClient())
                {
                    string sContentType = "application/json";
                    JObject req = new JObject();
                    JObject _oJsonObject = new JObject();
                    // CreatedBy is the shift's loginUUID and careClientUUID is its uuid, not the
                    // caregiverUUID that the other requests send.
                    req.Add("CreatedBy", Shift_Summaries.shiftDetails_List[indexValue].loginUUID);
                    req.Add("careClientUUID", Shift_Summaries.shiftDetails_List[indexValue].uuid);
                    req.Add("jwtToken", Settings.SessionId);
                    // _oJsonObject is the body of the second request and carries no token, so its
                    // analytics text below is serialized whole.
                    _oJsonObject.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    string reqJSON = RequestForAnalytics(req);
                    var valuesJson = new System.Net.Http.StringContent(req.ToString(), Encoding.UTF8, sContentType);
                    var JSONDATA = await cl.PostAsync(Constants.baseUrl + Constants.getMedication, valuesJson);
                    JSONDATA.EnsureSuccessStatusCode();
                    // The reply is kept as text here and parsed only after the second request,
                    // which is why the first analytics call below passes an empty response code.
                    var response = await JSONDATA.Content.ReadAsStringAsync();
                    // Segment Webservice Status
                    Segment_Analytics.Segment_Webservice(Constants.getMedication, "", response, reqJSON);

                    // reqJSON is reused, now holding the second request's body for the second
                    // analytics call.
                    reqJSON = JsonConvert.SerializeObject(_oJsonObject);
                    var valuesJson2 = new System.Net.Http.StringContent(_oJsonObject.ToString(), Encoding.UTF8, sContentType);
                    var JSONDATA1 = await cl.PostAsync(Constants.baseUrl + Constants.getGivenMedication, valuesJson2);
                    // If either request fails its status check, nothing is stored; the outer catch
                    // reports the exception.
                    JSONDATA1.EnsureSuccessStatusCode();
                    var responseMsg = await JSONDATA1.Content.ReadAsStringAsync();
                    var res = JsonConvert.DeserializeObject<JsonResponse_Medication>(response);
                    var dataresponse = res.ResponseCode;
                    // Progress is set to 64 once both replies are in, before the "102" check, so
                    // it advances even when no medication is stored.
                    circularProgressBar.Progress = 64;
                    // Segment Webservice Status
                    Segment_Analytics.Segment_Webservice(Constants.getGivenMedication, res.ResponseCode, response, reqJSON);
                    // Only code "102" stores medications; with any other code both calls are still
                    // logged.
                    if (dataresponse.Equals("102"))
                    {
                        // Replaces res.list with a new array in ascending timeofDay order; OrderBy
                        // is stable, so entries with equal timeofDay keep their reply order. A
                        // null list throws here and ends in the outer catch.
                        res.list = res.list.OrderBy(o=>o.timeofDay).ToArray();
                        for (int i=0; i < res.list.Length; i++)
                        {
                            // The per-item catch swallows insert errors so one bad record does not
                            // stop the rest: with three medications where the second insert
                            // throws, the first and third are still added.
                            try
                            {
                                MedicationTable dbTable = new MedicationTable()
                                {
                                    AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                                    CareClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                                    TimeofDay = res.list[i].timeofDay,
                                    TypeOfMedication = res.list[i].typeOfMedication,
                                    Frequency = res.list[i].frequency,
                                    Dosage = res.list[i].dosage,
                                    Instructions = res.list[i].instructions,
                                    MedicationId = res.list[i].medicationId,
                                    NumberOfPills = res.list[i].numberOfPills,
                                    AmountUnit = res.list[i].amountUnit,
                                    Amount = res.list[i].amount,
                                    GivenFor = res.list[i].givenFor,
                                    TimeOfDayList = res.list[i].timeOfDayList,
                                    Route = res.list[i].route,
                                    MedicationStatus = res.list[i].medicationStatus,
                                    Precautions = res.list[i].precautions
                                };
                                await dbOffline.AddMedications(dbTable);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reports the exception to Segment under Settings.MobilePhone with the stack
                // trace, the message and a fixed class label; the other Segment-reporting methods
                // here use the same shape.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "HomeCare_Form" } });
            }
        }
        #endregion

        #region Get_ObservationQ
        /// <summary>
        /// Fetches the observation yes/no questions for the selected shift and, on code "102",
        /// stores the whole dataList as a single ClientObservationsTable row rather than one row
        /// per question.
        /// </summary>
        public async Task GetClientObservations()
        {
            try
            {
                using (var cl = new System.Net.Http.HttpClient())
                {
                    JObject json = new JObject();
                    json.Add("jwtToken", Settings.SessionId);
                    json.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                    json.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    string reqJSON = RequestForAnalytics(json);
                    var isUrl = await cl.PostAsync(Constants.baseUrl + Constants.getAllCLO_Questions, new System.Net.Http.StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                    isUrl.EnsureSuccessStatusCode();
                    var data = await isUrl.Content.ReadAsStringAsync();
                    // The analytics call below passes an empty response code even though the reply
                    // has been parsed by then.
                    var response = JsonConvert.DeserializeObject<JsonResponse_GetCLOQuestions>(data);
                    // Segment Webservice Status
                    Segment_Analytics.Segment_Webservice(Constants.getAllCLO_Questions, "", data, reqJSON);
                    if (response.responseCode.Equals("102"))
                    {
                        // This row is written even when dataList is empty, whereas the overload
                        // further down writes none in that case; a null dataList makes ToList
                        // throw and the catch only prints it.
                        ClientObservationsTable dA = new ClientObservationsTable()
                        {
                            AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                            CareClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                            CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                            ListTaskYesNo = response.dataList.ToList()
                        };
                        await dbOffline.AddObservationsYesNoTask(dA);
                    }
                }

            }
            catch (Exception fsacc_Exception)
            {
                Debug.WriteLine(fsacc_Exception.StackTrace);
            }
        }
        #endregion
        #region Get_ClientBehaviors
        /// <summary>
        /// Follows the same steps as GetClientObservations but for the behavioral questions, with
        /// the endpoint path written inline instead of taken from Constants.
        /// </summary>
        public async Task GetClientBehaviors()
        {
            try
            {
                using (var cl = new System.Net.Http.HttpClient())
                {
                    JObject json = new JObject();
                    json.Add("jwtToken", Settings.SessionId);
                    json.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                    json.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    string reqJSON = RequestForAnalytics(json);
                    // The endpoint path is a literal here and again in the analytics call below,
                    // so both must change together.
                    var request = await cl.PostAsync(Constants.baseUrl + "/CareClientBehavioralWS/getCareClientBehavioralQuestion", new System.Net.Http.StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                    request.EnsureSuccessStatusCode();
                    var response = await request.Content.ReadAsStringAsync();
                    var res = JsonConvert.DeserializeObject<JsonResponseClientBehavioralModel>(response);
                    // Segment Webservice Status
                    Segment_Analytics.Segment_Webservice("/CareClientBehavioralWS/getCareClientBehavioralQuestion", "", response, reqJSON);
                    // Once EnsureSuccessStatusCode has passed, this condition always holds, so the
                    // row is stored without any responseCode check.
                    if (request.IsSuccessStatusCode)
                    {
                        ClientBehaviorsTable dA = new ClientBehaviorsTable()
                        {
                            AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                            CareClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                            CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                            BehaviorList = res.dataList.ToList()
                        };
                        await dbOffline.AddBehaviorsYesNoTask(dA);
                    }
                }

            }
            catch (Exception fbehv_Exception)
            {
                Debug.WriteLine(fbehv_Exception.StackTrace);
            }
        }
        /// <summary>
        /// Overload that takes the caregiver, appointment and client ids as arguments instead of
        /// reading the selected shift, so it can load behaviors for an appointment other than the
        /// one at indexValue.
        /// </summary>
        public async Task GetClientBehaviors(string caregiverUUID, string aptId, string uuid)
        {
            try
            {
                using (var cl = new System.Net.Http.HttpClient())
                {
                    JObject json = new JObject();
                    json.Add("jwtToken", Settings.SessionId);
                    json.Add("caregiverUUID", caregiverUUID);
                    json.Add("appointmentId", aptId);
                    string reqJSON = RequestForAnalytics(json);
                    var request = await cl.PostAsync(Constants.baseUrl + "/CareClientBehavioralWS/getCareClientBehavioralQuestion", new System.Net.Http.StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                    request.EnsureSuccessStatusCode();
                    var response = await request.Content.ReadAsStringAsync();
                    var res = JsonConvert.DeserializeObject<JsonResponseClientBehavioralModel>(response);
                    // Segment Webservice Status
                    Segment_Analytics.Segment_Webservice("/CareClientBehavioralWS/getCareClientBehavioralQuestion", "", response, reqJSON);
                    // With an empty dataList the loop body below never runs and no row is written,
                    // whereas the no-argument overload would store a row with an empty list.
                    if (request.IsSuccessStatusCode)
                    {
                        // The loop runs at most once, and that pass stores the full dataList as
                        // one row.
                        foreach (var item in res.dataList.Take(1))
                        {
                            ClientBehaviorsTable dA = new ClientBehaviorsTable()
                            {
                                AppointmentId = aptId,
                                CareClientUUID = uuid,
                                CaregiverUUID = caregiverUUID,
                                BehaviorList = res.dataList.ToList()
                            };
                            await dbOffline.AddBehaviorsYesNoTask(dA);
                        }
                    }
                }

            }
            catch (Exception fbehv_Exception)
            {
                Debug.WriteLine(fbehv_Exception.StackTrace);
            }
        }
        #endregion
        #region Get_GetObservations for Facility
        /// <summary>
        /// This overload takes the ids explicitly for the observations fetch. Like the one above,
        /// it stores the full question list as one row.
        /// </summary>
        public async Task GetClientObservations(string caregiverUUID, string aptId, string uuid)
        {
            try
            {
                using (var cl = new System.Net.Http.HttpClient())
                {
                    JObject json = new JObject();
                    json.Add("jwtToken", Settings.SessionId);
                    json.Add("caregiverUUID", caregiverUUID);
                    json.Add("appointmentId", aptId);
                    string reqJSON = RequestForAnalytics(json);
                    var isUrl = await cl.PostAsync(Constants.baseUrl + Constants.getAllCLO_Questions, new System.Net.Http.StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                    isUrl.EnsureSuccessStatusCode();
                    var data = await isUrl.Content.ReadAsStringAsync();
                    JsonResponse_GetCLOQuestions response = JsonConvert.DeserializeObject<JsonResponse_GetCLOQuestions>(data);
                    // Segment Webservice Status
                    Segment_Analytics.Segment_Webservice(Constants.getAllCLO_Questions, "", data, reqJSON);
                    if (response.responseCode.Equals("102"))
                    {
                        // Only reached on code "102"; an empty dataList skips the loop and stores
                        // nothing.
                        foreach (var item in response.dataList.Take(1))
                        {
                            ClientObservationsTable dA = new ClientObservationsTable()
                            {
                                AppointmentId = aptId,
                                CareClientUUID = uuid,
                                CaregiverUUID = caregiverUUID,
                                ListTaskYesNo = response.dataList.ToList()
                            };
                            await dbOffline.AddObservationsYesNoTask(dA);
                        }
                    }
                }

            }
            catch (Exception fsacc_Exception)
            {
                Debug.WriteLine(fsacc_Exception.StackTrace);
            }
        }
        #endregion
        #endregion

        #region CLOCK-IN-LASTASSESSMENT
        /// <summary>
        /// Posts the same four form fields as GetCarePlan to getPlanofCareApt, but maps each
        /// service into a YesNoTask row carrying the question, type, PRN and vitalFlag fields. The
        /// token is sent as the form key "sessionId" rather than a JSON jwtToken.
        /// </summary>
        private async Task CallCareTaskYesNo()
        {
            try
            {
                using (var cl = new System.Net.Http.HttpClient())
                {
                    var values = new FormUrlEncodedContent(new[]
                    {
                    new KeyValuePair<string, string>("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                    new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                    new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].uuid),
                    new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId)
                });

                    // FormUrlEncodedContent sends the four pairs as an
                    // application/x-www-form-urlencoded body, unlike the JSON bodies of the
                    // facility calls.
                    var response = await cl.PostAsync(Constants.baseUrl + Constants.getPlanofCareApt, values);

                    response.EnsureSuccessStatusCode();
                    var data = await response.Content.ReadAsStringAsync();
                    // Parsed with JsonResponseGetClockStatus, a different model from the one
                    // GetCarePlan uses for the same endpoint.
                    JsonResponseGetClockStatus map = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(data);
                    var dataresponse = map.ResponseCode;
                    // Progress reaches 48 as soon as the reply is parsed, whatever its code; the
                    // analytics call below gets an empty request text because the form body is not
                    // logged.
                    circularProgressBar.Progress = 48;
                    // Segment Webservice Status
                    Segment_Analytics.Segment_Webservice(Constants.getPlanofCareApt, map.ResponseCode, data, "");
                    // The response code is tested inside the loop, so with a code other than "102"
                    // the loop still walks every service but stores none; a null
                    // servicesListBOList throws into the catch.
                    foreach (var item in map.servicesListBOList)
                    {
                        if (dataresponse.Equals("102"))
                        {
                            YesNoTask maps = new YesNoTask()
                            {
                                AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                                SubCategory = item.subCategory,
                                QueId = item.queId,
                                Type = item.type,
                                SubCatId = item.subCatId,
                                Questions = item.questions,
                                Prn = item.PRN,
                                VitalFlag = item.vitalFlag
                            };
                            await dbOffline.AddYesNoTask(maps);
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "HomeCare_Form" } });
            }
        }

        #region GetCarePlanforclientId
        /// <summary>
        /// Loads the care plan tasks for the shift at indexValue and stores one Clockin_CareTask
        /// row per service. Each row keeps its task's own notes; the response code is copied onto
        /// every row.
        /// </summary>
        public async Task GetCarePlan()
        {
            try
            {                
                    using (var cl = new System.Net.Http.HttpClient())
                    {

                        var values = new FormUrlEncodedContent(new[]
                        {
                    new KeyValuePair<string, string>("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                    new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                    new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].uuid),
                    new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId)
                });


                        var response = await cl.PostAsync(Constants.baseUrl + Constants.getPlanofCareApt, values);

                        response.EnsureSuccessStatusCode();
                        var data = await response.Content.ReadAsStringAsync();
                        var res = JsonConvert.DeserializeObject<JsonResponseGet>(data);
                        var dataresponse = res.responseCode;
                        // Set to 16 right after parsing, the lowest of the fixed progress values
                        // used in these methods.
                        circularProgressBar.Progress = 16;
                        // Segment Webservice Status
                        Segment_Analytics.Segment_Webservice(Constants.getPlanofCareApt, res.responseCode, data, "");
                        // Uses == for the code check, so a null responseCode simply compares false
                        // and nothing is stored, where Equals on null would throw.
                        if (dataresponse == "102")
                        {
                            List<string> existingSub = new List<string>();

                            foreach (var item in res.servicesListBOList)
                            {
                                var containsItem = existingSub.IndexOf(item.subCatId);

                                // Category, answer, created-on and the active flags are kept here,
                                // which the YesNoTask rows from CallCareTaskYesNo do not carry.
                                Clockin_CareTask dbTable = new Clockin_CareTask
                                {
                                    AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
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
                                    PRN = item.PRN
                                };
                                // An insert failure ends the loop and is reported by the catch;
                                // rows added earlier stay stored.
                                await dbOffline.AddClockInTask(dbTable);

                            }
                        }
                    }
                              
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "HomeCare_Form" } });
            }
        }
        #endregion    
        #region Checked_In_Save
        /// <summary>
        /// Records locally that the selected shift's appointment is checked in, with no network
        /// call, then moves progress to 32. Only AppointmentId is set on the new CheckedIn row.
        /// </summary>
        public async Task SaveAptCheckIn()
        {
            try
            {
                CheckedIn checkIn = new CheckedIn();
                checkIn.AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                await dbOffline.AddCheckedIn(checkIn);
                circularProgressBar.Progress = 32;
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "HomeCare_Form" } });
            }
        }
        #endregion
        #region fetch_emergency_contacts
        /// <summary>
        /// Loads the client's emergency contacts and stores one Alerts_EmergencyContacts row per
        /// contact, tagged with the aptId passed in rather than the selected shift's appointment.
        /// The request body holds only careClientUUID, with no token, and the analytics call
        /// receives an empty request text.
        /// </summary>
        public async Task GetEmergencyContacts(string careClientUUID, string aptId)
        {
            try
            {
                using (var cl = new System.Net.Http.HttpClient())
                {
                    string sContentType = "application/json";

                    JObject oJsonObject = new JObject();
                    oJsonObject.Add("careClientUUID", careClientUUID);
                    var valuesJson1 = new System.Net.Http.StringContent(oJsonObject.ToString(), Encoding.UTF8, sContentType);
                    // A non-success status throws on the next check and is reported to Segment, so
                    // no contacts are stored.
                    var response = await cl.PostAsync(Constants.baseUrl + Constants.emergencyContacts, valuesJson1);

                    response.EnsureSuccessStatusCode();
                    var data = await response.Content.ReadAsStringAsync();
                    JsonResponseEmergency map = JsonConvert.DeserializeObject<JsonResponseEmergency>(data);
                    var dataresponse = map.responseCode;
                    // Segment Webservice Status
                    Segment_Analytics.Segment_Webservice(Constants.emergencyContacts, map.responseCode, data, "");

                    if (dataresponse.Equals("102"))
                    {
                        // Contacts are inserted in reply order; if one insert throws, the
                        // remaining ones are skipped and those already added stay.
                        foreach (var item in map.list)
                        {
                            Alerts_EmergencyContacts dA = new Alerts_EmergencyContacts
                            {
                                AppointmentID = aptId,
                                LastName = item.lastName,
                                FirstName = item.firstName,
                                Family = item.family,
                                Email = item.email,
                                EmergencyInstruction = item.emergencyInstruction,
                                Address = item.address,
                                City = item.city,
                                Country = item.country,
                                CarePlanId = item.carePlanId,
                                PostalCode = item.postalCode,
                                MobilePhone = item.mobilePhone,
                                OtherPhone = item.otherPhone,
                                Relationship = item.relationship,
                                State = item.state,
                                WorkPhone = item.workPhone,
                            };
                            await dbOffline.AddAlertsEmergencyContacts(dA);
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "HomeCare_Form" } });


            }
        }
        #endregion

        #region Medical-Contacts
        /// <summary>
        /// Loads the client's physician contacts, sending the client id under the key "uuid", and
        /// stores one Alerts_MedicalContacts row per entry with the given aptId.
        /// </summary>
        public async Task GetMedicalContacts(string careClientUUID, string aptId)
        {
            try
            {
                using (var cl = new System.Net.Http.HttpClient())
                {
                    string sContentType = "application/json";

                    JObject oJsonObject = new JObject();
                    oJsonObject.Add("uuid", careClientUUID);
                    // The body has no token, so it is logged as is rather than through
                    // RequestForAnalytics.
                    string reqJSON = JsonConvert.SerializeObject(oJsonObject);

                    var valuesJson1 = new System.Net.Http.StringContent(oJsonObject.ToString(), Encoding.UTF8, sContentType);
                    var response = await cl.PostAsync(Constants.baseUrl + Constants.medicalContacts, valuesJson1);

                    response.EnsureSuccessStatusCode();
                    var data = await response.Content.ReadAsStringAsync();
                    JsonResponseMedical map = JsonConvert.DeserializeObject<JsonResponseMedical>(data);
                    var dataresponse = map.responseCode;
                    // Progress goes to 80 before the code check, so it moves even when nothing is
                    // stored.
                    circularProgressBar.Progress = 80;
                    // Segment Webservice Status
                    Segment_Analytics.Segment_Webservice(Constants.medicalContacts, map.responseCode, data, reqJSON);

                    if (dataresponse.Equals("102"))
                    {
                        // Only the physician fields are copied; rows are added in reply order, and
                        // a failing insert stops the loop, with the catch reporting it to Segment.
                        foreach (var item in map.list)
                        {
                            Alerts_MedicalContacts dA = new Alerts_MedicalContacts
                            {
                                AppointmentID = aptId,
                                PhysicianAddressLine1 = item.physicianAddressLine1,
                                PhysicianAddressLine2 = item.physicianAddressLine2,
                                PhysicianCity = item.physicianCity,
                                PhysicianCountry = item.physicianCountry,
                                PhysicianZipCode = item.physicianZipCode,
                                PhysicianFax = item.physicianFax,
                                PhysicianName = item.physicianName,
                                PhysicianState = item.physicianState,
                                PhysicianOfficePhone = item.physicianOfficePhone

                            };
                            await dbOffline.AddAlertsMedicalContacts(dA);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "HomeCare_Form" } });
            }
        }
        #endregion

        #endregion
    }
}
