/*
 * Builds the yes/no question cards on the shift to-do page and handles taps on their Yes button.
 * createYesNoTask (from a ClockInTaskModel) and bindTodoYesNoTask (from a local-database YesNoTask
 * row) build the same nesting of Frame, StackLayout, question Label and Yes/No buttons. A negative
 * isExist starts a new card for the subcategory; otherwise the question is added to the card
 * already at that index of parentTaskStack. Each Yes button carries the question id in ClassId and
 * the task's vital flag in StyleId, and btnYes uses these to decide what to do. Exceptions are
 * reported to Segment analytics and then swallowed.
 */
using System;
using System.Threading.Tasks;
using Garsania.Helpers;

using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class ToDo_Well : ContentPage
    {
        /// <summary>
        /// Handles Yes on any question. If the current shift records task time, it only shows an
        /// overlay. Otherwise the button's StyleId chooses one of three paths: toggle a PRN answer,
        /// save all answers and open the vitals page, or mark the question as yes.
        /// </summary>
        private async void btnYes(object sender, EventArgs e)
        {
            try
            {
                // Kept in a page field because the overlay path returns without saving anything,
                // so the tapped button must stay reachable once this handler has finished.
                btnYesClicked = (Button)sender;
                var elements = ((Button)sender).BindingContext;

                // The comparison is ordinal and case-sensitive, so only the exact text "yes" opens
                // the overlay. A null isTaskTimeRecord throws here and ends up in the catch block.
                if (Shift_Summaries.shiftDetails_List[indexValue].isTaskTimeRecord.Equals("yes"))
                {
                    // Climbs Button → btnstackYes → bottomstack → stackic and reads
                    // stackic.Children[0], which is the question label. This works only while the
                    // builders below add the question label first in stackic and keep the buttons
                    // nested two layouts deep.
                    string taskName = ((Label)((StackLayout)((StackLayout)((StackLayout)((Button)sender).Parent).Parent).Parent).Children[0]).Text;
                    lbl_taskName.Text = taskName;
                    overlay_taskYes.IsVisible = true;
                }
                else
                {
                    // StyleId holds the task's vital flag. A null or blank flag skips the checks
                    // below and uses the plain "yes" path at the end.
                    if (!string.IsNullOrWhiteSpace(((Button)sender).StyleId))
                    {
                        // PRN questions toggle. Tapping an already selected Yes clears the answer,
                        // and tapping an unselected one sets it.
                        if (((Button)sender).StyleId.Equals("YesPRN"))
                        {
                            // The dark green background marks the button as selected. Any other
                            // background counts as unselected, including the light default set
                            // when the button is built.
                            if (((Button)sender).BackgroundColor == Color.FromHex("#468705"))
                            {
                                // Sends "nochoice" first, then sets the light green background and
                                // dark green text again. This keeps the button's look in step with
                                // the cleared answer.
                                strStatus = "nochoice";
                                // ClassId holds the question id assigned when the button was
                                // created.
                                await ToDo_Well_DoTask(((Button)sender), ((Button)sender).ClassId);
                                ((Button)sender).BackgroundColor = Color.FromHex("#def7c5");
                                ((Button)sender).TextColor = Color.FromHex("#468705");
                            }
                            else
                            {
                                strStatus = "yes";
                                await ToDo_Well_DoTask(((Button)sender), ((Button)sender).ClassId);
                            }
                            // Set on both PRN branches, whether the answer was cleared or chosen.
                            isSaved = true;
                        }
                        else if (((Button)sender).StyleId.Equals("yes"))
                        {


                            // With the flag "yes", all selected answers are saved and the vitals
                            // page opens for the same shift index. strStatus and isSaved are left
                            // unchanged on this path.
                            SaveAllSelectedTask(true);
                            await Navigation.PushAsync(new Vitals_Wellness(indexValue));

                        }
                        else
                        {
                            // Any other non-blank flag is treated the same as a blank one: the
                            // question is recorded as "yes".
                            isSaved = true;
                            strStatus = "yes";
                            await ToDo_Well_DoTask(((Button)sender), ((Button)sender).ClassId);

                        }
                    }
                    else
                    {
                        isSaved = true;
                        strStatus = "yes";
                        await ToDo_Well_DoTask(((Button)sender), ((Button)sender).ClassId);

                    }

                }

            }
            catch (Exception ex)
            {
                // Logged under the phone number in the local settings and not rethrown. An
                // exception escaping an async void handler would otherwise be raised on the UI
                // context.
                Segment.Analytics.Client.Track(
                    LocalDB.Settings.MobilePhone,
                    "Exception",
                    new Segment.Model.Properties() {
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "ToDo_Well" }
                    }
                );
            }
        }

        /// <summary>
        /// Adds one question row from a clock-in task model. isExist &lt; 0 creates a new bordered
        /// card headed by the subcategory name. A value of 0 or more is used as the index of an
        /// existing card in parentTaskStack. No await appears in the body, so the returned task is
        /// already finished when the method returns.
        /// </summary>
        private async Task createYesNoTask(ClockInTaskModel task, int isExist)
        {
            try
            {
                if (isExist < 0)
                {
                    // Records the subcategory once, at the moment its card is created. Rows added
                    // to an existing card do not record it again.
                    existingSub.Add(task.subCatId);
                    var frame = new Frame
                    {
                        HasShadow = false

                    };
                    frame.BorderColor = Color.FromHex("#393f4d");
                    frame.Margin = new Thickness(0, 0, 0, 10);
                    frame.BackgroundColor = Color.White;
                    var stack = new StackLayout();
                    var subCatName = new Label
                    {
                        Text = task.subCategory,
                        FontAttributes = FontAttributes.Bold
                    };
                    subCatName.TextColor = Color.FromHex("#393f4d");
                    // The header is two points larger than the platform's default label size, so
                    // it stands out from the 15-point questions.
                    subCatName.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2;
                    stack.Children.Add(subCatName);
                    // Every question gets its own stackinner/stackic pair. btnYes depends on this
                    // nesting depth when it walks up to the question label.
                    var stackinner = new StackLayout
                    {
                        Margin = new Thickness(3,3,3,3)

                    };
                    stack.Children.Add(stackinner);
                    var stackic = new StackLayout
                    {
                        Margin = new Thickness(5, 5, 5, 5)

                    };
                    stackinner.Children.Add(stackic);
                    // Added to stackic before bottomstack, so it sits at Children[0], where btnYes
                    // reads the task name.
                    var question = new Label
                    {
                        Text = task.questions,
                        ClassId = task.queId,
                        Margin = new Thickness(5, 5, 5, 5),
                        FontSize = 15,

                    };
                    stackic.Children.Add(question);
                    var bottomstack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    stackic.Children.Add(bottomstack);

                    var btnstackYes = new StackLayout();

                    // StyleId carries vitalFlag, which chooses btnYes's path. The light green
                    // background is the unselected state that the PRN toggle compares against.
                    var btn1 = new Button
                    {
                        Text = AppResources.btn_Yes,
                        ClassId = task.queId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.FromHex("#468705"),
                        BackgroundColor = Color.FromHex("#def7c5"),
                        StyleId = task.vitalFlag
                    };
                    // Both builders wire every Yes button to btnYes and every No button to
                    // btnCancel, so one handler pair serves all questions.
                    btn1.Clicked += btnYes;
                    btnstackYes.Children.Add(btn1);
                    bottomstack.Children.Add(btnstackYes);



                    var btnstackNo = new StackLayout();
                    var btn2 = new Button
                    {
                        Text = AppResources.btn_No,
                        ClassId = task.queId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.OrangeRed,
                        BackgroundColor = Color.FromHex("#FFE7F4")
                    };
                    btn2.Clicked += btnCancel;
                    btnstackNo.Children.Add(btn2);
                    bottomstack.Children.Add(btnstackNo);
                    // The frame is attached to the page before its Content is set. The else branch
                    // later finds this card again by its position in parentTaskStack.Children.
                    parentTaskStack.Children.Add(frame);
                    frame.Content = stack;
                    // An empty label placed after the buttons; stackic ends up with question,
                    // buttons, then this label.
                    var day = new Label
                    {

                        TextColor = Color.FromHex("#393f4d"),
                        FontSize = 15,
                    };
                    stackic.Children.Add(day);
                    // Collects each question's row so other page code can reach every row without
                    // walking the card tree.
                    taskStack.Add(stackic);
                }
                else
                {

                    // Assumes the child at isExist is a Frame whose Content is a StackLayout. A
                    // wrong index or type throws and is caught below, and the question is then not
                    // shown.
                    var item = (StackLayout)((Frame)parentTaskStack.Children[isExist]).Content;

                    var stackinner = new StackLayout
                    {
                        Margin = new Thickness(3, 3, 3, 3)

                    };
                    // Appended to the card's stack, so the new question appears below the header
                    // and any questions added earlier.
                    item.Children.Add(stackinner);
                    var stackic = new StackLayout
                    {
                        Margin = new Thickness(5, 5, 5, 5)

                    };

                    stackinner.Children.Add(stackic);
                    var question = new Label
                    {
                        Text = task.questions,
                        ClassId = task.queId,
                        Margin = new Thickness(5, 5, 5, 5),
                        FontSize = 15,

                    };
                    stackic.Children.Add(question);
                    var bottomstack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    stackic.Children.Add(bottomstack);

                    var btnstackYes = new StackLayout();

                    var btn1 = new Button
                    {
                        Text = AppResources.btn_Yes,
                        ClassId = task.queId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.FromHex("#468705"),
                        BackgroundColor = Color.FromHex("#def7c5"),
                        StyleId = task.vitalFlag
                    };
                    btn1.Clicked += btnYes;
                    btnstackYes.Children.Add(btn1);
                    bottomstack.Children.Add(btnstackYes);



                    var btnstackNo = new StackLayout();
                    var btn2 = new Button
                    {
                        Text = AppResources.btn_No,
                        ClassId = task.queId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.OrangeRed,
                        BackgroundColor = Color.FromHex("#FFE7F4")
                    };
                    btn2.Clicked += btnCancel;
                    btnstackNo.Children.Add(btn2);
                    bottomstack.Children.Add(btnstackNo);

                    var day = new Label
                    {

                        TextColor = Color.FromHex("#393f4d"),
                        FontSize = 15,
                    };
                    // Keeps the same child order as a new card, so both branches produce identical
                    // rows.
                    stackic.Children.Add(day);
                    taskStack.Add(stackic);
                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(
                    LocalDB.Settings.MobilePhone,
                    "Exception",
                    new Segment.Model.Properties() {
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "ToDo_Well" }
                    }
                );
            }
        }

        /// <summary>
        /// Same layout as createYesNoTask, but the data comes from a YesNoTask row in the local
        /// database. The difference is that rows built here get no empty label under the buttons,
        /// so stackic holds only the question and the button row.
        /// </summary>
        private async Task bindTodoYesNoTask(Garsania.LocalDB.Tables.YesNoTask task, int isExist)
        {
            try
            {
                if (isExist < 0)
                {
                    // Records the subcategory id in existingSub in the same way as
                    // createYesNoTask.
                    existingSub.Add(task.SubCatId);

                    var frame = new Frame
                    {
                        HasShadow = false

                    };
                    frame.BorderColor = Color.FromHex("#393f4d");
                    frame.Margin = new Thickness(0, 0, 0, 10);
                    frame.BackgroundColor = Color.White;
                    var stack = new StackLayout();
                    var subCatName = new Label
                    {
                        Text = task.SubCategory,
                        FontAttributes = FontAttributes.Bold
                    };
                    subCatName.TextColor = Color.FromHex("#393f4d");
                    subCatName.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 2;
                    stack.Children.Add(subCatName);
                    var stackinner = new StackLayout
                    {
                        Margin = new Thickness(3, 3, 3, 3)

                    };
                    stack.Children.Add(stackinner);
                    var stackic = new StackLayout
                    {
                        Margin = new Thickness(5, 5, 5, 5)

                    };
                    stackinner.Children.Add(stackic);
                    var question = new Label
                    {
                        Text = task.Questions,
                        ClassId = task.QueId,
                        Margin = new Thickness(5, 5, 5, 5),
                        FontSize = 15,

                    };
                    stackic.Children.Add(question);
                    var bottomstack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    stackic.Children.Add(bottomstack);

                    var btnstackYes = new StackLayout();

                    // As in createYesNoTask, StyleId carries the stored VitalFlag, so rows loaded
                    // from the local database take the same btnYes paths.
                    var btn1 = new Button
                    {
                        Text = AppResources.btn_Yes,
                        ClassId = task.QueId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.FromHex("#468705"),
                        BackgroundColor = Color.FromHex("#def7c5"),
                        StyleId = task.VitalFlag
                    };
                    btn1.Clicked += btnYes;
                    btnstackYes.Children.Add(btn1);
                    bottomstack.Children.Add(btnstackYes);



                    var btnstackNo = new StackLayout();
                    var btn2 = new Button
                    {
                        Text = AppResources.btn_No,
                        ClassId = task.QueId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.OrangeRed,
                        BackgroundColor = Color.FromHex("#FFE7F4")
                    };
                    btn2.Clicked += btnCancel;
                    btnstackNo.Children.Add(btn2);
                    bottomstack.Children.Add(btnstackNo);
                    // Attached before its content is set, as in createYesNoTask, so later rows can
                    // find it by index.
                    parentTaskStack.Children.Add(frame);
                    frame.Content = stack;
                    taskStack.Add(stackic);
                }
                else
                {

                    // Uses the same index-and-cast lookup as createYesNoTask and fails the same
                    // way if the child is not a Frame holding a StackLayout.
                    var item = (StackLayout)((Frame)parentTaskStack.Children[isExist]).Content;

                    var stackinner = new StackLayout
                    {
                        Margin = new Thickness(3, 3, 3, 3)

                    };
                    item.Children.Add(stackinner);
                    var stackic = new StackLayout
                    {
                        Margin = new Thickness(5, 5, 5, 5)

                    };

                    stackinner.Children.Add(stackic);
                    var question = new Label
                    {
                        Text = task.Questions,
                        ClassId = task.QueId,
                        Margin = new Thickness(5, 5, 5, 5),
                        FontSize = 15,

                    };
                    stackic.Children.Add(question);
                    var bottomstack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    stackic.Children.Add(bottomstack);

                    var btnstackYes = new StackLayout();

                    var btn1 = new Button
                    {
                        Text = AppResources.btn_Yes,
                        ClassId = task.QueId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.FromHex("#468705"),
                        BackgroundColor = Color.FromHex("#def7c5"),
                        StyleId = task.VitalFlag
                    };
                    btn1.Clicked += btnYes;
                    btnstackYes.Children.Add(btn1);
                    bottomstack.Children.Add(btnstackYes);



                    var btnstackNo = new StackLayout();
                    var btn2 = new Button
                    {
                        Text = AppResources.btn_No,
                        ClassId = task.QueId,
                        WidthRequest = 100,
                        HeightRequest = 40,
                        TextColor = Color.OrangeRed,
                        BackgroundColor = Color.FromHex("#FFE7F4")
                    };
                    btn2.Clicked += btnCancel;
                    btnstackNo.Children.Add(btn2);
                    bottomstack.Children.Add(btnstackNo);

                    // Only the new question row is added here. No frame is added to
                    // parentTaskStack in this branch.
                    taskStack.Add(stackic);
                }
            }

            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(
                    LocalDB.Settings.MobilePhone,
                    "Exception",
                    new Segment.Model.Properties() {
                        { "Exception ", ex.StackTrace },
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "ToDo_Well" }
                    }
                );
            }
        }
    }
}
