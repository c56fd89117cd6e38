/*
 * Shows a client's last completed facility shift: the caregiver name, the clock-in and clock-out
 * times, and the shift's tasks grouped as completed or not completed, with reasons where given.
 * The constructor checks connectivity once and chooses a source. With internet access it posts to
 * the server; otherwise it reads the local database. Both paths take the client UUID from the
 * shared static Shift_Summaries.shiftDetails_List at indexValue, use only the first record
 * returned, and render it the same way into the page's labels and stackCompletedTask. The online
 * path also shows a busy indicator and sends the request, the response status and any exception to
 * Segment analytics.
 */
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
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

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientPastShiftDetails : ContentPage
    {
        /// <summary>
        /// Position in Shift_Summaries.shiftDetails_List, set once by the constructor and read
        /// again by whichever loading path runs.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Local database manager taken from DBConnection.DefaultManager; only the offline path
        /// reads from it.
        /// </summary>
        DBConnection dbOffline;
        string facShiftId = "";
        /// <summary>
        /// Both the offline lookup and the online request take the client's UUID from
        /// Shift_Summaries.shiftDetails_List at indexValue, so indexValue must be a valid
        /// position in that list for the same shift.
        /// </summary>
        public ClientPastShiftDetails(string facShiftId, int indexValue)
        {
            InitializeComponent();
            this.facShiftId = facShiftId;
            this.indexValue = indexValue;
            dbOffline = DBConnection.DefaultManager;
            // Connectivity is read only once, at construction, so the page does not reload if the
            // network changes later. Only NetworkAccess.Internet counts as online; any other
            // value, such as ConstrainedInternet or Local, goes to the offline path.
            if (Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
            {
                // The task is discarded, so the constructor returns before the request finishes
                // and the labels fill in later. GetPastShiftInfo catches its own exceptions.
                _ = GetPastShiftInfo();
            }
            else
            {
                // async void: runs synchronously up to its first await, then the constructor
                // returns and the rest continues later.
                GetOfflineData();
            }
        }

        #region Get Data Offline
        /// <summary>
        /// gets past shift data offline
        /// </summary>
        private async void GetOfflineData()
        {
            try
            {
                // ToList materialises the query so that Count and indexing work below; only
                // element 0 is ever read.
                var ObjData = (await dbOffline.GetFacClientsPastShiftInfo(Shift_Summaries.shiftDetails_List[indexValue].uuid)).ToList();
                // With no rows, every label keeps whatever the XAML gave it.
                if (ObjData.Count > 0)
                {
                    // The name label is overwritten only by a name with visible text; null, empty
                    // or whitespace leaves it as it is.
                    if (!string.IsNullOrWhiteSpace(ObjData[0].CaregiverName))
                    {
                        lblClientName.Text = ObjData[0].CaregiverName;
                    }
                    // DateTime.Parse uses the current culture. The custom format gives a 12-hour
                    // clock, so a stored 14:05 shows as 02:05 PM. The "/" in the format is
                    // replaced by the culture's date separator.
                    if (!string.IsNullOrEmpty(ObjData[0].ClockInTime))
                    {
                        // Two spans in one FormattedString give a bold localized prefix followed
                        // by the time in regular weight, in a single label.
                        FormattedString formattedStringIn = new FormattedString();
                        DateTime resultIn = DateTime.Parse(ObjData[0].ClockInTime);
                        formattedStringIn.Spans.Add(new Span
                        {
                            Text = Garsania.Resources.AppResources.pastvisit_checkInT + " ",
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 16,
                            FontFamily = "Roboto#500"
                        });
                        formattedStringIn.Spans.Add(new Span
                        {
                            Text = resultIn.ToString("MM/dd/yyyy hh:mm tt"),
                            FontSize = 16,
                            FontFamily = "Roboto#500"
                        });
                        lblClockInTime.FormattedText = formattedStringIn;
                    }

                    if (!string.IsNullOrEmpty(ObjData[0].ClockOutTime))
                    {
                        // Same two-span construction as the clock-in label, using the check-out
                        // prefix.
                        DateTime resultOut = DateTime.Parse(ObjData[0].ClockOutTime);
                        FormattedString formattedStringOut = new FormattedString();
                        formattedStringOut.Spans.Add(new Span
                        {
                            Text = Garsania.Resources.AppResources.pastvisit_checkOutT + " ",
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 16,
                            FontFamily = "Roboto#500"
                        });
                        formattedStringOut.Spans.Add(new Span
                        {
                            Text = resultOut.ToString("MM/dd/yyyy hh:mm tt"),
                            FontSize = 16,
                            FontFamily = "Roboto#500"
                        });
                        lblClockOutTime.FormattedText = formattedStringOut;
                    }
                    #region  Task List
                    // Holds both task sections. It reaches the page only if TaskList is not null.
                    StackLayout layout = new StackLayout();

                    // Both section headers are built up front but added only when their section
                    // has at least one entry.
                    Label lblCompleteTask = new Label
                    {
                        Text = Garsania.Resources.AppResources.pastvisit_comTask,
                        TextColor = Color.Black,
                        FontFamily = "Roboto#500",
                        FontSize = 16
                    };
                    lblCompleteTask.FontAttributes = FontAttributes.Bold;
                    Label lblNotCompleteTask = new Label
                    {
                        Text = Garsania.Resources.AppResources.pastvisit_notComTask,
                        TextColor = Color.Black,
                        FontFamily = "Roboto#500",
                        FontSize = 16
                    };
                    lblNotCompleteTask.FontAttributes = FontAttributes.Bold;
                    // With a null TaskList nothing is added, and stackCompletedTask keeps its
                    // existing children.
                    if (ObjData[0].TaskList != null)
                    {
                        List<string> completeList = new List<string>();
                        List<string> deniedList = new List<string>();
                        foreach (var item in ObjData[0].TaskList)
                        {
                            // string.Equals here is ordinal and case-sensitive, so "Yes", "YES" or
                            // any other status goes to the not-completed group.
                            if (item.ActivityStatus.Equals("yes"))
                            {
                                completeList.Add(item.SubCategoryQuestion);
                            }
                            else
                            {
                                // This label only assembles the text. It is never added to layout;
                                // its text is copied into deniedList, and a fresh label is made
                                // for it further down.
                                Label lblTask = new Label
                                {
                                    Text = item.SubCategoryQuestion,
                                    TextColor = Color.Black,
                                    FontFamily = "Roboto#500",
                                    FontSize = 16
                                };
                                // The reason is appended to the label only when it has visible
                                // text; either way the label text is recorded in deniedList.
                                if (!string.IsNullOrWhiteSpace(item.ActivityReason))
                                {
                                    // No separator is inserted between the question and the
                                    // resource text. With question "Bathing" and reason "Refused",
                                    // the entry is "Bathing" + pastvisit_reason + " Refused", so
                                    // any spacing before the reason depends on the resource
                                    // string.
                                    lblTask.Text += Garsania.Resources.AppResources.pastvisit_reason + " " + item.ActivityReason;
                                    deniedList.Add(lblTask.Text);
                                }
                                else
                                {
                                    deniedList.Add(item.SubCategoryQuestion);
                                }
                            }
                        }
                        // Completed tasks are shown first, then the not-completed ones; within
                        // each group the TaskList order is kept.
                        if (completeList.Count > 0)
                        {
                            layout.Children.Add(lblCompleteTask);
                            foreach (var item in completeList)
                            {
                                Label lblTask = new Label
                                {
                                    Text = item,
                                    TextColor = Color.Black,
                                    FontFamily = "Roboto#500",
                                    FontSize = 16
                                };

                                layout.Children.Add(lblTask);
                            }
                        }
                        // Each entry in deniedList already has its reason appended where one
                        // existed, so it is shown as it stands.
                        if (deniedList.Count > 0)
                        {
                            layout.Children.Add(lblNotCompleteTask);
                            foreach (var item in deniedList)
                            {
                                Label lblTask = new Label
                                {
                                    Text = item,
                                    TextColor = Color.Black,
                                    FontFamily = "Roboto#500",
                                    FontSize = 16
                                };

                                layout.Children.Add(lblTask);
                            }
                        }
                        // The layout is appended rather than replacing anything, so each run of
                        // this method adds another block beneath earlier ones.
                        stackCompletedTask.Children.Add(layout);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region Get Data From API

        /// <summary>
        /// gets client past shift details from api
        /// </summary>
        /// <returns></returns>
        private async Task GetPastShiftInfo()
        {
            // Declared outside the try so the catch block can still report the request body.
            string JsonParameter = "";
            try
            {
                // The indicator is hidden again after any completed response, success or not, or
                // in the catch block.
                indicatorLayout.IsVisible = true;
                using (var httpClient = new HttpClient())
                {
                    // Request body: the logged-in employee's UUID, the client UUID from the shared
                    // list at indexValue, and a fixed shiftType of "facility".
                    JObject json = new JObject();
                    json.Add("loginUUID", Settings.EmployeUUID);
                    json.Add("UUID", Shift_Summaries.shiftDetails_List[indexValue].uuid);
                    json.Add("shiftType", "facility");
                    // JsonParameter is the compact Newtonsoft serialization used for analytics.
                    // The body actually sent uses json.ToString(), which is indented by default
                    // but carries the same properties.
                    JsonParameter = JsonConvert.SerializeObject(json);
                    // The endpoint path is appended to Data.Constants.baseUrl. The HttpClient is
                    // created for this one call and disposed by the using block.
                    var response = await httpClient.PostAsync(Data.Constants.baseUrl + "/Shift/getCareClientLastCompletedShiftTask", new StringContent(json.ToString(), Encoding.UTF8, "application/json"));

                    // This event is sent for every response that arrives, before its status is
                    // checked, so failed statuses are recorded too.
                    Analytics.Client.Track(Settings.MobilePhone, "Response",
                       new Properties
                       {
                           {"User Email ", Settings.Email },
                           {"Response WS " , "/Shift/getCareClientLastCompletedShiftTask" },
                           {"Request Json ", JsonParameter}, {"Request Status ", response.StatusCode }
                       });

                    // A non-success status skips all rendering without any message. The page keeps
                    // its XAML defaults, and the indicator is hidden below.
                    if (response.IsSuccessStatusCode)
                    {
                        // This cannot throw here, because the status was already checked as
                        // successful.
                        response.EnsureSuccessStatusCode();

                        // Deserialization failures, and reading list[0] when the list is null or
                        // empty, both throw into the catch block below.
                        var responseAsString = await response.Content.ReadAsStringAsync();
                        var loginResponse = JsonConvert.DeserializeObject<JsonResponseClientPastShift>(responseAsString);
                        // A second event is sent for successful responses, carrying the server
                        // message but not the response body, which holds names and care tasks.
                        Analytics.Client.Track(Settings.MobilePhone, "Response",
                                  new Properties
                                  {
                                   {"User Email ", Settings.Email },
                      {"Response WS " , "/Shift/getCareClientLastCompletedShiftTask" },
                      {"Request Json ", JsonParameter}, {"Request Status ", response.StatusCode },
                                   {"Response Message" , loginResponse.responseMessage }
                                  });
                        // From here on the rendering copies the offline path, reading
                        // loginResponse.list[0] instead of ObjData[0]. A change to how either path
                        // renders needs the same change in the other.
                        if (!string.IsNullOrWhiteSpace(loginResponse.list[0].CaregiverName))
                        {
                            lblClientName.Text = loginResponse.list[0].CaregiverName;
                        }
                        if (!string.IsNullOrEmpty(loginResponse.list[0].ClockInTime))
                        {
                            FormattedString formattedStringIn = new FormattedString();
                            // Parsed with the current culture and shown in the same "MM/dd/yyyy
                            // hh:mm tt" form as the offline path.
                            DateTime resultIn = DateTime.Parse(loginResponse.list[0].ClockInTime);
                            formattedStringIn.Spans.Add(new Span
                            {
                                Text = Garsania.Resources.AppResources.pastvisit_checkInT + " ",
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 16,
                                FontFamily = "Roboto#500"
                            });
                            formattedStringIn.Spans.Add(new Span
                            {
                                Text = resultIn.ToString("MM/dd/yyyy hh:mm tt"),
                                FontSize = 16,
                                FontFamily = "Roboto#500"
                            });
                            lblClockInTime.FormattedText = formattedStringIn;
                        }

                        if (!string.IsNullOrEmpty(loginResponse.list[0].ClockOutTime))
                        {
                            DateTime resultOut = DateTime.Parse(loginResponse.list[0].ClockOutTime);
                            FormattedString formattedStringOut = new FormattedString();
                            formattedStringOut.Spans.Add(new Span
                            {
                                Text = Garsania.Resources.AppResources.pastvisit_checkOutT + " ",
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 16,
                                FontFamily = "Roboto#500"
                            });
                            formattedStringOut.Spans.Add(new Span
                            {
                                Text = resultOut.ToString("MM/dd/yyyy hh:mm tt"),
                                FontSize = 16,
                                FontFamily = "Roboto#500"
                            });
                            lblClockOutTime.FormattedText = formattedStringOut;
                        }
                        #region  Task List
                        // As offline: two sections, each with a bold localized header, placed in
                        // one StackLayout.
                        StackLayout layout = new StackLayout();

                        Label lblCompleteTask = new Label
                        {
                            Text = Garsania.Resources.AppResources.pastvisit_comTask,
                            TextColor = Color.Black,
                            FontFamily = "Roboto#500",
                            FontSize = 16
                        };
                        lblCompleteTask.FontAttributes = FontAttributes.Bold;
                        Label lblNotCompleteTask = new Label
                        {
                            Text = Garsania.Resources.AppResources.pastvisit_notComTask,
                            TextColor = Color.Black,
                            FontFamily = "Roboto#500",
                            FontSize = 16
                        };
                        lblNotCompleteTask.FontAttributes = FontAttributes.Bold;
                        if (loginResponse.list[0].TaskList != null)
                        {
                            List<string> completeList = new List<string>();
                            List<string> deniedList = new List<string>();
                            foreach (var item in loginResponse.list[0].TaskList)
                            {
                                // The same ordinal, case-sensitive "yes" test as offline; every
                                // other value counts as not completed.
                                if (item.ActivityStatus.Equals("yes"))
                                {
                                    completeList.Add(item.SubCategoryQuestion);
                                }
                                else
                                {
                                    Label lblTask = new Label
                                    {
                                        Text = item.SubCategoryQuestion,
                                        TextColor = Color.Black,
                                        FontFamily = "Roboto#500",
                                        FontSize = 16
                                    };
                                    if (!string.IsNullOrWhiteSpace(item.ActivityReason))
                                    {
                                        // Same concatenation as offline: question, the
                                        // pastvisit_reason resource, a space, then the reason.
                                        lblTask.Text += Garsania.Resources.AppResources.pastvisit_reason + " " + item.ActivityReason;
                                        deniedList.Add(lblTask.Text);
                                    }
                                    else
                                    {
                                        deniedList.Add(item.SubCategoryQuestion);
                                    }
                                }
                            }
                            // Completed entries come first, then not-completed ones, each in
                            // server order.
                            if (completeList.Count > 0)
                            {
                                layout.Children.Add(lblCompleteTask);
                                foreach (var item in completeList)
                                {
                                    Label lblTask = new Label
                                    {
                                        Text = item,
                                        TextColor = Color.Black,
                                        FontFamily = "Roboto#500",
                                        FontSize = 16
                                    };

                                    layout.Children.Add(lblTask);
                                }
                            }
                            if (deniedList.Count > 0)
                            {
                                layout.Children.Add(lblNotCompleteTask);
                                foreach (var item in deniedList)
                                {
                                    Label lblTask = new Label
                                    {
                                        Text = item,
                                        TextColor = Color.Black,
                                        FontFamily = "Roboto#500",
                                        FontSize = 16
                                    };

                                    layout.Children.Add(lblTask);
                                }
                            }
                            // Appended, not replaced, so calling this method again would add a
                            // second task block.
                            stackCompletedTask.Children.Add(layout);
                        }
                        #endregion
                    }
                    // Reached after both successful and non-success responses; exceptions skip it
                    // and hide the indicator in the catch instead.
                    indicatorLayout.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Every failure ends here: network errors, JSON errors, date-parse errors and
                // index errors. The indicator is hidden, and the exception message, stack trace
                // and request JSON are sent as an "Exception" event. The page stays partly filled,
                // with no message to the user.
                indicatorLayout.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception",
                           new Properties
                           {
                               {"User Email ", Settings.Email },
                               {"Response WS " , "/Shift/getCareClientLastCompletedShiftTask" },
                               {"Exception Message" , ex.Message }, {"Exception",ex.StackTrace}, {"Req Json",JsonParameter }
                           });
            }
        }
        #endregion
    }

}
