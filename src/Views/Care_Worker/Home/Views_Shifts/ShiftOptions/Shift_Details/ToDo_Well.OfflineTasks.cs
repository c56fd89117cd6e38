/*
 * Builds the to-do page for one shift each time it appears. With internet access it takes the
 * online clock-status path; without it, it builds the page from tasks stored in the local
 * database. The offline path reads the shift that indexValue selects in
 * Shift_Summaries.shiftDetails_List and clears the shared layouts and lists. It then rebuilds a
 * client header grid and sorts the stored Yes/No tasks: plain ones go to bindTodoYesNoTask, and
 * PRN ones are gathered into one framed section of Yes buttons. parentTaskStack and btnSaveTask
 * are appended to parentRoot before clockInNow runs, and outer failures are reported to Segment
 * analytics under the stored mobile phone number.
 */
using Garsania.LocalDB.Tables;
using Garsania.Resources;
using Segment;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class ToDo_Well : ContentPage
    {
        /// <summary>
        /// Runs on every appearance, so leaving and returning to the page rebuilds it. Only
        /// NetworkAccess.Internet counts as online; ConstrainedInternet, Local, None and Unknown
        /// all take the offline path.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    getClockStatusMethod();

                }
                else
                {
                    CallTaskOffline();
                }

            }
            catch (Exception e)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", e.StackTrace } , { "Exception Message ", e.Message } , { "Exception Class ", "ToDo_Well/OnAppear" } });
            }
        }


        /// =============================
        /// Gets data from local database
        /// =============================
        public async void CallTaskOffline()
        {
            try
            {
                // The appointmentId of the selected shift picks the stored tasks. An indexValue
                // outside shiftDetails_List throws here, and the outer catch logs it before any
                // layout is touched.
                var offlineTask = await dbOffline.GetYesNoTasks(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                List<YesNoTask> listOfflineTask = offlineTask.ToList();
                var count = listOfflineTask.Count;
                // Everything is emptied first because this method runs on each offline appearance.
                // Without this, the header, task sections and PRN entries from the previous visit
                // would be appended a second time. Clearing existingSub also makes every
                // sub-category count as new again.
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
                try
                {
                    // Facility Checkin

                    if (Options_Screen.isFacilityShift)
                    {
                        // Columns and rows are added on each call after the grid is emptied above,
                        // so it does not grow across appearances; the client cells sit in row 0.
                        clientDetails.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });
                        clientDetails.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                        clientDetails.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                        // Facility shifts hide the clock-out panel and never add it to parentRoot.
                        // The details stack is centred here, while the other branch fills its
                        // column.
                        stackClockOut.IsVisible = false;
                        // "hh:mm tt" gives 12-hour, zero-padded time with the culture's AM/PM
                        // marker, so "14:30" becomes "02:30 PM". A parse failure throws into the
                        // empty catch below. The header is then left unfinished, but the task list
                        // is still built.
                        Label lblShiftTime = new Label() { Text = " From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt") };
                        lblShiftTime.TextColor = Color.Black;
                        lblShiftTime.FontSize = 15;
                        Label lblClientName = new Label() { Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName };
                        lblClientName.FontAttributes = FontAttributes.Bold;
                        lblClientName.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                        lblClientName.FontSize = 20;
                        string uri = "";
                        if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl))
                        {
                            uri = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
                        }
                        else
                        {
                            uri = "sample_User.png";
                        }
                        ImageSource img = "sample_User.png";
                        try
                        {
                            // The fallback name "sample_User.png" is relative, so new Uri throws
                            // UriFormatException. The catch then assigns the bundled file through
                            // ImageSource's string conversion, and any malformed imgUrl ends up
                            // the same way.
                            img = ImageSource.FromUri(new Uri(uri));
                        }
                        catch (Exception)
                        {
                            img = "sample_User.png";
                        }
                        // A corner radius of half the 100-unit size, combined with
                        // IsClippedToBounds, crops the picture to a circle.
                        var image = new Frame { CornerRadius = 50, HeightRequest = 100, WidthRequest = 100, HorizontalOptions = LayoutOptions.Center, Padding = 0, IsClippedToBounds = true, BackgroundColor = Color.White, Content = new Image { Source = img, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center } };

                        var ClientTotalDetails = new StackLayout();
                        var ClientDetailsSt = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
                        StackLayout StackClockShiftTimeDetails = new StackLayout { Orientation = StackOrientation.Horizontal };
                        ClientDetailsSt.Children.Add(lblClientName);
                        ClientDetailsSt.Children.Add(lblShiftTime);
                        ClientDetailsSt.Children.Add(StackClockShiftTimeDetails);

                        // Grid.Children.Add takes column then row, so the details go in column 1
                        // (1*) and the image in column 0 (2*), both in row 0.
                        clientDetails.Children.Add(ClientDetailsSt, 1, 0);
                        clientDetails.Children.Add(image, 0, 0);
                        clientDetails.IsVisible = true;
                        bg_Image.IsVisible = false;
                        // parentRoot was emptied above, so the header becomes its first child.
                        parentRoot.Children.Add(clientDetails);



                    }


                    // This is the exact negation of the branch above, so each call builds exactly
                    // one header.
                    if (!Options_Screen.isFacilityShift)
                    {
                        clientDetails.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });
                        clientDetails.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                        clientDetails.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                        Label lblShiftTime = new Label() { Text = " From " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].startTime).ToString("hh:mm tt") + " To " + DateTime.Parse(Shift_Summaries.shiftDetails_List[indexValue].endTime).ToString("hh:mm tt") };
                        lblShiftTime.TextColor = Color.Black;
                        lblShiftTime.FontSize = 15;
                        Label lblClientName = new Label() { Text = Shift_Summaries.shiftDetails_List[indexValue].careClientName };
                        lblClientName.FontAttributes = FontAttributes.Bold;
                        lblClientName.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                        lblClientName.FontSize = 20;
                        string uri = "";
                        if (!string.IsNullOrWhiteSpace(Shift_Summaries.shiftDetails_List[indexValue].imgUrl))
                        {
                            uri = Shift_Summaries.shiftDetails_List[indexValue].imgUrl;
                        }
                        else
                        {
                            uri = "sample_User.png";
                        }
                        ImageSource img = "sample_User.png";
                        try
                        {
                            img = ImageSource.FromUri(new Uri(uri));
                        }
                        catch (Exception)
                        {
                            img = "sample_User.png";
                        }

                        var image = new Frame { CornerRadius = 50, HeightRequest = 100, WidthRequest = 100, HorizontalOptions = LayoutOptions.Center, Padding = 0, IsClippedToBounds = true, BackgroundColor = Color.White, Content = new Image { Source = img, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center } };

                        var ClientTotalDetails = new StackLayout();
                        var ClientDetailsSt = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
                        StackLayout StackClockShiftTimeDetails = new StackLayout { Orientation = StackOrientation.Horizontal };
                        ClientDetailsSt.Children.Add(lblClientName);
                        ClientDetailsSt.Children.Add(lblShiftTime);
                        ClientDetailsSt.Children.Add(StackClockShiftTimeDetails);

                        clientDetails.Children.Add(ClientDetailsSt, 1, 0);
                        clientDetails.Children.Add(image, 0, 0);
                        clientDetails.IsVisible = true;
                        bg_Image.IsVisible = false;
                        parentRoot.Children.Add(clientDetails);
                        // For non-facility shifts, the clock-out panel sits directly under the
                        // header. parentRoot was cleared at the start, so the panel is added again
                        // on every call.
                        parentRoot.Children.Add(stackClockOut);

                    }

                }
                catch (Exception)
                {
                }
               
                // Any exception in this block stops it at that point without logging. The
                // indicator then stays visible, and the task stack and save button are not added.
                try
                {

                    // Only items whose Type equals "T" under string.Equals' ordinal,
                    // case-sensitive comparison are used; all other rows are ignored.
                    foreach (var item in listOfflineTask)
                    {
                        if (item.Type.Equals("T"))
                        {
                            // A non-blank Prn sends the task to the PRN lists instead of a
                            // sub-category section. Question text and QueId are added together, so
                            // both lists share the same index for each task.
                            if (!string.IsNullOrWhiteSpace(item.Prn))
                            {
                                PRN_Tasks.Add(item.Questions);
                                PRN_TasksQueID.Add(item.QueId);

                            }
                            else
                            {
                                // IndexOf gives -1 for a sub-category not seen yet, which tells
                                // bindTodoYesNoTask whether to start a new section or add to an
                                // existing one.
                                int existIndex = existingSub.IndexOf(item.SubCatId);
                                await bindTodoYesNoTask(item, existIndex);
                            }
                        }

                    }

                    // The PRN frame is built only when at least one PRN task was found.
                    if (PRN_Tasks.Count > 0)
                    {
                        Frame frame_Tasks = new Frame { HasShadow = false };
                        frame_Tasks.OutlineColor = Color.FromHex("#393f4d");
                        frame_Tasks.Margin = new Thickness(0, 0, 0, 10);
                        frame_Tasks.BackgroundColor = Color.White;
                        StackLayout t_stack_PRN = new StackLayout();
                        Label txt_PRN_Title = new Label { Text = AppResources.lbl_PRN, FontAttributes = FontAttributes.Bold };
                        txt_PRN_Title.TextColor = Color.FromHex("#393f4d");
                        // The title is the platform's medium label size plus 2.
                        txt_PRN_Title.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) + 2;
                        t_stack_PRN.Children.Add(txt_PRN_Title);
                        for (int j = 0; j < PRN_Tasks.Count; j++)
                        {
                            StackLayout t_frameLayout = new StackLayout();
                            t_frameLayout.Margin = new Thickness(3);
                            t_stack_PRN.Children.Add(t_frameLayout);
                            StackLayout _dynamicstacklayout = new StackLayout();
                            _dynamicstacklayout.Margin = new Thickness(5);
                            t_frameLayout.Children.Add(_dynamicstacklayout);
                            Label _dynamicLabel = new Label { Text = PRN_Tasks[j], Margin = new Thickness(5), FontSize = 15 };
                            _dynamicstacklayout.Children.Add(_dynamicLabel);
                            StackLayout t_customBtn = new StackLayout { Orientation = StackOrientation.Horizontal };
                            _dynamicstacklayout.Children.Add(t_customBtn);

                            StackLayout t_BtnStackLayout = new StackLayout();

                            // All PRN Yes buttons share the btnYes handler. ClassId holds the
                            // QueId at the same index j as the question text, and StyleId "YesPRN"
                            // is what sets these buttons apart from others. Each PRN task gets
                            // only a Yes button.
                            Button DynamicBtnYes = new Button { Text = AppResources.btn_Yes, ClassId = PRN_TasksQueID[j], WidthRequest = 100, HeightRequest = 40, TextColor = Color.FromHex("#468705"), BackgroundColor = Color.FromHex("#def7c5"), StyleId = "YesPRN" };
                            DynamicBtnYes.Clicked += btnYes;

                            t_BtnStackLayout.Children.Add(DynamicBtnYes);

                            t_customBtn.Children.Add(t_BtnStackLayout);
                            // The row is recorded in taskStack, the same list that is cleared at
                            // the start of each call.
                            taskStack.Add(_dynamicstacklayout);
                        }
                        frame_Tasks.Content = t_stack_PRN;
                        // The frame is appended after the loop, so it follows whatever the loop
                        // placed in parentTaskStack.
                        parentTaskStack.Children.Add(frame_Tasks);
                    }
                    // The loading indicator is hidden only after all tasks and the PRN section are
                    // built.
                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsRunning = false;
                    actIndicator2.IsVisible = false;
                    // The final order in parentRoot is header, clock-out panel (non-facility
                    // only), tasks, then the save button.
                    parentRoot.Children.Add(parentTaskStack);
                    parentRoot.Children.Add(btnSaveTask);
                    // clockInNow is called last, once the whole layout is in place.
                    clockInNow();
                }
                catch (Exception)
                {
                }
                listOfflineTask = null;
            }
            catch (Exception e)
            {
                // This catch covers failures reading the local database or indexing the shift
                // list. Errors inside the two inner blocks never reach it.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "ToDo_Well" } });
            }
        }

        private async void OnbtnHomeWellness()
        {
            try
            {
                // The next page receives this page's indexValue.
                Navigation.PushAsync(new HomeWellness(indexValue));
            }
            catch (Exception e)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties { { "Exception ", e.StackTrace }, { "Exception Message ", e.Message }, { "Exception Class ", "ToDo_Well" } });
            }
        }
    }
}
