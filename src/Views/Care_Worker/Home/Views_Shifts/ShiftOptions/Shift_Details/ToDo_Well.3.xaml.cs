using System;
using System.Threading.Tasks;
using Garsania.CustomViews;
using Garsania.Models;
using Garsania.Resources;
using Garsania.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class ToDo_Well : ContentPage
    {
        #region Local variables 
		int taskIndex;
        ShiftData selectedShiftData = new ShiftData();
        TaskC selectedTaskShiftData = new TaskC();
		string taskMethod = "";
        ClientTaskModal selectedClientTask = new ClientTaskModal();
        #endregion

        #region Layout
        StackLayout parentRoot;
        Grid clientDetails;
        Image bg_Image;
        StackLayout stackClockOut;
        ContentView overlay;
        StackLayout stackRadioNew;
        Button btnCancelXaml;
        ContentView overlay_taskYes;
        Label lbl_taskName;
        Entry unitTime;
        ContentView indicatorLayout;
        Frame overlay_Content;
        StackLayout stackFrame;
        ActivityIndicator actIndicator2;
        Label loadingLabel;
        #endregion

        public ToDo_Well()
        {
            InitializeComponent ();
            var _dEvice = Xamarin.Forms.Device.RuntimePlatform;
			// Android hides the navigation bar and sizes the content by idiom; other platforms
			// keep the bar and the default layout.
			if (_dEvice == Device.Android)
			{
				NavigationPage.SetHasNavigationBar(this, false);
				if (Xamarin.Forms.Device.Idiom == TargetIdiom.Tablet)
				{
					OnTablet();
				}
				else
				{
					OnPhone();
				}
			}
			else
			{
				NavigationPage.SetHasNavigationBar(this, true);
			}
        }

        private void InitializeComponent()
        {
            Color themeColor = Color.FromHex("#393F4D");
            Color shadeColor = Color.FromHex("#C0808080");

            BackgroundColor = Color.White;
            Title = AppResources.lbl_CareTask;

            AbsoluteLayout rootLayout = new AbsoluteLayout();

            // Main content
            StackLayout mainStack = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(mainStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainStack, AbsoluteLayoutFlags.All);

            parentRoot = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Fill
            };
            StackLayout contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            clientDetails = new Grid
            {
                Margin = new Thickness(20, 20, 20, 0),
                IsVisible = false
            };
            contentStack.Children.Add(clientDetails);
            bg_Image = new Image
            {
                Source = "wellnessbg.png",
                HeightRequest = 170,
                Aspect = Aspect.Fill
            };
            contentStack.Children.Add(bg_Image);
            stackClockOut = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 5, 0),
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            TapGestureRecognizer clockoutTap = new TapGestureRecognizer();
            clockoutTap.Tapped += ClockoutClicked;
            stackClockOut.GestureRecognizers.Add(clockoutTap);
            stackClockOut.Children.Add(new Image
            {
                Source = "checkout_well.png",
                WidthRequest = 30,
                HeightRequest = 30
            });
            stackClockOut.Children.Add(new Label
            {
                Text = AppResources.lbl_clockout,
                TextColor = themeColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 25,
                Margin = new Thickness(5, 0, 25, 0),
                VerticalOptions = LayoutOptions.Center
            });
            contentStack.Children.Add(stackClockOut);
            parentRoot.Children.Add(contentStack);
            mainStack.Children.Add(new ScrollView { Content = parentRoot });
            rootLayout.Children.Add(mainStack);

            // Task status overlay
            overlay = new ContentView
            {
                IsVisible = false,
                Padding = new Thickness(0)
            };
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
            StackLayout overlayStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stackRadioNew = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 20, 0, 0)
            };
            stackRadioNew.Children.Add(new Label
            {
                FontSize = 20,
                Margin = new Thickness(5),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Fill,
                Text = AppResources.lbl_ReasonSelect
            });
            overlayStack.Children.Add(stackRadioNew);
            StackLayout overlayButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            btnCancelXaml = new Button
            {
                Text = AppResources.btn_Cancel,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(5, 0, 5, 0),
                BorderColor = themeColor,
                BorderWidth = 1,
                BackgroundColor = Color.White,
                TextColor = themeColor
            };
            btnCancelXaml.Clicked += OnCancelButtonClicked;
            overlayButtons.Children.Add(btnCancelXaml);
            Button btnOk = new Button
            {
                Text = AppResources.btn_Save,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 5, 0),
                BorderColor = themeColor,
                BorderWidth = 1,
                BackgroundColor = themeColor,
                TextColor = Color.White
            };
            btnOk.Clicked += OnOKButtonClicked;
            overlayButtons.Children.Add(btnOk);
            overlayStack.Children.Add(overlayButtons);
            Frame overlayFrame = new Frame
            {
                Margin = new Thickness(20),
                VerticalOptions = LayoutOptions.Center,
                BorderColor = Color.Black,
                BackgroundColor = Color.White,
                Content = overlayStack
            };
            overlay.Content = new ScrollView { Content = overlayFrame };
            rootLayout.Children.Add(overlay);

            // Time record overlay
            overlay_taskYes = new ContentView
            {
                IsVisible = false,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutBounds(overlay_taskYes, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay_taskYes, AbsoluteLayoutFlags.All);
            AbsoluteLayout taskYesLayout = new AbsoluteLayout();
            ContentView taskYesShade = new ContentView
            {
                IsVisible = true,
                Opacity = 0.2,
                BackgroundColor = shadeColor
            };
            AbsoluteLayout.SetLayoutBounds(taskYesShade, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(taskYesShade, AbsoluteLayoutFlags.All);
            taskYesLayout.Children.Add(taskYesShade);
            ContentView taskYesContent = new ContentView { IsVisible = true };
            AbsoluteLayout.SetLayoutBounds(taskYesContent, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(taskYesContent, AbsoluteLayoutFlags.All);
            StackLayout timeRecordStack = new StackLayout();
            lbl_taskName = new Label
            {
                Text = "Bed Bath",
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            };
            timeRecordStack.Children.Add(lbl_taskName);
            timeRecordStack.Children.Add(new Label
            {
                Text = AppResources.label_todowell_unitTimeLabel,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 20
            });
            unitTime = new Entry
            {
                Visual = VisualMarker.Material,
                BackgroundColor = Color.White,
                Keyboard = Keyboard.Numeric
            };
            timeRecordStack.Children.Add(unitTime);
            Grid timeRecordButtons = new Grid { Margin = new Thickness(0, 10, 0, 10) };
            Button btnCancelTime = new Button
            {
                Text = AppResources.btn_Cancel,
                BackgroundColor = Color.White,
                TextColor = themeColor,
                BorderColor = themeColor,
                BorderWidth = 1
            };
            btnCancelTime.Clicked += OnCancelTimeRecordClick;
            timeRecordButtons.Children.Add(btnCancelTime);
            Button btnSaveTime = new Button { Text = AppResources.btn_Save };
            Grid.SetColumn(btnSaveTime, 1);
            btnSaveTime.Clicked += OnSaveTimeRecordClick;
            timeRecordButtons.Children.Add(btnSaveTime);
            timeRecordStack.Children.Add(timeRecordButtons);
            Frame timeRecordFrame = new Frame
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BorderColor = themeColor,
                CornerRadius = 10,
                Margin = new Thickness(20),
                Content = timeRecordStack
            };
            taskYesContent.Content = new ScrollView { Content = timeRecordFrame };
            taskYesLayout.Children.Add(taskYesContent);
            overlay_taskYes.Content = taskYesLayout;
            rootLayout.Children.Add(overlay_taskYes);

            // Loading overlay
            indicatorLayout = new ContentView
            {
                IsVisible = false,
                BackgroundColor = shadeColor
            };
            AbsoluteLayout.SetLayoutBounds(indicatorLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(indicatorLayout, AbsoluteLayoutFlags.All);
            stackFrame = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 20, 0, 0)
            };
            actIndicator2 = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = true,
                Color = themeColor
            };
            stackFrame.Children.Add(actIndicator2);
            loadingLabel = new Label
            {
                FontSize = 20,
                Margin = new Thickness(5),
                TextColor = themeColor,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Loading..."
            };
            stackFrame.Children.Add(loadingLabel);
            overlay_Content = new Frame
            {
                BorderColor = themeColor,
                Content = stackFrame
            };
            indicatorLayout.Content = overlay_Content;
            rootLayout.Children.Add(indicatorLayout);

            Content = rootLayout;

            ToolbarItem notification = new ToolbarItem { Text = "Notification", Icon = "ic_notifications.png", Order = ToolbarItemOrder.Primary, Priority = 1 };
            notification.Name = "MenuItem1";
            notification.Activated += OnNotificationCLick;
            this.ToolbarItems.Add(notification);
            ToolbarItem messageToolbar = new ToolbarItem { Text = "Home", Icon = "ic_home.png", Priority = 2, Order = ToolbarItemOrder.Primary };
            messageToolbar.Activated += OnClick;
            this.ToolbarItems.Add(messageToolbar);
        }

        private void OnTablet()
        {
            parentRoot.HorizontalOptions = LayoutOptions.CenterAndExpand;
            // Caps the content at 600 units wide so tablet screens keep a phone-like column.
            parentRoot.WidthRequest = 600;
        }

        private void OnPhone()
        {
            parentRoot.HorizontalOptions = LayoutOptions.Center;
        }
