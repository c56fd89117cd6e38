// The login page's screen, built in code: role choice, phone number, six code boxes, terms, buttons and the loading overlay.
using Garsania.Resources;
using Garsania.Views.Controls;
using Xamarin.Forms;

namespace Garsania.Views.Login
{
    public partial class Mobile_Login : ContentPage
    {
        /// <summary>
        /// Fields are created only in InitializeComponent, so they are null until it has run.
        /// </summary>
        Label titleLabel, subTitleLabel, phoneLabel, otpLabel, phone_Warn, loadingLabel, Labelcounter, labelResendOtp;
        Image checkProvideCare, checkReceiveCare, editNumberImg;
        Frame fmProvideCare, fmReceiveCare, frame_mobilePhone, frame_OTP;
        Entry countryCode, phoneEntry;
        BorderlessEntry otp1, otp2, otp3, otp4, otp5, otp6;
        CheckBox checkBox;
        Span span_1;
        StackLayout termsConditionsLayout, stackLogin, stackFrame;
        // signIn is the confirm button (Btn_Confirm) under the name the code-verifying handler uses.
        Button Btn_Register, Btn_Confirm, signIn, resendotp;
        ActivityIndicator indicator;
        ContentView overlay;
        Grid gridOTP;
        AbsoluteLayout login_layout;
        TapGestureRecognizer editNumberTap, termsSpanTap, tappedTerms;

        /// <summary>
        /// Stacks the header, the account choice and the login section in a three-row grid inside a
        /// scroll view. It then adds the overlay after that content in one AbsoluteLayout, so the
        /// overlay draws on top and, with proportional bounds 0,0,1,1, covers the whole page once
        /// shown. The login section, code frame, confirm button, check marks and overlay start
        /// hidden, and the continue button starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.White;

            titleLabel = new Label
            {
                TextColor = Color.Black,
                Margin = new Thickness(0, 20, 0, 0),
                Text = AppResources.btn_Login,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            };
            subTitleLabel = new Label
            {
                TextColor = Color.Black,
                Text = AppResources.loginscreen_enterMobile,
                FontSize = 14
            };
            var headerLayout = new StackLayout
            {
                BackgroundColor = Color.FromHex("#E0E0E0"),
                Padding = new Thickness(20, 20, 20, 20)
            };
            headerLayout.Children.Add(titleLabel);
            headerLayout.Children.Add(subTitleLabel);
            Grid.SetRow(headerLayout, 0);

            // Account type selection
            var accountTypeLabel = new Label
            {
                Text = "Choose Account Type",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            };
            Grid.SetRow(accountTypeLabel, 0);
            Grid.SetColumnSpan(accountTypeLabel, 2);

