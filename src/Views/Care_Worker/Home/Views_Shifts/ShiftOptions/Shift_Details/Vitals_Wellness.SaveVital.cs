/*
 * Saves one vital sign for the current appointment from the entry overlay, either by posting it
 * online or, without internet, by writing it to the local database. SaveInfo receives a JObject
 * already holding the reading, adds the appointment, caregiver and session token, posts it, and
 * reports the server's response code to analytics and the user. Offline, the overlay title chooses
 * which vital table gets a row, built from the typed entry or from strRefused, and the matching
 * page label is updated. After an offline save, the vital's activity is marked "yes" in the
 * appointment's stored task list when that activity belongs to the appointment. Both paths then
 * clear and re-enable the entry fields; Cancel resets the overlay without saving, and the
 * clock-out handler opens the comments page.
 */
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details {
    public partial class Vitals_Wellness : ContentPage {

        /// <summary>
        /// The caller must fill oJsonObject with the vital's own fields, and only the online path
        /// reads it. Offline, the method reads addTitle, EnteredRecord, EnteredRecord2 and
        /// strRefused instead, so those controls must still hold their values when it is called.
        /// Any exception, whether from the network, the response parsing or the local database,
        /// ends in the catch below.
        /// </summary>
        async Task SaveInfo (JObject oJsonObject) {
            try {
                // Only a reported internet connection takes the online path. Any other
                // NetworkAccess value, including limited or unknown access, goes to the local
                // database branch.
                if (Connectivity.NetworkAccess.Equals (NetworkAccess.Internet)) {
                    // A new HttpClient is created for each call and disposed at the end of this
                    // block.
                    using (var cl = new HttpClient ()) {
                        String stringJson = "application/json";
                        // JObject.Add throws if the property already exists. Passing an object
                        // that already carries appointmentId, caregiverUUID or jwtToken, or
                        // reusing one from an earlier call, ends in the catch with the not-saved
                        // alert.
                        oJsonObject.Add ("appointmentId", appointmentId);
                        oJsonObject.Add ("caregiverUUID", cgUUID);
                        // The session token travels inside the JSON body rather than as a header,
                        // and it is read from Settings at call time.
                        oJsonObject.Add ("jwtToken", Settings.SessionId);

                        // The deep copy lets the token be dropped from the logged request text
                        // while the posted object keeps it. Removing it from oJsonObject itself
                        // would strip it from the request.
                        var logJson = (JObject) oJsonObject.DeepClone ();
                        logJson.Remove ("jwtToken");
                        var reqJSON = JsonConvert.SerializeObject (logJson);

                        // The body sent is the full object including the token, serialized by
                        // JObject.ToString. The reqJSON copy is used only for analytics.
                        var request = await cl.PostAsync (Data.Constants.baseUrl + addVitalsWS, new StringContent (oJsonObject.ToString (), Encoding.UTF8, stringJson));

                        // The body is read before the status check. A non-success status then
                        // throws, so neither the webservice log nor either alert below runs; the
                        // catch shows its not-saved message instead.
                        var responseString = await request.Content.ReadAsStringAsync ();
                        request.EnsureSuccessStatusCode ();

                        // If deserialization yields null, reading ResponseCode throws and the
                        // catch reports the failure.
                        JsonResponse jResponse1 = JsonConvert.DeserializeObject<JsonResponse> (responseString);

                        var respCode = jResponse1.ResponseCode;

                        // Each completed call is logged with the endpoint, the response code, the
                        // raw response and the token-free request, whatever the code is.
                        Segment_Analytics.Segment_Webservice (addVitalsWS, respCode, responseString, reqJSON);

                        // Only code "102" counts as saved. Any other code, for example "101",
                        // shows the not-saved alert, and the overlay is still closed afterwards.
                        if (jResponse1.ResponseCode.Equals ("102")) {
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);

                            // The success event is keyed by the stored phone number and carries
                            // the email and the server's message and code. The non-102 branch
                            // sends nothing here beyond the webservice log above.
                            Segment.Analytics.Client.Track (Settings.MobilePhone, "Data Saved", new Segment.Model.Properties () {
                                { "User Email", Settings.Email },
                                { "Response Message", jResponse1.ResponseMessage},
                                { "Response Code", jResponse1.ResponseCode }
                            });
                        } else {
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.Alert_DataNotSaved, Garsania.Resources.AppResources.alert_ok);
                        }
                    }
                    // The overlay is hidden after either response code. This line is skipped when
                    // anything above throws, which leaves the overlay open behind the catch's
                    // alert.
                    overlay.IsVisible = false;
                } else {
                    // Offline, the appointment's previously saved task answers are loaded first,
                    // so a new tick is appended to them rather than replacing them. Only the first
                    // stored SelectedTask is used; with none, selectedTaskList keeps whatever it
                    // already held.
                    ObservableCollection<SelectedTask> offlineTasks = await dbOffline.GetSelectedTasks (appointmentId);
                    if (offlineTasks.ToList ().Count > 0) {
                        var TaskOffline = offlineTasks.ToList ();
                        selectedTaskList = TaskOffline[0].ListTaskYesNo;
                    }

                    // These are the appointment's yes/no task definitions. They are consulted only
                    // to check whether a vital's activity id belongs to this appointment.
                    ObservableCollection<YesNoTask> Task = await dbOffline.GetYesNoTasks (appointmentId);
                    List<YesNoTask> listOffline = Task.ToList ();

                    #region ADDVITALS

                    // The overlay title decides which vital is saved, by comparing it with the
                    // localized label strings. A title that matches none of them stores nothing
                    // and ticks nothing, though the entry fields are still cleared below.
                    if (addTitle.Text.Equals (Garsania.Resources.AppResources.lbl_AddWeight)) {
                        // A typed value takes priority over a refusal. With both empty, nothing is
                        // stored, the overlay stays open and no task below is ticked.
                        if (!EnteredRecord.Text.Equals ("")) {
                            // The typed text is stored exactly as entered, with no numeric check,
                            // together with the appointment id and the session token.
                            VitalsWeight_Table wTable = new VitalsWeight_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "weight",
                                Weight = EnteredRecord.Text.ToString (),
                            };

                            dbOffline.AddVitalsWeight (wTable);

                            // For example, 150 typed in displays as "150 lb".
                            weightLBL.Text = EnteredRecord.Text + " lb";
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        } else if (!string.IsNullOrWhiteSpace (strRefused)) {
                            VitalsWeight_Table wTable = new VitalsWeight_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "weight",
                                Weight = strRefused
                            };

                            dbOffline.AddVitalsWeight (wTable);

                            // A refusal shows the strRefused text itself, with no unit appended.
                            weightLBL.Text = strRefused;
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        }

                        // A hidden overlay is the signal that a row was just stored. The activity
                        // is added only when the appointment's tasks include id 2590. It is
                        // appended without checking for an existing entry, so saving weight twice
                        // offline leaves two "yes" entries with the same id.
                        if (!overlay.IsVisible && listOffline.Where (arg => arg.QueId.Equals ("2590")).ToList ().Count > 0) {
                            GetActivityTaskList list = new GetActivityTaskList ();
                            list.activityId = "2590"; //2590 Weight ID
                            list.activityStatus = "yes";
                            selectedTaskList.Add (list);
                        }
                    } else if (addTitle.Text.Equals (Garsania.Resources.AppResources.lbl_AddBP)) {
                        // A typed reading needs both fields: EnteredRecord holds the high value
                        // and EnteredRecord2 the low one. With only one field filled, control
                        // falls through to the refusal check, and without a refusal nothing is
                        // saved.
                        if (!EnteredRecord.Text.Equals ("") && !EnteredRecord2.Text.Equals ("")) {
                            VitalsBP_Table wTable = new VitalsBP_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "bloodpressure",
                                LowBloodPressure = EnteredRecord2.Text.ToString (),
                                HighBloodPressure = EnteredRecord.Text.ToString ()
                            };

                            dbOffline.AddVitalsBP (wTable);

                            // For example, 120 and 80 display as "120/80 mmHg".
                            bloodLBL.Text = EnteredRecord.Text + "/" + EnteredRecord2.Text + " mmHg";
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        } else if (!string.IsNullOrWhiteSpace (strRefused)) {
                            // A refusal stores the same strRefused text as both the high and the
                            // low value.
                            VitalsBP_Table wTable = new VitalsBP_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "bloodpressure",
                                LowBloodPressure = strRefused,
                                HighBloodPressure = strRefused
                            };

                            dbOffline.AddVitalsBP (wTable);

                            bloodLBL.Text = strRefused;
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        }

                        // The same rule as for weight applies here, with activity id 2499.
                        if (!overlay.IsVisible && listOffline.Where (arg => arg.QueId.Equals ("2499")).ToList ().Count > 0) {
                            GetActivityTaskList list = new GetActivityTaskList ();
                            list.activityId = "2499"; //2499 BP ID
                            list.activityStatus = "yes";
                            selectedTaskList.Add (list);
                        }
                    } else if (addTitle.Text.Equals (Garsania.Resources.AppResources.lbl_AddGlucose)) {
                        if (!EnteredRecord.Text.Equals ("")) {
                            BloodGlucose_Table gTable = new BloodGlucose_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "bloodglucose",
                                BloodGlucose = EnteredRecord.Text.ToString (),
                            };

                            dbOffline.AddVitalsGlucose (gTable);

                            // For example, 95 typed in displays as "95 mg/dl".
                            glucoseLBL.Text = EnteredRecord.Text + " mg/dl";
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        } else if (!string.IsNullOrWhiteSpace (strRefused)) {
                            BloodGlucose_Table wTable = new BloodGlucose_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "bloodglucose",
                                BloodGlucose = strRefused
                            };

                            dbOffline.AddVitalsGlucose (wTable);

                            glucoseLBL.Text = strRefused;
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        }

                        // The same rule applies in the glucose branch, with activity id 2635.
                        if (!overlay.IsVisible && listOffline.Where (arg => arg.QueId.Equals ("2635")).ToList ().Count > 0) {
                            GetActivityTaskList list = new GetActivityTaskList ();
                            list.activityId = "2635";
                            list.activityStatus = "yes";
                            selectedTaskList.Add (list);
                        }
                    } else if (addTitle.Text.Equals (Garsania.Resources.AppResources.lbl_AddRespiration)) {
                        if (!EnteredRecord.Text.Equals ("")) {
                            Respiration_Table rTable = new Respiration_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "respirations",
                                Respirations = EnteredRecord.Text.ToString (),
                            };

                            dbOffline.AddVitalsRespiration (rTable);

                            respirationLBL.Text = EnteredRecord.Text + " RR";
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        } else if (!string.IsNullOrWhiteSpace (strRefused)) {
                            Respiration_Table rTable = new Respiration_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "respirations",
                                Respirations = strRefused
                            };

                            dbOffline.AddVitalsRespiration (rTable);

                            respirationLBL.Text = strRefused;
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        }

                        // The same rule applies in the respiration branch, with activity id 2592.
                        if (!overlay.IsVisible && listOffline.Where (arg => arg.QueId.Equals ("2592")).ToList ().Count > 0) {
                            GetActivityTaskList list = new GetActivityTaskList ();
                            list.activityId = "2592"; //2592 Respiration ID
                            list.activityStatus = "yes";
                            selectedTaskList.Add (list);
                        }
                    } else if (addTitle.Text.Equals (Garsania.Resources.AppResources.lbl_AddPulse)) {
                        if (!EnteredRecord.Text.Equals ("")) {
                            Vitals_Table vTable = new Vitals_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "pulse",
                                Pulse = EnteredRecord.Text.ToString (),
                            };

                            dbOffline.AddVitalsPulse (vTable);

                            pulseLBL.Text = EnteredRecord.Text + " bpm";
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        } else if (!string.IsNullOrWhiteSpace (strRefused)) {
                            Vitals_Table vTable = new Vitals_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "pulse",
                                Pulse = strRefused
                            };

                            dbOffline.AddVitalsPulse (vTable);

                            pulseLBL.Text = strRefused;
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        }

                        // The same rule applies in the pulse branch, with activity id 2591.
                        if (!overlay.IsVisible && listOffline.Where (arg => arg.QueId.Equals ("2591")).ToList ().Count > 0) {
                            GetActivityTaskList list = new GetActivityTaskList ();
                            list.activityId = "2591"; //2591 Pulse ID
                            list.activityStatus = "yes";
                            selectedTaskList.Add (list);
                        }
                    } else if (addTitle.Text.Equals (Garsania.Resources.AppResources.lbl_AddTemperature)) {
                        if (!EnteredRecord.Text.Equals ("")) {
                            Temperature_Table tTable = new Temperature_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "temperature",
                                Temperature = EnteredRecord.Text.ToString (),
                            };

                            // The temperature insert is awaited before the label changes, so a
                            // failing insert lands in the catch and leaves the label unchanged.
                            await dbOffline.AddVitalsTemp (tTable);

                            temperatureLBL.Text = EnteredRecord.Text + " f";
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        } else if (!string.IsNullOrWhiteSpace (strRefused)) {
                            Temperature_Table tTable = new Temperature_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "temperature",
                                Temperature = strRefused,
                            };

                            await dbOffline.AddVitalsTemp (tTable);

                            temperatureLBL.Text = strRefused;
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        }

                        // The same rule applies in the temperature branch, with activity id 2593.
                        if (!overlay.IsVisible && listOffline.Where (arg => arg.QueId.Equals ("2593")).ToList ().Count > 0) {
                            GetActivityTaskList list = new GetActivityTaskList ();
                            list.activityId = "2593"; //2593 Temperature ID
                            list.activityStatus = "yes";
                            selectedTaskList.Add (list);
                        }
                    } else if (addTitle.Text.Equals (Garsania.Resources.AppResources.lbl_AddO2Sats)) {
                        if (!EnteredRecord.Text.Equals ("")) {
                            O2Sats_Table tTable = new O2Sats_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "o2sats",
                                O2Sats = EnteredRecord.Text.ToString (),
                            };

                            // The O2 insert is awaited as well, so a failure skips the label
                            // update and the overlay close.
                            await dbOffline.AddVitalsO2Sats (tTable);

                            o2Sat.Text = EnteredRecord.Text + " %";
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        } else if (!string.IsNullOrWhiteSpace (strRefused)) {
                            O2Sats_Table tTable = new O2Sats_Table () {
                                AppointmentId = appointmentId,
                                JwtToken = Settings.SessionId,
                                ActionType = "o2sats",
                                O2Sats = strRefused,
                            };

                            await dbOffline.AddVitalsO2Sats (tTable);

                            o2Sat.Text = strRefused;
                            await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_vitalswellness_saveSuccess, Garsania.Resources.AppResources.alert_ok);
                            overlay.IsVisible = false;
                        }

                        // The same rule applies in the O2 branch, with activity id 2594.
                        if (!overlay.IsVisible && listOffline.Where (arg => arg.QueId.Equals ("2594")).ToList ().Count > 0) {
                            GetActivityTaskList list = new GetActivityTaskList ();
                            list.activityId = "2594"; //2594 O2 Sats ID
                            list.activityStatus = "yes";
                            selectedTaskList.Add (list);
                        }
                    }

                    #endregion ADDVITALS

                    // The stored task list is rewritten only when it holds at least one entry,
                    // whether loaded from the database or just added. With an empty list, nothing
                    // is written.
                    if (selectedTaskList.Count > 0) {
                        ReqJson_TaskYesNo taskYesNo = new ReqJson_TaskYesNo ();

                        taskYesNo.activityList = selectedTaskList; // Yes / NO / Geo / Participate
                        taskYesNo.appointmentId = appointmentId; // appointment Id
                        // indexValue selects the current shift in the shared Shift_Summaries list.
                        // An index outside that list throws into the catch after the vital row has
                        // already been stored.
                        taskYesNo.clientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation;
                        taskYesNo.employeeId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                        taskYesNo.clientIdentifier = "";
                        taskYesNo.clientId = Shift_Summaries.shiftDetails_List[indexValue].uuid;
                        taskYesNo.jwtToken = Settings.SessionId;

                        // The local row keeps the same activity list, so the stored answers hold
                        // the earlier entries plus any tick added above.
                        SelectedTask table = new SelectedTask () {
                            AppointmentId = appointmentId,
                            EmployeeId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                            SessionId = Settings.SessionId,
                            ClientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation,
                            ClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                            ClientIdentifier = "",
                            Notes = "",
                            ListTaskYesNo = taskYesNo.activityList,
                        };
                        await dbOffline.AddYesNoSelectedTask (table);

                        //====================Save in Local DB End ======================
                    }
                }

                // These resets run after both the online and the offline path. They are skipped
                // when an exception reaches the catch, so a failed save keeps the entered text for
                // another try.
                strRefused = string.Empty;
                EnteredRecord.Text = string.Empty;
                EnteredRecord2.Text = string.Empty;

                // This restores the unchecked checkbox image and re-enables both entries, the same
                // state that Cancel leaves.
                checkUncheck.Source = "check_box_Unchecked.png";
                EnteredRecord.IsEnabled = true;
                EnteredRecord2.IsEnabled = true;
            } catch (Exception e) {
                // Every failure in the save ends here. The user is told the data was not saved,
                // and the message and stack trace go to analytics under the phone number.
                Segment.Analytics.Client.Track (Settings.MobilePhone, "Exception in Saving Vitals SaveInfo", new Segment.Model.Properties () {
                    { "User Email", Settings.Email },
                        { "Exception Message", e.Message },
                        { "Exception", e.StackTrace }
                });
                // Nothing is cleared here, and the overlay's visibility stays as it was when the
                // exception occurred.
                await DisplayAlert (Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.Alert_DataNotSaved, Garsania.Resources.AppResources.alert_ok);
            }
        }

        /// <summary>
        /// Closing without saving resets the checkbox image and re-enables the entry fields, but it
        /// leaves the typed text and strRefused as they are.
        /// </summary>
        private void OnCancelButtonClicked (object sender, EventArgs args) {
            try {
                overlay.IsVisible = false;
                checkUncheck.Source = "check_box_Unchecked.png";
                EnteredRecord.IsEnabled = true;
                EnteredRecord2.IsEnabled = true;
            } catch (Exception e) {
                // A failure here is only reported to analytics; the user sees no alert.
                Segment.Analytics.Client.Track (Settings.MobilePhone, "Exception", new Segment.Model.Properties () {
                    { "User Email", Settings.Email },
                        { "Exception Message", e.Message },
                        { "Exception", e.StackTrace }
                });
            }
        }

        /// <summary>
        /// A facility shift opens the comments page with its facility shift id as well as the shift
        /// index, while any other shift passes the index alone. The static fields on Options_Screen
        /// must already describe the current shift.
        /// </summary>
        private void ClockoutClicked (object sender, EventArgs eventArgs) {
            try {
                if (Options_Screen.isFacilityShift) {
                    Navigation.PushAsync (new OtherComments (Options_Screen.fac_shiftId, indexValue));
                } else {
                    Navigation.PushAsync (new OtherComments (indexValue));
                }
            } catch (Exception e) {
                e.GetBaseException ();
                Segment.Analytics.Client.Track (Settings.MobilePhone, "Exception", new Segment.Model.Properties () {
                    { "Exception ", e.StackTrace },
                        { "Exception Message ", e.Message },
                        { "Exception Class ", "Vitals_Wellness" }
                });
            }
        }
    }
}
