/*
 * Builds the shift cards on the shift summary page for the selected date. GetAppointments posts
 * the caregiver's email, phone, selected date and session token to the shift-information service
 * and sorts the returned shifts by start time. Each shift becomes a Frame with labels and action
 * buttons, and the shift id is carried in the ClassId and StyleId of those controls so the click
 * handlers can tell which shift was tapped. A card's colour, text and buttons depend on its
 * status, check-in state, task counts and the clock-in time window. A stored offline clock-in
 * replaces the buttons with a sync button, and every call is logged to Segment analytics with the
 * token removed by GetLogRequestJson.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Plugin.InputKit.Shared.Controls;
using Plugin.LatestVersion;
using Plugin.LatestVersion.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Garsania.Resources;
using Segment;
using Segment.Model;
using SignaturePad.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using LocalData = Garsania.LocalDB;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Shift_Summaries : ContentPage
    {
        /// <summary>
        /// Fetches the shifts for strSelectedDate, rebuilds the page's layout from them and stores
        /// the sorted shifts in shiftDetails_List. Every path that does not throw awaits
        /// AddDeviceTokenForLormeTor and hides indicatorLayout at its end. An exception only hides
        /// the indicator and logs the error, so any cards already built stay on the page and no
        /// alert is shown.
        /// </summary>
        public async Task GetAppointments()
        {
            try
            {
                // The busy indicator stays up for the whole call, and each branch below hides it
                // again on its own.
                indicatorLayout.IsVisible = true;
                // A new handler and client are made per call, and the using block disposes the
                // client together with the handler it was given.
                var clientHandler = new HttpClientHandler();
                using (var client = new HttpClient(clientHandler))
                {
                    // The session token travels inside the JSON body, not in a header, which is
                    // why GetLogRequestJson must strip it before the body is logged.
                    var content = new JObject();
                    content.Add("emailId", Garsania.LocalDB.Settings.Email);
                    content.Add("caregiverMobilePhone", Garsania.LocalDB.Settings.MobilePhone);
                    // fromDate is the page's selected date string, sent exactly as stored.
                    content.Add("fromDate", this.strSelectedDate);
                    content.Add("jwtToken", Garsania.LocalDB.Settings.SessionId);

                    string json = "application/json";
                    // The request is posted as UTF-8 application/json to baseUrl joined with the
                    // getShiftInformations path. Non-success codes skip this branch and go to the
                    // 500, 404 or catch-all branches below.
                    var response = await client.PostAsync(Data.Constants.baseUrl + Data.Constants.getShiftInformations, new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, json));
                    if (response.IsSuccessStatusCode)
                    {
                        // This cannot throw, because the branch is entered only when
                        // IsSuccessStatusCode is already true.
                        response.EnsureSuccessStatusCode();
                        var jsonResponse = await response.Content.ReadAsStringAsync();
                        // The logged request copy has no jwtToken, while the response body is
                        // logged in full.
                        var jsonString = GetLogRequestJson(content);
                        Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Web Service Call", new Properties { { "Response WS ", Data.Constants.getShiftInformations }, { "Status Code ", response.StatusCode }, { "Email ", LocalDB.Settings.Email }, { "Response Json", jsonResponse }, { "Request Json", jsonString } });

                        // Only ResponseCode "102" is treated as a list of shifts, and every other
                        // code goes to the else branch. A null ResponseCode throws on Equals and
                        // ends in the catch block.
                        JsonResponseGetShiftDetails _oObjJsonResponseGetShiftDetails = JsonConvert.DeserializeObject<JsonResponseGetShiftDetails>(jsonResponse);
                        if (_oObjJsonResponseGetShiftDetails.ResponseCode.Equals("102"))
                        {
                            // Clearing both the stored list and the page layout first means a
                            // repeated call replaces the cards instead of appending to them.
                            shiftDetails_List.Clear();
                            layout.Children.Clear();
                            UnavailabilityResponseModel _oUnavailableResponseModel = new UnavailabilityResponseModel();
                            // orderedShifts is what ends up in shiftDetails_List, while the
                            // re-sorted array drives the loop. Both use the same startTime
                            // ordering, so the card order matches the stored list order.
                            var orderedShifts = _oObjJsonResponseGetShiftDetails.list.OrderBy(o => o.startTime).ToList();
                            _oObjJsonResponseGetShiftDetails.list = _oObjJsonResponseGetShiftDetails.list.OrderBy(o => o.startTime).ToArray();
                            StackLayout shiftsLayout = new StackLayout();
                            shiftsLayout.Orientation = StackOrientation.Vertical;
                            // status is shared across iterations. Each status branch sets it
                            // before it is used, so no value leaks into the next card's text.
                            string status = string.Empty;
                            foreach (ShiftDetailsModel obj in _oObjJsonResponseGetShiftDetails.list)
                            {
                                // Every shift sets isFirstShift and the IsAppRating setting to
                                // true, so any response with at least one shift leaves the setting
                                // true.
                                obj.isFirstShift = true;
                                LocalData.Settings.IsAppRating = obj.isFirstShift;
                                // isCheckInOut lets a shift whose toDate has already passed still
                                // get the active card when the caregiver is clocked in.
                                var isCheckInOut = false;
                                if (!string.IsNullOrWhiteSpace(obj.checkInTime))
                                {
                                    isCheckInOut = true;
                                }
                                // The clock-in window in minutes comes from the server.
                                // double.Parse throws on a non-numeric value, which ends in the
                                // catch block, and a blank value falls back to 30 minutes.
                                if (!string.IsNullOrWhiteSpace(obj.clockInOutMinuteLimit))
                                {
                                    obj.strCheckInOutMinutes = double.Parse(obj.clockInOutMinuteLimit);
                                }
                                else
                                {
                                    obj.strCheckInOutMinutes = 30;
                                }
                                StackLayout detailsLayout = new StackLayout()
                                {
                                    Orientation = StackOrientation.Vertical,
                                    BackgroundColor = Color.White
                                };
                                shiftsLayout.Children.Add(detailsLayout);
                                // The frame's ClassId starts as the appointment id, which the tap
                                // handlers attached further down can use to find the shift.
                                Frame frame = new Frame()
                                {
                                    Margin = new Thickness(15, 10, 15, 5),
                                    HasShadow = false,
                                    BackgroundColor = Color.FromHex("#F5F5F5"),
                                    BorderColor = Color.LightGray,
                                    ClassId = obj.appointmentId,
                                };
                                // For facility shifts (isFacility not null, even if empty),
                                // facilityShiftId overwrites appointmentId on the model itself.
                                // Every control created later for this shift, including buttons,
                                // the notes label and offline lookups, therefore carries the
                                // facility id. An empty isFacility counts as a facility here but
                                // not where IsNullOrWhiteSpace is used below.
                                if (obj.isFacility != null)
                                {
                                    frame.StyleId = obj.facilityShiftId;
                                    obj.appointmentId = obj.facilityShiftId;
                                    frame.ClassId = obj.facilityShiftId;
                                }
                                detailsLayout.Children.Add(frame);
                                StackLayout layoutContent = new StackLayout();
                                layoutContent.Orientation = StackOrientation.Vertical;
                                Grid grid = new Grid()
                                {
                                    Margin = new Thickness(15, 10, 15, 10),
                                    HorizontalOptions = LayoutOptions.Center
                                };
                                // lblInfo3 holds the early clock-in hint, the clock-in time or the
                                // "complete all tasks" message. Like lblInfo4 and lblInfo5, it is
                                // only added to the card later if its text is not blank.
                                Label lblInfo3 = new Label()
                                {
                                    FontSize = 12,
                                    Margin = new Thickness(15, 5, 0, 0),
                                    TextColor = Color.Black,
                                    FontAttributes = FontAttributes.Bold,
                                    HorizontalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Center
                                };
                                // lblInfo4 shows the task count, and only for checked-in facility
                                // shifts whose tasks are not all done.
                                Label lblInfo4 = new Label()
                                {
                                    IsVisible = false,
                                    FontSize = 12,
                                    TextColor = Color.Black,
                                    FontAttributes = FontAttributes.Bold,
                                    HorizontalOptions = LayoutOptions.Center
                                };
                                // lblInfo5 is the status line, filled for completed, cancelled and
                                // pending shifts and left empty for active ones.
                                Label lblInfo5 = new Label()
                                {
                                    HorizontalOptions = LayoutOptions.Center,
                                    FontSize = 12,
                                    TextColor = Color.Black,
                                    IsVisible = false,
                                };
                                // Status checks are exact, case-sensitive matches. A null status
                                // throws and ends in the catch block.
                                if (obj.status.Equals("Complete"))
                                {
                                    frame.BackgroundColor = Color.LightGreen;
                                    status = AppResources.shiftsummaries_completed;
                                    frame.BorderColor = Color.LightGreen;

                                    lblInfo5.IsVisible = true;
                                    lblInfo5.Text = AppResources.shiftsummarries_shiftStatus + ": " + status;
                                    // Completed frames tap through shiftCompSelected and active
                                    // frames through shiftSelected. Cancelled and pending frames
                                    // get no tap recognizer here.
                                    frame.GestureRecognizers.Add(shiftCompSelected);
                                }
                                else if (obj.status.Equals("Cancel"))
                                {
                                    frame.BackgroundColor = Color.FromHex("#ff8e7c");
                                    status = AppResources.shiftsummaries_cancelled;
                                    frame.BorderColor = Color.FromHex("#ff8e7c");
                                    // A blank cancelBy keeps the generic cancelled text.
                                    // "Caregiver" picks the caregiver-cancelled text, and any
                                    // other value picks the client-cancelled text.
                                    if (!string.IsNullOrWhiteSpace(obj.cancelBy))
                                    {
                                        if (obj.cancelBy.Equals("Caregiver"))
                                        {
                                            status = AppResources.shiftsummaries_cgcancelled;
                                        }
                                        else
                                        {
                                            status = AppResources.shiftsummaries_clcancelled;
                                        }
                                    }
                                    lblInfo5.Text = AppResources.shiftsummarries_shiftStatus + ": " + status;
                                    lblInfo5.IsVisible = true;
                                }
                                else
                                {
                                    // Any other status is active when toDate is today or later, or
                                    // when the shift is already checked in. Otherwise the card is
                                    // shown as pending.
                                    DateTime toDateFormate = DateTime.Parse(obj.toDate);
                                    var currDate = DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd"));

                                    // Formatting now as yyyy/MM/dd and parsing it back gives today
                                    // at midnight. A toDate of today parses to the same midnight,
                                    // passes the >= test and stays active, while yesterday's
                                    // toDate fails unless the shift is checked in.
                                    if (toDateFormate >= DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd")) || isCheckInOut)
                                    {
                                        lblInfo3.Text = AppResources.shiftsummarries_earlyClockIn_1 + " " + obj.clockInOutMinuteLimit + " " + AppResources.shiftsummarries_earlyClockIn_2;
                                        // Parsing the "HH:mm" text gives today's date with the
                                        // current time cut down to whole minutes.
                                        var dtCurTime = DateTime.Parse(DateTime.Now.ToString("HH:mm"));
                                        // When startTime holds only a time, Parse places it on
                                        // today's date, so the subtraction below gives the minutes
                                        // left until the start today.
                                        var dtStartTime = DateTime.Parse(obj.startTime);
                                        var startDate = DateTime.Parse(obj.fromDate);
                                        var shiftCheckInBefore = DateTime.Parse("00:15");
                                        // Worked example with a 30-minute limit. Start 09:00 and
                                        // now 08:40 gives tsValue 20 minutes, which is within 30,
                                        // so the clock-in button can show. At 08:20 tsValue is 40
                                        // minutes, so the button stays hidden and the early
                                        // clock-in hint remains. After the start time tsValue is
                                        // negative and still passes.
                                        TimeSpan tsValue = dtStartTime.Subtract(dtCurTime);
                                        TimeSpan minutes = TimeSpan.FromMinutes(obj.strCheckInOutMinutes);
                                        // Defaults to the care plan label. Its ClassId already
                                        // holds the facility id when the facility swap above ran.
                                        Button btnTask = new Button()
                                        {
                                            Text = AppResources.title_CarePlan,
                                            TextColor = Color.Black,
                                            ClassId = obj.appointmentId,
                                            Padding = new Thickness(5),
                                            BorderWidth = 2,
                                            BorderColor = Color.Black,
                                            BackgroundColor = Color.Transparent
                                        };
                                        if (obj.isFacility != null)
                                        {
                                            btnTask.StyleId = obj.facilityShiftId;
                                            obj.appointmentId = obj.facilityShiftId;
                                            btnTask.ClassId = obj.facilityShiftId;
                                        }
                                        // After check-in, a facility shift (non-blank isFacility)
                                        // relabels the button for clients. Any other shift shows
                                        // task progress, for example "3/5" from completeTask and
                                        // totalTask.
                                        if (!string.IsNullOrWhiteSpace(obj.checkInTime))
                                        {
                                            if (!string.IsNullOrWhiteSpace(obj.isFacility))
                                            {
                                                btnTask.Text = AppResources.pastvisit_clients;
                                                btnTask.Padding = new Thickness(5);
                                                btnTask.TextColor = Color.Black;
                                                btnTask.StyleId = obj.facilityShiftId;
                                                btnTask.BorderWidth = 2;
                                                btnTask.BorderColor = Color.Black;
                                            }
                                            else
                                            {
                                                btnTask.Text = AppResources.shiftsummarries_tasks + " " + obj.completeTask + "/" + obj.totalTask;
                                                btnTask.Padding = new Thickness(5);
                                                btnTask.TextColor = Color.Black;
                                                btnTask.BorderWidth = 2;
                                                btnTask.BorderColor = Color.Black;
                                            }
                                        }
                                        // The task and more-info buttons are only placed in the
                                        // grid for appointmentType "agency", though their Clicked
                                        // handlers are attached either way. A null appointmentType
                                        // throws and ends in the catch block.
                                        if (obj.appointmentType.Equals("agency"))
                                        {
                                            grid.Children.Add(btnTask, 0, 0);
                                        }
                                        btnTask.Clicked += BtnTask_Clicked;
                                        Button btnMoreInfo = new Button()
                                        {
                                            Text = AppResources.shiftsummarries_moreInfo,
                                            TextColor = Color.Black,
                                            ClassId = obj.appointmentId,
                                            Padding = new Thickness(5),
                                            BorderColor = Color.Black,
                                            BorderWidth = 2,
                                            BackgroundColor = Color.Transparent
                                        };
                                        if (obj.appointmentType.Equals("agency"))
                                        {
                                            grid.Children.Add(btnMoreInfo, 1, 0);
                                        }
                                        Button btnDrive = new Button()
                                        {
                                            Text = AppResources.optionscreen_startdrive,
                                            TextColor = Color.Black,
                                            ClassId = obj.appointmentId,
                                            Padding = new Thickness(5),
                                            BorderWidth = 2,
                                            BorderColor = Color.Black,
                                            BackgroundColor = Color.Transparent
                                        };
                                        // A readyTodriveStatus containing "DriveIn" marks a drive
                                        // already in progress, so the same button offers to stop
                                        // the drive instead of starting it.
                                        if (!string.IsNullOrWhiteSpace(obj.readyTodriveStatus))
                                        {
                                            if (obj.readyTodriveStatus.Contains("DriveIn"))
                                            {
                                                btnDrive.Text = AppResources.optionscreen_stopdrive;
                                            }
                                        }
                                        // The drive button sits in row 1, spanning both columns,
                                        // and a row of automatic height is added for it.
                                        grid.Children.Add(btnDrive, 0, 1);
                                        grid.RowDefinitions.Add(
                                            new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                                            );
                                        Grid.SetColumnSpan(btnDrive, 2);
                                        btnDrive.Clicked += OnDriveTappedAsync;
                                        if (obj.isFacility != null)
                                        {
                                            btnMoreInfo.StyleId = obj.facilityShiftId;
                                            obj.appointmentId = obj.facilityShiftId;
                                            btnMoreInfo.ClassId = obj.facilityShiftId;
                                            btnDrive.StyleId = obj.facilityShiftId;
                                        }
                                        btnMoreInfo.Clicked += BtnMoreInfo_Clicked;
                                        // The clock button starts hidden and outside the grid.
                                        // Only the window check or the checked-in block below puts
                                        // it in row 2, with the text changed to clock-out once all
                                        // tasks are done.
                                        Button btnCheckInOut = new Button()
                                        {
                                            Text = AppResources.title_ClockIn,
                                            BackgroundColor = Color.FromHex("#393f4d"),
                                            Padding = new Thickness(5),
                                            TextColor = Color.White,
                                            IsVisible = false,
                                            ClassId = obj.appointmentId
                                        };
                                        btnCheckInOut.Clicked += BtnClockInOut_Clicked;
                                        // The window test needs both: the start is at most
                                        // strCheckInOutMinutes away (or already past), and the
                                        // shift's fromDate is not later than now. A future
                                        // fromDate keeps this block from running.
                                        if (tsValue <= minutes && dtCurTime >= startDate)
                                        {
                                            // Not yet checked in, so Clock In is shown and the
                                            // hint label is hidden. The hint still has text, so it
                                            // is added to the card but stays invisible.
                                            if (string.IsNullOrWhiteSpace(obj.checkInTime))
                                            {
                                                btnCheckInOut.Text = AppResources.title_ClockIn;
                                                btnCheckInOut.IsVisible = true;
                                                lblInfo3.IsVisible = false;
                                                btnCheckInOut.ClassId = obj.appointmentId;
                                                btnCheckInOut.StyleId = obj.facilityShiftId;
                                            }
                                            // Checked in: a non-facility shift relabels more-info
                                            // as wellness. Clock-out is offered only when
                                            // completeTask equals totalTask, so 3/3 shows Clock
                                            // Out and its check-in time, while 2/3 shows the
                                            // "complete all tasks" message instead.
                                            if (!string.IsNullOrWhiteSpace(obj.checkInTime))
                                            {
                                                if (string.IsNullOrWhiteSpace(obj.isFacility))
                                                {
                                                    btnMoreInfo.Text = AppResources.wellnesshome_title;
                                                }
                                                if (obj.completeTask == obj.totalTask)
                                                {
                                                    btnCheckInOut.Text = AppResources.lbl_clockout;
                                                    btnCheckInOut.ClassId = obj.appointmentId;
                                                    btnCheckInOut.IsVisible = true;
                                                    var correctedTime1 = DateTime.Parse(obj.checkInTime);
                                                    // The check-in time is shown as month-day-year with
                                                    // a 12-hour clock, and an unparseable checkInTime
                                                    // throws into the catch block.
                                                    var conFormedTime1 = correctedTime1.ToString("MM-dd-yyyy hh:mm tt");
                                                    lblInfo3.Text = AppResources.shiftsummaries_clockIn + conFormedTime1;
                                                    lblInfo3.IsVisible = true;
                                                    if (obj.isFacility != null)
                                                    {
                                                        frame.StyleId = obj.facilityShiftId;
                                                        obj.appointmentId = obj.facilityShiftId;
                                                        frame.ClassId = obj.facilityShiftId;
                                                        btnCheckInOut.StyleId = obj.facilityShiftId;
                                                    }
                                                }
                                                else
                                                {
                                                    lblInfo3.IsVisible = true;
                                                    if (obj.isFacility != null)
                                                    {
                                                        lblInfo4.IsVisible = true;
                                                        lblInfo4.Text = AppResources.shiftsummarries_tasks + " " + obj.completeTask + "/" + obj.totalTask;
                                                    }
                                                    else
                                                    {
                                                        lblInfo4.IsVisible = false;
                                                    }
                                                    lblInfo3.Text = AppResources.shiftsummaries_completeAllTasks;
                                                }
                                            }
                                            // Inside the window the button is placed in row 2
                                            // whether or not it was made visible, so a shift that
                                            // matched neither case keeps an invisible button
                                            // there.
                                            grid.Children.Add(btnCheckInOut, 0, 2);
                                            grid.RowDefinitions.Add(
                                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                                                );
                                            Grid.SetColumnSpan(btnCheckInOut, 2);
                                        }
                                        // Repeats the checked-in handling for shifts that fall
                                        // outside the window, so a clocked-in shift still gets its
                                        // clock-out button and messages. The Parent check keeps
                                        // the button from being added to the grid a second time
                                        // when the window block already placed it.
                                        if (!string.IsNullOrWhiteSpace(obj.checkInTime))
                                        {
                                            if (string.IsNullOrWhiteSpace(obj.isFacility))
                                            {
                                                btnMoreInfo.Text = AppResources.wellnesshome_title;
                                            }
                                            if (obj.completeTask == obj.totalTask)
                                            {
                                                btnCheckInOut.Text = AppResources.lbl_clockout;
                                                btnCheckInOut.ClassId = obj.appointmentId;
                                                btnCheckInOut.IsVisible = true;
                                                var correctedTime1 = DateTime.Parse(obj.checkInTime);
                                                var conFormedTime1 = correctedTime1.ToString("MM-dd-yyyy hh:mm tt");
                                                lblInfo3.Text = AppResources.shiftsummaries_clockIn + conFormedTime1;
                                                lblInfo3.IsVisible = true;
                                                if (btnCheckInOut.Parent == null)
                                                {
                                                    grid.Children.Add(btnCheckInOut, 0, 2);
                                                    grid.RowDefinitions.Add(
                                                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                                                        );
                                                }
                                                Grid.SetColumnSpan(btnCheckInOut, 2);
                                                if (obj.isFacility != null)
                                                {
                                                    frame.StyleId = obj.facilityShiftId;
                                                    obj.appointmentId = obj.facilityShiftId;
                                                    frame.ClassId = obj.facilityShiftId;
                                                    btnCheckInOut.StyleId = obj.facilityShiftId;
                                                }
                                            }
                                            else
                                            {
                                                lblInfo3.IsVisible = true;
                                                if (obj.isFacility != null)
                                                {
                                                    lblInfo4.IsVisible = true;
                                                    lblInfo4.Text = AppResources.shiftsummarries_tasks + " " + obj.completeTask + "/" + obj.totalTask;
                                                }
                                                else
                                                {
                                                    lblInfo4.IsVisible = false;
                                                }
                                                lblInfo3.Text = AppResources.shiftsummaries_completeAllTasks;
                                            }
                                        }
                                        // Active cards become tappable through shiftSelected, and
                                        // the background is reset to grey. lblInfo5 is hidden and
                                        // its text was never set in this branch, so it is not
                                        // added to the card.
                                        frame.GestureRecognizers.Add(shiftSelected);
                                        status = AppResources.shiftsummaries_upcoming;
                                        frame.BackgroundColor = Color.FromHex("#F5F5F5");
                                        lblInfo5.IsVisible = false;
                                    }
                                    else
                                    {
                                        // toDate has passed and there is no check-in, so the shift
                                        // is shown as pending with no buttons and no tap handler.
                                        frame.BackgroundColor = Color.FromHex("#ff8e7c");
                                        frame.BorderColor = Color.FromHex("#ff8e7c");
                                        status = AppResources.shiftsummaries_pending;
                                        lblInfo5.Text = AppResources.shiftsummarries_shiftStatus + ": " + status;
                                        lblInfo5.IsVisible = true;
                                    }
                                }
                                // The content is attached after the status branches so that the
                                // labels they filled can be appended to sl4 below in a fixed
                                // order.
                                frame.Content = layoutContent;
                                StackLayout sl4 = new StackLayout() { Orientation = StackOrientation.Vertical };
                                layoutContent.Children.Add(sl4);
                                Label lblName = new Label() { Text = obj.careClientName, HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, FontSize = 20, FontAttributes = FontAttributes.Bold, TextColor = Color.Black };
                                sl4.Children.Add(lblName);
                                // Start and end times are shown in 12-hour "hh:mm tt" form,
                                // separated by a space. Strings that cannot be parsed throw into
                                // the catch block and stop the loop.
                                var correctedTime = DateTime.Parse(obj.startTime);
                                var conFormedtime = correctedTime.ToString("hh:mm tt");
                                var correctedTimeEnd = DateTime.Parse(obj.endTime);
                                var conFormedtimeEnd = correctedTimeEnd.ToString("hh:mm tt");
                                // The date part is startDate formatted as MM-dd-yyyy, followed by
                                // the start and end times.
                                Label lblInfo = new Label()

                                { Text = startDate.ToString("MM-dd-yyyy") + ", " + conFormedtime + " " + conFormedtimeEnd, FontSize = 12, HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black };
                                sl4.Children.Add(lblInfo);
                                // The address label is added only when there is an address.
                                if (!string.IsNullOrWhiteSpace(obj.address))
                                {
                                    Label lblInfo1 = new Label()
                                    { Text = obj.address, HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, FontSize = 12, TextColor = Color.Black };
                                    sl4.Children.Add(lblInfo1);
                                }
                                // Notes show as a bold notes caption followed by the note text in
                                // one label, tagged with the shift id through ClassId.
                                if (!string.IsNullOrWhiteSpace(obj.notes))
                                {
                                    FormattedString fs = new FormattedString();
                                    Label lblInfo2 = new Label() { HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(15, 0, 15, 0), };
                                    fs.Spans.Add(new Span() { Text = AppResources.lbl_Notes, FontAttributes = FontAttributes.Bold, TextColor = Color.Black, FontSize = 12 });
                                    fs.Spans.Add(new Span() { Text = obj.notes, TextColor = Color.Black, FontSize = 12 });
                                    lblInfo2.FormattedText = fs;
                                    lblInfo2.TextColor = Color.Black;
                                    lblInfo2.ClassId = obj.appointmentId;
                                    lblInfo2.FontSize = 12;
                                    sl4.Children.Add(lblInfo2);
                                }
                                // The labels are appended in the order status, hint, task count. A
                                // label with text but IsVisible false is still added and stays
                                // hidden.
                                if (!string.IsNullOrWhiteSpace(lblInfo5.Text))
                                {
                                    sl4.Children.Add(lblInfo5);
                                }
                                if (!string.IsNullOrWhiteSpace(lblInfo3.Text))
                                {
                                    sl4.Children.Add(lblInfo3);
                                }
                                if (!string.IsNullOrWhiteSpace(lblInfo4.Text))
                                {
                                    sl4.Children.Add(lblInfo4);
                                }
                                // Two more rows of automatic height are added after any rows the
                                // buttons added above.
                                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                                layoutContent.Children.Add(grid);
                                // Each card is added to the page's layout in sorted start-time
                                // order.
                                layout.Children.Add(detailsLayout);
                                Button btnSync = new Button()
                                {
                                    Text = AppResources.shiftsummaries_syncBtn,
                                    BackgroundColor = Color.FromHex("#393f4d"),
                                    TextColor = Color.White,
                                    ClassId = obj.appointmentId,
                                    Margin = new Thickness(15, 0, 15, 0),
                                };
                                // A sync button is made for every shift but only added in the
                                // offline case below. It hands itself as sender to OT_In_Clocked,
                                // so its ClassId and StyleId identify the shift.
                                btnSync.Clicked += (syncSender, syncArgs) => OT_In_Clocked(syncSender);
                                if (obj.isFacility != null)
                                {
                                    // Facility sync buttons are marked with StyleId "Facility" and
                                    // carry the facility shift id.
                                    btnSync.StyleId = "Facility";
                                    btnSync.ClassId = obj.facilityShiftId;
                                }
                                // Checks the local offline store for this shift. Facility shifts
                                // are looked up again by facilityShiftId.
                                var isExistClient = await dbOffline.GetOfflineAppointmentID(obj.appointmentId);
                                if (obj.isFacility != null)
                                {
                                    isExistClient = await dbOffline.GetOfflineAppointmentID(obj.facilityShiftId);
                                }
                                // Only non-employee shifts with status "Pending" check stored
                                // clock-ins. If any exist, the action grid is hidden and the sync
                                // button is shown so the offline clock-in can be sent. Shifts with
                                // other statuses leave the grid as it was built.
                                if (obj.isEmployee == null && obj.status.Equals("Pending"))
                                {
                                    if (isExistClient)
                                    {
                                        var lstOfClockin = await dbOffline.GetClockins(obj.appointmentId);
                                        if (lstOfClockin.ToList().Count > 0)
                                        {
                                            grid.IsVisible = false;
                                            layoutContent.Children.Add(btnSync);
                                        }
                                        else
                                        {
                                            grid.IsVisible = true;
                                        }
                                    }
                                    else
                                    {
                                        grid.IsVisible = true;
                                    }
                                }
                            }
                            // The sorted list becomes the page's shift list, and the device token
                            // is registered only after every card is built.
                            shiftDetails_List = orderedShifts;
                            await AddDeviceTokenForLormeTor();
                        }
                        else
                        {
                            // Any other ResponseCode still registers the device token. If
                            // tab_layout is visible, the whole app root is replaced by a new
                            // Home_Page inside a navigation bar and no alert is shown; otherwise
                            // the page is popped and the no-shifts alert is shown.
                            await AddDeviceTokenForLormeTor();
                            if (tab_layout.IsVisible)
                            {
                                Application.Current.MainPage = new NavigationPage(new Home_Page())
                                {
                                    BarBackgroundColor = Color.FromHex("#393f4d"),
                                    BarTextColor = Color.White,
                                };
                            }
                            else
                            {
                                await Navigation.PopAsync();
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_noShifts, AppResources.alert_ok);
                            }
                        }
                        indicatorLayout.IsVisible = false;
                    }
                    else if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        await AddDeviceTokenForLormeTor();
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_noShifts, AppResources.alert_ok);
                        var jsonRequest = GetLogRequestJson(content);
                        Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Web Service Call", new Properties { { "Response WS ", Data.Constants.getShiftInformations }, { "Status Code ", response.StatusCode }, { "Email ", LocalDB.Settings.Email }, { "Request Json", jsonRequest } });
                        if (tab_layout.IsVisible)
                        {
                            Application.Current.MainPage = new NavigationPage(new Home_Page())
                            {
                                BarBackgroundColor = Color.FromHex("#393f4d"),
                                BarTextColor = Color.White,
                            };
                        }
                        else
                        {
                            await Navigation.PopAsync();
                        }
                        indicatorLayout.IsVisible = false;
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        await AddDeviceTokenForLormeTor();
                        var jsonRequest = GetLogRequestJson(content);
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_noShifts, AppResources.alert_ok);
                        Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Web Service Call", new Properties { { "Response WS ", Data.Constants.getShiftInformations }, { "Status Code ", response.StatusCode }, { "Email ", LocalDB.Settings.Email }, { "Request Json", jsonRequest } });
                        if (tab_layout.IsVisible)
                        {
                            Application.Current.MainPage = new NavigationPage(new Home_Page())
                            {
                                BarBackgroundColor = Color.FromHex("#393f4d"),
                                BarTextColor = Color.White,
                            };
                        }
                        else
                        {
                            await Navigation.PopAsync();
                        }

                        indicatorLayout.IsVisible = false;
                    }
                    else
                    {
                        await AddDeviceTokenForLormeTor();
                        if (tab_layout.IsVisible)
                        {
                            Application.Current.MainPage = new NavigationPage(new Home_Page())
                            {
                                BarBackgroundColor = Color.FromHex("#393f4d"),
                                BarTextColor = Color.White,
                            };
                        }
                        else
                        {
                            await Navigation.PopAsync();
                        }

                        await DisplayAlert(AppResources.alert_message, AppResources.alert_calendarpage_noShifts, AppResources.alert_ok);
                        var jsonString = GetLogRequestJson(content);
                        Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Web Service Call", new Properties { { "Response WS ", Data.Constants.getShiftInformations }, { "Status Code ", response.StatusCode }, { "Email ", LocalDB.Settings.Email }, { "Request Json", jsonString } });
                        indicatorLayout.IsVisible = false;
                    }
                }

            }
            catch (Exception ex)
            {
                // Parse errors, null fields and network failures all land here. The stack trace,
                // message, class and method name are logged, with no alert and no navigation.
                indicatorLayout.IsVisible = false;
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties { { "Exception ", ex.StackTrace }, { "Exception WS", Data.Constants.getShiftInformations }, { "Exception Message ", ex.Message }, { "Exception Class ", "Shift_Summaries" }, { "Exception Method ", "GetAppointments" } });
            }
        }

        /// <summary>
        /// DeepClone means removing jwtToken touches only the copy, so the request object stays
        /// whole for later logging calls. For example, a body with emailId, caregiverMobilePhone,
        /// fromDate and jwtToken is serialized with only the first three keys, and a body without
        /// jwtToken is serialized unchanged.
        /// </summary>
        private static string GetLogRequestJson(JObject content)
        {
            var logContent = (JObject)content.DeepClone();
            logContent.Remove("jwtToken");
            return JsonConvert.SerializeObject(logContent);
        }
    }
}
