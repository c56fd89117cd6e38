/*
 * Lets a caregiver invite people into a care circle, either by picking an existing app user from a
 * list or by filling in a contact form for someone new. The page loads the selectable users when
 * it is constructed, and the cancel and add handlers reload that list. All three web calls post a
 * JSON body carrying the session token and the caregiver's UUID, and both kinds of invite go to
 * the same send endpoint with different fields. Each call shows the shared busy overlay while it
 * runs, reports the request (minus the token) and the response to Segment analytics, and logs any
 * exception there instead of showing it. The navigation handlers toggle between two panels, the
 * user list and the invite form.
 */
using Garsania.Data;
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

namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle
{
    public partial class Invite_Form : ContentPage
    {
        string choice = "";

        #region CONSTRUCTOR
        public Invite_Form()
        {
            InitializeComponent();

            // The returned task is not awaited, so the constructor finishes and the page can
            // appear while the list is still loading; errors are handled inside the method itself.
            GetCareCruiserList();
        }

        #endregion

        #region SEND INVITE EVENT
        /// <summary>
        /// Checks the form fields in order, moves focus to the first one that fails and returns
        /// without any request; otherwise it posts the invite and reports the outcome in an alert.
        /// </summary>
        private async void SendInvite_Clicked(object sender, EventArgs e)
        {
            try
            {
                //Validations
                if (string.IsNullOrWhiteSpace(entry_firstName.Text))
                {
                    entry_firstName.Focus();
                    return;
                }

                if (string.IsNullOrWhiteSpace(entry_lastName.Text))
                {
                    entry_lastName.Focus();
                    return;
                }

                // Either a mobile number or an email is enough; validation stops only when both
                // are blank, and focus then lands on the email entry.
                if (string.IsNullOrWhiteSpace(entry_mobile.Text) && string.IsNullOrWhiteSpace(entry_email.Text))
                {
                    if (string.IsNullOrWhiteSpace(entry_email.Text))
                    {
                        entry_email.Focus();
                        return;
                    }

                    entry_mobile.Focus();
                    return;
                }

                if (string.IsNullOrWhiteSpace(entry_countryCode.Text))
                {

                    entry_countryCode.Focus();
                    return;
                }

                // Blocks only when the mobile is at most 9 characters and the country code is also
                // under 2 characters: mobile "12345" with code "1" stops here, while the same
                // mobile with code "+1" passes. An empty mobile counts as length 0 through the ??
                // fallback.
                if ((entry_mobile.Text ?? "").Length <= 9 && entry_countryCode.Text.Length < 2)
                {
                    entry_mobile.Focus();
                    return;
                }


                overlay.IsVisible = true;

                using (var cl = new HttpClient())
                {
                    JObject jobj = new JObject();
                    jobj.Add("jwtToken", LocalDB.Settings.SessionId);
                    jobj.Add("caregiverUUID", LocalDB.Settings.EmployeUUID);
                    jobj.Add("requestPersonEmailId", entry_email.Text);
                    jobj.Add("requestPersonMobileNo", entry_mobile.Text);
                    jobj.Add("requestPersonFirstName", entry_firstName.Text);
                    jobj.Add("requestPersonLastName", entry_lastName.Text);
                    jobj.Add("countryCode", entry_countryCode.Text);

                    // DeepClone is needed because removing the token from jobj itself would also
                    // strip it from the request body built below.
                    JObject logJson = (JObject)jobj.DeepClone();
                    logJson.Remove("jwtToken");
                    string reqJSON = JsonConvert.SerializeObject(logJson);

                    // The body is built from jobj.ToString(), while reqJSON goes only to
                    // analytics. reqJSON comes from a copy without jwtToken, so the session token
                    // is not logged.
                    var request = await cl.PostAsync(Constants.baseUrl + Constants.sendCgRequest, new StringContent(jobj.ToString(), Encoding.UTF8, "application/json"));
                    var response = await request.Content.ReadAsStringAsync();

                    var _response = JsonConvert.DeserializeObject<JsonResponse_GetCareCruiserUsers>(response);

                    //Sent Analytic events to segment
                    Segment_Analytics.Segment_Webservice(Constants.sendCgRequest, request.StatusCode.ToString() ?? "", response, reqJSON);

                    // Any 2xx status counts as sent.
                    if (request.IsSuccessStatusCode)
                    {
                        {
                            //Show alert success
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_invite_sentSuccess_1+" " + entry_firstName.Text +" "+ entry_lastName.Text+ AppResources.alert_invite_sentSuccess_2, AppResources.alert_ok);

                            // Fields are cleared only after the alert is dismissed, because the
                            // alert text reads the first and last names before this point.
                            entry_firstName.Text = "";
                            entry_lastName.Text = "";
                            // The country code is left as it was for a second invite.
                            entry_mobile.Text = "";
                            entry_email.Text = "";
                        }
                    }
                    else if (request.StatusCode == HttpStatusCode.NotFound || request.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        var resBody = await request.Content.ReadAsStringAsync();
                        //Show alert
                        await DisplayAlert(AppResources.alert_error, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                    }

                }
                // Reached after any status; failures other than 404 and 500, for example a 400,
                // only hide the overlay and show no alert.
                overlay.IsVisible = false;
            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;

                //Push Segment exception
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "SendInvite_Clicked(object sender, System.EventArgs e)", "Invite_CareProviders");
            }
        }
        #endregion SEND INVITE EVENT

        #region GET CAREPROVIDERS LIST
        /// <summary>
        /// Fetches the users the caregiver can add and binds them to the list, making the list
        /// panel visible only when at least one entry comes back.
        /// </summary>
        private async Task GetCareCruiserList()
        {
            // The overlay is shown before the try and hidden after the catch, so it is hidden
            // again whether the call succeeds, fails or throws.
            overlay.IsVisible = true;

            try
            {
                using (var cl = new HttpClient())
                {
                    JObject jobj = new JObject();
                    jobj.Add("jwtToken", LocalDB.Settings.SessionId);
                    jobj.Add("caregiverUUID", LocalDB.Settings.EmployeUUID);

                    JObject logJson = (JObject)jobj.DeepClone();
                    logJson.Remove("jwtToken");
                    string reqJSON = JsonConvert.SerializeObject(logJson);

                    var request = await cl.PostAsync(Constants.baseUrl + Constants.getCareCruiserUsers, new StringContent(jobj.ToString(), Encoding.UTF8, "application/json"));
                    var response = await request.Content.ReadAsStringAsync();

                    var _response = JsonConvert.DeserializeObject<JsonResponse_GetCareCruiserUsers>(response);

                    //Sent Analytic events to segment
                    Segment_Analytics.Segment_Webservice(Constants.getCareCruiserUsers, request.StatusCode.ToString() ?? "", response, reqJSON);

                    if (request.IsSuccessStatusCode)
                    {
                        // An empty dataList leaves the list and the panel as they were; a missing
                        // dataList throws here, and the catch logs it.
                        if (_response.dataList.Length > 0)
                        {
                            // Clears the old rows before the new array is bound.
                            caregivers.ItemsSource = null;
                            overlay_caregivers.IsVisible = true;
                            caregivers.ItemsSource = _response.dataList;
                        }
                    }
                    else if (request.StatusCode == HttpStatusCode.NotFound || request.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        //Show alert
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_invite_noUserFound, AppResources.alert_ok);
                        // On 404 or 500 the list is emptied, but the list panel's visibility is
                        // not changed.
                        caregivers.ItemsSource = null;
                    }
                }
            }
            catch (Exception ex)
            {
                //Push Segment exception
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetCaregiversList()", "Invite_CareProviders");
            }

            overlay.IsVisible = false;
        }
        #endregion GET CAREPROVIDERS LIST

        #region INDIVIDUAL ADD EVENT
        /// <summary>
        /// Sends an invite for one listed user, whose UUID is carried in the tapped button's
        /// ClassId, then reloads the list on success.
        /// </summary>
        private async void Add_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;

            try
            {

                using (var cl = new HttpClient())
                {
                    JObject jobj = new JObject();
                    jobj.Add("jwtToken", LocalDB.Settings.SessionId);
                    jobj.Add("caregiverUUID", LocalDB.Settings.EmployeUUID);
                    // Marks this as an invite of an existing app user, unlike the form handler,
                    // which sends name and contact fields to the same endpoint.
                    jobj.Add("requestType", "appuser");
                    // If the sender is not a Button, the as-cast yields null and the ClassId read
                    // throws, which the catch below logs.
                    jobj.Add("careClientUUID", (sender as Button).ClassId);

                    JObject logJson = (JObject)jobj.DeepClone();
                    logJson.Remove("jwtToken");
                    string reqJSON = JsonConvert.SerializeObject(logJson);

                    var request = await cl.PostAsync(Constants.baseUrl + Constants.sendCgRequest, new StringContent(jobj.ToString(), Encoding.UTF8, "application/json"));
                    var response = await request.Content.ReadAsStringAsync();

                    var _response = JsonConvert.DeserializeObject<JsonResponse_GetCareCruiserUsers>(response);

                    //Sent Analytic events to segment
                    Segment_Analytics.Segment_Webservice(Constants.sendCgRequest, request.StatusCode.ToString() ?? "", response, reqJSON);

                    // The list reload that follows is not awaited; it shows the overlay before its
                    // first await and returns, so this method's final line hides the overlay while
                    // the reload is still running.
                    if (request.IsSuccessStatusCode)
                    {
                        //Show alert
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_invite_singleInviteSent, AppResources.alert_ok);

                        //Refresh caregiverList
                        GetCareCruiserList();
                    }
                    else if (request.StatusCode == HttpStatusCode.NotFound || request.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        //Show alert
                        await DisplayAlert(AppResources.alert_alert, AppResources.alert_invite_sentFail, AppResources.alert_ok);
                    }

                }
                    
                
            }
            catch (Exception ex)
            {
                //Push Segment exception
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Add_Clicked", "Invite_CareProviders");
            }
            overlay.IsVisible = false;
        }
        #endregion INDIVIDUAL ADD EVENT

        #region NAVIGATION EVENTS
        /// <summary>
        /// Switches from the user list to the invite form and hides the busy overlay as well.
        /// </summary>
        private void Invite_Clicked(object sender, EventArgs e)
        {
            overlay_caregivers.IsVisible = false;

            overlay.IsVisible = false;
            overlay_invite.IsVisible = true;
        }

        /// <summary>
        /// Returns to the user list and reloads it from the server without awaiting the call.
        /// </summary>
        private void Cancel_Clicked(object sender, EventArgs e)
        {
            overlay_caregivers.IsVisible = true;

            overlay.IsVisible = false;
            overlay_invite.IsVisible = false;

            GetCareCruiserList();
        }
        #endregion NAVIGATION EVENTS
    }
}
