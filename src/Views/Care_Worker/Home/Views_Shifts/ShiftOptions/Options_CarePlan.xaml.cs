/*
 * Shows a care plan page listing care tasks, care instructions, as-needed (PRN) items and notes.
 * The data comes from a web service when the device has internet access and from the local
 * database otherwise. A data constructor builds the page shell and starts GetCarePlan without
 * awaiting it. GetCarePlan swaps in a spinner, then picks one of four paths from the static
 * Options_Screen.isFacilityShift flag and the network state. Facility paths render one header and
 * plan per client of fac_ShiftId; single-appointment paths use the entry at indexValue in
 * Shift_Summaries.shiftDetails_List. Every path appends views to root and reuses the root_Task and
 * root_Instruct fields, and GetCarePlan ends by putting root back in a scroll view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Options_CarePlan : ContentPage
    {
        /// <summary>
        /// Position of the shift in Shift_Summaries.shiftDetails_List. Only the int constructor
        /// sets it; otherwise it stays 0. The single-appointment paths of GetCarePlan read that
        /// list entry with it, so it must be a valid index whenever Options_Screen.isFacilityShift
        /// is false.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Facility shift id. The online facility path posts it to the service, and the offline
        /// facility path uses it as the key for stored clients. It stays empty when the page is
        /// built through the int constructor.
        /// </summary>
        string fac_ShiftId = "";
        /// <summary>
        /// Local database manager. Both data constructors assign DBConnection.DefaultManager here
        /// before GetCarePlan starts, so the offline paths can use it. The parameterless
        /// constructor leaves it null.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// Stack for task sub-category frames and the PRN frame. Child 0 is always the heading
        /// label, and each sub-category frame sits at one past its id's position in the matching id
        /// list, which the append branch of GetCarePlan depends on. It starts hidden and is shown
        /// once a task or PRN item is rendered. The facility and offline paths replace this field
        /// with a new instance for each client or record set.
        /// </summary>
        StackLayout root_Task = new StackLayout { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
        /// <summary>
        /// Stack for every item whose type is not "T", laid out like root_Task. The heading is at
        /// child 0 and one frame follows per distinct sub-category id. It stays hidden until the
        /// first such item is rendered.
        /// </summary>
        StackLayout root_Instruct = new StackLayout { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
        /// <summary>
        /// Top-level stack that every loading path appends to. The margin leaves 20 on the left,
        /// top and right and 10 at the bottom. GetCarePlan ends by wrapping root in a new scroll
        /// view and making that the page content.
        /// </summary>
        StackLayout root = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(20, 20, 20, 10), VerticalOptions = LayoutOptions.FillAndExpand };
        /// <summary>
        /// Spinner that GetCarePlan makes the whole page content while data loads. It is stopped
        /// and hidden again once root is restored.
        /// </summary>
        ActivityIndicator activityIndicator = new ActivityIndicator { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
        public static string[] existingId;
        /// <summary>
        /// Builds only the XAML-defined content. No data is loaded, dbOffline stays null, and root
        /// is never attached to the page.
        /// </summary>
        public Options_CarePlan()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Opens the care plan for one appointment from the shift summaries list. The argument
        /// becomes indexValue, which the single-appointment paths use to read the caregiver,
        /// patient and appointment ids sent to the service or looked up locally.
        /// </summary>
        public Options_CarePlan(int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;
            try
            {
                // The field stacks are attached to root before loading. The single-appointment
                // online path fills these same instances without replacing them, so its tasks and
                // instructions appear at the top of root, ahead of any notes or goals frames it
                // appends later.
                root.Children.Add(root_Task);
                root.Children.Add(root_Instruct);

            // The database manager must be assigned before GetCarePlan runs, because an offline
            // path can reach it on the synchronous part of that call.
            dbOffline = DBConnection.DefaultManager;
                // Placeholder content only. GetCarePlan replaces it with the spinner at once,
                // because the code before its first await runs synchronously inside this
                // constructor.
                Content = new ScrollView() { Content = root };
                // Called without await. The constructor returns once GetCarePlan reaches its first
                // await, and failures after that point are handled by GetCarePlan's own try
                // blocks, not by the catch below.
                GetCarePlan();

            // Runs only when the XAML declares toolbar items. The first item gets a red badge with
            // white text showing Settings.badgeCount, drawn by the platform service resolved
            // through DependencyService.
            if (this.ToolbarItems.Count > 0)
            {
                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "undefined", Color.Red, Color.White);
            }

            }

            catch (Exception ex)
            {
                // Reports the failure to Segment under Settings.MobilePhone, with the stack trace,
                // message and a fixed class tag. The page keeps whatever content had been set
                // before the exception.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties {
            {"Exception ", ex.StackTrace },
            {"Exception Message ", ex.Message },
            {"Exception Class ", "HomeCare_CarePlan"},

        });
            }
    }



        /// <summary>
        /// Opens the care plan for a facility shift identified by the string. Unlike the int
        /// constructor, it does not attach the initial root_Task and root_Instruct to root, because
        /// the facility paths create fresh stacks for each client.
        /// </summary>
        public Options_CarePlan(string fac_ShiftId)
        {
            InitializeComponent();
            this.fac_ShiftId = fac_ShiftId;
            try
            {

                // Same ordering as the int constructor: the database manager is set before loading
                // starts, so the offline facility path can query stored clients.
                dbOffline = DBConnection.DefaultManager;
                Content = new ScrollView() { Content = root };
                // Same fire-and-forget start as the int constructor. indexValue stays 0 here, so
                // if Options_Screen.isFacilityShift is false, the single-appointment paths read
                // entry 0 of Shift_Summaries.shiftDetails_List and no stack they fill is attached
                // to root.
                GetCarePlan();

                // Badge setup is the same as in the int constructor: the first declared toolbar
                // item shows Settings.badgeCount.
                if (this.ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "undefined", Color.Red, Color.White);
                }

            }

            catch (Exception ex)
            {
                // Failure reporting matches the int constructor. Only exceptions raised before
                // GetCarePlan's first await, or by the badge call, can reach this catch.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties {
            {"Exception ", ex.StackTrace },
            {"Exception Message ", ex.Message },
            {"Exception Class ", "HomeCare_CarePlan"},

        });
            }
        }


        /// <summary>
        /// Leaves the care plan by making a new NavigationPage around Home_Page the application's
        /// main page. This replaces the whole navigation stack instead of popping back to the
        /// previous page, and the bar colours are set on the new page here.
        /// </summary>
        private void OnClick(System.Object sender, System.EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ex)
            {
                // Navigation failures are reported to Segment with the same fields as the
                // constructors, plus a fixed extra entry.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties {
            {"Exception ", ex.StackTrace },
            {"Exception Message ", ex.Message },
            {"Exception Class ", "HomeCare_CarePlan"},
            { "Line No","144"}
        });


            }
        }



        /// <summary>
        /// Loads and renders the care plan. Options_Screen.isFacilityShift chooses between facility
        /// and single-appointment data, and the network state chooses between the web service and
        /// the local database. Only NetworkAccess.Internet counts as online; states such as Local
        /// or None read local data. Views are appended to root in data order. An exception inside
        /// the inner try is caught with no action, so control still reaches the lines that put root
        /// back on screen with whatever was built so far.
        /// </summary>
        public async Task GetCarePlan()
        {
            try
            {
                // The spinner becomes the entire page content. root is not visible again until the
                // scroll view is restored after the inner try, whether loading finished or stopped
                // early.
                Content = activityIndicator;
                activityIndicator.IsRunning = true;
                activityIndicator.IsVisible = true;
                try
                {
                    // The client exists only for this call and is disposed when the chosen branch
                    // ends. The two offline branches never send anything through it.
                    using (HttpClient client = new HttpClient())
                    {

                        // This static flag, not which constructor ran, selects between the
                        // per-client facility layout and the single-appointment layout.
                        if (Options_Screen.isFacilityShift)
                        {
                            // Connectivity is read once per branch. A device with only local
                            // network access takes the offline path even when the service is
                            // reachable.
                            var current = Connectivity.NetworkAccess;
                            if (current.Equals(NetworkAccess.Internet))
                            {
                                //*** REST Api
                                string jsonString = "application/json";
                                // The request body is a JSON object with the single property
                                // facilityShiftId. The compact string from SerializeObject is used
                                // only as the logged request for Segment. The body actually posted
                                // is payload.ToString(), which is indented JSON with the same
                                // content.
                                JObject payload = new JObject();
                                payload.Add("facilityShiftId", fac_ShiftId);
                                string jsons = JsonConvert.SerializeObject(payload);

                                HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.getAllFacilityClients, new StringContent(payload.ToString(), Encoding.UTF8, jsonString));
                                // A non-success HTTP status throws here and jumps to the inner
                                // catch. The page then shows root with nothing added by this path,
                                // and no alert is shown.
                                response.EnsureSuccessStatusCode();
                                string responseBody = await response.Content.ReadAsStringAsync();
                                // Parsed into the client-list response model. A body that is not
                                // valid JSON throws and ends this path through the inner catch.
                                var model = JsonConvert.DeserializeObject<JsonResponse_ClientModel>(responseBody);
                                // Logs the endpoint, response code, raw response and request JSON
                                // to Segment before the code is checked, so unsuccessful responses
                                // are logged too.
                                Utils.Segment_Analytics.Segment_Webservice(Constants.getAllFacilityClients, model.ResponseCode, responseBody, jsons);

                                // "102" is the only response code treated as success. For any
                                // other code this facility path adds nothing and shows no alert,
                                // unlike the single-appointment online path, which alerts and pops
                                // the page.
                                if (model.ResponseCode.Equals("102"))
                                {
                                    // Sorted with the default comparer on the startTime string
                                    // itself, not on a parsed time. The same text is parsed with
                                    // DateTime.Parse only for the labels below.
                                    model.list = model.list.OrderBy(o => o.startTime).ToArray();
                                    foreach (ShiftDetailsModel shift in model.list)
                                    {
                                        // Each client gets a one-row grid. Column 0 holds the
                                        // name, the time range and an empty horizontal stack;
                                        // column 1 holds the photo. ClassId on the grid and both
                                        // labels carries the client's appointment id.
                                        Grid grid = new Grid();
                                        grid.ClassId = shift.appointmentId;
                                        grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Auto) });
                                        grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                                        grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

                                        // DateTime.Parse uses the current culture. A value it
                                        // cannot parse throws FormatException, which the inner
                                        // catch handles, so no later clients are rendered. Under
                                        // an English culture a 14:05 start and a 15:30 end show as
                                        // " From 02:05 PM To 03:30 PM", since hh is the 12-hour
                                        // clock and tt the AM/PM marker.
                                        Label timeLabel = new Label() { Text = " From " + DateTime.Parse(shift.startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(shift.endTime).ToString("hh:mm tt") };
                                        timeLabel.TextColor = Color.Black;
                                        timeLabel.FontSize = 12;
                                        timeLabel.ClassId = shift.appointmentId;

                                        // The client name is the bold, medium-sized first line of
                                        // the detail stack, above the smaller 12-point time range.
                                        Label nameLabel = new Label() { Text = shift.careClientName };
                                        nameLabel.FontAttributes = FontAttributes.Bold;
                                        nameLabel.ClassId = shift.appointmentId;
                                        nameLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                                        // A blank or whitespace URL is replaced by the bundled
                                        // file name. That name is not an absolute URI, so the Uri
                                        // constructor below throws and the catch falls back to the
                                        // same file name. A malformed remote URL takes the same
                                        // fallback.
                                        string imageUrl = "";
                                        if (!string.IsNullOrWhiteSpace(shift.imgUrl))
                                        {
                                            imageUrl = shift.imgUrl;
                                        }
                                        else
                                        {
                                            imageUrl = "sample_User.png";
                                        }
                                        // The string converts implicitly to an ImageSource; for a
                                        // plain file name this gives a file-based source. It is
                                        // the default if the try block below is left early.
                                        ImageSource imageSource = "sample_User.png";
                                        try
                                        {
                                            imageSource = ImageSource.FromUri(new Uri(imageUrl));
                                        }
                                        catch (Exception)
                                        {
                                            imageSource = "sample_User.png";
                                        }

                                        // A 60 by 60 frame with corner radius 30 (half its side),
                                        // zero padding and clipping enabled crops the photo into a
                                        // circle on a white background.
                                        Frame imageFrame = new Frame() { CornerRadius = 30 };
                                        imageFrame.HeightRequest = 60;
                                        imageFrame.WidthRequest = 60;
                                        imageFrame.HorizontalOptions = LayoutOptions.Center;
                                        imageFrame.Padding = 0;
                                        imageFrame.IsClippedToBounds = true;
                                        imageFrame.BackgroundColor = Color.White;
                                        Image image = new Image() { Source = imageSource };
                                        image.HorizontalOptions = LayoutOptions.Center;
                                        image.VerticalOptions = LayoutOptions.Center;
                                        imageFrame.Content = image;

                                        // CenterAndExpand lets the detail stack take the spare
                                        // width in its cell and centre within it, so the photo
                                        // stays at the right.
                                        StackLayout detailStack = new StackLayout();
                                        detailStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
                                        StackLayout rowStack = new StackLayout() { Orientation = StackOrientation.Horizontal };
                                        detailStack.Children.Add(nameLabel);
                                        detailStack.Children.Add(timeLabel);
                                        detailStack.Children.Add(rowStack);

                                        // Detail stack goes in column 0, row 0 and the photo in
                                        // column 1, row 0. The grid is appended to root before any
                                        // of this client's plan stacks.
                                        grid.Children.Add(detailStack, 0, 0);
                                        grid.Children.Add(imageFrame, 1, 0);
                                        root.Children.Add(grid);

                                        // A client whose task list is null gets only its header
                                        // grid; no task, instruction, PRN or notes frame is added
                                        // for it.
                                        if (shift.taskList != null)
                                        {
                                            // New stacks are created for each client and replace
                                            // the fields, so each client's tasks and instructions
                                            // follow that client's header in root. The previous
                                            // client's stacks stay in root because they were
                                            // already added.
                                            root_Task = new StackLayout { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                                            root_Instruct = new StackLayout { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 0, 0, 10) };
                                            root.Children.Add(root_Task);
                                            root.Children.Add(root_Instruct);

                                            // These lists are also per client, so sub-category
                                            // grouping never spans clients. The two id lists
                                            // record sub-category ids in the order their frames
                                            // were appended. existing_PRN collects the question
                                            // text of PRN tasks, which are listed together at the
                                            // end.
                                            List<string> existingId_Tasks = new List<string>();
                                            List<string> existingId_Instruct = new List<string>();
                                            List<string> existing_PRN = new List<string>();

                                            Label label_Task = new Label { Text = AppResources.lbl_CareTask, FontAttributes = FontAttributes.Bold };
                                            label_Task.TextColor = Color.FromHex("#393f4d");
                                            // The heading is the medium named size plus 2, and the
                                            // next lines add 1 more through an alias to the same
                                            // label object, so the heading ends at the medium size
                                            // plus 3. For example, a medium size of 16 gives 19.
                                            label_Task.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;
                                            Label lbl_Task = label_Task;
                                            lbl_Task.FontSize = lbl_Task.FontSize + 1;
                                            root_Task.Children.Add(lbl_Task);

                                            // The instruction heading is sized the same way as the
                                            // task heading, in the same dark colour, and becomes
                                            // child 0 of root_Instruct.
                                            Label label_Inst = new Label { Text = AppResources.lbl_CareDetails, FontAttributes = FontAttributes.Bold };
                                            label_Inst.TextColor = Color.FromHex("#393f4d");
                                            label_Inst.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;
                                            Label lbl_Inst = label_Inst;
                                            lbl_Inst.FontSize = lbl_Inst.FontSize + 1;
                                            root_Instruct.Children.Add(lbl_Inst);

                                            // Items are rendered in list order, with no sorting.
                                            // Type "T" goes to tasks and any other value goes to
                                            // instructions. A null type throws and ends rendering
                                            // through the inner catch.
                                            foreach (Json_GetCarePlan item in shift.taskList)
                                            {
                                                if (item.type.Equals("T"))
                                                {
                                                    // A task with any non-blank PRN value is held back
                                                    // for the PRN frame. It neither creates nor joins a
                                                    // sub-category frame, and it does not show root_Task
                                                    // until that frame is added after the loop.
                                                    if (!string.IsNullOrWhiteSpace(item.PRN))
                                                    {
                                                        existing_PRN.Add(item.questions);
                                                    }
                                                    else
                                                    {

                                                        // root_Task is shown as soon as one non-PRN task
                                                        // arrives, even before its frame exists.
                                                        root_Task.IsVisible = true;
                                                        // A miss (-1) means this sub-category has no frame
                                                        // yet. A hit gives the position used to find the
                                                        // existing frame.
                                                        int index = existingId_Tasks.IndexOf(item.subCatId);
                                                        if (item.subCategory.Equals("SLEEP"))
                                                        {
                                                            var value = item.subCategory.CompareTo(item.subCatId);
                                                        }
                                                        // First item of a sub-category: its id is recorded
                                                        // and a frame is built with the sub-category as a
                                                        // bold title, the question indented 10 on each side,
                                                        // and the item's notes if present. The notes text is
                                                        // the localized notes label concatenated directly
                                                        // with the notes, with no separator added here.
                                                        if (index < 0)
                                                        {

                                                            // The id must be recorded in the same step that
                                                            // appends the frame, or the index-plus-one lookup
                                                            // below would point at the wrong child.
                                                            existingId_Tasks.Add(item.subCatId);
                                                            Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), BackgroundColor = Color.White };
                                                            StackLayout stack = new StackLayout();
                                                            Label label_title = new Label { Text = item.subCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                                            Label titleLabel = label_title;

                                                            Label questions = new Label() { Text = item.questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                            questions.Margin = new Thickness(10, 0, 10, 0);
                                                            Label contentLabel_ = questions;

                                                            stack.Children.Add(titleLabel);
                                                            stack.Children.Add(contentLabel_);

                                                            if (!string.IsNullOrWhiteSpace(item.notes))
                                                            {
                                                                Label notes = new Label() { Text = AppResources.lbl_Notes + item.notes };
                                                                notes.TextColor = Color.Black;
                                                                notes.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                                notes.Margin = new Thickness(10, 0, 10, 0);
                                                                Label notesContentLabel = notes;
                                                                stack.Children.Add(notesContentLabel);
                                                            }

                                                            // The frame holds the stack of title, question and
                                                            // optional notes. Appending it to root_Task keeps
                                                            // frames in the same order as the id list.
                                                            frame.Content = stack;
                                                            root_Task.Children.Add(frame);
                                                        }
                                                        else
                                                        {
                                                            // The lookup relies on the heading at child 0:
                                                            // position i in existingId_Tasks maps to child i+1.
                                                            // For example, items with sub-category ids 7, 9, 7
                                                            // give ids [7, 9] and children [heading, frame 7,
                                                            // frame 9]. The third item finds index 0 and adds
                                                            // its question to child 1, under the title already
                                                            // shown for 7.
                                                            StackLayout stackLayout = (StackLayout)((Frame)root_Task.Children[index + 1]).Content;
                                                            Label label = new Label() { Text = item.questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                            label.Margin = new Thickness(10, 0, 10, 0);
                                                            Label contentLabel = label;

                                                            // When this item has notes, its own notes label
                                                            // is added right after the new question.
                                                            if (!string.IsNullOrWhiteSpace(item.notes))
                                                            {
                                                                Label notesLbl = new Label() { Text = AppResources.lbl_Notes + item.notes };
                                                                notesLbl.TextColor = Color.Black;
                                                                notesLbl.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                                notesLbl.Margin = new Thickness(10, 0, 10, 0);
                                                                // A frame therefore reads title, question 1, notes
                                                                // 1, question 2, notes 2, with each item's notes
                                                                // directly below its own question.
                                                                stackLayout.Children.Add(contentLabel);
                                                                stackLayout.Children.Add(notesLbl);
                                                            }
                                                            else
                                                            {
                                                                stackLayout.Children.Add(contentLabel);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {

                                                    // Instruction items follow the task grouping but
                                                    // have no PRN split. Every non-"T" item is grouped
                                                    // by sub-category id in root_Instruct, which becomes
                                                    // visible on the first such item.
                                                    root_Instruct.IsVisible = true;
                                                    int index = existingId_Instruct.IndexOf(item.subCatId);
                                                    if (item.subCategory.Equals("SLEEP"))
                                                    {
                                                        var value = item.subCategory.CompareTo(item.subCatId);
                                                    }
                                                    if (index < 0)
                                                    {

                                                        existingId_Instruct.Add(item.subCatId);
                                                        // Instruction frames have a bottom margin of 10 to
                                                        // separate them; task frames in this facility path
                                                        // have none.
                                                        Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), Margin = new Thickness(0, 0, 0, 10), BackgroundColor = Color.White };
                                                        StackLayout stack = new StackLayout();
                                                        Label label_title = new Label { Text = item.subCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                                        Label titleLabel = label_title;

                                                        Label label_ = new Label { Text = item.questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                        label_.Margin = new Thickness(10, 0, 10, 0);
                                                        Label contentLabel = label_;

                                                        stack.Children.Add(titleLabel);
                                                        stack.Children.Add(contentLabel);

                                                        if (!string.IsNullOrWhiteSpace(item.notes))
                                                        {

                                                            Label notes = new Label() { Text = AppResources.lbl_Notes + item.notes };
                                                            notes.TextColor = Color.Black;
                                                            notes.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                            notes.Margin = new Thickness(10, 0, 10, 0);
                                                            Label notesContentLabel = notes;
                                                            stack.Children.Add(notesContentLabel);
                                                        }

                                                        frame.Content = stack;

                                                        root_Instruct.Children.Add(frame);
                                                    }
                                                    else
                                                    {
                                                        // Same index-plus-one mapping as for tasks, relying
                                                        // on the instruction heading at child 0 of
                                                        // root_Instruct and on frames being appended in
                                                        // id-list order.
                                                        StackLayout stackLayout = (StackLayout)((Frame)root_Instruct.Children[index + 1]).Content;
                                                        Label label = new Label() { Text = item.questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                        label.Margin = new Thickness(10, 0, 10, 0);
                                                        Label contentLabel = label;

                                                        if (!string.IsNullOrWhiteSpace(item.notes))
                                                        {
                                                            Label notesLbl = new Label() { Text = AppResources.lbl_Notes + item.notes };
                                                            notesLbl.TextColor = Color.Black;
                                                            notesLbl.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                            notesLbl.Margin = new Thickness(10, 0, 10, 0);
                                                            stackLayout.Children.Add(contentLabel);
                                                            stackLayout.Children.Add(notesLbl);
                                                        }
                                                        else
                                                        {
                                                            stackLayout.Children.Add(contentLabel);
                                                        }
                                                    }
                                                }

                                            }

                                            // After all items, the PRN questions go into one frame
                                            // titled with the PRN label. It is appended after the
                                            // sub-category frames, so the index mapping is
                                            // undisturbed. root_Task is shown even when no other
                                            // task was rendered. Two PRN tasks with questions A
                                            // and B give a frame reading title, A, B.
                                            if (existing_PRN.Count > 0)
                                            {
                                                Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), Margin = new Thickness(0, 0, 0, 10), BackgroundColor = Color.White };
                                                StackLayout stack = new StackLayout();
                                                Label label_title = new Label { Text = AppResources.lbl_PRN, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                                Label titleLabel = label_title;
                                                stack.Children.Add(titleLabel);
                                                for (int i = 0; i < existing_PRN.Count; i++)
                                                {
                                                    Label label = new Label { Text = existing_PRN[i], FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                    label.Margin = new Thickness(10, 0, 10, 0);
                                                    Label descriptionLbl = label;
                                                    stack.Children.Add(descriptionLbl);
                                                }
                                                frame.Content = stack;
                                                root_Task.Children.Add(frame);
                                                root_Task.IsVisible = true;
                                            }

                                            // Non-blank care plan notes for this client get a
                                            // titled frame appended to root, after this client's
                                            // task and instruction stacks and before the next
                                            // client's header grid.
                                            if (!string.IsNullOrWhiteSpace(shift.carePlanNotes))
                                            {
                                                Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), Margin = new Thickness(0, 0, 0, 10), BackgroundColor = Color.White };
                                                StackLayout stack = new StackLayout();
                                                Label label_title = new Label { Text = AppResources.lbl_Notes1, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                                Label titleLabel = label_title;
                                                Label label = new Label { Text = shift.carePlanNotes, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                label.Margin = new Thickness(10, 0, 10, 0);
                                                Label contentLabel = label;
                                                stack.Children.Add(titleLabel); stack.Children.Add(contentLabel);
                                                frame.Content = stack;
                                                root.Children.Add(frame);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Offline facility path: clients stored locally for fac_ShiftId,
                                // sorted by the StartTime string like the online list. Header
                                // grids are built exactly as online, from the PascalCase fields of
                                // the local record.
                                List<AppointmentInfo_Fac_Clients> clientsList = (await dbOffline.GetClientsList(fac_ShiftId)).ToList();
                                clientsList = clientsList.OrderBy(o => o.StartTime).ToList();
                                foreach (AppointmentInfo_Fac_Clients clientInfo in clientsList)
                                {
                                    Grid grid = new Grid();
                                    grid.ClassId = clientInfo.AppointmentId;
                                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Auto) });
                                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

                                    // Parsing here behaves as online: a stored time that
                                    // DateTime.Parse rejects stops rendering of this and all later
                                    // clients through the inner catch.
                                    Label timeLabel = new Label() { Text = " From " + DateTime.Parse(clientInfo.StartTime).ToString("hh:mm tt") + " To " + DateTime.Parse(clientInfo.EndTime).ToString("hh:mm tt") };
                                    timeLabel.TextColor = Color.Black;
                                    timeLabel.FontSize = 12;
                                    timeLabel.ClassId = clientInfo.AppointmentId;

                                    Label nameLabel = new Label() { Text = clientInfo.CareClientName };
                                    nameLabel.FontAttributes = FontAttributes.Bold;
                                    nameLabel.ClassId = clientInfo.AppointmentId;
                                    nameLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                                    string imageUrl = "";
                                    // Same photo fallback as online: a blank stored URL becomes
                                    // the bundled file name, and the Uri constructor's failure on
                                    // it leads to a file-based image.
                                    if (!string.IsNullOrWhiteSpace(clientInfo.ImgUrl))
                                    {
                                        imageUrl = clientInfo.ImgUrl;
                                    }
                                    else
                                    {
                                        imageUrl = "sample_User.png";
                                    }
                                    ImageSource imageSource = "sample_User.png";
                                    try
                                    {
                                        imageSource = ImageSource.FromUri(new Uri(imageUrl));
                                    }
                                    catch (Exception)
                                    {
                                        imageSource = "sample_User.png";
                                    }

                                    Frame imageFrame = new Frame() { CornerRadius = 30 };
                                    imageFrame.HeightRequest = 60;
                                    imageFrame.WidthRequest = 60;
                                    imageFrame.HorizontalOptions = LayoutOptions.Center;
                                    imageFrame.Padding = 0;
                                    imageFrame.IsClippedToBounds = true;
                                    imageFrame.BackgroundColor = Color.White;
                                    Image image = new Image() { Source = imageSource };
                                    image.HorizontalOptions = LayoutOptions.Center;
                                    image.VerticalOptions = LayoutOptions.Center;
                                    imageFrame.Content = image;

                                    StackLayout detailStack = new StackLayout();
                                    detailStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
                                    StackLayout rowStack = new StackLayout() { Orientation = StackOrientation.Horizontal };
                                    detailStack.Children.Add(nameLabel);
                                    detailStack.Children.Add(timeLabel);
                                    detailStack.Children.Add(rowStack);

                                    grid.Children.Add(detailStack, 0, 0);
                                    grid.Children.Add(imageFrame, 1, 0);
                                    // The header grid is added before the stored tasks are read,
                                    // so a client with no stored tasks still appears with name,
                                    // time and photo.
                                    root.Children.Add(grid);

                                    // Stored clock-in care tasks for this client's appointment.
                                    // With none, only the header grid is shown. Unlike the online
                                    // facility path, this path builds no care plan notes frame.
                                    List<Clockin_CareTask> existingRecord_Plans = (from individualPlanModel in await dbOffline.GetClockInTask(clientInfo.AppointmentId)
                                                                                   select individualPlanModel).ToList();
                                    if (existingRecord_Plans.Count > 0)
                                    {
                                        // Fresh stacks per client, as online, placed in root
                                        // directly after this client's header grid.
                                        root_Task = new StackLayout { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                                        root_Instruct = new StackLayout { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 0, 0, 10) };
                                        root.Children.Add(root_Task);
                                        root.Children.Add(root_Instruct);

                                        // Per-client grouping state, reset for every stored client
                                        // so ids from one appointment never match frames of
                                        // another.
                                        List<string> existingId_Tasks = new List<string>();
                                        List<string> existingId_Instruct = new List<string>();
                                        List<string> existing_PRN = new List<string>();
                                        Label label_Task = new Label { Text = AppResources.lbl_CareTask, FontAttributes = FontAttributes.Bold };
                                        label_Task.TextColor = Color.FromHex("#393f4d");
                                        label_Task.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;
                                        Label lbl_Task = label_Task;
                                        lbl_Task.FontSize = lbl_Task.FontSize + 1;
                                        root_Task.Children.Add(lbl_Task);
                                        Label label_Inst = new Label { Text = AppResources.lbl_CareDetails, FontAttributes = FontAttributes.Bold };
                                        label_Inst.TextColor = Color.FromHex("#393f4d");
                                        label_Inst.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;

                                        Label lbl_Inst = label_Inst;
                                        lbl_Inst.FontSize = lbl_Inst.FontSize + 1;
                                        root_Instruct.Children.Add(lbl_Inst);
                                        // Stored records are rendered in the order the database
                                        // call returned them, with the same type "T", PRN and
                                        // sub-category rules as the service items.
                                        foreach (Clockin_CareTask item in existingRecord_Plans)
                                        {
                                            if (item.Type.Equals("T"))
                                            {
                                                // Any non-blank PRN value routes the stored task
                                                // into the PRN frame built after the loop.
                                                if (!string.IsNullOrWhiteSpace(item.PRN))
                                                {
                                                    existing_PRN.Add(item.Questions);
                                                }
                                                else
                                                {

                                                    root_Task.IsVisible = true;
                                                    // Grouping uses the stored SubCatId. A matching id
                                                    // sends the question to the frame already built for
                                                    // it rather than creating a second frame.
                                                    int index = existingId_Tasks.IndexOf(item.SubCatId);
                                                    if (item.SubCategory.Equals("SLEEP"))
                                                    {
                                                        var value = item.SubCategory.CompareTo(item.SubCatId);
                                                    }
                                                    if (index < 0)
                                                    {

                                                        existingId_Tasks.Add(item.SubCatId);
                                                        Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), BackgroundColor = Color.White };
                                                        StackLayout stack = new StackLayout();
                                                        Label label_title = new Label { Text = item.SubCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                                        Label titleLabel = label_title;

                                                        Label labels = new Label { Text = item.Questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                        labels.Margin = new Thickness(10, 0, 10, 0);
                                                        Label contentLabel_ = labels;

                                                        stack.Children.Add(titleLabel);
                                                        stack.Children.Add(contentLabel_);

                                                        if (!string.IsNullOrWhiteSpace(item.Notes))
                                                        {
                                                            Label notes = new Label() { Text = AppResources.lbl_Notes + item.Notes };
                                                            notes.TextColor = Color.Black;
                                                            notes.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                            notes.Margin = new Thickness(10, 0, 10, 0);
                                                            Label notesContentLabel = notes;
                                                            stack.Children.Add(notesContentLabel);
                                                        }

                                                        frame.Content = stack;
                                                        root_Task.Children.Add(frame);
                                                    }
                                                    else
                                                    {
                                                        // The stored-task lookup uses the same
                                                        // heading-at-child-0 rule, so child index + 1 is the
                                                        // frame for this SubCatId.
                                                        StackLayout stackLayout = (StackLayout)((Frame)root_Task.Children[index + 1]).Content;
                                                        Label label = new Label() { Text = item.Questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                        label.Margin = new Thickness(10, 0, 10, 0);
                                                        Label contentLabel = label;

                                                        if (!string.IsNullOrWhiteSpace(item.Notes))
                                                        {
                                                            Label notesLbl = new Label() { Text = AppResources.lbl_Notes + item.Notes };
                                                            notesLbl.TextColor = Color.Black;
                                                            notesLbl.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                            notesLbl.Margin = new Thickness(10, 0, 10, 0);
                                                            stackLayout.Children.Add(contentLabel);
                                                            stackLayout.Children.Add(notesLbl);
                                                        }
                                                        else
                                                        {
                                                            stackLayout.Children.Add(contentLabel);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {

                                                // Any stored Type other than "T" is treated as an
                                                // instruction, and root_Instruct is shown on the
                                                // first one.
                                                root_Instruct.IsVisible = true;
                                                int index = existingId_Instruct.IndexOf(item.SubCatId);
                                                if (item.SubCategory.Equals("SLEEP"))
                                                {
                                                    var value = item.SubCategory.CompareTo(item.SubCatId);
                                                }
                                                if (index < 0)
                                                {

                                                    existingId_Instruct.Add(item.SubCatId);
                                                    Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), Margin = new Thickness(0, 0, 0, 10), BackgroundColor = Color.White };
                                                    StackLayout stack = new StackLayout();
                                                    Label label_title = new Label { Text = item.SubCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                                    Label titleLabel = label_title;

                                                    Label labels = new Label { Text = item.Questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                    labels.Margin = new Thickness(10, 0, 10, 0);
                                                    Label contentLabel = labels;

                                                    stack.Children.Add(titleLabel);
                                                    stack.Children.Add(contentLabel);

                                                    if (!string.IsNullOrWhiteSpace(item.Notes))
                                                    {

                                                        Label notes = new Label() { Text = AppResources.lbl_Notes + item.Notes };
                                                        notes.TextColor = Color.Black;
                                                        notes.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                        notes.Margin = new Thickness(10, 0, 10, 0);
                                                        Label notesContentLabel = notes;
                                                        stack.Children.Add(notesContentLabel);
                                                    }

                                                    frame.Content = stack;

                                                    root_Instruct.Children.Add(frame);
                                                }
                                                else
                                                {
                                                    // Appends to the instruction frame found by
                                                    // position. The title is not repeated, only the
                                                    // question and any notes.
                                                    StackLayout stackLayout = (StackLayout)((Frame)root_Instruct.Children[index + 1]).Content;
                                                    Label label = new Label() { Text = item.Questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                    label.Margin = new Thickness(10, 0, 10, 0);
                                                    Label contentLabel = label;

                                                    if (!string.IsNullOrWhiteSpace(item.Notes))
                                                    {
                                                        Label notesLbl = new Label() { Text = AppResources.lbl_Notes + item.Notes };
                                                        notesLbl.TextColor = Color.Black;
                                                        notesLbl.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                        notesLbl.Margin = new Thickness(10, 0, 10, 0);
                                                        stackLayout.Children.Add(contentLabel);
                                                        stackLayout.Children.Add(notesLbl);
                                                    }
                                                    else
                                                    {
                                                        stackLayout.Children.Add(contentLabel);
                                                    }
                                                }

                                            }
                                        }
                                        // Stored PRN questions are listed in one trailing frame in
                                        // root_Task, in the order they were read.
                                        if (existing_PRN.Count > 0)
                                        {

                                            Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), Margin = new Thickness(0, 0, 0, 10), BackgroundColor = Color.White };
                                            StackLayout stack = new StackLayout();
                                            Label label_title = new Label { Text = AppResources.lbl_PRN, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                            Label titleLabel = label_title;
                                            stack.Children.Add(titleLabel);
                                            for (int i = 0; i < existing_PRN.Count; i++)
                                            {
                                                Label label = new Label { Text = existing_PRN[i], FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                label.Margin = new Thickness(10, 0, 10, 0);
                                                Label descriptionLbl = label;
                                                stack.Children.Add(descriptionLbl);
                                            }
                                            frame.Content = stack;
                                            root_Task.Children.Add(frame);
                                            root_Task.IsVisible = true;
                                        }

                                    }
                                }

                            }
                        }
                        else
                        {
                            // Single-appointment online path. The request is form-encoded with
                            // caregiver, session, patient and appointment ids, three of them taken
                            // from the shift summaries entry at indexValue. An out-of-range
                            // indexValue throws here and ends the path through the inner catch.
                            var current = Connectivity.NetworkAccess;
                            if (current.Equals(NetworkAccess.Internet))
                            {
                                //*** REST Api
                                FormUrlEncodedContent requestContent = new FormUrlEncodedContent(new[]
                                {
                                    new KeyValuePair<string, string>("caregiverUUID", Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                                    new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                                    new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].uuid),
                                    new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId)
                                });
                                // Posted as application/x-www-form-urlencoded, unlike the facility
                                // call's JSON body. A non-success status throws on the next line.
                                HttpResponseMessage response = await client.PostAsync(Constants.baseUrl + Constants.getPlanofCareApt, requestContent);
                                response.EnsureSuccessStatusCode();
                                string responseBody = await response.Content.ReadAsStringAsync();
                                // Parsed into the care plan response model, which carries the item
                                // list plus plan-level notes and goals.
                                JsonResponse_CarePlanModel model = JsonConvert.DeserializeObject<JsonResponse_CarePlanModel>(responseBody);
                                string responseCode = model.responseCode;
                                List<string> existing_PRN = new List<string>();

                                // Logged to Segment with an empty request string, because this
                                // request body is form data rather than JSON.
                                Segment_Analytics.Segment_Webservice(Constants.getPlanofCareApt, model.responseCode, responseBody, "");
                                // On success the existing field stacks are filled in place. In the
                                // int constructor they are the instances already attached at the
                                // top of root, so tasks and instructions appear above the notes
                                // and goals frames appended afterward.
                                if (responseCode == "102")
                                {
                                    List<string> existingId_Tasks = new List<string>();
                                    List<string> existingId_Instruct = new List<string>();
                                    Label label_Task = new Label { Text = AppResources.lbl_CareTask, FontAttributes = FontAttributes.Bold };
                                    label_Task.TextColor = Color.FromHex("#393f4d");
                                    label_Task.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;
                                    Label lbl_Task = label_Task;
                                    lbl_Task.FontSize = lbl_Task.FontSize + 1;
                                    root_Task.Children.Add(lbl_Task);

                                    Label label_Instruc = new Label { Text = AppResources.lbl_CareDetails, FontAttributes = FontAttributes.Bold };
                                    label_Instruc.TextColor = Color.FromHex("#393f4d");
                                    label_Instruc.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;

                                    Label lbl_Inst = label_Instruc;
                                    lbl_Inst.FontSize = lbl_Inst.FontSize + 1; root_Instruct.Children.Add(lbl_Inst);
                                    // Items follow the same task, PRN and instruction rules as the
                                    // facility path. A null list makes the foreach throw, ending
                                    // rendering through the inner catch.
                                    foreach (var item in model.servicesListBOList)
                                    {
                                        if (item.type.Equals("T"))
                                        {
                                            if (!string.IsNullOrWhiteSpace(item.PRN))
                                            {
                                                existing_PRN.Add(item.questions);
                                            }
                                            else
                                            {

                                                root_Task.IsVisible = true;
                                                // Grouping state lives for this one call, so each
                                                // sub-category id gets a single frame within the
                                                // appointment.
                                                int index = existingId_Tasks.IndexOf(item.subCatId);
                                                if (item.subCategory.Equals("SLEEP"))
                                                {
                                                    var value = item.subCategory.CompareTo(item.subCatId);
                                                }
                                                if (index < 0)
                                                {

                                                    existingId_Tasks.Add(item.subCatId);
                                                    Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), Margin = new Thickness(0, 0, 0, 10), BackgroundColor = Color.White };
                                                    StackLayout stack = new StackLayout();
                                                    Label label_title = new Label { Text = item.subCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                                    Label titleLabel = label_title;

                                                    Label label_ = new Label { Text = item.questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                    label_.Margin = new Thickness(10, 0, 10, 0);
                                                    Label contentLabel_ = label_;

                                                    stack.Children.Add(titleLabel);
                                                    stack.Children.Add(contentLabel_);

                                                    if (!string.IsNullOrWhiteSpace(item.notes))
                                                    {
                                                        Label notes = new Label() { Text = AppResources.lbl_Notes + item.notes };
                                                        notes.TextColor = Color.Black;
                                                        notes.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                        notes.Margin = new Thickness(10, 0, 10, 0);
                                                        Label notesContentLabel = notes;
                                                        stack.Children.Add(notesContentLabel);
                                                    }



                                                    frame.Content = stack;
                                                    root_Task.Children.Add(frame);
                                                }
                                                else
                                                {
                                                    // Same index-plus-one lookup, relying on the task
                                                    // heading added to root_Task above as child 0.
                                                    StackLayout stackLayout = (StackLayout)((Frame)root_Task.Children[index + 1]).Content;
                                                    Label label = new Label() { Text = item.questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                    label.Margin = new Thickness(10, 0, 10, 0);
                                                    Label contentLabel = label;

                                                    if (!string.IsNullOrWhiteSpace(item.notes))
                                                    {
                                                        Label notesLbl = new Label() { Text = AppResources.lbl_Notes + item.notes };
                                                        notesLbl.TextColor = Color.Black;
                                                        notesLbl.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                        notesLbl.Margin = new Thickness(10, 0, 10, 0);
                                                        stackLayout.Children.Add(contentLabel);
                                                        stackLayout.Children.Add(notesLbl);
                                                    }
                                                    else
                                                    {
                                                        stackLayout.Children.Add(contentLabel);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {

                                            root_Instruct.IsVisible = true;
                                            // Instructions are grouped by subCatId, so all items
                                            // of one sub-category collect under one title in
                                            // root_Instruct.
                                            int index = existingId_Instruct.IndexOf(item.subCatId);
                                            if (item.subCategory.Equals("SLEEP"))
                                            {
                                                var value = item.subCategory.CompareTo(item.subCatId);
                                            }
                                            if (index < 0)
                                            {

                                                existingId_Instruct.Add(item.subCatId);
                                                Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), Margin = new Thickness(0, 0, 0, 10), BackgroundColor = Color.White };
                                                StackLayout stack = new StackLayout();
                                                Label label_title = new Label { Text = item.subCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                                Label titleLabel = label_title;

                                                Label label_ = new Label { Text = item.questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                label_.Margin = new Thickness(10, 0, 10, 0);
                                                Label contentLabel = label_;

                                                stack.Children.Add(titleLabel);
                                                stack.Children.Add(contentLabel);

                                                if (!string.IsNullOrWhiteSpace(item.notes))
                                                {

                                                    Label notes = new Label() { Text = AppResources.lbl_Notes + item.notes };
                                                    notes.TextColor = Color.Black;
                                                    notes.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                    notes.Margin = new Thickness(10, 0, 10, 0);

                                                    Label notesContentLabel = notes;
                                                    stack.Children.Add(notesContentLabel);
                                                }

                                                frame.Content = stack;

                                                root_Instruct.Children.Add(frame);
                                            }
                                            else
                                            {
                                                StackLayout stackLayout = (StackLayout)((Frame)root_Instruct.Children[index + 1]).Content;
                                                Label label = new Label() { Text = item.questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                label.Margin = new Thickness(10, 0, 10, 0);
                                                Label contentLabel = label;

                                                if (!string.IsNullOrWhiteSpace(item.notes))
                                                {
                                                    Label notesLbl = new Label() { Text = AppResources.lbl_Notes + item.notes };
                                                    notesLbl.TextColor = Color.Black;
                                                    notesLbl.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                    notesLbl.Margin = new Thickness(10, 0, 10, 0);
                                                    stackLayout.Children.Add(contentLabel);
                                                    stackLayout.Children.Add(notesLbl);
                                                }
                                                else
                                                {
                                                    stackLayout.Children.Add(contentLabel);
                                                }
                                            }
                                        }

                                    }

                                    // The PRN frame goes last in root_Task and shows the stack
                                    // even if every task was PRN.
                                    if (existing_PRN.Count > 0)
                                    {

                                        Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), Margin = new Thickness(0, 0, 0, 10), BackgroundColor = Color.White };
                                        StackLayout stack = new StackLayout();
                                        Label label_title = new Label { Text = AppResources.lbl_PRN, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                        Label titleLabel = label_title;
                                        stack.Children.Add(titleLabel);
                                        for (int i = 0; i < existing_PRN.Count; i++)
                                        {
                                            Label label = new Label { Text = existing_PRN[i], FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                            label.Margin = new Thickness(10, 0, 10, 0);
                                            Label descriptionLbl = label;
                                            stack.Children.Add(descriptionLbl);
                                        }
                                        frame.Content = stack;
                                        root_Task.Children.Add(frame);
                                        root_Task.IsVisible = true;
                                    }

                                    // Plan-level notes and goals, when non-blank, each get a
                                    // titled frame appended to root after the task and instruction
                                    // stacks, notes before goals.
                                    if (!string.IsNullOrWhiteSpace(model.notes))
                                    {
                                        Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), Margin = new Thickness(0, 0, 0, 10), BackgroundColor = Color.White };
                                        StackLayout stack = new StackLayout();
                                        Label label_title = new Label { Text = AppResources.lbl_Notes1, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                        Label titleLabel = label_title;
                                        Label label = new Label { Text = model.notes, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                        label.Margin = new Thickness(10, 0, 10, 0);
                                        Label contentLabel = label;
                                        stack.Children.Add(titleLabel); stack.Children.Add(contentLabel);
                                        frame.Content = stack;
                                        root.Children.Add(frame);
                                    }

                                    if (!string.IsNullOrWhiteSpace(model.goals))
                                    {
                                        Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), Margin = new Thickness(0, 0, 0, 10), BackgroundColor = Color.White };
                                        StackLayout stack = new StackLayout();
                                        Label label_title = new Label { Text = AppResources.lbl_Goals1, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                        Label titleLabel = label_title;
                                        Label label = new Label { Text = model.goals, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                        label.Margin = new Thickness(10, 0, 10, 0);
                                        Label contentLabel = label;
                                        stack.Children.Add(titleLabel); stack.Children.Add(contentLabel);
                                        frame.Content = stack;
                                        root.Children.Add(frame);
                                    }
                                }
                                else
                                {
                                    // Any code other than "102" shows a localized error alert.
                                    // After it is dismissed, this page is popped off the
                                    // navigation stack. The lines after the inner try still run
                                    // and restore root on the popped page.
                                    await DisplayAlert(AppResources.alert_message, AppResources.alert_clockin_careplanError, AppResources.alert_ok);
                                    await Navigation.PopAsync();
                                }
                            }
                            else
                            {
                                // Single-appointment offline path, keyed by the appointment id at
                                // indexValue. It replaces the fields with new stacks, so the ones
                                // attached by the int constructor stay in root, empty and hidden,
                                // above the new ones.
                                List<Clockin_CareTask> existingRecord_Plans = (from individualPlanModel in await dbOffline.GetClockInTask(Shift_Summaries.shiftDetails_List[indexValue].appointmentId)
                                                                               select individualPlanModel).ToList();

                                // With no stored tasks, nothing is added and the page shows an
                                // empty root, with no alert.
                                if (existingRecord_Plans.Count > 0)
                                {
                                    root_Task = new StackLayout { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                                    root_Instruct = new StackLayout { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 0, 0, 10) };
                                    root.Children.Add(root_Task);
                                    root.Children.Add(root_Instruct);

                                    List<string> existingId_Tasks = new List<string>();
                                    List<string> existingId_Instruct = new List<string>();
                                    List<string> existing_PRN = new List<string>();
                                    Label label_Task = new Label { Text = AppResources.lbl_CareTask, FontAttributes = FontAttributes.Bold };
                                    label_Task.TextColor = Color.FromHex("#393f4d");
                                    label_Task.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;
                                    Label lbl_Task = label_Task;
                                    lbl_Task.FontSize = lbl_Task.FontSize + 1;
                                    root_Task.Children.Add(lbl_Task);
                                    Label label_Instruction = new Label { Text = AppResources.lbl_CareDetails, FontAttributes = FontAttributes.Bold };
                                    label_Instruction.TextColor = Color.FromHex("#393f4d");
                                    label_Instruction.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;
                                    Label lbl_Inst = label_Instruction;
                                    lbl_Inst.FontSize = lbl_Inst.FontSize + 1;
                                    root_Instruct.Children.Add(lbl_Inst);
                                    // Stored records use the same grouping by SubCatId and the
                                    // same PRN collection as the other paths. This path builds no
                                    // notes or goals frames.
                                    foreach (Clockin_CareTask item in existingRecord_Plans)
                                    {
                                        if (item.Type.Equals("T"))
                                        {
                                            if (!string.IsNullOrWhiteSpace(item.PRN))
                                            {
                                                existing_PRN.Add(item.Questions);
                                            }
                                            else
                                            {

                                                root_Task.IsVisible = true;
                                                // A miss creates a frame and records the id. A hit
                                                // appends to child index + 1 of root_Task.
                                                int index = existingId_Tasks.IndexOf(item.SubCatId);
                                                if (item.SubCategory.Equals("SLEEP"))
                                                {
                                                    var value = item.SubCategory.CompareTo(item.SubCatId);
                                                }
                                                if (index < 0)
                                                {

                                                    existingId_Tasks.Add(item.SubCatId);
                                                    Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), BackgroundColor = Color.White };
                                                    StackLayout stack = new StackLayout();
                                                    Label label_title = new Label { Text = item.SubCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                                    Label titleLabel = label_title;

                                                    Label label_ = new Label { Text = item.Questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                    label_.Margin = new Thickness(10, 0, 10, 0);
                                                    Label contentLabel_ = label_;

                                                    stack.Children.Add(titleLabel);
                                                    stack.Children.Add(contentLabel_);

                                                    if (!string.IsNullOrWhiteSpace(item.Notes))
                                                    {

                                                        Label notes = new Label() { Text = AppResources.lbl_Notes + item.Notes };
                                                        notes.TextColor = Color.Black;
                                                        notes.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                        notes.Margin = new Thickness(10, 0, 10, 0);
                                                        Label notesContentLabel = notes;
                                                        stack.Children.Add(notesContentLabel);
                                                    }



                                                    frame.Content = stack;
                                                    root_Task.Children.Add(frame);
                                                }
                                                else
                                                {
                                                    // Appends the stored question, and its notes if
                                                    // present, to the frame already holding this
                                                    // sub-category.
                                                    StackLayout stackLayout = (StackLayout)((Frame)root_Task.Children[index + 1]).Content;
                                                    Label label = new Label() { Text = item.Questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                    label.Margin = new Thickness(10, 0, 10, 0);
                                                    Label contentLabel = label;

                                                    if (!string.IsNullOrWhiteSpace(item.Notes))
                                                    {
                                                        Label notesLbl = new Label() { Text = AppResources.lbl_Notes + item.Notes };
                                                        notesLbl.TextColor = Color.Black;
                                                        notesLbl.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                        notesLbl.Margin = new Thickness(10, 0, 10, 0);
                                                        stackLayout.Children.Add(contentLabel);
                                                        stackLayout.Children.Add(notesLbl);
                                                    }
                                                    else
                                                    {
                                                        stackLayout.Children.Add(contentLabel);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {

                                            root_Instruct.IsVisible = true;
                                            // Instruction lookup uses its own id list, so a task
                                            // and an instruction sharing a SubCatId still get
                                            // separate frames in separate stacks.
                                            int index = existingId_Instruct.IndexOf(item.SubCatId);
                                            if (item.SubCategory.Equals("SLEEP"))
                                            {
                                                var value = item.SubCategory.CompareTo(item.SubCatId);
                                            }
                                            if (index < 0)
                                            {

                                                existingId_Instruct.Add(item.SubCatId);
                                                Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), Margin = new Thickness(0, 0, 0, 10), BackgroundColor = Color.White };
                                                StackLayout stack = new StackLayout();
                                                Label label_title = new Label { Text = item.SubCategory, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                                Label titleLabel = label_title;

                                                Label label_ = new Label { Text = item.Questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                label_.Margin = new Thickness(10, 0, 10, 0);
                                                Label contentLabel = label_;

                                                stack.Children.Add(titleLabel);
                                                stack.Children.Add(contentLabel);

                                                if (!string.IsNullOrWhiteSpace(item.Notes))
                                                {

                                                    Label notes = new Label() { Text = AppResources.lbl_Notes + item.Notes };
                                                    notes.TextColor = Color.Black;
                                                    notes.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                    notes.Margin = new Thickness(10, 0, 10, 0);

                                                    Label notesContentLabel = notes;
                                                    stack.Children.Add(notesContentLabel);
                                                }

                                                frame.Content = stack;

                                                root_Instruct.Children.Add(frame);
                                            }
                                            else
                                            {
                                                // Index + 1 skips the instruction heading at child 0
                                                // to reach this sub-category's frame.
                                                StackLayout stackLayout = (StackLayout)((Frame)root_Instruct.Children[index + 1]).Content;
                                                Label label = new Label() { Text = item.Questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                                label.Margin = new Thickness(10, 0, 10, 0);
                                                Label contentLabel = label;

                                                if (!string.IsNullOrWhiteSpace(item.Notes))
                                                {
                                                    Label notesLbl = new Label() { Text = AppResources.lbl_Notes + item.Notes };
                                                    notesLbl.TextColor = Color.Black;
                                                    notesLbl.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                                    notesLbl.Margin = new Thickness(10, 0, 10, 0);
                                                    stackLayout.Children.Add(contentLabel);
                                                    stackLayout.Children.Add(notesLbl);
                                                }
                                                else
                                                {
                                                    stackLayout.Children.Add(contentLabel);
                                                }
                                            }

                                        }
                                    }
                                    // The trailing PRN frame in this path has a bottom margin of
                                    // 10, like the instruction frames.
                                    if (existing_PRN.Count > 0)
                                    {

                                        Frame frame = new Frame() { HasShadow = false, BorderColor = Color.FromHex("#218fcc"), BackgroundColor = Color.White, Margin = new Thickness(0, 0, 0, 10) };
                                        StackLayout stack = new StackLayout();
                                        Label label_title = new Label { Text = AppResources.lbl_PRN, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                                        Label titleLabel = label_title;
                                        stack.Children.Add(titleLabel);
                                        for (int i = 0; i < existing_PRN.Count; i++)
                                        {
                                            Label label = new Label { Text = existing_PRN[i], FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                            label.Margin = new Thickness(10, 0, 10, 0);
                                            Label descriptionLbl = label;
                                            stack.Children.Add(descriptionLbl);
                                        }
                                        frame.Content = stack;
                                        root_Task.Children.Add(frame);
                                        root_Task.IsVisible = true;
                                    }

                                }


                            }





                        }



                    }



                }
                catch (System.Exception)
                {
                }
                // Reached after success or after the inner catch. root is restored in a fresh
                // scroll view and the spinner stops. An exception in these lines goes to the outer
                // catch and leaves the spinner as content.
                Content = new ScrollView() { Content = root };
                activityIndicator.IsRunning = false;
                activityIndicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Outer failures, from the spinner setup or the final restore, are reported to
                // Segment with the same fields as the constructors.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties {
            {"Exception ", ex.StackTrace },
            {"Exception Message ", ex.Message },
            {"Exception Class ", "HomeCare_CarePlan"},
        });
            }
        }


        /// <summary>
        /// Opens the notification form on top of this page in the current navigation stack.
        /// </summary>
        private void OnNotificationCLick(System.Object sender, System.EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so the catch only sees exceptions thrown before the
                // call returns its task.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                // Reports navigation failures to Segment with the same fields, plus a fixed extra
                // entry.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties {
            {"Exception ", ex.StackTrace },
            {"Exception Message ", ex.Message },
            {"Exception Class ", "HomeCare_CarePlan"},
            { "Line No","1509"}
        });
            }
        }


    }
}
