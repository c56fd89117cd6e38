/*
 * Fetches the task list for the selected shift from the server and rebuilds the page from it.
 * getClockStatusMethod posts the shift's ids and the session id to one of two endpoints, chosen by
 * Options_Screen.isFacilityShift, and sends the parsed response to Segment. Only the response code
 * "102" starts a rebuild: the page's containers and lists are cleared, a client header is built in
 * clientDetails, type "I" items go to listInst, and type "T" items go either to createYesNoTask or
 * into one PRN frame of Yes buttons. The header, the task stack and the save button are then added
 * to parentRoot in that order, and clockInNow runs last. A busy indicator is shown for the whole
 * call and is hidden after normal completion and in the catch.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Resources;
using Garsania.Views.Care_Worker.Home.Views_Shifts;
using Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions;
using Newtonsoft.Json;
using Segment;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class ToDo_Well : ContentPage
    {
        /// <summary>
        /// Every failure is caught and tracked here instead of being thrown to the caller. This
        /// covers a non-success HTTP status, bad JSON, a null response code or an indexValue
        /// outside Shift_Summaries.shiftDetails_List.
        /// </summary>
        private async Task getClockStatusMethod()
        {
            try
            {
                // The overlay and spinner are shown before any network work, so the user sees
                // activity while the request and the rebuild run.
                indicatorLayout.IsVisible = true;
                actIndicator2.IsRunning = true;
                actIndicator2.IsVisible = true;
                // A new HttpClient is created for each call and disposed when this block ends,
                // after the response has been read and the page rebuilt.
                using (HttpClient client = new HttpClient())
                {
                    // All four fields come from the entry at indexValue in
                    // Shift_Summaries.shiftDetails_List. The patientId field is filled from that
                    // entry's uuid, not from a field of the same name.
                    var values = new FormUrlEncodedContent(new[] {
                        new KeyValuePair<string,string>("caregiverUUID",Shift_Summaries.shiftDetails_List[indexValue].caregiverUUID),
                        new KeyValuePair<string,string>("sessionId", Settings.SessionId),
                        new KeyValuePair<string,string>("patientId",Shift_Summaries.shiftDetails_List[indexValue].uuid),
                        new KeyValuePair<string,string>("appointmentId",Shift_Summaries.shiftDetails_List[indexValue].appointmentId)
                    });
                    // The form is the same for both endpoints, and both responses are parsed into
                    // JsonResponseGetClockStatus. Only the path that is added to Constants.baseUrl
                    // changes.
                    var CurrentService = Constants.getPlanofCareApt;
                    if (Options_Screen.isFacilityShift)
                        CurrentService = Constants.getFacilityPOCare;
                    var response = await client.PostAsync(Constants.baseUrl + CurrentService, values);
                    // A non-success status throws HttpRequestException here. That skips the
                    // parsing and the rebuild and goes straight to the catch, so the page keeps
                    // whatever it showed before.
                    response.EnsureSuccessStatusCode();
                    var result = await response.Content.ReadAsStringAsync();
                    // An empty body makes JsonConvert return null, and then reading ResponseCode
                    // on the next line throws into the catch.
                    var clockin_Loc = JsonConvert.DeserializeObject<JsonResponseGetClockStatus>(result);
                    var responseCode = clockin_Loc.ResponseCode;
                    // Each parsed response is tracked under the user's phone number before its
                    // code is checked, so answers that do not lead to a rebuild are logged as
                    // well. The raw JSON is included in the event.
                    Analytics.Client.Track(Settings.MobilePhone, "Response of WS " + CurrentService, new Segment.Model.Properties(){
                        { "User Email", Settings.Email},
                        { "Response Message", clockin_Loc.ResponseMessage},
                        { "Response Code", clockin_Loc.ResponseCode},
                        { "Response Json", result}
                    });
                    // Any code other than "102" leaves the page and its lists as they were, and
                    // only the indicator is hidden below. The Equals call throws if ResponseCode
                    // is null.
                    if (responseCode.Equals("102"))
                    {
                        // Everything that an earlier load added is removed first, so that calling
                        // this method again does not stack a second header, task list or set of
                        // grid columns. parentRoot is emptied as well, and the blocks below add
                        // back clientDetails, stackClockOut, parentTaskStack and btnSaveTask.
                        parentRoot.Children.Clear();
                        taskStack.Clear();
                        PRN_Tasks.Clear();
                        PRN_TasksQueID.Clear();
                        listInst.Clear();
                        existingSub.Clear();
                        parentTaskStack.Children.Clear();
                        clientDetails.Children.Clear();
                        clientDetails.ColumnDefinitions.Clear();
                        clientDetails.RowDefinitions.Clear();
                        // This try covers only the header. A bad start or end time makes
                        // DateTime.Parse throw, and the empty catch swallows it. The header is
                        // then left half built, but the tasks below are still loaded.
                        try
                        {
                            if (Options_Screen.isFacilityShift)
                            {
                                // Columns, rows and children were cleared above, so each successful
                                // reload gives clientDetails two columns and one row.
                                clientDetails.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });
                                // Column 0 (2*) holds the photo and column 1 (1*) holds the name
                                // and time. With 300 units of width before spacing, the photo
                                // column gets 200 and the text column gets 100.
                                clientDetails.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                                clientDetails.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                                // Facility shifts hide the clock-out stack and do not add it back
                                // to parentRoot, while the other branch adds it below the header.
                                stackClockOut.IsVisible = false;

                                // "hh:mm tt" gives a 12-hour clock with an AM/PM designator. A
                                // start at 14:05 and an end at 22:30 give " From 02:05 PM To 10:30
                                // PM".
                                Label timeLbl = new Label
                                {
                                    Text = " From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt"),
                                    TextColor = Color.Black,
                                    FontSize = 15
                                };

                                Label nameLbl = new Label
                                {
                                    Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName,
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = 20
                                };

                                var uri = "";
                                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl))
                                {
                                    uri = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
                                }
                                else
                                {
                                    // A blank imgUrl leaves a bare file name. new Uri rejects a
                                    // relative string with UriFormatException, so that case ends
                                    // in the catch below and uses the bundled image.
                                    uri = "sample_User.png";
                                }
                                ImageSource src = ImageSource.FromFile("sample_User.png");
                                try
                                {
                                    // A malformed imgUrl also throws and falls back to the same
                                    // file, so the frame always gets an image source.
                                    src = ImageSource.FromUri(new Uri(uri));
                                }
                                catch (Exception ignored)
                                {
                                    src = ImageSource.FromFile("sample_User.png");
                                }
                                // A radius of 50 on a 100 by 100 frame, together with
                                // IsClippedToBounds, crops the photo to a circle.
                                var imgFrame = new Frame
                                {
                                    CornerRadius = 50,
                                    HeightRequest = 100,
                                    WidthRequest = 100,
                                    HorizontalOptions = LayoutOptions.Center,
                                    Padding = 0,
                                    IsClippedToBounds = true,
                                    BackgroundColor = Color.White,
                                    Content = new Image
                                    {
                                        Source = src,
                                        HorizontalOptions = LayoutOptions.Center,
                                        VerticalOptions = LayoutOptions.Center
                                    }
                                };

                                StackLayout stackLayout = new StackLayout();
                                // In the facility layout the name block is centred
                                // (CenterAndExpand), while the non-facility layout fills its
                                // column (FillAndExpand).
                                StackLayout nameandDesigStackLayout = new StackLayout
                                {
                                    HorizontalOptions = LayoutOptions.CenterAndExpand
                                };
                                StackLayout dayandtimeStackLayout = new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal

                                };

                                nameandDesigStackLayout.Children.Add(nameLbl);
                                nameandDesigStackLayout.Children.Add(timeLbl);
                                nameandDesigStackLayout.Children.Add(dayandtimeStackLayout);
                                // Grid.Children.Add(view, left, top) takes the column first, so
                                // the text block goes to column 1 and the photo to column 0 of the
                                // single row.
                                clientDetails.Children.Add(nameandDesigStackLayout, 1, 0);
                                clientDetails.Children.Add(imgFrame, 0, 0);
                                clientDetails.IsVisible = true;
                                // The background image is hidden only once a header has been
                                // placed.
                                bg_Image.IsVisible = false;
                                parentRoot.Children.Add(clientDetails);

                            }
                            // This block is the complement of the one above, so exactly one of the
                            // two runs. The only differences are that it keeps stackClockOut on
                            // the page and that its name block fills its column.
                            if (!Options_Screen.isFacilityShift)
                            {
                                clientDetails.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });
                                clientDetails.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                                clientDetails.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                                Label timeLbl = new Label
                                {
                                    Text = " From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt"),
                                    TextColor = Color.Black,
                                    FontSize = 15
                                };

                                Label nameLbl = new Label
                                {
                                    Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName,
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = 20
                                };

                                var uri = "";
                                if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl))
                                {
                                    uri = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
                                }
                                else
                                {
                                    uri = "sample_User.png";
                                }
                                ImageSource src = ImageSource.FromFile("sample_User.png");
                                try
                                {
                                    src = ImageSource.FromUri(new Uri(uri));
                                }
                                catch (Exception ignored)
                                {
                                    src = ImageSource.FromFile("sample_User.png");
                                }
                                var imgFrame = new Frame
                                {
                                    CornerRadius = 50,
                                    HeightRequest = 100,
                                    WidthRequest = 100,
                                    HorizontalOptions = LayoutOptions.Center,
                                    Padding = 0,
                                    IsClippedToBounds = true,
                                    BackgroundColor = Color.White,
                                    Content = new Image
                                    {
                                        Source = src,
                                        HorizontalOptions = LayoutOptions.Center,
                                        VerticalOptions = LayoutOptions.Center
                                    }
                                };

                                StackLayout stackLayout = new StackLayout();
                                StackLayout nameandDesigStackLayout = new StackLayout
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand
                                };
                                StackLayout dayandtimeStackLayout = new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal

                                };

                                nameandDesigStackLayout.Children.Add(nameLbl);
                                nameandDesigStackLayout.Children.Add(timeLbl);
                                nameandDesigStackLayout.Children.Add(dayandtimeStackLayout);
                                clientDetails.Children.Add(nameandDesigStackLayout, 1, 0);
                                clientDetails.Children.Add(imgFrame, 0, 0);
                                clientDetails.IsVisible = true;
                                bg_Image.IsVisible = false;
                                parentRoot.Children.Add(clientDetails);
                                // Adding stackClockOut right after clientDetails places the
                                // clock-out controls directly under the client header.
                                parentRoot.Children.Add(stackClockOut);

                            }




                        }
                        catch (Exception Ignored) { }

                        // Types other than "I" and "T" are skipped. A null type throws here, which
                        // ends the loop and goes to the outer catch, which hides the spinner.
                        for (int i = 0; i < clockin_Loc.servicesListBOList.Length; i++)
                        {
                            if (clockin_Loc.servicesListBOList[i].type.Equals("I"))
                            {
                                listInst.Add(clockin_Loc.servicesListBOList[i].questions.ToString());
                                continue;
                            }

                            if (clockin_Loc.servicesListBOList[i].type.Equals("T"))
                            {
                                // Any non-blank PRN value marks an as-needed task. These are held
                                // back and shown together in one frame below the planned tasks,
                                // not through createYesNoTask.
                                if (!string.IsNullOrWhiteSpace(clockin_Loc.servicesListBOList[i].PRN))
                                {
                                    PRN_Tasks.Add(clockin_Loc.servicesListBOList[i].questions);
                                    PRN_TasksQueID.Add(clockin_Loc.servicesListBOList[i].queId);
                                    continue;
                                }
                                // IndexOf returns -1 when the subcategory has not been seen yet.
                                // createYesNoTask receives that value, so the order of the items in
                                // servicesListBOList decides which entry starts each subcategory.
                                var index_subCat = existingSub.IndexOf(clockin_Loc.servicesListBOList[i].subCatId);
                                await createYesNoTask(clockin_Loc.servicesListBOList[i], index_subCat);
                            }
                        }
                        if (PRN_Tasks.Count > 0)
                        {
                            // The PRN frame is built only when at least one PRN task was found. It
                            // goes into parentTaskStack after every task that createYesNoTask
                            // added in the loop.
                            var magicstack = new Frame
                            {
                                HasShadow = false,
                                BorderColor = Color.FromHex("#393f4d"),
                                Margin = new Thickness(0, 0, 0, 10),
                                BackgroundColor = Color.White
                            };
                            var mainStackLayout = new StackLayout();
                            var prntaskLbl = new Label
                            {
                                Text = AppResources.lbl_PRN,
                                FontAttributes = FontAttributes.Bold,
                                TextColor = Color.FromHex("#393f4d"),
                                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2
                            };
                            mainStackLayout.Children.Add(prntaskLbl);

                            // PRN_Tasks and PRN_TasksQueID are filled together in the loop above,
                            // so index j pairs each question with its own id.
                            for (var j = 0; j < PRN_Tasks.Count; j++)
                            {
                                var stackLayout1 = new StackLayout
                                {
                                    Margin = new Thickness(3)

                                };

                                mainStackLayout.Children.Add(stackLayout1);

                                var stackHolder = new StackLayout
                                {
                                    Margin = new Thickness(5)
                                };
                                stackLayout1.Children.Add(stackHolder);

                                var label = new Label
                                {
                                    Text = PRN_Tasks[j],
                                    Margin = new Thickness(5),
                                    FontSize = 15
                                };
                                stackHolder.Children.Add(label);
                                var radioStackLayout = new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal
                                };
                                stackHolder.Children.Add(radioStackLayout);
                                var yesStackLayout = new StackLayout();
                                // Each Yes button carries its question id in ClassId and the tag
                                // "YesPRN" in StyleId. All of them share the btnYes handler, and
                                // these properties are what set one button apart from another.
                                var btnYes = new Button
                                {
                                    Text = AppResources.btn_Yes,
                                    ClassId = PRN_TasksQueID[j],
                                    WidthRequest = 100,
                                    HeightRequest = 40,
                                    TextColor = Color.FromHex("#468705"),
                                    BackgroundColor = Color.FromHex("#def7c5"),
                                    StyleId = "YesPRN"
                                };

                                // Only a Yes button is created for PRN items, and no No button is
                                // built.
                                btnYes.Clicked += this.btnYes;




                                yesStackLayout.Children.Add(btnYes);
                                radioStackLayout.Children.Add(yesStackLayout);
                                // The stack is collected in taskStack, next to the layouts
                                // createYesNoTask may add, so other code can read every task's
                                // controls later.
                                taskStack.Add(stackHolder);
                            }
                            magicstack.Content = mainStackLayout;
                            // The frame goes into parentTaskStack, which is added to parentRoot
                            // below, after the header.
                            parentTaskStack.Children.Add(magicstack);
                        }
                        // The task list and the save button are added after the header and
                        // clock-out, so they always appear below them. clockInNow runs
                        // last, after every control it may update exists.
                        parentRoot.Children.Add(parentTaskStack);
                        // The save button is added last, so it sits at the bottom of the rebuilt
                        // page.
                        parentRoot.Children.Add(btnSaveTask);
                        clockInNow();
                    }
                    // This is reached on both the "102" path and the other-code path, but not when
                    // an exception is thrown. After a failure the catch hides the indicator.
                    indicatorLayout.IsVisible = false;
                    // Running and visibility are both reset, so the spinner stops and the overlay
                    // disappears.
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                }
            }
            catch (Exception Ex)
            {
                // The stack trace, the message and the class name are sent to Segment under the
                // user's phone number. Nothing is shown to the user.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", Ex.StackTrace},
                    { "Exception Message ", Ex.Message},
                    {"Exception Class ","ToDo_Well"}
                });
                // The indicator is reset here because the hiding step in the try is skipped when
                // an exception is thrown.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
            }
        }
    }
}
