/*
 * Shows the options page for one shift, picked by index from Shift_Summaries.shiftDetails_List, in
 * a regular or a facility variant chosen by the constructor used. Both variants store the index
 * and attach one tap recognizer to the details frame and another to the sync frame. OnAppearing
 * then reads the clock status, from the server or the local store, and greys out the actions that
 * need the network when offline. Sync downloads the shift's related data through a fixed order of
 * awaited calls and then saves an AppointmentInfo snapshot locally. The static fac_shiftId is
 * shared by every instance: empty means a regular shift and set means a facility shift, and
 * OnAppearing, sync and navigation all read it.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Linq;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts
{
    public partial class Options_Screen : ContentPage
    {
        /// <summary>
        /// Local store taken from DBConnection.DefaultManager in both parameterized constructors;
        /// sync writes the appointment snapshot through it and GetPastShiftInfo writes the
        /// past-shift row.
        /// </summary>
        DBConnection dbOffline;
        IMyLocation loc;
        /// <summary>
        /// Set only by the regular-shift constructor.
        /// </summary>
        Geocoder geo;
        /// <summary>
        /// One recognizer for the details frame; the regular constructor points it at
        /// ShiftDetailsE_Tapped and the facility constructor at Clients_DetailsShift, so the same
        /// tap opens different pages.
        /// </summary>
        readonly TapGestureRecognizer shiftDetailsE = new TapGestureRecognizer();
        /// <summary>
        /// Kept as a single instance so OnAppearing can remove and re-add the very object it
        /// attached earlier; a new instance each time would pile up recognizers on sync_frame.
        /// </summary>
        readonly TapGestureRecognizer syncDetailsShift = new TapGestureRecognizer();

        string authToken = "";

        ActivityIndicator activityIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        /// <summary>
        /// Created in both parameterized constructors and moved from 1 to 100 by OnCallSyncOffline.
        /// </summary>
        SfCircularProgressBar circularProgressBar;
        /// <summary>
        /// Loads only the XAML: no index, tap handlers, store or fac_shiftId are set, so this page
        /// keeps whatever static fac_shiftId the last parameterized page left.
        /// </summary>
        public Options_Screen()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Regular-shift page for the entry at index in Shift_Summaries.shiftDetails_List. The
        /// back-button title is set before InitializeComponent; any failure after that, including
        /// an index outside the list, is caught and only tracked, leaving the page partly set up.
        /// </summary>
        public Options_Screen(int index)
        {
            NavigationPage.SetBackButtonTitle(this, "Back");
            InitializeComponent();

            try
            {
                //Analytics track screen
                Analytics.Client.Screen(Settings.MobilePhone, "Options Screen", new Segment.Model.Properties()
                {
                    {"type","Caregiver App"},
                    {"ShiftType","Regular"}
                });

                syncDetailsShift.Tapped += OnCallSyncOffline;
                dbOffline = DBConnection.DefaultManager;
                geo = new Geocoder();
                // Clearing the static fac_shiftId marks the page as regular for OnAppearing, sync
                // and the stored AppointmentInfo; it also overwrites whatever an earlier facility
                // page set.
                isFacilityShift = false;
                fac_shiftId = "";
                // valueOfBgTask and indexValue both hold the same list index.
                valueOfBgTask = index;
                indexValue = index;
                shiftDetailsE.Tapped += ShiftDetailsE_Tapped;
                details_Frame.GestureRecognizers.Add(shiftDetailsE);
                // The whitespace check comes first so Contains is never called on null; a status
                // containing "DriveIn" switches the label to the stop-drive text.
                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].readyTodriveStatus))
                {
                    if (Shift_Summaries.shiftDetails_List[indexValue].readyTodriveStatus.Contains("DriveIn"))
                    {
                        drive_Label.Text = AppResources.optionscreen_stopdrive;
                    }
                }

                circularProgressBar = new SfCircularProgressBar();
                // The badge goes on the first toolbar item only when one exists; the count is
                // turned into text by concatenation with an empty string.
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount + "", Color.Red, Color.White);
                }

            }
            catch (Exception e)
            {
                //Analytics track event
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ",e.StackTrace},
                    {"Exception Message ",e.Message },
                    {"Exception Class ","Options_Screen"},
                    {"Line No","136" }
                });
            }
        }
        /// <summary>
        /// Facility-shift page: the same index lookup, plus the facility shift id stored in the
        /// static fac_shiftId. InitializeComponent runs inside the try here, so a failure while
        /// loading the XAML is also caught and tracked instead of thrown.
        /// </summary>
        public Options_Screen(string fac_shiftId, int index)
        {
            try
            {
                //Analytics track screen
                Analytics.Client.Screen(Settings.MobilePhone, "Options Screen", new Segment.Model.Properties()
                {
                    {"type","Caregiver App"},
                    {"ShiftType","Facility"}
                });

                circularProgressBar = new SfCircularProgressBar();
                InitializeComponent();

                // Facility shifts hide the client address view.
                ClientAddressView.IsVisible = false;

                valueOfBgTask = index;
                indexValue = index;
                syncDetailsShift.Tapped += OnCallSyncOffline;
                isFacilityShift = true;
                // Assigned through the type name because the field is static; OnAppearing, sync
                // and Clients_DetailsShift all read it.
                Options_Screen.fac_shiftId = fac_shiftId;
                // The details tap goes to Clients_DetailsShift, which picks a facility page for
                // this shift.
                shiftDetailsE.Tapped += Clients_DetailsShift;
                details_Frame.GestureRecognizers.Add(shiftDetailsE);

                NavigationPage.SetBackButtonTitle(this, "Back");
                dbOffline = DBConnection.DefaultManager;
                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].readyTodriveStatus))
                {
                    if (Shift_Summaries.shiftDetails_List[indexValue].readyTodriveStatus.Contains("DriveIn"))
                    {
                        drive_Label.Text = AppResources.optionscreen_stopdrive;
                    }
                }
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount + "", Color.Red, Color.White);
                }

            }
            catch (Exception e)
            {
                //Analytics track event
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ",e.StackTrace},
                    {"Exception Message ",e.Message },
                    {"Exception Class ","Options_Screen"},
                    {"Line No","239" }
                });
            }
        }

        /// <summary>
        /// Location tracking for clock-in starts on every appearance, whatever the network state or
        /// shift type.
        /// </summary>
        protected override void OnAppearing()
        {
            DependencyService.Get<IMyLocation>().Start_ClockInLocation();
            // An empty fac_shiftId means a regular shift and a non-empty one means a facility
            // shift. A regular shift asks the server for its clock status when online and reads
            // the stored check-in offline; a facility shift reads its stored check-in either way.
            if (string.IsNullOrWhiteSpace(fac_shiftId))
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    CheckClockStatus();
                    // The sync tap is attached only when online, removed first so that coming back
                    // to the page does not attach it twice. The offline branch removes it, so sync
                    // cannot start without a connection.
                    sync_frame.GestureRecognizers.Remove(syncDetailsShift);
                    sync_frame.GestureRecognizers.Add(syncDetailsShift);
                }
                else
                {
                    // Offline, the clock status is read from the stored check-in. Sync, directions
                    // and ready-to-drive are greyed out and have their taps removed, because each of
                    // these needs the network.
                    CheckClockStatusOffline();
                    sync_frame.BorderColor = Color.LightGray;
                    sync_Label.TextColor = Color.LightGray;
                    sync_Image.Source = "sync_disabled.png";
                    sync_frame.GestureRecognizers.Remove(syncDetailsShift);
                    direction_frame.GestureRecognizers.Remove(tap_direction);
                    direction_frame.IsEnabled = false;
                    drive_frame.GestureRecognizers.Remove(ClickReadyDrive);
                    drive_frame.IsEnabled = false;
                    direction_frame.BorderColor = Color.LightGray;
                    lbl_direction.TextColor = Color.LightGray;
                    imgReadyDrive.Source = "drive_disabled.png";
                    drive_frame.BorderColor = Color.LightGray;
                    drive_Label.TextColor = Color.LightGray;
                    img_direction.Source = "direction_disable.png";
                }
            }
            else
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Unlike the regular branch, no server status call is made even when online;
                    // the facility check-in is read from the local store in both branches.
                    CheckFacilityClockStatusOffline();
                    sync_frame.GestureRecognizers.Remove(syncDetailsShift);
                    sync_frame.GestureRecognizers.Add(syncDetailsShift);
                }
                else
                {
                    CheckFacilityClockStatusOffline();
                    sync_frame.BorderColor = Color.LightGray;
                    sync_Label.TextColor = Color.LightGray;
                    sync_Image.Source = "sync_disabled.png";
                    sync_frame.GestureRecognizers.Remove(syncDetailsShift);
                    direction_frame.GestureRecognizers.Remove(tap_direction);
                    direction_frame.IsEnabled = false;
                    drive_frame.GestureRecognizers.Remove(ClickReadyDrive);
                    drive_frame.IsEnabled = false;
                    direction_frame.BorderColor = Color.LightGray;
                    lbl_direction.TextColor = Color.LightGray;
                    imgReadyDrive.Source = "drive_disabled.png";
                    drive_frame.BorderColor = Color.LightGray;
                    drive_Label.TextColor = Color.LightGray;
                    img_direction.Source = "direction_disable.png";
                }
            }
        }

        /// <summary>
        /// Location tracking started in OnAppearing is stopped here only when flagReadyToDrive is
        /// true; otherwise it keeps running after the page is left.
        /// </summary>
        protected override void OnDisappearing()
        {
            Task.Yield();
            if (flagReadyToDrive.Equals(true))
            {
                DependencyService.Get<IMyLocation>().Stop_ClockInLocation();
            }
        }
        /// <summary>
        /// Attached only by the facility constructor. For a facility shift the adultDayCare flag of
        /// the selected entry picks ADCareAssessment or Facility_Clients, both given the facility
        /// shift id and index; otherwise HomeWellness gets just the index. PushAsync is not
        /// awaited, so only errors thrown before its first await reach the catch.
        /// </summary>
        private void Clients_DetailsShift(object sender, EventArgs e)
        {
            try
            {
                if (isFacilityShift)
                {
                    if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                    {
                        Navigation.PushAsync(new ADCareAssessment(fac_shiftId, indexValue));
                    }
                    else
                    {
                        Navigation.PushAsync(new Facility_Clients(fac_shiftId, indexValue));
                    }
                }
                else
                {
                    Navigation.PushAsync(new HomeWellness(indexValue));
                }
            }
            catch (Exception ex)
            {
                //Analytics track event 
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                     {"Exception ",ex.StackTrace},
                     {"Exception Message ",ex.Message },
                     {"Exception Class ","HomeCare_Form" },
                    {"Function",nameof(Clients_DetailsShift) }
                });
            }
        }

        /// <summary>
        /// Downloads everything the shift needs offline, then records the shift locally. The
        /// overlay covers the page during the run and is hidden both on success and in the catch,
        /// so a failed step does not leave the page blocked. An exception from any step stops the
        /// remaining steps, skips the local save and shows no alert.
        /// </summary>
        public async void OnCallSyncOffline(object sender, EventArgs args)
        {
            try
            {
                overlay.IsVisible = true;
                flagOfflineSync = true;

                ShowProgessBar();

                // The snapshot is built from the list entry before any download, with
                // FacilityShiftId taken from the static field, which is empty for a regular shift.
                // Five optional text fields become empty strings instead of null, and the
                // clock-in/out minute limit is turned into text.
                AppointmentInfo apt = new AppointmentInfo()
                {
                    LoginUUID = Shift_Summaries.shiftDetails_List[indexValue].loginUUID,
                    Uuid = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                    ClientLocation = Shift_Summaries.shiftDetails_List[indexValue].clientLocation,
                    Address = Shift_Summaries.shiftDetails_List[indexValue].address,
                    AgencyContactNo = Shift_Summaries.shiftDetails_List[indexValue].agencyContactNo,
                    ClientName = Shift_Summaries.shiftDetails_List[indexValue].clientName,
                    Latitude = Shift_Summaries.shiftDetails_List[indexValue].latitude,
                    Longitude = Shift_Summaries.shiftDetails_List[indexValue].longitude,
                    CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                    CaregiverName = Shift_Summaries.shiftDetails_List[indexValue].caregiverName,
                    CaregiverImageUrl = Shift_Summaries.shiftDetails_List[indexValue].caregiverImageUrl,
                    CareClientName = Shift_Summaries.shiftDetails_List[indexValue].careClientName,
                    StartTime = Shift_Summaries.shiftDetails_List[indexValue].startTime,
                    FromDate = Shift_Summaries.shiftDetails_List[indexValue].fromDate,
                    ToDate = Shift_Summaries.shiftDetails_List[indexValue].toDate,
                    AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                    Status = Shift_Summaries.shiftDetails_List[indexValue].status,
                    IsFacility = Shift_Summaries.shiftDetails_List[indexValue].isFacility,
                    EndTime = Shift_Summaries.shiftDetails_List[indexValue].endTime,
                    CancelBy = Shift_Summaries.shiftDetails_List[indexValue].cancelBy,
                    FacilityShiftId = fac_shiftId,
                    Notes = Shift_Summaries.shiftDetails_List[indexValue].notes,
                    ClockInOutMinuteLimit = Shift_Summaries.shiftDetails_List[indexValue].strCheckInOutMinutes + "",
                    DitanceInMiles = Shift_Summaries.shiftDetails_List[indexValue].readyToDriveDistance,
                    GeoFenceRadius = Shift_Summaries.shiftDetails_List[indexValue].geoFenceRadiusForClockIn,
                    IsVitalReceive = Shift_Summaries.shiftDetails_List[indexValue].isVitalReceive ?? string.Empty,
                    AppointmentType = Shift_Summaries.shiftDetails_List[indexValue].appointmentType ?? string.Empty,
                    IsTaskTimeRecord = Shift_Summaries.shiftDetails_List[indexValue].isTaskTimeRecord ?? string.Empty,
                    IsDiseaseScreening = Shift_Summaries.shiftDetails_List[indexValue].isDiseaseScreening ?? string.Empty,
                    IsDiseaseForm = Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm ?? string.Empty,
                    IsMiles = Shift_Summaries.shiftDetails_List[indexValue].isMiles,
                    AdultDayCare = Shift_Summaries.shiftDetails_List[indexValue].adultDayCare,
                    LastShiftTaskViewFlag = Shift_Summaries.shiftDetails_List[indexValue].lastShiftTaskViewFlag,
                    NowCompFlag = Shift_Summaries.shiftDetails_List[indexValue].nowCompFlag,
                    SfcFlag = Shift_Summaries.shiftDetails_List[indexValue].sfcFlag,
                    ClockInOutReasonView = Shift_Summaries.shiftDetails_List[indexValue].clockInOutReasonView,
                    AllowClockinOut = Shift_Summaries.shiftDetails_List[indexValue].allowClockinOut,
                    ShiftNotesmMandatoryFlag = Shift_Summaries.shiftDetails_List[indexValue].notesMandatoryFlag,
                    NotAbleToSignFlag = Shift_Summaries.shiftDetails_List[indexValue].notAbleToSignFlag
                };
                // Regular shifts run eleven awaited calls one after another: care plan, check-in,
                // address, yes/no care tasks, medication, observations, behaviors, activities,
                // medical contacts, emergency contacts, goals. Facility shifts run only the client
                // list and the absent reasons.
                if (!isFacilityShift)
                {
                    circularProgressBar.Progress = 1;
                    await GetCarePlan();
                    await SaveAptCheckIn();
                    await GetAddressAPI(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    await CallCareTaskYesNo();
                    await CallServiceMedication();

                    await GetClientObservations();
                    await GetClientBehaviors();
                    await Get_Client_Fac_Activities();

                    await GetMedicalContacts(Shift_Summaries.shiftDetails_List[indexValue].uuid, Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    await GetEmergencyContacts(Shift_Summaries.shiftDetails_List[indexValue].uuid, Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    await GetGoalsData();
                }
                else
                {
                    await Show_Clients();
                    await GetClientAbsentReasons(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                }

                // The progress bar jumps from 1 straight to 100 here; the success alert is
                // awaited, so the appointment is saved only after the user dismisses it.
                circularProgressBar.Progress = 100;
                await DisplayAlert(AppResources.alert_message, AppResources.alert_optionscreen_syncSuccess, AppResources.alert_ok);
                await dbOffline.AddNewAppointment(apt);

                overlay.IsVisible = false;

            }
            catch (Exception e)
            {
                //Analytics track event 
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {

                     {"Exception ",e.StackTrace},
                     {"Exception Message ",e.Message },
                     {"Exception Class ",nameof(Options_Screen) },
                     {"Function","OnCallSyncOffline" }
                });
                overlay.IsVisible = false;
            }
        }

        /// <summary>
        /// Fetches the care client's last completed facility shift and stores it locally. reqJSON
        /// keeps a serialized copy of the request only for the analytics events, and stays empty if
        /// a failure comes before it is set. A successful response is tracked twice: first with the
        /// status alone, then with the parsed message and the raw body.
        /// </summary>
        private async Task GetPastShiftInfo(string aptId, string uuid)
        {
            string reqJSON = "";
            try
            {
                using (HttpClient cl = new HttpClient())
                {
                    var jsonShiftDetails = new JObject();
                    jsonShiftDetails.Add("loginUUID", Settings.EmployeUUID);
                    jsonShiftDetails.Add("UUID", uuid);
                    // shiftType is always "facility", whatever the page's shift type.
                    jsonShiftDetails.Add("shiftType", "facility");
                    reqJSON = JsonConvert.SerializeObject(jsonShiftDetails);
                    HttpResponseMessage request = await cl.PostAsync(Constants.baseUrl + "/Shift/getCareClientLastCompletedShiftTask", new StringContent(jsonShiftDetails.ToString(), Encoding.UTF8, "application/json"));
                    // Analytics track event 
                    Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                {
                                    {"User Email ",Settings.Email},
                                    {"Response WS ","/Shift/getCareClientLastCompletedShiftTask"},
                                    {"Request Json ",reqJSON},
                                    {"Request Status ",request.StatusCode }
                                });

                    // A non-success status stores nothing and raises nothing; only the first
                    // tracking event records it.
                    if (request.IsSuccessStatusCode)
                    {
                        string result = await request.Content.ReadAsStringAsync();

                        JsonResponseClientPastShift responseObj = JsonConvert.DeserializeObject<JsonResponseClientPastShift>(result);
                        // Analytics track event 
                        Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                {
                                    {"User Email ",Settings.Email},
                                    {"Response WS ","/Shift/getCareClientLastCompletedShiftTask"},
                                    {"Request Json ",reqJSON},
                                    {"Request Status ",request.StatusCode },
                                    {"Response Message",responseObj.responseMessage},
                                    {"Response",result }
                                });
                        // Only the first entry of the list is stored; a non-null but empty list
                        // throws on list[0] and ends in the catch, so nothing is saved. The row is
                        // keyed by aptId, and FacilityShiftId receives the uuid argument.
                        if (responseObj.list != null)
                        {
                            Fac_ClientPastShiftDetailsTable pastShift = new Fac_ClientPastShiftDetailsTable()
                            {
                                AppointmentId = aptId,
                                StartAppointmentDate = responseObj.list[0].StartAppointmentDate,
                                CaregiverName = responseObj.list[0].CaregiverName,
                                ClockInTime = responseObj.list[0].ClockInTime,
                                ClockOutTime = responseObj.list[0].ClockOutTime,
                                EndAppointmentDate = responseObj.list[0].EndAppointmentDate,
                                TaskList = responseObj.list[0].TaskList,
                                FacilityShiftId = uuid
                            };
                            await dbOffline.AddFac_ClientPastShiftDetails(pastShift);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                //Analytics track event 
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"User Email ",Settings.Email},
                    {"Response WS ","/Shift/getCareClientLastCompletedShiftTask"},
                     {"Exception Message",e.Message},
                     {"Exception",e.StackTrace },
                     {"Req Json",reqJSON }
                });
            }
        }
    }
}
