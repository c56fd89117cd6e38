/*
 * Loads the shifts stored in the offline database for the date in startDate and turns each one
 * into both a ShiftDetailsModel in the static shiftDetails_List and a tappable card in layout, in
 * start-time order. Each card's colour and tap handler depend on the appointment status and on
 * whether its end date is today or later. startDate is overwritten with each appointment's
 * FromDate while the loop runs, so after a call it holds the last shift's date, and the next call
 * queries that date. Exceptions raised outside the card loop are reported to Segment analytics
 * under the phone number in Settings.
 */
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;

using Microsoft.WindowsAzure.Storage.Table;

using Newtonsoft.Json;

using Segment;

using SignaturePad.Forms;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Garsania.Views.Care_Worker.Home
{
    public partial class Shift_Summaries : ContentPage
    {
        /// <summary>
        /// Static, so every Shift_Summaries instance and any other code share one list; after a
        /// successful rebuild, entry i describes the i-th card added to layout by this method.
        /// </summary>
        public static List<ShiftDetailsModel> shiftDetails_List = new List<ShiftDetailsModel>();
        /// <summary>
        /// Static flag shared by all page instances; it starts false.
        /// </summary>
        public static bool isDrivingStarted = false;

        /*loads todays shift by default*/
        public async System.Threading.Tasks.Task CallServiceOfflineData()
        {
            try
            {
                indicatorLayout.IsVisible = true;
                // The offline query is keyed by the date as a "yyyy-MM-dd" string, so the stored
                // appointments must use the same date text to match.
                var list = await dbOffline.GetOfflineDateAppointment(startDate.ToString("yyyy-MM-dd"));
                var filter = list.ToList();
                var flags = "102";
                // Cleared before the rebuild so that returning to the page does not append a
                // second copy of every shift or card.
                shiftDetails_List.Clear();
                layout.Children.Clear();
                try
                {
                    if (flags.Equals("102"))
                    {
                        UnavailabilityResponseModel unavailabilityResponseModel = new UnavailabilityResponseModel();
                        // Sorts by the StartTime string with the default string comparer, not by
                        // parsed time, so card order follows the text of StartTime.
                        var query = filter.OrderBy(o => o.StartTime).ToList();
                        foreach (var appointments in query)
                        {
                            // Copies the stored appointment field by field into the model that tap
                            // handlers and later screens read from shiftDetails_List;
                            // clockList.appointmentId takes the original id before any facility
                            // substitution below.
                            var clockList = new ShiftDetailsModel();
                            clockList.clientLocation = appointments.ClientLocation;
                            clockList.loginUUID = appointments.LoginUUID;
                            clockList.uuid = appointments.Uuid;
                            clockList.isFacility = appointments.IsFacility;
                            clockList.facilityUUID = appointments.FacilityUUID;
                            clockList.facilityShiftId = appointments.FacilityShiftId;
                            clockList.geoFenceRadiusForClockIn = appointments.GeoFenceRadius;
                            clockList.clockInOutMinuteLimit = appointments.ClockInOutMinuteLimit;
                            // The drive distance comes from the DitanceInMiles column as it
                            // stands.
                            clockList.readyToDriveDistance = appointments.DitanceInMiles;
                            clockList.status = appointments.Status;
                            clockList.careClientName = appointments.CareClientName;
                            clockList.caregiverUUID = appointments.CaregiverUUID;
                            clockList.agencyContactNo = appointments.AgencyContactNo;
                            clockList.caregiverImageUrl = appointments.CaregiverImageUrl;
                            clockList.caregiverName = appointments.CaregiverName;
                            clockList.fromDate = appointments.FromDate;
                            clockList.toDate = appointments.ToDate;
                            clockList.startTime = appointments.StartTime;
                            clockList.endTime = appointments.EndTime;
                            clockList.clientName = appointments.ClientName;
                            clockList.address = appointments.Address;
                            clockList.latitude = appointments.Latitude;
                            clockList.longitude = appointments.Longitude;
                            clockList.isVitalReceive = appointments.IsVitalReceive;
                            clockList.checkInTime = appointments.CheckInTime;
                            clockList.checkOutTime = appointments.CheckOutTime;
                            clockList.appointmentId = appointments.AppointmentId;
                            clockList.appointmentType = appointments.AppointmentType;
                            clockList.isTaskTimeRecord = appointments.IsTaskTimeRecord;
                            clockList.isMiles = appointments.IsMiles;
                            clockList.isDiseaseForm = appointments.IsDiseaseForm;
                            clockList.isDiseaseScreening = appointments.IsDiseaseScreening;
                            clockList.adultDayCare = appointments.AdultDayCare;
                            clockList.nowCompFlag = appointments.NowCompFlag;
                            clockList.sfcFlag = appointments.SfcFlag;
                            clockList.clockOutAfterMinute = appointments.ClockOutAfterMinute;

                            clockList.clockInOutReasonView = appointments.ClockInOutReasonView;


                            // DateTime.Parse throws FormatException on unreadable text; the inner
                            // catch then stops the loop, and cards already added stay on screen.
                            var st = DateTime.Parse(appointments.StartTime);

                            // The "t" pattern is culture-dependent; for example, "9:05 AM" becomes
                            // "9:05" after the space split and then ["9", "05"] after the colon
                            // split.
                            var startTimeSplit = st.ToString("t").Split(new char[] { ' ' })[0].Split(':');
                            var et = DateTime.Parse(appointments.EndTime);
                            var endTimeSplit = et.ToString("t");


                            var main_layout = new StackLayout { Orientation = StackOrientation.Vertical };
                            // Reassigning the page-level startDate makes the date label below show
                            // this appointment's own FromDate.
                            startDate = DateTime.Parse(appointments.FromDate);
                            var startDateFormat = startDate.ToString("yyyy-MM-dd");
                            /* for clock-in minutes*/
                            if (!string.IsNullOrWhiteSpace(appointments.ClockInOutMinuteLimit))
                            {
                                // A non-numeric limit makes double.Parse throw; for example, "15"
                                // gives 15.0, while a blank or whitespace value falls back to 30
                                // minutes.
                                clockList.strCheckInOutMinutes = double.Parse(appointments.ClockInOutMinuteLimit);
                            }
                            else
                            {
                                clockList.strCheckInOutMinutes = 30;
                            }


                            // Card nesting is layout > main_layout > geofenceandalert > frame >
                            // stackInner > (tyr with the labels, then grid).
                            var geofenceandalert = new StackLayout { Orientation = StackOrientation.Vertical, BackgroundColor = Color.White };

                            main_layout.Children.Add(geofenceandalert);

                            var frame = new Frame();
                            frame.Margin = new Thickness(15, 10, 15, 5);
                            frame.HasShadow = false;

                            frame.BackgroundColor = Color.FromHex("#F5F5F5");
                            frame.BorderColor = Color.LightGray;

                            // The frame carries the appointment id in ClassId so the card can be
                            // matched to its shift.
                            frame.ClassId = appointments.AppointmentId;
                            if (appointments.IsFacility != null)
                            {
                                frame.StyleId = appointments.FacilityShiftId;
                                // For facility shifts, meaning any non-null IsFacility,
                                // FacilityShiftId replaces the id on the frame and on the stored
                                // appointment object, so the notes label gets the facility id
                                // while clockList keeps the original.
                                appointments.AppointmentId = appointments.FacilityShiftId;
                                frame.ClassId = appointments.FacilityShiftId;

                            }
                            geofenceandalert.Children.Add(frame);
                            var stackInner = new StackLayout { Orientation = StackOrientation.Vertical };
                            var grid = new Grid
                            {
                                Margin = new Thickness(15, 10, 15, 10),
                                HorizontalOptions = LayoutOptions.Center,
                            };
                            // Status matching is exact and case-sensitive ("Completed", "Cancel"),
                            // and a null Status throws here; only completed cards get the
                            // shiftCompSelected tap handler.
                            if (appointments.Status.Equals("Completed"))
                            {
                                frame.BackgroundColor = Color.LightGreen;
                                var mc = AppResources.shiftsummaries_completed;
                                frame.BorderColor = Color.LightGreen;
                                frame.GestureRecognizers.Add(shiftCompSelected);
                            }
                            /*changed the color for cancelled status*/
                            else if (appointments.Status.Equals("Cancel"))
                            {
                                // Cancelled cards get the same salmon colour as pending ones but
                                // no tap recognizer.
                                frame.BackgroundColor = Color.FromHex("#ff8e7c");
                                var mc = AppResources.shiftsummaries_cancelled;
                                frame.BorderColor = Color.FromHex("#ff8e7c");
                                if (!string.IsNullOrWhiteSpace(appointments.CancelBy))
                                {
                                    if (appointments.CancelBy.Equals("Caregiver"))
                                    {
                                        var cancelBy = AppResources.shiftsummaries_cgcancelled;
                                    }
                                    else
                                    {
                                        var cancelBy = AppResources.shiftsummaries_clcancelled;
                                    }
                                }
                            }
                            else
                            {
                                // Formatting Now as "yyyy/MM/dd" and parsing it back drops the
                                // time of day, so a shift whose ToDate is today still counts as
                                // upcoming and gets a tappable grey card; earlier shifts fall to
                                // the pending branch.
                                if (DateTime.Parse(appointments.ToDate) >= DateTime.Parse(DateTime.Now.ToString("yyyy/MM/dd")))
                                {
                                    var currentTime = DateTime.Parse(DateTime.Now.ToString("HH:mm"));
                                    var startDates = DateTime.Parse(appointments.StartTime);
                                    var fromDates = DateTime.Parse(appointments.FromDate);
                                    var fruboleday = DateTime.Parse("00:15");

                                    var bool_result = startDates.Subtract(currentTime);

                                    // The same shiftSelected recognizer instance is added to every
                                    // upcoming card; the handler tells cards apart through the
                                    // sender, for example its ClassId.
                                    frame.GestureRecognizers.Add(shiftSelected);
                                    var mc = AppResources.shiftsummaries_upcoming;
                                    frame.BackgroundColor = Color.FromHex("#F5F5F5");

                                }
                                else
                                {
                                    // Past shifts that are neither completed nor cancelled are
                                    // shown in salmon and get no tap recognizer.
                                    frame.BackgroundColor = Color.FromHex("#ff8e7c");
                                    frame.BorderColor = Color.FromHex("#ff8e7c");
                                    var mc = AppResources.shiftsummaries_pending;
                                }
                            }
                            frame.Content = stackInner;
                            var tyr = new StackLayout { Orientation = StackOrientation.Vertical };
                            stackInner.Children.Add(tyr);
                            var stackInnerinn = new Label
                            {
                                Text = appointments.CareClientName,
                                HorizontalOptions = LayoutOptions.Center,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 20,
                                FontAttributes = FontAttributes.Bold,
                                TextColor = Color.Black
                            };
                            tyr.Children.Add(stackInnerinn);

                            st = DateTime.Parse(appointments.StartTime);
                            // "hh:mm tt" gives 12-hour time with a culture-specific marker, for
                            // example 14:30 becomes "02:30 PM".
                            var startTime = st.ToString("hh:mm tt");
                            et = DateTime.Parse(appointments.EndTime);
                            var endTime = et.ToString("hh:mm tt");


                            var derder = new Label
                            {
                                Text = startDate.ToString("MM-dd-yyyy") + ", " + startTime + " " + endTime,
                                HorizontalOptions = LayoutOptions.Center,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = 12,
                                TextColor = Color.Black,
                            };
                            tyr.Children.Add(derder);
                            // The address label is added only when the address is not blank, so
                            // cards without one are shorter.
                            if (!string.IsNullOrWhiteSpace(appointments.Address))
                            {
                                var address = new Label
                                {
                                    Text = appointments.Address,
                                    HorizontalOptions = LayoutOptions.Center,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    FontSize = 12,
                                    TextColor = Color.Black,
                                };
                                tyr.Children.Add(address);
                            }

                            // The notes label is added only when notes exist; FormattedText
                            // replaces the plain Text, showing a bold localized "Notes" prefix
                            // followed by the notes.
                            if (!string.IsNullOrWhiteSpace(appointments.Notes))
                            {
                                Label notes = new Label
                                {
                                    Text = appointments.Notes,
                                    Margin = new Thickness(15, 0, 15, 0),
                                };
                                var formattedString = new FormattedString();

                                formattedString.Spans.Add(new Span { Text = AppResources.lbl_Notes, FontAttributes = FontAttributes.Bold, TextColor = Color.Black, FontSize = 12 });
                                formattedString.Spans.Add(new Span { Text = appointments.Notes, TextColor = Color.Black, FontSize = 12 });
                                notes.FormattedText = formattedString;
                                notes.TextColor = Color.Black;
                                // ClassId here holds the id after the facility substitution above.
                                notes.ClassId = appointments.AppointmentId;
                                notes.FontSize = 12;
                                tyr.Children.Add(notes);
                            }
                            // The grid is added after the labels, so it sits at the bottom of the
                            // card.
                            stackInner.Children.Add(grid);
                            // The card and its model are appended together, after every parse for
                            // this appointment has succeeded, so layout and shiftDetails_List stay
                            // index-aligned even when a later appointment throws.
                            layout.Children.Add(main_layout);
                            shiftDetails_List.Add(clockList);

                        }
                    }

                }
                catch (Exception ex)
                {
                    // A failure while building cards ends the loop here without an analytics
                    // report, and control continues to hide the indicator.
                    var getEx = ex.GetBaseException();
                }
                // Reached after both a normal finish and a caught loop failure; an exception from
                // the database call skips this line and goes to the outer handler.
                indicatorLayout.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Sends the stack trace, message and a fixed class label to Segment, with
                // Settings.MobilePhone as the user id.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Shift_Summarries" },
                });
            }
        }
    }
}
