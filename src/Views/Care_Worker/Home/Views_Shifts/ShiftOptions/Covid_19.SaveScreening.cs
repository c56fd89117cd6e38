/*
 * Records a COVID-19 screening for the selected shift and clocks the caregiver in.
 * ButtonSave_Clicked captures the client and caregiver signatures. Online, each is uploaded to
 * blob storage and becomes a URL; offline, each is saved as a local PNG and listed in the offline
 * database. It then checks the symptom answers and hands off to ServiceAddSymptoms. The checkbox
 * and label handlers keep coronaSymptomsList, strAnswer and flagSymptoms in step with the ticked
 * boxes, and these fields are what the save reads. CallServiceClockInDone either posts the
 * clock-in or queues it offline, then opens the next page for a home, facility or adult-day-care
 * shift.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Newtonsoft.Json;
using Segment;
using Xamarin.Forms;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class Covid_19 : ContentPage
    {
        /// <summary>
        /// Runs in two stages, each in its own try. Signature capture runs first. Validation and
        /// submit run second and still run if capture throws, using whatever strClientSign and
        /// strCGSign hold by then. Every shift field is read from Shift_Summaries.shiftDetails_List
        /// at indexValue, so that index must be valid for the whole call.
        /// </summary>
        public async void ButtonSave_Clicked(object sender, EventArgs es)
        {
            try
            {
                // New one-element arrays on each click, so a URL from an earlier click does not
                // stay in the slot. strClientSign and strCGSign are not reset here and keep their
                // earlier values until a pad overwrites them.
                strImageSignClient = new string[1];
                strImageSignCG = new string[1];
                try
                {
                    // One record serves both pads. The client branch fills ClientSignature and the
                    // caregiver branch fills CaregiverSignature on this same object before each
                    // offline insert.
                    CoronaSignature cgSign = new CoronaSignature() { AppointmentID = Shift_Summaries.shiftDetails_List[indexValue].appointmentId, CGUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID };

                    // Loaded once, before either pad is read. It feeds the offline fallback for
                    // both signatures, so it reflects the database before this click's inserts.
                    var signList = await dbOffline.GetCoronaSignatureData(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                    // The stream is disposed when this block ends, so the upload or the copy to
                    // local storage must finish inside it.
                    using (Stream image = await signaturePad.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png))
                    {
                        var size = (image?.Length ?? 0) / 1000;
                        var points = signaturePad.Points.ToArray();
                        var count = points.Count();
                        var blankCount = points.Count(p => p == Point.Zero);
                        var hasPoints = points.Length > 0;

                        // With no image stream, this pad changes nothing: strClientSign keeps its
                        // earlier value and no record is written.
                        if (image != null)
                        {
                            // Connectivity decides the storage route. With internet, only the blob
                            // upload happens and no local record is written for this pad.
                            if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                            {
                                indicator.IsVisible = true;
                                indicatorLayout.IsVisible = true;

                                // UploadSignatureAsync returns a blob name, and the stored value
                                // is Constants.blobImgURI joined with that name. If the upload
                                // throws, the outer catch below hides the indicator and the rest
                                // of the signature stage is skipped, including the caregiver pad.
                                string name = await BlobContainer.Instance.UploadSignatureAsync(image, ".png");

                                strImageSignClient[0] = Constants.blobImgURI + name;

                                strClientSign = strImageSignClient[0];

                                //// Segment io analytics
                                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Client Signature Uploaded On Blob", new Segment.Model.Properties { { "Email", LocalDB.Settings.Email } });



                            }
                            else
                            {


                                //New logic to check for CoronaSigns identified with current AppointmentID, if exists, checks to make sure the Client Signature Field is not null and it is,
                                //then set this string to the ClientSignature value just grabbed for covid signature stored in DB..

                                if (signList.Count > 0)
                                {
                                    // Fallback from earlier saves for this appointment: each
                                    // record with a non-null ClientSignature overwrites
                                    // strClientSign, so the last such record in the list wins. A
                                    // successful local save below then replaces this value.
                                    foreach (CoronaSignature CoronaSignature in signList.ToList())
                                    {
                                        if (CoronaSignature.ClientSignature != null)
                                        {
                                            strClientSign = CoronaSignature.ClientSignature;

                                        }
                                    }

                                }



                                // Any failure in the copy, the file write or the insert is
                                // swallowed here. strClientSign then keeps the value from the loop
                                // above, or its earlier value if the loop found nothing.
                                try
                                {
                                    // Store this image to the local filesystem
                                    var stream = new MemoryStream();
                                    // Copies the PNG into memory so the IFileStore service can
                                    // write it under a name tied to the appointment.
                                    image.CopyTo(stream);
                                    await DependencyService.Get<IFileStore>().Get_SavePath("ClientCoronaSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png", stream);
                                    // The database stores the file name, not a path. For
                                    // appointmentId "A17" this is "ClientCoronaSignature_A17.png",
                                    // the same name passed to the file store on the line above.
                                    cgSign.ClientSignature = "ClientCoronaSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png";

                                    await dbOffline.AddCoronaSignature(cgSign);
                                    strClientSign = cgSign.ClientSignature;
                                }
                                catch (Exception ex)
                                {
                                }
                            }

                            // Hidden on both routes, whether or not the online branch showed it.
                            indicatorLayout.IsVisible = false;
                        }
                    }


                    // Same flow as the client pad, but the result goes to strCGSign. Validation
                    // later requires strCGSign, so this pad decides whether the screening can be
                    // submitted.
                    using (Stream image = await cg_signaturePad.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png))
                    {

                        var size = (image?.Length ?? 0) / 1000;
                        var points = cg_signaturePad.Points.ToArray();
                        var count = points.Count();
                        var blankCount = points.Count(p => p == Point.Zero);
                        var hasPoints = points.Length > 0;

                        if (image != null)
                        {
                            if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                            {
                                // Here the indicator is shown and hidden only inside the online
                                // branch. The offline branch leaves its visibility as the client
                                // pad left it.
                                indicatorLayout.IsVisible = true;

                                // Upload failures jump to the outer catch. strCGSign then keeps
                                // its previous value, which may be empty and stop submission at
                                // validation.
                                string name = await BlobContainer.Instance.UploadSignatureAsync(image, ".png");

                                strImageSignCG[0] = Constants.blobImgURI + name;

                                strCGSign = strImageSignCG[0];

                                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Covid CG Signature Uploaded On Blob", new Segment.Model.Properties { { "Email", LocalDB.Settings.Email } });

                                indicatorLayout.IsVisible = false;
                            }
                            else
                            {

                                if (signList.Count > 0)
                                {
                                    // Same last-non-null-wins scan as the client pad, over
                                    // CaregiverSignature.
                                    foreach (CoronaSignature CoronaSignature2 in signList.ToList())
                                    {


                                        if (CoronaSignature2.CaregiverSignature != null)
                                        {
                                            strCGSign = CoronaSignature2.CaregiverSignature;

                                        }
                                    }

                                }


                                try
                                {
                                    // Store this image to the local filesystem
                                    var stream = new MemoryStream();
                                    image.CopyTo(stream);
                                    await DependencyService.Get<IFileStore>().Get_SavePath("CGCoronaSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png", stream);
                                    // For appointmentId "A17" the name is
                                    // "CGCoronaSignature_A17.png". If both pads were saved offline
                                    // in this click, cgSign now holds both file names.
                                    cgSign.CaregiverSignature = "CGCoronaSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png";

                                    // The same cgSign instance is inserted a second time, now also
                                    // carrying CaregiverSignature. What AddCoronaSignature does
                                    // with it depends on the offline database layer.
                                    await dbOffline.AddCoronaSignature(cgSign);
                                    strCGSign = cgSign.CaregiverSignature;
                                }
                                catch (Exception ex)
                                {
                                }
                            }


                        }
                    }
                }
                catch (Exception ex)
                {
                    // Tracks the failure with its stack trace under the
                    // Covid_19/ButtonSave_Clicked label and shows no alert. Control then falls
                    // through to validation.
                    indicatorLayout.IsVisible = false;
                    Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception",
                        new Segment.Model.Properties
                        {
                            {"Mobile No", LocalDB.Settings.MobilePhone},
                            {"Exception", ex.StackTrace},
                            {"Exception Message", ex.Message},
                            {"Exception Class", "Covid_19/ButtonSave_Clicked"}
                        });
                }


                // Validation and submit. Exceptions here, such as a temperature that cannot be
                // parsed, are tracked and end the click with no alert.
                try
                {
                    // The chain only tests whether any box, None included, is ticked. The first
                    // ticked box sets flagSymptoms true, and when none is ticked it becomes false.
                    // The value set by the checkbox handlers is overwritten here.
                    if (checkBNone.IsChecked)
                    {
                        flagSymptoms = true;
                    }

                    else if (checkBHeadache.IsChecked)
                    {
                        flagSymptoms = true;
                    }

                    else if (checkBBreath.IsChecked)
                    {
                        flagSymptoms = true;
                    }

                    else if (checkBCough.IsChecked)
                    {
                        flagSymptoms = true;
                    }

                    else if (checkBFever.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBChills.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBMusclePain.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBShaking.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBLoss.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBThroat.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else
                    {
                        flagSymptoms = false;
                    }

                    //code added to capture fever temperature

                    if (coronaSymptomsList.Count > 0)
                    {

                        // Copies the typed temperature onto each list entry whose symptom text
                        // equals the fever label. Entries for other symptoms keep their
                        // temperature untouched.
                        foreach (CoronaSymptomsList x in coronaSymptomsList)
                        {
                            if (x.symptoms.Equals(AppResources.lbl_Fever) && !string.IsNullOrWhiteSpace(entry_feverUnit.Text))
                            {
                                // Double.Parse uses the current culture. Text such as "abc", or
                                // "38,5" where the decimal separator is ".", throws, and the inner
                                // catch ends the save before any submit.
                                x.temperature = Double.Parse(entry_feverUnit.Text);
                            }


                        }
                    }


                    // Order of checks: symptoms first, then the caregiver signature. Only the
                    // first failing check alerts. The client signature is not checked here.
                    if (!flagSymptoms)
                    {
                        await DisplayAlert(AppResources.alert_alert, AppResources.Alert_SelectSymptoms, AppResources.alert_ok);
                    }

                    else if (string.IsNullOrWhiteSpace(strCGSign))
                    {
                        // An empty or whitespace strCGSign means neither the upload, the local
                        // save nor the stored-record fallback produced a caregiver signature.
                        await DisplayAlert(AppResources.alert_alert, AppResources.Alert_YourSign, AppResources.alert_ok);
                    }

                    else
                    {
                        // Reached only with a symptom box ticked and a caregiver signature
                        // present. ServiceAddSymptoms then consumes the fields prepared above.
                        await ServiceAddSymptoms();
                    }
                }
                catch (Exception ex)
                {
                    Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Mobile No", LocalDB.Settings.MobilePhone }, { "Exception", ex.StackTrace }, { "Exception Message", ex.Message }, { "Exception Class", "Covid_19/ButtonSave_Clicked" } });
                }
            }
            catch (Exception ex)
            {
                // Catches anything the two inner try blocks did not, and tracks it under the same
                // class label.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Mobile No", LocalDB.Settings.MobilePhone }, { "Exception", ex.StackTrace }, { "Exception Message", ex.Message }, { "Exception Class", "Covid_19/ButtonSave_Clicked" } });
            }
        }

        /// <summary>
        /// Shared handler for the symptom checkboxes. It relies on each checkbox sitting in a
        /// StackLayout whose second child is the Label with the symptom text. That text is both the
        /// list key and the test for the None and fever cases.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                CheckBox checkBox = (CheckBox)sender;
                StackLayout stackLabel = (StackLayout)checkBox.Parent;
                // A different layout makes this cast or index throw. The empty catch then swallows
                // it and the list is left unchanged.
                Label lblText = (Label)stackLabel.Children[1];
                checkBox.Color = Color.Black;

                // Unticking the other boxes raises their CheckedChanged, which runs the else
                // branch below for each one and removes its entry from coronaSymptomsList.
                if (lblText.Text.Equals(AppResources.lbl_None))
                {
                    checkBHeadache.IsChecked = false;
                    checkBBreath.IsChecked = false;
                    checkBCough.IsChecked = false;
                    checkBFever.IsChecked = false;
                    checkBChills.IsChecked = false;
                    checkBThroat.IsChecked = false;
                    checkBMusclePain.IsChecked = false;
                    checkBShaking.IsChecked = false;
                    checkBLoss.IsChecked = false;

                    // If the None box raises this handler, even on being unticked, it ends up
                    // ticked again. strAnswer is set after the unticks above, so it ends as "NO"
                    // even though those nested calls set "Yes" or "No".
                    checkBNone.IsChecked = true;
                    strAnswer = "NO";
                    stack_feverUnit.IsVisible = false;
                    flagSymptoms = true;
                }
                else
                {
                    CoronaSymptomsList coronaSymptoms = new CoronaSymptomsList();

                    if (checkBox.IsChecked)
                    {
                        checkBNone.IsChecked = false;
                        coronaSymptoms.symptoms = lblText.Text;
                        // One entry is added per tick, and each untick removes the first entry
                        // with that text. Tick and untick therefore stay balanced, and the list
                        // holds one entry per ticked box.
                        coronaSymptomsList.Add(coronaSymptoms);

                        strAnswer = "Yes";

                        if (lblText.Text.Equals(AppResources.lbl_Fever))
                        {
                            stack_feverUnit.IsVisible = true;
                        }

                        flagSymptoms = true;
                    }
                    else
                    {
                        // Removes only the first entry whose symptoms text equals the label,
                        // because the matches are copied to a list first. If nothing matches, the
                        // list is left as it is.
                        var listFilter = coronaSymptomsList.Where(arg => arg.symptoms.Equals(lblText.Text)).ToList();

                        if (listFilter.Count > 0)
                        {
                            coronaSymptomsList.Remove(listFilter[0]);
                        }

                        // Example: tick Fever and Cough, giving [Fever, Cough] and "Yes". Untick
                        // Fever, giving [Cough] and "Yes". Untick Cough, giving an empty list and
                        // "No". This branch leaves flagSymptoms unchanged.
                        strAnswer = coronaSymptomsList.Count > 0 ? "Yes" : "No";

                        if (lblText.Text.Equals(AppResources.lbl_Fever))
                        {
                            stack_feverUnit.IsVisible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Separate handler for the None box. It only acts when None becomes ticked, and unticking
        /// None does nothing here.
        /// </summary>
        private void CheckNoneBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                CheckBox checkBox = (CheckBox)sender;
                if (checkBox.IsChecked)
                {
                    // Each untick that changes a box raises that box's CheckedChanged, so
                    // coronaSymptomsList is cleared of those symptoms through
                    // CheckBox_CheckedChanged.
                    checkBHeadache.IsChecked = false;
                    checkBBreath.IsChecked = false;
                    checkBCough.IsChecked = false;
                    checkBFever.IsChecked = false;
                    checkBChills.IsChecked = false;
                    checkBThroat.IsChecked = false;
                    checkBMusclePain.IsChecked = false;
                    checkBShaking.IsChecked = false;
                    checkBLoss.IsChecked = false;
                    stack_feverUnit.IsVisible = false;

                    strAnswer = "NO";
                    checkBox.Color = Color.Black;
                    flagSymptoms = true;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Lets a tap on the symptom label toggle its checkbox. It relies on the checkbox being the
        /// first child of the label's parent StackLayout, the mirror of the layout
        /// CheckBox_CheckedChanged expects.
        /// </summary>
        private void LblNameTaped(object sender, EventArgs e)
        {
            try
            {
                StackLayout stackLabel = (StackLayout)((Label)sender).Parent;
                CheckBox checkBox = (CheckBox)stackLabel.Children[0];

                if (checkBox.IsChecked)
                {
                    // Setting IsChecked raises CheckedChanged, so the list bookkeeping and
                    // strAnswer updates happen in the checkbox handler, not here.
                    checkBox.IsChecked = false;
                    checkBox.Color = Color.Black;
                    flagSymptoms = true;
                }
                else
                {
                    // Set before ticking. The CheckedChanged raised by the next line then sets
                    // strAnswer again from the handler's own rules.
                    strAnswer = "Yes";
                    checkBox.IsChecked = true;
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// overGPS is sent unchanged as clockInOverRule, online or queued offline. Online, only
        /// response code "102" leads to navigation. Any other code, and any exception, shows the
        /// service-down alert and stays on this page.
        /// </summary>
        public async Task CallServiceClockInDone(string overGPS)
        {
            try
            {
                // Every clock-in from this page, online or offline, is sent with checkedBy "Yes".
                string checkedBy = "Yes";
                FormUrlEncodedContent content;

                string clockInURL;

                // With internet, the clock-in is posted now. Otherwise it is stored in the offline
                // database and the same pages open as on success.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    indicatorLayout.IsVisible = true;
                    using (var client_PostClientData = new HttpClient())
                    {

                        // Form for a home shift, keyed by appointmentId and careClientUUID.
                        // checkInTime is the device's local time, 24-hour with milliseconds.
                        content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("inLatitude", Garsania.LocalDB.Settings.Latitute),
                        new KeyValuePair<string, string>("inLongitude", Garsania.LocalDB.Settings.Longitute),
                        new KeyValuePair<string, string>("sessionId", Garsania.LocalDB.Settings.SessionId),
                        new KeyValuePair<string, string>("patientId",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID ),
                        new KeyValuePair<string, string>("clientLocationId", Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                        new KeyValuePair<string, string>("checkInTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")),
                        new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                        new KeyValuePair<string, string>("careClientUUID",  Shift_Summaries.shiftDetails_List[indexValue].uuid),
                        new KeyValuePair<string, string>("checkedBy", checkedBy),
                        new KeyValuePair<string, string>("agencyUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID),
                        new KeyValuePair<string, string>("clockInOverRule", overGPS),
                    });

                        // A facility shift replaces the whole form. It sends facilityId from
                        // facShiftId and caregiverUUID instead of appointmentId and
                        // careClientUUID.
                        if (Options_Screen.isFacilityShift)
                        {
                            content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("inLatitude", Garsania.LocalDB.Settings.Latitute),
                        new KeyValuePair<string, string>("inLongitude", Garsania.LocalDB.Settings.Longitute),
                        new KeyValuePair<string, string>("sessionId", Garsania.LocalDB.Settings.SessionId),
                        new KeyValuePair<string, string>("patientId",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID ),
                        new KeyValuePair<string, string>("clientLocationId", Shift_Summaries.shiftDetails_List[indexValue].clientLocation),
                        new KeyValuePair<string, string>("checkInTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")),
                        new KeyValuePair<string, string>("facilityId", facShiftId),
                        new KeyValuePair<string, string>("checkedBy", checkedBy),
                        new KeyValuePair<string, string>("agencyUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID),
                        new KeyValuePair<string, string>("clockInOverRule", overGPS),
                        new KeyValuePair<string, string>("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                        });
                        }

                        // The endpoint follows the same isFacilityShift flag as the form, so the
                        // form and the URL always match.
                        clockInURL = Garsania.Data.Constants.checkInCompleted;
                        if (Options_Screen.isFacilityShift)
                        {
                            clockInURL = Garsania.Data.Constants.checkInFacilityCompleted;
                        }

                        Analytics.Client.Track(LocalDB.Settings.MobilePhone, "PatientCheckIn/checkIn WS Called", new Segment.Model.Properties { { "User Email", LocalDB.Settings.Email }, { "overGPS", overGPS }, { "ShiftType", Options_Screen.isFacilityShift }, { "ClockInURL", clockInURL } });


                        try
                        {
                            // A non-success HTTP status throws into the catch below. That failure
                            // is tracked, the service-down alert is shown and no page opens.
                            var response_POST_PostClientData = await client_PostClientData.PostAsync(Constants.baseUrl +clockInURL, content);
                            response_POST_PostClientData.EnsureSuccessStatusCode();
                            var response = await response_POST_PostClientData.Content.ReadAsStringAsync();
                            // A body that deserializes to null, or a null ResponseCode, throws on
                            // the next line or at the Equals check. That lands in the catch below
                            // as a failed clock-in.
                            JsonResponseGetClockStatus res = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(response);
                            string responseCode = res.ResponseCode;

                            Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Clock in successfully", new Segment.Model.Properties { { "User Email", LocalDB.Settings.Email }, { "AppointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation }, { "Response", response }, { "App Version", VersionTracking.CurrentVersion } });

                            // Only the exact string "102" counts as success. Any other code shows
                            // the service-down alert and tracks the response body.
                            if (responseCode.Equals("102"))
                            {
                                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].readyTodriveStatus))
                                {
                                    if (Shift_Summaries.shiftDetails_List[indexValue].readyTodriveStatus.Equals("DriveIn"))
                                    {
                                        // When the shift is in the "DriveIn" state, the drive is
                                        // stopped first and the success alert is skipped. Every
                                        // other state, including a blank one, shows the alert
                                        // before navigating.
                                        await StopDrive();
                                        if (Options_Screen.isFacilityShift)
                                        {
                                            if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                                            {
                                                // Target page in all three success branches: a
                                                // facility shift opens ADCareAssessment when
                                                // adultDayCare is set and Facility_Clients
                                                // otherwise, and a home shift opens HomeWellness.
                                                await Navigation.PushAsync(new ADCareAssessment(facShiftId, indexValue));
                                            }
                                            else
                                            {
                                                await Navigation.PushAsync(new Facility_Clients(facShiftId, indexValue));
                                            }
                                        }
                                        else
                                        {
                                            await Navigation.PushAsync(new HomeWellness(indexValue));
                                        }


                                    }
                                    else
                                    {
                                        await DisplayAlert(AppResources.alert_message, AppResources.alert_clockin_clockInSuccess, AppResources.alert_ok);
                                        if (Options_Screen.isFacilityShift)
                                        {
                                            if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                                            {
                                                await Navigation.PushAsync(new ADCareAssessment(facShiftId, indexValue));
                                            }
                                            else
                                            {
                                                await Navigation.PushAsync(new Facility_Clients(facShiftId, indexValue));
                                            }
                                        }
                                        else
                                        {
                                            await Navigation.PushAsync(new HomeWellness(indexValue));
                                        }
                                    }
                                }
                                else
                                {
                                    await DisplayAlert(AppResources.alert_message, AppResources.alert_clockin_clockInSuccess, AppResources.alert_ok);
                                    if (Options_Screen.isFacilityShift)
                                    {
                                        if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                                        {
                                            await Navigation.PushAsync(new ADCareAssessment(facShiftId, indexValue));
                                        }
                                        else
                                        {
                                            await Navigation.PushAsync(new Facility_Clients(facShiftId, indexValue));
                                        }
                                    }
                                    else
                                    {
                                        await Navigation.PushAsync(new HomeWellness(indexValue));
                                    }
                                }

                                // Runs after the awaited navigation push. It clears the
                                // ready-to-drive flag and disables the clock-in button, so this
                                // page cannot clock in again if the user comes back.
                                Options_Screen.flagReadyToDrive = false;
                                btnSaveClockIn.IsEnabled = false;
                            }
                            else
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_webServiceDown, AppResources.alert_ok);
                                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Server is down clock in Failed", new Segment.Model.Properties { { "User Email", LocalDB.Settings.Email }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Response Message", res.ResponseMessage }, { "Response Code", res.ResponseCode }, { "Response", response }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation } });
                            }
                        }
                        catch (Exception ex)
                        {
                            // Reached on a network failure, a non-success HTTP status or a bad
                            // response body. The failure is tracked with the appointment and
                            // location IDs, and no page is opened.
                            Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Clock in Failed", new Segment.Model.Properties { { "User Email", LocalDB.Settings.Email }, { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId }, { "Exception", ex.StackTrace }, { "Exception Message", ex.Message }, { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation }, { "Line No", "1636" } });
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_webServiceDown, AppResources.alert_ok);
                        }

                        // Runs after both success and failure, hiding the indicator shown at the
                        // start of the online branch.
                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    // Marks that offline data is waiting to be synced.
                    Options_Screen.flagOfflineSync = true;
                    indicatorLayout.IsVisible = false;

                    // One offline record serves both shift kinds. It holds FacilityId and
                    // AppointmentId together, along with the same fields the online forms send.
                    ClockInTable clockInRecords = new ClockInTable()
                    {
                        InLatitude = LocalDB.Settings.Latitute,
                        InLongitude = LocalDB.Settings.Longitute,
                        SessionId = LocalDB.Settings.SessionId,
                        PatientId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                        ClientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation,
                        CheckInTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                        FacilityId = facShiftId,
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        CareClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                        CheckedBy = checkedBy,
                        AgencyUUID = Shift_Summaries.shiftDetails_List[indexValue].loginUUID,
                        ClockInOverRule = overGPS
                    };
                    await dbOffline.AddClockIn(clockInRecords);
                    // Offline, success is shown straight away, because the clock-in is only queued
                    // locally at this point.
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_clockin_clockInSuccess, AppResources.alert_ok);
                    if (Options_Screen.isFacilityShift)
                    {
                        // The facility check-in record stores the shift's appointmentId in
                        // FacShiftId, not facShiftId. The page that opens afterwards is chosen by
                        // adultDayCare, as online.
                        CheckedIn fcheckedIn = new CheckedIn()
                        {
                            CheckInTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                            FacShiftId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,

                        };
                        await dbOffline.AddFacilityCheckedIn(fcheckedIn);
                        if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                        {
                            await Navigation.PushAsync(new ADCareAssessment(facShiftId, indexValue));
                        }
                        else
                        {
                            await Navigation.PushAsync(new Facility_Clients(facShiftId, indexValue));

                        }

                    }
                    else
                    {
                        CheckedIn checkedIn = new CheckedIn()
                        {
                            CheckInTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                            AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,

                        };
                        // Home shifts record a plain check-in keyed by AppointmentId and then
                        // always open HomeWellness.
                        await dbOffline.AddCheckedIn(checkedIn);
                        await Navigation.PushAsync(new HomeWellness(indexValue));

                    }

                    Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Clock in successful from offline mode", new Segment.Model.Properties { { "User Email", LocalDB.Settings.Email } });
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the inner HTTP try, including offline database errors.
                // They are tracked under the ClockInTask_Form label with no alert shown.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message },{ "Exception Class ", "ClockInTask_Form" } });
            }
        }

    }
}
