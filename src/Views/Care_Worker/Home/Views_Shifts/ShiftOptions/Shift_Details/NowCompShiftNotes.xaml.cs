/*
 * Shows and saves progress notes for one shift, chosen from the static
 * Shift_Summaries.shiftDetails_List by the index passed to the constructor. When the page opens,
 * the constructor starts GetNotesService, which fetches the existing notes from the server when
 * the device has internet, or from the local database otherwise. It puts the first entry's text
 * into inputNotes. Saving goes through btnSave_Clicked, which rejects blank input and then calls
 * AddNotesService. That method posts the notes online or stores them as a ProgressNotesTable row
 * offline, then pops the page after success. Both services report exceptions to Segment analytics.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class NowCompShiftNotes : ContentPage
    {
        /// <summary>
        /// Position of this shift in Shift_Summaries.shiftDetails_List. Every read of appointmentId
        /// and loginUUID goes through it, so it must stay a valid index for as long as the page is
        /// open.
        /// </summary>
        private int indexValue;
        private DBConnection dbOffline;

        public NowCompShiftNotes(int indexValue)
        {
            this.indexValue = indexValue;
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
            dbOffline = DBConnection.DefaultManager;
            // The load is started without being awaited, so the page can appear while it runs and
            // inputNotes is filled in later. InitializeComponent must run first because the load
            // touches inputNotes and indicatorLayout.
            GetNotesService();
        }

        private void btnSave_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Whitespace-only text counts as empty, so a note of only spaces shows this alert
                // and nothing is sent or stored.
                if (string.IsNullOrWhiteSpace(inputNotes.Text))
                {
                    DisplayAlert(AppResources.alert_alert, "Please enter notes", AppResources.alert_ok);
                    return;
                }
                // AddNotesService catches and reports its own exceptions and shows its own result
                // alerts, so its task is not awaited here.
                AddNotesService();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                {
                    {"Exception ", ex.StackTrace},
                    {"Exception Message ", ex.Message},
                    {"Exception Class ", "NowCompShiftNotes/btnSave_Clicked"}
                });
            }
        }


        private async Task GetNotesService()
        {
            string reqJSON = "";
            try
            {
                var networkAccess = Connectivity.NetworkAccess;
                // Only full internet access counts as online. Any other NetworkAccess value, such
                // as Local or ConstrainedInternet, falls through to the local database read below.
                if (networkAccess.Equals(NetworkAccess.Internet))
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        indicatorLayout.IsVisible = true;
                        JObject details = new JObject
                        {
                            {"appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId},
                            {"loginUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID}
                        };
                        reqJSON = JsonConvert.SerializeObject(details);
                        HttpResponseMessage response = await httpClient.PostAsync(Constants.baseUrl + "/ShiftForNotes/getShiftProgressNotes", new StringContent(reqJSON, System.Text.Encoding.UTF8, "application/json"));
                        Segment_Analytics.Segment_Webservice("/ShiftForNotes/getShiftProgressNotes", "", response.StatusCode + "", reqJSON);

                        if (response.IsSuccessStatusCode)
                        {
                            ProgressNotesModel userJSON = JsonConvert.DeserializeObject<ProgressNotesModel>(await response.Content.ReadAsStringAsync());
                            // Only the first list entry is used. A null or empty list, or blank
                            // notes, leaves the text box as it was.
                            if (userJSON.list != null && userJSON.list.Any() && !string.IsNullOrWhiteSpace(userJSON.list[0].notes))
                            {
                                inputNotes.Text = userJSON.list[0].notes;
                            }
                        }
                        indicatorLayout.IsVisible = false;
                        // This return skips the offline read, so an online load that gets a
                        // non-success status shows no notes rather than falling back to local
                        // data.
                        return;
                    }
                }
                // Offline records are looked up by appointmentId alone, and again only the first
                // record's text is shown. indicatorLayout is not shown on this path.
                var offlineRecords = (await dbOffline.GetProgressNotes(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                if (offlineRecords.Count > 0 && !string.IsNullOrWhiteSpace(offlineRecords[0].Notes))
                {
                    inputNotes.Text = offlineRecords[0].Notes;
                }
            }
            catch (Exception ex)
            {
                // Hides the indicator in case the failure came after it was shown. reqJSON is
                // still empty if the failure happened before serialization, for example on an
                // out-of-range index.
                indicatorLayout.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                      {
                          {"Exception ", ex.StackTrace},
                          {"Exception Message ", ex.Message},
                          {"Exception Class ", "NowCompShiftNotes/GetNotesService"},
                          {"Exception WS ",  "/ShiftForNotes/getShiftProgressNotes"},
                          {"Req", reqJSON  }
                      });
            }
        }

        private async Task AddNotesService()
        {
            string reqJSON = "";
            try
            {
                var networkAccess = Connectivity.NetworkAccess;
                if (networkAccess.Equals(NetworkAccess.Internet))
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        indicatorLayout.IsVisible = true;
                        JObject details = new JObject
                        {
                            {"notes", inputNotes.Text},
                            {"appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId},
                            {"loginUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID}
                        };
                        reqJSON = JsonConvert.SerializeObject(details);
                        HttpResponseMessage response = await httpClient.PostAsync(Constants.baseUrl + "/ShiftForNotes/addShiftProgressNotes", new StringContent(reqJSON, System.Text.Encoding.UTF8, "application/json"));
                        Segment_Analytics.Segment_Webservice("/ShiftForNotes/addShiftProgressNotes", "", response.StatusCode + "", reqJSON);
                        // The indicator is hidden before either alert so it does not stay visible
                        // behind the dialog.
                        indicatorLayout.IsVisible = false;
                        if (response.IsSuccessStatusCode)
                        {
                            await DisplayAlert(AppResources.alert_success, "Data added successfully", "Ok");
                            // The page is left only on success. A non-success status keeps the
                            // page and the typed notes so the user can try again.
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            await DisplayAlert("Failed", "Data not saved", "Ok");
                        }
                        return;
                    }
                }
                indicatorLayout.IsVisible = false;
                // Stores locally the same appointmentId, loginUUID and notes that the online
                // request would send, and the user then sees the same success message as online.
                ProgressNotesTable progressNotesTable = new ProgressNotesTable()
                {
                    AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                    LoginUUID = Shift_Summaries.shiftDetails_List[indexValue].loginUUID,
                    Notes = inputNotes.Text
                };
                await dbOffline.AddProgressNotes(progressNotesTable);
                indicatorLayout.IsVisible = false;
                await DisplayAlert(AppResources.alert_success, "Data added successfully", "Ok");
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                      {
                          {"Exception ", ex.StackTrace},
                          {"Exception Message ", ex.Message},
                          {"Exception Class ", "NowCompShiftNotes/AddNotesService"},
                          {"Exception WS ",  "/ShiftForNotes/addShiftProgressNotes"},
                          {"Req", reqJSON  }
                      });
                // Unlike a load failure, a save failure is also shown to the user, and the page
                // stays open.
                await DisplayAlert("Failed", "Data not saved", "Ok");
            }
        }
    }
}
