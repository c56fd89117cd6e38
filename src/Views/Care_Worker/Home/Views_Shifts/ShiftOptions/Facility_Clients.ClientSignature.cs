/*
 * Captures the client's drawn signature for a facility shift appointment and posts it, with any
 * recorded voice URL, to the facility shift web service. The pad image is read as PNG. Online, it
 * is uploaded to blob storage and the result becomes the signature URL. Offline, a signature URL
 * is taken from the locally stored records for the appointment and the PNG is written to a local
 * file. The method relies on page state shared with the rest of the class: strClientSign,
 * audioFileUrl, indexValue, signatureSelectedItem, facShiftId and the overlays. Any exception ends
 * in the outer handler, which hides the overlays and reports to Segment analytics.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.InputKit.Shared.Controls;
using SignaturePad.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
	public partial class Facility_Clients : ContentPage
	{
        #region "Add Signature Execution"
        async Task addClientSignature()
        {
            try
            {
                // Local signature records for the appointment at indexValue; they are read only
                // when there is no internet access.
                ObservableCollection<CoronaSignature> signList = await dbOffline.GetCoronaSignatureData(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                try
                {
                    // The stream is disposed when this block ends, so every use of it (upload or
                    // local copy) must happen inside.
                    using (var client_signs = await signaturePad.GetImageStreamAsync(SignatureImageFormat.Png))
                    {
                        // Integer division gives whole kilobytes, for example 2499 bytes gives 2;
                        // a null stream gives 0.
                        long file_size = client_signs?.Length / 1000 ?? 0;

                        var signaturePoints = signaturePad.Points.ToArray();
                        var existingPoints = signaturePoints.Count();
                        var emptyPoints = signaturePoints.Count(p => p == Point.Zero);
                        var hasChanges = signaturePoints.Length > 0;

                        System.Diagnostics.Debug.WriteLine($"client_signs size - {file_size.ToString()}");
                        System.Diagnostics.Debug.WriteLine($"signaturePoints - {signaturePoints.ToList().ToString()}");
                        System.Diagnostics.Debug.WriteLine($"signaturePoints - {existingPoints.ToString()}");
                        System.Diagnostics.Debug.WriteLine($"signaturePoints - {emptyPoints.ToString()}");
                        System.Diagnostics.Debug.WriteLine($"client_signs - {hasChanges.ToString()}");

                        if (client_signs != null)
                        {

                            // Only full internet access takes the upload path; limited or no
                            // access falls through to the offline branch.
                            if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                            {
                                indicator.IsVisible = true;
                                // The returned name is appended to Constants.blobImgURI to build
                                // the full signature URL kept in strClientSign.
                                string img_url = await BlobContainer.Instance.UploadSignatureAsync(client_signs, ".png");
                                System.Diagnostics.Debug.WriteLine("ClientSign " + img_url);
                                strClientSign = Constants.blobImgURI + img_url;
                            }
                            else
                            {
                                // The loop keeps the last non-null ClientSignature, so later
                                // records override earlier ones; with none, strClientSign keeps
                                // whatever value it already had.
                                if (signList.Count > 0)
                                {
                                    foreach (var x in signList.ToList())
                                    {
                                        if (x.ClientSignature != null)
                                        {
                                            strClientSign = x.ClientSignature;
                                        }
                                    }
                                }
                                try
                                {
                                    // The PNG is saved under a file name that includes the
                                    // appointment id; failures here are swallowed so the method
                                    // carries on to the post.
                                    MemoryStream imageData = new MemoryStream();
                                    client_signs.CopyTo(imageData);
                                    await DependencyService.Get<IFileStore>().Get_SavePath("ClientCoronaSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png", imageData);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // After the alert the exception is rethrown to the outer handler, which hides
                    // the overlays and logs it.
                    await DisplayAlert(AppResources.alert_message, AppResources.lblSignNotUploaded, AppResources.alert_ok);
                    throw;
                }

                // Either a voice URL or a signature URL is enough to post. A voice URL alone still
                // sends a request even though the signature URL is empty.
                if (!string.IsNullOrWhiteSpace(audioFileUrl) || !string.IsNullOrWhiteSpace(strClientSign))
                {
                    // The recorder is stopped and reset before the request, ending the voice
                    // capture for this client.
                    DependencyService.Get<IAudioRecorder>().StopRecording("CommunityClientVoice");
                    DependencyService.Get<IAudioRecorder>().ResetRecording();

                    using (HttpClient cl = new HttpClient())
                    {
                        // The overlay switch is queued on the main thread, so it may show after
                        // the request has started.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            signOverlay.IsVisible = false;
                            overlay.IsVisible = true;
                        });

                        string mediaType = "application/json";
                        System.Diagnostics.Debug.WriteLine("Long URL:" + strClientSign);

                        System.Diagnostics.Debug.WriteLine("Append ClientSign " + strClientSign);

                        System.Diagnostics.Debug.WriteLine("Append AudioUrl " + audioFileUrl);

                        // The appointment id and client identifiers come from
                        // signatureSelectedItem, not from the shift list entry used above.
                        JObject json_0 = new JObject();
                        json_0.Add("appointmentID", signatureSelectedItem.appointmentId);
                        json_0.Add("facilityShiftId", facShiftId);
                        json_0.Add("signatureUrl", strClientSign);
                        json_0.Add("voiceUrl", audioFileUrl);
                        json_0.Add("careClientUUID", signatureSelectedItem.uuid);
                        json_0.Add("loginUUID", signatureSelectedItem.loginUUID);

                        var jsonToSend_0 = JsonConvert.SerializeObject(json_0);


                        // The body is json_0.ToString(), the indented JSON text of the object.
                        var request1 = await cl.PostAsync(Constants.baseUrl + "/FacilityShiftWS/addCareClientSignatureForFacilityShift"
                                                   , new StringContent(json_0.ToString(), Encoding.UTF8, mediaType));
                        // A non-success status throws here and is handled by the outer catch.
                        request1.EnsureSuccessStatusCode();
                        var content = await request1.Content.ReadAsStringAsync();
                        var responsedata1 = JsonConvert.DeserializeObject<JsonResponseClientAbsenceReasons>(content);

                        if (request1.IsSuccessStatusCode)
                        {
							// The client list is refreshed first. Then the pad and both URLs are
							// cleared, so the next signature starts from empty state.
							await OnAppearing_Fac_Client();

							signaturePad.Clear();
							audioFileUrl = "";
							strClientSign = "";

							await DisplayAlert(AppResources.alert_message, AppResources.lblSignUploaded, AppResources.alert_ok);
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.lblSignNotUploaded, AppResources.alert_ok);
                            signOverlay.IsVisible = true;
                        }
                    }

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
						overlay.IsVisible = false;
					});


                    // The signature overlay is hidden here whichever branch ran above.
                    signOverlay.IsVisible = false;

                }
                else
                {
                    await DisplayAlert("Alert", "Please draw the client signature.", "Ok");
                }

                // Both overlays are hidden on every path that completes, including the path that
                // only shows the draw-signature alert.
                overlay.IsVisible = false;
                signOverlay.IsVisible = false;
            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;
                signOverlay.IsVisible = false;

                // The failing web service path and the stack trace are sent with the phone number
                // as the tracked user id.
                var properties = new Segment.Model.Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "Facility_Clients");
                properties.Add("Line No", "1402");
                properties.Add("Exception WS", "/FacilityShiftWS/addCareClientSignatureForFacilityShift");
                Segment.Analytics.Client.Track($"{Settings.MobilePhone}", "Exception", properties);
            }
        } 
        #endregion
    }
}
