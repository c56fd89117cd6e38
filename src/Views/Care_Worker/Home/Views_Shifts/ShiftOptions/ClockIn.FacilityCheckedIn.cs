/*
 * Asks the server whether the caregiver of the shift at indexValue is checked in at a given
 * facility, then sets the clock-in button and checkbox row from the reply. It reads the static
 * shift list in Shift_Summaries and the calendar's selected date string, and it changes views held
 * by the rest of the partial class: actIndicator2, btnClockIn, childStack, parent, md2 and
 * clockIn_Check. Errors are caught and only tracked, so a caller awaiting it never sees an
 * exception.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms.Maps;
using Garsania.Data;
using Garsania.Resources;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Xamarin.Forms.Xaml;
using Garsania.Views.Care_Worker.Home.Views_Home;
using Segment;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
	public partial class ClockIn : ContentPage
	{

        /// <summary>
        /// Posts the ids as form data and applies the reply's response code and check-in and
        /// check-out times to the button; once disabled here, the button is not re-enabled by this
        /// method.
        /// </summary>
        async Task clockIn_Checked(string facID)
        {
            try
            {

            actIndicator2.IsVisible = true;

            using (HttpClient httpClient = new HttpClient())
            {


                // Both employeeId and clientLocationId come from the shift at indexValue, so
                // indexValue must be a valid index into shiftDetails_List; otherwise the indexer
                // throws and the outer catch hides the indicator.
                var keyValues = new List<KeyValuePair<string, string>>
             {
               new KeyValuePair<string, string>("employeeId", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),


                   new KeyValuePair<string, string>("sessionId",Settings.SessionId),
                   new KeyValuePair<string, string>("clientLocationId",Shift_Summaries.shiftDetails_List[indexValue].clientLocation),



                   new KeyValuePair<string, string>("facilityId",facID),
             };
                var request = new FormUrlEncodedContent(keyValues);
                var response = await httpClient.PostAsync(Constants.baseUrl + Constants.checkFacilityCheckedIn, request);
                // A non-success status throws here, so no view is touched and control goes
                // straight to the outer catch.
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync();
                var jsonResult = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(json);

                // If the body deserializes to null or has no response code, the Equals calls below
                // throw and end in the outer catch.
                var s = jsonResult.ResponseCode;
                Analytics.Client.Track(Settings.MobilePhone, "Response of WS " + Constants.checkFacilityCheckedIn, new Segment.Model.Properties { { "User Email", Settings.Email }, { "Response code", jsonResult.ResponseCode }, { "Response Message", jsonResult.ResponseMessage }, { "Response", json } });

                // The constructor has already attached the button and its row; they are attached
                // again here after a successful response. If the request or parsing throws, the
                // outer catch runs and the button stays where the constructor put it.
                childStack.Children.Add(btnClockIn);
                parent.Children.Add(childStack);


                // Only the codes "102" and "104" change the button; any other code leaves it as it
                // was.
                if (s.Equals("102"))
                {

                    // The row is ticked and its tap recognizer removed only when md2 has children,
                    // so a tap can no longer toggle it after check-in.
                    if (md2.Children.Count > 0)
                    {
                        clockIn_Check.IsChecked = true;
                        md2.GestureRecognizers.Remove(checkBoxStack_Tap);

                    }

                    // With no check-out time, the button shows the clocked-in text and both the
                    // row and the button are disabled.
                    if (jsonResult.checkOutTime == null)
                    {
                        btnClockIn.BackgroundColor = Color.White;
                        btnClockIn.TextColor = Color.Black;
                        btnClockIn.Text = AppResources.btn_ClockedIn;
                        md2.IsEnabled = false;
                        btnClockIn.IsEnabled = false;

                        // The page opens the facility's client list only when a non-blank check-in
                        // time came back, passing the same facility id and shift index.
                        if (!string.IsNullOrWhiteSpace(jsonResult.checkInTime))
                        {

                            await Navigation.PushAsync(new Facility_Clients(facID, indexValue));
                        }



                    }
                    else
                    {
                        // A recorded check-out time marks the appointment complete in bold and
                        // disables the button.
                        btnClockIn.BackgroundColor = Color.White;
                        btnClockIn.TextColor = Color.Black;
                        btnClockIn.Text = AppResources.btn_AppointmComplete;
                        btnClockIn.FontAttributes = FontAttributes.Bold;

                        btnClockIn.IsEnabled = false;

                    }

                }

                else if (s.Equals("104"))
                {
                    // Failures inside this branch are tracked here, so the indicator is still
                    // hidden afterwards on the normal path.
                    try
                    {
                        if (jsonResult.checkOutTime == null)
                        {

                            // The button is restyled and disabled only when the calendar's
                            // selected date string exactly matches today's date formatted as
                            // yyyy-MM-dd; any other selected day leaves it unchanged.
                            if (DateTime.Now.ToString("yyyy-MM-dd").Equals(Garsania.Views.Care_Worker.Home.Views_Home.Calendar_Page.strValueOfDate))
                            {
                                btnClockIn.BackgroundColor = Color.FromHex("#393f4d");
                                btnClockIn.TextColor = Color.White;
                                btnClockIn.IsEnabled = false;

                            }
                        }
                        else
                        {
                            btnClockIn.BackgroundColor = Color.FromHex("#def7c5");
                            btnClockIn.TextColor = Color.Black;
                            btnClockIn.Text = AppResources.btn_AppointmComplete;
                            btnClockIn.IsEnabled = false;
                        }

                    }
                    catch (Exception e)
                    {
                        e.GetBaseException();
                        Analytics.Client.Track(Settings.MobilePhone, "Exception in WS " + Constants.checkFacilityCheckedIn, new Segment.Model.Properties { { "User Email", Settings.Email }, { "Exception", e.StackTrace }, { "Exception Message", e.Message },{ "Line No","1469" } });
                    }

                }

                // The indicator is hidden here on the normal path and in the catch below on
                // failure.
                actIndicator2.IsVisible = false;

            }
            }
            catch (Exception e)
            {
                actIndicator2.IsVisible = false;
                // Failures reach analytics only, with the stack trace, message and class name;
                // nothing is shown to the user.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "ClockIn" }, { "Line No", "1200" } });
            }

        }

	}
}
