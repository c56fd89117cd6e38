/*
 * Page where a caregiver asks for account deletion by submitting notes. The submit handler checks
 * the notes, builds a JSON body from values in the local settings, posts it to the delete-account
 * endpoint, logs the exchange to Segment analytics and shows the result in an alert. The loading
 * indicator is shown before the request and hidden on both the normal and the exception path. Any
 * exception is tracked with the user's email and stack trace, and a failure alert is shown.
 */
using System;
using System.Net.Http;
using System.Text;
using Garsania.Data;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Garsania.Views.Care_Worker.Home.Home_Page;

namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteAccount : ContentPage
    {
        public DeleteAccount()
        {
            InitializeComponent();
        }

        async void btnSubmit_Clicked(System.Object sender, System.EventArgs es)
        {
            try
            {
                // Empty or whitespace-only notes stop here, before any network call or indicator
                // change.
                if (string.IsNullOrWhiteSpace(inputNotes.Text))
                {
                    await DisplayAlert(AppResources.alert_alert, "Please enter notes", AppResources.alert_ok);
                    return;
                }

                using (HttpClient cl = new HttpClient())
                {
                    indicatorLayout.IsVisible = true;

                    JObject json = new JObject();
                    json.Add("caregiverNote", inputNotes.Text);
                    json.Add("loginUUID", LocalDB.Settings.EmployeUUID);
                    // Name holds "first last" for a caregiver.
                    json.Add("firstName", LocalDB.Settings.Name.Split(' ')[0]);
                    // The last name is everything after the first space. For example, "Ana Maria
                    // Lopez" gives firstName "Ana" and lastName "Maria Lopez". A one-word name
                    // gives an empty lastName.
                    json.Add("lastName", LocalDB.Settings.Name.Contains(" ") ? LocalDB.Settings.Name.Substring(LocalDB.Settings.Name.IndexOf(' ') + 1) : "");
                    json.Add("uuid", LocalDB.Settings.EmployeUUID);

                    var reqJSON = JsonConvert.SerializeObject(json);
                    var request = await cl.PostAsync(Constants.baseUrl + Constants.deleteAccount, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));

                    // A non-success status throws here, so control jumps to the catch block, which
                    // hides the indicator and shows the failure alert.
                    request.EnsureSuccessStatusCode();
                    string data = await request.Content.ReadAsStringAsync();
                    JsonAddEmailAddress_Res res = JsonConvert.DeserializeObject<JsonAddEmailAddress_Res>(data);

                    // Logs the endpoint, the response code, the raw response text and the
                    // serialized request body.
                    Segment_Analytics.Segment_Webservice(Constants.deleteAccount, res.responseCode, data, reqJSON);

                    indicatorLayout.IsVisible = false;

                    if (request.IsSuccessStatusCode)
                    {
                        await DisplayAlert("Success", "Your request for account deletion is submitted successfully.", "Ok");
                    }
                    else
                    {
                        await DisplayAlert("Failed", "Request failed, Please try again later", "Ok");
                    }
                }
            }
            catch (Exception ex)
            {
                // The indicator has to be hidden here too, because an exception skips the hide
                // call in the try block.
                indicatorLayout.IsVisible = false;
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception in Call Agency List WS",
                new Segment.Model.Properties()
                {
                    {
                        "User Email", LocalDB.Settings.Email
                    },
                    {
                        "Exception", ex.StackTrace
                    },
                    {
                        "Exception WS", Constants.deleteAccount
                    },
                    {
                        "Exception Message", ex.Message
                    },
                    {
                        "Exception Class", "DeleteAccount/btnSubmit_Clicked"
                    }
                });
                await DisplayAlert("Failed", "Request failed, Please try again later", "Ok");
            }
        }
    }
}
