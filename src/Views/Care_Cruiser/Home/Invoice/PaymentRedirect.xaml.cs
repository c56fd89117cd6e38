/*
 * Hosts a payment gateway page for one invoice inside a WebView. The invoice constructor builds a
 * query string from the invoice and the selected agency's patient data, adds the WebView to the
 * XAML layout and hooks its navigation events. While the gateway's own pages load, an overlay
 * hides the browser, and navigation to any other address pops this page. The toolbar badge is set
 * in OnAppearing on Android and in the invoice constructor on iOS, using different toolbar item
 * indexes.
 */
using System;
using Garsania.Resources;
using Garsania.Models.ResponseJSON;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home.Invoice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentRedirect : ContentPage
    {
        WebView browser;

        /// <summary>
        /// Loads only the XAML layout, so no payment browser is created or added by this
        /// constructor.
        /// </summary>
        public PaymentRedirect()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {            
            Utils.Segment_Analytics.Segment_Screen("Payment Gateway");
            base.OnAppearing();
            // Android sets the badge each time the page appears, on the first toolbar item. Any
            // exception from the badge service is only written to the console.
            if (Device.RuntimePlatform == "Android")
            {
                try
                {
                    if (this.ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[0], LocalDB.Settings.badgeCount.ToString() ?? "",
                            (Color)Application.Current.Resources["lightCreamColor"],
                            (Color)Application.Current.Resources["darkBlueColor"]);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

            }
        }
        public PaymentRedirect(InvoiceList invoiceList)
        {
            InitializeComponent();

            // Every agency field is read from Cruiser_Home.agencyData at
            // LocalDB.Settings.indexOfClient, so that index must refer to an existing entry before
            // this page is built. The email, amount and invoice id are appended without encoding.
            string AgencyEmail = "&agencyEmail=" + Cruiser_Home.agencyData[Garsania.LocalDB.Settings.indexOfClient].agencyPaymentEmailId;
            string TransactionAmount = "&transactionAmount=" + invoiceList.total;
            // A remaining amount with non-whitespace text replaces the total. For example, a total
            // of "100" and a remainAmmount of "40" send transactionAmount=40, while an empty or
            // all-space remainAmmount keeps the total.
            if(!String.IsNullOrWhiteSpace(invoiceList.remainAmmount))
            {
                TransactionAmount = "&transactionAmount=" + invoiceList.remainAmmount;
            }
            string OwnerName = "&ownerName=" + EncodeQueryValue(invoiceList.patientName);
            string OwnerStreet = "&ownerStreet=" + EncodeQueryValue(Cruiser_Home.agencyData[Garsania.LocalDB.Settings.indexOfClient].patientAddressLine1 + " " + Cruiser_Home.agencyData[Garsania.LocalDB.Settings.indexOfClient].patientAddressLine2);
            string OwnerCity = "&ownerCity=" + EncodeQueryValue(Cruiser_Home.agencyData[Garsania.LocalDB.Settings.indexOfClient].patientCity);
            string OwnerState = "&ownerState=" + EncodeQueryValue(Cruiser_Home.agencyData[Garsania.LocalDB.Settings.indexOfClient].patientState);
            string OwnerZip = "&ownerZip=" + EncodeQueryValue(Cruiser_Home.agencyData[Garsania.LocalDB.Settings.indexOfClient].patientZip);
            string invoiceId = "&invoiceId=" + invoiceList.invoiceId;


            // Patient name and address fields are percent-encoded, so '&', '#' or spaces in them
            // reach the gateway intact. The street goes last because it joins two address lines
            // with a space.
            string URL = AgencyEmail + TransactionAmount + OwnerName + OwnerCity + OwnerState + OwnerZip + invoiceId + OwnerStreet;

            browser = new WebView
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 700,
                WidthRequest = 1000,

                Source = Data.Cruiser_Constants.paymentGatewayHost + "/apps/view/payment/Payment.php?accountType=moto" + URL
            };
            // Navigating also fires for the initial load from Source, so the overlay is shown from
            // the start until Navigated fires.
            browser.Navigating += Browser_Navigating; ;
            browser.Navigated += Browser_Navigated;
            // The proportional flags and the (0,0,1,1) bounds stretch the browser over the whole
            // of parent, overriding the fixed size requests above.
            AbsoluteLayout.SetLayoutFlags(browser, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(browser, new Rectangle(0, 0, 1, 1));
            parent.Children.Add(browser);

            if (Device.RuntimePlatform == "iOS")
            {
                try
                {
                    if (this.ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], LocalDB.Settings.badgeCount.ToString() ?? "",
                            (Color)Application.Current.Resources["lightCreamColor"],
                            (Color)Application.Current.Resources["darkBlueColor"]);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

            }
        }
        void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            browser.IsVisible = true;
            overlay.IsVisible = false;
        }
        void Browser_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Only URLs containing Payment.php or the gateway's secure host keep this page open.
            // Any other destination pops the page without awaiting the pop.
            if (e.Url.Contains("Payment.php") || e.Url.Contains("secure.1stpaygateway.net"))
            {
                overlay.IsVisible = true;
                browser.IsVisible = false;
            }
            else
            {
                this.Navigation.PopAsync();
            }
        }

        void OnClick(object sender, EventArgs e)
        {
            // Replaces the application's root page with a new home page, so the whole back stack
            // is discarded.
            Application.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }
        void ClickNotifications(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Notification_Form());
        }

        /// <summary>
        /// Null becomes an empty string, and EscapeDataString then percent-encodes the text. For
        /// example, "A &amp; B" becomes "A%20%26%20B".
        /// </summary>
        private static string EncodeQueryValue(object value)
        {
            return Uri.EscapeDataString(Convert.ToString(value) ?? "");
        }
    }
}
