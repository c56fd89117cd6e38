/*
 * Handles the login page's send-code button. It checks the phone and country code entries, posts
 * them as JSON to one of two code-request endpoints chosen by Settings.UserType, and reads back a
 * Response_MobileOTP. Segment analytics events are recorded for the click, for the server reply
 * and for any exception caught. A reply code of "102" switches the page into code-entry mode;
 * other codes show alerts, and a loading overlay covers the page while the handler runs.
 */
using System;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Login;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using System.Net.Http;
using System.Text;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace Garsania.Views.Login
{
    public partial class Mobile_Login : ContentPage
    {
        private async void RegisterBtn_Clicked(object sender, EventArgs e)
        {
            // The overlay is shown before validation, so even a plain validation warning passes
            // through the overlay before it is hidden again at the end of the handler.
            overlay.IsVisible = true;
            loadingLabel.Text = AppResources.loginscreen_sendOTP;

            try
            {
                //To validate empty form
                if (!string.IsNullOrWhiteSpace(phoneEntry.Text)) {
                    // Only a minimum length is checked, with no digit check: "98765" (5
                    // characters) gets the phone warning, while any text of 10 or more characters
                    // passes.
                    if (phoneEntry.Text.Length < 10) {
                        phone_Warn.Text = AppResources.loginscreen_phoneWarn;
                        phone_Warn.IsVisible = true;
                    }
                    else if (string.IsNullOrWhiteSpace(countryCode.Text))
                    {
                        phone_Warn.Text = AppResources.loginscreen_countryCodeWarn;
                        phone_Warn.IsVisible = true;
                    }
                    else
                    {
                        // Clears a warning left by an earlier attempt once both fields pass.
                        phone_Warn.IsVisible = false;

                        var trackSegment = Analytics.Client;
                        trackSegment.Track("careworker-randomUser", "Mobile Register Button Click",
                            new Properties
                            {
                                {"Mobile Number", phoneEntry.Text },
                                {"Country Code", "+" + countryCode.Text }
                            });

                        // A new handler and client are created for each click and disposed when
                        // the using block ends.
                        var httphandler = new HttpClientHandler();
                        using (var httpClient = new HttpClient(httphandler))
                        {
                            String strContentType = "application/json";
                            var jsonObject = new JObject();
                            jsonObject.Add("mobilePhone", phoneEntry.Text);
                            // The plus sign is added here, so an entry of "91" is sent as "+91";
                            // an entry already typed as "+91" would be sent as "++91".
                            jsonObject.Add("countryCode", "+" + countryCode.Text);

                            HttpResponseMessage result;

                            // The comparison is exact and case-sensitive, so any other value,
                            // including "caregiver", goes to the Cruiser endpoint; a null UserType
                            // would throw here and land in the catch block.
                            if (Settings.UserType.Equals("Caregiver"))
                            {
                                result = await httpClient.PostAsync(Constants.baseUrl + Constants.requestOtpToLogin, new StringContent(jsonObject.ToString(), Encoding.UTF8, strContentType));
                            }
                            else
                            {
                                result = await httpClient.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.requestOTP, new StringContent(jsonObject.ToString(), Encoding.UTF8, strContentType));
                            }
                            
                            // A non-success HTTP status throws here, which skips every alert below
                            // and goes straight to the catch block, so the user sees only the
                            // overlay disappearing.
                            result.EnsureSuccessStatusCode();
                            string apiResponse = await result.Content.ReadAsStringAsync();
                            // responseCode is compared with Equals below, so a reply without that
                            // field throws a NullReferenceException that ends in the catch block.
                            Response_MobileOTP otpResponse = JsonConvert.DeserializeObject<Response_MobileOTP>(apiResponse);

                            // Both branches send the same properties; they differ only in the "WS"
                            // value, which records which endpoint path was called.
                            if (Settings.UserType.Equals("Caregiver"))
                            {
                                var trackSegment1 = Analytics.Client;
                                trackSegment1.Track("careworker-randomUser", "Request for OTP", new Properties
                                {
                                    {"Mobile Number", phoneEntry.Text },
                                    {"Country Code", "+" + countryCode.Text },
                                    {"WS", Constants.requestOtpToLogin },
                                    {"Response", apiResponse },
                                    {"Response Message", otpResponse.responseMessage },
                                    {"Response Code", otpResponse.responseCode },
                                    {"User Type" , Settings.UserType },
                                    {"Manufacturer" , DeviceInfo.Manufacturer },
                                    {"Device Name" , DeviceInfo.Name},
                                    {"OS Version" , DeviceInfo.VersionString }
                                });
                            }
                            else
                            {
                                var trackSegment1 = Analytics.Client;
                                trackSegment1.Track("careworker-randomUser", "Request for OTP", new Properties
                                {
                                    {"Mobile Number", phoneEntry.Text },
                                    {"Country Code", "+" + countryCode.Text },
                                    {"WS", Cruiser_Constants.requestOTP },
                                    {"Response", apiResponse },
                                    {"Response Message", otpResponse.responseMessage },
                                    {"Response Code", otpResponse.responseCode },
                                    {"User Type" , Settings.UserType },
                                    {"Manufacturer" , DeviceInfo.Manufacturer },
                                    {"Device Name" , DeviceInfo.Name},
                                    {"OS Version" , DeviceInfo.VersionString }
                                });
                            }
                            // The page treats "102" as success: the number fields are locked, the
                            // code frame appears and the register button is replaced by the
                            // confirm button.
                            if (otpResponse.responseCode.Equals("102"))
                            {
                                phoneEntry.IsEnabled = false;
                                countryCode.IsEnabled = false;
                                frame_OTP.IsVisible = true;
                                phoneEntry.TextColor = Color.Black;
                                countryCode.TextColor = Color.Black;
                                otp1.Focus();
                                Btn_Register.IsVisible = false;
                                Btn_Confirm.IsVisible = true;
                                editNumberImg.IsVisible = true;
                                termsConditionsLayout.IsVisible = false;
                                checkBox.IsEnabled = false;
                                // Removing the recognizers on span_1 stops that span responding to
                                // taps while the page is in code-entry mode.
                                span_1.GestureRecognizers.Clear();
                            }
                            else if (otpResponse.responseCode.Equals("104"))
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_login_sendOTPFailed,
                                    AppResources.alert_ok);
                            }
                            else if (otpResponse.responseCode.Equals("108"))
                            {
                                // Unlike the other branches, "108" shows the server's own
                                // responseMessage with fixed English labels instead of localized
                                // text.
                                await DisplayAlert("Message", otpResponse.responseMessage, "Ok");
                            }
                            else
                            {
                                // Every other code, including an empty one, gets the generic
                                // failure alert.
                                await DisplayAlert(AppResources.alert_error, AppResources.alert_login_sendOTPFailed,
                                AppResources.alert_ok);
                            }
                        }
                    }
                }
                else
                {
                    // Reached when the phone entry is empty or whitespace; the country code is not
                    // checked on this path.
                    phone_Warn.Text = AppResources.loginscreen_warn;
                    phone_Warn.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                var trackSegment = Analytics.Client;
                // The exception event uses the phone text as the user id, where the other events
                // use a fixed id, and sends the stack trace and message.
                trackSegment.Track(phoneEntry.Text, "Exception", new Properties
                {
                    {"Exception", ex.StackTrace},
                    {"Exception Message", ex.Message},
                    { "Exception Class", "Mobile_Login"},
                    { "Function", "RegisterBtn_Clicked"},
                    { "User Type" , Settings.UserType },
                    { "Manufacturer" , DeviceInfo.Manufacturer },
                    { "Device Name" , DeviceInfo.Name},
                    { "OS Version" , DeviceInfo.VersionString }

                });
            }

            // Runs after the try/catch, so it hides the overlay after validation warnings, alerts
            // and caught exceptions alike.
            overlay.IsVisible = false;
        }
    }

}
