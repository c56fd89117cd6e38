/*
 * Shows a care worker's certificates, grouped by the agencies the worker is linked to. The
 * constructor starts the agency lookup without awaiting it. When that lookup succeeds, it fills
 * the picker and selects the first agency. The picker's change handler stores that agency's
 * caregiverId in uuid and loads that agency's certificates into a bound collection. Both requests
 * show the shared overlay, and the certificate load, the alert paths or a catch block hides it
 * again. Exceptions are sent to Segment analytics instead of being shown to the user, and tapping
 * a certificate label opens its url.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Models;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    public partial class Certificates : ContentPage
    {
        /// <summary>
        /// Caregiver id of the selected agency, sent as "uuid" to the certificates endpoint; the
        /// picker handler rewrites it on every selection.
        /// </summary>
        string uuid = "";

        List<CG_GetCertificates> cg_certi = new List<CG_GetCertificates>();
        List<AgencyContactList> listCertificates = new List<AgencyContactList>();
        List<Agencylist> agencyList;
        int agencySelectedIndex;
        bool alertNo;

        /// <summary>
        /// Bound to certificatesListView. It is cleared at the start of every certificate fetch, so
        /// switching agency replaces the rows instead of appending to them.
        /// </summary>
        ObservableCollection<GetCGCertificates> allCertificates = new ObservableCollection<GetCGCertificates>();

        public Certificates()
        {
            InitializeComponent();
            agencyList = new List<Agencylist>();
            // Not awaited, so the page finishes constructing while the request runs, and any
            // exception stays inside the method's own catch.
            getAgencyList();
        }

        /// <summary>
        /// Posts the stored email to the agency-list endpoint and fills the picker from the reply.
        /// Selecting the first agency is what starts the first certificate load.
        /// </summary>
        private async Task getAgencyList()
        {
            try
            {
                overlay.IsVisible = true;
                using (HttpClient cl = new HttpClient())
                {
                    string _contentType = "application/json";
                    JObject oJsonObject = new JObject();
                    oJsonObject.Add("jwtToken", "");
                    oJsonObject.Add("email", LocalDB.Settings.Email);
                    var request = await cl.PostAsync(Constants.baseUrl + Constants.getCallAgencyList,
                        new StringContent(oJsonObject.ToString(), Encoding.UTF8, _contentType));
                    // Serialized only so the request body can be logged to analytics with the
                    // response.
                    var reqJSON = JsonConvert.SerializeObject(oJsonObject);
                    // A non-success HTTP status throws here, which skips the alerts and goes to
                    // the catch, where the overlay is hidden and the failure is tracked.
                    request.EnsureSuccessStatusCode();
                    var response = await request.Content.ReadAsStringAsync();
                    var items = JsonConvert.DeserializeObject<JsonResponseAgencyData>(response);
                    var responseCode = items.ResponseCode;

                    Utils.Segment_Analytics.Segment_Webservice(Constants.getCallAgencyList, items.ResponseCode, response, reqJSON);

                    // Only response code "102" shows the agency name and picker; any other code
                    // hides the name and shows the no-agency alert.
                    if (responseCode == "102")
                    {
                        agncy_Name.IsVisible = true;
                        if (items.list != null)
                        {
                            agencyList = items.list.ToList();
                            agencyPicker.ItemsSource = agencyList;

                            // Seeded from the first agency so uuid holds an id before any picker
                            // event runs.
                            uuid = items.list[0].caregiverId;
                            // Picker.SelectedIndex starts at -1, so setting the first item changes
                            // the index and raises SelectedIndexChanged, which fetches
                            // certificates. The overlay is left visible here, and that fetch hides
                            // it when it finishes.
                            agencyPicker.SelectedItem = agencyList[0];

                            certificatesListView.IsVisible = true;
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_alert, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
                            overlay.IsVisible = false;
                        }
                    }
                    else
                    {
                        agncy_Name.IsVisible = false;
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
                        overlay.IsVisible = false;
                    }
                   
                }
                    
            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception in Call Agency List WS", new Properties()
                {
                    {"User Email", LocalDB.Settings.Email},
                    {"Exception", ex.StackTrace},
                    { "Exception WS", Constants.getCallAgencyList},
                    {"Exception Message", ex.Message},
                    {"Exception Class", "Certificates/getAgencyList"}
                });
            }
        }


        /// <summary>
        /// Requests the certificates for the current uuid with the session token. It rebuilds
        /// allCertificates from the reply, or shows a "no documents" alert when the status,
        /// response code or list does not allow it.
        /// </summary>
        private async Task GetCGCertificates()
        {
            try
            {
                overlay.IsVisible = true;

                try
                {
                    using (HttpClient cl = new HttpClient())
                    {
                        allCertificates.Clear();
                        JObject data = new JObject();
                        data.Add("uuid", uuid);
                        data.Add("jwtToken", LocalDB.Settings.SessionId);
                        var reqJSON = JsonConvert.SerializeObject(data);
                        var request = await cl.PostAsync(Constants.baseUrl + Constants.viewCGCertificates, new StringContent(data.ToString(), Encoding.UTF8, "application/json"));
                        var response = await request.Content.ReadAsStringAsync();

                        // Logs the HTTP status name before the status is checked, so failed calls
                        // are recorded too.
                        Utils.Segment_Analytics.Segment_Webservice(Constants.viewCGCertificates, request.StatusCode.ToString() ?? "", response, reqJSON);

                        if (request.IsSuccessStatusCode)
                        {
                            var items = JsonConvert.DeserializeObject<JsonResponse_GetCGCertificates>(response);
                            if (items.responseCode.Equals("102"))
                            {
                                // An empty list gives the same alert as a failed call.
                                if (items.certificateList.Length > 0)
                                {
                                    foreach (var data2 in items.certificateList)
                                    {
                                        // A blank validity is left blank, so no row shows a bare
                                        // label. A value v becomes lblValidTill + ": " + v before
                                        // it is copied into the row.
                                        if (!string.IsNullOrWhiteSpace(data2.validity))
                                        {
                                            data2.validity = AppResources.lblValidTill + ": " + data2.validity;
                                        }
                                        // Each reply item is copied into a new GetCGCertificates
                                        // holding only the four fields the row displays.
                                        allCertificates.Add(new GetCGCertificates()
                                        {
                                            validity = data2.validity,
                                            certificateId = data2.certificateId,
                                            certification = data2.certification,
                                            url = data2.url
                                        });
                                    }
                                    certificatesListView.ItemsSource = allCertificates;

                                }
                                else
                                {
                                    await DisplayAlert("Message", "You don't have any documents", "Ok");
                                }
                            }
                            else
                            {
                                await DisplayAlert("Message", "You don't have any documents", "Ok");
                            }
                        }
                        else
                        {
                            await DisplayAlert("Message", "You don't have any documents", "Ok");
                        }
                    }

                    // Hides the overlay after every alert or list path inside the inner try. The
                    // catch below and the line after it hide it again on the error path.
                    overlay.IsVisible = false;

                }
                catch (Exception ex)
                {
                    overlay.IsVisible = false;
                    Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetCGCertificates()", "Cerifications");
                }

                overlay.IsVisible = false;
            }
            catch (Exception e)
            {
                overlay.IsVisible = false;
                Utils.Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "GetCGCertificates()", "Certifications");
            }
        }

        /// <summary>
        /// Replaces the app's root page with a new navigation page on Home_Page, which discards
        /// this page and its back stack.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            try
            {
                App.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                      "Exception",
                      new Properties()
                      {
                          {"Exception ", ex.StackTrace},
                          {"Exception Message ", ex.Message},
                          {"Exception Class ", "ChangePasscode"}
                      });
            }
        }

        void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // Pushes the notifications page onto this page's navigation stack.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                    "Exception",
                    new Properties()
                    {
                        {"Exception ", ex.StackTrace},
                        {"Exception Message ", ex.Message},
                        {"Exception Class ", "ChangePasscode"}
                    });
            }
        }


        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Runs on every row selection and only recolors the list; the selected item itself
                // is not used.
                certificatesListView.SeparatorColor = Color.White;
                certificatesListView.BackgroundColor = Color.White;
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Runs when the picker's selection changes, including the programmatic first selection. It
        /// switches uuid to the chosen agency and reloads that agency's certificates.
        /// </summary>
        async void AgencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                agencySelectedIndex = agencyPicker.SelectedIndex;

                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Click on agency list for certificates", new Properties()
                {
                    { "User Email" , LocalDB.Settings.Email }
                });

                var value = agencyPicker.SelectedItem as Agencylist;
                // A null selection, for example when the picker has no item, leaves uuid unchanged
                // and skips the fetch.
                if (value != null)
                {
                    uuid = value.caregiverId;
                    // GetCGCertificates handles its own exceptions, so this catch mainly covers
                    // the analytics call and the cast above it.
                    await GetCGCertificates();
                }
                
                
            }
            catch (Exception exception)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                    "Exception",
                    new Properties()
                    {
                        {"Exception ", exception.StackTrace},
                        {"Exception Message ", exception.Message},
                        {"Exception Class ", "Certificates/frame_Tapped"}
                    });
            }

        }

        /// <summary>
        /// Hides both overlays together, dismissing the agency prompt and the loading cover at the
        /// same time.
        /// </summary>
        void remindLater(System.Object sender, System.EventArgs e)
        {
            overlay_agency.IsVisible = false;
            overlay.IsVisible = false;
        }

      async  void DownloadCertificate_Tapped(System.Object sender, System.EventArgs es)
        {
            try
            {
                // The tapped Label's BindingContext is the row's GetCGCertificates item. A sender
                // that is not a Label throws here and is logged by the catch.
                var stackValue = ((Label)sender).BindingContext as GetCGCertificates;
                if (stackValue != null)
                {
                    if (!string.IsNullOrWhiteSpace(stackValue.url))
                    {
                        // Opens the url through the platform launcher, outside the app. A
                        // malformed url makes the Uri constructor throw, and that exception is
                        // logged instead of shown.
                        await Launcher.OpenAsync(new Uri(stackValue.url));
                    }
                }
            }
            catch (Exception e)
            {
                Utils.Segment_Analytics.Segment_Exception(e.Message, e.StackTrace, "DownloadCertificate_Tapped", "Certificates");
            }
        }
    }
}
