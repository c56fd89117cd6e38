/*
 * Wires every handler of the one-time-code sign-in step inside the page constructor. Six
 * single-character entries are joined into otpEntry. The sign-in button posts the phone number,
 * that code, the device token and the platform to one of two verify endpoints, chosen by
 * Settings.UserType. A success reply is copied field by field into the static Settings store, and
 * then the app root is swapped for a passcode page; other replies and failures end in alerts. A
 * resend button and a tap on labelResendOtp ask the backend for a new code, and analytics calls
 * record each step.
 */
namespace Garsania.Views.Login
{
    using Garsania.Data;
    using Garsania.LocalDB;
    using Garsania.Models.RequestJSON;
    using Garsania.Models.ResponseJSON;
    using Garsania.Resources;
    using Garsania.Validation;
    using Garsania.Views.LockScreen;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Segment;
    using Segment.Model;
    using System;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    public partial class Mobile_Login : ContentPage
    {
        /// <summary>
        /// All wiring happens here. The handlers read control values such as phoneEntry.Text when
        /// they fire, not when they are attached, so they see whatever the user has typed by then.
        /// </summary>
        public Mobile_Login()
        {
            // Must stay first: it builds the controls declared in XAML, and every line below
            // dereferences them (otp1 to otp6, signIn, overlay, labelResendOtp). Before this call
            // they would be null.
            InitializeComponent();
            CheckAndRequestNotificationService();
            // labelResendOtp ends up with two tap recognizers, this one and the command-based one
            // added further down. A tap fires both, so it hides Labelcounter and also starts a
            // resend.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => {
                Labelcounter.IsVisible = false;
            };

            labelResendOtp.GestureRecognizers.Add(tapGestureRecognizer);

            // The country code is shown and sent to analytics with a "+" prefix, but the verify
            // and resend request bodies carry only phoneEntry.Text.
            countryCode.Text = Settings.MobilityCountryCode;

            // The sign-in handler runs in three stages: join and check the code, post it, then act
            // on the HTTP status and on the reply's responseCode. The overlay is shown at the
            // start and hidden at the end, because the request and reply handling sit inside a try
            // whose catch only tracks and alerts.
            signIn.Clicked += async (s, e) =>
            {
                overlay.IsVisible = true;
                loadingLabel.Text = AppResources.loginscreen_verifyOTP;

                // The code is rebuilt from scratch on each tap: the first assignment replaces the
                // old otpEntry text, and the rest append to it. An empty box adds nothing, so
                // boxes "1","2","","4","5","6" give "12456", length 5, which fails the length
                // check below.
                otpEntry.Text = otp1.Text;
                otpEntry.Text += otp2.Text;
                otpEntry.Text += otp3.Text;
                otpEntry.Text += otp4.Text;
                otpEntry.Text += otp5.Text;
                otpEntry.Text += otp6.Text;

                // Empty or whitespace-only input skips the request and shows the same six-digit
                // alert as a short code, from the else at the end of this handler.
                if (!string.IsNullOrWhiteSpace(otpEntry.Text))
                {
                    // Only a lower bound is checked here: a total of six or more characters goes
                    // to the server, and nothing in this handler tests that the characters are
                    // digits.
                    if (otpEntry.Text.Length < 6)
                    {
                        await DisplayAlert("Alert", "Please enter the valid 6 digit OTP", "Ok");
                    }
                    else
                    {
                    // Everything from tracking to navigation sits in this try. A thrown
                    // HttpRequestException, a JSON error or a null field read therefore ends in
                    // the catch below instead of escaping the async handler.
                    try
                    {
                        // The click is tracked before the request, so it is recorded even when the
                        // request later fails. At this point the tracking id is the fixed string
                        // careworker-randomUser for every user type.
                        Analytics.Client.Track("careworker-randomUser", "Verify OTP Button Click", new Properties()
                        {
                            {"Mobile Number",phoneEntry.Text },
                            {"Country Code","+"+countryCode.Text },
                        });

                        // A new client and handler are built on each tap. The using block disposes
                        // the client, and with it the handler it was given, once the reply has
                        // been handled.
                        var httpClientHandler = new HttpClientHandler();

                        using (var _client = new HttpClient(httpClientHandler))
                        {
                            var contentType = "application/json";
                            // Body fields: mobilePhone from phoneEntry, oTP as the joined code,
                            // deviceRegistrationId from Settings.DeviceToken, and deviceType as
                            // Device.RuntimePlatform, such as "Android" or "iOS".
                            // JObject.ToString() writes indented JSON, which is sent as UTF-8 with
                            // an application/json content type.
                            var obj = new JObject
                            {
                                { "mobilePhone", phoneEntry.Text},
                                { "oTP", otpEntry.Text },
                                { "deviceRegistrationId", Settings.DeviceToken },
                                { "deviceType", Device.RuntimePlatform },
                            };
                            HttpResponseMessage response;
                            string apiUrl;
                            // Only the exact, case-sensitive value "Caregiver" selects the
                            // Constants endpoint. Any other UserType, including "Client", posts
                            // the same body to the Cruiser endpoint. A null UserType throws here
                            // and is handled by the outer catch.
                            if (Settings.UserType.Equals("Caregiver"))
                            {
                                // Both branches post an identical JSON body; only the base URL and
                                // the path differ.
                                apiUrl = Constants.baseUrl + Constants.verifyOtpToLogin;
                                response = await _client.PostAsync(apiUrl, new StringContent(obj.ToString(), Encoding.UTF8, contentType));
                            }
                            else
                            {
                                apiUrl = Cruiser_Constants.baseURL + Cruiser_Constants.verifyOTP;
                                response = await _client.PostAsync(apiUrl, new StringContent(obj.ToString(), Encoding.UTF8, contentType));
                            }
                            // A 401 is handled here, before EnsureSuccessStatusCode. Without this
                            // branch a wrong code would throw, land in the outer catch, and show
                            // the user only the generic failure alert.
                            if (response.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                // The alert comes first, so the user sees it even if tracking
                                // fails. The empty inner catch keeps a tracking failure from
                                // reaching the outer catch, which would show a second, generic
                                // alert.
                                await DisplayAlert("Alert", "Invalid OTP", "Ok");
                                try{
                                    if (Settings.UserType.Equals("Caregiver"))
                                    {
                                        // On this path the tracked event carries the HTTP status
                                        // instead of reply fields, because no body is read for a
                                        // 401.
                                        Analytics.Client.Track("careworker-randomUser", "Verify OTP", new Properties()
                            {
                                {"Mobile Number",phoneEntry.Text },
                                {"Country Code","+"+countryCode.Text },
                                {"WS",Constants.verifyOtpToLogin },
                                {"Request Status Code",response.StatusCode },
                                {"User Type",Settings.UserType},
                                {"Manufacturer",DeviceInfo.Manufacturer},
                                {"Device Name",DeviceInfo.Name},
                                {"OS Version",DeviceInfo.VersionString}
                            });
                                    }
                                    else
                            {
                                // Non-caregiver users are tracked under carecruiser-randomUser
                                // with the Cruiser endpoint name, mirroring the caregiver event
                                // above.
                                Analytics.Client.Track("carecruiser-randomUser", "Verify OTP", new Properties()
                            {
                                {"Mobile Number",phoneEntry.Text },
                                {"Country Code","+"+countryCode.Text },
                                {"WS",Cruiser_Constants.verifyOTP },
                                {"Request Status Code",response.StatusCode },
                                {"User Type",Settings.UserType},
                                {"Manufacturer",DeviceInfo.Manufacturer},
                                {"Device Name",DeviceInfo.Name},
                                {"OS Version",DeviceInfo.VersionString}
                            });
                            }
                                }
                                catch (Exception ex) {
                                }
                            }
                            else
                            { 
                                // Any status other than 401 that is not a success throws at this
                                // point and goes to the outer catch. That catch tracks the error
                                // and shows a verification-failed alert. For the same reason, the
                                // branch below that checks IsSuccessStatusCode again and the later
                                // 401 branch are never reached.
                                response.EnsureSuccessStatusCode();
                                // The body is read only after a success status. The reads below
                                // throw into the outer catch, which shows the verification-failed
                                // alert, if the body deserializes to null or if responseCode is
                                // null when it is compared.
                                string responseContent = await response.Content.ReadAsStringAsync();
                                var responseJson = JsonConvert.DeserializeObject<Response_MobileOTP>(responseContent);

                                    // Tracking happens before responseCode is examined. Every
                                    // success-status reply is therefore recorded with its
                                    // responseMessage and responseCode, whichever branch follows.
                                    if (Settings.UserType.Equals("Caregiver"))
                                    {
                                        Analytics.Client.Track("careworker-randomUser", "Verify OTP", new Properties()
                            {
                                {"Mobile Number",phoneEntry.Text },
                                {"Country Code","+"+countryCode.Text },
                                {"WS",Constants.verifyOtpToLogin },
                                {"Response Message",responseJson.responseMessage},
                                {"Response Code",responseJson.responseCode},
                                {"User Type",Settings.UserType},
                                {"Manufacturer",DeviceInfo.Manufacturer},
                                {"Device Name",DeviceInfo.Name},
                                {"OS Version",DeviceInfo.VersionString}
                            });
                                    }
                                    else
                            {
                                Analytics.Client.Track("carecruiser-randomUser", "Verify OTP", new Properties()
                            {
                                {"Mobile Number",phoneEntry.Text },
                                {"Country Code","+"+countryCode.Text },
                                {"WS",Cruiser_Constants.verifyOTP },
                                {"Response Message",responseJson.responseMessage},
                                {"Response Code",responseJson.responseCode},
                                {"User Type",Settings.UserType},
                                {"Manufacturer",DeviceInfo.Manufacturer},
                                {"Device Name",DeviceInfo.Name},
                                {"OS Version",DeviceInfo.VersionString}
                            });
                            }
                                if (response.IsSuccessStatusCode)
                                {
                                    // Only responseCode "102" and "113" store the session and
                                    // navigate. "114" and "104" show specific alerts, and any
                                    // other code shows a generic error. Matching is exact string
                                    // equality, so a value with extra spaces falls to the final
                                    // else.
                                    if (responseJson.responseCode.Equals("102"))
                                    {
                                        // Only the 102 branch sets IsFirstVisit and
                                        // IsFirstVisitOnCircle. Apart from that, it stores the
                                        // same address, client id and session fields as the 113
                                        // branch, and differs in how Name is built and in what it
                                        // tracks.
                                        Settings.IsFirstVisit = true;
                                        Settings.IsFirstVisitOnCircle = true;
                                        Settings.MobilePhone = phoneEntry.Text;
                                        Settings.Address = responseJson.address;
                                        Settings.AddressLine = responseJson.addressLine;
                                        Settings.City = responseJson.city;
                                        Settings.State = responseJson.state;
                                        Settings.PostalCode = responseJson.postalCode;
                                        Settings.IsFirstTimeUser = true;
                                        Settings.CareClientId = responseJson.clientUUID;
                                        // SessionId takes jwtToken even when the token is blank.
                                        // The guarded assignment further down writes the same
                                        // value again only when it is non-blank, so in this branch
                                        // the stored token is the reply's jwtToken either way.
                                        Settings.SessionId = responseJson.jwtToken;
                                        Settings.MobilePhone = phoneEntry.Text;
                                        // A blank imgURL falls back to the file name
                                        // sample_pic.png, so in this branch ProfileImage never
                                        // keeps a value from an earlier login.
                                        if (!string.IsNullOrWhiteSpace(responseJson.imgURL))
                                        {
                                            Settings.ProfileImage = responseJson.imgURL;
                                        }
                                        else
                                        {
                                            Settings.ProfileImage = "sample_pic.png";
                                        }
                                        // Name is built first name then last name: first "A" and
                                        // last "B" give "A B". A blank first name with last "B"
                                        // gives " B" with a leading space, and isClientProfileDone
                                        // ends true. With both blank, Name keeps its previous
                                        // value and isClientProfileDone is false.
                                        if (!string.IsNullOrWhiteSpace(responseJson.firstName))
                                        {
                                            Settings.Name = responseJson.firstName;
                                            Settings.isClientProfileDone = true;
                                        }
                                        else
                                        {
                                            Settings.isClientProfileDone = false;
                                        }
                                        if (!string.IsNullOrWhiteSpace(responseJson.lastName))
                                        {
                                            Settings.Name = responseJson.firstName + " " + responseJson.lastName;
                                            Settings.isClientProfileDone = true;
                                        }
                                        if (!string.IsNullOrWhiteSpace(responseJson.jwtToken))
                                        {
                                            Settings.SessionId = responseJson.jwtToken;
                                        }
                                        // The agency flags move together. Only the exact string
                                        // "1" sets both hasEnteredAgency and isAgencyConnected to
                                        // true; any other value, blank or null, sets both false.
                                        if (!string.IsNullOrWhiteSpace(responseJson.isConnectedWithAnyAgency))
                                        {
                                            if (responseJson.isConnectedWithAnyAgency.Equals("1"))
                                            {
                                                Settings.hasEnteredAgency = true;
                                                Settings.isAgencyConnected = true;
                                            }
                                            else
                                            {
                                                Settings.hasEnteredAgency = false;
                                                Settings.isAgencyConnected = false;
                                            }
                                        }
                                        else
                                        {
                                            Settings.isAgencyConnected = false;
                                            Settings.hasEnteredAgency = false;
                                        }
                                        // With emailStatus exactly "1", the reply's email is
                                        // stored, and isEmailVerified is true only when
                                        // isMailVerified is exactly "yes" (case-sensitive, so
                                        // "Yes" counts as unverified). Any other emailStatus,
                                        // blank or null, clears Email to an empty string and sets
                                        // isEmailVerified false.
                                        if (!string.IsNullOrWhiteSpace(responseJson.emailStatus))
                                        {
                                            if (responseJson.emailStatus.Equals("1"))
                                            {
                                                Settings.Email = responseJson.email;
                                                if (!string.IsNullOrWhiteSpace(responseJson.isMailVerified))
                                                {
                                                    if (responseJson.isMailVerified.Equals("yes"))
                                                    {
                                                        Settings.isEmailVerified = true;
                                                    }
                                                    else
                                                    {
                                                        Settings.isEmailVerified = false;
                                                    }
                                                }
                                                else
                                                {
                                                    Settings.isEmailVerified = false;
                                                }
                                            }
                                            else
                                            {
                                                Settings.Email = "";
                                                Settings.isEmailVerified = false;
                                            }
                                        }
                                        else
                                        {
                                            Settings.Email = "";
                                            Settings.isEmailVerified = false;
                                        }
                                        // A blank uuid leaves EmployeUUID as it was, which may be
                                        // a value stored by an earlier login.
                                        if (!string.IsNullOrWhiteSpace(responseJson.uuid))
                                        {
                                            Settings.EmployeUUID = responseJson.uuid;
                                        }

                                        // USING segment
                                        Analytics.Client.Identify(Settings.MobilePhone, new Segment.Model.Traits()
                                        {
                                            {"name",Settings.Name },
                                            {"email",Settings.Email },
                                            {"mobile phone",Settings.MobilePhone},
                                            {"App Version",VersionTracking.CurrentVersion},
                                        },
                        new Segment.Model.Options().SetContext(new Context
                        {
                            {
                                "device",new Dict
                                {
                                    { "manufacturer",DeviceInfo.Manufacturer},
                                    { "model", DeviceInfo.Model},
                                    {"type", DeviceInfo.Platform },
                                    {"token",Settings.DeviceToken },
                                    {"devicetype",DeviceInfo.DeviceType },
                                    {"Device Name",DeviceInfo.Name },
                                    {"OS Version",DeviceInfo.VersionString }
                                }
                            },
                            {
                                "app", new Dict
                                { 
                                  
                                    {"name",DeviceInfo.Name },
                                    {"version",DeviceInfo.Version },
                                    {"build",DeviceInfo.VersionString },
                                    {"namespace",$"ai.garsania.app" },
                                    {"Manufacturer",DeviceInfo.Manufacturer},
                                    {"Device Name",DeviceInfo.Name},
                                    {"OS Version",DeviceInfo.VersionString }


                                }
                            }
                        }));

                                        //Segment track login
                                        Analytics.Client.Track(Settings.MobilePhone, "Login Success OTP Verified", new Properties()
                                        {
                                            {"User Email",Settings.Email},
                                            {"Mobile Phone",Settings.MobilePhone},
                                            { "Name",Settings.Name},
                                        });

                                        // The identify call and the login-success event above run
                                        // before navigation and use the Settings values just
                                        // written, so analytics receives the final Name and Email
                                        // for this login. Replacing MainPage drops this login
                                        // page, so back navigation cannot return here.
                                        try{
                                        Application.Current.MainPage = new NavigationPage(new PasscodeType())
                                        {
                                            BarBackgroundColor = Color.FromHex("#393f4d"),
                                            Tint = Color.White,
                                            BarTextColor = Color.White
                                        };

                                    }
                                catch (Exception ex) {

                                        // A failure while building or showing the passcode page is
                                        // only tracked under the phone number, with the stack
                                        // trace and message. No alert appears; the handler goes on
                                        // to hide the overlay and leaves the user on this page.
                                        Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                                        {
                                            {"User Email",Settings.Email},
                                            {"Mobile Phone",Settings.MobilePhone},
                                            { "Name",Settings.Name},
                                            {"Exception Class","Mobile_Login"},
                                            {"Exception",ex.StackTrace},
                                            {"Exception Message",ex.Message}
                                        });
                                        
                                        
                                    }
                              }
                                    else if(responseJson.responseCode.Equals("113"))
                                    {
                                        // The 113 branch stores the same profile fields as the 102
                                        // branch. It leaves IsFirstVisit and IsFirstVisitOnCircle
                                        // unchanged and sends no login-success event.
                                        Settings.MobilePhone = phoneEntry.Text;
                                        Settings.Address = responseJson.address;
                                        Settings.AddressLine = responseJson.addressLine;
                                        Settings.City = responseJson.city;
                                        Settings.State = responseJson.state;
                                        Settings.PostalCode = responseJson.postalCode;
                                        Settings.MobilePhone = phoneEntry.Text;

                                        Settings.IsFirstTimeUser = true;
                                        Settings.CareClientId = responseJson.clientUUID;
                                        Settings.SessionId = responseJson.jwtToken;
                                        Settings.MobilePhone = phoneEntry.Text;
                                        if (!string.IsNullOrWhiteSpace(responseJson.imgURL))
                                        {
                                            Settings.ProfileImage = responseJson.imgURL;
                                        }
                                        else
                                        {
                                            Settings.ProfileImage = "sample_pic.png";
                                        }
                                        if (!string.IsNullOrWhiteSpace(responseJson.uuid))
                                        {
                                            Settings.EmployeUUID = responseJson.uuid;
                                        }
                                        if (!string.IsNullOrWhiteSpace(responseJson.isConnectedWithAnyAgency))
                                        {
                                            if (responseJson.isConnectedWithAnyAgency.Equals("1"))
                                            {
                                                Settings.hasEnteredAgency = true;
                                                Settings.isAgencyConnected = true;
                                            }
                                            else
                                            {
                                                Settings.hasEnteredAgency = false;
                                                Settings.isAgencyConnected = false;
                                            }
                                        }
                                        else
                                        {
                                            Settings.isAgencyConnected = false;
                                            Settings.hasEnteredAgency = false;
                                        }
                                        // Here Name is built last name, comma, first name: first
                                        // "A" and last "B" give "B, A". The last name is prefixed
                                        // onto Settings.Name, so a blank first name with last "B"
                                        // gives "B, " followed by whatever Name held before. With
                                        // both blank, Name and isClientProfileDone keep their
                                        // previous values.
                                        if (!string.IsNullOrWhiteSpace(responseJson.firstName))
                                        {
                                            Settings.Name = responseJson.firstName;
                                            Settings.isClientProfileDone = true;
                                        }
                                        if (!string.IsNullOrWhiteSpace(responseJson.lastName))
                                        {
                                            Settings.Name = responseJson.lastName + ", " + Settings.Name;
                                            Settings.isClientProfileDone = true;
                                        }
                                        if (!string.IsNullOrWhiteSpace(responseJson.jwtToken))
                                        {
                                            Settings.SessionId = responseJson.jwtToken;
                                        }
                                        if (!string.IsNullOrWhiteSpace(responseJson.emailStatus))
                                        {
                                            if (responseJson.emailStatus.Equals("1"))
                                            {
                                                Settings.Email = responseJson.email;
                                                if (!string.IsNullOrWhiteSpace(responseJson.isMailVerified))
                                                {
                                                    if (responseJson.isMailVerified.Equals("yes"))
                                                    {
                                                        Settings.isEmailVerified = true;
                                                    }
                                                    else
                                                    {
                                                        Settings.isEmailVerified = false;
                                                    }
                                                }
                                                else
                                                {
                                                    Settings.isEmailVerified = false;
                                                }
                                            }
                                            else
                                            {
                                                Settings.Email = "";
                                                Settings.isEmailVerified = false;
                                            }
                                        }
                                        else
                                        {
                                            Settings.Email = "";
                                            Settings.isEmailVerified = false;
                                        }
                                        // USING segment
                                        Analytics.Client.Identify(Settings.MobilePhone, new Segment.Model.Traits()
                                        {
                                            {"name",Settings.Name },
                                            {"email",Settings.Email },
                                            {"mobile phone",Settings.MobilePhone},
                                            {"App Version",VersionTracking.CurrentVersion},
                                            { "Manufacturer",DeviceInfo.Manufacturer},
                                            {"Device Name",DeviceInfo.Name},
                                            {"Operating System Version",DeviceInfo.VersionString}
                                        },
                    new Segment.Model.Options().SetContext(new Context
                        {
                            {
                                "device",new Dict
                                {
                                    { "manufacturer",DeviceInfo.Manufacturer},
                                    { "model", DeviceInfo.Model},
                                    {"type", DeviceInfo.Platform },
                                    {"token",Settings.DeviceToken },
                                    {"devicetype",DeviceInfo.DeviceType },
                                   {"Manufacturer",DeviceInfo.Manufacturer},
                                {"Device Name",DeviceInfo.Name},
                                {"Operating System Version",DeviceInfo.VersionString}
                                }
                            },
                            {
                                "app", new Dict
                                {

                                    {"name",DeviceInfo.Name },
                                    {"version",DeviceInfo.Version },
                                    {"build",DeviceInfo.VersionString },
                                    {"namespace",$"ai.garsania.app" },
                                    {"Manufacturer",DeviceInfo.Manufacturer},
                                {"Device Name",DeviceInfo.Name},
                                {"OS Version",DeviceInfo.VersionString }

                                }
                            }
                        }));
                                        // Unlike the 102 branch, a failure while opening the
                                        // passcode page is dropped here without tracking or an
                                        // alert.
                                        try{
                                        Application.Current.MainPage = new NavigationPage(new PasscodeType())
                                        {
                                            BarBackgroundColor = Color.FromHex("#393f4d"),
                                            Tint = Color.White,
                                            BarTextColor = Color.White
                                        };
                                    }
                                catch (Exception ex) {
                                        
                                    }
                                    }
                                else if (responseJson.responseCode.Equals("114"))
                                {
                                    // Reply code 114 shows the alert_login_accountDisable text.
                                    // This branch and the ones below write no Settings, so the
                                    // user stays on this page and can try again.
                                    await DisplayAlert(AppResources.alert_message, AppResources.alert_login_accountDisable, AppResources.alert_ok);
                                }
                                else if (responseJson.responseCode.Equals("104"))
                                {
                                    // Code 104 and any unlisted code show the same
                                    // verification-failed text. They differ only in the title:
                                    // alert_message here and alert_error below.
                                    await DisplayAlert(AppResources.alert_message, AppResources.alert_login_verificationFailed, AppResources.alert_ok);
                                }
                                else
                                {
                                    await DisplayAlert(AppResources.alert_error, AppResources.alert_login_verificationFailed, AppResources.alert_ok);
                                }
                            }
                            else if (response.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                await DisplayAlert("Alert", "Invalid OTP", "Ok");
                            }
                            else
                            {
                                await DisplayAlert(AppResources.alert_error, AppResources.alert_login_verificationFailed, AppResources.alert_ok);
                            }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // This catch tracks every failure under the carecruiser identity and the
                        // Cruiser endpoint name, whatever the UserType is. Network errors and
                        // non-401 failures end up here and show a verification-failed alert.
                        Analytics.Client.Track("carecruiser-randomUser", "Exception Verify OTP", new Properties()
                                        {
                                            { "Mobile Number",phoneEntry.Text },
                                            {"Country Code","+"+countryCode.Text },
                                            {"WS",Cruiser_Constants.verifyOTP },
                                            {"Exception Message",ex.Message },
                                             {"Exception",ex.StackTrace },
                                             {"User Type",Settings.UserType}
                                        });
                        await DisplayAlert(AppResources.alert_error, AppResources.alert_login_verificationFailed, AppResources.alert_ok);
                    }
                    }
                }
                else
                {
                    // Reached when all six boxes are empty or whitespace, so no tracking or
                    // request takes place.
                    await DisplayAlert("Alert", "Please enter the valid 6 digit OTP", "Ok");
                }
                // Runs after every outcome of the try, including a successful navigation, in which
                // case it clears the overlay on the page that was just replaced.
                overlay.IsVisible = false;
            };

            // Resend shows no overlay and no success alert, and the result of the awaited call is
            // not inspected. The user gets feedback only when the phone number check fails. A
            // UserType other than "Caregiver" or "Client" makes this handler do nothing.
            resendotp.Clicked += async delegate
            {
                if (Settings.UserType.Equals("Caregiver"))
                {
                    // The request is sent only when VerifyPhoneNumber returns false; a true result
                    // shows the signup_emptyMobileNumber alert. Trim() is applied only for this
                    // check, and the request body below carries the untrimmed phoneEntry.Text.
                    var mobilenumber = new Regex().VerifyPhoneNumber(phoneEntry.Text.Trim(), "Mobile Number");
                    if (!mobilenumber)
                    {
                        var post = new RequestVerifyAPI
                        {
                            mobilePhone = phoneEntry.Text,
                        };
                        Analytics.Client.Track("Careworker", "Resend OTP Button Click", new Properties()
                        {
                            {"Mobile Number",phoneEntry.Text },
                            {"Country Code","+"+countryCode.Text },
                            {"User Type",Settings.UserType },
                        });
                        // The caregiver path passes only the endpoint path from Constants to
                        // AuthenticationEndpoints. The client path below builds a full URL from
                        // Cruiser_Constants.baseURL itself and calls RestClient.
                        await AuthenticationEndpoints.RequestVerifyAPIAsync(post, Constants.getVerificationCodeAPI);
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.signup_emptyMobileNumber, AppResources.alert_ok);
                    }
                }
                // This is a separate if, not an else. A care receiver is stored as "Client".
                if (Settings.UserType.Equals("Client"))
                {
                    // The URL adds a code query parameter after the resend path. It is built
                    // before the phone check, so it is assembled even when no request follows.
                    var url = Cruiser_Constants.baseURL + Cruiser_Constants.resendVerificationCodeAPI + "?code=YOUR_FUNCTION_KEY";
                    var mobilePhone = new Regex().VerifyPhoneNumber(phoneEntry.Text.Trim(), "Mobile Number");
                    if (!mobilePhone)
                    {
                        var post = new RequestVerifyAPI
                        {
                            mobilePhone = phoneEntry.Text,
                        };

                        Analytics.Client.Track("Carecruiser", "Resend OTP Button Click", new Properties()
                        {
                            {"Mobile Number",phoneEntry.Text },
                            {"Country Code","+"+countryCode.Text },
                            {"User Type",Settings.UserType },
                        });
                        await RestClient.RequestVerifyAPIAsync(post, url);
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.signup_emptyMobileNumber, AppResources.alert_ok);
                    }
                }
            };

