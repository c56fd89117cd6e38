/*
 * Fills a shift-details page's vitals labels with the values recorded for one appointment, and
 * toggles check-box rows on the same page. GetDoneData reads from a web service when the device
 * has full internet access and from local offline queries otherwise. Each vital is shown with its
 * unit, shown verbatim when it reads "Client Refused", or replaced by a placeholder when absent.
 * Calls and exceptions are reported to Segment analytics. CheckBoxclicked_Tapped flips a row's
 * check-box image, and for the "refused" group it stores the row's label text in strRefused and
 * turns the two EnteredRecord controls off or on.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class Vitals_Wellness : ContentPage
    {
        /// <summary>
        /// Being async void, callers cannot await it or see its exceptions, so every failure must
        /// end in the catch blocks here. It reads the fields appointmentId, cgUUID, getVitalsWS and
        /// dbOffline, and writes only to the seven vitals labels.
        /// </summary>
        public async void GetDoneData()
        {
            try
            {
                var current = Connectivity.NetworkAccess;
                // Only NetworkAccess.Internet counts as online; constrained, local-only, unknown
                // or no access all take the offline branch below.
                if (current.Equals(NetworkAccess.Internet))
                {
                    // The client is disposed when this block ends, so one client serves one
                    // request.
                    using (HttpClient cl = new HttpClient())
                    {
                        string JSONType = "application/json";

                        JObject jsonObject = new JObject();

                        jsonObject.Add("appointmentId", appointmentId);
                        jsonObject.Add("caregiverUUID", cgUUID);
                        // The session token travels in the JSON body, not in a header.
                        jsonObject.Add("jwtToken", Settings.SessionId);

                        // The request is deep-cloned so the token can be stripped from the copy
                        // sent to analytics; removing it from jsonObject instead would drop it
                        // from the actual request.
                        JObject logObject = (JObject)jsonObject.DeepClone();
                        logObject.Remove("jwtToken");
                        string reqJSON = JsonConvert.SerializeObject(logObject);


                        // The posted body is the full jsonObject including the token, sent as
                        // UTF-8 JSON to Constants.baseUrl plus getVitalsWS.
                        HttpResponseMessage request = await cl.PostAsync(Constants.baseUrl + getVitalsWS, new StringContent(jsonObject.ToString(), Encoding.UTF8, JSONType));

                        string response = await request.Content.ReadAsStringAsync();

                        // This logging runs before the status check, so failed HTTP calls are
                        // recorded with their status code and body too.
                        Segment_Analytics.Segment_Webservice(getVitalsWS, request.StatusCode.ToString(), response, reqJSON);

                        // A non-success status throws here and jumps to the outer catch, leaving
                        // every label as it was.
                        request.EnsureSuccessStatusCode();

                        JsonResponse jsonResponse = JsonConvert.DeserializeObject<JsonResponse>(response);

                        // Labels change only for response code "102"; other codes skip to the
                        // tracking call below. An empty dataList makes dataList[0] throw, which
                        // the outer catch handles.
                        if (jsonResponse.ResponseCode.Equals("102"))
                        {
                            // Each vital follows the same three-way rule: null shows a
                            // placeholder, "Client Refused" is shown as is, and anything else gets
                            // its unit appended. For example, weight "150" becomes "150 lb".
                            if (jsonResponse.dataList[0].weight != null)
                            {
                                if (jsonResponse.dataList[0].weight.Equals("Client Refused"))
                                {
                                    weightLBL.Text = jsonResponse.dataList[0].weight;
                                }
                                else
                                {
                                    weightLBL.Text = jsonResponse.dataList[0].weight + " lb";
                                }
                            }
                            else
                            {
                                weightLBL.Text = AppResources.lbl_LB;
                            }

                            // Both readings must be present for a value to show; the refused check
                            // looks only at the high reading. High "120" and low "80" give "120/80
                            // mmHg".
                            if (jsonResponse.dataList[0].highBloodPressure != null && jsonResponse.dataList[0].lowBloodPressure != null)
                            {
                                if (jsonResponse.dataList[0].highBloodPressure.Equals("Client Refused"))
                                {
                                    bloodLBL.Text = jsonResponse.dataList[0].highBloodPressure;
                                }
                                else
                                {
                                    bloodLBL.Text = jsonResponse.dataList[0].highBloodPressure + "/" + jsonResponse.dataList[0].lowBloodPressure + " mmHg";
                                }
                            }
                            else
                            {
                                bloodLBL.Text = AppResources.lbl_MMHG;
                            }

                            if (jsonResponse.dataList[0].bloodGlucose != null)
                            {
                                if (jsonResponse.dataList[0].bloodGlucose.Equals("Client Refused"))
                                {
                                    glucoseLBL.Text = jsonResponse.dataList[0].bloodGlucose;
                                }
                                else
                                {
                                    glucoseLBL.Text = jsonResponse.dataList[0].bloodGlucose + " mg/dl";
                                }
                            }
                            else
                            {
                                glucoseLBL.Text = AppResources.lbl_MGDL;
                            }

                            if (jsonResponse.dataList[0].respirations != null)
                            {
                                if (jsonResponse.dataList[0].respirations.Equals("Client Refused"))
                                {
                                    respirationLBL.Text = jsonResponse.dataList[0].respirations;
                                }
                                else
                                {
                                    respirationLBL.Text = jsonResponse.dataList[0].respirations + " RR";
                                }
                            }
                            else
                            {
                                // The missing-respiration placeholder is literal text here rather
                                // than a resource string.
                                respirationLBL.Text = "-- RR";
                            }

                            if (jsonResponse.dataList[0].pulse != null)
                            {
                                if (jsonResponse.dataList[0].pulse.Equals("Client Refused"))
                                {
                                    pulseLBL.Text = jsonResponse.dataList[0].pulse;
                                }
                                else
                                {
                                    pulseLBL.Text = jsonResponse.dataList[0].pulse + " bpm";
                                }
                            }
                            else
                            {
                                // The missing-pulse text is a literal here, while the offline
                                // branch uses AppResources.lbl_BMP.
                                pulseLBL.Text = "-- bmp";
                            }

                            if (jsonResponse.dataList[0].temperature != null)
                            {
                                if (jsonResponse.dataList[0].temperature.Equals("Client Refused"))
                                {
                                    temperatureLBL.Text = jsonResponse.dataList[0].temperature;
                                }
                                else
                                {
                                    temperatureLBL.Text = jsonResponse.dataList[0].temperature + " f";
                                }
                            }
                            else
                            {
                                temperatureLBL.Text = AppResources.lbl_F;
                            }

                            if (jsonResponse.dataList[0].o2sats != null)
                            {
                                if (jsonResponse.dataList[0].o2sats.Equals("Client Refused"))
                                {
                                    o2Sat.Text = jsonResponse.dataList[0].o2sats;
                                }
                                else
                                {
                                    o2Sat.Text = jsonResponse.dataList[0].o2sats + " %";
                                }
                            }
                            else
                            {
                                o2Sat.Text = AppResources.lbl_o2Unit;
                            }
                        }

                        // The call is tracked under the user's phone number with the response code
                        // and message. If the body deserialized to null, jsonResponse throws here
                        // and the outer catch reports it.
                        Client abc = Analytics.Client;
                        abc.Track(Settings.MobilePhone, "Call WS /VitalsWS/getShiftVitals", new Properties()
                        {
                            { "User Email", Settings.Email},
                            { "Response Message",jsonResponse.ResponseMessage},
                            { "Response Code",jsonResponse.ResponseCode}
                        });
                    }
                }
                else
                {
                    // Offline, each vital comes from its own query inside its own try with an
                    // empty catch, so a failed query or an empty result leaves only that label
                    // unchanged while the rest still fill.
                    try
                    {

                        var getWeight = await dbOffline.GetVitalsWeight(appointmentId);
                        var weight_List = getWeight.ToList();

                        // Unlike the other vitals, weight walks every row, so the last row's value
                        // is what remains shown. With rows "140" then "Client Refused", the label
                        // ends as "Client Refused"; with no rows it is untouched.
                        for (int i = 0; i < weight_List.Count; i++)
                        {
                            if (weight_List[i].Weight != null)
                            {
                                if (weight_List[i].Weight.Equals("Client Refused"))
                                {
                                    weightLBL.Text = weight_List[i].Weight;
                                }
                                else
                                {
                                    weightLBL.Text = weight_List[i].Weight + " lb";
                                }
                            }
                            else
                            {
                                weightLBL.Text = AppResources.lbl_LB;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        var getBloodPressure = await dbOffline.GetVitalsBP(appointmentId);
                        var bloodPressure_List = getBloodPressure.ToList();

                        // Only the first row is read; an empty list throws
                        // ArgumentOutOfRangeException, which the empty catch swallows.
                        if (bloodPressure_List[0].HighBloodPressure != null && bloodPressure_List[0].LowBloodPressure != null)
                        {
                            if (bloodPressure_List[0].HighBloodPressure.Equals("Client Refused"))
                            {
                                bloodLBL.Text = bloodPressure_List[0].HighBloodPressure;
                            }
                            else
                            {
                                bloodLBL.Text = bloodPressure_List[0].HighBloodPressure + "/" + bloodPressure_List[0].LowBloodPressure + " mmHg";
                            }
                        }
                        else
                        {
                            bloodLBL.Text = AppResources.lbl_MMHG;
                        }
                    }
                    catch (Exception)
                    {
                    }

                try
                    {
                        // Same first-row rule as blood pressure: "95" becomes "95 mg/dl", and no
                        // rows leaves the label as it was.
                        var getBloodGlucose = await dbOffline.GetVitalsGlucose(appointmentId);
                        var glucose_List = getBloodGlucose.ToList();

                        if (glucose_List[0].BloodGlucose != null)
                        {
                            if (glucose_List[0].BloodGlucose.Equals("Client Refused"))
                            {
                                glucoseLBL.Text = glucose_List[0].BloodGlucose;
                            }
                            else
                            {
                                glucoseLBL.Text = glucose_List[0].BloodGlucose + " mg/dl";
                            }
                        }
                        else
                        {
                            glucoseLBL.Text = AppResources.lbl_MGDL;
                        }
                    }
                    catch (Exception)
                    {
                    }

                try
                    {
                        // Respiration uses the same first-row rule, with "16" shown as "16 RR".
                        var getRespiration = await dbOffline.GetVitalsRespiration(appointmentId);
                        var respiration_List = getRespiration.ToList();

                        if (respiration_List[0].Respirations != null)
                        {
                            if (respiration_List[0].Respirations.Equals("Client Refused"))
                            {
                                respirationLBL.Text = respiration_List[0].Respirations;
                            }
                            else
                            {
                                respirationLBL.Text = respiration_List[0].Respirations + " RR";
                            }
                        }
                        else
                        {
                            // A missing respiration value shows "-- RR", as online.
                            respirationLBL.Text = "-- RR";
                        }
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        // Pulse follows the first-row rule, "72" becoming "72 bpm".
                        var getPulse = await dbOffline.GetVitalsPulse(appointmentId);
                        var pulse_List = getPulse.ToList();

                        if (pulse_List[0].Pulse != null)
                        {
                            if (pulse_List[0].Pulse.Equals("Client Refused"))
                            {
                                pulseLBL.Text = pulse_List[0].Pulse;
                            }
                            else
                            {
                                pulseLBL.Text = pulse_List[0].Pulse + " bpm";
                            }
                        }
                        else
                        {
                            pulseLBL.Text = AppResources.lbl_BMP;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        // Temperature follows the first-row rule, "98.6" becoming "98.6 f".
                        var getTemperature = await dbOffline.GetVitalsTemp(appointmentId);
                        var temperature_List = getTemperature.ToList();

                        if (temperature_List[0].Temperature != null)
                        {
                            if (temperature_List[0].Temperature.Equals("Client Refused"))
                            {
                                temperatureLBL.Text = temperature_List[0].Temperature;
                            }
                            else
                            {
                                temperatureLBL.Text = temperature_List[0].Temperature + " f";
                            }
                        }
                        else
                        {
                            temperatureLBL.Text = AppResources.lbl_F;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        // Oxygen saturation follows the first-row rule, "97" becoming "97 %".
                        var getO2Saturation = await dbOffline.GetVitalsO2Sats(appointmentId);
                        var o2Sats_List = getO2Saturation.ToList();

                        if (o2Sats_List[0].O2Sats != null)
                        {
                            if (o2Sats_List[0].O2Sats.Equals("Client Refused"))
                            {
                                o2Sat.Text = o2Sats_List[0].O2Sats;
                            }
                            else
                            {
                                o2Sat.Text = o2Sats_List[0].O2Sats + " %";
                            }
                        }
                        else
                        {
                            o2Sat.Text = AppResources.lbl_o2Unit;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception not swallowed by an inner catch ends up here; labels filled before
                // the failure keep their new text, and the stack trace and message are tracked.
                Client abc = Analytics.Client;
                abc.Track(Settings.MobilePhone, "Exception in WS /VitalsWS/getShiftVitals", new Properties()
                {
                    { "User Email", Settings.Email},
                    { "Exception", ex.StackTrace},
                    { "Exception Message",ex.Message}
                });
            }
        }

        /// <summary>
        /// The sender must be a StackLayout whose parent is also a StackLayout and whose first two
        /// children are an Image and a Label; any other shape fails a cast and goes to the catch.
        /// </summary>
        private void CheckBoxclicked_Tapped(object sender, EventArgs e)
        {
            try
            {
                StackLayout stackCheckbox = (StackLayout)sender;
                StackLayout getParent = (StackLayout)stackCheckbox.Parent;

                Image image1 = (Image)stackCheckbox.Children[0];
                Label lblDate = (Label)stackCheckbox.Children[1];

                // The state is read from the image source's string form, "File: " plus the file
                // name; a source matching neither name changes nothing.
                if (image1.Source.ToString().Equals("File: check_box_Unchecked.png"))
                {
                    image1.Source = "check_box_Checked.png";
                    // Only rows whose parent ClassId is "refused" touch strRefused and the entry
                    // controls; other check boxes just swap their image.
                    if (getParent.ClassId.Equals("refused"))
                    {
                        // The checked row's label text becomes the refused value, and both entry
                        // controls are disabled so no reading can be entered alongside it.
                        strRefused = lblDate.Text;

                        EnteredRecord.IsEnabled = false;
                        EnteredRecord2.IsEnabled = false;
                    }
                }
                else if (image1.Source.ToString().Equals("File: check_box_Checked.png"))
                {
                    image1.Source = "check_box_Unchecked.png";
                    if (getParent.ClassId.Equals("refused"))
                    {
                        // Unchecking clears the refused value to an empty string and re-enables
                        // both entry controls.
                        strRefused = "";

                        EnteredRecord.IsEnabled = true;
                        EnteredRecord2.IsEnabled = true;
                    }
                }
            }
            catch (Exception arhgs)
            {
                // Failures are tracked with the stack trace, message and this page's class name.
                Client abc = Analytics.Client;
                abc.Track(Settings.MobilePhone, "Exception", new Properties()
                {
                    { "Exception ", arhgs.StackTrace },
                    { "Exception Message ", arhgs.Message },
                    { "Exception Class ","Vitals_Wellness"}
                });
            }
        }
    }
}
