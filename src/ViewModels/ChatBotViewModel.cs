/*
 * Backs a support chat screen. A question in InputValue is posted to a chat-answer endpoint, and
 * the reply is added to Messages as a text or hyperlink message; a rating form appears a few
 * seconds later. Messages is the shared conversation: the constructor seeds it with a greeting and
 * askQuestionFromGPTModel appends to it. Each answer is also stored through PostDataToServer. The
 * rating form is sent by SubmitRatingCommand, which SendCommand runs. Every web call logs its
 * request and reply through Segment_Analytics or the Segment client.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.XForms.Chat;
using Xamarin.Forms;

namespace Garsania.ViewModels
{
    public class ChatBotViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Items are TextMessage or HyperlinkMessage objects, which is why the element type is
        /// object rather than one message class.
        /// </summary>
        private ObservableCollection<object> messages;
        private Author currentUser;
        private string inputValue;
        private bool typingIndicator;
        private bool isLoading;
        private bool isRatingView;
        private bool showTypingIndicator;
        /// <summary>
        /// Holds the indicator object whose text reads "typing..."; a new one is built for each
        /// question, while the two bool flags decide whether it is shown.
        /// </summary>
        private ChatTypingIndicator typingIndicator_1;
        private int rating;
        private string ratingNotes;
        /// <summary>
        /// Counts answers that came back with a success status; failed or retried calls do not add
        /// to it.
        /// </summary>
        private int responseCount;
        /// <summary>
        /// Collects each question as a role/content pair in the order asked.
        /// </summary>
        List<object> allMessages;


        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public string InputValue
        {
            get { return inputValue; }
            set
            {
                inputValue = value;
                OnPropertyChanged("InputValue");
            }
        }

        public bool TypingIndicator
        {
            get { return typingIndicator; }
            set
            {
                typingIndicator = value;
                OnPropertyChanged("TypingIndicator");
            }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public bool IsRatingView
        {
            get { return isRatingView; }
            set
            {
                isRatingView = value;
                OnPropertyChanged("IsRatingView");
            }
        }

        public bool ShowTypingIndicator
        {
            get { return showTypingIndicator; }
            set
            {
                showTypingIndicator = value;
                OnPropertyChanged("ShowTypingIndicator");
            }
        }

        /// <summary>
        /// Replacing the collection raises no notification, so bound views only see additions and
        /// removals made on the collection itself.
        /// </summary>
        public ObservableCollection<object> Messages
        {
            get { return messages; }
            set
            {
                messages = value;
            }
        }

        public Author CurrentUser
        {
            get
            {
                return currentUser;
            }
            set
            {
                currentUser = value;
                OnPropertyChanged("CurrentUser");
            }
        }
        public ChatTypingIndicator TypingIndicator_1
        {
            get { return typingIndicator_1; }
            set
            {
                typingIndicator_1 = value;
                OnPropertyChanged("TypingIndicator_1");
            }
        }

        public int Rating
        {
            get { return rating; }
            set
            {
                rating = value;
                OnPropertyChanged("Rating");
            }
        }

        public string RatingNotes
        {
            get
            {
                return ratingNotes;
            }
            set
            {
                ratingNotes = value;
                OnPropertyChanged("RatingNotes");
            }
        }

        public int ResponseCount
        {
            get { return responseCount; }
            set
            {
                responseCount = value;
                OnPropertyChanged("ResponseCount");
            }
        }

        /// <summary>
        /// The greeting uses Settings.Name when the view model is built, so a name changed later is
        /// not reflected in the greeting or in CurrentUser.
        /// </summary>
        public ChatBotViewModel()
        { 
            messages = new ObservableCollection<object>();
            allMessages = new List<object>();
            // Every question the user sends uses this same Author instance, which lets the chat
            // control tell user messages from bot messages.
            currentUser = new Author()
            {
                Name = Settings.Name,
                Avatar = "profile.png",
            };
            Messages.Add(
            new TextMessage()
            {
                Author = new Author()
                {
                    Name = "Team GarsaNia",
                    Avatar = "profile.png",
                },
                Text = "Hello, " + Settings.Name + "\nWelcome to Garsania Support Bot,\nHow can I help you!"
            });

        }


        private void SfChat_MessageDoubleTapped(object sender, MessageDoubleTappedEventArgs e)
        {
            Application.Current.MainPage.DisplayAlert("Message", " DoubleTapped on messages :" + e.Message.Author.Name, "Ok");
        }

        /// <summary>
        /// Runs the rating submission, not a chat question; questions go through
        /// askQuestionFromGPTModel.
        /// </summary>
        public Command SendCommand => new Command(async () =>
        {
            await SubmitRatingCommand();

        });

        /// <summary>
        /// Sends the employee UUID, Rating and RatingNotes to the rating endpoint. On success it
        /// thanks the user and resets the form; on a non-success status it shows the form again so
        /// the rating can be resent.
        /// </summary>
        private async Task SubmitRatingCommand()
        {
            // Starts empty so the catch block can log it even when the failure happens before the
            // JSON is built.
            var reqJSON = "";
            try
            {
                var httpClientHandler = new HttpClientHandler();
                using (var client = new HttpClient(httpClientHandler))
                {
                    // The form is hidden before the call so it cannot be sent twice while the
                    // request is in flight.
                    IsRatingView = false;
                    IsLoading = true;

                    JObject json = new JObject();
                    json.Add("uuid", Settings.EmployeUUID);
                    json.Add("rating", this.Rating);
                    json.Add("notes", this.RatingNotes);

                    reqJSON = JsonConvert.SerializeObject(json);
                    var contentType = "application/json";

                    var request = await client.PostAsync(Data.Constants.baseUrl + "/GarsaniaChatBotQAWS/addNorlevioChatBotRating",
                        new StringContent(json.ToString(), Encoding.UTF8, contentType));

                    var result = await request.Content.ReadAsStringAsync();

                    // The reply is parsed before the status is checked. Any exception here, such
                    // as a reply that does not parse, goes to the catch below, which clears
                    // IsLoading but leaves the form hidden.
                    var data = JsonConvert.DeserializeObject<ResChatBotQAModel>(result);
                    var statusCode = data.responseCode;
                    Segment_Analytics.Segment_Webservice("/GarsaniaChatBotQAWS/addNorlevioChatBotRating", data.responseCode, result, reqJSON);

                    if (request.IsSuccessStatusCode)
                    {

                        await Application.Current.MainPage.DisplayAlert("Message", "Thanks for your feedback!", "Ok");
                        IsRatingView = false;
                        Rating = 0;
                        RatingNotes = string.Empty;

                    }
                    else
                    {
                        // Re-opening the form keeps the entered rating and notes, since they are
                        // reset only on success.
                        IsLoading = false;
                        IsRatingView = true;
                    }
                    IsLoading = false;
                }

            }
            catch (Exception ex)
            {

                // IsRatingView is not restored here, so after an exception the form stays hidden
                // until the next answer schedules it again.
                IsLoading = false;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "SubmitRatingCommand /GarsaniaChatBotQAWS/addNorlevioChatBotRating", reqJSON);
            }
        }

        /// <summary>
        /// Shows the user's message, posts the question, and on success adds the bot's answer and
        /// clears InputValue. A first HTTP 500 triggers one retry with retried set to true; a
        /// second 500 is not retried.
        /// </summary>
        public async Task askQuestionFromGPTModel(bool retried = false)
        {
            var reqJSON = "";
            try
            {
                // An empty or whitespace question shows an alert instead and sends nothing.
                if (!string.IsNullOrWhiteSpace(this.InputValue))
                {

                    TypingIndicator_1 = new ChatTypingIndicator();
                    TypingIndicator_1.AvatarViewType = AvatarViewType.Initial;
                    TypingIndicator_1.Text = "typing...";

                    Messages.Add(
                    new TextMessage()
                    {
                        Author = currentUser,
                        Text = this.InputValue
                    });
                    // The flag stays true until a successful answer or an exception clears it; a
                    // non-success reply other than the first 500 leaves it set.
                    ShowTypingIndicator = true;
                    if (!string.IsNullOrWhiteSpace(this.InputValue))
                    {
                        allMessages.Add(new { role = "user", content = this.InputValue });
                    }

                    var httpClientHandler = new HttpClientHandler();
                    using (var client = new HttpClient(httpClientHandler))
                    {


                        JObject json = new JObject();
                        json.Add("question", this.InputValue);

                        reqJSON = JsonConvert.SerializeObject(json);

                        var contentType = "application/json";

                        // Only the current question is sent, so the endpoint gets no earlier turns
                        // of the conversation.
                        var request = await client.PostAsync(Data.Constants.chatBotAnswerUrl,
                            new StringContent(json.ToString(), Encoding.UTF8, contentType));


                        // The body is not read yet, so this first log records just the status code
                        // with an empty reply.
                        Segment_Analytics.Segment_Webservice(Data.Constants.chatBotAnswerUrl, request.StatusCode.ToString(), "", reqJSON);


                        // On a first server error, the just-added user message is removed before
                        // retrying once. The retry adds it again from the same InputValue, so only
                        // one copy is shown.
                        if (request.StatusCode == System.Net.HttpStatusCode.InternalServerError && !retried)
                        {
                            Messages.Remove(Messages.LastOrDefault());
                            // The flag keeps the retry from retrying again. The early return means
                            // only the retry schedules the rating prompt below, so it is scheduled
                            // once.
                            await askQuestionFromGPTModel(true);
                            return;
                        }
                        if (request.IsSuccessStatusCode)
                        {
                            var result = await request.Content.ReadAsStringAsync();

                            var data = JsonConvert.DeserializeObject<ResChatBotQAModel>(result);

                            Segment_Analytics.Segment_Webservice(Data.Constants.chatBotAnswerUrl, data.responseCode, result, reqJSON);

                            // The answer is stored before it is shown. Errors in that call are
                            // caught inside it, so a failed save does not stop the answer from
                            // appearing.
                            await PostDataToServer(data.answer, InputValue);
                            try
                            {
                                // When the answer holds no address, GetLink throws on matches[0],
                                // and the catch below is what adds the plain-text reply.
                                string embededUrlString = await GetLink(data.answer);
                                if (string.IsNullOrWhiteSpace(embededUrlString))
                                {
                                    Messages.Add(new TextMessage()
                                    {
                                        Author = new Author()
                                        {
                                            Name = "Team GarsaNia",
                                            Avatar = "profile.png",
                                        },
                                        Text = data.answer
                                    });
                                }
                                else if (IsValidUrl(embededUrlString))
                                {
                                    // Only an address that Uri accepts as absolute becomes a link.
                                    // A match that starts with www and has no scheme is not
                                    // absolute, so it falls to the plain-text branch.
                                    Messages.Add(new HyperlinkMessage()
                                    {

                                        Author = new Author()
                                        {
                                            Name = "Team GarsaNia",
                                            Avatar = "profile.png",
                                        },
                                        Text = data.answer,
                                        Url = embededUrlString
                                    });
                                }
                                else
                                {
                                    Messages.Add(new TextMessage()
                                    {
                                        Author = new Author()
                                        {
                                            Name = "Team GarsaNia",
                                            Avatar = "profile.png",
                                        },
                                        Text = data.answer
                                    });
                                }
                            }
                            catch (Exception e)
                            {
                                // Adds the same plain reply as the text branches, so the user
                                // still sees an answer whatever went wrong while extracting the
                                // link.
                                Messages.Add(new TextMessage()
                                {
                                    Author = new Author()
                                    {
                                        Name = "Team GarsaNia",
                                        Avatar = "profile.png",
                                    },
                                    Text = data.answer
                                });
                            }


                            TypingIndicator = false;
                            ShowTypingIndicator = false;
                            ResponseCount = ResponseCount + 1;
                            // The question is copied before InputValue is cleared so it can still
                            // be sent with the tracking event.
                            var userQuestion = InputValue;
                            InputValue = null;

                            // A tracking failure is swallowed here so it cannot reach the outer
                            // catch after the answer has already been shown.
                            try
                            {
                                Segment.Analytics.Client.Track(Settings.MobilePhone, "Chat Bot Response", new Segment.Model.Properties()
                        {
                            { "User Email", (Settings.Email) },
                            { "Req Json", reqJSON },
                            { "API Status", request.StatusCode },
                            { "Response", data },
                            { "User Question", userQuestion },
                            { "Bot Response", data.answer }
                        });
                            }
                            catch (Exception) { }
                        }

                        // Runs after any reply that gets this far, successful or not, and opens
                        // the rating form five seconds later on the main thread.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Task.Delay(5000);

                            IsRatingView = true;
                        });
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "Please enter your question", "Ok");
                }
            }
            catch (Exception ex)
            {
                // InputValue is not cleared on this path, so the question stays in the entry and
                // is included in the exception event below.
                TypingIndicator = false;
                ShowTypingIndicator = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                        {
                            { "Exception Class", "ChatBotViewModel" },
                            { "Function", "askQuestionFromGPTModel" },
                            { "Exception", ex.StackTrace },
                            { "Exception Message", ex.Message },
                            { "Question", InputValue },
                            { "API", Data.Constants.chatBotAnswerUrl }
                        });
            }
            
        }


        /// <summary>
        /// Stores a question and its answer with the employee UUID. Every exception, including one
        /// from parsing the reply, is logged and swallowed so the caller carries on.
        /// </summary>
        private async Task PostDataToServer(string answer, string inputValue)
        {
            var reqJSON = "";
            try
            {
                var httpClientHandler = new HttpClientHandler();
                using (var client = new HttpClient(httpClientHandler))
                {


                    JObject json = new JObject();
                    json.Add("uuid", Settings.EmployeUUID);
                    json.Add("answer", answer);
                    json.Add("question", inputValue);                   


                    reqJSON = JsonConvert.SerializeObject(json);

                    var contentType = "application/json";

                    var request = await client.PostAsync(Data.Constants.baseUrl + "/GarsaniaChatBotQAWS/addNorlevioChatBotQA",
                        new StringContent(json.ToString(), Encoding.UTF8, contentType));

                    var result = await request.Content.ReadAsStringAsync();

                    var data = JsonConvert.DeserializeObject<ResChatBotQAModel>(result);
                    var statusCode = data.responseCode;
                    Segment_Analytics.Segment_Webservice("/GarsaniaChatBotQAWS/addNorlevioChatBotQA", data.responseCode, result, reqJSON);
                }

            }
            catch (Exception ex)
            {

                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "PostDataToServer /GarsaniaChatBotQAWS/addNorlevioChatBotQA", reqJSON);
            }
        }

        /// <summary>
        /// Returns the first address-like substring of message. It does no awaiting, so it
        /// completes synchronously. A message with two addresses yields only the first.
        /// </summary>
        public async Task<string> GetLink(string message)
        {
            // A match starts with http, https, ftp or file followed by ://, or with www, then host
            // characters, then any number of slash-led path segments made of URL-safe characters.
            string pattern = @"((https?|ftp|file)\://|www.)[A-Za-z0-9\.\-]+(/[A-Za-z0-9\?\&\=;\+!'\(\)\*\-\._~%]*)*";
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);

            MatchCollection matches = regex.Matches(message);
            // A Match value is never null, so this test passes whenever a match exists; with no
            // match, the index throws instead of reaching the empty-string return.
            if (matches[0].Value != null)
            {
                return matches[0].Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Relative paths and scheme-less text fail this check, which keeps such answers as plain
        /// text.
        /// </summary>
        public bool IsValidUrl(string url)
        {
            return Uri.IsWellFormedUriString(url, UriKind.Absolute);
        }
    }
}
