/*
 * Lets the user invite someone into the care circle of the current care client, either by picking
 * a caregiver from a list fetched from the server or by typing a name, email or mobile number and
 * country code. Every server call posts a JSON body keyed by Settings.CareClientId with
 * Settings.SessionId as the Authorization header, logs the endpoint, status and request through
 * Segment_Analytics, and on a 401 shows the session-expiry alert and logs out. Three overlays
 * share the screen: overlay marks a call in progress, overlay_caregivers shows the fetched list
 * and overlay_invite shows the manual form. Invite_Clicked and Cancel_Clicked switch between the
 * list and the form.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Invite_CareProviders : ContentPage
    {
        /// <summary>
        /// Holds the value passed to the second constructor and stays empty when the parameterless
        /// one is used.
        /// </summary>
        string choice = "";
        public Invite_CareProviders()
        {
            InitializeComponent();
            Segment_Analytics.Segment_Screen("Invite Care Providers");
            // The list loads in the background, so the constructor returns before the request
            // finishes; GetCaregiversList shows and hides the busy overlay itself.
            GetCaregiversList();
        }
        public Invite_CareProviders(string choice)
        {
            // This constructor neither logs the screen view nor loads the list, so the list has no
            // items until Cancel_Clicked fetches them.
            InitializeComponent();
            this.choice = choice;
        }
        async void SendInvite_Clicked(Object sender, System.EventArgs e)
        {
            try
            {
                // Checks run in order: first name, last name, contact, country code, then length.
                // The first failing field gets focus and the handler returns without sending
                // anything.
                if (String.IsNullOrWhiteSpace(entry_firstName.Text))
                {
                    entry_firstName.Focus();
                    return;

                }
                if (String.IsNullOrWhiteSpace(entry_lastName.Text))
                {
                    entry_lastName.Focus();
                    return;

                }
                // At least one of mobile or email must be filled; when both are blank, the email
                // entry is focused.
                if (String.IsNullOrWhiteSpace(entry_mobile.Text) && String.IsNullOrWhiteSpace(entry_email.Text))
                {
                    if (String.IsNullOrWhiteSpace(entry_email.Text))
                    {
                        entry_email.Focus();
                        return;
                    }
                    else
                    {
                        entry_mobile.Focus();
                        return;
                    }

                }
                // The country code is required even when only an email is given.
                if (String.IsNullOrWhiteSpace(entry_countryCode.Text))
                {
                    entry_countryCode.Focus();
                    return;

                }
                // Rejects only when the mobile has nine or fewer characters and the country code
                // has fewer than two. For example, mobile "12345" with code "1" is rejected, but
                // the same mobile with "+1" passes, and so does an empty mobile with "+1".
                if ((entry_mobile.Text ?? "").Length <= 9 && entry_countryCode.Text.Length < 2)
                {
                    entry_mobile.Focus();
                    return;
                }
                // Hidden again after the request on every non-throwing path and in the catch
                // block.
                overlay.IsVisible = true;
                using (var cl = new HttpClient())
                {
                    JObject reqbody = new JObject();
                    // Fields are sent as typed, so a contact field the user left blank goes out as
                    // an empty string or null.
                    reqbody.Add("careClientUUID", Settings.CareClientId);
                    reqbody.Add("requestPersonEmailId", entry_email.Text);
                    reqbody.Add("requestPersonMobileNo", entry_mobile.Text);
                    reqbody.Add("requestPersonFirstName", entry_firstName.Text);
                    reqbody.Add("requestPersonLastName", entry_lastName.Text);
                    reqbody.Add("countryCode", entry_countryCode.Text);
                    // Each call uses a new HttpClient, so the Authorization header is added
                    // exactly once per client.
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    // reqJSON is used only for logging; the body actually posted is
                    // reqbody.ToString().
                    var reqJSON = JsonConvert.SerializeObject(reqbody);
                    
                    var postResult = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.sendRequest, new StringContent(reqbody.ToString(), Encoding.UTF8, "application/json"));
                    // The status is logged before success is checked, so failed calls are recorded
                    // too.
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.sendRequest, postResult.StatusCode.ToString() ?? "", "", reqJSON);
                    if (postResult.IsSuccessStatusCode == true)
                    {
                        await DisplayAlert("Message", "An invitation has been send to " + entry_firstName.Text +" "+ entry_lastName.Text +" through email/sms. Meanwhile you can see status of your invitation in pending requests." , "Ok");
                        // The fields are cleared only on success, so a failed request keeps the
                        // input for another try. The country code is kept either way.
                        entry_firstName.Text = "";
                        entry_lastName.Text = "";
                        entry_mobile.Text = "";
                        entry_email.Text = "";


                    }
                    else
                    {

                        // Only a 401 produces a message, followed by a logout. A 404, a 500 or any
                        // other failure status ends with no message.
                        if (postResult.StatusCode != HttpStatusCode.NotFound && postResult.StatusCode != HttpStatusCode.InternalServerError)
                        {
                            if (postResult.StatusCode.Equals(HttpStatusCode.Unauthorized))
                            {
                                await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                                Cruiser_Constants.SessionInvalidLogout();
                            }
                        }
                    }


                }




                overlay.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Any exception, such as a network failure, is logged and the overlay is hidden
                // without telling the user.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "SendInvite_Clicked(object sender, System.EventArgs e)", "Invite_CareProviders");
                overlay.IsVisible = false;
            }
        }
        /// <summary>
        /// Posts the client id to the getTelteNoUsers endpoint and, on success, binds the
        /// deserialized dataList to the caregivers list. The list overlay is shown only when the
        /// list has at least one entry, so an empty result leaves the overlays as they were.
        /// </summary>
        async Task GetCaregiversList()
        {
            overlay.IsVisible = true;
            try
            {
                using (var cl = new HttpClient())
                {
                    JObject reqbody = new JObject();
                    reqbody.Add("careClientUUID", Settings.CareClientId);

                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    var reqJSON = JsonConvert.SerializeObject(reqbody);
                    var postResult = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getTelteNoUsers, new StringContent(reqbody.ToString(), Encoding.UTF8, "application/json"));
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getTelteNoUsers, postResult.StatusCode.ToString() ?? "", "", reqJSON);
                    if (postResult.IsSuccessStatusCode == true)
                    {
                        var result = await postResult.Content.ReadAsStringAsync();
                        Res_GetTelteNoUsers res = JsonConvert.DeserializeObject<Res_GetTelteNoUsers>(result);
                        if (res.dataList.Length > 0)
                        {
                            overlay_caregivers.IsVisible = true;
                            caregivers.ItemsSource = res.dataList;
                        }

                    }
                    else
                    {

                        // A 404 or a 500 is reported to the user as no caregiver being available
                        // in their area.
                        if (postResult.StatusCode == HttpStatusCode.NotFound || postResult.StatusCode == HttpStatusCode.InternalServerError)
                        {

                            var result = await postResult.Content.ReadAsStringAsync();
                            await DisplayAlert("Message", "No caregiver is available in your area", "Ok");
                        }
                        else if (postResult.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                    }


                }




            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetCaregiversList()", "Invite_CareProviders");
            }
            // Sits outside the try block, so the busy overlay is hidden after both success and an
            // exception.
            overlay.IsVisible = false;
        }
        /// <summary>
        /// Invites an existing caregiver whose UUID is taken from the ClassId of the tapped button.
        /// Unlike the manual form, this body carries requestType "appuser" and a caregiverUUID
        /// instead of the name and contact fields.
        /// </summary>
        async void Add_Clicked(Object sender, System.EventArgs e)
        {
            overlay.IsVisible = true;
            try
            {
                using (var cl = new HttpClient())
                {
                    JObject reqbody = new JObject();
                    reqbody.Add("careClientUUID", Settings.CareClientId);
                    reqbody.Add("requestType", "appuser");
                    // The sender must be a Button. Otherwise the as-cast yields null, the
                    // resulting exception goes to the catch block, and no request is sent.
                    reqbody.Add("caregiverUUID", (sender as Button).ClassId);

                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    var reqJSON = JsonConvert.SerializeObject(reqbody);
                    var postResult = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.sendRequest, new StringContent(reqbody.ToString(), Encoding.UTF8, "application/json"));
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.sendRequest, postResult.StatusCode.ToString() ?? "", "", reqJSON);
                    if (postResult.IsSuccessStatusCode == true)
                    {
                        await DisplayAlert("Message", "An invitation has been send through email/sms. Meanwhile you can see status of your invitation in sent requests.", "Ok");
                        // Refetches the list so it reflects the new invitation; the call is not
                        // awaited.
                        GetCaregiversList();


                    }
                    else
                    {

                        // Here a 404 or a 500 shows no message; only a 401 leads to the expiry
                        // alert and logout.
                        if (postResult.StatusCode == HttpStatusCode.NotFound || postResult.StatusCode == HttpStatusCode.InternalServerError)
                        {

                            var result = await postResult.Content.ReadAsStringAsync();
                        }
                        else if (postResult.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                    }


                }




            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Add_Clicked", "Invite_CareProviders");
            }
            overlay.IsVisible = false;
        }
        void Invite_Clicked(Object sender, System.EventArgs e)
        {
            // Switches to the manual invite form, hiding the caregiver list and the busy overlay.
            overlay_caregivers.IsVisible = false;
            overlay.IsVisible = false;
            overlay_invite.IsVisible = true;
        }
        void Cancel_Clicked(Object sender, System.EventArgs e)
        {
            // Returns to the caregiver list and reloads it from the server, so it matches any
            // invitation sent from the form.
            overlay_caregivers.IsVisible = true;
            overlay.IsVisible = false;
            overlay_invite.IsVisible = false;
            GetCaregiversList();
        }
    }
}
