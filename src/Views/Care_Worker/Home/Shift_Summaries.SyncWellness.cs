/*
 * Uploads shift records kept in the offline store (dbOffline) to the server, one method per kind
 * of record: wellness drinks and meal, bowel movement, pain, feeding, facility notes, facility
 * activities, client attendance, alerts, and wellness activity and mood. Each method reads the
 * rows for an appointment id, builds a JSON or form-encoded body (mostly from the first row only),
 * posts it to Constants.baseUrl plus an endpoint, and parses the reply. For non-facility shifts,
 * four of them move the shared circularProgressBar to fixed values: 45, 54, 63 and 72. A caller
 * wanting a steadily rising bar must therefore run syncWellness, syncPain, syncWellnessActivity
 * and SaveAlerts in that order. Most failures are caught and reported to Segment Analytics rather
 * than thrown, so callers cannot tell success from failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions;
using static Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.HomeWellness;
using static Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness.Client_BowelMovement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Shift_Summaries : ContentPage
    {
        /// <summary>
        /// Sends five wellness values from the first stored row as five separate posts, awaited one
        /// after another on the same HttpClient: water, meal, coffee, tea, then juice. Each post
        /// checks its status, so a failure part way through leaves the earlier values on the server
        /// and never sends the later ones. For example, if the meal post returns 500, water is
        /// already stored while coffee, tea and juice are skipped and the error goes to the catch.
        /// The progress bar moves only after the first post.
        /// </summary>
        public async Task syncWellness(string aptId, bool isFacility)
        {
            try
            {
                // ToList materialises the stored rows so the code below can index them; only
                // element 0 is ever read.
                var wCollection = await dbOffline.GetWellness(aptId);
                var wellnessList = wCollection.ToList();

                // With no stored wellness row, nothing is posted and the progress bar is left as
                // it was.
                if (wellnessList.Count > 0)
                {
                    // send update to server;

                    using (var cl = new HttpClient())
                    {
                        string sContentType = "application/json";

                        // The water and meal bodies take the appointment id and token saved in the
                        // stored row.
                        JObject jsonObject0 = new JObject();
                        jsonObject0.Add("appointmentId", wellnessList[0].AppointmentId);
                        jsonObject0.Add("jwtToken", wellnessList[0].JwtToken);
                        jsonObject0.Add("waterValue", wellnessList[0].WaterValue);

                        // The endpoint is built by concatenating the two constants, so any
                        // separator between them has to come from their values.
                        var response = await cl.PostAsync(Constants.baseUrl + Constants.addClockOutWater,
                            new StringContent(jsonObject0.ToString(), System.Text.Encoding.UTF8, sContentType));
                        // A non-2xx status throws HttpRequestException here, which skips all the
                        // remaining posts and goes straight to the catch.
                        response.EnsureSuccessStatusCode();
                        var responseString = await response.Content.ReadAsStringAsync();
                        Json_GeneralResponse res1 = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString);
                        // Facility shifts do not update circularProgressBar; for other shifts it
                        // moves to 45 once the water post has succeeded and its reply has been
                        // parsed.
                        if (isFacility == false)
                        {
                            circularProgressBar.Progress = 45;
                        }
                        var sResponseCode = res1.ResponseCode;


                        JObject jsonObject1 = new JObject();
                        jsonObject1.Add("appointmentId", wellnessList[0].AppointmentId);
                        jsonObject1.Add("jwtToken", wellnessList[0].JwtToken);
                        jsonObject1.Add("meal", wellnessList[0].Meal);

                        var v1 = await cl.PostAsync(Constants.baseUrl + Constants.addClockOutMeal,
                           new StringContent(jsonObject1.ToString(), System.Text.Encoding.UTF8,
                            sContentType));
                        v1.EnsureSuccessStatusCode();
                        var responseString1 = await v1.Content.ReadAsStringAsync();
                        Json_GeneralResponse res2 = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString1);

                        // The coffee, tea and juice bodies use the aptId parameter and the current
                        // Settings.SessionId, not the values stored with the row. They can
                        // therefore differ from the token sent with water and meal if the session
                        // changed after the record was saved.
                        JObject jsonObject2 = new JObject();
                        jsonObject2.Add("appointmentId", aptId);
                        jsonObject2.Add("jwtToken", Settings.SessionId);
                        jsonObject2.Add("coffeeValue", wellnessList[0].Coffee);

                        var v2 = await cl.PostAsync(Constants.baseUrl + Constants.addClockOutCoffee,
                            new StringContent(jsonObject2.ToString(), System.Text.Encoding.UTF8, sContentType));
                        v2.EnsureSuccessStatusCode();
                        var responseString2 = await v2.Content.ReadAsStringAsync();
                        Json_GeneralResponse res3 = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString2);


                        JObject jsonObject3 = new JObject();
                        jsonObject3.Add("appointmentId", aptId);
                        jsonObject3.Add("jwtToken", Settings.SessionId);
                        jsonObject3.Add("teaValue", wellnessList[0].Tea);

                        var v3 = await cl.PostAsync(Constants.baseUrl + Constants.addClockOutTea,
                            new StringContent(jsonObject3.ToString(), System.Text.Encoding.UTF8, sContentType));
                        v3.EnsureSuccessStatusCode();
                        var responseString3 = await v3.Content.ReadAsStringAsync();
                        Json_GeneralResponse res4 = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString3);

                        JObject jsonObject4 = new JObject();
                        jsonObject4.Add("appointmentId", aptId);
                        jsonObject4.Add("jwtToken", Settings.SessionId);
                        jsonObject4.Add("juiceValue", wellnessList[0].Juice);

                        var v4 = await cl.PostAsync(Constants.baseUrl + Constants.addClockOutJuice,
                            new StringContent(jsonObject4.ToString(), System.Text.Encoding.UTF8, sContentType));
                        v4.EnsureSuccessStatusCode();
                        var responseString4 = await v4.Content.ReadAsStringAsync();
                        Json_GeneralResponse res5 = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString4);

                        // Returning inside the using block disposes the HttpClient before leaving
                        // the method.
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is only tracked under the user's phone number with its stack trace
                // and message, then swallowed. The awaiting caller continues as if the sync had
                // completed.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                            { "Exception ", e.StackTrace },
                            { "Exception Message ", e.Message },
                            { "Exception Class ", "Date_Shifts" }
                });
            }
        }

        /// <summary>
        /// Forwards one stored bowel-movement record. The first row's JsonString is deserialized
        /// into Add_BowelDataModel, and only careClientUUID, notes and startDate are copied from
        /// it. The appointment id comes from the parameter and the creator from
        /// Settings.EmployeUUID. Any further stored rows are ignored.
        /// </summary>
        public async Task addClientBowelMovement(string aptId, bool isFacility)
        {
            try
            {
                // The result is converted to a list so the first row can be indexed and the count
                // checked; an empty list means nothing is posted.
                var y = await dbOffline.Get_Clients_BowelsRecords(aptId);
                var bowels = y.ToList();

                if (bowels.Count > 0)
                {
                    // A malformed JsonString throws here, and a null result fails at the first
                    // access to obj below; both cases end in the catch without posting.
                    Add_BowelDataModel obj = JsonConvert.DeserializeObject<Add_BowelDataModel>(bowels[0].JsonString);

                    using (var cl = new HttpClient())
                    {
                        string sContentType = "application/json";
                        JObject jsonObject = new JObject();
                        jsonObject.Add("appointmentId", aptId);
                        jsonObject.Add("CreatedBy", Settings.EmployeUUID);
                        jsonObject.Add("careClientUUID", obj.careClientUUID);

                        // Notes that are null, empty or whitespace are left out of the body
                        // altogether rather than sent as a blank value.
                        if (!string.IsNullOrWhiteSpace(obj.notes))
                        {
                            jsonObject.Add("notes", obj.notes);
                        }
                        jsonObject.Add("startDate", obj.startDate);

                        var response1 = await cl.PostAsync(Constants.baseUrl + Constants.addBowelMovements,
                           new StringContent(jsonObject.ToString(), System.Text.Encoding.UTF8, sContentType));
                        // A non-success status throws here and is handled by the catch, so no
                        // retry happens in this method.
                        response1.EnsureSuccessStatusCode();
                        var responseString1 = await response1.Content.ReadAsStringAsync();
                        Json_GeneralResponse res21 = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString1);
                        var sResponseCode = res21.ResponseCode;

                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                            { "Exception ", e.StackTrace },
                            { "Exception Message ", e.Message },
                            { "Exception Class ", "Date_Shifts" }
                });
            }
        }

        /// <summary>
        /// Posts the first stored pain row as form-encoded fields rather than JSON. There are 18
        /// pairs: four identifiers (appointment, patient, token, client location) and fourteen
        /// body-area values such as shoulderL and hipR, each copied as a string exactly as stored.
        /// </summary>
        public async Task syncPain(string aptId, bool isFacility)
        {

            try
            {

                // Rows are fetched for the given appointment; only pain[0] is used even if several
                // rows exist.
                var collection = await dbOffline.GetPain(aptId);
                var pain = collection.ToList();


                if (pain.Count > 0)
                {
                    // send update to server;

                    using (var cl = new HttpClient())
                    {
                        var values = new[]
                        {
                                    new KeyValuePair<string, string>("appointmentId", pain[0].AppointmentId),
                                    new KeyValuePair<string, string>("patientId", pain[0].PatientId),
                                    new KeyValuePair<string, string>("jwtToken", pain[0].JwtToken),
                                    new KeyValuePair<string, string>("clientLocationId", pain[0].ClientLocationId),

                                    new KeyValuePair<string, string>("shoulderL", pain[0].ShoulderL),
                                    new KeyValuePair<string, string>("shoulderR", pain[0].ShoulderR),
                                    new KeyValuePair<string, string>("elbowL", pain[0].ElbowL),
                                    new KeyValuePair<string, string>("elbowR", pain[0].ElbowR),
                                    new KeyValuePair<string, string>("chest", pain[0].Chest),
                                    new KeyValuePair<string, string>("handL", pain[0].HandL),
                                    new KeyValuePair<string, string>("handR", pain[0].HandR),
                                    new KeyValuePair<string, string>("kneeL", pain[0].KneeL),
                                    new KeyValuePair<string, string>("kneeR", pain[0].KneeR),
                                    new KeyValuePair<string, string>("footL", pain[0].FootL),
                                    new KeyValuePair<string, string>("footR", pain[0].FootR),
                                    new KeyValuePair<string, string>("back", pain[0].Back),
                                    new KeyValuePair<string, string>("hipL", pain[0].HipL),
                                    new KeyValuePair<string, string>("hipR", pain[0].HipR)
                                };

                        // FormUrlEncodedContent percent-encodes every key and value and sends them
                        // with the application/x-www-form-urlencoded content type, which is how
                        // this endpoint receives the data.
                        var data = new FormUrlEncodedContent(values);


                        var response = await cl.PostAsync(Constants.baseUrl + Constants.painAdd, data);
                        response.EnsureSuccessStatusCode();
                        var responseString = await response.Content.ReadAsStringAsync();
                        // The bar moves to 54 after a successful status but before the reply is
                        // parsed. An unparseable reply therefore still leaves the bar at 54 while
                        // the parse error goes to the catch.
                        if (isFacility == false)
                        {
                            circularProgressBar.Progress = 54;
                        }
                        Json_GeneralResponse res1 = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString);
                        var sResponseCode = res1.ResponseCode;

                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are reported with the stack trace and message and then swallowed, so
                // the next sync step in the caller still runs.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                            { "Exception ", e.StackTrace },
                            { "Exception Message ", e.Message },
                            { "Exception Class ", "Date_Shifts" }
                });
            }
        }


        /// <summary>
        /// Unlike the other methods, this one uploads every stored feeding record, not just the
        /// first. Each record's JsonString is posted as-is as the JSON body, with a new HttpClient
        /// per record. If record three of five fails, records one and two are already on the
        /// server, three to five are not sent, and the error is tracked under the Feeding_Records
        /// label.
        /// </summary>
        private async Task Sync_FeedingData(string aptId, bool isFacility)
        {
            try
            {
                var y = await dbOffline.Get_Clients_FeedingRecords(aptId);
                var lstx = y.ToList();
                if (lstx != null)
                {
                    if (lstx.Count > 0)
                    {
                        foreach (var item in lstx)
                        {
                            using (var cl = new HttpClient())
                            {
                                string sUrl = Constants.baseUrl + Constants.addClientdFeedingData;
                                // The stored JSON is sent unchanged, so the server contract for
                                // this endpoint is fixed by whatever code wrote JsonString into
                                // the offline table.
                                var response = await cl.PostAsync(sUrl, new StringContent(item.JsonString, System.Text.Encoding.UTF8, "application/json"));
                                response.EnsureSuccessStatusCode();
                                var responseString = await response.Content.ReadAsStringAsync();
                                Json_GeneralResponse res1 = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString);
                            }
                        }
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                            { "Exception ", e.StackTrace },
                            { "Exception Message ", e.Message },
                            { "Exception Class ", "Feeding_Records" }
                });
            }
        }


        /// <summary>
        /// Posts the first stored facility note together with its facility shift id. The body uses
        /// the key appointmentID, with a different casing from the other methods, and takes the
        /// login UUID and token from Settings rather than from the stored row.
        /// </summary>
        public async Task Sync_Fac_Clients_Notes(string aptId, bool isFacility)
        {
            try
            {
                // The returned collection is indexed directly, so it must support Count and an
                // indexer; an empty result skips the post and returns normally.
                var dbTable = await dbOffline.Get_Clients_Fac_Notes(aptId);

                if (dbTable.Count > 0)
                {
                    using (var cl = new HttpClient())
                    {
                        var jsonObject1 = new JObject();
                        jsonObject1.Add("appointmentID", dbTable[0].AppointmentID);
                        jsonObject1.Add("loginUUID", Settings.EmployeUUID);
                        jsonObject1.Add("jwtToken", Settings.SessionId);
                        jsonObject1.Add("notes", dbTable[0].Notes);
                        jsonObject1.Add("facilityShiftId", dbTable[0].FacilityShiftId);

                        // There is no EnsureSuccessStatusCode here, so an error status is still
                        // read and deserialized as Json_Fac_Notes_Response. Only transport errors
                        // or an unparseable body reach the catch.
                        var v2 = await cl.PostAsync(Constants.baseUrl + Constants.addClientNotes_Fac,
                            new StringContent(jsonObject1.ToString(), System.Text.Encoding.UTF8, "application/json"));
                        var responseString2 = await v2.Content.ReadAsStringAsync();
                        Json_Fac_Notes_Response res3 = JsonConvert.DeserializeObject<Json_Fac_Notes_Response>(responseString2);
                    }
                }
                return;
            }
            catch (Exception e)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                            { "Exception ", e.StackTrace },
                            { "Exception Message ", e.Message },
                            { "Exception Class ", "Date_Shifts" }
                });
            }
        }

        /// <summary>
        /// Runs only when Xamarin.Essentials reports internet access; otherwise it returns without
        /// doing anything. It builds a typed activities model for the appointment and posts it. It
        /// always posts when online, even if no stored activity rows exist. Any exception is caught
        /// and dropped without being tracked.
        /// </summary>
        async Task Save_Fac_Activities(string aptId, bool isFacility)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (var cl = new HttpClient())
                    {

                        var jsonObject1 = new Json_Add_Activities_Model();
                        jsonObject1.appointmentId = aptId;
                        jsonObject1.jwtToken = Settings.SessionId;

                        // When there are no rows, the model keeps only appointmentId and jwtToken,
                        // and its other members stay at their defaults.
                        var dbx = await dbOffline.Get_Fac_Shift_DA(aptId);
                        if (dbx.Count > 0)
                        {
                            var lst = new List<Json_Fac_ActivityList>();
                            // Only activities with a non-blank answer are sent. For example, five
                            // stored rows of which two have empty answers produce a three-item
                            // dailyActivitiesList.
                            foreach (var item in dbx)
                            {
                                if (!string.IsNullOrWhiteSpace(item.Answer))
                                {
                                    var obj = new Json_Fac_ActivityList();
                                    obj.dailyActivitesId = item.DailyActivityId;
                                    obj.answer = item.Answer;

                                    lst.Add(obj);
                                }
                            }
                            jsonObject1.dailyActivitiesList = lst.ToArray();
                            // Daily notes and caregiver UUID are taken from the first row whether
                            // or not that row has an answer.
                            jsonObject1.dailyNotes = dbx[0].DailyNotes;
                            jsonObject1.caregiverUUID = dbx[0].CaregiverUUID;
                        }

                        // Newtonsoft's default settings include null members, so unset model
                        // fields are written as null in the JSON.
                        var data = JsonConvert.SerializeObject(jsonObject1);

                        var v2 = await cl.PostAsync(Constants.baseUrl + Constants.addClient_FacActivities,
                            new StringContent(data, System.Text.Encoding.UTF8, "application/json"));
                        // A failing status throws and ends up in the empty catch, so the caller
                        // gets no signal that the upload failed.
                        v2.EnsureSuccessStatusCode();
                        var responseString2 = await v2.Content.ReadAsStringAsync();

                        Json_Get_Activities_Response res3 = JsonConvert.DeserializeObject<Json_Get_Activities_Response>(responseString2);
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Sends a single client attendance record for the appointment, but only when internet
        /// access is reported. The caregiver, appointment, facility shift and client ids, along
        /// with the attendance flag and reason, all come from the first stored row. Other rows are
        /// ignored, and no rows means no post.
        /// </summary>
        async Task Save_Fac_CL_Attendance(string aptId)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (var cl = new HttpClient())
                    {
                        // The read happens inside the using block, so an HttpClient is created
                        // even when nothing turns out to need sending.
                        var dbx = await dbOffline.Get_Fac_CL_Attendance(aptId);
                        if (dbx.Count > 0)
                        {
                            var jsonObject1 = new JObject();
                            jsonObject1.Add("jwtToken", Settings.SessionId);
                            jsonObject1.Add("caregiverUUID", dbx[0].CaregiverUUID);
                            jsonObject1.Add("appointmentId", dbx[0].AppointmentId);
                            jsonObject1.Add("facilityShiftId", dbx[0].FacilityShiftId);
                            jsonObject1.Add("careClientUUID", dbx[0].CareClientUUID);
                            jsonObject1.Add("isAttend", dbx[0].IsAttend);
                            jsonObject1.Add("reason", dbx[0].Reason);

                            var v2 = await cl.PostAsync(Constants.baseUrl + Constants.addFac_ClientsPresence,
                            new StringContent(jsonObject1.ToString(), System.Text.Encoding.UTF8, "application/json"));
                            // Both a failing status and any other exception end in the empty
                            // catch, so this method never surfaces an error.
                            v2.EnsureSuccessStatusCode();
                            var responseString2 = await v2.Content.ReadAsStringAsync();

                            Json_GeneralResponse res3 = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString2);
                        }
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Posts the first stored alert row with its notes and eight optional flags. A flag is
        /// included as the literal "yes" only when its stored string is non-blank; otherwise the
        /// key is left out. For example, a row with only ClientFellNoInjury set sends
        /// appointmentId, caregiverUUID, jwtToken, notes and clientFellNoInjury:"yes". The stored
        /// flag text itself is never forwarded.
        /// </summary>
        public async Task SaveAlerts(string aptId, bool isFacility)
        {
            try
            {
                var collection = await dbOffline.GetAlerts(aptId);
                var earlyEvents = collection.ToList();

                if (earlyEvents.Count > 0)
                {

                    using (var cl = new HttpClient())
                    {
                        var sContentType = "application/json";
                        JObject jsonObject = new JObject();

                        jsonObject.Add("appointmentId", earlyEvents[0].AppointmentId);
                        jsonObject.Add("caregiverUUID", earlyEvents[0].CaregiverUUID);
                        jsonObject.Add("jwtToken", earlyEvents[0].JwtToken);
                        jsonObject.Add("notes", earlyEvents[0].Notes);

                        // Each check below follows the same rule: null, empty or whitespace means
                        // the flag is absent from the body.
                        if (!string.IsNullOrWhiteSpace(earlyEvents[0].ClientFellNoInjury))
                            jsonObject.Add("clientFellNoInjury", "yes");

                        if (!string.IsNullOrWhiteSpace(earlyEvents[0].ClientFellTakenToHospital))
                            jsonObject.Add("clientFellTakenToHospital", "yes");

                        if (!string.IsNullOrWhiteSpace(earlyEvents[0].ClientConditionHasChanged))
                            jsonObject.Add("clientConditionHasChanged", "yes");

                        if (!string.IsNullOrWhiteSpace(earlyEvents[0].CaregiverInjuredWhileAssesstigClient))
                            jsonObject.Add("caregiverInjuredWhileAssesstigClient", "yes");

                        if (!string.IsNullOrWhiteSpace(earlyEvents[0].CaregiverInjuredByCombativeClient))
                            jsonObject.Add("caregiverInjuredByCombativeClient", "yes");

                        if (!string.IsNullOrWhiteSpace(earlyEvents[0].WokenUpToProvaideCare))
                            jsonObject.Add("wokenUpToProvaideCare", "yes");

                        if (!string.IsNullOrWhiteSpace(earlyEvents[0].ClientRequireScheduleChange))
                            jsonObject.Add("clientRequireScheduleChange", "yes");

                        if (!string.IsNullOrWhiteSpace(earlyEvents[0].ClientIsHospitalized))
                            jsonObject.Add("clientIsHospitalized", "yes");


                        // This endpoint path is written inline and appended to Constants.baseUrl,
                        // unlike the other methods, which take their path from Constants.
                        var response2 = await cl.PostAsync(Constants.baseUrl + "/Alerts/addCaregiverAlerts",
                            new StringContent(jsonObject.ToString(), System.Text.Encoding.UTF8, sContentType));
                        response2.EnsureSuccessStatusCode();
                        var responseString2 = await response2.Content.ReadAsStringAsync();
                        Json_GeneralResponse res22 = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString2);
                        var sResponseCode2 = res22.ResponseCode;

                        // For non-facility shifts the bar moves to 72 only after the post
                        // succeeded and its reply parsed, so any failure leaves the bar at its
                        // previous value.
                        if (isFacility == false)
                        {
                            circularProgressBar.Progress = 72;
                        }

                        return;

                    }
                }
            }
            catch (Exception e)
            {
                // The exception is tracked and swallowed, so the caller cannot distinguish a
                // failed alert upload from one with nothing to send.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                            { "Exception ", e.StackTrace },
                            { "Exception Message ", e.Message },
                            { "Exception Class ", "Date_Shifts" }
                });
            }
        }



        /// <summary>
        /// Posts the first stored wellness activity row, covering activity, activity status, sleep
        /// quality and overall mood, as eight form-encoded fields. The ids and token come from the
        /// stored row rather than from the aptId parameter or Settings.
        /// </summary>
        public async Task syncWellnessActivity(string aptId, bool isFacility)
        {
            try
            {
                var collection = await dbOffline.GetWellnessActivity(aptId);
                var earlyEvents = collection.ToList();

                if (earlyEvents.Count > 0)
                {
                    // send update to server;

                    using (var cl = new HttpClient())
                    {
                        var values = new[]
                            {
                                    new KeyValuePair<string, string>("appointmentId", earlyEvents[0].AppointmentId),
                                    new KeyValuePair<string, string>("caregiverUUID", earlyEvents[0].CaregiverUUID),
                                    new KeyValuePair<string, string>("jwtToken", earlyEvents[0].JwtToken),
                                    new KeyValuePair<string, string>("careClientUUID", earlyEvents[0].CareClientUUID),
                                    new KeyValuePair<string, string>("activity", earlyEvents[0].Activity),
                                    new KeyValuePair<string, string>("activityStatus", earlyEvents[0].ActivityStatus),
                                    new KeyValuePair<string, string>("sleepQuality", earlyEvents[0].SleepQuality),
                                    new KeyValuePair<string, string>("overAllMood", earlyEvents[0].OverAllMood)
                                };

                        var data = new FormUrlEncodedContent(values);


                        // A non-success status throws on the next line and goes to the catch
                        // before the progress bar is touched.
                        var response = await cl.PostAsync(Constants.baseUrl + Constants.addWellNessMood, data);
                        response.EnsureSuccessStatusCode();
                        var responseString = await response.Content.ReadAsStringAsync();
                        Json_GeneralResponse res1 = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString);
                        // For non-facility shifts the bar moves to 63 after the reply has been
                        // parsed, placing this step between syncPain (54) and SaveAlerts (72).
                        if (isFacility == false)
                        {
                            circularProgressBar.Progress = 63;
                        }

                        return;
                    }
                }
                // This return is reached only when no activity row is stored; nothing is posted in
                // that case.
                return;
            }
            catch (Exception e)
            {
                // As with the other uploads, the error is only reported to analytics, and the
                // method then completes normally for its caller.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                            { "Exception ", e.StackTrace },
                            { "Exception Message ", e.Message },
                            { "Exception Class ", "Date_Shifts" }
                });
            }
        }
    }
}
