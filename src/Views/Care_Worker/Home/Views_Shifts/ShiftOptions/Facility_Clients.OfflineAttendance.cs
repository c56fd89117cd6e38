/*
 * Records that a facility client attended an appointment, either online or offline. With internet
 * access, it posts the attendance to the server, sends the request and response to Segment
 * analytics, and restyles the client's button according to the response code. Without access, it
 * saves the same attendance fields to a local table through dbOffline and restyles the button. A
 * loading overlay covers the page while this runs, and absentReason is shown again only when the
 * attempt fails. A second method walks the page's client frames and casts into a fixed nested
 * layout.
 */
using Garsania.Data;
using Garsania.LocalDB.Tables;
using Garsania.Models;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Segment;
using SignaturePad.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.LocalDB;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class Facility_Clients : ContentPage
    {
        async Task AttendanceOfflineAPI_Call(string aptId, Button btn)
        {
            try
            {
                // absentReason starts hidden on each attempt and is made visible only on the
                // failure paths below.
                absentReason.IsVisible = false;
                // The overlay is hidden again after the inner try/catch, so both the success path
                // and a handled failure clear it.
                overlay.IsVisible = true;

                try
                {

                    // Assumes the button sits two levels inside a Grid whose parent is the
                    // client's Frame; any other layout throws here into the catch below, which
                    // shows the error alert.
                    var parent = (Grid)btn.Parent.Parent;
                    var parent_Frame = (Frame)parent.Parent;

                    // Only NetworkAccess.Internet counts as online; every other access level takes
                    // the offline branch that stores the record locally.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        using (var client = new HttpClient())
                        {
                            // If no entry in shiftDetails_List has this appointmentId, shift[0]
                            // throws and the inner catch shows the error alert.
                            var shift = shiftDetails_List.Where(x => x.appointmentId.Equals(aptId)).ToList();
                            var shiftIndex = shiftDetails_List.IndexOf(shift[0]);

                            if (shiftIndex >= 0)
                            {
                                // The request carries the session token, the caregiver,
                                // appointment, facility shift and client ids, and a fixed "yes"
                                // for isAttend.
                                var jsonObj = new JObject();
                                jsonObj.Add("jwtToken", Settings.SessionId);
                                jsonObj.Add("caregiverUUID", shiftDetails_List[shiftIndex].caregiverUUID);
                                jsonObj.Add("appointmentId", shiftDetails_List[shiftIndex].appointmentId);
                                jsonObj.Add("facilityShiftId", facShiftId);
                                jsonObj.Add("careClientUUID", shiftDetails_List[shiftIndex].uuid);
                                jsonObj.Add("isAttend", "yes");

                                // A copy without jwtToken is used as the logged "Request Json", so
                                // the session token does not reach analytics while the real
                                // request below still sends it.
                                var logObj = (JObject)jsonObj.DeepClone();
                                logObj.Remove("jwtToken");
                                var jsonRequest = JsonConvert.SerializeObject(logObj);

                                var content = new StringContent(jsonObj.ToString(), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.addFac_ClientsPresence, content);

                                // A non-success status throws, so no response is tracked; the
                                // catch below shows the error alert.
                                response.EnsureSuccessStatusCode();
                                var responseContent = await response.Content.ReadAsStringAsync();

                                // ResponseCode is compared as a string against "102" and "104".
                                var resJson = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseContent);

                                Analytics.Client.Track(Settings.MobilePhone, "Response of WS ", new Segment.Model.Properties() {
                                            { "User Email", Garsania.LocalDB.Settings.Email },
                                            { "Response Message", resJson.ResponseMessage },
                                            { "Response Code",resJson.ResponseCode},
                                            { "Response Json", responseContent},
                                            { "Request Json",jsonRequest},
                                            { "Url",Constants.addFac_ClientsPresence},

                                                    });

                                // Only "102" restyles the button and reloads the data; "104" and
                                // any other code leave the button unchanged and show the same
                                // error text, under a message title and an error title
                                // respectively.
                                if (resJson.ResponseCode.Equals("102"))
                                {
                                    // Mark absent
                                    parent_Frame.BackgroundColor = Color.White;
                                    btn.Text = AppResources.btn_MarkAbsent;
                                    btn.BorderColor = Color.Red;
                                    btn.TextColor = Color.Red;
                                    btn.BackgroundColor = Color.FromHex("#FFE7F4");

                                    // The reload finishes before the success alert is shown.
                                    await OnAppearing_Fac_Client();
                                    await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityclients_attendanceSuccess, AppResources.alert_ok);
                                }
                                else if (resJson.ResponseCode.Equals("104"))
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
                    }
                    else
                    {
                        var shift = shiftDetails_List.Where(x => x.appointmentId.Equals(aptId)).ToList();
                        var shiftIndex = shiftDetails_List.IndexOf(shift[0]);
                        if (shiftIndex >= 0)
                        {
                            // The offline record holds the same ids as the online request, but it
                            // has no session token.
                            var offline_Attendance = new Fac_Client_Attendance_Table
                            {
                                CaregiverUUID = shiftDetails_List[shiftIndex].caregiverUUID,
                                AppointmentId = shiftDetails_List[shiftIndex].appointmentId,
                                CareClientUUID = shiftDetails_List[shiftIndex].uuid,
                                FacilityShiftId = facShiftId,
                                IsAttend = "yes"
                            };
                            // The button is restyled only after this await completes, so a failed
                            // local save goes to the catch and leaves the button as it was.
                            await dbOffline.Add_Fac_CL_Attendance(offline_Attendance);

                            // Mark absent
                            parent_Frame.BackgroundColor = Color.White;
                            btn.Text = AppResources.btn_MarkAbsent;
                            btn.BorderColor = Color.Red;
                            btn.TextColor = Color.Red;
                            btn.BackgroundColor = Color.FromHex("#FFE7F4");

                            // The offline path reloads through GetShiftList, whereas the online
                            // path uses OnAppearing_Fac_Client.
                            await GetShiftList();
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityclients_attendanceSuccess, AppResources.alert_ok);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the casts, lookup, HTTP call, status check or local save
                    // ends up here.
                    absentReason.IsVisible = true;
                    await DisplayAlert(AppResources.alert_error, AppResources.alert_facilityclients_attendanceError, AppResources.alert_ok);
                }
                // If the alert in the inner catch throws, this line is skipped and the outer catch
                // swallows the exception.
                overlay.IsVisible = false;
            }
            catch (Exception ex)
            {
            }
        }
       /// <summary>
       /// As an async void method, callers cannot await it. An exception from any cast stops the
       /// loop and is swallowed by the empty catch.
       /// </summary>
       async void UpdateUIAccordingToAccepted()
        {
            try
            {
                for (int i = 0; i < rootLayout.Children.Count; i++)
                {
                    // This is an exact type comparison, so children whose type derives from Frame
                    // are skipped.
                    if (rootLayout.Children[i].GetType().Equals(typeof(Frame)))
                    {
                        var mainFrame = (Frame)rootLayout.Children[i];
                        var data = mainFrame.BindingContext;

                        // The cast assumes each Frame's Content is a Grid whose second child is a
                        // StackLayout whose first child is a Label.
                        var mainGrid = (Grid)mainFrame.Content;
                        var mainSatck = (StackLayout)mainGrid.Children[1];
                        var btn = (Label)mainSatck.Children[0];
                    }

                }

            }
            catch (Exception ex)
            {
            }
        }
    }
}