#region 
        private void OnCancelButtonClicked(object sender, EventArgs e)
        {
            ToC.WorkTime = null;
            HideOverlayTaskYes();
        }
        private void OnOKButtonClicked(object sender, EventArgs e)
        {
            // Save is refused unless the entry has text and ToC.WorkTime parses as a whole number
            // above zero; for example "0", "-5" or "abc" all bring up the work-time message.
            if (string.IsNullOrEmpty(unitTime.Text) || (string.IsNullOrEmpty(ToC.WorkTime) || !Int32.TryParse(ToC.WorkTime, out int workTime) || workTime <= 0))
            {        
                MessagingCenter.Send(this, "MessageWorkTime", "What time did you actually spent on this task? If you complete this task in less time, you'll still get full allocated time. ");
                return;
            }
        }
        #endregion
        private void OnNotificationCLick(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new NotificationsPage());
        }

        private void ClockoutClicked(object sender, EventArgs e)
        {
            UserDialogs.Confirm(AppResources.lbl_clockoutt, async () =>
            {
                bool IsOffline = false;
                // With no connection a toast is shown and nothing is sent; the loader flashes and
                // is hidden again.
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    IsOffline = false;
                }
                else
                {
                    UserDialogs.Toast(AppResources.lbl_erroInternet);
                    IsOffline = true;
                }
        
                ShowLoader();
                if (IsOffline == false)
                {
                    // Round-trips the stored shift JSON through a parse so the body sent is
                    // re-serialized rather than the raw stored string.
                    string Json = JsonConvert.SerializeObject(JsonConvert.DeserializeObject(Settings.shiftData));
                    var ClockoutTime = await Utils.GarsaniaWebservice.ClockoutShift(Json);
                    if (ClockoutTime != null)
                    {
                        try
                        {
                            // Only a JSON array response is walked item by item; any other shape,
                            // or a failure while reading one, falls to the catch, which reads
                            // ClockoutTime as a single object.
                            if (ClockoutTime.GetType().ToString() == "Newtonsoft.Json.Linq.JContainer+JValueList")
                            {
                                foreach (var item in ClockoutTime)
                                {
                                    HideLoader();
                                    UserDialogs.Alert(item["ClockoutTime"].Value);
                                }
                            }
                        }
                        catch
                        {
                            UserDialogs.Alert(ClockoutTime["ClockoutTime"].Value);
                            HideLoader();
                        }
                    }
                    else
                    {
                        UserDialogs.Alert(ClockoutTime);
                        HideLoader();
                    }
                    // The loader stays up for three seconds after the result alert, then the page
                    // moves to a new HomePage whatever the outcome.
                    await Task.Delay(3000);
                    HideLoader();
                    await this.Navigation.PushAsync(new HomePage());
                }
                else
                {
                    HideLoader();
                }
            });
        }

        void ShowLoader()
        {
            indicatorLayout.IsVisible = true;
            actIndicator2.IsRunning = true;
            loadingLabel.Text = AppResources.lbl_loading;
        }
        void HideLoader()
        {
            indicatorLayout.IsVisible = false;
            actIndicator2.IsRunning = false;
        }
        #region 
        public void ShowTaskYesNo(ShiftData _selectedShiftData, TaskC s)
        {
            selectedShiftData = _selectedShiftData;
            selectedTaskShiftData = s;
            // The task's position in TaskList picks its name from the comma-separated
            // Settings.shiftTasks, so both lists must stay in the same order; a task not in the
            // list gives -1 and the lookup throws.
            taskIndex = selectedShiftData.TaskList.IndexOf(s);
            lbl_taskName.Text = Settings.shiftTasks.Split(',')[taskIndex];
            // Old buttons are removed so reopening the overlay for another task does not stack
            // extra choices.
            stackRadioNew.Children.Clear();
           
            RadioButton rb1 = new RadioButton
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Content = new Label
                {
                    Text = AppResources.lbl_completed,
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                }
            };
            stackRadioNew.Children.Add(rb1);

            RadioButton rb2 = new RadioButton
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Content = new Label
                {
                    Text = AppResources.lbl_notcompleted,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                }
            };
            stackRadioNew.Children.Add(rb2);
            // Both radio buttons share one group so checking one clears the other.
            RadioButtonGroup.SetGroupName(stackRadioNew, "taskRadio");
           
            // CompleteStatus is checked against false and true separately, so if it holds neither
            // value no button starts checked.
            if (s.CompleteStatus == false)
            {
                rb2.IsChecked = true;
            }
            if (s.CompleteStatus == true)
            {
                rb1.IsChecked = true;
            }

            // Both overlays are shown together: the status choice and the time entry sit on top of
            // the main content.
            overlay.IsVisible = true;
            overlay_taskYes.IsVisible = true;
            overlay_taskYes.BackgroundColor = Color.Transparent;
            unitTime.BackgroundColor = Color.White;
            // The entry starts with the task's stored work time so an earlier value can be edited.
            unitTime.Text = s.WorkTime;
          
        }

        public void OnCancelTimeRecordClick(System.Object sender, System.EventArgs e) 
        
        {
            overlay.IsVisible = false;
            overlay_taskYes.IsVisible = false;
            // The time overlay is also disabled here, and nothing in this page enables it again.
            overlay_taskYes.IsEnabled = false;
            // Cancelling here leaves the work time as "0", which the save check treats as not
            // entered.
            ToC.WorkTime = "0";
        }

        public void OnSaveTimeRecordClick(System.Object sender, System.EventArgs e)
        {
            HideOverlayTaskYes();
            
            UserDialogs.Alert(AppResources.lbl_Thankyousupporthelp);
        }
        #endregion
    }

}
