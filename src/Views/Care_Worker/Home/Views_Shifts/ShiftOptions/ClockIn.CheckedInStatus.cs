/*
 * Works out whether the current shift has already been clocked in or completed, and sets the
 * clock-in button to match. It reads either local offline records (regular or facility shifts) or
 * the server's check-in endpoint. All three methods find the shift through indexValue in
 * Shift_Summaries.shiftDetails_List, and they share the page's state: btnClockIn, md2,
 * clockedInAgree and the childStack/parent layout. A check-in with no check-out locks the button
 * and pushes the next page (HomeWellness, or Facility_Clients for facility shifts). A check-out
 * marks the appointment complete. Exceptions are sent to Segment analytics under
 * Settings.MobilePhone with the class name attached.
 */
using Garsania.Data;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Plugin.Settings;
using Plugin.StoreReview;
using Plugin.StoreReview.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Net.Sockets;
using Analytics = Segment.Analytics;
using Client = Segment.Client;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.LocalDB;
using Xamarin.Essentials;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class ClockIn : ContentPage
    {
        /// <summary>
        /// Reads this shift's locally stored check-in records by appointmentId and styles the
        /// button from them. A record only counts when CheckInTime is non-blank. Records are
        /// applied in list order, so the last matching record sets the final button text. For
        /// example, an open record followed by a completed one pushes HomeWellness and then leaves
        /// the button reading as complete.
        /// </summary>
        async Task fetchCheckedInData()
        {
            try
            {
                // An indexValue outside shiftDetails_List throws here, before any UI change, and
                // goes to the outer catch.
                var checkedinData = await dbOffline.GetCheckedIn(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                var list1 = checkedinData.ToList();
                int c = list1.Count;
                var response = "102";
                try
                {
                    if (response.Equals("102"))
                    {
                        foreach (var item in list1)
                        {
                            if (!string.IsNullOrWhiteSpace(item.CheckInTime))
                            {
                                // An open check-in disables both md2 and the button before moving
                                // on. Each open record found triggers its own PushAsync call.
                                if (item.CheckOutTime == null)
                                {
                                    clockedInAgree = true;
                                    btnClockIn.BackgroundColor = Color.White;
                                    btnClockIn.TextColor = Color.Black;
                                    btnClockIn.Text = AppResources.btn_ClockedIn;
                                    md2.IsEnabled = false;
                                    btnClockIn.IsEnabled = false;
                                    Navigation.PushAsync(new HomeWellness(indexValue));
                                }
                                else
                                {
                                    // Having a check-out still sets clockedInAgree, so the page
                                    // treats a completed appointment as already agreed.
                                    clockedInAgree = true;
                                    btnClockIn.BackgroundColor = Color.White;
                                    btnClockIn.TextColor = Color.Black;
                                    btnClockIn.Text = AppResources.btn_AppointmComplete;
                                    btnClockIn.FontAttributes = FontAttributes.Bold;
                                    btnClockIn.IsEnabled = false;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported as a Segment "Exception" event keyed by the stored phone
                // number, carrying the stack trace, message and class name.
                Client analytics_Client = Analytics.Client;
                string MobilePhone_Num = Settings.MobilePhone;
                string eventName = "Exception";
                Segment.Model.Properties exceptionProperty = new Segment.Model.Properties();
                exceptionProperty.Add("Exception ", ex.StackTrace);
                exceptionProperty.Add("Exception Message ", ex.Message);
                exceptionProperty.Add("Exception Class ", "ClockIn");
                analytics_Client.Track(MobilePhone_Num, eventName, exceptionProperty);
            }
        }

        /// <summary>
        /// Same record handling as fetchCheckedInData, but reads the facility check-in table. An
        /// open check-in pushes Facility_Clients, which needs fac_ShiftId as well as indexValue,
        /// and md2 is left as it is.
        /// </summary>
        async Task fetchFacilityCheckedInData()
        {
            try
            {
                var checkedinData = await dbOffline.GetFacilityCheckedInData(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                var list1 = checkedinData.ToList();
                int c = list1.Count;
                var response = "102";
                try
                {
                    if (response.Equals("102"))
                    {
                        foreach (var item in list1)
                        {
                            if (!string.IsNullOrWhiteSpace(item.CheckInTime))
                            {
                                // Unlike the regular-shift path, only the button is disabled here.
                                if (item.CheckOutTime == null)
                                {
                                    clockedInAgree = true;
                                    btnClockIn.BackgroundColor = Color.White;
                                    btnClockIn.TextColor = Color.Black;
                                    btnClockIn.Text = AppResources.btn_ClockedIn;
                                    btnClockIn.IsEnabled = false;
                                    Navigation.PushAsync(new Facility_Clients(fac_ShiftId, indexValue));
                                }
                                else
                                {
                                    clockedInAgree = true;
                                    btnClockIn.BackgroundColor = Color.White;
                                    btnClockIn.TextColor = Color.Black;
                                    btnClockIn.Text = AppResources.btn_AppointmComplete;
                                    btnClockIn.FontAttributes = FontAttributes.Bold;
                                    btnClockIn.IsEnabled = false;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            catch (Exception ex)
            {
                Client analytics_Client = Analytics.Client;
                string MobilePhone_Num = Settings.MobilePhone;
                string eventName = "Exception";
                Segment.Model.Properties exceptionProperty = new Segment.Model.Properties();
                exceptionProperty.Add("Exception ", ex.StackTrace);
                exceptionProperty.Add("Exception Message ", ex.Message);
                exceptionProperty.Add("Exception Class ", "ClockIn");
                analytics_Client.Track(MobilePhone_Num, eventName, exceptionProperty);
            }
        }

        async Task getClockedInFromSer()
        {
            try
            {
                // Shown before the request so the user sees progress while the POST and any page
                // push are awaited.
                actIndicator2.IsVisible = true;
                using (var client = new HttpClient())
                {
                    // The form identifies the caregiver, the session, the client location and the
                    // appointment, all taken from the same shift entry at indexValue.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                                new KeyValuePair<string, string>("employeeId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                                new KeyValuePair<string, string>("clientLocationId", Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                                new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId)
                        });

                    var res = await client.PostAsync(Constants.baseUrl + Constants.checkCheckedIn, formContent);
                    // A non-success HTTP status throws here and lands in the outer catch, which
                    // hides the activity indicator and adds the button to the layout.
                    res.EnsureSuccessStatusCode();
                    var result = await res.Content.ReadAsStringAsync();
                    // A body that deserializes to null makes the next line throw, which sends
                    // control to the outer catch.
                    var jsonResult = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(result);
                    var responseCode = jsonResult.ResponseCode;
                    
                    // The raw reply and its code are logged through Segment_Analytics before any
                    // branching, so every reply that can be parsed is recorded.
                    Segment_Analytics.Segment_Webservice(Constants.checkCheckedIn, responseCode, result, "");

                    // The button is added to the page here once a readable server reply arrives;
                    // when the request or parsing fails, the outer catch adds it instead. It is
                    // added before the response code is checked, so every code shows it.
                    childStack.Children.Add(btnClockIn);
                    parent.Children.Add(childStack);

                    // A second Segment event records the reply with the user's email, tagged as a
                    // "Regular" shift.
                    Client analytics_Client = Analytics.Client;
                    string MobilePhone_Num = Settings.MobilePhone;
                    string eventName = "Response of WS " + Constants.checkCheckedIn;
                    Segment.Model.Properties analyticsProperties = new Segment.Model.Properties();
                    analyticsProperties.Add("User Email", Settings.Email);
                    analyticsProperties.Add("Response Code", jsonResult.ResponseCode);
                    analyticsProperties.Add("Response Message", jsonResult.ResponseMessage);
                    analyticsProperties.Add("Response", result);
                    analyticsProperties.Add("ShiftType", "Regular");
                    analytics_Client.Track(MobilePhone_Num, eventName, analyticsProperties);

                    // Code "102" with a null checkOutTime means clocked in but not out. A
                    // check-out time means the appointment is finished. A null responseCode throws
                    // here; by then the button is already in the layout, and the outer catch's
                    // Parent checks stop it being added twice.
                    if (responseCode.Equals("102"))
                    {
                        if (jsonResult.checkOutTime == null)
                        {
                            btnClockIn.BackgroundColor = Color.White;
                            btnClockIn.TextColor = Color.Black;
                            btnClockIn.Text = AppResources.btn_ClockedIn;
                            md2.IsEnabled = false;
                            clockedInAgree = true;
                            btnClockIn.IsEnabled = false;
                            // Awaiting the push means actIndicator2 stays visible until navigation
                            // finishes.
                            await Navigation.PushAsync(new HomeWellness(indexValue));
                        }
                        else
                        {
                            btnClockIn.BackgroundColor = Color.White;
                            btnClockIn.TextColor = Color.Black;
                            clockedInAgree = true;
                            btnClockIn.Text = AppResources.btn_AppointmComplete;
                            btnClockIn.FontAttributes = FontAttributes.Bold;
                            btnClockIn.IsEnabled = false;
                        }

                    }
                    else if (responseCode.Equals("104"))
                    {
                        try
                        {
                            if (jsonResult.checkOutTime == null)
                            {
                                // Both dates are compared as text in yyyy-MM-dd form, so this
                                // matches only when Calendar_Page.strValueOfDate holds today's
                                // date in exactly that format. For any other selected date, the
                                // button keeps its default look and stays enabled.
                                if (DateTime.Now.ToString("yyyy-MM-dd").Equals(Garsania.Views.Care_Worker.Home.Views_Home.Calendar_Page.strValueOfDate))
                                {
                                    btnClockIn.BackgroundColor = Color.FromHex("#393f4d");
                                    btnClockIn.TextColor = Color.White;
                                    btnClockIn.IsEnabled = false;
                                }
                            }
                            else
                            {
                                // A reply that includes a check-out time gives a light-green,
                                // disabled "appointment complete" button, even though
                                // clockedInAgree is left unchanged.
                                btnClockIn.BackgroundColor = Color.FromHex("#def7c5");
                                btnClockIn.TextColor = Color.White;
                                btnClockIn.Text = AppResources.btn_AppointmComplete;
                                btnClockIn.IsEnabled = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            var m = ex.GetBaseException();
                            Client analyticsClient = Analytics.Client;
                            MobilePhone_Num = Settings.MobilePhone;
                            eventName = "Exception in WS " + Constants.checkCheckedIn;
                            Segment.Model.Properties analyticsProperty = new Segment.Model.Properties();
                            analyticsProperty.Add("User Email", Settings.Email);
                            analyticsProperty.Add("Exception", ex.StackTrace);
                            analyticsProperty.Add("Exception Message", ex.Message);
                            analyticsProperty.Add("Line No", "1336");
                            analyticsClient.Track(MobilePhone_Num, eventName, analyticsProperty);
                        }

                    }

                }
                // Reached after every handled reply code, including codes other than "102" and
                // "104", which leave the button in its default state.
                actIndicator2.IsVisible = false;

            }
            catch (Exception ex)
            {
                // Any failure before or during the request still shows the button so the user can
                // clock in by hand.
                actIndicator2.IsVisible = false;
                if (btnClockIn.Parent == null)
                    childStack.Children.Add(btnClockIn);
                if (childStack.Parent == null)
                    parent.Children.Add(childStack);
                Client analyticsClient = Analytics.Client;
                string mobilePhone = Settings.MobilePhone;
                string eventName = "Exception";
                Segment.Model.Properties exceptionProperty = new Segment.Model.Properties();
                exceptionProperty.Add("Exception ", ex.StackTrace);
                exceptionProperty.Add("Exception Message ", ex.Message);
                exceptionProperty.Add("Exception Class ", "ClockIn");
                // The "Line No" value is a fixed tag included in the event, just like the class
                // name.
                exceptionProperty.Add("Line No", "1080");
                analyticsClient.Track(mobilePhone, eventName, exceptionProperty);
            }
        }
    }
}