            checkProvideCare = new Image
            {
                Source = "check_done.png",
                HeightRequest = 30,
                WidthRequest = 30,
                IsVisible = false,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var provideCareContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            provideCareContent.Children.Add(new Image { Source = "providing_care.png", HeightRequest = 100 });
            provideCareContent.Children.Add(new Label
            {
                Text = "Are You Providing Care",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 14,
                TextColor = Color.Black
            });
            provideCareContent.Children.Add(checkProvideCare);
            fmProvideCare = new Frame
            {
                BackgroundColor = Color.Transparent,
                ClassId = "ProvideCare",
                HasShadow = false,
                BorderColor = Color.LightGray,
                Padding = new Thickness(5),
                Content = provideCareContent
            };
            var provideCareTap = new TapGestureRecognizer();
            provideCareTap.Tapped += TapGestureRecognizer_Tapped;
            fmProvideCare.GestureRecognizers.Add(provideCareTap);
            var provideCareLayout = new StackLayout();
            provideCareLayout.Children.Add(fmProvideCare);
            Grid.SetRow(provideCareLayout, 1);
            Grid.SetColumn(provideCareLayout, 0);

            checkReceiveCare = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = "check_done.png",
                HeightRequest = 30,
                WidthRequest = 30,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var receiveCareContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            receiveCareContent.Children.Add(new Image { Source = "receive_care.png", HeightRequest = 100 });
            receiveCareContent.Children.Add(new Label
            {
                Text = "Are You Receiving Care",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 14,
                TextColor = Color.Black
            });
            receiveCareContent.Children.Add(checkReceiveCare);
            fmReceiveCare = new Frame
            {
                BackgroundColor = Color.Transparent,
                ClassId = "ReceiveCare",
                HasShadow = false,
                BorderColor = Color.LightGray,
                Padding = new Thickness(5),
                Content = receiveCareContent
            };
            AbsoluteLayout.SetLayoutBounds(fmReceiveCare, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(fmReceiveCare, AbsoluteLayoutFlags.All);
            var receiveCareTap = new TapGestureRecognizer();
            receiveCareTap.Tapped += TapGestureRecognizer_Tapped;
            fmReceiveCare.GestureRecognizers.Add(receiveCareTap);
            var receiveCareLayout = new StackLayout();
            receiveCareLayout.Children.Add(fmReceiveCare);
            Grid.SetRow(receiveCareLayout, 1);
            Grid.SetColumn(receiveCareLayout, 1);

            var accountGrid = new Grid
            {
                Margin = new Thickness(20),
                ColumnSpacing = 20,
                RowSpacing = 10
            };
            accountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            accountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            accountGrid.Children.Add(accountTypeLabel);
            accountGrid.Children.Add(provideCareLayout);
            accountGrid.Children.Add(receiveCareLayout);
            Grid.SetRow(accountGrid, 1);

            // Mobile number entry
            phoneLabel = new Label
            {
                TextColor = Color.Black,
                Text = AppResources.loginscreen_10_DigitMobile,
                FontSize = 16,
                FontAttributes = FontAttributes.Italic
            };
            countryCode = new Entry
            {
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                Text = "1",
                Keyboard = Keyboard.Numeric,
                WidthRequest = 40
            };
            phoneEntry = new Entry
            {
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = AppResources.loginscreen_mobilePhoneEntry,
                FontSize = 15,
                Keyboard = Keyboard.Telephone,
                MaxLength = 10
            };
            editNumberImg = new Image
            {
                IsVisible = false,
                Source = "edit.png",
                HeightRequest = 30,
                WidthRequest = 30
            };
            editNumberTap = new TapGestureRecognizer();
            editNumberTap.Tapped += EditNumberTapped_Event;
            editNumberImg.GestureRecognizers.Add(editNumberTap);

            var phoneRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10
            };
            phoneRow.Children.Add(new Label
            {
                TextColor = Color.Black,
                Text = "+",
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 17
            });
            phoneRow.Children.Add(countryCode);
            phoneRow.Children.Add(phoneEntry);
            phoneRow.Children.Add(editNumberImg);

            phone_Warn = new Label
            {
                Text = AppResources.loginscreen_warn,
                TextColor = Color.Red,
                IsVisible = false
            };

            var phoneLayout = new StackLayout();
            phoneLayout.Children.Add(phoneLabel);
            phoneLayout.Children.Add(phoneRow);
            phoneLayout.Children.Add(phone_Warn);

            frame_mobilePhone = new Frame
            {
                BackgroundColor = Color.White,
                HasShadow = false,
                BorderColor = Color.Default,
                CornerRadius = 5,
                Content = phoneLayout
            };

            // Verification code entry
            otpLabel = new Label
            {
                TextColor = Color.Black,
                Text = "Please enter a valid 6-digit verification code you received",
                FontSize = 16,
                FontAttributes = FontAttributes.Italic
            };

            otp1 = CreateOtpEntry(1, ReturnType.Next);
            otp1.TextChanged += otp1_Completed;
            otp2 = CreateOtpEntry(2, ReturnType.Next);
            otp2.TextChanged += otp2_TextChanged;
            otp3 = CreateOtpEntry(3, ReturnType.Next);
            otp3.TextChanged += otp3_TextChanged;
            otp4 = CreateOtpEntry(4, ReturnType.Next);
            otp4.TextChanged += otp4_TextChanged;
            otp5 = CreateOtpEntry(5, ReturnType.Next);
            otp5.TextChanged += otp5_TextChanged;
            otp6 = CreateOtpEntry(6, ReturnType.Done);

            gridOTP = new Grid
            {
                Margin = new Thickness(20, 5, 20, 10),
                ColumnSpacing = 10
            };
            gridOTP.Children.Add(CreateOtpFrame(otp1, 0));
            gridOTP.Children.Add(CreateOtpFrame(otp2, 1));
            gridOTP.Children.Add(CreateOtpFrame(otp3, 2));
            gridOTP.Children.Add(CreateOtpFrame(otp4, 3));
            gridOTP.Children.Add(CreateOtpFrame(otp5, 4));
            gridOTP.Children.Add(CreateOtpFrame(otp6, 5));

            // Resending the code: the label and the button both ask for a new code
            Labelcounter = new Label { TextColor = Color.Gray, FontSize = 12 };
            labelResendOtp = new Label
            {
                Text = "Didn't receive the code? Tap here to resend",
                TextColor = Color.FromHex("#007DBF"),
                FontSize = 12
            };
            resendotp = new Button
            {
                Text = "Resend OTP",
                CornerRadius = 20,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                Font = Font.SystemFontOfSize(13)
            };

            var otpLayout = new StackLayout();
            otpLayout.Children.Add(otpLabel);
            otpLayout.Children.Add(gridOTP);
            otpLayout.Children.Add(Labelcounter);
            otpLayout.Children.Add(labelResendOtp);
            otpLayout.Children.Add(resendotp);

            frame_OTP = new Frame
            {
                IsVisible = false,
                HasShadow = false,
                BorderColor = Color.White,
                CornerRadius = 5,
                BackgroundColor = Color.White,
                Content = otpLayout
            };

            // Terms and conditions
            checkBox = new CheckBox
            {
                Visual = VisualMarker.Material,
                Color = Color.FromHex("#393F4D"),
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center
            };
            checkBox.CheckedChanged += Handle_CheckBoxTap;

            termsSpanTap = new TapGestureRecognizer();
            termsSpanTap.Tapped += Handle_Tapped;
            span_1 = new Span
            {
                TextColor = Color.Black,
                Text = AppResources.loginscreen_terms_1
            };
            span_1.GestureRecognizers.Add(termsSpanTap);

            tappedTerms = new TapGestureRecognizer();
            tappedTerms.Tapped += Handle_Terms_Tapped;
            var termsLinkSpan = new Span
            {
                Text = AppResources.loginscreen_terms_2,
                TextColor = Color.FromHex("#007DBF")
            };
            termsLinkSpan.GestureRecognizers.Add(tappedTerms);

            var termsText = new FormattedString();
            termsText.Spans.Add(span_1);
            termsText.Spans.Add(termsLinkSpan);

            var termsLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                FormattedText = termsText
            };

            termsConditionsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(20, 0, 0, 0),
                Spacing = 0
            };
            termsConditionsLayout.Children.Add(checkBox);
            termsConditionsLayout.Children.Add(termsLabel);

            // Buttons
            Btn_Register = new Button
            {
                IsEnabled = false,
                CornerRadius = 20,
                WidthRequest = 130,
                Padding = new Thickness(10),
                Text = AppResources.btn_Continue,
                BackgroundColor = Color.White,
                TextColor = Color.White,
                BorderWidth = 0.5,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 40,
                Margin = new Thickness(10),
                BorderColor = Color.Gray,
                FontAttributes = FontAttributes.Bold,
                Font = Font.SystemFontOfSize(15)
            };
            Btn_Register.Clicked += RegisterBtn_Clicked;

            Btn_Confirm = new Button
            {
                IsVisible = false,
                CornerRadius = 20,
                WidthRequest = 130,
                Padding = new Thickness(10),
                Text = AppResources.btn_Confirm,
                BackgroundColor = Color.FromHex("#393F4D"),
                TextColor = Color.White,
                BorderWidth = 0.5,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 40,
                Margin = new Thickness(10),
                BorderColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Font = Font.SystemFontOfSize(15)
            };
            signIn = Btn_Confirm;

            stackLogin = new StackLayout { IsVisible = false };
            stackLogin.Children.Add(frame_mobilePhone);
            stackLogin.Children.Add(frame_OTP);
            stackLogin.Children.Add(termsConditionsLayout);
            stackLogin.Children.Add(Btn_Register);
            stackLogin.Children.Add(Btn_Confirm);
            Grid.SetRow(stackLogin, 2);

