/*
 * Collects a caregiver's handwritten signature for one shift and saves it: with internet, to blob
 * storage and then to the server; without it, to a local file and an offline table. The two
 * constructors that take arguments build the same form in code under the XAML-defined root: a
 * title, a framed signature pad, a note, and Clear and Save buttons. The shift is found through
 * indexValue in Shift_Summaries.shiftDetails_List, which every request and analytics event reads,
 * so that entry must still exist while the page is in use. Saving runs ButtonAccept_Clicked, then
 * the blob upload, then CallServiceUploadSign, with Settings.CaregiverSign and Settings.Cg_Sign_Id
 * holding the result in shared settings. The check-in queries fill strCheckInId and switch the
 * next label on or off. Most failures are caught, the busy indicator is hidden, and the exception
 * is tracked through Segment analytics instead of being shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.OtherModels;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Segment;
using SignaturePad.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CaregiverSign : ContentPage
    {
        /// <summary>
        /// Inner stack placed inside the ScrollView; the constructors add the whole signature form
        /// to it.
        /// </summary>
        StackLayout parent;
        /// <summary>
        /// Helper that builds the page's styled labels and buttons, and the image made from a saved
        /// signature.
        /// </summary>
        AddElements addElements = new AddElements();
        /// <summary>
        /// The pad the caregiver draws on. Its Points decide whether Save accepts the signature,
        /// and its PNG stream is what gets uploaded or written to a file.
        /// </summary>
        SignaturePadView signaturePadView = new SignaturePadView();
        Button buttonClear, buttonAccept;
        /// <summary>
        /// Construction time as text, in the form year-month-day followed by 24-hour time with
        /// milliseconds.
        /// </summary>
        string strDateTime = "";
        string[] strImagePath;
        /// <summary>
        /// Replaced by a one-element array on each Save press; slot 0 receives the full blob URL of
        /// the uploaded signature.
        /// </summary>
        string[] strImageSignClient;
        /// <summary>
        /// Facility id from the two-argument constructor, sent as facilityId when
        /// Options_Screen.isFacilityShift is set. It stays empty for the other constructors.
        /// </summary>
        string facShiftId = "";
        /// <summary>
        /// Check-in id from the most recent check-in query that returned code 102; it stays empty
        /// until such a reply arrives.
        /// </summary>
        string strCheckInId = "";
        /// <summary>
        /// Position of this shift in Shift_Summaries.shiftDetails_List; the caregiver, location and
        /// appointment ids for every request are read through it.
        /// </summary>
        int indexValue;

        /// <summary>
        /// Enabled and black while the shift can continue; grayed and disabled once a check-in
        /// query reports a clock-out time.
        /// </summary>
        Label next = new Label();
        Image imageSign = new Image();
        /// <summary>
        /// The check-in queries show the completed-shift alert only when this is true.
        /// </summary>
        bool clockOutMessage = false;
        public static bool clockOutFlag = false;
        /// <summary>
        /// Local database that the offline save path uses to read earlier signatures and to add the
        /// new record.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// Name of the saved signature: the blob name when online, the local file name when
        /// offline.
        /// </summary>
        string imageSignature = "";
        /// <summary>
        /// Borderless-shadow frame that wraps the signature pad so its drawing area has a visible
        /// light-gray edge.
        /// </summary>
        Frame o1;
        /// <summary>
        /// Outer vertical stack added to root; it holds the ScrollView so the form can scroll on
        /// small screens.
        /// </summary>
        StackLayout SuperLayout = new StackLayout { Orientation = StackOrientation.Vertical };

        /// <summary>
        /// Replaces the whole main page with a new navigation page rooted at Home_Page. The back
        /// stack, this page included, is dropped rather than popped.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            Application app = Application.Current;
            NavigationPage navigationPage = new NavigationPage(new Home_Page());
            navigationPage.BarBackgroundColor = Color.FromHex("#393f4d");
            navigationPage.BarTextColor = Color.White;
            app.MainPage = navigationPage;
        }

        /// <summary>
        /// Only loads the XAML. No signature pad, frame or buttons are added, so Save and Clear
        /// don't exist on a page built this way.
        /// </summary>
        public CaregiverSign()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the signature form for a shift without a facility id, so facShiftId stays empty
        /// and the appointment form is sent unless Options_Screen.isFacilityShift is set.
        /// </summary>
        public CaregiverSign(int indexValue)
        {
            try
            {
                this.indexValue = indexValue;

                NavigationPage.SetBackButtonTitle(this, "Back");

                // Must run before root, indicatorLayout or actIndicator2 are touched, since those
                // come from the XAML.
                InitializeComponent();

                signaturePadView.HeightRequest = 200;
                signaturePadView.ClearTextColor = Color.White;
                Analytics.Client.Screen(Settings.MobilePhone, "Caregiver Sign Screen", new Segment.Model.Properties { { "type", "Caregiver App" } });
                dbOffline = DBConnection.DefaultManager;
                o1 = new Frame { Content = signaturePadView, Margin = new Thickness(0, 15, 0, 5) };
                strDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                string date = DateTime.Now.ToString("yyyy-MM-dd");
                // The badge is only attempted when toolbar items exist, and it targets the second
                // item, index 1.
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
                parent = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(10, 20, 5, 10),
                };
                o1.HasShadow = false;
                o1.CornerRadius = 0;
                o1.BorderColor = Color.LightGray;

                // Nesting order: root, then SuperLayout, then ScrollView, then parent, then
                // stackLayoutclock. Only the content below the ScrollView scrolls.
                root.Children.Add(SuperLayout);
                SuperLayout.Children.Add(new ScrollView { Content = parent });
                SuperLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                StackLayout stackLayoutclock = new StackLayout
                {
                    Margin = new Thickness(15, 5, 20, 0),
                };
                Label textTitle = addElements.addLabels(AppResources.lbl_CGESign, "47b2e8", 25);
                textTitle.FontAttributes = FontAttributes.Bold;
                stackLayoutclock.Children.Add(textTitle);
                addElements.addLabels(AppResources.lbl_CGDeviceHand, "#808080", 15).FontAttributes = FontAttributes.None;
                Label textHandWriting = addElements.addLabels(AppResources.lbl_CGConform, "#808080", 15);
                textHandWriting.FontAttributes = FontAttributes.None;

                // Buttons
                buttonClear = addElements.addButtons(AppResources.btn_SignClear, "#ffffff", 20);
                buttonClear.BackgroundColor = Color.Gray;
                buttonClear.FontAttributes = FontAttributes.Bold;
                buttonClear.Margin = new Thickness(0, 5, 0, 0);
                // Clear only wipes the pad; nothing saved earlier is touched.
                buttonClear.Clicked += ButtonClear_Clicked;
                buttonClear.HeightRequest = 50;

                // Save starts ButtonAccept_Clicked, which checks the drawing, then uploads it or
                // stores it offline.
                buttonAccept = addElements.addButtons(AppResources.btn_SignSave, "#ffffff", 20);
                buttonAccept.BackgroundColor = Color.FromHex("#393f4d");
                buttonAccept.FontAttributes = FontAttributes.Bold;
                buttonAccept.Margin = new Thickness(0, 5, 0, 0);
                buttonAccept.Clicked += ButtonAccept_Clicked;
                buttonAccept.HeightRequest = 50;
                buttonAccept.IsVisible = true;

                // Adding Items to Views
                stackLayoutclock.Children.Add(o1);
                // Children appear in this order under the title: pad frame, confirmation note,
                // Clear, Save.
                stackLayoutclock.Children.Add(textHandWriting);
                stackLayoutclock.Children.Add(buttonClear);
                stackLayoutclock.Children.Add(buttonAccept);
                parent.Children.Add(stackLayoutclock);

                next.IsEnabled = true;
                next.TextColor = Color.Black;

            }
            catch (Exception e)
            {
                // If construction fails partway, the page keeps whatever was already built, and
                // the exception is only tracked.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "CaregiverSign" } });
            }
        }

        /// <summary>
        /// Builds the same form as the single-argument constructor and also keeps the facility id
        /// used by the facility signature endpoint. Here the local database is fetched before
        /// InitializeComponent, and the Save button uses a different color.
        /// </summary>
        public CaregiverSign(string facShiftId, int indexValue)
        {
            try
            {
                this.facShiftId = facShiftId;
                this.indexValue = indexValue;
                NavigationPage.SetBackButtonTitle(this, "Back");
                dbOffline = DBConnection.DefaultManager;
                InitializeComponent();
                signaturePadView.HeightRequest = 200;
                signaturePadView.ClearTextColor = Color.White;
                o1 = new Frame { Content = signaturePadView, Margin = new Thickness(0, 15, 0, 5) };
                strDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                string date = DateTime.Now.ToString("yyyy-MM-dd");
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
                parent = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(10, 20, 5, 10),
                }; o1.HasShadow = false;
                o1.CornerRadius = 0;
                o1.BorderColor = Color.LightGray;

                root.Children.Add(SuperLayout);

                SuperLayout.Children.Add(new ScrollView { Content = parent });
                SuperLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                StackLayout stackLayoutclock = new StackLayout
                {
                    Margin = new Thickness(15, 5, 20, 0),
                };
                Label textTitle = addElements.addLabels(AppResources.lbl_CGESign, "47b2e8", 25);
                textTitle.FontAttributes = FontAttributes.Bold;
                stackLayoutclock.Children.Add(textTitle);
                addElements.addLabels(AppResources.lbl_CGDeviceHand, "#808080", 15).FontAttributes = FontAttributes.None;
                Label textHandWriting = addElements.addLabels(AppResources.lbl_CGConform, "#808080", 15);
                textHandWriting.FontAttributes = FontAttributes.None;

                // Buttons
                buttonClear = addElements.addButtons(AppResources.btn_SignClear, "#ffffff", 20);
                buttonClear.BackgroundColor = Color.Gray;
                buttonClear.FontAttributes = FontAttributes.Bold;
                buttonClear.Margin = new Thickness(0, 5, 0, 0);
                buttonClear.Clicked += ButtonClear_Clicked;
                buttonClear.HeightRequest = 50;

                buttonAccept = addElements.addButtons(AppResources.btn_SignSave, "#ffffff", 20);
                buttonAccept.BackgroundColor = Color.FromHex("2A90CA");
                buttonAccept.FontAttributes = FontAttributes.Bold;
                buttonAccept.Margin = new Thickness(0, 5, 0, 0);
                buttonAccept.Clicked += ButtonAccept_Clicked;
                buttonAccept.HeightRequest = 50;
                buttonAccept.IsVisible = true;

                // Adding Items to Views
                stackLayoutclock.Children.Add(o1);
                stackLayoutclock.Children.Add(textHandWriting);
                stackLayoutclock.Children.Add(buttonClear);
                stackLayoutclock.Children.Add(buttonAccept);
                parent.Children.Add(stackLayoutclock);

                next.IsEnabled = true;
                next.TextColor = Color.Black;
            }
            catch (Exception e)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "CaregiverSign" } });
            }
        }

        /// <summary>
        /// Asks the server whether this appointment's caregiver is checked in. On code 102 it
        /// stores the check-in id, and it enables or disables next depending on whether a clock-out
        /// time is present.
        /// </summary>
        public async Task CallServiceCheckedIn()
        {
            try
            {
                Analytics.Client.Track(Settings.MobilePhone, "WS PatientCheckIn/isCheckedIn Called on CaregiverSign Screen", new Segment.Model.Properties { { "User Email", Settings.Email } });
                // The busy indicator stays up until the reply is parsed or the request fails; both
                // paths hide it again.
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;

                using (HttpClient client = new HttpClient())
                {
                    FormUrlEncodedContent contents = new FormUrlEncodedContent(new[]

                    {
                        new KeyValuePair<string, string>("employeeId",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                        new KeyValuePair<string, string>("sessionId",Settings.SessionId),
                        new KeyValuePair<string, string>("clientLocationId",Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                        new KeyValuePair<string, string>("appointmentId",Shift_Summaries.shiftDetails_List[indexValue].appointmentId)

                    });

                    HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.checkCheckedIn, contents);
                    // A non-success HTTP status throws here. The catch below then hides the
                    // indicator and logs, leaving strCheckInId and next unchanged.
                    response.EnsureSuccessStatusCode();
                    string resultJSONString = await response.Content.ReadAsStringAsync();
                    JsonResponseGetClockStatus res = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(resultJSONString);
                    string resCode = res.ResponseCode;
                    // The indicator is hidden before the reply is inspected, so any completion
                    // alert appears over the normal page.
                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                    Segment_Analytics.Segment_Webservice(Constants.checkCheckedIn, resCode, resultJSONString, "");
                    // Only code 102 is acted on. Any other code leaves strCheckInId and next as
                    // they were.
                    if (resCode.Equals("102"))
                    {
                        strCheckInId = res.checkInId.ToString();

                        Analytics.Client.Track(Settings.MobilePhone, "Checkin id on caregiver sign screen", new Segment.Model.Properties { { "User Email", Settings.Email }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Response", res.ResponseMessage }, { "Response Code", res.ResponseCode }, { "Checkin Id", res.checkInId }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation } });

                        // A null clock-out time means the shift is still open. Any value means it
                        // is finished, so next is disabled.
                        if (res.checkOutTime == null)
                        {
                            next.IsEnabled = true;
                            next.TextColor = Color.Black;
                        }
                        else
                        {
                            if (clockOutMessage)
                            {
                                await DisplayAlert(AppResources.alert_congratulations,
                              "Your shift is completed,\n Clock-In Time - " + res.checkInTime + "\n Clock-Out Time - " + res.checkOutTime, "Ok");
                            }
                            next.IsEnabled = false;
                            next.TextColor = Color.Gray;
                            // The symptom answer in settings is cleared once the server reports
                            // the shift as clocked out.
                            Settings.CoronaSymptoms = "";
                        }
                        DateTime.Now.ToString(@"yyyy-MM-dd");
                    }
                }

            }
            catch (Exception e)
            {
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "CaregiverSign" } });

            }
        }

        /// <summary>
        /// Facility version of the check-in query. It calls the facility endpoint and sends
        /// facilityId instead of appointmentId, but writes the same fields. Whichever query
        /// finishes last sets strCheckInId and next.
        /// </summary>
        public async Task CallServiceCheckedIn(string facId)
        {
            try
            {
                Analytics.Client.Track(Settings.MobilePhone, "WS PatientCheckIn/isFacilityCheckedIn called on caregiver sign screen", new Segment.Model.Properties { { "User Email", Settings.Email } });
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;

                using (HttpClient client = new HttpClient())
                {
                    FormUrlEncodedContent contents = new FormUrlEncodedContent(new[]

                    {
                        new KeyValuePair<string, string>("employeeId",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                        new KeyValuePair<string, string>("sessionId",Settings.SessionId),
                        new KeyValuePair<string, string>("clientLocationId",Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                        new KeyValuePair<string, string>("facilityId",facId)

                    });

                    // As in the appointment version, a non-success status throws into the catch,
                    // which hides the indicator.
                    HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.checkFacilityCheckedIn, contents);
                    response.EnsureSuccessStatusCode();
                    string resultJSONString = await response.Content.ReadAsStringAsync();
                    JsonResponseGetClockStatus res = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(resultJSONString);
                    string resCode = res.ResponseCode;
                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                    Segment_Analytics.Segment_Webservice(Constants.checkFacilityCheckedIn, resCode, resultJSONString, "");
                    if (resCode.Equals("102"))
                    {
                        strCheckInId = res.checkInId.ToString();

                        Analytics.Client.Track(Settings.MobilePhone, "Facility CheckIn Id on caregiver sign screen", new Segment.Model.Properties { { "User Email", Settings.Email }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Response", res.ResponseMessage }, { "Response Code", res.ResponseCode }, { "Check In Id", res.checkInId }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation } });

                        if (res.checkOutTime == null)
                        {
                            next.IsEnabled = true;
                            next.TextColor = Color.Black;
                        }
                        else
                        {
                            if (clockOutMessage)
                            {
                                await DisplayAlert("Congratulations",
                              "Your shift is completed,\n Clock-In Time - " + res.checkInTime + "\n Clock-Out Time - " + res.checkOutTime, "Ok");
                            }
                            next.IsEnabled = false;
                            next.TextColor = Color.Gray;
                            Settings.CoronaSymptoms = "";
                        }
                        DateTime.Now.ToString(@"yyyy-MM-dd");
                    }
                }

            }
            catch (Exception e)
            {
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                // Unlike the appointment version, this failure event also records the appointment
                // and client location ids.
                Analytics.Client.Track(Settings.MobilePhone, "Exception in checkFacilityCheckin WS on caregiver sign", new Segment.Model.Properties { { "User Email", Settings.Email }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Exception", e.StackTrace }, { "Exception Message", e.Message }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation } });

            }
        }
        /// <summary>
        /// Pushes the notifications page onto this page's navigation stack. The returned task isn't
        /// awaited, so only exceptions thrown before PushAsync returns reach the catch.
        /// </summary>
        void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CaregiverSign" } });
            }
        }
        /// <summary>
        /// After clearing, the pad has no points, so Save shows the draw-your-signature alert until
        /// something is drawn again.
        /// </summary>
        private void ButtonClear_Clicked(object sender, EventArgs e)
        {
            try
            {
                signaturePadView.Clear();
                Analytics.Client.Track(Settings.MobilePhone, "Caregiver Signature successfully cleared", new Segment.Model.Properties { { "User Email", Settings.Email } });
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CaregiverSign" } });
            }
        }

        /// <summary>
        /// Save handler. It reads the pad as PNG and accepts only a real drawing. Online, it
        /// uploads to blob storage and calls CallServiceUploadSign. Offline, it writes a file and
        /// an offline table row, then leaves the page.
        /// </summary>
        private async void ButtonAccept_Clicked(object sender, EventArgs e)
        {
            Analytics.Client.Track(Settings.MobilePhone, "Save Signature Click", new Segment.Model.Properties { { "Email", Settings.Email }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId } });
            // Fresh one-element arrays on each press, so a new save never reuses the URL from an
            // earlier attempt.
            strImagePath = new string[1];
            strImageSignClient = new string[1];
            indicatorLayout.IsVisible = true;
            actIndicator2.IsRunning = true;
            actIndicator2.IsVisible = true;
            indicatorLayout.IsVisible = true;
            actIndicator2.IsRunning = true;
            actIndicator2.IsVisible = true;
            // The image stream is disposed when this block ends, which is after the upload or file
            // copy has finished with it.
            using (Stream stream = await signaturePadView.GetImageStreamAsync(SignatureImageFormat.Png))
            {
                try
                {
                    // The size is in thousands of bytes, using integer division: 45,300 bytes
                    // gives 45. A blank pad gives no stream, so its size is 0.
                    int Size = (int)(stream?.Length ?? 0);
                    Size = Size / 1000;
                    // Needs at least one point that isn't Point.Zero. For example, points
                    // (0,0),(0,0) give 2 in total and 2 zeros, which are equal, so the alert
                    // shows; points (0,0),(12,40) give 2 in total and 1 zero, so saving goes
                    // ahead.
                    if (signaturePadView.Points.ToArray().Count() > 0 && signaturePadView.Points.ToArray().Count(p => p == Point.Zero) != signaturePadView.Points.ToArray().Count())
                    {
                        // With no image stream, neither the online branch nor the offline branch
                        // runs.
                        if (stream != null)
                        {
                            // Only NetworkAccess.Internet takes the upload route; any other access
                            // level, including limited access, stores the signature offline.
                            if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                            {
                                // The returned blob name is appended to Constants.blobImgURI to
                                // form the full URL. For example, name "a1.png" gives blobImgURI
                                // followed by "a1.png".
                                string strImagePathTemp = await BlobContainer.Instance.UploadSignatureAsync(stream, ".png"); //uploading image in blob
                                strImageSignClient[0] = Constants.blobImgURI + strImagePathTemp;
                                // Settings must hold the URL before CallServiceUploadSign runs,
                                // because that call sends Settings.CaregiverSign as signatureUrl.
                                Settings.CaregiverSign = strImageSignClient[0];
                                Settings.Cg_Sign_Id = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                                Analytics.Client.Track(Settings.MobilePhone, "Signature Uploaded On Blob", new Segment.Model.Properties { { "Email", Settings.Email }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId } });
                                imageSign = addElements.imageforCapture(Settings.CaregiverSign);
                                imageSignature = strImagePathTemp;
                                // This call hides the indicator, and on code 102 it disables the
                                // buttons and navigates back.
                                await CallServiceUploadSign();

                            }
                            else
                            {
                                // The offline record is keyed by appointment id and caregiver
                                // UUID, both taken from the current shift entry.
                                Signature_Table signatureTable = new Signature_Table();
                                signatureTable.AppointmentID = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                                signatureTable.CGUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;

                                var signatures = await dbOffline.GetSignatureData(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                                // Copies the client signature and voice URL from the existing
                                // offline records for this appointment. Because the loop
                                // overwrites, the last record's values win; with no records, those
                                // fields stay unset.
                                if (signatures.Count > 0)
                                {
                                    foreach (var i in signatures.ToList())
                                    {
                                        signatureTable.ClientSignature = i.ClientSignature;
                                        signatureTable.VoiceUrl = i.VoiceUrl;
                                    }
                                }

                                try
                                {
                                    // The PNG is copied into memory for the file store. The file
                                    // is named after the appointment, so appointment 581 gives
                                    // "CaregiverSignature_581.png". A second save for the same
                                    // appointment reuses that name.
                                    MemoryStream memoryStream = new MemoryStream();
                                    stream.CopyTo(memoryStream);

                                    var name = await DependencyService.Get<IFileStore>().Get_SavePath("CaregiverSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png", memoryStream);
                                    signatureTable.CaregiverSignature = "CaregiverSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png";

                                    // The table row is added only after the file save returns, and
                                    // it stores just the file name, not a URL.
                                    await dbOffline.AddSignature(signatureTable);
                                    next.IsEnabled = true;
                                    // Both buttons are disabled so the same signature can't be
                                    // saved twice from this page.
                                    buttonAccept.IsEnabled = false;
                                    buttonClear.IsEnabled = false;
                                    imageSign = addElements.imageforCapture(signatureTable.CaregiverSignature);
                                    imageSignature = signatureTable.CaregiverSignature;
                                    // Offline, Settings.CaregiverSign holds the bare file name
                                    // rather than a blob URL, and no server call is made.
                                    Settings.CaregiverSign = signatureTable.CaregiverSignature;
                                    Settings.Cg_Sign_Id = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;

                                    indicatorLayout.IsVisible = false;
                                    actIndicator2.IsRunning = false;
                                    actIndicator2.IsVisible = false;
                                    // The offline path closes the page right away, with no
                                    // confirmation alert.
                                    await Navigation.PopAsync();
                                }
                                catch (Exception)
                                {
                                    // A failure in the offline save only hides the indicator. It
                                    // isn't tracked, and the page stays open with the buttons
                                    // enabled.
                                    indicatorLayout.IsVisible = false;
                                    actIndicator2.IsRunning = false;
                                    actIndicator2.IsVisible = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A blank or all-zero drawing stops here: the indicator is hidden and the
                        // user is asked to draw a signature.
                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsRunning = false;
                        actIndicator2.IsVisible = false;
                        await DisplayAlert(AppResources.alert_alert, AppResources.alertDrawCGSign, AppResources.alert_ok);
                    }
                }
                catch (Exception ex)
                {
                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                    Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CaregiverSign" } });
                }
            }
        }

        /// <summary>
        /// Sends the caregiver, client and voice signature URLs held in Settings to the server. On
        /// code 102 the page closes; on code 104 the stored caregiver signature settings are
        /// cleared.
        /// </summary>
        public async Task CallServiceUploadSign()
        {
            // Declared outside the try so the catch can log which endpoint was being called.
            string saveSignUrl = "";
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // The appointment form is built first; for facility shifts it is replaced
                    // entirely below.
                    FormUrlEncodedContent contents = new FormUrlEncodedContent(new[]

                    {

                        new KeyValuePair<string, string>("sessionId",Settings.SessionId),
                       new KeyValuePair<string, string>("appointmentId",Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                        new KeyValuePair<string, string>("caregiverUUID",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                        new KeyValuePair<string, string>("signatureUrl",Settings.CaregiverSign),
                        new KeyValuePair<string, string>("clientSignatureUrl",Settings.ClientSign),
                        new KeyValuePair<string, string>("clientAudioSignatureUrl",Settings.VoiceRecordURL),
                    });



                    saveSignUrl = Constants.appointmentMiles;
                    Analytics.Client.Track(Settings.MobilePhone, "Appointment/addSignatureAndMiles WS Called on Caregiver Sign Screen", new Segment.Model.Properties { { "User Email", Settings.Email }, { "IsFacilityShift", Options_Screen.isFacilityShift.ToString() ?? "" }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation } });
                    // The static Options_Screen.isFacilityShift flag picks the facility endpoint,
                    // and the form then swaps appointmentId for facShiftId. The client signature
                    // fields are sent in both forms.
                    if (Options_Screen.isFacilityShift)
                    {
                        saveSignUrl = Constants.saveFacilitySignature;
                        contents = new FormUrlEncodedContent(new[]

                    {

                        new KeyValuePair<string, string>("sessionId",Settings.SessionId),
                       new KeyValuePair<string, string>("facilityId",facShiftId),
                        new KeyValuePair<string, string>("caregiverUUID",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                        new KeyValuePair<string, string>("signatureUrl",Settings.CaregiverSign),
                        new KeyValuePair<string, string>("clientSignatureUrl",Settings.ClientSign),
                        new KeyValuePair<string, string>("clientAudioSignatureUrl",Settings.VoiceRecordURL),
                    });
                    }

                    HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + saveSignUrl, contents);
                    // A non-success status throws into the catch, which hides the indicator and
                    // logs the endpoint, while the signature settings stay as they were.
                    response.EnsureSuccessStatusCode();
                    string resultJSONString = await response.Content.ReadAsStringAsync();
                    JsonResponseGetClockStatus res = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(resultJSONString);
                    string resCode = res.ResponseCode;
                    Segment_Analytics.Segment_Webservice(saveSignUrl, resCode, resultJSONString, "");
                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                    // Code 102 means the server stored the signatures. Codes other than 102 and
                    // 104 only hide the indicator and leave the page as it is.
                    if (resCode.Equals("102"))
                    {
                        next.IsEnabled = true;
                        buttonAccept.IsEnabled = false;
                        buttonClear.IsEnabled = false;
                        // The pop isn't awaited, so the success alert is requested while the page
                        // is already leaving.
                        Navigation.PopAsync();
                        await DisplayAlert(AppResources.alert_message, AppResources.pastvisit_addSignSuccess, AppResources.alert_ok);
                        Analytics.Client.Track(Settings.MobilePhone, "Signature Uploaded.", new Segment.Model.Properties { { "User Email", Settings.Email }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Response", res.ResponseMessage }, { "Response Code", res.ResponseCode }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation }, { "CG Sign", Settings.CaregiverSign }, { "Client Sign", Settings.ClientSign }, { "Client Voice Sign", Settings.VoiceRecordURL } });
                    }
                    else if (resCode.Equals("104"))
                    {
                        // Code 104 clears the shared caregiver signature and its appointment id,
                        // so later reads find no caregiver signature. The page stays open with the
                        // buttons enabled.
                        Settings.CaregiverSign = "";
                        Settings.Cg_Sign_Id = "";
                        Analytics.Client.Track(Settings.MobilePhone, "Getting 104 in uploading signature WS on Caregiver Sign Screen", new Segment.Model.Properties { { "User Email", Settings.Email }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Response", res.ResponseMessage }, { "Response Code", res.ResponseCode }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation }, { "Facility Id", facShiftId }, { "Caregiver UUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID }, { "signatureUrl", Settings.CaregiverSign }, { "clientSignatureUrl", Settings.ClientSign }, { "clientAudioSignatureUrl", Settings.VoiceRecordURL }, { "Function", "CallServiceUploadSign" } });
                    }

                }
            }
            catch (Exception e)
            {
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "CaregiverSign" }, { "Facility Id", facShiftId }, { "Caregiver UUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID }, { "signatureUrl", Settings.CaregiverSign }, { "clientSignatureUrl", Settings.ClientSign }, { "clientAudioSignatureUrl", Settings.VoiceRecordURL }, { "Function", "CallServiceUploadSign" }, { "WS", saveSignUrl } });

            }
        }
    }
}
