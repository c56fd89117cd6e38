/*
 * Shows a facility shift's care tasks as Yes/No rows, keeps each answer in memory and sends them
 * all in one save. On each appearance the page gets the plan of care for every client from the
 * server, or reads stored tasks when offline. It builds one bordered frame per sub-category, then
 * a last frame for PRN tasks, and then colours the rows already answered. Yes taps, No taps
 * confirmed with a reason in an overlay, and time entries are recorded through CallServiceYesNo,
 * which recolours the row and upserts the answer into selectedTaskList. The exception is a
 * vital-flagged Yes, which saves and opens Vitals_Wellness instead. SaveAllSelectedTask posts that
 * list when online, or writes it to the local database once per client when offline.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details;
using Newtonsoft.Json;
using Segment;
using Segment.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using Garsania.Models.OtherModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using Page = Xamarin.Forms.Page;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.AdultDC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunityTask : ContentPage
    {
        /// <summary>
        /// Local store for the offline task list, the stored answers and activity-name lookups; the
        /// constructor takes it from DBConnection.DefaultManager.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// One recognizer shared by every reason option in the radio grids, including each grid
        /// rebuilt after the overlay closes, so every option tap lands in TappedRadio_Tapped.
        /// </summary>
        TapGestureRecognizer tappedRadio;
        /// <summary>
        /// Labels for the reason options; the constructor and both overlay buttons fill it with the
        /// same nine entries before building a grid from it.
        /// </summary>
        List<string> strRadioList = new List<string>();
        /// <summary>
        /// Each task row's inner stack in build order: the question label at index 0 and the
        /// horizontal button row at index 1. CallGetSelectedTask walks this list to find and colour
        /// the Yes and No buttons of answered tasks.
        /// </summary>
        List<StackLayout> taskStack = new List<StackLayout>();
        /// <summary>
        /// SubCatIds in the order their frames were added to parentTaskStack, so a sub-category's
        /// position here equals its frame's index there. The PRN frame is added only after all
        /// grouping, which keeps that mapping intact.
        /// </summary>
        List<string> existingSub = new List<string>();
        AddElements addElements = new AddElements();
        /// <summary>
        /// strStatus is the status CallServiceYesNo records ("yes", "no" or "nochoice"), so every
        /// caller sets it first. strReason is the reason picked in the overlay and is cleared after
        /// each recorded answer. noClicked keeps the question id of the last tapped No button until
        /// OK is pressed.
        /// </summary>
        string strStatus = "", strReason = "", noClicked = "";
        /// <summary>
        /// Buttons remembered while an overlay is open: btnNoClicked until OK records the No
        /// answer, btnYesClicked until the time record is saved.
        /// </summary>
        Button btnNoClicked, btnYesClicked;
        string btnId = "";
        /// <summary>
        /// Set true when btnYes or the reason overlay records an answer, and false when
        /// SaveAllSelectedTask starts.
        /// </summary>
        bool isSaved = false;
        /// <summary>
        /// Parallel lists for PRN tasks: the question text at index i of PRN_Tasks belongs to the
        /// id at index i of PRN_TasksQueID. They are filled while grouping and shown together in
        /// one frame after the sub-category frames.
        /// </summary>
        List<string> PRN_Tasks = new List<string>(), PRN_TasksQueID = new List<string>();
        /// <summary>
        /// Pending answers, one entry per activityId: CallServiceYesNo replaces an existing entry
        /// for the same id, and SaveAllSelectedTask sends the whole list.
        /// </summary>
        List<GetActivityTaskList> selectedTaskList = new List<GetActivityTaskList>();
        /// <summary>
        /// Parallel lists of saved answers: the name at index i has the status at index i.
        /// CallGetSelectedTask clears and refills them on each run.
        /// </summary>
        List<String> doneActivityName = new List<String>();
        List<String> doneActivityStatus = new List<String>();
        /// <summary>
        /// Facility shift id the page was opened with; the online save sends it as facilityShiftId.
        /// </summary>
        string facShiftId = "";
        /// <summary>
        /// Index into Shift_Summaries.shiftDetails_List for this shift. That entry supplies
        /// isTaskTimeRecord, plus the client location and caregiver id used when saving.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Collects the text of type "I" items from the online plan of care; cleared on each
        /// rebuild.
        /// </summary>
        List<string> listInst = new List<string>();

        /// <summary>
        /// Holds one frame per sub-category in first-seen order, then the PRN frame when any PRN
        /// task exists; cleared and refilled on every rebuild.
        /// </summary>
        StackLayout parentTaskStack = new StackLayout
        {
            Padding = 10,
        };

        /// <summary>
        /// Added to parentRoot right after parentTaskStack, so it sits below the task frames; its
        /// click sends every pending answer.
        /// </summary>
        Button btnSaveTask = new Button
        {
            Text = AppResources.btn_Save,
            VerticalOptions = LayoutOptions.EndAndExpand,
            Padding = 10,
            Margin = 10,
            BackgroundColor = Color.FromHex("#393f4d"),
            TextColor = Color.White
        };

        /// <summary>
        /// indexValue selects the shift's entry in Shift_Summaries' list. The tasks are those of
        /// every client in Facility_Clients' list. The reason options are built once here and
        /// rebuilt after each use of the overlay.
        /// </summary>
        public CommunityTask(string facShiftId, int indexValue)
        {
            this.indexValue = indexValue;
            this.facShiftId = facShiftId;
            InitializeComponent();
            dbOffline = DBConnection.DefaultManager;
            tappedRadio = new TapGestureRecognizer();
            tappedRadio.Tapped += TappedRadio_Tapped;
            // The handlers are hooked once here; the layouts built later reuse this same
            // recognizer and save button.
            btnSaveTask.Clicked += btnTaskSave_Clicked;

            // The nine reason labels. OnOKButtonClicked and OnCancelButtonClicked repeat this
            // exact list, so a change here must be made in both places too.
            strRadioList.Add("Client cancel facility shift");
            strRadioList.Add("Client refused");
            strRadioList.Add("Done prior to shift started");
            strRadioList.Add("Family assisted with task");
            strRadioList.Add("Medical emergency");
            strRadioList.Add("Needed supplies to perform task");
            strRadioList.Add("No opportunity to assist ");
            strRadioList.Add("No transportation available");
            strRadioList.Add("Not due today");

            // Each child of this grid is a StackLayout whose first child is the radio image and
            // whose second is the label, which is the shape TappedRadio_Tapped walks.
            Grid grd = addElements.createRadioGroup(strRadioList, tappedRadio, "");
            grd.Margin = 5;
            stackRadioNew.Children.Add(grd);
        }

        protected override async void OnAppearing()
        {
            // Runs on every appearance, so coming back from Vitals_Wellness rebuilds the list and
            // recolours the answered rows. With internet access the plan of care is fetched from
            // the server; otherwise the stored tasks are read.
            try
            {
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    CallServiceGetData();
                }
                else
                {
                   CallTaskOffline();
                }
                base.OnAppearing();
            }
            catch (Exception ex)
            {
                // Exceptions are reported to Segment analytics keyed by the phone number setting;
                // nothing is shown to the user.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask/OnAppear" } });
            }
        }
        /// <summary>
        /// Handler for every No button. The button's ClassId is the task's question id. It and the
        /// button are kept in fields because the answer is recorded only when OK is pressed in the
        /// reason overlay; nothing is recorded here.
        /// </summary>
        private void btnCancel(object sender, EventArgs e)
        {
            try
            {
                btnNoClicked = (Button)sender;
                Button btnP3 = (Button)sender;
                noClicked = btnP3.ClassId;
                btnId = btnP3.ClassId;
                overlay.IsVisible = true;
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask" } });
            }
        }
        /// <summary>
        /// The tapped label's text becomes strReason first. If the option was already checked, it
        /// is unchecked and strReason is cleared; otherwise it alone is checked. Example: tapping
        /// "Client refused" twice gives strReason = "Client refused" with that option checked, then
        /// strReason = "" with all options unchecked.
        /// </summary>
        private void TappedRadio_Tapped(object sender, EventArgs e)
        {
            try
            {
                StackLayout stackP4 = (StackLayout)sender;
                Grid parentGrid = (Grid)stackP4.Parent;
                int index = parentGrid.Children.IndexOf(stackP4);
                Image imgYes = (Image)stackP4.Children[0];
                Label lblP4 = (Label)stackP4.Children[1];
                strReason = lblP4.Text.ToString();
                // A source set from a file-name string becomes a file image source whose ToString
                // reads "File: " plus the name, which is what this compares against.
                if (imgYes.Source.ToString().Equals("File: checked_radio.png"))
                {
                    imgYes.Source = "radio_unchecked.png";
                    strReason = string.Empty;
                }
                else
                {
                    // Walks every option so that only the tapped one, at position index in the
                    // grid, shows checked.
                    for (int j = 0; j < parentGrid.Children.Count; j++)
                    {
                        Image img = (Image)((StackLayout)parentGrid.Children[j]).Children[0];

                        if (j == index)
                        {
                            img.Source = "checked_radio.png";
                        }
                        else
                        {
                            img.Source = "radio_unchecked.png";
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask" } });
            }
        }
        /// <summary>
        /// Confirms a No answer. The button's grandparent is the overlay stack, whose first child
        /// holds the reason grid at index 1.
        /// </summary>
        async void OnOKButtonClicked(object sender, EventArgs args)
        {
            try
            {
                StackLayout sblP3 = (StackLayout)((Button)sender).Parent.Parent;
                StackLayout stackP3 = (StackLayout)sblP3.Children[0];
                Grid grd = (Grid)stackP3.Children[1];
                strStatus = "no";
                // A reason is required: without one the alert shows, the overlay stays open and
                // nothing is recorded.
                if (string.IsNullOrWhiteSpace(strReason))
                {
                    await DisplayAlert(AppResources.alert_alert, AppResources.alert_todowell_reasonError, AppResources.alert_ok);
                    overlay.IsVisible = true;
                    return;
                }
                // Records the No against the question id and button saved by btnCancel;
                // CallServiceYesNo clears strReason afterwards.
                await CallServiceYesNo(noClicked, btnNoClicked);
                overlay.IsVisible = false;
                isSaved = true;
                strRadioList.Clear();
                strRadioList.Add("Client cancel facility shift");
                strRadioList.Add("Client refused");
                strRadioList.Add("Done prior to shift started");
                strRadioList.Add("Family assisted with task");
                strRadioList.Add("Medical emergency");
                strRadioList.Add("Needed supplies to perform task");
                strRadioList.Add("No opportunity to assist ");
                strRadioList.Add("No transportation available");
                strRadioList.Add("Not due today");

                // Swaps in a fresh grid built from the same labels, so the old grid's checked
                // state is discarded before the next No. The extra star row is added only to
                // rebuilt grids.
                stackP3.Children.RemoveAt(1);
                Grid grd1 = addElements.createRadioGroup(strRadioList, tappedRadio, "");
                grd1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grd1.Margin = 5;
                stackP3.Children.Add(grd1);
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask" } });
            }
        }
        /// <summary>
        /// Abandons a No: the reason grid is rebuilt, the overlay is hidden and strReason is
        /// cleared. No answer is recorded, so the row keeps its previous colours.
        /// </summary>
        void OnCancelButtonClicked(object sender, EventArgs args)
        {
            try
            {
                StackLayout sblP3 = (StackLayout)((Button)sender).Parent.Parent;
                StackLayout stackP3 = (StackLayout)sblP3.Children[0];
                Grid grd = (Grid)stackP3.Children[1];
                strRadioList.Clear();
                strRadioList.Add("Client cancel facility shift");
                strRadioList.Add("Client refused");
                strRadioList.Add("Done prior to shift started");
                strRadioList.Add("Family assisted with task");
                strRadioList.Add("Medical emergency");
                strRadioList.Add("Needed supplies to perform task");
                strRadioList.Add("No opportunity to assist ");
                strRadioList.Add("No transportation available");
                strRadioList.Add("Not due today");

                stackP3.Children.RemoveAt(1);
                Grid grd1 = addElements.createRadioGroup(strRadioList, tappedRadio, "");
                grd1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grd1.Margin = 5;
                stackP3.Children.Add(grd1);
                overlay.IsVisible = false;
                strReason = string.Empty;
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Handler for every Yes button, PRN or not. When the shift's isTaskTimeRecord is "yes",
        /// every tap opens the time overlay, and the answer is recorded when that overlay is saved.
        /// Otherwise the button's StyleId picks the path. "YesPRN" toggles, and "yes" (the task's
        /// vital flag) saves and opens Vitals_Wellness. Anything else, including blank, records
        /// "yes".
        /// </summary>
        async void btnYes(object sender, EventArgs e)
        {
            try
            {
                btnYesClicked = (Button)sender;
                Button btnP3 = (Button)sender;
                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].isTaskTimeRecord))
                {
                    if (Shift_Summaries.shiftDetails_List[indexValue].isTaskTimeRecord.Equals("yes"))
                    {
                        // Climbs from the button through stackP5 and stackP4 to stackP3, then
                        // reads stackP3's first child, the question label, to title the time
                        // overlay.
                        lbl_taskName.Text = ((Label)((StackLayout)((StackLayout)((StackLayout)btnP3.Parent).Parent).Parent).Children[0]).Text;
                        overlay_taskYes.IsVisible = true;
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(btnP3.StyleId))
                        {
                            if (btnP3.StyleId.Equals("YesPRN"))
                            {
                                // A PRN Yes already filled with the selected colour means a second
                                // tap. Status "nochoice" is recorded, and because CallServiceYesNo
                                // fills the button again, the colours are reset afterwards.
                                // Example: the first tap records "yes" and fills the button; the
                                // second records "nochoice" and empties it.
                                if (btnP3.BackgroundColor == Color.FromHex("#468705"))
                                {
                                    strStatus = "nochoice";
                                    await CallServiceYesNo(btnP3.ClassId, btnP3);
                                    btnP3.BackgroundColor = Color.FromHex("#def7c5");
                                    btnP3.TextColor = Color.FromHex("#468705");
                                }
                                else
                                {
                                    strStatus = "yes";
                                    await CallServiceYesNo(btnP3.ClassId, btnP3);
                                }
                                isSaved = true;
                            }
                            else if (btnP3.StyleId.Equals("yes"))
                            {
                                // This branch records no answer for the tapped task. Pending
                                // answers are sent with isVitals true, which suppresses the save
                                // alerts, and Vitals_Wellness opens for the same shift index.
                                SaveAllSelectedTask(true);
                                await Navigation.PushAsync(new Vitals_Wellness(indexValue));
                            }
                            else
                            {
                                isSaved = true;
                                strStatus = "yes";
                                await CallServiceYesNo(btnP3.ClassId, btnP3);
                            }
                        }
                        else
                        {
                            isSaved = true;
                            strStatus = "yes";
                            await CallServiceYesNo(btnP3.ClassId, btnP3);
                        }
                    }
                }
                else
                {
                    // Same StyleId routing as above, used when the shift has no isTaskTimeRecord
                    // value.
                    if (!string.IsNullOrWhiteSpace(btnP3.StyleId))
                    {
                        if (btnP3.StyleId.Equals("YesPRN"))
                        {
                            if (btnP3.BackgroundColor == Color.FromHex("#468705"))
                            {
                                strStatus = "nochoice";
                                await CallServiceYesNo(btnP3.ClassId, btnP3);
                                btnP3.BackgroundColor = Color.FromHex("#def7c5");
                                btnP3.TextColor = Color.FromHex("#468705");
                            }
                            else
                            {
                                strStatus = "yes";
                                await CallServiceYesNo(btnP3.ClassId, btnP3);
                            }
                            isSaved = true;
                        }
                        else if (btnP3.StyleId.Equals("yes"))
                        {
                            SaveAllSelectedTask(true);
                            await Navigation.PushAsync(new Vitals_Wellness(indexValue));
                        }
                        else
                        {
                            isSaved = true;
                            strStatus = "yes";
                            await CallServiceYesNo(btnP3.ClassId, btnP3);
                        }
                    }
                    else
                    {
                        isSaved = true;
                        strStatus = "yes";
                        await CallServiceYesNo(btnP3.ClassId, btnP3);
                    }

                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask" } });
            }
        }

        /// <summary>
        /// Closes the time overlay without recording anything; unitTime keeps its typed text until
        /// CallServiceYesNo next clears it.
        /// </summary>
        private void OnCancelTimeRecordClick(object sender, EventArgs e)
        {
            overlay_taskYes.IsVisible = false;
        }

        /// <summary>
        /// Saves the Yes held in btnYesClicked. The overlay is hidden first in every case. A blank
        /// unitTime shows an alert, refocuses the field and records nothing; otherwise
        /// CallServiceYesNo records "yes" with unitTime parsed as the duration.
        /// </summary>
        private void OnSaveTimeRecordClick(object sender, EventArgs e)
        {
            overlay_taskYes.IsVisible = false;
            strStatus = "yes";
            try
            {
                if(string.IsNullOrWhiteSpace(unitTime.Text))
                {
                    DisplayAlert(AppResources.alert_alert, AppResources.alert_todowell_unitTimeError, AppResources.alert_ok);
                    unitTime.Focus();
                    return;
                }
                CallServiceYesNo(btnYesClicked.ClassId, btnYesClicked);
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask" } });
            }
        }

        /// <summary>
        /// Offline counterpart of CallServiceGetData, built from YesNoTask rows in the local
        /// database and following the same grouping and PRN rules.
        /// </summary>
        async void CallTaskOffline()
        {
            try
            {
                // Every client's stored tasks, each once, as the online build lists them.
                List<YesNoTask> lstTask = new List<YesNoTask>();
                foreach (var clientShift in Facility_Clients.shiftDetails_List)
                {
                    var lstTasks = await dbOffline.GetYesNoTasks(clientShift.appointmentId);
                    // The Where is evaluated while ToList runs, before AddRange, so it checks only
                    // tasks from earlier clients; duplicates within one client's rows are kept.
                    // Example: client A gives Q1, Q2 and client B gives Q2, Q3, which yields Q1,
                    // Q2, Q3.
                    lstTask.AddRange(lstTasks.Where(x => !lstTask.Any(t => t.QueId == x.QueId)).ToList());
                }
                int totalTask = lstTask.Count;

                // Resets all the built state so a repeated appearance does not duplicate rows, PRN
                // entries or sub-category indices.
                taskStack.Clear();
                PRN_Tasks.Clear();
                PRN_TasksQueID.Clear();
                listInst.Clear();
                existingSub.Clear();
                parentTaskStack.Children.Clear();
                try
                {
                    for (int i = 0; i < lstTask.Count; i++)
                    {
                        // Only "T" items become rows. A non-blank Prn sends the task to the PRN
                        // frame; the rest are grouped by SubCatId. Other types are skipped
                        // offline.
                        if (lstTask[i].Type.Equals("T"))
                        {
                            if (!string.IsNullOrWhiteSpace(lstTask[i].Prn))
                            {
                                PRN_Tasks.Add(lstTask[i].Questions);
                                PRN_TasksQueID.Add(lstTask[i].QueId);
                            }
                            else
                            {
                                int isExist = existingSub.IndexOf(lstTask[i].SubCatId);
                                await createLayoutOffline(lstTask[i], isExist);
                            }
                        }
                    }

                    // The PRN frame is built after every grouped task, so its index never collides
                    // with existingSub positions. PRN rows get only a Yes button, with StyleId
                    // "YesPRN", which btnYes uses to toggle.
                    if (PRN_Tasks.Count > 0)
                    {
                        Frame frmP3 = new Frame()
                        {
                            HasShadow = false
                        };
                        frmP3.OutlineColor = Color.FromHex("#393f4d");
                        frmP3.Margin = new Thickness(0, 0, 0, 10);
                        frmP3.BackgroundColor = Color.White;
                        Frame frame = frmP3;

                        StackLayout sblP = new StackLayout();
                        Label lblP1 = new Label { Text = AppResources.lbl_PRN, FontAttributes = FontAttributes.Bold };
                        lblP1.TextColor = Color.FromHex("#393f4d");
                        lblP1.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;
                        Label lbl_name = lblP1;
                        sblP.Children.Add(lbl_name);
                        for (int i = 0; i < PRN_Tasks.Count; i++)
                        {
                            StackLayout sblP2 = new StackLayout
                            {
                                Margin = new Thickness(3)
                            };
                            StackLayout sklp2 = sblP2;
                            sblP.Children.Add(sklp2);

                            StackLayout sblP3 = new StackLayout
                            {
                                Margin = new Thickness(5)
                            };
                            StackLayout stackP3 = sblP3;
                            sblP2.Children.Add(stackP3);

                            Label lblP2 = new Label
                            {
                                Text = PRN_Tasks[i],
                                Margin = new Thickness(5),
                                FontSize = 15
                            };
                            Label lbl_body = lblP2;
                            stackP3.Children.Add(lbl_body);


                            StackLayout sblP4 = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal
                            };
                            StackLayout stackP4 = sblP4;
                            stackP3.Children.Add(stackP4);

                            StackLayout sblP5 = new StackLayout
                            {
                            };
                            StackLayout stackP5 = sblP5;
                            Button btnYes = new Button
                            {
                                Text = AppResources.btn_Yes,
                                ClassId = PRN_TasksQueID[i],
                                WidthRequest = 100,
                                HeightRequest = 40,
                                TextColor = Color.FromHex("#468705"),
                                BackgroundColor = Color.FromHex("#def7c5"),
                                StyleId = "YesPRN",
                            };
                            btnYes.Clicked += this.btnYes;
                            stackP5.Children.Add(btnYes);
                            stackP4.Children.Add(stackP5);


                            // Only the inner stack is tracked, the same as for grouped rows, so
                            // CallGetSelectedTask can colour PRN rows too.
                            taskStack.Add(stackP3);
                        }
                        frame.Content = sblP;
                        parentTaskStack.Children.Add(frame);

                    }

                    // The indicator is hidden before CallGetSelectedTask, which shows it and hides
                    // it again while colouring.
                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;

                    parentRoot.Children.Add(parentTaskStack);
                    parentRoot.Children.Add(btnSaveTask);

                    await CallGetSelectedTask();
                }
                catch(Exception)
                {

                }

            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask" } });
            }
        }
        /// <summary>
        /// Adds one task row from a stored YesNoTask. isExist is the sub-category's position in
        /// existingSub: below zero starts a new frame headed by SubCategory, otherwise the row is
        /// added to the frame at that index of parentTaskStack. Each row is a label (text
        /// Questions, ClassId QueId) above a horizontal stack holding the Yes and No buttons, and
        /// its inner stack is appended to taskStack.
        /// </summary>
        public async Task createLayoutOffline(YesNoTask task, int isExist)
        {
            try
            {
                if (isExist < 0)
                {
                    existingSub.Add(task.SubCatId);
                    Frame frmP3 = new Frame()
                    {
                        HasShadow = false
                    };
                    frmP3.BorderColor = Color.FromHex("#393f4d");
                    frmP3.Margin = new Thickness(0, 0, 0, 10);
                    frmP3.BackgroundColor = Color.White;
                    Frame frame = frmP3;

                    StackLayout sblP = new StackLayout();
                    Label lblP1 = new Label { Text = task.SubCategory, FontAttributes = FontAttributes.Bold };
                    lblP1.TextColor = Color.FromHex("#393f4d");
                    lblP1.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;
                    Label lbl_name = lblP1;
                    sblP.Children.Add(lbl_name);

                    StackLayout sblP2 = new StackLayout
                    {
                        Margin = new Thickness(3)
                    };
                    StackLayout sklp2 = sblP2;
                    sblP.Children.Add(sklp2);

                    StackLayout sblP3 = new StackLayout
                    {
                        Margin = new Thickness(5)
                    };
                    StackLayout stackP3 = sblP3;
                    sblP2.Children.Add(stackP3);

                    Label lblP2 = new Label
                    {
                        Text = task.Questions,
                        ClassId = task.QueId,
                        Margin = new Thickness(5),
                        FontSize = 15
                    };
                    Label lbl_body = lblP2;
                    stackP3.Children.Add(lbl_body);

                    StackLayout sblP4 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    StackLayout stackP4 = sblP4;
                    stackP3.Children.Add(stackP4);

                    StackLayout sblP5 = new StackLayout
                    {
                    };
                    StackLayout stackP5 = sblP5;
                    // StyleId carries VitalFlag; btnYes treats "yes" as a vital task that saves
                    // and opens Vitals_Wellness.
                    Button btnYes = new Button
                    {
                        Text = AppResources.btn_Yes,
                        ClassId = task.QueId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.FromHex("#468705"),
                        BackgroundColor = Color.FromHex("#def7c5"),
                        StyleId = task.VitalFlag,
                    };
                    btnYes.Clicked += this.btnYes;
                    stackP5.Children.Add(btnYes);
                    stackP4.Children.Add(stackP5);

                    StackLayout sblP6 = new StackLayout
                    {
                    };
                    StackLayout stackP6 = sblP6;
                    // The No button carries the same QueId, so btnCancel records the answer
                    // against this task.
                    Button btnNo = new Button
                    {
                        Text = AppResources.btn_No,
                        ClassId = task.QueId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.OrangeRed,
                        BackgroundColor = Color.FromHex("#FFE7F4")
                    };
                    btnNo.Clicked += btnCancel;
                    stackP6.Children.Add(btnNo);
                    stackP4.Children.Add(stackP6);

                    parentTaskStack.Children.Add(frame);
                    frame.Content = sblP;

                    taskStack.Add(stackP3);
                }
                else
                {
                    // Relies on existingSub and parentTaskStack being filled in step, so a known
                    // index reaches the frame created for that sub-category.
                    StackLayout sblP = (StackLayout)((Frame)parentTaskStack.Children[isExist]).Content;
                    StackLayout sblP2 = new StackLayout
                    {
                        Margin = new Thickness(3)
                    };
                    StackLayout sklp2 = sblP2;
                    sblP.Children.Add(sklp2);

                    StackLayout sblP3 = new StackLayout
                    {
                        Margin = new Thickness(5)
                    };
                    StackLayout stackP3 = sblP3;
                    sblP2.Children.Add(stackP3);

                    Label lblP2 = new Label
                    {
                        Text = task.Questions,
                        ClassId = task.QueId,
                        Margin = new Thickness(5),
                        FontSize = 15
                    };
                    Label lbl_body = lblP2;
                    stackP3.Children.Add(lbl_body);

                    StackLayout sblP4 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    StackLayout stackP4 = sblP4;
                    stackP3.Children.Add(stackP4);

                    StackLayout sblP5 = new StackLayout
                    {
                    };
                    StackLayout stackP5 = sblP5;
                    Button btnYes = new Button
                    {
                        Text = AppResources.btn_Yes,
                        ClassId = task.QueId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.FromHex("#468705"),
                        BackgroundColor = Color.FromHex("#def7c5"),
                        StyleId = task.VitalFlag,
                    };
                    btnYes.Clicked += this.btnYes;
                    stackP5.Children.Add(btnYes);
                    stackP4.Children.Add(stackP5);

                    StackLayout sblP6 = new StackLayout
                    {
                    };
                    StackLayout stackP6 = sblP6;
                    Button btnNo = new Button
                    {
                        Text = AppResources.btn_No,
                        ClassId = task.QueId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.OrangeRed,
                        BackgroundColor = Color.FromHex("#FFE7F4")
                    };
                    btnNo.Clicked += btnCancel;
                    stackP6.Children.Add(btnNo);
                    stackP4.Children.Add(stackP6);

                    taskStack.Add(stackP3);
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask" } });
            }
        }
        /// <summary>
        /// Save button handler: sends the pending answers with the alerts shown.
        /// </summary>
        private async void btnTaskSave_Clicked(object sender, EventArgs e)
        {
            await SaveAllSelectedTask(false);
        }
        /// <summary>
        /// Sends selectedTaskList in one request. isVitals true, passed before opening
        /// Vitals_Wellness, suppresses every alert. With an empty list nothing is sent and only the
        /// complete-your-tasks alert can appear.
        /// </summary>
        public async Task SaveAllSelectedTask(bool isVitals)
        {
            try
            {
                isSaved = false;
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;

                if (selectedTaskList.Count > 0)
                {
                    // The location and employee come from the Shift_Summaries entry chosen by
                    // indexValue; the shift id is the one the page was opened with.
                    ReqJson_TaskYesNo request_AddJson = new ReqJson_TaskYesNo();
                    request_AddJson.activityList = selectedTaskList;
                    request_AddJson.clientLocationId = Shift_Summaries.shiftDetails_List[indexValue].clientLocation;
                    request_AddJson.employeeId = Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID;
                    request_AddJson.facilityShiftId = facShiftId;
                    if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                    {
                        using (var cl = new HttpClient())
                        {
                            var contentType = "application/json";
                            var reqJSON = JsonConvert.SerializeObject(request_AddJson);
                            // The body is the JSON of ReqJson_TaskYesNo. EnsureSuccessStatusCode
                            // throws on a non-success status; the catch below then hides the
                            // indicator and logs, and no alert is shown.
                            var response = await cl.PostAsync((Constants.baseUrl + "/Appointment/completeAllFacilityTaskForApp"), new StringContent(reqJSON, Encoding.UTF8, contentType));
                            var responseJsn = await response.Content.ReadAsStringAsync();
                            response.EnsureSuccessStatusCode();
                            JsonResponseTask responseJSON = JsonConvert.DeserializeObject<JsonResponseTask>(responseJsn);

                            var responseCode = responseJSON.responseCode;

                            Analytics.Client.Track(Settings.MobilePhone, "Response", new Properties() { { "Response Code ", responseJSON.responseCode }, { "Response Message ", responseJSON.responseMessage },
                            { "Response WS ", "/Appointment/completeAllFacilityTaskForApp" }, { "Response Json", responseJSON }, { "Request Json", reqJSON } });

                            if (response.IsSuccessStatusCode)
                            {
                                // Only a responseCode of "102" gets the success alert, and any
                                // other code gets the error alert; both are skipped when isVitals
                                // is true.
                                if (responseCode.Equals("102"))
                                {
                                    if (!isVitals)
                                    {
                                        await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                                    }
                                }
                                else
                                {
                                    if (!isVitals)
                                    {
                                        await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveError, AppResources.alert_ok);
                                    }
                                }
                                indicatorLayout.IsVisible = false;
                                actIndicator2.IsRunning = false;
                                actIndicator2.IsVisible = false;
                            }
                        }
                    }
                    else
                    {
                        // Offline, the same activity list is stored once per client on the shift.
                        // Each record carries that client's appointment, caregiver, location and
                        // facility shift ids, and the success alert follows because nothing is
                        // sent.
                        foreach (var item in Facility_Clients.shiftDetails_List)
                        {
                            SelectedTask selectedTask = new SelectedTask()
                            {
                                AppointmentId = item.appointmentId,
                                EmployeeId = item.caregiverUUID,
                                SessionId = Settings.SessionId,
                                ClientLocationId = item.clientLocation,
                                FacilityShiftId = item.facilityShiftId,
                                Notes = "",
                                ListTaskYesNo = request_AddJson.activityList
                            };
                            await dbOffline.AddYesNoSelectedTask(selectedTask);
                        }

                        if (!isVitals)
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_feedingrecords_saveSuccess, AppResources.alert_ok);
                        }
                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsRunning = false;
                        actIndicator2.IsVisible = false;
                    }
                }
                else
                {
                    if (!isVitals)
                    {
                        await DisplayAlert(AppResources.alert_alert, "Please complete your all tasks.", AppResources.alert_ok);
                    }
                }

                // Together with the catch, this means every path ends with the indicator hidden,
                // the empty-list path included.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Function ", "btnTaskSave_Clicked" } });
            }
        }
        /// <summary>
        /// Fetches the plan of care for each client with a form POST and merges the replies. On a
        /// "102" result it rebuilds the whole task list, then colours saved answers through
        /// CallGetSelectedTask.
        /// </summary>
        public async Task CallServiceGetData()
        {
            try
            {
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;
                using (HttpClient client = new HttpClient())
                {
                    // The answers are saved for every client of the shift, so the tab lists the
                    // tasks of every client's plan of care, each once, in the first reply.
                    JsonResponseGetClockStatus jsonResponse = null;
                    var content = "";
                    foreach (var clientShift in Facility_Clients.shiftDetails_List)
                    {
                        var postValues = new FormUrlEncodedContent(new[]
                        {
                        new KeyValuePair<string, string>("caregiverUUID", clientShift.caregiverUUID),
                        new KeyValuePair<string, string>("sessionId" , Settings.SessionId),
                        new KeyValuePair<string, string>("patientId" , clientShift.uuid),
                        new KeyValuePair<string, string>("appointmentId" , clientShift.appointmentId)
                    });

                        // EnsureSuccessStatusCode makes any non-success reply throw, which
                        // abandons the whole loop and goes to the catch.
                        var response = await client.PostAsync(Constants.baseUrl + Constants.getFacilityPOCare, postValues);
                        response.EnsureSuccessStatusCode();
                        content = await response.Content.ReadAsStringAsync();
                        JsonResponseGetClockStatus clientResponse = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(content);
                        // The first reply is kept, and it keeps being replaced while it is not
                        // "102". Once a "102" reply is held, later "102" replies add only services
                        // whose queId is new, and other codes are ignored. Example: A gives Q1, Q2
                        // and B gives Q2, Q3, which yields Q1, Q2, Q3. If A returns another code
                        // and B returns "102", B's reply is used.
                        if (jsonResponse == null || !jsonResponse.ResponseCode.Equals("102"))
                        {
                            jsonResponse = clientResponse;
                        }
                        else if (clientResponse.ResponseCode.Equals("102"))
                        {
                            // The Where runs during ToArray against the array held before this
                            // assignment, so duplicates within one reply still pass through.
                            jsonResponse.servicesListBOList = jsonResponse.servicesListBOList.Concat(clientResponse.servicesListBOList.Where(x => !jsonResponse.servicesListBOList.Any(t => t.queId == x.queId))).ToArray();
                        }
                    }

                    // With no clients, jsonResponse stays null, so this line throws and the catch
                    // logs it.
                    var responseCode = jsonResponse.ResponseCode;

                    // The code and message come from the merged response, but the logged raw
                    // content is only the last client's reply.
                    Analytics.Client.Track(Settings.MobilePhone, ("Response of WS " + Constants.getFacilityPOCare),
                    new Properties() { { "User Email", Settings.Email }, { "Response Message", jsonResponse.ResponseMessage },
                    { "Response Code", jsonResponse.ResponseCode }, { "Response Json", content } });
                    if (responseCode.Equals("102"))
                    {
                        // parentRoot is emptied, removing the previous frames and save button, and
                        // every list is reset, so each successful fetch starts from an empty
                        // layout.
                        parentRoot.Children.Clear();
                        taskStack.Clear();
                        PRN_Tasks.Clear();
                        PRN_TasksQueID.Clear();
                        listInst.Clear();
                        existingSub.Clear();
                        parentTaskStack.Children.Clear();
                        for (int i = 0; i < jsonResponse.servicesListBOList.Length; i++)
                        {
                            
                            // Type "I" items go to listInst and get no row. Type "T" items become
                            // rows: PRN ones in the PRN frame, the rest grouped by subCatId
                            // through createLayout.
                            if (jsonResponse.servicesListBOList[i].type.Equals("I"))
                            {
                                listInst.Add(jsonResponse.servicesListBOList[i].questions.ToString());
                            }
                            else if (jsonResponse.servicesListBOList[i].type.Equals("T"))
                            {
                                if (!string.IsNullOrWhiteSpace(jsonResponse.servicesListBOList[i].PRN))
                                {
                                    PRN_Tasks.Add(jsonResponse.servicesListBOList[i].questions);
                                    PRN_TasksQueID.Add(jsonResponse.servicesListBOList[i].queId);
                                }
                                else
                                {
                                    int isExist = existingSub.IndexOf(jsonResponse.servicesListBOList[i].subCatId);
                                    await createLayout(jsonResponse.servicesListBOList[i], isExist);
                                }
                            }
                        }

                        // Same PRN frame as the offline build. It is created only after all
                        // grouped frames so existingSub indices stay aligned with parentTaskStack.
                        if (PRN_Tasks.Count > 0)
                        {
                            Frame frmP3 = new Frame()
                            {
                                HasShadow = false
                            };
                            frmP3.BorderColor = Color.FromHex("#393f4d");
                            frmP3.Margin = new Thickness(0, 0, 0, 10);
                            frmP3.BackgroundColor = Color.White;
                            Frame frame = frmP3;

                            StackLayout sblP = new StackLayout();
                            Label lblP1 = new Label { Text = AppResources.lbl_PRN, FontAttributes = FontAttributes.Bold };
                            lblP1.TextColor = Color.FromHex("#393f4d");
                            lblP1.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;
                            Label lbl_name = lblP1;
                            sblP.Children.Add(lbl_name);
                            for (int i = 0; i < PRN_Tasks.Count; i++)
                            {
                                StackLayout sblP2 = new StackLayout
                                {
                                    Margin = new Thickness(3)
                                };
                                StackLayout sklp2 = sblP2;
                                sblP.Children.Add(sklp2);

                                StackLayout sblP3 = new StackLayout
                                {
                                    Margin = new Thickness(5)
                                };
                                StackLayout stackP3 = sblP3;
                                sblP2.Children.Add(stackP3);

                                Label lblP2 = new Label
                                {
                                    Text = PRN_Tasks[i],
                                    Margin = new Thickness(5),
                                    FontSize = 15
                                };
                                Label lbl_body = lblP2;
                                stackP3.Children.Add(lbl_body);


                                StackLayout sblP4 = new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal
                                };
                                StackLayout stackP4 = sblP4;
                                stackP3.Children.Add(stackP4);

                                StackLayout sblP5 = new StackLayout
                                {
                                };
                                StackLayout stackP5 = sblP5;
                                Button btnYes = new Button
                                {
                                    Text = AppResources.btn_Yes,
                                    ClassId = PRN_TasksQueID[i],
                                    WidthRequest = 100,
                                    HeightRequest = 40,
                                    TextColor = Color.FromHex("#468705"),
                                    BackgroundColor = Color.FromHex("#def7c5"),
                                    StyleId = "YesPRN",

                                };
                                btnYes.Clicked += this.btnYes;
                                stackP5.Children.Add(btnYes);
                                stackP4.Children.Add(stackP5);

                                taskStack.Add(stackP3);
                            }
                            frame.Content = sblP;
                            parentTaskStack.Children.Add(frame);

                        }

                        parentRoot.Children.Add(parentTaskStack);
                        parentRoot.Children.Add(btnSaveTask);

                        // Runs after the rows exist, since it colours buttons found through
                        // taskStack.
                        await CallGetSelectedTask();
                    }
                    // With a code other than "102", the layout is left as it was and only the
                    // indicator is hidden.
                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask" } });
            }
        }
        /// <summary>
        /// Online counterpart of createLayoutOffline, taking a ClockInTaskModel with lower-case
        /// member names. The frame rule, row shape, vital flag in StyleId and taskStack entry are
        /// the same.
        /// </summary>
        public async Task createLayout(ClockInTaskModel task, int isExist)
        {
            try
            {
                if (isExist < 0)
                {
                    existingSub.Add(task.subCatId);
                    Frame frmP3 = new Frame()
                    {
                        HasShadow = false
                    };
                    frmP3.BorderColor = Color.FromHex("#393f4d");
                    frmP3.Margin = new Thickness(0, 0, 0, 10);
                    frmP3.BackgroundColor = Color.White;
                    Frame frame = frmP3;

                    StackLayout sblP = new StackLayout();
                    Label lblP1 = new Label { Text = task.subCategory, FontAttributes = FontAttributes.Bold };
                    lblP1.TextColor = Color.FromHex("#393f4d");
                    lblP1.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;
                    Label lbl_name = lblP1;
                    sblP.Children.Add(lbl_name);

                    StackLayout sblP2 = new StackLayout
                    {
                        Margin = new Thickness(3)
                    };
                    StackLayout sklp2 = sblP2;
                    sblP.Children.Add(sklp2);

                    StackLayout sblP3 = new StackLayout
                    {
                        Margin = new Thickness(5)
                    };
                    StackLayout stackP3 = sblP3;
                    sblP2.Children.Add(stackP3);

                    Label lblP2 = new Label
                    {
                        Text = task.questions,
                        ClassId = task.queId,
                        Margin = new Thickness(5),
                        FontSize = 15
                    };
                    Label lbl_body = lblP2;
                    stackP3.Children.Add(lbl_body);

                    StackLayout sblP4 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    StackLayout stackP4 = sblP4;
                    stackP3.Children.Add(stackP4);

                    StackLayout sblP5 = new StackLayout
                    {
                    };
                    StackLayout stackP5 = sblP5;
                    Button btnYes = new Button
                    {
                        Text = AppResources.btn_Yes,
                        ClassId = task.queId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.FromHex("#468705"),
                        BackgroundColor = Color.FromHex("#def7c5"),
                        StyleId = task.vitalFlag,
                    };
                    btnYes.Clicked += this.btnYes;
                    stackP5.Children.Add(btnYes);
                    stackP4.Children.Add(stackP5);

                    StackLayout sblP6 = new StackLayout
                    {
                    };
                    StackLayout stackP6 = sblP6;
                    Button btnNo = new Button
                    {
                        Text = AppResources.btn_No,
                        ClassId = task.queId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.OrangeRed,
                        BackgroundColor = Color.FromHex("#FFE7F4")
                    };
                    btnNo.Clicked += btnCancel;
                    stackP6.Children.Add(btnNo);
                    stackP4.Children.Add(stackP6);

                    parentTaskStack.Children.Add(frame);
                    frame.Content = sblP;

                    taskStack.Add(stackP3);
                }
                else
                {
                    StackLayout sblP = (StackLayout)((Frame)parentTaskStack.Children[isExist]).Content;
                    StackLayout sblP2 = new StackLayout
                    {
                        Margin = new Thickness(3)
                    };
                    StackLayout sklp2 = sblP2;
                    sblP.Children.Add(sklp2);

                    StackLayout sblP3 = new StackLayout
                    {
                        Margin = new Thickness(5)
                    };
                    StackLayout stackP3 = sblP3;
                    sblP2.Children.Add(stackP3);

                    Label lblP2 = new Label
                    {
                        Text = task.questions,
                        ClassId = task.queId,
                        Margin = new Thickness(5),
                        FontSize = 15
                    };
                    Label lbl_body = lblP2;
                    stackP3.Children.Add(lbl_body);

                    StackLayout sblP4 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    StackLayout stackP4 = sblP4;
                    stackP3.Children.Add(stackP4);

                    StackLayout sblP5 = new StackLayout
                    {
                    };
                    StackLayout stackP5 = sblP5;
                    Button btnYes = new Button
                    {
                        Text = AppResources.btn_Yes,
                        ClassId = task.queId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.FromHex("#468705"),
                        BackgroundColor = Color.FromHex("#def7c5"),
                        StyleId = task.vitalFlag,
                    };
                    btnYes.Clicked += this.btnYes;
                    stackP5.Children.Add(btnYes);
                    stackP4.Children.Add(stackP5);

                    StackLayout sblP6 = new StackLayout
                    {
                    };
                    StackLayout stackP6 = sblP6;
                    Button btnNo = new Button
                    {
                        Text = AppResources.btn_No,
                        ClassId = task.queId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.OrangeRed,
                        BackgroundColor = Color.FromHex("#FFE7F4")
                    };
                    btnNo.Clicked += btnCancel;
                    stackP6.Children.Add(btnNo);
                    stackP4.Children.Add(stackP6);

                    taskStack.Add(stackP3);
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask" } });
            }
        }
        /// <summary>
        /// The answers are saved alike for every client of the shift, so the first client's
        /// record holds them.
        /// </summary>
        public async Task CallGetSelectedTask()
        {
            try
            {
                // The done lists are cleared on each call so their indexes refer only to the
                // latest saved answers.
                doneActivityName.Clear();
                doneActivityStatus.Clear();
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    using (HttpClient client = new HttpClient())
                    {
                        var postValues = new FormUrlEncodedContent(new[]
                       {
                    new KeyValuePair<string, string>("jwtToken", Settings.SessionId),
                    new KeyValuePair<string, string>("clientUUID" , Facility_Clients.shiftDetails_List[0].uuid),
                    new KeyValuePair<string, string>("appointmentIds",Facility_Clients.shiftDetails_List[0].appointmentId),
                });

                        var response = await client.PostAsync(Constants.baseUrl + Constants.getSelectedCareTask, postValues);
                        response.EnsureSuccessStatusCode();
                        var content = await response.Content.ReadAsStringAsync();

                        ToDo_Well.JsonResponseGetClockStatus jsonResponse = JsonConvert.DeserializeObject<ToDo_Well.JsonResponseGetClockStatus>(content);

                        var responseCode = jsonResponse.ResponseCode;

                        Analytics.Client.Track(Settings.MobilePhone, ("Response of WS " + Constants.getSelectedCareTask), new Properties() { { "User Email", Settings.Email },
                        { "Response Message", jsonResponse.ResponseMessage }, { "Response Code", jsonResponse.ResponseCode }, { "Response Json", content } });
                        // On "102", only the first care log's activities are read. Matching below
                        // is by question text, so two tasks with the same wording take the same
                        // colour.
                        if (responseCode.Equals("102"))
                        {
                            for (int i = 0; i < jsonResponse.careLogList[0].activityList.Length; i++)
                            {
                                doneActivityName.Add(jsonResponse.careLogList[0].activityList[i].activityName);
                                doneActivityStatus.Add(jsonResponse.careLogList[0].activityList[i].activityStatus);
                            }

                            // For each built row, stackP4 here is the row's inner stack from
                            // taskStack. Its first child is the question label and its second is
                            // the horizontal button row (named stackP6), whose first and second
                            // children hold the Yes and No buttons.
                            for (int i = 0; i < taskStack.Count; i++)
                            {
                                StackLayout stackP4 = taskStack[i];
                                Label lbl_name = (Label)(taskStack[i].Children[0]);

                                int index = doneActivityName.IndexOf(lbl_name.Text);
                                if (index >= 0)
                                {
                                    StackLayout stackP6 = (StackLayout)stackP4.Children[1];
                                    Button btnYes;
                                    btnYes = (Button)((StackLayout)stackP6.Children[0]).Children[0];
                                    // A "yes" status fills Yes. Any other status fills No, but
                                    // only for rows not in PRN_Tasks, since PRN rows have no No
                                    // button to index. Example: "nochoice" on a PRN row leaves it
                                    // unfilled.
                                    if (doneActivityStatus[index].Equals("yes"))
                                    {
                                        btnYes.BackgroundColor = Color.FromHex("#468705");
                                        btnYes.TextColor = Color.White;
                                    }
                                    else if (PRN_Tasks.IndexOf(lbl_name.Text) < 0)
                                    {
                                        Button btnNo = (Button)((StackLayout)stackP6.Children[1]).Children[0];
                                        btnNo.BackgroundColor = Color.OrangeRed;
                                        btnNo.TextColor = Color.White;
                                    }
                                }
                            }
                        }
                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsRunning = false;
                        actIndicator2.IsVisible = false;
                    }
                }
                else
                {
                    // Offline, the answers come from the first stored SelectedTask for the first
                    // client's appointment.
                    var lstTasks = await dbOffline.GetSelectedTasks(Facility_Clients.shiftDetails_List[0].appointmentId);
                    List<SelectedTask> lstTask = lstTasks.ToList();

                    if (lstTask.ToList().Count > 0)
                    {

                        var selTask = lstTask.ToList()[0];
                        var listSelected = selTask.ListTaskYesNo;
                        // The stored list becomes the pending list, so a later save resends
                        // earlier offline answers together with new ones; the online branch leaves
                        // selectedTaskList untouched.
                        selectedTaskList = listSelected;
                        if (listSelected.Count > 0)
                        {
                            for (int i = 0; i < listSelected.Count; i++)
                            {
                                // Stored answers keep only activityId, so the row's name is looked
                                // up locally to match against the label text.
                                var lstActName = await dbOffline.GetActivityTaskName(listSelected[i].activityId);
                                doneActivityName.Add(lstActName);
                                doneActivityStatus.Add(listSelected[i].activityStatus);
                            }

                            for (int i = 0; i < taskStack.Count; i++)
                            {
                                StackLayout stackP4 = taskStack[i];
                                Label lbl_name = (Label)(taskStack[i].Children[0]);

                                int index = doneActivityName.IndexOf(lbl_name.Text);
                                if (index >= 0)
                                {
                                    StackLayout stackP6 = (StackLayout)stackP4.Children[1];
                                    Button btnYes;
                                    btnYes = (Button)((StackLayout)stackP6.Children[0]).Children[0];
                                    if (doneActivityStatus[index].Equals("yes"))
                                    {
                                        btnYes.BackgroundColor = Color.FromHex("#468705");
                                        btnYes.TextColor = Color.White;
                                    }
                                    else if (PRN_Tasks.IndexOf(lbl_name.Text) < 0)
                                    {
                                        Button btnNo = (Button)((StackLayout)stackP6.Children[1]).Children[0];
                                        btnNo.BackgroundColor = Color.OrangeRed;
                                        btnNo.TextColor = Color.White;
                                    }
                                }
                            }
                        }
                    }


                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;

                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask" } });
            }
        }
        /// <summary>
        /// Records one answer. It colours the tapped button and its partner, then upserts a
        /// GetActivityTaskList entry into selectedTaskList. It uses strStatus, strReason and
        /// unitTime as they stand, so callers set strStatus first. Nothing is sent here;
        /// SaveAllSelectedTask does that.
        /// </summary>
        public async Task CallServiceYesNo(string quesId, Button btn)
        {
            try
            {
                // btn.Parent is the button's own small stack, and its Parent is the horizontal
                // row, whose children 0 and 1 hold the Yes and No stacks.
                StackLayout stackP3 = (StackLayout)btn.Parent.Parent;
                // The side is chosen by comparing the button text with the Yes resource, not by
                // strStatus. So a PRN "nochoice" still fills the button, and btnYes undoes that
                // afterwards.
                if (btn.Text.Equals(AppResources.btn_Yes))
                {
                    btn.TextColor = Color.White;
                    btn.BackgroundColor = Color.FromHex("#468705");
                    // PRN rows have no second child, so this lookup throws there and is caught,
                    // leaving only the Yes button changed.
                    try
                    {
                        Button btnP3_2 = (Button)((StackLayout)stackP3.Children[1]).Children[0];
                        btnP3_2.TextColor = Color.OrangeRed;
                        btnP3_2.BackgroundColor = Color.FromHex("#FFE7F4");
                    }
                    catch (Exception)
                    { }
                }
                else
                {
                    btn.TextColor = Color.White;
                    btn.BackgroundColor = Color.OrangeRed;
                    Button btnP3_2 = (Button)((StackLayout)stackP3.Children[0]).Children[0];
                    btnP3_2.TextColor = Color.FromHex("#468705");
                    btnP3_2.BackgroundColor = Color.FromHex("#def7c5");

                }

                Garsania.Models.RequestJSON.GetActivityTaskList request_AddTask = new Garsania.Models.RequestJSON.GetActivityTaskList();
                request_AddTask.activityId = quesId;
                request_AddTask.activityStatus = strStatus;
                // A blank or non-numeric unitTime leaves activityDuration unset; "15" gives 15.
                if (!string.IsNullOrWhiteSpace(unitTime.Text))
                {
                    try
                    {
                        request_AddTask.activityDuration = int.Parse(unitTime.Text);
                    }
                    catch(Exception)
                    {
                    }
                }
                if (!string.IsNullOrWhiteSpace(strReason))
                {
                    request_AddTask.activityReason = strReason;
                }
                else
                {
                    request_AddTask.activityReason = "";
                }
                // isPRN is set only for ids in PRN_TasksQueID and stays unset otherwise.
                if(PRN_TasksQueID.IndexOf(quesId) >= 0)
                {
                    request_AddTask.isPRN = "yes";
                }

                // An earlier entry for the same activityId is removed before the new one is added,
                // so the list keeps only the latest answer. Example: No on Q12 with "Client
                // refused", then Yes on Q12, leaves one entry with Q12, "yes" and reason "".
                List<GetActivityTaskList> selectedTask = selectedTaskList.Where(arg => arg.activityId.Equals(request_AddTask.activityId)).ToList();
                if (selectedTask.Count > 0)
                {
                    selectedTaskList.Remove(selectedTask[0]);
                }
                selectedTaskList.Add(request_AddTask);

                // Both inputs are cleared so the next answer starts with no duration and no
                // reason.
                unitTime.Text = "";

                strReason = string.Empty;

            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "CommunityTask" } });
            }
        }
    }
}
