/*
 * A feedback form page that sends an issue and a suggestion, with any attachment entries, to the
 * feedback endpoint and then returns to Home_Page. When the page is built, it requests the user's
 * agency list by email and shows each agency as a tappable frame. Tapping a frame sets the shared
 * uuid field, which CallSendFeedback sends as clientUUID instead of Settings.EmployeUUID.
 * url_array is kept index-aligned with the image_grid children, so removing a thumbnail also
 * removes its entry. Network failures are reported to Segment analytics and hide the loading
 * indicators.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.InputKit.Shared.Controls;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Properties = Segment.Model.Properties;
using Logger = Xamarin.Forms.Internals.Log;
namespace Garsania.Views.Care_Worker.Home.Views_Home.Feedbacks
{
	public partial class Feedback : ContentPage
	{		
		/// <summary>
		/// Attachment entries sent as "attachment"; entry i belongs to image_grid child i, which
		/// Button_Remove_Clicked relies on when it removes both at the same index.
		/// </summary>
		JArray url_array = new JArray();
		/// <summary>
		/// Empty until an agency frame is tapped; while empty, the feedback is sent under
		/// Settings.EmployeUUID.
		/// </summary>
		string uuid = "";
		/// <summary>
		/// Company name to caregiverId pairs filled by getAgencyList, searched by frame_Tapped
		/// using the frame's ClassId.
		/// </summary>
		List<AgencyContactList> listContacts = new List<AgencyContactList>();
		/// <summary>
		/// Instead of popping back, this replaces the app's root with a fresh Home_Page navigation
		/// stack; returning true marks the back press as handled.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			Application x = Application.Current;
			x.MainPage = new NavigationPage(new Home_Page())
			{
				BarBackgroundColor = Color.FromHex("#393f4d"),
				BarTextColor = Color.White,
			};
			return true;
		}
		public Feedback()
        {
			try
			{
				InitializeComponent();
				// ToolbarItems[0] is the notifications item from the XAML; the badge is set on it,
				// and the count check only guards against an empty toolbar.
				if (ToolbarItems.Count > 0)
				{
					DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
				}
				// The returned task is not awaited, so the constructor finishes and the page can
				// appear while the agency request is still running.
				getAgencyList();

			}
			catch (Exception e)
			{
				Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
				{
					{ "Exception ", e.StackTrace },
					{ "Exception Message ", e.Message },
					{ "Exception Class ", "Feedback" }
				});
			}
		}
		/// <summary>
		/// Re-applies the badge each time the page appears, so the count reflects
		/// Settings.badgeCount at that moment rather than when the page was built.
		/// </summary>
		protected override void OnAppearing()
		{
			try
			{
				if (ToolbarItems.Count > 0)
				{
					DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
				}
			}
			catch (Exception e)
			{
				Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
				{
					{ "Exception ", e.StackTrace },
					{ "Exception Message ", e.Message },
					{ "Exception Class ", "Feedback" }
				});
			}
		}
		/// <summary>
		/// Same root replacement as the back button, giving both exits the same Home_Page stack.
		/// </summary>
		void OnClick(object sender, EventArgs e)
		{
			try
			{
				Application x = Application.Current;
				x.MainPage = new NavigationPage(new Home_Page())
				{
					BarBackgroundColor = Color.FromHex("#393f4d"),
					BarTextColor = Color.White,
				};
			}
			catch (Exception ex)
			{
				Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
				{
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message },
					{ "Exception Class ", "Feedback" }
				});
			}
		}

		void ClickNotifications(object sender, EventArgs e)
		{
            try
            {
				Navigation.PushAsync(new Notification_Form());

            }
            catch (Exception ex)
            {
				Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
				{
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message },
					{ "Exception Class ", "Feedback" }
				});
			}
        }
		/// <summary>
		/// Shows the issue caption only while the field holds text.
		/// </summary>
		void Handle_Issue_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (issues.Text.Length > 0)
			{
				lbl_issues.IsVisible = true;
			}
            else
            {
				lbl_issues.IsVisible = false;
			}
		}
		void Handle_Feature_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (features.Text.Length > 0)
			{
				lbl_feature.IsVisible = true;
			}
			else
			{
				lbl_feature.IsVisible = false;
			}
		}
		/// <summary>
		/// The sender's parent StackLayout is one thumbnail cell, and its index in image_grid is
		/// also its index in url_array.
		/// </summary>
		void Button_Remove_Clicked(object sender, EventArgs e) {
			StackLayout stackVertical = (StackLayout)((Button)sender).Parent;
			int rowIndex = image_grid.Children.IndexOf(stackVertical);
			image_grid.Children.Remove(stackVertical);
			url_array.RemoveAt(rowIndex);
			var views = image_grid.Children;
			// Rows are rebuilt from scratch, one row for every three remaining views. Within a row
			// the columns are filled in the order 0, 2, 1. For example, with four views left: view
			// 0 goes to row 0, column 0; view 1 to row 0, column 2; view 2 to row 0, column 1; and
			// view 3 to row 1, column 0.
			image_grid.RowDefinitions.Clear();
			for (int i = 0; i < views.Count; i++)
			{
				if (i % 3 == 0)
				{
					image_grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
					image_grid.Children.Add(views[i], 0, i / 3);
				}
				else if (i % 3 == 1)
				{
					image_grid.Children.Add(views[i], 2, i / 3);
				}
				else if (i % 3 == 2)
				{
					image_grid.Children.Add(views[i], 1, i / 3);
				}
			}
		}
		void Handle_Clicked(object sender, EventArgs e)
		{
			Navigation.PushAsync(new PastFeedback());
		}
		/// <summary>
		/// At least one of the two text fields must be non-blank, and whitespace-only counts as
		/// blank; otherwise only the validation alert is shown.
		/// </summary>
		async void btnSendFeedback(object sender, EventArgs e)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(issues.Text) &&
					string.IsNullOrWhiteSpace(features.Text))
				{
					await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_feedback_validation, Garsania.Resources.AppResources.alert_ok);
				}
				else
				{
					await CallSendFeedback();
				}
			}
			catch (Exception)
			{
			}

		}

		public async System.Threading.Tasks.Task CallSendFeedback()
		{
			// The indicators are hidden after the try/catch, so they clear on success and on
			// failure alike.
			indicatorLayout.IsVisible = true;
			actIndicator2.IsVisible = true;

			try
			{
				using (var client = new HttpClient())
				{
					string jsonMediaType = "application/json";
					JObject m = new JObject();
					m.Add("jwtToken", Settings.SessionId);
					if (!string.IsNullOrWhiteSpace(uuid))
					{
					    m.Add("clientUUID", uuid);
					}
					else
                    {
					    m.Add("clientUUID",  Settings.EmployeUUID);
					}
					m.Add("likes", "");
					m.Add("feedbackBy", "byApp");
					m.Add("clientName", Settings.MobilePhone);
					m.Add("issue", issues.Text);
					m.Add("suggest", features.Text);
					m.Add("attachment", url_array);
					// The copy without the jwtToken is the one passed to analytics; the request
					// itself still sends m with the token.
					JObject logged = new JObject(m);
					logged.Remove("jwtToken");
					string json = JsonConvert.SerializeObject(logged);

					// EnsureSuccessStatusCode throws on any non-2xx status, which sends control to
					// the catch and its error alert.
					var response = await client.PostAsync(Constants.baseUrl + Constants.addFeedback, new StringContent(m.ToString(), Encoding.UTF8, jsonMediaType));
					//capture  rsponse
					response.EnsureSuccessStatusCode();
					var responseString = await response.Content.ReadAsStringAsync();
					var result = JsonConvert.DeserializeObject<JsonResponseFeedbackData>(responseString);
					
					Segment_Analytics.Segment_Webservice(Constants.getCgReceivedRequests, Constants.addFeedback ?? "", responseString, json);

					// Response code "102" is treated as success: the user is shown a confirmation
					// and the app root is reset to Home_Page. Any other code leaves the form
					// filled in so it can be sent again.
					if (result.ResponseCode.Equals("102"))
					{
						await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_feedback_success, Garsania.Resources.AppResources.alert_ok);
						var x = App.Current;
						x.MainPage = new NavigationPage(new Home_Page())
						{
							BarBackgroundColor = Color.FromHex("#393f4d"),
							BarTextColor = Color.White,
						};
					}
					else
					{
						await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_feedback_error, Garsania.Resources.AppResources.alert_ok);
					}
				}
			}
			catch (Exception e)
			{
				Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
				{
					{ "Exception ", e.StackTrace },
				    { "Exception Message ", e.Message },
				    { "Exception Class ", "Feedback" }
				});
				await DisplayAlert(Garsania.Resources.AppResources.alert_error, Garsania.Resources.AppResources.alert_feedback_error, Garsania.Resources.AppResources.alert_ok);
			}
			indicatorLayout.IsVisible = false;
			actIndicator2.IsVisible = false;
		}

		/// <summary>
		/// Runs from the constructor. On response code "102" it reveals the contact area and adds
		/// one bordered frame per agency, each storing the company name in ClassId so frame_Tapped
		/// can look up the caregiverId.
		/// </summary>
		public async System.Threading.Tasks.Task getAgencyList()
		{
			indicatorLayout.IsVisible = true;
			actIndicator2.IsVisible = true;

			try
			{
				using (var client = new HttpClient())
				{
					string jsonMediaType = "application/json";
					var m = new JObject();
					// Unlike the feedback call, this request sends an empty token and identifies
					// the user only by Settings.Email.
					m.Add("jwtToken", "");
					m.Add("email", Settings.Email);
					string json = JsonConvert.SerializeObject(m);
					var response = await client.PostAsync(Constants.baseUrl + Constants.getCallAgencyList, new StringContent(m.ToString(), Encoding.UTF8, jsonMediaType));
					response.EnsureSuccessStatusCode();
					var responseString = await response.Content.ReadAsStringAsync();

					Segment_Analytics.Segment_Webservice(Constants.getCgReceivedRequests, Constants.addFeedback ?? "", responseString, json);

					var r = JsonConvert.DeserializeObject<JsonResponseAgencyData>(responseString);

					if (r.ResponseCode == "102")
					{
						stackContacts.IsVisible = true;
						contact_View.IsVisible = true;
						// Each agency is added both to listContacts and to the visible stack, so a
						// tap on any frame can be matched back to its entry.
						foreach (Agencylist item in r.list)
						{
							AgencyContactList s = new AgencyContactList();
							s.companyName = item.companyName;
							s.caregiverId = item.caregiverId;
							listContacts.Add(s);
							// Code to display Contacts
							var c = new Frame()
							{
								BorderColor = Color.FromHex("#393f4d"),
								Padding = 10,
								HasShadow = false,
								Margin = 10,
								ClassId = item.companyName
							};
							var stack2 = new StackLayout()
							{
								Orientation = StackOrientation.Vertical,
							};

							var doc_name = new Label()
							{
								Text = item.companyName,
								VerticalOptions = LayoutOptions.Center,
								VerticalTextAlignment = TextAlignment.Center,
								TextColor = Color.Black,
								FontAttributes = FontAttributes.Bold,
								FontSize = 20,
								Margin = new Thickness(6, 1, 0, 0)
							};
							stack2.Children.Add(doc_name);
							c.Content = stack2;
							stackContacts.Children.Add(c);

							var tapGestureRecognizer3 = new TapGestureRecognizer();
							tapGestureRecognizer3.Tapped += frame_Tapped;
							c.GestureRecognizers.Add(tapGestureRecognizer3);						

						}

					}
				}
				// The indicators are hidden at the end of the try and again in the catch, so they
				// clear on either path.
				indicatorLayout.IsVisible = false;
				actIndicator2.IsVisible = false;
			}
			catch(Exception e)
			{
				Analytics.Client.Track(Settings.MobilePhone, "Exception in Call Agency List WS", new Properties()
				{
				    { "User Email", Settings.Email},
				    { "Exception", e.StackTrace },
				    { "Exception Message", e.Message }
				});
				indicatorLayout.IsVisible = false; 
				actIndicator2.IsVisible = false;
			}
		}

		/// <summary>
		/// Tapping an agency hides the whole contact list and stores that agency's caregiverId in
		/// uuid for the next send.
		/// </summary>
		void frame_Tapped(object sender, EventArgs e)
		{
			try
			{
				actIndicator2.IsVisible = false;
				indicatorLayout.IsVisible = false;
				stackContacts.IsVisible = false;
				contact_View.IsVisible = false;
				String someString = ((Frame)sender).ClassId;				
				// The loop does not stop at the first match, so if two agencies share a company
				// name, the later one's caregiverId wins. If none match, uuid keeps its previous
				// value.
				foreach (AgencyContactList item in listContacts)
				{
					if (item.companyName.Equals(someString))
					{
						uuid = item.caregiverId;
					}
				}
			}
			catch (Exception ex)
			{
				Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
				{
				    { "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message },
					{ "Exception Class ", "CallAgency" }
				});
			}
		}
    }
}
