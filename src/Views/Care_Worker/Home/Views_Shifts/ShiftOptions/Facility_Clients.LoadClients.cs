/*
 * Fetches the clients of one facility shift from the server, gives each one its display state
 * (avatar, task status icon, time range, signature and absence buttons) and shows them in
 * ClientsListView. The request posts facShiftId, and only response code "102" clears and rebuilds
 * the page lists shiftDetails_List and clientsListNew, sorted by startTime. Each client is also
 * merged into the shared Shift_Summaries.shiftDetails_List, replacing an entry with the same uuid
 * and appointmentId or appending a new one. The entry at indexValue in that shared list is the
 * parent shift whose adultDayCare, caregiverUUID and lastShiftTaskViewFlag values are applied. Any
 * exception hides the overlay and is tracked, and the absent reasons list is loaded whatever the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Models.ResponseJSON;
using Segment;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TapGestureRecognizer = Xamarin.Forms.TapGestureRecognizer;
using Microsoft.WindowsAzure.MobileServices;
using Garsania.Data;
using Garsania.Models;
using Garsania.Resources;
using Garsania.LocalDB.Tables;
using Garsania.LocalDB;
using System.Runtime.CompilerServices;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class Facility_Clients : ContentPage
    {
		public async Task OnAppearing_Fac_Client()
		{
			try
			{
				// The overlay is hidden again at the end of the normal path and in the catch.
				overlay.IsVisible = true;
				using (var client = new HttpClient())
				{
					var MediaType = "application/json";
					JObject objPLatLong = new JObject();
					objPLatLong.Add("facilityShiftId", facShiftId);
					// This string is used only in the analytics event; the body sent is
					// objPLatLong.ToString(), built from the same object.
					var request = JsonConvert.SerializeObject(objPLatLong);
					var response = await client.PostAsync(Constants.baseUrl+Constants.getAllFacilityClients, new StringContent(objPLatLong.ToString(), Encoding.UTF8, MediaType));
					if(!response.IsSuccessStatusCode)
                    {
                        // EnsureSuccessStatusCode throws HttpRequestException on a non-success
                        // status, so control jumps to the catch and nothing below runs.
                        response.EnsureSuccessStatusCode();
                    }
					var responseString = await response.Content.ReadAsStringAsync();
					JsonResponse_ClientModel jsonresult = JsonConvert.DeserializeObject<JsonResponse_ClientModel>(responseString);

					// This reads jsonresult.list.Length, so a response without a list throws here
					// and lands in the catch before any list is touched.
					Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Response of WS " + Constants.getAllFacilityClients, new Dictionary<string, object>()
					{
						{ "User Email", LocalDB.Settings.Email },
						{ "Response Message", jsonresult.ResponseMessage },
						{ "Response Code", jsonresult.ResponseCode },
						{ "Response Json", responseString },
						{ "Request Json", request },
						{ "TotalClients", jsonresult.list.Length}
					});
					// Any other response code leaves the current lists and ItemsSource unchanged.
					if (jsonresult.ResponseCode.Equals("102"))
					{
							shiftDetails_List.Clear();
							clientsListNew.Clear();

							// startTime is a string, so this sorts by its text, not by a parsed
							// time.
							jsonresult.list = jsonresult.list.OrderBy(o => o.startTime).ToList().ToArray();
							// FirstOrDefault on an empty list yields null, so an empty list throws
							// here and ends in the catch with the old lists already cleared.
							clientUUIDADC = jsonresult.list.FirstOrDefault().uuid;
							appointmentIDADC = jsonresult.list.FirstOrDefault().appointmentId;

							foreach (var item in jsonresult.list)
							{
								ShiftDetailsModel client_Model = item;

								if (String.IsNullOrWhiteSpace(client_Model.imgUrl))
								{
									client_Model.imgUrl = "tab_you_icon.png";
								}
								else if (!client_Model.imgUrl.Contains("https"))
								{
									client_Model.imgUrl = "tab_you_icon.png";
								}

								if (client_Model.clientSign)
								{
									client_Model.SignBtnBGColor = Color.Green;
								}
								else
								{
									client_Model.SignBtnBGColor = Color.FromHex("#393f4d");
								}
								client_Model.btn_SignText = "Signature";
								client_Model.SignBtnTxtColor = Color.White;

								// Missing counts default to 0, and int.Parse throws on non-numeric
								// text, which ends in the catch.
								int totalTasks = 0;
								int completeTask = 0;
								if (!String.IsNullOrWhiteSpace(client_Model.totalTask))
								{
									totalTasks = int.Parse(client_Model.totalTask);
								}
								if (!String.IsNullOrWhiteSpace(client_Model.completeTask))
								{
									completeTask = int.Parse(client_Model.completeTask);
								}

								// Equal counts give green, including 0 of 0; no completed tasks
								// gives red; anything else, for example 2 of 5, gives orange.
								if (totalTasks == completeTask)
								{
									client_Model.imgStatus = "green_circle.png";
								}
								else if (completeTask == 0)
								{
									client_Model.imgStatus = "red_circle.png";
								}
								else
								{
									client_Model.imgStatus = "orange.png";
								}
								// Times are parsed with the invariant culture and shown in 12-hour
								// form, so "14:30" and "16:00" give a range like "02:30 PM" to
								// "04:00 PM".
								client_Model.timeRange = DateTime.Parse(client_Model.startTime, CultureInfo.InvariantCulture).ToString("hh:mm tt") + AppResources.time_to + DateTime.Parse(client_Model.endTime, CultureInfo.InvariantCulture).ToString("hh:mm tt");

								// These are the "mark absent" defaults; the attendance check below
								// can switch them.
								client_Model.MarkBGColor = Color.FromHex("#FFE7F4");
								client_Model.btn_MarkAbsent = AppResources.btn_MarkAbsent;
								client_Model.AbsenceTxtColor = Color.Red;
								// A blank value or "yes" keeps a white frame; any other value
								// gives the absent styling.
								if (String.IsNullOrWhiteSpace(client_Model.isAttend))
								{
									client_Model.FrameBgColor = Color.White;

								}
								else if (client_Model.isAttend.Equals("yes"))
								{
									client_Model.FrameBgColor = Color.White;
								}
								else
								{
									client_Model.FrameBgColor = Color.FromHex("#FFE7F4");
									client_Model.AbsenceTxtColor = Color.Green;
									client_Model.MarkBGColor = Color.LightGreen;
								}
								// IsAbsentVisible is overwritten at once by the parent shift's
								// adultDayCare flag.
								client_Model.IsSignatureVisible = true;
								client_Model.IsAbsentVisible = true;
								if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
								{
									client_Model.IsAbsentVisible = true;
								}
								else
								{
									client_Model.IsAbsentVisible = false;
								}
								
                                // Only clients with no completed tasks keep the absence button.
                                // Their defaults are set again before the offline attendance is
                                // read.
                                if (completeTask == 0)
                                {
                                    client_Model.MarkBGColor = Color.FromHex("#FFE7F4");
                                    client_Model.AbsenceTxtColor = Color.Red;
                                    client_Model.btn_MarkAbsent = AppResources.btn_MarkAbsent;
                                    //Customer is not attend by default so signature should not be available
                                    var response_Att = await dbOffline.Get_Fac_CL_Attendance(client_Model.appointmentId);
                                    // A mark stored offline stands in for attendance the server has not got yet.
                                    if (response_Att.Count > 0 && string.IsNullOrWhiteSpace(client_Model.isAttend))
                                    {
                                        // Only the first stored record is used.
                                        client_Model.isAttend = response_Att[0].IsAttend;
                                    }

                                    if (string.IsNullOrWhiteSpace(client_Model.isAttend))
                                    {
                                        client_Model.FrameBgColor = Color.White;
                                    }
                                    else if (client_Model.isAttend.Equals("yes"))
                                    {
                                        client_Model.FrameBgColor = Color.White;
                                    }
                                    else
                                    {
                                        // An absent client gets a "mark present" button and loses
                                        // the signature button.
                                        client_Model.FrameBgColor = Color.FromHex("#FFE7F4");
                                        client_Model.AbsenceTxtColor = Color.White;
                                        client_Model.MarkBGColor = Color.LightGreen;
                                        client_Model.btn_MarkAbsent = AppResources.btn_MarkPresent;

                                        client_Model.IsSignatureVisible = false;
                                    }
                                }
                                else
                                {
                                    // Once any task is complete, the absence button is hidden
                                    // whatever adultDayCare says.
                                    client_Model.IsAbsentVisible = false;
                                }

                                // The flag is copied only when set, so a false parent value leaves
                                // the client's own value.
                                if (Shift_Summaries.shiftDetails_List[indexValue].lastShiftTaskViewFlag)
                                {
                                    client_Model.lastShiftTaskViewFlag = true;
                                }
								// Both page lists hold the same object, so later edits through
								// either show in both.
								shiftDetails_List.Add(client_Model);
								clientsListNew.Add(client_Model);

								// A client counts as already present when both uuid and
								// appointmentId match.
								var existingObject = Shift_Summaries.shiftDetails_List.Where(clp => clp.uuid == client_Model.uuid && clp.appointmentId == client_Model.appointmentId).ToList();

								if (existingObject.Count > 0)
								{
									int theIndex = Shift_Summaries.shiftDetails_List.IndexOf(existingObject[0]);
									if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
									{
										client_Model.caregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                                    }
									
									// The entry is replaced in place and the loop moves on, so the
									// same appointment is never appended twice.
									Shift_Summaries.shiftDetails_List[theIndex] = client_Model; // We update with the batter values when already exists
									continue;
								}
                                // New entries take the parent's caregiverUUID only for adult day
                                // care shifts.
                                if (Shift_Summaries.shiftDetails_List[indexValue].adultDayCare)
                                {
                                    client_Model.caregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                                }
								Shift_Summaries.shiftDetails_List.Add(client_Model);
							}
							// The list view is bound to clientsListNew, which was rebuilt above.
							ClientsListView.ItemsSource = clientsListNew;
					}
				}
				overlay.IsVisible = false;
			}
			catch (Exception e)
			{
				overlay.IsVisible = false;
				Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Dictionary<string, object>()
			   {
					{ "Exception ", e.StackTrace },
					{ "Exception Message ", e.Message },
					{ "Exception Class ", "HomeCare_ClientList" },
					{ "Line No", "496" }
			   });
			}
			finally
			{
				// Runs after success, after a non-"102" code and after an exception.
				GetClientsAbsentReasonsList();
			}
		}

	}
}
