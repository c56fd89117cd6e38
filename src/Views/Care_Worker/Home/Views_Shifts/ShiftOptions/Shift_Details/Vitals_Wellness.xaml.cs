/*
 * Shows one shift's client header and lets the care worker enter vital signs through a shared
 * overlay. Both numbered constructors take the shift from Shift_Summaries.shiftDetails_List and
 * choose the get and add endpoints. They build a one-item "Client Refused" checkbox, call
 * GetDoneData, and set a toolbar badge. Each OnClickRecordN handler clears the overlay's two
 * entries, sets the title and placeholder for one vital, and shows the overlay. Only the
 * blood-pressure handler shows the second entry. The page keeps indexValue so that OnCancel can
 * reopen HomeWellness for the same shift.
 */
namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details {
	using global::System;
	using global::System.Net;
	using global::System.Net.Http;
	using global::System.Text;
	using global::System.IO;
	using global::System.Collections.Generic;
	using global::System.Threading.Tasks;
	using global::Garsania.Interfaces;
	using global::Garsania.LocalDB;
	using global::Garsania.Models.OtherModels;
	using global::Garsania.Models.RequestJSON;
	using global::Garsania.Resources;
	using global::Garsania.Views.Care_Worker.Home;
	using global::Newtonsoft.Json;
	using global::Xamarin.Essentials;
	using global::Xamarin.Forms;
	using global::Xamarin.Forms.Xaml;
	using global::Garsania.Data;

	[global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views/Care_Worker/Home/Views_Shifts/ShiftOptions/Shift_Details/Vitals_Wellness.xaml")]
	public partial class Vitals_Wellness : global::Xamarin.Forms.ContentPage {
		
		AddElements addElements = new AddElements();
		/// <summary>
		/// The one tap recognizer is handed to createCheckboxGroup, and each numbered constructor
		/// attaches CheckBoxclicked_Tapped to it once per page instance.
		/// </summary>
		TapGestureRecognizer checkBoxclicked = new TapGestureRecognizer();
		string strRefused = "";
		/// <summary>
		/// appointmentId and cgUUID are set only by the numbered constructors, so the parameterless
		/// constructor leaves both as empty strings.
		/// </summary>
		string appointmentId = "";
		string cgUUID = "";
		/// <summary>
		/// The defaults are the shift endpoints, and the constructors may switch both fields
		/// together to the client-independent pair.
		/// </summary>
		string addVitalsWS = Constants.addShiftVitals;
		string getVitalsWS = Constants.getShiftVitals;
		/// <summary>
		/// This is the position in Shift_Summaries.shiftDetails_List, and it is later passed to
		/// HomeWellness.
		/// </summary>
		int indexValue;
		/// <summary>
		/// Holds the image of the single checkbox row, taken from the first child of the group's
		/// first child.
		/// </summary>
		global::Xamarin.Forms.Image checkUncheck = new Image();
		string fromTask = "";
		string taskId = "";
		List<GetActivityTaskList> selectedTaskList = new List<GetActivityTaskList>();
		/// <summary>
		/// Assigned DBConnection.DefaultManager in both numbered constructors, and stays null in
		/// the parameterless one.
		/// </summary>
		DBConnection dbOffline;

		/// <summary>
		/// Reply of the vitals services: the save reply reads only the code and message, the get
		/// reply reads the first dataList entry.
		/// </summary>
		public class JsonResponse {
			public string ResponseCode { get; set; }
			public string ResponseMessage { get; set; }
			public VitalsData[] dataList { get; set; }
		}

		/// <summary>
		/// Every vital arrives as a string, and blood pressure comes as two fields that match the
		/// overlay's two entries.
		/// </summary>
		public class VitalsData {
			public string weight { get; set; }
			public string highBloodPressure { get; set; }
			public string lowBloodPressure { get; set; }
			public string bloodGlucose { get; set; }
			public string respirations { get; set; }
			public string pulse { get; set; }
			public string temperature { get; set; }
			public string o2sats { get; set; }
		}

		/// <summary>
		/// Only loads the XAML: it picks no endpoints, builds no header or checkbox and does not
		/// call GetDoneData.
		/// </summary>
		public Vitals_Wellness() {
			this.InitializeComponent();
		}
		/// <summary>
		/// Reads the shift at indexValue, so an index outside shiftDetails_List throws here, before
		/// the try block.
		/// </summary>
		public Vitals_Wellness(int indexValue) {
			this.InitializeComponent();
			this.indexValue = indexValue;
			appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
			cgUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
			// A non-blank type other than "agency" switches to the client-independent endpoints.
			// "agency" keeps the shift defaults, and a blank type sets them again explicitly.
			if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].appointmentType)) {
				if (Shift_Summaries.shiftDetails_List[indexValue].appointmentType != "agency") {
					getVitalsWS = Constants.getClientIndependentVitals;
					addVitalsWS = Constants.addClientIndependentVitals;
				}

			}
			else {
				getVitalsWS = Constants.getShiftVitals;
				addVitalsWS = Constants.addShiftVitals;
			}
			// Any failure below is tracked to Segment and swallowed, leaving the page partly
			// built; later steps such as GetDoneData are then skipped.
			try {
				dbOffline = DBConnection.DefaultManager;
				NavigationPage.SetBackButtonTitle(this, "Back");
				checkBoxclicked.Tapped += CheckBoxclicked_Tapped;
				List<string> list = new List<string>();
				list.Clear();
				list.Add("Client Refused");
				StackLayout checkBox = addElements.createCheckboxGroup(list, checkBoxclicked, "refused");
				// These casts depend on createCheckboxGroup returning a row StackLayout whose
				// first child is an Image.
				var checkStack = (StackLayout)checkBox.Children[0];

				checkUncheck = (Image)checkStack.Children[0];
				stackRefused.Children.Add(checkBox);

				// A 2:1 star split gives column 0 (the photo) two thirds of the width; on a
				// 300-unit grid that is 200 for the photo and 100 for the text.
				this.clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
				this.clientDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				this.clientDetails.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

				// Facility shifts hide the clock-out section.
				if (Options_Screen.isFacilityShift) {
					this.stackClockOut.IsVisible = false;
				}
				// DateTime.Parse throws on an unparsable time, which jumps to the outer catch.
				// "hh:mm tt" gives a 12-hour form, for example "From 09:00 AM To 05:30 PM".
				Label time = addElements.addLabelsShifts("From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt"));
				time.TextColor = Color.Black;
				time.FontSize = 15;

				Label label2 = addElements.addLabelsShifts(Shift_Summaries.shiftDetails_List[indexValue].careClientName);
				label2.FontAttributes = FontAttributes.Bold;
				label2.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
				// The named Large size is overwritten, so the label ends up at a fixed size of 20.
				label2.FontSize = 20;

				string imgsrc = "";
				if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl)) {
					imgsrc = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
				} else {
					imgsrc = "sample_User.png";
				}
				// "sample_User.png" is not an absolute URI, so new Uri throws for it and the catch
				// falls back to the bundled file name; an invalid imgUrl takes the same route.
				ImageSource imgsrc1 = "sample_User.png";
				try {
					imgsrc1 = ImageSource.FromUri(new Uri(imgsrc));

				} catch (Exception ex1) {

					imgsrc1 = "sample_User.png";
				}

				// A corner radius of 45 is half of the 90×90 size, so with clipping the photo
				// shows as a circle.
				Frame frame2 = new Frame { CornerRadius = 45 ,HeightRequest = 90, WidthRequest = 90, HorizontalOptions = LayoutOptions.Center, Padding = 0, IsClippedToBounds = true};
				var img = new Image { Source = imgsrc1, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
				frame2.Content = img;
				StackLayout varStackNow = new StackLayout();
				varStackNow.HorizontalOptions = LayoutOptions.CenterAndExpand;
				varStackNow.Children.Add(label2);
				varStackNow.Children.Add(time);
				StackLayout varNow = new StackLayout() { Orientation = StackOrientation.Horizontal};
				varStackNow.Children.Add(varNow);
				// Grid.Children.Add(view, left, top) puts the text in column 1 and the photo in
				// column 0 of row 0.
				this.clientDetails.Children.Add(varStackNow, 1, 0);
				this.clientDetails.Children.Add(frame2, 0, 0);

				this.clientDetails.IsVisible = true;
				this.bg_Image.IsVisible = false;
				// Runs only after the checkbox and header exist, and only if nothing above has
				// thrown.
				GetDoneData();
				if (this.ToolbarItems.Count > 0) {
					// The badge goes on the second toolbar item and shows Settings.badgeCount in
					// red with white text.
					DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], Settings.badgeCount.ToString() + "" ?? "", Color.Red, Color.White);
				}

			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
			}
		}
		/// <summary>
		/// The double is formatted with default ToString, so 1234.0 becomes "1234". That string is
		/// matched by exact equality against each listed shift's appointmentId.
		/// </summary>
		public Vitals_Wellness(string caregiverUUID, double appointmentId) {
			this.InitializeComponent();
			this.appointmentId = appointmentId + "" ?? "";
			indexValue = Math.Max(0, Shift_Summaries.shiftDetails_List.FindIndex(x => x.appointmentId == this.appointmentId));
			cgUUID = caregiverUUID ?? "";
			// This path always uses the client-independent endpoints, whatever the shift's type.
			getVitalsWS = Constants.getClientIndependentVitals;
			addVitalsWS = Constants.addClientIndependentVitals;
			try {
				dbOffline = DBConnection.DefaultManager;
				NavigationPage.SetBackButtonTitle(this, "Back");
				checkBoxclicked.Tapped += CheckBoxclicked_Tapped;
				List<string> list = new List<string>();
				list.Clear();
				list.Add("Client Refused");
				StackLayout checkBox = addElements.createCheckboxGroup(list, checkBoxclicked, "refused");
				var checkStack = (StackLayout)checkBox.Children[0];

				checkUncheck = (Image)checkStack.Children[0];
				stackRefused.Children.Add(checkBox);

				// Hides the top area, and unlike the index constructor it builds no client header.
				top_layout.IsVisible = false;
				GetDoneData();
				if (this.ToolbarItems.Count > 0) {
					DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], Settings.badgeCount.ToString() + "" ?? "", Color.Red, Color.White);
				}

			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
			}
		}

		private void OnClick(object sender, EventArgs e) {
			try {
				// Replaces MainPage with a new navigation root at Home_Page, so the existing back
				// stack is discarded.
				Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
			}
		}

		/// <summary>
		/// Sets the overlay up for weight in pounds with one entry. Handlers 1 to 5 rethrow after
		/// tracking, so their exceptions still leave the event handler.
		/// </summary>
		private void OnClickRecord1(object sender, System.EventArgs args) {
			try {

				EnteredRecord.Text = "";
				overlay.IsVisible = true;
				addTitle.Text = AppResources.lbl_AddWeight;
				EnteredRecord2.Text = "";
				EnteredRecord.Placeholder = "lb";
				EnteredRecord2.IsVisible = false;
			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
				throw ex;
			}
		}

		private void OnCancel(object sender, System.EventArgs e) {
			try {
				// Pushes a new HomeWellness instead of popping; the caregiverUUID constructor finds
				// indexValue by the appointment id, or leaves 0 when the shift is not listed.
				Navigation.PushAsync(new HomeWellness(indexValue));
			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
			}
		}
		/// <summary>
		/// Pushes the notification form onto the current navigation stack.
		/// </summary>
		private void OnNotificationCLick(object sender, EventArgs e) {
			try {
				Navigation.PushAsync(new Notification_Form());
			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
			}
		}

		/// <summary>
		/// Blood pressure is the only case that uses both entries: systolic in the first and
		/// diastolic in the second.
		/// </summary>
		private void OnClickRecord2(object sender, System.EventArgs args) {
			try {
				EnteredRecord2.Text = "";
				EnteredRecord.Text = "";
				addTitle.Text = AppResources.lbl_AddBP;
				overlay.IsVisible = true;
				EnteredRecord.Placeholder = "sys";
				EnteredRecord2.Placeholder = "dia";
				EnteredRecord2.IsVisible = true;
			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
				throw ex;
			}

		}

		/// <summary>
		/// Sets the overlay up for glucose in mg/dl with one entry.
		/// </summary>
		private void OnClickRecord3(object sender, System.EventArgs args) {
			try {
				EnteredRecord2.Text = "";
				EnteredRecord.Text = "";
				addTitle.Text = AppResources.lbl_AddGlucose;
				overlay.IsVisible = true;
				EnteredRecord2.IsVisible = false;
				EnteredRecord.Placeholder = "mg/dl";
			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
				throw ex;
			}
		}

		/// <summary>
		/// Sets the overlay up for respiration rate with one entry.
		/// </summary>
		private void OnClickRecord4(object sender, System.EventArgs args) {
			try {
				addTitle.Text = AppResources.lbl_AddRespiration;
				overlay.IsVisible = true;
				EnteredRecord2.Text = "";
				EnteredRecord.Text = "";
				EnteredRecord2.IsVisible = false;
				EnteredRecord.Placeholder = "RR";
			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
				throw ex;
			}
		}

		/// <summary>
		/// Sets the overlay up for pulse in beats per minute with one entry.
		/// </summary>
		private void OnClickRecord5(object sender, System.EventArgs args) {
			try {
				addTitle.Text = AppResources.lbl_AddPulse;
				overlay.IsVisible = true;
				EnteredRecord2.Text = "";
				EnteredRecord.Text = "";
				EnteredRecord2.IsVisible = false;
				EnteredRecord.Placeholder = "bpm";
			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
				throw ex;
			}
		}

		/// <summary>
		/// Sets the overlay up for temperature in Fahrenheit; unlike handlers 1 to 5, this one
		/// swallows its exception after tracking.
		/// </summary>
		private void OnClickRecord6(object sender, System.EventArgs args) {
			try {
				addTitle.Text = AppResources.lbl_AddTemperature;
				overlay.IsVisible = true;
				EnteredRecord2.Text = "";
				EnteredRecord.Text = "";
				EnteredRecord2.IsVisible = false;
				EnteredRecord.Placeholder = "F";
			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
			}
		}

		/// <summary>
		/// Sets the overlay up for oxygen saturation as a percentage; exceptions are tracked and
		/// swallowed, as in handler 6.
		/// </summary>
		private void OnClickRecord7(object sender, System.EventArgs args) {
			try {
				addTitle.Text = AppResources.lbl_AddO2Sats;
				overlay.IsVisible = true;
				EnteredRecord2.Text = "";
				EnteredRecord.Text = "";
				EnteredRecord2.IsVisible = false;
				EnteredRecord.Placeholder = "%";
			}
			catch (Exception ex) {
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Vitals_Wellness" } });
			}
		}
	}
}
