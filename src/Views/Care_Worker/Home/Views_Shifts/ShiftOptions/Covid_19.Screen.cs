/*
 * Builds a Covid-19 screening and clock-in page in code, with no XAML. The page has a symptom
 * checkbox grid with a hidden fever entry, Yes/No travel buttons, and client and caregiver
 * signature sections whose radio groups show or hide their signature pads. Hidden full-page
 * overlays hold the distance alert, the reason editor, the clock-in-disabled alert, the loading
 * indicator and the all/individual client choice. The two selection-changed methods read each
 * group's SelectedIndex to set pad visibility and the openFrame flags.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;
using System.Threading.Tasks;
using Garsania.ViewModels;
using Garsania.Resources;
using Garsania.Models;
using Microsoft.AppCenter.Analytics;
namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Covid_19 : ContentPage
    {
        bool feverValueCheck, noneValueCheck, travelvalueCheck;

        ContentView view_normal_shift;
        Label lblQuestion;
        CheckBox checkBHeadache;
        CheckBox checkBBreath;
        CheckBox checkBCough;
        CheckBox checkBMusclePain;
        CheckBox checkBChills;
        CheckBox checkBThroat;
        CheckBox checkBShaking;
        CheckBox checkBLoss;
        CheckBox checkBFever;
        StackLayout stack_feverUnit;
        Entry entry_feverUnit;
        CheckBox checkBNone;
        Label lblTravel;
        Button btnYes1;
        Button btnNo1;
        StackLayout stack_ClientSignature;
        Plugin.InputKit.Shared.Controls.RadioButtonGroupView radioGroupSign;
        Frame frameSignaturePad;
        SignaturePad.Forms.SignaturePadView signaturePad;
        StackLayout stackCaregiver;
        Plugin.InputKit.Shared.Controls.RadioButtonGroupView radioGroupSign1;
        Frame frame_CGsignaturePad;
        SignaturePad.Forms.SignaturePadView cg_signaturePad;
        Button btnSaveClockIn;
        ContentView popupReasonAlertBox;
        Label lblMilesDistance;
        ContentView popupReasonView;
        Editor inputReason;
        ContentView popupClockInDisableAlertBox;
        Label lblClockInDisable;
        ContentView indicatorLayout;
        StackLayout stackFrame;
        ActivityIndicator indicator;
        Label loadingLabel;
        ContentView indicatorLayout1;

        /// <summary>
        /// Overlays are added to the AbsoluteLayout after view_normal_shift, so each one draws
        /// above the form when made visible. FillPage gives every overlay the bounds (0,0,1,1) with
        /// all proportional flags, so it covers the whole page.
        /// </summary>
        private void InitializeComponent()
        {
            Title = AppResources.lblCovid19;
            BackgroundColor = Color.White;

            var accent = Color.FromHex("#393F4D");
            var lightRed = Color.FromRgb(255, 231, 244);
            var dimmed = Color.FromHex("#C5000000");
            var busyDimmed = Color.FromHex("#C0808080");

            void FillPage(View view)
            {
                AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
            }

            ContentView Overlay(Color background, View content)
            {
                var overlay = new ContentView { IsVisible = false, BackgroundColor = background, Content = content };
                FillPage(overlay);
                return overlay;
            }

            Frame PopupFrame(View content)
            {
                return new Frame
                {
                    HasShadow = true,
                    CornerRadius = 10,
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(20),
                    BorderColor = Color.LightGray,
                    Content = content
                };
            }

            Button OkButton(double width, EventHandler clicked)
            {
                var button = new Button
                {
                    Text = "Ok",
                    BackgroundColor = accent,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = width,
                    Padding = new Thickness(10),
                    CornerRadius = 10,
                    Margin = new Thickness(10),
                    FontSize = 18
                };
                button.Clicked += clicked;
                return button;
            }

            StackLayout SymptomRow(CheckBox box, string text, int column, int row, EventHandler<CheckedChangedEventArgs> checkedChanged)
            {
                box.Visual = VisualMarker.Material;
                box.HeightRequest = 40;
                box.WidthRequest = 30;
                box.CheckedChanged += checkedChanged;

                var label = new Label { Text = text, VerticalOptions = LayoutOptions.Center, FontSize = 12 };
                var tap = new TapGestureRecognizer();
                tap.Tapped += LblNameTaped;
                label.GestureRecognizers.Add(tap);

                var stack = new StackLayout { Orientation = StackOrientation.Horizontal };
                stack.Children.Add(box);
                stack.Children.Add(label);
                Grid.SetColumn(stack, column);
                Grid.SetRow(stack, row);
                return stack;
            }

            Plugin.InputKit.Shared.Controls.RadioButton SignOption(string text, EventHandler clicked)
            {
                var option = new Plugin.InputKit.Shared.Controls.RadioButton
                {
                    Text = text,
                    TextFontSize = 12,
                    Color = accent,
                    TextColor = Color.Black
                };
                option.Clicked += clicked;
                return option;
            }

            SignaturePad.Forms.SignaturePadView SignPad()
            {
                return new SignaturePad.Forms.SignaturePadView
                {
                    HeightRequest = 200,
                    ClearFontSize = 20,
                    BackgroundColor = Color.White
                };
            }

            Frame SignFrame(View content)
            {
                return new Frame
                {
                    IsVisible = false,
                    HasShadow = false,
                    BorderColor = Color.WhiteSmoke,
                    Padding = new Thickness(5),
                    BackgroundColor = Color.White,
                    Content = content
                };
            }

            // Symptoms
            var symptomsTitle = new Label { Text = AppResources.lblCoronaSymptoms, FontAttributes = FontAttributes.Bold, FontSize = 20 };
            lblQuestion = new Label { FontSize = 18, Margin = new Thickness(10, 10, 10, 0) };

            checkBHeadache = new CheckBox();
            checkBBreath = new CheckBox();
            checkBCough = new CheckBox();
            checkBMusclePain = new CheckBox();
            checkBChills = new CheckBox();
            checkBThroat = new CheckBox();
            checkBShaking = new CheckBox();
            checkBLoss = new CheckBox();
            checkBFever = new CheckBox { ClassId = "Fever" };
            checkBNone = new CheckBox();

            var symptomGrid = new Grid { Padding = new Thickness(10, 0, 10, 0), RowSpacing = 0, ColumnSpacing = 0 };
            for (int row = 0; row < 6; row++)
                symptomGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            symptomGrid.Children.Add(SymptomRow(checkBHeadache, AppResources.lbl_Headache, 0, 0, CheckBox_CheckedChanged));
            symptomGrid.Children.Add(SymptomRow(checkBBreath, AppResources.lbl_Breath, 1, 0, CheckBox_CheckedChanged));
            symptomGrid.Children.Add(SymptomRow(checkBCough, AppResources.lbl_Cough, 0, 1, CheckBox_CheckedChanged));
            symptomGrid.Children.Add(SymptomRow(checkBMusclePain, AppResources.Symptoms_MusclePain, 1, 1, CheckBox_CheckedChanged));
            symptomGrid.Children.Add(SymptomRow(checkBChills, AppResources.Symptoms_Chills, 0, 2, CheckBox_CheckedChanged));
            symptomGrid.Children.Add(SymptomRow(checkBThroat, AppResources.Symptoms_Throat, 1, 2, CheckBox_CheckedChanged));
            symptomGrid.Children.Add(SymptomRow(checkBShaking, AppResources.Symptoms_Shaking, 0, 3, CheckBox_CheckedChanged));
            symptomGrid.Children.Add(SymptomRow(checkBLoss, AppResources.Symptoms_Loss, 1, 3, CheckBox_CheckedChanged));
            symptomGrid.Children.Add(SymptomRow(checkBFever, AppResources.lbl_Fever, 0, 4, CheckBox_CheckedChanged));

            entry_feverUnit = new Entry
            {
                Placeholder = "Fahrenheit",
                FontSize = 12,
                Margin = new Thickness(2),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stack_feverUnit = new StackLayout { IsVisible = false, Orientation = StackOrientation.Horizontal };
            stack_feverUnit.Children.Add(entry_feverUnit);
            Grid.SetColumn(stack_feverUnit, 1);
            Grid.SetRow(stack_feverUnit, 4);
            symptomGrid.Children.Add(stack_feverUnit);

            symptomGrid.Children.Add(SymptomRow(checkBNone, AppResources.lbl_None, 0, 5, CheckNoneBox_CheckedChanged));

            // Travel history
            var travelTitle = new Label { Text = AppResources.lbl_travelHistory, FontAttributes = FontAttributes.Bold, FontSize = 20 };
            lblTravel = new Label { FontSize = 18, Margin = new Thickness(10, 10, 10, 0) };

            btnYes1 = new Button
            {
                Text = AppResources.btn_Yes,
                TextColor = Color.FromRgb(70, 135, 5),
                BackgroundColor = Color.FromRgb(222, 247, 197)
            };
            btnYes1.Clicked += ButtonYesT_Clicked;

            btnNo1 = new Button
            {
                Text = AppResources.btn_No,
                BackgroundColor = lightRed,
                TextColor = Color.OrangeRed
            };
            btnNo1.Clicked += ButtonNoT_Clicked;
            Grid.SetColumn(btnNo1, 1);

            var travelGrid = new Grid { Padding = new Thickness(10) };
            travelGrid.Children.Add(btnYes1);
            travelGrid.Children.Add(btnNo1);

            // Client signature
            signaturePad = SignPad();
            frameSignaturePad = SignFrame(signaturePad);
            radioGroupSign = new Plugin.InputKit.Shared.Controls.RadioButtonGroupView
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5)
            };
            radioGroupSign.Children.Add(SignOption(AppResources.lbl_ClientSignPad, RadioSignButton_Clicked));
            radioGroupSign.Children.Add(SignOption(AppResources.lbl_ClientNoSign, RadioNoSign_Clicked));

            stack_ClientSignature = new StackLayout { IsVisible = false };
            stack_ClientSignature.Children.Add(new Label { Text = AppResources.lbl_ClientSign, FontAttributes = FontAttributes.Bold, FontSize = 18 });
            stack_ClientSignature.Children.Add(radioGroupSign);
            stack_ClientSignature.Children.Add(frameSignaturePad);

            // Caregiver signature
            cg_signaturePad = SignPad();
            frame_CGsignaturePad = SignFrame(cg_signaturePad);
            radioGroupSign1 = new Plugin.InputKit.Shared.Controls.RadioButtonGroupView
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5)
            };
            radioGroupSign1.Children.Add(SignOption(AppResources.lbl_ClientSignPad, RadioCGSignButton_Clicked));

            stackCaregiver = new StackLayout();
            stackCaregiver.Children.Add(new Label { Text = AppResources.lbl_CaregiverSign, FontAttributes = FontAttributes.Bold, FontSize = 18 });
            stackCaregiver.Children.Add(radioGroupSign1);
            stackCaregiver.Children.Add(frame_CGsignaturePad);

            btnSaveClockIn = new Button
            {
                Text = AppResources.btn_SaveClockIn,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = accent,
                TextColor = Color.White
            };
            btnSaveClockIn.Clicked += ButtonSave_Clicked;

            var form = new StackLayout { Margin = new Thickness(10) };
            form.Children.Add(symptomsTitle);
            form.Children.Add(lblQuestion);
            form.Children.Add(symptomGrid);
            form.Children.Add(travelTitle);
            form.Children.Add(lblTravel);
            form.Children.Add(travelGrid);
            form.Children.Add(stack_ClientSignature);
            form.Children.Add(stackCaregiver);
            form.Children.Add(btnSaveClockIn);

            view_normal_shift = new ContentView { Content = new ScrollView { Content = form } };
            FillPage(view_normal_shift);

            // Distance alert
            lblMilesDistance = new Label { TextColor = accent, FontAttributes = FontAttributes.Bold, FontSize = 16 };
            var distanceStack = new StackLayout();
            distanceStack.Children.Add(lblMilesDistance);
            distanceStack.Children.Add(OkButton(150, AlertReason_Clicked));
            popupReasonAlertBox = Overlay(dimmed, PopupFrame(distanceStack));

            // Reason entry
            inputReason = new Editor
            {
                Placeholder = "Enter Here",
                Visual = VisualMarker.Material,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AutoSize = EditorAutoSizeOption.TextChanges,
                TextColor = Color.Black,
                FontSize = 15
            };

            var saveReason = new Button
            {
                Text = "Save",
                BackgroundColor = accent,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            saveReason.Clicked += SaveClockInReason_Clicked;

            var cancelReason = new Button
            {
                Text = "Cancel",
                BackgroundColor = lightRed,
                TextColor = Color.OrangeRed,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            cancelReason.Clicked += CancelClockInReason_Clicked;

            var reasonButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10)
            };
            reasonButtons.Children.Add(saveReason);
            reasonButtons.Children.Add(cancelReason);

            var reasonStack = new StackLayout();
            reasonStack.Children.Add(new Label
            {
                Text = "Enter reason for clock-in beyond geo-location radius.",
                TextColor = accent,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16
            });
            reasonStack.Children.Add(new Frame
            {
                BackgroundColor = Color.Transparent,
                BorderColor = Color.LightGray,
                Padding = new Thickness(0),
                CornerRadius = 2,
                HasShadow = false,
                Content = inputReason
            });
            reasonStack.Children.Add(reasonButtons);
            popupReasonView = Overlay(dimmed, PopupFrame(reasonStack));

            // Clock-in disabled alert
            lblClockInDisable = new Label { TextColor = accent, FontAttributes = FontAttributes.Bold, FontSize = 16 };
            var disabledStack = new StackLayout();
            disabledStack.Children.Add(lblClockInDisable);
            disabledStack.Children.Add(OkButton(100, AlertClockInDisable_Clicked));
            popupClockInDisableAlertBox = Overlay(dimmed, PopupFrame(disabledStack));

            // Loading indicator
            indicator = new ActivityIndicator { IsRunning = true, IsVisible = true, Color = accent };
            loadingLabel = new Label
            {
                FontSize = 20,
                Margin = new Thickness(5),
                TextColor = accent,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Loading..."
            };
            stackFrame = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 20, 0, 0)
            };
            stackFrame.Children.Add(indicator);
            stackFrame.Children.Add(loadingLabel);
            indicatorLayout = Overlay(busyDimmed, new Frame { BorderColor = accent, Content = stackFrame });

            // All clients / individual client choice
            var allClientButton = new Button
            {
                BackgroundColor = accent,
                TextColor = Color.White,
                Padding = new Thickness(5),
                Text = AppResources.btnAllClient
            };
            var individualClientButton = new Button
            {
                BackgroundColor = accent,
                TextColor = Color.White,
                Text = AppResources.btnIndividualClient
            };
            Grid.SetColumn(individualClientButton, 1);

            var clientGrid = new Grid { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
            clientGrid.Children.Add(allClientButton);
            clientGrid.Children.Add(individualClientButton);

            var clientStack = new StackLayout
            {
                Margin = new Thickness(20),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            clientStack.Children.Add(new Frame
            {
                HasShadow = false,
                BackgroundColor = Color.White,
                Padding = new Thickness(5),
                BorderColor = Color.LightGray,
                Content = clientGrid
            });
            indicatorLayout1 = Overlay(busyDimmed, clientStack);

            var root = new AbsoluteLayout();
            root.Children.Add(view_normal_shift);
            root.Children.Add(popupReasonAlertBox);
            root.Children.Add(popupReasonView);
            root.Children.Add(popupClockInDisableAlertBox);
            root.Children.Add(indicatorLayout);
            root.Children.Add(indicatorLayout1);
            Content = root;
        }

        /// <summary>
        /// Always shows the client section, then re-runs the selection logic only when an option is
        /// already chosen. With no choice, the pad frame keeps its current visibility.
        /// </summary>
        private void CheclCGRadioButton()
        {
            stack_ClientSignature.IsVisible = true;
            if (radioGroupSign.SelectedIndex != -1)
                radioGroupSign_SelectionChanged(radioGroupSign, new EventArgs());
        }
        /// <summary>
        /// Set only by radioGroupSign_SelectionChanged: true while the client pad frame is shown.
        /// </summary>
        bool openFrame = false;
        private void radioGroupSign_SelectionChanged(object sender, EventArgs e)
        {
            if (radioGroupSign.SelectedIndex != -1)
            {
                stack_ClientSignature.IsVisible = true;
                // Index 0 is the sign-pad option, which InitializeComponent adds first, and index
                // 1 is the no-sign option.
                if (radioGroupSign.SelectedIndex == 0)
                {
                    frameSignaturePad.IsVisible = true;
                    openFrame = true;
                }
                else
                {
                    frameSignaturePad.IsVisible = false;
                    openFrame = false;
                }
            }
            else
            {
                // With nothing selected (-1), both the pad and the whole client section are
                // hidden.
                frameSignaturePad.IsVisible = false;
                stack_ClientSignature.IsVisible = false;
            }
        }

        ///  Code for Caregiver Sign
        bool openFrame1 = false;

        private void CheckCGRadioButton()
        {
            stackCaregiver.IsVisible = true;
            if (radioGroupSign1.SelectedIndex != -1)
                radioGroupSign_SelectionChanged1(radioGroupSign1, new EventArgs());
        }
        /// <summary>
        /// Mirrors the client logic for the caregiver group. That group has only the sign-pad
        /// option, so any selection yields index 0 and shows the pad.
        /// </summary>
        private void radioGroupSign_SelectionChanged1(object sender, EventArgs e)
        {
            if (radioGroupSign1.SelectedIndex != -1)
            {
                stackCaregiver.IsVisible = true;
                if (radioGroupSign1.SelectedIndex == 0)
                {
                    frame_CGsignaturePad.IsVisible = true;
                    openFrame1 = true;
                }
                else
                {
                    frame_CGsignaturePad.IsVisible = false;
                    openFrame1 = false;
                }
            }
            else
            {
                frame_CGsignaturePad.IsVisible = false;
                stackCaregiver.IsVisible = false;
            }
        }

        /// <summary>
        /// These start as false and true; nothing in this page's shown code changes them.
        /// </summary>
        bool allClientOrCall = false;
        bool isNetConnected = true;
    }
}
