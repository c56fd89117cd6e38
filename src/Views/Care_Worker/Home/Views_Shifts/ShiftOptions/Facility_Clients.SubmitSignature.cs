/*
 * Saves a facility client's signature offline. It reads the pad as a PNG stream, saves the image
 * and any recorded voice note through the platform IFileStore service, and adds a Fac_CL_SignTable
 * row through dbOffline. It depends on page state set before the call, mainly
 * signatureSelectedItem, facShiftId, strAudioFileName and indexValue. After the row is written the
 * shift list is refreshed and, when the shift has clients stored offline, a copy of the selected
 * client marked as signed is written back and the page reloads. Once a run gets past the blank-pad
 * check, it ends by hiding the overlays and clearing the audio and signature fields.
 */
namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Garsania.Interfaces;
    using Garsania.LocalDB.Tables;
    using Garsania.Resources;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    /// <summary>
    /// Facility  clients.
    /// </summary>
    public partial class Facility_Clients : ContentPage
    {

        /// <summary>
        /// Saves the signature and optional voice note offline, then marks the selected client as
        /// signed and refreshes the list. A failure hides both overlays and shows the not-uploaded
        /// alert.
        /// </summary>
        private async Task Submit_Signature()
        {
            try
            {
                // The row takes its appointment, client and login ids from the selected item, and
                // its shift id from the page's current facility shift.
                Fac_CL_SignTable objClSignTable = new Fac_CL_SignTable();
                objClSignTable.AppointmentId = this.signatureSelectedItem.appointmentId;
                objClSignTable.CareClientUUID = this.signatureSelectedItem.uuid;
                objClSignTable.FacilityShiftId = this.facShiftId;
                objClSignTable.LoginUUID = this.signatureSelectedItem.loginUUID;
                // A null stream here counts as an empty drawing in the check below.
                var stream = await this.signaturePad.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png);
                // A blank pad with no recording has nothing to save, as on the online path.
                if (stream == null && string.IsNullOrWhiteSpace(this.strAudioFileName))
                {
                    // Returning here comes before the busy overlay is shown, so nothing has to be
                    // hidden or reset.
                    await this.DisplayAlert("Alert", "Please draw the client signature.", "Ok");
                    return;
                }
                try
                {
                    long length = (stream?.Length ?? 0L) / 1000;
                    // The busy overlay stays visible until the success path or the outer catch
                    // hides it.
                    this.overlay.IsVisible = true;
                    var points = this.signaturePad.Points.ToArray();
                    int count = points.Count();
                    int zeroPoints = points.Count(p => p == Point.Zero);
                    bool hasNonZeroPoints = points.Length > 0;

                    // A failure while copying or saving the image goes on to the outer catch, so no
                    // record is written without its signature.
                    try
                    {

                        // With no image, only a voice note was recorded, so the image save and the
                        // name lookup are skipped and SignatureUrl stays unset.
                        if (stream != null)
                        {
                            // The PNG is copied into a memory stream, and that copy is what goes
                            // to the file store.
                            MemoryStream memory = new MemoryStream();

                            stream.CopyTo(memory);

                            // The file name is built only from the appointment id, so signing the
                            // same appointment again gives the same file name.
                            string signPath = await DependencyService.Get<IFileStore>().Get_SavePath("FacClientSignature_" + this.signatureSelectedItem.appointmentId + ".png", memory);

                            // The stored name is only the file name, not the path returned by
                            // Get_SavePath, and it is keyed by the signing client's appointment.
                            objClSignTable.SignatureUrl = "FacClientSignature_" + this.signatureSelectedItem.appointmentId + ".png";

                            // This lookup uses the appointment of the shift summary entry at
                            // indexValue, not the selected client's appointment.
                            var clSignList = await this.dbOffline.GetFacCLSignatureData(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                            // If rows already exist for that appointment, the stored name is
                            // replaced by the SignatureUrl of the last one returned.
                            if (clSignList.Count > 0)
                            {
                                foreach (Fac_CL_SignTable fc in clSignList.ToList())
                                {
                                    objClSignTable.SignatureUrl = fc.SignatureUrl;
                                }
                            }
                        }

                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                finally
                {
                    // The pad stream is disposed before the outer catch runs, whether or not the
                    // copy or the save succeeded.
                    stream?.Dispose();
                }
                try
                {

                    // VoiceUrl is set before the save, so it keeps the file name even if the save
                    // below fails. It is empty when nothing was recorded.
                    objClSignTable.VoiceUrl = this.strAudioFileName;
                    // Any failure saving the voice file is swallowed, so the signature row is
                    // still added.
                    string audiPath = await DependencyService.Get<IFileStore>().Save_VoiceFileStream(this.strAudioFileName, objClSignTable.AppointmentId);
                }
                catch (Exception)
                {
                }
                // The record is written even when the pad gave no image.
                await this.dbOffline.AddFacClientSignature(objClSignTable);
                // The shift list is reloaded right after the insert so it includes the new
                // signature.
                await this.GetShiftList();
                await this.DisplayAlert(AppResources.alert_message, "Signature uploaded successfully", AppResources.alert_ok);
                // Only when the shift has clients stored offline is the selected client marked as
                // signed and written back.
                var clList = await this.dbOffline.GetClientsList(this.facShiftId);

                if (clList.ToList().Count > 0)
                {
                    this.signatureSelectedItem.clientSign = true;
                    // The row is rebuilt field by field from the selected item. The absent button
                    // text and the red colour are fixed values, and ClientSign is now true.
                    AppointmentInfo_Fac_Clients staticAptInfo = new AppointmentInfo_Fac_Clients();
                    staticAptInfo.IsClockedIn = this.signatureSelectedItem.isClockedIn;
                    staticAptInfo.LoginUUID = this.signatureSelectedItem.loginUUID;
                    staticAptInfo.Uuid = this.signatureSelectedItem.uuid;
                    staticAptInfo.ClientLocation = this.signatureSelectedItem.clientLocation;
                    staticAptInfo.Address = this.signatureSelectedItem.address;
                    staticAptInfo.AgencyContactNo = this.signatureSelectedItem.agencyContactNo;
                    staticAptInfo.AppointmentId = this.signatureSelectedItem.appointmentId;
                    staticAptInfo.Latitude = this.signatureSelectedItem.latitude;
                    staticAptInfo.Longitude = this.signatureSelectedItem.longitude;
                    staticAptInfo.CaregiverUUID = this.signatureSelectedItem.caregiverUUID;
                    staticAptInfo.CaregiverName = this.signatureSelectedItem.caregiverName;
                    staticAptInfo.CaregiverImageUrl = this.signatureSelectedItem.caregiverImageUrl;
                    staticAptInfo.CareClientName = this.signatureSelectedItem.careClientName;
                    staticAptInfo.StartTime = this.signatureSelectedItem.startTime;
                    staticAptInfo.FromDate = this.signatureSelectedItem.fromDate;
                    staticAptInfo.ToDate = this.signatureSelectedItem.toDate;
                    staticAptInfo.ImgUrl = this.signatureSelectedItem.imgUrl;
                    staticAptInfo.EndTime = this.signatureSelectedItem.endTime;
                    staticAptInfo.FacilityShiftId = this.signatureSelectedItem.facilityShiftId;
                    staticAptInfo.TotalTask = this.signatureSelectedItem.totalTask;
                    staticAptInfo.CompleteTask = this.signatureSelectedItem.completeTask;
                    staticAptInfo.IsAttend = this.signatureSelectedItem.isAttend;
                    staticAptInfo.AbsentReasons = this.signatureSelectedItem.isAttendReason;
                    staticAptInfo.IsVitalRecieve = this.signatureSelectedItem.isVitalReceive;
                    staticAptInfo.IsTaskTimeRecord = this.signatureSelectedItem.isTaskTimeRecord;
                    staticAptInfo.IsDiseaseScreening = this.signatureSelectedItem.isDiseaseScreening;
                    staticAptInfo.IsMiles = this.signatureSelectedItem.isMiles;
                    staticAptInfo.Btn_MarkAbsent = AppResources.btn_MarkAbsent;
                    staticAptInfo.AbsenceTxtColor = Color.Red;
                    staticAptInfo.ClientSign = this.signatureSelectedItem.clientSign;
                    await this.GetShiftList();
                    // The row is written to the offline store, and the page data is reloaded from
                    // it on the next line.
                    await this.dbOffline.AddFacilityClients(staticAptInfo);
                    await this.OnAppearing_Fac_Client();
                    await this.DisplayAlert(AppResources.alert_message, AppResources.lblSignUploaded, AppResources.alert_ok);
                    // Clearing the pad means a later submit starts from a blank drawing.
                    this.signaturePad.Clear();
                }

                // These resets run even when no clients were found, so a stale voice note cannot
                // attach to the next client.
                this.strAudioFileName = string.Empty;
                this.strClientSign = string.Empty;
                this.signOverlay.IsVisible = false;
                this.overlay.IsVisible = false;
            }
            catch (Exception)
            {
                // Any failure above, including one rethrown from the image save, ends here. No
                // success alert has been shown on this path unless the failure came after the
                // insert.
                this.signOverlay.IsVisible = false;
                this.overlay.IsVisible = false;
                await this.DisplayAlert(AppResources.alert_message, AppResources.lblSignNotUploaded, AppResources.alert_ok);
            }
        }
    }
}
