/*
 * Shows the selected client's invoices as hand-built grid rows, and lets the user pay an invoice
 * or download it as a PDF. OnAppearing clears the list and then takes one of two paths: it loads
 * invoices directly for the agency at Settings.indexOfClient in Cruiser_Home.agencyData, or it
 * first reloads the agency list and that call then loads the invoices. Each row's Pay Now and PDF
 * buttons carry the invoice's position in invoiceList in ClassId, and the click handlers parse it
 * back to find the invoice. The PDF handler fetches the care log for the invoice's date range into
 * activityList and signaturesList, then passes all three to Print_Invoice. Every request sends
 * Settings.SessionId as the Authorization header, and a 401 reply leads to
 * Cruiser_Constants.SessionInvalidLogout.
 */
using Garsania.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Garsania.Models.ResponseJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Garsania.LocalDB;
using Garsania.Data;
using Garsania.Models;
using Garsania.Resources;
using Garsania.Views.Care_Cruiser.Home.Invoice;
using Garsania.Interfaces;
using Garsania.Models.OtherModels;
using Xamarin.Essentials;

namespace Garsania.Views.Care_Cruiser.Home
{
    public partial class All_Invoices : ContentPage
    {
        /// <summary>
        /// Invoices from the last successful fetch, kept in server order; the index stored in each
        /// row button's ClassId points into this list, so its order must match the one used when
        /// the rows were built.
        /// </summary>
        List<InvoiceList> invoiceList = new List<InvoiceList>();
        /// <summary>
        /// Activities flattened from every care log entry of the most recent PDF download; it is
        /// cleared at the start of each download so an earlier invoice's entries are not printed
        /// again.
        /// </summary>
        List<ClientsActivityList> activityList = new List<ClientsActivityList>();
        /// <summary>
        /// Signatures from the last successful care log reply, passed with the activities to the
        /// PDF builder.
        /// </summary>
        List<Get_ClientsSignature> signaturesList = new List<Get_ClientsSignature>();
        /// <summary>
        /// On Android this shows Settings.badgeCount as a red badge with white text on the first
        /// toolbar item; any error from the badge service is swallowed so it cannot stop the page
        /// from opening.
        /// </summary>
        public All_Invoices()
        {
            InitializeComponent();

            if (Device.RuntimePlatform.Equals("Android"))
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Variant that hides the navigation back button on Android; the badge setup is the same as
        /// in the parameterless constructor.
        /// </summary>
        public All_Invoices(bool isNavigate)
        {
            if (Device.RuntimePlatform == "Android")
            {
                NavigationPage.SetHasBackButton(this, false);
            }
            InitializeComponent();

            if (Device.RuntimePlatform.Equals("Android"))
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception) { }
            }

        }

