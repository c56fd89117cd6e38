/*
 * Uploads data that a caregiver recorded offline for a shift. It reads rows from the local
 * database through dbOffline and posts them one awaited request at a time, as JSON, to the web
 * service. syncFacilityShifts drives the facility path: for each client appointment on the shift
 * it awaits a fixed sequence of per-topic sync methods and advances circularProgressBar between
 * clients. The Covid-19 methods first turn stored signatures into blob URLs, then post one request
 * per symptom row, while the observation, behavior and clock reason methods post only the first
 * stored row. Each method catches its own exceptions, and most log them to Segment analytics, so
 * one failed upload does not stop the ones after it.
 */
namespace Garsania.Views.Care_Worker.Home
{
    using Garsania.Data;
    using Garsania.Interfaces;
    using Garsania.LocalDB;
    using Garsania.LocalDB.Tables;
    using Garsania.Models.RequestJSON;
    using Garsania.Models.ResponseJSON;
    using Garsania.Utils;
    using Garsania.Views.Care_Worker.Home.Views_Shifts;
    using static Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Covid_19;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Segment.Model;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Analytics = Segment.Analytics;
    using AppConstants = Data.Constants;
    using Properties = Segment.Model.Properties;

    public partial class Shift_Summaries : ContentPage
    {
        //Question for normal shift with Covid Symptoms
        public async Task CGNormalCoronaSymptoms(string aptId, bool isFacility)
        {
            // Any exception outside the two inner signature blocks lands in the outer catch, which
            // logs it and returns. This covers the database read, serialization, the HTTP call and
            // response parsing, and no rows after the failing one are posted.
            try
            {
                // Both signature values start empty and stay empty if there are no signature rows
                // or the lookup fails early, so the requests then carry empty strings.
                string coronaSign1 = "";
                string coronaSign2 = "";
                ObservableCollection<CoronaSignature> coronaSignature = await dbOffline.GetCoronaSignatureData(aptId);
                List<CoronaSignature> signData = coronaSignature.ToList<CoronaSignature>();
                // This block swallows any failure of the file store lookup so the symptom rows are
                // still posted, with whatever signature value was set before the failure.
                try
                {
                    if (signData.Count > 0)
                    {
                        // Every signature row overwrites coronaSign1, so when there are several
                        // rows only the last one's client signature is sent.
                        foreach (CoronaSignature coronaSign in signData)
                        {
                            if (!string.IsNullOrWhiteSpace(coronaSign.ClientSignature))
                            {
                                string imgPath2 = await DependencyService.Get<IFileStore>().Get_SavedFileStream(coronaSign.ClientSignature);
                                // The stored signature value is passed to the platform file store,
                                // and the string it returns is appended to blobImgURI to form the
                                // value sent to the server.
                                string coronaImage = AppConstants.blobImgURI + imgPath2;
                                coronaSign1 = coronaImage;
                            }
                            else
                            {
                                // A blank client signature is sent as the literal text "No Sign",
                                // not as an empty string.
                                coronaSign1 = "No Sign";
                            }
                            // Sets the bar to a fixed 85 for each signature row;
                            // syncFacilityShifts reads the bar's value back when it computes the
                            // next client's progress.
                            circularProgressBar.Progress = 85;
                        }
                    }
                }
                catch (Exception ex) { }


                // A second pass does the same for the caregiver signature, in its own try, so a
                // failure resolving one signature does not affect the value already set for the
                // other.
                try
                {
                    if (signData.Count > 0)
                    {
                        foreach (CoronaSignature coronaSign in signData)
                        {
                            if (!string.IsNullOrWhiteSpace(coronaSign.CaregiverSignature))
                            {
                                string imgPath2 = await DependencyService.Get<IFileStore>().Get_SavedFileStream(coronaSign.CaregiverSignature);
                                string coronaImage = AppConstants.blobImgURI + imgPath2;
                                coronaSign2 = coronaImage;
                            }
                            else
                            {
                                coronaSign2 = "No Sign";
                            }
                            circularProgressBar.Progress = 85;
                        }
                    }
                }
                catch (Exception ex) { }

                ObservableCollection<NormalShift_CovidInfo> covidInfo;

                // Each stored row is one saved answer set for the appointment and becomes one
                // POST; no rows means nothing is sent.
                covidInfo = await dbOffline.GetCGCoronaSymptoms(aptId);
                List<NormalShift_CovidInfo> listYesNoSelectedTask = covidInfo.ToList<NormalShift_CovidInfo>();

                if (listYesNoSelectedTask.Count > 0)
                {
                    for (int indexValue = 0; indexValue < listYesNoSelectedTask.Count; indexValue++)
                    {
                        CoronaSymptomsModel req = new CoronaSymptomsModel();
                        // The stored symptom list is copied into an array, and the same two
                        // signature values go out with every row.
                        req.list = listYesNoSelectedTask[indexValue].NormalShift_CoronaSymptomsList.ToArray();
                        req.appointmentId = listYesNoSelectedTask[indexValue].AppointmentId;
                        req.clientSignature = coronaSign1;
                        req.caregiverSignature = coronaSign2;
                        req.caregiverUUID = listYesNoSelectedTask[indexValue].CaregiverUUID;
                        req.facilityId = listYesNoSelectedTask[indexValue].FacilityId;
                        req.isCoronaSymptoms = listYesNoSelectedTask[indexValue].IsCoronaSymptoms;
                        req.isTravelHistory = listYesNoSelectedTask[indexValue].IsTravelHistory;
                        req.jwtToken = listYesNoSelectedTask[indexValue].JwtToken;
                        req.facilityId = listYesNoSelectedTask[indexValue].FacilityId;



                        // A new HttpClient is created and disposed for each row posted.
                        using (var client = new HttpClient())
                        {

                            var contentType = "application/json";
                            var reqJSON = JsonConvert.SerializeObject(req);
                            string requestUrl = "";
                            // isFacility only chooses between the two endpoints; the request body
                            // is built the same way either way.
                            requestUrl = AppConstants.addCovidSymptoms;
                            if (isFacility)
                            {
                                requestUrl = AppConstants.addFacilityCovidSymptoms;
                            }
                            // The serialized model is sent as UTF-8 JSON. A non-success status is
                            // not thrown here, so the body is still read and tracked.
                            HttpResponseMessage request = await client.PostAsync(AppConstants.baseUrl + requestUrl, new StringContent(reqJSON, Encoding.UTF8, contentType));
                            // The body is read before the status check so the tracking event below
                            // includes it for failed posts too. When the row has a JWT, the
                            // tracked request text has it replaced by "***".
                            var content = await request.Content.ReadAsStringAsync();
                            //wsanalitics
                            Analytics.Client.Track(
                                          Settings.MobilePhone,
                                          "Covid-19 Offline Sync",
                                          new Properties()
{
                            { "Request JSON ", string.IsNullOrEmpty(req.jwtToken) ? reqJSON : reqJSON.Replace(req.jwtToken, "***")},
                            { "StatusCode ", request.StatusCode.ToString()??"" },
                            { "Response ", content },
                            { "Exception Class ", "Shift_Summary/CGNormalCoronaSymptoms" },


                                          });

                            // Only a success status leads to parsing the body as JsonResponseTask
                            // and tracking its code and message. A body that fails to parse, or
                            // parses to null, throws into the outer catch.
                            if (request.IsSuccessStatusCode)
                            {
                                request.EnsureSuccessStatusCode();
                                var contents = JsonConvert.DeserializeObject<JsonResponseTask>(content);
                                var responseJSON = contents.responseCode;
                                //success
                                Analytics.Client.Track(
                                           Settings.MobilePhone,
                                           "Response",
                                           new Properties()
{
                            { "Response Code ", contents.responseCode},
                            { "Response Message ", contents.responseMessage},
                            { "Response WS ", requestUrl},
                                           });

                                // The loading indicator is hidden after a successful post; a
                                // failed post leaves it as it was.
                                indicatorLayout.IsVisible = false;
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                //exception
                Analytics.Client.Track(
                                        Settings.MobilePhone,
                                        "Exception",
                                        new Properties()
{
                            { "Exception ", e.StackTrace},
                            { "Exception Message ", e.Message},
                            { "Exception Class ", "Date_Shifts/CGNormalCoronaSymptoms" },

                                        });
            }
        }

        //Question for facility client Covid Symptoms
        public async Task Facility_CoronaSymptoms(string aptId, bool isFacility)
        {
            // Follows the same structure as CGNormalCoronaSymptoms: resolve the signatures, then
            // send one POST per facility symptom row, with failures outside the signature block
            // logged and ending the method.
            try
            {
                string coronaSign1 = "";
                string coronaSign2 = "";
                // Reads the same signature table as the normal path, keyed by the appointment id
                // passed in.
                ObservableCollection<CoronaSignature> coronaSignature = await dbOffline.GetCoronaSignatureData(aptId);
                List<CoronaSignature> signData = coronaSignature.ToList<CoronaSignature>();

                try
                {
                    if (signData.Count > 0)
                    {
                        // The last signature row wins here too. A caregiver signature is in this
                        // table only when it was kept offline; it is uploaded like the client's.
                        foreach (CoronaSignature coronaSign in signData)
                        {
                            // The client value is reset for each row to either a blob URL or "No
                            // Sign", so the last row decides it.
                            string coronaImage = "";
                            if (!string.IsNullOrWhiteSpace(coronaSign.ClientSignature))
                            {
                                string imgPath2 = await DependencyService.Get<IFileStore>().Get_SavedFileStream(coronaSign.ClientSignature);
                                coronaImage = AppConstants.blobImgURI + imgPath2;
                            }
                            else
                            {
                                coronaImage = "No Sign";
                            }

                            coronaSign1 = coronaImage;
                            // Unlike the client value, a blank caregiver signature does not
                            // overwrite coronaSign2; it keeps an earlier row's value or stays
                            // empty.
                            if (!string.IsNullOrWhiteSpace(coronaSign.CaregiverSignature))
                            {
                                string imgPath2 = await DependencyService.Get<IFileStore>().Get_SavedFileStream(coronaSign.CaregiverSignature);
                                coronaSign2 = AppConstants.blobImgURI + imgPath2;
                            }
                            // The same fixed 85 is set here for each signature row.
                            circularProgressBar.Progress = 85;
                        }
                    }
                }
                catch (Exception exe1) { };
                ObservableCollection<FacilityClient_CoronaSymptoms> coronaInfo;
                // Rows come from the facility client symptoms table, not the normal-shift table
                // that CGNormalCoronaSymptoms reads.
                coronaInfo = await dbOffline.Get_Fac_CL_Corona(aptId);
                List<FacilityClient_CoronaSymptoms> listYesNoSelectedTask = coronaInfo.ToList<FacilityClient_CoronaSymptoms>();




                if (listYesNoSelectedTask.Count > 0)
                {
                    for (int indexValue = 0; indexValue < listYesNoSelectedTask.Count; indexValue++)
                    {
                        // This is the model nested under FacilityClients_Covid19, a different type
                        // from the CoronaSymptomsModel that the static using of Covid_19 brings in
                        // for the normal path.
                        Views_Shifts.ShiftOptions.FacilityClients_Covid19.CoronaSymptomsModel req = new Views_Shifts.ShiftOptions.FacilityClients_Covid19.CoronaSymptomsModel();
                        req.list = listYesNoSelectedTask[indexValue].FacilityShift_CoronaSymptomsList.ToArray();
                        req.appointmentId = listYesNoSelectedTask[indexValue].AppointmentId;
                        // The client signature comes from the signature table, and so does the
                        // caregiver signature when it was kept offline; otherwise the symptoms row
                        // supplies the caregiver signature itself.
                        req.clientSignature = coronaSign1;
                        req.caregiverSignature = string.IsNullOrWhiteSpace(coronaSign2) ? listYesNoSelectedTask[indexValue].CaregiverSignature : coronaSign2;
                        req.caregiverUUID = listYesNoSelectedTask[indexValue].CaregiverUUID;
                        req.facilityId = listYesNoSelectedTask[indexValue].FacilityId;
                        req.isCoronaSymptoms = listYesNoSelectedTask[indexValue].IsCoronaSymptoms;
                        req.isTravelHistory = listYesNoSelectedTask[indexValue].IsTravelHistory;
                        req.jwtToken = listYesNoSelectedTask[indexValue].JwtToken;
                        req.facilityId = listYesNoSelectedTask[indexValue].FacilityId;



                        using (var client = new HttpClient())
                        {

                            var contentType = "application/json";
                            var reqJSON = JsonConvert.SerializeObject(req);
                            string requestUrl = "";
                            // The endpoint here is always addCovidSymptoms, the same one
                            // CGNormalCoronaSymptoms uses when isFacility is false.
                            requestUrl = AppConstants.addCovidSymptoms;


                            HttpResponseMessage request = await client.PostAsync(AppConstants.baseUrl + requestUrl, new StringContent(reqJSON, Encoding.UTF8, contentType));
                            // As in the normal path, the body is read regardless of status and
                            // tracked with the JWT masked.
                            var content = await request.Content.ReadAsStringAsync();
                            //wsanalitics
                            Analytics.Client.Track(
                                          Settings.MobilePhone,
                                          "Facility Covid-19 Offline Sync",
                                          new Properties()
{
                            { "Request JSON ", string.IsNullOrEmpty(req.jwtToken) ? reqJSON : reqJSON.Replace(req.jwtToken, "***")},
                            { "StatusCode ", request.StatusCode.ToString()??"" },
                            { "Response ", content },
                            { "Exception Class ", "Shift_Summary/Facility_CoronaSymptoms" },


                                          });

                            // Only a success status is parsed and tracked as a response; a failed
                            // status ends this row silently and the loop moves on.
                            if (request.IsSuccessStatusCode)
                            {
                                request.EnsureSuccessStatusCode();
                                var contents = JsonConvert.DeserializeObject<JsonResponseTask>(content);
                                var responseJSON = contents.responseCode;
                                //success
                                Analytics.Client.Track(
                                           Settings.MobilePhone,
                                           "Response",
                                           new Properties()
{
                            { "Response Code ", contents.responseCode},
                            { "Response Message ", contents.responseMessage},
                            { "Response WS ", requestUrl},
                                           });

                                indicatorLayout.IsVisible = false;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                //exception
                Analytics.Client.Track(
                                        Settings.MobilePhone,
                                        "Exception",
                                        new Properties()
{
                            { "Exception ", ex.StackTrace},
                            { "Exception Message ", ex.Message},
                            { "Exception Class ", "Date_Shifts/Facility_CoronaSymptoms" },
                                        });
            }
        }

        /// <summary>
        /// For one facility shift, walks every client appointment stored under it and uploads that
        /// client's offline data, awaiting each step before starting the next.
        /// </summary>
        public async Task syncFacilityShifts(string aptId, bool isFacility)
        {
            // The methods in this file catch their own exceptions, so this catch mainly covers the
            // client list read and the other steps.
            try
            {
                //Client Available

                ObservableCollection<AppointmentInfo_Fac_Clients> clientsInfo = await dbOffline.GetClientsList(aptId);
                List<AppointmentInfo_Fac_Clients> clientList = clientsInfo.ToList<AppointmentInfo_Fac_Clients>();
                // 71 points of the bar are split evenly across the clients. For example, with 4
                // clients stepProgrees is 17.75 and the first client shows 9 + 17.75 = 26.75.
                double equalProgress = 71.0;
                double stepProgrees = 0;
                // equalProgress is 71 at this point, so the branch always runs. With no clients
                // the division yields infinity, but the loop below then does not run and the bar
                // is not touched.
                if (equalProgress > 0)
                {
                    stepProgrees = equalProgress / clientList.Count;
                    equalProgress = 9 + (equalProgress / clientList.Count);
                }

                // Each client's uploads run in this fixed order, each awaited, so a slow request
                // delays every step after it.
                foreach (AppointmentInfo_Fac_Clients client in clientList)
                {
                    circularProgressBar.Progress = equalProgress;
                    // Both Covid uploads run for every client; isFacility is passed through, so
                    // the normal upload may use the facility endpoint.
                    await CGNormalCoronaSymptoms(client.AppointmentId, isFacility);
                    await Facility_CoronaSymptoms(client.AppointmentId, isFacility);
                    await Call_Fac_ClientSavedSignatures(client.AppointmentId, isFacility);
                    await selectedTask(client.AppointmentId, isFacility);
                    await syncVitals(client.AppointmentId, isFacility);
                    await syncMedication(client.AppointmentId, isFacility);
                    await syncWellness(client.AppointmentId, isFacility);
                    await syncPain(client.AppointmentId, isFacility);
                    await Sync_FeedingData(client.AppointmentId, isFacility);
                    await Sync_Fac_Clients_Notes(client.AppointmentId, isFacility);
                    await Save_Fac_Activities(client.AppointmentId, isFacility);
                    await Save_Fac_CL_Attendance(client.AppointmentId);
                    await addClientBowelMovement(client.AppointmentId, isFacility);
                    await syncWellnessActivity(client.AppointmentId, isFacility);
                    await SaveAlerts(client.AppointmentId, isFacility);
                    await addObservationsTask(client.AppointmentId);
                    await addBehaviorsTask(client.AppointmentId);
                    // The next value is built from the bar's current value, not from
                    // equalProgress, so progress set by the steps becomes the base. If a signature
                    // loop left 85 and the step is 17.75, the next client shows 102.75.
                    equalProgress = circularProgressBar.Progress + stepProgrees;
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace and message are tracked. The loop is not resumed, so
                // clients after the failing one are not uploaded.
                Analytics.Client.Track(
                             Settings.MobilePhone,
                            "Exception",
                            new Properties() {
                            { "Exception ", ex.StackTrace},
                            { "Exception Message ", ex.Message},
                                       { "Exception Class ", "Date_Shifts" },

                            });
            }
        }


        /// <summary>
        /// Posts each stored row's list of client UUIDs, with the caregiver and facility shift id,
        /// to addCoronaForFacility.
        /// </summary>
        public async Task selectedCoronaClients(string aptId, bool isFacility)
        {
            try
            {
                ObservableCollection<CoronaSymptomsInfo> coronaClient = await dbOffline.GetCoronaClients(aptId);
                List<CoronaSymptomsInfo> listYesNoSelectedTask = coronaClient.ToList<CoronaSymptomsInfo>();


                if (listYesNoSelectedTask.Count > 0)
                {
                    for (int indexValue = 0; indexValue < listYesNoSelectedTask.Count; indexValue++)
                    {
                        ReqJsonAddCoronaForFacility req = new ReqJsonAddCoronaForFacility();
                        req.careClientUUIDList = listYesNoSelectedTask[indexValue].ListCoronaUUID;
                        req.caregiverUUID = listYesNoSelectedTask[indexValue].CaregiverUUID;
                        req.facilityShiftId = listYesNoSelectedTask[indexValue].FacilityShiftId;
                        // The token comes from the current session setting, not from the stored
                        // row as in the symptom uploads.
                        req.jwtToken = Settings.SessionId;
                        using (var client = new HttpClient())
                        {

                            var contentType = "application/json";
                            var reqJSON = JsonConvert.SerializeObject(req);

                            HttpResponseMessage req2 = await client.PostAsync(AppConstants.baseUrl + AppConstants.addCoronaForFacility, new StringContent(reqJSON, Encoding.UTF8, contentType));
                            // Unlike the symptom uploads, the response body is read only on
                            // success, and a failed status is neither thrown nor tracked.
                            if (req2.IsSuccessStatusCode)
                            {
                                req2.EnsureSuccessStatusCode();
                                var content = await req2.Content.ReadAsStringAsync();
                                var contents = JsonConvert.DeserializeObject<JsonResponseTask>(content);
                                var responseJSON = contents.responseCode;

                                //success
                                Analytics.Client.Track(
                                           Settings.MobilePhone,
                                           "Response",
                                           new Properties()
{
                            { "Response Code ", contents.responseCode},
                            { "Response Message ", contents.responseMessage},
                            { "Response WS ", AppConstants.addCoronaForFacility},
                                           });

                                indicatorLayout.IsVisible = false;

                            }

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                //exception
                Analytics.Client.Track(
                                        Settings.MobilePhone,
                                        "Exception",
                                        new Properties()
{
                            { "Exception ", ex.StackTrace},
                            { "Exception Message ", ex.Message},
                            { "Exception Class ", "Date_Shifts" },
                                        });
            }
        }

        //Method to add selected YesNo tasks
        public async Task addObservationsTask(string aptId)
        {
            // Only the first stored row is sent. With no rows, indexing [0] throws and the empty
            // catch ends the method without posting or logging.
            try
            {
                List<ClientObservationsTable> yesNoTasks = (await dbOffline.GetObservationsYesNoTasks(aptId)).ToList<ClientObservationsTable>();
                using (var client = new HttpClient())
                {

                    JsonAdd_CLO_QAnswers req = new JsonAdd_CLO_QAnswers();
                    // The session token is used rather than a stored per-row token.
                    req.jwtToken = Settings.SessionId;
                    req.appointmentId = aptId;
                    req.careClientUUID = yesNoTasks[0].CareClientUUID;
                    req.caregiverUUID = yesNoTasks[0].CaregiverUUID;
                    // The row's yes/no answers are copied into an array for the question list
                    // field.
                    req.careClientObservationQuestionList = yesNoTasks[0].ListTaskYesNo.ToArray();
                    var contentType = "application/json";
                    string json_string = JsonConvert.SerializeObject(req);


                    HttpResponseMessage request = await client.PostAsync(AppConstants.baseUrl + AppConstants.addCLO_Questions, new StringContent(json_string, Encoding.UTF8, contentType));

                    // A non-success status throws here, so the tracking call below runs only for
                    // successful posts, and the empty catch hides the failure.
                    request.EnsureSuccessStatusCode();
                    var content = await request.Content.ReadAsStringAsync();
                    // The tracking call receives the endpoint, an empty second argument, the
                    // response body and the request text with the token masked.
                    Segment_Analytics.Segment_Webservice(AppConstants.addCLO_Questions, "", content, string.IsNullOrEmpty(req.jwtToken) ? json_string : json_string.Replace(req.jwtToken, "***"));


                }
            }
            catch (Exception ex) { }
        }


        /// <summary>
        /// Follows the same pattern as addObservationsTask for the behavior question answers: first
        /// stored row only, posted with the session token, failures swallowed.
        /// </summary>
        public async Task addBehaviorsTask(string aptId)
        {
            try
            {
                List<ClientBehaviorsTable> clientBehaviors = (await dbOffline.GetBehaviorsList(aptId)).ToList<ClientBehaviorsTable>();
                using (var client = new HttpClient())
                {

                    JsonResponseClientBehavioralModel req = new JsonResponseClientBehavioralModel();
                    req.jwtToken = Settings.SessionId;
                    req.appointmentId = aptId;
                    req.careClientUUID = clientBehaviors[0].CareClientUUID;
                    req.caregiverUUID = clientBehaviors[0].CaregiverUUID;
                    // BehaviorList is assigned as it stands, without conversion to an array.
                    req.careClientBehavioralQuestionList = clientBehaviors[0].BehaviorList;
                    var contentType = "application/json";
                    string json_string = JsonConvert.SerializeObject(req);

                    //wsanalitics
                    HttpResponseMessage request = await client.PostAsync(AppConstants.baseUrl + "/CareClientBehavioralWS/addCareClientBehavioralQuestionAnswer", new StringContent(json_string, Encoding.UTF8, contentType));
                    // A non-success status throws into the empty catch, which skips the tracking
                    // call.
                    request.EnsureSuccessStatusCode();
                    var content = await request.Content.ReadAsStringAsync();
                    Segment_Analytics.Segment_Webservice("/CareClientBehavioralWS/addCareClientBehavioralQuestionAnswer", "", content, string.IsNullOrEmpty(req.jwtToken) ? json_string : json_string.Replace(req.jwtToken, "***"));

                }
            }
            catch (Exception ex) { }
        }

        //Clockin Reason sync
        private async Task AddClockInReason(string aptId, bool v)
        {
            try
            {
                // Only the first clock-in reason row is ever considered.
                ObservableCollection<ClockInReasonTable> clockinResons = await dbOffline.GetClockInReasonData(aptId);
                List<ClockInReasonTable> reasonInfo = clockinResons.ToList<ClockInReasonTable>();
                if (reasonInfo.Count > 0)
                {
                    // A blank reason skips the upload entirely, so nothing is posted or tracked.
                    if (!string.IsNullOrWhiteSpace(reasonInfo[0].ClockInOutReason))
                    {
                        using (var client = new HttpClient())
                        {
                            // The body is built as a JObject with five fields copied from the
                            // stored row; it carries no jwtToken field.
                            JObject req = new JObject();
                            req.Add("isFacilityShift", reasonInfo[0].IsFacilityShift);
                            req.Add("appointmentId", reasonInfo[0].AppointmentId);
                            req.Add("clockInOutReason", reasonInfo[0].ClockInOutReason);
                            req.Add("caregiverUUID", reasonInfo[0].CaregiverUUID);
                            req.Add("reasonFor", reasonInfo[0].ReasonFor);
                            string reqJSON = JsonConvert.SerializeObject(req);
                            // The response status is not checked. Its text is passed to tracking
                            // along with the request, which has no token to mask.
                            HttpResponseMessage request = await client.PostAsync(AppConstants.baseUrl + "/PatientCheckIn/addClockInOutReason", new StringContent(reqJSON, Encoding.UTF8, "application/json"));
                            //wsanalitics
                            Segment_Analytics.Segment_Webservice("/PatientCheckIn/addClockInOutReason", "", request.StatusCode.ToString()??"", reqJSON);

                        }
                    }

                }


            }
            catch (Exception ex)
            {
                // Failures reading the table or posting are tracked under this method's own class
                // label.
                Analytics.Client.Track(
                 Settings.MobilePhone,
                "Exception",
                new Properties() {
                            { "Exception ", ex.StackTrace},
                            { "Exception Message ", ex.Message},
                                        { "Exception Class ", "Shift_Summaries/AddClockInReason" },


                                });
            }
        }
        //Clockout reason sync
        private async Task AddClockOutReason(string aptId, bool v)
        {
            try
            {
                // Reads the clock-out table but posts the same five fields to the same
                // addClockInOutReason endpoint as AddClockInReason.
                ObservableCollection<ClockOutReasonTable> clockinResons = await dbOffline.GetClockOutReasonData(aptId);
                List<ClockOutReasonTable> reasonInfo = clockinResons.ToList<ClockOutReasonTable>();
                // The count test comes first, and && short-circuits, so reasonInfo[0] is read only
                // when a row exists.
                if (reasonInfo.Count > 0 && !string.IsNullOrWhiteSpace(reasonInfo[0].ClockInOutReason))
                {
                    using (var client = new HttpClient())
                    {
                        //wsanalitics

                        JObject req = new JObject();
                        req.Add("isFacilityShift", reasonInfo[0].IsFacilityShift);
                        req.Add("appointmentId", reasonInfo[0].AppointmentId);
                        req.Add("clockInOutReason", reasonInfo[0].ClockInOutReason);
                        req.Add("caregiverUUID", reasonInfo[0].CaregiverUUID);
                        req.Add("reasonFor", reasonInfo[0].ReasonFor);
                        string reqJSON = JsonConvert.SerializeObject(req);
                        // As for clock-in, the status is not checked and is only passed to
                        // tracking as text.
                        HttpResponseMessage request = await client.PostAsync(AppConstants.baseUrl + "/PatientCheckIn/addClockInOutReason", new StringContent(reqJSON, Encoding.UTF8, "application/json"));
                        Segment_Analytics.Segment_Webservice("/PatientCheckIn/addClockInOutReason", "", request.StatusCode.ToString()??"", reqJSON);

                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are tracked under this method's own class label, separate from the
                // clock-in one.
                Analytics.Client.Track(
                 Settings.MobilePhone,
                "Exception",
                new Properties() {
                            { "Exception ", ex.StackTrace},
                            { "Exception Message ", ex.Message},
                                                        { "Exception Class ", "Shift_Summaries/AddClockOutReason" },


                                });
            }
        }



    }
}
