/*
 * Shows a shift's facility daily activities as numbered rows, each with four tappable status icons
 * (active, passive, reject, unable), and saves the chosen statuses together with free-text notes.
 * Each appearance clears the page and reloads it, from the web service when the device has
 * internet and from the local database otherwise. Loading and tapping both write into two parallel
 * lists, selected ids and selected answers, which Save_Fac_Activities reads pair by pair. Online,
 * it posts all pairs in one JSON request; offline, it stores one table row per pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Garsania.Views;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Newtonsoft.Json;
using Garsania.Utils;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Garsania.Data;
using Xamarin.Essentials;
using Segment;
using Garsania.Resources;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    public partial class Facility_Activities : ContentPage
    {
        /// <summary>
        /// Position of this shift in Shift_Summaries.shiftDetails_List; every request and stored
        /// row takes its appointmentId and caregiverUUID from that entry.
        /// </summary>
        private int indexValue;
        /// <summary>
        /// Local store used for both loading and saving when there is no internet.
        /// </summary>
        private DBConnection dbOffline;

        /// <summary>
        /// The list is built again on each appearance, from empty rows and selections.
        /// </summary>
        protected override void OnAppearing()
        {
            fa_layout.Children.Clear();
            selectedId.Clear();
            selectedAnswers.Clear();
            // The load is async void and is not awaited, so base.OnAppearing runs before the rows
            // arrive.
            Get_Client_Fac_Activities();
            base.OnAppearing();
        }
        /// <summary>
        /// Kept in step with selectedAnswers: entry i of each list describes the same activity, and
        /// every add, update or removal touches both at the same index. Saving relies on this
        /// pairing to match ids with answers.
        /// </summary>
        private List<string> selectedId = new List<string>();
        /// <summary>
        /// Holds the answer for the id at the same index. Taps only store active, passive, reject
        /// or unable, while answers loaded from the server or database are kept as received.
        /// </summary>
        private List<string> selectedAnswers = new List<string>();
        /// <summary>
        /// One recognizer shared by every status image on the page; the handler tells images apart
        /// through the sender argument.
        /// </summary>
        private TapGestureRecognizer img_Gesture = new TapGestureRecognizer();
        /// <summary>
        /// Shape of the reply for both loading and saving; saving reads only responseCode from it.
        /// </summary>
        public class Json_Get_Activities_Response
        {
            public string responseCode { get; set; }
            public string responseMessage { get; set; }
            public Json_Fac_ActivityList[] dataList { get; set; }
            public string dailyNotes { get; set; }
        }
        /// <summary>
        /// Request body for saving; the session token travels inside the JSON body, and dailyNotes
        /// stays null when the notes editor is blank.
        /// </summary>
        public class Json_Add_Activities_Model
        {
            public string jwtToken { get; set; }
            public string caregiverUUID { get; set; }
            public string appointmentId { get; set; }
            public string dailyNotes { get; set; }
            public string facilityShiftId { get; set; }
            public Json_Fac_ActivityList[] dailyActivitiesList { get; set; }
        }
        /// <summary>
        /// Used in both directions: loading reads Id, DailyActivity and answer, while saving fills
        /// only dailyActivitesId and answer and leaves the other properties null.
        /// </summary>
        public class Json_Fac_ActivityList
        {
            public string DailyActivity { get; set; }
            public string Id { get; set; }
            public string answer { get; set; }
            public string dailyActivitesId { get; set; }
        }
        private string facShiftId = "";
        public Facility_Activities()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only this constructor sets indexValue, the database connection and the tap handler, so
        /// the page must be created through it for loading and tapping to work.
        /// </summary>
        public Facility_Activities(int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;
            dbOffline = DBConnection.DefaultManager;
            img_Gesture.Tapped += Img_Gesture_Tapped;
        }
        /// <summary>
        /// Builds one label and one four-image grid per activity into fa_layout and seeds the
        /// selection lists from answers already recorded. The overlay is hidden at the end whatever
        /// happens, because the empty catch swallows any failure and leaves whatever rows were
        /// built so far.
        /// </summary>
        public async void Get_Client_Fac_Activities()
        {
            try
            {
                overlay.IsVisible = true;
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (var cl = new HttpClient())
                    {
                        var _sendParams = new JObject();
                        _sendParams.Add("jwtToken", Settings.SessionId);
                        _sendParams.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                        _sendParams.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        // Posts the token, caregiver and appointment as a JSON object to the
                        // activities endpoint.
                        var apiResponse = await cl.PostAsync(Constants.baseUrl + Constants.getClient_FacActivities, new StringContent(_sendParams.ToString(), Encoding.UTF8,
                            "application/json"));
                        // A non-success HTTP status throws here and skips straight to the catch,
                        // so no rows are built.
                        apiResponse.EnsureSuccessStatusCode();
                        var response = await apiResponse.Content.ReadAsStringAsync();
                        // Logs a deep copy with jwtToken removed, so the session token does not
                        // reach analytics while _sendParams itself is left intact.
                        var logParams = (JObject)_sendParams.DeepClone();
                        logParams.Remove("jwtToken");
                        var request = JsonConvert.SerializeObject(logParams);
                        Segment_Analytics.Segment_Webservice(Constants.getClient_FacActivities, "", response, request);
                        var activityResponse = JsonConvert.DeserializeObject<Json_Get_Activities_Response>(response);
                        // Only "102" builds the list; any other code shows the not-found alert and
                        // pops this page off the navigation stack.
                        if (activityResponse.responseCode.Equals("102"))
                        {
                            // Numbering starts at 1: with three activities the labels read "1. …",
                            // "2. …" and "3. …".
                            int i = 1;
                            foreach (var item in activityResponse.dataList)
                            {
                                var label = new Label() { Text = i.ToString() + ". " + item.DailyActivity };
                                label.TextColor = Color.Black;
                                var grid = new Grid() { Margin = new Thickness(20, 0, 0, 10) };
                                // Every image of a row carries the activity id as its ClassId,
                                // which is how a tap maps back to the selection lists. The "_d"
                                // sources are the unselected look.
                                var active_status = new Image()
                                {
                                    HeightRequest = 35,
                                    WidthRequest = 35,
                                    Source = "fa_active_d",
                                    ClassId = item.Id != null ? item.Id : "",
                                };
                                var passive_status = new Image()
                                {
                                    HeightRequest = 35,
                                    WidthRequest = 35,
                                    Source = "fa_passive_d",
                                    ClassId = item.Id != null ? item.Id : "",
                                };
                                var reject_status = new Image()
                                {
                                    HeightRequest = 35,
                                    WidthRequest = 35,
                                    Source = "fa_reject_d",
                                    ClassId = item.Id != null ? item.Id : "",
                                };
                                var unable_status = new Image()
                                {
                                    HeightRequest = 35,
                                    WidthRequest = 35,
                                    Source = "fa_unable_d",
                                    ClassId = item.Id != null ? item.Id : "",
                                };
                                // A recorded answer is preloaded into both lists and switches its
                                // icon to the "_e.png" look. An answer other than the four known
                                // words still enters the lists but highlights no icon.
                                if (!string.IsNullOrWhiteSpace(item.answer))
                                {
                                    selectedId.Add(item.Id);
                                    selectedAnswers.Add(item.answer);
                                    if (item.answer.Equals("active"))
                                    {
                                        active_status.Source = "fa_active_e.png";
                                    }
                                    else if (item.answer.Equals("passive"))
                                    {
                                        passive_status.Source = "fa_passive_e.png";
                                    }
                                    else if (item.answer.Equals("reject"))
                                    {
                                        reject_status.Source = "fa_reject_e.png";
                                    }
                                    else if (item.answer.Equals("unable"))
                                    {
                                        unable_status.Source = "fa_unable_e.png";
                                    }
                                }
                                // The same shared recognizer goes on all four images, so
                                // Img_Gesture_Tapped handles every tap on the page.
                                active_status.GestureRecognizers.Add(img_Gesture);
                                reject_status.GestureRecognizers.Add(img_Gesture);
                                passive_status.GestureRecognizers.Add(img_Gesture);
                                unable_status.GestureRecognizers.Add(img_Gesture);
                                // Column order active, passive, reject, unable is load-bearing:
                                // the tap handler reaches sibling icons through
                                // parent.Children[0..3] in this order, so reordering these adds
                                // would switch off the wrong icons.
                                grid.Children.Add(active_status, 0, 0);
                                grid.Children.Add(passive_status, 1, 0);
                                grid.Children.Add(reject_status, 2, 0);
                                grid.Children.Add(unable_status, 3, 0);
                                // Label then grid, so fa_layout holds two children per activity;
                                // three activities give six children.
                                fa_layout.Children.Add(label);
                                fa_layout.Children.Add(grid);
                                i++;
                            }
                            // The notes editor is overwritten only when the server sends non-blank
                            // notes.
                            if (!string.IsNullOrWhiteSpace(activityResponse.dailyNotes))
                            {
                                edit_notes.Text = activityResponse.dailyNotes;
                            }
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityactivities_notFound, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                    }
                }
                else
                {
                    // Offline branch: builds the same rows from locally stored rows for this
                    // appointment, using DailyActivityId where the online path uses Id.
                    var fac_activities = await dbOffline.Get_Fac_Shift_DA(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    if (fac_activities.Count > 0)
                    {
                        int i = 1;
                        foreach (var items in fac_activities)
                        {
                            var label = new Label() { Text = i.ToString() + ". " + items.DailyActivity };
                            label.TextColor = Color.Black;
                            var grid = new Grid() { Margin = new Thickness(20, 0, 0, 10) };
                            var active_status = new Image()
                            {
                                HeightRequest = 35,
                                WidthRequest = 35,
                                Source = "fa_active_d",
                                ClassId = items.DailyActivityId != null ? items.DailyActivityId : "",
                            };
                            var passive_status = new Image()
                            {
                                HeightRequest = 35,
                                WidthRequest = 35,
                                Source = "fa_passive_d",
                                ClassId = items.DailyActivityId != null ? items.DailyActivityId : "",
                            };
                            var reject_status = new Image()
                            {
                                HeightRequest = 35,
                                WidthRequest = 35,
                                Source = "fa_reject_d",
                                ClassId = items.DailyActivityId != null ? items.DailyActivityId : "",
                            };
                            var unable_status = new Image()
                            {
                                HeightRequest = 35,
                                WidthRequest = 35,
                                Source = "fa_unable_d",
                                ClassId = items.DailyActivityId != null ? items.DailyActivityId : "",
                            };
                            if (!string.IsNullOrWhiteSpace(items.Answer))
                            {
                                selectedId.Add(items.DailyActivityId);
                                selectedAnswers.Add(items.Answer);
                                if (items.Answer.Equals("active"))
                                {
                                    active_status.Source = "fa_active_e.png";
                                }
                                else if (items.Answer.Equals("passive"))
                                {
                                    passive_status.Source = "fa_passive_e.png";
                                }
                                else if (items.Answer.Equals("reject"))
                                {
                                    reject_status.Source = "fa_reject_e.png";
                                }
                                else if (items.Answer.Equals("unable"))
                                {
                                    unable_status.Source = "fa_unable_e.png";
                                }
                            }
                            active_status.GestureRecognizers.Add(img_Gesture);
                            reject_status.GestureRecognizers.Add(img_Gesture);
                            passive_status.GestureRecognizers.Add(img_Gesture);
                            unable_status.GestureRecognizers.Add(img_Gesture);
                            grid.Children.Add(active_status, 0, 0);
                            grid.Children.Add(passive_status, 1, 0);
                            grid.Children.Add(reject_status, 2, 0);
                            grid.Children.Add(unable_status, 3, 0);
                            fa_layout.Children.Add(label);
                            fa_layout.Children.Add(grid);
                            i++;
                        }
                        // Notes come from the first row only. Saving offline writes the same notes
                        // into every row it stores, so the first row holds them too.
                        if (!string.IsNullOrWhiteSpace(fac_activities[0].DailyNotes))
                        {
                            edit_notes.Text = fac_activities[0].DailyNotes;
                        }
                    }
                    else
                    {
                        // With no stored rows, the page shows the not-found alert and closes.
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityactivities_notFound, AppResources.alert_ok);
                        await Navigation.PopAsync();
                    }
                }
            }
            catch (Exception ex)
            {

            }
            overlay.IsVisible = false;
        }
        /// <summary>
        /// Toggles a status icon. Tapping a selected icon clears it and drops that activity from
        /// the lists; tapping an unselected icon selects it, turns off its three siblings and
        /// records or replaces the answer. At most one icon per row is selected, and the lists hold
        /// at most one entry per ClassId.
        /// </summary>
        private void Img_Gesture_Tapped(object sender, EventArgs e)
        {
            var img = (Image)sender;
            var parent = (Grid)img.Parent;
            // "_e.png" marks the selected look; unselected sources, whether set at load
            // ("fa_active_d") or here ("fa_active_d.png"), never contain it.
            if (img.Source.ToString().Contains(("_e.png")))
            {
                // The active case matches "fa_active" rather than a bare word; the others match
                // the distinctive words passive, reject and unable.
                if (img.Source.ToString().Contains("fa_active"))
                {
                    img.Source = "fa_active_d.png";
                }
                else if (img.Source.ToString().Contains("passive"))
                {
                    img.Source = "fa_passive_d.png";
                }
                else if (img.Source.ToString().Contains("reject"))
                {
                    img.Source = "fa_reject_d.png";
                }
                else if (img.Source.ToString().Contains("unable"))
                {
                    img.Source = "fa_unable_d.png";
                }
                // Example: with selectedId ["7"] and selectedAnswers ["passive"], tapping the lit
                // passive icon of row 7 finds index 0 and empties both lists. Remove drops the
                // first match, which is the same entry IndexOf found, so the lists stay paired.
                int index = selectedId.IndexOf(img.ClassId);
                if (index >= 0)
                {
                    selectedId.Remove(img.ClassId);
                    selectedAnswers.RemoveAt(index);
                }
            }
            else
            {
                // Select branch: the answer word is taken from which icon was tapped.
                string answer = "";
                if (img.Source.ToString().Contains("fa_active"))
                {
                    img.Source = "fa_active_e.png";
                    answer = "active";
                    // Siblings are found by grid position, relying on the column order set when
                    // the rows were built.
                    var other1 = (Image)parent.Children[1];
                    var other2 = (Image)parent.Children[2];
                    var other3 = (Image)parent.Children[3];
                    other1.Source = "fa_passive_d.png";
                    other2.Source = "fa_reject_d.png";
                    other3.Source = "fa_unable_d.png";
                }
                else if (img.Source.ToString().Contains("passive"))
                {
                    img.Source = "fa_passive_e.png";
                    answer = "passive";
                    var other1 = (Image)parent.Children[0];
                    var other2 = (Image)parent.Children[2];
                    var other3 = (Image)parent.Children[3];
                    other1.Source = "fa_active_d.png";
                    other2.Source = "fa_reject_d.png";
                    other3.Source = "fa_unable_d.png";
                }
                else if (img.Source.ToString().Contains("reject"))
                {
                    img.Source = "fa_reject_e.png";
                    answer = "reject";
                    var other1 = (Image)parent.Children[0];
                    var other2 = (Image)parent.Children[1];
                    var other3 = (Image)parent.Children[3];
                    other1.Source = "fa_active_d.png";
                    other2.Source = "fa_passive_d.png";
                    other3.Source = "fa_unable_d.png";
                }
                else if (img.Source.ToString().Contains("unable"))
                {
                    img.Source = "fa_unable_e.png";
                    answer = "unable";
                    var other1 = (Image)parent.Children[0];
                    var other2 = (Image)parent.Children[1];
                    var other3 = (Image)parent.Children[2];
                    other1.Source = "fa_active_d.png";
                    other2.Source = "fa_passive_d.png";
                    other3.Source = "fa_reject_d.png";
                }

                // Example: selectedId ["7"] with answer "active", and the user taps reject in row
                // 7: index 0 is found and the answer becomes "reject". Tapping in row 9 instead
                // appends "9" and "reject" at index 1.
                int index = selectedId.IndexOf(img.ClassId);
                if (index >= 0)
                {
                    selectedAnswers[index] = answer;
                }
                else
                {
                    selectedId.Add(img.ClassId);
                    selectedAnswers.Add(answer);
                }
            }
        }
        /// <summary>
        /// Persists the current selections and notes for the shift, over the network when online
        /// and into the local table otherwise. Any exception shows the save-error alert, and the
        /// overlay is hidden afterwards in every case.
        /// </summary>
        private async void Save_Fac_Activities(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            try
            {
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (var cl = new HttpClient())
                    {
                        var endPoint = "";

                        var json_string = "";

                        var addModel = new Json_Add_Activities_Model();
                        addModel.appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                        addModel.caregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                        addModel.jwtToken = LocalDB.Settings.SessionId;
                        // Blank notes are omitted, so dailyNotes serializes as null rather than an
                        // empty string.
                        if (!string.IsNullOrWhiteSpace(edit_notes.Text))
                        {
                            addModel.dailyNotes = edit_notes.Text;
                        }
                        List<Json_Fac_ActivityList> activities = new List<Json_Fac_ActivityList>();
                        // Walks the parallel lists by index; pair i becomes one entry with
                        // dailyActivitesId and answer.
                        for (int i = 0; i < selectedId.Count; i++)
                        {
                            var fac_activity = new Json_Fac_ActivityList();
                            fac_activity.dailyActivitesId = selectedId[i];
                            fac_activity.answer = selectedAnswers[i];
                            activities.Add(fac_activity);
                        }
                        addModel.dailyActivitiesList = activities.ToArray();
                        json_string = JsonConvert.SerializeObject(addModel);
                        endPoint = Constants.addClient_FacActivities;
                        // The whole selection is sent in a single POST; a non-success status
                        // throws and ends in the catch below.
                        var apiResponse = await cl.PostAsync(Constants.baseUrl + endPoint, new StringContent(json_string, Encoding.UTF8, "application/json"));
                        apiResponse.EnsureSuccessStatusCode();
                        var encResponse = await apiResponse.Content.ReadAsStringAsync();
                        var response = JsonConvert.DeserializeObject<Json_Get_Activities_Response>(encResponse);
                        // The logged request is built from the model and has jwtToken removed
                        // before it goes to analytics.
                        var logRequest = JObject.FromObject(addModel);
                        logRequest.Remove("jwtToken");
                        Segment_Analytics.Segment_Webservice(endPoint, response.responseCode, encResponse, JsonConvert.SerializeObject(logRequest));
                        // "102" shows the success message; "104" and any other code both show the
                        // save-error text, "104" under the message title and the rest under the
                        // error title.
                        if (response.responseCode.Equals("102"))
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityactivities_saveSuccess, AppResources.alert_ok);
                        }
                        else if (response.responseCode.Equals("104"))
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityactivities_saveError, AppResources.alert_ok);

                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_error, AppResources.alert_facilityactivities_saveError, AppResources.alert_ok);
                        }
                    }
                }
                else
                {
                    // Offline save writes one row per selected pair, each carrying the same notes.
                    // The notes travel only inside these rows, so with no selections nothing is
                    // written, yet the success alert still appears.
                    for (int i = 0; i < selectedId.Count; i++)
                    {
                        Fac_DailyActivities_Shift_Table dAct = new Fac_DailyActivities_Shift_Table();
                        dAct.DailyActivityId = selectedId[i];
                        dAct.Answer = selectedAnswers[i];
                        dAct.AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                        dAct.CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                        dAct.DailyNotes = edit_notes.Text;
                        await dbOffline.Add_Fac_Shift_DA(dAct);
                    }
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_facilityactivities_saveSuccess, AppResources.alert_ok);
                }
            }
            catch (Exception ex)
            {
                // Reached by network, HTTP, parsing or database failures alike; all show the same
                // save-error text.
                await DisplayAlert(AppResources.alert_error, AppResources.alert_facilityactivities_saveError, AppResources.alert_ok);
            }
            overlay.IsVisible = false;
        }

        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replaces the whole navigation root with a fresh Home_Page, dropping this page
                // and everything under it from the stack.
                Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ex)
            {
                // Exceptions are tracked to Segment under the phone number as the user id, with
                // stack trace, message and a class label.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ",ex.StackTrace },
                    {"Exception Message ",ex.Message },
                    {"Exception Class ","Feeding_Records" }
                });
            }
        }
        private void OnNotificationCLick(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so this catch sees only exceptions thrown before the
                // push's first await, not later failures.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {"Exception ",ex.StackTrace },
                    {"Exception Message ",ex.Message },
                    {"Exception Class ","Feeding_Records" }
                });
            }
        }
    }
}
