/*
 * Loads the clients of one facility shift from the server and caches them offline, and sets the
 * shift buttons from the server's facility check-in status. Show_Clients posts the shared static
 * fac_shiftId and, for each returned client, stores a record through dbOffline and then awaits a
 * fixed series of per-client fetches, one after another. CheckOut_API_Calling and
 * ClientAddress_Clicked both use the shared indexValue; CheckOut_API_Calling reads the selected
 * shift from Shift_Summaries.shiftDetails_List at that index, so the index must be valid there
 * first. All three methods send any exception to Segment analytics and do not rethrow it.
 */
using Garsania.LocalDB;
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.Data;
using Garsania.Resources;
using Garsania.LocalDB.Tables;
using Newtonsoft.Json.Linq;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Syncfusion.XForms.Buttons;
using Segment;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts
{
    public partial class Options_Screen : ContentPage
    {
        #region Fac_shift All_Client Api Calling
        private async Task Show_Clients()
        {
            try
            {
                // The progress bar is set to 10 before the request, and this method does not
                // update it again.
                circularProgressBar.Progress = 10.0;

                using (HttpClient client = new HttpClient())
                {
                    var contentType = "application/json";

                    // The request body comes from jsonObj.ToString(). The separately serialized
                    // requestParams is only passed to the analytics logger as the request record.
                    JObject jsonObj = new JObject();
                    jsonObj.Add("facilityShiftId", Options_Screen.fac_shiftId);
                    string requestParams = JsonConvert.SerializeObject(jsonObj);

                    HttpResponseMessage res = await client.PostAsync(Constants.baseUrl + Constants.getAllFacilityClients, new StringContent(jsonObj.ToString(), Encoding.UTF8, contentType));

                    // A non-2xx status throws here and goes to the catch, so nothing for this
                    // shift is cached.
                    res.EnsureSuccessStatusCode();

                    var stringValue = await res.Content.ReadAsStringAsync();

                    JsonResponse_ClientModel obj_list = JsonConvert.DeserializeObject<JsonResponse_ClientModel>(stringValue);
                    // Every parsed response is logged, whatever its code, before the success
                    // check.
                    Utils.Segment_Analytics.Segment_Webservice(Constants.getAllFacilityClients, obj_list.ResponseCode, stringValue, requestParams);
                    // Only response code "102" is handled. Any other code ends the method quietly,
                    // with nothing stored and no error raised.
                    if (obj_list.ResponseCode.Equals("102"))
                    {
                        ShiftDetailsModel[] list = obj_list.list;

                        // Clients are handled strictly one at a time, and every await for one
                        // client finishes before the next client starts. If a call throws partway,
                        // the remaining clients are skipped, but records already stored stay in
                        // the offline database.
                        for (int k = 0; k < list.Length; k++)
                        {
                            ShiftDetailsModel obj = list[k];
                            AppointmentInfo_Fac_Clients appointmentInfo_Fac_Clients = new AppointmentInfo_Fac_Clients();

                            // IsClockedIn, the mark-absent button text and the red absence colour
                            // are local starting values, not server data.
                            appointmentInfo_Fac_Clients.IsClockedIn = false;
                            appointmentInfo_Fac_Clients.LoginUUID = obj.loginUUID;
                            appointmentInfo_Fac_Clients.Uuid = obj.uuid;
                            appointmentInfo_Fac_Clients.ClientLocation = obj.clientLocation;
                            appointmentInfo_Fac_Clients.Address = obj.address;
                            appointmentInfo_Fac_Clients.AgencyContactNo = obj.agencyContactNo;
                            appointmentInfo_Fac_Clients.AppointmentId = obj.appointmentId;
                            appointmentInfo_Fac_Clients.Latitude = obj.latitude;
                            appointmentInfo_Fac_Clients.Longitude = obj.longitude;
                            appointmentInfo_Fac_Clients.CaregiverUUID = obj.caregiverUUID;
                            appointmentInfo_Fac_Clients.CaregiverName = obj.caregiverName;
                            appointmentInfo_Fac_Clients.CaregiverImageUrl = obj.caregiverImageUrl;
                            appointmentInfo_Fac_Clients.CareClientName = obj.careClientName;
                            appointmentInfo_Fac_Clients.StartTime = obj.startTime;
                            appointmentInfo_Fac_Clients.FromDate = obj.fromDate;
                            appointmentInfo_Fac_Clients.ToDate = obj.toDate;
                            appointmentInfo_Fac_Clients.ImgUrl = obj.imgUrl;
                            appointmentInfo_Fac_Clients.EndTime = obj.endTime;
                            // The shift id comes from the static fac_shiftId used in the request.
                            // SaveAptCheckIn below gets obj.facilityShiftId from the server item
                            // instead.
                            appointmentInfo_Fac_Clients.FacilityShiftId = Options_Screen.fac_shiftId;
                            appointmentInfo_Fac_Clients.TotalTask = obj.totalTask;
                            appointmentInfo_Fac_Clients.CompleteTask = obj.completeTask;
                            appointmentInfo_Fac_Clients.IsAttend = obj.isAttend;
                            // The absence reason is filled from the server's isAttendReason field.
                            appointmentInfo_Fac_Clients.AbsentReasons = obj.isAttendReason;
                            appointmentInfo_Fac_Clients.IsVitalRecieve = obj.isVitalReceive;
                            appointmentInfo_Fac_Clients.IsTaskTimeRecord = obj.isTaskTimeRecord;
                            appointmentInfo_Fac_Clients.IsDiseaseScreening = obj.isDiseaseScreening;
                            appointmentInfo_Fac_Clients.IsMiles = obj.isMiles;
                            appointmentInfo_Fac_Clients.Btn_MarkAbsent = AppResources.btn_MarkAbsent;
                            appointmentInfo_Fac_Clients.AbsenceTxtColor = Color.Red;
                            appointmentInfo_Fac_Clients.ClientSign = obj.clientSign;
                            appointmentInfo_Fac_Clients.LastShiftTaskViewFlag = obj.lastShiftTaskViewFlag;


                            // The client record is saved before the related fetches, so it exists
                            // even if one of them throws.
                            await dbOffline.AddFacilityClients(appointmentInfo_Fac_Clients);


                            // These per-client fetches run in this fixed order. GetGoalsData takes
                            // no arguments but still runs once for each client in the loop.
                            await GetCarePlan(obj.appointmentId, obj.uuid);
                            await GetPastShiftInfo(obj.appointmentId, obj.uuid);
                            await Get_Client_Fac_Activities(obj.appointmentId, obj.caregiverUUID);
                            await SaveAptCheckIn(obj.appointmentId, obj.facilityShiftId);
                            await CallServiceMedication(obj.appointmentId, obj.uuid);
                            await GetClientObservations(obj.caregiverUUID, obj.appointmentId, obj.uuid);
                            await GetClientBehaviors(obj.caregiverUUID, obj.appointmentId, obj.uuid);
                            await GetMedicalContacts(obj.uuid, obj.appointmentId);
                            await GetEmergencyContacts(obj.uuid, obj.appointmentId);
                            await GetGoalsData();
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // The exception's stack trace and message are tracked under the phone number
                // stored in Settings, with a fixed class label.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                .Add("Exception ", ex.StackTrace)
                .Add("Exception Message ", ex.Message)
                .Add("Exception Class ", "HomeCare_Form"));
            }
        }

        #endregion

        #region ClientAddress_Clicked
        private async void ClientAddress_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The address page gets the shared indexValue, the same index CheckOut_API_Calling
                // uses to pick the shift.
                this.Navigation.PushAsync(new ClientAddress(Options_Screen.indexValue));
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Client Address Clicked", new Segment.Model.Properties().Add("Exception Message",ex.Message).Add("Exception",ex.StackTrace).Add("Exception Class","Options_Screen/ClientAddress_Clicked"));
            }
        }
        #endregion

        #region CheckOut_API_Calling
        /// <summary>
        /// Asks the server whether the caregiver is checked in at this facility and enables or
        /// disables clock-in, clock-out and details from the answer. The overlay stays visible
        /// during the call and is hidden on both the success path and the exception path.
        /// </summary>
        private async Task CheckOut_API_Calling()
        {
            try
            {
                this.overlay.IsVisible = true;
                using (HttpClient client = new HttpClient())
                {
                    // Form fields come from the shift at indexValue, plus the session id and
                    // fac_shiftId sent as facilityId. An out-of-range index throws here and is
                    // handled by the catch, which hides the overlay again.
                    var content = new FormUrlEncodedContent(new[] {new KeyValuePair<string, string>("employeeId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                     new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                     new KeyValuePair<string, string>("clientLocationId", Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                       new KeyValuePair<string, string>("facilityId", Options_Screen.fac_shiftId) });

                    HttpResponseMessage res = await client.PostAsync(Constants.baseUrl + Constants.checkFacilityCheckedIn, content);

                    res.EnsureSuccessStatusCode();

                    var stringValue = await res.Content.ReadAsStringAsync();

                    Models.ResponseJSON.JsonResponseGetClockStatus response = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.ResponseJSON.JsonResponseGetClockStatus>(stringValue);

                    // An empty string is logged as the request parameters, since this call uses
                    // form content.
                    Utils.Segment_Analytics.Segment_Webservice(Constants.checkFacilityCheckedIn, response.ResponseCode, stringValue, "");

                    if (response.ResponseCode.Equals("102"))
                    {
                        // "102" with no checkOutTime means checked in but not yet out. That case
                        // locks clock-in, unlocks clock-out and details, and saves the check-in
                        // locally. "102" with a checkOutTime changes no controls and saves
                        // nothing.
                        if (response.checkOutTime == null)
                        {
                            this.shiftBtn.Source = "clientlists_enabled.png";
                            this.details_Label.Text = AppResources.optionscreen_facilitydetails;
                            this.details_Label.TextColor = Color.FromHex("#393f4d");

                            // Removing the tap recognizer is what actually stops clock-in taps.
                            // The grey border, image and label only change how it looks.
                            this.clockin_frame.GestureRecognizers.Remove(this.clockin_Tap);
                            this.clockin_frame.BorderColor = Color.LightGray;
                            this.clockin_Img.Source = "clockin_disabled.png";
                            this.clockin_Lbl.TextColor = Color.LightGray;

                            this.clockOut_Btn.Source = "clockout_enabled.png";
                            this.clockOut_Frame.BorderColor = Color.FromHex("#393f4d");
                            this.clockOut_Label.TextColor = Color.FromHex("#393f4d");
                            this.clockOut_Frame.IsEnabled = true;

                            this.details_Frame.IsEnabled = true;

                            // CheckOutTime is always null here because of the branch condition.
                            // The appointment id comes from the selected shift, not from the
                            // response.
                            CheckedIn shift_CheckedIn = new CheckedIn()
                            {
                                CheckOutTime = response.checkOutTime,
                                CheckInTime = response.checkInTime,
                                CheckinId = response.checkInId,
                                IsResponseCode = response.ResponseCode,
                                AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId
                            };

                            await dbOffline.AddCheckedIn(shift_CheckedIn);
                        }
                    }
                    else
                    {
                        // Any code other than "102" disables clock-out and shift details. The
                        // clock-in controls are left unchanged.
                        this.clockOut_Btn.Source = "clockout_disabled.png";
                        this.clockOut_Frame.BorderColor = Color.LightGray;
                        this.clockOut_Label.TextColor = Color.LightGray;
                        this.clockOut_Frame.IsEnabled = false;

                        this.shiftBtn.Source = "shiftdetailsdisabled.png";
                        this.details_Label.TextColor = Color.LightGray;
                        this.details_Frame.BorderColor = Color.LightGray;
                        this.details_Frame.IsEnabled = false;
                    }
                }
                this.overlay.IsVisible = false;
            }
            catch (Exception ex)
            {
                // The overlay is hidden here too, so a failed request does not leave the screen
                // covered.
                this.overlay.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception",
                                  new Segment.Model.Properties()
                                  .Add("Exception ", ex.StackTrace)
                                  .Add("Exception Message ", ex.Message)
                                  .Add("Exception Class ", "Options_Screen"));
            }
        }
        #endregion
    }
}
