/*
 * Shows a splash screen for three seconds after it appears, then checks whether a newer app
 * version exists and offers to open the store, and finally replaces the application's main page
 * based on stored settings. The route depends on Settings.MobilePhone and Settings.PasscodeType:
 * with no stored phone the app goes to mobile login, otherwise to one of the passcode setup or
 * unlock pages. When a phone is stored, the device token is also re-registered in the background.
 * Client users do this through the agency lookup, which also refreshes the shared agency lists,
 * the selected client index and the profile names; other users post to the caregiver endpoint.
 * Errors in each stage are caught and mostly reported to Segment analytics rather than rethrown.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Views.Care_Cruiser.Home;
using Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle;
using Garsania.Views.LockScreen;
using Garsania.Views.Login;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.LatestVersion;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views
{
    public partial class SplashPage : ContentPage
    {
        /// <summary>
        /// Hides the navigation bar in case the splash is hosted inside a NavigationPage. If this
        /// fails, the event is tracked under the stored mobile phone when Settings.EmployeUUID is
        /// set, and under a fixed anonymous id otherwise.
        /// </summary>
        public SplashPage()
        {
            InitializeComponent();
            try
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrWhiteSpace(Settings.EmployeUUID))
                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception",
                        new Segment.Model.Properties()
                        {
                            {"Exception", ex.StackTrace},
                            {"Exception Message", ex.Message},
                            {"Exception Class", "SplashPage"},
                            {"Function", "SplashPage"}
                        });
                else
                    Segment.Analytics.Client.Track("careworker-randomUser", "Exception",
                        new Segment.Model.Properties()
                        {
                            {"Exception", ex.StackTrace},
                            {"Exception Message", ex.Message},
                            {"Exception Class", "SplashPage"},
                            {"Function", "SplashPage"}
                        });
            }
        }

        /// <summary>
        /// This is async void, so the framework does not wait for it. Errors caught here are
        /// tracked only when a phone number is stored; with no phone they are swallowed silently.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // The 3000 ms delay keeps the splash visible before routing. MoveToNextPage is
                // also async void and is not awaited, so its exceptions are handled by its own
                // catch blocks, not by the one here.
                await Task.Delay(3000);
                MoveToNextPage();
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrWhiteSpace(Settings.MobilePhone))
                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception",
                        new Segment.Model.Properties()
                        {
                            {"Exception", ex.StackTrace},
                            {"Exception Message", ex.Message},
                            {"Exception Class", "SplashPage"},
                            {"Function", "OnAppearing"}
                        });
            }
        }

        private async void MoveToNextPage()
        {
            // The version check has its own try block, so a failure to read versions or reach the
            // store does not stop the routing in the second block.
            try
            {
                if (Device.RuntimePlatform == "Android")
                {
                    // On Android, the prompt appears when GetVersionNumber returns a smaller value
                    // than GetVersion; both come from the platform's IAndroidVersion service.
                    var version = DependencyService.Get<IAndroidVersion>().GetVersion();
                    if (DependencyService.Get<IAndroidVersion>().GetVersionNumber() < version)
                        if (await DisplayAlert(AppResources.alert_alert,
                                AppResources.alert_newversion, AppResources.update,
                                AppResources.btn_Cancel))
                        {
                            // This runs only when the user taps the update button. After the store
                            // opens, or after Cancel, the method still continues to routing, so
                            // updating is never forced.
                            await CrossLatestVersion.Current.OpenAppInStore();
                            if (!string.IsNullOrWhiteSpace(Settings.MobilePhone))
                                Segment.Analytics.Client.Track(Settings.MobilePhone, "Update App",
                                    new Segment.Model.Properties()
                                    {
                                        {"Exception Class", "SplashPage"},
                                        {"Function", "MoveToNextPage/CheckVersion"}
                                    });
                        }
                }
                else
                {
                    // Other platforms ask the LatestVersion plugin whether the installed build is
                    // the latest in the store. The rest mirrors the Android branch, with an extra
                    // IsLatest flag in the analytics event.
                    if (!await CrossLatestVersion.Current.IsUsingLatestVersion())
                        if (await DisplayAlert(AppResources.alert_alert,
                                AppResources.alert_newversion, AppResources.update,
                                AppResources.btn_Cancel))
                        {
                            await CrossLatestVersion.Current.OpenAppInStore();
                            if (!string.IsNullOrWhiteSpace(Settings.MobilePhone))
                                Segment.Analytics.Client.Track(Settings.MobilePhone, "Update App",
                                    new Segment.Model.Properties()
                                    {
                                        {"Exception Class", "SplashPage"},
                                        {"Function", "MoveToNextPage/CheckVersion"},
                                        {"IsLatest", false}
                                    });
                        }
                }
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrWhiteSpace(Settings.MobilePhone))
                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception",
                        new Segment.Model.Properties()
                        {
                            {"Exception", ex.StackTrace},
                            {"Exception Message", ex.Message},
                            {"Exception Class", "SplashPage"},
                            {"Function", "MoveToNextPage/CheckVersion"}
                        });
            }

            try
            {
                // With no stored mobile phone, the app goes to Mobile_Login. That page is set
                // directly as MainPage, without a NavigationPage wrapper.
                if (!string.IsNullOrWhiteSpace(Settings.MobilePhone))
                {
                    // This call is not awaited: device registration runs in the background while
                    // the page is switched, and its exceptions stay inside UpdateDeviceId's own
                    // catch.
                    UpdateDeviceId();

                    // PasscodeType selects the lock method. Empty sends the user to the
                    // PasscodeType page, OwnPasscode goes to credential setup or PIN entry, and
                    // DevicePasscode goes to TouchPasscode. The comparisons are case-sensitive,
                    // and any other value matches no branch, so the splash page stays as MainPage.
                    if (string.IsNullOrWhiteSpace(Settings.PasscodeType))
                    {
                        // The PasscodeType and TouchPasscode routes get a dark bar colour with
                        // white tint and white text; the OwnPasscode pages use the NavigationPage
                        // defaults.
                        Application.Current.MainPage = new NavigationPage(new PasscodeType())
                        {
                            BarBackgroundColor = Color.FromHex("#393f4d"),
                            Tint = Color.White,
                            BarTextColor = Color.White
                        };
                        NavigationPage.SetHasNavigationBar(this, false);
                    }
                    else if (Settings.PasscodeType.Equals("OwnPasscode"))
                    {
                        // With no lock password saved, UserCredentials is shown; otherwise
                        // PinAuthPage asks for the PIN. Both pages receive the mode string "new".
                        if (string.IsNullOrWhiteSpace(Settings.LockPassword))
                        {
                            Application.Current.MainPage = new NavigationPage(new UserCredentials("new"));
                            NavigationPage.SetHasNavigationBar(this, false);
                        }
                        else
                        {
                            Application.Current.MainPage = new NavigationPage(new PinAuthPage("new"));
                            NavigationPage.SetHasNavigationBar(this, false);
                        }
                    }
                    else if (Settings.PasscodeType.Equals("DevicePasscode"))
                    {
                        Application.Current.MainPage = new NavigationPage(new TouchPasscode())
                        {
                            BarBackgroundColor = Color.FromHex("#393f4d"),
                            Tint = Color.White,
                            BarTextColor = Color.White
                        };
                        NavigationPage.SetHasNavigationBar(this, false);
                    }
                }
                else
                {
                    Application.Current.MainPage = new Mobile_Login();
                    NavigationPage.SetHasNavigationBar(this, false);
                }
            }
            catch (Exception ex)
            {
                // When no phone is stored, this falls back to the fixed "Splash" id, so routing
                // failures are still reported.
                if (!string.IsNullOrWhiteSpace(Settings.MobilePhone))
                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception",
                        new Segment.Model.Properties()
                        {
                            {"Exception ", ex.StackTrace},
                            {"Exception Message ", ex.Message},
                            {"Exception Class ", "SplashPage"},
                            {"Function", "MoveToNextPage"}
                        });
                else
                    Segment.Analytics.Client.Track("Splash", "Exception",
                        new Segment.Model.Properties()
                        {
                            {"Exception ", ex.StackTrace},
                            {"Exception Message ", ex.Message},
                            {"Exception Class ", "SplashPage"},
                            {"Function", "MoveToNextPage"}
                        });
            }
        }

        /// <summary>
        /// Re-registers the stored device token for the current user type. Care Cruiser and Client
        /// are both normalised to Client and handled by the agency lookup, which also sends the
        /// token. Any other non-empty type is rewritten to Caregiver and posted to the
        /// updateDeviceId endpoint, and an empty UserType does nothing. The caller discards the
        /// Task, so failures show up only as the Segment event.
        /// </summary>
        async Task UpdateDeviceId()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(Settings.UserType))
                {
                    if (Settings.UserType.Equals("Care Cruiser") || Settings.UserType.Equals("Client"))
                    {
                        Settings.UserType = "Client";
                        // The agency call is started but not awaited, so this method returns at
                        // once; that call catches its own exceptions.
                        var res = CallGetClients_ConnectedAgencies();
                        return;
                    }

                    var HttpClientHandler = new System.Net.Http.HttpClientHandler();
                    // From here on, every other non-empty UserType is stored as Caregiver.
                    Settings.UserType = "Caregiver";
                    using (var cl = new System.Net.Http.HttpClient(HttpClientHandler))
                    {
                        var res = new JObject();
                        res.Add("mobilePhone", Settings.MobilePhone);
                        res.Add("deviceRegistrationId", Settings.DeviceToken);

                        var response = await cl.PostAsync(Constants.baseUrl + Constants.updateDeviceId,
                            new System.Net.Http.StringContent(res.ToString(),
                                System.Text.Encoding.UTF8, "application/json"));
                        // A non-2xx status throws here, which lands in the catch below and is
                        // tracked. The response body is never read.
                        response.EnsureSuccessStatusCode();
                    }
                }
            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ", e.StackTrace},
                    {"Exception Message ", e.Message},
                    {"Exception Class ", "SplashPage"},
                    {"Line No ", "180"}
                });
            }
        }

        /// <summary>
        /// Posts the phone, device token and platform to the agencies endpoint, with the stored
        /// session id as the Authorization header, and logs the call's status to analytics. On
        /// responseCode "102" it refreshes the agency lists and copies the selected client's name
        /// and image into Settings. A 401 shows the session-expiry alert and logs out, and other
        /// failure statuses clear Connections.agencyData. A success response with any other
        /// responseCode changes nothing.
        /// </summary>
        public async Task CallGetClients_ConnectedAgencies()
        {
            try
            {
                using (var cl = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler()))
                {
                    var res = new JObject();
                    const string contentType = "application/json";

                    res.Add("mobileNo", Settings.MobilePhone);
                    res.Add("deviceRegistrationId", Settings.DeviceToken);
                    res.Add("deviceType", Device.RuntimePlatform);
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    // This serialized copy is used only for the analytics log; the body actually
                    // sent is res.ToString(), which carries the same fields.
                    var request = JsonConvert.SerializeObject(res);
                    var response = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getAgencies,
                        new System.Net.Http.StringContent(res.ToString(),
                            System.Text.Encoding.UTF8, contentType));
                    Utils.Segment_Analytics.Segment_Webservice(Cruiser_Constants.getAgencies,
                        response.StatusCode.ToString(), "", request);
                    if (response.IsSuccessStatusCode)
                    {
                        var jsonData = await response.Content.ReadAsStringAsync();
                        var getResult = JsonConvert.DeserializeObject<ResponseJson_GetClients_AgenciesData>(jsonData);
                        if (getResult.responseCode.Equals("102"))
                        {
                            try
                            {
                                // Identify runs before the names are refreshed below, so it sends
                                // the first and last name already stored in Settings. It has its
                                // own catch so an analytics failure does not stop the list update.
                                Segment.Analytics.Client.Identify(Settings.MobilePhone, new Segment.Model.Traits()
                                {
                                    {"name", Settings.FirstName + " " + Settings.LastName},
                                    {"email", Settings.Email},
                                    {"mobile phone", Settings.MobilePhone},
                                    {"App Version", VersionTracking.CurrentVersion},
                                    {"Manufacturer", DeviceInfo.Manufacturer},
                                    {"Device Name", DeviceInfo.Name},
                                    {"OS Version", DeviceInfo.VersionString}
                                }, new Segment.Model.Options().SetContext(new Segment.Model.Context
                                {
                                    {
                                        "device", new Segment.Model.Dict
                                        {
                                            {"manufacturer", DeviceInfo.Manufacturer},
                                            {"model", DeviceInfo.Model},
                                            {"type", DeviceInfo.Platform},
                                            {"token", Settings.DeviceToken},
                                            {"devicetype", DeviceInfo.DeviceType},
                                            {"Device Name", DeviceInfo.Name},
                                            {"OS Version", DeviceInfo.VersionString}
                                        }
                                    },
                                    {
                                        "app", new Segment.Model.Dict
                                        {
                                            {"name", DeviceInfo.Name},
                                            {"version", DeviceInfo.Version},
                                            {"build", DeviceInfo.VersionString},
                                            {"namespace", "ai.garsania.app"},
                                            {"Manufacturer", DeviceInfo.Manufacturer},
                                            {"Device Name", DeviceInfo.Name},
                                            {"OS Version", DeviceInfo.VersionString}
                                        }
                                    }
                                }));
                            }
                            catch (Exception e)
                            {
                                Utils.Segment_Analytics.Segment_Exception(e.Message, e.StackTrace,
                                    "CallGetClients_ConnectedAgencies()", "Cruiser_Home");
                                Console.WriteLine(e);
                            }

                            // Sorting by companyName fixes the order, so the stored indexOfClient
                            // is a position in this sorted list.
                            getResult.dataList = getResult.dataList.OrderBy(o => o.companyName).ToArray();
                            Connections.agencyData.Clear();
                            // Cruiser_Home and Connections each get their own List built from the
                            // sorted array, so later changes to one list do not appear in the
                            // other.
                            Cruiser_Home.agencyData = getResult.dataList.ToList();
                            Connections.agencyData = getResult.dataList.ToList();
                            // Clamps the saved selection from above: with 3 agencies and
                            // indexOfClient 5, the check 5 >= 3 resets it to 0, and a single
                            // agency always forces 0. An empty list also resets it to 0, but the
                            // index lookup below then throws, and the outer catch reports the
                            // exception.
                            if (Settings.indexOfClient >= getResult.dataList.Length)
                                Settings.indexOfClient = 0;
                            if (getResult.dataList.Length == 1)
                                Settings.indexOfClient = 0;
                            // Repeats the single-entry check on the shared list; any exception
                            // here is ignored.
                            try
                            {
                                if (Connections.agencyData.Count == 1)
                                    Settings.indexOfClient = 0;
                            }
                            catch (Exception)
                            {
                            }

                            // Only a client with a first name overwrites the stored profile image
                            // and names; otherwise the previous values stay.
                            if (!string.IsNullOrWhiteSpace(Connections.agencyData[Settings.indexOfClient].clientFirstName))
                            {
                                Settings.ProfileImage = Connections.agencyData[Settings.indexOfClient].clientImageUrl;
                                Settings.FirstName = Connections.agencyData[Settings.indexOfClient].clientFirstName;
                                Settings.LastName = Connections.agencyData[Settings.indexOfClient].clientLastName;
                            }
                        }
                    }
                    else
                    {
                        // On a 401 the session id was rejected, so the user is alerted on the
                        // current MainPage and logged out via Cruiser_Constants.
                        if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await Application.Current.MainPage.DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            // Any other error status empties the shared Connections list;
                            // Cruiser_Home.agencyData keeps whatever it held before.
                            var jsonData = await response.Content.ReadAsStringAsync();
                            Connections.agencyData.Clear();
                        }
                    }

                    request = null;
                }
            }
            catch (Exception e)
            {
                Utils.Segment_Analytics.Segment_Exception(e.Message, e.StackTrace,
                    "CallGetClients_ConnectedAgencies()", "SplashPage");
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Private response shape holding a code, a message and an array of AppVersionResponseModel
        /// entries.
        /// </summary>
        private class JsonResponseGetData
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
            public AppVersionResponseModel[] dataList { get; set; }
        }
    }
}
