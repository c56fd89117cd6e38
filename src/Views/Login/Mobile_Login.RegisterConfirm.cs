/*
 * Builds a phone-number sign-in page in code and runs it as a two-step flow. The user picks care
 * roles and accepts the terms, then submits a country code and number, which the page posts to a
 * server lookup. If the lookup returns an empty list, the page shows six one-digit code boxes and
 * asks the server to generate a code, keeping it in resultOTP. Confirm compares the typed digits
 * with that value. On a match it records login state in Preferences and, when no profile exists,
 * resets and seeds the local profile store before navigating. StartLoading and EndLoading bracket
 * the network work, toggling the overlay and both buttons.
 */
using Garsania.Models;
using Garsania.Resources;
using Garsania.Services;
using Garsania.Views.Controls;
using Garsania.Views.Signup;
using Garsania.Views.Books;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Login
{
    public partial class Mobile_Login : ContentPage
    {
        bool mobileExists = false;
        /// <summary>
        /// Selection flags for the two care frames. TapGestureRecognizer_Tapped toggles each one
        /// separately, so both can be true at once.
        /// </summary>
        bool frmcheckProvideCare;
        bool frmcheckReceiveCare;
        string countCode;
        /// <summary>
        /// Code returned by the server's generate call. It is null until that call succeeds, after
        /// it fails, and after the number is edited; ConfirmBtn_Clicked treats null as the "resend"
        /// case.
        /// </summary>
        string resultOTP;
        bool mobileChanged = false;
        string userMobileNumber;
        /// <summary>
        /// Set by the phone lookup: false when the server returned an empty list, true otherwise.
        /// It decides which branch ConfirmBtn_Clicked takes after a code match.
        /// </summary>
        bool userProfileExists = false;
        /// <summary>
        /// The role choices are kept as the strings "true"/"false" so they can go straight into the
        /// lookup JSON. Convert.ToBoolean turns them into bools before they are saved to
        /// Preferences.
        /// </summary>
        string providingCare="false";
        string receivingCare="false";

        /// <summary>
        /// Per-box filled flags. The TextChanged handlers set a flag when its box holds text, and
        /// otp_State clears all six.
        /// </summary>
        bool otp1Completed = false, otp2Completed = false, otp3Completed = false, otp4Completed = false, otp5Completed = false, otp6Completed = false;
        /// <summary>
        /// Seeds isTrialProfile with false only when the key is absent, so a value stored earlier
        /// is kept. Warns if offline and leaves Register disabled until the terms box is checked.
        /// </summary>
        public Mobile_Login()
        {
            InitializeComponent();

            if (!Preferences.ContainsKey("isTrialProfile"))
            {
                Preferences.Set("isTrialProfile", false);
            }

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                // A constructor cannot await, so the alert is started and construction carries on
                // while it is shown.
                DisplayAlert(AppResources.no_internet, AppResources.error_noInternetStatus, AppResources.button_Ok);
            }

            countCode = "+1";

            Btn_Register.IsEnabled = false;
        }

        /// <summary>
        /// Builds the whole visual tree in code. An AbsoluteLayout stacks a scrolling content area
        /// (header, two-column care-role grid, login stack) under a full-screen loading overlay.
        /// The login stack holds the phone frame, the hidden code frame, the terms row, the
        /// Register button and the hidden Confirm button; the stack itself starts with IsVisible
        /// false.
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

            var otpLayout = new StackLayout();
            otpLayout.Children.Add(otpLabel);
            otpLayout.Children.Add(gridOTP);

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
            Btn_Confirm.Clicked += ConfirmBtn_Clicked;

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
        /// Makes one single-character numeric box. tabIndex orders focus from 1 to 6, and the
        /// caller passes ReturnType.Next for boxes 1-5 and Done for box 6.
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

        /// <summary>
        /// Wraps a code box in a bordered frame placed in row 0 of gridOTP at the given column, so
        /// columns 0-5 hold boxes 1-6 in order.
        /// </summary>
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
            Grid.SetRow(frame, 0);
            Grid.SetColumn(frame, column);
            return frame;
        }

        /// <summary>
        /// Shared tap handler for both care frames; the sender's ClassId, "ProvideCare" or
        /// "ReceiveCare", picks which frame toggles. Each tap flips that frame's flag, its string
        /// twin, its background (Gold when selected, Transparent when not) and its check image. For
        /// each frame, the branches under the other frame's flag do the same work, so one frame's
        /// state never affects the other. Example: tapping Provide twice gives Gold/"true", then
        /// Transparent/"false".
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Only the two care frames register this handler, so the sender is expected to be a
            // Frame carrying one of the two ClassId values; any other ClassId changes nothing.
            var objType = (sender as Frame).ClassId;

            if (objType == "ProvideCare")
            {
                if (frmcheckReceiveCare)
                {
                    // Receive Care is Active, Check if Provide ClassId is Active

                    if (frmcheckProvideCare)
                    {
                        fmProvideCare.Opacity = 1;
                        fmProvideCare.BackgroundColor = Color.Transparent;
                        // The deselected state restores the image the frame was built with; the
                        // selected state swaps in the other image.
                        checkProvideCare.Source = "check_done.png";
                        frmcheckProvideCare = false;
                        providingCare = "false";
                    }
                    else
                    {
                        fmProvideCare.Opacity = 1;
                        fmProvideCare.BackgroundColor = Color.Gold;
                        checkProvideCare.Source = "done_check.png";
                        frmcheckProvideCare = true;
                        providingCare = "true";
                    }
                }
                else
                {
                    if (frmcheckProvideCare)
                    {
                        fmProvideCare.Opacity = 1;
                        fmProvideCare.BackgroundColor = Color.Transparent;
                        checkProvideCare.Source = "check_done.png";
                        frmcheckProvideCare = false;
                        providingCare = "false";
                    }
                    else
                    {
                        fmProvideCare.Opacity = 1;
                        fmProvideCare.BackgroundColor = Color.Gold;
                        checkProvideCare.Source = "done_check.png";
                        frmcheckProvideCare = true;
                        providingCare = "true";
                    }
                }
            }
            else if (objType == "ReceiveCare")
            {
                if (frmcheckProvideCare)
                {
                    if (frmcheckReceiveCare)
                    {
                        fmReceiveCare.Opacity = 1;
                        fmReceiveCare.BackgroundColor = Color.Transparent;
                        checkReceiveCare.Source = "check_done.png";
                        frmcheckReceiveCare = false;
                        receivingCare = "false";
                    }
                    else
                    {
                        fmReceiveCare.Opacity = 1;
                        fmReceiveCare.BackgroundColor = Color.Gold;
                        checkReceiveCare.Source = "done_check.png";
                        frmcheckReceiveCare = true;
                        receivingCare = "true";
                    }
                }
                else
                {
                    if (frmcheckReceiveCare)
                    {
                        fmReceiveCare.Opacity = 1;
                        fmReceiveCare.BackgroundColor = Color.Transparent;
                        checkReceiveCare.Source = "check_done.png";

                        frmcheckReceiveCare = false;
                        receivingCare = "false";
                    }
                    else
                    {
                        fmReceiveCare.Opacity = 1;
                        fmReceiveCare.BackgroundColor = Color.Gold;
                        checkReceiveCare.Source = "done_check.png";

                        frmcheckReceiveCare = true;

                        receivingCare = "true";

                    }
                }
            }

        }

        /// <summary>
        /// Copies the checkbox state into the isTermsChecked preference and into Register's enabled
        /// state, so unchecking the box also disables Register.
        /// </summary>
        private void Handle_CheckBoxTap(object sender, CheckedChangedEventArgs e)
        {
            bool isTermsChecked = e.Value;
            if (isTermsChecked == true)
            {
                Preferences.Set("isTermsChecked", true);
                Btn_Register.IsEnabled = true;
            }
            else
            {
                Preferences.Set("isTermsChecked", false);
                Btn_Register.IsEnabled = false;
            }

        }

        /// <summary>
        /// Opens the terms page with animation; the push is not awaited.
        /// </summary>
        void Handle_Terms_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Terms_and_Conditions(), true);
        }

        /// <summary>
        /// Handler for the first span of the terms text. It stores the current role choices as
        /// bools ("true" becomes true) before opening the privacy page, so the selections are
        /// already in Preferences at that point.
        /// </summary>
        void Handle_Tapped(object sender, System.EventArgs e)
        {
            Preferences.Set("Provide_Care", Convert.ToBoolean(providingCare));
            Preferences.Set("Receiving_Care", Convert.ToBoolean(receivingCare));
            Navigation.PushAsync(new PrivacyPolicy(), true);
        }

        /// <summary>
        /// Returns the page to number entry after a lookup found an existing record. It hides
        /// Confirm, shows Register but leaves it disabled, unlocks the phone entry and clears
        /// resultOTP so an old code can no longer match.
        /// </summary>
        private void EditNumberTapped_Event(object sender, EventArgs e)
        {
            Btn_Confirm.IsVisible = false;
            Btn_Register.IsEnabled = false;
            Btn_Register.IsVisible = true;
            phoneEntry.IsEnabled = true;
            editNumberImg.IsVisible = false;
            mobileChanged = true;
            mobileExists = false;
            resultOTP = null;
        }

        /// <summary>
        /// Checks connectivity first. When offline, only the alert is shown and no lookup request
        /// is sent.
        /// </summary>
        async void RegisterBtn_Clicked(object sender, System.EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                await AsyncRegisterBtn_Clicked(sender, e);
            }
            else
            {
                await DisplayAlert(AppResources.no_internet, AppResources.error_noInternetStatus, AppResources.button_Ok);
            }

        }

        /// <summary>
        /// Validates the number, then posts it to the lookup endpoint. Valid means non-empty, no
        /// letters and at least 6 characters; the entry's MaxLength of 10 caps the top. Examples:
        /// "555123" passes, "55a123" fails the letter check, and "55512" fails the length check.
        /// </summary>
        async Task AsyncRegisterBtn_Clicked(object sender, System.EventArgs e)
        {
            if (phoneEntry.Text != "" && phoneEntry.Text != null)
            {
                bool isMobileInvalid = false;
                // Only letters are rejected; digits, spaces and symbols such as '-' or '(' pass.
                foreach (char c in phoneEntry.Text)
                {
                    if (char.IsLetter(c))
                    {
                        isMobileInvalid = true;
                        break;
                    }
                }
                if (isMobileInvalid == false)
                {
                    // Counts raw characters, so "555-12" counts as 6 and passes.
                    if (phoneEntry.Text.Length >= 6)
                    {
                        CustomProgress.NewCustomProgress().ShowCustomProgress(1, Color.White, Color.Black, true);

                        StartLoading();

                        userMobileNumber = phoneEntry.Text;

                        // new bool() is false, so the request always sends toCheckmsSqlOtherRegion
                        // as false.
                        bool toCheckmsSqlOtherRegion = new bool();

                        HttpClient client = new HttpClient();
                        // A new client is created on every submit, with a 1200-second (20-minute)
                        // timeout.
                        client.Timeout = TimeSpan.FromSeconds(1200);


                        // The number is built as "+" + country code + the raw entry text. For
                        // example, "1" and "5551234567" become "+15551234567".
                        var getUserData = "+" + countryCode.Text + phoneEntry.Text;
                        // Serializes to JSON with the properties Mobile, ReceivingCare (the string
                        // "true" or "false") and toCheckmsSqlOtherRegion.
                        var getMobile = new
                        {
                            Mobile = getUserData,
                            ReceivingCare = receivingCare,
                            toCheckmsSqlOtherRegion= toCheckmsSqlOtherRegion,
                        };

                        // The endpoint path is appended directly, so the base URL from the helper
                        // has to end with a slash.
                        string url = new Helpers.GetLatestPath().PathURL();
                            string json = JsonConvert.SerializeObject(getMobile);
                            var content = new StringContent(json, Encoding.UTF8, "application/json");
                            List<UpdatePhoneNumber> userResult;
                            try
                            {
                                var response = await client.PostAsync(url + "api/FenberiaCheckPhoneNumber", content);
                                var responseString = await response.Content.ReadAsStringAsync();
                                // A non-success status gives null; a success body is read as a
                                // list of records for that number.
                                userResult = response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<List<UpdatePhoneNumber>>(responseString) : null;
                            }
                            catch (Exception)
                            {
                                // Network errors, timeouts and malformed JSON all end up as null
                                // here.
                                userResult = null;
                            }
                            // On null, the progress view and overlay are closed and the method
                            // returns without any alert.
                            if (userResult == null)
                            {
                                CustomProgress.NewCustomProgress().CloseCustomProgress();
                                EndLoading();
                                return;
                            }

                        string noUserResult = "No User";
                        mobileExists = false;
                        // An empty list means the number has no record. The phone frame is hidden
                        // and the code frame and Confirm are shown.
                        if (userResult.Count == 0)
                        {
                            frame_mobilePhone.IsVisible = false;
                            phone_Warn.IsVisible = false;
                            frame_OTP.IsVisible = true;
                            userProfileExists = false;
                            Btn_Confirm.IsVisible = true;
                            // EndLoading must run before ExpiryDate. EndLoading enables Confirm,
                            // and ExpiryDate then disables it until the code arrives; in the
                            // opposite order Confirm would be enabled while resultOTP is still
                            // null.
                            EndLoading();
                            // Not awaited, so the OTP alert below can appear before the generate
                            // request finishes.
                            ExpiryDate();
                            await DisplayAlert(AppResources.OTP, AppResources.OTP_Msg, AppResources.button_Ok);
                        }
                        else
                        {
                            // A non-empty list means the number is already on record. The entry is
                            // locked and the edit icon is shown for changing the number.
                            Btn_Register.IsVisible = false;
                            Btn_Register.IsEnabled = false;
                            phoneEntry.IsEnabled = false;
                            editNumberImg.IsVisible = true;
                            phone_Warn.IsVisible = false;
                            userProfileExists = true;
                            DisplayAlert(AppResources.mobile_taken, AppResources.mobile_exist, AppResources.button_Ok);
                            // Hides the overlay directly rather than calling EndLoading, which
                            // would re-enable the Register button hidden just above.
                            loadingLabel.IsVisible = false;
                            overlay.IsVisible = false;
                        }

                        // Runs on both the empty and the non-empty result branch.
                        phoneEntry.Focus();
                        CustomProgress.NewCustomProgress().CloseCustomProgress();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.button_cancel, AppResources.Warning, AppResources.button_Ok);
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.number_digits, AppResources.phone_NumberEmpty, AppResources.button_Ok);
                }

            }
            else
            {
                await DisplayAlert(AppResources.mobile_enter, AppResources.phone_NumberEmpty, AppResources.button_Ok);
            }


        }

        /// <summary>
        /// Shows the progress view and overlay first; the closing lines at the end run on every
        /// path. The typed code is the six boxes joined and compared case-insensitively, so
        /// resultOTP "a1B2c3" matches a,1,b,2,c,3 typed in order.
        /// </summary>
        async void ConfirmBtn_Clicked(object sender, System.EventArgs e)
        {
            CustomProgress.NewCustomProgress().ShowCustomProgress(1, Color.White, Color.Black, true);
            StartLoading();

            // A null box also counts here, because null != "" is true. The empty-code alert
            // therefore appears only when every box holds exactly "".
            if (otp1.Text != "" || otp2.Text != "" || otp3.Text != "" || otp4.Text != "" || otp5.Text != "" || otp6.Text != "")
            {
                // A null resultOTP means the code never arrived, the generate call failed, or the
                // number was edited; the user sees the resend message.
                if (resultOTP != null)
                {
                    // Joining strings treats a null box as empty, so with fewer than six boxes
                    // filled, fewer characters are compared.
                    if (resultOTP.ToLower() == (otp1.Text + otp2.Text + otp3.Text + otp4.Text + otp5.Text + otp6.Text).ToLower())
                    {
                        Btn_Confirm.IsEnabled = false;

                        Preferences.Set("Login_Info", true);
                        // The "K" specifier on a UTC DateTime writes "Z", so the stored time ends
                        // in "Z".
                        Preferences.Set("Login_Time", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffK"));
                        Preferences.Set("Login_Session", 5);

                        Preferences.Set("isApproveProfile", false);
                        // New-number path: builds a fresh local profile for the verified number.
                        if (userProfileExists == false)
                        {
                            await DisplayAlert(AppResources.mobile_verified, AppResources.mobile_verified_NoProfile, AppResources.button_Ok);

                            // The full number is saved first and read back into the profile's
                            // Mobile field further down.
                            Preferences.Set("Selected_Profile_Mobile", "+" + countryCode.Text + phoneEntry.Text);

                            if (Convert.ToBoolean(Preferences.Get("isTrialProfile", false)) == true)
                            {
                                // The awaited push returns once the page is shown, so the code
                                // below still runs afterward.
                                await Navigation.PushAsync(new Subscriptions(), true);
                            }

                            Preferences.Set("Provide_Care", Convert.ToBoolean(providingCare));
                            Preferences.Set("Receiving_Care", Convert.ToBoolean(receivingCare));


                            var dbuserProfile = new DBUserProfile();
                            NewUserProfile getUserprofile = new NewUserProfile();
                            int getProfileCount = dbuserProfile.CountProfile();

                            // Any existing local profiles are removed before inserting, and
                            // Localpath is overwritten. The store then holds only the profiles
                            // inserted below.
                            if (getProfileCount != 0)
                            {
                                await dbuserProfile.TruncateProfile();

                                getUserprofile.ID = 0;

                                CrossSettings.Current.AddOrUpdateValue("Localpath", "Emojiless");
                            }
                            else
                            {
                                getUserprofile.ID = 0;
                            }

                            getUserprofile.UserName = "";
                            getUserprofile.UserImage = "";
                            getUserprofile.Email = "";
                            getUserprofile.Password = "";
                            getUserprofile.Address = "";
                            getUserprofile.Mobile = Preferences.Get("Selected_Profile_Mobile", null);

                            getUserprofile.IsFavourite = 1;
                            getUserprofile.IsApproved = 1;

                            Preferences.Set("isApproveProfile", false);

                            getUserprofile.IsAdmin = 0;
                            getUserprofile.IsAppUser = 0;

                            getUserprofile.CreatedDate = DateTime.UtcNow;
                            getUserprofile.UpdatedDate = DateTime.UtcNow;

                            int result = 0;
                            // When not on a trial, a blank profile with ID 0 is inserted first.
                            // Its result is overwritten by the next insert, so only the second
                            // insert decides whether navigation happens.
                            if (Convert.ToBoolean(Preferences.Get("isTrialProfile", false)) == false)
                            {
                                NewUserProfile objUserProfile = new NewUserProfile();
                                objUserProfile.ID = 0;
                                result = await dbuserProfile.InsertProfile(objUserProfile);

                            }

                            result = await dbuserProfile.InsertProfile(getUserprofile);

                            // A zero result leaves the user on this page with no message.
                            if (result != 0)
                            {


                                Preferences.Set("isDBInserted", false);

                                await Navigation.PushAsync(new Care_Receiver_Selection(), true);

                            }

                        }

                        else
                        {

                            // Existing-profile path: marks the user logged in, resets the session
                            // flags, stores the local time as Password_change_Date and saves the
                            // full number as EHR_Mobile.
                            Preferences.Set("isLoggedIn", true);
                            Preferences.Set("isSessionCreated", false);
                            Preferences.Set("isSessionRequested", false);

                            Preferences.Set("Password_change_Date", DateTime.Now);
                            Preferences.Set("EHR_Mobile", "+" + countryCode.Text + phoneEntry.Text);

                            await Navigation.PushAsync(new Care_Receiver_Selection(), true);
                        }

                        // Re-enabled after the navigation await returns. EndLoading at the end
                        // enables it again in any case.
                        Btn_Confirm.IsEnabled = true;
                    }
                    else
                    {
                        // A mismatch and a missing code share the phone_Warn label and differ only
                        // in its text.
                        phone_Warn.Text = AppResources.code_invalid;
                        phone_Warn.IsVisible = true;
                    }
                }
                else
                {
                    phone_Warn.Text = AppResources.code_resend;
                    phone_Warn.IsVisible = true;
                }
            }
            else
            {
                await DisplayAlert(AppResources.OTP, AppResources.code_empty, AppResources.button_Ok);
            }
            CustomProgress.NewCustomProgress().CloseCustomProgress();
            EndLoading();
        }


        /// <summary>
        /// Reverses the first step of the flow: the phone frame returns and the code frame is
        /// hidden.
        /// </summary>
        void editNumberClicked(object sender, EventArgs e)
        {
            frame_mobilePhone.IsVisible = true;
            phone_Warn.IsVisible = false;
            frame_OTP.IsVisible = false;
        }
        /// <summary>
        /// Asks the server to generate a code for the current number and stores it in resultOTP.
        /// Confirm stays disabled for the whole request and is re-enabled on success and on
        /// failure.
        /// </summary>
        public async void ExpiryDate()
        {
            Btn_Confirm.IsEnabled = false;
            try
            {
                string url = new Helpers.GetLatestPath().PathURL();
                var client = new System.Net.Http.HttpClient();
                var getUserName = "+" + countryCode.Text + phoneEntry.Text;
                // Sent as a path segment, e.g. base + the generate path + "/300".
                int secondsValue = 300;
                // The body is the number serialized as a JSON string literal, e.g.
                // "\"+15551234567\"".
                var content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(getUserName), Encoding.UTF8, "application/json");

                var response = await client.PostAsync(url + "api/FenberiaGenerateOTP/" + secondsValue + "", content);
                var result = await response.Content.ReadAsStringAsync();
                // Runs after the body is read; a non-success status throws into the catch, so an
                // error body is never stored as the code.
                response.EnsureSuccessStatusCode();

                if (resultOTP != null)
                {
                    resultOTP = null;

                }

                // The response body is read as a single JSON string value.
                resultOTP = JsonConvert.DeserializeObject<string>(result);
            }
            catch (Exception)
            {
                // A failed request leaves resultOTP null, so a later Confirm shows the resend
                // message instead of matching anything.
                resultOTP = null;
            }
            Btn_Confirm.IsEnabled = true;
        }



        /// <summary>
        /// Change handler for box 1. Typing while box 2 is still null disables box 1, locking that
        /// digit, and then focus moves to box 2. Clearing box 1 keeps focus on it.
        /// </summary>
        private void otp1_Completed(object sender, TextChangedEventArgs e)
        {

            if (otp1.Text != null && otp2.Text == null)
            {
                otp1.Focus();
                otp1.IsEnabled = false;
            }

            // String concatenation treats null as empty and never yields null, so every change in
            // the box hides phone_Warn.
            if ((otp1.Text + otp2.Text + otp3.Text + otp4.Text + otp5.Text + otp6.Text) != null)
            {
                phone_Warn.IsVisible = false;
            }


            otp1Completed = false;
            if (otp1.Text != null)
            {

                otp1Completed = true;
                otp2.Focus();
            }
            else
            {
                otp1.Focus();
            }

            if (otp1.Text == "$")
            {
                DisplayAlert("Test Code", "Copy Test Code", AppResources.button_Ok);
            }

        }
        /// <summary>
        /// Same pattern shifted by one. A digit here while box 3 is null disables box 1 (the
        /// previous box) and focus moves to box 3; clearing returns focus to box 1.
        /// </summary>
        private void otp2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (otp2.Text != null && otp3.Text == null)
            {
                otp1.IsEnabled = false;
                otp2.Focus();
            }

            if ((otp1.Text + otp2.Text + otp3.Text + otp4.Text + otp5.Text + otp6.Text) != null)
            {
                phone_Warn.IsVisible = false;
            }


            otp2Completed = false;
            if (otp2.Text != null)
            {

                otp2Completed = true;
                otp3.Focus();
            }
            else
            {
                otp1.Focus();
            }
        }
        /// <summary>
        /// Box 3: locks box 2, advances to box 4, or falls back to box 2 when cleared.
        /// </summary>
        private void otp3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (otp3.Text != null && otp4.Text == null)
            {
                otp2.IsEnabled = false;
                otp3.Focus();
            }

            if ((otp1.Text + otp2.Text + otp3.Text + otp4.Text + otp5.Text + otp6.Text) != null)
            {
                phone_Warn.IsVisible = false;
            }

            otp3Completed = false;
            if (otp3.Text != null)
            {

                otp3Completed = true;
                otp4.Focus();
            }
            else
            {
                otp2.Focus();
            }
        }
        /// <summary>
        /// Box 4: locks box 3, advances to box 5, or falls back to box 3 when cleared.
        /// </summary>
        private void otp4_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (otp4.Text != null && otp5.Text == null)
            {
                otp3.IsEnabled = false;
                otp4.Focus();
            }

            if ((otp1.Text + otp2.Text + otp3.Text + otp4.Text + otp5.Text + otp6.Text) != null)
            {
                phone_Warn.IsVisible = false;
            }

            otp4Completed = false;
            if (otp4.Text != null)
            {

                otp4Completed = true;
                otp5.Focus();
            }
            else
            {
                otp3.Focus();
            }

        }
        /// <summary>
        /// Box 5: locks box 4 and advances to box 6, or falls back to box 4 when cleared. Box 6 has
        /// no change handler, so its digit just stays where it is until Confirm is tapped.
        /// </summary>
        private void otp5_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (otp5.Text != null && otp6.Text == null)
            {
                otp4.IsEnabled = false;
                otp5.Focus();
            }

            if ((otp1.Text + otp2.Text + otp3.Text + otp4.Text + otp5.Text + otp6.Text) != null)
            {
                phone_Warn.IsVisible = false;
            }

            otp5Completed = false;
            if (otp5.Text != null)
            {

                otp5Completed = true;
                otp6.Focus();
            }
            else
            {
                otp4.Focus();
            }

        }


        /// <summary>
        /// Resets or marks the code boxes by mode; any other value does nothing. Mode 1 clears
        /// styles, text and flags but re-enables only box 6. Mode 2 applies the "otp_Entry" style
        /// from application resources to all six boxes. Mode 3 does what mode 1 does, re-enables
        /// every box and hides phone_Warn. Each text reset that changes a value raises that box's
        /// change handler, which can move focus.
        /// </summary>
        private async void otp_State(int otpStatus)
        {
            if (otpStatus == 1)
            {
                otp1.ClearValue(BindableObject.StyleProperty);
                otp2.ClearValue(BindableObject.StyleProperty);
                otp3.ClearValue(BindableObject.StyleProperty);
                otp4.ClearValue(BindableObject.StyleProperty);
                otp5.ClearValue(BindableObject.StyleProperty);
                otp6.ClearValue(BindableObject.StyleProperty);

                otp1.Text = null;
                otp2.Text = null;
                otp2.Text = null;
                otp3.Text = null;
                otp4.Text = null;
                otp5.Text = null;
                otp6.IsEnabled = true;
                otp6.Text = null;
                otp1Completed = false;
                otp2Completed = false;
                otp3Completed = false;
                otp4Completed = false;
                otp5Completed = false;
                otp6Completed = false;
            }
            else if (otpStatus == 2)
            {
                string failClass = "otp_Entry";

                otp1.Style = (Style)Application.Current.Resources[failClass];
                otp2.Style = (Style)Application.Current.Resources[failClass];
                otp3.Style = (Style)Application.Current.Resources[failClass];
                otp4.Style = (Style)Application.Current.Resources[failClass];
                otp5.Style = (Style)Application.Current.Resources[failClass];
                otp6.Style = (Style)Application.Current.Resources[failClass];
            }
            else if (otpStatus == 3)
            {
                otp1.ClearValue(BindableObject.StyleProperty);
                otp2.ClearValue(BindableObject.StyleProperty);
                otp3.ClearValue(BindableObject.StyleProperty);
                otp4.ClearValue(BindableObject.StyleProperty);
                otp5.ClearValue(BindableObject.StyleProperty);
                otp6.ClearValue(BindableObject.StyleProperty);
                otp1.Text = null;
                otp2.Text = null;
                otp2.Text = null;
                otp3.Text = null;
                otp4.Text = null;
                otp5.Text = null;
                otp6.Text = null;
                otp6.IsEnabled = true;
                otp1.IsEnabled = true;
                otp2.IsEnabled = true;
                otp3.IsEnabled = true;
                otp4.IsEnabled = true;
                otp5.IsEnabled = true;
                phone_Warn.IsVisible = false;
                otp1Completed = false;
                otp2Completed = false;
                otp3Completed = false;
                otp4Completed = false;
                otp5Completed = false;
                otp6Completed = false;

            }
        }

        /// <summary>
        /// Puts the button pair back in its pre-lookup layout: Register shown, Confirm hidden.
        /// </summary>
        public void buttonSetting()
        {
            Btn_Confirm.IsVisible = false;
            Btn_Register.IsVisible = true;
        }
        /// <summary>
        /// Disables both buttons and covers the page with the overlay. Every path that calls this
        /// has to end with EndLoading (or hide the overlay directly), or the page stays blocked.
        /// </summary>
        public void StartLoading()
        {
            Btn_Confirm.IsEnabled = false;
            Btn_Register.IsEnabled = false;

            // Disabling UI-Changes / Indicate Loading-State
            overlay.IsVisible = true;
            indicator.IsRunning = true;
            loadingLabel.IsVisible = true;
        }
        /// <summary>
        /// Re-enables both buttons whatever the terms checkbox state or which button is currently
        /// visible, and hides the overlay and its label.
        /// </summary>
        public void EndLoading()
        {
            loadingLabel.IsVisible = false;
            overlay.IsVisible = false;
            Btn_Confirm.IsEnabled = true;
            Btn_Register.IsEnabled = true;
        }
    }
}
