/*
 * Records a voice note for one client appointment through the platform IAudioRecorder service,
 * shows a running time label, and lets the user play the take back. The pause handler stops
 * recording and saves the take, and the time callback also calls it. Online, it uploads the file
 * and stores a blob URL. Offline, it saves the file and a Signature_Table row locally.
 * Settings.VoiceRecordURL is shared state: recording clears it, the pause handler fills it, and
 * Continue accepts the take only when it is non-empty.
 */
using System;
using System.Linq;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class Client_VoiceRecord : ContentPage
    {
        /// <summary>
        /// Position of the current appointment in Shift_Summaries.shiftDetails_List; every
        /// appointment lookup on this page indexes that list with it.
        /// </summary>
        int indexValue;
        string facShiftId = "";
        /// <summary>
        /// Base file name without extension, empty until a recording starts; the pause handler
        /// appends ".wav" on iOS or ".3gpp" on Android.
        /// </summary>
        string strAudioFileName = "";
        /// <summary>
        /// Local database, used only when the pause handler runs without internet access.
        /// </summary>
        DBConnection dbOffline;

        /// <summary>
        /// Stops the recorder when the page is left, so a running take does not keep recording; any
        /// exception is swallowed.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                DependencyService.Get<IAudioRecorder>().StopRecording("CgVoice");
            }
            catch (Exception ex)
            {

            }
        }

        public Client_VoiceRecord(int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;

            dbOffline = DBConnection.DefaultManager;
        }



        public Client_VoiceRecord(string facShiftId, int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;
            this.facShiftId = facShiftId;

            dbOffline = DBConnection.DefaultManager;
        }

        /// <summary>
        /// Stops the take and swaps the buttons to playback, but saves only while VoiceRecordURL is
        /// empty. The record handler clears it at the start of each take, so a later call for the
        /// same take only stops and updates the buttons.
        /// </summary>
        private async void TapGestureRecognizer_PauseButton(object sender, EventArgs e)
        {
            try
            {
                DependencyService.Get<IAudioRecorder>().StopRecording("CgVoice");

                btnPlay.IsVisible = true;
                btnStop.IsVisible = false;
                btnRecord.IsVisible = false;
                timer.IsVisible = false;

                if (string.IsNullOrWhiteSpace(Settings.VoiceRecordURL))
                {
                    indicatorLayout.IsVisible = true;

                    // The online path hands the file to IFileStore and builds the URL by prefixing
                    // the returned name with Constants.blobImgURI.
                    if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            // Only iOS and Android have an upload branch; on any other platform
                            // VoiceRecordURL stays empty, but the analytics event below is still
                            // sent.
                            var filename = await DependencyService.Get<IFileStore>().Get_VoiceFileStream(strAudioFileName + ".wav");
                            Settings.VoiceRecordURL = Constants.blobImgURI + filename;
                            // Cl_Voice_Id ties the saved voice to the appointment at this index in
                            // the shared shift list.
                            Settings.Cl_Voice_Id = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;

                        }
                        else if (Device.RuntimePlatform == Device.Android)
                        {
                            var filename = await DependencyService.Get<IFileStore>().Get_VoiceFileStream(strAudioFileName + ".3gpp");
                            Settings.VoiceRecordURL = Constants.blobImgURI + filename;
                            Settings.Cl_Voice_Id = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;

                        }

                        //Segment
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Voice Url", new Properties()
                        {
                            {"User Email",Settings.Email},
                            {"IsFacilityShift",Options_Screen.isFacilityShift.ToString() ?? ""},
                            {"Appointment Id",Shift_Summaries.shiftDetails_List[indexValue].appointmentId},
                            {"Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation},
                            {"Voice Url", Settings.VoiceRecordURL}
                        });
                    }
                    else
                    {
                        // The offline path builds a row keyed by the appointment so the voice file
                        // can be linked to it later.
                        var clientSign = new Signature_Table()
                        {
                            AppointmentID = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        };

                        string path = "";

                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            path = strAudioFileName;
                        }
                        else
                        {
                            path = strAudioFileName;
                        }

                        // Existing signature rows for the appointment are copied into the new row
                        // so they are carried along. With several rows, the last row's values win.
                        var sigData = await dbOffline.GetSignatureData(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        if (sigData.Count > 0)
                        {
                            foreach (var item in sigData.ToList())
                            {
                                clientSign.ClientSignature = item.ClientSignature;
                                clientSign.CaregiverSignature = item.CaregiverSignature;
                            }
                        }

                        // Offline, the setting holds the bare file name rather than a URL; it is
                        // still non-empty, so Continue accepts the take.
                        Settings.VoiceRecordURL = path;
                        clientSign.VoiceUrl = path;
                        await DependencyService.Get<IFileStore>().Save_VoiceFileStream(path, clientSign.AppointmentID);

                        await dbOffline.AddSignature(clientSign);
                    }
                }

                indicatorLayout.IsVisible = false;
            }
            catch (Exception ex)
            {
                // The spinner is hidden here as well, because an exception skips the hide at the
                // end of the try block.
                indicatorLayout.IsVisible = false;

                //Segment
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                        {
                            {"User Email",Settings.Email},
                            {"IsFacilityShift",Options_Screen.isFacilityShift.ToString() ?? ""},
                            {"Appointment Id",Shift_Summaries.shiftDetails_List[indexValue].appointmentId},
                            {"Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation},
                            {"Voice Url", Settings.VoiceRecordURL},
                            {"Exception", ex.StackTrace},
                            {"Exception Message", ex.Message},
                            {"Exception Class", "Client_VoiceRecord/TapGestureRecognizer_PauseButton"}
                        });
            }
        }

        /// <summary>
        /// Starts a new take, then drives the time label and the automatic stop from an animation
        /// callback.
        /// </summary>
        private async void TapGestureRecognizer_RecordButton(object sender, EventArgs e)
        {
            int count = 0;

            strAudioFileName = "CgVoice";
            // Clearing the URL marks the new take as unsaved, which is what lets the pause handler
            // save it.
            Settings.VoiceRecordURL = "";
            await timer.TranslateTo(0, -3, 10);
            DependencyService.Get<IAudioRecorder>().StartRecording(strAudioFileName);
            timer.IsVisible = true;

            // A default DateTime is midnight, so adding count seconds and formatting as HH:mm
            // shows hours and minutes. For example, count 150 gives 00:02:30, shown as "00:02".
            var dateTime = new DateTime();

            //2 min
            boxtop.Animate("animate", (val) =>
            {
                try
                {
                    // count rises by one on each animation tick (rate 16 ms), not once per second.
                    timer.Text = dateTime.AddSeconds(count++).ToString("HH:mm");

                    // Only the exact text "02:00" stops the recording; the animation has a repeat
                    // callback that always returns true, so it is aborted there and the recording
                    // is finished as by the stop button.
                    if (timer.Text.Equals("02:00"))
                    {
                        boxtop.AbortAnimation("animate");
                        TapGestureRecognizer_PauseButton(this, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                }
            }, 0, 1, 16, 3000, Easing.Linear, null, () => true);

            // Continue is offered as soon as recording starts, but it refuses until VoiceRecordURL
            // has been set.
            btnRecord.IsVisible = false;
            btnContinue.IsVisible = true;

            // Stop is shown only while the time label is visible; the pause handler hides that
            // label.
            if (timer.IsVisible)
                btnStop.IsVisible = true;
            else
                btnStop.IsVisible = false;
        }

        /// <summary>
        /// Only stops the recorder and swaps the buttons; it does not save or set VoiceRecordURL,
        /// so Continue still asks for a recording unless the pause handler has run.
        /// </summary>
        private void TapGestureRecognizer_StopButton(object sender, EventArgs e)
        {
            DependencyService.Get<IAudioRecorder>().StopRecording("CgVoice");
            btnPlay.IsVisible = true;
            btnStop.IsVisible = false;
        }

        /// <summary>
        /// Plays the last take through the recorder service and offers Stop to end playback.
        /// </summary>
        private void TapGestureRecognizer_PlayButton(object sender, EventArgs e)
        {
            try
            {
                DependencyService.Get<IAudioRecorder>().PlayRecording();
                btnStop.IsVisible = true;
                btnPlay.IsVisible = false;
            }
            catch (Exception ex)
            {
            }
        }

        private void TapGestureRecognizer_DeleteButton(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Accepts the take only when the pause handler has set VoiceRecordURL, and links it to
        /// this appointment through Cl_Voice_Id.
        /// </summary>
        private void BtnContinue_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(Settings.VoiceRecordURL))
                {
                    Settings.Cl_Voice_Id = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                    // The alert is not awaited, so the stop, reset and page pop run without
                    // waiting for the user to dismiss it.
                    DisplayAlert("Alert", "Voice recorded successfully.", "Ok");
                    DependencyService.Get<IAudioRecorder>().StopRecording("CgVoice");
                    // The recorder is stopped before it is reset, so the next page that records
                    // starts from a fresh state.
                    DependencyService.Get<IAudioRecorder>().ResetRecording();
                    Navigation.PopAsync();

                }
                else
                {
                    DisplayAlert("Alert", "Please record your voice.", "Ok");
                }
            }
            catch
            {

            }
        }
    }
}
