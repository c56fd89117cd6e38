/*
 * Ends a care shift by clocking the caregiver out, either online or, without internet, by saving
 * the clock-out in the local database. CallServiceFinalClockOut stamps one local time, shows a
 * busy indicator and then picks a path. Online, it posts a form to the home-visit or the facility
 * endpoint, reads a JsonResponseClockOut and acts on its responseCode. Offline, it writes a
 * ClockOut_Table row plus a CheckedIn history row. Every path that succeeds clears the stored
 * signature and voice-record settings and replaces the app's main page with a fresh Home_Page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Resources;
using Garsania.Views.Care_Worker.Home;
using Newtonsoft.Json;
using Plugin.StoreReview;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class TaskDetails_Well : ContentPage
    {
        /// <summary>
        /// overGPS is passed through unchanged as clockOutOverRule in the form, in the offline row
        /// and in no other way. The method reads shared static state (Settings,
        /// Shift_Summaries.shiftDetails_List, Options_Screen) and the page fields indexValue,
        /// facShiftId and strCheckInId, so indexValue must be a valid index into shiftDetails_List
        /// before the call.
        /// </summary>
        private async Task CallServiceFinalClockOut(string overGPS)
        {
            // Captured once, before any branch, so the posted checkOutTime, the analytics events
            // and the offline rows all carry the same 24-hour local timestamp with milliseconds.
            string timeVar2 = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");


            try
            {
                // The indicator is shown before the connectivity check so it covers both the
                // network call and the local save; each path then hides it on its own.
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;

                // Only NetworkAccess.Internet takes the online path; None, Local,
                // ConstrainedInternet and Unknown all fall through to the offline save.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // A new handler and client are made on every call; the finally below disposes
                    // the client.
                    HttpClientHandler netHandler = new HttpClientHandler();
                    var httpClient = new HttpClient(netHandler);

                    // The try/finally exists only to dispose the client; exceptions still
                    // propagate to the outer catch, which hides the indicator and shows a message.
                    try
                    {
                        // Form fields for a home-visit clock-out; facility shifts replace this
                        // whole list below.
                        var postData = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair <string, string>("sessionId",Garsania.LocalDB.Settings.SessionId),
                        new KeyValuePair <string, string>("appointmentId",Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                        new KeyValuePair <string, string>("checkInId",Options_Screen.strCheckedInId),
                        new KeyValuePair <string, string>("outLatitude",Garsania.LocalDB.Settings.Latitute),
                        new KeyValuePair <string, string>("outLongitude",Garsania.LocalDB.Settings.Longitute),
                        new KeyValuePair <string, string>("clientLocationId",Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                        new KeyValuePair <string, string>("checkOutTime",timeVar2),
                        new KeyValuePair <string, string>("checkedBy","yes"),
                        new KeyValuePair <string, string>("agencyUUID",Shift_Summaries.shiftDetails_List[indexValue].loginUUID),
                        new KeyValuePair <string, string>("caregiverUUID",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                        new KeyValuePair <string, string>("clockOutOverRule",overGPS)

                    };



                        // Endpoint path appended to Constants.baseUrl; it is also sent to
                        // analytics as "WS" so events show which endpoint was hit.
                        string finalClockOut = Constants.finalClockOut;
                        // For facility shifts the form drops appointmentId and checkInId and sends
                        // facilityId from facShiftId instead; the other fields match the
                        // home-visit list.
                        if (Options_Screen.isFacilityShift)
                        {
                            finalClockOut = Constants.finalFacilityClockOut;
                            postData = new List<KeyValuePair<string, string>>
                            {
                                new KeyValuePair <string, string>("sessionId",Garsania.LocalDB.Settings.SessionId),
                                new KeyValuePair <string, string>("facilityId",facShiftId),
                                new KeyValuePair <string, string>("outLatitude",Garsania.LocalDB.Settings.Latitute),
                                new KeyValuePair <string, string>("outLongitude",Garsania.LocalDB.Settings.Longitute),
                                new KeyValuePair <string, string>("clientLocationId",Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                                new KeyValuePair <string, string>("checkOutTime",timeVar2),
                                new KeyValuePair <string, string>("checkedBy","yes"),
                                new KeyValuePair <string, string>("agencyUUID",Shift_Summaries.shiftDetails_List[indexValue].loginUUID),
                                new KeyValuePair <string, string>("caregiverUUID",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                new KeyValuePair <string, string>("clockOutOverRule",overGPS)
                            };
                        }

                        // Sent as application/x-www-form-urlencoded.
                        var content = new FormUrlEncodedContent(postData);
                        var response = await httpClient.PostAsync(Constants.baseUrl + finalClockOut, content);


                        // Any non-2xx status throws HttpRequestException here, skipping the code
                        // checks and landing in the outer catch.
                        response.EnsureSuccessStatusCode();
                        var strResult = await response.Content.ReadAsStringAsync();
                        JsonResponseClockOut finalResponse = JsonConvert.DeserializeObject<JsonResponseClockOut>(strResult);

                        var responseCode = finalResponse.responseCode;

                        // This event is sent for every reply that parses, before responseCode is
                        // checked, so it does not by itself mean the server accepted the
                        // clock-out.
                        Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone, "Clock out successfully",
                            new Segment.Model.Properties
                            {
                                {"User Email",Garsania.LocalDB.Settings.Email },
                                {"Appointment Id",Shift_Summaries.shiftDetails_List[indexValue].appointmentId },
                                {"Response Message",finalResponse.responseMessage },
                                {"Response Code",finalResponse.responseCode },
                                {"Response Json", strResult},
                                {"Client Location Id",Shift_Summaries.shiftDetails_List[indexValue].clientLocation },
                                {"checkInId",strCheckInId },
                                {"outLatitude",Garsania.LocalDB.Settings.Latitute},
                                {"outLongitude",Garsania.LocalDB.Settings.Longitute},
                                {"checkOutTime",timeVar2},
                                {"checkedBy","yes"},
                                {"agencyUUID",Shift_Summaries.shiftDetails_List[indexValue].loginUUID},
                                {"caregiverUUID",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID},
                                {"WS",finalClockOut},
                                {"App Version", VersionTracking.CurrentVersion}
                            }
                            );


                        // Only "102" counts as success. The comparison is exact string equality,
                        // and a reply without responseCode leaves it null, so Equals throws into
                        // the outer catch.
                        if (responseCode.Equals("102"))
                        {

                            // Updates the cached shift entry and the shared static driving flags
                            // that other pages hold.
                            Shift_Summaries.shiftDetails_List[indexValue].isClockedIn = true;
                            Options_Screen.flagReadyToDrive = false;
                            Shift_Summaries.isDrivingStarted = false;

                            // The alert shows the server's checkInTime next to the device's
                            // current time, not timeVar2; it is awaited, so the cleanup below runs
                            // only after the user dismisses it.
                            await DisplayAlert(AppResources.alert_congratulations, AppResources.alert_taskdetailswell_clockOutSuccess_1 + " " + finalResponse.checkInTime + AppResources.alert_taskdetailswell_clockOutSuccess_2 + " " + DateTime.Now.ToString("MMM dd yyyy hh:mm tt"), "Ok");
                            // Clears the stored signature ids, signatures and voice-record URL for
                            // this visit.
                            Settings.ClientSign = "";
                            Settings.CaregiverSign = "";
                            Settings.Cg_Sign_Id = "";
                            Settings.Cl_Sign_Id = "";
                            Settings.VoiceRecordURL = "";

                            // Stops location tracking through the platform service registered for
                            // IMyLocation.
                            DependencyService.Get<IMyLocation>().Stop_ClockInLocation();
                            // Android asks Plugin.StoreReview for an in-app review after the
                            // locked-handler call; other platforms go through the IRateYourApp
                            // platform service.
                            if (Device.RuntimePlatform == "Android")
                            {
                                DependencyService.Get<ILockedHandler>().isStopLocked();

                                await CrossStoreReview.Current.RequestReview(false);

                            }
                            else
                            {
                                DependencyService.Get<IRateYourApp>().RateMyApp();
                            }


                            // Setting MainPage replaces the whole navigation stack, so the user
                            // cannot navigate back into this finished shift.
                            Application.Current.MainPage = new NavigationPage(new Home_Page())
                            { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };

                        }
                        else if (responseCode.Equals("104"))
                        {
                            // "104" is the only failure code that shows the user a message; the
                            // event is still logged below.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_taskdetailswell_clockOutError, AppResources.alert_ok);
                            Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone,
                                "Clock out failed",
                                new Segment.Model.Properties
                                {
                                    {"User Email",Garsania.LocalDB.Settings.Email},
                                    {"Response Message",finalResponse.responseMessage},
                                    {"Response Code",finalResponse.responseCode},
                                    {"Appointment Id",Shift_Summaries.shiftDetails_List[indexValue].appointmentId},
                                    {"Client Location Id",Shift_Summaries.shiftDetails_List[indexValue].clientLocation}
                                }
                            );
                        }
                        else
                        {

                            // Any other code is only logged; no alert is shown, and the user stays
                            // on this page once the indicator is hidden below.
                            Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone,
                                "Clock out failed",
                                new Segment.Model.Properties
                                {
                                    {"User Email",Garsania.LocalDB.Settings.Email},
                                    {"Appointment Id",Shift_Summaries.shiftDetails_List[indexValue].appointmentId},
                                    {"Response Message",finalResponse.responseMessage},
                                    {"Response Code",finalResponse.responseCode},
                                    {"Client Location Id",Shift_Summaries.shiftDetails_List[indexValue].clientLocation}
                                }
                            );


                        }

                        // On the success path these run after MainPage has already been replaced;
                        // on the failure paths they leave the page usable again.
                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsRunning = false;
                        actIndicator2.IsVisible = false;


                    }
                    finally
                    {
                        httpClient.Dispose();
                    }
                }
                else
                {
                    // Offline path: the clock-out is kept in the local database. This row has no
                    // checkInId field, and the same row type is used for facility and home-visit
                    // shifts.
                    try
                    {
                        var item1 = new ClockOut_Table
                        {
                            SessionId = Garsania.LocalDB.Settings.SessionId,
                            AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                            OutLatitude = Garsania.LocalDB.Settings.Latitute,
                            OutLongitude = Garsania.LocalDB.Settings.Longitute,
                            ClientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation,
                            CheckOutTime = timeVar2,
                            CheckedBy = "yes",
                            AgencyUUID = Shift_Summaries.shiftDetails_List[indexValue].loginUUID,
                            CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                            ClockOutOverRule = overGPS
                        };

                        // Awaited before any history row is built; a failure in the later steps
                        // lands in the inner catch without this call being reversed here.
                        await dbOffline.AddClockOutData(item1);

                        if (Options_Screen.isFacilityShift)
                        {
                            // History row for a facility shift, keyed by appointmentId and tagged
                            // with facShiftId.
                            var facilityHistory = new CheckedIn
                            {
                                AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                                CheckOutTime = timeVar2,
                                FacShiftId = facShiftId
                            };

                            // If several rows come back, the loop keeps the CheckInTime of the
                            // last one. With no rows, whatever the new CheckedIn already held
                            // stays, and the DateTime.Parse below throws into the inner catch
                            // after both rows are written.
                            foreach (var item in await dbOffline.GetFacilityCheckedInData(Shift_Summaries.shiftDetails_List[indexValue].appointmentId))
                            {
                                facilityHistory.CheckInTime = item.CheckInTime;
                            }

                             await dbOffline.AddFacilityCheckedIn(facilityHistory);

                            // DateTime.Parse uses the current culture; the check-out value is
                            // timeVar2, whose year-first layout parses back to the same local
                            // time, and both are shown as month-day-year with a 12-hour clock.
                            string HumanCheckInTime = DateTime.Parse(facilityHistory.CheckInTime).ToString("MM-dd-yyyy hh:mm tt");
                            string HumanCheckOutTime = DateTime.Parse(facilityHistory.CheckOutTime).ToString("MM-dd-yyyy hh:mm tt");

                            // Offline facility success alert; unlike the online path, both times
                            // here come from local data.
                            await DisplayAlert(AppResources.alert_congratulations, AppResources.alert_taskdetailswell_clockOutSuccess_1 +" "+ HumanCheckInTime + AppResources.alert_taskdetailswell_clockOutSuccess_2 +" "+ HumanCheckOutTime, AppResources.alert_ok);
                            Settings.ClientSign = "";
                            Settings.CaregiverSign = "";
                            Settings.Cg_Sign_Id = "";
                            Settings.VoiceRecordURL = "";
                            Settings.Cl_Sign_Id = "";
                            Application.Current.MainPage = new NavigationPage(new Home_Page())
                            { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };

                        }
                        else
                        {
                            // History row for a home-visit shift; it differs from the facility row
                            // only by having no FacShiftId.
                            var Clockout = new CheckedIn
                            {
                                AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,

                                CheckOutTime = timeVar2
                            };

                            // Same last-row-wins lookup as the facility branch, but through
                            // GetCheckedIn; an empty result has the same effect on the parse
                            // below.
                            foreach (var item in await dbOffline.GetCheckedIn(Shift_Summaries.shiftDetails_List[indexValue].appointmentId))
                            {
                                Clockout.CheckInTime = item.CheckInTime;
                            }

                            await dbOffline.AddCheckedIn(Clockout);

                            // Only the home-visit offline branch sends an analytics event; the
                            // facility offline branch sends none.
                            Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone,
                                "Successfully Clockedout from offline mode",
                                new Segment.Model.Properties
                                {
                                    {"User Email",Garsania.LocalDB.Settings.Email}
                                }
                        );

                            // Parsed before the alert, so an unreadable check-in time throws
                            // before the settings are cleared and before navigation.
                            string HumanCheckInTime = DateTime.Parse(Clockout.CheckInTime).ToString("MM-dd-yyyy hh:mm tt");
                            string HumanCheckOutTime = DateTime.Parse(Clockout.CheckOutTime).ToString("MM-dd-yyyy hh:mm tt");

                            Settings.ClientSign = "";
                            Settings.CaregiverSign = "";
                            Settings.Cg_Sign_Id = "";
                            Settings.Cl_Sign_Id = "";
                            Settings.VoiceRecordURL = "";
                            await DisplayAlert(AppResources.alert_congratulations, AppResources.alert_taskdetailswell_clockOutSuccess_1  +" "+ HumanCheckInTime + AppResources.alert_taskdetailswell_clockOutSuccess_2 +" "+ HumanCheckOutTime, AppResources.alert_ok);

                            Application.Current.MainPage = new NavigationPage(new Home_Page())
                            { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
                        }


                    }
                    catch (Exception)
                    {
                        // Catches every failure from the offline save, history and parsing steps
                        // and shows the generic clock-out error. No analytics event is sent here,
                        // and the outer catch is not reached.
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_taskdetailswell_clockOutError, AppResources.alert_ok);
                    }


                    // Runs after the local save whether or not it succeeded, because the
                    // catch above absorbs any local failure. If a failure occurs before
                    // navigation, the user stays on this page after the message.
                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                }
            }
            catch (Exception ee)
            {
                // Handles failures from the online path: no network response, a non-2xx status, an
                // unparseable reply, and exceptions thrown during the success steps such as the
                // review or platform-service calls. The indicator is hidden first so the page is
                // usable behind the alert.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                await DisplayAlert(AppResources.alert_message, AppResources.alert_taskdetailswell_clockOutError, AppResources.alert_ok);
                // The event records the stack trace and message together with the same clock-out
                // fields that were sent, so a failed attempt can be matched to its request data.
                Segment.Analytics.Client.Track(Garsania.LocalDB.Settings.MobilePhone,
                     "Exception",
                     new Segment.Model.Properties
                     {
                         {"Exception ",ee.StackTrace},
                         {"Exception Message ",ee.Message},
                         {"Appointment Id",Shift_Summaries.shiftDetails_List[indexValue].appointmentId },
                         {"Exception Class ","CaregiverSign" },
                         {"Client Location Id",Shift_Summaries.shiftDetails_List[indexValue].clientLocation },
                        {"checkInId",strCheckInId },
                        {"outLatitude",Garsania.LocalDB.Settings.Latitute},
                        {"outLongitude",Garsania.LocalDB.Settings.Longitute},
                        {"checkOutTime",timeVar2},
                        {"checkedBy","yes"},
                        {"agencyUUID",Shift_Summaries.shiftDetails_List[indexValue].loginUUID},
                        {"caregiverUUID",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID}
                     }
                 );
            }
        }

        /// <summary>
        /// Reply of the final clock-out; checkInTime is shown in the congratulations alert.
        /// </summary>
        public class JsonResponseClockOut
        {
            /// <summary>
            /// Compared by exact text against "102" and "104" in CallServiceFinalClockOut; it is
            /// also logged as received.
            /// </summary>
            public string responseCode { get; set; }
            public string responseMessage { get; set; }
            /// <summary>
            /// Shown as sent by the server, with no parsing or reformatting, in the online success
            /// alert.
            /// </summary>
            public string checkInTime { get; set; }
            public string checkOutTime { get; set; }
        }
    }
}
