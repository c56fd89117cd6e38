/*
 * Loads a caregiver's points history from a remote service and shows it in a list on this page.
 * The constructor starts the load, which builds a JSON request from the agency data, posts it,
 * logs the call to analytics and turns each returned item into display text. A loading indicator
 * stays visible until the load ends. A failed response shows an alert and closes the page, no
 * network shows an alert, and an exception is only logged.
 */
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarePointsHistory : ContentPage
    {
        ObservableCollection<NewPointsHistoryList> PointsHistoryList;
        /// <summary>
        /// The load is async void and not awaited, so the constructor returns before any data
        /// arrives and the list stays empty until the response is processed.
        /// </summary>
        public CarePointsHistory(AgencyData agencyData)
        {
            InitializeComponent();
            Segment_Analytics.Segment_Screen("CarePointsHistory");
            PointsHistoryList = new ObservableCollection<NewPointsHistoryList>();
            GetPointsHistory(agencyData);
        }

        async void GetPointsHistory(AgencyData agencyData)
        {
            // Starts empty so the exception log still has a value when the failure comes before
            // serialization.
            string reqJSON = "";
            indicatorLayout.IsVisible = true;
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (HttpClient cl = new HttpClient())
                    {
                        var request = new JObject();
                        request.Add("agencyType", agencyData.AgencyImportFrom);
                        request.Add("loginUUID", agencyData.clientId);

                        // Agencies whose import source contains "LormeTor" are keyed by
                        // caregiverId. All others, and a blank or null source, use ExternalCgUUID.
                        if (!string.IsNullOrWhiteSpace(agencyData.AgencyImportFrom))
                        {
                            if (agencyData.AgencyImportFrom.Contains("LormeTor")) 
                                request.Add("caregiverUUID", agencyData.caregiverId);
                            else
                                request.Add("caregiverUUID", agencyData.ExternalCgUUID);
                        }
                        else
                        {
                            request.Add("caregiverUUID", agencyData.ExternalCgUUID);
                        }
                        
                        // The serialized copy is kept only for logging, while the request body is
                        // built from the same JObject's own text.
                        reqJSON = JsonConvert.SerializeObject(request);
                        var response = await cl.PostAsync(Data.Constants.carePointsApiHost + "/WebServicesLormeTor-0.0.1-SNAPSHOT/api/CarePointRedemptionWS/getApprovedCarePointRedemptionForApp", 
                            new StringContent(request.ToString(), Encoding.UTF8, "application/json"));
                        string listjson = await response.Content.ReadAsStringAsync();

                        // The call is logged with its status, response body and request before
                        // success is checked, so failed calls are recorded too.
                        Segment_Analytics.Segment_Webservice("/CarePointRedemptionWS/getApprovedCarePointRedemptionForApp", 
                            response.StatusCode.ToString() ?? "", listjson, reqJSON);

                        if (response.IsSuccessStatusCode)
                        {
                            // Clearing first stops a repeated load from adding items twice.
                            PointsHistoryList.Clear();

                            var result = JsonConvert.DeserializeObject<JsonResponse_PointsHistory>(listjson);
                            var details = result.list.ToList();
                            foreach (var item in details)
                            {
                                if (!string.IsNullOrWhiteSpace(item.RedeemOn))
                                {
                                    // The date is parsed with the invariant culture and rewritten
                                    // as a two-digit day, abbreviated month and four-digit year. A
                                    // value that can't be parsed throws, which drops the whole
                                    // list into the catch block.
                                    item.RedeemOn = DateTime.Parse(item.RedeemOn,
                                        CultureInfo.InvariantCulture).ToString("dd MMM, yyyy");
                                }
                                    
                                // Appends to the existing text, so "50" becomes "50 points
                                // redeemed" and a null value becomes " points redeemed".
                                item.RedeemCarePoint = item.RedeemCarePoint + " points redeemed";

                                // Only an explicit true counts as approved, and any other value
                                // shows as Pending.
                                if (item.IsApprove == true)
                                {
                                    item.status = "Approved";
                                }
                                else
                                {
                                    item.status = "Pending";
                                }

                                PointsHistoryList.Add(item);
                            }
                            pointsList.ItemsSource = PointsHistoryList;
                            indicatorLayout.IsVisible = false;
                        }
                        else
                        {
                            // The page closes after the alert is dismissed.
                            await DisplayAlert(AppResources.alert_alert, AppResources.history_notFoundAlert, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                    }
                }
                else
                {
                    // The page stays open with no data and no retry.
                    indicatorLayout.IsVisible = false;
                    await DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                }
            }
            catch (Exception e)
            {
                // No alert is shown here, so the user only sees the indicator disappear and an
                // empty list.
                Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "GetPointsHistory", 
                    "PointsHistory Req- " + reqJSON + "/CarePointRedemptionWS/getApprovedCarePointRedemptionForApp");
            }
            // Runs after every path, including the catch, so the indicator is always hidden once
            // the load ends.
            indicatorLayout.IsVisible = false;
        }
    }
}
