/*
 * Builds the page in code: a scrolling summary of tasks, mileage, comments, safe shift and
 * expenses, then sign and clock-out rows, with hidden full-page overlays stacked above it in one
 * absolute layout.
 */
using Xamarin.Forms;
using Garsania.Resources;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class TaskDetails_Well : ContentPage
    {
        #region ...Controls...
        Label taskLabel;
        Label completeTask;
        Label inCompleteTask;
        Label lblMiles;
        Label lblComments;
        Label lblWork;
        Label lblReason;
        Label titleExpenses;
        Label lblExpenses;
        Frame cl_frame;
        Label lblClientSign;
        Image cl_sign;
        Frame cg_frame;
        /// <summary>
        /// This row and the clock-out row start disabled with gray text, so their taps do nothing
        /// until code enables them.
        /// </summary>
        StackLayout cg_stack;
        Label lbl_cgSign;
        Image cg_sign;
        Frame clockOut_frame;
        StackLayout clockOut_stack;
        Label lbl_clockOut;
        /// <summary>
        /// These overlays are added after the summary, so each one covers the whole page when it is
        /// made visible.
        /// </summary>
        ContentView indicatorLayout;
        ActivityIndicator actIndicator2;
        ContentView popupReasonAlertBox;
        Label lblMilesDistance;
        ContentView popupReasonView;
        Editor inputReason;
        ContentView popupClockOutDisableAlertBox;
        Label lblClockOutDisable;
        #endregion

        #region ...Layout...
        private void InitializeComponent()
        {
            Color headingColor = Color.FromHex("#47B2E8");
            Color darkColor = Color.FromHex("#393F4D");
            Color overlayColor = Color.FromHex("#C5000000");

            this.Title = AppResources.title_Summary;
            this.BackgroundColor = Color.White;

            AbsoluteLayout mainLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            #region ...Summary...
            StackLayout pageStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            AbsoluteLayout.SetLayoutBounds(pageStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(pageStack, AbsoluteLayoutFlags.All);

            ScrollView scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical
            };

            StackLayout contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10)
            };

            taskLabel = new Label
            {
                Text = AppResources.lbl_Tasks,
                FontSize = 20,
                FontFamily = "Segoe UI",
                TextColor = headingColor,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 30, 10, 0)
            };
            contentStack.Children.Add(taskLabel);

            completeTask = new Label
            {
                FontFamily = "Segoe UI",
                FontSize = 17,
                Margin = new Thickness(10, 0, 10, 0)
            };
            contentStack.Children.Add(completeTask);

            inCompleteTask = new Label
            {
                FontFamily = "Segoe UI",
                FontSize = 17,
                Margin = new Thickness(10, 0, 10, 0)
            };
            contentStack.Children.Add(inCompleteTask);

            StackLayout mileageStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 10, 0, 0)
            };
            mileageStack.Children.Add(new Label
            {
                Text = AppResources.lbl_TMileage,
                FontFamily = "Segoe UI",
                FontSize = 20,
                TextColor = headingColor,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 0, 0, 0)
            });
            lblMiles = new Label
            {
                FontSize = 17,
                FontFamily = "Segoe UI",
                IsVisible = false,
                Margin = new Thickness(10, 0, 10, 0)
            };
            mileageStack.Children.Add(lblMiles);
            mileageStack.Children.Add(new Label
            {
                FontFamily = "Segoe UI",
                IsVisible = false,
                FontSize = 17,
                Margin = new Thickness(10, 0, 10, 0)
            });
            contentStack.Children.Add(mileageStack);

            StackLayout commentsStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 10, 0, 0)
            };
            commentsStack.Children.Add(new Label
            {
                Text = AppResources.lbl_GeneralComments,
                FontFamily = "Segoe UI",
                FontSize = 20,
                TextColor = headingColor,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 0, 0, 0)
            });
            lblComments = new Label
            {
                FontSize = 17,
                FontFamily = "Segoe UI",
                Margin = new Thickness(10, 0, 10, 0)
            };
            commentsStack.Children.Add(lblComments);
            commentsStack.Children.Add(new Label
            {
                FontFamily = "Segoe UI",
                FontSize = 17,
                IsVisible = false,
                Margin = new Thickness(10, 0, 10, 0)
            });
            contentStack.Children.Add(commentsStack);

            StackLayout safeShiftStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 10, 0, 0)
            };
            safeShiftStack.Children.Add(new Label
            {
                Text = AppResources.lbl_SafeShift,
                FontSize = 20,
                TextColor = headingColor,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 0, 0, 0)
            });
            lblWork = new Label
            {
                FontSize = 17,
                FontFamily = "Segoe UI",
                Margin = new Thickness(10, 0, 10, 0)
            };
            safeShiftStack.Children.Add(lblWork);
            lblReason = new Label
            {
                FontFamily = "Segoe UI",
                IsVisible = false,
                FontSize = 17,
                Margin = new Thickness(10, 0, 10, 0)
            };
            safeShiftStack.Children.Add(lblReason);
            contentStack.Children.Add(safeShiftStack);

            StackLayout expensesStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 10, 0, 0)
            };
            titleExpenses = new Label
            {
                Text = AppResources.lbl_EXPENSESCAP,
                FontFamily = "Segoe UI",
                FontSize = 20,
                TextColor = headingColor,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 0, 0, 0)
            };
            expensesStack.Children.Add(titleExpenses);
            lblExpenses = new Label
            {
                FontSize = 17,
                FontFamily = "Segoe UI",
                Margin = new Thickness(10, 0, 10, 0)
            };
            expensesStack.Children.Add(lblExpenses);
            expensesStack.Children.Add(new Label
            {
                FontFamily = "Segoe UI",
                FontSize = 17,
                Margin = new Thickness(10, 0, 10, 0)
            });
            contentStack.Children.Add(expensesStack);
            #endregion

            #region ...Signatures and clock-out...
            StackLayout actionsStack = new StackLayout
            {
                Margin = new Thickness(20),
                Spacing = 20
            };
            AbsoluteLayout.SetLayoutFlags(actionsStack, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(actionsStack, new Rectangle(0, 0, 1, 1));

            cl_frame = new Frame
            {
                Padding = new Thickness(10),
                HasShadow = false,
                BackgroundColor = Color.White,
                BorderColor = darkColor
            };
            StackLayout clientSignStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            TapGestureRecognizer clientSignTap = new TapGestureRecognizer();
            clientSignTap.Tapped += Handle_ClientSign_Tapped;
            clientSignStack.GestureRecognizers.Add(clientSignTap);
            lblClientSign = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = AppResources.lbl_ClientSign,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = darkColor
            };
            clientSignStack.Children.Add(lblClientSign);
            cl_sign = new Image
            {
                IsVisible = false,
                Source = ImageSource.FromFile("right.png"),
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            clientSignStack.Children.Add(cl_sign);
            cl_frame.Content = clientSignStack;
            actionsStack.Children.Add(cl_frame);

            cg_frame = new Frame
            {
                Padding = new Thickness(10),
                HasShadow = false,
                BorderColor = Color.LightGray,
                BackgroundColor = Color.Silver
            };
            cg_stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                IsEnabled = false
            };
            TapGestureRecognizer cgSignTap = new TapGestureRecognizer();
            cgSignTap.Tapped += Handle_CgSign_Tapped;
            cg_stack.GestureRecognizers.Add(cgSignTap);
            lbl_cgSign = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = AppResources.lbl_CGSign,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Gray
            };
            cg_stack.Children.Add(lbl_cgSign);
            cg_sign = new Image
            {
                IsVisible = false,
                Source = ImageSource.FromFile("right.png"),
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            cg_stack.Children.Add(cg_sign);
            cg_frame.Content = cg_stack;
            actionsStack.Children.Add(cg_frame);

            clockOut_frame = new Frame
            {
                Padding = new Thickness(10),
                HasShadow = false,
                BorderColor = Color.White,
                BackgroundColor = Color.Silver
            };
            clockOut_stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                IsEnabled = false
            };
            TapGestureRecognizer clockOutTap = new TapGestureRecognizer();
            clockOutTap.Tapped += Handle_ClockOut_Tapped;
            clockOut_stack.GestureRecognizers.Add(clockOutTap);
            lbl_clockOut = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = AppResources.btn_CLOCKOUT,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Gray
            };
            clockOut_stack.Children.Add(lbl_clockOut);
            clockOut_frame.Content = clockOut_stack;
            actionsStack.Children.Add(clockOut_frame);

            contentStack.Children.Add(actionsStack);
            scrollView.Content = contentStack;
            pageStack.Children.Add(scrollView);
            mainLayout.Children.Add(pageStack);
            #endregion

            #region ...Loading indicator...
            indicatorLayout = new ContentView
            {
                IsVisible = false,
                BackgroundColor = Color.White
            };
            AbsoluteLayout.SetLayoutFlags(indicatorLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(indicatorLayout, new Rectangle(0, 0, 1, 1));
            StackLayout indicatorStack = new StackLayout
            {
                Padding = new Thickness(12),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            actIndicator2 = new ActivityIndicator
            {
                IsRunning = false,
                Color = darkColor
            };
            indicatorStack.Children.Add(actIndicator2);
            indicatorStack.Children.Add(new Label
            {
                Text = "Loading...",
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black
            });
            indicatorLayout.Content = indicatorStack;
            mainLayout.Children.Add(indicatorLayout);
            #endregion

            #region ...Distance alert popup...
            popupReasonAlertBox = new ContentView
            {
                IsVisible = false,
                BackgroundColor = overlayColor
            };
            AbsoluteLayout.SetLayoutBounds(popupReasonAlertBox, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupReasonAlertBox, AbsoluteLayoutFlags.All);
            Frame alertFrame = new Frame
            {
                HasShadow = true,
                CornerRadius = 10,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20),
                BorderColor = Color.LightGray
            };
            StackLayout alertStack = new StackLayout();
            lblMilesDistance = new Label
            {
                TextColor = darkColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16
            };
            alertStack.Children.Add(lblMilesDistance);
            Button alertOkButton = new Button
            {
                Text = "Ok",
                BackgroundColor = darkColor,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 150,
                Padding = new Thickness(10),
                CornerRadius = 10,
                Margin = new Thickness(10),
                FontSize = 18
            };
            alertOkButton.Clicked += AlertReason_Clicked;
            alertStack.Children.Add(alertOkButton);
            alertFrame.Content = alertStack;
            popupReasonAlertBox.Content = alertFrame;
            mainLayout.Children.Add(popupReasonAlertBox);
            #endregion

            #region ...Clock-out reason popup...
            popupReasonView = new ContentView
            {
                IsVisible = false,
                BackgroundColor = overlayColor
            };
            AbsoluteLayout.SetLayoutBounds(popupReasonView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupReasonView, AbsoluteLayoutFlags.All);
            Frame reasonFrame = new Frame
            {
                HasShadow = true,
                CornerRadius = 10,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20),
                BorderColor = Color.LightGray
            };
            StackLayout reasonStack = new StackLayout();
            reasonStack.Children.Add(new Label
            {
                Text = "Enter reason for clock-out beyond geo-location radius.",
                TextColor = darkColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16
            });
            Frame reasonInputFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                BorderColor = Color.LightGray,
                Padding = new Thickness(0),
                CornerRadius = 2,
                HasShadow = false
            };
            inputReason = new Editor
            {
                Placeholder = "Enter Here",
                Visual = VisualMarker.Material,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AutoSize = EditorAutoSizeOption.TextChanges,
                TextColor = Color.Black,
                FontSize = 15
            };
            reasonInputFrame.Content = inputReason;
            reasonStack.Children.Add(reasonInputFrame);
            StackLayout reasonButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10)
            };
            Button saveButton = new Button
            {
                Text = "Save",
                BackgroundColor = darkColor,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            saveButton.Clicked += SaveClockInReason_Clicked;
            reasonButtons.Children.Add(saveButton);
            Button cancelButton = new Button
            {
                Text = "Cancel",
                BackgroundColor = Color.FromHex("#FFE7F4"),
                TextColor = Color.OrangeRed,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            cancelButton.Clicked += CancelClockInReason_Clicked;
            reasonButtons.Children.Add(cancelButton);
            reasonStack.Children.Add(reasonButtons);
            reasonFrame.Content = reasonStack;
            popupReasonView.Content = reasonFrame;
            mainLayout.Children.Add(popupReasonView);
            #endregion

            #region ...Clock-out disabled popup...
            popupClockOutDisableAlertBox = new ContentView
            {
                IsVisible = false,
                BackgroundColor = overlayColor
            };
            AbsoluteLayout.SetLayoutBounds(popupClockOutDisableAlertBox, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupClockOutDisableAlertBox, AbsoluteLayoutFlags.All);
            Frame disableFrame = new Frame
            {
                HasShadow = true,
                CornerRadius = 10,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20),
                BorderColor = Color.LightGray
            };
            StackLayout disableStack = new StackLayout();
            lblClockOutDisable = new Label
            {
                TextColor = darkColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16
            };
            disableStack.Children.Add(lblClockOutDisable);
            Button disableOkButton = new Button
            {
                Text = "Ok",
                BackgroundColor = darkColor,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 100,
                Padding = new Thickness(10),
                CornerRadius = 10,
                Margin = new Thickness(10),
                FontSize = 18
            };
            disableOkButton.Clicked += AlertClockInDisable_Clicked;
            disableStack.Children.Add(disableOkButton);
            disableFrame.Content = disableStack;
            popupClockOutDisableAlertBox.Content = disableFrame;
            mainLayout.Children.Add(popupClockOutDisableAlertBox);
            #endregion

            this.Content = mainLayout;

            #region ...Toolbar...
            ToolbarItem notificationItem = new ToolbarItem
            {
                Name = "MenuItem1",
                Icon = "ic_notifications.png",
                Order = ToolbarItemOrder.Primary,
                Text = "Notification",
                Priority = 1
            };
            notificationItem.Activated += OnNotificationCLick;
            this.ToolbarItems.Add(notificationItem);

            ToolbarItem homeItem = new ToolbarItem
            {
                Text = "Home",
                Icon = "ic_home.png",
                Priority = 2,
                Order = ToolbarItemOrder.Primary
            };
            homeItem.Activated += OnClick;
            this.ToolbarItems.Add(homeItem);
            #endregion
        }
        #endregion
    }
}
