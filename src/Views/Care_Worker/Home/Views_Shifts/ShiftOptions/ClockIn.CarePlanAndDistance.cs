/*
 * Loads the care plan for the selected shift, builds the clock-in page from it, and shows the
 * notice that blocks clock-in by distance. CallClockinCareplanms posts the shift's identifiers to
 * the care plan service and logs the reply. It then refreshes the clock-in state from the service
 * or the local record. On response code "102" it adds task, instruction, PRN, notes and goals
 * frames, the confirmation row and the clock-in button to the page's layouts; any other code or
 * any exception shows an alert and pops the page. The shift is always read from
 * Shift_Summaries.shiftDetails_List at indexValue, and CheckDistance only toggles two popups and
 * fills the disabled message.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Resources;
using Garsania.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Garsania.Models;
using Garsania.Models.ResponseJSON;
using Syncfusion.XForms.Buttons;
using Position = Xamarin.Forms.Maps.Position;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class ClockIn : ContentPage
    {
        /// <summary>
        /// Appends to root_Task, root_Instruct, root and parent without clearing them, so it
        /// expects those layouts to start empty. In particular root_Task must hold nothing before
        /// its heading, because the grouping below finds frames by position. The awaits resume on
        /// the caller's context, so starting it from the UI thread keeps all view changes there.
        /// </summary>
        async Task CallClockinCareplanms()
        {
            try
            {
                // Shown before the request so the wait covers both the care plan call and the
                // clock-in refresh.
                actIndicator2.IsVisible = true;
                // The client is created for this call only and disposed when the using block ends,
                // after all the layout work below.
                using (var httpClient = new HttpClient())
                {
                    // The form carries the shift's caregiver, the stored session and the
                    // appointment; the patientId field is filled from the shift's uuid.
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("caregiverUUID", Shift_Summaries.shiftDetails_List [indexValue].caregiverUUID),
                        new KeyValuePair<string, string>("sessionId",LocalDB.Settings.SessionId),
                        new KeyValuePair<string, string>("patientId", Shift_Summaries.shiftDetails_List[indexValue].uuid),
                        new KeyValuePair<string, string>("appointmentId", Shift_Summaries.shiftDetails_List[indexValue].appointmentId),
                    });

                    // The endpoint is the base URL and the care plan path joined as plain strings,
                    // so the constants must fit together without an extra separator.
                    var response = await httpClient.PostAsync(Constants.baseUrl + Constants.getPlanofCareApt, formContent);
                    // A non-2xx status throws here, so nothing below runs and the catch handles
                    // it.
                    response.EnsureSuccessStatusCode();
                    string resultStr = await response.Content.ReadAsStringAsync();
                    JsonResponse_CarePlanModel  jR_GetCare;
                    
                    
                    // Only responseCode, servicesListBOList, notes and goals of the parsed reply
                    // are used below.
                    jR_GetCare = JsonConvert.DeserializeObject<JsonResponse_CarePlanModel >(resultStr);
                    string responseCode = jR_GetCare.responseCode;
                    // The raw body and code are logged before the code is checked, so both found
                    // and not-found replies are recorded.
                    Segment_Analytics.Segment_Webservice(Constants.getPlanofCareApt, responseCode, resultStr, "");
                    // The check-in status is read and the button set from it as soon as the care
                    // plan response is read, before responseCode is checked; nothing is recorded.
                    // The network check picks the online service or the offline record.
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        await getClockedInFromSer();
                    }
                    else
                    {
                        await fetchCheckedInData();
                    }
                    // Only the exact string "102" counts as a found plan; any other value,
                    // including null, takes the else branch and leaves the page.
                    if (responseCode == "102")
                    {
                        // tasklist and instruct keep each subCatId in first-seen order, so
                        // position i in a list matches the frame at Children[i + 1] of its layout.
                        List<string> tasklist = new List<string>();
                        List<string> instruct = new List<string>();
                        // Questions of PRN items are held here and shown together after the loop,
                        // not in their subcategory frames.
                        List<string> prnList = new List<string>();   
                        Label lbl_taskheading = new Label { Text = AppResources.lbl_CareTask, FontAttributes = FontAttributes.Bold };
                        lbl_taskheading.TextColor = Color.FromHex("#393f4d");
                        lbl_taskheading.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;

                        // The heading ends at the medium size plus 3; for example, a medium size
                        // of 17 gives 20.
                        lbl_taskheading.FontSize = lbl_taskheading.FontSize + 1;
                        // Added before any frame, so the heading is child 0 of root_Task; this is
                        // why the lookups below add 1 to the list index.
                        root_Task.Children.Add(lbl_taskheading);
                        Label lbl_instructheading = new Label { Text = AppResources.lbl_CareDetails, FontAttributes = FontAttributes.Bold };
                        lbl_instructheading.TextColor = Color.FromHex("#393f4d");
                        lbl_instructheading.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;

                        lbl_instructheading.FontSize = lbl_instructheading.FontSize + 1;
                        // Same layout as the task heading, placed as child 0 of root_Instruct for
                        // the same index offset.
                        root_Instruct.Children.Add(lbl_instructheading);

                        // Items are handled in reply order, which fixes both frame order and
                        // question order inside each frame.
                        foreach (Json_GetCarePlan list in jR_GetCare.servicesListBOList)
                        {
                            // A case-sensitive match on "T" sends an item to tasks; every other
                            // type goes to the instructions layout.
                            if (list.type.Equals("T"))
                            {
                                // A non-blank PRN value routes the item to the PRN list only, so
                                // its subcategory and notes are not shown.
                                if (!string.IsNullOrWhiteSpace(list.PRN))
                                {
                                    prnList.Add(list.questions);
                                }
                                else
                                {
                                    // root_Task becomes visible only once a non-PRN task arrives
                                    // or the PRN frame is added; otherwise only the hidden heading
                                    // is in it.
                                    root_Task.IsVisible = true;
                                    // A negative index means this subCatId has no frame yet, so a
                                    // new frame is made; otherwise the item joins the existing
                                    // one.
                                    int index = tasklist.IndexOf(list.subCatId);
                                    if (index < 0)
                                    {
                                        tasklist.Add(list.subCatId);
                                        Frame myFrame = new Frame
                                        {
                                            HasShadow = false,
                                        };
                                        
                                        myFrame.BorderColor = Color.FromHex("#218fcc");
                                        myFrame.Margin = new Thickness(0, 0, 0, 10);
                                        myFrame.BackgroundColor = Color.White;
                                        StackLayout stackParentioner = new StackLayout();
                                        // The subcategory title comes from the first item of the
                                        // group; later items with the same subCatId add only their
                                        // question and notes.
                                        Label lbl_desc = new Label { Text = list.subCategory, FontAttributes = FontAttributes.Bold ,FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2};

                                        Label lbl_question = new Label { Text = list.questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                        lbl_question.Margin = new Thickness(10, 0, 10, 0);
                                        stackParentioner.Children.Add(lbl_desc);
                                        stackParentioner.Children.Add(lbl_question);
                                      
                                        // Notes are optional; a blank or null value adds no line.
                                        if (!string.IsNullOrWhiteSpace(list.notes))
                                        {
                                            Label lbl_notes = new Label { Text = AppResources.lbl_Notes + list.notes};
                                            lbl_notes.TextColor = Color.Black;
                                            lbl_notes.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                            lbl_notes.Margin = new Thickness(10, 0, 10, 0);
                                            stackParentioner.Children.Add(lbl_notes);
                                        }
                                   
                                        myFrame.Content = stackParentioner;
                                        root_Task.Children.Add(myFrame);
                                    }
                                    else
                                    {
                                        // Example: items with subCatId 5, 7, 5 give tasklist [5,
                                        // 7] and children [heading, frame5, frame7]; the third
                                        // item finds index 0 and appends to Children[1], frame5.
                                        StackLayout stackToAdd = (StackLayout)((Frame)root_Task.Children[index + 1]).Content;
                                        Label lbl_question = new Label { Text = list.questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                        lbl_question.Margin = new Thickness(10, 0, 10, 0);
                                        if (!string.IsNullOrWhiteSpace(list.notes))
                                        {
                                            // When an item has notes, its notes line follows its
                                            // own question.
                                            stackToAdd.Children.Add(lbl_question);
                                            stackToAdd.Children.Add(new Label { Text = AppResources.lbl_Notes + list.notes, TextColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) });
                                        }
                                        else
                                        {
                                            stackToAdd.Children.Add(lbl_question);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // root_Instruct is shown as soon as any non-task item arrives,
                                // whether or not it starts a new frame.
                                root_Instruct.IsVisible = true;
                                // Grouping mirrors the task branch, using the instruct list and
                                // root_Instruct.
                                int index = instruct.IndexOf(list.subCatId);
                                if (index < 0)
                                {
                                    instruct.Add(list.subCatId);
                                    Frame myFrame = new Frame 
                                    {
                                        HasShadow = false,
                                    };
                                    myFrame.BorderColor = Color.FromHex("#218fcc");
                                    myFrame.Margin = new Thickness(0, 0, 0, 10);
                                    myFrame.BackgroundColor = Color.White;
                                    StackLayout stackParentioner = new StackLayout();
                                    Label lbl_desc = new Label { Text = list.subCategory, FontAttributes = FontAttributes.Bold, FontSize =Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2  };
                                    Label lbl_question = new Label { Text = list.questions, FontSize =Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                    lbl_question.Margin = new Thickness(10, 0, 10, 0);

                                    stackParentioner.Children.Add(lbl_desc);
                                    stackParentioner.Children.Add(lbl_question);
                                    if (!string.IsNullOrWhiteSpace(list.notes))
                                    {
                                        Label lbl_notes = new Label { Text = AppResources.lbl_Notes+ list.notes};
                                        lbl_notes.TextColor = Color.Black;
                                        lbl_notes.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                                        lbl_notes.Margin = new Thickness(10, 0, 10, 0);
                                        stackParentioner.Children.Add(lbl_notes);
                                    }

                                    myFrame.Content = stackParentioner;
                                    root_Instruct.Children.Add(myFrame);
                                }
                                else
                                {
                                    // Index + 1 skips the instructions heading, so this relies on
                                    // root_Instruct holding only that heading and the frames added
                                    // here, in order.
                                    StackLayout stackToAdd = (StackLayout)((Frame)root_Instruct.Children[index + 1]).Content;
                                    Label lbl_question = new Label { Text = list.questions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                    lbl_question.Margin = new Thickness(10, 0, 10, 0);
                                    if (!string.IsNullOrWhiteSpace(list.notes))
                                    {
                                        stackToAdd.Children.Add(lbl_question);
                                        stackToAdd.Children.Add(new Label { Text = AppResources.lbl_Notes + list.notes, TextColor = Color.Black, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), Margin = new Thickness(10, 0, 10, 0) });
                                    }
                                    else
                                    {
                                        stackToAdd.Children.Add(lbl_question);
                                    }

                                }
                            }
                        }

                       

                        // The PRN frame is added after the loop, so it comes after every task
                        // frame and does not shift the positions used for lookup.
                        if (prnList.Count > 0)
                        {
                            Frame myFrame = new Frame
                            {
                                HasShadow = false,
                            };
                            myFrame.BorderColor = Color.FromHex("#218fcc");
                            myFrame.Margin = new Thickness(0, 0, 0, 10);
                            myFrame.BackgroundColor = Color.White;
                            StackLayout stackDesc_Prn = new StackLayout();
                            Label lbl_caseprn = new Label { Text = AppResources.lbl_PRN, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                            stackDesc_Prn.Children.Add(lbl_caseprn);
                            // Each PRN question gets its own indented line in list order;
                            // duplicates are kept.
                            for (int i = 0; i < prnList.Count; i++)
                            {

                                Label lbl_question = new Label { Text = prnList[i], FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                                lbl_question.Margin = new Thickness(10, 0, 10, 0);
                                stackDesc_Prn.Children.Add(lbl_question);

                            }
                            myFrame.Content = stackDesc_Prn;
                            root_Task.Children.Add(myFrame);
                            root_Task.IsVisible = true;
                        }

                        // The plan-level notes go to root, not to the task or instruction layouts,
                        // and only when not blank.
                        if (!string.IsNullOrWhiteSpace(jR_GetCare.notes))
                        {
                            Frame myFrame = new Frame
                            {
                                HasShadow = false,
                            };
                            myFrame.BorderColor = Color.FromHex("#218fcc");
                            myFrame.Margin = new Thickness(0, 0, 0, 10);
                            myFrame.BackgroundColor = Color.White;
                            StackLayout stackcCase = new StackLayout();
                            Label lbl_case = new Label { Text = AppResources.lbl_Notes1, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                            Label lbl_casedetails = new Label { Text = jR_GetCare.notes, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                            lbl_casedetails.Margin = new Thickness(10, 0, 10, 0);
                            stackcCase.Children.Add(lbl_case);
                            stackcCase.Children.Add(lbl_casedetails);
                            myFrame.Content = stackcCase;
                            root.Children.Add(myFrame);
                        }
                        // Goals follow the notes frame in root, again only when not blank.
                        if (!string.IsNullOrWhiteSpace(jR_GetCare.goals))
                        {
                            Frame myFrame1 = new Frame
                            {
                                HasShadow = false,
                            };
                            myFrame1.BorderColor = Color.FromHex("#218fcc");
                            myFrame1.Margin = new Thickness(0, 0, 0, 10);
                            myFrame1.BackgroundColor = Color.White;
                            StackLayout stackGoals = new StackLayout();
                            Label lbl_goals = new Label { Text = AppResources.lbl_Goals1, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2 };
                            Label lbl_goalsdetail = new Label { Text = jR_GetCare.goals, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
                            lbl_goalsdetail.Margin = new Thickness(10, 0, 10, 0);
                            stackGoals.Children.Add(lbl_goals);
                            stackGoals.Children.Add(lbl_goalsdetail);
                            myFrame1.Content = stackGoals;
                            root.Children.Add(myFrame1);
                        }


                        string name = Shift_Summaries.shiftDetails_List[indexValue].careClientName;
                        // No space is inserted between the name and clockin_confirm_2, so that
                        // resource must carry any spacing or punctuation it needs.
                        string text = AppResources.clockin_confirm_1 + " " + name + AppResources.clockin_confirm_2;
                        // md2 is a field and is replaced on every successful load, so it always
                        // refers to the latest confirmation row.
                        md2 = new StackLayout { Orientation = StackOrientation.Horizontal };
                        // clockIn_Check is moved into this row as its first child, which the
                        // lookup in the clockedInAgree branch depends on.
                        md2.Children.Add(clockIn_Check);
                        Label lblname = new Label { Text = text };
                        lblname.TextColor = Color.Black;
                        lblname.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                        lblname.VerticalOptions = LayoutOptions.Center;
                        md2.Children.Add(lblname);
                        md2.Margin = new Thickness(5, 0, 5, 0);
                        // The tap recognizer is on the whole row, so tapping the text also reaches
                        // checkBoxStack_Tap.
                        md2.GestureRecognizers.Add(checkBoxStack_Tap);
                        root.Children.Add(md2);

                        // clockedInAgree is read only after the clock-in refresh above has been
                        // awaited.
                        if (clockedInAgree)
                        {
                            // The cast requires clockIn_Check to be a StackLayout whose first
                            // child is an Image; anything else throws and ends in the catch.
                            StackLayout stack = (StackLayout)md2.Children[0];
                            ((Image)stack.Children[0]).Source = "check_box_Checked.png";
                            // The recognizer is removed from the inner check box stack, not from
                            // md2, where it was added.
                            stack.GestureRecognizers.Remove(checkBoxStack_Tap);
                        }


                        // The clock-in button is attached only on the found-plan path; the other
                        // paths leave the page instead.
                        childStack.Children.Add(btnClockIn);
                        parent.Children.Add(childStack);
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_clockin_careplanError, AppResources.alert_ok);
                        // The event is keyed by the stored phone number and carries the
                        // appointment, client location, raw reply and code.
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Client's care plan not found", new Segment.Model.Properties
                        {
                            { "User Email", Settings.Email },
                            { "Appointment Id", Shift_Summaries.shiftDetails_List[indexValue].appointmentId },
                            { "Client Location Id", Shift_Summaries.shiftDetails_List[indexValue].clientLocation },
                            {"Response", resultStr },
                            {"ResponseCode",responseCode }
                        });
                        // Popping does not end this method: the nulling and the indicator change
                        // below still run after the page is removed.
                        await Navigation.PopAsync();

                    }
                    // Clearing these locals only drops references early; nothing reads them
                    // afterwards.
                    resultStr = null;
                    jR_GetCare = null;
                    responseCode = null;
                }
                // The indicator is hidden here on the normal path; the catch below hides it after
                // an exception.
                actIndicator2.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Every failure, including a non-success HTTP status from EnsureSuccessStatusCode,
                // a JSON error or a bad cast while building the layout, ends here: it is tracked,
                // shown, and the page is left as when the plan is not found.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties
                    {
                        { "Exception ", ex.StackTrace},
                        { "Exception Message ", ex.Message },
                        { "Exception Class ", "ClockIn"}
                    });
                // Hidden before the alert so the spinner does not stay up behind it.
                actIndicator2.IsVisible = false;
                // This message is a fixed English string, unlike the resource-based alerts
                // elsewhere in the method.
                await DisplayAlert(AppResources.alert_message, "The care plan could not be loaded, please try again later.", AppResources.alert_ok);
                await Navigation.PopAsync();


            }
        }

        /// <summary>
        /// Contains no await, so it finishes synchronously and returns an already completed Task;
        /// the catch swallows any exception from the view changes.
        /// </summary>
        async Task CheckDistance(double distanceMiles)
        {
            try
            {
                // The reason popup is hidden first so only the disabled-clock-in popup is visible.
                popupReasonAlertBox.IsVisible = false;
                popupClockInDisableAlertBox.IsVisible = true;
                // The distance is formatted with the current culture and no rounding, so 2.5 shows
                // as "2.5" or "2,5" depending on culture, and a value such as 1.23456789 prints in
                // full.
                lblClockInDisable.Text = "Your clock-in is disabled as you are " + distanceMiles.ToString() + " miles away from the client location.";
            }
            catch (Exception) { }
        }
    }
}
