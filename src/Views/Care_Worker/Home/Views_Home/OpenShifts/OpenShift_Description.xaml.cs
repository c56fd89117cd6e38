/*
 * Shows the details of one open shift and lets a care worker apply for it. The second constructor
 * stores the appointment id, address and shift type. For a "facility" shift it hides the allergy
 * and pet layouts, then starts GetOpenShiftDetails without awaiting it. That method posts a JSON
 * request and, on response code "102", fills the date, time, address, allergy, pet and bonus
 * labels, centres the map and adds a bullet row per service attribute. Button_Clicked shows the
 * overlay and awaits CallBroadcast, which posts the application as form data and closes the page
 * on "102". Exceptions are reported to Segment analytics under Settings.EmployeUUID instead of
 * being shown to the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment.Model;

namespace Garsania.Views.Care_Worker.Home.Views_Home.OpenShifts
{
    public partial class OpenShift_Description : ContentPage
    {
        /// <summary>
        /// Set only by the second constructor; aptID and shiftType go into both request bodies, so
        /// with the parameterless constructor they stay empty strings.
        /// </summary>
        string aptID = "";
        string specAddress = "";
        string shiftType = "";

        /// <summary>
        /// Only builds the XAML; no fields are set and no details request is made.
        /// </summary>
        public OpenShift_Description()
        {
            InitializeComponent();
        }

        public OpenShift_Description(string aptID, string specAddress, string shiftType)
        {

            try
            {
                InitializeComponent();

                this.aptID = aptID;
                this.specAddress = specAddress;
                this.shiftType = shiftType;

                Title = "Shift Details";

                // The comparison is case-sensitive, so only the exact value "facility" hides these
                // views; a null shiftType throws here and the catch below reports it, so the
                // details request is never started.
                if (shiftType.Equals("facility"))
                {
                    allergy_layout.IsVisible = false;
                    pets_layout.IsVisible = false;

                    allergies_boxView.IsVisible = false;
                    pets_boxView.IsVisible = false;
                }

                // Keeps the map fixed on the region that SetMapPosition or SetMapPositionByLatLong
                // moves it to.
                address_map.HasScrollEnabled = false;

                // Not awaited, so the constructor returns while the request runs;
                // GetOpenShiftDetails handles its own failures and hides the overlay itself.
                GetOpenShiftDetails();
            }
            catch (Exception e)
            {
                // Same reporting pattern as every handler in this page: stack trace, message and
                // class name sent as an "Exception" event for the current employee.
                Properties exception = new Properties();
                exception.Add("Exception ", e.StackTrace);
                exception.Add("Exception Message ", e.Message);
                exception.Add("Exception Class ", "OpenShift_Description");

                Segment.Analytics.Client.Track(Settings.EmployeUUID, "Exception", exception);
            }
        }

        /// <summary>
        /// position is the geocoding result. The loop keeps the coordinates of the last entry, so
        /// with two locations the second one wins; with none the map is centred on 0,0, and a null
        /// result makes the foreach throw into the catch.
        /// </summary>
        private async Task SetMapPosition(string address, string clientName, dynamic position)
        {
            try
            {
                double lats = 0;
                double longs = 0;

                foreach (var lc in position)
                {
                    lats = lc.Latitude;
                    longs = lc.Longitude;
                }

                var pin = new Pin
                {
                    Position = new Position(lats, longs),
                    Type = PinType.Place,
                    Label = clientName
                };

                pin.MarkerClicked += Pin_Clicked;

                // Centres the visible region on the point with a 0.3 mile radius.
                address_map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(lats, longs), Distance.FromMiles(0.3)));
            }
            catch (Exception e)
            {
                Properties exception = new Properties();
                exception.Add("Exception ", e.StackTrace);
                exception.Add("Exception Message ", e.Message);
                exception.Add("Exception Class ", "OpenShift_Description");

                Segment.Analytics.Client.Track(Settings.EmployeUUID, "Exception", exception);
            }
        }

        private void Pin_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Used when the shift already carries coordinates, so no geocoding lookup is needed.
        /// </summary>
        private async Task SetMapPositionByLatLong(string address, string clientName, double lats, double longs)
        {
            try
            {
                var pin = new Pin
                {
                    Position = new Position(lats, longs),
                    Type = PinType.Place,
                    Label = clientName
                };
                pin.Clicked += Pin_Clicked;
                address_map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(lats, longs), Distance.FromMiles(0.3)));
            }
            catch (Exception e)
            {

                Properties exception = new Properties();
                exception.Add("Exception ", e.StackTrace);
                exception.Add("Exception Message ", e.Message);
                exception.Add("Exception Class ", "OpenShift_Description");

                Segment.Analytics.Client.Track(Settings.EmployeUUID, "Exception", exception);
            }
        }

        /// <summary>
        /// The overlay is shown first and hidden after the try/catch, so it clears both on success
        /// and after any caught failure.
        /// </summary>
        private async Task GetOpenShiftDetails()
        {
            overlay.IsVisible = true;

            try
            {
                using (var cl = new HttpClient())
                {
                    string contentType = "application/json";

                    JObject data = new JObject
                    {
                        { "appointmentId", aptID },
                        { "jwtToken", Settings.SessionId },
                        { "shiftType", shiftType }
                    };

                    // The token is removed from a deep copy only, so the request body still
                    // carries it while reqJSON, the copy passed to analytics, does not.
                    JObject logData = (JObject)data.DeepClone();
                    logData.Remove("jwtToken");
                    string reqJSON = JsonConvert.SerializeObject(logData);
                    HttpResponseMessage msg = await cl.PostAsync(Constants.baseUrl + Constants.getOpenShiftDataByAptId, new StringContent(data.ToString(), Encoding.UTF8, contentType));
                    // A non-success HTTP status throws here and goes to the outer catch, leaving
                    // the labels unchanged.
                    msg.EnsureSuccessStatusCode();

                    var responseJSON = await msg.Content.ReadAsStringAsync();

                    Segment_Analytics.Segment_Webservice(Constants.getOpenShiftDataByAptId, "", responseJSON, reqJSON);

                    OpenShiftDetailsResponse response = JsonConvert.DeserializeObject<OpenShiftDetailsResponse>(responseJSON);
                    // Only code "102" fills the page; any other code leaves the XAML defaults in
                    // place.
                    if (response.responseCode.Equals("102"))
                    {
                        // Each item overwrites the same labels, so if several are returned the
                        // last one's values remain, while attribute rows accumulate across all
                        // items.
                        foreach (OpenShiftDetails d in response.list)
                        {
                            // Raw strings are compared, so equal texts give a single long date and
                            // anything else gives a two-line range; DateTime.Parse and the format
                            // both follow the current culture.
                            if (d.fromDate.Equals(d.toDate))
                            {
                                dateLbl.Text = DateTime.Parse(d.fromDate).ToString("dddd, MMMM dd, yyyy");
                            }
                            else
                            {
                                dateLbl.Text = DateTime.Parse(d.fromDate).ToString("dddd, MMMM dd, yyyy") + " \n to " + DateTime.Parse(d.toDate).ToString("dddd, MMMM dd, yyyy");
                            }

                            // A blank time leaves the label as it is; "h:mm tt" gives a 12-hour
                            // clock, e.g. "14:30" becomes "2:30 PM" under an English culture.
                            if (!string.IsNullOrWhiteSpace(d.startTime))
                            {
                                startTime.Text = DateTime.Parse(d.startTime).ToString("h:mm tt");
                            }

                            if (!string.IsNullOrWhiteSpace(d.endTime))
                            {
                                endTime.Text = DateTime.Parse(d.endTime).ToString("h:mm tt");
                            }

                            // Only non-blank parts are joined: city "Springfield", blank state and
                            // zip "12345" give "Springfield, 12345". The address row is made
                            // visible only when at least one part exists.
                            List<string> textArray = new List<string>();

                            if (!string.IsNullOrWhiteSpace(d.city))
                            {
                                textArray.Add(d.city);
                            }
                            if (!string.IsNullOrWhiteSpace(d.state))
                            {
                                textArray.Add(d.state);
                            }
                            if (!string.IsNullOrWhiteSpace(d.zipCode))
                            {
                                textArray.Add(d.zipCode);
                            }

                            if (textArray.Count > 0)
                            {
                                clientAddress.Text = String.Join(", ", textArray);

                                stackAddress.IsVisible = true;
                            }

                            // Blank or missing allergy, pet and bonus values fall back to the
                            // localized "none" texts.
                            if (!string.IsNullOrWhiteSpace(d.allergies))
                            {
                                allergiesText.Text = d.allergies;
                            }
                            else
                            {
                                allergiesText.Text = AppResources.openshift_noAllergies;
                            }

                            if (!string.IsNullOrWhiteSpace(d.pets))
                            {
                                petsText.Text = d.pets;
                            }
                            else
                            {
                                petsText.Text = AppResources.openshift_noPets;
                            }

                            if (!string.IsNullOrWhiteSpace(d.bonus))
                            {
                                // The bonus string is prefixed as is, e.g. "50" becomes "$50"; no
                                // number formatting is applied.
                                bonusText.Text = "$" + d.bonus;
                            }
                            else
                            {
                                bonusText.Text = AppResources.openshift_noBonus;
                            }

                            // Both coordinates must be present. double.Parse follows the current
                            // culture and throws on non-numeric text, which skips the rest of this
                            // item and its attribute rows.
                            if (!string.IsNullOrWhiteSpace(d.latitude) && !string.IsNullOrWhiteSpace(d.longitude))
                            {
                                SetMapPositionByLatLong(d.address + "," + d.cityAddress, d.clientName, double.Parse(d.latitude), double.Parse(d.longitude));
                            }
                            else
                            {
                                // The lookup text is address and cityAddress joined by a comma; a
                                // geocoding failure throws into the outer catch.
                                var locations = await Geocoding.GetLocationsAsync(d.address + "," + d.cityAddress);
                                SetMapPosition(d.address + "," + d.cityAddress, d.clientName, locations);
                            }


                            try
                            {
                                if (!(d.serviceAttributeList == null))
                                {
                                    foreach (GetClientAttributes ca in d.serviceAttributeList)
                                    {
                                        if (!string.IsNullOrWhiteSpace(ca.ServiceAttribute))
                                        {
                                            // Each non-blank attribute becomes a horizontal row of
                                            // a bold bullet and its text, appended to
                                            // stackAttributes; pAttributes is shown once any row
                                            // is added.
                                            StackLayout hl = new StackLayout { Orientation = StackOrientation.Horizontal };
                                            Label l = new Label
                                            {
                                                Text = "•",
                                                FontAttributes = FontAttributes.Bold,
                                                FontSize = 15,
                                                VerticalOptions = LayoutOptions.Center,
                                                HorizontalOptions = LayoutOptions.Center
                                            };
                                            hl.Children.Add(l);

                                            Label l2 = new Label
                                            {
                                                Text = ca.ServiceAttribute,
                                                FontSize = 15,
                                                VerticalOptions = LayoutOptions.Center,
                                                HorizontalOptions = LayoutOptions.Center
                                            };
                                            hl.Children.Add(l2);

                                            stackAttributes.Children.Add(hl);

                                            pAttributes.IsVisible = true;
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {

                            }
                        }
                    }
                }
            }
            catch (Exception es)
            {
                Properties exception = new Properties();
                exception.Add("Exception ", es.StackTrace);
                exception.Add("Exception Message ", es.Message);
                exception.Add("Exception Class ", "OpenShift_Description");

                Segment.Analytics.Client.Track(Settings.EmployeUUID, "Exception", exception);
            }

            overlay.IsVisible = false;
        }

        /// <summary>
        /// Applies for the shift. Unlike the details request, this one is form-encoded, and it
        /// reads the caregiver id from the static OpenShift_Form.strCaregiverUUID, which must
        /// already be set.
        /// </summary>
        public async Task CallBroadcast()
        {
   
            try
            {
                using (var cl = new HttpClient())
                {
                    var values = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("appointmentId", aptID),
                        new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                        new KeyValuePair<string, string>("caregiverUUID", OpenShift_Form.strCaregiverUUID),
                        new KeyValuePair<string, string>("shiftType", shiftType)
                    });

                    // A non-success status throws into the catch below, so no alert is shown in
                    // that case.
                    HttpResponseMessage msg = await cl.PostAsync(Constants.baseUrl + Constants.shiftBroadcast, values);
                    msg.EnsureSuccessStatusCode();

                    var responseJSON = await msg.Content.ReadAsStringAsync();
                    JsonResponseOpenShift response = JsonConvert.DeserializeObject<JsonResponseOpenShift>(responseJSON);
                    string strResponseCode = response.ResponseCode;

                    // Logs the user's email, the response code and message, and the raw response
                    // body for this call.
                    Segment.Analytics.Client.Track(Settings.EmployeUUID, "Response of WS " + Constants.shiftBroadcast,
                        new Properties() {
                    {"User Email", Settings.Email},
                    {"Response Code", response.ResponseCode},
                    {"Response Message", response.ResponseMessage},
                    {"Response", responseJSON}
                        });

                    // On "102" the success alert is awaited before the page is popped, so the user
                    // sees it before the page closes; a null code throws into the catch.
                    if (strResponseCode.Equals("102"))
                    {

                        await DisplayAlert(AppResources.alert_message, AppResources.alert_openshift_applySuccess, AppResources.alert_ok);

                        await Navigation.PopAsync();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_openshift_applyFailed, AppResources.alert_ok);
                    }
                }
            }
            catch (Exception e)
            {
                Properties exception = new Properties();
                exception.Add("Exception ", e.StackTrace);
                exception.Add("Exception Message ", e.Message);
                exception.Add("Exception Class ", "OpenShift_Description");

                Segment.Analytics.Client.Track(Settings.EmployeUUID, "Exception", exception);
            }
        }

        /// <summary>
        /// Event handler for the apply button, so it is async void. CallBroadcast catches its own
        /// exceptions, so the overlay is normally hidden when it returns, including after the page
        /// has been popped.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                overlay.IsVisible = true;
                await CallBroadcast();
                overlay.IsVisible = false;
            }
            catch (Exception ex)
            {
                Properties exception = new Properties();
                exception.Add("Exception ", ex.StackTrace);
                exception.Add("Exception Message ", ex.Message);
                exception.Add("Exception Class ", "OpenShift_Description");

                Segment.Analytics.Client.Track(Settings.EmployeUUID, "Exception", exception);
            }
        }
    }
}
