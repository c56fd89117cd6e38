/*
 * Drives one training topic for a caregiver: an external video page, a carousel quiz with a
 * segmented progress bar, and picker-driven video and quiz lists. Each time the page appears,
 * GetQuestions fetches the topic's questions, fills QuizList, resets TotalQ and CurrentQ, and
 * unlocks the quiz button only when the reported watch time equals the total duration. The quiz
 * gate is kept in the isVisibleQuiz flag. A tapped option is checked in NextClicked; a right
 * answer must be saved by SaveResponses before the carousel advances. Every tap is then logged by
 * AddQuizLogService. Every web call posts to Data.Constants.apiExampleHost and reports status,
 * body and input to Segment_Analytics.
 */
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.OnBoarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LearningQuizNVideosView : ContentPage
    {
        /// <summary>
        /// Categories from getCategory, used as the picker's ItemsSource; cleared and refilled on
        /// each successful fetch.
        /// </summary>
        ObservableCollection<Home_LearningCat> TrainingDataList;
        /// <summary>
        /// Videos for the picked category, refilled by GetVideos from the first dataList entry of
        /// its response.
        /// </summary>
        ObservableCollection<VideoDetails> TrainingVideosList;
        /// <summary>
        /// Questions bound to quizCarouselView; GetQuestions clears it once per fetch and then
        /// appends every question from every dataList entry.
        /// </summary>
        ObservableCollection<Quiz_GetQLists> QuizList;
        /// <summary>
        /// Question count and the number answered correctly in this session; CurrentQ runs from 0
        /// up to TotalQ and also drives lblStartCount and progressBarUInfo.Progress.
        /// </summary>
        int TotalQ;
        int CurrentQ;
        /// <summary>
        /// Topic passed in by the caller; its Id and TopicName feed the title, the question fetch
        /// and the video page query.
        /// </summary>
        Home_LearningCat home_LearningCat;
        /// <summary>
        /// Supplies caregiverId, cgConnectUUID and ClientLocationId for every request; null when
        /// the parameterless constructor is used.
        /// </summary>
        AgencyData selectedAgency;
        /// <summary>
        /// Quiz gate: btnQuiz_Clicked shows the quiz only when this is true, and only GetQuestions
        /// sets it, from the watch durations.
        /// </summary>
        bool isVisibleQuiz = false;
        /// <summary>
        /// Copied from the question response's totalDuration; the shown code only writes it.
        /// </summary>
        int totalDuration;
        /// <summary>
        /// Reloads the questions every time the page appears, so the quiz gate and the answered
        /// highlights are recomputed from the server. Nothing is fetched when no topic was given.
        /// </summary>
        protected override void OnAppearing()
        {
            if (home_LearningCat != null)
            {
                titleLabel.Text = home_LearningCat.TopicName;
                GetQuestions(home_LearningCat.Id, home_LearningCat.TopicName);
            }
            base.OnAppearing();
        }
        /// <summary>
        /// Fields are set before InitializeComponent, but titleLabel only exists after it, so the
        /// title is written last; the questions themselves load in OnAppearing.
        /// </summary>
        public LearningQuizNVideosView(Home_LearningCat home_Learning, AgencyData selectedAgency)
        {
            home_LearningCat = home_Learning;
            this.selectedAgency = selectedAgency;
            InitializeComponent();
            TrainingDataList = new ObservableCollection<Home_LearningCat>();
            TrainingVideosList = new ObservableCollection<VideoDetails>();
            QuizList = new ObservableCollection<Quiz_GetQLists>();
            if (home_LearningCat != null)
            {
                titleLabel.Text = home_LearningCat.TopicName;
            }
        }

        /// <summary>
        /// Leaves home_LearningCat and selectedAgency null: OnAppearing then skips the fetch, and
        /// handlers that read selectedAgency throw into their own catch blocks.
        /// </summary>
        public LearningQuizNVideosView()
        {
            InitializeComponent();
            TrainingDataList = new ObservableCollection<Home_LearningCat>();
            TrainingVideosList = new ObservableCollection<VideoDetails>();
            QuizList = new ObservableCollection<Quiz_GetQLists>();
        }
        /// <summary>
        /// Opens the video page in the system browser, passing the caregiver id, topic id and
        /// stored mobile phone as query values. Afterwards it shows the active videos button and
        /// the gray quiz button, and hides both content panels. Any failure, including null topic
        /// or agency, is caught and dropped.
        /// </summary>
        async void btnVideos_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync("https://web.example/video-player/video?uuid=" + selectedAgency.caregiverId+ "&videoId=" + home_LearningCat.Id + "&mobilePhone=" + Settings.MobilePhone, new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show,
                    PreferredToolbarColor = (System.Drawing.Color)Color.FromHex("#393f4d"),
                    PreferredControlColor = (System.Drawing.Color)Color.White
                });
                btnQuizGray.IsVisible = true;
                btnQuiz.IsVisible = false;
                btnVideos.IsVisible = true;
                btnGrayVideos.IsVisible = false;
                videosView.IsVisible = false;
                quizView.IsVisible = false;
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Opens the quiz panel and swaps the button pairs only when GetQuestions has unlocked the
        /// quiz; otherwise the user is told to finish the training video first.
        /// </summary>
        private void btnQuiz_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (isVisibleQuiz)
                {
                    btnQuizGray.IsVisible = false;
                    btnQuiz.IsVisible = true;
                    btnVideos.IsVisible = false;
                    btnGrayVideos.IsVisible = true;
                    quizView.IsVisible = true;
                    videosView.IsVisible = false;
                }
                else
                {
                    DisplayAlert(AppResources.alert_alert, "Please complete the training video first", "Ok");
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Loads the agency's categories into the picker. The request body is JSON holding the
        /// login UUID and client location id.
        /// </summary>
        public async Task getCategory()
        {
            indicatorLayout.IsVisible = true;
            try
            {
                // Offline: hide the spinner and show the no-internet alert without attempting the
                // request.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    JObject queryString = new JObject();
                    queryString.Add("loginUUID", selectedAgency.cgConnectUUID);
                    queryString.Add("clientLocationId", selectedAgency.ClientLocationId);
                    using (var cl = new HttpClient())
                    {
                        var request = await cl.PostAsync(Data.Constants.apiExampleHost + "/WebServices-0.0.1-SNAPSHOT/api/HomeScreenWS/getHomeScreenDetails", new StringContent(queryString.ToString(), Encoding.UTF8, "application/json"));
                        String contents = await request.Content.ReadAsStringAsync();
                        var inputValue=JsonConvert.SerializeObject(queryString);
                        // Logging happens before the status check, so failed responses are
                        // reported too.
                        Segment_Analytics.Segment_Webservice("/HomeScreenWS/getHomeScreenDetails", request.StatusCode.ToString() ?? "", contents, inputValue);
                        // A non-2xx status throws here and lands in the catch, which hides the
                        // spinner and logs the exception.
                        request.EnsureSuccessStatusCode();

                        JsonResponseTrainingCategory result = JsonConvert.DeserializeObject<JsonResponseTrainingCategory>(contents);
                        if (request.IsSuccessStatusCode)
                        {
                            TrainingDataList.Clear();

                            // Only the first dataList entry is read; an empty dataList throws an
                            // index exception that the catch handles.
                            if (result.dataList[0].categoryList != null)
                            {
                                foreach (Home_LearningCat home_Learning in result.dataList[0].categoryList)
                                {
                                    TrainingDataList.Add(home_Learning);
                                }
                            }

                            pickerCategories.ItemsSource = TrainingDataList;
                            indicatorLayout.IsVisible = false;
                            // Selecting the first category changes the picker selection, which
                            // raises SelectedIndexChanged and so loads that category's videos.
                            if (TrainingDataList.Count > 0)
                            {
                                pickerCategories.SelectedItem = TrainingDataList.FirstOrDefault();
                            }
                        }
                        else
                        {
                            indicatorLayout.IsVisible = false;
                        }
                    }
                }
                else
                {
                    indicatorLayout.IsVisible = false;
                    await DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                }
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "getCategory /HomeScreenWS/getHomeScreenDetails", this.GetType().Name);
            }
        }

        /// <summary>
        /// Loads videos for the newly picked category; a null selection, such as after the list is
        /// cleared, does nothing. GetVideos is started without being awaited, so its own catch
        /// handles its failures.
        /// </summary>
        private void pickerCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var selectedItem = sender as Picker;
                Home_LearningCat getCntentList = selectedItem.SelectedItem as Home_LearningCat;
                if (getCntentList != null)
                {
                    //Get the Videos List
                    GetVideos(getCntentList.Id);
                }
            }
            catch (Exception)
            {
                indicatorLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Posts the topic id and client location id as JSON, then refills the video list and
        /// resets the quiz carousel and progress bar.
        /// </summary>
        async Task GetVideos(string id)
        {
            try
            {
                indicatorLayout.IsVisible = true;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    //Body
                    JObject queryString = new JObject();
                    queryString.Add("topicId", id);
                    queryString.Add("clientLocationId", selectedAgency.ClientLocationId);
                    using (var cl = new HttpClient())
                    {
                        var request = await cl.PostAsync(Data.Constants.apiExampleHost + "/WebServices-0.0.1-SNAPSHOT/api/LearningWS/getVideoList", new StringContent(queryString.ToString(), Encoding.UTF8, "application/json"));
                        String contents = await request.Content.ReadAsStringAsync();
                        var inputValue=JsonConvert.SerializeObject(queryString);
                        // There is no EnsureSuccessStatusCode here, so a non-2xx status reaches
                        // the else branch below, unless deserializing the body has already thrown.
                        Segment_Analytics.Segment_Webservice("/LearningWS/getVideoList", request.StatusCode.ToString() ?? "", contents, inputValue);
                        JsonResponseTrainingVideos result = JsonConvert.DeserializeObject<JsonResponseTrainingVideos>(contents);
                        if (request.IsSuccessStatusCode)
                        {
                            // Both lists are cleared before refilling, so a repeated pick never
                            // shows videos or questions from the previous category.
                            TrainingVideosList.Clear();
                            QuizList.Clear();
                            foreach (VideoDetails videos in result.dataList[0].videoDetails)
                            {
                                TrainingVideosList.Add(videos);
                            }

                            if (result.dataList[0].QuizList != null)
                            {
                                foreach (LearningQuizModel learningQuizModel in result.dataList[0].QuizList)
                                {
                                }

                                {
                                    // Same reset as in GetQuestions: the carousel is bound to
                                    // QuizList, and the counters and progress bar are sized from
                                    // its current count, with the position back at the first item.
                                    TotalQ = 0;
                                    quizCarouselView.ItemsSource = QuizList;
                                    TotalQ = QuizList.Count;
                                    CurrentQ = 0;
                                    lblStartCount.Text = CurrentQ.ToString() ?? "";
                                    progressBarUInfo.Maximum = QuizList.Count;
                                    progressBarUInfo.SegmentCount = QuizList.Count;
                                    lblTotalProgressCount.Text = QuizList.Count.ToString() ?? "";
                                    progressBarUInfo.IsVisible = true;
                                    quizCarouselView.Position = 0;
                                    progressBarUInfo.Progress = CurrentQ;
                                    indicatorLayout.IsVisible = false;
                                }
                            }
                            else
                            {
                                // With no quiz list in the response, the progress bar is hidden.
                                progressBarUInfo.IsVisible = false;
                                indicatorLayout.IsVisible = false;
                            }
                        }
                        else
                        {
                            indicatorLayout.IsVisible = false;
                            await DisplayAlert(AppResources.alert_message, "No videos found", AppResources.alert_ok);
                        }
                    }
                }
                else
                {
                    indicatorLayout.IsVisible = false;
                    await DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                }
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetVideos", this.GetType().Name);
            }
        }

        void videoPlayer_PlayError(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only reads the tapped button's binding context; a sender that is not a Button throws,
        /// and the exception is logged.
        /// </summary>
        private void ButtonComments_Clicked(object sender, EventArgs e)
        {
            try
            {
                var item = (sender as Button).BindingContext;
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "ButtonComments_Clicked", this.GetType().Name);
            }
        }

        /// <summary>
        /// Each video cell is a Frame whose BindingContext is a VideoDetails; its VideoUrl opens in
        /// the system browser. A null context is skipped, and exceptions are logged.
        /// </summary>
        async void CollectionView_Clicked(object sender, EventArgs e)
        {
            try
            {
                var videoDetails = (sender as Frame).BindingContext as VideoDetails;

                if (videoDetails != null)
                {
                    await Browser.OpenAsync(videoDetails.VideoUrl, new BrowserLaunchOptions
                    {
                        LaunchMode = BrowserLaunchMode.SystemPreferred,
                        TitleMode = BrowserTitleMode.Show,
                        PreferredToolbarColor = (System.Drawing.Color)Color.FromHex("#092a5e"),
                        PreferredControlColor = (System.Drawing.Color)Color.White
                    });
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CollectionView_Clicked", this.GetType().Name);
            }
        }

        /// <summary>
        /// Handles a tap on one answer option of the current question. A right answer is saved,
        /// advances the carousel and counters, is marked with the correct-answer color, and may
        /// finish the quiz. A wrong answer is flashed on the tapped frame and stays on the same
        /// question.
        /// </summary>
        public async void NextClicked(object sender, EventArgs e)
        {
            try
            {
                Frame fr = sender as Frame;
                Grid gr = (Grid)fr.Content;
                // Assumes the tapped Frame's content is a Grid whose second child is the Label
                // with the option text; any other layout throws a cast or index exception into the
                // catch below.
                Label lbl = (Label)gr.Children[1];
                Quiz_GetQLists selectedItem = fr.BindingContext as Quiz_GetQLists;
                // Exact, case-sensitive comparison of the stored answer with the tapped option's
                // text.
                if (selectedItem.answer.Equals(lbl.Text))
                {
                    indicatorLayout.IsVisible = true;
                    // The response is saved before the carousel moves on. SaveResponses catches
                    // and shows its own failures; the quiz then stays on this question.
                    if (!await SaveResponses(selectedItem))
                    {
                        return;
                    }
                    try
                    {
                        // The guard keeps CurrentQ from passing TotalQ. For example, with 5
                        // questions, five right answers take CurrentQ 0→5 and the carousel
                        // position 0→5; a further right tap leaves both unchanged.
                        if (CurrentQ < TotalQ)
                        {
                            CurrentQ = CurrentQ + 1;
                            quizCarouselView.Position = quizCarouselView.Position + 1;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Label and progress bar are updated even when the guard skipped the
                    // increment, so they always show CurrentQ.
                    lblStartCount.Text = CurrentQ.ToString() ?? "";
                    progressBarUInfo.Progress = CurrentQ;

                    //Set Frame selection color
                    if (selectedItem.answer.Equals(selectedItem.quizOptionOne))
                    {
                        selectedItem.BgFrame1 = Color.FromHex("#1b66f6");
                    }
                    else if (selectedItem.answer.Equals(selectedItem.quizOptionTwo))
                    {
                        selectedItem.BgFrame2 = Color.FromHex("#1b66f6");
                    }
                    else if (selectedItem.answer.Equals(selectedItem.quizOptionThree))
                    {
                        selectedItem.BgFrame3 = Color.FromHex("#1b66f6");
                    }

                    // Option four is checked on its own: it is highlighted when it is the answer
                    // and otherwise reset to Transparent, which clears an earlier wrong mark on
                    // it. Wrong marks on options one to three stay.
                    if (selectedItem.answer.Equals(selectedItem.quizOptionFour))
                    {
                        selectedItem.BgFrame4 = Color.FromHex("#1b66f6");
                    }
                    else
                    {
                        selectedItem.BgFrame4 = Color.Transparent;
                    }


                    indicatorLayout.IsVisible = false;
                    await DisplayAlert(AppResources.alert_message, "Well done, this is correct", AppResources.alert_ok);
                    var value = quizCarouselView.TabIndex;
                    // Reached only after the last right answer has raised CurrentQ to TotalQ. The
                    // two-button alert returns true for the home button, which replaces MainPage
                    // with a new navigation stack rooted at Home_Page; the other button pops back
                    // to the previous page.
                    if (CurrentQ == TotalQ)
                    {
                        bool atos = await DisplayAlert(AppResources.alert_congratulations, AppResources.quiz_complete, AppResources.home_title, AppResources.lbl_Continue);
                        if (atos)
                        {
                            Application.Current.MainPage = new NavigationPage(new Home_Page())
                            {
                                BarBackgroundColor = Color.FromHex("#393f4d"),
                                BarTextColor = Color.White
                            };
                        }
                        else
                        {
                            await Navigation.PopAsync();
                        }
                    }
                }
                else
                {
                    // The wrong-answer color is stored on the question model (BgFrame1–4) and also
                    // painted directly on the tapped frame. The chain mirrors the right-answer
                    // branch: options one to three in an else-if chain, option four checked
                    // separately.
                    if (lbl.Text.Equals(selectedItem.quizOptionOne))
                    {
                        selectedItem.BgFrame1 = Color.FromHex("#ff6353");
                        fr.BackgroundColor = Color.FromHex("#ff6353");
                    }
                    else if (lbl.Text.Equals(selectedItem.quizOptionTwo))
                    {
                        selectedItem.BgFrame2 = Color.FromHex("#ff6353");
                        fr.BackgroundColor = Color.FromHex("#ff6353");
                    }
                    else if (lbl.Text.Equals(selectedItem.quizOptionThree))
                    {
                        selectedItem.BgFrame3 = Color.FromHex("#ff6353");
                        fr.BackgroundColor = Color.FromHex("#ff6353");
                    }

                    if (lbl.Text.Equals(selectedItem.quizOptionFour))
                    {
                        selectedItem.BgFrame4 = Color.FromHex("#ff6353");
                        fr.BackgroundColor = Color.FromHex("#ff6353");
                    }

                    await DisplayAlert(AppResources.alert_message, AppResources.quiz_wrong, AppResources.alert_ok);
                    // Once the alert is dismissed, the frame goes back to white while the model
                    // keeps its wrong-answer color.
                    fr.BackgroundColor = Color.White;
                }
                // Every tap is logged with the tapped option's text, whether it was right or
                // wrong, after the answer has been handled (a right one only once it is saved).
                await AddQuizLogService(lbl.Text, selectedItem);
            }
            catch (Exception ex)
            {
                // Also hides the spinner, since a failure can come after the right-answer branch
                // has shown it.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "NextClicked", this.GetType().Name);
                indicatorLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Records the answered question as a form-encoded post with the session token, question
        /// id, e-mail, client location and caregiver id. It returns true only after a 2xx status
        /// and a body that parses. It returns false after showing an alert when offline, or after
        /// logging and an alert on any exception; in both cases the spinner is hidden.
        /// </summary>
        async Task<bool> SaveResponses(Quiz_GetQLists selectedItem)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    //Post parameters
                    var postData = new List<KeyValuePair<string, string>>();
                    postData.Add(new KeyValuePair<string, string>("jwtToken", Settings.SessionId));
                    postData.Add(new KeyValuePair<string, string>("questionId", selectedItem.quizQuestionId));
                    postData.Add(new KeyValuePair<string, string>("caregiverEmailId", Settings.Email));
                    postData.Add(new KeyValuePair<string, string>("clientLocationId", selectedAgency.ClientLocationId));
                    postData.Add(new KeyValuePair<string, string>("uuid", selectedAgency.caregiverId));

                    HttpContent content = new FormUrlEncodedContent(postData);

                    using (var cl = new HttpClient())
                    {
                        var request = await cl.PostAsync(Data.Constants.apiExampleHost + "/WebServices-0.0.1-SNAPSHOT/api/QuizWS/addQuizQuestionAnswer", content);
                        String contents = await request.Content.ReadAsStringAsync();
                        Segment_Analytics.Segment_Webservice("/QuizWS/addQuizQuestionAnswer", request.StatusCode.ToString() ?? "", contents, "");
                        // Any non-2xx status throws here, so the method returns false and shows
                        // the data-not-saved alert.
                        request.EnsureSuccessStatusCode();

                        JsonResponseGetQuizQuestions result = JsonConvert.DeserializeObject<JsonResponseGetQuizQuestions>(contents);
                        selectedItem = null;
                        return true;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                    indicatorLayout.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "SaveResponses", this.GetType().Name);
                indicatorLayout.IsVisible = false;
                await DisplayAlert(AppResources.alert_alert, AppResources.Alert_DataNotSaved, AppResources.alert_ok);
            }
            return false;
        }
        /// <summary>
        /// async void, so OnAppearing does not wait for it and the page shows before the questions
        /// arrive. It fetches the topic's questions with the session token and caregiver details as
        /// form data, then sets up the carousel, progress bar and quiz gate.
        /// </summary>
        public async void GetQuestions(string id, string category)
        {
            indicatorLayout.IsVisible = true;
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    //Body
                    var postData = new List<KeyValuePair<string, string>>();
                    postData.Add(new KeyValuePair<string, string>("jwtToken", Settings.SessionId));
                    postData.Add(new KeyValuePair<string, string>("categoryId", id));
                    postData.Add(new KeyValuePair<string, string>("caregiverEmailId", Settings.Email));
                    postData.Add(new KeyValuePair<string, string>("clientLocationId", selectedAgency.ClientLocationId));
                    postData.Add(new KeyValuePair<string, string>("caregiverUUID", selectedAgency.caregiverId));

                    HttpContent content = new FormUrlEncodedContent(postData);
                    using (var cl = new HttpClient())
                    {
                        var request = await cl.PostAsync(Data.Constants.apiExampleHost + "/WebServices-0.0.1-SNAPSHOT/api/QuizWS/getQuizQuestionByCategoryId", content);
                        String contents = await request.Content.ReadAsStringAsync();
                        Segment_Analytics.Segment_Webservice("/QuizWS/getQuizQuestionByCategoryId", request.StatusCode.ToString() ?? "", contents, "");
                        // A non-2xx status throws into the catch, which hides the spinner and
                        // logs; the gate and list then keep their earlier state.
                        request.EnsureSuccessStatusCode();

                        JsonResponseGetQuizQuestions result = JsonConvert.DeserializeObject<JsonResponseGetQuizQuestions>(contents);
                        // Only a ResponseCode of exactly the string "102" is treated as a question
                        // list; any other code shows the not-found alert and hides the progress
                        // bar.
                        if (result.ResponseCode.Equals("102"))
                        {
                            QuizList.Clear();
                            // QuizList is cleared once before this loop, so questions from every
                            // dataList entry accumulate. The setup block below runs after each
                            // entry, so it ends with the combined count: for example, entries with
                            // 3 and 2 questions leave TotalQ at 5.
                            foreach (Quiz_GetQuestions quiz_GetQuestions in result.dataList)
                            {
                                TotalQ = quiz_GetQuestions.quationList.Length;
                                foreach (Quiz_GetQLists quiz_GetQList in quiz_GetQuestions.quationList)
                                {
                                    // Every option starts Transparent, so highlights from an
                                    // earlier load don't carry over to the reloaded items.
                                    quiz_GetQList.BgFrame1 = Color.Transparent;
                                    quiz_GetQList.BgFrame2 = Color.Transparent;
                                    quiz_GetQList.BgFrame3 = Color.Transparent;
                                    quiz_GetQList.BgFrame4 = Color.Transparent;
                                    // An answerStatus other than "0" marks the question as already
                                    // answered, and the first option matching the answer gets the
                                    // correct-answer color. CurrentQ still starts at 0 regardless.
                                    if (!quiz_GetQList.answerStatus.Equals("0"))
                                    {
                                        if (quiz_GetQList.quizOptionOne.Equals(quiz_GetQList.answer))
                                        {
                                            quiz_GetQList.BgFrame1 = Color.FromHex("#1b66f6");
                                        }
                                        else if (quiz_GetQList.quizOptionTwo.Equals(quiz_GetQList.answer))
                                        {
                                            quiz_GetQList.BgFrame2 = Color.FromHex("#1b66f6");
                                        }
                                        else if (quiz_GetQList.quizOptionThree.Equals(quiz_GetQList.answer))
                                        {
                                            quiz_GetQList.BgFrame3 = Color.FromHex("#1b66f6");
                                        }
                                        else if (quiz_GetQList.quizOptionFour.Equals(quiz_GetQList.answer))
                                        {
                                            quiz_GetQList.BgFrame4 = Color.FromHex("#1b66f6");
                                        }
                                    }
                                    QuizList.Add(quiz_GetQList);
                                }

                                // The count is cumulative, so the empty-view text is set only
                                // while no entry so far has had questions.
                                if (QuizList.Count > 0)
                                {
                                    TotalQ = 0;
                                    quizCarouselView.ItemsSource = QuizList;
                                    TotalQ = QuizList.Count;
                                    CurrentQ = 0;
                                    lblStartCount.Text = CurrentQ.ToString() ?? "";
                                    progressBarUInfo.Maximum = QuizList.Count;
                                    progressBarUInfo.SegmentCount = QuizList.Count;
                                    lblTotalProgressCount.Text = QuizList.Count.ToString() ?? "";
                                    progressBarUInfo.IsVisible = true;
                                    quizCarouselView.Position = 0;
                                    progressBarUInfo.Progress = CurrentQ;
                                }
                                else
                                {
                                    quizCarouselView.EmptyView = "No quiz found";
                                }
                            }
                            // The quiz is unlocked only when a positive total duration equals the
                            // watched duration. For example, 300 and 300 unlocks it, while 300 and
                            // 120 shows the gray button. With a total of 0 or less, the buttons
                            // and isVisibleQuiz keep their previous state, which starts as locked.
                            totalDuration = result.totalDuration;
                            if (result.totalDuration > 0)
                            {
                                if (result.totalDuration == result.watchDuration)
                                {
                                    btnQuiz.IsVisible = true;
                                    btnQuizGray.IsVisible = false;
                                    isVisibleQuiz = true;
                                }
                                else
                                {
                                    btnQuiz.IsVisible = false;
                                    btnQuizGray.IsVisible = true;
                                    isVisibleQuiz = false;
                                }
                            }
                        }
                        else
                        {
                            quizCarouselView.EmptyView = "No quiz found";
                            await DisplayAlert(AppResources.alert_alert, AppResources.quiz_notfound, AppResources.alert_ok);
                            progressBarUInfo.IsVisible = false;
                            stackProgressChild.IsVisible = false;
                        }
                        // Reached after both the success and the not-found paths, so the spinner
                        // is hidden either way.
                        indicatorLayout.IsVisible = false;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                    indicatorLayout.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetQuestions", this.GetType().Name);
            }
        }

        private void Notification_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Logs which option was tapped for a question, as JSON with the login UUID, option text
        /// and question id. Offline it shows the no-internet alert; any exception, including a
        /// non-2xx status, is caught and dropped, so a failed log never reaches the user or
        /// NextClicked.
        /// </summary>
        async Task AddQuizLogService(string text, Quiz_GetQLists selectedItem)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    //Body
                    JObject queryString = new JObject();
                    queryString.Add("loginUUID", selectedAgency.cgConnectUUID);
                    queryString.Add("option", text);
                    queryString.Add("quizQuestionId", selectedItem.quizQuestionId);
                    using (var cl = new HttpClient())
                    {
                        var request = await cl.PostAsync(Data.Constants.apiExampleHost + "/WebServices-0.0.1-SNAPSHOT/api/QuizWS/addQuizUserLogs", new StringContent(queryString.ToString(), Encoding.UTF8, "application/json"));
                        String contents = await request.Content.ReadAsStringAsync();
                        var inputValue=JsonConvert.SerializeObject(queryString);
                        Segment_Analytics.Segment_Webservice("/QuizWS/addQuizUserLogs", request.StatusCode.ToString() ?? "", contents, inputValue);
                        // The parsed response is not read further; only the status check can make
                        // this call fail.
                        request.EnsureSuccessStatusCode();

                        JsonResponseTrainingCategory result = JsonConvert.DeserializeObject<JsonResponseTrainingCategory>(contents);
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
