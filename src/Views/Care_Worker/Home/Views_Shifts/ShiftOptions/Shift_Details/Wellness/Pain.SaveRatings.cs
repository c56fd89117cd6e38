/*
 * Saves one patient's pain ratings for the shift chosen by indexValue in
 * Shift_Summaries.shiftDetails_List. With internet access, the ratings and shift identifiers are
 * posted as form fields to the pain endpoint and the reply's responseCode is checked. Without it,
 * the same values are written to a local Pain_Table row instead. Both branches read the page's
 * str* rating fields and indexValue, so these must be set before the save runs. After a successful
 * save in either branch, the user sees an alert and the page is popped.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    public partial class Pain : ContentPage
    {
        /// <summary>
        /// Runs the online or offline path based on connectivity at call time; every outcome ends
        /// in exactly one alert.
        /// </summary>
        public async Task CallServiceSaveData()
        {
            try
            {
                // Only NetworkAccess.Internet counts as online; any other state, such as
                // ConstrainedInternet or Local, takes the offline branch.
                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    // The busy indicator is shown only on the online path and is hidden again
                    // either after the response is read or in the catch.
                    indicatorLayout.IsVisible = true;
                    actIndicator2.IsVisible = true;
                    actIndicator2.IsRunning = true;
                    // A new HttpClient is created for each save and disposed when the block ends.
                    using (var cl = new HttpClient())
                    {
                        // The keys are the field names the endpoint reads, and each rating maps to
                        // one body part and side. An indexValue outside the list's range throws
                        // here and ends in the error alert.
                        var requestPain = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                            new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].uuid),
                            new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                            new KeyValuePair<string, string>("clientLocationId", Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                            new KeyValuePair<string, string>("shoulderL", strShoulderLeft),
                            new KeyValuePair<string, string>("shoulderR", strShoulderRight),
                            new KeyValuePair<string, string>("elbowL", strElbowLeft),
                            new KeyValuePair<string, string>("elbowR", strElbowRight),
                            new KeyValuePair<string, string>("chest", strChest),
                            new KeyValuePair<string, string>("handL", strHandLeft),
                            new KeyValuePair<string, string>("handR", strHandRight),
                            new KeyValuePair<string, string>("kneeL", strKneeLeft),
                            new KeyValuePair<string, string>("kneeR", strKneeRight),
                            new KeyValuePair<string, string>("footL", strFootLeft),
                            new KeyValuePair<string, string>("footR", strFootRight),
                            new KeyValuePair<string, string>("back", strBack),
                            new KeyValuePair<string, string>("hipL", strHipsLeft),
                            new KeyValuePair<string, string>("hipR", strHipsRight)
                        });

                        var response = await cl.PostAsync(Constants.baseUrl + Constants.painAdd, requestPain);
                        // A non-success HTTP status throws here and skips the analytics call; the
                        // catch below resets the indicator and shows the error alert.
                        response.EnsureSuccessStatusCode();
                        var result = await response.Content.ReadAsStringAsync();
                        // A reply body that is not JSON makes this throw, which leads to the
                        // catch. An empty body gives a null object, so the next line throws
                        // instead.
                        var loginObject = JsonConvert.DeserializeObject<JObject>(result);
                        // A missing responseCode becomes "", which later counts as a failed save
                        // rather than an exception.
                        var responseCode = loginObject.GetValue("responseCode")?.ToString() ?? "";

                        // The call is logged before the code is checked, so both accepted and
                        // rejected replies are recorded.
                        Segment_Analytics.Segment_Webservice(Constants.painAdd, responseCode, result, "");

                        // The indicator is hidden before either alert so it does not stay visible
                        // behind the dialog.
                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsVisible = false;
                        actIndicator2.IsRunning = false;
                        // Only "102" counts as success; for example, "101" shows the save-error
                        // alert and leaves the page open so the user can try again.
                        if (responseCode.Equals("102"))
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                            // The page is popped only after the user dismisses the alert.
                            await Navigation.PopAsync();
                        }
                        else
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveError, AppResources.alert_ok);
                    }
                }
                else
                {
                    // Holds the same values as the online request, including the session token, so
                    // the row can carry everything the request would need.
                    var painData = new Pain_Table
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        JwtToken = Settings.SessionId,
                        PatientId = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                        ClientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation,
                        Back = strBack,
                        Chest = strChest,
                        ElbowL = strElbowLeft,
                        ElbowR = strElbowRight,
                        FootL = strFootLeft,
                        FootR = strFootRight,
                        HandL = strHandLeft,
                        HandR = strHandRight,
                        HipL = strHipsLeft,
                        HipR = strHipsRight,
                        KneeL = strKneeLeft,
                        KneeR = strKneeRight,
                        ShoulderL = strShoulderLeft,
                        ShoulderR = strShoulderRight
                    };
                    // The success alert follows without checking any result from AddPain; only an
                    // exception changes the outcome.
                    dbOffline.AddPain(painData);
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // Every failure in either branch ends here; the indicator is hidden and the
                // error alert is shown.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Pain" } });
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
                await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveError, AppResources.alert_ok);
            }
        }
    }
}
