/*
 * Lets a care worker edit their saved profile and send it to the server. The constructor fills the
 * form from the locally stored Settings and the bundled list of US states. The radio handler
 * records the "work for" choice in strWorkFor, and the email TextChanged handler colours the email
 * entry red when the text fails a basic check. On submit, the form is validated, including that
 * colour, and then posted as JSON. Only a "102" response code writes the edited values back into
 * Settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.OtherModels;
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

namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Edit_Profile : ContentPage
    {
        /// <summary>
        /// Backs picker_state as its ItemsSource, so a picker SelectedIndex is also an index into
        /// this list; the constructor and submit both rely on that to turn a selection into a state
        /// value.
        /// </summary>
        List<State_Data> states = new List<State_Data>();
        /// <summary>
        /// Taken once from the stored profile image, or empty when none is stored, and sent
        /// unchanged as "img_url" on submit.
        /// </summary>
        private string img_url = Settings.ProfileImage ?? "";
        /// <summary>
        /// Holds one of the fixed English values "Myself", "A Home Care Agency" or "Others", or
        /// empty when nothing is chosen; submit refuses to send while it is empty.
        /// </summary>
        private string strWorkFor = "";
        public Edit_Profile()
        {
            InitializeComponent();
            // The states come from a JSON string constant, so the picker needs no network call to
            // fill.
            US_StateData us_stateData = JsonConvert.DeserializeObject<US_StateData>(Constants.us_statesJson);
            states = us_stateData.state_dataList.ToList();

            picker_state.ItemsSource = states;

            entry_email.Text = Settings.Email;
            entry_city.Text = Settings.City;
            entry_address1.Text = Settings.Address;
            entry_address2.Text = Settings.AddressLine;
            entry_postal.Text = Settings.PostalCode;
            if(!string.IsNullOrWhiteSpace(Settings.State))
            {
                // Selects the state whose value equals the saved Settings.State, so a saved value
                // is shown as its picker entry.
                var stes = states.Where(arg => arg.value.Equals(Settings.State)).ToList();
                picker_state.SelectedIndex = states.IndexOf(stes[0]);
            }
          
            // The first space-separated part is the first name and the rest the last name, so
            // "Mary Ann Smith" loads as first "Mary", last "Ann Smith"; an empty name leaves one
            // empty part and the first-name field blank.
            string[] name = Settings.Name.Split(new[] { ' ' }, 2);
            entry_first_name.Text = name[0];
            if (name.Count() > 1)
            {
                entry_last_name.Text = name[1];
            }

            // A saved value other than the three known ones still goes into strWorkFor but leaves
            // every radio unchecked.
            if (!string.IsNullOrWhiteSpace(Settings.CGWorkFor))
            {
                strWorkFor = Settings.CGWorkFor;
                if (Settings.CGWorkFor.Equals("Myself"))
                {
                    this.radioMySelf.IsChecked = true;
                }
                else if (Settings.CGWorkFor.Equals("A Home Care Agency"))
                {
                    this.radioHCA.IsChecked = true;
                }
                else if (Settings.CGWorkFor.Equals("Others"))
                {
                    this.radioOthers.IsChecked = true;
                }
            }
        }

        private async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            loading.IsVisible = true;
            // Nothing is posted unless the cg_info section is visible; otherwise the method only
            // hides the spinner at its end.
            if (cg_info.IsVisible)
            {
                #region  submit data
                try
                {
                  
                    using (HttpClient httpClient = new HttpClient())
                    {
                        // Each check below focuses the failing control, hides the spinner and
                        // returns before any request is built, so the server never sees a form
                        // that fails them.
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
                        // The red text colour is the validity flag that entry_TextChanged sets; an
                        // email such as "a@b" is rejected here even though it is not blank.
                        Color colr = entry_email.TextColor;
                        if (colr.Equals(Color.Red))
                        {
                            entry_email.Focus();
                            loading.IsVisible = false;
                            return;
                        }
                        if (string.IsNullOrWhiteSpace(entry_postal.Text))
                        {
                            entry_postal.Focus();
                            loading.IsVisible = false;
                            return;
                        }
                        // No work-for choice marks the first radio red; RadioMySelf_Clicked sets
                        // every circle back to grey once a choice is made.
                        if (string.IsNullOrWhiteSpace(strWorkFor))
                        {
                            radioMySelf.Focus();
                            radioMySelf.CircleColor = Color.Red;
                            loading.IsVisible = false;
                            return;
                        }


                        // "country" is always "USA", and "lastName" may be null or empty; the
                        // session token travels in the body as "jwtToken".
                        JObject jObject = new JObject();
                        jObject.Add("email", entry_email.Text);
                        jObject.Add("mobilePhone", Settings.MobilePhone);
                        jObject.Add("img_url", img_url);
                        jObject.Add("firstName", entry_first_name.Text);
                        jObject.Add("lastName", entry_last_name.Text);
                        jObject.Add("address", entry_address1.Text);
                        jObject.Add("addressLine", entry_address2.Text);
                        jObject.Add("city", entry_city.Text);
                        jObject.Add("postalCode", entry_postal.Text);
                        jObject.Add("country", "USA");
                        jObject.Add("profileAccess", checkbox_profile.IsChecked);
                        jObject.Add("jwtToken", Settings.SessionId);
                        jObject.Add("workFor", strWorkFor);
                        // "state" is added only when a picker item is selected, so the key is
                        // absent rather than empty when none is.
                        if (picker_state.SelectedIndex > -1)
                        {

                            jObject.Add("state", states[picker_state.SelectedIndex].value);
                        }

                        // This serialized copy is used only for the analytics call below; the
                        // request body is built from the same object.
                        string data_request = JsonConvert.SerializeObject(jObject);

                        var content = new StringContent(jObject.ToString(), System.Text.Encoding.UTF8, "application/json");
                        var response = await httpClient.PostAsync(Constants.baseUrl + Constants.addCgEmailAddress, content);
                        // A non-success HTTP status throws here and is handled by the catch block,
                        // which skips every response-code branch.
                        response.EnsureSuccessStatusCode();
                        var stringResult = await response.Content.ReadAsStringAsync();
                        var responseData = JsonConvert.DeserializeObject<Home_Page.JsonAddEmailAddress_Res>(stringResult);

                        // Every parsed response is logged with the endpoint, its response code,
                        // the raw response text and the request JSON.
                        Segment_Analytics.Segment_Webservice(Constants.addCgEmailAddress, responseData.responseCode, stringResult, data_request);

                        // Only code "102" updates the local Settings; every other code leaves the
                        // stored profile as it was.
                        if (responseData.responseCode.Equals("102"))
                        {
                            Settings.Address = entry_address1.Text;
                            Settings.AddressLine = entry_address2.Text;
                            Settings.City = entry_city.Text;
                            if (picker_state.SelectedIndex > -1)
                            {
                                Settings.State = states[picker_state.SelectedIndex].value;
                            }
                            Settings.PostalCode = entry_postal.Text;
                            Settings.CGWorkFor = strWorkFor;
                            // The name is joined with a single space, matching the constructor's
                            // split, so first "Mary" and last "Ann Smith" is stored as "Mary Ann
                            // Smith" and loads back the same way.
                            if (!string.IsNullOrWhiteSpace(entry_last_name.Text))
                            {
                                Settings.Name = entry_first_name.Text + " " + entry_last_name.Text;
                            }
                            else
                            {
                                Settings.Name = entry_first_name.Text;
                            }
                            // A changed email is stored as unverified, and the app's main page is
                            // replaced with a new navigation stack rooted at Profile_Complete
                            // before the alert is shown.
                            if (Settings.Email != entry_email.Text)
                            {
                                Settings.Email = entry_email.Text;
                                Settings.isEmailVerified = false;
                                Application.Current.MainPage = new NavigationPage(new Profile_Complete())
                                {
                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                    BarTextColor = Color.White
                                };
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_home_emailVerify, AppResources.alert_ok);

                            }
                            else
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.edit_profile_alert, AppResources.alert_ok);

                            }
                            // Runs after either alert, so Settings.Email here is the email just
                            // saved.
                            Segment.Analytics.Client.Track(Settings.MobilePhone, "Caregiver has entered email address", new Dictionary<string, object>
                                {
                                    { "User Email", Settings.Email}
                                });

                        }
                        else if (responseData.responseCode.Equals("104"))
                        {
                            // Code "104" is only tracked; no alert is shown.
                            Analytics.Client.Track(Settings.MobilePhone, "Caregiver email address not saved.", new Properties()
                            {
                                {"Response Code","104" }
                            });
                        }
                        else if (responseData.responseCode.Equals("109"))
                        {

                            string sting = "";
                            // Every character except the last four is masked, so "5551234567"
                            // becomes "******4567"; a number of four characters or fewer is shown
                            // in full.
                            char[] digits = responseData.oldMobileNo.ToCharArray();
                            for (int idx = 0; idx < digits.Length; idx++)
                            {
                                if (idx == digits.Length - 1
                                    || idx == digits.Length - 2
                                    || idx == digits.Length - 3
                                    || idx == digits.Length - 4)
                                {
                                    sting += digits[idx].ToString();
                                }
                                else
                                {
                                    sting += "*";
                                }
                            }
                            // The masked number is appended to the alert title so that the user
                            // can recognise the account the email already belongs to.
                            await DisplayAlert(AppResources.alert_home_alreadyConnect + sting, AppResources.alert_home_connectMobile, AppResources.alert_ok);
                            Analytics.Client.Track(Settings.MobilePhone, "This email is already connected", new Properties()
                                {
                                    {"Masked String" ,sting },
                                    {"Email" ,entry_email.Text }
                                });
                            loading.IsVisible = false;
                            sting = null;
                        }
                        else
                        {
                            // An unrecognised code is tracked with its code and message, without
                            // an alert.
                            Analytics.Client.Track(Settings.MobilePhone, "Caregiver email address not saved.", new Properties()
                            {
                                {"Response Code",responseData.responseCode },
                                {"Response", responseData.responseMessage },

                            });
                            loading.IsVisible = false;
                        }
                   

                    }

                }
                catch (Exception ex)
                {
                    // Any failure in the block, whether a network error, a non-success status or a
                    // response that does not parse, ends here: the spinner is hidden and the
                    // exception is tracked.
                    loading.IsVisible = false;
                    Analytics.Client.Track(Settings.MobilePhone, "Exception: Caregiver email address not saved.", new Properties()
                    {
                        {"Exception Code",ex.Message },
                         {"Exception", ex.StackTrace },
                        { "Function", "BtnSubmit_Clicked" }

                    });
                }

                #endregion
            }
            // Hides the spinner on every path, including after a "102" success, whose branch does
            // not hide it itself.
            loading.IsVisible = false;
        }
        private  void RadioMySelf_Clicked(object sender, EventArgs es)
        {
            try
            {
                // The tapped radio is identified by its displayed text, compared against the
                // localized radio labels, while the value stored is a fixed English string that
                // does not depend on the language.
                RadioButton rbtn = (RadioButton)sender;
                // This cast throws when the radio's parent is not a RadioButtonGroupView; the
                // throw comes before strWorkFor is assigned, so it keeps its previous value.
                int outPut = ((RadioButtonGroupView)rbtn.Parent).SelectedIndex;
                var text = rbtn.Text;
                if (rbtn.Text.Equals(AppResources.radio_Myself))
                {
                    strWorkFor = "Myself";
                }
                else if (rbtn.Text.Equals(AppResources.radio_HCA))
                {
                    strWorkFor = "A Home Care Agency";
                }
                else
                {
                    // Any text that matches neither of the first two labels is treated as
                    // "Others".
                    strWorkFor = "Others";
                }

                // Sets all three circles back to grey, clearing the red mark that a failed submit
                // puts on the first radio.
                this.radioMySelf.CircleColor = Color.FromHex("#FF4B4B4B");
                this.radioHCA.CircleColor = Color.FromHex("#FF4B4B4B");
                this.radioOthers.CircleColor = Color.FromHex("#FF4B4B4B");
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception" , ex.StackTrace },
                    {"Exception Message", ex.Message },
                    {"Exception Class", "Edit_Profile" },
                    {"Function" , "RadioMySelf_Clicked" }
                });
            }
        }
        private void PickImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Pushes an InviteContacts page without awaiting the push.
                Navigation.PushAsync(new InviteContacts());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    {"Exception" , ex.StackTrace },
                    {"Exception Message", ex.Message },
                    {"Exception Class", "profileHome" },
                    {"Function" , "PickImage_Tapped" }
                });
            }
        }
        /// <summary>
        /// Runs on every edit of the email entry, so its text colour always reflects the latest
        /// text, and submit reads that colour.
        /// </summary>
        private void entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var input = e.NewTextValue;
                // The catch below swallows any exception, such as one from null text, and leaves
                // the colour unchanged.
                if (!ValidateEmail(input))
                {
                    entry_email.TextColor = Color.Red;
                }
                else
                {
                    entry_email.TextColor = Color.Black;
                }
            }
            catch (Exception)
            {

            }

        }
        bool ValidateEmail(string txt)
        {
            if (txt.Contains("@") && txt.Contains("."))
            {
                return true;
            }

            return false;
        }
    }
}
