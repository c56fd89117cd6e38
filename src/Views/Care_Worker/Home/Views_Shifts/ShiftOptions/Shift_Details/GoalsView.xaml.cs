/*
 * Shows a shift's care goals as collapsible sections, one per goal, each listing its objectives
 * with an outcome radio group, eight intervention checkboxes and a prompt-count radio group, and
 * saves what the care worker enters. When the page is built it loads goals from the web service if
 * the device has internet, or from the local database otherwise, and prefills controls from each
 * objective's first stored mapping. Saving walks the built control tree by fixed child positions.
 * Online it collects objectives into RequestObjectivesList and posts them; offline it rebuilds
 * WellnessGoalsTable rows and writes them through dbOffline. Loading and saving both find the
 * shift through indexValue into Shift_Summaries.shiftDetails_List, and the online and offline
 * builders must produce the same tree layout for the save code's casts to work.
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
using Plugin.InputKit.Shared.Controls;
using Syncfusion.XForms.ComboBox;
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
using CheckBox = Xamarin.Forms.CheckBox;
using RadioButton = Plugin.InputKit.Shared.Controls.RadioButton;
using SelectionChangedEventArgs = Syncfusion.XForms.ComboBox.SelectionChangedEventArgs;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoalsView : ContentPage
    {
        /// <summary>
        /// Local database handle, taken from DBConnection.DefaultManager in the constructor; read
        /// when offline to load stored goals and written when saving offline.
        /// </summary>
        private DBConnection dbOffline;
        /// <summary>
        /// Position of the current shift in Shift_Summaries.shiftDetails_List. Every request and
        /// stored row takes its appointmentId and loginUUID from that entry, so it must stay a
        /// valid index while the page is open.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Receives each goal object parsed from the web service as its section is built; the
        /// offline load does not add to it.
        /// </summary>
        private ObservableCollection<GoalDataList> GoalsList;
        public object Selectedval { get; set; } = new object();
        /// <summary>
        /// Outcome text last picked in a Picker, recorded by Picker_SelectedIndexChanged and copied
        /// into the entries SfComboBox_SelectionChanged builds; starts as an empty string.
        /// </summary>
        private string SelectedGoalMet { get; set; }
        /// <summary>
        /// The initializer belongs only to comboList, so GoalPickerValues stays null until the
        /// constructor assigns it. comboList holds the eight intervention texts in the same order
        /// as each objective's checkbox grid, and SfComboBox_SelectionChanged indexes it by the
        /// combo box's SelectedIndex.
        /// </summary>
        private List<string> GoalPickerValues, comboList = new List<string>();
        /// <summary>
        /// One shared list that SfComboBox_SelectionChanged keeps appending to and hands to every
        /// entry it creates, so all those entries point at the same growing list.
        /// </summary>
        private List<string> SelectedAttributes = new List<string>();
        /// <summary>
        /// Entries for the online save request: SaveGoalsData clears and refills it, AddDataRequest
        /// sends it, and SfComboBox_SelectionChanged also appends to it.
        /// </summary>
        List<ReqGoalList> RequestObjectivesList = new List<ReqGoalList>();

        /// <summary>
        /// Sets up the page for the shift at indexValue: the index is stored, the XAML is loaded,
        /// the fixed option lists are filled, the database handle is taken, and loading starts
        /// last.
        /// </summary>
        public GoalsView(int indexValue)
        {
            // Must be set before getGoalsAttributes runs, since the load reads
            // Shift_Summaries.shiftDetails_List at this index.
            this.indexValue = indexValue;
            // Creates the XAML-declared elements such as indicatorLayout and stackGoalsList, which
            // the load writes into, so this has to come before getGoalsAttributes.
            InitializeComponent();
            SelectedGoalMet = "";
            // Same texts, in the same order, as the checkbox labels built for each objective, so a
            // combo box index maps straight onto this list.
            comboList.Add("Physical Prompts/Hand-over-hand");
            comboList.Add("Gestural Prompts");
            comboList.Add("Vocal Cues");
            comboList.Add("Independent");
            comboList.Add("Visual Prompt");
            comboList.Add("Physical Assistant");
            comboList.Add("Signed prompts");
            comboList.Add("Non-Compliance");
            // Starts empty; only the online load adds goals to it.
            GoalsList = new ObservableCollection<GoalDataList>();
            GoalPickerValues = new List<string>();
            // Outcome texts in the order of the radio buttons in each objective's outcome group,
            // which is also the order the save code uses when turning SelectedIndex 0 to 3 back
            // into text.
            GoalPickerValues.Add("Objective met");
            GoalPickerValues.Add("Objective not met");
            GoalPickerValues.Add("Absent");
            GoalPickerValues.Add("Refused");
            // Taken before loading starts, because the offline branch of getGoalsAttributes reads
            // from it.
            dbOffline = DBConnection.DefaultManager;
            // The returned task is not awaited, so the constructor returns while goals are still
            // loading; the method catches its own exceptions and hides the busy indicator on
            // failure.
            getGoalsAttributes();
        }

        /// <summary>
        /// Fills stackGoalsList with one section per goal. Online it posts the shift's appointment,
        /// login and client ids and builds from the parsed response; offline it reads the goals
        /// stored for the appointment. Each section is a StackLayout whose child 0 is the heading
        /// Frame bound to the goal and whose child 1 is a hidden stack of objective blocks. Later
        /// code finds controls by these positions, so any new element must be placed so that they
        /// stay the same.
        /// </summary>
        async Task getGoalsAttributes()
        {
            try
            {
                // Request body text, kept so both logging calls can record what was sent.
                string jsonValue = "";
                // Only full internet access counts as online; any other NetworkAccess value, such
                // as constrained or local-only, takes the local database path.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // A new HttpClient is made for this one request and disposed when the block
                    // ends.
                    using (HttpClient cl = new HttpClient())
                    {
                        // Shown only on the online path; each exit from this branch hides it
                        // again.
                        indicatorLayout.IsVisible = true;
                        // The body carries an empty jwtToken plus three ids read from the selected
                        // shift entry.
                        JObject tokenObj = new JObject();
                        tokenObj.Add("jwtToken", "");
                        tokenObj.Add("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                        tokenObj.Add("loginUUID", Shift_Summaries.shiftDetails_List[indexValue].loginUUID);
                        tokenObj.Add("careClientUUID", Shift_Summaries.shiftDetails_List[indexValue].uuid);
                        jsonValue = JsonConvert.SerializeObject(tokenObj);

                        // Posted as UTF-8 JSON to the fetch endpoint under Constants.baseUrl.
                        HttpResponseMessage resp = await cl.PostAsync(Constants.baseUrl + "/CareClientNowCompObjectiveWS/getCareClientNowCompGoalObjectiveForApp", new StringContent(jsonValue, Encoding.UTF8, "application/json"));

                        // Logged right after the response arrives and before the status is
                        // checked, so failed calls are recorded too; the second call after parsing
                        // logs the response body.
                        Segment_Analytics.Segment_Webservice("/CareClientNowCompObjectiveWS/getCareClientNowCompGoalObjectiveForApp", string.Empty, resp.StatusCode.ToString() ?? "", jsonValue);
                        if (resp.IsSuccessStatusCode)
                        {
                            // Cannot throw here, because IsSuccessStatusCode was already true.
                            resp.EnsureSuccessStatusCode();

                            string jsonResponse = await resp.Content.ReadAsStringAsync();

                            // Only the parsed list of goals, each with its objectiveList and
                            // stored mappings, is used to build the page.
                            var requestResp = JsonConvert.DeserializeObject<ResGoalsObjectives>(jsonResponse);
                            Segment_Analytics.Segment_Webservice("/CareClientNowCompObjectiveWS/getCareClientNowCompGoalObjectiveForApp", resp.StatusCode.ToString() ?? "", jsonResponse, jsonValue);
                            // A response with no list builds nothing and just hides the indicator,
                            // leaving the page empty without an alert.
                            if (requestResp.list != null)
                            {
                                // Running number for the goal headings: with two goals they read
                                // '1. ' and '2. ' followed by each goal's text.
                                var count = 0;
                                foreach (var question in requestResp.list)
                                {
                                    count = count + 1;
                                    // The numbered text is stored on the goal itself, so it
                                    // travels with the BindingContext into the save code.
                                    question.GoalHeadingCount = count + ". " + question.goals;
                                    // The heading Frame carries the goal as its BindingContext;
                                    // SaveGoalsData reads goalId back from it, and the tap handler
                                    // receives the Frame as its sender.
                                    Frame frameHeading = new Frame
                                    {
                                        HasShadow = false,
                                        Padding = 10,
                                        BackgroundColor = Color.White,
                                        BorderColor = Color.FromHex("#393f4d"),
                                        BindingContext = question,
                                    };
                                    // Section container: child 0 is the heading Frame and child 1
                                    // the objectives stack, positions that the tap handler and
                                    // both save paths read back.
                                    var stackView = new StackLayout { Margin = 5 };
                                    var stackHeading = new StackLayout { Orientation = StackOrientation.Horizontal };
                                    stackHeading.VerticalOptions = LayoutOptions.Center;
                                    frameHeading.Content = stackHeading;
                                    // Bold numbered goal text, the first child of the heading
                                    // stack.
                                    var labelHeading = new Label { Text = question.GoalHeadingCount, FontAttributes = FontAttributes.Bold };
                                    labelHeading.TextColor = Color.Black;
                                    labelHeading.FontSize = 16;
                                    labelHeading.VerticalOptions = LayoutOptions.Center;

                                    // The arrow file name doubles as the open or closed state:
                                    // TapGestureHeadingExpand_Tapped treats ic_arrowup.png as
                                    // collapsed.
                                    var headingImage = new Image { Source = "ic_arrowup.png" };
                                    headingImage.HeightRequest = 30;
                                    headingImage.WidthRequest = 30;
                                    headingImage.VerticalOptions = LayoutOptions.Center;
                                    headingImage.HorizontalOptions = LayoutOptions.EndAndExpand;

                                    // Label first, image second: the tap handler fetches the image
                                    // as child 1 of this stack.
                                    stackHeading.Children.Add(labelHeading);
                                    stackHeading.Children.Add(headingImage);

                                    stackView.Children.Add(frameHeading);

                                    var tapGestureHeading = new TapGestureRecognizer();
                                    // Every heading shares one handler, which finds its own
                                    // section from the sender.
                                    tapGestureHeading.Tapped += TapGestureHeadingExpand_Tapped;
                                    frameHeading.GestureRecognizers.Add(tapGestureHeading);

                                    // Holds every objective block for this goal and starts hidden;
                                    // tapping the heading shows it.
                                    var stackObjective = new StackLayout();
                                    stackObjective.IsVisible = false;
                                    stackView.Children.Add(stackObjective);
                                    // A goal with a null objectiveList still gets a heading, but
                                    // its objectives stack stays empty and saving skips it.
                                    if (question.objectiveList != null)
                                    {
                                        // Objective numbering restarts at 1 for each goal, giving
                                        // 'Objective 1', 'Objective 2' and so on.
                                        int ObjCount = 0;
                                        foreach (var obj in question.objectiveList)
                                        {
                                            ObjCount = ObjCount + 1;
                                            obj.ObjectiveHeadingCount = "Objective " + ObjCount;

                                            // One objective block. Its children, in order, are: 0
                                            // heading label, 1 objective text, 2 'Goal Met' label,
                                            // 3 stack holding the outcome group, 4 'Interventions'
                                            // label, 5 checkbox grid, 6 prompt-count stack.
                                            // SaveGoalsData and AddDataRequest cast by these
                                            // indices, so the order must not change.
                                            var stackSubQuestion = new StackLayout { Margin = 10 };

                                            var objectiveLabel = new Label { Text = obj.ObjectiveHeadingCount, FontAttributes = FontAttributes.Bold };
                                            objectiveLabel.TextColor = Color.Black;
                                            objectiveLabel.FontSize = 16;
                                            stackSubQuestion.Children.Add(objectiveLabel);

                                            // Child 1 of the block; the offline save stores this
                                            // label's Text as the objective text.
                                            var subQuestionLabel = new Label { Text = obj.objective };
                                            subQuestionLabel.TextColor = Color.Black;
                                            subQuestionLabel.FontSize = 14;
                                            subQuestionLabel.Margin = new Thickness(5, 0, 0, 0);
                                            stackSubQuestion.Children.Add(subQuestionLabel);

                                            var lblGoalMet = new Label { Text = "Goal Met", FontAttributes = FontAttributes.Bold };
                                            lblGoalMet.TextColor = Color.Black;
                                            lblGoalMet.FontSize = 16;
                                            stackSubQuestion.Children.Add(lblGoalMet);

                                            // Wrapper stack at child 3 of the block; the outcome
                                            // group must stay its child 0.
                                            var horizontalGoals = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
                                            horizontalGoals.Margin = new Thickness(5, 0, 0, 0);


                                            // ClassId carries the objective id; both save paths
                                            // read it from this group as the entry id, so it must
                                            // be set here.
                                            var rbttnGrpGoalMet = new Plugin.InputKit.Shared.Controls.RadioButtonGroupView { BackgroundColor = Color.White, ClassId = obj.id };

                                            // Button order fixes SelectedIndex: 0 met, 1 not met,
                                            // 2 absent, 3 refused, which is how the save code
                                            // turns the index back into text.
                                            var radioBtnGoalMet = new RadioButton { Text = "Objective met", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black, HeightRequest = 25, WidthRequest = 25 };
                                            rbttnGrpGoalMet.Children.Add(radioBtnGoalMet);
                                            var radioBtnGoalNotMet = new RadioButton { Text = "Objective not met", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black, HeightRequest = 25, WidthRequest = 25 };
                                            rbttnGrpGoalMet.Children.Add(radioBtnGoalNotMet);
                                            var radioBtnGoalAbsent = new RadioButton { Text = "Absent", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black, HeightRequest = 25, WidthRequest = 25 };
                                            rbttnGrpGoalMet.Children.Add(radioBtnGoalAbsent);
                                            var radioBtnGoalRefused = new RadioButton { Text = "Refused", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black, HeightRequest = 25, WidthRequest = 25 };
                                            rbttnGrpGoalMet.Children.Add(radioBtnGoalRefused);

                                            horizontalGoals.Children.Add(rbttnGrpGoalMet);

                                            stackSubQuestion.Children.Add(horizontalGoals);


                                            // Child 4 of the block, a plain heading that the save
                                            // code steps over.
                                            var lblIntervention = new Label { Text = "Interventions", FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                            lblIntervention.TextColor = Color.Black;
                                            lblIntervention.FontSize = 16;
                                            stackSubQuestion.Children.Add(lblIntervention);


                                            // Two-column grid filled row by row. Children are
                                            // added in the order Physical, Gestural, Vocal,
                                            // Independent, Visual, Assistant, Signed,
                                            // Non-Compliance, and the save code reads Children[0]
                                            // to [7] in that order.
                                            var gridScrollViewIntervention = new Grid { RowSpacing = 0, ColumnSpacing = 0, Margin = new Thickness(5, 0, 0, 0) };
                                            // Each option is a horizontal stack with the CheckBox
                                            // at child 0 and its Label at child 1. The saved
                                            // intervention text is the label's Text, so it must
                                            // match the strings the prefill below compares
                                            // against.
                                            StackLayout chkPhysical = new StackLayout { Orientation = StackOrientation.Horizontal };
                                            CheckBox cbPhysical = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, Color = Color.Black, HeightRequest = 30, HorizontalOptions = LayoutOptions.Start };
                                            chkPhysical.Children.Add(cbPhysical);
                                            Label lblPhysical = new Label { Text = "Physical Prompts/Hand-over-hand", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                            chkPhysical.Children.Add(lblPhysical);
                                            // Column 0, row 0; the eight options fill four rows of
                                            // two.
                                            gridScrollViewIntervention.Children.Add(chkPhysical, 0, 0);

                                            StackLayout chkGestural = new StackLayout { Orientation = StackOrientation.Horizontal };
                                            CheckBox cbGestural = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                            chkGestural.Children.Add(cbGestural);
                                            Label lblGestural = new Label { Text = "Gestural Prompts", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                            chkGestural.Children.Add(lblGestural);
                                            // Column 1, row 0, the right-hand partner of the first
                                            // option.
                                            gridScrollViewIntervention.Children.Add(chkGestural, 1, 0);

                                            StackLayout chkVocal = new StackLayout { Orientation = StackOrientation.Horizontal };
                                            CheckBox cbVocal = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                            chkVocal.Children.Add(cbVocal);
                                            Label lblVocal = new Label { Text = "Vocal Cues", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                            chkVocal.Children.Add(lblVocal);
                                            gridScrollViewIntervention.Children.Add(chkVocal, 0, 1);

                                            StackLayout chkIndependent = new StackLayout { Orientation = StackOrientation.Horizontal };
                                            CheckBox cbIndependent = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                            chkIndependent.Children.Add(cbIndependent);
                                            Label lblIndependent = new Label { Text = "Independent", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                            chkIndependent.Children.Add(lblIndependent);
                                            gridScrollViewIntervention.Children.Add(chkIndependent, 1, 1);

                                            StackLayout chkVisual = new StackLayout { Orientation = StackOrientation.Horizontal };
                                            CheckBox cbVisual = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                            chkVisual.Children.Add(cbVisual);
                                            Label lblVisual = new Label { Text = "Visual Prompt", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                            chkVisual.Children.Add(lblVisual);
                                            gridScrollViewIntervention.Children.Add(chkVisual, 0, 2);

                                            StackLayout chkAssistant = new StackLayout { Orientation = StackOrientation.Horizontal };
                                            CheckBox cbAssistant = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                            chkAssistant.Children.Add(cbAssistant);
                                            Label lblAssistant = new Label { Text = "Physical Assistant", FontSize = 14, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Start };
                                            chkAssistant.Children.Add(lblAssistant);
                                            gridScrollViewIntervention.Children.Add(chkAssistant, 1, 2);

                                            StackLayout chkSigned = new StackLayout { Orientation = StackOrientation.Horizontal };
                                            CheckBox cbSigned = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                            chkSigned.Children.Add(cbSigned);
                                            Label lblSigned = new Label { Text = "Signed prompts", FontSize = 14, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Start };
                                            chkSigned.Children.Add(lblSigned);
                                            gridScrollViewIntervention.Children.Add(chkSigned, 0, 3);

                                            StackLayout chkNonCompliance = new StackLayout { Orientation = StackOrientation.Horizontal };
                                            CheckBox cbNonCompliance = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                            chkNonCompliance.Children.Add(cbNonCompliance);
                                            Label lblNonCompliance = new Label { Text = "Non-Compliance", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                            chkNonCompliance.Children.Add(lblNonCompliance);
                                            gridScrollViewIntervention.Children.Add(chkNonCompliance, 1, 3);

                                            // Lands at child 5 of the block, where both save paths
                                            // look for the grid.
                                            stackSubQuestion.Children.Add(gridScrollViewIntervention);

                                            // Child 0 is the question label and child 1 the
                                            // prompt-count group; the save code reads the group at
                                            // index 1.
                                            var stackTime = new StackLayout { Margin = 5 };
                                            var lblTime = new Label { Text = "How many times prompted?", FontAttributes = FontAttributes.Bold };
                                            lblTime.TextColor = Color.Black;
                                            lblTime.FontSize = 16;
                                            lblTime.VerticalTextAlignment = TextAlignment.Start;
                                            lblTime.HorizontalOptions = LayoutOptions.FillAndExpand;
                                            stackTime.Children.Add(lblTime);

                                            // Also tagged with the objective id, though only the
                                            // outcome group's ClassId is read when saving.
                                            var rbttnGrpTime = new RadioButtonGroupView { BackgroundColor = Color.White, ClassId = obj.id, Orientation = StackOrientation.Horizontal };
                                            // Order sets SelectedIndex: 0 is '1-2', 1 is '3-4', 2
                                            // is '5+'.
                                            var rbBtnOneTwo = new RadioButton { Text = "1-2", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black, Margin = new Thickness(0, 0, 5, 0) };
                                            rbttnGrpTime.Children.Add(rbBtnOneTwo);
                                            var rbBtnThreeFour = new RadioButton { Text = "3-4", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black, Margin = new Thickness(0, 0, 5, 0) };
                                            rbttnGrpTime.Children.Add(rbBtnThreeFour);
                                            var rbBtnMore = new RadioButton { Text = "5+", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black };
                                            rbttnGrpTime.Children.Add(rbBtnMore);
                                            stackTime.Children.Add(rbttnGrpTime);

                                            stackSubQuestion.Children.Add(stackTime);
                                            // The block is attached before prefill; its checkbox
                                            // and radio objects are still held in locals, so
                                            // checking them afterwards works the same.
                                            stackObjective.Children.Add(stackSubQuestion);


                                            // Prefill uses only the first mapping entry, and any
                                            // further entries are ignored. An objective without
                                            // mappings keeps every control unchecked.
                                            if (obj.nowCompObjectiveMapping != null)
                                            {
                                                // Each stored intervention text is compared by
                                                // exact, case-sensitive equality with the eight
                                                // fixed texts; a text that matches none checks
                                                // nothing, and a repeated text just sets the same
                                                // box again.
                                                foreach (var itemIntervention in obj.nowCompObjectiveMapping[0].interventionList)
                                                {
                                                    // Blank or whitespace texts are skipped before any
                                                    // comparison.
                                                    if (!string.IsNullOrWhiteSpace(itemIntervention.Intervention))
                                                    {
                                                        if (itemIntervention.Intervention.Equals("Physical Prompts/Hand-over-hand"))
                                                        {
                                                            cbPhysical.IsChecked = true;
                                                        }
                                                        if (itemIntervention.Intervention.Equals("Gestural Prompts"))
                                                        {
                                                            cbGestural.IsChecked = true;
                                                        }
                                                        if (itemIntervention.Intervention.Equals("Vocal Cues"))
                                                        {
                                                            cbVocal.IsChecked = true;
                                                        }
                                                        if (itemIntervention.Intervention.Equals("Independent"))
                                                        {
                                                            cbIndependent.IsChecked = true;
                                                        }
                                                        if (itemIntervention.Intervention.Equals("Visual Prompt"))
                                                        {
                                                            cbVisual.IsChecked = true;
                                                        }
                                                        if (itemIntervention.Intervention.Equals("Physical Assistant"))
                                                        {
                                                            cbAssistant.IsChecked = true;
                                                        }
                                                        if (itemIntervention.Intervention.Equals("Signed prompts"))
                                                        {
                                                            cbSigned.IsChecked = true;
                                                        }
                                                        if (itemIntervention.Intervention.Equals("Non-Compliance"))
                                                        {
                                                            cbNonCompliance.IsChecked = true;
                                                        }
                                                    }
                                                }

                                                // An outcome text outside the four known values
                                                // leaves every outcome button unchecked.
                                                if (!string.IsNullOrWhiteSpace(obj.nowCompObjectiveMapping[0].GoalMet))
                                                {
                                                    if (obj.nowCompObjectiveMapping[0].GoalMet.Equals("Objective met"))
                                                    {
                                                        radioBtnGoalMet.IsChecked = true;
                                                    }
                                                    else if (obj.nowCompObjectiveMapping[0].GoalMet.Equals("Objective not met"))
                                                    {
                                                        radioBtnGoalNotMet.IsChecked = true;
                                                    }
                                                    else if (obj.nowCompObjectiveMapping[0].GoalMet.Equals("Absent"))
                                                    {
                                                        radioBtnGoalAbsent.IsChecked = true;
                                                    }
                                                    else if (obj.nowCompObjectiveMapping[0].GoalMet.Equals("Refused"))
                                                    {
                                                        radioBtnGoalRefused.IsChecked = true;
                                                    }
                                                }

                                                // Only '1-2', '3-4' or '5+' select a prompt-count
                                                // button; anything else leaves the group unselected.
                                                if (!string.IsNullOrWhiteSpace(obj.nowCompObjectiveMapping[0].promptedTime))
                                                {
                                                    if (obj.nowCompObjectiveMapping[0].promptedTime.Equals("1-2"))
                                                    {
                                                        rbBtnOneTwo.IsChecked = true;
                                                    }
                                                    else if (obj.nowCompObjectiveMapping[0].promptedTime.Equals("3-4"))
                                                    {
                                                        rbBtnThreeFour.IsChecked = true;
                                                    }
                                                    else if (obj.nowCompObjectiveMapping[0].promptedTime.Equals("5+"))
                                                    {
                                                        rbBtnMore.IsChecked = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Only the online path adds the goal to GoalsList.
                                    GoalsList.Add(question);
                                    // Adding the section to stackGoalsList is what shows it, and
                                    // its position there sets the order in which the save code
                                    // visits goals.
                                    stackGoalsList.Children.Add(stackView);
                                }
                                indicatorLayout.IsVisible = false;
                            }
                            // Runs whether or not the response had a list, so a response without
                            // goals still clears the indicator.
                            indicatorLayout.IsVisible = false;
                        }
                        else
                        {
                            indicatorLayout.IsVisible = false;
                            // Any non-success status is reported as 'Data not found'; the body is
                            // not read.
                            await DisplayAlert(AppResources.alert_message, "Data not found", "Ok");
                        }
                    }
                }
                else
                {

                    // Offline load: the goals stored for this appointment, as written by
                    // AddDataRequest's offline branch, are read and built into the same tree as
                    // the online path.
                    var goalsOffline = (await dbOffline.GetGoals(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)).ToList();
                    // With no stored goals the page stays empty and no alert is shown.
                    if (goalsOffline.Count > 0)
                    {
                        var count = 0;
                        foreach (var question in goalsOffline)
                        {
                            count = count + 1;
                            // Stored rows use the Goals and ObjectiveList property names rather
                            // than the response's lower-case names, but get the same '1. '
                            // numbering.
                            question.GoalHeadingCount = count + ". " + question.Goals;
                            // Bound to the stored row rather than a GoalDataList, so a later
                            // online save of this tree sends a null goalId, while the offline save
                            // takes the row directly.
                            Frame frameHeading = new Frame
                            {
                                HasShadow = false,
                                Padding = 10,
                                BorderColor = Color.FromHex("#393f4d"),
                                BackgroundColor = Color.White,
                                BindingContext = question,
                            };
                            // Same two-child section layout as the online builder: heading Frame
                            // first, objectives stack second.
                            var stackView = new StackLayout { Margin = 5 };
                            var stackHeading = new StackLayout { Orientation = StackOrientation.Horizontal };
                            stackHeading.VerticalOptions = LayoutOptions.Center;
                            frameHeading.Content = stackHeading;
                            var labelHeading = new Label { Text = question.GoalHeadingCount, FontAttributes = FontAttributes.Bold };
                            labelHeading.TextColor = Color.Black;
                            labelHeading.FontSize = 16;
                            labelHeading.VerticalOptions = LayoutOptions.Center;

                            // Starts with the collapsed arrow, matching the hidden objectives
                            // stack below.
                            var headingImage = new Image { Source = "ic_arrowup.png" };
                            headingImage.HeightRequest = 30;
                            headingImage.WidthRequest = 30;
                            headingImage.VerticalOptions = LayoutOptions.Center;
                            headingImage.HorizontalOptions = LayoutOptions.EndAndExpand;

                            stackHeading.Children.Add(labelHeading);
                            stackHeading.Children.Add(headingImage);

                            stackView.Children.Add(frameHeading);

                            var tapGestureHeading = new TapGestureRecognizer();
                            tapGestureHeading.Tapped += TapGestureHeadingExpand_Tapped;
                            frameHeading.GestureRecognizers.Add(tapGestureHeading);

                            // Hidden until the heading is tapped, as online.
                            var stackObjective = new StackLayout();
                            stackObjective.IsVisible = false;
                            stackView.Children.Add(stackObjective);
                            if (question.ObjectiveList != null)
                            {
                                var ObjCount = 0;
                                foreach (var obj in question.ObjectiveList)
                                {
                                    ObjCount = ObjCount + 1;
                                    obj.ObjectiveHeadingCount = "Objective " + ObjCount;

                                    // Same seven-child objective layout as the online builder,
                                    // which the save code depends on.
                                    var stackSubQuestion = new StackLayout { Margin = 10 };

                                    var objectiveLabel = new Label { Text = obj.ObjectiveHeadingCount, FontAttributes = FontAttributes.Bold };
                                    objectiveLabel.TextColor = Color.Black;
                                    objectiveLabel.FontSize = 16;
                                    stackSubQuestion.Children.Add(objectiveLabel);

                                    // Stored objective text from the earlier offline save, shown
                                    // again as child 1.
                                    var subQuestionLabel = new Label { Text = obj.objective };
                                    subQuestionLabel.TextColor = Color.Black;
                                    subQuestionLabel.FontSize = 14;
                                    subQuestionLabel.Margin = new Thickness(5, 0, 0, 0);
                                    stackSubQuestion.Children.Add(subQuestionLabel);

                                    var lblGoalMet = new Label { Text = "Goal Met", FontAttributes = FontAttributes.Bold };
                                    lblGoalMet.TextColor = Color.Black;
                                    lblGoalMet.FontSize = 16;
                                    stackSubQuestion.Children.Add(lblGoalMet);

                                    var horizontalGoals = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
                                    horizontalGoals.Margin = new Thickness(5, 0, 0, 0);


                                    // Objective id from the stored row, read back as the id on the
                                    // next save.
                                    var rbttnGrpGoalMet = new Plugin.InputKit.Shared.Controls.RadioButtonGroupView { BackgroundColor = Color.White, ClassId = obj.id };

                                    var radioBtnGoalMet = new RadioButton { Text = "Objective met", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black, HeightRequest = 25, WidthRequest = 25 };
                                    rbttnGrpGoalMet.Children.Add(radioBtnGoalMet);
                                    var radioBtnGoalNotMet = new RadioButton { Text = "Objective not met", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black, HeightRequest = 25, WidthRequest = 25 };
                                    rbttnGrpGoalMet.Children.Add(radioBtnGoalNotMet);
                                    var radioBtnGoalAbsent = new RadioButton { Text = "Absent", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black, HeightRequest = 25, WidthRequest = 25 };
                                    rbttnGrpGoalMet.Children.Add(radioBtnGoalAbsent);
                                    var radioBtnGoalRefused = new RadioButton { Text = "Refused", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black, HeightRequest = 25, WidthRequest = 25 };
                                    rbttnGrpGoalMet.Children.Add(radioBtnGoalRefused);

                                    // Outcome group kept at child 0 of the wrapper at child 3, as
                                    // online.
                                    horizontalGoals.Children.Add(rbttnGrpGoalMet);

                                    stackSubQuestion.Children.Add(horizontalGoals);


                                    var lblIntervention = new Label { Text = "Interventions", FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                    lblIntervention.TextColor = Color.Black;
                                    lblIntervention.FontSize = 16;
                                    stackSubQuestion.Children.Add(lblIntervention);


                                    // Same checkbox order and grid positions as the online
                                    // builder.
                                    var gridScrollViewIntervention = new Grid { RowSpacing = 0, ColumnSpacing = 0, Margin = new Thickness(5, 0, 0, 0) };
                                    StackLayout chkPhysical = new StackLayout { Orientation = StackOrientation.Horizontal };
                                    CheckBox cbPhysical = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, Color = Color.Black, HeightRequest = 30, HorizontalOptions = LayoutOptions.Start };
                                    chkPhysical.Children.Add(cbPhysical);
                                    Label lblPhysical = new Label { Text = "Physical Prompts/Hand-over-hand", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                    chkPhysical.Children.Add(lblPhysical);
                                    gridScrollViewIntervention.Children.Add(chkPhysical, 0, 0);

                                    StackLayout chkGestural = new StackLayout { Orientation = StackOrientation.Horizontal };
                                    CheckBox cbGestural = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                    chkGestural.Children.Add(cbGestural);
                                    Label lblGestural = new Label { Text = "Gestural Prompts", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                    chkGestural.Children.Add(lblGestural);
                                    gridScrollViewIntervention.Children.Add(chkGestural, 1, 0);

                                    StackLayout chkVocal = new StackLayout { Orientation = StackOrientation.Horizontal };
                                    CheckBox cbVocal = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                    chkVocal.Children.Add(cbVocal);
                                    Label lblVocal = new Label { Text = "Vocal Cues", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                    chkVocal.Children.Add(lblVocal);
                                    gridScrollViewIntervention.Children.Add(chkVocal, 0, 1);

                                    StackLayout chkIndependent = new StackLayout { Orientation = StackOrientation.Horizontal };
                                    CheckBox cbIndependent = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                    chkIndependent.Children.Add(cbIndependent);
                                    Label lblIndependent = new Label { Text = "Independent", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                    chkIndependent.Children.Add(lblIndependent);
                                    gridScrollViewIntervention.Children.Add(chkIndependent, 1, 1);

                                    StackLayout chkVisual = new StackLayout { Orientation = StackOrientation.Horizontal };
                                    CheckBox cbVisual = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                    chkVisual.Children.Add(cbVisual);
                                    Label lblVisual = new Label { Text = "Visual Prompt", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                    chkVisual.Children.Add(lblVisual);
                                    gridScrollViewIntervention.Children.Add(chkVisual, 0, 2);

                                    StackLayout chkAssistant = new StackLayout { Orientation = StackOrientation.Horizontal };
                                    CheckBox cbAssistant = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                    chkAssistant.Children.Add(cbAssistant);
                                    Label lblAssistant = new Label { Text = "Physical Assistant", FontSize = 14, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Start };
                                    chkAssistant.Children.Add(lblAssistant);
                                    gridScrollViewIntervention.Children.Add(chkAssistant, 1, 2);

                                    StackLayout chkSigned = new StackLayout { Orientation = StackOrientation.Horizontal };
                                    CheckBox cbSigned = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                    chkSigned.Children.Add(cbSigned);
                                    Label lblSigned = new Label { Text = "Signed prompts", FontSize = 14, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Start };
                                    chkSigned.Children.Add(lblSigned);
                                    gridScrollViewIntervention.Children.Add(chkSigned, 0, 3);

                                    StackLayout chkNonCompliance = new StackLayout { Orientation = StackOrientation.Horizontal };
                                    CheckBox cbNonCompliance = new CheckBox { Visual = VisualMarker.Material, WidthRequest = 30, HeightRequest = 30, Color = Color.Black, HorizontalOptions = LayoutOptions.Start };
                                    chkNonCompliance.Children.Add(cbNonCompliance);
                                    Label lblNonCompliance = new Label { Text = "Non-Compliance", FontSize = 14, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand };
                                    chkNonCompliance.Children.Add(lblNonCompliance);
                                    gridScrollViewIntervention.Children.Add(chkNonCompliance, 1, 3);

                                    stackSubQuestion.Children.Add(gridScrollViewIntervention);

                                    // Unlike the online builder this stack and its buttons have no
                                    // margins; only the look differs, the child order is the same.
                                    var stackTime = new StackLayout();
                                    var lblTime = new Label { Text = "How many times prompted?", FontAttributes = FontAttributes.Bold };
                                    lblTime.TextColor = Color.Black;
                                    lblTime.FontSize = 16;
                                    lblTime.VerticalTextAlignment = TextAlignment.Start;
                                    lblTime.HorizontalOptions = LayoutOptions.FillAndExpand;
                                    stackTime.Children.Add(lblTime);

                                    // Same three prompt-count buttons and index order as online.
                                    var rbttnGrpTime = new RadioButtonGroupView { BackgroundColor = Color.White, ClassId = obj.id, Orientation = StackOrientation.Horizontal };
                                    var rbBtnOneTwo = new RadioButton { Text = "1-2", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black };
                                    rbttnGrpTime.Children.Add(rbBtnOneTwo);
                                    var rbBtnThreeFour = new RadioButton { Text = "3-4", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black };
                                    rbttnGrpTime.Children.Add(rbBtnThreeFour);
                                    var rbBtnMore = new RadioButton { Text = "5+", TextFontSize = 14, Color = Color.Black, TextColor = Color.Black };
                                    rbttnGrpTime.Children.Add(rbBtnMore);
                                    stackTime.Children.Add(rbttnGrpTime);

                                    stackSubQuestion.Children.Add(stackTime);
                                    stackObjective.Children.Add(stackSubQuestion);


                                    // Prefills from the first stored mapping as AddDataRequest
                                    // wrote it: interventions, then prompt count, then outcome;
                                    // the order of these three steps makes no difference.
                                    if (obj.nowCompObjectiveMapping != null)
                                    {
                                        // Each stored intervention text is matched exactly against
                                        // the checkbox labels it was saved from.
                                        foreach (var itemIntervention in obj.nowCompObjectiveMapping[0].interventionList)
                                        {
                                            if (!string.IsNullOrWhiteSpace(itemIntervention.Intervention))
                                            {
                                                if (itemIntervention.Intervention.Equals("Physical Prompts/Hand-over-hand"))
                                                {
                                                    cbPhysical.IsChecked = true;
                                                }
                                                if (itemIntervention.Intervention.Equals("Gestural Prompts"))
                                                {
                                                    cbGestural.IsChecked = true;
                                                }
                                                if (itemIntervention.Intervention.Equals("Vocal Cues"))
                                                {
                                                    cbVocal.IsChecked = true;
                                                }
                                                if (itemIntervention.Intervention.Equals("Independent"))
                                                {
                                                    cbIndependent.IsChecked = true;
                                                }
                                                if (itemIntervention.Intervention.Equals("Visual Prompt"))
                                                {
                                                    cbVisual.IsChecked = true;
                                                }
                                                if (itemIntervention.Intervention.Equals("Physical Assistant"))
                                                {
                                                    cbAssistant.IsChecked = true;
                                                }
                                                if (itemIntervention.Intervention.Equals("Signed prompts"))
                                                {
                                                    cbSigned.IsChecked = true;
                                                }
                                                if (itemIntervention.Intervention.Equals("Non-Compliance"))
                                                {
                                                    cbNonCompliance.IsChecked = true;
                                                }
                                            }
                                        }

                                        if (!string.IsNullOrWhiteSpace(obj.nowCompObjectiveMapping[0].promptedTime))
                                        {
                                            if (obj.nowCompObjectiveMapping[0].promptedTime.Equals("1-2"))
                                            {
                                                rbBtnOneTwo.IsChecked = true;
                                            }
                                            else if (obj.nowCompObjectiveMapping[0].promptedTime.Equals("3-4"))
                                            {
                                                rbBtnThreeFour.IsChecked = true;
                                            }
                                            else if (obj.nowCompObjectiveMapping[0].promptedTime.Equals("5+"))
                                            {
                                                rbBtnMore.IsChecked = true;
                                            }
                                        }

                                        // Any unknown outcome text leaves all four buttons
                                        // unchecked.
                                        if (!string.IsNullOrWhiteSpace(obj.nowCompObjectiveMapping[0].GoalMet))
                                        {
                                            if (obj.nowCompObjectiveMapping[0].GoalMet.Equals("Objective met"))
                                            {
                                                radioBtnGoalMet.IsChecked = true;
                                            }
                                            else if (obj.nowCompObjectiveMapping[0].GoalMet.Equals("Objective not met"))
                                            {
                                                radioBtnGoalNotMet.IsChecked = true;
                                            }
                                            else if (obj.nowCompObjectiveMapping[0].GoalMet.Equals("Absent"))
                                            {
                                                radioBtnGoalAbsent.IsChecked = true;
                                            }
                                            else if (obj.nowCompObjectiveMapping[0].GoalMet.Equals("Refused"))
                                            {
                                                radioBtnGoalRefused.IsChecked = true;
                                            }
                                        }
                                    }
                                }
                            }

                            // Offline goals are shown on the page but not added to GoalsList.
                            stackGoalsList.Children.Add(stackView);
                        }
                    }
                    // The indicator was never shown on this path, so hiding it only makes sure it
                    // is off.
                    indicatorLayout.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure during load or build, including a cast or index error on the data,
                // ends here: the indicator is hidden, the error is logged under the fetch endpoint
                // name, and sections already added stay on the page.
                indicatorLayout.IsVisible = false;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "/CareClientNowCompObjectiveWS/getCareClientNowCompGoalObjectiveForApp", "");
            }
        }

        /// <summary>
        /// Toggles a goal section. The image's source text is the state: a file image source prints
        /// as 'File: ' plus its file name, so 'File: ic_arrowup.png' means collapsed. In that case
        /// it shows the objectives and swaps to new_drop_down.png; otherwise it hides them and
        /// swaps back.
        /// </summary>
        private void TapGestureHeadingExpand_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The sender is the heading Frame the recognizer was attached to.
                var frame = (Frame)sender;
                // Child 1 of the heading stack is the arrow image added after the label.
                var image = (Image)((StackLayout)frame.Content).Children[1];
                if (image.Source.ToString().Equals("File: ic_arrowup.png"))
                {
                    // frame.Parent is the section stack, whose child 1 is the objectives stack.
                    var stackViewIntervention = (StackLayout)((StackLayout)frame.Parent).Children[1];
                    // Assigning a string converts it to a file image source, so the next tap sees
                    // 'File: new_drop_down.png' and takes the collapse branch.
                    image.Source = "new_drop_down.png";
                    stackViewIntervention.IsVisible = true;
                    return;
                }
                else
                {
                    var stackViewIntervention = (StackLayout)((StackLayout)frame.Parent).Children[1];
                    // Restores the collapsed arrow, so the next tap opens the section again.
                    image.Source = "ic_arrowup.png";
                    stackViewIntervention.IsVisible = false;
                    return;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Starts the save. SaveGoalsData is not awaited, so exceptions thrown inside it go into
        /// its task and are handled by its own catch, not this one.
        /// </summary>
        private void btnSave_Clicked(object sender, EventArgs es)
        {
            try
            {
                SaveGoalsData();
            }
            catch (Exception ex)
            {
                // Logged with this handler and page name as the location.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "btnSave_Clicked", "GoalsView");
            }
        }

        /// <summary>
        /// Online, rebuilds RequestObjectivesList from the controls; offline, skips straight on.
        /// Either way it then awaits AddDataRequest, which sends the list or writes the local
        /// database. An objective becomes an entry only when at least one intervention is checked
        /// and an outcome is selected; the prompt count is optional.
        /// </summary>
        async Task SaveGoalsData()
        {
            try
            {
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // Shown here and hidden again by AddDataRequest or by this method's catch.
                    indicatorLayout.IsVisible = true;
                    // Clearing drops whatever an earlier save or SfComboBox_SelectionChanged put
                    // in the list, so each send holds only what the controls show now.
                    RequestObjectivesList.Clear();
                    for (int i = 0; i < stackGoalsList.Children.Count; i++)
                    {
                        // Each child of stackGoalsList is one goal section as built by
                        // getGoalsAttributes.
                        var stackGoalsQuestion = (StackLayout)stackGoalsList.Children[i];
                        // The heading's goal gives each entry its goalId; the objective id comes
                        // from each group's ClassId.
                        var stackGoalsHeadings = ((Frame)stackGoalsQuestion.Children[0]).BindingContext;
                        var stackObjective = (StackLayout)stackGoalsQuestion.Children[1];
                        // Each child of the objectives stack is one objective block.
                        for (int j = 0; j < stackObjective.Children.Count; j++)
                        {
                            // Filled in grid order, which is the order the texts are sent in.
                            var Intervention = new List<string> { };
                            var reqGoalsObj = new ReqGoalList();
                            // Every entry is sent with the fixed text 'Other' in this field.
                            reqGoalsObj.other = "Other";
                            var stackObjectiveElement = (StackLayout)stackObjective.Children[j];
                            // Child 3 of the block is the stack wrapping the outcome group at its
                            // child 0.
                            var rbttngrpGoalMet = (RadioButtonGroupView)((StackLayout)stackObjectiveElement.Children[3]).Children[0];
                            // Child 5 of the block is the checkbox grid; its eight children are
                            // read in the order they were added.
                            var gridIntervention = (Grid)stackObjectiveElement.Children[5];
                            var opt1 = (StackLayout)gridIntervention.Children[0];
                            var opChkBox1 = (CheckBox)opt1.Children[0];
                            var opChkLbl1 = (Label)opt1.Children[1];
                            if (opChkBox1.IsChecked)
                            {
                                // The label's text, not the box's position, is what gets sent.
                                Intervention.Add(opChkLbl1.Text);
                            }
                            var opt2 = (StackLayout)gridIntervention.Children[1];
                            var opChkBox2 = (CheckBox)opt2.Children[0];
                            var opChkLbl2 = (Label)opt2.Children[1];
                            if (opChkBox2.IsChecked)
                            {
                                Intervention.Add(opChkLbl2.Text);
                            }
                            var opt3 = (StackLayout)gridIntervention.Children[2];
                            var opChkBox3 = (CheckBox)opt3.Children[0];
                            var opChkLbl3 = (Label)opt3.Children[1];
                            if (opChkBox3.IsChecked)
                            {
                                Intervention.Add(opChkLbl3.Text);
                            }
                            var opt4 = (StackLayout)gridIntervention.Children[3];
                            var opChkBox4 = (CheckBox)opt4.Children[0];
                            var opChkLbl4 = (Label)opt4.Children[1];
                            if (opChkBox4.IsChecked)
                            {
                                Intervention.Add(opChkLbl4.Text);
                            }
                            var opt5 = (StackLayout)gridIntervention.Children[4];
                            var opChkBox5 = (CheckBox)opt5.Children[0];
                            var opChkLbl5 = (Label)opt5.Children[1];
                            if (opChkBox5.IsChecked)
                            {
                                Intervention.Add(opChkLbl5.Text);
                            }
                            var opt6 = (StackLayout)gridIntervention.Children[5];
                            var opChkBox6 = (CheckBox)opt6.Children[0];
                            var opChkLbl6 = (Label)opt6.Children[1];
                            if (opChkBox6.IsChecked)
                            {
                                Intervention.Add(opChkLbl6.Text);
                            }
                            var opt7 = (StackLayout)gridIntervention.Children[6];
                            var opChkBox7 = (CheckBox)opt7.Children[0];
                            var opChkLbl7 = (Label)opt7.Children[1];
                            if (opChkBox7.IsChecked)
                            {
                                Intervention.Add(opChkLbl7.Text);
                            }
                            var opt8 = (StackLayout)gridIntervention.Children[7];
                            var opChkBox8 = (CheckBox)opt8.Children[0];
                            var opChkLbl8 = (Label)opt8.Children[1];
                            if (opChkBox8.IsChecked)
                            {
                                Intervention.Add(opChkLbl8.Text);
                            }

                            // Child 6 of the block is the prompt stack; its child 1 is the group,
                            // after the question label.
                            var rbttngrpPromptTime = (RadioButtonGroupView)((StackLayout)stackObjectiveElement.Children[6]).Children[1];
                            // With no selection promptedTime is left unset.
                            if (rbttngrpPromptTime.SelectedIndex != -1)
                            {
                                switch (rbttngrpPromptTime.SelectedIndex)
                                {
                                    case 0:
                                        reqGoalsObj.promptedTime = "1-2";
                                        break;
                                    case 1:
                                        reqGoalsObj.promptedTime = "3-4";
                                        break;
                                    case 2:
                                        reqGoalsObj.promptedTime = "5+";
                                        break;
                                }
                            }

                            // Objectives with no checked intervention are skipped even when an
                            // outcome is picked, so 'Objective met' with no boxes sends nothing
                            // for that objective.
                            if (Intervention.Count > 0)
                            {
                                // The objective id comes from the ClassId set on the outcome group
                                // at build time.
                                reqGoalsObj.id = rbttngrpGoalMet.ClassId;
                                // The 'as' cast yields null when the heading holds a stored
                                // WellnessGoalsTable from an offline load, so goalId is then sent
                                // as null.
                                reqGoalsObj.goalId = (stackGoalsHeadings as GoalDataList)?.goalId;
                                if (rbttngrpGoalMet.SelectedIndex != -1)
                                {
                                    // Index 0 to 3 maps to the four outcome texts in radio-button
                                    // order.
                                    switch (rbttngrpGoalMet.SelectedIndex)
                                    {
                                        case 0:
                                            reqGoalsObj.goalMet = "Objective met";
                                            break;
                                        case 1:
                                            reqGoalsObj.goalMet = "Objective not met";
                                            break;
                                        case 2:
                                            reqGoalsObj.goalMet = "Absent";
                                            break;
                                        case 3:
                                            reqGoalsObj.goalMet = "Refused";
                                            break;
                                    }
                                }

                                // Kept only with an outcome. Worked case: Vocal Cues and
                                // Independent checked, outcome index 2 and prompt index 1 give
                                // goalMet 'Absent', promptedTime '3-4' and interventionList
                                // ['Vocal Cues', 'Independent'].
                                if (!string.IsNullOrWhiteSpace(reqGoalsObj.goalMet))
                                {
                                    reqGoalsObj.interventionList = Intervention;
                                    RequestObjectivesList.Add(reqGoalsObj);
                                }
                            }
                        }
                    }
                }
                // Runs on both paths; offline the list was not rebuilt, and AddDataRequest takes
                // its own offline branch.
                await AddDataRequest();
            }
            catch (Exception ex)
            {
                // Only the indicator is reset here; AddDataRequest logs errors raised inside it.
                indicatorLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Sends or stores the goals. Online it posts RequestObjectivesList under the shift's
        /// appointment and login ids and closes the page on success, or asks the user to select an
        /// objective when the list is empty. Offline it reads the controls again, saves every goal
        /// with its objectives to the local database, then closes the page.
        /// </summary>
        async Task AddDataRequest()
        {
            try
            {
                var reqObj = new ReqGoalsModel();
                // Both ids come from the same shift entry used for loading.
                reqObj.appointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId;
                reqObj.loginUUID = Shift_Summaries.shiftDetails_List[indexValue].loginUUID;
                // The request holds the same list instance, not a copy.
                reqObj.list = RequestObjectivesList;

                // Checked again here, and the result can differ from the check made in
                // SaveGoalsData.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    // An empty list, for example when no objective has both an outcome and a
                    // checked intervention, posts nothing and shows a prompt instead.
                    if (RequestObjectivesList.Count > 0)
                    {
                        using (HttpClient cl = new HttpClient())
                        {
                            var jsonValue = JsonConvert.SerializeObject(reqObj);
                            // Posted as UTF-8 JSON to the save endpoint under Constants.baseUrl.
                            HttpResponseMessage request = await cl.PostAsync(Constants.baseUrl + "/CareClientNowCompObjectiveWS/addCareClientNowCompGoalObjectiveMapping", new StringContent(jsonValue, Encoding.UTF8, "application/json"));
                            // Logged before the status is checked, so failed saves are recorded
                            // too.
                            Segment_Analytics.Segment_Webservice("/CareClientNowCompObjectiveWS/addCareClientNowCompGoalObjectiveMapping", "", request.StatusCode.ToString() ?? "", jsonValue);
                            if (request.IsSuccessStatusCode)
                            {
                                // The success alert is awaited before the body is read and before
                                // the page closes.
                                await DisplayAlert(AppResources.alert_success, "Data saved successfully", "Ok");
                                // Cannot throw on this branch, because the status was already
                                // successful.
                                request.EnsureSuccessStatusCode();
                                string jsonResponse = await request.Content.ReadAsStringAsync();

                                // The body is parsed and logged; the page closes without checking
                                // what it contains.
                                var responseDetails = JsonConvert.DeserializeObject<JsonResponse_GetCLOQuestions>(jsonResponse);
                                Segment_Analytics.Segment_Webservice("/CareClientNowCompObjectiveWS/addCareClientNowCompGoalObjectiveMapping", request.StatusCode.ToString() ?? "", jsonResponse, jsonValue);
                                // Closes the page once the save succeeded; the indicator is hidden
                                // after this.
                                await Navigation.PopAsync();
                            }
                            else
                            {
                                // Any non-success status keeps the page open so the user can try
                                // again.
                                await DisplayAlert("Failed", "Data not saved", "Ok");
                            }
                            // Reached after both the success and failure branches.
                            indicatorLayout.IsVisible = false;
                        }
                    }
                    else
                    {
                        indicatorLayout.IsVisible = false;
                        // Hidden before the alert, so the prompt does not sit behind the busy
                        // overlay.
                        await DisplayAlert(AppResources.alert_alert, "Please select a goal objective", "Ok");
                    }
                }
                else
                {
                    // Offline save walks each goal section in page order and stores a
                    // WellnessGoalsTable built fresh from its controls. Objectives without an
                    // outcome are still stored, just without a mapping.
                    for (int stackCount = 0; stackCount < stackGoalsList.Children.Count; stackCount++)
                    {
                        var stackGoals = (StackLayout)stackGoalsList.Children[stackCount];
                        // The heading is bound to a WellnessGoalsTable after an offline load, or
                        // to a GoalDataList after an online load, which is turned into the stored
                        // table type here.
                        var headingContext = ((Frame)stackGoals.Children[0]).BindingContext;
                        // ToObject fills the table's GoalId, GoalHeadingCount and Goals by
                        // property name, leaving its other fields at their defaults. A heading
                        // bound to any other type falls to the direct cast, which throws and ends
                        // in the catch.
                        var stackGoalsHeadings = headingContext as WellnessGoalsTable
                            ?? (headingContext is GoalDataList serverGoal
                                ? new JObject { { "GoalId", serverGoal.goalId }, { "GoalHeadingCount", serverGoal.GoalHeadingCount }, { "Goals", serverGoal.goals } }.ToObject<WellnessGoalsTable>()
                                : (WellnessGoalsTable)headingContext);
                        // Child 1 of the section holds the objective blocks.
                        var stackObjective = (StackLayout)stackGoals.Children[1];

                        // The row takes appointment and login ids from the current shift and goal
                        // fields from the heading; objectives are attached below.
                        var goals = new WellnessGoalsTable
                        {
                            AppointmentId = Shift_Summaries.shiftDetails_List[indexValue].appointmentId,
                            LoginUUID = Shift_Summaries.shiftDetails_List[indexValue].loginUUID,
                            GoalId = stackGoalsHeadings.GoalId,
                            GoalHeadingCount = stackGoalsHeadings.GoalHeadingCount,
                            Goals = stackGoalsHeadings.Goals
                        };


                        var goalObjCount = 0;
                        // Grows by one objective per pass and is reassigned to goals before each
                        // write.
                        var objectiveList = new List<GoalsObjectiveList>();
                        for (int i = 0; i < stackObjective.Children.Count; i++)
                        {
                            goalObjCount++;
                            StackLayout stackObjectiveElement = (StackLayout)stackObjective.Children[i];
                            // Same position rules as SaveGoalsData: child 3 wraps the outcome
                            // group.
                            var rbttngrpGoalMet = (RadioButtonGroupView)((StackLayout)stackObjectiveElement.Children[3]).Children[0];
                            // Child 0 holds 'Objective N' and child 1 the objective text; both are
                            // stored so the offline load can rebuild the labels.
                            Label lblObjective = (Label)stackObjectiveElement.Children[0];
                            Label lblObjectiveText = (Label)stackObjectiveElement.Children[1];
                            var gridIntervention = (Grid)stackObjectiveElement.Children[5];
                            var opt1 = (StackLayout)gridIntervention.Children[0];
                            var opChkBox1 = (CheckBox)opt1.Children[0];
                            var opChkLbl1 = (Label)opt1.Children[1];

                            var gsl = new GoalsObjectiveList();
                            // The outcome group's ClassId carries the objective id set when the
                            // block was built.
                            gsl.id = rbttngrpGoalMet.ClassId;
                            gsl.objective = lblObjectiveText.Text;
                            gsl.ObjectiveHeadingCount = lblObjective.Text;

                            // Without an outcome the objective is stored with only id, text and
                            // heading, and its checked interventions and prompt count are not
                            // saved.
                            if (rbttngrpGoalMet.SelectedIndex != -1)
                            {
                                // One mapping per objective, wrapped in a single-item list, which
                                // matches the offline load reading mapping [0].
                                NowCompObjectiveMapping nCOM = new NowCompObjectiveMapping();
                                List<NowCompObjectiveMapping> nowCompObjectiveMapping = new List<NowCompObjectiveMapping>();
                                List<GoalsInterventionList> interventionList = new List<GoalsInterventionList>();

                                // Index 0 to 3 maps to the four outcome texts in radio-button
                                // order.
                                if (rbttngrpGoalMet.SelectedIndex == 0)
                                {
                                    nCOM.GoalMet = "Objective met";
                                }
                                else if (rbttngrpGoalMet.SelectedIndex == 1)
                                {
                                    nCOM.GoalMet = "Objective not met";
                                }
                                else if (rbttngrpGoalMet.SelectedIndex == 2)
                                {
                                    nCOM.GoalMet = "Absent";
                                }
                                else if (rbttngrpGoalMet.SelectedIndex == 3)
                                {
                                    nCOM.GoalMet = "Refused";
                                }

                                // The mapping repeats the objective id from the outcome group.
                                nCOM.Id = rbttngrpGoalMet.ClassId;
                                // Same fixed 'Other' text as the online entry.
                                nCOM.Other = "Other";
                                // Each checked box becomes a GoalsInterventionList holding the
                                // label text, in grid order; the offline load matches these texts
                                // back to boxes.
                                if (opChkBox1.IsChecked)
                                {
                                    var list1 = new GoalsInterventionList();
                                    list1.Intervention = opChkLbl1.Text;
                                    interventionList.Add(list1);
                                }

                                var opt2 = (StackLayout)gridIntervention.Children[1];
                                var opChkBox2 = (CheckBox)opt2.Children[0];
                                var opChkLbl2 = (Label)opt2.Children[1];
                                if (opChkBox2.IsChecked)
                                {
                                    var list2 = new GoalsInterventionList();
                                    list2.Intervention = opChkLbl2.Text;
                                    interventionList.Add(list2);
                                }

                                var opt3 = (StackLayout)gridIntervention.Children[2];
                                var opChkBox3 = (CheckBox)opt3.Children[0];
                                var opChkLbl3 = (Label)opt3.Children[1];
                                if (opChkBox3.IsChecked)
                                {
                                    var list3 = new GoalsInterventionList();
                                    list3.Intervention = opChkLbl3.Text;
                                    interventionList.Add(list3);
                                }

                                var opt4 = (StackLayout)gridIntervention.Children[3];
                                var opChkBox4 = (CheckBox)opt4.Children[0];
                                var opChkLbl4 = (Label)opt4.Children[1];
                                if (opChkBox4.IsChecked)
                                {
                                    var list4 = new GoalsInterventionList();
                                    list4.Intervention = opChkLbl4.Text;
                                    interventionList.Add(list4);
                                }

                                var opt5 = (StackLayout)gridIntervention.Children[4];
                                var opChkBox5 = (CheckBox)opt5.Children[0];
                                var opChkLbl5 = (Label)opt5.Children[1];
                                if (opChkBox5.IsChecked)
                                {
                                    var list5 = new GoalsInterventionList();
                                    list5.Intervention = opChkLbl5.Text;
                                    interventionList.Add(list5);
                                }

                                var opt6 = (StackLayout)gridIntervention.Children[5];
                                var opChkBox6 = (CheckBox)opt6.Children[0];
                                var opChkLbl6 = (Label)opt6.Children[1];
                                if (opChkBox6.IsChecked)
                                {
                                    var list6 = new GoalsInterventionList();
                                    list6.Intervention = opChkLbl6.Text;
                                    interventionList.Add(list6);
                                }

                                var opt7 = (StackLayout)gridIntervention.Children[6];
                                var opChkBox7 = (CheckBox)opt7.Children[0];
                                var opChkLbl7 = (Label)opt7.Children[1];
                                if (opChkBox7.IsChecked)
                                {
                                    var list7 = new GoalsInterventionList();
                                    list7.Intervention = opChkLbl7.Text;
                                    interventionList.Add(list7);
                                }

                                var opt8 = (StackLayout)gridIntervention.Children[7];
                                var opChkBox8 = (CheckBox)opt8.Children[0];
                                var opChkLbl8 = (Label)opt8.Children[1];
                                if (opChkBox8.IsChecked)
                                {
                                    var list8 = new GoalsInterventionList();
                                    list8.Intervention = opChkLbl8.Text;
                                    interventionList.Add(list8);
                                }

                                // Same index rule as online: child 6 of the block, group at its
                                // child 1.
                                var rbttngrpPromptTime = (RadioButtonGroupView)((StackLayout)stackObjectiveElement.Children[6]).Children[1];
                                if (rbttngrpPromptTime.SelectedIndex != -1)
                                {
                                    switch (rbttngrpPromptTime.SelectedIndex)
                                    {
                                        case 0:
                                            nCOM.promptedTime = "1-2";
                                            break;
                                        case 1:
                                            nCOM.promptedTime = "3-4";
                                            break;
                                        case 2:
                                            nCOM.promptedTime = "5+";

                                            break;
                                    }
                                }

                                // Attached even when empty, so an outcome with no checked boxes
                                // stores an empty intervention list.
                                nCOM.interventionList = interventionList;
                                nowCompObjectiveMapping.Add(nCOM);
                                gsl.nowCompObjectiveMapping = nowCompObjectiveMapping;
                            }
                            // gsl is added whether or not it got a mapping.
                            objectiveList.Add(gsl);
                            goals.ObjectiveList = objectiveList;
                            // AddGoals is called once per objective, each time with the list so
                            // far, so a goal with three objectives is written three times and the
                            // last call carries all three. A goal with no objectives never reaches
                            // this call.
                            await dbOffline.AddGoals(goals);
                        }
                    }
                    // Offline saving reports success and closes the page once the loop ends, even
                    // if no goal had an outcome.
                    await DisplayAlert(AppResources.alert_success, "Data saved successfully", "Ok");
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // A cast or index failure while reading the controls lands here: the indicator is
                // hidden, the error is logged, and the page stays open; rows written before the
                // failure remain.
                indicatorLayout.IsVisible = false;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "AddDataRequest()", "GoalsView");
            }
        }

        /// <summary>
        /// Records the chosen picker item's text as SelectedGoalMet. A null SelectedItem throws on
        /// ToString, the empty catch swallows it, and the previous value stays.
        /// </summary>
        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = (Picker)sender;
                SelectedGoalMet = picker.SelectedItem.ToString();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds one request entry per combo box choice. It climbs three parents to the heading
        /// Frame, takes its GoalDataList, and adds an entry whose id is the goalId and whose
        /// goalMet is SelectedGoalMet.
        /// </summary>
        private void SfComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {


                var sfComboBox = (SfComboBox)sender;
                // Cleared selections, index -1 or a null item, add nothing.
                if (sfComboBox.SelectedIndex != -1 && sfComboBox.SelectedItem != null)
                {
                    // Requires the combo box to sit two StackLayouts below a Frame bound to a
                    // GoalDataList; any other arrangement fails the cast or gives null, and the
                    // empty catch drops the selection.
                    var getGoalNumber = ((Frame)((StackLayout)((StackLayout)sfComboBox.Parent).Parent).Parent).BindingContext as GoalDataList;
                    var reqGoalsObj = new ReqGoalList();
                    // Here the entry id is the goal id, not an objective id as in SaveGoalsData.
                    reqGoalsObj.id = getGoalNumber.goalId;
                    // Uses whatever outcome the picker last recorded, an empty string if none was
                    // picked yet.
                    reqGoalsObj.goalMet = SelectedGoalMet;

                    // Both branches do the same thing, so the count check changes nothing.
                    if (RequestObjectivesList.Count > 0)
                    {
                        // The combo box index picks the text from comboList, so it relies on the
                        // box listing its options in comboList's order. Because SelectedAttributes
                        // is shared, picking 'Vocal Cues' and then 'Independent' adds two entries
                        // that both list ['Vocal Cues', 'Independent'].
                        SelectedAttributes.Add(comboList[sfComboBox.SelectedIndex]);
                        reqGoalsObj.interventionList = SelectedAttributes;
                        // Entries added here are cleared by SaveGoalsData before an online send.
                        RequestObjectivesList.Add(reqGoalsObj);
                    }
                    else
                    {
                        SelectedAttributes.Add(comboList[sfComboBox.SelectedIndex]);
                        reqGoalsObj.interventionList = SelectedAttributes;
                        RequestObjectivesList.Add(reqGoalsObj);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
