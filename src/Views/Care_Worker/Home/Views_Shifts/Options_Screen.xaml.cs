using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Networking;
using Garsania.Resources;
using Garsania.Services;
using Garsania.Views.Care_Worker.Home.Views_Shifts.HomeCareTasks;
using Garsania.Views.Care_Worker.Home.Views_Shifts.HomeCareTasks.HomeCare_Form;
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
using Garsania.Views.Popup.AppointmentWidgets;
using System.Linq;
using Garsania.Views.Popup;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftDetails.Adult_Day_Care;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts
{
    public partial class Options_Screen : ContentPage
    {
        DBConnection dbOffline;
        IMyLocation loc;
        Geocoder geo;
        readonly TapGestureRecognizer shiftDetailsE = new TapGestureRecognizer();
        readonly TapGestureRecognizer syncDetailsShift = new TapGestureRecognizer();

        string authToken = "";

        ActivityIndicator activityIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        SfCircularProgressBar circularProgressBar;
        public Options_Screen()
        {
            InitializeComponent();
        }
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
                isFacilityShift = false;
                // fac_shiftId is static and shared by every Options_Screen. It must be reset to
                // empty here, or OnAppearing would take the facility branch left over from an
                // earlier facility screen.
                fac_shiftId = "";
                valueOfBgTask = index;
                indexValue = index;
                shiftDetailsE.Tapped += ShiftDetailsE_Tapped;
                details_Frame.GestureRecognizers.Add(shiftDetailsE);
                // The label switches to "stop drive" only when the stored ready-to-drive status
                // contains "DriveIn". A null or blank status keeps the label from the XAML.
                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].readyTodriveStatus))
                {
                    if (Shift_Summaries.shiftDetails_List[indexValue].readyTodriveStatus.Contains("DriveIn"))
                    {
                        drive_Label.Text = AppResources.optionscreen_stopdrive;
                    }
                }

                circularProgressBar = new SfCircularProgressBar();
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

                ClientAddressView.IsVisible = false;

                valueOfBgTask = index;
                indexValue = index;
                syncDetailsShift.Tapped += OnCallSyncOffline;
                isFacilityShift = true;
                // Writes the static field, not a local one. OnAppearing reads it to choose the
                // facility check-in and offline paths. It stays set until a regular-shift
                // constructor clears it.
                Options_Screen.fac_shiftId = fac_shiftId;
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

        protected override void OnAppearing()
        {
            DependencyService.Get<IMyLocation>().Start_ClockInLocation();
            // An empty fac_shiftId means a regular shift and a non-empty one means a facility
            // shift. Both branches do the same UI work and differ only in which check-in overload
            // runs.
            if (string.IsNullOrWhiteSpace(fac_shiftId))
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Not awaited, so the page shows at once while the check-in runs in the
                    // background. Failures are only logged inside the method.
                    CallServiceCheckedIn();
                    // The sync tap is attached only when online. The offline branch never attaches
                    // it, so sync cannot start without a connection.
                    sync_frame.GestureRecognizers.Add(syncDetailsShift);
                }
                else
                {
                    // Offline, the check-in is recorded locally. Sync, directions and
                    // ready-to-drive are greyed out and have their taps removed, because each of
                    // these needs the network.
                    CallCheckedInOffline();
                    sync_frame.BorderColor = Color.LightGray;
                    sync_Label.TextColor = Color.LightGray;
                    sync_Image.Source = "sync_disabled.png";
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
                    CallServiceCheckedIn(fac_shiftId);
                    sync_frame.GestureRecognizers.Add(syncDetailsShift);
                }
                else
                {
                    CallCheckedInOffline(fac_shiftId);
                    sync_frame.BorderColor = Color.LightGray;
                    sync_Label.TextColor = Color.LightGray;
                    sync_Image.Source = "sync_disabled.png";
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

        protected override void OnDisappearing()
        {
            Task.Yield();
            // Location tracking started in OnAppearing is stopped only when flagReadyToDrive is
            // true. Otherwise it keeps running after the page is left.
            if (flagReadyToDrive.Equals(true))
            {
                DependencyService.Get<IMyLocation>().Stop_ClockInLocation();
            }
        }
        /// <summary>
        /// Tap handler for the details frame on facility pages. Adult day care shifts open the
        /// assessment page and other facility shifts open the client list. A non-facility shift
        /// falls back to the home wellness page.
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
                     {"Exception Class ",nameof(HomeCare_Form) },
                    {"Function",nameof(Clients_DetailsShift) }
                });
            }
        }

        /// <summary>
        /// Regular-shift check-in. The server is called only if CheckLastShiftTime returns Continue
        /// for the shift's displayed start and end times. Any other result stores the
        /// clock-tampered alert locally with status 1 and posts nothing.
        /// </summary>
        public async Task CallServiceCheckedIn()
        {
            string reqJSON = "";
            string responseData = "";
            try
            {
                // LoginUUID is the employee, while UUID is taken from the shift's loginUUID field,
                // not from its uuid.
                CheckedInCommonCls chkInJson = new CheckedInCommonCls
                {
                    LoginUUID = Settings.EmployeUUID,
                    UUID = Shift_Summaries.shiftDetails_List[indexValue].loginUUID
                };
                UpdateTime.ClockInOutResult shiftClockInOutStatus = await NetworkService.CheckLastShiftTime(Shift_Summaries.shiftDetails_List[indexValue].clientShiftStartTimeToShow,Shift_Summaries.shiftDetails_List[indexValue].clientShiftEndTimeToShow);
                if (shiftClockInOutStatus == UpdateTime.ClockInOutResult.Continue)
                {
                    // Analytics track event 
                    Analytics.Client.Track(Settings.MobilePhone, nameof(CallServiceCheckedIn), new Segment.Model.Properties()
                                    {
                                        {"IsOffline","false"},
                                        {"ShiftType","regular"},
                                        {"WebService",Constants.CHECKEDINWEBSERVICE},
                                        {"LoginUUID",chkInJson.LoginUUID},
                                        {"UUID",chkInJson.UUID}
                                    });
                    //Resetting the bit to Make Visit Complete Screen INVISIBLE
                    Settings.isFacilityShift = false;
                    using (HttpClient client = new HttpClient())
                    {
                        reqJSON = JsonConvert.SerializeObject(chkInJson);
                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + "/Shift/checkedIn_Shift/", new StringContent(reqJSON, Encoding.UTF8, "application/json"));
                        // authToken is normalised from null to empty so the local update never
                        // receives a null token.
                        if (authToken == null)
                        {
                            authToken = "";
                        }
                        // Analytics track event 
                        Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                {
                                    {"User Email ",Settings.Email},
                                    {"Response WS ","checkedIn_Shift"},
                                    {"Request Json ",reqJSON},
                                    {"Request Status ",response.StatusCode }
                                });

                        // A non-success HTTP status leaves the local record untouched, with no
                        // retry or user message.
                        if (response.IsSuccessStatusCode)
                        {
                            string result = await response.Content.ReadAsStringAsync();

                            CheckedInCommonResponseJSON jsonRes = JsonConvert.DeserializeObject<CheckedInCommonResponseJSON>(result);
                            // Analytics track event 
                            Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                {
                                    {"User Email ",Settings.Email},
                                    {"Response WS ","checkedIn_Shift"},
                                    {"Request Json ",reqJSON},
                                    {"Request Status ",response.StatusCode },
                                    {"Response Message",jsonRes.responseMessage},
                                    {"Response",result }
                                });

                            // Only responseStatus 1 is persisted. Any other status is logged and
                            // then dropped.
                            if (jsonRes.responseStatus == 1)
                            {
                                responseData = jsonRes.responseMessage;

                                // The local date, formatted e.g. as "2024-03-07", is the key
                                // stored with the server response.
                                string currentdate = DateTime.Now.Date.ToString("yyyy-MM-dd");

                                await dbOffline.UpdateServerResponse(Shift_Summaries.shiftDetails_List[indexValue].uuid, jsonRes.responseMessage, Shift_Summaries.shiftDetails_List[indexValue].loginUUID, currentdate, authToken, jsonRes.responseStatus);

                                // isFacilityShift is always false on the regular-shift path, which
                                // OnAppearing takes only when fac_shiftId is empty.
                                if (isFacilityShift)
                                {
                                    await dbOffline.UpdateServerResponseFacilityShift(fac_shiftId, jsonRes.responseMessage, Shift_Summaries.shiftDetails_List[indexValue].loginUUID, currentdate, authToken, jsonRes.responseStatus);
                                }
                            }
                        }
                    }
                }
                else 
                {
                    // The tampered-clock path stores Settings.Auth_Token rather than authToken and
                    // hard-codes status 1, so it reads like a successful server reply.
                    await dbOffline.UpdateServerResponse(Shift_Summaries.shiftDetails_List[indexValue].uuid, AppResources.alert_ClockinClockoutSystemClockTampered, Shift_Summaries.shiftDetails_List[indexValue].loginUUID, DateTime.Now.ToString("yyyy-MM-dd"), Settings.Auth_Token, 1);
                }
            }
            catch (Exception e)
            {
                //Analytics track event 
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                     {"User Email ",Settings.Email},
                     {"Response WS ","checkedIn_Shift"},
                     {"Exception ",e.StackTrace},
                     {"Exception Message ",e.Message },
                     {"Exception Class ",nameof(Options_Screen) },
                     {"Function","CallServiceCheckedIn" },
                     {"Req Json",reqJSON },
                     {"Response", responseData}
                });

            }
        }
        /// <summary>
        /// Facility check-in. The facility shift id is sent as UUID, while the timing check still
        /// uses the Shift_Summaries entry at indexValue.
        /// </summary>
        public async Task CallServiceCheckedIn(string facID)
        {
            string reqJSON = "";
            string responseData = "";
            try
            {
                CheckedInCommonCls chkInJson = new CheckedInCommonCls
                {
                    LoginUUID = Settings.EmployeUUID,
                    UUID = facID
                };

                UpdateTime.ClockInOutResult shiftClockInOutStatus = await NetworkService.CheckLastShiftTime(Shift_Summaries.shiftDetails_List[indexValue].clientShiftStartTimeToShow,Shift_Summaries.shiftDetails_List[indexValue].clientShiftEndTimeToShow);
                if (shiftClockInOutStatus == UpdateTime.ClockInOutResult.Continue)
                {
                    // Analytics track event 
                    Analytics.Client.Track(Settings.MobilePhone, nameof(CallServiceCheckedIn), new Segment.Model.Properties()
                                    {
                                        {"IsOffline","false"},
                                        {"ShiftType","facility"},
                                        {"WebService",Constants.CHECKEDINWEBSERVICE},
                                        {"LoginUUID",chkInJson.LoginUUID},
                                    });

                    //Resetting the bit to Make Visit Complete Screen INVISIBLE
                    Settings.isFacilityShift = false;

                    using (HttpClient client = new HttpClient())
                    {
                        reqJSON = JsonConvert.SerializeObject(chkInJson);
                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + "/Shift/checkedIn_Shift/", new StringContent(reqJSON, Encoding.UTF8, "application/json"));
                        if (authToken == null)
                        {
                            authToken = "";
                        }
                        // Analytics track event 
                        Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                {
                                    {"User Email ",Settings.Email},
                                    {"Response WS ","checkedIn_Shift"},
                                    {"Request Json ",reqJSON},
                                    {"Request Status ",response.StatusCode }
                                });

                        if (response.IsSuccessStatusCode)
                        {
                            string result = await response.Content.ReadAsStringAsync();

                            CheckedInCommonResponseJSON jsonRes = JsonConvert.DeserializeObject<CheckedInCommonResponseJSON>(result);
                            // Analytics track event 
                            Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                {
                                    {"User Email ",Settings.Email},
                                    {"Response WS ","checkedIn_Shift"},
                                    {"Request Json ",reqJSON},
                                    {"Request Status ",response.StatusCode },
                                    {"Response Message",jsonRes.responseMessage},
                                    {"Response",result }
                                });


                            if (jsonRes.responseStatus == 1)
                            {
                                responseData = jsonRes.responseMessage;
                                string currentdate = DateTime.Now.Date.ToString("yyyy-MM-dd");

                                // This reads Appointment_UIDs_ClockInStatus and Shift_Summaries at
                                // the same index. Both lists must hold the same shift at
                                // indexValue, or the wrong row is updated.
                                await dbOffline.UpdateServerResponse(Appointment_UIDs_ClockInStatus.shiftDetails_List[indexValue].uuid, jsonRes.responseMessage, Appointment_UIDs_ClockInStatus.shiftDetails_List[indexValue].loginUUID, currentdate, authToken, jsonRes.responseStatus);
                                await dbOffline.UpdateServerResponseFacilityShift(Shift_Summaries.shiftDetails_List[indexValue].uuid, jsonRes.responseMessage, Appointment_UIDs_ClockInStatus.shiftDetails_List[indexValue].loginUUID, currentdate, authToken, jsonRes.responseStatus);
                            }
                        }
                    }
                }
                else 
                {
                    // As in the regular path, a non-Continue clock check writes the tampered-clock
                    // alert with status 1 to both the shift and the facility-shift rows.
                    await dbOffline.UpdateServerResponse(Appointment_UIDs_ClockInStatus.shiftDetails_List[indexValue].uuid, AppResources.alert_ClockinClockoutSystemClockTampered, Appointment_UIDs_ClockInStatus.shiftDetails_List[indexValue].loginUUID,DateTime.Now.ToString("yyyy-MM-dd"), Settings.Auth_Token, 1);
                    await dbOffline.UpdateServerResponseFacilityShift(Shift_Summaries.shiftDetails_List[indexValue].uuid, AppResources.alert_ClockinClockoutSystemClockTampered, Appointment_UIDs_ClockInStatus.shiftDetails_List[indexValue].loginUUID,DateTime.Now.ToString("yyyy-MM-dd"), Settings.Auth_Token, 1);
                }
            }
            catch (Exception ex)
            {
                //Analytics track event 
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                     {"User Email ",Settings.Email},
                     {"Response WS ","checkedIn_Shift"},
                     {"Exception ",ex.StackTrace},
                     {"Exception Message ",ex.Message },
                     {"Exception Class ",nameof(Options_Screen) },
                     {"Function","CallServiceCheckedIn(string facID)" },
                     {"Req Json",reqJSON},
                     {"Response", responseData }
                });
            }
        }

        /// <summary>
        /// async void event handler: the caller cannot await it, and exceptions surface only
        /// through the catch below. The overlay blocks further taps until the handler ends.
        /// </summary>
        public async void OnCallSyncOffline(object sender, EventArgs args)
        {
            try
            {
                overlay.IsVisible = true;
                flagOfflineSync = true;

                ShowProgessBar();

                // The appointment snapshot is taken before any fetch. Nullable string flags become
                // empty strings, and the check-in minute limit is stored as a string.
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
                // Regular shifts fetch each data set one after another. Facility shifts only fetch
                // the client list and absence reasons.
                if (!isFacilityShift)
                {
                    // Progress jumps from 1 straight to 100; nothing in between updates it.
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
                    await GetClientsList();
                    await GetClientAbsentReasons(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                }

                circularProgressBar.Progress = 100;
                // The appointment row is saved only after every fetch has returned and the user
                // has dismissed the success alert. An exception before this point leaves no
                // appointment row stored.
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
                // Hides the overlay on failure so the page stays usable. No message is shown to
                // the user.
                overlay.IsVisible = false;
            }
        }

        /// <summary>
        /// Stores the facility shift, its clients, each client's last completed shift and personal
        /// goals offline. Nothing happens when sfcFlag is true.
        /// </summary>
        private async Task GetClientsList()
        {
            try
            {
                clientModel _rest = new clientModel();
                Fac_ShiftModel _rest1 = new Fac_ShiftModel();

                // Only non-SFC shifts back up the caregiver and fetch client data.
                if (Shift_Summaries.shiftDetails_List[indexValue].sfcFlag == false)
                {
                    // Backup evv uuid
                    await dbOffline.UpdateDBAppCaregiver(Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID, Settings.EmployeUUID, Settings.Auth_Token, "");

                    _rest = new clientModel();
                    _rest1 = new Fac_ShiftModel();

                    //Analytics track event 
                    Analytics.Client.Track(Settings.MobilePhone, "Options_Screen", new Segment.Model.Properties()
                    {
                        {"webServiceName","ShiftFacRest"},
                        {"employeUUID",Settings.EmployeUUID},
                        {"environment",Settings.Environment},
                        {"Fac_shiftUUID",fac_shiftId}
                    });
                    //Analytics track event 
                    Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                {
                                    {"User Email ",Settings.Email},
                                    {"Response WS ","ShiftFacRest"},
                                    {"Status ",_rest1.responseMessage }
                                });
                    // Null data or a responseStatus other than 1 stores nothing and gives no
                    // error.
                    if (_rest1.data != null)
                    {
                        if (_rest1.responseStatus == 1)
                        {
                            //status = 1, client fetch success.
                            if (_rest1.data.facility_ShiftDetailsList.Count >= 0)
                            {
                                // The shift row uses the facility shift id as its uuid. Addresses,
                                // coordinates and caregiver details come from the local shift
                                // summary; dates, status and office number come from the server.
                                Fac_ShiftDBModel fac_ShiftDBObj = new Fac_ShiftDBModel()
                                {
                                    loginUUID = _rest1.data.loginUUID,
                                    facilityCompanyId = _rest1.data.facilityCompanyId,
                                    uuid = fac_shiftId,
                                    caregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                                    agencyContactNo = Shift_Summaries.shiftDetails_List[indexValue].agencyContactNo,
                                    caregiverName = Shift_Summaries.shiftDetails_List[indexValue].caregiverName,
                                    caregiverImageUrl = Shift_Summaries.shiftDetails_List[indexValue].caregiverImageUrl,
                                    facilityAddress = Shift_Summaries.shiftDetails_List[indexValue].address,
                                    facilityOfficeNumber = _rest1.data.facilityOfficeNumber,
                                    facilityLatitude = Shift_Summaries.shiftDetails_List[indexValue].latitude,
                                    facilityLongitude = Shift_Summaries.shiftDetails_List[indexValue].longitude,
                                    facilityStartTime = Shift_Summaries.shiftDetails_List[indexValue].startTime,
                                    facilityFromDate = _rest1.data.facilityFromDate,
                                    facilityToDate = _rest1.data.facilityToDate,
                                    facilityStatus = _rest1.data.facilityStatus,
                                    facilityEndTime = _rest1.data.facilityEndTime,
                                    facilityCancelBy = _rest1.data.facilityCancelBy,
                                    ServerReceivedTimeZoneOffset = _rest1.log_UTC_UDT.receivedTimeZoneOffset,
                                    ServerReceivedDateTime = _rest1.log_UTC_UDT.receivedDateTime
                                };


                                foreach (var fac in _rest1.data.facility_ShiftDetailsList)
                                {
                                    // Each client row links to the shift through ShiftUUID. A
                                    // missing checkInOutData, or any blank field in it, is stored
                                    // as an empty string, never null.
                                    Fac_Task_ClientDetailsTable fac_task_ClientDetailsTable = new Fac_Task_ClientDetailsTable()
                                    {
                                        LoginUUID = _rest1.data.loginUUID,
                                        FacilityCompanyId = _rest1.data.facilityCompanyId,
                                        ShiftUUID = fac_ShiftDBObj.uuid,
                                        UUID = fac.clientUUID,
                                        BehaviourList = fac.behaviourList,
                                        CaregiverName = fac.careViewName,
                                        ClientName = fac.clientName,
                                        ClockInTime = fac.clockInTime,
                                        ClockOutTime = fac.clockOutTime,
                                        FromDate = _rest1.data.facilityFromDate,
                                        ToDate = _rest1.data.facilityToDate,
                                        NotesMandatoryFlag = fac.notesMandatoryFlag,
                                        ShiftStatus = fac.shift_Status,
                                        TaskList = fac.taskList,

                                        ADCTaskResponseJsontype = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.adcTaskReportResponseJson) ? "" : fac.checkInOutData.adcTaskReportResponseJson),
                                        ADCTaskResponseJson = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.adcTaskReportResponseJson) ? "" : fac.checkInOutData.adcTaskReportResponseJson),
                                        ADCTaskHistResponseJson = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.adcTaskHistResponseJson) ? "" : fac.checkInOutData.adcTaskHistResponseJson),
                                        ADCEDTpressureReportResponseJson = fac.checkInOutData == null ? "" : (fac.checkInOutData.edtPressureReportList != null ? JsonConvert.SerializeObject(fac.checkInOutData.edtPressureReportList) : ""),
                                        ADCEDTTemperatureReportResponseJson = fac.checkInOutData == null ? "" : (fac.checkInOutData.edtBPMReportList != null ? JsonConvert.SerializeObject(fac.checkInOutData.edtBPMReportList) : ""),
                                        ADCEDTbpmReportResponseJson = fac.checkInOutData == null ? "" : (fac.checkInOutData.edtTemperatureReportList != null ? JsonConvert.SerializeObject(fac.checkInOutData.edtTemperatureReportList) : ""),
                                        ADCEDTpressureHistResponseJson = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.edtPressureReportHistList) ? "" : fac.checkInOutData.edtPressureReportHistList),
                                        ADCEDTTemperatureHistResponseJson = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.edtTemperatureReportHistList) ? "" : fac.checkInOutData.edtTemperatureReportHistList),
                                        ADCEDTbpmHistResponseJson = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.edtBPMReportHistList) ? "" : fac.checkInOutData.edtBPMReportHistList),
                                        ADCEDTEncounterPickLstResponseJson = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.edt_encounter_pick_lst) ? "" : fac.checkInOutData.edt_encounter_pick_lst),
                                        isOnHoldClient = '0',

                                        ADCTaskReportVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.adcTaskReportVersion) ? "" : fac.checkInOutData.adcTaskReportVersion),
                                        ADCTaskReportHistVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.adcTaskReportHistVersion) ? "" : fac.checkInOutData.adcTaskReportHistVersion),

                                        ADCEDTpressureReportVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.edtPressureReportVersion) ? "" : fac.checkInOutData.edtPressureReportVersion),
                                        ADCEDTTemperatureReportVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.edtTemperatureReportVersion) ? "" : fac.checkInOutData.edtTemperatureReportVersion),
                                        ADCEDTbpmReportVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.edtBPMReportVersion) ? "" : fac.checkInOutData.edtBPMReportVersion),
                                        ADCEDTpressureHistVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.edtPressureReportHistVersion) ? "" : fac.checkInOutData.edtPressureReportHistVersion),
                                        ADCEDTTemperatureHistVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.edtTemperatureReportHistVersion) ? "" : fac.checkInOutData.edtTemperatureReportHistVersion),
                                        ADCEDTbpmHistVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.edtBPMReportHistVersion) ? "" : fac.checkInOutData.edtBPMReportHistVersion),
                                        ADCEDTEncounterPickLstVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.edt_encounter_pick_lst_version) ? "" : fac.checkInOutData.edt_encounter_pick_lst_version),

                                        ADCTreatmentMasterData = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.treatmentMasterData) ? "" : fac.checkInOutData.treatmentMasterData),
                                        ADCDiagnosisMasterData = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.diagnosisMasterData) ? "" : fac.checkInOutData.diagnosisMasterData),
                                        ADCMedHistMasterData = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.medicalHistMasterData) ? "" : fac.checkInOutData.medicalHistMasterData),
                                        ADCSugarFactorMaster = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.sugarFactorMasterData) ? "" : fac.checkInOutData.sugarFactorMasterData),

                                        ADCTreatmentMasterDataVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.treatmentMasterDataVersion) ? "" : fac.checkInOutData.treatmentMasterDataVersion),
                                        ADCDiagnosisMasterDataVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.diagnosisMasterDataVersion) ? "" : fac.checkInOutData.diagnosisMasterDataVersion),
                                        ADCMedHistMasterDataVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.medicalHistMasterDataVersion) ? "" : fac.checkInOutData.medicalHistMasterDataVersion),
                                        ADCSugarFactorMasterDataVersion = fac.checkInOutData == null ? "" : (string.IsNullOrWhiteSpace(fac.checkInOutData.sugarFactorMasterDataVersion) ? "" : fac.checkInOutData.sugarFactorMasterDataVersion),

                                        adc_housing_code = fac.checkInOutData == null || string.IsNullOrWhiteSpace(fac.checkInOutData.adc_housing_code) ? "" : fac.checkInOutData.adc_housing_code,
                                        adc_owing_code = fac.checkInOutData == null || string.IsNullOrWhiteSpace(fac.checkInOutData.adc_owing_code) ? "" : fac.checkInOutData.adc_owing_code,

                                        homeCareTaskHistWeekCount = fac.checkInOutData == null || string.IsNullOrWhiteSpace(fac.checkInOutData.homeCareTaskHistWeekCount) ? "" : fac.checkInOutData.homeCareTaskHistWeekCount,
                                        homeCareTaskHistWeekCountVersion = fac.checkInOutData == null || string.IsNullOrWhiteSpace(fac.checkInOutData.homeCareTaskHistWeekCountVersion) ? "" : fac.checkInOutData.homeCareTaskHistWeekCountVersion,

                                        IsClientMenstruation = fac.checkInOutData == null || string.IsNullOrWhiteSpace(fac.checkInOutData.IsClientMenstruation) ? "" : fac.checkInOutData.IsClientMenstruation,

                                    };

                                    fac_ShiftDBObj.Fac_task_ClientDetail.Add(fac_task_ClientDetailsTable);
                                }
                                // Past-shift details are fetched only after the shift and its
                                // clients have been saved, one client at a time.
                                if (fac_ShiftDBObj != null)
                                {
                                    var r = await dbOffline.AddFacilityData(fac_ShiftDBObj);
                                    foreach (var fac in _rest1.data.facility_ShiftDetailsList)
                                    {
                                        await GetPastShiftInfo(fac.appointmentUUID, fac.clientUUID);
                                    }
                                }
                                // ToList iterates a copy, so the server list is not enumerated
                                // directly while the awaits run.
                                foreach (var fac in _rest1.data.facility_ShiftDetailsList.ToList())
                                {
                                    RestServicePersServGoals _restGoals = new RestServicePersServGoals(_rest1.data.loginUUID, fac.clientUUID, Settings.Environment, Settings.Auth_Token);
                                    // Analytics track event 
                                    Analytics.Client.Track(Settings.MobilePhone, "Options_Screen", new Segment.Model.Properties()
                                    {
                                        {"loginUUID",_rest1.data.loginUUID},
                                        {"employeUUID",Settings.EmployeUUID},
                                        {"clientUUID",fac.clientUUID},
                                        {"environment",Settings.Environment}
                                    });
                                    //Analytics track event 
                                    Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                                {
                                                    {"User Email ",Settings.Email},
                                                    {"Response WS ","PersonalGoals"},
                                                    {"Count",_restGoals.goalsLists.Count },
                                                });

                                    // Clients with no goals write nothing, and any goals already
                                    // stored for them are left as they are.
                                    if (_restGoals.goalsLists.Count > 0)
                                    {
                                        foreach (var temp in _restGoals.goalsLists.ToList())
                                        {
                                            DBPersServGoals persServGoals = new DBPersServGoals
                                            {
                                                UUID = temp.UUID,
                                                LoginUUID = _rest1.data.loginUUID,
                                                FacilityCompanyId = _rest1.data.facilityCompanyId,
                                                ClientUUID = fac.clientUUID,
                                                ServicePriorityName = temp.ServicePriorityName,
                                                ServicePriorityId = temp.ServicePriorityId,
                                                Amount = temp.Amount,
                                                AmountGiven = temp.AmountGiven,
                                                Assist = temp.Assist,
                                                CarrierType = temp.CarrierType,
                                                FirstCall = temp.FirstCall,
                                                SecondCall = temp.SecondCall,
                                                ThirdCall = temp.ThirdCall,
                                                Feedback = temp.Feedback,
                                                DateServiceProvidedString = temp.DateServiceProvidedString,
                                                ServiceStartTimeString = temp.ServiceStartTimeString,
                                                ServiceEndTimeString = temp.ServiceEndTimeString,
                                                CreatedDateString = temp.CreatedDateString,
                                                ModifiedDateString = temp.ModifiedDateString,

                                                IsAssisted = temp.IsAssisted,
                                                Status = temp.Status,

                                                IntValue1 = temp.intValue1,
                                                IntValue2 = temp.IntValue2,
                                                IntValue3 = temp.IntValue3,
                                                LastRefreshTime = DateTime.Now,

                                                ADCTaskGoalActivity = temp.ADCTaskGoalActivity,


                                            };
                                            // Goals are written one at a time, each stamped with
                                            // the local refresh time.
                                            await dbOffline.UpdatePersonalService(persServGoals);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                //Analytics track event 
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                     {"Exception ",e.StackTrace},
                     {"Exception Message ",e.Message },
                     {"Exception Class ",nameof(Options_Screen)},
                     {"Function","GetClientsList" },
                });
                // Errors end the whole client sync silently. Clients already written stay stored.
                System.Diagnostics.Debug.WriteLine(e.StackTrace);
            }
        }
        /// <summary>
        /// Fetches the last completed shift for one facility client and stores only the first entry
        /// returned. An empty list throws on list[0]; the catch handles it and nothing is stored.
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
                    jsonShiftDetails.Add("shiftType", "facility");
                    reqJSON = JsonConvert.SerializeObject(jsonShiftDetails);
                    // The shift type is fixed to "facility", since this is called only from the
                    // facility client sync.
                    HttpResponseMessage request = await cl.PostAsync(Constants.baseUrl + "/Shift/getCareClientLastCompletedShiftTask", new StringContent(jsonShiftDetails.ToString(), Encoding.UTF8, "application/json"));
                    // Analytics track event 
                    Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                {
                                    {"User Email ",Settings.Email},
                                    {"Response WS ","/Shift/getCareClientLastCompletedShiftTask"},
                                    {"Request Json ",reqJSON},
                                    {"Request Status ",request.StatusCode }
                                });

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
                        // A null list stores nothing. aptId becomes the row's AppointmentId and
                        // the client uuid becomes its FacilityShiftId.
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
