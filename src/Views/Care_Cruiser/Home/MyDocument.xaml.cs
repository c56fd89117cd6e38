/*
 * Loads and shows one client's documents and plan-of-care types on a page with two expandable
 * sections. The constructor subscribes the shared tap recognizer, records the screen with
 * analytics, and starts two requests that each fill their own container. CallGetDocuments builds
 * one row per document and keeps the document URLs in doc_url, where each URL's index equals the
 * ClassId placed on that row's controls. Grid_ChildTap_Tapped reads that ClassId back and opens
 * the matching URL. GetCarePlanTypes adds one button per flagged plan type, and a tapped button
 * opens PlanOfCare with its text in lowercase.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDocuments : ContentPage
    {
        /// <summary>
        /// Shape of the attachments response; dataList is walked in order and each entry becomes
        /// one document row.
        /// </summary>
        public class JsonResponse_Doc
        {
            public string responseCode { get; set; }
            public string responseMessage { get; set; }
            public Res_ClientsDocuments[] dataList { get; set; }
        }
        /// <summary>
        /// URLs indexed by row position, so index i belongs to the row whose controls carry ClassId
        /// "i"; emptied at the start of CallGetDocuments.
        /// </summary>
        List<string> doc_url = new List<string>();
        /// <summary>
        /// One recognizer instance shared by every row's grid, image and title label; the handler
        /// tells rows apart only by the sender's ClassId.
        /// </summary>
        TapGestureRecognizer grid_ChildTap = new TapGestureRecognizer();
        public MyDocuments()
        {
            InitializeComponent();
            // Subscribed before the document rows are built, so every row created later routes
            // taps to the same handler.
            grid_ChildTap.Tapped += Grid_ChildTap_Tapped;
            Utils.Segment_Analytics.Segment_Screen("MyDocuments");
            // Neither call is awaited, so the constructor returns once each reaches its first
            // await; documents go to rootDocs and plan types to rootCarePlan, so the finishing
            // order does not matter.
            CallGetDocuments();
            GetCarePlanTypes();
        }
        /// <summary>
        /// Posts the client and login ids to the care-plan-types endpoint and fills rootCarePlan
        /// with buttons, or with a message label on 404 or another failure; 401 shows the
        /// session-expiry alert and logs out.
        /// </summary>
        async Task GetCarePlanTypes()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    JObject jsonObj = new JObject();
                    // Settings.indexOfClient selects the current client in
                    // Cruiser_Home.agencyData; an index outside that array throws, and the general
                    // catch below handles it.
                    jsonObj.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    jsonObj.Add("loginUUID", Settings.CareClientId);

                    // The session id is sent as the raw Authorization value, set on this request's
                    // own HttpClient.
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    // This serialized string is used only for the analytics record; the request
                    // body is built from jsonObj.ToString().
                    string payload = JsonConvert.SerializeObject(jsonObj);
                    var httpClient = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getDefinedCarePlanTypes, new StringContent(jsonObj.ToString(), Encoding.UTF8, "application/json"));
                    var httpResponse = await httpClient.Content.ReadAsStringAsync();
                    // Deserialized before the status is checked. An empty or non-JSON error body
                    // leaves response null, which skips the analytics record so the status
                    // branches are still reached.
                    Res_CarePlanType response = null;
                    try
                    {
                        response = JsonConvert.DeserializeObject<Res_CarePlanType>(httpResponse);
                    }
                    catch (JsonException) when (!httpClient.IsSuccessStatusCode)
                    {
                    }
                    // Segment Analytics
                    if (response != null)
                        Utils.Segment_Analytics.Segment_Webservice(Cruiser_Constants.getDefinedCarePlanTypes, response.responseCode, httpResponse, payload);
                    if (httpClient.IsSuccessStatusCode)
                    {
                        foreach (Res_TypeList_CarePlan item in response.servicesListBOList)
                        {
                            // Only types with a non-blank isUserCarePlan get a button; null, empty
                            // or whitespace values are skipped.
                            if (!String.IsNullOrWhiteSpace(item.isUserCarePlan))
                            {
                                // The upper-cased text is the only data carried to Btn_Clicked,
                                // which lowercases it again, e.g. "Daily Care" becomes "DAILY
                                // CARE" on screen and "daily care" for PlanOfCare.
                                Button btn = new Button
                                {
                                    Text = item.carePlanType.ToUpper(),
                                    FontSize = 20,
                                    FontAttributes = FontAttributes.Bold,
                                };
                                btn.BackgroundColor = (Color)Application.Current.Resources["lightCreamColor"];
                                btn.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                                btn.CornerRadius = 20;
                                btn.BorderColor = (Color)Application.Current.Resources["darkBlueColor"];
                                btn.BorderWidth = 1;
                                btn.Clicked += Btn_Clicked;
                                rootCarePlan.Children.Add(btn);
                            }
                        }
                    }
                    else if (httpClient.StatusCode.Equals(HttpStatusCode.NotFound))
                    {
                        Label lbl = new Label
                        {
                            FontSize = 20,
                            FontAttributes = FontAttributes.Bold,
                            Text = "Plan of Care Types are not created for this client.",
                            TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                            HorizontalTextAlignment = TextAlignment.Center
                        };
                        rootCarePlan.Children.Add(lbl);
                    }
                    //  ****************************
                    //  TokenExpired (Error response)
                    //  ****************************
                    else if (httpClient.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                        // Runs only after the user dismisses the expiry alert.
                        Garsania.Data.Cruiser_Constants.SessionInvalidLogout();
                    }
                    else
                    {
                        // Any status other than success, 404 or 401 shows the same message, with
                        // no trailing period.
                        Label lbl = new Label
                        {
                            FontSize = 20,
                            FontAttributes = FontAttributes.Bold,
                            Text = "Plan of Care Types are not created for this client",
                            TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                            HorizontalTextAlignment = TextAlignment.Center
                        };
                        rootCarePlan.Children.Add(lbl);
                    }
                }
            }
            catch (HttpRequestException wex)
            {
                // Network-level failures and all other exceptions are both reported with this
                // method's name and page name, and no UI is added.
                Utils.Segment_Analytics.Segment_Exception(wex.Message, wex.StackTrace, "GetCarePlanTypes()", "MyDocuments");
            }
            catch (Exception ex)
            {
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetCarePlanTypes()", "MyDocuments");
            }
        }
        /// <summary>
        /// Toggles the care-plan section: add_icon marks it collapsed, minus_icon marks it
        /// expanded.
        /// </summary>
        async void View_CarePlan(object sender, EventArgs e)
        {
            if (rootCarePlan.IsVisible == true)
            {
                care_Image.Source = "add_icon.png";
                rootCarePlan.IsVisible = false;
            }
            else
            {
                care_Image.Source = "minus_icon.png";
                rootCarePlan.IsVisible = true;
            }
        }
        private void Btn_Clicked(object sender, EventArgs e)
        {
            try
            {
                Button mybtn = (Button)sender;
                // PushAsync is not awaited, so this catch covers only exceptions thrown before it
                // returns its task.
                Navigation.PushAsync(new Documents.PlanOfCare(mybtn.Text.ToLower()));
            }
            catch (Exception wx)
            {
                Console.WriteLine(wx);
            }
        }
        /// <summary>
        /// Maps a tapped control back to its row index through ClassId and opens doc_url at that
        /// index with the platform's URI handler.
        /// </summary>
        private void Grid_ChildTap_Tapped(object sender, EventArgs e)
        {
            try
            {
                String stackPosi = "";
                // The sender is tried as an Image, then a Label, then a Grid; each failed cast
                // throws InvalidCastException, which moves on to the next type.
                try { stackPosi = ((Image)sender).ClassId; } catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    try { stackPosi = ((Label)sender).ClassId; }
                    catch (Exception) { stackPosi = ((Grid)sender).ClassId; }
                }
                // ClassId is parsed as an int; a non-numeric id or an index past the end of
                // doc_url throws and is caught below, so nothing opens.
                Device.OpenUri(new Uri(doc_url[Convert.ToInt32(stackPosi)]));
            }
            catch (Exception ex) { Console.WriteLine(ex); }
        }
        /// <summary>
        /// Shows the overlay, posts the login and client ids to the attachments endpoint, and adds
        /// one row plus a separator per document to rootDocs, or a message label on failure.
        /// </summary>
        async Task CallGetDocuments()
        {
            overlay.IsVisible = true;
            // Emptying the list keeps its indices in step with pos, which restarts at 0 for every
            // response.
            doc_url.Clear();
            try
            {
                using (var client = new HttpClient())
                {
                    JObject jsonObj = new JObject();
                    jsonObj.Add("loginUUID", Settings.CareClientId);
                    jsonObj.Add("uuid", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);

                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    string payload = JsonConvert.SerializeObject(jsonObj);
                    var httpClient = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getCareClientAttachments, new StringContent(jsonObj.ToString(), Encoding.UTF8, "application/json"));
                    var httpResponse = await httpClient.Content.ReadAsStringAsync();
                    // An empty or non-JSON error body leaves response null, so the status
                    // branches below are still reached.
                    JsonResponse_Doc response = null;
                    try
                    {
                        response = JsonConvert.DeserializeObject<JsonResponse_Doc>(httpResponse);
                    }
                    catch (JsonException) when (!httpClient.IsSuccessStatusCode)
                    {
                    }
                    // Segment Analytics
                    if (response != null)
                        Utils.Segment_Analytics.Segment_Webservice(Cruiser_Constants.getCareClientAttachments, response.responseCode, httpResponse, payload);
                    //  ****************************
                    //  Add to UI Controls (Sucess Response)
                    //  ****************************
                    if (httpClient.IsSuccessStatusCode)
                    {
                        // pos numbers rows from 0; it is written into the ClassId of the grid,
                        // image and labels, then increases only after the URL is appended, so
                        // doc_url[pos] is that row's URL.
                        int pos = 0;
                        foreach (Res_ClientsDocuments doc in response.dataList)
                        {
                            Grid mygrid = new Grid
                            {
                                Margin = new Thickness(20, 10, 20, 10),
                                ClassId = pos.ToString()
                            };
                            // A fixed 60-unit column holds the icon, and the star column gives the
                            // rest of the width to the text.
                            mygrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
                            mygrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            // The Grid also gets the recognizer so taps on the date label or
                            // spacing still resolve through the Grid's ClassId.
                            mygrid.GestureRecognizers.Add(grid_ChildTap);

                            Image img = new Image
                            {
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                HeightRequest = 40,
                                WidthRequest = 40,
                                ClassId = pos.ToString() ?? ""
                            };
                            // The extension is the text after the last '.', e.g. "scan.JPG" yields
                            // "JPG", which lowercases to "jpg" and takes the image branch; a URL
                            // with no dot yields the whole URL and gets the generic icon.
                            string[] url = doc.url.Split('.');
                            string documentName = url[url.Length - 1];
                            if (documentName.ToLower().Equals("pdf"))
                            {
                                img.Source = "doc_pdf.png";
                            }
                            else if (documentName.ToLower().Equals("png") || documentName.ToLower().Equals("jpeg") || documentName.ToLower().Equals("jpg"))
                            {
                                // Picture files use the document itself as a thumbnail loaded from
                                // its URL; PDFs and all other types use bundled icons.
                                img.Source = ImageSource.FromUri(new Uri(doc.url));
                            }
                            else
                            {
                                img.Source = "doc_other.png";
                            }
                            img.GestureRecognizers.Add(grid_ChildTap);
                            Label lbl1 = new Label
                            {
                                FontSize = 18,
                                FontAttributes = FontAttributes.Bold,
                                Text = doc.tag,
                                TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                                ClassId = pos.ToString() ?? ""
                            };
                            StackLayout outerLayout = new StackLayout { };
                            outerLayout.Children.Add(lbl1);
                            // The date line appears only when createdOn is non-blank; a value
                            // DateTime.Parse rejects is skipped silently, so the row still shows
                            // its title.
                            if (!string.IsNullOrWhiteSpace(doc.createdOn))
                            {
                                try
                                {
                                    Label lbl2 = new Label
                                    {
                                        FontSize = 16,
                                        FontAttributes = FontAttributes.Bold,
                                        Text = DateTime.Parse(doc.createdOn).ToString("MMM dd, yyyy hh:mm tt") ?? "",
                                        TextColor = Color.Gray,
                                        ClassId = pos.ToString() ?? ""
                                    };
                                    outerLayout.Children.Add(lbl2);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            lbl1.GestureRecognizers.Add(grid_ChildTap);
                            mygrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                            mygrid.Children.Add(img, 0, 0);
                            mygrid.Children.Add(outerLayout, 1, 0);
                            // The URL is appended before pos increases, so its index matches the
                            // ClassId given to this row.
                            doc_url.Add(doc.url);
                            pos++;
                            rootDocs.Children.Add(mygrid);
                            // A half-unit line separates each document row from the next.
                            rootDocs.Children.Add(new BoxView { Color = (Color)Application.Current.Resources["darkBlueColor"], HeightRequest = 0.5 });
                        }
                    }
                    //  ****************************
                    //  Server Error (Error response)
                    //  ****************************
                    else
                    {
                        // 404 and any other non-401 status show nearly the same message, differing
                        // only in the trailing period.
                        HttpStatusCode status = httpClient.StatusCode;
                        if (status.Equals(HttpStatusCode.NotFound))
                        {
                            Label lbl1 = new Label
                            {
                                FontSize = 20,
                                FontAttributes = FontAttributes.Bold,
                                Text = "No Documents found.",
                                TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                                HorizontalTextAlignment = TextAlignment.Center
                            };
                            rootDocs.Children.Add(lbl1);
                        }
                        //  ****************************
                        //  TokenExpired (Error response)
                        //  ****************************
                        else if (status.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            // Runs only after the user dismisses the expiry alert.
                            Garsania.Data.Cruiser_Constants.SessionInvalidLogout();
                        }
                        //  *****************************
                        //  Dynamic Error (Error response)
                        //  ******************************
                        else
                        {
                            Label lbl1 = new Label
                            {
                                FontSize = 20,
                                FontAttributes = FontAttributes.Bold,
                                Text = "No Documents found",
                                TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                                HorizontalTextAlignment = TextAlignment.Center
                            };
                            rootDocs.Children.Add(lbl1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed request or a bad client index, is reported and
                // printed, and control falls through to hide the overlay.
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallGetDocuments()", "MyDocuments");
                Console.WriteLine(ex);
            }
            // Reached after both a normal run and a caught exception, so the overlay does not stay
            // over the page.
            overlay.IsVisible = false;
        }
        /// <summary>
        /// Opens the notifications form on the navigation stack.
        /// </summary>
        void ClickNotifications(System.Object sender, System.EventArgs e) => Navigation.PushAsync(new Notification_Form());
        /// <summary>
        /// Toggles the documents section the same way View_CarePlan toggles the plan section, using
        /// docs_Image as its icon.
        /// </summary>
        void DocsExpand_Clicked(System.Object sender, System.EventArgs e)
        {
            if (rootDocs.IsVisible == true)
            {
                docs_Image.Source = "add_icon.png";
                rootDocs.IsVisible = false;
            }
            else
            {
                docs_Image.Source = "minus_icon.png";
                rootDocs.IsVisible = true;
            }
        }
    }
}
