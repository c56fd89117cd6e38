/*
 * Loads the signed-in caregiver's certificates from the server and builds one bordered card per
 * certificate in CertificatesGrid, keeping the returned list in cg_certi. Each card has a button
 * (Upload or Update), a document thumbnail and an approval status icon. The card's row index ties
 * the UI to the data: it is stored in the button's ClassId and matches the certificate's position
 * in cg_certi. Tapping a status icon walks back up to its card and opens an overlay that lists
 * each company's approval. ReadyBtn_Clicked posts cg_certi back to the server, and stackFrame
 * serves as the loading indicator for both requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garsania.Resources;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Garsania.LocalDB;
using Garsania.Data;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Xaml;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using System.Text;
using Garsania.Helpers;
using Segment;

namespace Garsania.Views.Care_Worker.Home.Views_Home
{
	public partial class Certifications : ContentPage
    {

        /// <summary>
        /// Holds the list from the last successful load, in the same order as the frames in
        /// CertificatesGrid. btnImg_Clicked indexes it by frame position and ReadyBtn_Clicked sends
        /// it back. It starts empty, so a failed or empty load leaves an empty array to send.
        /// </summary>
        List<CG_GetCertificates> cg_certi = new List<CG_GetCertificates>();

		public Certifications ()
		{
			InitializeComponent ();
            // The task is not awaited, so the constructor returns while the request is still
            // pending; stackFrame stays visible until the load finishes or fails.
            GetAllCertificates();
        }


        /// <summary>
        /// Runs the request, logs the result, and on success code "102" with a non-null list builds
        /// the cards row by row. Any exception skips the remaining work, and cards added before the
        /// failure stay on screen.
        /// </summary>
        async Task GetAllCertificates()
        {
            stackFrame.IsVisible = true;

            try
            {
                using (var client = new HttpClient())
                {
                    var contentType = "application/json";
                    JObject jsonObject1 = new JObject();
                    // The request body carries only the session token and the employee uuid.
                    jsonObject1.Add("jwtToken", Settings.SessionId);
                    jsonObject1.Add("uuid", Settings.EmployeUUID);

                    var request1 = await client.PostAsync(Constants.baseUrl + Constants.getcgAllCertificates, new StringContent(jsonObject1.ToString(), Encoding.UTF8, contentType));

                    // Logs a copy of the request without jwtToken; the object that was sent is
                    // left unchanged.
                    var loggedRequest = (JObject)jsonObject1.DeepClone();
                    loggedRequest.Remove("jwtToken");
                    var json = JsonConvert.SerializeObject(loggedRequest);

                    // A non-success HTTP status throws here, so the catch below logs it and no
                    // cards are built.
                    request1.EnsureSuccessStatusCode();
                    var response1 = await request1.Content.ReadAsStringAsync();

                    var jsonResponse = JsonConvert.DeserializeObject<JsonResponseGetCertification>(response1);

                    string responseCode1 = jsonResponse.ResponseCode;


                    Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties() { { "Response", response1 }, { "Response Code", responseCode1 }, { "Response Message", jsonResponse.ResponseMessage }, {"WS", Constants.getcgAllCertificates }, { "Response Json", response1 }, { "Request Json", json } });

                    // Any response code other than "102" leaves the grid empty and shows no
                    // message to the user.
                    if (responseCode1 == "102")
                    {
                        if (jsonResponse.certificateList != null)
                        {
                            // ToList makes a separate list; the loop below still reads
                            // jsonResponse.certificateList in the same order, so indices line up.
                            cg_certi = jsonResponse.certificateList.ToList();

                            // i is both the card's row in CertificatesGrid and the button's
                            // ClassId. For example, the third certificate goes to row 2 with
                            // ClassId "2".
                            int i = 0;
                            foreach (var item in jsonResponse.certificateList)
                            {
                                Frame frame = new Frame()
                                {
                                    BorderColor = Color.FromHex("#393f4d"),
                                    HasShadow = false,
                                    Padding = 10,
                                    BackgroundColor = Color.White
                                };
                                CertificatesGrid.Children.Add(frame, 0, i);

                                StackLayout stackLayout = new StackLayout();
                                frame.Content = stackLayout;

                                Label CertificationLabel = new Label
                                {
                                    Text = item.Certification,
                                    FontSize = 18,
                                    TextColor = Color.FromHex("#393f4d"),
                                    FontAttributes = FontAttributes.Bold
                                };

                                stackLayout.Children.Add(CertificationLabel);


                                // The inner grid's child order is fixed as the button, then the
                                // document image, then the status image. Certification_BtnClicked
                                // relies on this order when it reads Children[1] and Children[2].
                                Grid grid = new Grid();

                                // Tablets get three fixed 150-unit columns. Phones get two
                                // 100-unit columns, with the status column taking the remaining
                                // width.
                                if(Device.Idiom.Equals(TargetIdiom.Tablet))
                                {
                                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 150 });
                                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 150 });
                                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 150 });
                                    grid.RowDefinitions.Add(new RowDefinition { Height = 70 });
                                }
                                else
                                {
                                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
                                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
                                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                    grid.RowDefinitions.Add(new RowDefinition { Height = 70 });
                                }

                                stackLayout.Children.Add(grid);

                                Button Button1 = new Button
                                {
                                    Margin = new Thickness(10, 10, 0, 10),
                                    Text = AppResources.btn_Upload,
                                    TextColor = Color.FromHex("#393f4d"),
                                    BackgroundColor = Color.White,
                                    FontAttributes = FontAttributes.Bold,
                                    BorderWidth = 0.5,
                                    ClassId = i.ToString(),
                                    BorderColor = Color.FromHex("#393f4d")
                                };
                                Button1.Clicked += Certification_BtnClicked;

                                grid.Children.Add(Button1, 0, 0);


                                Image img = new Image
                                {
                                    HeightRequest =50,
                                    WidthRequest =50,
                                };

                                grid.Children.Add(img, 1, 0);


                                Image img2 = new Image
                                {
                                    HeightRequest =50,
                                    WidthRequest =50,
                                    Source = "pending.png"
                                };

                                // With a document URL, the button switches to Update in inverted
                                // colours and the thumbnail loads from that URL. Without one, both
                                // images are hidden and the button keeps its Upload label.
                                if (!string.IsNullOrWhiteSpace(item.documentUrl))
                                {
                                    Button1.Text = AppResources.btn_Update;
                                    Button1.TextColor = Color.White;
                                    Button1.BackgroundColor = Color.FromHex("#393f4d");
                                    img.Source = item.documentUrl;

                                    // The tap handler is attached only when approveStatus is
                                    // non-null, so the overlay opens only for certificates that
                                    // have approval entries to list.
                                    if (item.approveStatus != null)
                                    {
                                        var tapGestureRecognizer = new TapGestureRecognizer();
                                        tapGestureRecognizer.Tapped += btnImg_Clicked;
                                        img2.GestureRecognizers.Add(tapGestureRecognizer);

                                        // Counts entries whose IsApprove is exactly "yes"; the
                                        // comparison is ordinal and case-sensitive. A null
                                        // IsApprove throws here, which ends the build through the
                                        // outer catch.
                                        var listCertificate_Status_Approved =item.approveStatus.ToList().Where(arg => arg.IsApprove.Equals("yes")).ToList().Count;

                                        // One approval is enough. For example, three companies
                                        // with one "yes" give approved.png.
                                        if (listCertificate_Status_Approved > 0)
                                        {
                                            img2.Source = "approved.png";
                                        }
                                        else
                                        {
                                            img2.Source = "pending.png";
                                        }
                                    }
                                    else
                                    {
                                        img2.Source = "pending.png";
                                    }
                                }
                                else
                                {
                                    img2.IsVisible = false;
                                    img.IsVisible = false;
                                }

                                grid.Children.Add(img2, 2, 0);

                                i++;
                            }
                        }

                    }


                    jsonObject1 = null;
                    json = null;
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "AllQualifications" } });
            }

            // Reached after success, a non-"102" code or a caught exception, so the loading
            // indicator is always hidden once the method is done.
            stackFrame.IsVisible = false;
        }

        /// <summary>
        /// Reads the row index from the button's ClassId, takes the parent inner grid and picks out
        /// its document and status images by position. A ClassId that does not parse as an int
        /// throws a FormatException, which is logged.
        /// </summary>
        private async void Certification_BtnClicked(object sender, EventArgs e)
        {
            try
            {
                var btnClick = (Button)sender;
                int btnIndex = int.Parse(btnClick.ClassId);
                var btn_GridClick = (Grid)btnClick.Parent;

                try
                {
                    // Removes any earlier "ImageSelected" byte[] subscription held by this page,
                    // and ignores any error in doing so.
                    MessagingCenter.Instance.Unsubscribe<byte[]>(this, "ImageSelected");
                }
                catch (Exception ex) { }

                Image img = (Image)btn_GridClick.Children[1];
                Image img2 = (Image)btn_GridClick.Children[2];                

            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "AllQualifications" } });
            }
        }

        /// <summary>
        /// Walks up from the tapped status image (Image, then inner Grid, then StackLayout, then
        /// Frame). The Frame's position in CertificatesGrid becomes the index into cg_certi. For
        /// example, tapping the second card's icon gives index 1 and lists
        /// cg_certi[1].approveStatus. Any exception is silently swallowed.
        /// </summary>
        private void btnImg_Clicked(object sender, EventArgs e)
        {
            try
            {
                var img = (Image)sender;
                var FrameCertificatBtn = (Frame)((StackLayout)((Grid)img.Parent).Parent).Parent;
                var indexNdl = CertificatesGrid.Children.IndexOf(FrameCertificatBtn);

                var id = img.StyleId;

                overlay_agency.IsVisible = true;

                // Clears rows from a previous tap so that entries from different certificates do
                // not pile up.
                stackAgencyNames.Children.Clear();

                foreach (var items in cg_certi[indexNdl].approveStatus)
                {
                    StackLayout agencyNameStk = new StackLayout { Orientation = StackOrientation.Horizontal };
                    Label agencyNameLbl = new Label
                    {
                        Text = items.CompanyName,
                        TextColor = Color.FromHex("#393f4d"),
                        FontSize=17,
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.Center
                    };

                    Image tickStatus = new Image { Source = "pending.png", HeightRequest = 30 };

                    // Shows pending unless the value is exactly "yes", matching the rule used for
                    // the card icon.
                    if (items.IsApprove.Equals("yes"))
                    {
                        tickStatus.Source = "approved.png";
                    }

                    agencyNameStk.Children.Add(agencyNameLbl);
                    agencyNameStk.Children.Add(tickStatus);

                    stackAgencyNames.Children.Add(agencyNameStk);
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Sends cg_certi, together with the token and uuid, to the add-certificates endpoint. The
        /// outer catch only covers failures outside the request block.
        /// </summary>
        async void ReadyBtn_Clicked(object sender, EventArgs e)
        {
            try
            {

                stackFrame.IsVisible = true;

                CG_SendQualificationDetail sendGCQualificationDetail = new CG_SendQualificationDetail();
                sendGCQualificationDetail.jwtToken = Settings.SessionId;
                sendGCQualificationDetail.uuid = Settings.EmployeUUID;

                try
                {
                    using (var client = new HttpClient())
                    {
                        var contentType = "application/json";
                        var jsonObject = new JObject();

                        // The list is sent exactly as held in memory at the time of the tap.
                        sendGCQualificationDetail.certifications = cg_certi.ToArray();

                        var json = JsonConvert.SerializeObject(sendGCQualificationDetail);

                        var request = await client.PostAsync(Constants.baseUrl + Constants.addcgAllCertificates, new StringContent(json.ToString(), Encoding.UTF8, contentType));

                        // A non-success status throws, so the inner catch logs it, no alert is
                        // shown and the user stays on the page.
                        request.EnsureSuccessStatusCode();
                        var response = await request.Content.ReadAsStringAsync();
                        var jsonResponse = JsonConvert.DeserializeObject<Json_GeneralResponse>(response);

                        string responseCode = jsonResponse.ResponseCode;

                        // Re-parses the sent JSON so that the top-level jwtToken can be dropped
                        // before logging.
                        var loggedRequest = JObject.Parse(json);
                        loggedRequest.Remove("jwtToken");

                        Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties() { { "Response", response }, { "Response Code", responseCode }, { "Response Message", jsonResponse.ResponseMessage }, { "WS", Constants.addcgAllCertificates }, { "Response Json", response }, { "Request Json", loggedRequest.ToString() } });


                        // On success the alert is shown and then the page is popped. On failure
                        // the user stays on the page.
                        if (responseCode.Equals("102"))
                        {
                            await DisplayAlert(AppResources.alert_success,AppResources.alert_certification_addedd, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_error,AppResources.alert_certification_addFailed, AppResources.alert_ok);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This log entry names the service and includes the user's email, unlike the
                    // generic exception events elsewhere.
                    Analytics.Client.Track(Settings.MobilePhone, "Exception in WS /CaregiverSkills/addCgCertification", new Segment.Model.Properties() { { "User Email", Settings.Email }, { "Exception Message", ex.Message }, { "Exception", ex.StackTrace } });
                }


                // Runs after the success alert and pop, after the failure alert, or after a caught
                // request exception.
                stackFrame.IsVisible = false;

            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "AllQualifications" } });
            }
        }

        void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // Pushes the notification form onto the current navigation stack; the push is not
                // awaited.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "OtherComments" } });
            }
        }

        void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replaces the whole main page with a new NavigationPage rooted at Home_Page. This
                // discards the current navigation stack instead of popping back through it.
                App.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "OtherComments" } });
            }
        }


        /// <summary>
        /// Hides the overlay opened by btnImg_Clicked. Its rows stay in place until the next tap
        /// clears and rebuilds them.
        /// </summary>
        void remindLater(object sender, EventArgs e)
        {
            overlay_agency.IsVisible = false;
        }

    }
}
