/*
 * Uploads a finished shift's locally stored records to the web service: goal outcomes,
 * skin-integrity details, the chosen delivery address, the check-in id lookup, caregiver and
 * client signatures, facility client signatures, and miles and expenses. Most methods read the
 * rows stored for one appointment id from the page's dbOffline store, build either a JSON body or
 * a form-encoded body, and post it to Constants.baseUrl plus an endpoint path, each using a new
 * HttpClient. In the methods that branch on flagFacility, true switches to a facility endpoint and
 * sends the same id under facilityId instead of appointmentId. Failures are caught inside each
 * method and either reported to Segment analytics or dropped, so callers never see an exception.
 * Besides posting, the methods write shared page state: saveClockOut_Id and the progress of
 * circularProgressBar.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.Data;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home.Views_Shifts;
using Garsania.Models.ResponseJSON;
using Xamarin.Essentials;
using Syncfusion.XForms.ProgressBar;
using Garsania.LocalDB;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Net.Http;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using System.Text;
using System.Linq;
using Garsania.Interfaces;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Shift_Summaries : ContentPage
    {
        /// <summary>
        /// Flattens the appointment's stored goals into one request. Every nowCompObjectiveMapping
        /// entry under every objective of every goal becomes one ReqGoalList item, but only if its
        /// GoalMet is not blank. Example: one goal with two objectives holding 3 and 2 mappings,
        /// one of them with a blank GoalMet, yields 4 items. The header ids come from the first
        /// stored row, so when no rows exist list[0] throws, nothing is posted and the catch
        /// reports it.
        /// </summary>
        private async Task AddGoalsData(string aptId, bool v)
        {
            // Declared outside the try so the catch can attach whatever was serialized; it stays
            // empty if the failure happens before serialization.
            string reqJSON = "";
            try
            {
                var list = (await dbOffline.GetGoals(aptId)).ToList();
                ReqGoalsModel model = new ReqGoalsModel();
                model.appointmentId = list[0].AppointmentId;
                model.loginUUID = list[0].LoginUUID;
                List<ReqGoalList> tempList = new List<ReqGoalList>();
                foreach (var goal in list)
                {
                    for (int i = 0; i < goal.ObjectiveList.Count; i++)
                    {
                        // Objectives with no mapping list add nothing to the request.
                        if (goal.ObjectiveList[i].nowCompObjectiveMapping != null)
                        {
                            for (int j = 0; j < goal.ObjectiveList[i].nowCompObjectiveMapping.Count; j++)
                            {
                                if (!string.IsNullOrWhiteSpace(goal.ObjectiveList[i].nowCompObjectiveMapping[j].GoalMet))
                                {
                                    ReqGoalList reqList = new ReqGoalList();
                                    reqList.goalMet = goal.ObjectiveList[i].nowCompObjectiveMapping[j].GoalMet;
                                    reqList.id = goal.ObjectiveList[i].nowCompObjectiveMapping[j].Id;
                                    reqList.other = goal.ObjectiveList[i].nowCompObjectiveMapping[j].Other;
                                    reqList.promptedTime = goal.ObjectiveList[i].nowCompObjectiveMapping[j].promptedTime;
                                    // Only the Intervention text of each entry is sent, in stored
                                    // order.
                                    List<string> interventionList = new List<string>();
                                    for (int k = 0; k < goal.ObjectiveList[i].nowCompObjectiveMapping[j].interventionList.Count; k++)
                                    {
                                        interventionList.Add(goal.ObjectiveList[i].nowCompObjectiveMapping[j].interventionList[k].Intervention);
                                    }
                                    reqList.interventionList = interventionList;
                                    tempList.Add(reqList);
                                }
                            }
                        }
                    }
                }
                model.list = tempList;
                using (var httpClient = new HttpClient())
                {
                    reqJSON = JsonConvert.SerializeObject(model);
                    // Only the response status code is used, and only for the analytics log; the
                    // body is not read and a non-success status does not throw here.
                    HttpResponseMessage request = await httpClient.PostAsync(Constants.baseUrl + "/CareClientNowCompObjectiveWS/addCareClientNowCompGoalObjectiveMapping", new StringContent(reqJSON, Encoding.UTF8, "application/json"));
                    Segment_Analytics.Segment_Webservice("/CareClientNowCompObjectiveWS/addCareClientNowCompGoalObjectiveMapping", "", request.StatusCode.ToString() ?? "", reqJSON);
                }
            }
            catch (Exception ex)
            {
                // Reports any failure, whether in the lookup, serialization or network call, with
                // the stack trace, message, the request JSON built so far and the endpoint path.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace }
                    ,{"Exception Message ", ex.Message }
                    ,{"Exception Class ","Shift_Summarries" }
                    ,{"Request", reqJSON}
                    ,{"WS", "/CareClientNowCompObjectiveWS/addCareClientNowCompGoalObjectiveMapping"}
                });

            }
        }

        /// <summary>
        /// Sends only the first stored skin-integrity row for the appointment, copying its ids,
        /// comments, intake values and ListSkinIssues into ReqSkinIntegrity; further rows are not
        /// sent. With no rows, nothing is posted and nothing is logged.
        /// </summary>
        private async Task AddSkinIntegrity(string aptId, bool v)
        {
            string reqJSON = "";
            try
            {
                var skinIntegrityList = (await dbOffline.GetSkinIntegrityData(aptId)).ToList();
                if (skinIntegrityList.Count > 0)
                {
                    using (var httpClient = new HttpClient())
                    {
                        ReqSkinIntegrity integrityData = new ReqSkinIntegrity();
                        integrityData.caregiverUUID = skinIntegrityList[0].CaregiverUUID;
                        integrityData.appointmentId = skinIntegrityList[0].AppointmentId;
                        integrityData.careClientUUID = skinIntegrityList[0].CareClientUUID;
                        integrityData.loginUUID = skinIntegrityList[0].LoginUUID;
                        integrityData.comments = skinIntegrityList[0].Comments;
                        integrityData.skinIntake = skinIntegrityList[0].SkinIntake;
                        integrityData.skinNotIntake = skinIntegrityList[0].SkinNotIntake;
                        integrityData.list = skinIntegrityList[0].ListSkinIssues;
                        reqJSON = JsonConvert.SerializeObject(integrityData);
                        // As with the goals upload, the response body is not read and only the
                        // status code reaches the analytics log.
                        HttpResponseMessage request = await httpClient.PostAsync(Constants.baseUrl + "/SkinIntegrityWS/addSkinIntegrityDetail", new StringContent(reqJSON, Encoding.UTF8, "application/json"));
                        Segment_Analytics.Segment_Webservice("/SkinIntegrityWS/addSkinIntegrityDetail", "", request.StatusCode.ToString() ?? "", reqJSON);
                    }
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace }
                    ,{"Exception Message ", ex.Message }
                    ,{"Exception Class ","Shift_Summarries" }
                    ,{"Request", reqJSON}
                    ,{"WS", "/SkinIntegrityWS/addSkinIntegrityDetail"}
                });
            }
        }

        /// <summary>
        /// Posts which delivery address was used for the clock-in or clock-out, as a JSON object
        /// built from the first stored address row. That row's UUID goes out as createdBy and its
        /// Id as careDeliveryAddressId. Every exception here is swallowed with nothing logged,
        /// including the one raised when no address row exists.
        /// </summary>
        private async Task AddClientMultipleAddress(string aptId, bool v)
        {
            try
            {
                var addList = (await dbOffline.Get_ClientAddress(aptId)).ToList();
                using (var httpClient = new HttpClient())
                {
                    JObject Addval = new JObject();
                    Addval.Add("appointmentId", aptId);
                    Addval.Add("createdBy", addList[0].UUID);
                    Addval.Add("careDeliveryAddressId", addList[0].Id);
                    // careClientSelfAddress is true only when AddressType is exactly "self"
                    // (ordinal, case-sensitive). A blank, null or any other value, such as "Self",
                    // gives false.
                    if (!string.IsNullOrWhiteSpace(addList[0].AddressType))
                    {
                        if (addList[0].AddressType.Equals("self"))
                        {
                            Addval.Add("careClientSelfAddress", true);
                        }
                        else
                        {
                            Addval.Add("careClientSelfAddress", false);
                        }
                    }
                    else
                    {
                        Addval.Add("careClientSelfAddress", false);
                    }

                    string contentType = "application/json";
                    string finalReqJSON = JsonConvert.SerializeObject(Addval);
                    HttpResponseMessage request = await httpClient.PostAsync(Constants.baseUrl + "/PatientCheckIn/addCareDeliveryAddressForClockInOut", new StringContent(finalReqJSON, Encoding.UTF8, contentType));
                    // The response body is read so it can be passed to the analytics call together
                    // with the status code and the request JSON.
                    var resultStatus = await request.Content.ReadAsStringAsync();

                    Segment_Analytics.Segment_Webservice("/PatientCheckIn/addCareDeliveryAddressForClockInOut", request.StatusCode.ToString() ?? "", resultStatus, finalReqJSON);

                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Asks the server whether the caregiver is checked in for the shift described by the
        /// ClockOut_Table row, and stores the returned checkInId in saveClockOut_Id. The field is
        /// cleared first, so it ends empty unless the call succeeds and answers with response code
        /// "102". A non-success status makes EnsureSuccessStatusCode throw into the catch, which
        /// also leaves the field empty.
        /// </summary>
        async public Task Call_CheckInID(ClockOut_Table aptId, bool flagFacility)
        {
            try
            {
                saveClockOut_Id = "";
                using (var httpClient = new HttpClient())
                {

                    // The body is form-encoded, not JSON. The session id comes from Settings
                    // rather than from the table row.
                    var reqClockInJSON = new FormUrlEncodedContent(new[]
                    {
                       new KeyValuePair<string, string>("employeeId", aptId.CaregiverUUID),
                       new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                       new KeyValuePair<string, string>("clientLocationId", aptId.ClientLocationId),
                       new KeyValuePair<string, string>("appointmentId", aptId.AppointmentId)
                    });
                    var checkedInURL = Constants.checkCheckedIn;
                    // For a facility shift both the endpoint and the body change. The row's
                    // AppointmentId is sent under the key facilityId instead of appointmentId, and
                    // the other three fields stay the same.
                    if (flagFacility)
                    {
                        checkedInURL = Constants.checkFacilityCheckedIn;
                        reqClockInJSON = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("employeeId", aptId.CaregiverUUID),
                            new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                            new KeyValuePair<string, string>("clientLocationId", aptId.ClientLocationId),
                            new KeyValuePair<string, string>("facilityId", aptId.AppointmentId)
                        });
                    }
                    var checkedinRequest = await httpClient.PostAsync(Constants.baseUrl + checkedInURL, reqClockInJSON);
                    checkedinRequest.EnsureSuccessStatusCode();
                    var resultStatus = await checkedinRequest.Content.ReadAsStringAsync();
                    // If the body is empty, the parse returns null and reading ResponseCode
                    // throws. Invalid JSON makes the parse itself throw. In either case the catch
                    // handles it and saveClockOut_Id stays empty.
                    var checkedResult = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(resultStatus);
                    var checkResponseCode = checkedResult.ResponseCode;

                    Segment_Analytics.Segment_Webservice(checkedInURL, checkedResult.ResponseCode, resultStatus, "");

                    if (checkResponseCode.Equals("102"))
                    {
                        saveClockOut_Id = checkedResult.checkInId;
                    }
                }
            }
            catch (Exception ex)
            {
                // The report carries no request data. saveClockOut_Id keeps the empty value set at
                // the start.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace }
                    ,{"Exception Message ", ex.Message }
                    ,{"Exception Class ","Date_Shifts" }
                });

            }
        }

        /// <summary>
        /// Uploads the caregiver signature, the client signature and an optional client voice
        /// recording for each stored signature row, with one post per row. Each local file name is
        /// passed to IFileStore, and the returned value is prefixed with Constants.blobImgURI to
        /// form the URL. All rows share one try, so an exception on any row stops the remaining
        /// rows and is reported once. The progress bar moves to 85 before each post and to 90 after
        /// it.
        /// </summary>
        public async Task Call_SaveSignatures(string aptId, bool flagFacility)
        {
            try
            {
                var signatureData = (await dbOffline.GetSignatureData(aptId)).ToList();
                if (signatureData.Count > 0)
                {
                    foreach (var data in signatureData)
                    {
                        string clientsSign = "";
                        // A blank client signature is sent as the literal text "No Sign" rather
                        // than an empty string.
                        if (!string.IsNullOrWhiteSpace(data.ClientSignature))
                        {
                            var clientsignURL = await DependencyService.Get<IFileStore>().Get_SavedFileStream(data.ClientSignature);
                            clientsSign = Constants.blobImgURI + clientsignURL;
                        }
                        else
                        {
                            clientsSign = "No Sign";
                        }

                        string voiceUrl = "";
                        if (!string.IsNullOrWhiteSpace(data.VoiceUrl))
                        {
                            // The stored recording name gets the appointment id and a platform
                            // extension: .wav on iOS, .3gpp elsewhere. Example: VoiceUrl "rec" and
                            // AppointmentID "42" on Android look up "rec_42.3gpp". A blank
                            // VoiceUrl sends an empty clientAudioSignatureUrl.
                            if (DeviceInfo.Platform.Equals(DevicePlatform.iOS))
                            {
                                var voiceURL = await DependencyService.Get<IFileStore>().Get_VoiceFileStream(data.VoiceUrl + "_" + data.AppointmentID + ".wav");
                                voiceUrl = Constants.blobImgURI + voiceURL;
                            }
                            else
                            {
                                var voiceURL = await DependencyService.Get<IFileStore>().Get_VoiceFileStream(data.VoiceUrl + "_" + data.AppointmentID + ".3gpp");
                                voiceUrl = Constants.blobImgURI + voiceURL;
                            }
                        }
                        else
                        {
                            voiceUrl = "";
                        }

                        // The caregiver signature has no blank check. It is always passed to the
                        // file store and prefixed, whatever CaregiverSignature holds.
                        var signatureURL = await DependencyService.Get<IFileStore>().Get_SavedFileStream(data.CaregiverSignature);
                        signatureURL = Constants.blobImgURI + signatureURL;
                        circularProgressBar.Progress = 85;
                        using (var httpClient = new HttpClient())
                        {

                            // The appointment form sends miles as an empty string. The facility
                            // form below leaves miles out and sends the id as facilityId.
                            var reqSaveSignLogin = new FormUrlEncodedContent(new[]
                            {
                                new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                                new KeyValuePair<string, string>("appointmentId", data.AppointmentID),
                                new KeyValuePair<string, string>("caregiverUUID", data.CGUUID),
                                new KeyValuePair<string, string>("signatureUrl", signatureURL),
                                new KeyValuePair<string, string>("miles", ""),
                                new KeyValuePair<string, string>("clientSignatureUrl", clientsSign),
                                new KeyValuePair<string, string>("clientAudioSignatureUrl", voiceUrl)
                            });
                            var saveSignUrl = Constants.appointmentMiles;
                            if(flagFacility)
                            {
                                saveSignUrl = Constants.saveFacilitySignature;
                                reqSaveSignLogin = new FormUrlEncodedContent(new[]
                                {
                                    new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                                    new KeyValuePair<string, string>("facilityId", data.AppointmentID),
                                    new KeyValuePair<string, string>("caregiverUUID", data.CGUUID),
                                    new KeyValuePair<string, string>("signatureUrl", signatureURL),
                                    new KeyValuePair<string, string>("clientSignatureUrl", clientsSign),
                                    new KeyValuePair<string, string>("clientAudioSignatureUrl", voiceUrl)
                                });
                            }

                            // EnsureSuccessStatusCode throws on a non-success status, which ends
                            // the loop for the remaining rows. The parsed ResponseCode is only
                            // logged and does not change the flow.
                            var request = await httpClient.PostAsync(Constants.baseUrl + saveSignUrl, reqSaveSignLogin);
                            request.EnsureSuccessStatusCode();
                            var resultStatus = await request.Content.ReadAsStringAsync();
                            var checkResult = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(resultStatus);
                            var resultResponseCode = checkResult.ResponseCode;
                            Segment_Analytics.Segment_Webservice(saveSignUrl, checkResult.ResponseCode, resultStatus, "");
                            circularProgressBar.Progress = 90;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace }
                    ,{"Exception Message ", ex.Message }
                    ,{"Exception Class ","Date_Shifts" }
                });
            }
        }

        /// <summary>
        /// Posts each stored facility client signature for the shift as JSON, one request per row.
        /// Signature and voice files are resolved through IFileStore the same way as in
        /// Call_SaveSignatures: blank signatures become "No Sign" and a blank voice name gives an
        /// empty voiceUrl. The aptId argument is sent as appointmentID for every row.
        /// </summary>
        public async Task Call_Fac_ClientSavedSignatures(string aptId, bool flagFacility)
        {
            string reqJSON = "";
            try
            {
                ObservableCollection<Fac_CL_SignTable> facCL_SignatureData = await dbOffline.GetFacCLSignatureData(aptId);
                List<Fac_CL_SignTable> signData = facCL_SignatureData.ToList();
                // These are declared outside the loop, but both branches reassign them on every
                // pass, so each row's values replace the previous row's.
                string clientSign = "";
                string voiceUrl = "";
                if (signData.Count > 0)
                {
                    foreach (var data in signData)
                    {
                        if (!string.IsNullOrWhiteSpace(data.SignatureUrl))
                        {
                            var clientsignURL = await DependencyService.Get<IFileStore>().Get_SavedFileStream(data.SignatureUrl);
                            clientSign = Constants.blobImgURI + clientsignURL;
                        }
                        else
                        {
                            clientSign = "No Sign";
                        }

                        if (!string.IsNullOrWhiteSpace(data.VoiceUrl))
                        {
                            if (DeviceInfo.Platform.Equals(DevicePlatform.iOS))
                            {
                                var voiceURL = await DependencyService.Get<IFileStore>().Get_VoiceFileStream(data.VoiceUrl + "_" + data.AppointmentId + ".wav");
                                voiceUrl = Constants.blobImgURI + voiceURL;
                            }
                            else
                            {
                                var voiceURL = await DependencyService.Get<IFileStore>().Get_VoiceFileStream(data.VoiceUrl + "_" + data.AppointmentId + ".3gpp");
                                voiceUrl = Constants.blobImgURI + voiceURL;
                            }
                        }
                        else
                        {
                            voiceUrl = "";
                        }
                        using (var httpClient = new HttpClient())
                        {
                            var contentType = "application/json";
                            JObject Addval = new JObject();
                            Addval.Add("appointmentID", aptId);
                            // The shift id, client UUID and login UUID come from the current
                            // row, so each post carries that row's ids along with its
                            // signature and voice URLs.
                            Addval.Add("facilityShiftId", data.FacilityShiftId);
                            Addval.Add("signatureUrl", clientSign);
                            Addval.Add("voiceUrl", voiceUrl);
                            Addval.Add("careClientUUID", data.CareClientUUID);
                            Addval.Add("loginUUID", data.LoginUUID);
                            // reqJSON keeps a serialized copy for the analytics call and the
                            // catch. The body actually posted is built from Addval.ToString(),
                            // which carries the same fields.
                            reqJSON = JsonConvert.SerializeObject(Addval);

                            var request = await httpClient.PostAsync(Constants.baseUrl + "/FacilityShiftWS/addCareClientSignatureForFacilityShift", new StringContent(Addval.ToString(), Encoding.UTF8, contentType));
                            // A failure on any row throws out of the loop, so later rows are not
                            // posted. The catch logs the endpoint and the last request JSON that
                            // was built.
                            request.EnsureSuccessStatusCode();
                            var resultStatus = await request.Content.ReadAsStringAsync();
                            var checkResult = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(resultStatus);
                            var resultResponseCode = checkResult.ResponseCode;
                            Segment_Analytics.Segment_Webservice("/FacilityShiftWS/addCareClientSignatureForFacilityShift", checkResult.ResponseCode, resultStatus, reqJSON);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace }
                    ,{"Exception Message ", ex.Message }
                    ,{"Exception Class ","Shift_Summaries" }
                    ,{"API", "/FacilityShiftWS/addCareClientSignatureForFacilityShift"}
                    ,{"Req Json" , reqJSON}
                });
            }
        }

        /// <summary>
        /// Sends the miles, expenses, comments, workSafe value, reason and shift-experience text
        /// stored for the appointment, as one form post per row. Each row has its own try, so a row
        /// that fails is skipped silently and the loop goes on. Only a failure while reading the
        /// local rows reaches the outer catch and is reported.
        /// </summary>
        public async Task Call_SaveMilesExpenses(string aptId, bool flagFacility)
        {
            try
            {
                var otherCommentsData = (await dbOffline.GetMilesExpenses(aptId)).ToList();
                if (otherCommentsData.Count > 0)
                {
                    String Miles = "";
                    String Comments = "";
                    String Expenses = "";
                    string Trans_Cost = "";
                    // These locals live outside the loop and carry over between rows. Each is
                    // reassigned for every row except strHows_Shift, which changes only when the
                    // row's HowsShift is not blank. A blank value therefore keeps the text set by
                    // an earlier row, or the empty start value.
                    string strHows_Shift = "";

                    foreach (var data in otherCommentsData)
                    {
                        try
                        {
                            try
                            {
                                Miles = data.Miles;
                            }
                            catch (Exception ex)
                            {
                                Miles = "";
                            }

                            try
                            {
                                Comments = data.Comments;
                            }
                            catch (Exception ex)
                            {
                                Comments = "";
                            }

                            try
                            {
                                Expenses = data.Expenses;
                            }
                            catch (Exception exx)
                            {
                                Expenses = "";
                            }


                            try
                            {
                                // The WorkSafe column is held in Trans_Cost and sent under the
                                // form key workSafe.
                                Trans_Cost = data.WorkSafe;
                            }
                            catch (Exception ex)
                            {
                                Trans_Cost = "";
                            }


                            try
                            {
                                if (!string.IsNullOrWhiteSpace(data.HowsShift))
                                {
                                    strHows_Shift = data.HowsShift;
                                }

                            }
                            catch (Exception ex)
                            {
                                strHows_Shift = "";
                            }

                            string reason = "";
                            try
                            {
                                reason = data.Reason;
                            }
                            catch (Exception ex)
                            {
                                reason = "";
                            }

                            // With no internet access, the row is skipped without posting or
                            // reporting anything.
                            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                            {
                                using (var httpClient = new HttpClient())
                                {

                                    // isCoronaSymptoms is sent only in the appointment form. The
                                    // facility form leaves it out and adds caregiverUUID instead.
                                    var reqLogin = new FormUrlEncodedContent(new[]
                                    {
                                        new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                                        new KeyValuePair<string, string>("appointmentId", data.AppointmentId),
                                        new KeyValuePair<string, string>("expenses", Expenses),
                                        new KeyValuePair<string, string>("comments", Comments),
                                        new KeyValuePair<string, string>("workSafe", Trans_Cost),
                                        new KeyValuePair<string, string>("miles", Miles),
                                        new KeyValuePair<string, string>("isCoronaSymptoms", data.IsCoronaSymptoms),
                                        new KeyValuePair<string, string>("reason", reason),
                                        new KeyValuePair<string, string>("caregiverShiftExperience", strHows_Shift)
                                    });
                                    var url = Constants.AddOtherTasks;
                                    if (flagFacility)
                                    {
                                        url = Constants.addFacilityMilesExpenses;
                                        // caregiverUUID comes from the page's shiftDetails_List
                                        // entry whose appointmentId equals aptId. If no entry
                                        // matches, First throws, the per-row catch swallows it and
                                        // that row is not posted.
                                        reqLogin = new FormUrlEncodedContent(new[]
                                        {
                                            new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                                            new KeyValuePair<string, string>("facilityId", data.AppointmentId),
                                            new KeyValuePair<string, string>("expenses", Expenses),
                                            new KeyValuePair<string, string>("comments", Comments),
                                            new KeyValuePair<string, string>("workSafe", Trans_Cost),
                                            new KeyValuePair<string, string>("miles", Miles),
                                            new KeyValuePair<string, string>("reason", reason),
                                            new KeyValuePair<string, string>("caregiverShiftExperience", strHows_Shift),
                                            new KeyValuePair<string, string>("caregiverUUID", shiftDetails_List.First(x => x.appointmentId == aptId).caregiverUUID)
                                        });
                                    }

                                    var request = await httpClient.PostAsync(Constants.baseUrl + url, reqLogin);
                                    // A non-success status or an unparsable body throws into the
                                    // per-row catch. ResponseCode is neither logged nor checked,
                                    // and progress reaches 80 only after a successful response.
                                    request.EnsureSuccessStatusCode();
                                    var resultStatus = await request.Content.ReadAsStringAsync();
                                    var checkResult = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(resultStatus);
                                    var resultResponseCode = checkResult.ResponseCode;
                                    circularProgressBar.Progress = 80;
                                }
                            }
                        }catch(Exception ex)
                        {

                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // Reached only when reading the local rows fails, since every per-row failure is
                // caught inside the loop.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", ex.StackTrace }
                    ,{"Exception Message ", ex.Message }
                    ,{"Exception Class ","Date_Shifts" }
                });
            }
        }
    }
}
