/*
 * Loads the saved skin integrity record for the shift picked by indexValue and fills the form's
 * text fields, body-location selector and checkboxes from it. With full internet access it posts
 * the appointment and login identifiers to the getSkinIntegrityDetail web service and reads the
 * first returned record. Otherwise it reads the first row stored locally for the appointment
 * through dbOffline. Both paths walk the record's key/value issue entries the same way: the first
 * fourteen entries feed PainList and, when set, SelectedPainList, which is then given to comboBox,
 * while an entry whose key matches a known label checks the matching checkbox. Controls are only
 * filled or checked, never blanked or unchecked, and any exception is sent to Segment analytics
 * instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.XForms.ComboBox;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    public partial class SkinIntegrityForm : ContentPage
    {
        /// <summary>
        /// Callers await this to prefill the form. It returns nothing and shows its result only
        /// through the controls it changes, so a caller cannot tell a filled form from an empty
        /// record or a swallowed error.
        /// </summary>
        private async Task getDataResponse()
        {
            // Every failure below ends in the single catch at the end: a bad shift index, a
            // network error, a JSON parse error or an empty record list.
            try
            {
                // Only the Internet value takes the web path. ConstrainedInternet, Local, None and
                // Unknown all go to the local database branch.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // A client is created for each call and disposed when the block ends, after
                    // the response body has been fully read.
                    using (var client = new HttpClient())
                    {
                        // The loading indicator is shown only on the web path; the offline branch
                        // never touches it.
                        indicatorLayout.IsVisible = true;

                        // The request body is a JSON object with two properties, appointmentId and
                        // loginUUID, both taken from the shift entry at indexValue. If indexValue
                        // is out of range for shiftDetails_List, the indexer throws and the catch
                        // handles it.
                        JObject request_JSON = new JObject();
                        request_JSON.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        request_JSON.Add("loginUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID);
                        string reqJSON = JsonConvert.SerializeObject(request_JSON);

                        // Posts the body as UTF-8 application/json to the base URL plus the
                        // endpoint path. A non-success status does not throw here; it is tested
                        // below.
                        var request = await client.PostAsync(
                            Constants.baseUrl + "/SkinIntegrityWS/getSkinIntegrityDetail",
                            new StringContent(reqJSON, System.Text.Encoding.UTF8, "application/json"));
                        // The first analytics call logs the endpoint, status code and request body
                        // before the response is examined, so a failed status is still recorded.
                        Segment_Analytics.Segment_Webservice("/SkinIntegrityWS/getSkinIntegrityDetail", "",
                            request.StatusCode.ToString() ?? "", reqJSON);

                        // On a non-success status nothing is applied and execution drops to hiding
                        // the indicator, which leaves the form as it was.
                        if (request.IsSuccessStatusCode)
                        {
                            // IsSuccessStatusCode is already true inside this block, so this call
                            // does not throw here.
                            request.EnsureSuccessStatusCode();

                            // The body is read as a string once and used both for deserializing
                            // and for the second analytics call.
                            var response = await request.Content.ReadAsStringAsync();
                            ResSkinIntegrityModel responseJSON =
                                JsonConvert.DeserializeObject<ResSkinIntegrityModel>(response);
                            // The second analytics call pairs the status with the raw response
                            // text and the request body.
                            Segment_Analytics.Segment_Webservice("/SkinIntegrityWS/getSkinIntegrityDetail",
                                request.StatusCode.ToString() ?? "", response, reqJSON);

                            // A null list skips all filling and leaves FirstTime unchanged, but
                            // comboBox is still given SelectedPainList afterwards. A list that is
                            // not null but empty makes list[0] throw, which ends in the catch.
                            if (responseJSON.list != null)
                            {
                                // Only the first record in the list is used. Each text field is
                                // overwritten only when the stored value has visible characters,
                                // so a blank or whitespace value keeps whatever the control
                                // already showed.
                                if (!string.IsNullOrWhiteSpace(responseJSON.list[0].SkinIntake))
                                {
                                    intakeText.Text = responseJSON.list[0].SkinIntake;
                                }

                                if (!string.IsNullOrWhiteSpace(responseJSON.list[0].SkinNotIntake))
                                {
                                    notIntakeText.Text = responseJSON.list[0].SkinNotIntake;
                                }

                                if (!string.IsNullOrWhiteSpace(responseJSON.list[0].Comments))
                                {
                                    editorComments.Text = responseJSON.list[0].Comments;
                                }

                                // PainList is rebuilt from scratch. SelectedPainList, by contrast,
                                // is only appended to in this method, so items already in it stay.
                                PainList.Clear();

                                // i counts entries in response order and decides which of them
                                // count as body locations.
                                var i = 0;
                                foreach (var item in responseJSON.list[0].SkinIntegrityValues)
                                {
                                    // A new model is made for each entry, and the same instance
                                    // can go into both PainList and SelectedPainList.
                                    var bpList = new BodyPainModelForSkin();
                                    bpList.keys = item.Keys;
                                    bpList.values = item.values;

                                    // other is copied for every entry, but only the Other Describe
                                    // and Other Size checks below read it.
                                    bpList.other = item.Other;

                                    // Indices 0 to 13, the first fourteen entries, count as body
                                    // locations and go into PainList whatever their key. Later
                                    // entries are only matched against the checkbox labels below.
                                    // Example: an entry at index 2 keyed "3. Elbow Right" with
                                    // values true goes into both lists. One at index 4 keyed "5.
                                    // Chest" with values false goes into PainList only. One at
                                    // index 14 keyed "1. Shoulder Right" goes into neither.
                                    if (i <= 13)
                                    {
                                        // The fourteen branches below differ only in the key they
                                        // compare. An entry in this index range whose key matches
                                        // none of them still goes into PainList but is never
                                        // selected. Matching is an exact, case-sensitive string
                                        // comparison, and a null Keys would throw into the catch.
                                        if (item.Keys.Equals("1. Shoulder Right"))
                                        {
                                            // A key match alone is not enough: the entry is
                                            // selected only when values is true.
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("2. Shoulder Left"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("3. Elbow Right"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("4. Elbow Left"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("5. Chest"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("6. Hand Right"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("7. Hand Left"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("8. Knee Right"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("9. Knee Left"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("10. Foot Right"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("11. Foot Left"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("12. Back"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("13. Hips Right"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }
                                        else if (item.Keys.Equals("14. Hips Left"))
                                        {
                                            if (item.values)
                                            {
                                                SelectedPainList.Add(bpList);
                                            }
                                        }

                                        // This add comes after the selection check, so each entry
                                        // in this index range lands in PainList once, whether
                                        // selected or not.
                                        PainList.Add(bpList);
                                    }


                                    // From here each check runs for every entry whatever i is. It
                                    // compares the key against a label from AppResources and only
                                    // ever sets a checkbox to checked. A false value leaves the
                                    // box as it was rather than unchecking it.
                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinMarkBody) && item.values)
                                    {
                                        cbBackSheet.IsChecked = true;
                                    }


                                    // Each of these checks is independent, so several entries can
                                    // check several boxes, and a repeated key just sets the same
                                    // box again.
                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinMBroken) && item.values)
                                    {
                                        cbSkinBroken.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinTear) && item.values)
                                    {
                                        cbSkinTear.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinUnusual) && item.values)
                                    {
                                        cbSkinScars.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinUlcers) && item.values)
                                    {
                                        cbUlcers.IsChecked = true;
                                    }


                                    // The two Other entries use fixed English keys instead of
                                    // resource labels. The box is checked whenever values is true,
                                    // but the text and its frame are filled and shown only when
                                    // Other holds visible text. A true entry with blank Other
                                    // checks the box and leaves the frame's visibility unchanged.
                                    if (item.Keys.Equals("Other Describe") && item.values)
                                    {
                                        if (!string.IsNullOrWhiteSpace(item.Other))
                                        {
                                            entryOtherDescribe.Text = item.Other;
                                            fmOtherDesc.IsVisible = true;
                                        }

                                        cbOthersDescribe.IsChecked = true;
                                    }


                                    // Same pattern as Other Describe, applied to the size entry
                                    // with its own text field and frame.
                                    if (item.Keys.Equals("Other Size") && item.values)
                                    {
                                        if (!string.IsNullOrWhiteSpace(item.Other))
                                        {
                                            entryOtherSize.Text = item.Other;
                                            fmOtherSize.IsVisible = true;
                                        }

                                        cbSizeOther.IsChecked = true;
                                    }


                                    // The colour checks are independent, so a record with two
                                    // colour keys set true checks both boxes. Nothing here limits
                                    // them to a single choice.
                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinNormal) && item.values)
                                    {
                                        cbColorNormal.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinPink) && item.values)
                                    {
                                        cbColorPink.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinRed) && item.values)
                                    {
                                        cbColorRed.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinPurpleBlue) && item.values)
                                    {
                                        cbColorBlueP.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinYellow) && item.values)
                                    {
                                        cbColorYellow.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinBlack) && item.values)
                                    {
                                        cbColorBlack.IsChecked = true;
                                    }


                                    // The size checks work the same way and can be checked
                                    // alongside the Other Size box set above.
                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinSizeQuarter) && item.values)
                                    {
                                        cbSizeQuarter.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinSizeDime) && item.values)
                                    {
                                        cbSizeDime.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinSizeNickel) && item.values)
                                    {
                                        cbSizeNickle.IsChecked = true;
                                    }


                                    // The remaining labels follow the same key-and-value rule. An
                                    // entry past index 13 whose key matches no label has no effect
                                    // at all.
                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinCheckAmbulation) && item.values)
                                    {
                                        cbAmbulation.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinCheckTransfer) && item.values)
                                    {
                                        cbTransfer.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinCheckToileting) && item.values)
                                    {
                                        cbToiliting.IsChecked = true;
                                    }


                                    // Both the independent and the dependent boxes can end up
                                    // checked if the record sets both keys true; this loop does
                                    // not make them exclusive.
                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinCheckIndepend) && item.values)
                                    {
                                        cbIndependent.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinCheckDepend) && item.values)
                                    {
                                        cbDepend.IsChecked = true;
                                    }

                                    // The continence pair behaves the same way: each box follows
                                    // its own key, and neither clears the other.
                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinContinence) && item.values)
                                    {
                                        cbContienence.IsChecked = true;
                                    }

                                    if (item.Keys.Equals(Garsania.Resources.AppResources.lbl_SkinInContinence) && item.values)
                                    {
                                        cbInContinence.IsChecked = true;
                                    }

                                    // Incremented once at the end of each loop pass, so the index
                                    // test above sees 0 for the first entry.
                                    i++;
                                }

                                // Set only after a non-null list has been applied, so a null list
                                // or a non-success response leaves the flag unchanged.
                                FirstTime = true;
                            }

                            // Runs for any successful response, including one with a null list. It
                            // gives SelectedPainList to the combo box as its selection, so the
                            // combo shows the locations selected in the loop plus anything the
                            // list already held.
                            comboBox.SelectedItem = SelectedPainList;
                        }


                        // Reached after every completed web call, successful or not. An exception
                        // skips this line, and the catch hides the indicator instead.
                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    // The offline path reads the rows stored for the same appointment. Only
                    // appointmentId is used, not the login id, and only the first row is applied.
                    List<SkinIntegrityTable> resultSkinList =
                        (await dbOffline.GetSkinIntegrityData(Shift_Summaries.shiftDetails_List[indexValue]
                            .appointmentId)).ToList();

                    // An empty result leaves the form, FirstTime and comboBox untouched. The web
                    // path, by contrast, assigns comboBox even when it has no list.
                    if (resultSkinList.Count > 0)
                    {
                        // Same whitespace rule as the web path: stored text replaces the control's
                        // content only when it has visible characters.
                        if (!string.IsNullOrWhiteSpace(resultSkinList[0].SkinIntake))
                        {
                            intakeText.Text = resultSkinList[0].SkinIntake;
                        }

                        if (!string.IsNullOrWhiteSpace(resultSkinList[0].SkinNotIntake))
                        {
                            notIntakeText.Text = resultSkinList[0].SkinNotIntake;
                        }

                        if (!string.IsNullOrWhiteSpace(resultSkinList[0].Comments))
                        {
                            editorComments.Text = resultSkinList[0].Comments;
                        }

                        // PainList is rebuilt and SelectedPainList only appended to, as on the web
                        // path.
                        PainList.Clear();

                        // The position counter starts at 0 for the stored list.
                        int i = 0;
                        // ListSkinIssues carries the same key, value and other data as the web
                        // response's SkinIntegrityValues, under lower-case member names, and goes
                        // through the same rules.
                        foreach (var item in resultSkinList[0].ListSkinIssues)
                        {
                            var bpList = new BodyPainModelForSkin();
                            bpList.keys = item.keys;
                            bpList.values = item.values;

                            bpList.other = item.other;

                            // The first fourteen stored entries again form the body-location list.
                            // The result therefore depends on the stored order of ListSkinIssues:
                            // a row saved in another order would put different entries into
                            // PainList.
                            if (i <= 13)
                            {
                                // Exact match against the fourteen fixed location strings. A true
                                // value selects the entry, and a null keys would throw into the
                                // catch.
                                if (item.keys.Equals("1. Shoulder Right"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("2. Shoulder Left"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("3. Elbow Right"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("4. Elbow Left"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("5. Chest"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("6. Hand Right"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("7. Hand Left"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("8. Knee Right"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("9. Knee Left"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("10. Foot Right"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("11. Foot Left"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("12. Back"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("13. Hips Right"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }
                                else if (item.keys.Equals("14. Hips Left"))
                                {
                                    if (item.values)
                                    {
                                        SelectedPainList.Add(bpList);
                                    }
                                }

                                // Every entry among the first fourteen is kept, whether selected
                                // or not.
                                PainList.Add(bpList);
                            }


                            // The checkbox mapping is identical to the web path: a matching key
                            // with a true value checks the box, and nothing is unchecked.
                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinMarkBody) && item.values)
                            {
                                cbBackSheet.IsChecked = true;
                            }


                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinMBroken) && item.values)
                            {
                                cbSkinBroken.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinTear) && item.values)
                            {
                                cbSkinTear.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinUnusual) && item.values)
                            {
                                cbSkinScars.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinUlcers) && item.values)
                            {
                                cbUlcers.IsChecked = true;
                            }


                            // For the Other entries, the box follows values alone. The text field
                            // and frame are filled and shown only when other has visible text.
                            if (item.keys.Equals("Other Describe") && item.values)
                            {
                                if (!string.IsNullOrWhiteSpace(item.other))
                                {
                                    entryOtherDescribe.Text = item.other;
                                    fmOtherDesc.IsVisible = true;
                                }

                                cbOthersDescribe.IsChecked = true;
                            }


                            // Same rule for the size entry, with its own text field and frame.
                            if (item.keys.Equals("Other Size") && item.values)
                            {
                                if (!string.IsNullOrWhiteSpace(item.other))
                                {
                                    entryOtherSize.Text = item.other;
                                    fmOtherSize.IsVisible = true;
                                }

                                cbSizeOther.IsChecked = true;
                            }


                            // Colour, size and the later groups again only set boxes, so several
                            // in one group can end up checked.
                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinNormal) && item.values)
                            {
                                cbColorNormal.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinPink) && item.values)
                            {
                                cbColorPink.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinRed) && item.values)
                            {
                                cbColorRed.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinPurpleBlue) && item.values)
                            {
                                cbColorBlueP.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinYellow) && item.values)
                            {
                                cbColorYellow.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinBlack) && item.values)
                            {
                                cbColorBlack.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinSizeQuarter) && item.values)
                            {
                                cbSizeQuarter.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinSizeDime) && item.values)
                            {
                                cbSizeDime.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinSizeNickel) && item.values)
                            {
                                cbSizeNickle.IsChecked = true;
                            }


                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinCheckAmbulation) && item.values)
                            {
                                cbAmbulation.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinCheckTransfer) && item.values)
                            {
                                cbTransfer.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinCheckToileting) && item.values)
                            {
                                cbToiliting.IsChecked = true;
                            }


                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinCheckIndepend) && item.values)
                            {
                                cbIndependent.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinCheckDepend) && item.values)
                            {
                                cbDepend.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinContinence) && item.values)
                            {
                                cbContienence.IsChecked = true;
                            }

                            if (item.keys.Equals(Garsania.Resources.AppResources.lbl_SkinInContinence) && item.values)
                            {
                                cbInContinence.IsChecked = true;
                            }

                            // Advances the position counter used by the fourteen-entry test.
                            i++;
                        }

                        // Set only when a stored row was applied.
                        FirstTime = true;

                        // This sits inside the Count check, so the combo box is assigned only when
                        // an offline row exists.
                        comboBox.SelectedItem = SelectedPainList;
                    }
                }
            }
            catch (Exception exception)
            {
                // Hides the indicator the web path may have left showing; on the offline path it
                // was never shown. Controls filled before the exception stay filled, so a failure
                // partway through the loop can leave a partly populated form.
                indicatorLayout.IsVisible = false;
                // The exception is sent as a Segment "Exception" event keyed by the stored phone
                // number, with stack trace, message, class and method name. It is then swallowed,
                // so the awaiting caller sees a normal completion.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties {
                    {"Exception ", exception.StackTrace},
                    {"Exception Message ", exception.Message},
                    {"Exception Class ", "SkinIntegrityForm"},
                    {"Exception Method ", "getDataResponse"}
                });
            }
        }
    }
}
