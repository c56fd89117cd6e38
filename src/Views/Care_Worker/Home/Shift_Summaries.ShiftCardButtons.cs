/*
 * These handlers run when the shift summary page's card buttons or frames are tapped, and each one
 * opens another page for the chosen shift. They find the shift in shiftDetails_List by the
 * appointment id held in the control's ClassId, then use that list index in the page they push.
 * Agency shifts go to wellness, options, care plan, task or client pages, and the static
 * Options_Screen.isFacilityShift is set first according to whether the control has a StyleId.
 * Other appointment types are copied into a CareClientAppointment and opened in ShiftOptions. If a
 * shift has a nonzero clockOutAfterMinute, it can only be opened until its end time plus that many
 * minutes. AddProgressNotes posts a locally stored progress note to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection.CareClientShifts;
using Garsania.Views.Care_Worker.Home.Views_Shifts;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class Shift_Summaries : ContentPage
    {
        /// <summary>
        /// Handles a card's more-info button. The button's Text chooses where it goes: the wellness
        /// title leads to HomeWellness, checked against the clock-out limit, and any other text
        /// leads to Options_Screen with no time check. Every failure, such as an unknown id or an
        /// unparsable time, is caught and sent to Segment instead of being thrown.
        /// </summary>
        void BtnMoreInfo_Clicked(object sender, EventArgs e)
        {
            try
            {
                var btn     = sender as Button;
                // ClassId carries the shift's appointmentId as a string. It is compared with
                // Equals, so it must match exactly, including case and any spaces.
                var selected_Id = btn.ClassId;
                int selectedIndex =  0;

            // If no shift matches, filteredShifts[0] throws ArgumentOutOfRangeException and
            // control goes to the catch block. If several shifts share the id, the first one in
            // list order is used, and selectedIndex is its position in shiftDetails_List.
            var filteredShifts = shiftDetails_List.Where(arg => arg.appointmentId.Equals(selected_Id)).ToList();
            selectedIndex = shiftDetails_List.IndexOf(filteredShifts[0]);
              // AppResources holds the localized strings, so this check depends on the button
              // having been given exactly the same resource text when the card was built.
              if (btn.Text.Equals(AppResources.wellnesshome_title))
                {
                    // A clockOutAfterMinute of zero means the shift has no clock-out limit, so it
                    // opens whatever the current time is.
                    if (filteredShifts[0].clockOutAfterMinute == 0)
                    {
                       
                        // The type string must be exactly "agency", lowercase. Any other value,
                        // including "Agency", takes the CareClientAppointment branch.
                        if (filteredShifts[0].appointmentType.Equals("agency"))
                        {
                            // A non-null StyleId marks a facility shift. That id is passed on with
                            // the index, and the shared static flag is set to true before the page
                            // is created.
                            if (btn.StyleId != null)
                            {
                             
                                Options_Screen.isFacilityShift = true;
                                Navigation.PushAsync(new HomeWellness(btn.StyleId, selectedIndex));
                            }
                            else
                            {
                              
                                // The flag is static and shared, so it must be reset here.
                                // Otherwise a value of true left by an earlier facility tap would
                                // carry over to this shift.
                                Options_Screen.isFacilityShift = false;
                                Navigation.PushAsync(new HomeWellness( selectedIndex));
                            }
                        }
                        else
                        {
                            // Non-agency shifts are copied field by field into a
                            // CareClientAppointment for ShiftOptions, along with the shift's uuid.
                            var s = filteredShifts[0];
                            // double.Parse needs appointmentId to be numeric. TimeSpan.Parse turns
                            // a time such as "09:30" into 9 hours 30 minutes. If either string
                            // can't be parsed, a FormatException goes to the catch block and no
                            // page opens.
                            var careClient = new CareClientAppointment
                            {
                                AppointmentId = double.Parse(s.appointmentId),
                                CareClientName = s.careClientName,
                                ClockInTime = s.checkInTime,
                                ClockOutTime = s.checkOutTime,
                                EndDate = s.toDate,
                                EndTime = TimeSpan.Parse(s.endTime),
                                geoFenceRadiusForClockIn = s.geoFenceRadiusForClockIn,
                                latitude = s.latitude,
                                longitude = s.longitude,
                                Notes = s.notes,
                                StartDate = s.fromDate,
                                startTime = TimeSpan.Parse(s.startTime),
                                Status = s.status
                            };
                            Navigation.PushAsync(new ShiftOptions(careClient, s.uuid));
                        }
                    }
                    else
                    {
                        // The shift's end date and end time are joined with a space and parsed in
                        // the current culture, then the grace minutes are added. For example, an
                        // endTime of 17:00 with clockOutAfterMinute 30 gives a cutoff of 17:30 on
                        // toDate.
                        DateTime shiftEndTime = (DateTime.Parse(filteredShifts[0].toDate + " " + filteredShifts[0].endTime)).AddMinutes(filteredShifts[0].clockOutAfterMinute);
                        // DateTime.Now is already local time, so ToLocalTime returns the same
                        // value. The shift can open only while the cutoff is still in the future;
                        // at exactly the cutoff it is already too late.
                        if ((shiftEndTime > DateTime.Now.ToLocalTime()))
                        {
                            if (filteredShifts[0].appointmentType.Equals("agency"))
                            {
                                if (btn.StyleId != null)
                                {
                                 
                                    Options_Screen.isFacilityShift = true;
                                    Navigation.PushAsync(new HomeWellness(btn.StyleId, selectedIndex));
                                }
                                else
                                {
                                
                                    Options_Screen.isFacilityShift = false;
                                    Navigation.PushAsync(new HomeWellness(selectedIndex));
                                }
                            }
                            else
                            {
                                var s = filteredShifts[0];
                                var careClient = new CareClientAppointment
                                {
                                    AppointmentId = double.Parse(s.appointmentId),
                                    CareClientName = s.careClientName,
                                    ClockInTime = s.checkInTime,
                                    ClockOutTime = s.checkOutTime,
                                    EndDate = s.toDate,
                                    EndTime = TimeSpan.Parse(s.endTime),
                                    geoFenceRadiusForClockIn = s.geoFenceRadiusForClockIn,
                                    latitude = s.latitude,
                                    longitude = s.longitude,
                                    Notes = s.notes,
                                    StartDate = s.fromDate,
                                    startTime = TimeSpan.Parse(s.startTime),
                                    Status = s.status
                                };
                                Navigation.PushAsync(new ShiftOptions(careClient, s.uuid));
                            }
                        }
                        else
                        {
                            // DisplayAlert is not awaited in this void handler, so the Segment
                            // event below is sent while the alert is still showing.
                            DisplayAlert(AppResources.alert_alert, "Past shifts cannot be completed, please contact your agency", AppResources.alert_ok);
                            // The event is keyed by the stored mobile phone. It records the user's
                            // email and the computed cutoff, so a rejected tap can be checked
                            // against the time that was calculated.
                            Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Past shifts cannot be completed, please contact your agency", new Segment.Model.Properties 
                            { { "User Email", LocalDB.Settings.Email }, { "Calculated Time", shiftEndTime } });
                        }
                    }
                }
                else
                {
                    // This branch handles any button text other than the wellness title. It opens
                    // Options_Screen or ShiftOptions with no clock-out check, so a past shift can
                    // still be opened here.
                    if (filteredShifts[0].appointmentType.Equals("agency"))
                    {
                        if (btn.StyleId != null)
                        {
                          
                            Options_Screen.isFacilityShift = true;
                            Navigation.PushAsync(new Options_Screen(btn.StyleId, selectedIndex));
                        }
                        else
                        {
                          
                            Options_Screen.isFacilityShift = false;
                            Navigation.PushAsync(new Options_Screen(selectedIndex));
                        }
                    }
                    else
                    {
                        var s = filteredShifts[0];
                        var careClient = new CareClientAppointment
                        {
                            AppointmentId = double.Parse(s.appointmentId),
                            CareClientName = s.careClientName,
                            ClockInTime = s.checkInTime,
                            ClockOutTime = s.checkOutTime,
                            EndDate = s.toDate,
                            EndTime = TimeSpan.Parse(s.endTime),
                            geoFenceRadiusForClockIn = s.geoFenceRadiusForClockIn,
                            latitude = s.latitude,
                            longitude = s.longitude,
                            Notes = s.notes,
                            StartDate = s.fromDate,
                            startTime = TimeSpan.Parse(s.startTime),
                            Status = s.status
                        };
                        Navigation.PushAsync(new ShiftOptions(careClient, s.uuid));
                    }


                }
            }
            catch (Exception ex)
            {
                // Sends the stack trace and message to Segment, tagged with the class name and a
                // function label.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Shift_Summaries" }, { "Exception Function ", "BtnTask_Clicked" } });
            }
        }
        /// <summary>
        /// Handles the care plan, tasks and clients buttons on a card. It awaits each navigation,
        /// so an exception thrown while pushing a page is caught below. The shift is found through
        /// ClassId as in the other handlers, then its fields are read through
        /// shiftDetails_List[selectedIndex], which is the same object as filteredShifts[0].
        /// </summary>
        async void BtnTask_Clicked(object sender, EventArgs e)
        {
            try
            {
                var btn = sender as Button;
                // The button text picks the target page. If the text matches none of the three
                // labels, an agency shift opens no page.
                var s = btn.Text;
                var selected_Id = btn.ClassId;
                int selectedIndex = 0;
                var filteredShifts = shiftDetails_List.Where(arg => arg.appointmentId.Equals(selected_Id)).ToList();
                selectedIndex = shiftDetails_List.IndexOf(filteredShifts[0]);
                if (shiftDetails_List[selectedIndex].clockOutAfterMinute == 0)
                {
                    if (shiftDetails_List[selectedIndex].appointmentType.Equals("agency"))
                    {
                        
                                        // For a facility shift the care plan page gets only the
                                        // StyleId, not the list index. Without a StyleId it gets
                                        // only the index.
                                        if (s.Equals(AppResources.title_CarePlan))
                        {
                            if (btn.StyleId != null)
                            {
                   
                                Options_Screen.isFacilityShift = true;
                                await Navigation.PushAsync(new Options_CarePlan(btn.StyleId));


                            }
                            else
                            {
   
                                Options_Screen.isFacilityShift = false;
                                 await Navigation.PushAsync(new Options_CarePlan(selectedIndex));
                            }
                        }
                        else if (s.Contains(AppResources.shiftsummarries_tasks))
                        {
                
                            Options_Screen.isFacilityShift = false;
                             await Navigation.PushAsync(new ToDo_Well(selectedIndex));
                        }
                        else if (s.Equals(AppResources.pastvisit_clients))
                        {
                            if (btn.StyleId != null)
                            {
               
                                Options_Screen.isFacilityShift = true;
                                // adultDayCare chooses between the assessment page and the client
                                // list. Both get the StyleId and the index.
                                if (shiftDetails_List[selectedIndex].adultDayCare)
                                    await Navigation.PushAsync(new ADCareAssessment(btn.StyleId, selectedIndex));
                                else
                                    await Navigation.PushAsync(new Facility_Clients(btn.StyleId, selectedIndex));
                         
                                
                            }
                        }
                     
                      

                    }
                    else
                    {
                        // Non-agency shifts go to ShiftOptions whatever the button text is, since
                        // the text is only checked on the agency path.
                        var q = filteredShifts[0];
                        var careClient = new CareClientAppointment
                        {
                            AppointmentId = double.Parse(q.appointmentId),
                            CareClientName = q.careClientName,
                            ClockInTime = q.checkInTime,
                            ClockOutTime = q.checkOutTime,
                            EndDate = q.toDate,
                            EndTime = TimeSpan.Parse(q.endTime),
                            geoFenceRadiusForClockIn = q.geoFenceRadiusForClockIn,
                            latitude = q.latitude,
                            longitude = q.longitude,
                            Notes = q.notes,
                            StartDate = q.fromDate,
                            startTime = TimeSpan.Parse(q.startTime),
                            Status = q.status
                        };
                        await Navigation.PushAsync(new ShiftOptions(careClient, q.uuid));
                    }
                   
                }
                else
                {
                    // The cutoff is worked out the same way as in BtnMoreInfo_Clicked: toDate plus
                    // endTime plus clockOutAfterMinute minutes.
                    DateTime shiftEndTime = (DateTime.Parse(shiftDetails_List[selectedIndex].toDate + " " + shiftDetails_List[selectedIndex].endTime)).AddMinutes(shiftDetails_List[selectedIndex].clockOutAfterMinute);
                    if ((shiftEndTime > DateTime.Now.ToLocalTime()))
                    {
                        // This repeats the zero-limit branch above, but runs only while the cutoff
                        // is still in the future.
                        if (shiftDetails_List[selectedIndex].appointmentType.Equals("agency"))
                        {
                           
                            if (s.Equals(AppResources.title_CarePlan))
                            {
                                if (btn.StyleId != null)
                                {
                           
                                    Options_Screen.isFacilityShift = true;
                                    await Navigation.PushAsync(new Options_CarePlan(btn.StyleId));
                                }
                                else
                                {
                               
                                    Options_Screen.isFacilityShift = false;
                                    await Navigation.PushAsync(new Options_CarePlan(selectedIndex));
                                }                             
                            }
                            else if (s.Contains(AppResources.shiftsummarries_tasks))
                            {
                       
                                Options_Screen.isFacilityShift = false;
                                await Navigation.PushAsync(new ToDo_Well(selectedIndex));
                            }
                            else if (s.Equals(AppResources.pastvisit_clients))
                            {
                                if (btn.StyleId != null)
                                {
                           
                                    Options_Screen.isFacilityShift = true;
                                    if (shiftDetails_List[selectedIndex].adultDayCare)
                                        await Navigation.PushAsync(new ADCareAssessment(btn.StyleId, selectedIndex));
                                    else
                                        await Navigation.PushAsync(new Facility_Clients(btn.StyleId, selectedIndex));
                        
                                   
                                }
                            }
                         
                        }
                        else
                        {
                            var q = filteredShifts[0];
                            var careClient = new CareClientAppointment
                            {
                                AppointmentId = double.Parse(q.appointmentId),
                                CareClientName = q.careClientName,
                                ClockInTime = q.checkInTime,
                                ClockOutTime = q.checkOutTime,
                                EndDate = q.toDate,
                                EndTime = TimeSpan.Parse(q.endTime),
                                geoFenceRadiusForClockIn = q.geoFenceRadiusForClockIn,
                                latitude = q.latitude,
                                longitude = q.longitude,
                                Notes = q.notes,
                                StartDate = q.fromDate,
                                startTime = TimeSpan.Parse(q.startTime),
                                Status = q.status
                            };
                            await Navigation.PushAsync(new ShiftOptions(careClient, q.uuid));
                        }
                    }
                    else
                    {
                        // The alert is awaited here, so the Segment event is sent only after the
                        // user closes it.
                        await DisplayAlert(AppResources.alert_alert, "Past shifts cannot be completed, please contact your agency", AppResources.alert_ok);
                        Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Past shifts cannot be completed, please contact your agency", new Segment.Model.Properties 
                        { { "User Email", LocalDB.Settings.Email }, { "Calculated Time", shiftEndTime } });
                    }
                  
                }


            }
            catch (Exception ex)
            {

                // A failure anywhere above, such as no matching shift or a time that won't parse,
                // ends up here and leaves the current page shown.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Shift_Summaries" }, { "Exception Function ", "BtnTask_Clicked" } });
            }
        }
        /// <summary>
        /// Opens the notifications page. It needs no shift lookup, so it only guards against errors
        /// thrown by navigation.
        /// </summary>
        void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, {"Exception Class ", "Shift_Summarries" }});
            }
        }
        /// <summary>
        /// Handles a tap on a shift frame and always opens PastVisit_Details. No appointment type
        /// or clock-out check is made. With a StyleId it passes that id and the index; without one
        /// it passes an empty string, the appointmentId and the index.
        /// </summary>
        void ShiftCompSelected_Tapped(object sender, EventArgs e)
        {
            try
            {
                var frame = sender as Frame;
                var selected_Id = frame.ClassId;
                int selectedIndex = 0;
                if (frame.StyleId != null)
                {
    
                    // The lookup is the same in both branches. If no shift matches, the exception
                    // is sent to Segment and no page opens.
                    var filteredShifts = shiftDetails_List.Where(arg => arg.appointmentId.Equals(selected_Id)).ToList();
                    selectedIndex = shiftDetails_List.IndexOf(filteredShifts[0]);
                    Navigation.PushAsync(new PastVisit_Details(frame.StyleId, selectedIndex));
                }
                else
                {

                    var filteredShifts = shiftDetails_List.Where(arg => arg.appointmentId.Equals(selected_Id)).ToList();
                    selectedIndex = shiftDetails_List.IndexOf(filteredShifts[0]);
                    Navigation.PushAsync(new PastVisit_Details("", filteredShifts[0].appointmentId, selectedIndex));
                }
            }
            catch (Exception ex)
            {

                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Shift_Summaries" } });
            }
        }
        /// <summary>
        /// Handles a tap on the card body. It works like the non-wellness path of
        /// BtnMoreInfo_Clicked, except that here the clock-out cutoff is also enforced before
        /// Options_Screen or ShiftOptions opens.
        /// </summary>
        void ShiftSelected_Tapped(object sender, EventArgs e)
        {
            try
            {
                var frame = sender as Frame;
                var selected_Id = frame.ClassId;
                int selectedIndex = 0;
                var filteredShifts = shiftDetails_List.Where(arg => arg.appointmentId.Equals(selected_Id)).ToList();
                selectedIndex = shiftDetails_List.IndexOf(filteredShifts[0]);
                // Zero means no limit, so the card opens at any time.
                if (filteredShifts[0].clockOutAfterMinute == 0)
                {
                    
                    if (filteredShifts[0].appointmentType.Equals("agency"))
                    {
                        // For agency shifts, the frame's StyleId decides whether the facility flag
                        // is set and whether Options_Screen gets the StyleId along with the index.
                        if (frame.StyleId != null)
                        {
                           
                            Options_Screen.isFacilityShift = true;
                            Navigation.PushAsync(new Options_Screen(frame.StyleId,selectedIndex));
                        }
                        else
                        {
                           
                            Options_Screen.isFacilityShift = false;
                            Navigation.PushAsync(new Options_Screen(selectedIndex));
                        }
                    }
                    else
                    {
                        // As in the other handlers, an id or time string that won't parse throws
                        // FormatException, which is caught below.
                        var s = filteredShifts[0];
                        var careClient = new CareClientAppointment
                        {
                            AppointmentId = double.Parse(s.appointmentId),
                            CareClientName = s.careClientName,
                            ClockInTime = s.checkInTime,
                            ClockOutTime = s.checkOutTime,
                            EndDate = s.toDate,
                            EndTime = TimeSpan.Parse(s.endTime),
                            geoFenceRadiusForClockIn = s.geoFenceRadiusForClockIn,
                            latitude = s.latitude,
                            longitude = s.longitude,
                            Notes = s.notes,
                            StartDate = s.fromDate,
                            startTime = TimeSpan.Parse(s.startTime),
                            Status = s.status
                        };
                        Navigation.PushAsync(new ShiftOptions(careClient, s.uuid));
                    }
                  
                }
                else
                {
                    // For example, a toDate with endTime 20:00 and clockOutAfterMinute 60 can be
                    // opened until 21:00 local time on that date.
                    DateTime shiftEndTime = (DateTime.Parse(filteredShifts[0].toDate + " " + filteredShifts[0].endTime)).AddMinutes(filteredShifts[0].clockOutAfterMinute);
                    if ((shiftEndTime > DateTime.Now.ToLocalTime()))
                    {
                        if (filteredShifts[0].appointmentType.Equals("agency"))
                        {
                            if (frame.StyleId != null)
                            {
                             
                                Options_Screen.isFacilityShift = true;
                                Navigation.PushAsync(new Options_Screen(frame.StyleId, selectedIndex));
                            }
                            else
                            {
                              
                                Options_Screen.isFacilityShift = false;
                                Navigation.PushAsync(new Options_Screen(selectedIndex));
                            }
                        }
                        else
                        {
                            var s = filteredShifts[0];
                            var careClient = new CareClientAppointment
                            {
                                AppointmentId = double.Parse(s.appointmentId),
                                CareClientName = s.careClientName,
                                ClockInTime = s.checkInTime,
                                ClockOutTime = s.checkOutTime,
                                EndDate = s.toDate,
                                EndTime = TimeSpan.Parse(s.endTime),
                                geoFenceRadiusForClockIn = s.geoFenceRadiusForClockIn,
                                latitude = s.latitude,
                                longitude = s.longitude,
                                Notes = s.notes,
                                StartDate = s.fromDate,
                                startTime = TimeSpan.Parse(s.startTime),
                                Status = s.status
                            };
                            Navigation.PushAsync(new ShiftOptions(careClient, s.uuid));
                        }
                    }
                    else
                    {
                        // DisplayAlert is not awaited, so the analytics call below runs right
                        // away.
                        DisplayAlert(AppResources.alert_alert, "Past shifts cannot be completed, please contact your agency", AppResources.alert_ok);
                        Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Past shifts cannot be completed, please contact your agency", new Segment.Model.Properties 
                        { { "User Email", LocalDB.Settings.Email }, { "Calculated Time", shiftEndTime } });
                    }
                }
            }
            catch (Exception ex)
            {

                // Any lookup, parse or navigation error is sent to Segment with this class tag.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message },{"Exception Class ", "Date_Shifts" }});
            }
        }
        /// <summary>
        /// Uploads locally stored progress notes for the synced shift (aptId).
        /// </summary>
        async System.Threading.Tasks.Task AddProgressNotes(string aptId,bool v)
        {
            // The local read, the HTTP call and the logging all sit inside one try, so a database
            // or network failure is sent to Segment and never reaches the caller.
            try
            {
                // Reads the rows stored offline for aptId. Only the first row is sent, even if
                // there are more.
                List<LocalDB.Tables.ProgressNotesTable> progresslist = (await dbOffline.GetProgressNotes(aptId)).ToList();
                if (progresslist.Count>0)
                {
                    // An empty or whitespace-only note is skipped, so no request is made for it.
                    if (!string.IsNullOrWhiteSpace(progresslist[0].Notes))
                    {
                        // A new HttpClient is created for this one call and disposed when the
                        // using block ends.
                        using (var client = new System.Net.Http.HttpClient())
                        {
                            // The request body is a JSON object holding the note text, the
                            // appointment id and the login UUID, all taken from the first stored
                            // row.
                            Newtonsoft.Json.Linq.JObject joResult = new Newtonsoft.Json.Linq.JObject();
                            joResult.Add("notes", progresslist[0].Notes);
                            joResult.Add("appointmentId", progresslist[0].AppointmentId);
                            joResult.Add("loginUUID", progresslist[0].LoginUUID);
                            var reqJSON = Newtonsoft.Json.JsonConvert.SerializeObject(joResult);
                            var content = new System.Net.Http.StringContent(reqJSON, System.Text.Encoding.UTF8, "application/json");
                            // Posts the body to the notes endpoint under Data.Constants.baseUrl. A
                            // non-success status does not throw here; it only shows up in the log
                            // call below.
                            var res = await client.PostAsync(Data.Constants.baseUrl + "/ShiftForNotes/addShiftProgressNotes", content);
                            // Logs the endpoint, the response status name and the request JSON.
                            // This lets the outcome of the upload be seen in analytics.
                            Utils.Segment_Analytics.Segment_Webservice("/ShiftForNotes/addShiftProgressNotes","",res.StatusCode.ToString()??"",reqJSON);
                          
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here is only tracked, so the Task still completes normally for whoever
                // awaits it.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Shift_Summaries/AddProgressNotes" } });
            }
            
        }
    }
}
