using Garsania.Interfaces;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment.Model;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OfflineTable = Garsania.LocalDB.Tables;
using Garsania.Data;
using Xamarin.Forms.Maps;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClockIn : ContentPage
    {
        /// <summary>
        /// Position in Shift_Summaries.shiftDetails_List of the shift this page works on. Every
        /// handler reads the list at this index, so the list must not be reordered or shrunk while
        /// the page is open.
        /// </summary>
        int indexValue;
        string fac_ShiftId = "";
        CheckBox clockIn_Check = new CheckBox()
        {
            VerticalOptions = LayoutOptions.Center,
            Visual = VisualMarker.Material,
            Color = Color.FromHex("#393f4d")
        };
        TapGestureRecognizer checkBoxStack_Tap = new TapGestureRecognizer();
        /// <summary>
        /// Set by the constructors (false for a home shift, true for a facility shift). The
        /// handlers below branch on Options_Screen.isFacilityShift instead, so this flag does not
        /// affect their choices.
        /// </summary>
        public static bool isFacilityShift;
        List<string> listType = new List<string>();
        List<string> listInst = new List<string>();
        StackLayout md2 = new StackLayout() { Orientation = StackOrientation.Horizontal };
        DBConnection dbOffline;

        bool clockedInAgree = false;
        StackLayout root_Task = new StackLayout() { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
        StackLayout root_Instruct = new StackLayout() { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
        StackLayout root = new StackLayout() { Margin = new Thickness(20,20,20,0),VerticalOptions=LayoutOptions.FillAndExpand };
        StackLayout childStack = new StackLayout();
        /// <summary>
        /// Static, so any value stored here is shared by every ClockIn instance.
        /// </summary>
        public static string[] existingId;
        /// <summary>
        ///  Default Constructor
        /// </summary>
        public ClockIn()
        {
            InitializeComponent();
            // indexValue is never assigned before this line, so this constructor always reads
            // entry 0, and it throws if the list is empty.
            if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm))
            {
                // A screening form is required when isDiseaseForm contains "yes" (case-sensitive).
                // In that case the clock-in button stays hidden until the screening is done.
                if (Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm.Contains("yes"))
                {
                    btnClockIn.IsVisible = false;
                }
                else
                {
                    btnClockIn.IsVisible = true;
                }
            }
            else
            {
                btnClockIn.IsVisible = true;
            }
            // Only root is attached here. No handlers are wired and nothing is loaded, so the
            // checkbox and the tap do nothing on a page built this way.
            parent.Children.Add(root);
        }

        /// <summary>
        ///  Paramterised Constructor
        /// </summary>
        /// <param name="indexValue"></param>
        public ClockIn(int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;
            try
            {
                isFacilityShift = false;
                dbOffline = DBConnection.DefaultManager;
                // The task and instruction sections are added to root before root is added to the
                // page, so they appear in that order and start hidden.
                root.Children.Add(root_Task);
                root.Children.Add(root_Instruct);
                parent.Children.Add(root);
                checkBoxStack_Tap.Tapped += CheckBoxBtn_Tapped2;
                clockIn_Check.CheckedChanged += ClockIn_Check_CheckedChanged;
                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm))
                {
                    if (Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm.Contains("yes"))
                    {
                        btnClockIn.IsVisible = false;
                    }
                    else
                    {
                        btnClockIn.IsVisible = true;
                    }
                }
                else
                {
                    btnClockIn.IsVisible = true;
                }
                // With internet, the care plan is fetched. Otherwise the local copy is used.
                // Neither call is awaited, so the constructor returns before either finishes, and
                // a fault inside them is not caught by this try.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    GetCarePlan();
                }
                else
                {
                    CallTaskOffline();
                }
            }
            catch (Exception e)
            {
                // Any failure while building the page is only reported to analytics. The page
                // still shows, possibly with some parts missing.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "ClockIn" } });
            }
        }

        /// <summary>
        /// PAramterised Constructor
        /// </summary>
        /// <param name="fac_ShiftId"></param>
        /// <param name="indexValue"></param>
        public ClockIn(string fac_ShiftId, int indexValue)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
            this.fac_ShiftId = fac_ShiftId;
            this.indexValue = indexValue;
            try
            {
                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm))
                {
                    if (Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm.Contains("yes"))
                    {
                        btnClockIn.IsVisible = false;
                    }
                    else
                    {
                        btnClockIn.IsVisible = true;
                    }
                }
                else
                {
                    btnClockIn.IsVisible = true;
                }
                dbOffline = DBConnection.DefaultManager;
                // A facility shift also gets the confirmation checkbox row, which the home-shift
                // constructor does not build.
                isFacilityShift = true;
                checkBoxStack_Tap.Tapped += CheckBoxBtn_Tapped2;
                clockIn_Check.CheckedChanged += ClockIn_Check_CheckedChanged;


                string carecli = Shift_Summaries.shiftDetails_List[indexValue].careClientName;
                string text = AppResources.clockin_confirm_1 + " " + carecli + " " + AppResources.clockin_confirm_2;
                // Replaces the md2 created by the field initializer. The checkbox must be child 0
                // because CheckBoxBtn_Tapped2 casts Children[0] to CheckBox.
                md2 = new StackLayout() { Orientation = StackOrientation.Horizontal };
                md2.Children.Add(clockIn_Check);
                md2.Children.Add(new Label { Text = text, TextColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), VerticalOptions = LayoutOptions.Center });
                md2.Margin = new Thickness(5, 0, 5, 0);
                md2.GestureRecognizers.Add(checkBoxStack_Tap);
                root.Children.Add(md2);
                
                // root is added to parent here and childStack after it, so the confirmation row
                // sits above the clock-in button.
                parent.Children.Add(root);
                // btnClockIn is declared in XAML and is re-parented into childStack. Its existing
                // XAML position is not removed here.
                childStack.Children.Add(btnClockIn);
                parent.Children.Add(childStack);
                // The facility check-in is sent online or queued offline when the page opens,
                // before the worker confirms anything. It is not awaited.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    CallServiceCheckedIn(fac_ShiftId);
                }
                else
                {
                    CallCheckedInOffline(fac_ShiftId);
                }
            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "ClockIn" } });
            }
        }

        /// <summary>
        /// Enables clock-in when the box is ticked and no screening is required. When screening is
        /// required, ticking it opens the Covid_19 page if symptoms are not yet done, and it does
        /// not enable the button here. OnAppearing enables the button after the worker returns with
        /// SymptomsCompleted set.
        /// </summary>
        private void ClockIn_Check_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (clockIn_Check.IsChecked == true)
                {
                    if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm))
                    {
                        if (Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm.Contains("yes"))
                        {
                            // Which Covid_19 constructor is used depends on the shared
                            // Options_Screen flag, not on this page's own constructor choice.
                            if (Options_Screen.isFacilityShift)
                            {
                                if (!Shift_Summaries.shiftDetails_List[indexValue].SymptomsCompleted)
                                {
                                    Navigation.PushAsync(new Covid_19(fac_ShiftId, indexValue));
                                }
                            }
                            else
                            {
                                if (!Shift_Summaries.shiftDetails_List[indexValue].SymptomsCompleted)
                                {
                                    Navigation.PushAsync(new Covid_19(indexValue));
                                }
                            }
                        }
                        else
                        {
                            btnClockIn.IsEnabled = true;
                        }
                    }
                    else
                    {
                        btnClockIn.IsEnabled = true;
                    }
                }
                else
                {
                    // Unticking always disables clock-in, even if the screening is already done.
                    btnClockIn.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(
                    LocalDB.Settings.MobilePhone,
                    "Exception",
                    new Properties {
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "ClockIn/ClockIn_Check_CheckedChanged" }
                    }
                );
            }
        }

        /// <summary>
        /// Offline data get stored from server for clock-in
        /// </summary>
        /// <returns></returns>
        public async Task GetCarePlan()
        {
            // A facility shift passes fac_AppointmentId and a home shift passes appointmentId,
            // together with the same flag, so the service can tell which id it received.
            await Services.Webservice_MED.XAMARIN_MED_GetClinicalCarePlanMedication_By_CareClinetId_IsAutorefillCount(
                Shift_Summaries.shiftDetails_List[indexValue].careClientId,
                Options_Screen.isFacilityShift ?
                    Shift_Summaries.shiftDetails_List[indexValue].fac_AppointmentId :
                    Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                Shift_Summaries.shiftDetails_List[indexValue].carePlanDate,
                Options_Screen.isFacilityShift
            );
        }

        private void SaveClockInReason_Clicked(object sender, EventArgs e)
        {
            // A reason that is empty or only whitespace is refused before anything is sent or
            // stored.
            if (!string.IsNullOrWhiteSpace(inputReason.Text))
            {
                ServiceClockInReason();
            }
            else
            {
                DisplayAlert(AppResources.alert_alert, "Please enter reason", AppResources.alert_ok);
            }
        }

        /// <summary>
        /// Sends the out-of-range clock-in reason and then marks clock-in as done with overGPS
        /// "yes". When offline, the reason is saved to the local table and the same done call is
        /// made. An exception only hides the spinner and is logged, so the popup stays open for
        /// another try.
        /// </summary>
        private async void ServiceClockInReason()
        {
            string reqJSON = "";
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
                    {

                        actIndicator2.IsVisible = true;
                        JObject jsonForm = new JObject();
                        jsonForm.Add("isFacilityShift", Options_Screen.isFacilityShift);

                        // appointmentId is sent even for a facility shift; fac_AppointmentId is
                        // not used here.
                        jsonForm.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        jsonForm.Add("clockInOutReason", inputReason.Text);
                        jsonForm.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                        jsonForm.Add("reasonFor", "clockIn");
                        reqJSON = JsonConvert.SerializeObject(jsonForm);
                        var httpResponse1 = await client.PostAsync(Constants.baseUrl + "/PatientCheckIn/addClockInOutReason", new System.Net.Http.StringContent(reqJSON, Encoding.UTF8, "application/json"));
                        Utils.Segment_Analytics.Segment_Webservice("/PatientCheckIn/addClockInOutReason", "", httpResponse1.StatusCode.ToString() + "", reqJSON);

                        if (httpResponse1.IsSuccessStatusCode)
                        {
                            // Clock-in is marked done only after the reason is accepted, so a
                            // failed post leaves the worker not clocked in and the alert shown.
                            await CallServiceClockInDone("yes");
                            inputReason.Text = string.Empty;
                            popupReasonView.IsVisible = false;
                            parent.IsVisible = true;
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alertFailed,
                                               AppResources.alertPastShiftNotesFailed,
                                               AppResources.alert_ok);
                        }
                        actIndicator2.IsVisible = false;
                    }
                }
                else
                {
                    // The offline record carries the same fields as the online request, apart from
                    // the JSON naming.
                    ClockInReasonTable clockInReasonTable = new ClockInReasonTable()
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                        ClockInOutReason = inputReason.Text,
                        IsFacilityShift = Options_Screen.isFacilityShift,
                        ReasonFor = "clockIn"
                    };
                    await dbOffline.AddClockInReasonData(clockInReasonTable);
                    await CallServiceClockInDone("yes");
                    inputReason.Text = string.Empty;
                    // The offline branch leaves parent hidden, unlike the online branch, which
                    // sets parent.IsVisible back to true.
                    popupReasonView.IsVisible = false;
                    actIndicator2.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                actIndicator2.IsVisible = false;
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                "Exception",
                new Properties {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "ClockIn/ServiceClockInReason" },
                    { "Exception API", "/PatientCheckIn/addClockInOutReason" },
                    { "Req Json", reqJSON }
                });
            }
        }

        private void CancelClockInReason_Clicked(object sender, EventArgs e)
        {
            popupReasonView.IsVisible = false;
            parent.IsVisible = true;
            popupReasonAlertBox.IsVisible = false;
        }

        /// <summary>
        /// Asks the worker to accept driving mileage when they are farther than the allowed range,
        /// then files a distance change request. Online it goes to the server; offline it is
        /// written as route and request rows. distanceMiles is used only in the alert text.
        /// clientDistance selects the requested-distance entry.
        /// </summary>
        private async Task ShowReasonView(double distanceMiles, double clientDistance)
        {
            // The alert is started but not awaited yet, so the index lookup below runs while the
            // dialog is open.
            var continueButton = Application.Current.MainPage.DisplayAlert(AppResources.alert_alert,
                                                                           AppResources.alert_clockinValidation1 + ' ' + "Your distance to client's location is " + distanceMiles + " miles so you will be using driving mileage.", AppResources.alert_continue, AppResources.alert_cancel);
            // The match is an exact decimal comparison. A distance that is not exactly in
            // distanceArray gives -1, and indexing RequestDistanceIndexArray with -1 throws.
            var distIndex = Array.FindIndex(AppShared.distanceArray, x => x == Convert.ToDecimal(clientDistance));
            if (!Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
            {
                // Offline, the lookup is replaced by the slot after AppShared.distance. That index
                // must lie inside RequestDistanceIndexArray.
                distIndex = AppShared.distance + 1;
            }

            var dist = AppSettings.RequestDistanceIndexArray[distIndex].ToString();
            var result = await continueButton;
            // Cancel leaves everything as it was, including the hidden button set by
            // ClockIn_Clicked, so the worker cannot retry from this page.
            if (result == true)
            {
                popupReasonView.IsVisible = false;

                if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    var latitude = Options_Screen.Latitude;
                    var longitude = Options_Screen.Longitude;

                    // The distance change request is filed first, then the clock-in location tied
                    // to the same appointment.
                    await Services.RequestChanges.XAMARIN_ChangeRequestStatus(dist,
                                                                              Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                                                                              "Distance",
                                                                              Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                    //this is for Location validation
                    await Services.RequestChanges.XAMARIN_ChangeRequest_ClockInLocation(latitude,
                                                                                        longitude,
                                                                                        Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                                                                                        Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                                                                                        Shift_Summaries.shiftDetails_List[indexValue].facilityName,
                                                                                        Shift_Summaries.shiftDetails_List[indexValue].facility_Id,
                                                                                        clientDistance);
                }
                else
                {
                    var latitude = Options_Screen.Latitude;
                    var longitude = Options_Screen.Longitude;

                    using (OfflineTable.OfflineRouteDistanceTable dtDistance = new OfflineTable.OfflineRouteDistanceTable()
                    {
                        ApptId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        CaregiverId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                        ClockInLatitude = latitude,
                        ClockInLongitude = longitude,
                        ClockOutLatitude = latitude,
                        ClockOutLongitude = longitude,
                        DrivingDistance = dist,
                        FacilityId = Shift_Summaries.shiftDetails_List[indexValue].facility_Id,
                        FacilityName = Shift_Summaries.shiftDetails_List[indexValue].facilityName,
                        IscheckedIn = 0,
                        IscheckedOut = 0,
                        IsSynced = false
                    })
                    {
                        await dbOffline.AddOfflineRouteDetails(dtDistance);

                    }

                    using (OfflineTable.OfflineRequestTable dtRequest = new OfflineTable.OfflineRequestTable()
                    {
                        ApptId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        CaregiverId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                        EstMiles = Convert.ToDecimal(clientDistance),
                        RequestMiles = Convert.ToDecimal(dist),
                        ReqType = "Distance",
                        IsSynced = false
                    })
                    {
                        await dbOffline.AddOfflineRequestDetails(dtRequest);

                    }


                }
                popupReasonAlertBox.IsVisible = false;
                btnClockIn.IsVisible = true;
                btnClockIn.Text = AppResources.shift_detail_ready_drive;
                // The same text goes to the label and to the shared page title, so other screens
                // that read AppShared.clockIn_pageTitle show it too.
                lblMilesDistance.Text = AppShared.clockIn_pageTitle = "Click “Ready to Drive” when you are ready to go to client's location.";
                // Cleared so the next tap takes the within-range path rather than asking for a
                // reason again.
                Options_Screen.isDistanceAllowedMore = false;

            }
        }

        /// <summary>
        /// The flow depends on shared Options_Screen state. isStartLocation chooses the GPS-based
        /// path. Otherwise only the mark-done call is made, with "yes" when
        /// AppShared.isDistanceAllowedMore is set.
        /// </summary>
        private async void ClockIn_Clicked(object sender, EventArgs e)
        {
            if (Options_Screen.isStartLocation)
            {
                // A care coordinator never clocks in through this button; it is just hidden.
                if (!Options_Screen.isCareCoordinator)
                {
                    bool check = true;
                    if (check)
                    {
                        // Starts from the last position held in Options_Screen. It is refreshed
                        // from the device only when offline, presumably because the online path
                        // has that position kept current elsewhere.
                        Position position = new Position(Options_Screen.Latitude, Options_Screen.Longitude);

                        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                        {
                            try
                            {
                                // Waits up to 10 seconds for a best-accuracy fix. On timeout, null
                                // or denial the catch swallows it and the stored position is kept.
                                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(10)));
                                position = new Position(location.Latitude, location.Longitude);

                                Options_Screen.Latitude = position.Latitude;
                                Options_Screen.Longitude = position.Longitude;

                                // The fresh fix is also written into the shift as the client
                                // location, so the distance computed below is taken from that same
                                // point.
                                if (!Options_Screen.isFacilityShift)
                                {
                                    Shift_Summaries.shiftDetails_List[indexValue].clockInLatitude = position.Latitude.ToString();
                                    Shift_Summaries.shiftDetails_List[indexValue].clockInLongitude = position.Longitude.ToString();
                                }
                                else
                                {
                                    Shift_Summaries.shiftDetails_List[indexValue].fac_ClientlocationLatitude = position.Latitude.ToString();
                                    Shift_Summaries.shiftDetails_List[indexValue].fac_ClientlocationLongitude = position.Longitude.ToString();
                                }
                            }
                            catch
                            {

                            }
                        }
                        // The reference point comes from the shift's stored strings. If parsing
                        // fails it stays at 0,0 and the distance is measured from there.
                        var distance_coop = new Xamarin.Essentials.Location();
                        try
                        {
                            if (Options_Screen.isFacilityShift)
                            {
                                distance_coop.Latitude = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].fac_ClientlocationLatitude);

                                distance_coop.Longitude = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].fac_ClientlocationLongitude);
                            }
                            else
                            {
                                distance_coop.Latitude = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].clockInLatitude);

                                distance_coop.Longitude = Convert.ToDouble(Shift_Summaries.shiftDetails_List[indexValue].clockInLongitude);
                            }

                        }
                        catch (Exception)
                        {

                        }


                        var cachedMap_coop = new CachedMap(
                                                    new Xamarin.Forms.Maps.Position(distance_coop.Latitude, distance_coop.Longitude),
                                                    new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude));
                        Xamarin.Forms.Maps.Position positionCoop = new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude);

                        // Straight-line distance between the two points. The miles value is passed
                        // to ShowReasonView only in a branch that is never chosen; kilometres are
                        // not used below.
                        double distanceMilesCOOP = cachedMap_coop.CalculateDistance(Xamarin.Forms.Maps.DistanceUnits.Miles);
                        double distanceKmsCOOP = cachedMap_coop.CalculateDistance(Xamarin.Forms.Maps.DistanceUnits.Kilometers);


                        Options_Screen.clockInCurrentLoc = positionCoop;

                        // Until the route distance has been recalculated elsewhere, the tap only
                        // shows the spinner and returns. The worker has to tap again after that
                        // finishes. The short delay disables the button briefly, which absorbs a
                        // double tap.
                        if (!Options_Screen.isApp_DistByOSRM_Recalculated)
                        {
                            btnClockIn.IsEnabled = false;
                            await Task.Delay(125);
                            actIndicator2.IsVisible = true;
                            btnClockIn.IsEnabled = true;
                            return;
                        }

                        else if (Options_Screen.isApp_DistByOSRM_Recalculated)
                        {
                            if (Options_Screen.isDistanceAllowedMore)
                            {
                                // isDistanceAllowedMore is always true inside this branch, so both
                                // arguments are googleMapMiles_clockInGPS and distanceMilesCOOP is
                                // never used.
                                await ShowReasonView(Options_Screen.isDistanceAllowedMore == true
                                                        ? Convert.ToDouble(Options_Screen.googleMapMiles_clockInGPS)
                                                        : Convert.ToDouble(distanceMilesCOOP), Convert.ToDouble(Options_Screen.googleMapMiles_clockInGPS));

                                // Hidden after the dialog, whatever the answer. ShowReasonView
                                // shows it again only when the worker accepts.
                                btnClockIn.IsVisible = false;
                                return;
                            }
                            else
                            {
                                actIndicator2.IsVisible = false;
                                btnClockIn.IsVisible = false;
                                // Within range, the location is posted with the driving distance
                                // from Options_Screen, and then the button changes to "Ready to
                                // Drive".
                                await Services.Webservice_MED.XAMARIN_MED_CALL_MYBS("out");
                                await Services.RequestChanges.XAMARIN_ChangeRequest_ClockInLocation(position.Latitude.ToString(),
                                                                                             position.Longitude.ToString(),
                                                                                             Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                                                                                             Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                                                                                             Shift_Summaries.shiftDetails_List[indexValue].facilityName,
                                                                                             Shift_Summaries.shiftDetails_List[indexValue].facility_Id,
                                                                                             Options_Screen.clientDrivingDistancByGooleMap);
                                // This is overwritten a few lines below, so only the final text is
                                // shown.
                                lblMilesDistance.Text = AppShared.clockIn_pageTitle;

                                Options_Screen.isDistanceAllowedMore = false;
                                Options_Screen.clockInGoogleMapDistance = Options_Screen.googleMapMiles_clockInGPS;

                                btnClockIn.IsVisible = true;
                                btnClockIn.Text = AppResources.shift_detail_ready_drive;
                                lblMilesDistance.Text = AppShared.clockIn_pageTitle = AppResources.clockin_text_validation1;
                            }

                        }


                    }
                }
                else
                {
                    btnClockIn.IsVisible = false;
                }



            }
            else if (AppShared.isDistanceAllowedMore)
            {
                await Services.Webservice_MED.XAMARIN_MED_CALL_MYBS("out");
                await Services.MarkAsDone.XAMARIN_MarkDone_ClockInDone("yes");
            }
            else
            {
                await Services.Webservice_MED.XAMARIN_MED_CALL_MYBS("out");
                await Services.MarkAsDone.XAMARIN_MarkDone_ClockInDone("");
            }
        }

        /// <summary>
        /// Shown when the worker is outside the range allowed for clock-in. Accepting marks
        /// clock-in as done with no GPS override. Declining restores the button and starts a phone
        /// call through ICallNumber.
        /// </summary>
        async Task ShowClockInDisableView(double distanceMiles, double distance)
        {
            var continueButton = DisplayAlert(AppResources.alert_alert,
                                              AppResources.alert_clockinValidation1 +
                                              "Please call your , not within the range to Clock-In",
                                            AppResources.alert_clockin_manager2,
                                            AppResources.alert_cancel);
            var result = await continueButton;

            if (result == true)
            {
                // The same exact-match rule applies as in ShowReasonView; a -1 index throws on the
                // next array access. dist is computed but not used afterwards.
                var distIndex = Array.FindIndex(AppShared.distanceArray, x => x == Convert.ToDecimal(distanceMiles));
                if (!Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // Offline uses an offset of 5 from AppShared.distance, not 1 as in
                    // ShowReasonView.
                    distIndex = AppShared.distance + 5;
                }

                var dist = AppSettings.RequestDistanceIndexArray[distIndex].ToString();

                await Task.Delay(500);
                await Services.Webservice_MED.XAMARIN_MED_CALL_MYBS("out");
                await Services.MarkAsDone.XAMARIN_MarkDone_ClockInDone("");

            }
            else
            {
                btnClockIn.IsVisible = true;
                Device.BeginInvokeOnMainThread(async () => await Xamarin.Forms.DependencyService.Get<ICallNumber>().Xamarin_Call(""));

            }
        }

        private void AlertClockInDisable_Clicked(object sender, EventArgs e)
        {
            popupClockInDisableAlertBox.IsVisible = false;

            popupReasonAlertBox.IsVisible = false;
            actIndicator2.IsVisible = false;

        }


        /// <summary>
        /// Tapping the row toggles the checkbox by hand. sender must be a StackLayout whose first
        /// child is the CheckBox. Setting IsChecked also raises ClockIn_Check_CheckedChanged, which
        /// repeats the same enable logic.
        /// </summary>
        private void CheckBoxBtn_Tapped2(object sender, EventArgs e)
        {
            try
            {
                CheckBox checkBoxAgree = (CheckBox)((StackLayout)sender).Children[0];

                // Untick always disables clock-in. A tick with screening required opens Covid_19
                // without ticking the box.
                if (checkBoxAgree.IsChecked == true)
                {
                    checkBoxAgree.IsChecked = false;
                    btnClockIn.IsEnabled = false;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm))
                    {
                        if (Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm.Contains("yes"))
                        {
                            if (Options_Screen.isFacilityShift)
                            {
                                Navigation.PushAsync(new Covid_19(fac_ShiftId, indexValue));
                            }
                            else
                            {
                                Navigation.PushAsync(new Covid_19(indexValue));
                            }
                        }
                        else
                        {
                            checkBoxAgree.IsChecked = true;
                            btnClockIn.IsEnabled = true;
                            btnClockIn.IsVisible = true;
                        }
                    }
                    else
                    {
                        checkBoxAgree.IsChecked = true;
                        btnClockIn.IsEnabled = true;
                        btnClockIn.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(
                    LocalDB.Settings.MobilePhone,
                    "Exception",
                    new Properties {
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "ClockIn" }
                    }
                );
            }
        }

        /// <summary>
        /// Location tracking is started every time the page shows, including on return from
        /// Covid_19. A finished screening then ticks the box and enables clock-in.
        /// </summary>
        protected override void OnAppearing()
        {
            DependencyService.Get<IMyLocation>().Start_ClockInLocation();
            if (Shift_Summaries.shiftDetails_List[indexValue].SymptomsCompleted)
            {
                btnClockIn.IsEnabled = true;
                clockIn_Check.IsChecked = true;
            }
        }

        protected override void OnDisappearing()
        {
            // Tracking is stopped only once Ready to Drive is flagged, so it keeps running while
            // the worker is on the Covid_19 page.
            if (Options_Screen.flagReadyToDrive.Equals(true))
            {
                DependencyService.Get<IMyLocation>().Stop_ClockInLocation();
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replaces the whole navigation stack with a new home page, so Back cannot return
                // here.
                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(
                    LocalDB.Settings.MobilePhone,
                    "Exception",
                    new Properties {
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "ClockIn" },
                        { "Line No", "960" }
                    }
                );
            }
        }

        /// <summary>
        /// Clock_In call here for Live mode
        /// </summary>
        /// <returns></returns>
        public async Task CallServiceCheckedIn()
        {
            // isCheckedIn is set only after the call returns, so a call that throws leaves the
            // flag clear and the next call sends it again. The flag lives on the shared list
            // entry, so other pages see it too.
            if (!Shift_Summaries.shiftDetails_List[indexValue].isCheckedIn)
            {
                await Services.CheckInService.XAMARIN_CheckIn_PatientCheckIn_CheckIn(
                    Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                    Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                    Constants.shiftCheckIn,
                    false
                );
                Shift_Summaries.shiftDetails_List[indexValue].isCheckedIn = true;
            }
        }

        /// <summary>
        /// Clock_In call here for Live and FAcility mode
        /// </summary>
        /// <param name="facID"></param>
        /// <returns></returns>
        public async Task CallServiceCheckedIn(string facID)
        {
            if (!Shift_Summaries.shiftDetails_List[indexValue].isCheckedIn)
            {
                // A facility check-in sends fac_AppointmentId with the facility shift id, unlike
                // the home-shift overload.
                await Services.CheckInService.XAMARIN_CheckIn_PatientCheckIn_CheckIn(
                    Shift_Summaries.shiftDetails_List[indexValue].fac_AppointmentId,
                    Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                    Constants.facilityShiftCheckIn,
                    true,
                    facID
                );
                Shift_Summaries.shiftDetails_List[indexValue].isCheckedIn = true;
            }
        }

        /// <summary>
        /// Clock-in Call here to Clockin 
        /// </summary>
        /// <param name="overGPS"></param>
        /// <returns></returns>
        public async Task CallServiceClockInDone(string overGPS)
        {
            await Services.MarkAsDone.XAMARIN_MarkDone_ClockInDone(overGPS);
        }

        /// <summary>
        /// Offline check-in records only the appointment id; caregiverUUID is not passed.
        /// </summary>
        private async Task CallCheckedInOffline()
        {
            await Services.CheckInService.XAMARIN_CheckIn_OfflinePatientCheckIn_CheckIn(
                Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                Constants.shiftCheckIn,
                false
            );
        }

        private async Task CallCheckedInOffline(string facilitShiftId)
        {
            await Services.CheckInService.XAMARIN_CheckIn_OfflinePatientCheckIn_CheckIn(
                 facilitShiftId,
                 Constants.facilityShiftCheckIn,
                 true
             );
        }

        private async Task CallTaskOffline()
        {
            // indexValue is passed so the offline loader can update this shift's entry in the
            // list.
            await Services.Webservice_MED.XAMARIN_MED_GetClinicalCarePlanMedication_By_CareClinetId_Offline(
                 Shift_Summaries.shiftDetails_List[indexValue].careClientId,
                 Options_Screen.isFacilityShift ? Shift_Summaries.shiftDetails_List[indexValue].fac_AppointmentId : Shift_Summaries.shiftDetails_List[indexValue].appointmentId ,
                 indexValue
             );
        }
    }
}
