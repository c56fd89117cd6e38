/*
 * Loads the saved pain ratings for the selected shift and shows them on the page as one
 * highlighted face for each body area. With full internet access it posts the shift's appointment
 * id and the session token to the pain web service, reads the JSON reply and, when the response
 * code is 102, walks each entry in its datalist. Without that access it reads the same ratings
 * from the offline database instead. In both paths each of the fourteen areas stores its raw
 * rating text in a page member and sets the face image that matches one of five localized rating
 * labels. The busy indicator is shown only around the web request, and failures that reach either
 * catch block are sent as analytics events instead of being rethrown.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    public partial class Pain : ContentPage
    {

        /// <summary>
        /// Reads Shift_Summaries.shiftDetails_List at indexValue, so indexValue must point to a
        /// valid entry before the call. Otherwise the online path throws while building the request
        /// body and the offline path throws at the database call, and each case ends in a catch.
        /// View properties are set after awaits, and await resumes on the captured context, so the
        /// method is expected to start on the UI thread.
        /// </summary>
        public async Task CallServicegetPain()
        {
            // This outer try wraps both branches. The offline branch has its own catch, so in
            // practice this handler receives failures from the online request and its parsing:
            // network errors, non-success status codes, bad JSON, and a missing or mistyped
            // datalist.
            try
            {
                // Only the Internet value selects the web path. None, Local, ConstrainedInternet
                // and Unknown all fall through to the offline database read, so a device on a
                // captive or limited network reads local data.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // The indicator is shown before the request and hidden at line 54, after the
                    // response is read. If the post, the status check or the JSON parse throws,
                    // the outer catch runs and hides the indicator.
                    indicatorLayout.IsVisible = true;
                    // The indicator must be started before the first await so it is visible while
                    // the post and the read are pending.
                    actIndicator2.IsVisible = true;
                    actIndicator2.IsRunning = true;
                    // A new client is created for each call and disposed when the using block
                    // ends. Both return statements below leave through this block, so the client
                    // is released on every path.
                    using (var cl = new HttpClient())
                    {
                        // The service receives a form-encoded body with exactly two fields, the
                        // appointment id of the selected shift and the session token. A wrong
                        // indexValue throws here, before any network traffic, and the outer catch
                        // hides the indicator.
                        var keyValues = new List<KeyValuePair<string, string>>
                            {

                                new KeyValuePair <string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                                new KeyValuePair <string, string>("jwtToken", Settings.SessionId),
                            };
                        // FormUrlEncodedContent escapes each key and value, so ids or tokens with
                        // reserved characters are sent intact.
                        var c = new FormUrlEncodedContent(keyValues);

                        // The endpoint is the base URL joined with the pain service path by plain
                        // string concatenation, so one of the two constants must supply the
                        // separating slash.
                        var response = await cl.PostAsync(Constants.baseUrl + Constants.getPainWS, c);
                        // A non-2xx status throws HttpRequestException here, which skips parsing
                        // and goes to the outer catch. That catch hides the indicator and tracks
                        // the error, and no icon is changed.
                        response.EnsureSuccessStatusCode();

                        // The body is read as a complete string before parsing, because the same
                        // text is passed to analytics below.
                        var responseString = await response.Content.ReadAsStringAsync();
                        // Parsing into a JObject requires the reply to be a JSON object. A JSON
                        // array or invalid text throws, and the outer catch handles it.
                        var data = JsonConvert.DeserializeObject<JObject>(responseString);

                        // ToString on the token turns both "102" and 102 into the text 102, so the
                        // check below accepts the code whether the server sends it as a string or
                        // as a number. An absent key gives "", which matches no code.
                        var responseCode = data.GetValue("responseCode")?.ToString() ?? "";
                        // The web-service call is logged with the endpoint, code and full body
                        // before the code is checked, so failed replies with a parseable body are
                        // recorded too.
                        Segment_Analytics.Segment_Webservice(Constants.getPainWS, responseCode, responseString, "");

                        // The indicator is hidden before the icons are set, so even a reply with a
                        // non-102 code or an empty datalist leaves the page idle.
                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsVisible = false;
                        actIndicator2.IsRunning = false;

                        // Only code 102 updates the page. Any other code, including "", goes
                        // straight to the return further down with no message and no change to the
                        // icons.
                        if (responseCode.Equals("102"))
                        {
                            // If datalist is missing, the cast yields null and the foreach throws.
                            // If it is not an array, or an element is not an object, the cast
                            // throws. Either way the outer catch handles it. An empty array
                            // changes nothing. With several entries each one is applied in order:
                            // the text members end with the last entry's values, and face icons
                            // set by earlier entries stay set, because nothing here clears the
                            // other faces.
                            foreach (JObject j2 in (JArray)data.GetValue("datalist"))
                            {
                                // Each area has its own try, so a failure in one area does not
                                // stop the remaining areas of the same entry. These catches record
                                // nothing.
                                try
                                {
                                    // A missing or null key becomes "", which matches none of the
                                    // five ratings, so no icon for this area changes. The match is
                                    // against the labels the faces save, ordinal and case-sensitive.
                                    strShoulderRight = j2.GetValue("shoulderR")?.ToString() ?? "";
                                    // The labels are tested in the order Rad, Good, Meh, Bad,
                                    // Awful, and the first equal one wins. For example, a
                                    // shoulderR value equal to lbl_Meh sets only icon_meh_mood1 to
                                    // meh.png and leaves the other four faces of area 1 as they
                                    // were.
                                    if ((j2.GetValue("shoulderR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood1.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("shoulderR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood1.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("shoulderR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood1.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("shoulderR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood1.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("shoulderR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood1.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 2 reads key shoulderL, fills strShoulderLeft and uses the
                                // faces numbered 2. The chain and its first-match order are the
                                // same as for area 1.
                                try
                                {
                                    // The text is stored even when it matches no label, so an
                                    // unknown value from the server is kept while every face of
                                    // this area stays unchanged.
                                    strShoulderLeft = j2.GetValue("shoulderL")?.ToString() ?? "";
                                    if ((j2.GetValue("shoulderL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood2.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("shoulderL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood2.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("shoulderL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood2.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("shoulderL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood2.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("shoulderL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood2.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 3 maps key elbowR to strElbowRight and the faces numbered
                                // 3. JSON key names are case-sensitive here, so "ElbowR" in a
                                // reply would read as absent.
                                try
                                {
                                    // Each key is read again inside every condition. The reads
                                    // return the same token, so the stored text and the compared
                                    // text always agree.
                                    strElbowRight = j2.GetValue("elbowR")?.ToString() ?? "";
                                    if ((j2.GetValue("elbowR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood3.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("elbowR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood3.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("elbowR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood3.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("elbowR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood3.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("elbowR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood3.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 4 maps key elbowL to strElbowLeft and the faces numbered 4.
                                try
                                {
                                    // Given an elbowL value equal to lbl_Bad, the chain passes the
                                    // Rad, Good and Meh tests and sets icon_bad_mood4 to Bad.png,
                                    // the one image name here that starts with a capital letter.
                                    strElbowLeft = j2.GetValue("elbowL")?.ToString() ?? "";
                                    if ((j2.GetValue("elbowL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood4.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("elbowL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood4.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("elbowL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood4.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("elbowL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood4.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("elbowL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood4.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 5 maps key chest to strChest and the faces numbered 5.
                                // Chest is one of only two areas without a left and right pair.
                                // Back is the other.
                                try
                                {
                                    strChest = j2.GetValue("chest")?.ToString() ?? "";
                                    if ((j2.GetValue("chest")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood5.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("chest")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood5.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("chest")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood5.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("chest")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood5.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("chest")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood5.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 6 maps key handR to strHandRight and the faces numbered 6.
                                try
                                {
                                    strHandRight = j2.GetValue("handR")?.ToString() ?? "";
                                    if ((j2.GetValue("handR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood6.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("handR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood6.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("handR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood6.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("handR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood6.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("handR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood6.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 7 maps key handL to strHandLeft and the faces numbered 7.
                                try
                                {
                                    strHandLeft = j2.GetValue("handL")?.ToString() ?? "";
                                    if ((j2.GetValue("handL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood7.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("handL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood7.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("handL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood7.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("handL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood7.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("handL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood7.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 8 maps key kneeR to strKneeRight and the faces numbered 8.
                                try
                                {
                                    strKneeRight = j2.GetValue("kneeR")?.ToString() ?? "";
                                    if ((j2.GetValue("kneeR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood8.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("kneeR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood8.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("kneeR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood8.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("kneeR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood8.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("kneeR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood8.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 9 maps key kneeL to strKneeLeft and the faces numbered 9.
                                try
                                {
                                    strKneeLeft = j2.GetValue("kneeL")?.ToString() ?? "";
                                    if ((j2.GetValue("kneeL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood9.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("kneeL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood9.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("kneeL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood9.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("kneeL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood9.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("kneeL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood9.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 10 maps key footR to strFootRight and the faces numbered
                                // 10.
                                try
                                {
                                    strFootRight = j2.GetValue("footR")?.ToString() ?? "";
                                    if ((j2.GetValue("footR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood10.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("footR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood10.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("footR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood10.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("footR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood10.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("footR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood10.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 11 maps key footL to strFootLeft and the faces numbered 11.
                                try
                                {
                                    strFootLeft = j2.GetValue("footL")?.ToString() ?? "";
                                    if ((j2.GetValue("footL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood11.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("footL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood11.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("footL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood11.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("footL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood11.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("footL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood11.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };
                                // Area 12 maps key back to strBack and the faces numbered 12. In
                                // key order this area comes between the feet and the hips, so the
                                // face numbers follow this code order rather than body position.
                                try
                                {
                                    strBack = j2.GetValue("back")?.ToString() ?? "";
                                    if ((j2.GetValue("back")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood12.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("back")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood12.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("back")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood12.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("back")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood12.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("back")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood12.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 13 maps key hipR to strHipsRight and the faces numbered 13.
                                // The key is singular while the member name is plural.
                                try
                                {
                                    strHipsRight = j2.GetValue("hipR")?.ToString() ?? "";
                                    if ((j2.GetValue("hipR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood13.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("hipR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood13.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("hipR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood13.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("hipR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood13.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("hipR")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood13.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };

                                // Area 14 maps key hipL to strHipsLeft and the faces numbered 14.
                                // It is the last area handled for each datalist entry.
                                try
                                {
                                    strHipsLeft = j2.GetValue("hipL")?.ToString() ?? "";
                                    if ((j2.GetValue("hipL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Rad))
                                    {
                                        icon_smile_mood14.Source = "smile.png";
                                    }
                                    else if ((j2.GetValue("hipL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Good))
                                    {
                                        icon_good_mood14.Source = "good.png";
                                    }
                                    else if ((j2.GetValue("hipL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Meh))
                                    {
                                        icon_meh_mood14.Source = "meh.png";
                                    }
                                    else if ((j2.GetValue("hipL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Bad))
                                    {
                                        icon_bad_mood14.Source = "Bad.png";
                                    }
                                    else if ((j2.GetValue("hipL")?.ToString() ?? "").Equals(Garsania.Resources.AppResources.lbl_Awful))
                                    {
                                        icon_awful_mood14.Source = "awful.png";
                                    }
                                }
                                catch (Exception) { };
                            }
                            // Leaves after all datalist entries are applied, so the offline read
                            // below never runs once the web reply has been used.
                            return;
                        }
                        // A reply with a code other than 102 ends the method here with the page
                        // unchanged and no fallback to the offline database.
                        return;
                    }
                }
                else
                {
                    // This catch is separate from the outer one, so offline failures are tracked
                    // here and the outer handler does not run for them.
                    try
                    {
                        // The indicator was not started on this path. These lines make sure it is
                        // hidden in case an earlier call left it showing.
                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsVisible = false;
                        actIndicator2.IsRunning = false;
                        // The local rows are filtered by the same appointment id the web request
                        // would send. ToList materializes them so the first row can be read by
                        // index.
                        var data = (await dbOffline.GetPain(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                        int count = data.Count;

                        // Only the first row is used. An empty result throws
                        // ArgumentOutOfRangeException here, before any member or icon is set, and
                        // the catch below records it.
                        strShoulderRight = data[0].ShoulderR;
                        // Unlike the web path, there is no fallback to "" and no try for each
                        // area. A null column throws on Equals, which skips every later area while
                        // the areas before it keep their values. For example, a null ElbowL leaves
                        // areas 1 to 3 set and 4 to 14 untouched.
                        if (data[0].ShoulderR.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood1.Source = "smile.png";
                        }
                        else if (data[0].ShoulderR.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood1.Source = "good.png";
                        }
                        else if (data[0].ShoulderR.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood1.Source = "meh.png";
                        }
                        else if (data[0].ShoulderR.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood1.Source = "Bad.png";
                        }
                        else if (data[0].ShoulderR.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood1.Source = "awful.png";
                        }

                        // Area 2, shoulder left, uses the faces numbered 2, the same numbering as
                        // the web path. The numbers must stay in step in both places for the local
                        // and the remote data to light the same faces.
                        strShoulderLeft = data[0].ShoulderL;
                        if (data[0].ShoulderL.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood2.Source = "smile.png";
                        }
                        else if (data[0].ShoulderL.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood2.Source = "good.png";
                        }
                        else if (data[0].ShoulderL.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood2.Source = "meh.png";
                        }
                        else if (data[0].ShoulderL.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood2.Source = "Bad.png";
                        }
                        else if (data[0].ShoulderL.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood2.Source = "awful.png";
                        }

                        // Area 3, elbow right, uses the faces numbered 3.
                        strElbowRight = data[0].ElbowR;
                        if (data[0].ElbowR.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood3.Source = "smile.png";
                        }
                        else if (data[0].ElbowR.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood3.Source = "good.png";
                        }
                        else if (data[0].ElbowR.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood3.Source = "meh.png";
                        }
                        else if (data[0].ElbowR.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood3.Source = "Bad.png";
                        }
                        else if (data[0].ElbowR.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood3.Source = "awful.png";
                        }

                        // Area 4, elbow left, uses the faces numbered 4.
                        strElbowLeft = data[0].ElbowL;
                        if (data[0].ElbowL.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood4.Source = "smile.png";
                        }
                        else if (data[0].ElbowL.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood4.Source = "good.png";
                        }
                        else if (data[0].ElbowL.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood4.Source = "meh.png";
                        }
                        else if (data[0].ElbowL.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood4.Source = "Bad.png";
                        }
                        else if (data[0].ElbowL.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood4.Source = "awful.png";
                        }

                        // Area 5, chest, uses the faces numbered 5.
                        strChest = data[0].Chest;
                        if (data[0].Chest.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood5.Source = "smile.png";
                        }
                        else if (data[0].Chest.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood5.Source = "good.png";
                        }
                        else if (data[0].Chest.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood5.Source = "meh.png";
                        }
                        else if (data[0].Chest.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood5.Source = "Bad.png";
                        }
                        else if (data[0].Chest.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood5.Source = "awful.png";
                        }

                        // Area 6, hand right, uses the faces numbered 6.
                        strHandRight = data[0].HandR;
                        if (data[0].HandR.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood6.Source = "smile.png";
                        }
                        else if (data[0].HandR.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood6.Source = "good.png";
                        }
                        else if (data[0].HandR.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood6.Source = "meh.png";
                        }
                        else if (data[0].HandR.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood6.Source = "Bad.png";
                        }
                        else if (data[0].HandR.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood6.Source = "awful.png";
                        }

                        // Area 7, hand left, uses the faces numbered 7.
                        strHandLeft = data[0].HandL;
                        if (data[0].HandL.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood7.Source = "smile.png";
                        }
                        else if (data[0].HandL.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood7.Source = "good.png";
                        }
                        else if (data[0].HandL.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood7.Source = "meh.png";
                        }
                        else if (data[0].HandL.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood7.Source = "Bad.png";
                        }
                        else if (data[0].HandL.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood7.Source = "awful.png";
                        }

                        // Area 8, knee right, uses the faces numbered 8.
                        strKneeRight = data[0].KneeR;
                        if (data[0].KneeR.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood8.Source = "smile.png";
                        }
                        else if (data[0].KneeR.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood8.Source = "good.png";
                        }
                        else if (data[0].KneeR.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood8.Source = "meh.png";
                        }
                        else if (data[0].KneeR.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood8.Source = "Bad.png";
                        }
                        else if (data[0].KneeR.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood8.Source = "awful.png";
                        }

                        // Area 9, knee left, uses the faces numbered 9.
                        strKneeLeft = data[0].KneeL;
                        if (data[0].KneeL.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood9.Source = "smile.png";
                        }
                        else if (data[0].KneeL.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood9.Source = "good.png";
                        }
                        else if (data[0].KneeL.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood9.Source = "meh.png";
                        }
                        else if (data[0].KneeL.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood9.Source = "Bad.png";
                        }
                        else if (data[0].KneeL.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood9.Source = "awful.png";
                        }

                        // Area 10, foot right, uses the faces numbered 10.
                        strFootRight = data[0].FootR;
                        if (data[0].FootR.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood10.Source = "smile.png";
                        }
                        else if (data[0].FootR.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood10.Source = "good.png";
                        }
                        else if (data[0].FootR.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood10.Source = "meh.png";
                        }
                        else if (data[0].FootR.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood10.Source = "Bad.png";
                        }
                        else if (data[0].FootR.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood10.Source = "awful.png";
                        }

                        // Area 11, foot left, uses the faces numbered 11.
                        strFootLeft = data[0].FootL;
                        if (data[0].FootL.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood11.Source = "smile.png";
                        }
                        else if (data[0].FootL.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood11.Source = "good.png";
                        }
                        else if (data[0].FootL.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood11.Source = "meh.png";
                        }
                        else if (data[0].FootL.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood11.Source = "Bad.png";
                        }
                        else if (data[0].FootL.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood11.Source = "awful.png";
                        }

                        // Area 12, back, uses the faces numbered 12.
                        strBack = data[0].Back;
                        if (data[0].Back.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood12.Source = "smile.png";
                        }
                        else if (data[0].Back.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood12.Source = "good.png";
                        }
                        else if (data[0].Back.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood12.Source = "meh.png";
                        }
                        else if (data[0].Back.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood12.Source = "Bad.png";
                        }
                        else if (data[0].Back.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood12.Source = "awful.png";
                        }

                        // Area 13, hip right, fills strHipsRight and uses the faces numbered 13.
                        strHipsRight = data[0].HipR;
                        if (data[0].HipR.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood13.Source = "smile.png";
                        }
                        else if (data[0].HipR.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood13.Source = "good.png";
                        }
                        else if (data[0].HipR.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood13.Source = "meh.png";
                        }
                        else if (data[0].HipR.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood13.Source = "Bad.png";
                        }
                        else if (data[0].HipR.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood13.Source = "awful.png";
                        }

                        // Area 14, hip left, is the last area. Reaching the return below means all
                        // fourteen local columns were read without an exception.
                        strHipsLeft = data[0].HipL;
                        if (data[0].HipL.Equals(Garsania.Resources.AppResources.lbl_Rad))
                        {
                            icon_smile_mood14.Source = "smile.png";
                        }
                        else if (data[0].HipL.Equals(Garsania.Resources.AppResources.lbl_Good))
                        {
                            icon_good_mood14.Source = "good.png";
                        }
                        else if (data[0].HipL.Equals(Garsania.Resources.AppResources.lbl_Meh))
                        {
                            icon_meh_mood14.Source = "meh.png";
                        }
                        else if (data[0].HipL.Equals(Garsania.Resources.AppResources.lbl_Bad))
                        {
                            icon_bad_mood14.Source = "Bad.png";
                        }
                        else if (data[0].HipL.Equals(Garsania.Resources.AppResources.lbl_Awful))
                        {
                            icon_awful_mood14.Source = "awful.png";
                        }


                        return;
                    }
                    catch (Exception e)
                    {
                        e.GetBaseException();

                        // The event uses the stored phone number as the user id and sends the
                        // stack trace, the message and the page name as properties. Nothing is
                        // shown to the user, so the page keeps whatever faces were set before the
                        // failure.
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                        {
                            { "Exception ", e.StackTrace },
                            { "Exception Message ", e.Message },
                            { "Exception Class ", "Pain" },
                        });
                    }
                }
                
            }
            catch (Exception e)
            {
                // The indicator is hidden first, so a failed request never leaves the spinner
                // running, whatever step threw.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
                // Online failures are tracked with the same event name and property keys as
                // offline ones. The keys end with a space, so any query on these properties must
                // include it.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ", e.StackTrace },
                    { "Exception Message ", e.Message },
                    { "Exception Class ", "Pain" },
                });
            }
        }
    }
}
