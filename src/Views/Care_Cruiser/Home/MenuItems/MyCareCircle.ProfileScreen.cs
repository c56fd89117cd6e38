/*
 * Builds a care-client profile page in code and fills it from a profile fetched over HTTP.
 * InitializeComponent creates the controls and keeps them in fields, then SetAgencyDesign writes
 * the client's name, image, agency and contact numbers into them. SetAgencyDesign runs from the
 * constructor and again on each OnAppearing, so the profile is requested each time the page shows.
 */
using Garsania.CustomViews;
using Garsania.Handlers;
using Garsania.Models;
using Garsania.Services;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCareCircle : ContentPage
    {
        private StackLayout careHubLayout;
        private Image btnSwitchAgency;
        private Custom_ImageCircle profileImage;
        private Label clientName;
        private StackLayout profileLayout;
        private Label agencyHead;
        private Label agencyName;
        /// <summary>
        /// Each value Span is passed to CreateDetailLabel as the second span, so it is the same
        /// object as Spans[1] of its label.
        /// </summary>
        private Span agencyNameSpan;
        private Label agencyPhone;
        private Span agencyPhoneSpan;
        private StackLayout otherContactLayout;
        private Label otherContactHead;
        private Label primary;
        private Span primarySpan;
        private Label emergency;
        private Span emergencySpan;
        private Label healthPOA;
        private Span healthpoaSpan;
        private Label financialPOA;
        private Span financialpoaSpan;
        /// <summary>
        /// Covers the whole page above the main scroll view and holds the loading stack and an
        /// agency stack that starts hidden.
        /// </summary>
        private ContentView overlay;
        private StackLayout stack_Loading;
        private ActivityIndicator indicator;
        private Label loadingLabel;
        private StackLayout stack_Agency;

        public MyCareCircle()
        {
            InitializeComponent();
            SetAgencyDesign();
        }

        /// <summary>
        /// The resource lookups throw if "darkBlueColor" or "lightCreamColor" is missing from the
        /// application resources. Both root children get proportional bounds of the full page, and
        /// the overlay is added last so it draws on top.
        /// </summary>
        private void InitializeComponent()
        {
            var darkBlue = (Color)Application.Current.Resources["darkBlueColor"];
            var lightCream = (Color)Application.Current.Resources["lightCreamColor"];

            Label CreateDetailLabel(string caption, Span valueSpan)
            {
                return new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = caption, FontSize = 18, FontAttributes = FontAttributes.Bold, TextColor = darkBlue },
                            valueSpan
                        }
                    }
                };
            }

            BackgroundColor = Color.White;

            var inviteButton = new Button
            {
                Text = "Invite",
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30,
                Padding = new Thickness(5)
            };
            inviteButton.Clicked += Invite_Clicked;

            btnSwitchAgency = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 80,
                HeightRequest = 50,
                Source = "switch_agency.png"
            };
            var switchAgencyTap = new TapGestureRecognizer();
            switchAgencyTap.Tapped += Handle_Clicked;
            btnSwitchAgency.GestureRecognizers.Add(switchAgencyTap);

            var topBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(20),
                Children = { inviteButton, btnSwitchAgency }
            };

            profileImage = new Custom_ImageCircle
            {
                Source = "resumme_Circle.png",
                WidthRequest = 120,
                HeightRequest = 120
            };

            clientName = new Label
            {
                Text = "Last Name First Name",
                FontSize = 20,
                TextColor = darkBlue,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            agencyHead = new Label
            {
                Text = "Agency",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 20
            };

            agencyNameSpan = new Span { FontSize = 18, TextColor = darkBlue };
            agencyName = CreateDetailLabel("Name: ", agencyNameSpan);

            agencyPhoneSpan = new Span { FontSize = 18, TextColor = darkBlue };
            agencyPhone = CreateDetailLabel("Phone: ", agencyPhoneSpan);

            otherContactHead = new Label
            {
                Text = "Other Contacts",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 20
            };

            primarySpan = new Span { FontSize = 18, TextColor = darkBlue };
            primary = CreateDetailLabel("Primary: ", primarySpan);

            emergencySpan = new Span { FontSize = 18, TextColor = darkBlue };
            emergency = CreateDetailLabel("Emergency: ", emergencySpan);

            healthpoaSpan = new Span { FontSize = 18, TextColor = darkBlue };
            healthPOA = CreateDetailLabel("Health POA: ", healthpoaSpan);

            financialpoaSpan = new Span { FontSize = 18, TextColor = darkBlue };
            financialPOA = CreateDetailLabel("Financial POA: ", financialpoaSpan);

            otherContactLayout = new StackLayout
            {
                Children = { otherContactHead, primary, emergency, healthPOA, financialPOA }
            };

            profileLayout = new StackLayout
            {
                Margin = new Thickness(20),
                Children = { agencyHead, agencyName, agencyPhone, otherContactLayout }
            };

            var profileFrame = new Frame
            {
                Margin = new Thickness(20, 20, 20, 40),
                CornerRadius = 20f,
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                FlowDirection = FlowDirection.MatchParent,
                Content = new StackLayout
                {
                    Children = { profileImage, clientName, profileLayout }
                }
            };

            careHubLayout = new StackLayout
            {
                Padding = new Thickness(0.5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = lightCream,
                Children = { topBar, profileFrame }
            };

            var mainScroll = new ScrollView { Content = careHubLayout };
            AbsoluteLayout.SetLayoutBounds(mainScroll, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainScroll, AbsoluteLayoutFlags.All);

            indicator = new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = true
            };

            loadingLabel = new Label
            {
                FontSize = 20,
                Margin = new Thickness(5),
                TextColor = darkBlue,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Loading..."
            };

            stack_Loading = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 20, 0, 0),
                Children = { indicator, loadingLabel }
            };

            stack_Agency = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                IsVisible = false,
                Margin = new Thickness(0, 20, 0, 0)
            };

            overlay = new ContentView
            {
                IsVisible = false,
                BackgroundColor = lightCream,
                Content = new ScrollView
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Content = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Fill,
                        Children = { stack_Loading, stack_Agency }
                    }
                }
            };
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(mainScroll);
            rootLayout.Children.Add(overlay);

            Content = rootLayout;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            SetAgencyDesign();
        }
        public async void SetAgencyDesign()
        {
            CareClient Client;
            // A failed token request, id parse or fetch ends the method quietly and leaves the
            // placeholder texts. A missing stored id becomes "0", so the fetch still runs, for
            // client 0.
            try
            {
                await Authenticate.GetToken();
                var id = CrossSettings.Current.GetValueOrDefault("Careclient_Id", "0");
                CareClientView CVM = new CareClientView(new HttpClient(new AuthHandler()));
                Client = await CVM.fetchProfileInfo(long.Parse(id));
            }
            catch (Exception)
            {
                return;
            }
            if (Client == null)
            {
                return;
            }
            // A null first or last name concatenates as empty, leaving a stray space.
            clientName.Text = Client?.first_name + " "+Client?.last_name;
            profileImage.Source = string.IsNullOrEmpty(Client.profile_image) ? "resumme_Circle.png" : Client.profile_image;
            // Both agency lines read "Not Available" only when name and phone are both missing;
            // otherwise each is set on its own below.
            if ((Client.agency == null || Client.agency.name.ToString() == "") && (Client.agency_phone?.phone == null || Client.agency_phone?.phone == ""))
            {
                agencyName.FormattedText.Spans[1].Text = "Not Available";
                agencyPhone.FormattedText.Spans[1].Text = "Not Available";
            }
            else
            {

                if (Client.agency != null)
                {
                    agencyName.FormattedText.Spans[1].Text = Client.agency?.name.ToString();
                    agencyNameSpan.Text = Client.agency?.name.ToString();
                }
                else
                {
                    agencyName.FormattedText.Spans[1].Text = "Not Available";
                }
                // A missing agency phone writes null here, so the value shows blank rather than
                // "Not Available".
                agencyPhone.FormattedText.Spans[1].Text = Client.agency_phone?.phone;
                 agencyPhoneSpan.Text = Client.agency_phone?.phone;
                
            }
            // The ?? below replaces only null, so a primary_phone of "" beside a set emergency
            // number shows a blank Primary line.
            if ((Client.primary_phone == null || Client.primary_phone == "") && (Client.primary_emergency_phone == null || Client.primary_emergency_phone == ""))
            {
                primary.FormattedText.Spans[1].Text = "Not Available";
                emergency.FormattedText.Spans[1].Text = "Not Available";
            }
            else
            {
                primarySpan.Text = Client.primary_phone ?? "Not Available";
                emergencySpan.Text = Client.primary_emergency_phone ?? "Not Available";
                primary.FormattedText.Spans[1].Text = Client.primary_phone ?? "Not Available";
                emergency.FormattedText.Spans[1].Text = Client.primary_emergency_phone ?? "Not Available";
            }
            if ((Client.healthcare_poa_phone == null || Client.healthcare_poa_phone == "") && (Client.financial_poa_phone == null || Client.financial_poa_phone == ""))
            {
                healthpoaSpan.Text = "Not Available";
                financialpoaSpan.Text = "Not Available";
                healthPOA.FormattedText.Spans[1].Text = "Not Available";
                financialPOA.FormattedText.Spans[1].Text = "Not Available";
            }
            else
            {
                healthpoaSpan.Text = Client.healthcare_poa_phone ?? "Not Available";
                financialpoaSpan.Text = Client.financial_poa_phone ?? "Not Available";
                healthPOA.FormattedText.Spans[1].Text = Client.healthcare_poa_phone ?? "Not Available";
                financialPOA.FormattedText.Spans[1].Text = Client.financial_poa_phone ?? "Not Available";
            }
            // A null agency also counts as having no logo. The profile is then hidden and the
            // overlay shows its running loading indicator, which nothing here hides again.
            if (Client.agency?.logo_image == null)
            {
                careHubLayout.IsVisible = false;
                overlay.IsVisible = true;
                stack_Agency.IsVisible = false;
            }
        }
    }
}
