/*
 * Shows a care worker's answers to one training topic's video quizzes. The constructor stores the
 * topic id, builds the page and starts GetAnswers. GetAnswers posts the session token, the worker
 * UUID and the topic id as JSON, and logs the request and response to Segment analytics. On a
 * success status, it turns each returned video into a framed card that lists each question with
 * the correct answer and the worker's answer. The overlay is shown while the request runs and is
 * hidden on every exit path, and any exception is caught and reported to analytics instead of
 * being rethrown.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Training
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuizAnswers : ContentPage
    {
        /// <summary>
        /// Kept from the constructor argument; sent as topicId so only that topic's answers come back.
        /// </summary>
        string strQuizId = "";
        /// <summary>
        /// The request carries the session token, the worker's UUID and the topic id.
        /// </summary>
        public QuizAnswers(string strQuizId)
        {
            // The id is stored before GetAnswers starts because that method reads strQuizId when
            // it builds the request body.
            this.strQuizId = strQuizId;
            InitializeComponent();

            // InitializeComponent must already have run so that overlay and parentStack exist. The
            // returned Task is not awaited, so the constructor returns while the request is still
            // in flight and the cards appear later.
            GetAnswers();
        }

        /// <summary>
        /// Cards are only appended to parentStack, and nothing in this method removes children that
        /// are already there.
        /// </summary>
        public async Task GetAnswers()
        {
            try
            {
                // The overlay covers the page until one of two places hides it: after the response
                // has been handled, or in the catch block.
                overlay.IsVisible = true;
                using (var client = new HttpClient())
                {
                    // The body has three string keys, for example {"jwtToken": token, "loginUUID":
                    // uuid, "topicId": "12"} when the page was opened with "12".
                    JObject json = new JObject();
                    json.Add("jwtToken", Settings.SessionId);
                    json.Add("loginUUID", Settings.EmployeUUID);
                    json.Add("topicId", strQuizId);

                    // A deep copy is masked so that the analytics record never holds the real
                    // session token, while the unmasked json is the one actually posted.
                    JObject logJson = (JObject)json.DeepClone();
                    logJson["jwtToken"] = "***";
                    String params1 = JsonConvert.SerializeObject(logJson);
                    // The URL is the base address joined with the endpoint path, and the body is
                    // sent as UTF-8 JSON.
                    var response = await client.PostAsync(Constants.baseUrl + Constants.getVdoQuizeAnswers,
                        new StringContent(json.ToString(),
                            Encoding.UTF8, "application/json"));
                    var responseContent = await response.Content.ReadAsStringAsync();
                    // The status, the endpoint, the masked request and the full response body are
                    // tracked under the phone number before the status is checked, so failed calls
                    // are recorded as well.
                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Response",
                        new Properties()
                            .Add("Request Code", response.StatusCode)
                            .Add("WS ", Constants.getVdoQuizeAnswers)
                            .Add("Request Json ", params1)
                            .Add("Response Json ", responseContent)
                    );

                    // On a non-success status, no card is added and the overlay is simply hidden,
                    // with no message shown to the user.
                    if (response.IsSuccessStatusCode)
                    {

                        // If the body deserializes without a list, the foreach below throws and
                        // the catch block handles it.
                        JsonResponse_QuizAnswers response_QuizAnswers = JsonConvert.DeserializeObject<JsonResponse_QuizAnswers>(responseContent);
                        foreach (QuizAnswerList quizList in response_QuizAnswers.list)
                        {
                            // Each video gets one frame, and stackLayout holds the video-name
                            // label followed by stackRow, which collects the question lines.
                            Frame frame = new Frame
                            {
                                HasShadow = false,
                                BorderColor = Color.WhiteSmoke,
                            };
                            StackLayout stackLayout = new StackLayout();
                            StackLayout stackRow = new StackLayout();
                            frame.Content = stackLayout;



                            #region Video
                            // Each line is a bold caption span followed by a plain value span,
                            // both at the Medium label size, and the same pattern is repeated for
                            // every line below.
                            FormattedString strMessage_areducationVideo = new FormattedString();
                            strMessage_areducationVideo.Spans.Add(new Span
                            {
                                Text = "Video Name: ",
                                ForegroundColor = Color.Black,
                                FontAttributes = FontAttributes.Bold,
                                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                            });
                            strMessage_areducationVideo.Spans.Add(new Span
                            {
                                Text = quizList.videoName,
                                ForegroundColor = Color.Black,
                                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                            });
                            Label label_arvideoName = new Label
                            {
                                FormattedText = strMessage_areducationVideo,
                            };
                            stackLayout.Children.Add(label_arvideoName);

                            // A video whose answer list is null still gets a card, showing only
                            // its name above an empty stackRow.
                            if (quizList.answer != null)
                            {
                                // Each answer adds three labels to stackRow in order: the
                                // question, the correct answer, and the worker's answer from
                                // PlayerVideoQuestionAnswer. For example, two answers produce six
                                // labels under one video name.
                                foreach (QuizUserAnswers quizUserAnswers in quizList.answer)
                                {
                                    FormattedString strMessage_question = new FormattedString();
                                    strMessage_question.Spans.Add(new Span
                                    {
                                        Text = "Question: ",
                                        ForegroundColor = Color.Black,
                                        FontAttributes = FontAttributes.Bold,
                                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                    });
                                    strMessage_question.Spans.Add(new Span
                                    {
                                        Text = quizUserAnswers.question,
                                        ForegroundColor = Color.Black,
                                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                    });
                                    Label lblQuestion = new Label
                                    {
                                        FormattedText = strMessage_question,
                                    };
                                    stackRow.Children.Add(lblQuestion);
                                    FormattedString strMessage_Cor = new FormattedString();
                                    strMessage_Cor.Spans.Add(new Span
                                    {
                                        Text = "Correct Answer: ",
                                        ForegroundColor = Color.Black,
                                        FontAttributes = FontAttributes.Bold,
                                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                    });
                                    strMessage_Cor.Spans.Add(new Span
                                    {
                                        Text = quizUserAnswers.correctAnswer,
                                        ForegroundColor = Color.Black,
                                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                    });
                                    Label lblCor = new Label
                                    {
                                        FormattedText = strMessage_Cor,
                                    };
                                    stackRow.Children.Add(lblCor);
                                    FormattedString strMessage_User = new FormattedString();
                                    strMessage_User.Spans.Add(new Span
                                    {
                                        Text = "Your Answer: ",
                                        ForegroundColor = Color.Black,
                                        FontAttributes = FontAttributes.Bold,
                                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                    });
                                    strMessage_User.Spans.Add(new Span
                                    {
                                        Text = quizUserAnswers.PlayerVideoQuestionAnswer,
                                        ForegroundColor = Color.Black,
                                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                    });
                                    Label lblUser = new Label
                                    {
                                        FormattedText = strMessage_User,
                                    };
                                    stackRow.Children.Add(lblUser);
                                }
                            }

                            // stackRow is added after the loop, so all of a video's questions sit
                            // beneath its name in a single block.
                            stackLayout.Children.Add(stackRow);
                            // Frames enter parentStack in the order the server listed the videos.
                            parentStack.Children.Add(frame);
                            #endregion
                        }
                    }
                    // This line is reached for both success and non-success statuses.
                    overlay.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the network, deserialization or a null list, hides
                // the overlay and sends only the stack trace, message, class and function name to
                // analytics. Cards added before the failure stay on the page.
                overlay.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception",
                    new Properties()
                        .Add("Exception ", ex.StackTrace)
                        .Add("Exception Message", ex.Message)
                        .Add("Exception Class", "QuizAnswers")
                        .Add("Function ", "GetAnswers")
                );
            }
        }
    }
}