            // This command repeats the resend button's logic line for line, including the tracking
            // ids and endpoints. A change to either resend path must be made in both.
            labelResendOtp.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {

                    if (Settings.UserType.Equals("Caregiver"))
                    {
                        var mobilenumber = new Regex().VerifyPhoneNumber(phoneEntry.Text.Trim(), "Mobile Number");
                        if (!mobilenumber)
                        {
                            var post = new RequestVerifyAPI
                            {
                                mobilePhone = phoneEntry.Text,
                            };
                            Analytics.Client.Track("Careworker", "Resend OTP Button Click", new Properties()
                            {
                                {"Mobile Number",phoneEntry.Text },
                                {"Country Code","+"+countryCode.Text },
                                {"User Type",Settings.UserType },
                            });
                            await AuthenticationEndpoints.RequestVerifyAPIAsync(post, Constants.getVerificationCodeAPI);
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.signup_emptyMobileNumber, AppResources.alert_ok);
                        }
                    }
                    if (Settings.UserType.Equals("Client"))
                    {
                        var url = Cruiser_Constants.baseURL + Cruiser_Constants.resendVerificationCodeAPI + "?code=YOUR_FUNCTION_KEY";
                        var mobilePhone = new Regex().VerifyPhoneNumber(phoneEntry.Text.Trim(), "Mobile Number");
                        if (!mobilePhone)
                        {
                            var post = new RequestVerifyAPI
                            {
                                mobilePhone = phoneEntry.Text,
                            };
                            Analytics.Client.Track("Carecruiser", "Resend OTP Button Click", new Properties()
                            {
                                {"Mobile Number",phoneEntry.Text },
                                {"Country Code","+"+countryCode.Text },
                                {"User Type",Settings.UserType },
                            });
                            await RestClient.RequestVerifyAPIAsync(post, url);
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.signup_emptyMobileNumber, AppResources.alert_ok);
                        }
                    }
                })
            });


            // Each box moves focus to the next one as soon as it holds text, so entry flows across
            // otp1 to otp6; clearing a box leaves focus where it is. The focus change happens
            // before NumericValidation_TextChanged runs for the same event.
            otp1.TextChanged += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp1.Text))
                {
                    otp2.Focus();
                }
                // Called on every text change of the box, including deletions, after any focus
                // move.
                NumericValidation_TextChanged(s, e);
            };

            otp2.TextChanged += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp2.Text))
                {
                    otp3.Focus();
                }
                NumericValidation_TextChanged(s, e);
            };

            otp3.TextChanged += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp3.Text))
                {
                    otp4.Focus();
                }
                NumericValidation_TextChanged(s, e);
            };
            otp4.TextChanged += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp4.Text))
                {
                    otp5.Focus();
                }
                NumericValidation_TextChanged(s, e);
            };

            otp5.TextChanged += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp5.Text))
                {
                    otp6.Focus();
                }
                NumericValidation_TextChanged(s, e);
            };

            // After the sixth box is filled, focus goes to phoneEntry, not to the sign-in button.
            otp6.TextChanged += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp6.Text))
                {
                    phoneEntry.Focus();
                }
                NumericValidation_TextChanged(s, e);
            };

            // Completed fires when the user confirms input from the keyboard and repeats the same
            // advance as TextChanged, so pressing return on a filled box also moves on. It passes
            // plain EventArgs, so NumericValidation_TextChanged must accept its second argument as
            // EventArgs or a base type.
            otp1.Completed += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp1.Text))
                {
                    otp2.Focus();
                }
                NumericValidation_TextChanged(s, e);
            };

            otp2.Completed += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp2.Text))
                {
                    otp3.Focus();
                }
                NumericValidation_TextChanged(s, e);
            };

            otp3.Completed += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp3.Text))
                {
                    otp4.Focus();
                }
                NumericValidation_TextChanged(s, e);
            };
            otp4.Completed += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp4.Text))
                {
                    otp5.Focus();
                }
                NumericValidation_TextChanged(s, e);
            };

            otp5.Completed += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp5.Text))
                {
                    otp6.Focus();
                }
                NumericValidation_TextChanged(s, e);
            };

            // On the last box, Completed also sends focus to phoneEntry, matching its TextChanged
            // handler.
            otp6.Completed += (s, e) =>
            {
                if (!string.IsNullOrEmpty(otp6.Text))
                {
                    phoneEntry.Focus();
                }
                NumericValidation_TextChanged(s, e);
            };

        }
    }
}
