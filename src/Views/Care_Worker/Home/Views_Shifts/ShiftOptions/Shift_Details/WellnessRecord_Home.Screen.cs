/*
 * Builds the wellness page in code: a header with image and clock-out tap area, a grid of tappable
 * record tiles, then a hidden gray input overlay and centered loading indicator stacked over the
 * scrolling content.
 */
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details
{
    public partial class WellnessRecord_Home : ContentPage
    {
        // The named controls of the page, created in InitializeComponent below.
        private StackLayout stackParentClck, stackClockOut, indicatorLayout, MyLayout3, MyLayout4, MyLayout5, MyLayout6, MyLayout7, MyLayout8, MyLayout9, MyLayout10, MyLayout11;
        private Grid clientDetails;
        private Image bg_Image;
        private Frame fmSkin, fmGoals, fmBehaviours;
        private ContentView overlay;
        private Label addTitle, lblLoad, LblPain, LblActivity, LblFeeding, LblHydration;
        private Entry EnteredRecord, EnteredRecord2;
        private ActivityIndicator actIndicator2;

        /// <summary>
        /// Tiles stay white inside a black grid with 1-unit spacing, so those gaps draw the
        /// dividing lines.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            Title = Garsania.Resources.AppResources.btn_Wellness;

            stackParentClck = new StackLayout();
            stackParentClck.StyleId = "stackParentClck";
            stackParentClck.Orientation = StackOrientation.Vertical;
            stackParentClck.IsVisible = true;

            clientDetails = new Grid();
            clientDetails.StyleId = "clientDetails";
            clientDetails.Margin = new Thickness(20, 20, 20, 0);
            clientDetails.HeightRequest = 170;
            clientDetails.BackgroundColor = Color.White;
            clientDetails.IsVisible = false;
            stackParentClck.Children.Add(clientDetails);

            bg_Image = new Image();
            bg_Image.StyleId = "bg_Image";
            bg_Image.Source = "hospital_well.png";
            bg_Image.HeightRequest = 170;
            bg_Image.WidthRequest = 100;
            bg_Image.Aspect = Aspect.Fill;
            stackParentClck.Children.Add(bg_Image);

            stackClockOut = new StackLayout();
            stackClockOut.StyleId = "stackClockOut";
            stackClockOut.Orientation = StackOrientation.Horizontal;
            stackClockOut.Margin = new Thickness(0, -60, 5, 0);
            stackClockOut.Padding = new Thickness(5);
            stackClockOut.VerticalOptions = LayoutOptions.FillAndExpand;
            stackClockOut.HorizontalOptions = LayoutOptions.EndAndExpand;
            TapGestureRecognizer ClockoutClick = new TapGestureRecognizer();
            ClockoutClick.Tapped += ClockoutClicked;
            stackClockOut.GestureRecognizers.Add(ClockoutClick);

            var imgClock = new Image();
            imgClock.Source = "checkout_well.png";
            imgClock.WidthRequest = 30;
            imgClock.HeightRequest = 30;
            stackClockOut.Children.Add(imgClock);

            var lblClockOut = new Label();
            lblClockOut.Text = Garsania.Resources.AppResources.lbl_clockout;
            lblClockOut.TextColor = Color.Black;
            lblClockOut.FontSize = 25;
            lblClockOut.FontAttributes = FontAttributes.Bold;
            lblClockOut.Margin = new Thickness(5, 0, 25, 0);
            lblClockOut.VerticalOptions = LayoutOptions.Center;
            stackClockOut.Children.Add(lblClockOut);
            stackParentClck.Children.Add(stackClockOut);

            var MyLayout = new StackLayout();
            MyLayout.Orientation = StackOrientation.Vertical;
            MyLayout.BackgroundColor = Color.White;
            MyLayout.Spacing = 0;
            MyLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            MyLayout.Children.Add(stackParentClck);

            var separator = new BoxView();
            separator.HeightRequest = 1;
            separator.BackgroundColor = Color.Black;
            MyLayout.Children.Add(separator);

            var Grid1 = new Grid();
            Grid1.RowSpacing = 1;
            Grid1.BackgroundColor = Color.Black;
            Grid1.ColumnSpacing = 1;
            Grid1.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid1.VerticalOptions = LayoutOptions.Fill;
            Grid1.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid1.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid1.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid1.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid1.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Mood
            var fmMood = new Frame();
            fmMood.VerticalOptions = LayoutOptions.FillAndExpand;
            fmMood.HasShadow = false;
            fmMood.BackgroundColor = Color.White;
            fmMood.CornerRadius = 0;
            fmMood.Padding = new Thickness(0);
            Grid.SetRow(fmMood, 0);
            Grid.SetColumn(fmMood, 0);
            var tapGMood = new TapGestureRecognizer();
            tapGMood.Tapped += OnClickMood;
            fmMood.GestureRecognizers.Add(tapGMood);

            var stackMood = new StackLayout();
            stackMood.VerticalOptions = LayoutOptions.Center;
            stackMood.BackgroundColor = Color.White;
            stackMood.Padding = new Thickness(5);

            var imgMood = new Image();
            imgMood.Source = "awful_mood.png";
            imgMood.HeightRequest = 60;
            imgMood.WidthRequest = 100;
            imgMood.VerticalOptions = LayoutOptions.Center;
            stackMood.Children.Add(imgMood);
            var lblMood = new Label();
            lblMood.Text = Garsania.Resources.AppResources.lbl_WellnessMood;
            lblMood.Margin = new Thickness(0, 10, 0, 0);
            lblMood.FontAttributes = FontAttributes.Bold;
            lblMood.FontSize = 20;
            lblMood.VerticalOptions = LayoutOptions.Center;
            lblMood.HorizontalOptions = LayoutOptions.Center;
            stackMood.Children.Add(lblMood);
            var lblMoodCunt = new Label();
            lblMoodCunt.Text = "0";
            lblMoodCunt.FontSize = 18;
            lblMoodCunt.TextColor = new Color(57f / 255f, 63f / 255f, 77f / 255f);
            lblMoodCunt.VerticalOptions = LayoutOptions.Center;
            lblMoodCunt.HorizontalOptions = LayoutOptions.Center;
            lblMoodCunt.IsVisible = false;
            stackMood.Children.Add(lblMoodCunt);
            fmMood.Content = stackMood;
            Grid1.Children.Add(fmMood);

            // Pain
            var fmPain = new Frame();
            fmPain.HasShadow = false;
            fmPain.VerticalOptions = LayoutOptions.FillAndExpand;
            fmPain.CornerRadius = 0;
            fmPain.BackgroundColor = Color.White;
            fmPain.Margin = new Thickness(0, 0, 0, 0);
            Grid.SetRow(fmPain, 0);
            Grid.SetColumn(fmPain, 1);
            var tapGPain = new TapGestureRecognizer();
            tapGPain.Tapped += OnClickPain;
            fmPain.GestureRecognizers.Add(tapGPain);

            var stackPain = new StackLayout();
            stackPain.VerticalOptions = LayoutOptions.Center;
            stackPain.BackgroundColor = Color.White;
            stackPain.Padding = new Thickness(5);

            var imgPain = new Image();
            imgPain.Source = "awful_pain.png";
            imgPain.HeightRequest = 60;
            imgPain.WidthRequest = 100;
            imgPain.VerticalOptions = LayoutOptions.Center;
            stackPain.Children.Add(imgPain);
            var lblPainTitle = new Label();
            lblPainTitle.Text = Garsania.Resources.AppResources.lbl_WellnessPain;
            lblPainTitle.FontSize = 20;
            lblPainTitle.Margin = new Thickness(0, 10, 0, 0);
            lblPainTitle.FontAttributes = FontAttributes.Bold;
            lblPainTitle.VerticalOptions = LayoutOptions.Center;
            lblPainTitle.HorizontalOptions = LayoutOptions.Center;
            stackPain.Children.Add(lblPainTitle);
            var lblPainCunt = new Label();
            lblPainCunt.Text = "0";
            lblPainCunt.FontSize = 18;
            lblPainCunt.TextColor = new Color(57f / 255f, 63f / 255f, 77f / 255f);
            lblPainCunt.VerticalOptions = LayoutOptions.Center;
            lblPainCunt.HorizontalOptions = LayoutOptions.Center;
            lblPainCunt.IsVisible = false;
            stackPain.Children.Add(lblPainCunt);
            var btnPain = new Button();
            btnPain.Text = Garsania.Resources.AppResources.btn_Record;
            btnPain.IsVisible = false;
            btnPain.FontAttributes = FontAttributes.Bold;
            btnPain.Clicked += OnClickPain;
            btnPain.TextColor = Color.Black;
            btnPain.VerticalOptions = LayoutOptions.Center;
            btnPain.HorizontalOptions = LayoutOptions.Center;
            btnPain.BackgroundColor = Color.White;
            btnPain.BorderWidth = 1;
            btnPain.WidthRequest = 150;
            btnPain.BorderColor = new Color(71f / 255f, 178f / 255f, 232f / 255f);
            btnPain.HeightRequest = 40;
            stackPain.Children.Add(btnPain);
            fmPain.Content = stackPain;
            Grid1.Children.Add(fmPain);

            // Sleep
            var fmSleep = new Frame();
            fmSleep.VerticalOptions = LayoutOptions.FillAndExpand;
            fmSleep.BorderColor = Color.White;
            fmSleep.HasShadow = false;
            Grid.SetRow(fmSleep, 1);
            fmSleep.BackgroundColor = Color.White;
            Grid.SetColumn(fmSleep, 0);
            fmSleep.CornerRadius = 0;
            fmSleep.Margin = new Thickness(0, 0, 0, 0);
            var tapGSleep = new TapGestureRecognizer();
            tapGSleep.Tapped += OnClickSleep;
            fmSleep.GestureRecognizers.Add(tapGSleep);

            MyLayout3 = new StackLayout();
            MyLayout3.StyleId = "MyLayout3";
            MyLayout3.VerticalOptions = LayoutOptions.Center;
            MyLayout3.BackgroundColor = Color.White;
            MyLayout3.Padding = new Thickness(5);

            var imgSleep = new Image();
            imgSleep.Source = "awful_sleep.png";
            imgSleep.HeightRequest = 50;
            imgSleep.WidthRequest = 60;
            imgSleep.VerticalOptions = LayoutOptions.Center;
            MyLayout3.Children.Add(imgSleep);
            var lblSleep = new Label();
            lblSleep.Text = Garsania.Resources.AppResources.lbl_WellnessSleep;
            lblSleep.FontSize = 20;
            lblSleep.Margin = new Thickness(0, 10, 0, 0);
            lblSleep.FontAttributes = FontAttributes.Bold;
            lblSleep.VerticalOptions = LayoutOptions.Center;
            lblSleep.HorizontalOptions = LayoutOptions.Center;
            MyLayout3.Children.Add(lblSleep);
            LblPain = new Label();
            LblPain.StyleId = "LblPain";
            LblPain.Text = "0";
            LblPain.FontSize = 18;
            LblPain.TextColor = new Color(57f / 255f, 63f / 255f, 77f / 255f);
            LblPain.VerticalOptions = LayoutOptions.Center;
            LblPain.HorizontalOptions = LayoutOptions.Center;
            LblPain.IsVisible = false;
            MyLayout3.Children.Add(LblPain);
            var btnSleep = new Button();
            btnSleep.Text = Garsania.Resources.AppResources.btn_Record;
            btnSleep.IsVisible = false;
            btnSleep.Clicked += OnClickSleep;
            btnSleep.TextColor = Color.Black;
            btnSleep.VerticalOptions = LayoutOptions.Center;
            btnSleep.HorizontalOptions = LayoutOptions.Center;
            btnSleep.BackgroundColor = Color.White;
            btnSleep.BorderWidth = 1;
            btnSleep.WidthRequest = 150;
            btnSleep.BorderColor = new Color(71f / 255f, 178f / 255f, 232f / 255f);
            btnSleep.HeightRequest = 40;
            MyLayout3.Children.Add(btnSleep);
            fmSleep.Content = MyLayout3;
            Grid1.Children.Add(fmSleep);

            // Activity
            var fmActivity = new Frame();
            fmActivity.VerticalOptions = LayoutOptions.FillAndExpand;
            fmActivity.BorderColor = Color.White;
            fmActivity.HasShadow = false;
            fmActivity.BackgroundColor = Color.White;
            fmActivity.CornerRadius = 0;
            fmActivity.Margin = new Thickness(0, 0, 0, 0);
            Grid.SetRow(fmActivity, 1);
            Grid.SetColumn(fmActivity, 1);
            var tapGActivity = new TapGestureRecognizer();
            tapGActivity.Tapped += OnClickActivity;
            fmActivity.GestureRecognizers.Add(tapGActivity);

            MyLayout4 = new StackLayout();
            MyLayout4.StyleId = "MyLayout4";
            MyLayout4.VerticalOptions = LayoutOptions.Center;
            MyLayout4.BackgroundColor = Color.White;
            MyLayout4.Padding = new Thickness(5);

            var imgActivity = new Image();
            imgActivity.Source = "awful_activity.png";
            imgActivity.HeightRequest = 60;
            imgActivity.WidthRequest = 100;
            imgActivity.VerticalOptions = LayoutOptions.Center;
            MyLayout4.Children.Add(imgActivity);
            var lblActivities = new Label();
            lblActivities.Text = Garsania.Resources.AppResources.lbl_Activity;
            lblActivities.Margin = new Thickness(0, 10, 0, 0);
            lblActivities.FontAttributes = FontAttributes.Bold;
            lblActivities.FontSize = 20;
            lblActivities.VerticalOptions = LayoutOptions.Center;
            lblActivities.HorizontalOptions = LayoutOptions.Center;
            MyLayout4.Children.Add(lblActivities);
            LblActivity = new Label();
            LblActivity.StyleId = "LblActivity";
            LblActivity.Text = "0";
            LblActivity.FontSize = 18;
            LblActivity.TextColor = new Color(57f / 255f, 63f / 255f, 77f / 255f);
            LblActivity.VerticalOptions = LayoutOptions.Center;
            LblActivity.HorizontalOptions = LayoutOptions.Center;
            LblActivity.IsVisible = false;
            MyLayout4.Children.Add(LblActivity);
            var btnActivities = new Button();
            btnActivities.Text = Garsania.Resources.AppResources.btn_Record;
            btnActivities.IsVisible = false;
            btnActivities.Clicked += OnClickActivity;
            btnActivities.TextColor = Color.Black;
            btnActivities.VerticalOptions = LayoutOptions.Center;
            btnActivities.HorizontalOptions = LayoutOptions.Center;
            btnActivities.BackgroundColor = Color.White;
            btnActivities.BorderWidth = 1;
            btnActivities.WidthRequest = 150;
            btnActivities.BorderColor = new Color(71f / 255f, 178f / 255f, 232f / 255f);
            btnActivities.HeightRequest = 40;
            MyLayout4.Children.Add(btnActivities);
            fmActivity.Content = MyLayout4;
            Grid1.Children.Add(fmActivity);

            // Nutrition
            var fmNutrition = new Frame();
            fmNutrition.VerticalOptions = LayoutOptions.FillAndExpand;
            fmNutrition.BorderColor = Color.White;
            fmNutrition.HasShadow = false;
            fmNutrition.BackgroundColor = Color.White;
            fmNutrition.CornerRadius = 0;
            fmNutrition.Margin = new Thickness(0, 0, 0, 0);
            Grid.SetRow(fmNutrition, 2);
            Grid.SetColumn(fmNutrition, 0);
            var tapGNutrition = new TapGestureRecognizer();
            tapGNutrition.Tapped += OnClickNutrition;
            fmNutrition.GestureRecognizers.Add(tapGNutrition);

            MyLayout5 = new StackLayout();
            MyLayout5.StyleId = "MyLayout5";
            MyLayout5.VerticalOptions = LayoutOptions.Center;
            MyLayout5.BackgroundColor = Color.White;
            MyLayout5.Padding = new Thickness(5);

            var imgNutrition = new Image();
            imgNutrition.Source = "healthy_nutrition.png";
            imgNutrition.HeightRequest = 70;
            imgNutrition.WidthRequest = 100;
            imgNutrition.VerticalOptions = LayoutOptions.Center;
            MyLayout5.Children.Add(imgNutrition);
            var LblNutrition = new Label();
            LblNutrition.Text = Garsania.Resources.AppResources.lbl_WellnessNutrition;
            LblNutrition.FontSize = 20;
            LblNutrition.Margin = new Thickness(0, 10, 0, 0);
            LblNutrition.FontAttributes = FontAttributes.Bold;
            LblNutrition.VerticalOptions = LayoutOptions.Center;
            LblNutrition.HorizontalOptions = LayoutOptions.Center;
            MyLayout5.Children.Add(LblNutrition);
            LblFeeding = new Label();
            LblFeeding.StyleId = "LblFeeding";
            LblFeeding.Text = "0";
            LblFeeding.FontSize = 18;
            LblFeeding.TextColor = new Color(57f / 255f, 63f / 255f, 77f / 255f);
            LblFeeding.VerticalOptions = LayoutOptions.Center;
            LblFeeding.HorizontalOptions = LayoutOptions.Center;
            LblFeeding.IsVisible = false;
            MyLayout5.Children.Add(LblFeeding);
            var btnNutrition = new Button();
            btnNutrition.Text = Garsania.Resources.AppResources.btn_Record;
            btnNutrition.IsVisible = false;
            btnNutrition.Clicked += OnClickNutrition;
            btnNutrition.TextColor = Color.Black;
            btnNutrition.VerticalOptions = LayoutOptions.Center;
            btnNutrition.HorizontalOptions = LayoutOptions.Center;
            btnNutrition.BackgroundColor = Color.White;
            btnNutrition.BorderWidth = 1;
            btnNutrition.WidthRequest = 150;
            btnNutrition.BorderColor = new Color(71f / 255f, 178f / 255f, 232f / 255f);
            btnNutrition.HeightRequest = 40;
            MyLayout5.Children.Add(btnNutrition);
            fmNutrition.Content = MyLayout5;
            Grid1.Children.Add(fmNutrition);

            // Hydration
            var fmHydration = new Frame();
            fmHydration.VerticalOptions = LayoutOptions.FillAndExpand;
            fmHydration.BorderColor = Color.White;
            fmHydration.HasShadow = false;
            fmHydration.BackgroundColor = Color.White;
            fmHydration.CornerRadius = 0;
            fmHydration.Margin = new Thickness(0, 0, 0, 0);
            Grid.SetRow(fmHydration, 2);
            Grid.SetColumn(fmHydration, 1);
            var tapGHydration = new TapGestureRecognizer();
            tapGHydration.Tapped += OnClickHydration;
            fmHydration.GestureRecognizers.Add(tapGHydration);

            MyLayout6 = new StackLayout();
            MyLayout6.StyleId = "MyLayout6";
            MyLayout6.VerticalOptions = LayoutOptions.Center;
            MyLayout6.BackgroundColor = Color.White;
            MyLayout6.Padding = new Thickness(5);

            var imgHydration = new Image();
            imgHydration.Source = "hydration.png";
            imgHydration.HeightRequest = 60;
            imgHydration.WidthRequest = 100;
            imgHydration.VerticalOptions = LayoutOptions.Center;
            MyLayout6.Children.Add(imgHydration);
            var lblHydrationTitle = new Label();
            lblHydrationTitle.Text = Garsania.Resources.AppResources.lbl_WellnessHydration;
            lblHydrationTitle.Margin = new Thickness(0, 10, 0, 0);
            lblHydrationTitle.FontSize = 20;
            lblHydrationTitle.FontAttributes = FontAttributes.Bold;
            lblHydrationTitle.VerticalOptions = LayoutOptions.Center;
            lblHydrationTitle.HorizontalOptions = LayoutOptions.Center;
            MyLayout6.Children.Add(lblHydrationTitle);
            LblHydration = new Label();
            LblHydration.StyleId = "LblHydration";
            LblHydration.Text = "0";
            LblHydration.FontSize = 18;
            LblHydration.TextColor = new Color(57f / 255f, 63f / 255f, 77f / 255f);
            LblHydration.VerticalOptions = LayoutOptions.Center;
            LblHydration.HorizontalOptions = LayoutOptions.Center;
            LblHydration.IsVisible = false;
            MyLayout6.Children.Add(LblHydration);
            fmHydration.Content = MyLayout6;
            Grid1.Children.Add(fmHydration);

            // Client observation
            var fmClOb = new Frame();
            fmClOb.VerticalOptions = LayoutOptions.FillAndExpand;
            fmClOb.BorderColor = Color.White;
            fmClOb.HasShadow = false;
            fmClOb.BackgroundColor = Color.White;
            fmClOb.CornerRadius = 0;
            fmClOb.Margin = new Thickness(0, 0, 0, 0);
            Grid.SetRow(fmClOb, 3);
            Grid.SetColumn(fmClOb, 0);
            var tapGClOb = new TapGestureRecognizer();
            tapGClOb.Tapped += Handle_ClientObservation_Tapped;
            fmClOb.GestureRecognizers.Add(tapGClOb);

            MyLayout7 = new StackLayout();
            MyLayout7.StyleId = "MyLayout7";
            MyLayout7.VerticalOptions = LayoutOptions.Center;
            MyLayout7.BackgroundColor = Color.White;
            MyLayout7.Padding = new Thickness(5);
            var imgClientOb = new Image();
            imgClientOb.Source = "well_clo.png";
            imgClientOb.HeightRequest = 70;
            imgClientOb.WidthRequest = 100;
            imgClientOb.VerticalOptions = LayoutOptions.Center;
            MyLayout7.Children.Add(imgClientOb);
            var lblClientOb = new Label();
            lblClientOb.Text = Garsania.Resources.AppResources.lbl_WellnessClObserv;
            lblClientOb.Margin = new Thickness(0, 10, 0, 0);
            lblClientOb.FontSize = 20;
            lblClientOb.HorizontalTextAlignment = TextAlignment.Center;
            lblClientOb.FontAttributes = FontAttributes.Bold;
            lblClientOb.VerticalOptions = LayoutOptions.Center;
            lblClientOb.HorizontalOptions = LayoutOptions.Center;
            MyLayout7.Children.Add(lblClientOb);
            fmClOb.Content = MyLayout7;
            Grid1.Children.Add(fmClOb);

            // Bowels
            var fmBowels = new Frame();
            fmBowels.VerticalOptions = LayoutOptions.FillAndExpand;
            fmBowels.BorderColor = Color.White;
            fmBowels.HasShadow = false;
            fmBowels.BackgroundColor = Color.White;
            fmBowels.CornerRadius = 0;
            fmBowels.Margin = new Thickness(0, 0, 0, 0);
            Grid.SetRow(fmBowels, 3);
            Grid.SetColumn(fmBowels, 1);
            var tapGBowels = new TapGestureRecognizer();
            tapGBowels.Tapped += Handle_Bowel_Tapped;
            fmBowels.GestureRecognizers.Add(tapGBowels);

            MyLayout8 = new StackLayout();
            MyLayout8.StyleId = "MyLayout8";
            MyLayout8.VerticalOptions = LayoutOptions.Center;
            MyLayout8.BackgroundColor = Color.White;
            MyLayout8.Padding = new Thickness(5);
            var imgBowels = new Image();
            imgBowels.Source = "bowels.png";
            imgBowels.HeightRequest = 50;
            imgBowels.WidthRequest = 50;
            imgBowels.Margin = new Thickness(0, 10, 0, 0);
            imgBowels.VerticalOptions = LayoutOptions.Center;
            MyLayout8.Children.Add(imgBowels);
            var lblBowels = new Label();
            lblBowels.Text = Garsania.Resources.AppResources.lbl_bowelMovement;
            lblBowels.Margin = new Thickness(0, 15, 0, 0);
            lblBowels.FontSize = 20;
            lblBowels.FontAttributes = FontAttributes.Bold;
            lblBowels.HorizontalTextAlignment = TextAlignment.Center;
            lblBowels.VerticalOptions = LayoutOptions.Center;
            lblBowels.HorizontalOptions = LayoutOptions.Center;
            MyLayout8.Children.Add(lblBowels);
            fmBowels.Content = MyLayout8;
            Grid1.Children.Add(fmBowels);

            // Skin integrity
            fmSkin = new Frame();
            fmSkin.StyleId = "fmSkin";
            fmSkin.VerticalOptions = LayoutOptions.FillAndExpand;
            fmSkin.BorderColor = Color.White;
            fmSkin.HasShadow = false;
            fmSkin.BackgroundColor = Color.White;
            fmSkin.CornerRadius = 0;
            fmSkin.Margin = new Thickness(0, 0, 0, 0);
            Grid.SetRow(fmSkin, 4);
            Grid.SetColumn(fmSkin, 0);
            var tapGSkinIntegrity = new TapGestureRecognizer();
            tapGSkinIntegrity.Tapped += OnClickSkinIntegrity;
            fmSkin.GestureRecognizers.Add(tapGSkinIntegrity);

            MyLayout9 = new StackLayout();
            MyLayout9.StyleId = "MyLayout9";
            MyLayout9.VerticalOptions = LayoutOptions.Center;
            MyLayout9.BackgroundColor = Color.White;
            MyLayout9.Padding = new Thickness(5);
            var imgSkin = new Image();
            imgSkin.Source = "skin_intake.png";
            imgSkin.HeightRequest = 50;
            imgSkin.WidthRequest = 50;
            imgSkin.Margin = new Thickness(0, 10, 0, 0);
            imgSkin.VerticalOptions = LayoutOptions.Center;
            MyLayout9.Children.Add(imgSkin);
            var lblSkin = new Label();
            lblSkin.Text = Garsania.Resources.AppResources.lbl_SkinForm;
            lblSkin.Margin = new Thickness(0, 15, 0, 0);
            lblSkin.FontSize = 20;
            lblSkin.FontAttributes = FontAttributes.Bold;
            lblSkin.HorizontalTextAlignment = TextAlignment.Center;
            lblSkin.VerticalOptions = LayoutOptions.Center;
            lblSkin.HorizontalOptions = LayoutOptions.Center;
            MyLayout9.Children.Add(lblSkin);
            fmSkin.Content = MyLayout9;
            Grid1.Children.Add(fmSkin);

            // Goals
            fmGoals = new Frame();
            fmGoals.StyleId = "fmGoals";
            fmGoals.VerticalOptions = LayoutOptions.FillAndExpand;
            fmGoals.BorderColor = Color.White;
            fmGoals.HasShadow = false;
            fmGoals.CornerRadius = 0;
            fmGoals.BackgroundColor = Color.White;
            fmGoals.Margin = new Thickness(0, 0, 0, 0);
            Grid.SetRow(fmGoals, 4);
            Grid.SetColumn(fmGoals, 1);
            var tapGGoalsWll = new TapGestureRecognizer();
            tapGGoalsWll.Tapped += Goals_Clicked;
            fmGoals.GestureRecognizers.Add(tapGGoalsWll);

            MyLayout10 = new StackLayout();
            MyLayout10.StyleId = "MyLayout10";
            MyLayout10.VerticalOptions = LayoutOptions.Center;
            MyLayout10.BackgroundColor = Color.White;
            MyLayout10.Padding = new Thickness(5);
            var imgGoals = new Image();
            imgGoals.Source = "icon_goal.png";
            imgGoals.HeightRequest = 50;
            imgGoals.WidthRequest = 50;
            imgGoals.Margin = new Thickness(0, 10, 0, 0);
            imgGoals.VerticalOptions = LayoutOptions.Center;
            MyLayout10.Children.Add(imgGoals);
            var lblGoals = new Label();
            lblGoals.Text = Garsania.Resources.AppResources.lbl_Goals;
            lblGoals.Margin = new Thickness(0, 15, 0, 0);
            lblGoals.FontSize = 20;
            lblGoals.FontAttributes = FontAttributes.Bold;
            lblGoals.HorizontalTextAlignment = TextAlignment.Center;
            lblGoals.VerticalOptions = LayoutOptions.Center;
            lblGoals.HorizontalOptions = LayoutOptions.Center;
            MyLayout10.Children.Add(lblGoals);
            fmGoals.Content = MyLayout10;
            Grid1.Children.Add(fmGoals);

            // Behaviours
            fmBehaviours = new Frame();
            fmBehaviours.StyleId = "fmBehaviours";
            fmBehaviours.VerticalOptions = LayoutOptions.FillAndExpand;
            fmBehaviours.BorderColor = Color.White;
            fmBehaviours.HasShadow = false;
            fmBehaviours.CornerRadius = 0;
            fmBehaviours.BackgroundColor = Color.White;
            fmBehaviours.Margin = new Thickness(0, 0, 0, 0);
            Grid.SetRow(fmBehaviours, 5);
            Grid.SetColumnSpan(fmBehaviours, 2);
            var tapGBehaviours = new TapGestureRecognizer();
            tapGBehaviours.Tapped += Behaviour_Clicked;
            fmBehaviours.GestureRecognizers.Add(tapGBehaviours);

            MyLayout11 = new StackLayout();
            MyLayout11.StyleId = "MyLayout11";
            MyLayout11.VerticalOptions = LayoutOptions.Center;
            MyLayout11.BackgroundColor = Color.White;
            MyLayout11.Padding = new Thickness(5);
            var imgBehaviours = new Image();
            imgBehaviours.Source = "behavior.png";
            imgBehaviours.HeightRequest = 100;
            imgBehaviours.VerticalOptions = LayoutOptions.Center;
            MyLayout11.Children.Add(imgBehaviours);
            var lblBehaviours = new Label();
            lblBehaviours.Text = Garsania.Resources.AppResources.lbl_BehaviourBold;
            lblBehaviours.FontSize = 20;
            lblBehaviours.FontAttributes = FontAttributes.Bold;
            lblBehaviours.HorizontalTextAlignment = TextAlignment.Center;
            lblBehaviours.VerticalOptions = LayoutOptions.Center;
            lblBehaviours.HorizontalOptions = LayoutOptions.Center;
            MyLayout11.Children.Add(lblBehaviours);
            fmBehaviours.Content = MyLayout11;
            Grid1.Children.Add(fmBehaviours);

            MyLayout.Children.Add(Grid1);

            var scroll = new ScrollView();
            AbsoluteLayout.SetLayoutBounds(scroll, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(scroll, AbsoluteLayoutFlags.All);
            scroll.Content = MyLayout;

            overlay = new ContentView();//OVERLAY
            overlay.StyleId = "overlay";
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));//OVERLAY
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
            overlay.IsVisible = false;//OVERLAY
            overlay.BackgroundColor = new Color(128f / 255f, 128f / 255f, 128f / 255f, 192f / 255f);
            overlay.Padding = new Thickness(10, 0);

            var MyLayout14 = new StackLayout();
            MyLayout14.Orientation = StackOrientation.Vertical;
            MyLayout14.BackgroundColor = Color.White;
            MyLayout14.HeightRequest = 175;
            MyLayout14.WidthRequest = 300;
            MyLayout14.HorizontalOptions = LayoutOptions.Center;
            MyLayout14.VerticalOptions = LayoutOptions.Start;
            MyLayout14.Margin = new Thickness(0, 20, 0, 0);

            addTitle = new Label();
            addTitle.StyleId = "addTitle";
            addTitle.BackgroundColor = Color.White;
            addTitle.FontSize = 20;
            addTitle.Margin = new Thickness(5);
            addTitle.TextColor = new Color(57f / 255f, 63f / 255f, 77f / 255f);
            addTitle.HorizontalOptions = LayoutOptions.Fill;
            addTitle.Text = Garsania.Resources.AppResources.lbl_AddWeight;
            MyLayout14.Children.Add(addTitle);

            EnteredRecord = new Entry();
            EnteredRecord.StyleId = "EnteredRecord";
            EnteredRecord.Placeholder = "Record";
            EnteredRecord.TextColor = Color.Black;
            EnteredRecord.VerticalOptions = LayoutOptions.CenterAndExpand;
            EnteredRecord.HorizontalOptions = LayoutOptions.Center;
            EnteredRecord.WidthRequest = 250;
            MyLayout14.Children.Add(EnteredRecord);

            EnteredRecord2 = new Entry();
            EnteredRecord2.StyleId = "EnteredRecord2";
            EnteredRecord2.Placeholder = "Record";
            EnteredRecord2.IsVisible = false;
            EnteredRecord2.TextColor = Color.Black;
            EnteredRecord2.VerticalOptions = LayoutOptions.CenterAndExpand;
            EnteredRecord2.HorizontalOptions = LayoutOptions.Center;
            EnteredRecord2.WidthRequest = 250;
            MyLayout14.Children.Add(EnteredRecord2);
            overlay.Content = MyLayout14;

            indicatorLayout = new StackLayout();
            indicatorLayout.StyleId = "indicatorLayout";
            indicatorLayout.Padding = new Thickness(12);
            indicatorLayout.IsVisible = false;
            AbsoluteLayout.SetLayoutFlags(indicatorLayout, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(indicatorLayout, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            indicatorLayout.BackgroundColor = Color.AliceBlue;

            actIndicator2 = new ActivityIndicator();
            actIndicator2.StyleId = "actIndicator2";
            actIndicator2.IsRunning = false;
            actIndicator2.Color = new Color(57f / 255f, 63f / 255f, 77f / 255f);

            lblLoad = new Label();
            lblLoad.StyleId = "lblLoad";
            lblLoad.Text = "Loading...";
            lblLoad.HorizontalOptions = LayoutOptions.Center;
            lblLoad.IsVisible = false;
            lblLoad.TextColor = Color.Black;

            indicatorLayout.Children.Add(actIndicator2);
            indicatorLayout.Children.Add(lblLoad);

            var abslt = new AbsoluteLayout();
            abslt.Children.Add(scroll);
            abslt.Children.Add(overlay);
            abslt.Children.Add(indicatorLayout);
            Content = abslt;

            var item = new ToolbarItem
            {
                Name = "MenuItem1",
                Icon = new FileImageSource
                {
                    File = "ic_notifications.png"
                },
                Order = ToolbarItemOrder.Primary,
                Text = "Notification",
                Priority = 1
            };
            item.Activated += OnNotificationClick;
            ToolbarItems.Add(item);
            var itm = new ToolbarItem
            {
                Text = "Home",
                Order = ToolbarItemOrder.Primary,
                Icon = new FileImageSource
                {
                    File = "ic_home.png"
                }
            };
            itm.Activated += OnClick;
            itm.Priority = 2;
            ToolbarItems.Add(itm);
        }
    }
}
