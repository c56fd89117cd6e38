/*
 * Shows a yes/no questionnaire of client observations for one shift and saves the answers, either
 * to a web service when online or to a local database when offline. The constructor starts
 * GetAllQuestions, which loads the questions for the shift at indexValue in
 * Shift_Summaries.shiftDetails_List. For each question it builds a block holding a label, a Yes/No
 * button row and a notes editor that starts hidden. The Yes and No handlers toggle the button
 * colours, the notes frame and the answer in clo_list. Button_Save_Clicked reads the answers back
 * from the built controls, using the button colours as the selection state, then posts or stores
 * them and leaves the page on success.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.Wellness
{
    public partial class Client_Observations : ContentPage
    {
        /// <summary>
        /// Position of the shift in Shift_Summaries.shiftDetails_List; the parameterless
        /// constructor leaves it at 0, so that page always works on the first shift.
        /// </summary>
        int indexValue = 0;
        /// <summary>
        /// Local store used to load and save the questions whenever the device has no internet
        /// access.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// Questions in display order; each Yes/No button's ClassId is an index into this list, so
        /// it must be replaced in step with the rebuilt controls.
        /// </summary>
        List<Json_CLO_QModel> clo_list = new List<Json_CLO_QModel>();
        /// <summary>
        /// Loading starts without being awaited, so the page appears at once and fills in when the
        /// questions arrive.
        /// </summary>
        public Client_Observations()
        {
            InitializeComponent();
            dbOffline = DBConnection.DefaultManager;
            Segment_Analytics.Segment_Screen("Client_Observations");
            GetAllQuestions();
        }
        /// <summary>
        /// Same as the parameterless constructor, except the shift is chosen by the given index
        /// into Shift_Summaries.shiftDetails_List.
        /// </summary>
        public Client_Observations(int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;
            dbOffline = DBConnection.DefaultManager;
            Segment_Analytics.Segment_Screen("Client_Observations");
            GetAllQuestions();
        }


        /// <summary>
        /// Builds the question UI from the server response, or from the first local record when
        /// offline. Any exception is only logged: no alert is shown and the page keeps whatever it
        /// held before.
        /// </summary>
        async Task GetAllQuestions()
        {
            // The overlay is cleared after the try/catch, so it is hidden again even when loading
            // fails.
            overlay_loading.IsVisible = true;
            try
            {
                // With no internet access, the offline branch below is taken instead of making a
                // request.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        var jsonRequest = new JObject();
                        jsonRequest.Add("jwtToken", Settings.SessionId);
                        // The shift fields are read by indexValue; an index outside the list
                        // throws, and the outer catch logs it.
                        jsonRequest.Add("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID);
                        jsonRequest.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        string jsonBody = JsonConvert.SerializeObject(jsonRequest);
                        // The body is built from the JObject itself; jsonBody is used only for the
                        // redacted log entry.
                        var content = new StringContent(jsonRequest.ToString(), Encoding.UTF8, "application/json");
                        var uri = Constants.baseUrl + Constants.getAllCLO_Questions;
                        var response = await httpClient.PostAsync(uri, content);
                        // A non-success HTTP status throws here and skips all the response-code
                        // handling below.
                        response.EnsureSuccessStatusCode();
                        var json = await response.Content.ReadAsStringAsync();
                        var jsonResponse = JsonConvert.DeserializeObject<JsonResponse_GetCLOQuestions>(json);
                        // The token is masked with "***" by RedactToken before the request body is
                        // logged.
                        Segment_Analytics.Segment_Webservice(Constants.getAllCLO_Questions, "", json, RedactToken(jsonBody));
                        // Only "102" renders questions; "104" and every other code show an alert
                        // and close the page, differing only in the alert title.
                        if (jsonResponse.responseCode.Equals("102"))
                        {
                            // The container is reset to just the header label, so the header stays
                            // at child 0; Button_Save_Clicked depends on this and starts reading
                            // at 1.
                            stack_questions.Children.Clear();
                            stack_questions.Children.Add(lbl_head);
                            // Copied before the loop so that the counter i below matches the
                            // indexes in this list.
                            clo_list = jsonResponse.dataList.ToList();
                            int i = 0;
                            foreach (var q in jsonResponse.dataList)
                            {
                                var sInfo = new StackLayout();
                                var lbl = new Label
                                {
                                    Text = q.careClientObservationQuestion,
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = 16
                                };
                                var reasonStack = new StackLayout { Margin = new Thickness(20, 0, 20, 0), Orientation = StackOrientation.Horizontal };
                                // ClassId holds the question's position in clo_list and StyleId
                                // its question id. Both handlers and Save read these values back,
                                // so neither may be reused for anything else.
                                var buttonYes = new Button { Text = AppResources.btn_Yes, WidthRequest = 80, BackgroundColor = Color.FromHex("#def7c5"), TextColor = Color.FromHex("#468705"), ClassId = i.ToString(), StyleId = q.careClientObservationQuestionId };
                                buttonYes.Clicked += Button_Yes_Clicked;
                                var buttonNo = new Button { Text = AppResources.btn_No, WidthRequest = 80, Margin = new Thickness(10, 0, 0, 0), BackgroundColor = Color.FromHex("#ffe7f4"), TextColor = Color.OrangeRed, ClassId = i.ToString(), StyleId = q.careClientObservationQuestionId };
                                buttonNo.Clicked += Button_No_Clicked;
                                // A stored answer of exactly "yes" highlights Yes; any other
                                // non-blank value highlights No, and a blank value leaves both
                                // buttons unselected.
                                if (!String.IsNullOrWhiteSpace(q.careClientObservationAnswer))
                                {
                                    if (q.careClientObservationAnswer.Equals("yes"))
                                    {
                                        buttonYes.BackgroundColor = Color.FromHex("#468705");
                                        buttonYes.TextColor = Color.White;
                                    }
                                    else
                                    {
                                        buttonNo.BackgroundColor = Color.OrangeRed;
                                        buttonNo.TextColor = Color.White;
                                    }
                                }

                                stack_questions.Children.Add(sInfo);
                                sInfo.Children.Add(lbl);

                                // The notes frame starts hidden and is shown only when notes
                                // already exist or an answer is picked.
                                var stackNotes = new Frame { HasShadow = false, Padding = 0, BorderColor = Color.LightGray, BackgroundColor = Color.White, IsVisible = false, Margin = new Thickness(0, 5, 0, 0) };
                                var editorNotes = new Editor { BackgroundColor = Color.Transparent, TextColor = Color.Black, AutoSize = EditorAutoSizeOption.TextChanges, Placeholder = "Notes" };
                                if (!String.IsNullOrWhiteSpace(q.notes))
                                {
                                    stackNotes.IsVisible = true;
                                    editorNotes.Text = q.notes;
                                }

                                stackNotes.Content = editorNotes;

                                // Child order inside each block must stay label, button row, notes
                                // frame, because Save and both click handlers fetch them by index
                                // 0, 1 and 2.
                                sInfo.Children.Add(reasonStack);
                                sInfo.Children.Add(stackNotes);


                                reasonStack.Children.Add(buttonYes);
                                reasonStack.Children.Add(buttonNo);


                                i++;
                            }
                            // The Save button is added after every question block; Save skips it
                            // because it is not a StackLayout.
                            var button = new Button
                            {
                                Text = AppResources.btn_Save,
                                BackgroundColor = Color.FromHex("#393f4d"),
                                TextColor = Color.White,
                                FontAttributes = FontAttributes.Bold,
                                BorderColor = Color.FromHex("#393f4d"),
                                BorderWidth = 1,
                                HeightRequest = 40,
                            };
                            button.Clicked += Button_Save_Clicked;
                            stack_questions.Children.Add(button);
                        }
                        else if (jsonResponse.responseCode.Equals("104"))
                        {
                            // After "104" the user sees a message alert and the page is closed
                            // with no questions.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_clientobservation_notFound, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            // Any other response code gets an error-titled alert, and the page
                            // closes.
                            await DisplayAlert(AppResources.alert_error, AppResources.alert_clientobservation_notFound, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                    }
                }
                else
                {
                    // Offline, the saved observation records for this appointment are read from
                    // the local database.
                    var conditionList = await dbOffline.GetObservationsYesNoTasks(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    // With no local record the container is left untouched, no alert is shown, and
                    // no Save button is added.
                    if (conditionList.ToList().Count > 0)
                    {
                        stack_questions.Children.Clear();
                        stack_questions.Children.Add(lbl_head);
                        // Only the first stored record is used, both for clo_list and for the
                        // controls built below.
                        clo_list = conditionList.ToList()[0].ListTaskYesNo.ToList();
                        int i = 0;
                        foreach (var q in conditionList.ToList()[0].ListTaskYesNo)
                        {
                            var sInfo = new StackLayout();
                            var lbl = new Label
                            {
                                Text = q.careClientObservationQuestion,
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 16
                            };
                            var reasonStack = new StackLayout { Margin = new Thickness(20, 0, 20, 0), Orientation = StackOrientation.Horizontal };
                            var buttonYes = new Button { Text = AppResources.btn_Yes, WidthRequest = 80, BackgroundColor = Color.FromHex("#def7c5"), TextColor = Color.FromHex("#468705"), ClassId = i.ToString(), StyleId = q.careClientObservationQuestionId };
                            buttonYes.Clicked += Button_Yes_Clicked;
                            var buttonNo = new Button { Text = AppResources.btn_No, WidthRequest = 80, Margin = new Thickness(10, 0, 0, 0), BackgroundColor = Color.FromHex("#ffe7f4"), TextColor = Color.OrangeRed, ClassId = i.ToString(), StyleId = q.careClientObservationQuestionId };
                            buttonNo.Clicked += Button_No_Clicked;
                            // The offline colour rules match the online branch, so a stored "yes"
                            // highlights Yes and anything else non-blank highlights No.
                            if (!String.IsNullOrWhiteSpace(q.careClientObservationAnswer))
                            {
                                if (q.careClientObservationAnswer.Equals("yes"))
                                {
                                    buttonYes.BackgroundColor = Color.FromHex("#468705");
                                    buttonYes.TextColor = Color.White;
                                }
                                else
                                {
                                    buttonNo.BackgroundColor = Color.OrangeRed;
                                    buttonNo.TextColor = Color.White;
                                }
                            }

                            var stackNotes = new Frame { HasShadow = false, Padding = 0, BorderColor = Color.LightGray, BackgroundColor = Color.White, IsVisible = false, Margin = new Thickness(0, 5, 0, 0)  };
                            var editorNotes = new Editor { BackgroundColor = Color.Transparent, TextColor = Color.Black, AutoSize = EditorAutoSizeOption.TextChanges, Placeholder = "Notes" };
                            if (!String.IsNullOrWhiteSpace(q.notes))
                            {
                                stackNotes.IsVisible = true;
                                editorNotes.Text = q.notes;
                            }

                            stackNotes.Content = editorNotes;

                            // The block is added to the page before its children, but the child
                            // order is still label, buttons, notes frame, as Save expects.
                            stack_questions.Children.Add(sInfo);
                            sInfo.Children.Add(lbl);
                            sInfo.Children.Add(reasonStack);
                            sInfo.Children.Add(stackNotes);
                            reasonStack.Children.Add(buttonYes);
                            reasonStack.Children.Add(buttonNo);


                            i++;
                        }
                        var button = new Button
                        {
                            Text = AppResources.btn_Save,
                            BackgroundColor = Color.FromHex("#393f4d"),
                            TextColor = Color.White,
                            FontAttributes = FontAttributes.Bold,
                            BorderColor = Color.FromHex("#393f4d"),
                            BorderWidth = 1,
                            HeightRequest = 40,
                        };
                        button.Clicked += Button_Save_Clicked;
                        stack_questions.Children.Add(button);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with this method's name and endpoint; the user sees only the
                // loading overlay disappear.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetAllQuestions() - " + Constants.getAllCLO_Questions, "Client_Observations");
            }
            // Runs whether loading succeeded, returned early through an alert or threw.
            overlay_loading.IsVisible = false;
        }

        /// <summary>
        /// Gathers one answer per question from the controls rather than from clo_list, then sends
        /// them to the server when online or stores them locally when offline. On success the page
        /// is closed.
        /// </summary>
        async private void Button_Save_Clicked(object sender, EventArgs e)
        {
            overlay_loading.IsVisible = true;
            try
            {
                // Any failure while reading the controls is logged by the inner catch, and the
                // entries gathered up to that point are still saved.
                var jsonCLOList_Updated = new List<Json_CLO_QModel>();
                try
                {
                    // Starts at 1 to skip the header label at child 0.
                    for (int i = 1; i < stack_questions.Children.Count; i++)
                    {
                        var u = new Json_CLO_QModel();
                        // An exact type match picks out question blocks, which skips the trailing
                        // Save button.
                        if (stack_questions.Children[i].GetType().Equals(typeof(StackLayout)))
                        {
                            var inside = (StackLayout)stack_questions.Children[i];
                            var lbl = (Label)inside.Children[0];
                            // The casts assume each block holds a label, button row and notes
                            // frame at children 0, 1 and 2; a different order throws into the
                            // inner catch.
                            var editor = (Editor)((Frame)inside.Children[2]).Content;
                            var reasonStack = (StackLayout)inside.Children[1];
                            var btnYes = (Button)reasonStack.Children[0];
                            var btnNo = (Button)reasonStack.Children[1];
                            var color = btnYes.BackgroundColor;
                            // The selection is read from colours: Yes counts as selected only with
                            // the exact highlight colour that the load and Yes handler set.
                            if (color.Equals(Color.FromHex("#468705")))
                            {
                                u.careClientObservationAnswer = "yes";
                                u.careClientObservationQuestionId = btnYes.StyleId;
                                u.careClientObservationQuestion = lbl.Text;
                                if (!String.IsNullOrWhiteSpace(editor.Text))
                                {
                                    u.notes = editor.Text;
                                }
                                else
                                {
                                    u.notes = null;
                                }
                                jsonCLOList_Updated.Add(u);
                            }
                            else
                            {
                                // No is checked only when Yes is not highlighted. The handlers
                                // never leave both highlighted, so at most one answer is recorded
                                // per question.
                                color = btnNo.BackgroundColor;
                                if (color.Equals(Color.OrangeRed))
                                {
                                    u.careClientObservationAnswer = "no";
                                    u.careClientObservationQuestionId = btnNo.StyleId;
                                    u.careClientObservationQuestion = lbl.Text;
                                    if (!String.IsNullOrWhiteSpace(editor.Text))
                                    {
                                        u.notes = editor.Text;
                                    }
                                    else
                                    {
                                        u.notes = null;
                                    }
                                    jsonCLOList_Updated.Add(u);
                                }
                                else
                                {
                                    // An unanswered question is still sent with an empty answer,
                                    // and its notes are dropped even if the editor has text.
                                    u.careClientObservationAnswer = "";
                                    u.careClientObservationQuestionId = btnNo.StyleId;
                                    u.careClientObservationQuestion = lbl.Text;
                                    u.notes = null;
                                    jsonCLOList_Updated.Add(u);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logged under the same tag as the outer catch, so a failure here looks the
                    // same in the log.
                    Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Button_Save_Clicked() - " + Constants.addCLO_Questions, "Client_Observations");
                }

                // Network access is checked again at save time, so answers loaded online can still
                // be saved offline.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        // The shift's uuid is sent as the client UUID, along with the caregiver
                        // and appointment taken from the same shift entry.
                        var jsonRequest = new JsonAdd_CLO_QAnswers
                        {
                            jwtToken = Settings.SessionId,
                            appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                            careClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                            caregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                            careClientObservationQuestionList = jsonCLOList_Updated.ToArray()
                        };
                        // This serialised text is both the request body and the source for the
                        // redacted log entry.
                        string jsonBody = JsonConvert.SerializeObject(jsonRequest);
                        var content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
                        var uri = Constants.baseUrl + Constants.addCLO_Questions;
                        var response = await httpClient.PostAsync(uri, content);
                        // A non-success status throws to the outer catch, which only logs it; the
                        // page stays open so the user can try again.
                        response.EnsureSuccessStatusCode();
                        var json = await response.Content.ReadAsStringAsync();
                        var jsonResponse = JsonConvert.DeserializeObject<Json_GeneralResponse>(json);
                        Segment_Analytics.Segment_Webservice(Constants.addCLO_Questions, "", json, RedactToken(jsonBody));
                        // Only "102" confirms the save and closes the page; any other code shows
                        // an alert and the page stays open.
                        if (jsonResponse.ResponseCode.Equals("102"))
                        {

                            await DisplayAlert(AppResources.alert_message, AppResources.alert_clientobservation_saveSuccess, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                        else if (jsonResponse.ResponseCode.Equals("104"))
                        {
                            // "104" uses the message title and every other code the error title;
                            // the text is the same save-error message.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_clientobservation_saveError, AppResources.alert_ok);
                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_error, AppResources.alert_clientobservation_saveError, AppResources.alert_ok);
                        }
                    }
                }
                else
                {
                    // The offline record holds the same shift identifiers and answer list that the
                    // online request would send.
                    var listObservationsTasksList = new ClientObservationsTable
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                        CareClientUUID = Shift_Summaries.shiftDetails_List[indexValue].uuid,
                        CaregiverUUID = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID,
                        ListTaskYesNo = jsonCLOList_Updated
                    };
                    // The page closes after any local write that does not throw, without checking
                    // a result.
                    await dbOffline.AddObservationsYesNoTask(listObservationsTasksList);
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_clientobservation_saveSuccess, AppResources.alert_ok);
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // Logs failures from the request, the local write or the alerts; the overlay is
                // still cleared afterwards.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Button_Save_Clicked() - " + Constants.addCLO_Questions, "Client_Observations");
            }
            overlay_loading.IsVisible = false;
        }

        /// <summary>
        /// Returns the JSON compacted to one line, with a top-level "jwtToken" value replaced by
        /// "***" so the session token stays out of analytics logs. Input that is not a JSON object
        /// makes JObject.Parse throw.
        /// </summary>
        static string RedactToken(string json)
        {
            var logged = JObject.Parse(json);
            // Requests without a token property are returned unchanged, apart from being
            // compacted.
            if (logged["jwtToken"] != null)
            {
                logged["jwtToken"] = "***";
            }
            return logged.ToString(Formatting.None);
        }


        /// <summary>
        /// Toggles No for one question. The button's parent is the button row, and the row's parent
        /// is the question block, whose child 2 is the notes frame.
        /// </summary>
        void Button_No_Clicked(object sender, EventArgs e)
        {
            var button = (Button)sender;
            // These casts depend on the layout built in GetAllQuestions; moving the buttons
            // elsewhere breaks both handlers.
            var parent = (StackLayout)button.Parent;
            var parents = (StackLayout)parent.Parent;
            var frame = (Frame)parents.Children[2];
            var buttonYes = (Button)parent.Children[0];
            var indExrTasks = Int32.Parse(button.ClassId);
            var color = button.BackgroundColor;
            // Pressing a selected No clears the answer and hides the notes. The editor text is
            // kept, but Save drops it for an unanswered question.
            if (color.Equals(Color.OrangeRed))
            {
                button.BackgroundColor = Color.FromHex("#ffe7f4");
                button.TextColor = Color.OrangeRed;
                // ClassId is parsed back into the index into clo_list that was set when the button
                // was built.
                clo_list[indExrTasks].careClientObservationAnswer = "";
                frame.IsVisible = false;
            }
            else
            {
                // Choosing No shows the notes, records "no" and resets Yes to its unselected
                // colours, so at most one of the pair is highlighted.
                frame.IsVisible = true;
                button.BackgroundColor = Color.OrangeRed;
                button.TextColor = Color.White;
                clo_list[indExrTasks].careClientObservationAnswer = "no";
                buttonYes.BackgroundColor = Color.FromHex("#def7c5");
                buttonYes.TextColor = Color.FromHex("#468705");
            }
        }
        /// <summary>
        /// Mirror of Button_No_Clicked for Yes: it finds the row, block and notes frame the same
        /// way, and the No button sits at row child 1.
        /// </summary>
        void Button_Yes_Clicked(object sender, EventArgs e)
        {
            var button = (Button)sender;
            var parent = (StackLayout)button.Parent;
            var parents = (StackLayout)parent.Parent;
            var frame = (Frame)parents.Children[2];
            var buttonNo = (Button)parent.Children[1];
            var indExrTasks = Int32.Parse(button.ClassId);
            var color = button.BackgroundColor;
            // Pressing a selected Yes, detected by its highlight colour, clears the answer and
            // hides the notes.
            if (color.Equals(Color.FromHex("#468705")))
            {
                button.BackgroundColor = Color.FromHex("#def7c5");
                button.TextColor = Color.FromHex("#468705");
                clo_list[indExrTasks].careClientObservationAnswer = "";
                frame.IsVisible = false;
            }
            else
            {
                button.BackgroundColor = Color.FromHex("#468705");
                button.TextColor = Color.White;
                // Records "yes" in clo_list and puts No back to its unselected colours; Save reads
                // these colours, not clo_list.
                clo_list[indExrTasks].careClientObservationAnswer = "yes";
                buttonNo.BackgroundColor = Color.FromHex("#ffe7f4");
                buttonNo.TextColor = Color.OrangeRed;
                frame.IsVisible = true;
            }
        }

        /// <summary>
        /// Returns a public instance property's value by name through reflection. An unknown name
        /// makes GetProperty return null, so the GetValue call throws NullReferenceException, as it
        /// also does for a null src.
        /// </summary>
        public static object GetPropValue(object src, string propName)
        {
            return src.GetType().GetProperty(propName).GetValue(src, null);
        }


    }
}
