/*
 * Builds a read-only care plan page for one shift, picked by its position in
 * Shift_Summaries.shiftDetails_List. The constructor lays out root with two hidden sections, tasks
 * and instructions, then fills them from a web request when the device has internet, or from the
 * local database when it doesn't. Both paths walk the plan items in order. Items that share a
 * sub-category id are grouped into one framed card, and PRN task items are collected into a single
 * card at the end of the task section. Only the online path adds the plan-wide notes and goals
 * cards, and only the online load alerts the user on failure; elsewhere errors are just sent to
 * the analytics client.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Resources;
using Newtonsoft.Json;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
	public partial class PlanofCare : ContentPage
	{
		/// <summary>
		/// Position of the shift in Shift_Summaries.shiftDetails_List. Both loaders read the
		/// caregiver, patient and appointment ids from that entry, so it has to be in range when
		/// they run.
		/// </summary>
		int indexValue;
		DBConnection dbOffline;
		/// <summary>
		/// Holds the task section. Child 0 is its heading label and each later child is a Frame,
		/// which the grouping lookup by index + 1 depends on.
		/// </summary>
		StackLayout root_Task = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, IsVisible = false };
		StackLayout root_Instruct = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, IsVisible = false };
		/// <summary>
		/// root's children are root_Task, then root_Instruct, then any notes and goals frames, so
		/// the page reads tasks, instructions, notes and goals from top to bottom.
		/// </summary>
		StackLayout root = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(20, 20, 20, 0), VerticalOptions = LayoutOptions.FillAndExpand };
		ActivityIndicator activityIndicator = new ActivityIndicator { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
		public static int z;
		public static string[] existingId;
		/// <summary>
		/// Builds only the XAML part: no plan is loaded and Content is left as InitializeComponent
		/// set it.
		/// </summary>
		public PlanofCare()
		{
            InitializeComponent();
		}

		public PlanofCare(int indexValue)
		{
			InitializeComponent();
			this.indexValue = indexValue;
			try
            {
				dbOffline = DBConnection.DefaultManager;

                // Both sections must be in root before either loader runs, since the loaders add
                // to them and only toggle their visibility.
                root.Children.Add(root_Task);
                root.Children.Add(root_Instruct);
                this.Content = new ScrollView
				{
					Content = root
				};
				// GetCarePlan isn't awaited. It swaps in the spinner synchronously and returns at
				// its first await, so the constructor goes on to the badge code while the request
				// runs.
				if(Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
					GetCarePlan();
				else
					CallTaskOffline();
                // Puts the current notification count on the second toolbar item through a
                // platform service.
                if (this.ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
			catch (Exception ex)
			{
				// Errors here are only tracked under the user's phone number. The page stays open
				// with whatever content it reached.
				Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, Object>
						{
							{ "Exception " , ex.StackTrace },
							{ "Exception Message " , ex.Message },
							{ "Exception Class ", "PlanofCare" }
						});
			}
		}
		

		void OnClick(Object sender, EventArgs e)
		{
			try
			{
				// Replacing MainPage drops the whole navigation stack, so going back from
				// Home_Page won't return here.
				Application.Current.MainPage = new NavigationPage(new Home_Page())
				{
					BarBackgroundColor = Color.FromHex("#393f4d"),
					BarTextColor = Color.White
				};
			}
			catch (Exception ex)
			{
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, Object>
						{
							{ "Exception " , ex.StackTrace },
							{ "Exception Message " , ex.Message },
							{ "Exception Class ", "PlanofCare" }
						});
			}
		}
		/// <summary>
		/// Shows a spinner in place of the page while loading, then puts the ScrollView with root
		/// back when the request ends; a failed request says so and leaves the page.
		/// </summary>
		public async Task GetCarePlan()
		{
			Content = activityIndicator;
			activityIndicator.IsRunning = true;
			activityIndicator.IsVisible = true;
			try
			{
				HttpClient client = new HttpClient();
				try
				{
					// Form-encoded request body. The patient id is taken from the shift entry's
					// uuid field.
					var parameters = new FormUrlEncodedContent(new[]
						 {
							 new KeyValuePair<string, string>("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
							 new KeyValuePair<string, string>("sessionId", Settings.SessionId),
							 new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].uuid),
							 new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId)
						 });
                    // Facility shifts use a different endpoint. The chosen path also names the
                    // analytics event below, so responses from each endpoint are tracked apart.
                    var aptUrl = Constants.getPlanofCareApt;
                    if (Options_Screen.isFacilityShift)
                        aptUrl = Constants.getFacilityPOCare;
					HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + aptUrl, parameters);
					// A non-success HTTP status throws here and skips straight to the outer catch,
					// which hides the spinner, says so and leaves the page.
					response.EnsureSuccessStatusCode();
					var content = await response.Content.ReadAsStringAsync();

					var jsonResponse = JsonConvert.DeserializeObject<JsonResponseGet>(content);
					string responseCode = jsonResponse.responseCode;
                    Analytics.Client.Track(Settings.MobilePhone, "Plan of Care Response " + aptUrl, new Dictionary<string, Object>
                                {
                                    { "User Email" , Settings.Email },
                                    { "Response Message" , jsonResponse.responseMessage },
                                    { "Response Code" , jsonResponse.responseCode }
								});
					// "102" is the only code that builds the plan. Any other code alerts and pops
					// the page, then still falls through to put the ScrollView back.
					if (responseCode == "102")
					{
						List<String> listID = new List<String>();
						List<String> listIDSide = new List<String>();
						List<String> _PRN_Text = new List<String>();
						// Both headings start hidden and are shown only when a non-PRN item of
						// their kind arrives. A plan with only PRN tasks therefore shows the PRN
						// card without the care-task heading.
						Label lbl_title = new Label { Text = AppResources.lbl_CareTask, FontAttributes = FontAttributes.Bold, TextColor= Color.FromHex("#393f4d"), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2, IsVisible = false };
						lbl_title.FontSize = lbl_title.FontSize + 1;
						root_Task.Children.Add(lbl_title);
						Label lbl_title_instruct = new Label { Text = AppResources.lbl_CareDetails, FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#393f4d"), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2, IsVisible = false };
						lbl_title_instruct.FontSize = lbl_title_instruct.FontSize + 1;
						root_Instruct.Children.Add(lbl_title_instruct);
						foreach (var i in jsonResponse.servicesListBOList)
						{
							// Items of type "T" go to the task section; items of any other type go
							// to instructions.
							if (i.type.Equals("T"))
							{
								// PRN items aren't grouped. Only their question text is kept, for
								// the PRN card built after the loop, and their notes are not
								// shown.
								if (!String.IsNullOrWhiteSpace(i.PRN))
								{
									_PRN_Text.Add(i.questions);
								}
								else
								{
									lbl_title.IsVisible = true;
									root_Task.IsVisible = true;
									// listID holds sub-category ids in the order their frames were
									// added, so the frame for listID[k] is root_Task.Children[k +
									// 1], just after the heading. Example: ids A, B, A give listID
									// [A, B] and children [heading, frameA, frameB]; the third
									// item finds index 0 and adds its question to Children[1].
									int index = listID.IndexOf(i.subCatId);
									if (i.subCategory.Equals("SLEEP"))
										i.subCategory.CompareTo(i.subCatId);
									// The first item of a sub-category opens a card headed by that
									// item's subCategory in bold. Later items with the same id add
									// only their question and notes.
									if (index < 0)
									{
										listID.Add(i.subCatId);
										Frame frame = new Frame()
										{
											OutlineColor = Color.FromHex("#218fcc"),
											Margin = new Thickness(0, 0, 0, 10),
											HasShadow = false,
											BackgroundColor = Color.White
										};
										StackLayout stackLayout = new StackLayout();
										Label lbl_cateName = new Label { Text = i.subCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2 };
										Label lbl_question = new Label { Text = i.questions, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
										stackLayout.Children.Add(lbl_cateName);
										stackLayout.Children.Add(lbl_question);

										if (!string.IsNullOrWhiteSpace(i.notes))
										{
											Label lbl_notes = new Label
											{
												Text = AppResources.lbl_Notes + i.notes,
												TextColor = Color.Black,
												FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
												Margin = new Thickness(10, 0, 10, 0)
											};
											stackLayout.Children.Add(lbl_notes);
										}
										frame.Content = stackLayout;
										root_Task.Children.Add(frame);

									}
									else
									{
										// Relies on the Children layout kept above. The PRN frame
										// is added only after the loop, so it can't shift these
										// positions.
										StackLayout stackLayout_ = (StackLayout)((Frame)root_Task.Children[index + 1]).Content;
										Label lbl_question = new Label { Text = i.questions, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
										if (!string.IsNullOrWhiteSpace(i.notes))
										{
											// When the current item has notes, they go below its question.
											Label lbl_notes = new Label { Text = AppResources.lbl_Notes + i.notes, TextColor = Color.Black, Margin = new Thickness(10, 0, 10, 0) };
											stackLayout_.Children.Add(lbl_question);
											stackLayout_.Children.Add(lbl_notes);
										}
										else
										stackLayout_.Children.Add(lbl_question);
									}
								}



							}
							else
							{
								lbl_title_instruct.IsVisible = true;
								root_Instruct.IsVisible = true;
								// Same grouping as for tasks, but with listIDSide against
								// root_Instruct, whose child 0 is lbl_title_instruct.
								int index = listIDSide.IndexOf(i.subCatId);
								if (i.subCategory.Equals("SLEEP"))
									i.subCategory.CompareTo(i.subCatId);
								if (index < 0)
								{
									listIDSide.Add(i.subCatId);
									Frame frame = new Frame()
									{
										OutlineColor = Color.FromHex("#218fcc"),
										Margin = new Thickness(0, 0, 0, 10),
										HasShadow = false,
										BackgroundColor = Color.White
									};
									StackLayout stackLayout = new StackLayout();
									Label lbl_cateName = new Label { Text = i.subCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2 };
									Label lbl_question = new Label { Text = i.questions, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
									stackLayout.Children.Add(lbl_cateName);
									stackLayout.Children.Add(lbl_question);

									if (!string.IsNullOrWhiteSpace(i.notes))
									{
										Label lbl_notes = new Label
										{
											Text = AppResources.lbl_Notes + i.notes,
											TextColor = Color.Black,
											FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
											Margin = new Thickness(10, 0, 10, 0)
										};
										stackLayout.Children.Add(lbl_notes);
									}
									frame.Content = stackLayout;
									root_Instruct.Children.Add(frame);

								}
								else
								{
									StackLayout stackLayout_ = (StackLayout)((Frame)root_Instruct.Children[index + 1]).Content;
									Label lbl_question = new Label { Text = i.questions, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
									if (!string.IsNullOrWhiteSpace(i.notes))
									{
										// The notes go below the question, as in the task groups.
										Label lbl_notes = new Label { Text = AppResources.lbl_Notes + i.notes, TextColor = Color.Black, Margin = new Thickness(10, 0, 10, 0) };
										stackLayout_.Children.Add(lbl_question);
										stackLayout_.Children.Add(lbl_notes);
									}
									else
									stackLayout_.Children.Add(lbl_question);
								}


							}
						}
						// One card lists every PRN question in arrival order. It goes last in
						// root_Task and makes the section visible even when no other task was
						// seen.
						if (_PRN_Text.Count > 0)
						{
							Frame frame = new Frame()
							{
								OutlineColor = Color.FromHex("#218fcc"),
								Margin = new Thickness(0, 0, 0, 10),
								HasShadow = false,
								BackgroundColor = Color.White
							};
							StackLayout stackLayout = new StackLayout();
							Label lbl_title_prn = new Label { Text = AppResources.lbl_PRN, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2 };
							stackLayout.Children.Add(lbl_title_prn);
							for (int day = 0; day < _PRN_Text.Count; day++)
							{
								Label lbl_day = new Label { Text = _PRN_Text[day], FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
							
								stackLayout.Children.Add(lbl_day);
							}
							frame.Content = stackLayout;
							root_Task.Children.Add(frame);
							root_Task.IsVisible = true;
						}
						// Plan-wide notes and goals go into root, below both sections, and only
						// when they aren't blank.
						if (!String.IsNullOrWhiteSpace(jsonResponse.notes))
						{
							Frame frame = new Frame()
							{
								OutlineColor = Color.FromHex("#218fcc"),
								Margin = new Thickness(0, 0, 0, 10),
								HasShadow = false,
								BackgroundColor = Color.White
							};
							StackLayout stackLayout = new StackLayout();
							Label lbl_title_notes = new Label { Text = AppResources.lbl_Notes1, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2 };
							Label notes = new Label { Text = jsonResponse.notes, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
							stackLayout.Children.Add(lbl_title_notes);
							stackLayout.Children.Add(notes);
							frame.Content = stackLayout;
							root.Children.Add(frame);
						}
						if (!String.IsNullOrWhiteSpace(jsonResponse.goals))
						{
							Frame frame = new Frame()
							{
								BorderColor = Color.FromHex("#218fcc"),
								Margin = new Thickness(0, 0, 0, 10),
								HasShadow = false,
								BackgroundColor = Color.White
							};
							StackLayout stackLayout = new StackLayout();
							Label lbl_title_goals = new Label { Text = AppResources.lbl_Goals1, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2 };
							Label goals = new Label { Text = jsonResponse.goals, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
							stackLayout.Children.Add(lbl_title_goals);
							stackLayout.Children.Add(goals);
							frame.Content = stackLayout;
							root.Children.Add(frame);
						}
					}
					else
					{
						await DisplayAlert(AppResources.alert_message, AppResources.alert_clockin_careplanError, AppResources.alert_ok);
						await Navigation.PopAsync();
					}

					aptUrl = null;

				}
				finally
				{
					// The HttpClient is disposed whether the request succeeds or throws.
					if (client is IDisposable)
					{
						((IDisposable)client).Dispose();
					}
				}
				client = null;
				// Puts the scrollable content back in place of the spinner, on both the "102" path
				// and the alert path.
				Content = new ScrollView
				{
					Content = root
				};
				activityIndicator.IsRunning = false;
				activityIndicator.IsVisible = false;
			}
			catch (Exception ex)
			{
				// Reached by a thrown request, a non-success status, a body that can't be read as
				// JsonResponseGet, or a failed layout step. Whatever was already added to the
				// sections stays in root.
				Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, Object>
						{
							{ "Exception " , ex.StackTrace },
							{ "Exception Message " , ex.Message },
							{ "Exception Class ", "PlanofCare" }
						});
				activityIndicator.IsRunning = false;
				activityIndicator.IsVisible = false;
				await DisplayAlert(AppResources.alert_message, "The care plan could not be loaded, please try again later.", AppResources.alert_ok);
				await Navigation.PopAsync();
			}
		}
        /// <summary>
        /// Shape of the plan response read by JsonConvert. The properties bind to the JSON fields
        /// of the same name.
        /// </summary>
        public class JsonResponseGet
        {
            public string responseCode { get; set; }
            public string responseMessage { get; set; }
            public Models.ResponseJSON.Json_GetCarePlan[] servicesListBOList { get; set; }
            public string notes { get; set; }
            public string goals { get; set; }
        }
        /// <summary>
        /// Offline counterpart of GetCarePlan, fed from the locally stored clock-in tasks for the
        /// shift's appointment and using the same grouping. It doesn't show the spinner or change
        /// Content, which the constructor already set to the ScrollView, and it adds no notes or
        /// goals cards. Because it is async void, the constructor can't observe its failures; they
        /// go to the catch below.
        /// </summary>
        async void CallTaskOffline()
        {
			try
			{
				var datItems = await dbOffline.GetClockInTask(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
				List<Clockin_CareTask> cares = datItems.ToList();
				int Count = cares.Count;
				List<String> listID = new List<String>();
				List<String> listIDSide = new List<String>();
				List<String> _PRN_Text = new List<String>();
				// Unlike the online path, the headings here are visible by default. Each section
				// still appears only once root_Task or root_Instruct is made visible.
				Label lbl_title = new Label { Text = AppResources.lbl_CareTask, FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#393f4d"), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2 };
				lbl_title.FontSize = lbl_title.FontSize + 1;
				root_Task.Children.Add(lbl_title);
				Label lbl_title_instruct = new Label { Text = AppResources.lbl_CareDetails, FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#393f4d"), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2 };
				lbl_title_instruct.FontSize = lbl_title_instruct.FontSize + 1;
				root_Instruct.Children.Add(lbl_title_instruct);
				foreach (var i in cares)
				{
					if (i.Type.Equals("T"))
					{
						// As online, PRN rows keep only their question text for the card built
						// after the loop.
						if (!String.IsNullOrWhiteSpace(i.PRN))
						{
							_PRN_Text.Add(i.Questions);
						}
						else
						{
							root_Task.IsVisible = true;
						// Same index-to-child mapping as online: the frame for listID[k] is
						// root_Task.Children[k + 1].
						int index = listID.IndexOf(i.SubCatId);
						if (i.SubCategory.Equals("SLEEP"))
							i.SubCategory.CompareTo(i.SubCatId);
						if (index < 0)
						{
							listID.Add(i.SubCatId);
							Frame frame = new Frame()
							{
								OutlineColor = Color.FromHex("#218fcc"),
								Margin = new Thickness(0, 0, 0, 10),
								HasShadow = false,
								BackgroundColor = Color.White
							};
							StackLayout stackLayout = new StackLayout();
							Label lbl_cateName = new Label { Text = i.SubCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2 };
							Label lbl_question = new Label { Text = i.Questions, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
							stackLayout.Children.Add(lbl_cateName);
							stackLayout.Children.Add(lbl_question);

							if (!string.IsNullOrWhiteSpace(i.Notes))
							{
								Label lbl_notes = new Label
								{
									Text = AppResources.lbl_Notes + i.Notes,
									TextColor = Color.Black,
									FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
									Margin = new Thickness(10, 0, 10, 0)
								};
								stackLayout.Children.Add(lbl_notes);
							}
							frame.Content = stackLayout;
							root_Task.Children.Add(frame);

						}
						else
						{
							// The cast holds because child k + 1 is always the Frame opened for
							// this sub-category id earlier in the loop.
							StackLayout stackLayout_ = (StackLayout)((Frame)root_Task.Children[index + 1]).Content;
							Label lbl_question = new Label { Text = i.Questions, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
							if (!string.IsNullOrWhiteSpace(i.Notes))
							{
								// When the current row has notes, they go below its question.
								Label lbl_notes = new Label { Text = AppResources.lbl_Notes + i.Notes, TextColor = Color.Black, Margin = new Thickness(10, 0, 10, 0) };
								stackLayout_.Children.Add(lbl_question);
										stackLayout_.Children.Add(lbl_notes);
							}
							else
							stackLayout_.Children.Add(lbl_question);
						}
						}


					}
					else
					{
						// Rows with any Type other than "T" go to the instructions section.
						root_Instruct.IsVisible = true;
						// listIDSide maps to root_Instruct.Children in the same way, offset by one
						// for lbl_title_instruct.
						int index = listIDSide.IndexOf(i.SubCatId);
						if (i.SubCategory.Equals("SLEEP"))
							i.SubCategory.CompareTo(i.SubCatId);
						if (index < 0)
						{
							listIDSide.Add(i.SubCatId);
							Frame frame = new Frame()
							{
								OutlineColor = Color.FromHex("#218fcc"),
								Margin = new Thickness(0, 0, 0, 10),
								HasShadow = false,
								BackgroundColor = Color.White
							};
							StackLayout stackLayout = new StackLayout();
							Label lbl_cateName = new Label { Text = i.SubCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2 };
							Label lbl_question = new Label { Text = i.Questions, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
							stackLayout.Children.Add(lbl_cateName);
							stackLayout.Children.Add(lbl_question);

							if (!string.IsNullOrWhiteSpace(i.Notes))
							{
								Label lbl_notes = new Label
								{
											Text = AppResources.lbl_Notes + i.Notes,
											TextColor = Color.Black,
											FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
											Margin = new Thickness(10, 0, 10, 0)
										};
										stackLayout.Children.Add(lbl_notes);
									}
									frame.Content = stackLayout;
							root_Instruct.Children.Add(frame);

						}
						else
						{
							// Appends to the card already opened for this sub-category in the
							// instructions section.
							StackLayout stackLayout_ = (StackLayout)((Frame)root_Instruct.Children[index + 1]).Content;
							Label lbl_question = new Label { Text = i.Questions, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
							if (!string.IsNullOrWhiteSpace(i.Notes))
							{
								Label lbl_notes = new Label { Text = AppResources.lbl_Notes + i.Notes, TextColor = Color.Black, Margin = new Thickness(10, 0, 10, 0) };
								stackLayout_.Children.Add(lbl_question);
										stackLayout_.Children.Add(lbl_notes);
									}
										else
									stackLayout_.Children.Add(lbl_question);
						}


					}
				}
				// The PRN rows collected above form one card at the end of root_Task, as in the
				// online path.
				if (_PRN_Text.Count > 0)
				{
					Frame frame = new Frame()
					{
						OutlineColor = Color.FromHex("#218fcc"),
						Margin = new Thickness(0, 0, 0, 10),
						HasShadow = false,
						BackgroundColor = Color.White
					};
					StackLayout stackLayout = new StackLayout();
					Label lbl_title_prn = new Label { Text = AppResources.lbl_PRN, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2 };
					stackLayout.Children.Add(lbl_title_prn);
					for (int day = 0; day < _PRN_Text.Count; day++)
					{
						Label lbl_day = new Label { Text = _PRN_Text[day], FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) };
						
						stackLayout.Children.Add(lbl_day);
					}
					frame.Content = stackLayout;
					root_Task.Children.Add(frame);
					root_Task.IsVisible = true;
				}
			}
			catch (Exception ex)
			{
                // A failed database read or layout step is only tracked. The sections keep
                // whatever was already added, and the page stays open.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, Object>
						{
							{ "Exception " , ex.StackTrace },
							{ "Exception Message " , ex.Message },
							{ "Exception Class ", "PlanofCare" }
						});
			}
		}
		/// <summary>
		/// Pushes the notification form on top of this page, so going back returns here with the
		/// loaded plan still shown.
		/// </summary>
		private void OnNotificationCLick(object sender, EventArgs e)
		{
			try
			{
				Navigation.PushAsync(new Notification_Form());
			}
			catch (Exception ex)
			{
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Dictionary<string, Object>
						{
							{ "Exception " , ex.StackTrace },
							{ "Exception Message " , ex.Message },
							{ "Exception Class ", "PlanofCare" }
						});
			}
		}  
	}

}
