/*
 * Uploads data recorded offline for one appointment to the server: the clock-in, the caregiver's
 * yes/no task selections, vital readings and a medication entry. Each method reads rows for aptId
 * from dbOffline, builds a form or JSON body from them and posts it to a path under
 * Constants.baseUrl. Each uses its own short-lived HttpClient. Several methods also move the
 * shared circularProgressBar (9 after clock-in, 27 after weight, 36 after medication), and the
 * task sync hides indicatorLayout. Every method catches its exceptions, reports them to Segment
 * under Settings.MobilePhone, and does not rethrow, so the returned Task completes normally even
 * when nothing was uploaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.Data;
using System.Text;
using System.Collections.ObjectModel;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Shift_Summaries : ContentPage
    {
        #region CALL SERVICE CLOCK IN
        //CALL CLOCK IN WEBSERVICE
        public async System.Threading.Tasks.Task CallServiceClockInDone(String aptId, bool flagFacility)
        {

            // An exception from reading the store, from building the form, or from First finding
            // no shift for aptId in shiftDetails_List lands in the outer catch. Failures during
            // the post itself are handled by the inner catch further down and don't reach it.
            try
            {
                // Only list[0] feeds the form, so if several clock-in rows exist for aptId, the
                // rest are read but not sent by this method.
                List<ClockInTable> list = (await dbOffline.GetClockins(aptId)).ToList();

                Int32 count = list.Count;

                // With no stored clock-in the method returns without any request and leaves the
                // progress bar as it was.
                if (count > 0)
                {
                    // The using block disposes this client after the request below, whether or not
                    // it succeeds.
                    using (var cl = new HttpClient())
                    {
                        // FormUrlEncodedContent sends the body as
                        // application/x-www-form-urlencoded, with each value taken as a string
                        // straight from the stored row.
                        var formContent = new FormUrlEncodedContent(new[]
                        {

                            new KeyValuePair<string, string>("inLatitude", list[0].InLatitude),
                            new KeyValuePair<string, string>("inLongitude",list[0].InLongitude),
                            new KeyValuePair<string, string>("sessionId",list[0].SessionId),
                            new KeyValuePair<string, string>("patientId",list[0].PatientId),
                            new KeyValuePair<string, string>("clientLocationId",list[0].ClientLocationId),
                            new KeyValuePair<string, string>("checkInTime",list[0].CheckInTime),
                            new KeyValuePair<string, string>("appointmentId",list[0].AppointmentId),
                            new KeyValuePair<string, string>("careClientUUID",list[0].CareClientUUID),
                            new KeyValuePair<string, string>("checkedBy",list[0].CheckedBy),
                            new KeyValuePair<string, string>("agencyUUID",list[0].AgencyUUID),
                            new KeyValuePair<string, string>("clockInOverRule", list[0].ClockInOverRule),
                        });
                        // The endpoint path starts as checkInCompleted and is joined to
                        // Constants.baseUrl only when posting.
                        var clockinURL = Constants.checkInCompleted;

                        // The First lookup in this branch needs shiftDetails_List to hold a shift
                        // whose appointmentId equals aptId; otherwise it throws
                        // InvalidOperationException before any request is made.
                        if (flagFacility)
                        {
                            // For facilities this form replaces the one built above. AppointmentId
                            // is sent as facilityId, careClientUUID is left out, and the caregiver
                            // UUID is read from the synced shift in shiftDetails_List.
                            formContent = new FormUrlEncodedContent(new[]
                            {

                                new KeyValuePair<string, string>("inLatitude", list[0].InLatitude),
                                new KeyValuePair<string, string>("inLongitude",list[0].InLongitude),
                                new KeyValuePair<string, string>("sessionId",list[0].SessionId),
                                new KeyValuePair<string, string>("patientId",list[0].PatientId),
                                new KeyValuePair<string, string>("clientLocationId",list[0].ClientLocationId),
                                new KeyValuePair<string, string>("checkInTime",list[0].CheckInTime),
                                new KeyValuePair<string, string>("facilityId",list[0].AppointmentId),
                                new KeyValuePair<string, string>("checkedBy",list[0].CheckedBy),
                                new KeyValuePair<string, string>("agencyUUID",list[0].AgencyUUID),
                                new KeyValuePair<string, string>("clockInOverRule", list[0].ClockInOverRule),
                                new KeyValuePair<string, string>("caregiverUUID", shiftDetails_List.First(x => x.appointmentId == aptId).caregiverUUID)
                            });
                            // This path is also the one passed to Segment_Webservice below, so the
                            // analytics event names the endpoint that was actually called.
                            clockinURL = Constants.checkInFacilityCompleted;

                        }



                        try
                        {
                            // The form, whichever of the two was built, is posted once to baseUrl
                            // plus the chosen path.
                            var response = await cl.PostAsync(Constants.baseUrl + clockinURL, formContent);
                            // A non-success status throws HttpRequestException here, which skips
                            // the progress update and the analytics call and goes to the inner
                            // catch.
                            response.EnsureSuccessStatusCode();
                            var stringRes = await response.Content.ReadAsStringAsync();

                            // Progress is set to 9 only after a successful status and a fully read
                            // body, and before the body is parsed.
                            circularProgressBar.Progress = 9;

                            // If the body can't be deserialized into JsonResponseGetClockStatus
                            // the deserializer throws, and a JSON null gives a null _res whose
                            // ResponseCode access throws; both cases end in the inner catch after
                            // progress is already 9.
                            JsonResponseGetClockStatus _res = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(stringRes);
                            var responseCode = _res.ResponseCode;

                            // The endpoint path, the response code and the raw response body go to
                            // Segment_Webservice, with an empty string as the last argument.
                            Garsania.Utils.Segment_Analytics.Segment_Webservice(clockinURL, _res.ResponseCode, stringRes, "");

                        }
                        catch (Exception ex)
                        {


                        }

                    }
                }
            }

            catch (Exception e)
            {
                // The exception is tracked with its stack trace, message and a fixed class label,
                // and is not rethrown.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", e.StackTrace},
                    {"Exception Message ", e.Message},
                    {"Exception Class ", "Date_Shifts"}
                });
            }
        }
        #endregion

        #region Selected Task Caregiver Sync
        /// <summary>
        /// Posts every stored yes/no task selection row for the appointment as its own JSON
        /// request, in the order the store returns them.
        /// </summary>
        public async System.Threading.Tasks.Task selectedTask(String aptId, bool isFacility)

        {

            try
            {
                // Each row's ListTaskYesNo goes to the server unchanged as activityList.
                var selectedTask = await dbOffline.GetYesNoSelectedTasks(aptId);
                var listYesNoSelectedTask = selectedTask.ToList();

                if (listYesNoSelectedTask.Count > 0)
                {
                    // Each await finishes before the next row's request is built, so the rows
                    // never overlap in flight.
                    for (var i = 0; i < listYesNoSelectedTask.Count; i++)
                    {
                        var requestSelectedTask = new ReqJson_TaskYesNo();
                        requestSelectedTask.activityList = listYesNoSelectedTask[i].ListTaskYesNo;
                        requestSelectedTask.appointmentId = listYesNoSelectedTask[i].AppointmentId;
                        requestSelectedTask.clientLocationId = listYesNoSelectedTask[i].ClientLocationId;
                        requestSelectedTask.employeeId = listYesNoSelectedTask[i].EmployeeId;
                        // clientIdentifier is always an empty string, and the client is identified
                        // only through ClientUUID sent as clientId.
                        requestSelectedTask.clientIdentifier = "";
                        requestSelectedTask.clientId = listYesNoSelectedTask[i].ClientUUID;
                        // The JWT here comes from the current Settings.SessionId, not from the
                        // row, unlike the vitals and medication bodies, which carry the row's own
                        // JwtToken.
                        requestSelectedTask.jwtToken = Settings.SessionId;

                        // A new client is created and disposed for each row.
                        using (var cl = new HttpClient())
                        {

                            var requestL = "application/json";
                            var jsonRequestSelectedTask = JsonConvert.SerializeObject(requestSelectedTask);
                            // The serialized ReqJson_TaskYesNo is sent as UTF-8 with content type
                            // application/json.
                            var responseAddAllSelectedTask = await cl.PostAsync(Constants.baseUrl + Constants.addAllSelectedTask,
                                new StringContent(jsonRequestSelectedTask, Encoding.UTF8, requestL));
                            // A non-success status does not throw here. Parsing, tracking and
                            // hiding the indicator are skipped for that row, and the loop moves on
                            // to the next row.
                            if (responseAddAllSelectedTask.IsSuccessStatusCode)
                            {
                                // Inside this branch the status is already a success, so this call
                                // never throws.
                                responseAddAllSelectedTask.EnsureSuccessStatusCode();

                                var responseString = await responseAddAllSelectedTask.Content.ReadAsStringAsync();

                                JsonResponseTask _response = JsonConvert.DeserializeObject<JsonResponseTask>(responseString);
                                var responseCode = _response.responseCode;

                                // Each successful row produces a Segment Response event carrying
                                // the server's code and message and the endpoint path.
                                Analytics.Client.Track(Settings.MobilePhone, "Response", new Properties()
                                {
                                    {"Response Code ", _response.responseCode },
                                    {"Response Message ", _response.responseMessage },
                                    {"Response WS ", Constants.addAllSelectedTask }
                                });

                                // The indicator is hidden after the first successful row, and
                                // later rows run with it already hidden. If no row succeeds, this
                                // method leaves it as it was.
                                indicatorLayout.IsVisible = false;

                            }

                        }

                    }
                }
            }

            catch (Exception e)
            {
                // A thrown exception, such as a network failure, leaves the loop, so rows after
                // the failing one are not posted in this call.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", e.StackTrace},
                    {"Exception Message ", e.Message},
                    {"Exception Class ", "Date_Shifts"}
                });
            }


        }
        #endregion Selected Task Caregiver Sync

        #region Sync vital

        /// <summary>
        /// Posts at most one reading for each of seven vital types, in a fixed order: weight, blood
        /// pressure, glucose, respiration, pulse, temperature and O2 sats. All go to
        /// addShiftVitals, and actionType tells the server which reading a body holds.
        /// </summary>
        public async System.Threading.Tasks.Task syncVitals(String aptId, bool isFacility)
        {

            // One try covers all seven uploads. An exception in one section, such as a non-success
            // status, stops every later vital type from being sent in this call.
            try
            {
                // actionType is shared by all sections, and each section overwrites it with its
                // own row's value before building its body.
                String actionType = "";

                //WEIGHT SYNC
                ObservableCollection<VitalsWeight_Table> weight = await dbOffline.GetVitalsWeight(aptId);
                // Only weightList[0] is used, so further weight rows for the appointment are not
                // sent.
                List<VitalsWeight_Table> weightList = weight.ToList();
                if (weightList.Count > 0 && weightList != null)
                {
                    // The row is posted only when ActionType is exactly "weight", because
                    // string.Equals is an ordinal, case-sensitive match; a row with any other
                    // value is skipped silently.
                    if (weightList[0].ActionType.Equals("weight"))
                    {
                        JObject joResp_upWeight = new JObject();
                        actionType = weightList[0].ActionType;

                        using (var cl = new HttpClient())
                        {
                            var request_up_weight = "application/json";

                            // The body holds the value, the appointment, the JWT saved with the
                            // row and the action type, each converted to a JSON token by
                            // JObject.Add.
                            joResp_upWeight.Add("weight", weightList[0].Weight);
                            joResp_upWeight.Add("appointmentId", weightList[0].AppointmentId);
                            joResp_upWeight.Add("jwtToken", weightList[0].JwtToken);
                            joResp_upWeight.Add("actionType", actionType);

                            // The body is sent as a UTF-8 JSON string built from the JObject.
                            var response = await cl.PostAsync(Constants.baseUrl + Constants.addShiftVitals,
                                new StringContent(joResp_upWeight.ToString(), Encoding.UTF8, request_up_weight));
                            // A non-success status throws and jumps to the outer catch, skipping
                            // blood pressure and every later vital.
                            response.EnsureSuccessStatusCode();

                            var stringRes = await response.Content.ReadAsStringAsync();
                            Json_GeneralResponse up_weight_response = JsonConvert.DeserializeObject<Json_GeneralResponse>(stringRes);

                            // Only the weight section moves the progress bar, to 27, and only for
                            // non-facility shifts. If no weight row is sent, the progress stays
                            // where it was.
                            if (!isFacility)
                                circularProgressBar.Progress = 27;


                            var resp = up_weight_response.ResponseCode;

                        }
                    }

                }



                // BLOOD PRESSURE SYNC
                List<VitalsBP_Table> listBP = (await dbOffline.GetVitalsBP(aptId)).ToList();
                if (listBP.Count > 0 && listBP != null)
                {
                    // The blood pressure row is sent only when its ActionType is exactly
                    // "bloodpressure".
                    if (listBP[0].ActionType.Equals("bloodpressure"))
                    {
                        JObject joResp_upBP = new JObject();
                        actionType = listBP[0].ActionType;

                        using (var cl = new HttpClient())
                        {
                            var request_up_BP = "application/json";

                            // Low and high readings come from the same row and travel in a single
                            // request.
                            joResp_upBP.Add("lowBloodPressure", listBP[0].LowBloodPressure);
                            joResp_upBP.Add("highBloodPressure", listBP[0].HighBloodPressure);
                            joResp_upBP.Add("appointmentId", listBP[0].AppointmentId);
                            joResp_upBP.Add("jwtToken", listBP[0].JwtToken);
                            joResp_upBP.Add("actionType", actionType);

                            var response = await cl.PostAsync(Constants.baseUrl + Constants.addShiftVitals,
                                new StringContent(joResp_upBP.ToString(), Encoding.UTF8, request_up_BP));
                            // A failure here ends the method before glucose, respiration, pulse,
                            // temperature and O2 sats are tried.
                            response.EnsureSuccessStatusCode();

                            var stringRes = await response.Content.ReadAsStringAsync();
                            Json_GeneralResponse up_bp_response = JsonConvert.DeserializeObject<Json_GeneralResponse>(stringRes);
                            var resp = up_bp_response.ResponseCode;

                        }

                    }

                }



                // Glucose
                List<BloodGlucose_Table> listGlucose = (await dbOffline.GetVitalsGlucose(aptId)).ToList();
                if (listGlucose.Count > 0 && listGlucose != null)
                {

                    // The match is the lowercase, one-word "bloodglucose"; other spellings or
                    // casings skip the upload.
                    if (listGlucose[0].ActionType.Equals("bloodglucose"))

                    {
                        JObject joResp_up = new JObject();
                        actionType = listGlucose[0].ActionType;

                        using (var cl = new HttpClient())
                        {
                            var request_up_Glucose = "application/json";
                            // The glucose body uses the property name bloodGlucose alongside the
                            // appointment, row JWT and action type.
                            joResp_up.Add("bloodGlucose", listGlucose[0].BloodGlucose);
                            joResp_up.Add("appointmentId", listGlucose[0].AppointmentId);
                            joResp_up.Add("jwtToken", listGlucose[0].JwtToken);
                            joResp_up.Add("actionType", actionType);

                            var response = await cl.PostAsync(Constants.baseUrl + Constants.addShiftVitals,
                                new StringContent(joResp_up.ToString(), Encoding.UTF8, request_up_Glucose));
                            response.EnsureSuccessStatusCode();

                            var stringRes = await response.Content.ReadAsStringAsync();
                            Json_GeneralResponse up_glu_response = JsonConvert.DeserializeObject<Json_GeneralResponse>(stringRes);
                            var resp = up_glu_response.ResponseCode;

                        }



                    }

                }



                // Respiration
                List<Respiration_Table> listRespiration = (await dbOffline.GetVitalsRespiration(aptId)).ToList();

                if (listRespiration.Count > 0 && listRespiration != null)
                {

                    // The expected ActionType is the plural "respirations", the same string used
                    // as the JSON property name below.
                    if (listRespiration[0].ActionType.Equals("respirations"))
                    {
                        JObject joResp_up = new JObject();
                        actionType = listRespiration[0].ActionType;

                        using (var cl = new HttpClient())
                        {
                            var request_up_Respiration = "application/json";

                            joResp_up.Add("respirations", listRespiration[0].Respirations);
                            joResp_up.Add("appointmentId", listRespiration[0].AppointmentId);
                            joResp_up.Add("jwtToken", listRespiration[0].JwtToken);
                            joResp_up.Add("actionType", actionType);

                            var response = await cl.PostAsync(Constants.baseUrl + Constants.addShiftVitals,
                                new StringContent(joResp_up.ToString(), Encoding.UTF8, request_up_Respiration));
                            // A failure here stops pulse, temperature and O2 sats from being sent
                            // in this call.
                            response.EnsureSuccessStatusCode();

                            var stringRes = await response.Content.ReadAsStringAsync();
                            Json_GeneralResponse up_res_response = JsonConvert.DeserializeObject<Json_GeneralResponse>(stringRes);
                            var resp = up_res_response.ResponseCode;
                        }



                    }

                }



                // Pulse
                List<Vitals_Table> listPulse = (await dbOffline.GetVitalsPulse(aptId)).ToList();
                if (listPulse.Count > 0 && listPulse != null)
                {

                    // The pulse row is posted only when its ActionType is exactly "pulse".
                    if (listPulse[0].ActionType.Equals("pulse"))
                    {
                        JObject joResp_up = new JObject();
                        actionType = listPulse[0].ActionType;

                        using (var cl = new HttpClient())
                        {
                            var request_up_Pulse = "application/json";

                            joResp_up.Add("appointmentId", listPulse[0].AppointmentId);
                            joResp_up.Add("jwtToken", listPulse[0].JwtToken);
                            joResp_up.Add("actionType", actionType);
                            // Property order in the JObject does not affect the server's reading
                            // of the fields; pulse is simply added last here.
                            joResp_up.Add("pulse", listPulse[0].Pulse);

                            var response = await cl.PostAsync(Constants.baseUrl + Constants.addShiftVitals,
                                new StringContent(joResp_up.ToString(), Encoding.UTF8, request_up_Pulse));
                            response.EnsureSuccessStatusCode();

                            var stringRes = await response.Content.ReadAsStringAsync();
                            Json_GeneralResponse up_pulse_response = JsonConvert.DeserializeObject<Json_GeneralResponse>(stringRes);
                            var resp = up_pulse_response.ResponseCode;

                        }

                    }
                }


                // Temperature
                List<Temperature_Table> listTemperature = (await dbOffline.GetVitalsTemp(aptId)).ToList();
                if (listTemperature.Count > 0 && listTemperature != null)
                {

                    // The temperature row is posted only when its ActionType is exactly
                    // "temperature".
                    if (listTemperature[0].ActionType.Equals("temperature"))
                    {
                        JObject joResp_up = new JObject();
                        actionType = listTemperature[0].ActionType;

                        using (var cl = new HttpClient())
                        {
                            var request_up_Temperature = "application/json";

                            joResp_up.Add("appointmentId", listTemperature[0].AppointmentId);
                            joResp_up.Add("jwtToken", listTemperature[0].JwtToken);
                            joResp_up.Add("actionType", actionType);
                            joResp_up.Add("temperature", listTemperature[0].Temperature);

                            var response = await cl.PostAsync(Constants.baseUrl + Constants.addShiftVitals,
                                new StringContent(joResp_up.ToString(), Encoding.UTF8, request_up_Temperature));
                            // A failure here stops only the O2 sats upload, because it is the one
                            // section left after temperature.
                            response.EnsureSuccessStatusCode();

                            var stringRes = await response.Content.ReadAsStringAsync();
                            Json_GeneralResponse up_temp_response = JsonConvert.DeserializeObject<Json_GeneralResponse>(stringRes);
                            var resp = up_temp_response.ResponseCode;
                        }



                    }
                }


                // O2Stats
                List<O2Sats_Table> listsats = (await dbOffline.GetVitalsO2Sats(aptId)).ToList();
                if (listsats.Count > 0 && listsats != null)
                {

                    // The match is the lowercase "o2sats", which is also the JSON property name
                    // for the value.
                    if (listsats[0].ActionType.Equals("o2sats"))
                    {
                        JObject joResp_up = new JObject();
                        actionType = listsats[0].ActionType;

                        using (var cl = new HttpClient())
                        {
                            var request_up_O2State = "application/json";

                            joResp_up.Add("appointmentId", listsats[0].AppointmentId);
                            joResp_up.Add("jwtToken", listsats[0].JwtToken);
                            joResp_up.Add("actionType", actionType);
                            joResp_up.Add("o2sats", listsats[0].O2Sats);

                            var response = await cl.PostAsync(Constants.baseUrl + Constants.addShiftVitals,
                                new StringContent(joResp_up.ToString(), Encoding.UTF8, request_up_O2State));
                            // O2 sats is the last section, so a failure here only ends up in the
                            // catch without skipping anything further.
                            response.EnsureSuccessStatusCode();

                            var stringRes = await response.Content.ReadAsStringAsync();
                            Json_GeneralResponse up_O2State_response = JsonConvert.DeserializeObject<Json_GeneralResponse>(stringRes);
                            var resp = up_O2State_response.ResponseCode;
                        }



                    }
                }

            }

            catch (Exception e)
            {
                // The exception is tracked in Segment and not rethrown. Vitals already posted
                // before the failure stay posted, and the caller sees a completed Task.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", e.StackTrace},
                    {"Exception Message ", e.Message},
                    {"Exception Class ", "Date_Shifts"}
                });
            }
        }

        #endregion Sync vital

        #region Sync Medication

        /// <summary>
        /// Posts one medication entry for the appointment to addMedication, and for non-facility
        /// shifts advances the progress bar to 36.
        /// </summary>
        public async System.Threading.Tasks.Task syncMedication(String aptId, bool isFacility)
        {
            //******************MEDICATION SYNC
            try
            {
                // Only listMedications[0] is sent, one request per call, even when several
                // medication rows exist for aptId.
                List<MedicationTable> listMedications = (await dbOffline.GetMedications(aptId)).ToList();

                // With no stored medication the method returns without a request and leaves
                // progress unchanged.
                if (listMedications.Count > 0)
                {

                    using (var cl = new HttpClient())
                    {
                        var request_up_Medications = "application/json";
                        JObject joResp_medicSynch = new JObject();

                        joResp_medicSynch.Add("appointmentId", listMedications[0].AppointmentId);
                        joResp_medicSynch.Add("medicationId", listMedications[0].MedicationId);
                        // This key is sent as TypeOfMedication, with a capital T, unlike the
                        // camel-case keys around it.
                        joResp_medicSynch.Add("TypeOfMedication", listMedications[0].TypeOfMedication);
                        joResp_medicSynch.Add("jwtToken", listMedications[0].JwtToken);
                        // The row's Status field is the value sent as medicineGivenTime.
                        joResp_medicSynch.Add("medicineGivenTime", listMedications[0].Status);

                        // The JSON body carries the JWT saved with the row, not
                        // Settings.SessionId.
                        var responseMedication = await cl.PostAsync(Constants.baseUrl + Constants.addMedication,
                            new StringContent(joResp_medicSynch.ToString(), Encoding.UTF8, request_up_Medications));
                        // A non-success status throws here, so the progress update below is
                        // skipped and the catch tracks the error.
                        responseMedication.EnsureSuccessStatusCode();

                        var responseAddMedic = await responseMedication.Content.ReadAsStringAsync();

                        Json_GeneralResponse upMedicationResponse = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseAddMedic);

                        // Progress moves to 36 only after a successful response whose body parsed,
                        // and only for non-facility shifts.
                        if (!isFacility)
                            circularProgressBar.Progress = 36;

                        var resp = upMedicationResponse.ResponseCode;

                    }

                }
            }



            catch (Exception e)
            {
                // The error is reported to Segment with the same fixed class label as the other
                // methods, and the Task completes without an exception.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception ", e.StackTrace},
                    {"Exception Message ", e.Message},
                    {"Exception Class ", "Date_Shifts"}
                });
            }
        }
        #endregion Sync Medication
    }
}
