using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.Models.eApi_Model_Responses;
using Garsania.Models.eApi_Models;
using Garsania.View_Models;
using Garsania.Services;
using Garsania.Media.DataStore.Abstractions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Garsania.Models;
using Plugin.InputKit.Shared.Controls;
using Garsania.Resources;
using SignaturePad.Forms;
using Garsania.Views.SettingsForms;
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

        public FacilityClients_Covid19()
        {
            InitializeComponent();
        }

        #region -----UI layout--------
        /// <summary>
        /// The page is built in code. The form scrolls inside view_normal_shift, and
        /// indicatorLayout sits above it in the same AbsoluteLayout, so it must be added second.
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
        /// Creates a symptom box and wires its handler. Symptom boxes share
        /// CheckBox_CheckedChanged; the None box uses CheckNoneBox_CheckedChanged.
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
        /// Pairs a box with its label. Tapping the label is routed through LblNameTaped, which uses
        /// the label's ClassId.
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
        #endregion -----UI layout--------

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Title = AppResources.lblTitle_covid19;
            entry_feverUnit.Placeholder = AppResources.lblTitle_covid19_Fahrenheit;
            // Fever needs this ClassId so LblNameTaped can match its "Fever" case; it is the only
            // box given one in the layout.
            checkBFever.ClassId = "Fever";
            lblQuestion.Text = AppResources.lblTitle_covid19_CoronaSymptoms;
            lblTravel.Text = AppResources.lblTitle_covid19_travelHistory;
            lblTravel.Text = AppResources.lblTitle_covid19_travelHistory;
            bool covidDone = false;
            // Answers are reloaded only when some portal entry has Step 126, the step this screen
            // saves under.
            foreach (var item in Integration.PCCClient.OnlineServiceDetails.portalDatalst)
            {
                if (item.Step == 126)
                {
                    covidDone = true;
                }
            }
            if (covidDone)
            {
                UpdateUI();
            }
            
        }
        /// <summary>
        /// This is async void, so exceptions thrown after an await are not caught by the caller. It
        /// runs both on appearing and after a successful save.
        /// </summary>
        private async void UpdateUI()
        {

            var dataService = DependencyService.Get<IDataStore<StepStatus>>();
          
            var datesList = await dataService.GetItemAsync("histDatesAvailable_covid");
          
            if (datesList is null)
            {
                // When no visit date is stored, the whole main page is replaced by a fresh
                // instance of this screen instead of filling in answers.
                App.Current.MainPage = new NavigationPage(new Views.Care_Worker.Home.Views_Shifts.ShiftOptions.FacilityClients_Covid19());
            }
            else
            {
                // A modal page must be on the navigation stack here. PopModalAsync is called
                // before the saved answers are applied.
                await Application.Current.MainPage.Navigation.PopModalAsync();
                foreach (var item in Integration.PCCClient.OnlineServiceDetails.portalDatalst.Where(x=>x.POS_Surveys!=null).Select(x => x.POS_Surveys).ToList())
                {
                    // Every stored survey's prompts are deserialized and each Covid_19 entry is
                    // checked. If several entries share the visit date, the last one processed
                    // decides the screen.
                    var res = JsonConvert.DeserializeObject<Prompts>(item.prompts);
                    foreach (var allPrompts in res.Covid_19)
                    {
                        // Only entries for the visit date held under "histDatesAvailable_covid"
                        // are applied. Entries for other dates are ignored.
                        if (allPrompts.dateOfVisit == datesList.value)
                        {
                            if (allPrompts.q1_surveyitems.Any())
                            {
                                // Options are matched by fixed English strings, while
                                // ButtonSave_Clicked writes the AppResources text. Saved answers
                                // are found only when the resource text equals these literals.
                                // FirstOrDefault gives null for a missing option, and the isShown
                                // checks below then throw, so every option must be present in a
                                // saved list.
                                var headach = allPrompts.q1_surveyitems.Where(x => x.option == "Headache").FirstOrDefault();
                                var breath = allPrompts.q1_surveyitems.Where(x => x.option == "Breath").FirstOrDefault();
                                var cough = allPrompts.q1_surveyitems.Where(x => x.option == "Cough").FirstOrDefault();
                                var Muscle = allPrompts.q1_surveyitems.Where(x => x.option == "Muscle pain").FirstOrDefault();
                                var chills = allPrompts.q1_surveyitems.Where(x => x.option == "Chills or Body Fatigue").FirstOrDefault();
                                var Throat = allPrompts.q1_surveyitems.Where(x => x.option == "Sore Throat").FirstOrDefault();
                                var shaking = allPrompts.q1_surveyitems.Where(x => x.option == "Shaking").FirstOrDefault();
                                var taste = allPrompts.q1_surveyitems.Where(x => x.option == "Loss of taste or Smell").FirstOrDefault();
                                var fever = allPrompts.q1_surveyitems.Where(x => x.option == "Fever").FirstOrDefault();
                                var None = allPrompts.q1_surveyitems.Where(x => x.option == "None").FirstOrDefault();

                                // An option that was hidden when saved stays hidden here. Because
                                // save writes IsVisible into isShown, it is then saved as hidden
                                // again.
                                if (headach.isShown)
                                {
                                    if (headach.isSelected)
                                    {
                                        checkBHeadache.IsChecked = true;
                                    }
                                    else
                                    {
                                        checkBHeadache.IsChecked = false;
                                    }
                                }
                                else
                                {
                                    checkBHeadache.IsVisible = false;
                                }
                                if (breath.isShown)
                                {
                                    if (breath.isSelected)
                                    {
                                        checkBBreath.IsChecked = true;
                                    }
                                    else
                                    {
                                        checkBBreath.IsChecked = false;
                                    }
                                }
                                else
                                {
                                    checkBBreath.IsVisible = false;
                                }
                                if (cough.isShown)
                                {
                                    if (cough.isSelected)
                                    {
                                        checkBCough.IsChecked = true;
                                    }
                                    else
                                    {
                                        checkBCough.IsChecked = false;
                                    }
                                }
                                else
                                {
                                    checkBCough.IsVisible = false;
                                }
                                if (Muscle.isShown)
                                {
                                    if (Muscle.isSelected)
                                    {
                                        checkBMusclePain.IsChecked = true;
                                    }
                                    else
                                    {
                                        checkBMusclePain.IsChecked = false;
                                    }
                                }
                                else
                                {
                                    checkBMusclePain.IsVisible = false;
                                }
                                if (chills.isShown)
                                {
                                    if (chills.isSelected)
                                    {
                                        checkBChills.IsChecked = true;
                                    }
                                    else
                                    {
                                        checkBChills.IsChecked = false;
                                    }
                                }
                                else
                                {
                                    checkBChills.IsVisible = false;
                                }
                                if (Throat.isShown)
                                {
                                    if (Throat.isSelected)
                                    {
                                        checkBThroat.IsChecked = true;
                                    }
                                    else
                                    {
                                        checkBThroat.IsChecked = false;
                                    }
                                }
                                else
                                {
                                    checkBThroat.IsVisible = false;
                                }
                                if (shaking.isShown)
                                {
                                    if (shaking.isSelected)
                                    {
                                        checkBShaking.IsChecked = true;
                                    }
                                    else
                                    {
                                        checkBShaking.IsChecked = false;
                                    }
                                }
                                else
                                {
                                    checkBShaking.IsVisible = false;
                                }
                                if (taste.isShown)
                                {
                                    if (taste.isSelected)
                                    {
                                        checkBLoss.IsChecked = true;
                                    }
                                    else
                                    {
                                        checkBLoss.IsChecked = false;
                                    }
                                }
                                else
                                {
                                    checkBLoss.IsVisible = false;
                                }
                                if (fever.isShown)
                                {
                                    if (fever.isSelected)
                                    {
                                        checkBFever.IsChecked = true;
                                    }
                                    else
                                    {
                                        checkBFever.IsChecked = false;
                                    }
                                }
                                else
                                {
                                    checkBFever.IsVisible = false;
                                }
                                // The fever reading is restored even when the fever box is hidden
                                // or unchecked. The reading is saved back unchanged as the Fever
                                // answer.
                                if (fever.answer != null)
                                {
                                    entry_feverUnit.Text = fever.answer;
                                }
                                if (None.isShown)
                                {
                                    if (None.isSelected)
                                    {
                                        checkBNone.IsChecked = true;
                                    }
                                    else
                                    {
                                        checkBNone.IsChecked = false;
                                    }
                                }
                                else
                                {
                                    checkBNone.IsVisible = false;
                                }
                            }

                            // The button colours are the stored travel answer for this screen, and
                            // ButtonSave_Clicked reads them back. Green on Yes means true; any
                            // other Yes background saves false.
                            btnNo1.BackgroundColor = allPrompts.travelSect.travelSectOption ? Color.Azure : Color.OrangeRed;
                            btnNo1.TextColor = allPrompts.travelSect.travelSectOption ? Color.OrangeRed : Color.Azure;

                            btnYes1.BackgroundColor = allPrompts.travelSect.travelSectOption ? Color.Green : Color.FromHex("#DEF7C5");
                            btnYes1.TextColor = allPrompts.travelSect.travelSectOption?Color.LightGoldenrodYellow:Color.Green;

                            // The section's visibility follows hasSignature. ButtonSave_Clicked
                            // writes hasSignature from this same visibility, so a hidden section
                            // stays hidden across saves.
                            if (allPrompts.hasSignature)
                            {
                                stack_ClientSignature.IsVisible = true;
                                entryClientName.Text = allPrompts.clientName;
                                // The pad is shown only when the stored details asked for storage
                                // in the system. The pad's strokes themselves are not restored.
                                if (allPrompts.clientSignDetails.StoreInSys)
                                {
                                    frameSignaturePad.IsVisible = true;
                                    signaturePad.IsVisible = true;
                                }
                                else
                                {
                                    frameSignaturePad.IsVisible = false;
                                    signaturePad.IsVisible = false;
                                }
                            }
                            else
                            {
                                stack_ClientSignature.IsVisible = false;
                            }
                            // The caregiver section starts hidden in the layout and is shown only
                            // when a loaded entry has hasCaregiverSignature set.
                            if (allPrompts.hasCaregiverSignature)
                            {
                                stackCaregiver.IsVisible = true;
                                if (allPrompts.cgSignDetails.StoreInSys)
                                {
                                    frame_CGsignaturePad.IsVisible = true;
                                    cg_signaturePad.IsVisible = true;
                                }
                                else
                                {
                                    frame_CGsignaturePad.IsVisible = false;
                                    cg_signaturePad.IsVisible = false;
                                }
                            }
                            else
                            {
                                stackCaregiver.IsVisible = false;
                            }


                        }
                    }


                }
            }

        }


        /// <summary>
        /// This pushes a modal confirmation page and always pops it in finally, even when waiting
        /// for the answer throws. It returns true for the accept button and false for cancel. An
        /// empty title becomes "Confirmation" and a null message becomes "Message".
        /// </summary>
        public static async Task<bool> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel")
        {
            var resultTask = new TaskCompletionSource<bool>();

            var toast = new CustomizableToast();

            toast.ToastTitle.Text = !string.IsNullOrEmpty(title) ? title : "Confirmation";
            toast.ToastMessage.Text = message ?? "Message";

            toast.CancelLabel.Text = cancel;
            toast.OKLabel.Text = accept;

            toast.CancelButton.Clicked += (sender, args) =>
            {
                // The task completes on the first tap. The modal is popped right after, so the
                // buttons are meant to fire only once.
                resultTask.SetResult(false);
            };

            toast.OKButton.Clicked += (sender, args) =>
            {
                resultTask.SetResult(true);
            };

            var layout = new AbsoluteLayout
            {
                Children =
            {
                {new BoxView{BackgroundColor = Color.Black, Opacity = 0.5},new Rectangle(0, 0, 1, 1),AbsoluteLayoutFlags.SizeProportional},
                toast,
                }
            };

            bool result = false;
            try
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(
                    new ContentPage
                    {
                        Content = layout,
                        BackgroundColor = Color.Transparent,
                    }
                );

                result = await resultTask.Task;
            }
            finally
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }

            return result;
        }
        void LblNameTaped(object sender, EventArgs e)
        {

            if (sender != null)
            {
                var label = (Label)sender;

                // The label's ClassId chooses which box to check. A label with no matching ClassId
                // does nothing, and a tap only ever checks a box, never unchecks it.
                switch (label.ClassId)
                {

                    case "Yes":
                        checkBHeadache.IsChecked = true;
                        break;
                    case "Breath":
                        checkBBreath.IsChecked = true;
                        break;
                    case "Cough":
                        checkBCough.IsChecked = true;
                        break;
                    case "MusclePain":
                        checkBMusclePain.IsChecked = true;
                        break;
                    case "Chills":
                        checkBChills.IsChecked = true;
                        break;
                    case "Throat":
                        checkBThroat.IsChecked = true;
                        break;
                    case "Shaking":
                        checkBShaking.IsChecked = true;
                        break;
                    case "Loss":
                        checkBLoss.IsChecked = true;
                        break;
                    case "Fever":
                        checkBFever.IsChecked = true;
                        break;
                    case "None":
                        checkBNone.IsChecked = true;
                        break;
                }
            }




        }


        #region -----Save covid19-------
        private async void ButtonSave_Clicked(object sender, EventArgs e)

        {
            SetIndicatorSTate();
            try
            {


                var dataService = DependencyService.Get<IDataStore<StepStatus>>();
               
                var datesList = await dataService.GetItemAsync("histDatesAvailable_covid");
              
                var formPrompts = new Prompts();

                // If no visit date is stored, datesList is null and this line throws. The catch
                // below reports it as an internal error and removes the overlay.
                formPrompts.dateOfVisit = datesList.value;
                formPrompts.patientDetails = new PatientDetails
                {
                    DOB = new RecieveValue { type = "date", value = StaticStorage.AuthenticateUser.Data[0].dateOfBirth },
                    name = new RecieveValue { type = "String", value = StaticStorage.AuthenticateUser.Data[0].memberName },
                    povider = new RecieveValue { type = "Integer", value = StaticStorage.AuthenticateUser.Data[0].providerId },
                    crmid = new RecieveValue { type = "Integer", value = StaticStorage.AuthenticateUser.Data[0].crmid },
                };

                #region symptom_question1
                var q1_arr1 = new List<q1_surveyitems>();

                q1_arr1.Add(new q1_surveyitems
                {
                    option = AppResources.lbl_Headache,
                    isShown = checkBHeadache.IsVisible,
                    isSelected = checkBHeadache.IsChecked == true ? true : false,
                    answer = null
                });
                q1_arr1.Add(new q1_surveyitems
                {
                    option = AppResources.lbl_Breath,
                    isShown = checkBBreath.IsVisible,
                    isSelected = checkBBreath.IsChecked == true ? true : false,
                    answer = null
                });
                q1_arr1.Add(new q1_surveyitems
                {
                    option = AppResources.lbl_Cough,
                    isShown = checkBCough.IsVisible,
                    isSelected = checkBCough.IsChecked == true ? true : false
                });
                q1_arr1.Add(new q1_surveyitems
                {
                    option = AppResources.Symptoms_MusclePain,
                    isShown = checkBMusclePain.IsVisible,
                    isSelected = checkBMusclePain.IsChecked == true ? true : false
                });
                q1_arr1.Add(new q1_surveyitems
                {
                    option = AppResources.Symptoms_Chills,
                    isShown = checkBChills.IsVisible,
                    isSelected = checkBChills.IsChecked == true ? true : false
                });
                q1_arr1.Add(new q1_surveyitems
                {
                    option = AppResources.Symptoms_Throat,
                    isShown = checkBThroat.IsVisible,
                    isSelected = checkBThroat.IsChecked == true ? true : false
                });
                q1_arr1.Add(new q1_surveyitems
                {
                    option = AppResources.Symptoms_Shaking,
                    isShown = checkBShaking.IsVisible,
                    isSelected = checkBShaking.IsChecked == true ? true : false
                });
                q1_arr1.Add(new q1_surveyitems
                {
                    option = AppResources.Symptoms_Loss,
                    isShown = checkBLoss.IsVisible,
                    isSelected = checkBLoss.IsChecked == true ? true : false
                });
                q1_arr1.Add(new q1_surveyitems
                {
                    option = AppResources.lbl_Fever,
                    isShown = checkBFever.IsVisible,
                    isSelected = checkBFever.IsChecked == true ? true : false,
                    answer = entry_feverUnit.Text
                });
                q1_arr1.Add(new q1_surveyitems
                {
                    option = AppResources.lbl_None,
                    isShown = checkBNone.IsVisible,
                    isSelected = checkBNone.IsChecked == true ? true : false
                });
                #endregion symptom_question1
                formPrompts.q1_surveyitems = q1_arr1;

                // The travel answer is read back from the Yes button's colour, not from a separate
                // flag. Only Color.Green counts as "yes", and only UpdateUI and ButtonYesT_Clicked
                // ever set it. Changing those colours changes what gets saved.
                formPrompts.travelSect = new TravelSect
                {
                    travelSectOption = btnYes1.BackgroundColor.Equals(Color.Green) ? true : false
                };

                formPrompts.hasSignature = stack_ClientSignature.IsVisible;
                if (stack_ClientSignature.IsVisible)
                {
                    formPrompts.clientName = entryClientName.Text;
                    formPrompts.clientSignDetails = new ClientSignDetails
                    {
                        StoreInSys = radioGroupSign.Children[0] == null ? true : radioGroupSign.Children.Any(t => ((RadioButton)t).IsSelected == true)
                    };
                }
                formPrompts.hasCaregiverSignature = stackCaregiver.IsVisible;
                if (stackCaregiver.IsVisible)
                {
                    // The caregiver name is the signed-in member's name, not a typed value.
                    formPrompts.cg_clientName = StaticStorage.AuthenticateUser.Data[0].memberName;
                    formPrompts.cgSignDetails = new CgSignDetails
                    {
                        StoreInSys = radioGroupSign1.Children[0] == null ? true : radioGroupSign1.Children.Any(t => ((RadioButton)t).IsSelected == true)
                    };
                }



                // The single Prompts entry is wrapped in FormInfo.MDSPrompts and serialized to a
                // string that becomes the prompts field of the settings form.
                var formInfodata = new FormInfo { MDSPrompts = new List<Prompts> { formPrompts } };

                var infoStr = JsonConvert.SerializeObject(formInfodata);



                // Step 126 is the same value OnAppearing looks for in portalDatalst. A successful
                // save is what makes later visits to this page reload the answers.
                var form = new DocumentSeriveSettingsForm
                {
                    POS_Surveys = new DocumentSeriveSettings
                    {
                        prompts = infoStr,
                        signature = signatureValue,
                        caregiversignature = caregiversignatureValue,
                        title = AppResources.lblTitle_covid19,
                        type = "prompt",
                        Step = 126,
                        SeNo = 1,
                        CategoryForms = "Category_covid",
                        onlyQPID = false,
                        CMSID = -1,
                        name = "COVID-19 Screening",


                        filename = "nil.jpg",
                        size = 1,
                        local = 1

                    }
                };

                // Null members are left out of the JSON. When a signature section is hidden,
                // clientSignDetails or cgSignDetails stays null and does not appear in the payload
                // at all.
                var setting = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                var jsonStr = JsonConvert.SerializeObject(form, setting);
               
                // After saving, the full settings list is fetched again so portalDatalst holds the
                // new entry before UpdateUI searches it. Without this refresh, UpdateUI would show
                // the previous answers.
                var obj = await Media.SettingsServices.SaveSettingsToServer(jsonStr);
                if (obj.Success)
                {
                    var objresult = await Media.SettingsServices.GetSettingsForAll();
                    if (objresult.Success)
                    {
                        RevertIndicatorState();
                        UpdateUI();
                    }
                    else
                    {
                        RevertIndicatorState();
                        await DisplayAlert("Int32", "slow internet connection, please try again", "Ok");
                    }
                }
                else
                {
                    RevertIndicatorState();
                    await DisplayAlert("Int32", "slow internet connection, please try again", "Ok");
                }

            }
            catch (Exception ex)
            {
                RevertIndicatorState();
                await DisplayAlert("Internal app Error", ex.Message, "Ok");
            }
          
        }

        #endregion -----Save covid19-------

        enum checkBTapped
        {
            checkBHeadache, checkBBreath, checkBCough, checkBMusclePain, checkBChills, checkBThroat, checkBShaking, checkBLoss, checkBFever, checkBNone
        }
        void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {            
            if (sender != null)
            {
                checkBTapped statusFilter;
                var checkBtn = (CheckBox)sender;

                // The ClassId is parsed case-insensitively against the checkBTapped names. A
                // ClassId that matches no name leaves the None box untouched.
                if (Enum.TryParse<checkBTapped>(checkBtn.ClassId, true, out statusFilter))
                {
                    switch (statusFilter)
                    {
                        case checkBTapped.checkBHeadache:
                            checkBNone.IsChecked = false;
                            break;
                        case checkBTapped.checkBBreath:
                            checkBNone.IsChecked = false;
                            break;
                        case checkBTapped.checkBCough:
                            checkBNone.IsChecked = false;
                            break;
                        case checkBTapped.checkBChills:
                            checkBNone.IsChecked = false;
                            break;
                        case checkBTapped.checkBMusclePain:
                            checkBNone.IsChecked = false;
                            break;
                        case checkBTapped.checkBLoss:
                            checkBNone.IsChecked = false;
                            break;
                        case checkBTapped.checkBThroat:
                            checkBNone.IsChecked = false;
                            break;
                        case checkBTapped.checkBFever:
                            // The fever reading entry is shown only while the fever box is
                            // checked. Unchecking hides the entry but keeps its text, and that
                            // text is still saved.
                            stack_feverUnit.IsVisible = ((CheckBox)checkBtn).IsChecked ? true : false;
                            if (((CheckBox)checkBtn).IsChecked)
                            {
                                checkBNone.IsChecked = false;
                            }
                            break;



                    }
                }
            }


        }

        void CheckNoneBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (sender != null)
            {
                // Only a box whose ClassId is "None" clears the symptoms. Other senders are
                // ignored.
                if (((CheckBox)sender).ClassId == "None")
                {

                    if (((CheckBox)sender).IsChecked)
                    {

                        // Checking None clears every symptom. Each cleared box raises
                        // CheckBox_CheckedChanged again, but an unchecked box never touches None,
                        // so this does not loop.
                        checkBHeadache.IsChecked = false;
                        checkBBreath.IsChecked = false;
                        checkBCough.IsChecked = false;
                        checkBChills.IsChecked = false;
                        checkBMusclePain.IsChecked = false;
                        checkBLoss.IsChecked = false;
                        checkBThroat.IsChecked = false;
                        checkBFever.IsChecked = false;
                    }
                }
            }

        }

        private async void ButtonYesT_Clicked(object sender, EventArgs e)
        {
            try
            {
                var dataService = DependencyService.Get<IDataStore<StepStatus>>();
               
                var dates = await dataService.GetItemAsync("histDatesAvailable_covid");
               
                // The Yes colour reflects the saved answer for the visit date, not the tap itself.
                // The tap alone turns Yes green only if the stored answer was already yes.
                foreach (var item in Integration.PCCClient.OnlineServiceDetails.portalDatalst.Where(x=>x.POS_Surveys != null).Select(x => x.POS_Surveys).ToList())
                {
                    var res = JsonConvert.DeserializeObject<Prompts>(item.prompts);
                    foreach (var allPrompts in res.Covid_19)
                    {
                        if (allPrompts.dateOfVisit == dates.value)
                        {
                            if (allPrompts.travelSect.travelSectOption )
                            {
                                btnYes1.BackgroundColor = Color.Green;
                                btnYes1.TextColor = Color.LightGoldenrodYellow;
                            }
                            else
                            {
                                btnYes1.BackgroundColor= Color.FromHex("#DEF7C5");
                                btnYes1.TextColor = Color.Green;

                            }
                        }
                    }
                   
                }
                
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Int32", ex.Message, "Ok");

            }
            // No is always shown unselected after a Yes tap, even if the lookup above failed.
            btnNo1.BackgroundColor = Color.Azure;
            btnNo1.TextColor = Color.OrangeRed;

        }

        private async void ButtonNoT_Clicked(object sender, EventArgs e)
        {
            try
            {
                var dataService = DependencyService.Get<IDataStore<StepStatus>>();
              
                var dates = await dataService.GetItemAsync("histDatesAvailable_covid");
               
                foreach (var item in Integration.PCCClient.OnlineServiceDetails.portalDatalst.Where(x=>x.POS_Surveys != null).Select(x => x.POS_Surveys).ToList())
                {
                    var res = JsonConvert.DeserializeObject<Prompts>(item.prompts);
                    foreach (var allPrompts in res.Covid_19)
                    {
                        if (allPrompts.dateOfVisit == dates.value)
                        {
                            // The No colour likewise follows the stored answer for the visit date.
                            if (!allPrompts.travelSect.travelSectOption )
                            {
                                btnNo1.BackgroundColor = Color.OrangeRed;
                                btnNo1.TextColor = Color.Azure;

                            }
                            else
                            {
                               btnNo1.BackgroundColor = Color.Azure;
                                btnNo1.TextColor = Color.OrangeRed;

                            }
                        }
                    }
                    
                }
                
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Int32", ex.Message, "Ok");

            }
        
            // Yes gets a background that is not Green, so ButtonSave_Clicked saves the travel
            // answer as false after a No tap.
            btnYes1.BackgroundColor = Color.Azure;
            btnYes1.TextColor =Color.Green;


        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private  void RadioSignButton_Clicked(object sender, EventArgs e)
        {
           
            if (sender != null)
            {
                RadioButton rbButton = (RadioButton)sender;
                // The chosen option's upper-cased text is kept as signatureValue and is sent as
                // the form's signature field.
                signatureValue = rbButton.Text.ToUpper();

                if (signatureValue == AppResources.lbl_ClientSignPad.ToUpper())
                {
                    this.frameSignaturePad.IsVisible = true;
                    this.signaturePad.IsVisible = true;

                }
                else
                {
                    this.frameSignaturePad.IsVisible = false;
                    this.signaturePad.IsVisible = false;

                    // The pad is cleared when hidden, so strokes drawn earlier are not kept once
                    // the no-signature option is chosen.
                    signaturePad.Clear();

                }

            }
        }
        private void RadioNoSign_Clicked(object sender, EventArgs e)
        {
            if (sender != null)
            {
                RadioButton rbButton = (RadioButton)sender;
                 // Shares signatureValue with the sign-pad option, so the last option clicked
                 // decides what is sent.
                 signatureValue = rbButton.Text.ToUpper();

                if (signatureValue == AppResources.lbl_ClientNoSign.ToUpper())
                {
                    this.frameSignaturePad.IsVisible = false;
                    this.signaturePad.IsVisible = false;
                    signaturePad.Clear();

                }
                else
                {
                    this.frameSignaturePad.IsVisible = true;
                    this.signaturePad.IsVisible = true;


                }

            }
        }

        private void RadioCGSignButton_Clicked(object sender, EventArgs e)
        {

            if (sender != null)
            {
                RadioButton rbButton = (RadioButton)sender;
                // The caregiver group has only the sign-pad option, so in practice this always
                // shows the caregiver pad.
                caregiversignatureValue = rbButton.Text.ToUpper();

                if (caregiversignatureValue == AppResources.lbl_ClientSignPad.ToUpper())
                {
                    this.frame_CGsignaturePad.IsVisible = true;
                    this.cg_signaturePad.IsVisible = true;

                }
                else
                {
                    this.frame_CGsignaturePad.IsVisible = false;
                    this.cg_signaturePad.IsVisible = false;

                    cg_signaturePad.Clear();

                }

            }
        }

        #region -----UI ActivityIndicator code--------
        /// <summary>
        /// The overlay fills the whole AbsoluteLayout on top of the form, so input is covered until
        /// RevertIndicatorState runs. Every path out of ButtonSave_Clicked calls
        /// RevertIndicatorState.
        /// </summary>
        private void SetIndicatorSTate()
        {
            indicatorLayout.IsVisible = true;
            loadingLabel.IsVisible = true;
            indicator.IsRunning = true;
        }
        private void RevertIndicatorState()
        {
            indicatorLayout.IsVisible = false;
            loadingLabel.IsVisible = false;
            indicator.IsRunning = false;
        }
        #endregion -----UI ActivityIndicator code--------

    }
}
