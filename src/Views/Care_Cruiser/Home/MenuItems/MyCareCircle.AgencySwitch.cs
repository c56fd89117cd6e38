/*
 * Lets a user who belongs to several agencies pick one and moves the session over to it.
 * SwitchAgencies picks an index into the static agencyData list and hands it to
 * AgencySwitchClicked. It picks directly when there is one entry and through an action sheet
 * otherwise. AgencySwitchClicked uses two Preferences markers, switchAgencyKey and
 * switchAgencyIndex, to refuse a new switch while one is in progress. It then posts a
 * switch_agency grant, stores the returned ClientToken, fetches and saves the agency details, and
 * pushes a new MyCareCircle page. agencyData must be filled before either method runs, since every
 * step indexes into it.
 */
using Garsania.CustomViews;
using Garsania.LocalData;
using Garsania.Models.ResponseJSON;
using Garsania.CustomViews.Behaviors;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Net.Http;
using Xamarin.Essentials;
using System;
using Syncfusion.SfChat.XForms;
using Garsania.Views.Popups;
using Plugin.Settings;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems
{
    public partial class MyCareCircle : ContentPage
    {
        /// <summary>
        /// Static, so it is shared by every MyCareCircle instance. Positions in this list are the
        /// indexes kept in App.indexValue and in the switchAgencyIndex preference.
        /// </summary>
        public static List<ResponseJson_AgencySpecificData> agencyData = new List<ResponseJson_AgencySpecificData>(); //getting Agency details
        public async void SwitchAgencies()
        {
            // With exactly one agency there is no prompt, and index 0 is switched to directly.
            if (agencyData.Count == 1)
            {
                AgencySwitchClicked(0, false);
            }
            else
            {
                // App.agencyId is set to 0 after any switch to an index other than 1. Both 0 and
                // null therefore lead to a prompt the user cannot cancel.
                if (App.agencyId == 0 || App.agencyId == null)
                {
                    string result;
                    // Cancel or a dismissed sheet (null) reopens the sheet, so this loop only ends
                    // once a company name is chosen.
                    do
                    {
                        result = await this.DisplayActionSheet(
                            "Select the any of the Agency to Switch",
                            "Cancel",
                            null,
                            (from r in MyCareCircle.agencyData
                             select r.companyName).ToArray());
                    } while (result == null || result == "Cancel");

                    // Matching is by companyName, so if two agencies share a name, FindIndex
                    // returns the first one.
                    var selectedIndex = MyCareCircle.agencyData.FindIndex(r => r.companyName == result);
                    AgencySwitchClicked(selectedIndex, false);
                }
                else
                {
                    var result = await this.DisplayActionSheet(
                            "Select the any of the Agency to Switch",
                            "Cancel",
                            null,
                            (from i in MyCareCircle.agencyData select i.companyName).ToArray());

                    if (result != null && result != "Cancel")
                    {
                        // App.indexValue holds the index last switched to. For example, if
                        // indexValue is 2 and the user picks the entry at index 2, nothing is
                        // called.
                        var index = App.indexValue;
                        var selectedIndex = MyCareCircle.agencyData.FindIndex(i => i.companyName == result);

                        if (selectedIndex != index)
                        {
                            AgencySwitchClicked(selectedIndex, false);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }

        //if user having Mulitple Agencies then he can Switch the agency using below code
        public async Task AgencySwitchClicked(int index, bool switchAgency)
        {
            var selectedAgencyID = -1;
            var agencyNameAndAccessToken = string.Empty;

            // When switchAgency is true, the agency id comes from entry 0. The markers, the
            // switch_token and the saved token further down still read agencyData[index].
            if (switchAgency)
            {
                selectedAgencyID = (int)MyCareCircle.agencyData[0].agencyId;
                agencyNameAndAccessToken = MyCareCircle.agencyData[0].companyName + "|" + MyCareCircle.agencyData[0].clientAccessToken;
            }
            else
            {
                selectedAgencyID = (int)MyCareCircle.agencyData[index].agencyId;
                agencyNameAndAccessToken = MyCareCircle.agencyData[index].companyName + "|" + MyCareCircle.agencyData[index].clientAccessToken;
            }


            // A switch needs a stored UserToken. Without one, only an alert is shown.
            var currentToken = Preferences.Get("UserToken", null);
            if (currentToken != null)
            {
                try
                {
                    // An empty switchAgencyKey means no switch is in progress. A non-empty value
                    // sends this call to the "please wait" branch.
                    string CacheDataSwitchAgency = Preferences.Get(Constants.switchAgencyKey, null);
                    if (string.IsNullOrEmpty(CacheDataSwitchAgency))
                    {

                        // The marker is written before any await, so a second call made during the
                        // delay or the requests already finds it set.
                        Preferences.Set(Constants.switchAgencyKey, MyCareCircle.agencyData[index].companyName.ToString());
                        // switchAgencyIndex is a second marker. It is also reset to "" when a
                        // switch ends, whether it succeeded or failed.
                        string CacheDataSwitchAgencyIndex = Preferences.Get(Constants.switchAgencyIndex, null);
                        // Both markers must be empty to go on. A leftover switchAgencyIndex on its
                        // own makes the else branch clear both markers without switching.
                        if (string.IsNullOrEmpty(CacheDataSwitchAgencyIndex))
                        {
                            Preferences.Set(Constants.switchAgencyIndex, index.ToString());
                            Preferences.Set(Constants.switchAgencyToken, MyCareCircle.agencyData[index].clientAccessToken.ToString());
                            // Kept so the index can be put back if the agency details cannot be
                            // loaded.
                            var previousIndexValue = App.indexValue;
                            App.indexValue = index;
                            // The markers are already set during this five-second wait, so
                            // repeated taps get the "please wait" alert instead of starting a
                            // second switch.
                            await Task.Delay(5000);
                            this.overlay.IsVisible = true;
                            var client = new HttpClient();
                            client.BaseAddress = new Uri(Constants.BASE_URL);
                            List<KeyValuePair<string, string>> keyValues = new List<KeyValuePair<string, string>>();
                            // The form-encoded body carries the switch_agency grant, the app's
                            // client credentials, the chosen agency id and that agency's
                            // clientAccessToken as switch_token.
                            keyValues.Add(new KeyValuePair<string, string>("grant_type", "switch_agency"));
                            keyValues.Add(new KeyValuePair<string, string>("client_id", Constants.CLIENT_ID));
                            keyValues.Add(new KeyValuePair<string, string>("client_secret", Constants.CLIENT_SECRET));
                            keyValues.Add(new KeyValuePair<string, string>("agency_id", selectedAgencyID.ToString()));
                            keyValues.Add(new KeyValuePair<string, string>("switch_token", MyCareCircle.agencyData[index].clientAccessToken));

                            var accessTokenRequest = await client.PostAsync("/auth/v1/token", new FormUrlEncodedContent(keyValues));
                            if (accessTokenRequest.IsSuccessStatusCode)
                            {
                                var jsonContent = await accessTokenRequest.Content.ReadAsStringAsync();
                                var deserializeObject =
                                    JsonConvert.DeserializeObject<ResponseJson_AccessToken>(jsonContent);
                                // The previous ClientToken is captured here so it can be put back
                                // if the details request fails.
                                var previousClientToken = Preferences.Get("ClientToken", null);
                                Preferences.Set("ClientToken", deserializeObject.clientAccessToken);
                                var agencyDataRequest = await ApiHelper.GetRequest(
                                    Constants.BASE_URL + Constants.GET_AGENCY_DETAILS_ENDPOINT_URL_V3 +
                                    Constants.agencyCdn + selectedAgencyID);
                                // A null response, a non-success status or an empty data list all
                                // leave firstOrDefault null below.
                                var jsonResult = agencyDataRequest != null && agencyDataRequest.IsSuccessStatusCode ? await agencyDataRequest.Content.ReadAsStringAsync() : null;
                                var dsObj = jsonResult == null ? null : JsonConvert.DeserializeObject<ResponseJsons_Agency>(jsonResult);
                                var firstOrDefault = dsObj?.data?.FirstOrDefault();
                                this.overlay.IsVisible = false;
                                // Rollback: the ClientToken, App.indexValue and both markers go
                                // back to their earlier state, and the user is asked to retry.
                                if (firstOrDefault == null)
                                {
                                    Preferences.Set("ClientToken", previousClientToken);
                                    App.indexValue = previousIndexValue;
                                    Preferences.Set(Constants.switchAgencyKey, "");
                                    Preferences.Set(Constants.switchAgencyIndex, "");
                                    await this.DisplayAlert("Garsania", "Unable to load agency details. Please try again", "OK");
                                    return;
                                }
                                // The saved record is stamped with the selected agency id and the
                                // chosen entry's access token, so the local database holds the
                                // values used for the switch.
                                firstOrDefault.agencyId = selectedAgencyID;
                                firstOrDefault.clientAccessToken = MyCareCircle.agencyData[index].clientAccessToken.ToString();
                                await App.database.SaveContentAsync(firstOrDefault);

                                // This value goes through CrossSettings, a separate store from the
                                // Preferences calls used elsewhere in this method.
                                CrossSettings.Current.AddOrUpdateValue(Constants.NavigateToPage, "my_care_circle");
                                Preferences.Set(Constants.switchAgencyKey, "");
                                // The page flag is false only when switching to entry 0. For
                                // example, if agencyData[0].agencyId is 7 and 7 was selected, the
                                // new page is MyCareCircle(false).
                                if (selectedAgencyID == (int)MyCareCircle.agencyData[0].agencyId)
                                {
                                    await Navigation.PushAsync(new MyCareCircle(false));
                                }
                                else
                                {
                                    await Navigation.PushAsync(new MyCareCircle(true));
                                }

                                // Only index 1 gives agencyId 1. Index 0, 2 or higher gives 0,
                                // which makes the next SwitchAgencies prompt mandatory.
                                if (index == 1)
                                {
                                    App.agencyId = 1;
                                }
                                else
                                {
                                    App.agencyId = 0;
                                }


                                // The index marker is cleared only after navigation and the
                                // agencyId update, unlike switchAgencyKey, which is cleared before
                                // navigation.
                                Preferences.Set(Constants.switchAgencyIndex, "");

                            }
                            else
                            {
                                // On a non-success token response, the body is read as an error
                                // object and its message is shown to the user.
                                var jsonContent = await accessTokenRequest.Content.ReadAsStringAsync();
                                var deserializeObject =
                                    JsonConvert.DeserializeObject<ResponseJson_Error>(jsonContent);
                                this.overlay.IsVisible = false;
                                Preferences.Set(Constants.switchAgencyKey, "");
                                Preferences.Set(Constants.switchAgencyIndex, "");
                                await this.DisplayAlert("Garsania", deserializeObject.message, "OK");
                            }
                        }
                        else
                        {
                            // Clears both markers without making any request.
                            Preferences.Set(Constants.switchAgencyKey, "");
                            Preferences.Set(Constants.switchAgencyIndex, "");
                        }
                    }
                    else
                    {
                        // Another switch holds the markers, so they are not cleared.
                        // switchAgencyKey is overwritten with this call's company name.
                        this.overlay.IsVisible = false;
                        Preferences.Set(Constants.switchAgencyKey, MyCareCircle.agencyData[index].companyName.ToString());
                        await DisplayAlert("Alert", "Please wait until previous agency to finish", "OK");
                    }
                }
                catch (FeatureNotSupportedException fnsEx)
                {
                    // Feature not supported on device
                }
                catch (Exception ex)
                {
                    // Any other exception, such as a failed PostAsync, hides the overlay, clears
                    // both markers and shows the same connection message each time.
                    this.overlay.IsVisible = false;
                    Preferences.Set(Constants.switchAgencyKey, "");
                    Preferences.Set(Constants.switchAgencyIndex, "");
                    await DisplayAlert("Garsania", "Connection timed out. Please check your connection and try again", "OK");        // Other error has occurred.
                }
            }
            else
            {
                // This alert is shown on Application.Current.MainPage rather than on this page.
                await Application.Current.MainPage.DisplayAlert("Alert", "Please Login to Switch Your Existing Account", "Ok");
            }
        }
    }
}