            var mainGrid = new Grid
            {
                Margin = new Thickness(0),
                BackgroundColor = Color.White
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.Children.Add(headerLayout);
            mainGrid.Children.Add(accountGrid);
            mainGrid.Children.Add(stackLogin);

            var mainFrame = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.White,
                Content = mainGrid
            };

            var pageContent = new ContentView
            {
                Content = new ScrollView { Content = mainFrame }
            };
            AbsoluteLayout.SetLayoutFlags(pageContent, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(pageContent, new Rectangle(0, 0, 1, 1));

            // Loading overlay
            var overlayBackground = new ContentView
            {
                BackgroundColor = Color.WhiteSmoke,
                Opacity = 0.8
            };
            AbsoluteLayout.SetLayoutBounds(overlayBackground, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlayBackground, AbsoluteLayoutFlags.All);

            indicator = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 20,
                TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Processing Information..."
            };

            stackFrame = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 20, 20, 0)
            };
            AbsoluteLayout.SetLayoutBounds(stackFrame, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(stackFrame, AbsoluteLayoutFlags.All);
            stackFrame.Children.Add(indicator);
            stackFrame.Children.Add(loadingLabel);

            var overlayLayout = new AbsoluteLayout();
            overlayLayout.Children.Add(overlayBackground);
            overlayLayout.Children.Add(stackFrame);

            overlay = new ContentView
            {
                IsVisible = false,
                BackgroundColor = Color.Transparent,
                Content = overlayLayout
            };
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);

            login_layout = new AbsoluteLayout();
            login_layout.Children.Add(pageContent);
            login_layout.Children.Add(overlay);

            Content = login_layout;
        }

        /// <summary>
        /// Each box takes one digit (MaxLength 1); tabIndex sets the focus order 1 to 6, and
        /// returnType lets the keyboard show Next or, on the sixth box, Done.
        /// </summary>
        private static BorderlessEntry CreateOtpEntry(int tabIndex, ReturnType returnType)
        {
            return new BorderlessEntry
            {
                Placeholder = "-",
                WidthRequest = 50,
                PlaceholderColor = Color.Gray,
                TextColor = Color.Black,
                Keyboard = Keyboard.Numeric,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLength = 1,
                ReturnType = returnType,
                TabIndex = tabIndex,
                Visual = VisualMarker.Default
            };
        }

        private static Frame CreateOtpFrame(View entry, int column)
        {
            var frame = new Frame
            {
                Padding = new Thickness(5),
                Margin = new Thickness(0),
                IsClippedToBounds = true,
                BackgroundColor = Color.White,
                HasShadow = false,
                BorderColor = Color.LightGray,
                Content = entry
            };
            // gridOTP defines no columns, so the grid adds one for each column index used, 0 to 5
            // for the six boxes.
            Grid.SetRow(frame, 0);
            Grid.SetColumn(frame, column);
            return frame;
        }
    }
}