        /// <summary>
        /// Opens the notification page on top of this one; the push is not awaited.
        /// </summary>
        private void ClickNotifications(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Notification_Form());
        }
        /// <summary>
        /// Appends one grid and one separator per invoice to invoicesStatus without clearing it
        /// first, so callers must clear it (OnAppearing does) or rows are duplicated. If
        /// Cruiser_Home.agencyData is null or the index is out of range, the lookup below throws
        /// inside the try and the user sees the "No invoices found" alert.
        /// </summary>
        private async Task GetAllCreatedInvoices()
        {
            try
            {
                // The overlay is hidden only after the try/catch, so it is cleared whether the
                // request succeeds, fails or throws.
                overlay.IsVisible = true;

                using (HttpClient httpClientVar = new HttpClient())
                {
                    // The request names the client and location from the selected agency entry and
                    // the logged-in user from Settings.
                    JObject mainObject = new JObject();
                    mainObject.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    mainObject.Add("loginUUID", Settings.CareClientId);
                    mainObject.Add("clientLocationid", Cruiser_Home.agencyData[Settings.indexOfClient].clientLocationId);

                    // reqJSON is only passed to analytics; the body actually sent is
                    // mainObject.ToString(), which has the same fields but in Newtonsoft's
                    // indented form.
                    string reqJSON = JsonConvert.SerializeObject(mainObject);

                    // The session id is the whole Authorization header value, with no scheme
                    // prefix.
                    httpClientVar.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    HttpResponseMessage request = await httpClientVar.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getCreatedInvoices, new StringContent(mainObject.ToString(), Encoding.UTF8, "application/json"));
                    HttpResponseMessage response = request;

                    string responseJson = await response.Content.ReadAsStringAsync();
                    // The body is deserialized and logged before the status check, so a body that
                    // is not valid JSON for Res_GetInvoiceList throws here and falls into the
                    // generic "No invoices found" alert even for 401 or 404 responses.
                    Res_GetInvoiceList data = JsonConvert.DeserializeObject<Res_GetInvoiceList>(responseJson);

                    // A body that deserializes to null (an empty reply) skips this record so the
                    // status-specific branches are still reached.
                    if (data != null)
                        Segment_Analytics.Segment_Webservice(Cruiser_Constants.getCreatedInvoices, data.responseCode, responseJson, reqJSON);

                    if (response.IsSuccessStatusCode)
                    {
                        // OfType drops null entries, and the copy keeps server order so that
                        // invoiceList.IndexOf below gives each invoice's position for the button
                        // handlers.
                        invoiceList = data.dataList.OfType<InvoiceList>().ToList();
                        // Rows are built in reverse server order, so the last invoice in the reply
                        // is shown first; the ClassId index still refers to server order, not to
                        // the position on screen.
                        foreach (var c in data.dataList.Select(x => x).Reverse())
                        {
                            Grid grid = new Grid();
                            grid.Padding = 20;
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                            string t = "";

                            // DateTime.Parse uses the current culture; a date string it cannot
                            // parse throws, and the catch then stops the list at that invoice.
                            DateTime fromDate = DateTime.Parse(c.fromDate);
                            DateTime toDate = DateTime.Parse(c.toDate);
                            // The same day, month and year gives one date. The same year otherwise
                            // gives a range with the year only on the end date, and different
                            // years give full dates at both ends. Two dates with the same day
                            // number in different months pass the Day check, fail the Month check
                            // and take the range branch.
                            if (fromDate.Year == toDate.Year)
                            {
                                if (fromDate.Day.Equals(toDate.Day))
                                {
                                    if (fromDate.Month.Equals(toDate.Month))
                                    {
                                        t = fromDate.ToString("MMM dd, yyyy");
                                    }
                                    else
                                    {
                                        t = fromDate.ToString("MMM dd") + " to " + toDate.ToString("MMM dd, yyyy");
                                    }
                                }


                                else { t = fromDate.ToString("MMM dd") + " to " + toDate.ToString("MMM dd, yyyy"); }

                            }
                            else { t = fromDate.ToString("MMM dd, yyyy") + " to " + toDate.ToString("MMM dd, yyyy"); }

                            Label dateLabel = new Label
                            {
                                Text = t,
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 22,
                                TextColor = (Color)Application.Current.Resources["darkBlueColor"]
                            };

                            StackLayout stack = new StackLayout { Orientation = StackOrientation.Horizontal };
                            // The amount starts as "$" plus the total; the other-status branch
                            // below rewrites it, so this form stays only for Complete, and for
                            // Partial without a due amount.
                            Label amount = new Label
                            {
                                Text = "$" + c.total,
                                FontAttributes = FontAttributes.Bold,
                                VerticalTextAlignment = TextAlignment.Center,
                                FontSize = 18,
                                TextColor = (Color)Application.Current.Resources["darkBlueColor"]
                            };
                            stack.Children.Add(amount);

                            // The status is shown upper-cased but compared below in its original
                            // case, so only exactly "Complete" and "Partial" change colour, and
                            // only "Pending" and "Partial" get Pay Now; every other value, Pending
                            // included, stays red.
                            Label payment_Status = new Label { Text = c.paymentStatus.ToUpper() };
                            payment_Status.TextColor = Color.Red;
                            payment_Status.FontAttributes = FontAttributes.Bold;
                            payment_Status.VerticalOptions = LayoutOptions.Center;
                            if (c.paymentStatus.Equals("Complete"))
                            {
                                payment_Status.TextColor = Color.Green;
                            }
                            else if (c.paymentStatus.Equals("Partial"))
                            {
                                payment_Status.TextColor = Color.Purple;
                                // A Partial invoice with a due amount rewrites the text, for
                                // example total "100" and remainAmmount "40" gives "Total: $100
                                // Due: $40".
                                if (!string.IsNullOrWhiteSpace(c.remainAmmount))
                                {
                                    amount.Text = "Total: $" + c.total + "    Due: $" + c.remainAmmount;
                                }
                            }

                            // An Auto row is added before each placement so the row index always
                            // exists. Complete ends with three rows, Partial with four and any
                            // other status with three.
                            int row = 0;
                            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                            grid.Children.Add(dateLabel, 0, row);
                            Grid.SetColumnSpan(dateLabel, 3);


                            // Paid and part-paid invoices get a payment mode row. The icon comes
                            // from paymentMade ("Cash", "Cheque", or a card icon for anything
                            // else), falls back to the card icon when only transactionType is set,
                            // and has no source when both are blank.
                            if (c.paymentStatus.Equals("Complete") || c.paymentStatus.Equals("Partial"))
                            {
                                StackLayout stack2 = new StackLayout { Orientation = StackOrientation.Horizontal };

                                Image img = new Image
                                {
                                    HeightRequest = 30,
                                    WidthRequest = 30,
                                    VerticalOptions = LayoutOptions.Center
                                };
                                if (!string.IsNullOrWhiteSpace(c.paymentMade))
                                {
                                    if (c.paymentMade.Equals("Cash"))
                                    {
                                        img.Source = "cash.png";
                                    }
                                    else if (c.paymentMade.Equals("Cheque"))
                                    {
                                        img.Source = "ic_cheque.png";
                                    }
                                    else
                                    {
                                        img.Source = "debit_card.png";
                                    }
                                }
                                else if (!string.IsNullOrWhiteSpace(c.transactionType))
                                {
                                    img.Source = "debit_card.png";

                                }
                                Label paymentMode = new Label { Text = "Payment Mode - ", VerticalTextAlignment = TextAlignment.Center, FontSize = 18,FontAttributes= FontAttributes.Bold };
                                paymentMode.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                                stack2.Children.Add(paymentMode);
                                stack2.Children.Add(img);
                                row++;
                                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                                grid.Children.Add(stack2, 0, row);
                                // Partial puts the longer total and due text on its own full-width
                                // row. Complete puts the amount in the third column of the payment
                                // mode row, which is why stack2 spans only two columns.
                                if (c.paymentStatus.Equals("Partial"))
                                {
                                    row++;
                                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                                    grid.Children.Add(stack, 0, row);
                                    Grid.SetColumnSpan(stack, 3);

                                }
                                else
                                {
                                    grid.Children.Add(stack, 2, row);

                                }
                                Grid.SetColumnSpan(stack2, 2);
                            }
                            else
                            {

                                // Other statuses have no payment mode row, so the amount takes the
                                // row after the date, full width and indented 10 units.
                                amount.Text = "Total: $" + c.total;

                                row = row + 1;
                                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                                grid.Children.Add(stack, 0, row);
                                stack.Margin = new Thickness(10, 0, 0, 0);
                                Grid.SetColumnSpan(stack, 3);

                            }
                            // The status label always sits in the last row at column 0, and the
                            // buttons share that row.
                            row = row + 1;
                            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                            grid.Children.Add(payment_Status, 0, row);



                            // ClassId holds the invoice's index in invoiceList as text, and
                            // DownloadPDF_Clicked parses it back to look up the invoice.
                            Button download_Pdf = new Button
                            {
                                BorderWidth = 1,
                                BorderColor = (Color)Application.Current.Resources["darkBlueColor"],
                                Text = "PDF",
                                TextColor = (Color)Application.Current.Resources["darkBlueColor"],
                                CornerRadius = 20,
                                FontAttributes = FontAttributes.Bold,
                                VerticalOptions = LayoutOptions.Center,
                                ClassId = invoiceList.IndexOf(c) .ToString() ?? "",
                                BackgroundColor = Color.Transparent
                            };
                            download_Pdf.Clicked += DownloadPDF_Clicked;

                            // Pending and Partial get Pay Now in column 1 beside the PDF button in
                            // column 2; other statuses have the status label span two columns,
                            // with the PDF button in column 2.
                            if (c.paymentStatus.Equals("Pending") || c.paymentStatus.Equals("Partial"))
                            {
                                Button paynow = new Button
                                {
                                    BorderWidth = 1,
                                    BorderColor = (Color)Application.Current.Resources["darkBlueColor"],
                                    Text = "Pay Now",
                                    CornerRadius = 20,
                                    FontAttributes = FontAttributes.Bold,
                                    TextColor = (Color)Application.Current.Resources["lightCreamColor"],
                                    VerticalOptions = LayoutOptions.Center,
                                    ClassId = invoiceList.IndexOf(c).ToString() ?? "",
                                    BackgroundColor = (Color)Application.Current.Resources["darkBlueColor"]
                                };
                                paynow.Clicked += PayNowButton_Clicked;
                                grid.Children.Add(paynow, 1, row);
                                grid.Children.Add(download_Pdf, 2, row);
                            }
                            else
                            {
                                Grid.SetColumnSpan(payment_Status, 2);
                                grid.Children.Add(download_Pdf, 2, row);
                            }

                            // Each invoice grid is followed by a separator line one unit high in
                            // the same container.
                            invoicesStatus.Children.Add(grid);

                            BoxView lineSeperatorView = new BoxView();
                            lineSeperatorView.Color = (Color)Application.Current.Resources["darkBlueColor"];
                            lineSeperatorView.HeightRequest = 1;
                            invoicesStatus.Children.Add(lineSeperatorView);
                        }

                    }
                    else if (response.StatusCode.Equals(HttpStatusCode.NotFound))
                    {
                        // A 404 is treated as an empty list and reported as a message rather than
                        // an error; nothing is added to the page.
                        await DisplayAlert("Messages", "No invoices found", "Ok");
                    }
                    else if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        // The alert is awaited before SessionInvalidLogout, so the user sees it
                        // before being logged out.
                        await DisplayAlert("Messages", "Your session is expired, please login again", "Ok");
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                    else
                    {
                        await DisplayAlert("Error", "No invoices found", "Ok");
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception, including a bad date or agency index, is logged to Segment under
                // this method and page name and then shown as the generic alert; rows added before
                // the exception stay on screen.
                Segment_Analytics.Segment_Exception(exception.Message, exception.StackTrace, "GetAllCreatedInvoices()", "All_Invoices");
                await DisplayAlert("Error", "No invoices found", "Ok");

            }
            overlay.IsVisible = false;
        }
        /// <summary>
        /// This runs on every appearance, including a return from the payment or PDF pages, so the
        /// list is cleared and reloaded each time. The loads below are started without awaiting,
        /// because OnAppearing is void, and finish after it returns.
        /// </summary>
        protected override void OnAppearing()
        {
            invoicesStatus.Children.Clear();

            // This refreshes the Android badge so that a count changed while the page was hidden
            // is shown; the iOS and WinPhone actions do nothing.
            Device.OnPlatform(iOS: () => { }, Android: () =>
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception) { }
            }, WinPhone: () => { });

            // With agencies already loaded the invoices are fetched at once; with a null or empty
            // agency list the agencies are reloaded first, and that call fetches the invoices.
            if (Cruiser_Home.agencyData != null)
            {
                if (Cruiser_Home.agencyData.Count > 0)
                {
                    GetAllCreatedInvoices();
                }
                else
                {
                    CallGetClients_ConnectedAgencies();
                }
            }
            else
            {
                CallGetClients_ConnectedAgencies();
            }




        }
        /// <summary>
        /// Reloads the user's agencies by phone number and device token and stores them, sorted by
        /// company name, in both Cruiser_Home.agencyData and Connections.agencyData. It then keeps
        /// Settings.indexOfClient in range and starts the invoice load. It returns a Task, but
        /// OnAppearing does not await it.
        /// </summary>
        public async Task CallGetClients_ConnectedAgencies()
        {
            try
            {
                using (HttpClient httpClientVar = new HttpClient())
                {
                    string contentType = "application/json";
                    JObject mainObject = new JObject();
                    mainObject.Add("mobileNo", Settings.MobilePhone);
                    mainObject.Add("deviceRegistrationId", Settings.DeviceToken);
                    // deviceType is the platform string that Xamarin reports, such as "Android".
                    mainObject.Add("deviceType", Device.RuntimePlatform);

                    httpClientVar.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    string reqJSON = JsonConvert.SerializeObject(mainObject);

                    HttpResponseMessage request = await httpClientVar.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getAgencies, new StringContent(mainObject.ToString(), Encoding.UTF8, contentType));
                    HttpResponseMessage response = request;

                    // Only the status code is logged for this call; the response body is passed as
                    // an empty string.
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getAgencies, response.StatusCode.ToString() ?? "", "", reqJSON);
                    if (response.IsSuccessStatusCode)
                    {
                        string responseJson = await response.Content.ReadAsStringAsync();
                        ResponseJson_GetClients_AgenciesData data = JsonConvert.DeserializeObject<ResponseJson_GetClients_AgenciesData>(responseJson);
                        // Only responseCode "102" updates the agency lists; any other code in a
                        // successful reply leaves them as they were and does not load invoices.
                        if (data.responseCode.Equals("102"))
                        {

                            // Sorting happens before both lists are filled, so indexOfClient
                            // points to the same agency in each.
                            data.dataList = data.dataList.OrderBy(o => o.companyName).ToArray();

                            // Clear empties the old list object in place before the field is
                            // replaced, so any other holder of that list also sees it empty; each
                            // ToList below makes a separate list holding the same entries.
                            Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData.Clear();
                            Cruiser_Home.agencyData = data.dataList.ToList();
                            MenuItems.CareCircle.Connections.agencyData = data.dataList.ToList();

                            // A stale index is reset, for example index 3 with two agencies
                            // becomes 0; a single agency always gives 0.
                            if (Settings.indexOfClient >= data.dataList.Length)
                            {
                                Settings.indexOfClient = 0;
                            }
                            if (data.dataList.Length == 1)
                            {
                                Settings.indexOfClient = 0;
                            }
                            try
                            {
                                if (MenuItems.CareCircle.Connections.agencyData.Count == 1)
                                {
                                    Settings.indexOfClient = 0;
                                }
                            }
                            catch (Exception) { }

                            // The invoice load is started but not awaited, so the profile update
                            // below runs while it is in flight.
                            GetAllCreatedInvoices();

                            // The selected agency's client name and image are copied to Settings
                            // only when a first name is present; a blank name keeps the previous
                            // values.
                            if (!string.IsNullOrWhiteSpace(MenuItems.CareCircle.Connections.agencyData[Settings.indexOfClient].clientFirstName))
                            {
                                Settings.ProfileImage = MenuItems.CareCircle.Connections.agencyData[Settings.indexOfClient].clientImageUrl;
                                Settings.FirstName = MenuItems.CareCircle.Connections.agencyData[Settings.indexOfClient].clientFirstName;
                                Settings.LastName = MenuItems.CareCircle.Connections.agencyData[Settings.indexOfClient].clientLastName;
                            }




                        }
                    }
                    else
                    {

                        if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            // A 401 logs out without an alert, unlike the invoice load, and
                            // invoices are not requested.
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            string responseJson = await response.Content.ReadAsStringAsync();

                            // Other failures empty Connections.agencyData but leave
                            // Cruiser_Home.agencyData as it was, and no invoices are loaded.
                            MenuItems.CareCircle.Connections.agencyData.Clear();
                        }
                    }




                }
            }
            catch (Exception exception)
            {
                // After any exception the invoice load is still tried with whatever
                // Cruiser_Home.agencyData holds; if that is null or empty, GetAllCreatedInvoices
                // shows "No invoices found" from its own catch.
                Segment_Analytics.Segment_Exception(exception.Message, exception.StackTrace, "CallGetClients_ConnectedAgencies()", "All_Invoices");
                GetAllCreatedInvoices();

                Console.WriteLine(exception);


            }
        }
        /// <summary>
        /// Opens the payment page for the invoice whose index is in the button's ClassId; failures
        /// such as an index out of range are only logged, with no alert.
        /// </summary>
        private void PayNowButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                int indexOfInvoice = int.Parse(((Button)sender).ClassId);

                Navigation.PushAsync(new PaymentRedirect(invoiceList[indexOfInvoice]));
            }
            catch (Exception exception)
            {
                Segment_Analytics.Segment_Exception(exception.Message, exception.StackTrace, "PayNowButton_Clicked(object sender, EventArgs e)", "All_Invoices");
            }
        }

        /// <summary>
        /// This handler is async void, so its own catch has to handle every exception; they are
        /// logged and written to the console without an alert to the user.
        /// </summary>
        private async void DownloadPDF_Clicked(object sender, EventArgs e)
        {
            try
            {
                var downloadButton = (Button)sender;
                int indexOfInvoice = int.Parse(downloadButton.ClassId);
                activityList.Clear();

                overlay.IsVisible = true;

                using (HttpClient httpClientVar = new HttpClient())
                {
                    JObject mainObject = new JObject();
                    mainObject.Add("clientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    // Both dates are parsed again from the invoice strings and sent as
                    // month-day-year with dashes; clientUUID takes the agency's careClientUUID.
                    mainObject.Add("fromDate", (DateTime.Parse(invoiceList[indexOfInvoice].fromDate)).ToString("MM-dd-yyyy"));
                    mainObject.Add("toDate", (DateTime.Parse(invoiceList[indexOfInvoice].toDate)).ToString("MM-dd-yyyy"));
                    mainObject.Add("loginUUID", Settings.CareClientId);




                    httpClientVar.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    string reqJSON = JsonConvert.SerializeObject(mainObject);

                    HttpResponseMessage request = await httpClientVar.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getClientsCareLog, new StringContent(mainObject.ToString(), Encoding.UTF8, "application/json"));
                    HttpResponseMessage response = request;

                    // As in the invoice load, the body is deserialized before the status check; a
                    // reply that deserializes to null makes data.responseCode throw into the
                    // catch, with no alert.
                    var respons = await request.Content.ReadAsStringAsync();
                    Res_ClientsCareLog data = JsonConvert.DeserializeObject<Res_ClientsCareLog>(respons);
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getClientsCareLog, data.responseCode, respons, reqJSON);
                    if (response.IsSuccessStatusCode)
                    {
                        // Every care log entry adds all of its activities, in reply order, to one
                        // flat list.
                        foreach (var i in data.careLogList)
                        {

                            foreach (var j in i.activityList)
                            {
                                activityList.Add(j);
                            }
                        }
                        // signaturesList is replaced on success only; after a 404 the signatures
                        // from the previous download are kept, but the PDF does not print them.
                        signaturesList = data.signatureList.OfType<Get_ClientsSignature>().ToList();
                        
                    }
                    else
                    {
                        if (response.StatusCode.Equals(HttpStatusCode.NotFound))
                        {

                        }
                        else
                        {

                            if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                            {
                                await DisplayAlert("Messages", "Your session is expired, please login again", "Ok");
                                Cruiser_Constants.SessionInvalidLogout();
                            }
                            else
                            {
                                await DisplayAlert("Error", "Unable to download the invoice. Please try again.", "Ok");
                            }
                            // The overlay must be hidden here, because the early return skips the
                            // hide at the end of the method.
                            overlay.IsVisible = false;
                            return;
                        }
                    }
                    httpClientVar.Dispose();
                }

                // The PDF is built after a successful care log or a 404 (no care log for the
                // period, so no activities); any other failure has returned above.
                Print_Invoice printVar = new Print_Invoice();
                // The call is awaited, so the overlay stays up until the PDF step finishes or
                // throws.
                await printVar.Print_InvoiceData(invoiceList[indexOfInvoice], activityList, signaturesList);

            }
            catch (Exception exception)
            {
                Segment_Analytics.Segment_Exception(exception.Message, exception.StackTrace, "DownloadPDF_Clicked(object sender, EventArgs e)", "All_Invoices");

                Console.WriteLine("Exception in downloadPdf Click: " + exception);
            }

            overlay.IsVisible = false;
        }
        /// <summary>
        /// Replaces the app's main page with a new navigation stack rooted at Cruiser_Home, with
        /// the bar colours set here, and drops the current stack instead of popping back to it; any
        /// error is ignored.
        /// </summary>
        private void OnClick(object sender, EventArgs es)
        {
            try
            {

                var _mainPage = Application.Current;
                _mainPage.MainPage = new NavigationPage(new Cruiser_Home())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White,

                };

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Checks the storage write permission and, when it is not granted, asks the user for it
        /// before returning.
        /// </summary>
        private async Task<PermissionStatus> CheckAndRequestStoragePermission()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            if (status == PermissionStatus.Granted)
            {
                return status;
            }

            if (status != PermissionStatus.Granted)
            {
                await Permissions.RequestAsync<Permissions.StorageWrite>();

                return status;
            }

            return status;
        }
    }
}
