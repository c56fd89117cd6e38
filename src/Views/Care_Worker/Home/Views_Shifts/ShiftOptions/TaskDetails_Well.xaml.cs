/*
 * Shows a wrap-up summary for one shift before signing and clocking out: task counts, miles,
 * comments, the work-safe answer, a reason and expenses. The shift is always read from the static
 * Shift_Summaries.shiftDetails_List at indexValue. The static Options_Screen.isFacilityShift flag
 * picks the facility or non-facility variant of the layout, the request, the offline query and the
 * signature page. A constructor sets the frame visibility first and then starts
 * CallServiceSavedTasks. That method fetches the summary from the web service when online, or
 * rebuilds it from the local database when offline. Button handlers then move to the signature
 * page, the home page or notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Garsania.Models.RequestJSON;
using System.Net.Http;
using Newtonsoft.Json;
using Garsania.Utils;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TaskDetails_Well : ContentPage
	{
		/// <summary>
		/// Index into Shift_Summaries.shiftDetails_List; every shift lookup on this page uses it,
		/// and an out-of-range value throws inside the surrounding try blocks and is only tracked.
		/// </summary>
		private int indexValue;
		DBConnection dbOffline;
		string strCheckInId = "";
		/// <summary>
		/// Sent as facilityId in the facility summary request and passed on to ClientSign_Tab;
		/// stays empty when the one-argument constructor is used.
		/// </summary>
		string facShiftId = "";
		/// <summary>
		/// Builds only the XAML: indexValue stays 0, no frames are adjusted and no summary is
		/// loaded.
		/// </summary>
		public TaskDetails_Well()
		{
			InitializeComponent();
		}

		public TaskDetails_Well(int indexValue)
		{
            strCheckInId = "";
            facShiftId = "";
			try
			{
				dbOffline = DBConnection.DefaultManager;

				// Assigned before CallServiceSavedTasks runs, because that call reads the shift at
				// this index.
				this.indexValue = indexValue;
				NavigationPage.SetBackButtonTitle(this, "Back");
				InitializeComponent();

                // When sfcFlag is set, the two signature frames are hidden, cg_sign is shown
                // instead, and clock-out is restyled with a white background and dark border and
                // enabled right away.
                if (Shift_Summaries.shiftDetails_List[indexValue].sfcFlag)
                {
                    cl_frame.IsVisible = false;
                    cg_frame.IsVisible = false;
                    cg_sign.IsVisible = true;
                    clockOut_frame.BackgroundColor = Color.White;
                    clockOut_frame.BorderColor = Color.FromHex("#393f4d");
                    lbl_clockOut.TextColor = Color.FromHex("#393f4d");
                    clockOut_stack.IsEnabled = true;
                }

                // For facility shifts the signature label is relabelled; adult day care
                // additionally enables the caregiver signature and clock-out, a step the
                // two-argument constructor does not take.
                if (Options_Screen.isFacilityShift)
                {
                    lblClientSign.Text = Garsania.Resources.AppResources.btnCommunitySignature;
                    if(Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                    {
                        cg_frame.BackgroundColor = Color.White;
                        cg_frame.BorderColor = Color.FromHex("#393f4d");
                        lbl_cgSign.TextColor = Color.FromHex("#393f4d");
                        cg_stack.IsEnabled = true;

                        clockOut_frame.BackgroundColor = Color.White;
                        clockOut_frame.BorderColor = Color.FromHex("#393f4d");
                        lbl_clockOut.TextColor = Color.FromHex("#393f4d");
                        clockOut_stack.IsEnabled = true;
                    }
                 
                }

                // Not awaited, so the constructor returns while the request runs; failures after
                // the first await are handled by the method's own catch, not this one.
                CallServiceSavedTasks();
				if (Device.RuntimePlatform == "Android")
				{
					DependencyService.Get<Interfaces.ILockedHandler>().isStopLocked();
				}
				// The badge is set on the second toolbar item using Settings.badgeCount.
				if (ToolbarItems.Count > 0)
				{
					DependencyService.Get<Interfaces.IToolbarItemBadgeService>().
									 SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
				}
			}
			catch (Exception ex)
			{
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message.ToString() },
					{ "Exception Class ", nameof(TaskDetails_Well) }
				});
			}
		}

		/// <summary>
		/// Facility-shift entry point: same setup as the one-argument constructor but keeps
		/// facShiftId for the summary request and the signature page.
		/// </summary>
		public TaskDetails_Well(string facShiftId, int indexValue)
		{
            strCheckInId = "";
            this.facShiftId = "";
			try
			{
				dbOffline = DBConnection.DefaultManager;
				// Stored before CallServiceSavedTasks so the facility request posts the right
				// facilityId.
				this.facShiftId = facShiftId;
				this.indexValue = indexValue;
				NavigationPage.SetBackButtonTitle(this, "Back");
				InitializeComponent();

                if (Shift_Summaries.shiftDetails_List[indexValue].sfcFlag)
                {
                    cl_frame.IsVisible = false;
                    cg_frame.IsVisible = false;
                    cg_sign.IsVisible = true;
                    clockOut_frame.BackgroundColor = Color.White;
                    clockOut_frame.BorderColor = Color.FromHex("#393f4d");
                    lbl_clockOut.TextColor = Color.FromHex("#393f4d");
                    clockOut_stack.IsEnabled = true;
                }

                if (Options_Screen.isFacilityShift)
                {
                    lblClientSign.Text = Garsania.Resources.AppResources.btnCommunitySignature;
                }

                CallServiceSavedTasks();
				if (Device.RuntimePlatform == "Android")
				{
					DependencyService.Get<Interfaces.ILockedHandler>().isStopLocked();
				}
				if (ToolbarItems.Count > 0)
				{
					DependencyService.Get<Interfaces.IToolbarItemBadgeService>().
									 SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
				}
			}
			catch (Exception ex)
			{
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message.ToString() },
					{ "Exception Class ", nameof(TaskDetails_Well) }
				});
			}
		}

		/// <summary>
		/// Replaces the application's main page with a fresh NavigationPage rooted at Home_Page, so
		/// the current navigation stack is discarded rather than popped.
		/// </summary>
		private void OnClick(object sender, EventArgs e)
		{
			try
			{
				App app = Application.Current as App;
				app.MainPage = new NavigationPage(new Home_Page())
				{
					BarBackgroundColor = Color.FromHex("#393f4d"),
					BarTextColor = Color.White
				};
			}
			catch (Exception ex)
			{
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message.ToString() },
					{ "Exception Class ", nameof(TaskDetails_Well) }
				});
			}
		}

		/// <summary>
		/// Opens the signature page, passing facShiftId only for facility shifts so that page can
		/// load the matching shift.
		/// </summary>
		async void Handle_Clicked(object sender, EventArgs e)
		{
			try
			{
                if(Options_Screen.isFacilityShift)
                {
                    await Navigation.PushAsync(new ClientSign_Tab(facShiftId,indexValue));
                    return;
                }
				await Navigation.PushAsync(new ClientSign_Tab(indexValue));
			}
			catch (Exception ex)
			{
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message.ToString() },
					{ "Exception Class ", nameof(TaskDetails_Well) }
				});
			}
		}

		private void BackClicked(object sender, EventArgs e)
		{
			try
			{
				Navigation.PopAsync();

			}
			catch (Exception ex)
			{
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message.ToString() },
					{ "Exception Class ", nameof(TaskDetails_Well) }
				});
			}
		}

		/// <summary>
		/// Shows the busy indicator, then fills the summary labels from the server or the local
		/// database depending on connectivity; every exit path, including the catch, hides the
		/// indicator again.
		/// </summary>
		public async Task CallServiceSavedTasks()
		{
			try
			{
				indicatorLayout.IsVisible = true;
				actIndicator2.IsRunning = true;
				actIndicator2.IsVisible = true;

				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					using (var client = new HttpClient())
					{

						// Non-facility request: identifies the shift by appointmentId and
						// caregiverUUID.
						FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                        {
							new KeyValuePair<string, string>("sessionId", Settings.SessionId),
							new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
							new KeyValuePair<string, string>("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID)
						});
                        string taskSummary = Constants.getClockOutFinalList;
                        if (Options_Screen.isFacilityShift)
                        {
                            taskSummary = Constants.getFacilityShiftSummary;
                             // Facility request replaces the form entirely, sending facilityId
                             // instead of appointmentId and targeting the facility summary
                             // endpoint.
                             content = new FormUrlEncodedContent(new[]
                            {
                                new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                                new KeyValuePair<string, string>("facilityId", facShiftId),
                                new KeyValuePair<string, string>("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                            });
                        }

						HttpResponseMessage request = await client.PostAsync(Constants.baseUrl + taskSummary, content);
						// A non-2xx status throws here and falls to the catch, leaving the labels
						// at their XAML defaults.
						request.EnsureSuccessStatusCode();

						string response = await request.Content.ReadAsStringAsync();
                        // Drops the first and last character before JSON parsing; a 10-character
                        // body becomes 8. An empty or one-character body makes Remove throw, which
                        // lands in the catch.
                        response = response.Remove(0, 1);
                        response = response.Remove(response.Length - 1, 1);
                        String url = taskSummary;
                        Utils.Segment_Analytics.Segment_Webservice(url, request.StatusCode.ToString() ?? "", response, "");
						var items = JsonConvert.DeserializeObject<JObject>(response);
						// A missing responseCode becomes an empty string and takes the final else
						// branch.
						string responseCode = items.GetValue("responseCode")?.ToString() ?? "";

                        // Code 102 means the summary is present; each label is filled only from
                        // its own field.
                        if (responseCode.Equals("102"))
                        {
                            indicatorLayout.IsVisible = false;
                            actIndicator2.IsRunning = false;
                            actIndicator2.IsVisible = false;
                            // A total of "3" shows as "3" followed by the localized suffix; blank
                            // totals leave the label unchanged.
                            if (!string.IsNullOrWhiteSpace(items.GetValue("totalComplete")?.ToString() ?? ""))
                            {
                                completeTask.Text = items.GetValue("totalComplete")?.ToString() + Garsania.Resources.AppResources.lbl_CompleteTask;

                            }
                            if (!string.IsNullOrWhiteSpace(items.GetValue("totalIncomplete")?.ToString() ?? ""))
                            {
                                inCompleteTask.Text = items.GetValue("totalIncomplete")?.ToString() + Garsania.Resources.AppResources.lbl_InCompleteTask;
                            }

                            // Facility shifts hide the whole task-count block even though the
                            // counts were just set.
                            if (Options_Screen.isFacilityShift)
                            {
                                taskLabel.IsVisible = false;
                                completeTask.IsVisible = false;
                                inCompleteTask.IsVisible = false;
                            }

                            // Miles appear only when non-empty, with a space before the unit,
                            // unlike the offline path below.
                            if (!(items.GetValue("miles")?.ToString() ?? "").Equals(""))
                            {
                                lblMiles.IsVisible = true;
                                lblMiles.Text = items.GetValue("miles")?.ToString() + " " + Garsania.Resources.AppResources.lbl_Miles;
                            }
                            lblComments.Text = items.GetValue("comments")?.ToString() ?? "";
                            lblWork.Text = items.GetValue("workSafe")?.ToString() ?? "";

                            if (!(items.GetValue("reason")?.ToString() ?? "").Equals(""))
                            {
                                lblReason.IsVisible = true;
                                lblReason.Text = "Reason: " + items.GetValue("reason")?.ToString();
                            }
                            lblExpenses.Text = items.GetValue("expenses")?.ToString() ?? "";

                            // Null or whitespace expenses hide the expenses heading as well.
                            if (string.IsNullOrWhiteSpace(items.GetValue("expenses")?.ToString()))
                            {
                                titleExpenses.IsVisible = false;
                            }
                        }else if(responseCode.Equals("104")){
                            indicatorLayout.IsVisible = false;
                            actIndicator2.IsRunning = false;
                            actIndicator2.IsVisible = false;
                        }
                        else
                        {
                            indicatorLayout.IsVisible = false;
                            actIndicator2.IsRunning = false;
                            actIndicator2.IsVisible = false;
                        }
                    }
				}
				else
				{
					indicatorLayout.IsVisible = true;
					actIndicator2.IsRunning = true;
					actIndicator2.IsVisible = true;
					// Offline task counts are computed only for non-facility shifts.
					if (!Options_Screen.isFacilityShift)
					{
                        List<SelectedTask> taskList = (await dbOffline.GetSelectedTasks(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
						int yesCount = 0, noCount = 0;
                        if (taskList.Count > 0)
                        {
                            // Only the first saved row is counted. "yes" is matched
                            // case-insensitively and every other status counts as incomplete, so
                            // statuses yes, No and maybe give 1 complete and 2 incomplete.
                            foreach (GetActivityTaskList getActivityTaskList in taskList[0].ListTaskYesNo)
                            {
                                if (getActivityTaskList.activityStatus.ToLower().Equals("yes"))
                                {
                                    yesCount++;
                                }
                                else
                                {
                                    noCount++;
                                }
                            }
                        }

						// A zero count shows the bare suffix with no number.
						if (yesCount > 0)
						{
							completeTask.Text = yesCount.ToString() + Garsania.Resources.AppResources.lbl_CompleteTask;
						}
						else
						{
							completeTask.Text = Garsania.Resources.AppResources.lbl_CompleteTask;
						}

						if (noCount > 0)
						{
							inCompleteTask.Text = noCount.ToString() + Garsania.Resources.AppResources.lbl_InCompleteTask;
						}
						else
						{
							inCompleteTask.Text = Garsania.Resources.AppResources.lbl_InCompleteTask;

						}
					}

					// Miles, comments and expenses are looked up by appointmentId for both shift
					// kinds.
					List<OtherComments_Table> otherCommentsList = (await dbOffline.GetMilesExpenses(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
					if (otherCommentsList.Count > 0)
					{
                        // Each row overwrites the labels, so the last row wins for comments,
                        // work-safe and expenses, and the last non-blank row wins for miles and
                        // reason.
                        foreach (OtherComments_Table otherCommentsTable in otherCommentsList)
                        {
                            if (Options_Screen.isFacilityShift)
                            {
                                taskLabel.IsVisible = false;
                                completeTask.IsVisible = false;
                                inCompleteTask.IsVisible = false;
                            }
                            if (!string.IsNullOrWhiteSpace(otherCommentsTable.Miles))
                            {
                                lblMiles.IsVisible = true;
                                // No space is inserted between the miles value and its unit here.
                                lblMiles.Text = otherCommentsTable.Miles + Garsania.Resources.AppResources.lbl_Miles;
                            }

                            lblComments.Text = otherCommentsTable.Comments;

                            lblWork.Text = otherCommentsTable.WorkSafe;

                            if (!string.IsNullOrWhiteSpace(otherCommentsTable.Reason))
                            {
                                lblReason.IsVisible = true;
                                lblReason.Text = "Reason: " + otherCommentsTable.Reason;
                            }

                            lblExpenses.Text = otherCommentsTable.Expenses;
                        }
					}
				}


				// Reached after either branch; the online branch has already hidden the indicator,
				// so this mainly closes the offline path.
				indicatorLayout.IsVisible = false;
				actIndicator2.IsRunning = false;
				actIndicator2.IsVisible = false;
			}
			catch (Exception ex)
			{
				// This catch logs extra exception details (source, inner exception, data) beyond
				// what the other handlers send.
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
					{ "Exception ", ex.StackTrace },
					{ "Source ", ex.Source },
					{ "Inner ", ex.InnerException },
					{ "Data ", ex.Data },
					{ "Exception Message ", ex.Message.ToString() },
					{ "Exception Class ", nameof(TaskDetails_Well) }
				});
				indicatorLayout.IsVisible = false;
				actIndicator2.IsRunning = false;
				actIndicator2.IsVisible = false;
			}
		}

		/// <summary>
		/// Pushes the notifications page onto the current navigation stack without awaiting it.
		/// </summary>
		private void OnNotificationCLick(object sender, EventArgs e)
		{
			try
			{
				Navigation.PushAsync(new Notification_Form());
			}
			catch (Exception ex)
			{
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message.ToString() },
					{ "Exception Class ", nameof(TaskDetails_Well) }
				});
			}
		}
	}
}
