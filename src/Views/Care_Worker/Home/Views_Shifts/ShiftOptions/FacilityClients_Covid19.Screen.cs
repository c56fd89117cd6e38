/*
 * Builds a COVID-19 screening page for a client entirely in code: a grid of symptom checkboxes
 * with a hidden temperature entry, Yes/No travel-history buttons, a client signature section with
 * sign-pad or no-sign radio choices, a hidden caregiver signature section, and a save button. The
 * form scrolls inside an absolute layout. A grey semi-transparent loading overlay is stacked above
 * it and is toggled by SetIndicatorSTate and RevertIndicatorState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Garsania.Models;
using Plugin.InputKit.Shared.Controls;
using Garsania.Resources;
using SignaturePad.Forms;
using CheckBox = Xamarin.Forms.CheckBox;
using RadioButton = Plugin.InputKit.Shared.Controls.RadioButton;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class FacilityClients_Covid19 : ContentPage
    {
        public RadioButtonGroupView radio_groupSign = new RadioButtonGroupView();
        public RadioButtonGroupView radio_groupSign1 = new RadioButtonGroupView();
        string signatureValue = "", caregiversignatureValue = "";

        private ContentView view_normal_shift;
        private Label lblQuestion;
        private CheckBox checkBHeadache;
        private CheckBox checkBBreath;
        private CheckBox checkBCough;
        private CheckBox checkBMusclePain;
        private CheckBox checkBChills;
        private CheckBox checkBThroat;
        private CheckBox checkBShaking;
        private CheckBox checkBLoss;
        private CheckBox checkBFever;
        private StackLayout stack_feverUnit;
        private Entry entry_feverUnit;
        private CheckBox checkBNone;
        private Label lblTravel;
        private Button btnYes1;
        private Button btnNo1;
        private StackLayout stack_ClientSignature;
        private Entry entryClientName;
        private RadioButtonGroupView radioGroupSign;
        private Frame frameSignaturePad;
        private SignaturePadView signaturePad;
        private StackLayout stackCaregiver;
        private RadioButtonGroupView radioGroupSign1;
        private Frame frame_CGsignaturePad;
        private SignaturePadView cg_signaturePad;
        private ContentView indicatorLayout;
        private StackLayout stackFrame;
        private ActivityIndicator indicator;
        private Label loadingLabel;

        #region -----UI layout--------
        /// <summary>
        /// Grid children are added as (column, row), so symptoms sit two per row. For example,
        /// Headache is at (0,0) and Breath at (1,0). Fever at (0,4) shares its row with the
        /// temperature entry at (1,4), and None sits alone at (0,5).
        /// </summary>
        private void InitializeComponent()
        {
            Title = "COVID-19";
            BackgroundColor = Color.White;

            var mainStack = new StackLayout { Margin = new Thickness(10) };

            mainStack.Children.Add(new Label
            {
                Text = AppResources.lblCoronaSymptoms,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            });

            lblQuestion = new Label
            {
                Text = AppResources.lbl_ClientSurferringCorona,
                FontSize = 18,
                Margin = new Thickness(10, 10, 10, 0)
            };
            mainStack.Children.Add(lblQuestion);

            var symptomsGrid = new Grid
            {
                Padding = new Thickness(10, 0, 10, 0),
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            for (int row = 0; row < 6; row++)
            {
                symptomsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            checkBHeadache = CreateSymptomCheckBox(CheckBox_CheckedChanged);
            symptomsGrid.Children.Add(CreateSymptomRow(checkBHeadache, AppResources.lbl_Headache), 0, 0);

            checkBBreath = CreateSymptomCheckBox(CheckBox_CheckedChanged);
            symptomsGrid.Children.Add(CreateSymptomRow(checkBBreath, AppResources.lbl_Breath), 1, 0);

            checkBCough = CreateSymptomCheckBox(CheckBox_CheckedChanged);
            symptomsGrid.Children.Add(CreateSymptomRow(checkBCough, AppResources.lbl_Cough), 0, 1);

            checkBMusclePain = CreateSymptomCheckBox(CheckBox_CheckedChanged);
            symptomsGrid.Children.Add(CreateSymptomRow(checkBMusclePain, AppResources.Symptoms_MusclePain), 1, 1);

            checkBChills = CreateSymptomCheckBox(CheckBox_CheckedChanged);
            symptomsGrid.Children.Add(CreateSymptomRow(checkBChills, AppResources.Symptoms_Chills), 0, 2);

            checkBThroat = CreateSymptomCheckBox(CheckBox_CheckedChanged);
            symptomsGrid.Children.Add(CreateSymptomRow(checkBThroat, AppResources.Symptoms_Throat), 1, 2);

            checkBShaking = CreateSymptomCheckBox(CheckBox_CheckedChanged);
            symptomsGrid.Children.Add(CreateSymptomRow(checkBShaking, AppResources.Symptoms_Shaking), 0, 3);

            checkBLoss = CreateSymptomCheckBox(CheckBox_CheckedChanged);
            symptomsGrid.Children.Add(CreateSymptomRow(checkBLoss, AppResources.Symptoms_Loss), 1, 3);

            checkBFever = CreateSymptomCheckBox(CheckBox_CheckedChanged);
            checkBFever.ClassId = "Fever";
            symptomsGrid.Children.Add(CreateSymptomRow(checkBFever, AppResources.lbl_Fever), 0, 4);

            entry_feverUnit = new Entry
            {
                Placeholder = "Fahrenheit",
                FontSize = 12,
                Margin = new Thickness(2),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stack_feverUnit = new StackLayout
            {
                IsVisible = false,
                Orientation = StackOrientation.Horizontal
            };
            stack_feverUnit.Children.Add(entry_feverUnit);
            symptomsGrid.Children.Add(stack_feverUnit, 1, 4);

            checkBNone = CreateSymptomCheckBox(CheckNoneBox_CheckedChanged);
            symptomsGrid.Children.Add(CreateSymptomRow(checkBNone, AppResources.lbl_None), 0, 5);

            mainStack.Children.Add(symptomsGrid);

            mainStack.Children.Add(new Label
            {
                Text = AppResources.lbl_travelHistory,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            });

            lblTravel = new Label
            {
                Text = AppResources.lbl_ClienttravelQuestion,
                FontSize = 18,
                Margin = new Thickness(10, 10, 10, 0)
            };
            mainStack.Children.Add(lblTravel);

            var travelGrid = new Grid { Padding = new Thickness(10) };
            btnYes1 = new Button
            {
                Text = AppResources.btn_Yes,
                TextColor = Color.FromHex("#468705"),
                BackgroundColor = Color.FromHex("#DEF7C5")
            };
            btnYes1.Clicked += ButtonYesT_Clicked;
            travelGrid.Children.Add(btnYes1, 0, 0);

            btnNo1 = new Button
            {
                Text = AppResources.btn_No,
                BackgroundColor = Color.FromHex("#FFE7F4"),
                TextColor = Color.OrangeRed
            };
            btnNo1.Clicked += ButtonNoT_Clicked;
            travelGrid.Children.Add(btnNo1, 1, 0);
            mainStack.Children.Add(travelGrid);

            stack_ClientSignature = new StackLayout { IsVisible = true };
            stack_ClientSignature.Children.Add(new Label
            {
                Text = AppResources.lbl_CoronaClientSign,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            });

            entryClientName = new Entry { Placeholder = "Client Name" };
            stack_ClientSignature.Children.Add(entryClientName);

            radioGroupSign = new RadioButtonGroupView
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5)
            };
            var radioSignPad = new RadioButton
            {
                Text = AppResources.lbl_ClientSignPad,
                TextFontSize = 12,
                Color = Color.FromHex("#393F4D")
            };
            radioSignPad.Clicked += RadioSignButton_Clicked;
            radioGroupSign.Children.Add(radioSignPad);

            var radioNoSign = new RadioButton
            {
                Text = AppResources.lbl_ClientNoSign,
                TextFontSize = 12,
                Color = Color.FromHex("#393F4D")
            };
            radioNoSign.Clicked += RadioNoSign_Clicked;
            radioGroupSign.Children.Add(radioNoSign);
            stack_ClientSignature.Children.Add(radioGroupSign);

            signaturePad = new SignaturePadView
            {
                HeightRequest = 200,
                ClearFontSize = 20
            };
            frameSignaturePad = new Frame
            {
                IsVisible = false,
                HasShadow = false,
                BorderColor = Color.WhiteSmoke,
                Padding = new Thickness(5),
                Content = signaturePad
            };
            stack_ClientSignature.Children.Add(frameSignaturePad);
            mainStack.Children.Add(stack_ClientSignature);

            stackCaregiver = new StackLayout { IsVisible = false };
            stackCaregiver.Children.Add(new Label
            {
                Text = AppResources.lbl_CaregiverSign,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            });

            radioGroupSign1 = new RadioButtonGroupView
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5)
            };
            var radioCGSignPad = new RadioButton
            {
                Text = AppResources.lbl_ClientSignPad,
                TextFontSize = 12,
                Color = Color.FromHex("#393F4D")
            };
            radioCGSignPad.Clicked += RadioCGSignButton_Clicked;
            radioGroupSign1.Children.Add(radioCGSignPad);
            stackCaregiver.Children.Add(radioGroupSign1);

            cg_signaturePad = new SignaturePadView
            {
                HeightRequest = 200,
                ClearFontSize = 20
            };
            frame_CGsignaturePad = new Frame
            {
                IsVisible = false,
                HasShadow = false,
                BorderColor = Color.WhiteSmoke,
                Padding = new Thickness(5),
                Content = cg_signaturePad
            };
            stackCaregiver.Children.Add(frame_CGsignaturePad);
            mainStack.Children.Add(stackCaregiver);

            var buttonSave = new Button
            {
                Text = AppResources.btn_Save,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.FromHex("#393F4D"),
                TextColor = Color.White
            };
            buttonSave.Clicked += ButtonSave_Clicked;
            mainStack.Children.Add(buttonSave);

            view_normal_shift = new ContentView
            {
                Content = new ScrollView { Content = mainStack }
            };
            AbsoluteLayout.SetLayoutBounds(view_normal_shift, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(view_normal_shift, AbsoluteLayoutFlags.All);

            indicator = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = true,
                Color = Color.FromHex("#393F4D")
            };
            loadingLabel = new Label
            {
                FontSize = 20,
                Margin = new Thickness(5),
                TextColor = Color.FromHex("#393F4D"),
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

            indicatorLayout = new ContentView
            {
                IsVisible = false,
                BackgroundColor = Color.FromHex("#C0808080"),
                Content = new Frame
                {
                    BorderColor = Color.FromHex("#393F4D"),
                    Content = stackFrame
                }
            };
            AbsoluteLayout.SetLayoutBounds(indicatorLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(indicatorLayout, AbsoluteLayoutFlags.All);

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(view_normal_shift);
            rootLayout.Children.Add(indicatorLayout);
            Content = rootLayout;
        }

        /// <summary>
        /// Every symptom box shares this size and Material look. Only the handler differs: None
        /// gets CheckNoneBox_CheckedChanged, and all the others get CheckBox_CheckedChanged.
        /// </summary>
        private CheckBox CreateSymptomCheckBox(EventHandler<CheckedChangedEventArgs> checkedChanged)
        {
            var checkBox = new CheckBox
            {
                Visual = VisualMarker.Material,
                HeightRequest = 40,
                WidthRequest = 30
            };
            checkBox.CheckedChanged += checkedChanged;
            return checkBox;
        }

        /// <summary>
        /// The tap recognizer is on the label, so LblNameTaped receives the label as sender, not
        /// the checkbox beside it.
        /// </summary>
        private StackLayout CreateSymptomRow(CheckBox checkBox, string text)
        {
            var label = new Label
            {
                Text = text,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12
            };
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += LblNameTaped;
            label.GestureRecognizers.Add(tapGesture);

            var rowStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            rowStack.Children.Add(checkBox);
            rowStack.Children.Add(label);
            return rowStack;
        }

        /// <summary>
        /// Members follow the order in which the checkboxes are created and placed in the grid.
        /// </summary>
        enum checkBTapped
        {
            checkBHeadache, checkBBreath, checkBCough, checkBMusclePain, checkBChills, checkBThroat, checkBShaking, checkBLoss, checkBFever, checkBNone
        }
        #endregion -----UI layout--------

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        #region -----UI ActivityIndicator code--------
        private void SetIndicatorSTate()
        {
            // Both layers use bounds (0,0,1,1) with all-proportional flags, and the overlay is
            // added last, so once shown it covers the whole form.
            indicatorLayout.IsVisible = true;
            loadingLabel.IsVisible = true;
            indicator.IsRunning = true;
        }
        private void RevertIndicatorState()
        {
            // Clears the same three flags SetIndicatorSTate sets, returning the page to showing
            // only the form.
            indicatorLayout.IsVisible = false;
            loadingLabel.IsVisible = false;
            indicator.IsRunning = false;
        }
        #endregion -----UI ActivityIndicator code--------

    }
}
