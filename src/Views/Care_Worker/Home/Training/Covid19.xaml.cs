/*
 * Builds a training page that asks the server for one topic and shows it as a bordered card with
 * video and quiz tiles, followed by five fixed pictures, each with a tappable source link. The
 * constructor starts GetCategories without awaiting it, wires the two tap handlers, creates the
 * parent layout and fills imgsList; the card is built only after the HTTP response arrives, when
 * those fields are ready. The topic id travels in each tile's ClassId to Taped_Tapped, and the
 * link address travels in each label's StyleId to Url_Tapped. Screens, responses, taps and
 * exceptions are reported to Segment analytics.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Training
{
    public partial class Covid19 : ContentPage
    {
        /// <summary>
        /// Holds the card built in GetCategories; it is created in the constructor after
        /// GetCategories has been started.
        /// </summary>
        StackLayout parent;
        /// <summary>
        /// One recognizer instance is shared by every source-link label; Url_Tapped tells them
        /// apart by its sender.
        /// </summary>
        TapGestureRecognizer UrlTapped = new TapGestureRecognizer();
        /// <summary>
        /// Shared by the video and quiz images; Taped_Tapped picks the action from the tapped
        /// image's source.
        /// </summary>
        TapGestureRecognizer taped = new TapGestureRecognizer();
        Models.OtherModels.AddElements addElements = new Models.OtherModels.AddElements();
        /// <summary>
        /// Set from the server response; categoryId becomes the ClassId of the title and both
        /// tiles.
        /// </summary>
        string categoryId = "", topic = "";
        /// <summary>
        /// Resource names of the pictures shown under the card, in display order.
        /// </summary>
        List<string> imgsList = new List<string>();

        public Covid19()
        {
            InitializeComponent();
            // Not awaited: the call runs until its first await and returns, so the lines below
            // still run before the card is built from the response.
            GetCategories();
            taped.Tapped += Taped_Tapped;
            UrlTapped.Tapped += Url_Tapped;

            parent = new StackLayout() {VerticalOptions= LayoutOptions.StartAndExpand, HorizontalOptions= LayoutOptions.CenterAndExpand, Margin = new Thickness(5, 20, 5, 0), AutomationId = "TrainingCategory"};
            root.Children.Add(parent);

            Segment.Analytics.Client.Screen(LocalDB.Settings.MobilePhone, "Covid19 Screen", new Segment.Model.Properties { { "type", "CareWorker App" } });

            imgsList.Add("covid6");
            imgsList.Add("covid7");
            imgsList.Add("covid8");
            imgsList.Add("covid10");
            imgsList.Add("covid11");

        }

        /// <summary>
        /// Shows the overlay, posts the session token and employee UUID to the corona-id endpoint,
        /// and on a success status builds the card under parent. On a non-success status nothing is
        /// built; on any exception the overlay is hidden and the failure is tracked.
        /// </summary>
        public async System.Threading.Tasks.Task GetCategories()
        {
            overlay.IsVisible = true;

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    // Request body json 
                    JObject jsonBody = new JObject();
                    jsonBody.Add("jwtToken", LocalDB.Settings.SessionId);
                    jsonBody.Add("loginUUID", LocalDB.Settings.EmployeUUID);
                    JObject logBody = (JObject)jsonBody.DeepClone();
                    logBody.Remove("jwtToken");
                    string requestJson = JsonConvert.SerializeObject(logBody);
                   
                    // Response
                    HttpResponseMessage response = await httpClient.PostAsync(Data.Constants.baseUrl + Data.Constants.getCoronaId, new StringContent(jsonBody.ToString(), System.Text.Encoding.UTF8, "application/json"));

                    string sJson = await response.Content.ReadAsStringAsync();
                    // Logged for every response, before the status is checked, with the status
                    // code, endpoint name, token-free request and raw body.
                    Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Response", new Segment.Model.Properties { { "Request Code", response.StatusCode }, { "WS", Data.Constants.getCoronaId }, { "Request Json ", requestJson }, { "Response Json ", sJson } });
                  
                    if (response.IsSuccessStatusCode)
                    {
                        // Only topicId and topicName are read from the response, and any other
                        // fields are ignored.
                        JsonResponse_GetCoronaIds list = JsonConvert.DeserializeObject<JsonResponse_GetCoronaIds>(sJson);
                        // topicId may be null if the field is absent, in which case the tiles
                        // carry a null ClassId.
                        categoryId = list.topicId;
                        // Defaults to empty so topic.ToUpper() below cannot fail on a missing
                        // name.
                        topic = list.topicName ?? "";

                        Frame frame = new Frame() { HasShadow = false };
                        
                        frame.BorderColor = Color.FromHex("#393f4d");
                        frame.CornerRadius = 1;
                        frame.BackgroundColor = Color.White;
                        StackLayout stackMainParent = new StackLayout() { Orientation = StackOrientation.Vertical };
                        StackLayout stack_parent = new StackLayout() { VerticalOptions = LayoutOptions.Start };
                        var grid = new Grid();
                        stackMainParent.Children.Add(stack_parent);
                        stackMainParent.Children.Add(grid);
                        frame.Content = stackMainParent;
                        this.parent.Children.Add(frame);

                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100) });
                        
                        Xamarin.Forms.Label topic_label = addElements.addLabels(topic.ToUpper(), "#ffffff", 20);
                        topic_label.BackgroundColor = Color.White;
                        topic_label.TextColor = Color.Black;
                        topic_label.FontAttributes = FontAttributes.Bold;
                        topic_label.HorizontalTextAlignment = TextAlignment.Center;
                        topic_label.VerticalTextAlignment = TextAlignment.Center;
                        topic_label.ClassId = categoryId;
                        stack_parent.Children.Add(topic_label);

                        Image imgVideo = addElements.imageforCapture("video_training.png");
                        imgVideo.ClassId = categoryId;
                        imgVideo.GestureRecognizers.Add(taped); 
                        Image imgQuiz = addElements.imageforCapture("quiz_training.png");
                        imgQuiz.ClassId = categoryId;
                        imgQuiz.GestureRecognizers.Add(taped); 
                        Label lblTrainingVideos = addElements.addLabels(Garsania.Resources.AppResources.lblTrainingVideos, "#000000",15);
                        Label lblTrainingQuiz = addElements.addLabels(Garsania.Resources.AppResources.lblTrainingQuiz, "#000000", 15);
                        lblTrainingVideos.HorizontalOptions = LayoutOptions.Center;
                        lblTrainingQuiz.HorizontalOptions = LayoutOptions.Center;
                        // Grid.Children.Add takes column then row, so the video tile is column 0
                        // and the quiz tile column 1, each with its caption below.
                        grid.Children.Add(imgVideo, 0, 0);
                        grid.Children.Add(lblTrainingVideos, 0, 1);
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.Children.Add(imgQuiz, 1, 0);
                        grid.Children.Add(lblTrainingQuiz, 1, 1);

                        StackLayout Labelstack_parent = new StackLayout() { Orientation = StackOrientation.Vertical, Margin = new Thickness(0, 0,0, 0) };
                        stackMainParent.Children.Add(Labelstack_parent);
                        // Adds one picture and one source link per entry, giving five picture and
                        // link pairs for the current list.
                        for (int i = 0; i < imgsList.Count; i++)
                        {
                            Image img = new Image() { Source = imgsList[i], Aspect = Aspect.Fill };
                            Labelstack_parent.Children.Add(img);

                            // Text is replaced on screen by FormattedText below; StyleId keeps the
                            // plain address that Url_Tapped opens.
                            Label url = new Label() { Text = "https://www.who.int/emergencies/diseases/novel-coronavirus-2019/advice-for-public", StyleId = "https://www.who.int/emergencies/diseases/novel-coronavirus-2019/advice-for-public"};
                            url.FormattedText = new FormattedString
                            {
                                Spans =
                                {
                                    new Span { Text = "Source: ", FontAttributes=FontAttributes.Bold },
                                    new Span { Text = "https://www.who.int/emergencies/diseases/novel-coronavirus-2019/advice-for-public", TextDecorations = TextDecorations.Underline},
                                }
                            };
                            // The same recognizer is added to each link label created in this
                            // loop.
                            url.GestureRecognizers.Add(UrlTapped);
                            Labelstack_parent.Children.Add(url);
                        }

                    }
                    // Reached on both success and non-success statuses, so the overlay is cleared
                    // either way.
                    overlay.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;
                // Logs the stack trace and endpoint; any card elements already added before the
                // throw stay on screen.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "WS ", Data.Constants.getCoronaId } });
            }
        }

        /// <summary>
        /// This is the response shape for the topic id request. Json.NET maps the topicId and
        /// topicName properties by name.
        /// </summary>
        public class JsonResponse_GetCoronaIds 
        {
           /// <summary>
           /// Both properties are matched by name when Json.NET deserializes the response; a
           /// missing field leaves the property null.
           /// </summary>
           public string topicId { get; set; }  
           public string topicName { get; set; }
        }

        /// <summary>
        /// Handles taps on both tiles by comparing the string form of the image source with the two
        /// picture names used in GetCategories. An image whose source string matches neither does
        /// nothing.
        /// </summary>
        private async void Taped_Tapped(object sender, EventArgs e)
        {
            try 
            {
                Image image = (Image)sender;
                if (image.Source.ToString().Equals("File: quiz_training.png")) 
                {
                    Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Tap on Quizes", new Segment.Model.Properties { { "Mobile", LocalDB.Settings.MobilePhone } });
                    // ClassId carries the topic id, so the quiz page opens for the topic returned
                    // by the server.
                    await Navigation.PushAsync(new QuizAnswers(image.ClassId));
                }
                else if (image.Source.ToString().Equals("File: video_training.png"))
                {
                    Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Tap on Videos", new Segment.Model.Properties { { "Mobile", LocalDB.Settings.MobilePhone } });
                    // Builds the player address from the employee UUID and the topic id; for a
                    // ClassId of 42 the query ends with videoId=42.
                    string url = "https://web.training-portal.example/apps/view/video/dynamic-player?uuid=" + LocalDB.Settings.EmployeUUID + "&videoId=" + image.ClassId;
                    await Xamarin.Essentials.Browser.OpenAsync(url, new Xamarin.Essentials.BrowserLaunchOptions
                    {
                        LaunchMode = Xamarin.Essentials.BrowserLaunchMode.SystemPreferred,
                        TitleMode = Xamarin.Essentials.BrowserTitleMode.Show,
                        PreferredToolbarColor = Color.FromHex("#393f4d"),
                        PreferredControlColor = Color.White
                    });
                }
                    
            }
            catch (Exception ex) 
            {
                // Navigation or browser failures are caught here and tracked with the function
                // name, so a failed tap does not crash the page.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Tap on Videos", new Segment.Model.Properties { { "Exception", ex.StackTrace }, { "Exception Message", ex.Message },  { "Mobile", LocalDB.Settings.MobilePhone }, { "Exception Function", "Covid19/Taped_Tapped" } });
            }
        }

        /// <summary>
        /// Opens the address stored in the tapped label's StyleId in the system-preferred browser,
        /// showing the overlay while the launch is awaited.
        /// </summary>
        public async void Url_Tapped(object sender, EventArgs e)
        {
            try 
            {
                Label label = (Label)sender;
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Click on covid19 image Url", new Segment.Model.Properties { { "Url ", label.StyleId} });
                // The overlay is shown before the browser call and hidden only after OpenAsync
                // completes.
                overlay.IsVisible = true;
                string url = label.StyleId;
                await Xamarin.Essentials.Browser.OpenAsync(url, new Xamarin.Essentials.BrowserLaunchOptions
                {
                    LaunchMode = Xamarin.Essentials.BrowserLaunchMode.SystemPreferred,
                    TitleMode = Xamarin.Essentials.BrowserTitleMode.Show,
                    PreferredToolbarColor = Color.FromHex("#393f4d"),
                    PreferredControlColor = Color.White
                });
                overlay.IsVisible = false;
            }
            catch (Exception ex) 
            {
                // Launch failures are tracked with the stack trace, message and handler name.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "COvid19/Url_Tapped" } });
            }
        }
    }
}
