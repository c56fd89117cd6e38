using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;
using System.Threading.Tasks;
using Garsania.ViewModels;
using Garsania.Custom_Views;
using Garsania.Resources;
using Garsania.Models;
using Plugin.LatestVersion;
using Microsoft.AppCenter.Analytics;
using Garsania.Services;
using Garsania.Interface;
using Garsania.Models_Local;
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

        public Covid_19()
        {
            InitializeComponent();
            try
            {
                feverValueCheck = false;
                noneValueCheck = false;
                travelvalueCheck = false;
                NavigationPage.SetHasBackButton(this, false);
                Title = AppResources.lblCovid19;
                lblQuestion.Text = AppResources.lblCoronaSymptoms;
                Image_View_Style();
                lblTravel.Text = AppResources.lbl_travelHistory;
                mIndividualShift mIndividualShift = ShiftSession.getClientDetails();
                // The match is case-insensitive and uses a substring, so any state string
                // containing this word hides the whole symptom section. A null States value throws
                // and is caught below.
                if (mIndividualShift.States.ToLower().Contains("washington"))
                {
                    lblQuestion.IsVisible = false;
                    checkBHeadache.IsVisible = false;
                    checkBBreath.IsVisible = false;
                    checkBCough.IsVisible = false;
                    checkBMusclePain.IsVisible = false;
                    checkBChills.IsVisible = false;
                    checkBThroat.IsVisible = false;
                    checkBShaking.IsVisible = false;
                    checkBLoss.IsVisible = false;
                    checkBFever.IsVisible = false;
                    stack_feverUnit.IsVisible = false;
                    checkBNone.IsVisible = false;
                }
                else
                {
                    // Outside that state the fever temperature entry starts hidden. It appears
                    // only once fever is selected.
                    stack_feverUnit.IsVisible = false;
                }

            }
            catch (Exception e)
            {
                AnalyticsService.Catch(e, GetType().Name);
            }
        }

        /// <summary>
        /// Builds the whole page in code. The AbsoluteLayout draws later children on top, so the
        /// overlays added after view_normal_shift cover the form when shown. Every overlay starts
        /// hidden.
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
        /// Resets both travel buttons to their unselected colours. The symptom labels are then
        /// greyed when no box is checked and turned black otherwise. Callers highlight the chosen
        /// button afterwards.
        /// </summary>
        private void Image_View_Style()
        {
            try
            {
                btnYes1.BackgroundColor = Color.FromRgba(222 / 255.0, 247 / 255.0, 197 / 255.0, 1);
                btnYes1.TextColor = Color.FromRgba(70 / 255.0, 135 / 255.0, 5 / 255.0, 1);

                btnNo1.BackgroundColor = Color.FromRgba(255 / 255.0, 231 / 255.0, 244 / 255.0, 1);
                btnNo1.TextColor = Color.FromRgba(255 / 255.0, 69 / 255.0, 0 / 255.0, 1);

                if(checkBHeadache.IsChecked == false
                    && checkBBreath.IsChecked == false
                    && checkBCough.IsChecked == false
                    && checkBMusclePain.IsChecked == false
                    && checkBChills.IsChecked == false
                    && checkBThroat.IsChecked == false
                    && checkBShaking.IsChecked == false
                    && checkBLoss.IsChecked == false
                    && checkBFever.IsChecked == false
                    && checkBNone.IsChecked == false)
                {
                    lbl_Headache.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    lbl_Breath.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    lbl_Cough.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    Symptoms_MusclePain.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    Symptoms_Chills.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    Symptoms_Throat.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    Symptoms_Shaking.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    Symptoms_Loss.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    lbl_Fever.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                }
                else
                {
                    lbl_Headache.TextColor = Color.Black;
                    lbl_Breath.TextColor = Color.Black;
                    lbl_Cough.TextColor = Color.Black;
                    Symptoms_MusclePain.TextColor = Color.Black;
                    Symptoms_Chills.TextColor = Color.Black;
                    Symptoms_Throat.TextColor = Color.Black;
                    Symptoms_Shaking.TextColor = Color.Black;
                    Symptoms_Loss.TextColor = Color.Black;
                    lbl_Fever.TextColor = Color.Black;
                }
            }
            catch (Exception e)
            {
                AnalyticsService.Catch(e, GetType().Name);
            }
        }

        /// <summary>
        /// Runs for every symptom box. It also fires when code sets IsChecked, not only when the
        /// user taps.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                bool checkedStatus = e.Value;
                if (checkedStatus == true)
                {
                    noneValueCheck = false;
                    if (feverValueCheck == true
                      || travelvalueCheck == true)
                        Image_View_Style();
                    // Unchecking None here raises its own CheckedChanged, so
                    // CheckNoneBox_CheckedChanged also runs.
                    if (checkBNone.IsChecked == true)
                        checkBNone.IsChecked = false;


                    if (((CheckBox)sender).ClassId.ToLower().Contains("fever".ToLower()))
                    {
                        // Checking fever reveals the temperature entry. The other symptom labels
                        // are greyed only when no other symptom is checked.
                        stack_feverUnit.IsVisible = true;
                        if (checkBHeadache.IsChecked == false
                    && checkBBreath.IsChecked == false
                    && checkBCough.IsChecked == false
                    && checkBMusclePain.IsChecked == false
                    && checkBChills.IsChecked == false
                    && checkBThroat.IsChecked == false
                    && checkBShaking.IsChecked == false
                    && checkBLoss.IsChecked == false)
                        {
                            lbl_Headache.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            lbl_Breath.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            lbl_Cough.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_MusclePain.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Chills.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Throat.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Shaking.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Loss.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);

                        }
                        feverValueCheck = true;

                        lbl_Fever.TextColor = Color.Black;
                    }
                    else if (((CheckBox)sender).ClassId.ToLower().Contains("none".ToLower()))
                    {
                        noneValueCheck = true;
                        stack_feverUnit.IsVisible = false;
                        lbl_Fever.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);

                    }
                    else
                    {
                        if (checkBHeadache.IsChecked == false
                    && checkBBreath.IsChecked == false
                    && checkBCough.IsChecked == false
                    && checkBMusclePain.IsChecked == false
                    && checkBChills.IsChecked == false
                    && checkBThroat.IsChecked == false
                    && checkBShaking.IsChecked == false
                    && checkBLoss.IsChecked == false)
                        {
                            lbl_Headache.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            lbl_Breath.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            lbl_Cough.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_MusclePain.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Chills.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Throat.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Shaking.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Loss.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);

                        }

                        if (((CheckBox)sender).ClassId.ToLower().Contains("headache".ToLower()))
                        {
                            lbl_Headache.TextColor = Color.Black;
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("breath".ToLower()))
                        {
                            lbl_Breath.TextColor = Color.Black;
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("cough".ToLower()))
                        {
                            lbl_Cough.TextColor = Color.Black;
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("muscle".ToLower()))
                        {
                            Symptoms_MusclePain.TextColor = Color.Black;
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("chills".ToLower()))
                        {
                            Symptoms_Chills.TextColor = Color.Black;
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("throat".ToLower()))
                        {
                            Symptoms_Throat.TextColor = Color.Black;
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("Shaking".ToLower()))
                        {
                            Symptoms_Shaking.TextColor = Color.Black;
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("loss".ToLower()))
                        {
                            Symptoms_Loss.TextColor = Color.Black;
                        }
                    }

                }
                else
                {
                    // Unchecking fever hides the temperature entry and clears the fever flag.
                    if (((CheckBox)sender).ClassId.ToLower().Contains("fever".ToLower()))
                    {
                        stack_feverUnit.IsVisible = false;
                        feverValueCheck = false;
                        if (noneValueCheck == true
                      || travelvalueCheck == true)
                            Image_View_Style();
                        if (checkBHeadache.IsChecked == false
                    && checkBBreath.IsChecked == false
                    && checkBCough.IsChecked == false
                    && checkBMusclePain.IsChecked == false
                    && checkBChills.IsChecked == false
                    && checkBThroat.IsChecked == false
                    && checkBShaking.IsChecked == false
                    && checkBLoss.IsChecked == false)
                        {
                            lbl_Headache.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            lbl_Breath.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            lbl_Cough.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_MusclePain.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Chills.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Throat.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Shaking.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                            Symptoms_Loss.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);

                        }
                    }
                    else if (((CheckBox)sender).ClassId.ToLower().Contains("none".ToLower()))
                    {
                        noneValueCheck = false;
                        if (feverValueCheck == true
                       || travelvalueCheck == true)
                            Image_View_Style();
                        stack_feverUnit.IsVisible = false;
                    }
                    else
                    {
                        if (((CheckBox)sender).ClassId.ToLower().Contains("headache".ToLower()))
                        {
                            stack_feverUnit.IsVisible = false;
                            lbl_Headache.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("breath".ToLower()))
                        {
                            stack_feverUnit.IsVisible = false;
                            lbl_Breath.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("cough".ToLower()))
                        {
                            stack_feverUnit.IsVisible = false;
                            lbl_Cough.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("muscle".ToLower()))
                        {
                            stack_feverUnit.IsVisible = false;
                            Symptoms_MusclePain.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("chills".ToLower()))
                        {
                            stack_feverUnit.IsVisible = false;
                            Symptoms_Chills.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("throat".ToLower()))
                        {
                            stack_feverUnit.IsVisible = false;
                            Symptoms_Throat.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("Shaking".ToLower()))
                        {
                            stack_feverUnit.IsVisible = false;
                            Symptoms_Shaking.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        }
                        else if (((CheckBox)sender).ClassId.ToLower().Contains("loss".ToLower()))
                        {
                            stack_feverUnit.IsVisible = false;
                            Symptoms_Loss.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                AnalyticsService.Catch(ex, GetType().Name);
            }
        }
        /// <summary>
        /// Selecting None clears the fever state and greys every symptom label. It does not uncheck
        /// the other symptom boxes.
        /// </summary>
        private void CheckNoneBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                bool checkedStatus = e.Value;
                if (checkedStatus == true)
                {
                    feverValueCheck = false;
                    stack_feverUnit.IsVisible = false;
                    noneValueCheck = true;

                    if (checkBHeadache.IsChecked == true
                    || checkBBreath.IsChecked == true
                    || checkBCough.IsChecked == true
                    || checkBMusclePain.IsChecked == true
                    || checkBChills.IsChecked == true
                    || checkBThroat.IsChecked == true
                    || checkBShaking.IsChecked == true
                    || checkBLoss.IsChecked == true
                    || checkBFever.IsChecked == true
                    || travelvalueCheck == true)
                        Image_View_Style();

                    lbl_Headache.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    lbl_Breath.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    lbl_Cough.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    Symptoms_MusclePain.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    Symptoms_Chills.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    Symptoms_Throat.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    Symptoms_Shaking.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    Symptoms_Loss.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);

                    lbl_Fever.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);

                }
                else
                {
                    noneValueCheck = false;
                }
            }
            catch (Exception ex)
            {
                AnalyticsService.Catch(ex, GetType().Name);
            }
        }

        /// <summary>
        /// Tapping a label toggles its checkbox. A label without a ClassId is ignored.
        /// </summary>
        private void LblNameTaped(object sender, EventArgs e)
        {
            if (((Label)sender).ClassId != null)
            {
                if (((Label)sender).ClassId.ToLower().Contains("Fever".ToLower()))
                {
                    ClickOnFever();
                }
                else if (((Label)sender).ClassId.ToLower().Contains("Headache".ToLower()))
                {
                    if (checkBHeadache.IsChecked == true)
                    {
                        checkBHeadache.IsChecked = false;
                        lbl_Headache.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    }
                    else
                    {
                        noneValueCheck = false;
                        if (noneValueCheck == true
                       || travelvalueCheck == true)
                            Image_View_Style();
                        checkBHeadache.IsChecked = true;
                        lbl_Headache.TextColor = Color.Black;

                        // The temperature entry stays visible only while fever is checked.
                        if (checkBFever.IsChecked == false)
                            stack_feverUnit.IsVisible = false;
                    }
                }
                else if (((Label)sender).ClassId.ToLower().Contains("Breath".ToLower()))
                {
                    if (checkBBreath.IsChecked == true)
                    {
                        checkBBreath.IsChecked = false;
                        lbl_Breath.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    }
                    else
                    {
                        noneValueCheck = false;
                        if (noneValueCheck == true
                       || travelvalueCheck == true)
                            Image_View_Style();
                        checkBBreath.IsChecked = true;
                        lbl_Breath.TextColor = Color.Black;

                        if (checkBFever.IsChecked == false)
                            stack_feverUnit.IsVisible = false;
                    }
                }
                else if (((Label)sender).ClassId.ToLower().Contains("Cough".ToLower()))
                {
                    if (checkBCough.IsChecked == true)
                    {
                        checkBCough.IsChecked = false;
                        lbl_Cough.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    }
                    else
                    {
                        checkBCough.IsChecked = true;
                        noneValueCheck = false;
                        if (noneValueCheck == true
                       || travelvalueCheck == true)
                            Image_View_Style();
                        lbl_Cough.TextColor = Color.Black;

                        if (checkBFever.IsChecked == false)
                            stack_feverUnit.IsVisible = false;
                    }
                }

                else if (((Label)sender).ClassId.ToLower().Contains("MusclePain".ToLower()))
                {
                    if (checkBMusclePain.IsChecked == true)
                    {
                        checkBMusclePain.IsChecked = false;
                        Symptoms_MusclePain.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    }
                    else
                    {
                        checkBMusclePain.IsChecked = true;
                        noneValueCheck = false;
                        if (noneValueCheck == true
                       || travelvalueCheck == true)
                            Image_View_Style();
                        Symptoms_MusclePain.TextColor = Color.Black;

                        if (checkBFever.IsChecked == false)
                            stack_feverUnit.IsVisible = false;
                    }
                }
                else if (((Label)sender).ClassId.ToLower().Contains("Chills".ToLower()))
                {
                    if (checkBChills.IsChecked == true)
                    {
                        checkBChills.IsChecked = false;
                        Symptoms_Chills.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    }
                    else
                    {
                        checkBChills.IsChecked = true;
                        noneValueCheck = false;
                        if (noneValueCheck == true
                       || travelvalueCheck == true)
                            Image_View_Style();
                        Symptoms_Chills.TextColor = Color.Black;

                        if (checkBFever.IsChecked == false)
                            stack_feverUnit.IsVisible = false;
                    }
                }
                else if (((Label)sender).ClassId.ToLower().Contains("Throat".ToLower()))
                {
                    if (checkBThroat.IsChecked == true)
                    {
                        checkBThroat.IsChecked = false;
                        Symptoms_Throat.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    }
                    else
                    {
                        checkBThroat.IsChecked = true;

                        noneValueCheck = false;
                        if (noneValueCheck == true
                       || travelvalueCheck == true)
                            Image_View_Style();
                        Symptoms_Throat.TextColor = Color.Black;

                        if (checkBFever.IsChecked == false)
                            stack_feverUnit.IsVisible = false;
                    }
                }
                else if (((Label)sender).ClassId.ToLower().Contains("Shaking".ToLower()))
                {
                    if (checkBShaking.IsChecked == true)
                    {
                        checkBShaking.IsChecked = false;
                        Symptoms_Shaking.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    }
                    else
                    {
                        checkBShaking.IsChecked = true;

                        noneValueCheck = false;
                        if (noneValueCheck == true
                       || travelvalueCheck == true)
                            Image_View_Style();
                        Symptoms_Shaking.TextColor = Color.Black;

                        if (checkBFever.IsChecked == false)
                            stack_feverUnit.IsVisible = false;
                    }
                }
                else if (((Label)sender).ClassId.ToLower().Contains("Loss".ToLower()))
                {
                    if (checkBLoss.IsChecked == true)
                    {
                        checkBLoss.IsChecked = false;
                        Symptoms_Loss.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                    }
                    else
                    {
                        checkBLoss.IsChecked = true;

                        noneValueCheck = false;
                        if (noneValueCheck == true
                       || travelvalueCheck == true)
                            Image_View_Style();
                        Symptoms_Loss.TextColor = Color.Black;


                        if (checkBFever.IsChecked == false)
                            stack_feverUnit.IsVisible = false;
                    }
                }

            }
        }

        /// <summary>
        /// Uses the visibility of the temperature entry as the fever state. A visible entry means
        /// fever is currently selected.
        /// </summary>
        private void ClickOnFever()
        {
            try
            {
                if (stack_feverUnit.IsVisible == true)
                {
                    stack_feverUnit.IsVisible = false;
                    // Setting IsChecked raises CheckedChanged, so CheckBox_CheckedChanged also
                    // runs for this change.
                    checkBFever.IsChecked = false;
                    lbl_Fever.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);

                    if (checkBHeadache.IsChecked == false
                    && checkBBreath.IsChecked == false
                    && checkBCough.IsChecked == false
                    && checkBMusclePain.IsChecked == false
                    && checkBChills.IsChecked == false
                    && checkBThroat.IsChecked == false
                    && checkBShaking.IsChecked == false
                    && checkBLoss.IsChecked == false)
                    {
                        lbl_Headache.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        lbl_Breath.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        lbl_Cough.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        Symptoms_MusclePain.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        Symptoms_Chills.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        Symptoms_Throat.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        Symptoms_Shaking.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        Symptoms_Loss.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        // If fever is cleared and no other symptom is left, None is checked
                        // automatically, so the screening never ends up unanswered. If None was
                        // already checked, only the flag is cleared.
                        if (checkBNone.IsChecked == false)
                        {
                            noneValueCheck = true;
                            checkBNone.IsChecked = true;
                        }
                        else
                        {
                            noneValueCheck = false;
                        }
                   

                        lbl_Fever.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);


                    }
                }
                else
                {
                    noneValueCheck = false;
                    if (noneValueCheck == true
                   || travelvalueCheck == true)
                        Image_View_Style();
                    stack_feverUnit.IsVisible = true;
                    if (checkBHeadache.IsChecked == false
                    && checkBBreath.IsChecked == false
                    && checkBCough.IsChecked == false
                    && checkBMusclePain.IsChecked == false
                    && checkBChills.IsChecked == false
                    && checkBThroat.IsChecked == false
                    && checkBShaking.IsChecked == false
                    && checkBLoss.IsChecked == false)
                    {
                        lbl_Headache.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        lbl_Breath.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        lbl_Cough.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        Symptoms_MusclePain.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        Symptoms_Chills.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        Symptoms_Throat.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        Symptoms_Shaking.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);
                        Symptoms_Loss.TextColor = Color.FromRgba(174 / 255.0, 176 / 255.0, 185 / 255.0, 1);

                    }
                    checkBFever.IsChecked = true;

                    lbl_Fever.TextColor = Color.Black;
                    // Selecting fever removes None, because the two are mutually exclusive.
                    if (checkBNone.IsChecked == true)
                        checkBNone.IsChecked = false;

                }
            }
            catch (Exception ex)
            {
                AnalyticsService.Catch(ex, GetType().Name);
            }
        }

        /// <summary>
        /// Image_View_Style resets both buttons first. Only Yes ends up highlighted.
        /// </summary>
        public void ButtonYesT_Clicked(object sender, EventArgs e)
        {
            travelvalueCheck = true;
            Image_View_Style();
            btnYes1.BackgroundColor = Color.FromRgba(70 / 255.0, 135 / 255.0, 5 / 255.0, 1);
            btnYes1.TextColor = Color.White;
        }

        /// <summary>
        /// Same reset as for Yes, after which only No is highlighted.
        /// </summary>
        public void ButtonNoT_Clicked(object sender, EventArgs e)
        {
            travelvalueCheck = false;
            Image_View_Style();
            btnNo1.BackgroundColor = Color.OrangeRed;
            btnNo1.TextColor = Color.White;
        }
        private void RadioSignButton_Clicked(object sender, EventArgs e)
        {
            CheclCGRadioButton();
        }

        private void CheclCGRadioButton()
        {
            stack_ClientSignature.IsVisible = true;
            // The selection handler is replayed only once an option is actually selected, so pad
            // visibility follows the current choice.
            if (radioGroupSign.SelectedIndex != -1)
                radioGroupSign_SelectionChanged(radioGroupSign, new EventArgs());
        }
        bool openFrame = false;
        private void RadioNoSign_Clicked(object sender, EventArgs e)
        {
            stack_ClientSignature.IsVisible = false;
            // Hides the client section first. If an option is already selected, the handler then
            // runs and makes the section visible again.
            if (radioGroupSign.SelectedIndex != -1)
                radioGroupSign_SelectionChanged(radioGroupSign, new EventArgs());
        }
        /// <summary>
        /// The index order follows the radio children added in InitializeComponent. Index 0 is the
        /// sign-pad option and shows the pad. Index 1 is the no-sign option and hides the pad.
        /// </summary>
        private void radioGroupSign_SelectionChanged(object sender, EventArgs e)
        {
            if (radioGroupSign.SelectedIndex != -1)
            {
                stack_ClientSignature.IsVisible = true;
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
                frameSignaturePad.IsVisible = false;
                stack_ClientSignature.IsVisible = false;
            }
        }

        ///  Code for Caregiver Sign
        bool openFrame1 = false;
        private void RadioCGSignButton_Clicked(object sender, EventArgs e)
        {
            CheckCGRadioButton();
        }

        private void CheckCGRadioButton()
        {
            stackCaregiver.IsVisible = true;
            // As with the client group, the handler is replayed only when an index is selected.
            if (radioGroupSign1.SelectedIndex != -1)
                radioGroupSign_SelectionChanged1(radioGroupSign1, new EventArgs());
        }
        /// <summary>
        /// Mirrors radioGroupSign_SelectionChanged for the caregiver pad. Index 0 shows the pad,
        /// and -1 hides the whole caregiver section.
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

        private async void ButtonSave_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Which validation runs depends on caregiver section visibility. The symptom,
                // fever and client signature checks run only when the caregiver section is hidden.
                // Otherwise only the caregiver signature is checked.
                if (stackCaregiver.IsVisible == false)
                {
                    if (checkBNone.IsChecked == false &&
                  checkBHeadache.IsChecked == false
                  && checkBBreath.IsChecked == false
                  && checkBCough.IsChecked == false
                  && checkBMusclePain.IsChecked == false
                  && checkBChills.IsChecked == false
                  && checkBThroat.IsChecked == false
                  && checkBShaking.IsChecked == false
                  && checkBLoss.IsChecked == false
                  && checkBFever.IsChecked == false)
                    {
                        noneValueCheck = false;
                        if (noneValueCheck == true
                       || travelvalueCheck == true)
                            Image_View_Style();
                        await DisplayAlert(AppResources.lblHeyThere, AppResources.msgCovidOneOptionMain, AppResources.msgCovidOK);
                        return;
                    }
                    if (checkBFever.IsChecked == true && entry_feverUnit.Text == null)
                    {
                        await DisplayAlert(AppResources.lblHeyThere, AppResources.msgCovidEnterFemp, AppResources.msgCovidOK);
                        return;
                    }
                    // Appending "" to an int never gives a blank string. The rule that actually
                    // applies is that index 0 (sign pad) or 1 (no sign) must be chosen. The value
                    // -1, meaning nothing selected, stops the save.
                    if (string.IsNullOrWhiteSpace(radioGroupSign.SelectedIndex + "") || ((radioGroupSign.SelectedIndex != 0 && radioGroupSign.SelectedIndex != 1)))
                    {
                        await DisplayAlert(AppResources.lblHeyThere, AppResources.selectCGavailSignMsg, AppResources.msgCovidOK);
                        return;
                    }

                    if (radioGroupSign.SelectedIndex == 0)
                    {
                        // A selected pad with no recorded points counts as unsigned and blocks the
                        // save.
                        if (signaturePad.Points.Count() <= 0 || String.IsNullOrWhiteSpace(signaturePad.Points.Count() + ""))
                        {
                            await DisplayAlert(AppResources.lblHeyThere, AppResources.pleaseGetSignMsg, AppResources.msgCovidOK);
                            return;
                        }
                    }

                }
                else
                {
                    // Same rule as for the client: the caregiver option index must be 0 or 1. The
                    // value -1 blocks the save.
                    if (string.IsNullOrWhiteSpace(radioGroupSign1.SelectedIndex + "") || ((radioGroupSign1.SelectedIndex != 0 && radioGroupSign1.SelectedIndex != 1)))
                    {
                        await DisplayAlert(AppResources.lblHeyThere, AppResources.selectCGavailSignMsg, AppResources.msgCovidOK);
                        return;
                    }

                    if (radioGroupSign1.SelectedIndex == 0)
                    {
                        if (cg_signaturePad.Points.Count() <= 0 || String.IsNullOrWhiteSpace(cg_signaturePad.Points.Count() + ""))
                        {
                            await DisplayAlert(AppResources.lblHeyThere, AppResources.pleaseGetSignMsg, AppResources.msgCovidOK);
                            return;
                        }
                    }
                }

                // This record is built only after validation has passed. Each symptom flag mirrors
                // its checkbox at the moment of saving.
                ShiftSession.ShiftBeforeStart covidData = new ShiftSession.ShiftBeforeStart();
                covidData.Headache = checkBHeadache.IsChecked;
                covidData.Breath = checkBBreath.IsChecked;
                covidData.Cough = checkBCough.IsChecked;
                covidData.MusclePain = checkBMusclePain.IsChecked;
                covidData.Chills = checkBChills.IsChecked;
                covidData.Throat = checkBThroat.IsChecked;
                covidData.Shaking = checkBShaking.IsChecked;
                covidData.Loss = checkBLoss.IsChecked;
                covidData.Fever = checkBFever.IsChecked;
                covidData.None = checkBNone.IsChecked;

                // FeverUnit is never stored as null. An untouched entry is saved as an empty
                // string.
                if (entry_feverUnit.Text != null)
                    covidData.FeverUnit = entry_feverUnit.Text;
                else
                    covidData.FeverUnit = "";

                // The travel answer comes only from the last Yes/No button tapped. If neither was
                // tapped, it is saved as false.
                if (travelvalueCheck == false)
                    covidData.Travel = false;
                else
                    covidData.Travel = true;

                if (radioGroupSign.SelectedIndex != -1)
                    if (radioGroupSign.SelectedIndex == 0)
                    {
                        covidData.HasClientSign = true;
                        // GetImageStreamFromBase64String returns null when capture fails. In that
                        // case HasClientSign can be true while ClientSignature is null.
                        covidData.ClientSignature = await GetImageStreamFromBase64String(signaturePad);
                    }
                    else
                    {
                        covidData.ClientSignature = null;
                        covidData.HasClientSign = false;
                    }

                // This has to come after the radio-based assignment above. A hidden client
                // signature section always wins and clears any captured signature, whatever option
                // is selected.
                if (stack_ClientSignature.IsVisible == false)
                {
                    covidData.HasClientSign = false;
                    covidData.ClientSignature = null;
                }

                if (radioGroupSign1.SelectedIndex != -1)
                    if (radioGroupSign1.SelectedIndex == 0)
                    {
                        covidData.HasCaregiverSign = true;
                        covidData.CaregiverSign = await GetImageStreamFromBase64String(cg_signaturePad);
                    }
                    else
                    {
                        covidData.CaregiverSign = null;
                        covidData.HasCaregiverSign = false;
                    }
                // This has to come after the radio-based assignment above. A hidden caregiver
                // section always clears the caregiver signature, whatever option is selected.
                if (stackCaregiver.IsVisible == false)
                {
                    covidData.HasCaregiverSign = false;
                    covidData.CaregiverSign = null;
                }
                // The screening answers are stored before the location check. They stay saved even
                // when the worker is then stopped by the distance alert or cancels the reason
                // popup.
                ShiftSession.setClockInCovid19(covidData);
                mGeoLocation mGeoLocation = GeolocationService.GetClockInGeoLocation();
                mIndividualShift mIndividualShift = ShiftSession.getClientDetails();
                decimal distanceInMeter = 0;
                if (mGeoLocation.Latitude != null && mGeoLocation.Longitude != null)
                    distanceInMeter = (decimal)(Xamarin.Essentials.Location.CalculateDistance(double.Parse(mGeoLocation.Latitude), double.Parse(mGeoLocation.Longitude), double.Parse(mIndividualShift.Latitude), double.Parse(mIndividualShift.Longitude), Xamarin.Essentials.DistanceUnits.Kilometers) * 1000);

                // Being within the radius is not enough on its own. The current position must also
                // be non-zero on both axes. A zero latitude or longitude sends the worker down the
                // out-of-range branch, even when the distance came out as 0.
                if (distanceInMeter <= GeolocationService.geoRadius && app_SharedResource.CurrLatitude != 0
                        && app_SharedResource.CurrLongitude != 0)
                {
                    if (!geoClockin_Enabled)
                    {
                        // When geolocation clock-in is disabled, the worker sees a notice. Tapping
                        // its Ok button records the location and then continues.
                        popupClockInDisableAlertBox.IsVisible = true;
                        lblClockInDisable.Text = $"{AppResources.lblClockInDisable} {mIndividualShift.ClientName}.";
                    }
                    else
                    {
                        // Reached only when the worker is within range and geolocation clock-in is
                        // enabled for this page.
                        await Navigation.PushAsync(new Covid_19B(this));


                    }
                }
                else
                {

                    GeolocationService.SetClockInAlert(distanceInMeter);
                    // The metres are converted to miles and rounded to one decimal, with midpoints
                    // rounded away from zero. For example, 2.45 miles is shown as 2.5.
                    lblMilesDistance.Text = $"{AppResources.lblLocationAlert}: {Math.Round(GeolocationService.getMilesFromMeters(distanceInMeter), 1, MidpointRounding.AwayFromZero)} {AppResources.lblMiles}.";
                    popupReasonAlertBox.IsVisible = true;
                    return;
                }

            }
            catch (Exception ex)
            {
                AnalyticsService.Catch(ex, GetType().Name);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Renders the pad's strokes as a PNG in memory. Any failure is reported to analytics and
        /// yields null instead of throwing.
        /// </summary>
        public async Task<Stream> GetImageStreamFromBase64String(SignaturePad.Forms.SignaturePadView signaturePad)
        {
            try
            {
                Stream imageStream;
                imageStream = await signaturePad.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png);
                var memory = new MemoryStream();
                await imageStream.CopyToAsync(memory);
                memory.Position = 0;
                // The PNG is copied into a fresh array-backed stream. The returned stream starts
                // at position 0 and does not depend on the stream the pad produced.
                return new MemoryStream(memory.ToArray());
            }
            catch (Exception ex)
            {
                AnalyticsService.Catch(ex, GetType().Name);
                return null;
            }
        }
        private void loadSaveData()
        {
            try
            {
                mCovidShiftCheckList covidData = ShiftSession.getClockInCovid19();

                if (covidData != null)
                {
                    // When every stored flag is false, nothing has been answered yet. The tracking
                    // flags are reset and the method returns before any checkbox, travel button or
                    // signature is restored.
                    if (covidData.Headache == false
                && covidData.Breath == false
                && covidData.Cough == false
                && covidData.MusclePain == false
                && covidData.Chills == false
                && covidData.Throat == false
                && covidData.Shaking == false
                && covidData.Loss == false
                && covidData.Fever == false
                && covidData.None == false)
                    {
                        noneValueCheck = false;
                        feverValueCheck = false;
                        travelvalueCheck = false;
                        Image_View_Style();
                        return;
                    }

                    // The tracking flags are restored before the checkboxes are set. Setting
                    // IsChecked raises CheckedChanged, and those handlers read these flags.
                    noneValueCheck = covidData.None;
                    feverValueCheck = covidData.Fever;
                    travelvalueCheck = covidData.Travel;
                    if (noneValueCheck == true
                   || travelvalueCheck == true
                        || feverValueCheck == true)
                        Image_View_Style();


                    checkBHeadache.IsChecked = covidData.Headache;
                    checkBBreath.IsChecked = covidData.Breath;
                    checkBCough.IsChecked = covidData.Cough;
                    checkBMusclePain.IsChecked = covidData.MusclePain;
                    checkBChills.IsChecked = covidData.Chills;
                    checkBThroat.IsChecked = covidData.Throat;
                    checkBShaking.IsChecked = covidData.Shaking;
                    checkBLoss.IsChecked = covidData.Loss;
                    checkBFever.IsChecked = covidData.Fever;
                    // This is assigned last. Its handler clears the fever flag and greys the
                    // symptom labels, and doing it last keeps a restored None selection from being
                    // overridden by the earlier assignments.
                    checkBNone.IsChecked = covidData.None;

                    // The two travel buttons stay unhighlighted only when nothing was saved.
                    // Otherwise either Yes or No is always highlighted here.
                    if (travelvalueCheck == true)
                    {
                        btnYes1.BackgroundColor = Color.FromRgba(70 / 255.0, 135 / 255.0, 5 / 255.0, 1);
                        btnYes1.TextColor = Color.White;
                    }
                    else
                    {
                        btnNo1.BackgroundColor = Color.OrangeRed;
                        btnNo1.TextColor = Color.White;
                    }

                    if (covidData.FeverUnit != null)
                        entry_feverUnit.Text = covidData.FeverUnit;

                    // A stored client signature implies the sign-pad option. The section, radio
                    // index 0 and the pad are all restored together.
                    if (covidData.ClientSignature != null)
                    {
                        stack_ClientSignature.IsVisible = true;
                        radioGroupSign.SelectedIndex = 0;
                        frameSignaturePad.IsVisible = true;
                        signaturePad.BindingContext = covidData.ClientSignature;
                    }
                    else
                        signaturePad.BindingContext = null;


                    // A stored caregiver signature restores radio index 0 and shows the caregiver
                    // pad.
                    if (covidData.CaregiverSign != null)
                    {
                        stackCaregiver.IsVisible = true;
                        radioGroupSign1.SelectedIndex = 0;
                        frame_CGsignaturePad.IsVisible = true;
                        cg_signaturePad.BindingContext = covidData.CaregiverSign;
                    }
                    else
                        cg_signaturePad.BindingContext = null;


                }
            }
            catch (Exception e)
            {
                AnalyticsService.Catch(e, GetType().Name);
            }
        }

        private async void SaveClockInReason_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Blank or whitespace-only reasons are rejected before a location record is
                // written.
                if (inputReason.Text == null || String.IsNullOrWhiteSpace(inputReason.Text))
                {
                    await DisplayAlert(AppResources.lblGarsania, AppResources.msg_ReasonBlank, AppResources.titleOK);
                    return;
                }
                // Builds a new location record from the live position. The coordinates are stored
                // as strings through concatenation with "".
                mGeoLocation mGeoLocation = new mGeoLocation();
                mGeoLocation.Longitude = app_SharedResource.CurrLongitude + "";
                mGeoLocation.Latitude = app_SharedResource.CurrLatitude + "";
                mGeoLocation.Address = app_SharedResource.CurrAddress;

                mGeoLocation.Reason = inputReason.Text;
                LocalDataManager.addGeoLocationRecord(mGeoLocation);
                popupReasonAlertBox.IsVisible = false;
                await Navigation.PushAsync(new Covid_19B(this));

            }
            catch (Exception ex)
            {
                AnalyticsService.Catch(ex, GetType().Name);
            }
        }




        bool allClientOrCall = false;
        bool isNetConnected = true;
        /// <summary>
        /// allClientOrCall blocks a second post while the first one is still awaiting. The finally
        /// block always clears it, so a failure cannot lock the button.
        /// </summary>
        private async void ButtonAllClient_Clicked(object sender, EventArgs e)
        {
            // When offline, choosing Continue resets the flag, closes the popup and stops.
            // Choosing Cancel falls through and still attempts the post.
            if (isNetConnected == false)
            {
                bool result = await DisplayAlert(AppResources.lblHeyThere, "It seems you’re offline right now, please try again later.", AppResources.btnContinue, AppResources.btnCancel);
                if (result == true)
                {
                    isNetConnected = true;
                    popupClockInDisableAlertBox.IsVisible = false;
                    return;
                }
            }

            if (allClientOrCall == false)
            {
                allClientOrCall = true;
                Analytics.TrackEvent("ButtonAllClient_Clicked");
                try
                {
                    var response = await ClockInClient_Post();

                    // A token rejection takes priority over the response body. The token is
                    // refreshed instead of the status being read.
                    if (response != null && (!incorrrectToken))
                    {
                        if (response["status"].ToString() == "success")
                        {

                            sessionTimer.Stop();
                            ShiftSession.setAllClientAudioClockStatus(true);

                            ShiftSession.setIsClockInStatus(true);
                            ShiftSession.setClockINId(response["data"]["clockinId"].ToString());
                            // The session timer is reconfigured on the main thread. Its interval
                            // is the "timer" value from the response, in seconds.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                sessionTimer.IntervalInSeconds = Convert.ToInt32(response["data"]["timer"].ToString());
                                sessionTimer.Reset();
                                sessionTimer.Start();
                            });

                            // The shared resource is reloaded before the call task arrays are
                            // written. This keeps other stored fields current when it is saved
                            // back.
                            app_SharedResource = LocalDataManager.getSharedResource();
                            app_SharedResource.callTaskId = response["data"]["callTaskId"].ToArray();
                            app_SharedResource.callTaskIdToken = response["data"]["callTaskIdToken"].ToArray();
                            LocalDataManager.UpdateSharedResource(app_SharedResource);

                            ShiftSession.setDefaultLoadShift(false);

                            await Navigation.PushAsync(new Introduction());
                        }
                        else
                        {
                            await DisplayAlert(AppResources.lblGarsania, AppResources.msgUnableToClockIn, AppResources.titleOK);

                        }
                    }
                    else if (incorrrectToken == true)
                    {
                        popupClockInDisableAlertBox.IsVisible = false;

                        incorrrectToken = false;
                        singleAppToken();
                    }
                }
                catch (Exception ex)
                {
                    AnalyticsService.Catch(ex, GetType().Name);

                }
                finally
                {
                    // Only indicatorLayout1 is hidden here. The individual-client path hides
                    // indicatorLayout instead.
                    indicatorLayout1.IsVisible = false;
                    allClientOrCall = false;
                }
            }
        }

        /// <summary>
        /// Same flow as ButtonAllClient_Clicked. The only difference is that the all-client audio
        /// clock status is stored as false.
        /// </summary>
        private async void ButtonIndividualClient_Clicked(object sender, EventArgs e)
        {
            if (isNetConnected == false)
            {
                bool result = await DisplayAlert(AppResources.lblHeyThere, "It seems you’re offline right now, please try again later.", AppResources.btnContinue, AppResources.btnCancel);
                if (result == true)
                {
                    isNetConnected = true;
                    popupClockInDisableAlertBox.IsVisible = false;
                    return;
                }
            }

            // The all-client path uses the same guard, so only one of the two posts can be in
            // flight at a time.
            if (allClientOrCall == false)
            {
                allClientOrCall = true;
                Analytics.TrackEvent("ButtonIndividualClient_Clicked");
                try
                {
                    var response = await ClockInClient_Post();

                    if (response != null && (!incorrrectToken))
                    {
                        if (response["status"].ToString() == "success")
                        {
                            sessionTimer.Stop();
                            ShiftSession.setAllClientAudioClockStatus(false);

                            ShiftSession.setIsClockInStatus(true);
                            ShiftSession.setClockINId(response["data"]["clockinId"].ToString());
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                sessionTimer.IntervalInSeconds = Convert.ToInt32(response["data"]["timer"].ToString());
                                sessionTimer.Reset();
                                sessionTimer.Start();
                            });

                            app_SharedResource = LocalDataManager.getSharedResource();
                            app_SharedResource.callTaskId = response["data"]["callTaskId"].ToArray();
                            app_SharedResource.callTaskIdToken = response["data"]["callTaskIdToken"].ToArray();
                            LocalDataManager.UpdateSharedResource(app_SharedResource);

                            ShiftSession.setDefaultLoadShift(false);

                            await Navigation.PushAsync(new Introduction());
                        }
                        else
                        {
                            await DisplayAlert(AppResources.lblGarsania, AppResources.msgUnableToClockIn, AppResources.titleOK);

                        }
                    }
                    else if (incorrrectToken == true)
                    {
                        popupClockInDisableAlertBox.IsVisible = false;
                        incorrrectToken = false;
                        singleAppToken();
                    }
                }
                catch (Exception ex)
                {
                    AnalyticsService.Catch(ex, GetType().Name);
                }
                finally
                {
                    indicatorLayout.IsVisible = false;
                    allClientOrCall = false;
                }
            }
        }

        /// <summary>
        /// This field initializer is evaluated once for each page instance, when the page is
        /// constructed. A flag change after that does not affect this page.
        /// </summary>
        bool geoClockin_Enabled = FeatureFlagService.IsRolloutEnabled(FeatureFlagService.Keys.GeolocationUatOnlyClockIn);


        private async void AlertClockInDisable_Clicked(object sender, EventArgs e)
        {
            // A zero current coordinate closes the popup without recording a location and without
            // moving on.
            if (app_SharedResource.CurrLatitude == 0
                        || app_SharedResource.CurrLongitude == 0)
            {
                popupClockInDisableAlertBox.IsVisible = false;
                return;
            }

            mGeoLocation mGeoLocation = GeolocationService.GetClockInGeoLocation();
            // A new location record is added only when the current address differs from the stored
            // clock-in address, which avoids duplicate entries.
            if (mGeoLocation.Address != app_SharedResource.CurrAddress)
            {
                mGeoLocation.Longitude = app_SharedResource.CurrLongitude + "";
                mGeoLocation.Latitude = app_SharedResource.CurrLatitude + "";
                mGeoLocation.Address = app_SharedResource.CurrAddress;
                LocalDataManager.addGeoLocationRecord(mGeoLocation);
            }
            popupClockInDisableAlertBox.IsVisible = false;
            await Navigation.PushAsync(new Covid_19B(this));
        }


        /// <summary>
        /// Clears the typed reason so a reopened popup starts empty. The alert box is closed as
        /// well.
        /// </summary>
        private async void CancelClockInReason_Clicked(object sender, EventArgs e)
        {
            try
            {
                inputReason.Text = null;
                popupReasonAlertBox.IsVisible = false;

            }
            catch (Exception ex)
            {
                AnalyticsService.Catch(ex, GetType().Name);
            }
        }

        /// <summary>
        /// The finally block always hides the alert and clears the reason text, even if navigation
        /// throws.
        /// </summary>
        private async void AlertReason_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new Covid_19B(this));
            }
            catch (Exception ex)
            {
                AnalyticsService.Catch(ex, GetType().Name);
            }
            finally
            {
                popupReasonAlertBox.IsVisible = false;
                inputReason.Text = null;
            }
        }

    }
}
