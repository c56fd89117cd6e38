// The emergency contacts of the shift's client, one card per contact; written from its twin Medical_Contacts.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Garsania.Data;
using Newtonsoft.Json;
using Garsania.Resources;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Xamarin.Essentials;
using Segment;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.ShiftAlerts {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Emergency_Contacts: ContentPage {
        /// <summary>
        /// Position of the selected shift in Shift_Summaries.shiftDetails_List.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Set only by the indexed constructor; the parameterless constructor leaves it null and
        /// loads nothing.
        /// </summary>
        DBConnection dbOffline;
        public Emergency_Contacts() {
            InitializeComponent();
        }
        /// <summary>
        /// Loads the page for the shift at this position.
        /// </summary>
        public Emergency_Contacts(int indexValue) {
            InitializeComponent();
            this.indexValue = indexValue;
            try {
                dbOffline = DBConnection.DefaultManager;
                // Not awaited, so the constructor returns while the request is still running.
                // Exceptions raised after getData's first await are caught by getData's own catch,
                // not this one.
                getData();
            } catch (Exception ex) {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Emergency_Contacts" }
                });
            }
        }

        /// <summary>
        /// Fills the page with one card per contact for the shift at indexValue. Online it posts
        /// the client's uuid as careClientUUID (as Options_Screen does when it stores them);
        /// offline it reads the contacts stored for the appointment. With none it alerts and
        /// leaves the page.
        /// </summary>
        public async Task getData() {
            try {
                indicatorLayout.IsVisible = true;
                actIndicator2.IsVisible = true;
                actIndicator2.IsRunning = true;
                var contacts = new List<GetContacts>();
                // Online, the contacts come from the server. Otherwise they come from the copy
                // stored locally for the shift's appointment.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet)) {
                    using(var client = new HttpClient()) {
                        var obj = new Newtonsoft.Json.Linq.JObject();
                        // The shift's uuid is posted as careClientUUID.
                        obj.Add("careClientUUID", Shift_Summaries.shiftDetails_List[indexValue].uuid);
                        var HttpContent = await client.PostAsync(Constants.baseUrl + Constants.emergencyContacts, new StringContent(obj.ToString(), System.Text.Encoding.UTF8, "application/json"));
                        var data = JsonConvert.SerializeObject(obj);
                        // A non-success status throws here, so the catch logs it. The page stays
                        // open with no cards and no alert.
                        HttpContent.EnsureSuccessStatusCode();
                        var responseString = await HttpContent.Content.ReadAsStringAsync();
                        var content = JsonConvert.DeserializeObject<JsonResponseEmergency>(responseString);
                        // A body that does not deserialize leaves content null; the next access
                        // then throws into the catch.
                        Segment_Analytics.Segment_Webservice(Constants.emergencyContacts, content.responseCode, responseString, data);
                        // Only code "102" with a list adds contacts. Any other reply ends in the
                        // not-found alert below.
                        if (content.responseCode.Equals("102") && content.list != null) {
                            contacts.AddRange(content.list);
                        }
                    }
                } else {
                    var contact_list = await dbOffline.GetEmergencyContactsOffline(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    if (contact_list != null) {
                        foreach(var item in contact_list) {
                            // Each stored row is mapped field by field into the same model the
                            // server returns, so both sources share ContactCard.
                            contacts.Add(new GetContacts {
                                firstName = item.FirstName,
                                lastName = item.LastName,
                                relationship = item.Relationship,
                                family = item.Family,
                                mobilePhone = item.MobilePhone,
                                workPhone = item.WorkPhone,
                                otherPhone = item.OtherPhone,
                                email = item.Email,
                                address = item.Address,
                                city = item.City,
                                state = item.State,
                                postalCode = item.PostalCode,
                                country = item.Country,
                                emergencyInstruction = item.EmergencyInstruction
                            });
                        }
                    }
                }
                if (contacts.Count > 0) {
                    foreach(var contact in contacts) {
                        // The cards are added to parent in the order they were received, one per
                        // contact.
                        parent.Children.Add(ContactCard(contact));
                    }
                    // The filled layout is set as the page content inside a ScrollView, so a long
                    // set of cards can scroll.
                    Content = new ScrollView {
                        Content = parent
                    };
                } else {
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_emergencycontacts_notFound, AppResources.alert_ok);
                    // With no contacts, the page closes itself once the alert is dismissed.
                    await Navigation.PopAsync();
                }
            } catch (Exception ex) {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Emergency_Contacts" }
                });
            }
            // Runs after success, the not-found path and caught exceptions alike, so the indicator
            // never keeps spinning.
            indicatorLayout.IsVisible = false;
            actIndicator2.IsVisible = false;
            actIndicator2.IsRunning = false;
        }

        /// <summary>
        /// One bordered card with a row per non-blank field, laid out as Medical_Contacts does.
        /// </summary>
        Frame ContactCard(GetContacts contact) {
            // row counts only the rows actually added. The local AddRow captures it and moves it
            // forward.
            int row = 0;
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition {
                Width = new GridLength(1, GridUnitType.Star)
            });
            void AddRow(string title, string value) {
                // Blank or null fields get no row. A contact with only a first name and a mobile
                // number gives two rows, 0 and 1.
                if (String.IsNullOrWhiteSpace(value)) {
                    return;
                }
                grid.RowDefinitions.Add(new RowDefinition {
                    Height = new GridLength(1, GridUnitType.Auto)
                });
                grid.Children.Add(new Label {
                    Text = title,
                    FontSize = 20,
                    FontAttributes = FontAttributes.Bold
                }, 0, row);
                // The value label goes to the right of its title label, in the same row.
                grid.Children.Add(new Label {
                    Text = value,
                    FontSize = 18
                }, 1, row);
                row++;
            }
            AddRow(AppResources.lbl_FirstName, contact.firstName);
            AddRow(AppResources.lbl_LastName, contact.lastName);
            AddRow(AppResources.lbl_Relation, contact.relationship);
            AddRow(AppResources.lbl_Family, contact.family);
            AddRow(AppResources.lbl_MobilePhone, contact.mobilePhone);
            AddRow(AppResources.lbl_WorkPhone, contact.workPhone);
            AddRow(AppResources.lbl_OtherPhone, contact.otherPhone);
            AddRow(AppResources.lbl_Email, contact.email);
            AddRow(AppResources.lbl_Address, contact.address);
            AddRow(AppResources.lbl_City, contact.city);
            AddRow(AppResources.lbl_State, contact.state);
            AddRow(AppResources.lbl_ZipC, contact.postalCode);
            AddRow(AppResources.lbl_Country, contact.country);
            AddRow(AppResources.lbl_Instructions, contact.emergencyInstruction);
            // The card has a flat white background, a dark border and a margin of 10 on every
            // side, and holds the grid.
            return new Frame {
                HasShadow = false,
                BorderColor = Color.FromHex("#393f4d"),
                Margin = new Thickness(10),
                BackgroundColor = Color.White,
                Content = grid
            };
        }
    }
}
