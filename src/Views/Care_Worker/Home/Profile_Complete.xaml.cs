/*
 * Collects a caregiver's profile (name, email, address, state and who they work for), or, in a
 * second panel, an agency invitation, and posts it to the backend. It then decides which page
 * becomes the app's root from the flags kept in Settings. The constructor pre-fills the entries
 * from Settings. OnAppearing identifies the user to Segment and starts CheckEmailStatus, which
 * shows either the profile panel (cg_info) or the agency panel (agency_info), or replaces
 * Application.Current.MainPage. BtnSubmit_Clicked validates and posts whichever panel is visible.
 * After a successful save it writes the values back to Settings and may run CheckEmailStatus
 * again. The methods share Settings, strWorkFor, flagClickOnSave and the static contactNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.OtherModels;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.InputKit.Shared.Controls;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RadioButton = Plugin.InputKit.Shared.Controls.RadioButton;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Profile_Complete : ContentPage
    {
        /// <summary>
        /// Set to true only after the server accepts a profile save in this page instance.
        /// CheckEmailStatus re-checks verification after its "not verified" alert only while this
        /// is true, so before any save that alert is shown just once.
        /// </summary>
        bool flagClickOnSave = false;
        /// <summary>
        /// Static, so it outlives any single page instance. OnAppearing copies a non-blank value
        /// into the agency contact entry and then resets it to "", so each value is applied at most
        /// once.
        /// </summary>
        public static string contactNumber = "";
        /// <summary>
        /// The picker uses this same list as its ItemsSource, so picker_state.SelectedIndex indexes
        /// straight into it when the state value is read for the request and for Settings.
        /// </summary>
        List<State_Data> states = new List<State_Data>();
        /// <summary>
        /// Read once, at construction, with null turned into "". The submit request sends this
        /// captured value, so a later change to Settings.ProfileImage does not reach the request
        /// until a new page is built.
        /// </summary>
        private string img_url = Settings.ProfileImage ?? "";
        /// <summary>
        /// Holds one of "Myself", "A Home Care Agency" or "Others", or empty when no radio button
        /// has been picked and none was stored. Submit refuses to proceed while it is empty, and CheckEmailStatus
        /// routes on these exact strings, so any rename must change both.
        /// </summary>
        private string strWorkFor = "";
        /// <summary>
        /// Fills the state picker and pre-fills every profile entry and the work-for choice from
        /// Settings. Nothing here touches the network.
        /// </summary>
        public Profile_Complete()
        {
            InitializeComponent();
           
            // The state list is parsed from the JSON held in Constants.us_statesJson each time the
            // page is built.
            US_StateData stateJson = JsonConvert.DeserializeObject<US_StateData>(Constants.us_statesJson);
            states = stateJson.state_dataList.ToList();
            picker_state.ItemsSource = states;

            entry_email.Text = Settings.Email;
            // Restoring the stored choice lets a returning user pass Submit's work-for check
            // without tapping a radio button again.
            strWorkFor = Settings.CGWorkFor ?? "";
            entry_city.Text = Settings.City;
            entry_address1.Text = Settings.Address;
            entry_address2.Text = Settings.AddressLine;
            entry_postal.Text = Settings.PostalCode;

            // Only a non-blank stored state selects an entry; otherwise the picker keeps no
            // selection, and Submit then leaves "state" out of the request.
            if (!string.IsNullOrWhiteSpace(Settings.State))
            {
                // Matches on the value field with an exact, case-sensitive compare, and selects
                // the index of the first match.
                var state = states.Where(arg => arg.value.Equals(Settings.State)).ToList();
                picker_state.SelectedIndex = states.IndexOf(state[0]);
            }
           
            // The first space-separated part is the first name and the rest the last name, so
            // "Mary Ann Lee" shows as first "Mary" and last "Ann Lee". A stored name of "" gives a
            // first name of "" and no last name.
            var name = Settings.Name.Split(new[] { ' ' }, 2);
            entry_first_name.Text = name[0];
            // The array has a second element only when the stored name had a space, so a
            // single-word name leaves the last-name entry as the XAML set it.
            if (name.Count() > 1)
            {
                entry_last_name.Text = name[1];
            }

        }

        /// <summary>
        /// Runs on every appearance, including a return from a pushed page. Each time it
        /// re-identifies the user to Segment with profile traits and device and app context, then
        /// starts the status check.
        /// </summary>
        protected override void OnAppearing()
        {
            // The status check below is not awaited. It is started once on each appearance, from
            // whichever branch of the email check applies.
            Analytics.Client.Identify(Settings.MobilePhone, new Traits().Add("name", Settings.Name)
                .Add("email", Settings.Email)
                .Add("mobile phone", Settings.MobilePhone)
                 .Add("App Version", Xamarin.Essentials.VersionTracking.CurrentVersion), new Options().SetContext(new Context()
                .Add("device", new Dict()
                .Add("manufacturer", DeviceInfo.Manufacturer)
                .Add("model", DeviceInfo.Model)
                .Add("type", DeviceInfo.Platform)
                .Add("token", Settings.DeviceToken)
                .Add("devicetype", DeviceInfo.DeviceType))
                .Add("app", new Dict()
                .Add("name", DeviceInfo.Name)
                .Add("version", DeviceInfo.Version)
                .Add("build", DeviceInfo.VersionString)
                .Add("namespace", "ai.garsania.app")))
                );

            // When an email is stored, the indicator stays on and CheckEmailStatus hides it on
            // most of its paths. With no email it is hidden first, although the unverified branch
            // of CheckEmailStatus shows it again before its request.
            loading.IsVisible = true;
            if (!string.IsNullOrWhiteSpace(Settings.Email))
            {
                CheckEmailStatus();
            }
            else
            {
                loading.IsVisible = false;
                CheckEmailStatus();
            }

            // Applies the contact number handed over through the static field, then clears it so a
            // later appearance does not overwrite what the user typed.
            if (!string.IsNullOrWhiteSpace(contactNumber))
            {
                entry_agency_contact.Text = contactNumber;
                contactNumber = "";
            }
        }

        /// <summary>
        /// The visible panel chooses the action: with cg_info visible it saves the profile,
        /// otherwise it sends an agency invitation. Each validation failure focuses the first
        /// offending field, hides the indicator and returns before any request is made. Every path
        /// that reaches the end, the catch blocks included, hides the indicator in the final
        /// statement.
        /// </summary>
        async private void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            loading.IsVisible = true;
            if (cg_info.IsVisible)
            {
                try
                {
                    // A new HttpClient is made for this request and disposed when the using block
                    // ends.
                    using (var client = new System.Net.Http.HttpClient())
                    {
                        // Required profile fields, checked in this order: first name, email, email
                        // format, postal code, work-for. Last name, both address lines, city and
                        // state may be empty.
                        if (string.IsNullOrWhiteSpace(entry_first_name.Text))
                        {
                            entry_first_name.Focus();
                            loading.IsVisible = false;
                            return;
                        }
                        if (string.IsNullOrWhiteSpace(entry_email.Text))
                        {
                            entry_email.Focus();
                            loading.IsVisible = false;
                            return;
                        }
                        else
                        {
                            // The email format is not checked again here. The red text color that
                            // entry_TextChanged sets when ValidateEmail fails is the signal, so a
                            // change to that color there must be matched here.
                            var colors = entry_email.TextColor;
                            if(colors.Equals(Color.Red))
                            {
                                entry_email.Focus();
                                loading.IsVisible = false;
                                return;
                            }
                        }

                        if (string.IsNullOrWhiteSpace(entry_postal.Text))
                        {
                            entry_postal.Focus();
                            loading.IsVisible = false;
                            return;
                        }
                        // The work-for value is required. Marking the Myself circle red flags the
                        // whole group, and RadioMySelf_Clicked resets all three circles once any
                        // choice is made.
                        if (string.IsNullOrWhiteSpace(strWorkFor))
                        {
                            radioMySelf.Focus();
                            radioMySelf.CircleColor = Xamarin.Forms.Color.Red;
                            loading.IsVisible = false;
                            return;
                        }
                        // The country is always sent as "USA". The state key is added only when
                        // the picker has a selection, so with no selection the key is absent
                        // rather than null.
                        var Request = new JObject();
                        Request.Add("email", entry_email.Text);
                        Request.Add("mobilePhone", Settings.MobilePhone);
                        Request.Add("img_url", img_url);
                        Request.Add("firstName", entry_first_name.Text);
                        Request.Add("lastName", entry_last_name.Text);
                        Request.Add("address", entry_address1.Text);
                        Request.Add("addressLine", entry_address2.Text);
                        Request.Add("city", entry_city.Text);
                        Request.Add("postalCode", entry_postal.Text);
                        Request.Add("country", "USA");
                        Request.Add("profileAccess", checkbox_profile.IsChecked);
                        Request.Add("jwtToken", Settings.SessionId);
                        Request.Add("workFor", strWorkFor);
                        if (picker_state.SelectedIndex > -1)
                        {
                            Request.Add("state", states[picker_state.SelectedIndex].value);
                        }

                        // This serialized copy is only passed to the Segment web-service log. The
                        // posted body is built separately from the same JObject with ToString.
                        var jsonString = JsonConvert.SerializeObject(Request);

                        var response = await client.PostAsync(Constants.baseUrl + Constants.addCgEmailAddress,
                         new System.Net.Http.StringContent(Request.ToString(), System.Text.Encoding.UTF8, "application/json"));

                        // A non-success HTTP status throws here. The catch below hides the
                        // indicator and tracks the exception, and the user sees no alert.
                        response.EnsureSuccessStatusCode();

                        var result = await response.Content.ReadAsStringAsync();
                        var res = JsonConvert.DeserializeObject<Home_Page.JsonAddEmailAddress_Res>(result);
                        Segment_Analytics.Segment_Webservice(Constants.addCgEmailAddress, res.responseCode, result, jsonString);

                        // Settings are written only after the server accepts the data, so the
                        // pre-fill on the next construction matches what the server holds. The
                        // name is stored as "first last", which the constructor splits back on the
                        // first space.
                        if (res.responseCode.Equals("102"))  // email address saved
                        {
                            Settings.Address = entry_address1.Text;
                            Settings.AddressLine = entry_address2.Text;
                            Settings.City = entry_city.Text;
                            if (picker_state.SelectedIndex > -1)
                            {
                                Settings.State = states[picker_state.SelectedIndex].value;
                            }
                            Settings.PostalCode = entry_postal.Text;
                            Settings.Email = entry_email.Text;
                            Settings.CGWorkFor = strWorkFor;
                            if (!string.IsNullOrWhiteSpace(entry_last_name.Text))
                            {
                                Settings.Name = entry_first_name.Text + " " + entry_last_name.Text;
                            }
                            else
                            {
                                Settings.Name = entry_first_name.Text;
                            }

                            // Turns on the re-check loop in CheckEmailStatus for this page
                            // instance.
                            flagClickOnSave = true;
                            // The accept button is null, so the alert shows only the cancel button
                            // and dismissing it returns false. The status check therefore runs
                            // whenever an email is stored, which after this save is always the
                            // case unless the entry was whitespace-trimmed to blank.
                            var option = await DisplayAlert(AppResources.alert_message, AppResources.alert_home_emailVerify, null, AppResources.alert_ok);
                            if (!string.IsNullOrWhiteSpace(Settings.Email)&&!option)
                            {
                                await CheckEmailStatus();
                            }
                        }
                        else if (res.responseCode.Equals("104"))
                        {
                            // Save refused: the code is only tracked. The indicator is hidden by
                            // the final statement of the method.
                            Analytics.Client.Track(Settings.MobilePhone, "Caregiver email address not saved.", new Properties().Add("Response Code", "104"));
                        }
                        else if (res.responseCode.Equals("109"))
                        {
                            // Keeps the last four characters of the mobile number already tied to
                            // this email and stars the rest. For example, "5551234567" becomes
                            // "******4567", and a number of four characters or fewer is shown
                            // whole.
                            var maskedString = "";
                            foreach (var (character, index) in res.oldMobileNo.ToCharArray().Select((character, index) => (character, index)))
                            {
                                if (index == res.oldMobileNo.Length - 1 || index == res.oldMobileNo.Length - 2 || index == res.oldMobileNo.Length - 3 || index == res.oldMobileNo.Length - 4)
                                {
                                    maskedString = maskedString + character.ToString();
                                }
                                else
                                {
                                    maskedString = maskedString + "*";
                                }
                            }

                            // The masked number is appended to the alert title, so the user can
                            // recognise the other account without seeing the full number.
                            await DisplayAlert(AppResources.alert_home_alreadyConnect + maskedString, AppResources.alert_home_connectMobile, AppResources.alert_ok);

                            Analytics.Client.Track(Settings.MobilePhone, "This email is already connected", new Properties().Add("Masked String", maskedString).Add("Email", entry_email.Text));

                            loading.IsVisible = false;
                            maskedString = null;
                        }
                        else
                        {
                            // Any other response code is tracked together with the server message,
                            // and the user sees no alert.
                            Analytics.Client.Track(Settings.MobilePhone, "Caregiver email address not saved.",
                                new Properties()
                                .Add("Response Code", res.responseCode)
                                .Add("Response", res.responseMessage));
                            loading.IsVisible = false;
                        }
                        jsonString = null;
                    }
                }
                catch(Exception ex)
                {
                    loading.IsVisible = false;
                    Analytics.Client.Track(Settings.MobilePhone, "Exception: Caregiver email address not saved.", new Properties().Add("Exception Code", ex.Message).Add("Exception", ex.StackTrace).Add("Function", "BtnSubmit_Clicked"));
                }
            }
            else
            {
                // Agency invitation path, used when CheckEmailStatus has shown agency_info in
                // place of the profile panel.
                loading.IsVisible = true;
                try
                {
                    using (var client = new System.Net.Http.HttpClient())
                    {
                        // Agency name, city and contact number are required, in that order. The
                        // agency email is sent even when it is empty.
                        if (
                            string.IsNullOrWhiteSpace(entry_agency_name.Text))
                        {
                            entry_agency_name.Focus();
                            loading.IsVisible = false;
                            return;
                        }
                        if (
                            string.IsNullOrWhiteSpace(entry_agency_city.Text))
                        {
                            entry_agency_city.Focus();
                            loading.IsVisible = false;
                            return;
                        }
                        if (
                            string.IsNullOrWhiteSpace(entry_agency_contact.Text))
                        {
                            entry_agency_contact.Focus();
                            loading.IsVisible = false;
                            return;
                        }
                        var Request = new JObject();
                        Request.Add("agencyEmail", entry_agency_email.Text);
                        // The caregiver is identified by the stored Settings.Email, not the email
                        // entry, so the invitation uses the last saved email.
                        Request.Add("caregiverEmailId", Settings.Email);
                        Request.Add("contactNo", entry_agency_contact.Text);
                        Request.Add("agencyName", entry_agency_name.Text);
                        Request.Add("city", entry_agency_city.Text);
                        Request.Add("jwtToken", Settings.SessionId);
                        var response = await client.PostAsync(Constants.baseUrl + Constants.add_InviteAgency,
                    new System.Net.Http.StringContent(Request.ToString(), System.Text.Encoding.UTF8, "application/json"));

                        response.EnsureSuccessStatusCode();

                        var result = await response.Content.ReadAsStringAsync();
                        var res = JsonConvert.DeserializeObject<Home_Page.JsonAddEmailAddress_Res>(result);

                        // On success, hasEnteredAgency is set before the page is replaced, so
                        // later status checks fetch the agency list instead of showing the agency
                        // panel again. The tracking call still runs after the root page has been
                        // swapped.
                        if (res.responseCode.Equals("102"))  // agency invited
                        {
                            Settings.hasEnteredAgency = true;
                            loading.IsVisible = false;
                            await DisplayAlert(AppResources.alert_thankyou, AppResources.alert_home_agencyInvite, AppResources.alert_ok);
                            Application.Current.MainPage = new NavigationPage(new Caregiver_Profile(false))
                            {
                                BarBackgroundColor = Color.FromHex("#393f4d"),
                                BarTextColor = Color.White
                            };
                            Analytics.Client.Track(Settings.MobilePhone, "Caregiver has invited an agency", new Properties().Add("User Email", Settings.Email));
                        }
                        else if (res.responseCode.Equals("104"))  // agency invitation not saved
                        {
                            loading.IsVisible = false;
                            Analytics.Client.Track(Settings.MobilePhone, "Caregiver invitation failed to agency", new Properties().Add("User Email", Settings.Email).Add("Response Code", res.responseCode));
                        }
                        else
                        {
                            loading.IsVisible = false;
                            Analytics.Client.Track(Settings.MobilePhone, "Caregiver invitation failed to agency", new Properties().Add("User Email", Settings.Email).Add("Response Code", res.responseCode).Add("Response Message", res.responseMessage));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The final statement of the method hides the indicator again, so this path
                    // also ends with it hidden.
                    loading.IsVisible = true;
                    Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties().Add("Exception", ex.StackTrace).Add("Exception Message", ex.Message).Add("Exception Class", "profileHome").Add("Function", "BtnAgnecySubmit_Clicked"));
                }
            }
            // Reached by every path that did not return early, including both catch blocks.
            loading.IsVisible = false;
        }

        /// <summary>
        /// Maps the tapped radio button to one of the fixed English values that Submit sends and
        /// CheckEmailStatus compares. It compares the button text with the localized labels: the
        /// Myself label gives "Myself", the agency label gives "A Home Care Agency", and any other
        /// text gives "Others". If the sender's parent is not a RadioButtonGroupView, the cast
        /// throws, the catch tracks it, and strWorkFor is left unchanged.
        /// </summary>
        void RadioMySelf_Clicked(object sender, EventArgs es)
        {
            try
            {
                var sendButton = (RadioButton)sender;
                var pp = ((RadioButtonGroupView)sendButton.Parent).SelectedIndex;
                var vals = sendButton.Text;

                if (sendButton.Text.Equals(AppResources.radio_Myself))
                {
                    strWorkFor = "Myself";
                }
                else if (sendButton.Text.Equals(AppResources.radio_HCA))
                {
                    strWorkFor = "A Home Care Agency";
                }
                else
                {
                    strWorkFor = "Others";
                }

                // Clears the red highlight that Submit puts on the Myself circle, by giving all
                // three circles the same neutral color.
                radioMySelf.CircleColor = Color.FromHex("#FF4B4B4B");
                radioHCA.CircleColor = Color.FromHex("#FF4B4B4B");
                radioOthers.CircleColor = Color.FromHex("#FF4B4B4B");
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception",
                       new Properties()
       .Add("Exception", ex.StackTrace)
              .Add("Exception Message", ex.Message)
              .Add("Exception Class", "Profile_COmplete")
              .Add("Function", "RadioMySelf_Clicked"));
            }
        }

        /// <summary>
        /// Leaves without saving by making Home_Page the new root. No field of Settings is changed.
        /// </summary>
        async private void BtnSkip_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new Home_Page())
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White
            };
        }

        /// <summary>
        /// Pushes InviteContacts onto this page's navigation stack. When this page appears again,
        /// OnAppearing runs the analytics identify and the status check once more.
        /// </summary>
        private void PickImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The push is not awaited, so the catch sees only exceptions thrown before the
                // returned task is handed back.
                Navigation.PushAsync(new InviteContacts());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception",
                    new Properties()
    .Add("Exception", ex.StackTrace)
           .Add("Exception Message", ex.Message)
           .Add("Exception Class", "profileHome")
           .Add("Function", "PickImage_Tapped"));
            }
        }

        /// <summary>
        /// Chooses where the caregiver goes next from Settings.isEmailVerified,
        /// Settings.isAgencyConnected, Settings.hasEnteredAgency and strWorkFor. When the email is
        /// verified and connected it goes straight to today's Shift_Summaries. When it is verified
        /// and an agency was entered, it asks the server for the agency list. When it is verified
        /// with no agency entered, it shows the agency panel. When the email is not verified, it
        /// first asks the server whether it now is, and if so it fetches the agency list in the
        /// same call. Several outcomes replace Application.Current.MainPage; the others only switch
        /// the two panels.
        /// </summary>
        async Task CheckEmailStatus()
        {
            if (Settings.isEmailVerified)
            {
                if (Settings.isAgencyConnected)
                {
                    Analytics.Client.Identify(Settings.MobilePhone, new Traits().Add("name", Settings.Name)
                       .Add("email", Settings.Email)
                       .Add("mobile phone", Settings.MobilePhone)
                        .Add("App Version", Xamarin.Essentials.VersionTracking.CurrentVersion), new Options().SetContext(new Context()
                       .Add("device", new Dict()
                       .Add("manufacturer", DeviceInfo.Manufacturer)
                       .Add("model", DeviceInfo.Model)
                       .Add("type", DeviceInfo.Platform)
                       .Add("token", Settings.DeviceToken)
                       .Add("devicetype", DeviceInfo.DeviceType))
                       .Add("app", new Dict()
                       .Add("name", DeviceInfo.Name)
                       .Add("version", DeviceInfo.Version)
                       .Add("build", DeviceInfo.VersionString)
                       .Add("namespace", "ai.garsania.app")))
                       );
                    // Cleared before moving to the summaries page; the same step comes before the
                    // other summary routes after a successful agency lookup.
                    Home_Page.firstTime = false;
                    // The summaries page receives today's date formatted as month-day-year with
                    // two-digit month and day, separated by dashes.
                    Application.Current.MainPage = new NavigationPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true))
                    {
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };
                }
                else if (Settings.hasEnteredAgency)
                {
                    try
                    {
                        using (var client = new System.Net.Http.HttpClient())
                        {
                            var request = new JObject
                            {
                                { "jwtToken", Settings.SessionId },
                                { "email", Settings.Email }
                            };

                            var jsonString = JsonConvert.SerializeObject(request);

                            var response = await client.PostAsync(Constants.baseUrl + Constants.getCallAgencyList,
                         new System.Net.Http.StringContent(request.ToString(), System.Text.Encoding.UTF8, "application/json"));

                            response.EnsureSuccessStatusCode();
                            var result = await response.Content.ReadAsStringAsync();

                            // A "102" response with a non-empty list means the email is linked to
                            // at least one agency. The connection is then stored, so later checks
                            // skip this request.
                            var task = JsonConvert.DeserializeObject<JsonResponseAgencyData>(result);
                            Segment_Analytics.Segment_Webservice(Constants.getCallAgencyList, task.ResponseCode, result, jsonString);
                            switch (task.ResponseCode)
                            {
                                case "102"://Success
                                    if (task.list.Length > 0)
                                        // if email is already connected to an agency
                                    {
                                        Settings.isAgencyConnected = true;
                                        Analytics.Client.Identify(Settings.MobilePhone, new Traits().Add("name", Settings.Name)
                    .Add("email", Settings.Email)
                    .Add("mobile phone", Settings.MobilePhone)
                     .Add("App Version", Xamarin.Essentials.VersionTracking.CurrentVersion), new Options().SetContext(new Context()
                    .Add("device", new Dict()
                    .Add("manufacturer", DeviceInfo.Manufacturer)
                    .Add("model", DeviceInfo.Model)
                    .Add("type", DeviceInfo.Platform)
                    .Add("token", Settings.DeviceToken)
                    .Add("devicetype", DeviceInfo.DeviceType))
                    .Add("app", new Dict()
                    .Add("name", DeviceInfo.Name)
                    .Add("version", DeviceInfo.Version)
                    .Add("build", DeviceInfo.VersionString)
                    .Add("namespace", "ai.garsania.app")))
                    );
                                        Home_Page.firstTime = false;
                                        Application.Current.MainPage = new NavigationPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true))
                                        {
                                            BarBackgroundColor = Color.FromHex("#393f4d"),
                                            BarTextColor = Color.White
                                        };
                                    }
                                    else if (strWorkFor.Equals("A Home Care Agency"))
                                    {
                                        Application.Current.MainPage = new NavigationPage(new Caregiver_Profile(false))
                                        {
                                            BarBackgroundColor = Color.FromHex("#393f4d"),
                                            BarTextColor = Color.White
                                        };
                                        await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
                                    }
                                    else
                                    {
                                        Application.Current.MainPage = new NavigationPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true))
                                        {
                                            BarBackgroundColor = Color.FromHex("#393f4d"),
                                            BarTextColor = Color.White
                                        };
                                        await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
                                    }
                                    break;

                                default:// Error  - some error code returned
                                    // Any response code other than "102" goes to Caregiver_Profile
                                    // with true, unlike the false passed on the other routes.
                                    Application.Current.MainPage = new NavigationPage(new Caregiver_Profile(true))
                                    {
                                        BarBackgroundColor = Color.FromHex("#393f4d"),
                                        BarTextColor = Color.White
                                    };
                                    await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
                                    break;
                            }
                            // Runs after every switch outcome. It resets this page's panels to the
                            // profile view whether or not the root page was replaced.
                            cg_info.IsVisible = true;
                            agency_info.IsVisible = false;
                            jsonString = null;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    loading.IsVisible = false;
                }
                else
                {
                    // Verified, but no agency connected or entered: the agency panel is shown so
                    // the user can invite one.
                    loading.IsVisible = false;
                    cg_info.IsVisible = false;
                    agency_info.IsVisible = true;
                }
            }
            else
            {
                // Unverified: the server is asked for the current verification state using the
                // stored email and mobile number.
                loading.IsVisible = true;

                try
                {
                    using (var client = new System.Net.Http.HttpClient())
                    {
                        var Request = new JObject
                        {
                            { "email", Settings.Email },
                            { "mobilePhone", Settings.MobilePhone },
                            { "jwtToken", Settings.SessionId }
                        };

                        var jsonString = JsonConvert.SerializeObject(Request);

                        var response = await client.PostAsync(Constants.baseUrl + Constants.checkEmailVerify,
                     new System.Net.Http.StringContent(Request.ToString(), System.Text.Encoding.UTF8, "application/json"));

                        response.EnsureSuccessStatusCode();

                        var result = await response.Content.ReadAsStringAsync();
                        var res = JsonConvert.DeserializeObject<Home_Page.JsonAddEmailAddress_Res>(result);
                        Segment_Analytics.Segment_Webservice(Constants.checkEmailVerify, res.responseCode, result, jsonString);

                        // Only "102" marks the email verified. Since this branch runs only while
                        // the flag is false, any other code leaves it false.
                        if (res.responseCode.Equals("102"))
                        {
                            Settings.isEmailVerified = true;
                        }

                        // A fresh verification moves straight on to the agency lookup in the same
                        // call, so the user is not made to reappear on the page.
                        if (Settings.isEmailVerified)
                        {
                            try
                            {
                                jsonString = "";
                                var request1 = new JObject
                                {
                                    { "jwtToken", Settings.SessionId },
                                    { "email", Settings.Email }
                                };

                                jsonString = JsonConvert.SerializeObject(request1);

                                // A second, nested HttpClient is used for the lookup, and the
                                // outer response and result variables are reused for its reply.
                                using (var client1 = new System.Net.Http.HttpClient())
                                {
                                    response = await client1.PostAsync(Constants.baseUrl + Constants.getCallAgencyList,
                                 new System.Net.Http.StringContent(request1.ToString(), System.Text.Encoding.UTF8, "application/json"));
                                    response.EnsureSuccessStatusCode();
                                    result = await response.Content.ReadAsStringAsync();


                                    var task = JsonConvert.DeserializeObject<JsonResponseAgencyData>(result);
                                    Segment_Analytics.Segment_Webservice(Constants.getCallAgencyList, task.ResponseCode, result, jsonString);
                                    switch (task.ResponseCode)
                                    {
                                        case "102"://Success
                                            if (task.list.Length > 0)
                                                // if email is already connected to an agency
                                            {
                                                Settings.isAgencyConnected = true;
                                                Analytics.Client.Identify(Settings.MobilePhone, new Traits().Add("name", Settings.Name)
                            .Add("email", Settings.Email)
                            .Add("mobile phone", Settings.MobilePhone)
                             .Add("App Version", Xamarin.Essentials.VersionTracking.CurrentVersion), new Options().SetContext(new Context()
                            .Add("device", new Dict()
                            .Add("manufacturer", DeviceInfo.Manufacturer)
                            .Add("model", DeviceInfo.Model)
                            .Add("type", DeviceInfo.Platform)
                            .Add("token", Settings.DeviceToken)
                            .Add("devicetype", DeviceInfo.DeviceType))
                            .Add("app", new Dict()
                            .Add("name", DeviceInfo.Name)
                            .Add("version", DeviceInfo.Version)
                            .Add("build", DeviceInfo.VersionString)
                            .Add("namespace", "ai.garsania.app")))
                            );
                                                Home_Page.firstTime = false;
                                                Application.Current.MainPage = new NavigationPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true))
                                                {
                                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                                    BarTextColor = Color.White
                                                };
                                            }
                                            else   // if email is not connected to an agency
                                            {
                                                // Without a linked agency, "Myself" and "Others"
                                                // still go to today's summaries. Otherwise an
                                                // entered agency leads to Caregiver_Profile(false),
                                                // this time without the bar colors, and failing that
                                                // the agency panel is shown. The "no agency
                                                // connected" alert follows in every case.
                                                Settings.isAgencyConnected = false;
                                                if (strWorkFor.Equals("Myself"))
                                                {
                                                    agency_info.IsVisible = false;
                                                    loading.IsVisible = false;
                                                    Home_Page.firstTime = false;
                                                    Application.Current.MainPage = new NavigationPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true))
                                                    {
                                                        BarBackgroundColor = Color.FromHex("#393f4d"),
                                                        BarTextColor = Color.White
                                                    };
                                                }
                                                else if (strWorkFor.Equals("Others"))
                                                {
                                                    agency_info.IsVisible = false;
                                                    loading.IsVisible = false;
                                                    Home_Page.firstTime = false;
                                                    Application.Current.MainPage = new NavigationPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true))
                                                    {
                                                        BarBackgroundColor = Color.FromHex("#393f4d"),
                                                        BarTextColor = Color.White
                                                    };
                                                }
                                                else if (Settings.hasEnteredAgency)
                                                {
                                                    cg_info.IsVisible = true;
                                                    agency_info.IsVisible = false;
                                                    loading.IsVisible = false;
                                                    Application.Current.MainPage = new NavigationPage(new Caregiver_Profile(false));
                                                }
                                                else
                                                {
                                                    loading.IsVisible = false;
                                                    cg_info.IsVisible = false;
                                                    agency_info.IsVisible = true;
                                                }
                                                await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
                                            }
                                            break;

                                        default:// Error  - some error code returned
                                            // Lookup error: the connection flag is cleared. An
                                            // entered agency leads to Caregiver_Profile(false).
                                            // Otherwise "Myself" and "Others" go to the summaries
                                            // without clearing Home_Page.firstTime, and any other
                                            // choice shows the agency panel. The alert follows in
                                            // every case.
                                            Settings.isAgencyConnected = false;
                                            if (Settings.hasEnteredAgency)
                                            {
                                                cg_info.IsVisible = true;
                                                agency_info.IsVisible = false;
                                                loading.IsVisible = false;
                                                Application.Current.MainPage = new NavigationPage(new Caregiver_Profile(false))
                                                {
                                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                                    BarTextColor = Color.White
                                                };
                                            }
                                            else
                                            {
                                                loading.IsVisible = false;
                                                cg_info.IsVisible = false;
                                                if (strWorkFor.Equals("Myself"))
                                                {
                                                    agency_info.IsVisible = false;
                                                    loading.IsVisible = false;
                                                    Application.Current.MainPage = new NavigationPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true))
                                                    {
                                                        BarBackgroundColor = Color.FromHex("#393f4d"),
                                                        BarTextColor = Color.White
                                                    };
                                                }
                                                else  if (strWorkFor.Equals("Others"))
                                                {
                                                    agency_info.IsVisible = false;
                                                    loading.IsVisible = false;
                                                    Application.Current.MainPage = new NavigationPage(new Shift_Summaries(DateTime.Now.ToString("MM-dd-yyyy"), true))
                                                    {
                                                        BarBackgroundColor = Color.FromHex("#393f4d"),
                                                        BarTextColor = Color.White
                                                    };
                                                }else 
                                                {
                                                    agency_info.IsVisible = true;
                                                }
                                            }

                                            await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);

                                            break;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                loading.IsVisible = false;
                                cg_info.IsVisible = true;
                                agency_info.IsVisible = false;
                            }
                        }
                        else if (res.responseCode.Equals("104"))
                        {
                            Settings.isEmailVerified = false;
                            loading.IsVisible = false;
                            cg_info.IsVisible = true;
                            agency_info.IsVisible = false;
                            var option = await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noEmailVerified, null, AppResources.alert_ok);

                            // The alert's only button returns false, so after a save in this
                            // instance each dismissal repeats the whole check. With a stored
                            // email, the check and alert keep repeating until the server returns a
                            // code other than "104". Before any save the alert is shown just once.
                            if (flagClickOnSave && !string.IsNullOrWhiteSpace(Settings.Email) && !option)
                            {
                                await CheckEmailStatus();
                            }
                        }
                        jsonString = "";
                    }
                }
                catch (Exception)
                {
                    loading.IsVisible = false;
                    cg_info.IsVisible = true;
                    agency_info.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Live email check on each text change. Failing text turns red, and Submit treats red as
        /// invalid. If the new text is null, Contains throws, the empty catch swallows it, and the
        /// color stays as it was.
        /// </summary>
        private void entry_TextChanged(Object sender, TextChangedEventArgs e)
        {
            try
            {
                var txt = e.NewTextValue;
                if(!ValidateEmail(txt))
                {
                    entry_email.TextColor = Color.Red;
                }else
                {
                    entry_email.TextColor = Color.Black;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true when the text contains both "@" and "." anywhere, in any order. So "a.b@c"
        /// passes, while "name@host" and "name.host" fail. An empty string fails.
        /// </summary>
        bool ValidateEmail(string txt)
        {
            if(txt.Contains("@")&&txt.Contains("."))
            {
                return true;
            }

            return false;
        }
    }
}
