/*
 * Records a COVID-19 screening for a facility client on one shift and submits it. The answer
 * buttons and signature radio buttons only set fields on the page, and nothing is checked until
 * Save. ButtonSave_Clicked turns each signature pad into a value: a blob URL when online, or a
 * local PNG file name plus a CoronaSignature row when offline. It then checks that a symptom box
 * is ticked and that a client signature value exists, and calls ServiceAddSymptoms. That method
 * posts everything as JSON when the device has Internet; otherwise it stores a row in the local
 * database, marks the shift entry as screened and opens HomeWellness. The shift index and facility
 * id from the constructor, together with the static Shift_Summaries.shiftDetails_List, select the
 * shift for every lookup.
 */
using Garsania.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Garsania.Helpers;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;
using Segment;
using SignaturePad.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Thickness = Xamarin.Forms.Thickness;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class FacilityClients_Covid19 : ContentPage
    {
        /// <summary>
        /// Local database manager. Both constructors set it, and both the offline signature rows
        /// and the offline symptom record are written through it.
        /// </summary>
        private Garsania.LocalDB.DBConnection dbOffline;
        /// <summary>
        /// Facility id passed in by the caller. It is sent as facilityId online, stored as
        /// FacilityId offline and passed on to HomeWellness. With the parameterless constructor it
        /// stays empty.
        /// </summary>
        String facShiftId = "";
        /// <summary>
        /// Set by the checkbox chain in ButtonSave_Clicked. Save goes ahead only when it is true.
        /// </summary>
        Boolean flagSymptoms;
        /// <summary>
        /// Position of the current shift in Shift_Summaries.shiftDetails_List. Every appointment
        /// id, caregiver id and completion flag is read from or written to that entry, so it must
        /// stay in range for the list.
        /// </summary>
        int indexValue;

        //List _Symptoms
        private List<CoronaSymptomsList> coronaSymptomsList = new List<CoronaSymptomsList>();

        /// <summary>
        /// One-slot arrays that hold the uploaded signature URL. Save recreates them on every
        /// press, and only slot 0 is used.
        /// </summary>
        string[] strImageSignClient;
        string[] strImageSignCG;
        /// <summary>
        /// Symptoms answer, "yes" or "no", set by ButtonYes_Clicked or ButtonNo_Clicked. It stays
        /// empty if neither was pressed, and is then sent empty.
        /// </summary>
        private string strAnswer = "" ;
        /// <summary>
        /// Travel-history answer, "yes" or "no", set by the T buttons. Like the symptoms answer, it
        /// is sent empty if neither was pressed.
        /// </summary>
        private string strTravelAnswer = "" ;
        /// <summary>
        /// Client signature value: a blob URL, a local file name, or "No Signature". Save refuses
        /// to submit while it is blank.
        /// </summary>
        string strClientSign = "";
        /// <summary>
        /// Caregiver signature value, filled the same way as the client one but never validated. It
        /// may be sent empty.
        /// </summary>
        string strCGSign = "";
        string strClientName = "";

        /// <summary>
        /// Parameterless constructor. It leaves indexValue at 0 and facShiftId empty, so a later
        /// save works on the first shift in the list.
        /// </summary>
        public FacilityClients_Covid19()
        {
            InitializeComponent();
            Analytics.Client.Screen(Settings.MobilePhone, "COVID-19 Screen", new Segment.Model.Properties()
            {
                {
                    "type", "Garsania App"
                }
            });

            // The database manager is taken after InitializeComponent, and only offline save paths
            // use it.
            dbOffline = DBConnection.DefaultManager;
        }

        /// <summary>
        /// Main constructor, used with a chosen shift. indexValue must be valid here, because the
        /// client name is read from the list before the page is shown.
        /// </summary>
        public FacilityClients_Covid19(string facShiftId, int indexValue)
        {
            // The fields are set before InitializeComponent, so they are ready before any handler
            // wired by the XAML can run.
            this.indexValue = indexValue;
            this.facShiftId = facShiftId;
            InitializeComponent();
            Analytics.Client.Screen(Settings.MobilePhone, "Facility Clients COVID-19 Screen", new Segment.Model.Properties()
            {
                {
                    "type", "Care Woorker App"
                }
            });

            // Only the client signature section starts visible. The caregiver section stays hidden
            // unless other code shows it, although Save still reads its pad.
            stack_ClientSignature.IsVisible = true;
            stackCaregiver.IsVisible = false;

            // The client name entry is filled in only when the shift has a non-blank name;
            // otherwise it keeps its XAML default.
            if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].careClientName))
            {
                entryClientName.Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName;
            }

            dbOffline = DBConnection.DefaultManager;
        }

        /// <summary>
        /// Records "yes" for the symptoms question. Unlike the travel buttons, it leaves the button
        /// colours unchanged.
        /// </summary>
        private void ButtonYes_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A plain string assignment. The surrounding try only reports to Segment
                // analytics.
                strAnswer = "yes";

            }
            catch (Exception s)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                        "Exception ", s.StackTrace
                    },
                    {
                        "Exception Message ", s.Message
                    },
                                         {
                        "Exception Class ", "COvid_19/ButtonYes_Clicked"
                    }
                });
            }
        }

        /// <summary>
        /// Records "no" for the symptoms question and, like the yes handler, leaves the colours
        /// unchanged.
        /// </summary>
        private void ButtonNo_Clicked(object sender, EventArgs e)
        {
            try
            {
                strAnswer = "no";
            }
            catch (Exception s)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                        "Exception ", s.StackTrace
                    },
                    {
                        "Exception Message ", s.Message
                    },
                    {
                        "Exception Class ", "COvid_19/ButtonNo_Clicked"
                    }
                });
            }
        }

        /// <summary>
        /// Travel "yes": colours btnYes1 green with white text, colours btnNo1 pale, and records
        /// the answer.
        /// </summary>
        private void ButtonYesT_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The colours show which travel answer is current. Pressing the other button
                // repaints both backgrounds.
                btnYes1.BackgroundColor = Color.FromHex("#468705");
                btnNo1.BackgroundColor = Color.FromHex("#FFE7F4");
                
                btnYes1.TextColor = Color.White;

                strTravelAnswer = "yes";
            }
            catch (Exception s)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                        "Exception ", s.StackTrace
                    },
                    {
                        "Exception Message ", s.Message
                    },
                    {
                        "Exception Class ", "COvid_19/ButtonYesT_Clicked"
                    }
                });
            }
        }

        /// <summary>
        /// Travel "no": colours btnNo1 red with white text, tints btnYes1 pale green, and records
        /// the answer.
        /// </summary>
        private void ButtonNoT_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Only the background and the no button's text colour change here. btnYes1 keeps
                // whatever text colour it had before.
                btnYes1.BackgroundColor = Color.FromHex("#def7c5");
                btnNo1.BackgroundColor = Color.Red;

                btnNo1.TextColor = Color.White;

                strTravelAnswer = "no";
            }
            catch (Exception s)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                        "Exception ", s.StackTrace
                    },
                    {
                        "Exception Message ", s.Message
                    },
                    {
                        "Exception Class ", "COvid_19/ButtonNoT_Clicked"
                    }
                });
            }
        }

        /// <summary>
        /// Hides the client pad and its frame and sets a non-blank marker, so Save's signature
        /// check passes without a drawing.
        /// </summary>
        private void RadioNoSign_Clicked(object sender, EventArgs e)
        {
            signaturePad.IsVisible = false;
            frameSignaturePad.IsVisible = false;

            // If the hidden pad still returns an image stream at save time, the uploaded URL or
            // file name replaces this marker.
            strClientSign = "No Signature";
        }

        /// <summary>
        /// Shows the client pad again. It leaves strClientSign unchanged, so an earlier "No
        /// Signature" stays until Save reads an image from the pad.
        /// </summary>
        public void RadioSignButton_Clicked(object sender, EventArgs es)
        {
            signaturePad.IsVisible = true;
            frameSignaturePad.IsVisible = true;
        }

        /// <summary>
        /// Shows the caregiver pad and its frame. The pad is read on Save whether or not it is
        /// visible.
        /// </summary>
        public void RadioCGSignButton_Clicked(object sender, EventArgs es)
        {
            cg_signaturePad.IsVisible = true;
            frame_CGsignaturePad.IsVisible = true;
        }

        /// <summary>
        /// Submits the screening. Online, it posts JSON to the server and returns early. Offline,
        /// it stores a local record, marks the shift as screened and moves on to HomeWellness. Any
        /// exception hides the indicator, shows the data-not-saved alert and is logged.
        /// </summary>
        public async Task ServiceAddSymptoms()
        {
            // The busy indicator is shown before any work starts. Each exit path hides it again:
            // the early return, the end of the offline path and the catch.
            indicatorLayout.IsVisible = true;

            try
            {
                // Only full Internet access counts as online. Any other NetworkAccess value, such
                // as constrained or local access, takes the offline path below.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (HttpClient cl = new HttpClient())
                    {
                        string content = "application/json";
                        // The request carries the shift's appointment and caregiver ids, both
                        // signature values, both answers, the facility id and the symptom list as
                        // an array.
                        CoronaSymptomsModel covid19Request = new CoronaSymptomsModel();
                        // indexValue must be a valid index into Shift_Summaries.shiftDetails_List.
                        // Otherwise this throws, and the catch hides the indicator, alerts and logs.
                        covid19Request.appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;

                        covid19Request.caregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;

                        covid19Request.caregiverSignature = strCGSign;
                        covid19Request.clientSignature = strClientSign;
                        covid19Request.isCoronaSymptoms = strAnswer;
                        covid19Request.isTravelHistory = strTravelAnswer;
                        covid19Request.facilityId = facShiftId;
                        covid19Request.list = coronaSymptomsList.ToArray();

                        string requestUrl = "";
                        requestUrl = Constants.addCovidSymptoms;

                        // The serialized JSON is kept in a variable because it is also sent to
                        // analytics below.
                        string reqJSON = JsonConvert.SerializeObject(covid19Request);
                        //Create POSTRequest for for Api execution
                        HttpResponseMessage request = await cl.PostAsync(Constants.baseUrl + requestUrl, new StringContent(reqJSON, Encoding.UTF8, content));
                        // The body is read before the status is checked, so that the analytics
                        // event can log the raw response even for a failed call.
                        string resStr = await request.Content.ReadAsStringAsync();

                        // Logs the endpoint, status, request JSON and response JSON for every
                        // call, whatever the outcome.
                        Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                        {
                            {
                                "Mobile No", Settings.MobilePhone
                            },
                            {
                                "WS", requestUrl
                            },
                            {
                                "Request Code", request.StatusCode
                            },
                            {
                                "Request Json", reqJSON
                            },
                            {
                                "Response Json", resStr
                            }
                        });

                        // Throws on a status outside 200–299. The catch then shows the
                        // data-not-saved alert.
                        request.EnsureSuccessStatusCode();
                        Json_GeneralResponse res = JsonConvert.DeserializeObject<Json_GeneralResponse>(resStr);
                        // The server's own result code decides the outcome. If the body has no
                        // ResponseCode, dataresponse is null and the Equals call below throws into
                        // the catch.
                        string dataresponse = res.ResponseCode;
                        // On a success status, only code "102" leads to the saved alert and the
                        // pop back. Any other code closes the indicator with no alert.
                        if (request.IsSuccessStatusCode)
                        {
                            //If Response Code is 102 which defines that AddSymptoms Api is successfully executed
                            if (dataresponse.Equals("102"))
                            {
                                Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                {
                                    {
                                        "Mobile No", Settings.MobilePhone
                                    },
                                    {
                                        "Request Code", request.StatusCode
                                    },
                                    {
                                        "WS Response Code", dataresponse
                                    },
                                    {
                                        "WS", requestUrl
                                    },
                                    {
                                        "Response Message", res.ResponseMessage
                                    }
                                });

                                await DisplayAlert(Garsania.Resources.AppResources.alert_message, "Data saved successfully.", Garsania.Resources.AppResources.alert_ok);
                                // The online path pops back to the previous page. Unlike the
                                // offline path, it does not set the shift's completion flags here.
                                await Navigation.PopAsync();
                            }
                        }
                        //BadRequest
                        else if (request.StatusCode == HttpStatusCode.BadRequest)
                        {
                            // A BadRequest with code "108" is only logged.
                            if (dataresponse.Equals("108"))
                            {
                                Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                {
                                    {
                                        "Mobile No", Settings.MobilePhone
                                    },
                                    {
                                        "Request Code", request.StatusCode
                                    },
                                    {
                                        "WS Response Code", dataresponse
                                    },
                                    {
                                        "WS", requestUrl
                                    },
                                    {
                                        "Response Message", res.ResponseMessage
                                    },
                                    {
                                        "Class", "Covid_19/ServiceAddSymptoms"
                                    }
                                });
                            }
                        }
                        //Other server-side errors
                        else
                        {
                            // Every other status shows the data-not-saved alert and logs the
                            // server's code and message.
                            await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.Alert_DataNotSaved, Garsania.Resources.AppResources.alert_ok);
                            Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                            {
                                {
                                    "Mobile No", Settings.MobilePhone
                                },
                                {
                                    "Request Code", request.StatusCode
                                },
                                {
                                    "WS Response Code", dataresponse
                                },
                                {
                                    "WS", requestUrl
                                },
                                {
                                    "Response Message", res.ResponseMessage
                                },
                                {
                                    "Class", "Covid_19/ServiceAddSymptoms"
                                }
                            });
                        }
                    }
                    // The indicator is hidden and the method returns, so the offline save below
                    // runs only when there was no Internet at the start.
                    indicatorLayout.IsVisible = false;
                    return;
                }

                

                //Add Corona response to the database
                //Oflline Data
                FacilityClient_CoronaSymptoms covidSymptomsSave = new FacilityClient_CoronaSymptoms { 
                    AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId, 
                    CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                    JwtToken = Settings.SessionId,
                    CaregiverSignature = strCGSign,
                    ClientSignature = strClientSign,
                    IsCoronaSymptoms = strAnswer,
                    IsTravelHistory = strTravelAnswer,
                    FacilityShift_CoronaSymptomsList = coronaSymptomsList,
                    FacilityId = facShiftId
                };

                //Add Offline Data
                await dbOffline.Add_Fac_CL_Corona(covidSymptomsSave);

                // The shared list entry is marked screened, so other views reading
                // Shift_Summaries.shiftDetails_List see the result without a server round trip.
                Shift_Summaries.shiftDetails_List[indexValue].SymptomsCompleted = true;
                Shift_Summaries.shiftDetails_List[indexValue].isDiseaseScreening = "yes";

                // The indicator is hidden before the alert, because DisplayAlert waits until the
                // user dismisses it.
                indicatorLayout.IsVisible = false;
                await DisplayAlert(Garsania.Resources.AppResources.alert_message, "Data saved successfully.", Garsania.Resources.AppResources.alert_ok);
                // Offline, the page pushes HomeWellness for the same facility and shift index
                // instead of popping back.
                await Navigation.PushAsync(new HomeWellness(facShiftId, indexValue));
            }
            catch (Exception s)
            {
                // Errors from the list lookup, the HTTP call, JSON parsing or the database all end
                // here.
                indicatorLayout.IsVisible = false;
                await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.Alert_DataNotSaved, Garsania.Resources.AppResources.alert_ok);
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                        "Mobile No", Settings.MobilePhone
                    },
                    {
                        "Exception", s.StackTrace
                    },
                    {
                        "Exception Message", s.Message
                    },
                    {
                        "Exception Class", "Covid_19/ServiceAddSymptoms"
                    }
                });
            }
        }

        /// <summary>
        /// Save handler in three stages: read the two signature pads, check the form, then submit.
        /// Each stage has its own catch, so a failed signature step is logged and the form is still
        /// checked using whatever strClientSign holds.
        /// </summary>
        public async void ButtonSave_Clicked(object sender, EventArgs es)
        {
            try
            {
                // The URL arrays are recreated on every press. The string fields are not reset, so
                // values from an earlier press remain unless a pad yields a new image.
                strImageSignClient = new string[1];
                strImageSignCG = new string[1];

                // The client pad is handled before the caregiver pad, because the offline
                // caregiver step looks for the signature row that the client step writes.
                try
                {
                    // A null stream means the pad gave no image, and then strClientSign stays as
                    // the radio buttons left it.
                    using (var image = await signaturePad.GetImageStreamAsync(SignatureImageFormat.Png))
                    {
                        //full.Image signature to url
                        if (image != null)
                        {

                            //Check whether network is avalabile or not
                            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                            {
                                // The busy indicator covers the upload, and the code after the
                                // if/else hides it again.
                                indicator.IsVisible = true;
                                indicatorLayout.IsVisible = true;

                                // Uploads the PNG stream. The returned name is appended to
                                // Constants.blobImgURI to form the stored signature URL.
                                var response = await BlobContainer.Instance.UploadSignatureAsync(image, ".png");

                                // Example: if the upload returns "abc.png", the value becomes
                                // Constants.blobImgURI followed by "abc.png".
                                strImageSignClient[0] = Constants.blobImgURI + response;
                                strClientSign = strImageSignClient[0];

                                Analytics.Client.Track(Settings.MobilePhone, "Client Signature Uploaded On Blob", new Segment.Model.Properties()
                                {
                                    {
                                        "Email", Settings.Email
                                    }
                                });

                            }
                            else
                            {

                                // Offline: a new signature row is prepared for this appointment
                                // and caregiver. It is stored only if saving the PNG file
                                // succeeds.
                                var cgSign = new CoronaSignature
                                {
                                    AppointmentID = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                                    CGUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID
                                };

                                //Check If there is Signature on the db
                                ObservableCollection<CoronaSignature> coronaSign = await dbOffline.GetCoronaSignatureData(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                                // Any earlier offline signature rows for this appointment are
                                // scanned, and the last non-null ClientSignature found becomes
                                // strClientSign.
                                if (coronaSign.Count > 0)
                                {
                                    foreach (CoronaSignature signature in coronaSign.ToList())
                                    {
                                        //Save Client Signature
                                        if (signature.ClientSignature != null)
                                        {
                                            strClientSign = signature.ClientSignature;
                                        }
                                    }
                                }

                                // If copying or saving the file fails, the empty catch keeps the
                                // value read from the database, and no new row is written.
                                try
                                {
                                    //Save the signature image offline and save its filepath in the db
                                    MemoryStream memoryStream = new MemoryStream();
                                    // The pad stream is copied into memory before it is handed to
                                    // the platform file store.
                                    image.CopyTo(memoryStream);

                                    await DependencyService.Get<IFileStore>().Get_SavePath("FacilityClient_CoronaSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png", memoryStream);

                                    // The file name is built from the appointment id, so a later
                                    // offline save for the same appointment writes the same file
                                    // name.
                                    cgSign.ClientSignature = "FacilityClient_CoronaSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png";

                                    await dbOffline.AddCoronaSignature(cgSign);
                                    // The stored value is the bare file name, not a URL. It is
                                    // what ServiceAddSymptoms sends or stores.
                                    strClientSign = cgSign.ClientSignature;

                                }
                                catch (Exception)
                                {

                                }

                            }
                            // Hides the indicator on both branches. It is reached only when the
                            // pad produced an image.
                            indicatorLayout.IsVisible = false;
                        }
                    }

                    // Online, the caregiver signature is uploaded to the blob. Offline, it is kept
                    // as a local file in this appointment's signature row, beside the client
                    // signature, and the shift's sync uploads it.
                    using (var image = await cg_signaturePad.GetImageStreamAsync(SignatureImageFormat.Png))
                    {
                        //full.Image signature to url
                        if (image != null && Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            // The caregiver upload follows the client upload's pattern: it shows
                            // the indicator, uploads, and builds the URL from
                            // Constants.blobImgURI.
                            indicatorLayout.IsVisible = true;
                            var response = await BlobContainer.Instance.UploadSignatureAsync(image, ".png");

                            // The URL goes into strCGSign, which ServiceAddSymptoms reads. The
                            // caregiver value is never checked before submit.
                            strImageSignCG[0] = Constants.blobImgURI + response;
                            strCGSign = strImageSignCG[0];

                            Analytics.Client.Track(Settings.MobilePhone, "Caregiver Signature Uploaded On Blob", new Segment.Model.Properties()
                            {
                                {
                                    "Email", Settings.Email
                                }
                            });
                            indicatorLayout.IsVisible = false;
                        }
                        else if (image != null)
                        {
                            // The row that already holds the client signature is kept and
                            // extended; a new one is made when there is none.
                            ObservableCollection<CoronaSignature> coronaSign = await dbOffline.GetCoronaSignatureData(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                            // The first existing row for the appointment is reused, so one row can
                            // hold both signature file names. Otherwise a new row is filled with
                            // the shift's ids.
                            CoronaSignature cgSign = coronaSign.Count > 0 ? coronaSign[0] : new CoronaSignature { AppointmentID = Shift_Summaries.shiftDetails_List[indexValue].appointmentId, CGUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID };

                            //Save the signature image offline and save its filepath in the db
                            MemoryStream memoryStream = new MemoryStream();
                            // Unlike the client branch, a failure here is not caught locally. It
                            // goes to the outer signature catch, which logs it and hides the
                            // indicator.
                            image.CopyTo(memoryStream);

                            await DependencyService.Get<IFileStore>().Get_SavePath("FacilityCG_CoronaSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png", memoryStream);

                            cgSign.CaregiverSignature = "FacilityCG_CoronaSignature_" + Shift_Summaries.shiftDetails_List[indexValue].appointmentId + ".png";

                            // The same AddCoronaSignature call is used whether the row is new or
                            // was read from the database.
                            await dbOffline.AddCoronaSignature(cgSign);
                            strCGSign = cgSign.CaregiverSignature;
                        }
                    }
                }
                catch (Exception s)
                {
                    // A failed signature step leaves the string fields as they were before the
                    // failure, and checking continues below.
                    indicatorLayout.IsVisible = false;
                    Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    {
                        {
                            "Mobile No", Settings.MobilePhone
                        },
                        {
                            "Exception", s.StackTrace
                        },
                        {
                            "Exception Message", s.Message
                        },
                        {
                            "Exception Class", "Covid_19/ButtonSave_Clicked"
                        }
                    });
                }

                // The second stage checks the form and submits. It is kept apart so that a
                // signature failure does not stop it.
                try
                {
                    // The chain only asks whether any box is ticked, "None" included. Ticking any
                    // single box sets the flag.
                    if (checkBNone.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBHeadache.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBBreath.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBCough.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBFever.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBChills.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBMusclePain.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBShaking.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else if (checkBLoss.IsChecked || checkBThroat.IsChecked)
                    {
                        flagSymptoms = true;
                    }
                    else
                    {
                        // Reached only when none of the ten checkboxes is ticked. Save is then
                        // blocked with the select-symptoms alert.
                        flagSymptoms = false;
                    }

                    // The fever temperature is attached only to a list entry whose symptom is
                    // the Fever label. If the entry is blank, the temperature is left unchanged.
                    if (coronaSymptomsList.Count > 0)
                    {
                        foreach (CoronaSymptomsList c in coronaSymptomsList)
                        {
                            if (c.symptoms.Equals(Garsania.Resources.AppResources.lbl_Fever))
                            {
                                if (!string.IsNullOrWhiteSpace(entry_feverUnit.Text))
                                {
                                    // Double.Parse uses the device culture and throws on
                                    // non-numeric text. The catch below then only logs it, so the
                                    // user sees no alert and nothing is submitted.
                                    c.temperature = Double.Parse(entry_feverUnit.Text);
                                }
                            }
                        }
                    }

                    // Order of checks: a symptom box first, then a client signature value. Only
                    // when both pass is the screening submitted.
                    if (!flagSymptoms)
                    {
                        await DisplayAlert(Garsania.Resources.AppResources.alert_alert, Garsania.Resources.AppResources.Alert_SelectSymptoms, Garsania.Resources.AppResources.alert_ok);
                    }
                    else if (string.IsNullOrWhiteSpace(strClientSign))
                    {
                        // strClientSign is blank only if no client image was read and "No
                        // signature" was not chosen.
                        await DisplayAlert(Garsania.Resources.AppResources.alert_alert, "Kindly select No signature or enter client's signature.", Garsania.Resources.AppResources.alert_ok);
                    }
                    else
                    {
                        // Awaiting here means errors inside ServiceAddSymptoms are handled by its
                        // own catch before they reach this one.
                        await ServiceAddSymptoms();
                    }
                }
                catch (Exception s)
                {
                    // Catches a parse failure of the fever entry, or errors from the alerts, and
                    // logs them under the same class tag as the other stages.
                    Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    {
                        {
                            "Mobile No", Settings.MobilePhone
                        },
                        {
                            "Exception", s.StackTrace
                        },
                        {
                            "Exception Message", s.Message
                        },
                        {
                            "Exception Class", "Covid_19/ButtonSave_Clicked"
                        }
                    });
                }
            }
            catch (Exception s)
            {
                // Outermost guard of the async void handler. An exception that escaped it would
                // not be caught by any caller.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    {
                        "Mobile No", Settings.MobilePhone
                    },
                    {
                        "Exception", s.StackTrace
                    },
                    {
                        "Exception Message", s.Message
                    },
                    {
                        "Exception Class", "Covid_19/ButtonSave_Clicked"
                    }
                });
            }
        }
    }
}
