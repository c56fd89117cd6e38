/*
 * Lists a caregiver's onboarding documents for one connected agency at a time and lets the user
 * filter them by signing status. Each time the page appears it fetches the connected agencies for
 * the stored mobile phone, fills the picker and selects the first one. The picker's change handler
 * then loads that agency's documents, gives each one a status text and colour, and keeps them in
 * DocumentsDataLists. The filter buttons rebind the list from that collection. An agency must be
 * selected before any document request, because selectedAgency.cgConnectUUID supplies the request
 * ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Segment;

using Garsania.Models.ResponseJSON;

using Garsania.Utils;
using Garsania.LocalDB;
using Garsania.Resources;

namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LormeTorSignDocuments : ContentPage
    {
        /// <summary>
        /// Replaced by each successful getAgencies call and used as the picker's ItemsSource.
        /// </summary>
        List<AgencyData> agencyList;
        /// <summary>
        /// Holds an empty AgencyData from the constructors until the picker selects an agency. Its
        /// cgConnectUUID is sent as both loginUUID and applicantUUID.
        /// </summary>
        AgencyData selectedAgency;
        /// <summary>
        /// Holds the full document set from the latest fetch. The filter handlers build their views
        /// from it, and each getAgencySpecificDocs call replaces it with a new instance.
        /// </summary>
        public ObservableCollection<SignDocumentsDataList> DocumentsDataLists; 

        /// <summary>
        /// getAgencies is not awaited, so base.OnAppearing runs as soon as the agency request
        /// reaches its first await. The agency list reloads on every appearance, including the
        /// return from a details page.
        /// </summary>
        protected override void OnAppearing()
        {
            getAgencies();
            base.OnAppearing();
        }

        public LormeTorSignDocuments()
        {
            InitializeComponent();
            agencyList = new List<AgencyData>();
            selectedAgency = new AgencyData();
        }

        /// <summary>
        /// On Android this hides the navigation back button, so the user leaves through OnClick,
        /// which resets to Home_Page. Other platforms keep the back button.
        /// </summary>
        public LormeTorSignDocuments(bool isNavigate)
        {
            InitializeComponent();
            agencyList = new List<AgencyData>();
            selectedAgency = new AgencyData();
            if (Device.RuntimePlatform == Device.Android)
            {
                NavigationPage.SetHasBackButton(this, false);
            }
        }

        /// <summary>
        /// Each filter handler shows the "Done" variant of its own button and the plain variant of
        /// the other two, marking the active filter. This one binds a new List of completed
        /// documents, so later changes to DocumentsDataLists show only when a filter is pressed
        /// again.
        /// </summary>
        private void Button_CompletedSignClicked(object sender, EventArgs e)
        {
            try
            {
                btnAllDone.IsVisible = false;
                btnAll.IsVisible = true;
                btnCompleteSign.IsVisible = false;
                btnCompleteSignDone.IsVisible = true;
                btnNeedSign.IsVisible = true;
                btnNeedSignDone.IsVisible = false;

                List<SignDocumentsDataList> completedDocuments = DocumentsDataLists.Where(arg => arg.IsComplete == true).ToList();
                DocumentsList.ItemsSource = completedDocuments;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Binds the ObservableCollection itself, so items added later by a fetch appear without
        /// rebinding.
        /// </summary>
        private void Button_AllClicked(object sender, EventArgs e)
        {
            try
            {
                btnAllDone.IsVisible = true;
                btnAll.IsVisible = false;
                btnCompleteSign.IsVisible = true;
                btnCompleteSignDone.IsVisible = false;
                btnNeedSign.IsVisible = true;
                btnNeedSignDone.IsVisible = false;

                DocumentsList.ItemsSource = DocumentsDataLists;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every document with IsComplete false counts here, covering both the "Need to sign" and
        /// the "Waiting for employer signature" statuses.
        /// </summary>
        private void Button_NeedSignClicked(object sender, EventArgs e)
        {
            try
            {
                btnAllDone.IsVisible = false;
                btnAll.IsVisible = true;
                btnCompleteSign.IsVisible = true;
                btnCompleteSignDone.IsVisible = false;
                btnNeedSign.IsVisible = false;
                btnNeedSignDone.IsVisible = true;

                List<SignDocumentsDataList> completedDocuments = DocumentsDataLists.Where(arg => arg.IsComplete == false).ToList();
                DocumentsList.ItemsSource = completedDocuments;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Posts the selected agency's UUID and turns the returned dataList into
        /// DocumentsDataLists. When v is true only incomplete documents are shown, otherwise all of
        /// them. The spinner stays up for the whole request and is hidden on every path.
        /// </summary>
        public async Task getAgencySpecificDocs(bool v)
        {

            string logJsonReq = "";

            try
            {
                indicatorLayout.IsVisible = true;

                // The collection is replaced before the connectivity check, so an offline call
                // leaves DocumentsDataLists empty while the list view keeps its earlier
                // ItemsSource.
                DocumentsDataLists = new ObservableCollection<SignDocumentsDataList>();
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    JObject oJsonObject = new JObject();
                    
                    oJsonObject.Add("loginUUID", selectedAgency.cgConnectUUID);
                    oJsonObject.Add("applicantUUID", selectedAgency.cgConnectUUID);
                    

                    using (HttpClient client = new HttpClient())
                    {
                        HttpResponseMessage httpResponse = await client.PostAsync(Data.Constants.docsApiHost + "/WebServices-0.0.1-SNAPSHOT/api/OnboardingDocumentsTemplateWS/returnOnboardingDocumentsByApplicntUUID", new StringContent(oJsonObject.ToString(), Encoding.UTF8, "application/json"));
                        string strResponse = await httpResponse.Content.ReadAsStringAsync();
                        logJsonReq = JsonConvert.SerializeObject(oJsonObject);
                        // The call and its response are logged to Segment before the status is
                        // checked, so failed calls are reported too, with their status code name.
                        Segment_Analytics.Segment_Webservice("/OnboardingDocumentsTemplateWS/returnOnboardingDocumentsByApplicntUUID", httpResponse.StatusCode.ToString() ?? "", strResponse, logJsonReq);
                        // On a non-success status nothing is rebound, and the previous items stay
                        // on screen.
                        if (httpResponse.IsSuccessStatusCode)
                        {
                            httpResponse.EnsureSuccessStatusCode();
                            var jsonResponse = JsonConvert.DeserializeObject<JsonResponseSignDocuments>(strResponse);

                            // The buttons are reset to the "All" state and the list is bound to
                            // the still-empty collection before it is filled, so a fresh load
                            // always starts unfiltered.
                            DocumentsDataLists.Clear();
                            try
                            {
                                btnAllDone.IsVisible = true;
                                btnAll.IsVisible = false;
                                btnCompleteSign.IsVisible = true;
                                btnCompleteSignDone.IsVisible = false;
                                btnNeedSign.IsVisible = true;
                                btnNeedSignDone.IsVisible = false;
                                DocumentsList.ItemsSource = DocumentsDataLists;
                            }
                            catch (Exception)
                            {
                            }
                            // Status is chosen in order. IsComplete true gives "Completed" in
                            // blue. Otherwise a non-blank ApplicantSign, such as "abc", gives
                            // "Waiting for employer signature". A blank or whitespace
                            // ApplicantSign gives "Need to sign". If dataList is null, the foreach
                            // throws and the outer catch logs it.
                            foreach (SignDocumentsDataList item in jsonResponse.dataList)
                            {
                                if (item.IsComplete)
                                {
                                    item.Status = "Completed";
                                    item.StatusColor = Color.FromHex("#1b66f6");
                                }
                                else if (!string.IsNullOrWhiteSpace(item.ApplicantSign))
                                {
                                    item.Status = "Waiting for employer signature";
                                    item.StatusColor = Color.FromHex("#ff6353");
                                }
                                else
                                {
                                    item.Status = "Need to sign";
                                    item.StatusColor = Color.FromHex("#ff6353");
                                }
                                DocumentsDataLists.Add(item);
                            }
                            
                            // Clearing ItemsSource before assigning forces the list view to drop
                            // its current binding, even when the same collection is assigned
                            // again.
                            DocumentsList.ItemsSource = null;
                            if (v)
                            {
                                List<SignDocumentsDataList> needToSignDocument = DocumentsDataLists.Where(arg => arg.IsComplete == false).ToList();
                                DocumentsList.ItemsSource = needToSignDocument;
                            }
                            else
                            {
                                DocumentsList.ItemsSource = DocumentsDataLists;
                            }
                        }
                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    indicatorLayout.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                // The serialized request is appended to the context text, so the logged exception
                // shows which agency was being queried.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "getAgencySpecificDocs() /OnboardingDocumentsTemplateWS/viewOnboardingDocumentsByApplicant" + logJsonReq, "LormeTorSignDocuments");
            }

        }

        /// <summary>
        /// The sender is cast to Frame, so this handler expects to be raised by a tapped Frame
        /// whose BindingContext is a document. A wrong sender type throws, and the exception is
        /// ignored. viewDocument catches its own errors, so the details page is pushed with the
        /// document and current agency whatever that request returned.
        /// </summary>
        async void DocumentsList_ItemTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                Frame frame = (Frame)sender;
                SignDocumentsDataList selectedItem = frame.BindingContext as SignDocumentsDataList;

                await viewDocument(selectedItem);

                await Navigation.PushAsync(new SignDocumentDetails(selectedItem, selectedAgency));

                // Clears only the local reference; the details page keeps its own reference.
                selectedItem = null;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Posts the document's mapping id with the agency UUID. The response body is only logged,
        /// not parsed, and nothing on this page changes from it apart from the spinner.
        /// </summary>
        private async Task viewDocument(SignDocumentsDataList dataList)
        {
            string logJsonReq = "";
            try
            {
                indicatorLayout.IsVisible = true;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    JObject oJsonObject = new JObject();

                    oJsonObject.Add("loginUUID", selectedAgency.cgConnectUUID);
                    oJsonObject.Add("onboardingDocumentsMappingApplicantId", dataList.Id);
                    oJsonObject.Add("applicantUUID", selectedAgency.cgConnectUUID);
                    
                    using (HttpClient client = new HttpClient())
                    {
                        HttpResponseMessage request = await client.PostAsync(Data.Constants.docsApiHost + "/WebServices-0.0.1-SNAPSHOT/api/OnboardingDocumentsTemplateWS/viewOnboardingDocumentsByApplicant", new StringContent(oJsonObject.ToString(), Encoding.UTF8, "application/json"));
                        string strResponse = await request.Content.ReadAsStringAsync();
                        logJsonReq = JsonConvert.SerializeObject(oJsonObject);
                        Segment_Analytics.Segment_Webservice("/OnboardingDocumentsTemplateWS/viewOnboardingDocumentsByApplicant", request.StatusCode.ToString() ?? "", strResponse, logJsonReq);
                       
                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    indicatorLayout.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "viewDocument() /OnboardingDocumentsTemplateWS/viewOnboardingDocumentsByApplicant" + logJsonReq, "LormeTorSignDocuments");
            }
        }

        /// <summary>
        /// SelectedItem may be null, for example when the picker's source is replaced. In that case
        /// no documents are requested. getAgencySpecificDocs is not awaited, so failures after its
        /// first await are logged inside that method and never reach this catch.
        /// </summary>
        private void AgencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                selectedAgency = agencyPicker.SelectedItem as AgencyData;
                if (selectedAgency != null)
                {
                    getAgencySpecificDocs(false);
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "AgencyPicker_SelectedIndexChanged() ", "LormeTorSignDocuments");
            }
        }

        /// <summary>
        /// Posts the session token and mobile phone to get the connected agencies. A responseCode
        /// of "102" with a non-empty list fills the picker. Any other code, a null list or an empty
        /// list shows the same alert and pops this page. When offline, only a connection alert is
        /// shown and the page stays.
        /// </summary>
        private async Task getAgencies()
        {
            string logContent = "";
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
                    {
                        string mediaType = "application/json";
                        JObject oJsonObject = new JObject();
                        oJsonObject.Add("jwtToken", Settings.SessionId);
                        oJsonObject.Add("mobilePhone", Settings.MobilePhone);
                        System.Net.Http.HttpResponseMessage s = await client.PostAsync(Data.Constants.docsApiHost + "/WebServices-0.0.1-SNAPSHOT/api/CaregiverContactInformation/getConnectedAgencyListByMobileNo", new System.Net.Http.StringContent(oJsonObject.ToString(), System.Text.Encoding.UTF8, mediaType));

                        // The logged copy has the jwtToken removed, so the session token never
                        // reaches analytics.
                        JObject logJsonObject = (JObject)oJsonObject.DeepClone();
                        logJsonObject.Remove("jwtToken");
                        logContent = JsonConvert.SerializeObject(logJsonObject);

                        // A non-2xx status throws here, skipping every alert, and the catch sends
                        // the stack trace and request to Segment under the mobile phone as user
                        // id.
                        s.EnsureSuccessStatusCode();
                        JsonResponseAgencies res = JsonConvert.DeserializeObject<JsonResponseAgencies>(await s.Content.ReadAsStringAsync());
                        if (res.responseCode == "102")
                        {
                            if (res.list != null)
                            {
                                agencyList = res.list.ToList();

                                if (agencyList.Count > 0)
                                {
                                    agencyPicker.ItemsSource = agencyList;
                                    // Setting SelectedItem raises
                                    // AgencyPicker_SelectedIndexChanged, which starts the document
                                    // load for the first agency.
                                    agencyPicker.SelectedItem = agencyList[0];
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
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CaregiversOtherTraining/getAgencies" }, { "Req Json", logContent } });
            }
        }

        private void OnClick(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Replacing MainPage discards the whole navigation stack, so Home_Page becomes a
                // new root with no back history.
                Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "LormeTorSignDocuments" } });
            }
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so only exceptions thrown before its first await reach
                // this catch.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "LormeTorSignDocuments" } });
            }
        }
    }
}
