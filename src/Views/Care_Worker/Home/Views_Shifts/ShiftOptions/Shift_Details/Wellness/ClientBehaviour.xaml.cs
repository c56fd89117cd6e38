/*
 * Shows a shift's client behaviour questions as Yes/No rows and saves the answers, with optional
 * notes on Yes. It sends them to the web service when there is internet access and stores them in
 * the local database otherwise. The constructors pick the shift by its position in
 * Shift_Summaries.shiftDetails_List and start GetAllQuestions, which rebuilds stack_questions from
 * the service response or from the first stored local row. Each row's selected state lives in its
 * button colours. The two toggle handlers change those colours, and Button_Save_Clicked reads them
 * back when it walks the rows to build the list to send or store. RequestForLog masks the session
 * token before any request text is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientBehavior : ContentPage
    {
        /// <summary>
        /// Position of the shift in Shift_Summaries.shiftDetails_List; every request and local
        /// lookup reads its appointment and user ids from that entry. It stays 0 when the
        /// parameterless constructor is used.
        /// </summary>
        int indexValue;
        /// <summary>
        /// clo_list holds the questions in the same order as the rows, so a button's ClassId
        /// indexes into it. The toggle handlers update its answers, while saving reads the buttons
        /// instead.
        /// </summary>
        DBConnection dbOffline; List<CareClientBehavioralQuestionList> clo_list = new List<CareClientBehavioralQuestionList>();
        /// <summary>
        /// Uses the first shift in the summary list, because indexValue keeps its default of 0.
        /// </summary>
        public ClientBehavior()
        {
            InitializeComponent();

            dbOffline = DBConnection.DefaultManager;
            // The returned task is not awaited, so the constructor returns while questions are
            // still loading behind overlay_loading; errors are caught and logged inside
            // GetAllQuestions.
            GetAllQuestions();
        }
        public ClientBehavior(int indexValue)
        {
            InitializeComponent();
            // Must be set before GetAllQuestions starts, because the request and the local lookup
            // read the shift at this index.
            this.indexValue = indexValue;
            dbOffline = DBConnection.DefaultManager;
            GetAllQuestions();
        }

        /// <summary>
        /// Fills stack_questions with one row per question. Online it posts the token, caregiver id
        /// and appointment id and uses the service's dataList; offline it uses the first
        /// ClientBehaviorsTable row stored for the appointment. Any exception is logged and the
        /// loading overlay is hidden at the end.
        /// </summary>
        async Task GetAllQuestions()
        {
            overlay_loading.IsVisible = true;
            // Starts empty so the catch block can log it even when the failure happens before the
            // request is built; RequestForLog returns an empty string unchanged.
            string requestString = "";



            try
            {
                // Only full internet access counts as online; any other NetworkAccess value, such
                // as constrained or local, takes the local database path.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    //*************FOR ONLINE WEBSERVICE CONNECTION ONLY************\\
                    using (HttpClient client = new HttpClient())
                    {
                        JObject jsonRequest = new JObject();
                        jsonRequest.Add("jwtToken", Settings.SessionId);
                        jsonRequest.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                        jsonRequest.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);

                        requestString = JsonConvert.SerializeObject(jsonRequest);
                        // The body is a JSON object with jwtToken, caregiverUUID and
                        // appointmentId, posted as UTF-8 application/json.
                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + "/CareClientBehavioralWS/getCareClientBehavioralQuestion", new StringContent(requestString, Encoding.UTF8, "application/json"));

                        // Throws for any non-success status, which sends control to the catch
                        // below, where it is only logged.
                        response.EnsureSuccessStatusCode();
                        string content = await response.Content.ReadAsStringAsync();
                        JsonResponseClientBehavioralModel json_ClientBehaviorResponse = JsonConvert.DeserializeObject<JsonResponseClientBehavioralModel>(content);
                        // The request goes through RequestForLog first, so the logged copy has its
                        // token masked.
                        Segment_Analytics.Segment_Webservice("/CareClientBehavioralWS/getCareClientBehavioralQuestion", "", content, RequestForLog(requestString));
                        if (response.IsSuccessStatusCode)
                        {
                            // Clearing removes any earlier rows, and re-adding lbl_head keeps it
                            // at index 0; Button_Save_Clicked relies on that when it starts its
                            // walk at index 1.
                            stack_questions.Children.Clear();
                            stack_questions.Children.Add(lbl_head);
                            // Taken in response order, which matches the index each row's buttons
                            // carry in ClassId.
                            clo_list = json_ClientBehaviorResponse.dataList.ToList();
                            int index = 0;
                            foreach (CareClientBehavioralQuestionList question in json_ClientBehaviorResponse.dataList)
                            {
                                // Each row is a StackLayout whose children are, in order, the
                                // question label, the Yes/No button stack and the notes frame. The
                                // handlers and the save walk find them by positions 0, 1 and 2, so
                                // the order of the Add calls below must be kept.
                                StackLayout stack_question = new StackLayout();
                                Label lbl_question = new Label { Text = question.careClientBehavioralQuestion, FontAttributes = FontAttributes.Bold, FontSize = 16 };
                                StackLayout stack_buttons = new StackLayout { Margin = new Thickness(20, 0, 20, 0), Orientation = StackOrientation.Horizontal };
                                // ClassId carries the row index into clo_list, so the third
                                // question gets "2". StyleId carries the question id that saving
                                // copies back. The pale background marks Yes as unselected, and a
                                // solid #468705 background means selected.
                                Button btn_yes = new Button { Text = AppResources.btn_Yes, WidthRequest = 80, BackgroundColor = Color.FromHex("#def7c5"), TextColor = Color.FromHex("#468705"), ClassId = index.ToString(), StyleId = question.careClientBehavioralQuestionId };
                                btn_yes.Clicked += Button_Yes_Clicked;
                                Button btn_no = new Button { Text = AppResources.btn_No, WidthRequest = 80, Margin = new Thickness(10, 0, 0, 0), BackgroundColor = Color.FromHex("#ffe7f4"), TextColor = Color.OrangeRed, ClassId = index.ToString(), StyleId = question.careClientBehavioralQuestionId };
                                btn_no.Clicked += Button_No_Clicked;
                                // A stored answer preselects a button. "Yes" or "yes" marks Yes,
                                // since the text is lower-cased first, and any other non-blank
                                // answer marks No.
                                if (!String.IsNullOrWhiteSpace(question.careClientBehavioralAnswer))
                                {
                                    if (question.careClientBehavioralAnswer.ToLower().Equals("yes"))
                                    {
                                        btn_yes.BackgroundColor = Color.FromHex("#468705");
                                        btn_yes.TextColor = Color.White;
                                    }
                                    else
                                    {
                                        btn_no.BackgroundColor = Color.OrangeRed;
                                        btn_no.TextColor = Color.White;
                                    }
                                }
                                stack_questions.Children.Add(stack_question);
                                stack_question.Children.Add(lbl_question);
                                // The notes frame starts hidden and is shown here only when the
                                // question already has notes; otherwise it appears when Yes is
                                // tapped.
                                Frame frame_editor = new Frame { HasShadow = false, Padding = 0, BorderColor = Color.LightGray, BackgroundColor = Color.White, IsVisible = false, Margin = new Thickness(0, 5, 0, 0) };
                                Editor editor_notes = new Editor { BackgroundColor = Color.Transparent, TextColor = Color.Black, AutoSize = EditorAutoSizeOption.TextChanges, Placeholder = "Notes" };
                                if (!String.IsNullOrWhiteSpace(question.notes))
                                {
                                    frame_editor.IsVisible = true;
                                    editor_notes.Text = question.notes;
                                }
                                frame_editor.Content = editor_notes;
                                stack_question.Children.Add(stack_buttons);
                                stack_question.Children.Add(frame_editor);
                                stack_buttons.Children.Add(btn_yes);
                                stack_buttons.Children.Add(btn_no);
                                index++;
                            }
                            // The save button is added after every row; because it is a Button
                            // rather than a StackLayout, the save walk skips it.
                            Button btn_save = new Button { Text = AppResources.btn_Save, BackgroundColor = Color.FromHex("#393f4d"), TextColor = Color.White, FontAttributes = FontAttributes.Bold, BorderColor = Color.FromHex("#393f4d"), BorderWidth = 1, HeightRequest = 40 };
                            btn_save.Clicked += Button_Save_Clicked;
                            stack_questions.Children.Add(btn_save);
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_error, AppResources.alert_clientobservation_notFound, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                    }
                    //FOR ONLINE WEBSERVICE CONNECTION ONLY
                }
                else
                {
                    //*******FOR OFFLINE STORAGE ONLY******** \\
                    List<ClientBehaviorsTable> behaviorsList = (await dbOffline.GetBehaviorsList(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                    // With no stored row for the appointment nothing is built, so the page keeps
                    // whatever stack_questions already held.
                    if (behaviorsList.Count > 0)
                    {
                        stack_questions.Children.Clear();
                        stack_questions.Children.Add(lbl_head);
                        // Only the first stored row is used, even if several exist for the
                        // appointment.
                        clo_list = behaviorsList[0].BehaviorList.ToList();
                        int index = 0;
                        foreach (CareClientBehavioralQuestionList question in behaviorsList[0].BehaviorList)
                        {
                            StackLayout stack_question = new StackLayout();
                            Label lbl_question = new Label { Text = question.careClientBehavioralQuestion, FontAttributes = FontAttributes.Bold, FontSize = 16 };
                            StackLayout stack_buttons = new StackLayout { Margin = new Thickness(20, 0, 20, 0), Orientation = StackOrientation.Horizontal };
                            Button btn_yes = new Button { Text = AppResources.btn_Yes, WidthRequest = 80, BackgroundColor = Color.FromHex("#def7c5"), TextColor = Color.FromHex("#468705"), ClassId = index.ToString(), StyleId = question.careClientBehavioralQuestionId };
                            btn_yes.Clicked += Button_Yes_Clicked;
                            Button btn_no = new Button { Text = AppResources.btn_No, WidthRequest = 80, Margin = new Thickness(10, 0, 0, 0), BackgroundColor = Color.FromHex("#ffe7f4"), TextColor = Color.OrangeRed, ClassId = index.ToString(), StyleId = question.careClientBehavioralQuestionId };
                            btn_no.Clicked += Button_No_Clicked;
                            if (!String.IsNullOrWhiteSpace(question.careClientBehavioralAnswer))
                            {
                                // Here the comparison is case-sensitive, so only an exact
                                // lower-case "yes" preselects Yes; any other non-blank value marks
                                // No.
                                if (question.careClientBehavioralAnswer.Equals("yes"))
                                {
                                    btn_yes.BackgroundColor = Color.FromHex("#468705");
                                    btn_yes.TextColor = Color.White;
                                }
                                else
                                {
                                    btn_no.BackgroundColor = Color.OrangeRed;
                                    btn_no.TextColor = Color.White;
                                }
                            }
                            Frame frame_editor = new Frame { HasShadow = false, Padding = 0, BorderColor = Color.LightGray, BackgroundColor = Color.White, IsVisible = false, Margin = new Thickness(0, 5, 0, 0) };
                            Editor editor_notes = new Editor { BackgroundColor = Color.Transparent, TextColor = Color.Black, AutoSize = EditorAutoSizeOption.TextChanges, Placeholder = "Notes", FontSize = 16 };
                            frame_editor.Content = editor_notes;
                            if (!String.IsNullOrWhiteSpace(question.notes))
                            {
                                frame_editor.IsVisible = true;
                                editor_notes.Text = question.notes;
                            }
                            // Same child order as the online rows: label, button stack, notes
                            // frame.
                            stack_questions.Children.Add(stack_question);
                            stack_question.Children.Add(lbl_question);
                            stack_question.Children.Add(stack_buttons);
                            stack_question.Children.Add(frame_editor);
                            stack_buttons.Children.Add(btn_yes);
                            stack_buttons.Children.Add(btn_no);
                            index++;
                        }
                        Button btn_save = new Button { Text = AppResources.btn_Save, BackgroundColor = Color.FromHex("#393f4d"), TextColor = Color.White, FontAttributes = FontAttributes.Bold, BorderColor = Color.FromHex("#393f4d"), BorderWidth = 1, HeightRequest = 40 };
                        btn_save.Clicked += Button_Save_Clicked;
                        stack_questions.Children.Add(btn_save);
                    }
                    //*******FOR OFFLINE STORAGE ONLY********
                }
            }
            catch (Exception ex)
            {
                // Failures, including a non-success status, are only logged: no alert is shown,
                // and any rows already added stay on the page.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetAllQuestions() - /CareClientBehavioralWS/getCareClientBehavioralQuestion", "ClientBehavior - " + RequestForLog(requestString));
            }
            // Runs after both a completed load and a caught failure.
            overlay_loading.IsVisible = false;
        }

        /// <summary>
        /// Rebuilds the answers from the rows on screen, then posts them when online or stores them
        /// locally when not. Success shows a message and closes the page; an exception is logged
        /// and shown as a save error.
        /// </summary>
        async void Button_Save_Clicked(System.Object sender, System.EventArgs e)
        {
            overlay_loading.IsVisible = true;
            try
            {

                //**********To get ALL questions, answered or not********\\

                List<CareClientBehavioralQuestionList> questionList = new List<CareClientBehavioralQuestionList>();
                // This inner try swallows any cast or index error from an unexpected row layout,
                // so saving goes on with whatever rows were read before it.
                try
                {
                    // Starts at 1 to skip lbl_head; other children that are not StackLayout, such
                    // as the save button, fail the type check and are passed over.
                    for (int i = 1; i < stack_questions.Children.Count; i++)
                    {
                        CareClientBehavioralQuestionList careClientBehaviourQuestion = new CareClientBehavioralQuestionList();

                        // An exact type comparison, so a subclass of StackLayout would not count
                        // as a row.
                        if (stack_questions.Children[i].GetType().Equals(typeof(StackLayout)))
                        {
                            StackLayout stack_question = (StackLayout)stack_questions.Children[i];
                            // These positions match the order used when the rows are built: 0 is
                            // the label, 1 the button stack, 2 the notes frame.
                            Label lbl_question = (Label)stack_question.Children[0];
                            Editor editor_notes = (Editor)((Frame)stack_question.Children[2]).Content;
                            StackLayout stack_buttons = (StackLayout)stack_question.Children[1];
                            Button btn_yes = (Button)stack_buttons.Children[0];
                            Button btn_no = (Button)stack_buttons.Children[1];

                            //if Yes is clicked
                            if (btn_yes.BackgroundColor.Equals(Color.FromHex("#468705")))
                            {
                                careClientBehaviourQuestion.careClientBehavioralAnswer = "yes";
                                careClientBehaviourQuestion.careClientBehavioralQuestionId = btn_yes.StyleId;
                                careClientBehaviourQuestion.careClientBehavioralQuestion = lbl_question.Text;
                                // Notes that are empty or whitespace-only are sent as null.
                                if (!String.IsNullOrWhiteSpace(editor_notes.Text))
                                {
                                    careClientBehaviourQuestion.notes = editor_notes.Text;
                                }
                                else
                                {
                                    careClientBehaviourQuestion.notes = null;
                                }
                                questionList.Add(careClientBehaviourQuestion);
                            }
                            //if No is clicked
                            else if (btn_no.BackgroundColor.Equals(Color.OrangeRed))
                            {
                                // A No answer never carries notes, matching Button_No_Clicked,
                                // which clears the editor.
                                careClientBehaviourQuestion.careClientBehavioralAnswer = "no";
                                // Both buttons of a row carry the same question id in StyleId, so
                                // reading it from btn_no gives the same value.
                                careClientBehaviourQuestion.careClientBehavioralQuestionId = btn_no.StyleId;
                                careClientBehaviourQuestion.careClientBehavioralQuestion = lbl_question.Text;
                                careClientBehaviourQuestion.notes = null;
                                questionList.Add(careClientBehaviourQuestion);
                            }
                            //if neither yes no is clicked
                            else
                            {
                                // A question left unanswered is still sent, with an empty answer and
                                // no notes, so the list always holds one entry per question shown.
                                careClientBehaviourQuestion.careClientBehavioralAnswer = "";
                                careClientBehaviourQuestion.careClientBehavioralQuestionId = btn_yes.StyleId;
                                careClientBehaviourQuestion.careClientBehavioralQuestion = lbl_question.Text;
                                careClientBehaviourQuestion.notes = null;
                                questionList.Add(careClientBehaviourQuestion);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                //*************To get ALL questions, answered or not*************\\
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    //*************FOR ONLINE WEBSERVICE CONNECTION ONLY************\\
                    using (HttpClient client = new HttpClient())
                    {

                        // The response model type also serves as the request body, holding the
                        // token, the appointment, the client and caregiver ids, and the answer
                        // list.
                        JsonResponseClientBehavioralModel careClientBehaviorModel = new JsonResponseClientBehavioralModel();
                        careClientBehaviorModel.jwtToken = Settings.SessionId;
                        careClientBehaviorModel.appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                        // The client id is taken from the shift entry's uuid field.
                        careClientBehaviorModel.careClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid;
                        careClientBehaviorModel.caregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                        careClientBehaviorModel.careClientBehavioralQuestionList = questionList;

                        // The request is built from the typed model so the service gets every
                        // question, with unanswered ones sent with an empty answer.
                        string requestString = JsonConvert.SerializeObject(careClientBehaviorModel);
                        HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + "/CareClientBehavioralWS/addCareClientBehavioralQuestionAnswer", new StringContent(requestString, Encoding.UTF8, "application/json"));

                        // A non-success status throws here and ends in the outer catch, which
                        // shows the save error.
                        response.EnsureSuccessStatusCode();
                        string content = await response.Content.ReadAsStringAsync();
                        Json_GeneralResponse json_ClientBehaviorResponse = JsonConvert.DeserializeObject<Json_GeneralResponse>(content);
                        Segment_Analytics.Segment_Webservice("/CareClientBehavioralWS/addCareClientBehavioralQuestionAnswer", "", content, RequestForLog(requestString));
                        if (response.IsSuccessStatusCode)
                        {
                            // Only ResponseCode "102" counts as saved; any other code leaves the
                            // page open and shows no message.
                            if (json_ClientBehaviorResponse.ResponseCode.Equals("102"))
                            {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_clientBehavior_saveSuccess, AppResources.alert_ok);
                                await Navigation.PopAsync();
                            }
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_error, AppResources.alert_clientBehavior_saveError, AppResources.alert_ok);

                        }
                    }
                    //FOR ONLINE WEBSERVICE CONNECTION ONLY
                }
                else
                {
                    //*******FOR OFFLINE STORAGE ONLY******** \\
                    ClientBehaviorsTable clientBehaviorsTable = new ClientBehaviorsTable
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        CareClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                        CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                        BehaviorList = questionList
                    };
                    // The whole list, unanswered entries included, is written as one row for the
                    // appointment; success is reported as soon as this awaited call returns
                    // without throwing.
                    await dbOffline.AddBehaviorsYesNoTask(clientBehaviorsTable);
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_clientBehavior_saveSuccess, AppResources.alert_ok);
                    await Navigation.PopAsync();
                    //*******FOR OFFLINE STORAGE ONLY********
                }
            }
            catch (Exception ex)
            {
                // Unlike the load path, this log entry does not include the request.
                Segment_Analytics.Segment_Exception(ex.Message,ex.StackTrace, "Button_Save_Clicked() - /CareClientBehavioralWS/addCareClientBehavioralQuestionAnswer", "ClientBehavior");
                // Shown for any exception, whether it comes from the network, JSON handling, the
                // database or navigation.
                await DisplayAlert(AppResources.alert_error, AppResources.alert_clientBehavior_saveError, AppResources.alert_ok);
            }
            // Runs after both success and a caught failure, so the overlay is hidden again.
            overlay_loading.IsVisible = false;
        }

        /// <summary>
        /// Toggles No for one row. Tapping a selected No clears the answer; otherwise No is
        /// selected and Yes is reset. In both cases the notes frame is hidden and its text cleared,
        /// so choosing No discards notes typed under Yes.
        /// </summary>
        private void Button_No_Clicked(System.Object sender, System.EventArgs e)
        {
            Button btn_no = (Button)sender;
            StackLayout button_stack = (StackLayout)btn_no.Parent;
            // The button stack's parent is the row, and child 2 of the row is the notes frame.
            Frame frame_editor = (Frame)((StackLayout)button_stack.Parent).Children[2];
            Editor editor_notes = (Editor)frame_editor.Content;
            Button btn_yes = (Button)button_stack.Children[0];
            // ClassId holds the row's position as set when the rows were built, and it indexes
            // clo_list.
            int index = int.Parse(btn_no.ClassId);
            // An OrangeRed background is the selected-No state set by the builder and by this
            // handler.
            if (btn_no.BackgroundColor.Equals(Color.OrangeRed))
            {
                btn_no.BackgroundColor = Color.FromHex("#ffe7f4");
                btn_no.TextColor = Color.OrangeRed;
                clo_list[index].careClientBehavioralAnswer = "";
                frame_editor.IsVisible = false;
            }
            else
            {
                frame_editor.IsVisible = false;
                btn_no.BackgroundColor = Color.OrangeRed;
                btn_no.TextColor = Color.White;
                clo_list[index].careClientBehavioralAnswer = "no";
                btn_yes.BackgroundColor = Color.FromHex("#def7c5");
                btn_yes.TextColor = Color.FromHex("#468705");
            }
            editor_notes.Text = string.Empty;
        }

        /// <summary>
        /// Toggles Yes for one row. Selecting it shows the notes frame and resets No. Deselecting
        /// hides the frame but keeps its text, so selecting Yes again brings the same notes back.
        /// </summary>
        private void Button_Yes_Clicked(System.Object sender, System.EventArgs e)
        {
            Button btn_yes = (Button)sender;
            StackLayout button_stack = (StackLayout)btn_yes.Parent;
            Frame frame_editor = (Frame)((StackLayout)button_stack.Parent).Children[2];
            Button btn_no = (Button)button_stack.Children[1];
            int index = int.Parse(btn_yes.ClassId);
            // A #468705 background is the selected-Yes state, the same colour the save walk checks
            // for.
            if (btn_yes.BackgroundColor.Equals(Color.FromHex("#468705")))
            {
                btn_yes.BackgroundColor = Color.FromHex("#def7c5");
                btn_yes.TextColor = Color.FromHex("#468705");
                clo_list[index].careClientBehavioralAnswer = "";
                frame_editor.IsVisible = false;
            }
            else
            {
                btn_yes.BackgroundColor = Color.FromHex("#468705");
                btn_yes.TextColor = Color.White;
                clo_list[index].careClientBehavioralAnswer = "yes";
                btn_no.BackgroundColor = Color.FromHex("#ffe7f4");
                btn_no.TextColor = Color.OrangeRed;
                frame_editor.IsVisible = true;
            }
        }

        /// <summary>
        /// Reads a public instance property by name through reflection. If no such property exists,
        /// GetProperty returns null and the call throws a NullReferenceException, as it also does
        /// when src is null.
        /// </summary>
        public static object GetPropValue(object src, string propName)
        {
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }

        /// <summary>
        /// Returns a copy of a JSON request with jwtToken replaced by "***". For example,
        /// {"jwtToken":"abc","appointmentId":7} becomes {"jwtToken":"***","appointmentId":7}. Null
        /// or empty input is returned as it is.
        /// </summary>
        static string RequestForLog(string request)
        {
            if (string.IsNullOrEmpty(request))
                return request;
            try
            {
                JObject json = JObject.Parse(request);
                // A request with no jwtToken property is reserialized without changes.
                if (json["jwtToken"] != null)
                    json["jwtToken"] = "***";
                return JsonConvert.SerializeObject(json);
            }
            catch (JsonException)
            {
                // Input that is not a JSON object makes JObject.Parse throw a JsonException
                // subtype, and it is then logged as an empty string instead of in raw form.
                return string.Empty;
            }
        }
    }
}
