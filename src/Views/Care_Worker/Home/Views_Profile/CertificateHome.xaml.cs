/*
 * Shows the agencies linked to the signed-in user's email and lets the user pick one, alongside
 * view and upload tabs drawn as pairs of selected and unselected buttons. The constructor starts
 * getAgencyList, which POSTs the email as JSON, reads the reply and fills agencyPicker when the
 * response code is "102". Setting the picker's first item raises SelectedIndexChanged, which
 * copies the index into agencySelectedIndex. The click handlers only swap which button of each
 * pair is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CertificateHome : ContentPage
	{
		List<Agencylist> agencyList;
		/// <summary>
		/// Starts at 0 and is overwritten by AgencyPicker_SelectedIndexChanged, so it holds -1
		/// whenever the picker has no selection.
		/// </summary>
		int agencySelectedIndex;
		public CertificateHome()
        {
			InitializeComponent();
			agencyList = new List<Agencylist>();
			// Not awaited, so the constructor returns at the first await inside getAgencyList and
			// the page can appear while the overlay is still visible.
			getAgencyList();
        }
		async Task getAgencyList()
        {
			try
			{
				overlay.IsVisible = true;
				using (var cl = new HttpClient())
				{
					var mediaType = "application/json";
					JObject oJsonObject = new JObject();
					oJsonObject.Add("jwtToken", "");
					oJsonObject.Add("email", Settings.Email);
					var response = await cl.PostAsync(Constants.baseUrl + Constants.getCallAgencyList, new StringContent(oJsonObject.ToString(), Encoding.UTF8, mediaType));
					// Built only for the analytics call below; it is not what was sent.
					string reqJSON = JsonConvert.SerializeObject(oJsonObject);
					// A non-2xx status throws here, so control goes to the catch, which hides the
					// overlay and logs the exception to Segment.
					response.EnsureSuccessStatusCode();
					var responseString = await response.Content.ReadAsStringAsync();
					JsonResponseAgencyData JsonResponse = JsonConvert.DeserializeObject<JsonResponseAgencyData>(responseString);

					var strResponsecode = JsonResponse.ResponseCode;
					Segment_Analytics.Segment_Webservice(Constants.getCallAgencyList, JsonResponse.ResponseCode, responseString, reqJSON);
					// "102" is the only response code treated as success; any other code shows the
					// no-agency alert and leaves the page open.
					if (strResponsecode == "102")
					{
						agencyList = JsonResponse.list.ToList();
						overlay.IsVisible = false;
						if (agencyList.Count > 0)
                        {
							agencyPicker.ItemsSource = agencyList;
							// Selecting the first item makes the picker raise
							// SelectedIndexChanged, so agencySelectedIndex becomes 0 with no user
							// action.
							agencyPicker.SelectedItem = agencyList[0];
						}
                        else
                        {
							await DisplayAlert(AppResources.alert_alert, "No resources found. Your agency is not connected with LormeTor", AppResources.alert_ok);
							// With an empty list there is nothing to pick, so the page is closed
							// after the alert.
							await Navigation.PopAsync();
						}
					}
					else
					{
						overlay.IsVisible = false;
						await DisplayAlert(AppResources.alert_message, AppResources.alert_home_noAgencyConnect, AppResources.alert_ok);
					}
				}
			}
			catch (Exception e)
            {
				overlay.IsVisible = false;
				Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception in Call Agency List WS", new Segment.Model.Properties()
				{
					{"User Email", Settings.Email },
					{"Exception", e.StackTrace},
					{"Exception WS", Constants.getCallAgencyList },
					{ "Exception Message", e.Message },
					{ "Exception Class","CertificateHome/getAgencyList"}
				});
			}
		}

        /// <summary>
        /// Tapping the highlighted view button returns both tabs to their unselected look.
        /// </summary>
        private void btnViewCertificateSelected_Clicked(object sender, EventArgs es)
        {
            try
            {
				btnViewCertificateSelected.IsVisible = false;
				btnViewCertificateUnSelected.IsVisible = true;
				btnUploadCertificateSelected.IsVisible = false;
				btnUploadCertificateUnSelected.IsVisible = true;
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Highlights the view tab and shows the upload tab as unselected.
        /// </summary>
        private  void btnViewCertificateUnSelected_Clicked(object sender, EventArgs es)
        {
            try
            {
                btnViewCertificateSelected.IsVisible = true;
                btnViewCertificateUnSelected.IsVisible = false;
                btnUploadCertificateSelected.IsVisible = false;
                btnUploadCertificateUnSelected.IsVisible = true;
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Has the same effect as the view-selected handler: both tabs return to unselected.
        /// </summary>
        private void btnUploadVertificateSelected_Clicked(object sender, EventArgs es)
        {
            try
            {
                btnViewCertificateSelected.IsVisible = false;
                btnViewCertificateUnSelected.IsVisible = true;
                btnUploadCertificateSelected.IsVisible = false;
                btnUploadCertificateUnSelected.IsVisible = true;
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Highlights the upload tab and shows the view tab as unselected.
        /// </summary>
        private void btnUploadVertificateUnSelected_Clicked(object sender, EventArgs es)
        {
            try
            {
                btnViewCertificateSelected.IsVisible = false;
                btnViewCertificateUnSelected.IsVisible = true;
                btnUploadCertificateSelected.IsVisible = true;
                btnUploadCertificateUnSelected.IsVisible = false;
            }
            catch(Exception e)
            {

            }        
        }

        private void AgencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                agencySelectedIndex = agencyPicker.SelectedIndex;
            }
            catch
            {

            }
        }
    }
}
