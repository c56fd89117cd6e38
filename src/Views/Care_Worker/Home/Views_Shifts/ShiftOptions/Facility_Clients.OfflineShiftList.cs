/*
 * Loads the clients of one facility shift from the offline database and turns each one into a
 * ShiftDetailsModel row for the client list. For every client, in start-time order, it works out
 * the signature button colour, the photo, a task-progress icon, a time range, attendance styling,
 * and which of the absent and signature controls are visible. Each row is added to the page's two
 * lists and merged by appointment id into Shift_Summaries.shiftDetails_List. Any exception in the
 * loop is reported to Segment analytics. The absent-reasons load then runs, and the overlay is
 * hidden.
 */
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Segment;
using Segment.Model;
using Syncfusion.XForms.ComboBox;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class Facility_Clients : ContentPage
    {
        /// <summary>
        /// Needs facShiftId to select the clients and indexValue to point at this shift's entry in
        /// Shift_Summaries.shiftDetails_List, whose adultDayCare and lastShiftTaskViewFlag flags
        /// shape every row.
        /// </summary>
        async Task GetShiftList()
        {
            // The overlay stays up for the whole load and is hidden only after the finally block
            // has called GetClientsAbsentReasonsList.
            overlay.IsVisible = true;

            try
            {
                // Any exception here, such as a failed parse, stops the remaining clients, but
                // rows added before it stay in the lists.
                try
                {
                    var item = await dbOffline.GetClientsList(facShiftId);

                    var list = item.ToList();


                    // With no stored clients the lists are not cleared, so rows from an earlier
                    // load stay on screen.
                    if (list.Count > 0)
                    {
                        clientsListNew.Clear();
                        shiftDetails_List.Clear();

                        // StartTime is a string, so this orders by text rather than by parsed
                        // time.
                        list = list.OrderBy(o => o.StartTime).ToList();

                        foreach (var clients in list)
                        {
                            ShiftDetailsModel sm = new ShiftDetailsModel();

                            #region "ClientSign"
                            // Green marks a client who has already signed; otherwise the dark
                            // default is used. Both the table row and the display model get the
                            // same colour.
                            if (clients.ClientSign)
                            {
                                clients.SignBtnBGColor = Color.Green;
                                sm.SignBtnBGColor = Color.Green;
                            }
                            else
                            {
                                clients.SignBtnBGColor = Color.FromHex("#393f4d");
                                sm.SignBtnBGColor = Color.FromHex("#393f4d");
                            }
                            #endregion
                            sm.clientSign = clients.ClientSign;

                            #region "Image"
                            // Only a URL containing "https" is kept. Anything else becomes the
                            // bundled placeholder, which is written back to clients.ImgUrl so the
                            // later copy into sm.imgUrl agrees.
                            if (!string.IsNullOrWhiteSpace(clients.ImgUrl))
                            {
                                if (clients.ImgUrl.Contains("https"))
                                {
                                    sm.imgUrl = clients.ImgUrl;
                                }
                                else
                                {
                                    sm.imgUrl = "tab_you_icon.png";
                                    clients.ImgUrl = "tab_you_icon.png";
                                }
                            }
                            else
                            {
                                sm.imgUrl = "tab_you_icon.png";
                                clients.ImgUrl = "tab_you_icon.png";
                            }
                            #endregion

                            sm.btn_SignText = "Signature";
                            sm.SignBtnTxtColor = Color.White;


                            sm.imgUrl = clients.ImgUrl;

                            sm.careClientName = clients.CareClientName;
                            #region "TaskCount"
                            // t is the total task count and c the completed count. A blank string
                            // counts as 0. A non-numeric value makes int.Parse throw, which ends
                            // the loop through the catch block.
                            int t = 0;
                            int c = 0;
                            if (!string.IsNullOrWhiteSpace(clients.TotalTask))
                            {
                                t = int.Parse(clients.TotalTask);
                            }

                            if (!string.IsNullOrWhiteSpace(clients.CompleteTask))
                            {
                                c = int.Parse(clients.CompleteTask);
                            }

                            // Only the first stored task record is used. Each of its entries with
                            // a blank isPRN adds one to c, on top of CompleteTask. Example:
                            // TotalTask "5", CompleteTask "2" and three such entries give c = 5.
                            var tasks = await dbOffline.GetSelectedTasks(clients.AppointmentId);

                            if (tasks.ToList().Count > 0)
                            {
                                foreach (var tc in tasks.ToList()[0].ListTaskYesNo)
                                {
                                    if (string.IsNullOrWhiteSpace(tc.isPRN))
                                    {
                                        c = c + 1;
                                    }
                                }
                            }

                            // This reparses the same TotalTask value, so t is unchanged here.
                            if (!string.IsNullOrWhiteSpace(clients.TotalTask))
                            {
                                t = int.Parse(clients.TotalTask);
                            }

                            // The icon is green when every task is counted, orange when some are,
                            // and red when none are. Example: t=4, c=1 gives orange. A client with
                            // no tasks (t=0, c=0) also shows green.
                            if (t == c)
                            {
                                clients.ImgStatus = "green_circle.png";
                            }
                            else if (c != 0)
                            {
                                clients.ImgStatus = "orange.png";
                            }
                            else
                            {
                                clients.ImgStatus = "red_circle.png";
                            }

                            sm.imgStatus = clients.ImgStatus;
                            #endregion

                            #region "ClientTimeRange"
                            // Both times are parsed with the invariant culture but formatted as
                            // 12-hour text. Example: "14:30" becomes "02:30", followed by the
                            // current culture's PM designator.
                            clients.TimeRange = DateTime.Parse(clients.StartTime, CultureInfo.InvariantCulture).ToString("hh:mm tt") + AppResources.time_to + DateTime.Parse(clients.EndTime, CultureInfo.InvariantCulture).ToString("hh:mm tt");
                            #endregion
                            sm.timeRange = clients.TimeRange;

                            // These are the "present" defaults for the absence button. The
                            // attendance checks below may change them.
                            clients.MarkBGColor = Color.FromHex("#FFE7F4");

                            clients.Btn_MarkAbsent = AppResources.btn_MarkAbsent;

                            clients.AbsenceTxtColor = Color.Red;

                            // A blank IsAttend or exactly "yes" counts as present. The comparison
                            // is case-sensitive, so any other value, "Yes" included, is styled as
                            // absent.
                            if (string.IsNullOrWhiteSpace(clients.IsAttend))
                            {
                                clients.FrameBgColor = Color.White;
                            }
                            else if (clients.IsAttend.Equals("yes"))
                            {
                                clients.FrameBgColor = Color.White;
                            }
                            else
                            {
                                clients.FrameBgColor = Color.FromHex("#FFE7F4");

                                clients.AbsenceTxtColor = Color.Green;

                                clients.MarkBGColor = Color.LightGreen;
                            }

                            clients.IsSignatureVisible = true;

                            clients.IsAbsentVisible = true;

                            // The absent button on the model follows the parent shift's adult day
                            // care flag. It is forced off below if any task is completed.
                            if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                            {
                                sm.IsAbsentVisible = true;
                            }
                            else
                            {
                                sm.IsAbsentVisible = false;
                            }





                            // Attendance can only change while no task is counted. The first
                            // stored attendance record replaces IsAttend. An absent client gets
                            // the "mark present" label and a hidden signature button.
                            if (c == 0)
                            {
                                clients.MarkBGColor = Color.FromHex("#FFE7F4");

                                clients.AbsenceTxtColor = Color.Red;

                                #region "Attendce"

                                clients.Btn_MarkAbsent = AppResources.btn_MarkAbsent;
                                var attendList = await dbOffline.Get_Fac_CL_Attendance(clients.AppointmentId);


                                // With no stored attendance record, the IsAttend value from the
                                // client table is kept.
                                if (attendList.Count > 0)
                                {
                                    clients.IsAttend = attendList[0].IsAttend;
                                }


                                if (string.IsNullOrWhiteSpace(clients.IsAttend))
                                {
                                    clients.FrameBgColor = Color.White;
                                }
                                else if (clients.IsAttend.Equals("yes"))
                                {
                                    clients.FrameBgColor = Color.White;
                                }
                                else
                                {
                                    clients.FrameBgColor = Color.FromHex("#FFE7F4");

                                    clients.AbsenceTxtColor = Color.White;

                                    clients.MarkBGColor = Color.LightGreen;

                                    clients.Btn_MarkAbsent = AppResources.btn_MarkPresent;

                                    clients.IsSignatureVisible = false;

                                    sm.IsSignatureVisible = false;
                                }

                                #endregion

                            }
                            else
                            {
                                // Once a task is counted, the absent control is hidden on both the
                                // table row and the model.
                                clients.IsAbsentVisible = false;

                                sm.IsAbsentVisible = false;
                            }

                            // These copy the attendance styling resolved above onto the model.
                            // Values not changed by the c == 0 branch keep the defaults set
                            // earlier.
                            sm.MarkBGColor = clients.MarkBGColor;
                            sm.AbsenceTxtColor = clients.AbsenceTxtColor;
                            sm.FrameBgColor = clients.FrameBgColor;
                            sm.btn_MarkAbsent = clients.Btn_MarkAbsent;
                            sm.IsSignatureVisible = clients.IsSignatureVisible;




                            // The flag is only ever raised from the parent shift, never cleared
                            // here. A client row that already has it set keeps it.
                            if (Shift_Summaries.shiftDetails_List[indexValue].lastShiftTaskViewFlag)
                            {
                                clients.LastShiftTaskViewFlag = true;
                            }


                            // Rows built from offline data always start as not clocked in.
                            sm.isClockedIn = false;
                            sm.loginUUID = clients.LoginUUID;
                            sm.uuid = clients.Uuid;
                            sm.clientLocation = clients.ClientLocation;
                            sm.address = clients.Address;
                            sm.agencyContactNo = clients.AgencyContactNo;
                            sm.appointmentId = clients.AppointmentId;
                            sm.latitude = clients.Latitude;
                            sm.longitude = clients.Longitude;
                            sm.caregiverUUID = clients.CaregiverUUID;
                            sm.caregiverName = clients.CaregiverName;
                            sm.caregiverImageUrl = clients.CaregiverImageUrl;
                            sm.careClientName = clients.CareClientName;
                            sm.startTime = clients.StartTime;
                            sm.fromDate = clients.FromDate;
                            sm.toDate = clients.ToDate;
                            sm.imgUrl = clients.ImgUrl;
                            sm.endTime = clients.EndTime;
                            // Every row carries the shift id it was loaded with, not a value from
                            // the client record.
                            sm.facilityShiftId = facShiftId;
                            sm.totalTask = clients.TotalTask;
                            sm.completeTask = clients.CompleteTask;
                            sm.isAttend = clients.IsAttend;
                            sm.isAttendReason = clients.AbsentReasons;
                            sm.isVitalReceive = clients.IsVitalRecieve;
                            sm.isTaskTimeRecord = clients.IsTaskTimeRecord;
                            sm.adultDayCare = clients.IsAdultDayCare;
                            sm.lastShiftTaskViewFlag = clients.LastShiftTaskViewFlag;
                            sm.isDiseaseScreening = clients.IsDiseaseScreening;

                            shiftDetails_List.Add(sm);
                            clientsListNew.Add(sm);
                            // The same collection is reassigned as ItemsSource on every pass, so
                            // the list shows rows as they are built.
                            ClientsListView.ItemsSource = clientsListNew;

                            // Merges by appointment id into the shared summary list: the first
                            // match is replaced in place, otherwise the row is appended. Appending
                            // leaves existing positions, including indexValue, unchanged.
                            List<ShiftDetailsModel> id = Shift_Summaries.shiftDetails_List.Where(p => p.appointmentId.Equals(clients.AppointmentId)).ToList();

                            if (id.Count <= 0)
                            {
                                Shift_Summaries.shiftDetails_List.Add(sm);
                            }
                            else
                            {
                                var index = Shift_Summaries.shiftDetails_List.IndexOf(id[0]);

                                Shift_Summaries.shiftDetails_List[index] = sm;
                            }


                            // This only clears the local reference. The model stays referenced by
                            // the lists it was added to.
                            sm = null;

                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is sent to Segment under the user's stored phone number,
                    // together with its stack trace, its message and a fixed class label.
                    var track = Analytics.Client;
                    track.Track(Settings.MobilePhone, "Exception", new Properties()
                        .Add("Exception ", ex.StackTrace)
                        .Add("Exception Message ", ex.Message)
                     .Add("Exception Class ", "HomeCare_ClientList"));
                }
            }
            finally
            {
                // Runs after both a completed load and a caught failure, so the absent reasons are
                // always requested.
                GetClientsAbsentReasonsList();
            }

            // This is reached only if the finally call returns without throwing.
            overlay.IsVisible = false;
        }

    }
}
