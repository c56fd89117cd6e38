/*
 * Records a facility client as absent for a shift, and loads the list of absence reasons the user
 * picks from. With internet access, the tap handler posts the absence with the session token to
 * the server and acts on the response code it gets back. Without internet access, the same fields
 * are saved to a local offline table and the row is marked at once. Both paths find the tapped row
 * in the static shift list by the button's ClassId and send the absent_Reason field, which is
 * cleared after a success. The reason list comes from the server when online, or from the local
 * database when offline, and is shown in ClientAbsenceListView with every row given a white
 * background.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class Facility_Clients : ContentPage
    {
        /// <summary>
        /// Static, so one list is shared by every Facility_Clients page; the tap handler searches
        /// it by appointmentId to get the caregiver and client UUIDs sent with the absence.
        /// </summary>
        public static List<ShiftDetailsModel> shiftDetails_List = new List<ShiftDetailsModel>();
        public static string clientUUIDADC = "";
        public static string appointmentIDADC = "";
        //--------------------------------------------------------------------
        private async void Btn_MarkPresenceAbsence_Clicked(object sender, EventArgs e)
        {
            // The text typed for "other" is read here, as it is often typed after the tap.
            if (otherReason.IsVisible && !string.IsNullOrWhiteSpace(otherReason.Text))
            {
                // Used only when the field is visible and not blank; otherwise absent_Reason keeps
                // whatever was set earlier.
                absent_Reason = otherReason.Text;
            }
            // The picker is hidden and the overlay shown before any await, so nothing else can be
            // picked while the request runs; every failure path below shows the picker again.
            absentReason.IsVisible = false;
            overlay.IsVisible = true;
            try
            {
                // The sender must be a Button: its ClassId holds the appointment id, and its
                // BindingContext is the row model whose colours change on success. Any other
                // sender type throws and ends in the catch.
                Xamarin.Forms.Button appointmentId = (Xamarin.Forms.Button)sender;
                var attendanceGlobal = appointmentId.BindingContext as ShiftDetailsModel;

                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))   // Internet check start
                {
                    using (var client = new HttpClient())
                    {
                        // If no row matches, matchRecords[0] throws and the catch shows the error
                        // alert.
                        var matchRecords = shiftDetails_List.Where(s => s.appointmentId.Equals(appointmentId.ClassId)).ToList();
                        int appointmentIndex = shiftDetails_List.IndexOf(matchRecords[0]);

                        if (appointmentIndex >= 0)
                        {
                            var jObject = new JObject();
                            jObject.Add("jwtToken", Settings.SessionId);
                            jObject.Add("caregiverUUID", shiftDetails_List[appointmentIndex].caregiverUUID);
                            jObject.Add("appointmentId", shiftDetails_List[appointmentIndex].appointmentId);
                            // facShiftId comes from the page, not from the matched row.
                            jObject.Add("facilityShiftId", facShiftId);
                            jObject.Add("careClientUUID", shiftDetails_List[appointmentIndex].uuid);

                            // This handler only ever records absence, so isAttend is always "no".
                            jObject.Add("isAttend", "no");
                            jObject.Add("reason", absent_Reason);

                            // A copy without jwtToken is serialized for the analytics event, so
                            // the token stays out of the tracked Request Json; the posted body is
                            // still the full jObject with the token.
                            var logObject = new JObject(jObject);
                            logObject.Remove("jwtToken");
                            var requestJson = JsonConvert.SerializeObject(logObject);


                            var response = await client.PostAsync(
                                                    Constants.baseUrl + Constants.addFac_ClientsPresence,
                                                    new StringContent(jObject.ToString(), Encoding.UTF8, "application/json"));

                            // A non-success HTTP status throws here. The catch below shows an
                            // error alert and the reason picker again, and the overlay is
                            // hidden.
                            response.EnsureSuccessStatusCode();
                            var responseString = await response.Content.ReadAsStringAsync();
                            var deserializeString = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseString);
                            // Server Response Tracking
                            Segment.Analytics.Client.Track(Settings.MobilePhone, "Response of WS ",
                                            new Segment.Model.Properties()
                                            .Add("User Email", Settings.Email)
                                            .Add("Response Message", deserializeString.ResponseMessage)
                                            .Add("Response Code", deserializeString.ResponseCode)
                                            .Add("Response Json", responseString)
                                            .Add("Request Json", requestJson)
                                            .Add("Url", Constants.addFac_ClientsPresence)
                                            );

                            // "102" counts as success. "104" gets a message alert and any other
                            // code an error alert, and both of those reopen the picker for a
                            // retry.
                            if (deserializeString.ResponseCode.Equals("102"))
                            {
                                // The reason is cleared only on success, so a failed attempt keeps
                                // the chosen reason for the retry.
                                absent_Reason = "";
                                appointmentId.Text = AppResources.btn_MarkAbsent;
                                // Green text and a light-green background on the bound model mark
                                // the row as done; the list is then reloaded before the success
                                // alert.
                                attendanceGlobal.AbsenceTxtColor = Color.Green;
                                attendanceGlobal.btn_MarkAbsent = AppResources.btn_MarkAbsent;
                                attendanceGlobal.MarkBGColor = Color.LightGreen;
                                await OnAppearing_Fac_Client();
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityclients_attendanceSuccess, AppResources.alert_ok);
                            }
                            else if (deserializeString.ResponseCode.Equals("104"))
                            {
                                absentReason.IsVisible = true;
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityclients_attendanceError, AppResources.alert_ok);
                            }
                            else
                            {
                                absentReason.IsVisible = true;
                                await DisplayAlert(AppResources.alert_error, AppResources.alert_facilityclients_attendanceError, AppResources.alert_ok);
                            }
                        }
                    }
                }   // Internet Check End
                else
                {
                    var matchRecords = shiftDetails_List.Where(s => s.appointmentId.Equals(appointmentId.ClassId)).ToList();
                    int appointmentIndex = shiftDetails_List.IndexOf(matchRecords[0]);
                    // This mirrors the online lookup, and an empty match throws into the catch in
                    // the same way.
                    if (appointmentIndex >= 0)
                    {
                        //Preparing offline attendance data
                        Fac_Client_Attendance_Table obj_attendance_Fac_Client = new Fac_Client_Attendance_Table()
                        {
                            CaregiverUUID = shiftDetails_List[appointmentIndex].caregiverUUID,
                            AppointmentId = shiftDetails_List[appointmentIndex].appointmentId,
                            CareClientUUID= shiftDetails_List[appointmentIndex].uuid,
                            FacilityShiftId = facShiftId,
                            IsAttend = "no",
                            Reason = absent_Reason
                        };
                        // The absence is stored locally instead of posted, and the row is then
                        // marked just as after an online success.
                        await dbOffline.Add_Fac_CL_Attendance(obj_attendance_Fac_Client);
                        //End preparing offline attendance data
                        absent_Reason = "";

                        attendanceGlobal.AbsenceTxtColor = Color.Green;
                        attendanceGlobal.btn_MarkAbsent = AppResources.btn_MarkAbsent;
                        attendanceGlobal.MarkBGColor = Color.LightGreen;

                        // The offline path refreshes through GetShiftList rather than
                        // OnAppearing_Fac_Client.
                        await GetShiftList();
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityclients_attendanceSuccess, AppResources.alert_ok);

                    }
                }
            }
            catch (Exception)
            {
                // Reached on any exception, such as a non-success status, no matching row, or a
                // response that can't be parsed; the picker is shown again so the user can retry.
                absentReason.IsVisible = true;
                await DisplayAlert(AppResources.alert_error, AppResources.alert_facilityclients_attendanceError, AppResources.alert_ok);
            }
            // This runs after both branches and after any caught exception, so the loading
            // overlay is always hidden when the handler ends.
            overlay.IsVisible = false;

        }
        //***************************************************** WS. ClientAbsenceReasons ***********************************************
        private async Task GetClientsAbsentReasonsList()
        {
            // Fills reasonList for the absence picker, from the server when online or from the
            // local database when offline.
            try
            {
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (var client = new HttpClient())
                    {
                        // The overlay is shown only on the online path; it is hidden at the end of
                        // that path or in the catch.
                        overlay.IsVisible = true;
                        string contentType = "application/json";
                        var jObject = new JObject();
                        // Both the request here and the offline lookup index
                        // Shift_Summaries.shiftDetails_List with indexValue, not this page's
                        // static list; an index out of range ends in the catch.
                        jObject.Add("loginUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID);
                        var requestJson = JsonConvert.SerializeObject(jObject);

                        var response = await client.PostAsync(
                                            Constants.baseUrl + "/Appointment/getAdcCancelReason",
                                            new StringContent(jObject.ToString(), Encoding.UTF8, contentType));
                        response.EnsureSuccessStatusCode();
                        var responseString = await response.Content.ReadAsStringAsync();
                        var deserializeString = JsonConvert.DeserializeObject<JsonResponseClientAbsenceReasons>(responseString);

                        if (response.IsSuccessStatusCode)
                        {
                            if (deserializeString.responseCode.Equals("102"))
                            {
                                // The list is replaced only on code "102"; any other code leaves
                                // the reasons shown before. If appointmentList is null, the list
                                // is emptied and ItemsSource is left as it was.
                                reasonList.Clear();

                                if (deserializeString.appointmentList != null)
                                {
                                    foreach (var obj in deserializeString.appointmentList)
                                    {
                                        // Each reason starts with a white background.
                                        obj.bgColor = Color.White;
                                        reasonList.Add(obj);
                                    }
                                    this.ClientAbsenceListView.ItemsSource = reasonList;
                                }
                            }
                        }
                        overlay.IsVisible = false;
                    }
                }
                else
                {
                    //Getting offline absence reasons
                    var getData_Attendance = await dbOffline.Get_Fac_CL_AbsentReasons(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    var matchRecords = getData_Attendance.ToList();
                    // When the local store has no reasons, the existing list is kept rather than
                    // cleared.
                    if (matchRecords.Count > 0)
                    {
                        reasonList.Clear();
                        foreach (var obj in matchRecords)
                        {
                            // Offline rows are copied into new ClientAbsenceReasonModel objects,
                            // carrying only Id and Reason.
                            reasonList.Add(new ClientAbsenceReasonModel { Id = obj.Id, Reason = obj.Reason, bgColor = Color.White });
                        }
                        this.ClientAbsenceListView.ItemsSource = reasonList;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here only hides the overlay and sends an analytics event with the
                // stack trace and message; no alert is shown, and reasonList keeps its earlier
                // contents.
                overlay.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                                     .Add("Exception ", ex.StackTrace)
                                     .Add("Exception Message ", ex.Message)
                                     .Add("Exception Class ", "Facility_Clients")
                                     .Add("Line No", "357"));
            }
        }
    }
}
