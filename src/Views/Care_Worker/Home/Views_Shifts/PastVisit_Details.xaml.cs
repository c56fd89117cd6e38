/*
 * Shows one past visit from the static Shift_Summaries.shiftDetails_List and lets the caregiver
 * add a signature or notes to it. Each non-default constructor starts one of three async loaders
 * (agency, individual or facility). Each loader calls web services in turn, builds labels and
 * grids in code inside a StackLayout placed in the parent grid, and records the visit's sign
 * status in strSignStatus. That status decides whether the sign button appears. The button opens
 * the overlay, and SaveSignClicked posts to addPastSign with appointmentId or fac_ShiftId,
 * whichever the constructor set. Response code "102" counts as success throughout.
 */
using SignaturePad.Forms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using Garsania.Data;
using Garsania.LocalDB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using Garsania.Interfaces;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Xamarin.Forms;
using Garsania.Resources;
using Segment.Model;
using Garsania.Utils;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts
                                    
{
    public partial class PastVisit_Details : ContentPage
    {
        /// <summary>
        /// Position of the visit in Shift_Summaries.shiftDetails_List. Every loader and
        /// SaveSignClicked read sfcFlag, caregiverUUID and the other visit fields through it, so it
        /// must be set before any of them runs.
        /// </summary>
        int indexShift;
        /// <summary>
        /// strSignStatus is filled by whichever loader ran and is compared with "yes" to hide or
        /// show the sign button. shiftNotes holds the notes of the last record from the agency
        /// loader. appointmentId is set only by the appointment constructor, and SaveSignClicked
        /// uses it to choose between appointmentId and fac_ShiftId.
        /// </summary>
        string rating = " ", fac_ShiftId = "", strSignStatus = "", shiftNotes = "", appointmentId = "";
        /// <summary>
        /// Builds the XAML only. No loader runs, indexShift stays 0 and both ids stay empty.
        /// </summary>
        public PastVisit_Details()
        {
            InitializeComponent();

            

        }

        /// <summary>
        /// Used for appointment visits: index selects the entry in
        /// Shift_Summaries.shiftDetails_List, that entry's appointmentType picks the loader, and
        /// the appointment id is taken from the same entry.
        /// </summary>
        public PastVisit_Details(string rate, string aptId, int index)
        {
            
            rating = " ";
            fac_ShiftId = "";
            strSignStatus = "";
            shiftNotes = "";
            appointmentId = "";


            // Must run before signature_pad, the toolbar items, parent or the indicator are
            // touched, since those controls come from the XAML.
            InitializeComponent();

            // The index is read here, before the try, so it must lie within shiftDetails_List.
            // sfcFlag visits save notes only, so the signature pad is hidden for them and shown
            // for every other visit.
            if (Shift_Summaries.shiftDetails_List[index].sfcFlag)
            {
                signature_pad.IsVisible = false;
            }
            else
            {
                signature_pad.IsVisible = true;
            }

            // The loaders are async void, so this catch sees only exceptions thrown before their
            // first await. Each loader therefore has its own catch for the network and layout
            // work.
            try
            {
                indexShift = index;
                // Kept in the field so SaveSignClicked sends isFacilityShift "no" with this id. If
                // the entry's appointmentId is blank, the save takes the facility branch with
                // fac_ShiftId, which this constructor leaves empty.
                appointmentId = Shift_Summaries.shiftDetails_List[index].appointmentId;


                // Exact, case-sensitive match: only "agency" uses the two-call agency loader. Any
                // other value, "Agency" included, goes to the individual loader, and a null type
                // throws and is tracked below.
                if (Shift_Summaries.shiftDetails_List[index].appointmentType.Equals("agency"))
                {
                    GetPreviousShiftDetails(appointmentId);
                }

                else
                {
                    GetPreviousIndividualShiftDetails();
                }

                // Puts Settings.badgeCount on the second toolbar item as a red badge with white
                // text, through the platform's IToolbarItemBadgeService.
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception e)
            {
                // Tracks the exception in Segment under the phone number, with stack trace,
                // message and class name. The page stays open with whatever had been built so far.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {

                    {"Exception ", e.StackTrace },
                    {"Exception Message ", e.Message },
                    {"Exception Class ", "PastVisit_Details" }

                });
            }
        }

        //for facility
        public PastVisit_Details(string fac_ShiftId, int indexShift)
        {
            // Used for facility shifts. appointmentId keeps its empty initial value, so
            // SaveSignClicked sends isFacilityShift "yes" with fac_ShiftId as the appointmentId.
            InitializeComponent();

            try
            {
                // Both fields must be set before the loader starts, since it reads indexShift for
                // the caregiver, client location, client name and sfcFlag.
                this.fac_ShiftId = fac_ShiftId;
                this.indexShift = indexShift;

                // Same rule as the appointment constructor: an sfcFlag visit hides the signature
                // pad because it saves notes only.
                if (Shift_Summaries.shiftDetails_List[indexShift].sfcFlag)
                {
                    signature_pad.IsVisible = false;
                }
                else
                {
                    signature_pad.IsVisible = true;
                }
                // Not awaited, so the constructor returns at the loader's first await and the page
                // fills in as the responses arrive.
                GetPreviousFac_ShiftDetails(fac_ShiftId);
            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {

                    {"Exception ", e.StackTrace },
                    {"Exception Message ", e.Message },
                    {"Exception Class ", "PastVisit_Details" }

                });
            }

           
        }
        /// <summary>
        /// Loads a facility shift in two sequential calls. The check-in status call supplies the
        /// client name, check-in and check-out times and the sign status. The client-list call then
        /// lists each facility client by name. Finally the sign button is added, with its
        /// visibility taken from strSignStatus.
        /// </summary>
        public async void GetPreviousFac_ShiftDetails(string fac_ShiftID)
        {
            try
            {
                // The indicator stays visible until the lines after the inner catch, which hide it
                // whether loading finished or threw.
                indicatorLayout.IsVisible = true;
                actIndicator2.IsVisible = true;

                try
                {
                    Frame frame = new Frame
                    {
                        CornerRadius = 0,
                        BorderColor = Color.Black,
                        HasShadow = false,
                        Padding = new Thickness(10),
                        Margin = new Thickness(15)
                    };

                    StackLayout stackLayout = new StackLayout
                    {
                        Padding = new Thickness(10),
                        Margin = new Thickness(15)
                    };

                    frame.Content = new ScrollView { Content = stackLayout };
                    // Places the scroll view holding stackLayout at column 0, row 0 of parent.
                    // Every label, grid and the button are appended to stackLayout, so their
                    // on-screen order is the order of the Add calls.
                    parent.Children.Add(new ScrollView {Content = stackLayout}, 0, 0);
                

                    //CLOCK STATUS
                    HttpClient client1 = new HttpClient();

                    // Each request gets its own HttpClient, which the finally disposes even when
                    // the call or the parsing throws.
                    try
                    {
                        // Form-encoded body: caregiver and client location come from the list
                        // entry at indexShift, and the facility id comes from the constructor
                        // argument.
                        FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                    new KeyValuePair<string, string>("employeeId", Shift_Summaries.shiftDetails_List[indexShift].caregiverUUID),
                    new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                    new KeyValuePair<string, string>("clientLocationId", Shift_Summaries.shiftDetails_List[indexShift].clientLocation),
                    new KeyValuePair<string, string>("facilityId", fac_ShiftID)

                    });

                        var response = await client1.PostAsync(Constants.baseUrl + Constants.checkFacilityCheckedIn, formContent);
                        // A non-success HTTP status throws here and skips the rest of the loading
                        // steps through the inner catch, so no client list or button is built.
                        response.EnsureSuccessStatusCode();
                        var responseResult = await response.Content.ReadAsStringAsync();
                        JsonResponseGetClockStatus model = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(responseResult);
                        // Reports the endpoint, response code and body to analytics, with an empty
                        // request string for this form-encoded call.
                        Utils.Segment_Analytics.Segment_Webservice(Constants.checkFacilityCheckedIn, model.ResponseCode, responseResult, "");

                        // Any other code adds no labels and leaves strSignStatus empty, which
                        // later keeps the sign button hidden.
                        if (model.ResponseCode.Equals("102"))
                        {
                            // DateTime.Parse uses the current culture. A null or unreadable time
                            // throws and ends the loading steps, so nothing further is added.
                            DateTime dateTime = DateTime.Parse(model.checkInTime);
                            DateTime dateTime1 = DateTime.Parse(model.checkOutTime);

                            Label lbl_Name = new Label
                            {
                                Text = AppResources.pastvisit_name + " " + Shift_Summaries.shiftDetails_List[indexShift].careClientName,
                                TextColor = Color.Black,
                                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                FontAttributes = FontAttributes.Bold
                            };

                            // The value span is formatted as MM/dd/yyyy hh:mm tt, so a check-in at
                            // 14:05 shows the two-digit month and day, the year, then 02:05 PM.
                            Label lbl_CheckIn = new Label
                            {
                                FormattedText = new FormattedString
                                {
                                    Spans =
                                        {
                                            new Span { Text = AppResources.pastvisit_checkInT + " ", FontAttributes = FontAttributes.Bold,  FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500"},
                                            new Span { Text = dateTime.ToString("MM/dd/yyyy hh:mm tt"), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500" },

                                        }
                                }
                            };

                            Label lbl_CheckOut = new Label
                            {
                                FormattedText = new FormattedString
                                {
                                    Spans =
                                        {
                                            new Span { Text = AppResources.pastvisit_checkOutT + " ", FontAttributes = FontAttributes.Bold,  FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500"},
                                            new Span { Text = dateTime1.ToString("MM/dd/yyyy hh:mm tt"), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500" },

                                        }
                                }
                            };

                            lbl_CheckIn.FontAttributes = FontAttributes.Bold;
                            lbl_CheckOut.FontAttributes = FontAttributes.Bold;

                            // Name first, then check-in and check-out, as one block at the top of
                            // the stack.
                            stackLayout.Children.Add(lbl_Name);
                        
                            stackLayout.Children.Add(lbl_CheckIn);
                            stackLayout.Children.Add(lbl_CheckOut);

                            // Only a non-blank value overwrites strSignStatus, so a missing field
                            // leaves it empty and the button hidden.
                            if (!String.IsNullOrWhiteSpace(model.isCaregiverSign))
                            {
                                strSignStatus = model.isCaregiverSign;

                            }
                        }



                    }
                    finally
                    {
                        client1?.Dispose();
                    }

                    client1 = null;
                    // The second call starts only after the first response is handled, and it runs
                    // whatever code the first one returned.
                    client1 = new HttpClient();
                    try
                    {
                        string mediaType = "application/json";
                        // JSON body with just facilityShiftId. requestJson holds the same content
                        // and is passed to analytics.
                        JObject jObject = new JObject();
                        jObject.Add("facilityShiftId", fac_ShiftID);
                        string requestJson = JsonConvert.SerializeObject(jObject);


                        // Posted as UTF-8 application/json, unlike the form-encoded check-in call.
                        HttpResponseMessage response = await client1.PostAsync(Constants.baseUrl + Constants.getAllFacilityClients, new StringContent(jObject.ToString(), Encoding.UTF8, mediaType));
                        response.EnsureSuccessStatusCode();
                        var responseResult = await response.Content.ReadAsStringAsync();
                        JsonResponsePastShift model = JsonConvert.DeserializeObject<JsonResponsePastShift>(responseResult);
                        Utils.Segment_Analytics.Segment_Webservice(Constants.getAllFacilityClients, model.ResponseCode, responseResult, requestJson);

                        Label lbl_Clients = new Label
                        {
                            Text = AppResources.pastvisit_clients,
                            TextColor = Color.Black,
                            FontAttributes = FontAttributes.Bold
                        };

                        // Starts as an empty grid, so the clients heading and a grid are added
                        // even when the code is not "102". In that case no names appear under the
                        // heading.
                        Grid clindId_grid = new Grid();

                        if (model.ResponseCode.Equals("102"))
                        {
                            Grid clientId = new Grid
                            {
                                RowSpacing = 5,
                                Padding = new Thickness(10, 0, 0, 0)
                            };


                            // Assigned before it is filled: both variables refer to the same Grid,
                            // so labels added to clientId appear in clindId_grid.
                            clindId_grid = clientId;

                            int i = 0;


                            // Each client goes in its own row. With three clients, the labels land
                            // in rows 0, 1 and 2 of column 0, each prefixed with " -".
                            foreach (PreviousShiftDetail list in model.list)
                            {
                                Label tmplbl = new Label
                                {
                                    Text = " -" + list.careClientName,
                                    TextColor = Color.Black
                                };

                                clientId.Children.Add(tmplbl, 0, i);

                                i += 1;
                            }
                        }


                        // Heading and client grid follow the name and time labels, because they
                        // are appended after the first call has finished.
                        stackLayout.Children.Add(lbl_Clients);
                        stackLayout.Children.Add(clindId_grid);

                        requestJson = null;
                    }
                    finally
                    {
                        client1?.Dispose();
                    }

                    client1 = null;

                    // Starts hidden and is shown further down only when the sign status is known
                    // and is not "yes".
                    Button btnSign = new Button
                    {
                        Text = AppResources.pastvisit_addSign,
                        TextColor = Color.White,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        BackgroundColor = Color.FromHex("#393f4d"),
                        Margin = new Thickness(0, 10, 0, 10),
                        FontAttributes = FontAttributes.Bold,
                        IsVisible = false
                    };
                    // For sfcFlag visits the same button reads "Update Notes" and opens the
                    // overlay for notes only. SaveSignClicked then sends an empty signatureUrl.
                    if (Shift_Summaries.shiftDetails_List[indexShift].sfcFlag)
                    {
                        btnSign.Text = "Update Notes";
                    }



                    // A click only shows the overlay; the save itself happens in SaveSignClicked.
                    btnSign.Clicked += BtnAddSign_Clicked;



                    // Worked cases: "no" shows the button, "yes" hides it, and an empty or
                    // whitespace status hides it. The comparison is case-sensitive, so "Yes" shows
                    // it too.
                    if (!String.IsNullOrWhiteSpace(strSignStatus))
                    {
                        if (strSignStatus.Equals("yes"))
                        {
                        
                            btnSign.IsVisible = false;
                        }
                        else
                        {
                            btnSign.IsVisible = true;

                        }
                    }
                    else
                    {
                        btnSign.IsVisible = false;
                    }


                    // Added last, so the button sits below the client list.
                    stackLayout.Children.Add(btnSign);

                    stackLayout = null;

                }
                catch (Exception err)
                {
                }

                // Reached after success or after any exception taken by the inner catch, which is
                // empty. A failed load therefore ends with the indicator hidden and a partly built
                // page.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
            }
            catch (Exception err)
            {
                // Only exceptions outside the inner try, such as from the indicator controls,
                // reach this tracking.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {

                    {"Exception ", err.StackTrace },
                    {"Exception Message ", err.Message },
                    {"Exception Class ", "PastVisit_Details" }

                });
            }
        }


        /// <summary>
        /// Shows the overlay. SaveSignClicked and remindLater hide it again.
        /// </summary>
        private void BtnAddSign_Clicked(object sender, EventArgs e)
        {
            try
            {
                overlay.IsVisible = true;
            }
            catch (Exception err)
            {

            }
        }
        /// <summary>
        /// Saves the signature and notes, or only the notes for sfcFlag shifts, then closes the
        /// page on success. Any exception is logged and reported with an alert, leaving the
        /// caregiver on the page with the overlay and indicator hidden.
        /// </summary>
        private async void SaveSignClicked(object sender, EventArgs e)
        {
            try
            {
                // The overlay is hidden and the indicator shown before any await, so the indicator
                // covers the upload and the post.
                overlay.IsVisible = false;
                indicatorLayout.IsVisible = true;
                actIndicator2.IsVisible = true;

                // Non-sfcFlag visits upload the signature image first. sfcFlag visits take the
                // else branch and send notes with an empty signatureUrl.
                if (!Shift_Summaries.shiftDetails_List[indexShift].sfcFlag)
                {
                    // The using block disposes the stream when this branch ends, including when an
                    // exception leaves it.
                    using (Stream image = await signature_pad.GetImageStreamAsync(SignatureImageFormat.Png))
                    {
                        // Size in whole kilobytes for the debug log: 45,300 bytes gives 45, and a
                        // null stream gives 0.
                        long length = (image?.Length ?? 0) / 1000;
                        Debug.WriteLine("Length:>" + length);

                        Xamarin.Forms.Point[] points;

                        points = signature_pad.Points.ToArray();
                        int intCount = points.Count();
                        bool booln = points.Length > 0;

                        int intNaN = points.Count(p => p == Point.Zero);

                        // With a null image stream nothing is uploaded or posted. The method falls
                        // through to hide the overlay and indicator, and the page stays open.
                        if (image != null)
                        {
                            // Uploads the PNG to blob storage. The stored signature address is
                            // Constants.blobImgURI followed by the value the upload returns.
                            string recievedData = await BlobContainer.Instance.UploadSignatureAsync(image, ".png");
                            string signatureUrl = null;
                            signatureUrl = Constants.blobImgURI + recievedData;

                            HttpClient client = new HttpClient();
                            try
                            {
                                string mediaType = "application/json";
                                JObject jObject = new JObject();
                                // The session token travels in the JSON body as jwtToken, and
                                // updatedBy is the caregiver of the list entry.
                                jObject.Add("jwtToken", Settings.SessionId);
                                jObject.Add("updatedBy", Shift_Summaries.shiftDetails_List[indexShift].caregiverUUID);
                                jObject.Add("signatureUrl", signatureUrl);

                                // appointmentId is non-empty only after the appointment
                                // constructor. A facility page therefore sends "yes" and puts
                                // fac_ShiftId in the appointmentId field.
                                if (!string.IsNullOrWhiteSpace(appointmentId))
                                {
                                    jObject.Add("isFacilityShift", "no");
                                    jObject.Add("appointmentId", appointmentId);
                                }
                                else
                                {
                                    jObject.Add("isFacilityShift", "yes");
                                    jObject.Add("appointmentId", fac_ShiftId);
                                }

                                // Blank or whitespace notes are left out of the body entirely
                                // rather than sent as an empty value.
                                if (!string.IsNullOrWhiteSpace(inputNotes.Text))
                                {
                                    jObject.Add("notes", inputNotes.Text);
                                }

                                // The analytics copy drops the jwtToken property, while the
                                // request body below still carries it.
                                string requestJson = JsonConvert.SerializeObject(new JObject(jObject.Properties().Where(property => property.Name != "jwtToken")));

                                HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.addPastSign, new StringContent(jObject.ToString(), Encoding.UTF8, mediaType));
                                // A non-success status throws into the catch, which tracks it and
                                // shows the failure alert.
                                response.EnsureSuccessStatusCode();
                                var responseResult = await response.Content.ReadAsStringAsync();
                                JsonAddPastSignature model = JsonConvert.DeserializeObject<JsonAddPastSignature>(responseResult);
                                Segment.Analytics.Client.Track(Settings.MobilePhone, "Response of WS", new Properties()
                                {
                                    {"Web Service ",Constants.addPastSign  },
                                    {"Response Message",model.responseMessage},
                                    {"Response Code",model.responseCode},
                                    {"Response Json",responseResult },
                                    {"Request Json",requestJson }
                                });

                                // Only "102" shows the success alert and pops the page. Any other
                                // code shows nothing, the overlay and indicator are hidden at the
                                // end, and the caregiver stays on the page.
                                if (model.responseCode.Equals("102"))
                                {
                                    await DisplayAlert(AppResources.alert_message, AppResources.pastvisit_addSignSuccess, AppResources.alert_ok);
                                    await Navigation.PopAsync();
                                }

                                requestJson = null;
                            }
                            finally
                            {
                                client?.Dispose();
                            }

                            client = null;

                            image?.Dispose();
                        }
                    }
                }
                else
                {
                    // Notes-only path for sfcFlag visits. The body matches the signature path
                    // except that signatureUrl is an empty string and nothing is uploaded.
                    HttpClient client = new HttpClient();
                    try
                    {
                        string mediaType = "application/json";
                        JObject jObject = new JObject();
                        jObject.Add("jwtToken", Settings.SessionId);
                        jObject.Add("updatedBy", Shift_Summaries.shiftDetails_List[indexShift].caregiverUUID);
                        jObject.Add("signatureUrl", string.Empty);

                        if (!string.IsNullOrWhiteSpace(appointmentId))
                        {
                            jObject.Add("isFacilityShift", "no");
                            jObject.Add("appointmentId", appointmentId);
                        }
                        else
                        {
                            jObject.Add("isFacilityShift", "yes");
                            jObject.Add("appointmentId", fac_ShiftId);
                        }

                        if (!string.IsNullOrWhiteSpace(inputNotes.Text))
                        {
                            jObject.Add("notes", inputNotes.Text);
                        }

                        // Same analytics copy as the signature path: every field except jwtToken.
                        string requestJson = JsonConvert.SerializeObject(new JObject(jObject.Properties().Where(property => property.Name != "jwtToken")));

                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.addPastSign, new StringContent(jObject.ToString(), Encoding.UTF8, mediaType));
                        response.EnsureSuccessStatusCode();
                        var responseResult = await response.Content.ReadAsStringAsync();
                        JsonAddPastSignature model = JsonConvert.DeserializeObject<JsonAddPastSignature>(responseResult);
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Response of WS", new Properties()
                        {
                            {"Web Service ",Constants.addPastSign  },
                            {"Response Message",model.responseMessage},
                            {"Response Code",model.responseCode},
                            {"Response Json",responseResult },
                            {"Request Json",requestJson }
                        });

                        // Unlike the signature path, both outcomes alert and pop the page: "102"
                        // shows the success text and any other code shows the failure text.
                        if (model.responseCode.Equals("102"))
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alertPastShiftNotesSuccess, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alertPastShiftNotesFailed, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }

                        requestJson = null;
                    }
                    finally
                    {
                        client?.Dispose();
                    }

                    client = null;
                }

            }
            catch (Exception err)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {

                    {"Exception ", err.StackTrace },
                    {"Exception Message ", err.Message },
                    {"Exception Class ", "PastVisit_Details" }

                });
                // The page is not popped on an exception, so the sign button is still there for
                // another attempt.
                await DisplayAlert(AppResources.alert_message, AppResources.alertPastShiftNotesFailed, AppResources.alert_ok);
            }

            // These run after both the success and the caught-exception paths, so the overlay
            // and loading indicator are always hidden once the save attempt ends, unless the page
            // was already popped.
            overlay.IsVisible = false;
            indicatorLayout.IsVisible = false;
            actIndicator2.IsVisible = false;


        }

        /// <summary>
        /// Closes the overlay without saving. Nothing here clears the signature pad or the notes
        /// input.
        /// </summary>
        private async void remindLater(object sender, EventArgs e)
        {
            overlay.IsVisible = false;
        }

        /// <summary>
        /// PushAsync is not awaited, so the catch sees only exceptions thrown before the navigation
        /// task starts.
        /// </summary>
        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception err)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {

                    {"Exception ", err.StackTrace },
                    {"Exception Message ", err.Message },
                    {"Exception Class ", "PastVisit_Details" }

                });
            }

        }
        /// <summary>
        /// Replaces the whole navigation stack with a new NavigationPage rooted at Home_Page, with
        /// a #393f4d bar and white bar text.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception err)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {

                    {"Exception ", err.StackTrace },
                    {"Exception Message ", err.Message },
                    {"Exception Class ", "PastVisit_Details" }

                });
            }

        }



        /// <summary>
        /// Agency loader. It first fetches the past-shift records for appointmentId and adds, for
        /// each record, the client name, check-in and check-out, and a rating row, while collecting
        /// sign status and notes. It then fetches the signature tasks and lists completed and
        /// not-completed activities, then the notes and the sign button. The second call's notes
        /// label relies on shiftNotes from the first, so the order matters.
        /// </summary>
        public async void GetPreviousShiftDetails(string appointmentId)
        {
            try
            {
                // Shown until the end of the method or the catch, both of which hide it.
                indicatorLayout.IsVisible = true;
                actIndicator2.IsVisible = true;

                Frame frame = new Frame
                {
                    CornerRadius = 0,
                    BorderColor = Color.Black,
                    HasShadow = false,
                    Padding = new Thickness(10),
                    Margin = new Thickness(15)
                };

                StackLayout stackLayout = new StackLayout
                {
                    Padding = new Thickness(10),
                    Margin = new Thickness(15)
                };

                frame.Content = new ScrollView { Content = stackLayout };
                // Same placement as the facility loader: column 0, row 0 of parent, with
                // everything appended to stackLayout in call order.
                parent.Children.Add(new ScrollView {Content = stackLayout}, 0, 0);

                HttpClient client = new HttpClient();

                try
                {
                    // Form-encoded body of the session id and the appointment id passed in by the
                    // constructor.
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                        new KeyValuePair<string, string>("appointmentId", appointmentId)

                    });

                    var response = await client.PostAsync(Constants.baseUrl + Constants.getPreviousShiftDetail, formContent);
                    // A non-success status throws to the outer catch, which hides the indicator,
                    // so the task list and button are never built.
                    response.EnsureSuccessStatusCode();
                    var responseResult = await response.Content.ReadAsStringAsync();
                    JsonResponsePastShift model = JsonConvert.DeserializeObject<JsonResponsePastShift>(responseResult);
                    Utils.Segment_Analytics.Segment_Webservice(Constants.getPreviousShiftDetail, model.ResponseCode, responseResult, "");
                    // For any other code no records are shown, strSignStatus stays empty and the
                    // button later stays hidden.
                    if (model.ResponseCode.Equals("102"))
                    {
                        // Each record adds its own group of labels, so several records stack one
                        // after another in response order.
                        foreach (PreviousShiftDetail list in model.list)
                        {
                            Label lbl_Name = new Label
                            {
                                Text = AppResources.pastvisit_clname + " " + list.careClientName,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold
                            };

                            Label lbl_CheckInOut = new Label
                            {

                                FormattedText = new FormattedString
                                {
                                    Spans =
                                    {
                                        new Span { Text = AppResources.pastvisit_checkInT + " ", FontAttributes = FontAttributes.Bold,  FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500"},
                                        new Span { Text = DateTime.Parse(list.checkInTime).ToString("MM/dd/yyyy hh:mm tt"), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500" },

                                    }
                                }
                            };


                            Label lbl_CheckOutT = new Label
                            {


                                FormattedText = new FormattedString
                                {
                                    Spans =
                                    {
                                        new Span { Text = AppResources.pastvisit_checkOutT + " ", FontAttributes = FontAttributes.Bold,  FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500"},
                                        new Span { Text = DateTime.Parse(list.checkOutTime).ToString("MM/dd/yyyy hh:mm tt"), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500" },

                                    }
                                }
                            };


                            // A blank rating adds the no-rating text instead of the thumb image.
                            // The name and time labels are added in both branches.
                            if (!String.IsNullOrWhiteSpace(list.rating))
                            {
                                StackLayout stackLayout1 = new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal
                                };
                                Label lbl_rating = new Label
                                {
                                    Text = AppResources.pastvisit_rating + " ",
                                    TextColor = Color.Black,
                                    VerticalOptions = LayoutOptions.Center,
                                    VerticalTextAlignment = TextAlignment.Center
                                };

                                // A 25 by 25 thumb icon placed beside the rating label in a
                                // horizontal row.
                                Image image = new Image();
                                image.HeightRequest = 25;
                                image.WidthRequest = 25;
                                // Any rating string containing "0.00" shows a thumbs-down, so
                                // "0.00" gets thumbs-down while "1.00" gets thumbs-up.
                                if (list.rating.Equals("0.00"))
                                {

                                    // Reached only when the rating string is exactly "0.00". Any
                                    // other non-blank value, "0" or "0.0" included, gets the
                                    // thumbs-up.
                                    image.Source = "rating_thumbDown.png";

                                }

                                else
                                {
                                    image.Source = "rating_thumbUp.png";

                                }



                                lbl_CheckInOut.FontAttributes = FontAttributes.Bold;
                                lbl_CheckOutT.FontAttributes = FontAttributes.Bold;

                                // Added as name, check-in, check-out and then the horizontal
                                // rating row.
                                stackLayout.Children.Add(lbl_Name);
                                stackLayout.Children.Add(lbl_CheckInOut);
                                stackLayout.Children.Add(lbl_CheckOutT);
                                stackLayout1.Children.Add(lbl_rating);
                                stackLayout1.Children.Add(image);
                                stackLayout.Children.Add(stackLayout1);
                                lbl_rating.FontAttributes = FontAttributes.Bold;



                            }

                            else
                            {
                                Label noRating = new Label
                                {
                                    Text = AppResources.pastvisit_noRating,
                                    TextColor = Color.Black

                                };
                                lbl_CheckInOut.FontAttributes = FontAttributes.Bold;
                                lbl_CheckOutT.FontAttributes = FontAttributes.Bold;
                                stackLayout.Children.Add(lbl_Name);
                                stackLayout.Children.Add(lbl_CheckInOut);
                                stackLayout.Children.Add(lbl_CheckOutT);
                                stackLayout.Children.Add(noRating);
                                noRating.FontAttributes = FontAttributes.Bold;
                            }


                            // A later record with a non-blank approvalStatus overwrites an earlier
                            // one, so the last such record decides the button.
                            if (!String.IsNullOrWhiteSpace(list.approvalStatus))
                            {
                                strSignStatus = list.approvalStatus;
                            }

                            // Overwritten for every record, even with null or blank notes, so only
                            // the last record's notes reach the notes label after the task list.
                            shiftNotes = list.notes;

                            // Pre-fills the notes input, so saving sends the existing notes again
                            // unless they are edited or cleared.
                            if (!String.IsNullOrWhiteSpace(list.notes))
                            {
                                inputNotes.Text = list.notes;
                            }

                        }



                    }

                }
                finally
                {
                    client?.Dispose();
                }

                client = null;
                // Second call: same appointmentId, with accessType "All".
                client = new HttpClient();
                try
                {
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                        new KeyValuePair<string, string>("appointmentId", appointmentId),
                        new KeyValuePair<string, string>("accessType", "All")
                    });

                    var response = await client.PostAsync(Constants.baseUrl + Constants.signatureTask, formContent);
                    // A failure here throws to the outer catch after the records are already on
                    // screen, leaving them without task lists or a button.
                    response.EnsureSuccessStatusCode();
                    var responseResult = await response.Content.ReadAsStringAsync();
                    JsonResponsePastShift model = JsonConvert.DeserializeObject<JsonResponsePastShift>(responseResult);



                    // The code is kept so the completed and not-completed grids are filled only
                    // for "102".
                    string responseCode = model.ResponseCode;


                    Utils.Segment_Analytics.Segment_Webservice(Constants.signatureTask, model.ResponseCode, responseResult, "");

                    Label lbl_Ctask = new Label
                    {
                        Text = AppResources.pastvisit_comTask,
                        TextColor = Color.Black,
                        FontAttributes = FontAttributes.Bold

                    };

                    Label lbl_Inctask = new Label
                    {
                        Text = AppResources.pastvisit_notComTask,
                        TextColor = Color.Black,
                        FontAttributes = FontAttributes.Bold

                    };

                    // Headings and grids are added even when the code is not "102". The page then
                    // shows both headings with nothing under them.
                    Grid grid = new Grid();
                    Grid grid2 = new Grid();

                    if (responseCode.Equals("102"))
                    {
                        int set1 = 0;
                        int set2 = 0;

                        grid = new Grid
                        {
                            RowSpacing = 5
                        };

                        grid2 = new Grid
                        {
                            RowSpacing = 5
                        };

                        // Activities from every appointment in the list are merged into the same
                        // two grids, each with its own running row counter.
                        foreach (ClockOutSignatureModel list in model.appointmentList)
                        {
                            foreach (ClockOutDataList list2 in list.activityList)
                            {

                                Label lbl_Activities = new Label
                                {
                                    Text = list2.activityName,
                                    TextColor = Color.Black

                                };

                                // A positive duration is appended with no space: an activity of 30
                                // minutes shows its name followed by "(30 minutes)". Zero or a
                                // negative value shows the name only.
                                if (list2.activityDuration > 0)
                                {
                                    lbl_Activities.Text += "(" + list2.activityDuration.ToString() + " minutes)";
                                }

                                // Only the exact string "yes" counts as completed. Any other
                                // value, "Yes" or blank included, goes to the not-completed grid,
                                // and a null status throws to the outer catch.
                                if (list2.activityStatus.Equals("yes"))
                                {


                                    grid.Children.Add(lbl_Activities, 0, set1);


                                    set1 += 1;
                                }

                                else
                                {

                                    // The reason follows the activity text, after the localized
                                    // reason label and a space, and only when it is non-blank.
                                    if (!String.IsNullOrWhiteSpace(list2.activityReason))
                                    {
                                        lbl_Activities.Text += AppResources.pastvisit_reason + " " + list2.activityReason;
                                    }

                                    grid2.Children.Add(lbl_Activities, 0, set2);
                                    set2 += 1;
                                }


                            }


                        }






                    }

                    // Completed heading and grid come first, then the not-completed ones, all
                    // below the record labels.
                    stackLayout.Children.Add(lbl_Ctask);
                    stackLayout.Children.Add(grid);
                    stackLayout.Children.Add(lbl_Inctask);
                    stackLayout.Children.Add(grid2);


                    // Uses shiftNotes from the first call, which is why this call must run after
                    // it.
                    if (!String.IsNullOrWhiteSpace(shiftNotes))
                    {
                        Label lbl_ShiftNote = new Label
                        {
                            FormattedText = new FormattedString
                            {
                                Spans =
                                    {
                                        new Span { Text = AppResources.lbl_Notes1 + ": ", FontAttributes = FontAttributes.Bold,  FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500"},
                                        new Span { Text = shiftNotes, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500" },

                                    }
                            }
                        };
                        stackLayout.Children.Add(lbl_ShiftNote);
                    }

                }
                finally
                {
                    client?.Dispose();
                }



                client = null;



                // Starts hidden; the status check below decides whether it appears.
                Button btnSign = new Button
                {

                    Text = AppResources.pastvisit_addSign,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    BackgroundColor = Color.FromHex("#393f4d"),
                    Margin = new Thickness(0, 10, 0, 10),
                    FontAttributes = FontAttributes.Bold,
                    IsVisible = false

                };

                // sfcFlag visits get "Update Notes", matching the notes-only save path.
                if (Shift_Summaries.shiftDetails_List[indexShift].sfcFlag)
                {
                    btnSign.Text = "Update Notes";
                }

                btnSign.Clicked += BtnAddSign_Clicked;


                // Added before its visibility is set. The rule is the same as in the facility
                // loader: shown only for a non-blank status other than "yes".
                stackLayout.Children.Add(btnSign);
                if (!String.IsNullOrWhiteSpace(strSignStatus))
                {
                    if (strSignStatus.Equals("yes"))
                    {

                        btnSign.IsVisible = false;
                    }
                    else
                    {
                        btnSign.IsVisible = true;

                    }
                }
                else
                {
                    btnSign.IsVisible = false;
                }


                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;

                stackLayout = null;
            }
            catch (Exception err)
            {
                // Tracks the failure and hides the indicator. Labels added before the exception
                // stay on screen.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {

                    {"Exception ", err.StackTrace },
                    {"Exception Message ", err.Message },
                    {"Exception Class ", "PastVisit_Details" }

                });
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
            }
        }

        /// <summary>
        /// Individual loader. It sends one JSON request with the session token, caregiver and
        /// appointment id. For each returned shift it adds the name, times, rating, and completed
        /// and incomplete task grids, then adds the sign button. Unlike the agency loader, it takes
        /// the client name from the list entry rather than the response.
        /// </summary>
        public async void GetPreviousIndividualShiftDetails()
        {
            try
            {
                indicatorLayout.IsVisible = true;
                actIndicator2.IsVisible = true;

                Frame frame = new Frame
                {
                    CornerRadius = 0,
                    BorderColor = Color.Black,
                    HasShadow = false,
                    Padding = new Thickness(10),
                    Margin = new Thickness(15)
                };

                StackLayout stackLayout = new StackLayout
                {
                    Padding = new Thickness(10),
                    Margin = new Thickness(15)
                };

                frame.Content = new ScrollView { Content = stackLayout };
                parent.Children.Add(new ScrollView {Content = stackLayout}, 0, 0);

                HttpClient client = new HttpClient();
                try
                {
                    // Body fields come from the list entry at indexShift, not from any constructor
                    // argument.
                    JObject jObject = new JObject();
                    jObject.Add("jwtToken", Settings.SessionId);
                    jObject.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexShift].caregiverUUID);
                    jObject.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexShift].appointmentId);
                    string requestJson = JsonConvert.SerializeObject(jObject);
                    HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.getIndividualPastShiftDetails, new StringContent(jObject.ToString(), Encoding.UTF8, "application/json"));
                    // The body is read and parsed before the status is checked, and its response
                    // code goes to analytics whatever the HTTP status is.
                    var responseResult = await response.Content.ReadAsStringAsync();
                    JsonResponse_GetIndividualPastShift model = JsonConvert.DeserializeObject<JsonResponse_GetIndividualPastShift>(responseResult);
                    Utils.Segment_Analytics.Segment_Webservice(Constants.getIndividualPastShiftDetails, model.responseCode, responseResult, requestJson);

                    // Only the HTTP status is checked here, not model.responseCode. A failing
                    // status skips all records, leaving strSignStatus empty and the button hidden.
                    if (response.IsSuccessStatusCode)
                    {
                        foreach (IndividualShift list in model.list)
                        {

                            // The name comes from the list entry, so every record repeats the same
                            // client name.
                            Label lbl_Name = new Label
                            {
                                Text = AppResources.pastvisit_clname + " " + Shift_Summaries.shiftDetails_List[indexShift].careClientName,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold
                            };
                            // Check-in is formatted as MM/dd/yyyy hh:mm tt, and an unreadable time
                            // throws to the outer catch.
                            Label lblCheckIn = new Label
                            {
                                FormattedText = new FormattedString
                                {
                                    Spans =
                                    {
                                        new Span { Text = AppResources.pastvisit_checkInT + " ", FontAttributes = FontAttributes.Bold,  FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500"},
                                        new Span { Text =DateTime.Parse(list.ClockInTime).ToString("MM/dd/yyyy hh:mm tt"), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500" },

                                    }
                                }
                            };
                            // The check-out heading gets " : " after the resource text, while
                            // check-in gets only a space.
                            Label lblCheckOut = new Label
                            {
                                FormattedText = new FormattedString
                                {
                                    Spans =
                                    {
                                        new Span { Text = AppResources.pastvisit_checkOutT + " : ", FontAttributes = FontAttributes.Bold,  FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500"},
                                        new Span { Text =DateTime.Parse(list.ClockOutTime).ToString("MM/dd/yyyy hh:mm tt"), FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)), FontFamily = "Roboto#500" },

                                    }
                                }
                            };


                            // A blank rating adds the no-rating text instead of the thumb row, as
                            // in the agency loader.
                            if (!String.IsNullOrWhiteSpace(list.rating))
                            {
                                StackLayout stackLayout1 = new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal
                                };
                                Label lbl_rating = new Label
                                {
                                    Text = AppResources.pastvisit_rating + " ",
                                    TextColor = Color.Black,
                                    VerticalTextAlignment = TextAlignment.Center,
                                    VerticalOptions = LayoutOptions.Center

                                };

                                Image image = new Image();
                                image.HeightRequest = 25;
                                image.WidthRequest = 25;


                                // Exactly "0.00" gives the thumbs-down. Every other non-blank
                                // value shows the thumbs-up.
                                if (list.rating.Equals("0.00"))
                                {

                                    image.Source = "rating_thumbDown.png";

                                }

                                else
                                {
                                    image.Source = "rating_thumbUp.png";

                                }


                                lblCheckIn.FontAttributes = FontAttributes.Bold;
                                lblCheckOut.FontAttributes = FontAttributes.Bold;
             

                                // Name, check-in and check-out, then the rating row, for this
                                // record.
                                stackLayout.Children.Add(lbl_Name);
                                stackLayout.Children.Add(lblCheckIn);
                                stackLayout.Children.Add(lblCheckOut);
                                stackLayout1.Children.Add(lbl_rating);
                                stackLayout1.Children.Add(image);
                                stackLayout.Children.Add(stackLayout1);

                                lbl_rating.FontAttributes = FontAttributes.Bold;

                            }

                            else
                            {
                                Label noRating = new Label
                                {
                                    Text = AppResources.pastvisit_noRating,
                                    TextColor = Color.Black

                                };

                                lblCheckIn.FontAttributes = FontAttributes.Bold;
                                lblCheckOut.FontAttributes = FontAttributes.Bold;

                                stackLayout.Children.Add(lbl_Name);
              
                                stackLayout.Children.Add(lblCheckIn);
                                stackLayout.Children.Add(lblCheckOut);
                                stackLayout.Children.Add(noRating);
                                noRating.FontAttributes = FontAttributes.Bold;
                            }

                            // strSignStatus takes the last non-blank isCaregiverSignature across
                            // the records.
                            if (!String.IsNullOrWhiteSpace(list.isCaregiverSignature) && !String.IsNullOrWhiteSpace(list.isCaregiverSignature))
                            {
                                strSignStatus = list.isCaregiverSignature;
                            }

                            Label lblCompletedTasks = new Label
                            {
                                Text = AppResources.pastvisit_comTask,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold

                            };

                            Label lblInCompletedTasks = new Label
                            {
                                Text = AppResources.pastvisit_notComTask,
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold
                            };

                            Grid gridCompletedTask = new Grid();
                            Grid gridInCompletedTask = new Grid();

                            int countCompletedTaskRow = 0;
                            int countInCompletedTaskRow = 0;

                            // Fresh grids for each record, so each shift gets its own completed
                            // and incomplete lists, with rows counted from 0.
                            gridCompletedTask = new Grid
                            {
                                RowSpacing = 5
                            };

                            gridInCompletedTask = new Grid
                            {
                                RowSpacing = 5
                            };

                            // A null list is skipped and leaves its grid empty, while the heading
                            // is still added below.
                            if (list.taskCompletedList != null)
                            {
                                foreach (IndividualTask completedtask in list.taskCompletedList)
                                {
                                    Label completedTask = new Label
                                    {
                                        Text = completedtask.Task,
                                        TextColor = Color.Black

                                    };
                                    // One task per row in column 0: three completed tasks fill
                                    // rows 0 to 2.
                                    gridCompletedTask.Children.Add(completedTask, 0, countCompletedTaskRow);
                                    countCompletedTaskRow += 1;

                                }
                            }

                            if (list.taskIncompletedList != null)
                            {
                                foreach (IndividualTask incompletedtask in list.taskIncompletedList)
                                {
                                    Label incompleteTask = new Label
                                    {
                                        Text = incompletedtask.Task,
                                        TextColor = Color.Black

                                    };

                                    // Appends the localized reason label and the reason when one
                                    // is given. Otherwise only the task text shows.
                                    if (!String.IsNullOrWhiteSpace(incompletedtask.TaskReason))
                                    {
                                        incompleteTask.Text += AppResources.pastvisit_reason + " " + incompletedtask.TaskReason;
                                    }

                                    gridInCompletedTask.Children.Add(incompleteTask, 0, countInCompletedTaskRow);
                                    countInCompletedTaskRow += 1;
                                }
                            }

                            // Headings and grids follow the rating row of the same record, so each
                            // shift's tasks sit under its own times.
                            stackLayout.Children.Add(lblCompletedTasks);
                            stackLayout.Children.Add(gridCompletedTask);

                            stackLayout.Children.Add(lblInCompletedTasks);
                            stackLayout.Children.Add(gridInCompletedTask);

                        }


                    }

                    requestJson = null;
                }
                finally
                {
                    client?.Dispose();
                }

                client = null;


                // Starts hidden; the status check below decides whether it appears.
                Button btnSign = new Button
                {

                    Text = AppResources.pastvisit_addSign,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    BackgroundColor = Color.FromHex("#393f4d"),
                    Margin = new Thickness(0, 10, 0, 10),
                    FontAttributes = FontAttributes.Bold,
                    IsVisible = false
                };

                // sfcFlag visits get "Update Notes", matching the notes-only save path.
                if (Shift_Summaries.shiftDetails_List[indexShift].sfcFlag)
                {
                    btnSign.Text = "Update Notes";
                }

                btnSign.Clicked += BtnAddSign_Clicked;

                stackLayout.Children.Add(btnSign);

                // Same rule as the other loaders: only a non-blank status other than "yes" shows
                // the button, so "no" shows it and "yes" or blank hides it.
                if (!String.IsNullOrWhiteSpace(strSignStatus))
                {
                    if (strSignStatus.Equals("yes"))
                    {

                        btnSign.IsVisible = false;
                    }
                    else
                    {
                        btnSign.IsVisible = true;

                    }
                }
                else
                {
                    btnSign.IsVisible = false;
                }


                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;

                stackLayout = null;
            }
            catch (Exception err)
            {
                // Tracks the failure, including parse errors and null lists, and hides the
                // indicator. Anything already added stays on screen.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties()
                {

                    {"Exception ", err.StackTrace },
                    {"Exception Message ", err.Message },
                    {"Exception Class ", "PastVisit_Details" }

                });
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
            }
        }
    }
}
