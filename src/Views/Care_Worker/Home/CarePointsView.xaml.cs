/*
 * Shows a caregiver's care-point ranks and point balance for each agency they are connected to,
 * and lets them send a redemption request. The constructor starts getAgencies, which fills
 * agencyPicker with the fetched agencies and selects the first one. That raises
 * AgencyPicker_SelectedIndexChanged, which stores the index and runs GetUserRank; GetUserRank in
 * turn awaits GetPointsHistory, which sets TotalCarePoint and the points labels.
 * Button_ContinueClicked checks the entered amount against TotalCarePoint and then posts a
 * redemption for the selected agency. agencyList and agencySelectedIndex are the shared state that
 * every request reads, and each request body is logged through WithoutToken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarePointsView : ContentPage
    {

        /// <summary>
        /// Balance used to cap a redemption. It stays 0 until GetPointsHistory copies it from the
        /// last history item, and it is lowered locally after an approved redemption.
        /// </summary>
        double TotalCarePoint;
        /// <summary>
        /// Starts empty and is replaced by getAgencies. Every request indexes it with
        /// agencySelectedIndex, so while it is empty those lookups throw.
        /// </summary>
        List<AgencyData> agencyList;
        /// <summary>
        /// Set only from agencyPicker.SelectedIndex in AgencyPicker_SelectedIndexChanged. Its
        /// default of 0 is used until that handler first runs.
        /// </summary>
        int agencySelectedIndex;


        public CarePointsView()
        {
            InitializeComponent();
            Segment_Analytics.Segment_Screen("CarePointsView");
            agencyList = new List<AgencyData>();
            // Started without await, so the constructor returns and the page shows before the
            // agency list arrives. getAgencies catches its own exceptions.
            getAgencies();
        }

        /// <summary>
        /// Produces the logging form of a request body. The deep clone lets the caller keep using
        /// its object with the token still in it; e.g. {"jwtToken":…,"mobilePhone":…} is logged as
        /// {"mobilePhone":…}.
        /// </summary>
        string WithoutToken(JObject json)
        {
            var copy = (JObject)json.DeepClone();
            copy.Remove("jwtToken");
            return JsonConvert.SerializeObject(copy);
        }

        async Task getAgencies()
        {
            // Set only after the post completes, so if PostAsync throws, the exception log carries
            // an empty request body.
            string reqJSON = "";

            try
            {
                // When offline, only an alert is shown; the page stays open with an empty picker.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (var cl = new HttpClient())
                    {
                        // Request body
                        JObject jsonUploadImage = new JObject
                        {
                            { "jwtToken", Settings.SessionId },
                            { "mobilePhone",  Settings.MobilePhone }
                        };
                        StringContent stringContent = new StringContent(jsonUploadImage.ToString(), Encoding.UTF8, "application/json");
                        var request = await cl.PostAsync(Data.Constants.apiExampleHost + "/WebServicesLormeTor-0.0.1-SNAPSHOT/api/CaregiverContactInformation/getConnectedAgencyListByMobileNo", stringContent);
                        reqJSON = WithoutToken(jsonUploadImage);

                        // A non-success status throws into the catch below, which logs the error
                        // without showing any alert.
                        request.EnsureSuccessStatusCode();
                        var RStr = await request.Content.ReadAsStringAsync();
                        var agencyInfo = JsonConvert.DeserializeObject<JsonResponseAgencies>(RStr);
                        // Only response code "102" with a non-empty list fills the picker. Any
                        // other code, a null list or an empty list all show the same alert and
                        // leave the page.
                        if (agencyInfo.responseCode == "102")
                        {
                            if (agencyInfo.list != null)
                            {


                                agencyList = agencyInfo.list.ToList();
                                if (agencyList.Count > 0)
                                {
                                    agencyPicker.ItemsSource = agencyList;
                                    // Setting SelectedItem changes SelectedIndex and raises
                                    // AgencyPicker_SelectedIndexChanged, which loads rank and
                                    // points for the first agency, so no separate load call is
                                    // made here.
                                    agencyPicker.SelectedItem = agencyList[0];
                                }

                                else
                                {
                                    await DisplayAlert(AppResources.alert_alert, "No resources found. Your agency is not connected with LormeTor", AppResources.alert_ok);
                                    // Awaited after the alert, so the page is removed only once
                                    // the user dismisses it.
                                    await Navigation.PopAsync();
                                }
                            }
                            else
                            {
                                await DisplayAlert(AppResources.alert_alert, "No resources found. Your agency is not connected with LormeTor", AppResources.alert_ok);
                                await Navigation.PopAsync();
                            }
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_alert, "No resources found. Your agency is not connected with LormeTor", AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Alert", "Please check your internet connection", "Ok");
                }
            }
            catch (Exception ex)
            {
                // Logs the stack trace, the message and the request body without its token.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace).Add("Exception Message ", ex.Message).Add("Exception Class ", "CaregiversOtherTraining/getAgencies")
                    .Add("Req Json",reqJSON ));
            }
        }

        /// <summary>
        /// Hides both "selected" buttons and shows both "unselected" ones. Unlike the other three
        /// handlers, it leaves stackMonthView and stackYearView as they were.
        /// </summary>
        void btnMonthSelected_Clicked(object sender, EventArgs e)
        {
            try
            {
                btnMonthSelected.IsVisible = false;
                btnUnMonthSelected.IsVisible = true;
                btnYearSelected.IsVisible = false;
                btnUnYearSelected.IsVisible = true;
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "btnMonthSelected_Clicked", "CarePointsView");
            }
        }
        /// <summary>
        /// Shows the year stack and hides the month stack. The button flags end up the same as
        /// after btnMonthSelected_Clicked.
        /// </summary>
        void btnYearSelected_Clicked(object sender, EventArgs e)
        {
            try
            {
                btnMonthSelected.IsVisible = false;
                btnUnMonthSelected.IsVisible = true;
                btnYearSelected.IsVisible = false;
                btnUnYearSelected.IsVisible = true;
                stackYearView.IsVisible = true;
                stackMonthView.IsVisible = false;
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "btnYearSelected_Clicked", "CarePointsView");
            }
        }
        /// <summary>
        /// Makes btnYearSelected visible and switches to the year stack. GetUserRank later reads
        /// btnMonthSelected.IsVisible to choose which view to restore.
        /// </summary>
        void btnUnYearSelected_Clicked(object sender, EventArgs e)
        {
            try
            {
                btnMonthSelected.IsVisible = false;
                btnUnMonthSelected.IsVisible = true;
                btnYearSelected.IsVisible = true;
                btnUnYearSelected.IsVisible = false;
                stackMonthView.IsVisible = false;
                stackYearView.IsVisible = true;
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "btnUnYearSelected_Clicked", "CarePointsView");
            }
        }
        /// <summary>
        /// Switches to the month stack and makes btnMonthSelected visible, the flag GetUserRank
        /// checks to keep the month view after a reload.
        /// </summary>
        void btnMonthUnSelected_Clicked(object sender, EventArgs e)
        {
            try
            {
                btnMonthSelected.IsVisible = true;
                btnUnMonthSelected.IsVisible = false;
                btnYearSelected.IsVisible = false;
                btnUnYearSelected.IsVisible = true;
                stackMonthView.IsVisible = true;
                stackYearView.IsVisible = false;
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "btnMonthUnSelected_Clicked", "CarePointsView");
            }
        }

        /// <summary>
        /// Builds an ordinal rank string. 1→"1st", 2→"2nd", 11→"11th", 12→"12th", 22→"22nd",
        /// 113→"113th": the second check gives 11–13 in any hundred the "th" suffix.
        /// </summary>
        string Ranking(int value)
        {
            // C# remainder keeps the sign of the value, so a negative value never matches 1–3 and
            // gets "th" (e.g. -1 gives "-1th").
            var lastDigit = value % 10;
            var lastTwoDigits = value % 100;
            string suffix;
            switch (lastDigit)
            {
                case 1 when lastTwoDigits != 11:
                    suffix = "st";
                    break;
                case 2 when lastTwoDigits != 12:
                    suffix = "nd";
                    break;
                case 3 when lastTwoDigits != 13:
                    suffix = "rd";
                    break;
                default:
                    suffix = "th";
                    break;
            }
            // "N0" formats with the current culture's group separator and no decimals, e.g. 1234
            // gives "1,234th" under en-US.
            return value.ToString("N0") + suffix;
        }

        /// <summary>
        /// Handles the Continue button in the redeem overlay. It validates the entry against
        /// TotalCarePoint, posts the request for the selected agency and updates the balance if the
        /// server accepts it.
        /// </summary>
        async void Button_ContinueClicked(object sender, EventArgs e)
        {
            string reqJSON = "";

            try
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Overlay Send Redeem Request Button Clicked", new Segment.Model.Properties().Add("User Email", Settings.Email));
                // An empty or whitespace entry focuses the field and shows an alert; the overlay
                // stays open.
                if (!string.IsNullOrWhiteSpace(redeemEntry.Text))
                {
                    // Parses with the current culture. Non-numeric text throws FormatException
                    // into the catch, which closes the overlay and logs the error.
                    double parsedObj = Convert.ToDouble(redeemEntry.Text);
                    // An amount equal to the balance is allowed: with a balance of 500, 500 passes
                    // and 501 is rejected with an alert while the overlay stays open.
                    if (parsedObj <= TotalCarePoint)
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            using (var cl = new HttpClient())
                            {
                                // Convert.ToInt32 rounds to the nearest integer with ties to even,
                                // so 2.5 is sent as 2 and 3.5 as 4.
                                JObject jsonRedeem = new JObject
                                {
                                    { "requestedCarePoint", Convert.ToInt32(parsedObj) },
                                    { "agencyType", agencyList[agencySelectedIndex].AgencyImportFrom },
                                    { "jwtToken", Settings.SessionId }
                                };

                                // Agencies whose import source contains "LormeTor" are identified
                                // by caregiverId; all others use ExternalCgUUID. GetUserRank and
                                // GetPointsHistory make the same choice for their "uuid" key.
                                if (!string.IsNullOrWhiteSpace(agencyList[agencySelectedIndex].AgencyImportFrom) && agencyList[agencySelectedIndex].AgencyImportFrom.Contains("LormeTor"))
                                {
                                    jsonRedeem.Add("caregiverUUID", agencyList[agencySelectedIndex].caregiverId);


                                }
                                else
                                {
                                    jsonRedeem.Add("caregiverUUID", agencyList[agencySelectedIndex].ExternalCgUUID);
                                }
                                StringContent stringContent = new StringContent(jsonRedeem.ToString(), Encoding.UTF8, "application/json");
                                var request = await cl.PostAsync(Data.Constants.apiExampleHost + "/WebServicesLormeTor-0.0.1-SNAPSHOT/api/CarePointRedemptionWS/requestCarePointRedemption", stringContent);
                                // A non-success status throws before reqJSON is assigned, so the
                                // catch logs an empty request body.
                                request.EnsureSuccessStatusCode();
                                var getResponse = await request.Content.ReadAsStringAsync();
                                reqJSON = WithoutToken(jsonRedeem);
                                Segment_Analytics.Segment_Webservice("/CarePointRedemptionWS/requestCarePointRedemption", request.StatusCode.ToString() ?? "", getResponse, reqJSON);

                                var res = JsonConvert.DeserializeObject<JsonResponseAgencyData>(getResponse);
                                // A null ResponseCode makes Equals throw, which lands in the
                                // catch.
                                if (res.ResponseCode.Equals("102"))
                                {

                                    redeemEntry.Text = "";
                                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Redeem Request Approved", new Segment.Model.Properties().Add("User Email", Settings.Email).Add("Response","102"));

                                    await DisplayAlert(AppResources.alert_alert, "Your request for point redemption is sent sucessfully.", AppResources.alert_ok);


                                    // Subtracts the amount as entered, not the rounded value sent:
                                    // a balance of 500 with 120 redeemed shows "380 Points" on
                                    // both labels without fetching the history again.
                                    TotalCarePoint = TotalCarePoint - parsedObj;
                                    yearRankPoints.Text = TotalCarePoint.ToString() + " Points";
                                    monthRankPoints.Text = TotalCarePoint.ToString() + " Points";
                                }
                                else if (res.ResponseCode.Equals("104"))
                                {
                                    await DisplayAlert(AppResources.alert_alert, "Request failed. Try Again", AppResources.alert_ok);

                                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Redeem Request Failed", new Segment.Model.Properties().Add("User Email", Settings.Email).Add("Response", "104").Add("Response WS ", "/CarePointRedemptionWS/requestCarePointRedemption").Add("Req JSON", reqJSON));
                                }
                                else if (res.ResponseCode.Equals("114"))
                                {
                                    // res.requestedCarePoint is the amount the server reports as
                                    // already pending.
                                    await DisplayAlert(AppResources.alert_alert, "You have already requested for. " + res.requestedCarePoint + " points to redeem, please wait to get it approved first.", AppResources.alert_ok);
                                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Redeem Request Failed", new Segment.Model.Properties().Add("User Email", Settings.Email).Add("Response", "114").Add("Response WS ", "/CarePointRedemptionWS/requestCarePointRedemption").Add("Req JSON", reqJSON));
                                }
                                else
                                {
                                    await DisplayAlert(AppResources.alert_alert, "Request failed, Try Again.", AppResources.alert_ok);
                                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Redeem Request Failed", new Segment.Model.Properties().Add("User Email", Settings.Email).Add("Response",res.ResponseCode).Add("Response WS ", "/CarePointRedemptionWS/requestCarePointRedemption").Add("Req JSON", reqJSON));
                                }
                                // The overlay closes after any parsed response code. The
                                // no-internet and over-balance branches leave it open so the user
                                // can retry.
                                indicatorLayout.IsVisible = false;
                                overlayRedeem.IsVisible = false;
                                bgView1.IsVisible = false;
                            }
                        }
                        else
                        {
                            indicatorLayout.IsVisible = false;
                            await DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_alert, "Redeem point should not be greater to available point", AppResources.alert_ok);
                    }
                }
                else
                {
                    redeemEntry.Focus();
                    await DisplayAlert(AppResources.alert_alert, "Please enter a point to redeem", AppResources.alert_ok);

                }
            }
            catch (Exception ex)
            {
                overlayRedeem.IsVisible = false;
                bgView1.IsVisible = false;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Button_ContinueClicked", "CarePointsView /CarePointRedemptionWS/requestCarePointRedemption - " + reqJSON);
            }
        }

        /// <summary>
        /// Closes the redeem overlay and its dimmed background. Any exception is ignored.
        /// </summary>
        void Close_Tapped(object sender, EventArgs e)
        {
            try
            {
                overlayRedeem.IsVisible = false;
                bgView1.IsVisible = false;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens the redeem overlay over the dimmed background view. Button_ContinueClicked or
        /// Close_Tapped closes it.
        /// </summary>
        void RequestRedeem_Clicked(object sender, EventArgs e)
        {
            try
            {
                overlayRedeem.IsVisible = true;
                bgView1.IsVisible = true;
            }
            catch (Exception)
            {

            }
        }
        void RequestHistory_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Not awaited; it passes the selected AgencyData to the history page. With an
                // empty agencyList the index lookup throws and the error is silently ignored.
                Navigation.PushAsync(new CarePointsHistory(agencyList[agencySelectedIndex]));
            }
            catch (Exception)
            {

            }
        }
        void AgencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when nothing is selected. The list lookup in GetUserRank
                // then throws, and its catch sets both rank labels to "0".
                agencySelectedIndex = agencyPicker.SelectedIndex;
                // Not awaited. GetUserRank handles its own exceptions, so this catch only sees
                // errors raised before its first await.
                GetUserRank();
            }
            catch (Exception ex)
            {
            }
        }



        /// <summary>
        /// Fetches the month and year ranks for the selected agency and writes them to the labels.
        /// On success it awaits GetPointsHistory and then restores the month/year button state. The
        /// busy indicator is shown on entry and hidden on every exit path.
        /// </summary>
        async Task GetUserRank()
        {
            indicatorLayout.IsVisible = true;
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (var cl = new HttpClient())
                    {
                        JObject jsonUploadImage = new JObject();
                        jsonUploadImage.Add("jwtToken", Settings.SessionId);
                        // AgencyImportFrom is sent even when it is null or empty; in that case the
                        // uuid falls back to ExternalCgUUID below.
                        jsonUploadImage.Add("agencyType", agencyList[agencySelectedIndex].AgencyImportFrom);
                        if (!string.IsNullOrWhiteSpace(agencyList[agencySelectedIndex].AgencyImportFrom))
                        {
                            if (agencyList[agencySelectedIndex].AgencyImportFrom.Contains("LormeTor"))
                            {
                                jsonUploadImage.Add("uuid", agencyList[agencySelectedIndex].caregiverId);

                            }
                            else
                            {
                                jsonUploadImage.Add("uuid", agencyList[agencySelectedIndex].ExternalCgUUID);
                            }
                        }
                        else
                        {
                            jsonUploadImage.Add("uuid", agencyList[agencySelectedIndex].ExternalCgUUID);
                        }

                        var reqJSON = WithoutToken(jsonUploadImage);
                        StringContent stringContent = new StringContent(jsonUploadImage.ToString(), Encoding.UTF8, "application/json");
                        var request = await cl.PostAsync(Data.Constants.apiExampleHost + "/WebServicesLormeTor-0.0.1-SNAPSHOT/api/CarePointLogicWS/getUserRank", stringContent);

                        // Logged before the body is read, with the status and request. The second
                        // log below, sent only on success, carries the response body.
                        Segment_Analytics.Segment_Webservice("/CarePointLogicWS/getUserRank", request.StatusCode.ToString() + " " + reqJSON, request.StatusCode.ToString() ?? "", reqJSON);
                        var response = await request.Content.ReadAsStringAsync();
                        if (request.IsSuccessStatusCode)
                        {
                            Segment_Analytics.Segment_Webservice("/CarePointLogicWS/getUserRank", request.StatusCode.ToString() ?? "", reqJSON, response);

                            var JResponse = JsonConvert.DeserializeObject<JsonResponse_LeaderBoard>(response);
                            // A null dataList throws into the catch. Each item overwrites both
                            // labels, so the last item's ranks are the ones shown.
                            foreach (var item in JResponse.dataList)
                            {

                                string myRankMonth = "";
                                string myRankYear = "";
                                if (!string.IsNullOrWhiteSpace(item.lastMonthRank))
                                {
                                    // int.Parse throws on a non-integer rank; the catch then sets
                                    // both rank labels to "0".
                                    myRankMonth = Ranking(int.Parse(item.lastMonthRank));
                                    monthRank.Text = "You got " + myRankMonth + " ranking";
                                }
                                else
                                {
                                    // An empty month rank shows "0" instead of a "You got …
                                    // ranking" sentence; the year rank below does the same.
                                    monthRank.Text = "0";
                                }

                                if (!string.IsNullOrWhiteSpace(item.currentYearRank))
                                {
                                    myRankYear = Ranking(int.Parse(item.currentYearRank));
                                    yearRank.Text = "You got " + myRankYear + " ranking";
                                }
                                else
                                {
                                    yearRank.Text = "0";
                                }

                            }
                            // Awaited so that TotalCarePoint and the points labels are set before
                            // stackBtns is shown. Its own indicator toggling leaves the indicator
                            // hidden.
                            await GetPointsHistory();
                            // Keeps the month view if btnMonthSelected is showing; otherwise it
                            // shows btnYearSelected and hides the month stack.
                            if (btnMonthSelected.IsVisible)
                            {
                                stackMonthView.IsVisible = true;
                                btnYearSelected.IsVisible = false;
                            }
                            else
                            {

                                btnYearSelected.IsVisible = true;
                                stackMonthView.IsVisible = false;
                            }
                            // The month/year buttons appear only after a successful rank fetch.
                            stackBtns.IsVisible = true;
                        }
                        else
                        {
                            monthRank.Text = "0";
                            yearRank.Text = "0";
                            // The alert is queued, not awaited, so the method carries on and hides
                            // the indicator while the alert is still open.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                DisplayAlert(AppResources.alert_alert, "No ranking found", AppResources.alert_ok);
                            });
                        }

                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    indicatorLayout.IsVisible = false;
                    await DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                }

            }
            catch (Exception ex)
            {
                monthRank.Text = "0";
                yearRank.Text = "0";
                indicatorLayout.IsVisible = false;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetUserRank", "PointsView /CarePointLogicWS/getUserRank");
            }
            // Hides the indicator again after the catch, covering the exception path as well.
            indicatorLayout.IsVisible = false;
        }
        /// <summary>
        /// Loads the care-point total for the selected agency into both points labels and
        /// TotalCarePoint. It builds its uuid the same way GetUserRank does and leaves the page on
        /// a non-success status.
        /// </summary>
        async Task GetPointsHistory()
        {
            indicatorLayout.IsVisible = true;
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (var cl = new HttpClient())
                    {
                        JObject jsonUploadImage = new JObject();
                        jsonUploadImage.Add("agencyType", agencyList[agencySelectedIndex].AgencyImportFrom);
                        jsonUploadImage.Add("jwtToken", Settings.SessionId);
                        if (!string.IsNullOrWhiteSpace(agencyList[agencySelectedIndex].AgencyImportFrom))
                        {
                            if (agencyList[agencySelectedIndex].AgencyImportFrom.Contains("LormeTor"))
                            {
                                jsonUploadImage.Add("uuid", agencyList[agencySelectedIndex].caregiverId);

                            }
                            else
                            {
                                jsonUploadImage.Add("uuid", agencyList[agencySelectedIndex].ExternalCgUUID);
                            }
                        }
                        else
                        {
                            jsonUploadImage.Add("uuid", agencyList[agencySelectedIndex].ExternalCgUUID);
                        }
                        var reqJSON = WithoutToken(jsonUploadImage);
                        StringContent stringContent = new StringContent(jsonUploadImage.ToString(), Encoding.UTF8, "application/json");
                        var request = await cl.PostAsync(Data.Constants.apiExampleHost + "/WebServicesLormeTor-0.0.1-SNAPSHOT/api/CarePointLogicWS/getCarePointHistory", stringContent);
                        var response = await request.Content.ReadAsStringAsync();

                        // Unlike GetUserRank, this logs once, after the body is read, whatever the
                        // status.
                        Segment_Analytics.Segment_Webservice("/CarePointLogicWS/getCarePointHistory", request.StatusCode.ToString() ?? "", reqJSON, response);
                        if (request.IsSuccessStatusCode)
                        {

                            var JResponse = JsonConvert.DeserializeObject<JsonResponse_PointsHistory>(response);
                            // The last item wins. An empty list leaves TotalCarePoint and the
                            // labels at their previous values, which is 0 and the XAML defaults on
                            // first load.
                            foreach (var item in JResponse.dataList)
                            {
                                yearRankPoints.Text = item.totalCarePoint.ToString() + " Points";
                                monthRankPoints.Text = item.totalCarePoint.ToString() + " Points";
                                TotalCarePoint = item.totalCarePoint;
                            }
                            
                        }
                        else
                        {
                            // The alert is queued without awaiting and the page is popped right
                            // away, so the alert may appear while navigation is under way.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                            });
                            await Navigation.PopAsync();
                        }
                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    indicatorLayout.IsVisible = false;
                    await DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                }

            }
            catch (Exception ex)
            {
                // Only logs; the labels and TotalCarePoint keep whatever values they had before
                // the call.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetPointsHistory", "CarePointsView /CarePointLogicWS/getCarePointHistory");
            }
            indicatorLayout.IsVisible = false;
        }
    }
}
