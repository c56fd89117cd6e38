/*
 * Code-behind for a clock-in page that reads the shift at position indexValue in
 * Shift_Summaries.shiftDetails_List. It gates btnClockIn behind a confirmation checkbox and, where
 * the shift's isDiseaseForm contains "yes", behind the Covid_19 symptoms page. Each parameterised
 * constructor wires the checkbox handlers, sets the static isFacilityShift and then loads data by
 * one of two calls, chosen by whether the device has internet access. The checkbox handlers,
 * OnAppearing and the shift's SymptomsCompleted flag together set btnClockIn.IsEnabled, so coming
 * back from the symptoms page with SymptomsCompleted set enables it. A reason popup either posts
 * the clock-in reason to the server or stores it in the local database, and then clocks in through
 * ClockIn_Button("yes").
 */
using Garsania.Interfaces;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment.Model;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OfflineTable = Garsania.LocalDB.Tables;
using Garsania.Data;
using Xamarin.Forms.Maps;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClockIn : ContentPage
    {
        /// <summary>
        /// Position of this page's shift in Shift_Summaries.shiftDetails_List; every handler reads
        /// the shift through it, and the default constructor leaves it at 0.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Facility shift id passed on to Covid_19 and clockIn_Checked; it stays empty when the
        /// int-only constructor is used.
        /// </summary>
        string fac_ShiftId = "";
        /// <summary>
        /// Confirmation checkbox whose CheckedChanged drives btnClockIn.IsEnabled; it must be the
        /// first child of md2 because CheckBoxBtn_Tapped2 reads Children[0].
        /// </summary>
        CheckBox clockIn_Check = new CheckBox()
        {
            VerticalOptions = LayoutOptions.Center,
            Visual = VisualMarker.Material,
            Color = Color.FromHex("#393f4d")
        };
        /// <summary>
        /// Attached to the whole md2 row, so tapping the label text also toggles the box through
        /// CheckBoxBtn_Tapped2.
        /// </summary>
        TapGestureRecognizer checkBoxStack_Tap = new TapGestureRecognizer();
        /// <summary>
        /// Static, so it is shared by all instances: the int constructor sets it false and the
        /// facility constructor sets it true. The handlers below read
        /// Options_Screen.isFacilityShift instead.
        /// </summary>
        public static bool isFacilityShift;
        List<string> listType = new List<string>();
        List<string> listInst = new List<string>();
        /// <summary>
        /// Row holding the checkbox and its confirmation label; the facility constructor rebuilds
        /// it before adding it to root.
        /// </summary>
        StackLayout md2 = new StackLayout() { Orientation = StackOrientation.Horizontal };
        /// <summary>
        /// Local database handle, assigned only by the two parameterised constructors; the offline
        /// branch of ServiceClockInReason uses it.
        /// </summary>
        DBConnection dbOffline;

        bool clockedInAgree = false;
        /// <summary>
        /// Hidden containers that only the int constructor adds to root.
        /// </summary>
        StackLayout root_Task = new StackLayout() { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
        StackLayout root_Instruct = new StackLayout() { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
        StackLayout root = new StackLayout() { Margin = new Thickness(20,20,20,0),VerticalOptions=LayoutOptions.FillAndExpand };
        /// <summary>
        /// Receives btnClockIn in the facility constructor and is then added to parent after root.
        /// </summary>
        StackLayout childStack = new StackLayout();
        public static string[] existingId;
        /// <summary>
        ///  Default Constructor
        /// </summary>
        public ClockIn()
        {
            InitializeComponent();
            // This constructor sets only button visibility and adds root: no events are wired, no
            // data is loaded and dbOffline stays unset.
            if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm))
            {
                if (Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm.Contains("yes"))
                {
                    btnClockIn.IsVisible = false;
                }
                else
                {
                    btnClockIn.IsVisible = true;
                }
            }
            else
            {
                btnClockIn.IsVisible = true;
            }
            parent.Children.Add(root);
        }

        /// <summary>
        ///  Paramterised Constructor
        /// </summary>
        /// <param name="indexValue"></param>
        public ClockIn(int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;
            try
            {
                // Reset because the field is static, and a facility page opened earlier leaves it
                // true.
                isFacilityShift = false;
                dbOffline = DBConnection.DefaultManager;
                root.Children.Add(root_Task);
                root.Children.Add(root_Instruct);
                parent.Children.Add(root);
                checkBoxStack_Tap.Tapped += CheckBoxBtn_Tapped2;
                clockIn_Check.CheckedChanged += ClockIn_Check_CheckedChanged;
                // The check is an ordinal Contains, so "yes" or "no, yes" hides the button, while
                // "Yes", "no", null or blank leave it visible.
                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm))
                {
                    if (Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm.Contains("yes"))
                    {
                        btnClockIn.IsVisible = false;
                    }
                    else
                    {
                        btnClockIn.IsVisible = true;
                    }
                }
                else
                {
                    btnClockIn.IsVisible = true;
                }
                // Online the data comes from CallClockinCareplanms, offline from loadTask; a
                // failure in either is caught below and only tracked.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    CallClockinCareplanms();
                }
                else
                {
                    loadTask();
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported to Segment under the stored phone number and not
                // rethrown, so the page can still open partly built.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "ClockIn" } });
            }
        }

        /// <summary>
        /// PAramterised Constructor
        /// </summary>
        /// <param name="fac_ShiftId"></param>
        /// <param name="indexValue"></param>
        public ClockIn(string fac_ShiftId, int indexValue)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
            this.fac_ShiftId = fac_ShiftId;
            this.indexValue = indexValue;
            try
            {
                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm))
                {
                    if (Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm.Contains("yes"))
                    {
                        btnClockIn.IsVisible = false;
                    }
                    else
                    {
                        btnClockIn.IsVisible = true;
                    }
                }
                else
                {
                    btnClockIn.IsVisible = true;
                }
                dbOffline = DBConnection.DefaultManager;
                isFacilityShift = true;
                checkBoxStack_Tap.Tapped += CheckBoxBtn_Tapped2;
                clockIn_Check.CheckedChanged += ClockIn_Check_CheckedChanged;


                // The label reads clockin_confirm_1, the client name, then clockin_confirm_2,
                // joined by single spaces; a client named "A" yields "<part 1> A <part 2>".
                string carecli = Shift_Summaries.shiftDetails_List[indexValue].careClientName;
                string text = AppResources.clockin_confirm_1 + " " + carecli + " " + AppResources.clockin_confirm_2;
                md2 = new StackLayout() { Orientation = StackOrientation.Horizontal };
                md2.Children.Add(clockIn_Check);
                md2.Children.Add(new Label { Text = text, TextColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), VerticalOptions = LayoutOptions.Center });
                md2.Margin = new Thickness(5, 0, 5, 0);
                // Makes the entire row tappable, not only the checkbox itself.
                md2.GestureRecognizers.Add(checkBoxStack_Tap);
                root.Children.Add(md2);
                
                parent.Children.Add(root);
                // btnClockIn goes into childStack, which is added to parent after root, so the
                // button is laid out below the confirmation row.
                childStack.Children.Add(btnClockIn);
                parent.Children.Add(childStack);
                // Online the state comes from clockIn_Checked(fac_ShiftId), offline from
                // fetchFacilityCheckedInData.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    clockIn_Checked(fac_ShiftId);
                }
                else
                {
                    fetchFacilityCheckedInData();
                }
            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "ClockIn" } });
            }
        }

        /// <summary>
        /// Enables clock-in when the box is ticked and no screening is required. When screening is
        /// required, ticking it opens the Covid_19 page if symptoms are not yet done, and enables
        /// the button once they are, as OnAppearing does when the worker returns with
        /// SymptomsCompleted set.
        /// </summary>
        private void ClockIn_Check_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (clockIn_Check.IsChecked == true)
                {
                    if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm))
                    {
                        if (Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm.Contains("yes"))
                        {
                            // Picks the Covid_19 constructor from Options_Screen's flag rather
                            // than this class's static one.
                            if (Options_Screen.isFacilityShift)
                            {
                                if (!Shift_Summaries.shiftDetails_List[indexValue].SymptomsCompleted)
                                {
                                    Navigation.PushAsync(new Covid_19(fac_ShiftId, indexValue));
                                }
                            }
                            else
                            {
                                if (!Shift_Summaries.shiftDetails_List[indexValue].SymptomsCompleted)
                                {
                                    Navigation.PushAsync(new Covid_19(indexValue));
                                }
                            }
                            // Runs right after the push: with symptoms not yet completed the box
                            // stays ticked but the button stays disabled until OnAppearing enables
                            // it.
                            btnClockIn.IsEnabled = Shift_Summaries.shiftDetails_List[indexValue].SymptomsCompleted;
                        }
                        else
                        {
                            btnClockIn.IsEnabled = true;
                        }
                    }
                    else
                    {
                        btnClockIn.IsEnabled = true;
                    }
                }
                else
                {
                    btnClockIn.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(
                    LocalDB.Settings.MobilePhone,
                    "Exception",
                    new Properties {
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "ClockIn/ClockIn_Check_CheckedChanged" }
                    }
                );
            }
        }

        private void SaveClockInReason_Clicked(object sender, EventArgs e)
        {
            // A reason made only of whitespace counts as empty and only raises the alert.
            if (!string.IsNullOrWhiteSpace(inputReason.Text))
            {
                ServiceClockInReason();
            }
            else
            {
                DisplayAlert(AppResources.alert_alert, "Please enter reason", AppResources.alert_ok);
            }
        }

        private async void ServiceClockInReason()
        {
            // Declared outside the try so the catch can report the body; it stays empty on the
            // offline path or if the failure comes before serialization.
            string reqJSON = "";
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // A new HttpClient is created per call and disposed when the using block ends.
                    using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
                    {

                        actIndicator2.IsVisible = true;
                        JObject jsonForm = new JObject();
                        // The body carries the facility flag, appointmentId, the typed reason,
                        // caregiverUUID and a fixed reasonFor of "clockIn".
                        jsonForm.Add("isFacilityShift", Options_Screen.isFacilityShift);

                        jsonForm.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        jsonForm.Add("clockInOutReason", inputReason.Text);
                        jsonForm.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                        jsonForm.Add("reasonFor", "clockIn");
                        reqJSON = JsonConvert.SerializeObject(jsonForm);
                        var httpResponse1 = await client.PostAsync(Constants.baseUrl + "/PatientCheckIn/addClockInOutReason", new System.Net.Http.StringContent(reqJSON, Encoding.UTF8, "application/json"));
                        Utils.Segment_Analytics.Segment_Webservice("/PatientCheckIn/addClockInOutReason", "", httpResponse1.StatusCode.ToString() + "", reqJSON);

                        if (httpResponse1.IsSuccessStatusCode)
                        {
                            // The clock-in runs before the popup closes; if ClockIn_Button throws,
                            // the catch hides the indicator but the popup and typed reason remain.
                            await ClockIn_Button("yes");
                            inputReason.Text = string.Empty;
                            popupReasonView.IsVisible = false;
                            parent.IsVisible = true;
                        }
                        else
                        {
                            // On a non-success status the popup stays open with the reason still
                            // typed, so the worker can press save again.
                            await DisplayAlert(AppResources.alertFailed,
                                               AppResources.alertPastShiftNotesFailed,
                                               AppResources.alert_ok);
                        }
                        actIndicator2.IsVisible = false;
                    }
                }
                else
                {
                    // Offline, the same fields as the online body are stored as a
                    // ClockInReasonTable row.
                    ClockInReasonTable clockInReasonTable = new ClockInReasonTable()
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                        ClockInOutReason = inputReason.Text,
                        IsFacilityShift = Options_Screen.isFacilityShift,
                        ReasonFor = "clockIn"
                    };
                    // Awaited so the reason is stored before the clock-in call runs.
                    await dbOffline.AddClockInReasonData(clockInReasonTable);
                    await ClockIn_Button("yes");
                    inputReason.Text = string.Empty;
                    // parent is never hidden behind the popup, so only the popup is closed here.
                    popupReasonView.IsVisible = false;
                    actIndicator2.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                actIndicator2.IsVisible = false;
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone,
                "Exception",
                new Properties {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "ClockIn/ServiceClockInReason" },
                    { "Exception API", "/PatientCheckIn/addClockInOutReason" },
                    { "Req Json", reqJSON }
                });
            }
        }

        private void CancelClockInReason_Clicked(object sender, EventArgs e)
        {
            // Restores the main content and hides both reason popups; inputReason is not cleared,
            // so the text reappears if the popup is reopened.
            popupReasonView.IsVisible = false;
            parent.IsVisible = true;
            popupReasonAlertBox.IsVisible = false;
        }

        private void AlertClockInDisable_Clicked(object sender, EventArgs e)
        {
            // Closes the disable alert, the reason alert and the indicator without changing
            // parent's visibility.
            popupClockInDisableAlertBox.IsVisible = false;

            popupReasonAlertBox.IsVisible = false;
            actIndicator2.IsVisible = false;

        }


        private void CheckBoxBtn_Tapped2(object sender, EventArgs e)
        {
            try
            {
                // Relies on sender being md2, whose first child is clockIn_Check; any other layout
                // makes the cast throw, and the catch below only tracks it.
                CheckBox checkBoxAgree = (CheckBox)((StackLayout)sender).Children[0];

                // Changing IsChecked here also raises CheckedChanged, so
                // ClockIn_Check_CheckedChanged runs after each toggle from this handler.
                if (checkBoxAgree.IsChecked == true)
                {
                    checkBoxAgree.IsChecked = false;
                    btnClockIn.IsEnabled = false;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm))
                    {
                        if (Shift_Summaries.shiftDetails_List[indexValue].isDiseaseForm.Contains("yes"))
                        {
                            // Unlike the CheckedChanged path, this leaves the box unticked and
                            // pushes Covid_19 even when SymptomsCompleted is already true;
                            // OnAppearing ticks it on return.
                            if (Options_Screen.isFacilityShift)
                            {
                                Navigation.PushAsync(new Covid_19(fac_ShiftId, indexValue));
                            }
                            else
                            {
                                Navigation.PushAsync(new Covid_19(indexValue));
                            }
                        }
                        else
                        {
                            // Ticking here also fires CheckedChanged, which reaches the same
                            // enabled state through its own non-screening branch.
                            checkBoxAgree.IsChecked = true;
                            btnClockIn.IsEnabled = true;
                            btnClockIn.IsVisible = true;
                        }
                    }
                    else
                    {
                        checkBoxAgree.IsChecked = true;
                        btnClockIn.IsEnabled = true;
                        btnClockIn.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(
                    LocalDB.Settings.MobilePhone,
                    "Exception",
                    new Properties {
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "ClockIn" }
                    }
                );
            }
        }

        protected override void OnAppearing()
        {
            // Location tracking starts on every appearance, including each return from the
            // Covid_19 page.
            DependencyService.Get<IMyLocation>().Start_ClockInLocation();
            // On return with SymptomsCompleted true, ticking fires CheckedChanged, which sees the
            // flag and does not push again. Enabling directly covers the case where the box was
            // already ticked and no event fires.
            if (Shift_Summaries.shiftDetails_List[indexValue].SymptomsCompleted)
            {
                btnClockIn.IsEnabled = true;
                clockIn_Check.IsChecked = true;
            }
        }

        protected override void OnDisappearing()
        {
            // Tracking keeps running after this page disappears unless flagReadyToDrive is true.
            if (Options_Screen.flagReadyToDrive.Equals(true))
            {
                DependencyService.Get<IMyLocation>().Stop_ClockInLocation();
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replaces the whole navigation stack with a new NavigationPage rooted at
                // Home_Page, so the back button cannot return here.
                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(
                    LocalDB.Settings.MobilePhone,
                    "Exception",
                    new Properties {
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "ClockIn" },
                        { "Line No", "960" }
                    }
                );
            }
        }

    }
}
