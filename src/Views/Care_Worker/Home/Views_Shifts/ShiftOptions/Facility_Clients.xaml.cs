/*
 * Lists the clients of one facility shift and handles each client's attendance, absence reason,
 * voice note and signature. The constructor stores the shift id and index, gets the offline
 * database manager and attaches the clock-out tap. Each time the page appears, network access
 * decides whether clients are loaded online or from the offline list. Tapping a client opens
 * either the screening page or the wellness page. The record, pause, stop and play handlers share
 * the recording name and the uploaded audio URL, and Continue submits the signature online or
 * offline.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using SignaturePad.Forms;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Facility_Clients : ContentPage
	{
		/// <summary>
		/// Backing list for the search filter in OnTextChanged and for reordering in Move.
		/// </summary>
		private ObservableCollection<ShiftDetailsModel> clientsListNew = new ObservableCollection<ShiftDetailsModel>();
		DBConnection dbOffline;
		string facShiftId = "";
		/// <summary>
		/// Client chosen by the last signature button tap, which the signature overlay acts on.
		/// </summary>
		ShiftDetailsModel signatureSelectedItem;
		/// <summary>
		/// Stays empty until a pause while online stores the blob URI; once it is set, later pauses
		/// skip the fetch.
		/// </summary>
		string audioFileUrl = "";
		string absent_Reason;
		string strClientSign = "";
		int indexValue;
		ObservableCollection<ClientAbsenceReasonModel> reasonList;
		Grid root = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
		TapGestureRecognizer tap = new TapGestureRecognizer();
		TapGestureRecognizer tap_ClockOut = new TapGestureRecognizer();
		string strAudioFileName = "";
		public Facility_Clients()
		{
			InitializeComponent();
		}
		public Facility_Clients(string facShiftId, int indexValue)
		{
			InitializeComponent();
			this.facShiftId = facShiftId;
			this.indexValue = indexValue;
			shiftDetails_List.Clear();
			reasonList = new ObservableCollection<ClientAbsenceReasonModel>();
			try
			{
				// If this throws, the clock-out handler below is not attached and the error is
				// only tracked.
				dbOffline = DBConnection.DefaultManager;

				tap_ClockOut.Tapped += Tap_ClockOut;

			}
			catch (Exception e)
			{
				// Exceptions go to Segment, keyed by the user's phone, with the stack trace, the
				// message and fixed class and line labels.
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
				{
					{ "Exception ", e.StackTrace },
					{ "Exception Message ", e.Message },
					{ "Exception Class ", "HomeCare_ClientList" },
                    { "Line No", "88" }
                });
			}
		}

		protected override void OnAppearing()
		{
			try
			{
				// With internet access the clients are loaded online; otherwise GetShiftList is
				// used.
				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					OnAppearing_Fac_Client();
				}
				else
				{
					GetShiftList();
				}
			}
			catch (Exception e)
			{
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
				{
					{ "Exception ", e.StackTrace },
					{ "Exception Message ", e.Message },
					{ "Exception Class ", "HomeCare_ClientList" },
                    { "Line No", "114" }
                });
			}
		}

		private void MoveNext_Tapped(object sender, EventArgs e)
		{
			try
			{
				var tappedFrame = (Frame)sender;
				ShiftDetailsModel item = (ShiftDetailsModel)tappedFrame.BindingContext;
				// Only white frames navigate, so a tap on a frame of any other colour does
				// nothing.
				if (tappedFrame.BackgroundColor == Color.White)
				{
					string selected_id = item.appointmentId;
					int index = 0;
					// The index is the client's position in Shift_Summaries.shiftDetails_List,
					// matched by appointmentId, not its position in this page's list. If there is
					// no match, item01[0] throws and the error is tracked.
					var item01 = Shift_Summaries.shiftDetails_List.Where(arg => arg.appointmentId.Equals(selected_id)).ToList();
					index = Shift_Summaries.shiftDetails_List.IndexOf(item01[0]);
					// The "yes" check is case-sensitive, so "Yes" leads to HomeWellness. Offline,
					// an empty or whitespace value also goes to HomeWellness.
					if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
					{
						if (item.isDiseaseScreening.Equals("yes"))
						{
							Navigation.PushAsync(new FacilityClients_Covid19(facShiftId, index));
						}
						else
						{
							Navigation.PushAsync(new HomeWellness(facShiftId, index));
						}
					}
					else
					{
						if (!string.IsNullOrWhiteSpace(item.isDiseaseScreening))
						{
							if (item.isDiseaseScreening.Equals("yes"))
							{
								Navigation.PushAsync(new FacilityClients_Covid19(facShiftId, index));
							}
							else
							{
								Navigation.PushAsync(new HomeWellness(facShiftId, index));
							}
						}
						else
						{
							Navigation.PushAsync(new HomeWellness(facShiftId, index));
						}

					}
				}
			}
			catch (Exception ex)
			{
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
				{
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message },
					{ "Exception Class ", "HomeCare_ClientList" },
                    { "Line No", "149" }
                });
			}
		}

		private void OnNotificationCLick(object sender, EventArgs e)
		{
			try
			{
				Navigation.PushAsync(new Notification_Form());
			}
			catch (Exception ex)
			{
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
				{
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message },
					{ "Exception Class ", "HomeCare_ClientList" },
                    { "Line No", "167" }
                });
			}
		}

		private void BtnAttendance_Clicked(object sender, EventArgs e)
		{
			var button = (Button)sender;
			ShiftDetailsModel Item = (ShiftDetailsModel)button.BindingContext;

			// A pink button opens the absence-reason panel. The save button gets the appointmentId
			// in its ClassId and the client as its binding context. Any other colour records
			// attendance through the offline call, which is passed the button.
			if (button.BackgroundColor == Color.FromHex("#FFE7F4"))
			{
				absentReason.IsVisible = true;
				Btn_Save_Cl_Presence.ClassId = Item.appointmentId;
				Btn_Save_Cl_Presence.BindingContext = Item;
			}
			else
			{
				AttendanceOfflineAPI_Call(Item.appointmentId, button);
			}
		}
		private void BtnAttendance_Option_Clicked(object sender, EventArgs e)
		{
			try
			{
				var button = (Button)sender;
				var _option = (StackLayout)button.Parent;
				var _list = ClientAbsenceListView;
				ClientAbsenceReasonModel item = (ClientAbsenceReasonModel)button.BindingContext;
				var source = (ObservableCollection<ClientAbsenceReasonModel>)ClientAbsenceListView.ItemsSource;
				// Every reason model is reset to white and the tapped one set to pink, so the
				// models hold a single selection. The tapped button's own colours then toggle from
				// its current background.
				foreach (var value in source)
				{
					value.bgColor = Color.White;
				}
				item.bgColor = Color.FromHex("FFE7F4");
				if (button.BackgroundColor == Color.White)
				{
					var option = (StackLayout)button.Parent;
					button.BackgroundColor = Color.FromHex("FFE7F4");
					button.BorderColor = Color.Red;
					button.TextColor = Color.Red;
					// For any reason other than "other", the button text is the reason.
					absent_Reason = button.Text;
					// For "other", the typed text replaces the button text as the reason; text
					// typed after the tap is read again when the reason is saved.
					if (button.Text.ToLower().Equals("other"))
					{
						otherReason.IsVisible = true;
						absent_Reason = button.Text;
						if (!string.IsNullOrWhiteSpace(otherReason.Text))
						{
							absent_Reason = otherReason.Text;
						}
					}
					else
					{
						otherReason.IsVisible = false;
						otherReason.Text = string.Empty;
					}
				}
				else
				{
					button.BackgroundColor = Color.White;
					button.BorderColor = Color.Black;
					button.TextColor = Color.Black;
					absent_Reason = "";
					otherReason.Text = string.Empty;
					otherReason.IsVisible = false;
				}

				// Setting ItemsSource to null and back makes the list redraw with the new bgColor
				// values.
				ClientAbsenceListView.ItemsSource = null;
				ClientAbsenceListView.ItemsSource = source;


			}
			catch (Exception ex)
			{

			}
		}
		/// <summary>
		/// Hides the reason panel and clears the reason, while the "other" text and the option
		/// colours stay as they are.
		/// </summary>
		private void BtnAttendance_Cancel_Clicked(object sender, EventArgs e)
		{
			try
			{
				absentReason.IsVisible = false;
				absent_Reason = "";
			}
			catch (Exception ex)
			{

			}
		}
		/// <summary>
		/// Opens the symptoms page with the shift id and index given to the constructor.
		/// </summary>
		void Tap_ClockOut(object sender, EventArgs e)
		{
			try
			{
				Navigation.PushAsync(new CoronaVirus_Symptoms(facShiftId, indexValue));
			}
			catch (Exception ex)
			{
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
				{
					{ "Exception ", ex.StackTrace },
					{ "Exception Message ", ex.Message },
					{ "Exception Class ", "HomeCare_ClientList" },
                    { "Line No", "1115" }
                });
			}
		}

		private async void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				var serachBar = (SearchBar)sender;
				ClientsListView.BeginRefresh();
				// Both branches apply the same filter. Empty text matches every name, because
				// IndexOf of an empty string returns 0, while whitespace-only text matches only
				// names that contain it.
				if (String.IsNullOrWhiteSpace(e.NewTextValue))
				{
					ClientsListView.ItemsSource = clientsListNew.Where(s => s.careClientName.IndexOf(e.NewTextValue, StringComparison.OrdinalIgnoreCase) >= 0);
				}
				else
				{
					ClientsListView.ItemsSource = clientsListNew.Where(i => i.careClientName.IndexOf
							(e.NewTextValue, StringComparison.OrdinalIgnoreCase) >= 0);
				}

				ClientsListView.EndRefresh();
			}
			catch (Exception ex)
			{

			}
		}
		/// <summary>
		/// Removal happens before insertion, so newIndex refers to the shortened list. For example,
		/// [A,B,C] with oldIndex 0 and newIndex 2 becomes [B,C,A].
		/// </summary>
		public void Move(ShiftDetailsModel selectedItem, int oldIndex, int newIndex)
		{
			var item = clientsListNew[oldIndex];
			clientsListNew.RemoveAt(oldIndex);
			clientsListNew.Insert(newIndex, item);
		}

		/// <summary>
		/// Stops the recording and shows only the play button. The file is looked up at most once,
		/// and only while online and only when no URL is stored yet; offline, the URL stays empty
		/// and a later pause tries again.
		/// </summary>
		async void TapGestureRecognizer_PauseButton(object sender2, EventArgs e)
		{
			try
			{
				DependencyService.Get<IAudioRecorder>().StopRecording("CommunityClientVoice");
				btnPlay.IsVisible = true;
				btnStop.IsVisible = false;
				btnRecord.IsVisible = false;
				timer.IsVisible = false;


				if (string.IsNullOrWhiteSpace(audioFileUrl))
				{
					overlay.IsVisible = true;
					if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
					{
						if (Device.RuntimePlatform == "iOS")
						{
							// iOS records .wav and Android records .3gpp. The returned blob name
							// is appended to Constants.blobImgURI.
							string strblobUri = await DependencyService.Get<IFileStore>().Get_VoiceFileStream(strAudioFileName + ".wav");
							audioFileUrl = Constants.blobImgURI + strblobUri;
						}
						else if (Device.RuntimePlatform == "Android")
						{
							string strblobUri = await DependencyService.Get<IFileStore>().Get_VoiceFileStream(strAudioFileName + ".3gpp");
							audioFileUrl = Constants.blobImgURI + strblobUri;
						}
					}
				}
				// The overlay is hidden on both success and failure, so a failed fetch does not
				// leave the page blocked.
				overlay.IsVisible = false;
			}
			catch (Exception)
			{
				overlay.IsVisible = false;
			}
		}
		async void TapGestureRecognizer_RecordButton(object sender2, EventArgs e)
		{
			// The same recording name is used every time, so each new recording replaces the last
			// one.
			strAudioFileName = "CommunityClientVoice";

			// A short upward nudge of the timer is awaited before recording starts.
			var success = await timer.TranslateTo(0, -3, 10);

			DependencyService.Get<IAudioRecorder>().StartRecording(strAudioFileName);
			timer.IsVisible = true;
			// The timer text is built by adding the tick count as seconds to DateTime's zero value
			// and formatting it as "HH:mm". For example, 120 ticks gives "00:02", not "02:00".
			// Recording stops automatically only when the text reaches "02:00", which takes 7200
			// ticks; the animation is then aborted and the recording finished as by the stop button.
			var count = new DateTime();
			int i = 0;
			// The animation repeats every 3000 ms, and the callback runs about every 16 ms, adding
			// one tick per call.
			boxtop.Animate("animate", new Animation(val => {
				try
				{
					timer.Text = count.AddSeconds(i++).ToString("HH:mm");
					if (timer.Text.Equals("02:00"))
					{
						boxtop.AbortAnimation("animate");
						TapGestureRecognizer_PauseButton(this, EventArgs.Empty);
					}


				}
				catch (Exception)
				{
				}
			}, 0, 1), 16, 3000, null, null, () => true);
			btnRecord.IsVisible = false;
			btnContinue.IsVisible = true;
			// The timer was made visible above, so the stop button normally shows here.
			if (timer.IsVisible)
			{
				btnStop.IsVisible = true;
			}
			else
			{
				btnStop.IsVisible = false;
			}
		}

		/// <summary>
		/// Unlike pause, this neither hides the timer nor fetches the audio URL.
		/// </summary>
		void TapGestureRecognizer_StopButton(object sender2, EventArgs e)
		{
			DependencyService.Get<IAudioRecorder>().StopRecording("CommunityClientVoice");
			btnPlay.IsVisible = true;
			btnStop.IsVisible = false;
		}
		void TapGestureRecognizer_PlayButton(object sender1, EventArgs e)
		{
			try
			{
				// Failures during playback are swallowed, and the buttons keep their current
				// state.
				DependencyService.Get<IAudioRecorder>().PlayRecording();
				btnStop.IsVisible = true;
				btnPlay.IsVisible = false;
			}
			catch (Exception)
			{

			}
		}
		/// <summary>
		/// Online, the signature goes through addClientSignature; offline, it goes through
		/// Submit_Signature.
		/// </summary>
		void BtnContinue_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					addClientSignature();
				}
				else
				{
					Submit_Signature();
				}
			}
			catch (Exception)
			{
			}
		}

		void BtnSignature_Clicked(object sender, EventArgs es)
		{
			try
			{
				var button = (Button)sender;
				// The "as" cast gives null when the button's context is not a ShiftDetailsModel,
				// and the overlay still opens.
				signatureSelectedItem = button.BindingContext as ShiftDetailsModel;
				signOverlay.IsVisible = true;
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Closes both overlays; signatureSelectedItem keeps the last chosen client.
		/// </summary>
		void BtnCancelSign_Clicked(object sender, EventArgs es)
		{
			signOverlay.IsVisible = false;
			overlay.IsVisible = false;
		}
	}
}
