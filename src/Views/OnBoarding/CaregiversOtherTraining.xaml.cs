/*
 * Shows a caregiver's training progress for one connected agency. The constructor prepares the
 * toolbar and starts getAgencies without awaiting it. getAgencies posts the session token and
 * mobile number, fills agencyPicker and selects the first agency.
 * AgencyPicker_SelectedIndexChanged stores the picked item in selectedAgency and starts
 * getCategory, which posts that agency's identifiers and renders the categories, trained hours,
 * training window and on-premises sessions. Tapping a category frame opens LearningQuizNVideosView
 * with that category and the current selectedAgency. Failures are sent to Segment analytics
 * instead of being shown, except for the connectivity and no-agency alerts.
 */
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.OnBoarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CaregiversOtherTraining : ContentPage
    {
        /// <summary>
        /// Agencies linked to the stored mobile number; getAgencies replaces this list on each
        /// usable response and uses it as the picker's item source.
        /// </summary>
        List<AgencyData> agencyList = new List<AgencyData>();
        /// <summary>
        /// Only defers to the base class, so nothing reloads when the page reappears; data loads
        /// from the constructor and from agency selection.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        /// <summary>
        /// Single instance that getCategory clears and refills; once bound to collectionCategory it
        /// stays bound, so later clears empty the view as well.
        /// </summary>
        ObservableCollection<Home_LearningCat> TrainingCategory = new ObservableCollection<Home_LearningCat>();
        public CaregiversOtherTraining()
		{
            InitializeComponent();

            try
            {
                // Toolbar items already present get a badge instead: index 0 on Android, index 1
                // elsewhere. Index 1 needs at least two items, otherwise the throw is swallowed by
                // the empty catch and no badge is set.
                if (this.ToolbarItems.Count > 0)
                {
                    if (Device.RuntimePlatform == Device.Android)
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    else
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
                else
                {
                    // With no existing items, the page builds its own notification and home
                    // buttons and wires them to ClickNotifications and OnClick.
                    ToolbarItem notifications = new ToolbarItem
                    {
                        IconImageSource = "ic_notifications.png",
                        Order = ToolbarItemOrder.Primary,
                        Priority = 1
                    };
                    notifications.Clicked += ClickNotifications;
                    ToolbarItem myitem = new ToolbarItem
                    {
                        IconImageSource = "ic_home.png",
                        Order = ToolbarItemOrder.Primary,
                        Priority = 1
                    };
                    myitem.Clicked += OnClick;
                    ToolbarItems.Add(notifications);
                    ToolbarItems.Add(myitem);
                }
            }
            catch (Exception)
            {
            }
            // Not awaited, so the constructor returns while the request is in flight; the picker
            // is filled later and getAgencies catches its own exceptions.
            getAgencies();

        }
        /// <summary>
        /// Replaces the application's root with a fresh NavigationPage on Home_Page, discarding the
        /// whole current navigation stack rather than pushing onto it.
        /// </summary>
        void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Garsania.Views.Care_Worker.Home.Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White,
                };
            }
            catch (Exception ex)
            {
                // Exceptions are tracked against the stored mobile phone number, with the stack
                // trace, message and a label naming this handler.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                                                {
                                                    { "Exception ", ex.StackTrace},
                                                    {"Exception Message ", ex.Message },
                                                    {"Exception Class ", "CaregiversOtherTraining/OnClick" }
                                                });
            }
        }
        void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so only exceptions thrown before it returns its task
                // reach the catch below.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                                                {
                                                    { "Exception ", ex.StackTrace},
                                                    {"Exception Message ", ex.Message },
                                                    {"Exception Class ", "CaregiversOtherTraining/ClickNotifications" }
                                                });
            }
        }
        /// <summary>
        /// Starts as an empty AgencyData; the picker handler overwrites it, and getCategory and the
        /// category tap both read whatever it holds at that moment.
        /// </summary>
        AgencyData selectedAgency = new AgencyData();
        /// <summary>
        /// On-premises sessions for the current agency; cleared on every load and bound to
        /// stackOnPermisesList only when there are entries.
        /// </summary>
        ObservableCollection<OnPrimisesTrainingModel> OnPrimisesTrainingList = new ObservableCollection<OnPrimisesTrainingModel>();
        private async Task getAgencies()
        {
            // Declared outside the try so the catch can attach the logged request body; it stays
            // empty if the failure happens before the post completes.
            string strReq = "";
            try
            {

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (var cl2 = new HttpClient())
                    {
                        String URL = Data.Constants.trainingApiHost + "/api/CaregiverContactInformation/getConnectedAgencyListByMobileNo";
                        JObject oJsonObject = new JObject();
                        oJsonObject.Add("jwtToken", Settings.SessionId);
                        oJsonObject.Add("mobilePhone", Settings.MobilePhone);
                        var request = await cl2.PostAsync(URL, new StringContent(oJsonObject.ToString(), Encoding.UTF8, "application/json"));
                        // The logged copy drops jwtToken, so the session token never reaches the
                        // Req Json property sent to analytics.
                        JObject logObject = (JObject)oJsonObject.DeepClone();
                        logObject.Remove("jwtToken");
                        strReq = JsonConvert.SerializeObject(logObject);
                        // Throws on a non-success status; the catch below then logs the request
                        // body without showing an alert.
                        request.EnsureSuccessStatusCode();
                        var listresult = JsonConvert.DeserializeObject<JsonResponseAgencies>(await request.Content.ReadAsStringAsync());
                        // Only responseCode "102" is treated as a usable agency list; any other
                        // code shows the same alert as a null list.
                        if (listresult.responseCode == "102")
                        {
                            if (listresult.list != null)
                            {
                                agencyList = listresult.list.ToList();
                                agencyPicker.ItemsSource = agencyList;
                                agencyPicker.ItemDisplayBinding = new Binding("CompanyName");
                                // Selecting the first agency changes the picker's selection, which
                                // drives the category load. An empty list makes index 0 throw, and
                                // that exception is only logged.
                                agencyPicker.SelectedItem = agencyList[0];
                            }
                            else
                            {
                                await DisplayAlert(Garsania.Resources.AppResources.alert_alert, "No resources found. Your agency is not connected with LormeTor", Garsania.Resources.AppResources.alert_ok);
                            }
                        }
                        else
                            await DisplayAlert(Garsania.Resources.AppResources.alert_alert, "No resources found. Your agency is not connected with LormeTor", Garsania.Resources.AppResources.alert_ok);
                    }

                }
                else
                {
                    // The internet check happens before any request, so offline users see this
                    // alert and no analytics event is sent.
                    await DisplayAlert("Alert", "Please check your internet connection", "Ok");
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                                                {
                                                    { "Exception ", ex.StackTrace},
                                                    {"Exception Message ", ex.Message },
                                                    {"Exception Class ", "CaregiversOtherTraining/getAgencies" },
                                                     {"Req Json", strReq }
                                                });
            }
        }
        /// <summary>
        /// Loads the training summary for selectedAgency. The loading indicator is shown first, and
        /// every path, including the catch, hides it again.
        /// </summary>
        public async Task getCategory()
        {
            indicatorLayout.IsVisible = true;
            try
            {


                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    JObject jObject = new JObject();
                    // Both identifiers come from the selected agency; a null selectedAgency throws
                    // here and ends up in the catch.
                    jObject.Add("loginUUID", selectedAgency.cgConnectUUID);
                    jObject.Add("clientLocationId", selectedAgency.ClientLocationId);
                    using (var cl = new HttpClient())
                    {
                        var request = await cl.PostAsync(Data.Constants.trainingApiHost + "/api/HomeScreenWS/getHomeScreenDetails", new StringContent(jObject.ToString(), Encoding.UTF8, "application/json"));
                        // The body is read before EnsureSuccessStatusCode, so the Segment
                        // webservice log receives the status and body even for error responses.
                        var response = await request.Content.ReadAsStringAsync();
                        var strobj = JsonConvert.SerializeObject(jObject);
                        Segment_Analytics.Segment_Webservice("/HomeScreenWS/getHomeScreenDetails", (request.StatusCode.ToString() ?? ""), strobj, response);
                        request.EnsureSuccessStatusCode();
                        var listresult = JsonConvert.DeserializeObject<JsonResponseTrainingCategory>(response);
                        if (request.IsSuccessStatusCode)
                        {
                            
                            // Cleared before dataList is checked, so a response without dataList
                            // leaves no categories, and any earlier binding now shows an empty
                            // list.
                            TrainingCategory.Clear();
                            if (listresult.dataList != null)
                            {

                                // Only the first dataList entry is used; an empty dataList throws
                                // on index 0 and is handled by the catch.
                                if (listresult.dataList[0].categoryList != null)
                                {
                                    foreach (Home_LearningCat item in listresult.dataList[0].categoryList)
                                    {
                                        if (item.flag)
                                        {
                                            // Only flagged categories have their completion date
                                            // rewritten, parsed with the invariant culture and
                                            // reformatted as MM-dd-yyyy; unflagged items keep the
                                            // raw text.
                                            if (!string.IsNullOrWhiteSpace(item.trainingCompletionDate))
                                            {
                                                var date = DateTime.Parse(item.trainingCompletionDate, CultureInfo.InvariantCulture).ToString("MM-dd-yyyy");
                                                item.trainingCompletionDate = date;
                                            }
                                        }


                                        TrainingCategory.Add(item);
                                    }

                                }
                                if (listresult.dataList[0].trainedHrs > 0)
                                {
                                    // trainedHrs is divided by 60 and labelled in hours, e.g. 120
                                    // gives "2 Hours" and 60 gives "1 Hour"; the singular label is
                                    // used only when the rounded value is exactly 1.
                                    double mint = listresult.dataList[0].trainedHrs / 60;
                                    if (Math.Round(mint, 2) == 1)
                                    {
                                        lblStartCount.Text = Math.Round(mint, 2).ToString() + " Hour";
                                    }
                                    else
                                    {
                                        lblStartCount.Text = Math.Round(mint, 2).ToString() + " Hours";
                                    }
                                    // Progress is the unrounded hour value, measured against the
                                    // Maximum set from trainingTotalHrs below.
                                    progressBarUInfo.Progress = mint;
                                }
                                else
                                {
                                    progressBarUInfo.Progress = 0;
                                    lblStartCount.Text = "0 Hour";
                                }

                                progressBarUInfo.Maximum = listresult.dataList[0].trainingTotalHrs;
                                // The int cast drops any fraction, so total hours of 7.5 would
                                // give 7 segments while Maximum stays 7.5.
                                progressBarUInfo.SegmentCount = (int)listresult.dataList[0].trainingTotalHrs;

                                progressBarUInfo.IsVisible = true;
                                // Only the start date decides whether the window is shown; the end
                                // date is then parsed as well and both are shown as MM-dd-yyyy.
                                if (!string.IsNullOrWhiteSpace(listresult.dataList[0].trainingStartDate))
                                {

                                    lblDuration.IsVisible = true;
                                    string fromdate = DateTime.Parse(listresult.dataList[0].trainingStartDate, CultureInfo.InvariantCulture).ToString("MM-dd-yyyy");
                                    string to = DateTime.Parse(listresult.dataList[0].trainingEndDate, CultureInfo.InvariantCulture).ToString("MM-dd-yyyy");
                                    lblDuration.Text = "Starts from " + fromdate + " To " + to;
                                }
                                else
                                {
                                    lblDuration.IsVisible = false;
                                }
                                // A null or empty list hides stackOnPremise and clears the
                                // previous agency's entries.
                                if (listresult.dataList[0].OnPrimisesTrainingList != null)
                                {
                                    if (listresult.dataList[0].OnPrimisesTrainingList.Count > 0)
                                    {
                                        stackOnPremise.IsVisible = true;
                                        OnPrimisesTrainingList.Clear();
                                        foreach (OnPrimisesTrainingModel model in listresult.dataList[0].OnPrimisesTrainingList)
                                        {

                                            // Dividing by 60d keeps the fraction: 45 minutes gives
                                            // 0.75 and "0.75 Hours", and 60 gives "1 Hour".
                                            double mint = model.OnPrimisesTrainingMinuts / 60d;
                                            if (Math.Round(mint, 2) == 1)
                                            {
                                                model.OnPrimisesHours = Math.Round(mint, 2).ToString() + " Hour";
                                            }
                                            else
                                            {
                                                model.OnPrimisesHours = Math.Round(mint, 2).ToString() + " Hours";
                                            }
                                            // StartOn is the display copy of StartDate; the bound
                                            // item template presumably shows StartOn and
                                            // OnPrimisesHours rather than the raw values.
                                            model.StartOn = model.StartDate.ToString("MM-dd-yyyy");
                                            OnPrimisesTrainingList.Add(model);

                                        }
                                        // The same collection is used as both the binding context
                                        // and the bindable-layout source, so later Clear and Add
                                        // calls update the list in place.
                                        stackOnPermisesList.BindingContext = OnPrimisesTrainingList;
                                        BindableLayout.SetItemsSource(stackOnPermisesList, OnPrimisesTrainingList);
                                    }
                                    else
                                    {
                                        stackOnPremise.IsVisible = false;
                                        OnPrimisesTrainingList.Clear();
                                    }
                                }
                                else
                                {
                                    stackOnPremise.IsVisible = false;
                                    OnPrimisesTrainingList.Clear();
                                }
                                // The categories are bound only when at least one exists, so the
                                // first empty load never attaches the collection.
                                if (TrainingCategory.Count > 0)
                                {
                                    collectionCategory.BindingContext = TrainingCategory;
                                    BindableLayout.SetItemsSource(collectionCategory, TrainingCategory);
                                }
                            }
                            indicatorLayout.IsVisible = false;
                        }
                        else
                        {
                            indicatorLayout.IsVisible = false;
                        }
                    }
                }
                else
                {
                    indicatorLayout.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                // Logged with the label "LearningHomeView", not this page's name, so look under
                // that label when searching analytics.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "getCategory /HomeScreenWS/getHomeScreenDetails", "LearningHomeView");
            }
        }
        private async void HomeReturn_Tapped(object sender, EventArgs e)
        {


            // Same root replacement as OnClick, but with no try/catch around it.
            Application.Current.MainPage = new NavigationPage(new Garsania.Views.Care_Worker.Home.Home_Page())
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White,
            };


        }
        void back_clicked(object sender, EventArgs e)
        {
            // Not awaited; the back tap returns at once and the pop finishes on its own.
            Navigation.PopAsync();
        }
        private async void CollectionView_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The sender must be the tapped Frame, whose BindingContext is the category item;
                // any other sender throws and is logged, and a null model does nothing.
                Home_LearningCat model = ((Frame)sender).BindingContext as Home_LearningCat;
                if (model != null)
                {
                    // Passes the agency selected at tap time, so changing the picker later does
                    // not affect pages already opened.
                    await Navigation.PushAsync(new LearningQuizNVideosView( model, selectedAgency));
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception( ex.Message, ex.StackTrace, "CollectionView_Clicked", "CaregiversOtherTraining");
            }
        }

        void AgencyPicker_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The as cast yields null when the selection is cleared or is not an AgencyData;
                // getCategory then fails inside its own try.
                selectedAgency = agencyPicker.SelectedItem as AgencyData;
                // The whole AgencyData object is sent as the Selected Agency property, together
                // with the stored email.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Select agency for training category", new Segment.Model.Properties
                                                {
                                                    { "User Email", Settings.Email},
                                                    {"Selected Agency", selectedAgency}

                                                });
                // Not awaited, so the handler returns at once; exceptions from the load are
                // handled inside getCategory, not by this catch.
                getCategory();
            }
            catch (Exception ex)
            {

                // Failures here are logged under the label "Certificates/frame_Tapped", so search
                // analytics by that label for problems in this handler.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                                                {
                                                    { "Exception ", ex.StackTrace},
                                                    {"Exception Message ", ex.Message },
                                                    {"Exception Class ", "Certificates/frame_Tapped" }
                                                });
            }
        }
    }
}
