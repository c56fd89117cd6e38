/*
 * Collects a caregiver's COVID-19 screening for one shift and submits it so that clock-in can go
 * ahead. The yes/no handlers and the signature radios fill the answer and signature fields.
 * ServiceAddSymptoms reads the shift at indexValue from Shift_Summaries.shiftDetails_List and
 * builds a record from those fields. With internet access it posts the record as JSON; without it,
 * it saves the record locally. Either way, a success marks the shift's symptoms as completed and
 * calls ClockInTask. Which constructor is used decides whether the client is screened too, and
 * whether the record carries a facility id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Data;
using Garsania.Resources;
using Garsania.Interfaces;
using Segment;
using Xamarin.Essentials;
using Plugin.InputKit.Shared.Controls;


namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class Covid_19 : ContentPage
    {
        /// <summary>
        /// Sent as the symptom list in both the online request and the offline row; when empty it
        /// is serialized as an empty array.
        /// </summary>
        List<CoronaSymptomsList> coronaSymptomsList = new List<CoronaSymptomsList>();
        /// <summary>
        /// The answers hold "yes" or "no" once a button is pressed and stay empty otherwise; empty
        /// values are sent unchanged. strClientSign becomes "No Signature" when that radio is
        /// chosen.
        /// </summary>
        string strAnswer = "", strTravelAnswer = "", strClientSign = "", strCGSign = "";
        string strClientName = "";
        bool flagSymptoms;
        /// <summary>
        /// Position of the current shift in Shift_Summaries.shiftDetails_List; an out-of-range
        /// value makes ServiceAddSymptoms throw, and its catch reports the data as not saved.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Stays empty for client shifts but is still sent as facilityId in both the online and
        /// offline paths.
        /// </summary>
        string facShiftId = "";

        LocalDB.DBConnection dbOffline;
        string[] strImageSignClient, strImageSignCG;
        public Covid_19()
        {
            InitializeComponent();           
            Analytics.Client.Screen(Settings.MobilePhone, "COVID-19 Screen", new Segment.Model.Properties().Add("type", "Caregiver App"));
        }

        /// <summary>
        /// Location tracking for clock-in starts every time the page is shown.
        /// </summary>
        protected override void OnAppearing()
        {
            DependencyService.Get<IMyLocation>().Start_ClockInLocation();
        }

        protected override void OnDisappearing()
        {
            // Tracking is stopped only when Options_Screen.flagReadyToDrive is true; otherwise it
            // keeps running after the page is left.
            if (Options_Screen.flagReadyToDrive.Equals(true))
            {
                DependencyService.Get<IMyLocation>().Stop_ClockInLocation();

            }
        }

        /// <summary>
        /// Client-shift mode: questions cover both caregiver and client, and the client signature
        /// section is shown. InitializeComponent must run first because the labels and stack are
        /// created there.
        /// </summary>
        public Covid_19(int indexValue)
        {
            this.indexValue = indexValue;
            InitializeComponent();            
            Analytics.Client.Screen(Settings.MobilePhone, "COVID-19 Screen", new Segment.Model.Properties().Add("type", "Caregiver App"));
            stack_ClientSignature.IsVisible = true;
            lblQuestion.Text = "Do you or this client have any of the following symptoms?";
            lblTravel.Text = "Have you or this client traveled internationally in the past 14 days, or had close contact with someone with laboratory-confirmed COVID-19?";
            dbOffline = DBConnection.DefaultManager;
        }

        /// <summary>
        /// Facility-shift mode: questions address only the caregiver, the client signature section
        /// is hidden, and the facility shift id is kept for the request.
        /// </summary>
        public Covid_19(string facShiftId, int indexValue)
        {
            this.indexValue = indexValue;
            this.facShiftId = facShiftId;
            InitializeComponent();
            Analytics.Client.Screen(Settings.MobilePhone, "COVID-19 Screen", new Segment.Model.Properties().Add("type", "Caregiver App"));
            stack_ClientSignature.IsVisible = false;
            lblQuestion.Text = "Do you have any of the following symptoms?";
            lblTravel.Text = "Have you traveled internationally in the past 14 days, or had close contact with someone with laboratory-confirmed COVID-19?";
            dbOffline = DBConnection.DefaultManager;
        }

        /// <summary>
        /// Only records the symptom answer; unlike the travel buttons it does not recolor anything.
        /// </summary>
        void ButtonYes_Clicked(object sender, EventArgs e)
        {
            try
            {                
                strAnswer = "yes";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", ex.StackTrace).Add("Exception Message ", ex.Message).Add("Exception Class ", "COvid_19/ButtonYes_Clicked"));
            }
        }
        
        void ButtonNo_Clicked(object sender, EventArgs e)
        {
            try
            {
                strAnswer = "no";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", ex.StackTrace).Add("Exception Message ", ex.Message).Add("Exception Class ", "COvid_19/ButtonNo_Clicked"));
            }
        }

        
        /// <summary>
        /// Highlights Yes in green with white text and resets No to its light background before
        /// recording the travel answer.
        /// </summary>
        void ButtonYesT_Clicked(object sender, EventArgs e)
        {
            try
            {
                btnYes1.BackgroundColor = Color.FromHex("#468705");
                btnNo1.BackgroundColor = Color.FromHex("#FFE7F4");
                btnYes1.TextColor = Color.White;
                strTravelAnswer = "yes";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", ex.StackTrace).Add("Exception Message ", ex.Message).Add("Exception Class ", "COvid_19/ButtonYesT_Clicked"));
            }
        }
        /// <summary>
        /// Mirror of the travel Yes handler: Yes goes back to light green and No turns red with
        /// white text.
        /// </summary>
        void ButtonNoT_Clicked(object sender, EventArgs e)
        {
            try
            {
                btnYes1.BackgroundColor = Color.FromHex("#def7c5");
                btnNo1.BackgroundColor = Color.Red;                
                btnNo1.TextColor = Color.White;
                strTravelAnswer = "no";
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", ex.StackTrace).Add("Exception Message ", ex.Message).Add("Exception Class ", "COvid_19/ButtonNoT_Clicked"));
            }
        }

        /// <summary>
        /// Hides both signature views and records the fixed text "No Signature" as the client
        /// signature that will be submitted.
        /// </summary>
        void RadioNoSign_Clicked(object sender, EventArgs e)
        {
            signaturePad.IsVisible = false;
            frameSignaturePad.IsVisible = false;
            strClientSign = "No Signature";
        }

        /// <summary>
        /// Only reveals the pad; strClientSign is left as it was, so an earlier "No Signature"
        /// choice remains until something else overwrites it.
        /// </summary>
        public void RadioSignButton_Clicked(object sender, EventArgs es)
        {
            signaturePad.IsVisible = true;
            frameSignaturePad.IsVisible = true;
        }

        public void RadioCGSignButton_Clicked(object sender, EventArgs es)
        {
            cg_signaturePad.IsVisible = true;
            frame_CGsignaturePad.IsVisible = true;
        }

        /// <summary>
        /// Shows the spinner, then submits the collected answers either to the server or to the
        /// local database. The shift is marked complete and ClockInTask runs only on server code
        /// "102" with a success status, or after any offline save.
        /// </summary>
        public async Task ServiceAddSymptoms()
        {
            indicatorLayout.IsVisible = true;
            try
            {
                // Only full internet access counts as online; every other state, including a
                // local-only connection, takes the offline branch.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // A new client is created for each submission and disposed when the block
                    // ends.
                    using (HttpClient cl = new HttpClient())
                    {
                        string sContentType = "application/json";
                        CoronaSymptomsModel cov = new CoronaSymptomsModel();
                        cov.appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                        cov.caregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                        cov.caregiverSignature = this.strCGSign;
                        cov.clientSignature = this.strClientSign;
                        cov.isCoronaSymptoms = this.strAnswer;
                        cov.isTravelHistory = this.strTravelAnswer;
                        cov.list = coronaSymptomsList.ToArray();

                        // Starts with the client-shift endpoint and switches to the facility
                        // endpoint when Options_Screen.isFacilityShift is set; the path is
                        // appended to Constants.baseUrl below.
                        string requestUrl = ""; requestUrl = Garsania.Data.Constants.addCovidSymptoms;
                        if (Options_Screen.isFacilityShift)
                        {
                            requestUrl = Garsania.Data.Constants.addFacilityCovidSymptoms;
                        }
                        cov.facilityId = this.facShiftId;

                        string reqJSON = JsonConvert.SerializeObject(cov);
                        // The record is posted as UTF-8 JSON, and the raw response body is logged
                        // before it is parsed.
                        HttpResponseMessage request = await cl.PostAsync(Constants.baseUrl + requestUrl, new StringContent(reqJSON, Encoding.UTF8, sContentType));
                        string Jsondata = await request.Content.ReadAsStringAsync();
                        Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties().Add("Mobile No", Settings.MobilePhone).Add("WS", requestUrl).Add("Response Json", Jsondata));


                        // The body is parsed before the status is checked, so a non-JSON or empty
                        // error body throws, or leaves res null, and lands in the catch, which
                        // shows the data-not-saved alert.
                        Json_GeneralResponse res = JsonConvert.DeserializeObject<Json_GeneralResponse>(Jsondata);
                        string dataresponse = res.ResponseCode;
                        // A success status with any code other than "102" neither alerts nor
                        // clocks in; it only reaches the spinner hide after the branches.
                        if (request.IsSuccessStatusCode)
                        {
                            if (dataresponse.Equals("102"))
                            {
                                Shift_Summaries.shiftDetails_List[indexValue].SymptomsCompleted = true;
                                Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties().Add("Mobile No", Settings.MobilePhone).Add("Request Code", request.StatusCode).Add("WS Response Code", dataresponse)
                            .Add("WS", requestUrl).Add("Response Message", res.ResponseMessage));
                                indicatorLayout.IsVisible = false;
                                ClockInTask();
                            }

                        }
                        else if (request.StatusCode == HttpStatusCode.BadRequest)
                        {
                            indicatorLayout.IsVisible = false;
                            // On 400, only code "108" produces the signature alert; other 400
                            // codes end quietly with the spinner hidden.
                            if (dataresponse.Equals("108"))
                            {
                                Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties().Add("Mobile No", Settings.MobilePhone).Add("Request Code", request.StatusCode).Add("WS Response Code", dataresponse)
                                                                .Add("WS", requestUrl).Add("Response Message", res.ResponseMessage).Add("Class", "Covid_19/ServiceAddSymptoms"));
                                await DisplayAlert(AppResources.alert_message, AppResources.Alert_YourSign, AppResources.alert_ok);
                            }


                        }

                        else
                        {
                            // Any other non-success status shows the data-not-saved alert, then
                            // logs the status and server code.
                            await DisplayAlert(AppResources.alert_message, AppResources.Alert_DataNotSaved, AppResources.alert_ok);
                            Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties().Add("Mobile No", Settings.MobilePhone).Add("Request Code", request.StatusCode).Add("WS Response Code", dataresponse)
                                                              .Add("WS", requestUrl).Add("Response Message", res.ResponseMessage).Add("Class", "Covid_19/ServiceAddSymptoms"));
                        }
                        // Runs for every online path that did not throw, including those that
                        // already hid the spinner.
                        indicatorLayout.IsVisible = false;
                    }

                }
                else
                {
                    // Offline record mirrors the online request and adds the session token from
                    // Settings.SessionId, stored alongside the answers.
                    var symList1 = new NormalShift_CovidInfo() //insert into the database table 
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                        JwtToken = Settings.SessionId,
                        CaregiverSignature = this.strCGSign,
                        ClientSignature = this.strClientSign,
                        IsCoronaSymptoms = this.strAnswer,
                        IsTravelHistory = this.strTravelAnswer,
                        NormalShift_CoronaSymptomsList = this.coronaSymptomsList,
                        FacilityId = this.facShiftId
                    };
                    // The shift is marked complete and clock-in proceeds as soon as this local
                    // save finishes, with no server confirmation.
                    await dbOffline.AddCGCoronaSymptoms(symList1);
                    Shift_Summaries.shiftDetails_List[indexValue].SymptomsCompleted = true;
                    ClockInTask();

                }
            }

            catch (Exception ex)
            {
                // Any failure, including a bad index or network error, hides the spinner, tells
                // the user the data was not saved and logs; there is no clock-in.
                indicatorLayout.IsVisible = false;
                await DisplayAlert(AppResources.alert_message, AppResources.Alert_DataNotSaved, AppResources.alert_ok);
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Mobile No", Settings.MobilePhone)
                       .Add("Exception", ex.StackTrace).Add("Exception Message", ex.Message).Add("Exception Class", "Covid_19/ServiceAddSymptoms"));
            }

        }
    }
}
