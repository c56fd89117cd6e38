/*
 * Shows the physician contacts for one shift and builds the list in code rather than in XAML. The
 * page reads the shift from Shift_Summaries.shiftDetails_List at indexValue. When the device has
 * internet, it posts that shift's uuid to the medical-contacts endpoint and reads a
 * JsonResponseMedical. Otherwise it loads rows from the local database by the shift's
 * appointmentId. Both paths turn each contact into a bordered Frame holding a label/value Grid,
 * add it to the XAML layout named parent, and then wrap parent in a ScrollView. Every handler
 * catches its own exceptions and reports them as a Segment "Exception" event keyed by
 * Settings.MobilePhone.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Garsania.Data;
using Newtonsoft.Json;
using Garsania.Resources;
using Garsania.LocalDB;
using Garsania.Utils;
using Xamarin.Essentials;
using Segment;
using Segment.Model;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions.Shift_Details.ShiftAlerts {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Medical_Contacts: ContentPage {
        /// <summary>
        /// Position of the shift in Shift_Summaries.shiftDetails_List. getData reads it on both
        /// paths, so an index out of range throws there and is logged by getData's catch.
        /// </summary>
        int indexValue;
        /// <summary>
        /// Reply shape for the medical-contacts call. Newtonsoft fills these properties by matching
        /// JSON property names, and getData treats only a responseCode of "102" as a reply that
        /// carries a usable list.
        /// </summary>
        public class JsonResponseMedical {
            public string responseCode {
                get;
                set;
            }
            public string responseMessage {
                get;
                set;
            }
            /// <summary>
            /// Contacts to render. It is only read when responseCode is "102". If it is null then,
            /// the foreach in getData throws and the outer catch logs the error instead of showing
            /// an alert.
            /// </summary>
            public GetPhysicians[] list {
                get;
                set;
            }
        }
        /// <summary>
        /// One physician entry as the server sends it. Every field is optional in practice: getData
        /// skips any field that is null, empty or whitespace, so a contact with no filled fields
        /// still yields an empty framed card.
        /// </summary>
        public class GetPhysicians {
            public String physicianAddressLine1 {
                get;
                set;
            }
            public String physicianAddressLine2 {
                get;
                set;
            }
            public String physicianCity {
                get;
                set;
            }
            public String physicianCountry {
                get;
                set;
            }
            public String physicianFax {
                get;
                set;
            }
            public String physicianName {
                get;
                set;
            }
            public String physicianOfficePhone {
                get;
                set;
            }
            public String physicianState {
                get;
                set;
            }
            public String physicianZipCode {
                get;
                set;
            }
        }
        /// <summary>
        /// Local database handle, set only by the parameterised constructor. The parameterless
        /// constructor leaves it null, so an offline getData on such a page would throw and be
        /// logged.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// Builds the XAML only: no index is set and no data is loaded, so the page stays empty
        /// unless something later calls getData.
        /// </summary>
        public Medical_Contacts() {
            InitializeComponent();
        }
        /// <summary>
        /// Main entry point: stores the index first, because getData reads it, and then starts
        /// loading.
        /// </summary>
        public Medical_Contacts(int indexValue) {
            InitializeComponent();
            this.indexValue = indexValue;
            try {
                // DBConnection.DefaultManager is taken before getData runs, so the offline branch
                // always has a handle once this constructor has run.
                dbOffline = DBConnection.DefaultManager;
                // The returned Task is not awaited. This catch therefore sees only exceptions
                // thrown before getData's first await, and anything later is caught and logged
                // inside getData itself.
                getData();
            } catch (Exception ex) {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Medical_Contacts" }
                });
            }
        }

        /// <summary>
        /// Loads and renders the contacts, choosing online or offline by current network access.
        /// The busy indicator is shown first and hidden again at the end. On success the page
        /// content becomes a scroll view over parent. When no contacts are found, the user sees an
        /// alert and the page pops itself off the navigation stack. When the call fails, the error
        /// is logged and the page stays as it is.
        /// </summary>
        public async Task getData() {
            try {
                // Indicator on before any network or database work, so the user sees activity
                // during the awaited calls below.
                indicatorLayout.IsVisible = true;
                actIndicator2.IsVisible = true;
                actIndicator2.IsRunning = true;
                // Only NetworkAccess.Internet counts as online. Local-only, constrained or unknown
                // access all take the offline database path.
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet)) {
                    // The client is disposed when this block ends, after the response body has
                    // been read and the cards have been built.
                    using(var client = new HttpClient()) {
                        /// Sending Request
                        var contentType = "application/json";
                        // The request body is a single-property JSON object, for example {"uuid":
                        // "<shift uuid>"}. The uuid comes from the same shift entry whose
                        // appointmentId the offline path uses.
                        var obj = new Newtonsoft.Json.Linq.JObject();
                        obj.Add("uuid", Shift_Summaries.shiftDetails_List[indexValue].uuid);
                        // Posts the JSON as UTF-8 with content type application/json to
                        // Constants.baseUrl joined with Constants.medicalContacts. The variable
                        // named HttpContent holds the HttpResponseMessage, not a content object.
                        var HttpContent = await client.PostAsync(Constants.baseUrl + Constants.medicalContacts, new StringContent(obj.ToString(), System.Text.Encoding.UTF8, contentType));
                        // Serialised copy of the request, used only as the request text passed to
                        // Segment_Webservice below.
                        var data = JsonConvert.SerializeObject(obj);
                        /// Receiving Response
                        HttpContent.EnsureSuccessStatusCode();
                        // At this point the status is a success status. A non-success status has
                        // already thrown from EnsureSuccessStatusCode, skipping the alert and
                        // leaving the page unchanged after the indicator is hidden.
                        var responseString = await HttpContent.Content.ReadAsStringAsync();
                        // If the body does not match the DTO, or is null JSON, the next lines fail
                        // and the outer catch logs the error.
                        var content = JsonConvert.DeserializeObject<JsonResponseMedical>(responseString);
                        var responseCode = content.responseCode;
                        // Sends the call's outcome to analytics: the endpoint constant, the
                        // server's response code, the raw reply, and the request JSON.
                        Segment_Analytics.Segment_Webservice(Constants.emergencyContacts, content.responseCode, responseString, data);
                        // Equals is called on responseCode itself, so a reply without responseCode
                        // throws NullReferenceException and is logged rather than shown as "not
                        // found".
                        if (content.responseCode.Equals("102")) {
                            // One Frame per contact, appended in the order the server returns
                            // them.
                            foreach(var object1 in content.list) {
                                // The row counter starts at 0 for each card and advances only when
                                // a field is shown, so shown fields occupy rows 0, 1, 2, … with no
                                // gaps. For example, a blank name with a present phone puts the
                                // phone in row 0.
                                int row = 0;
                                Grid grid = new Grid();
                                Frame frame = new Frame {
                                    HasShadow = false
                                };
                                // Same dark border colour used for the navigation bar in OnClick.
                                frame.BorderColor = Color.FromHex("#393f4d");
                                frame.Margin = new Thickness(10);
                                frame.BackgroundColor = Color.White;
                                // Only one star-width column is declared explicitly, while values
                                // are placed at column index 1 below.
                                grid.ColumnDefinitions.Add(new ColumnDefinition {
                                    Width = new GridLength(1, GridUnitType.Star)
                                });
                                // Each field follows the same pattern: add an auto-height row, put
                                // a bold size-20 caption from AppResources in column 0, and put
                                // the size-18 value in column 1.
                                if (!String.IsNullOrWhiteSpace(object1.physicianName)) {
                                    grid.RowDefinitions.Add(new RowDefinition {
                                        Height = new GridLength(1, GridUnitType.Auto)
                                    });
                                    Label label1 = new Label {
                                        Text = AppResources.lbl_Physician_Name,
                                        FontSize = 20
                                    };
                                    label1.FontAttributes = FontAttributes.Bold;
                                    // The caption label goes in first. The same variable is then
                                    // reassigned to the value label, so any later edit through it
                                    // affects the value, not the caption.
                                    grid.Children.Add(label1, 0, row);
                                    label1 = new Label {
                                        Text = object1.physicianName,
                                        FontSize = 18
                                    };
                                    grid.Children.Add(label1, 1, row);
                                    // Advance only after both labels are placed, so the next shown
                                    // field lands on the next row.
                                    row++;
                                }
                                if (!String.IsNullOrWhiteSpace(object1.physicianOfficePhone)) {
                                    grid.RowDefinitions.Add(new RowDefinition {
                                        Height = new GridLength(1, GridUnitType.Auto)
                                    });
                                    Label label2 = new Label {
                                        Text = AppResources.lbl_Phone,
                                        FontSize = 20
                                    };
                                    label2.FontAttributes = FontAttributes.Bold;
                                    grid.Children.Add(label2, 0, row);
                                    label2 = new Label {
                                        Text = object1.physicianOfficePhone,
                                        FontSize = 18
                                    };
                                    grid.Children.Add(label2, 1, row);
                                    row++;
                                }
                                if (!String.IsNullOrWhiteSpace(object1.physicianFax)) {
                                    grid.RowDefinitions.Add(new RowDefinition {
                                        Height = new GridLength(1, GridUnitType.Auto)
                                    });
                                    Label label3 = new Label {
                                        Text = AppResources.lbl_Fax,
                                        FontSize = 20
                                    };
                                    label3.FontAttributes = FontAttributes.Bold;
                                    grid.Children.Add(label3, 0, row);
                                    label3 = new Label {
                                        Text = object1.physicianFax,
                                        FontSize = 18
                                    };
                                    grid.Children.Add(label3, 1, row);
                                    row++;
                                }
                                if (!String.IsNullOrWhiteSpace(object1.physicianAddressLine1)) {
                                    grid.RowDefinitions.Add(new RowDefinition {
                                        Height = new GridLength(1, GridUnitType.Auto)
                                    });
                                    Label label4 = new Label {
                                        Text = AppResources.lbl_Address,
                                        FontSize = 20
                                    };
                                    label4.FontAttributes = FontAttributes.Bold;
                                    grid.Children.Add(label4, 0, row);
                                    // From here label4 refers to the value label. The append below
                                    // therefore edits this text, not the "Address" caption.
                                    label4 = new Label {
                                        Text = object1.physicianAddressLine1,
                                        FontSize = 18
                                    };
                                    grid.Children.Add(label4, 1, row);
                                    row++;
                                    if (!String.IsNullOrWhiteSpace(object1.physicianAddressLine2)) {
                                        label4.Text = label4.Text + ", " + object1.physicianAddressLine2;
                                    }
                                }
                                if (!String.IsNullOrWhiteSpace(object1.physicianCity)) {
                                    grid.RowDefinitions.Add(new RowDefinition {
                                        Height = new GridLength(1, GridUnitType.Auto)
                                    });
                                    Label label5 = new Label {
                                        Text = AppResources.lbl_City,
                                        FontSize = 20
                                    };
                                    label5.FontAttributes = FontAttributes.Bold;
                                    grid.Children.Add(label5, 0, row);
                                    label5 = new Label {
                                        Text = object1.physicianCity,
                                        FontSize = 18
                                    };
                                    grid.Children.Add(label5, 1, row);
                                    row++;
                                }
                                if (!String.IsNullOrWhiteSpace(object1.physicianState)) {
                                    grid.RowDefinitions.Add(new RowDefinition {
                                        Height = new GridLength(1, GridUnitType.Auto)
                                    });
                                    Label label6 = new Label {
                                        Text = AppResources.lbl_State,
                                        FontSize = 20
                                    };
                                    label6.FontAttributes = FontAttributes.Bold;
                                    grid.Children.Add(label6, 0, row);
                                    label6 = new Label {
                                        Text = object1.physicianState,
                                        FontSize = 18
                                    };
                                    grid.Children.Add(label6, 1, row);
                                    row++;
                                }
                                if (!String.IsNullOrWhiteSpace(object1.physicianCountry)) {
                                    grid.RowDefinitions.Add(new RowDefinition {
                                        Height = new GridLength(1, GridUnitType.Auto)
                                    });
                                    Label label7 = new Label {
                                        Text = AppResources.lbl_Country,
                                        FontSize = 20
                                    };
                                    label7.FontAttributes = FontAttributes.Bold;
                                    grid.Children.Add(label7, 0, row);
                                    label7 = new Label {
                                        Text = object1.physicianCountry,
                                        FontSize = 18
                                    };
                                    grid.Children.Add(label7, 1, row);
                                    row++;
                                }
                                // The grid becomes the card body, and the card is appended to the
                                // XAML layout parent, which accumulates every card.
                                frame.Content = grid;
                                parent.Children.Add(frame);
                            }
                            // Runs after all cards are added and replaces the page's whole Content
                            // with a ScrollView whose only content is parent.
                            Content = new ScrollView {
                                Content = parent
                            };
                        } else {
                            // Reached for any responseCode other than "102". The alert is awaited
                            // before popping, so the page closes only after the user dismisses it.
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_emergencycontacts_notFound, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                    }
                    /// Getting From Offline DB
                } else {
                    // The offline lookup is keyed by the shift's appointmentId, not the uuid the
                    // online request sends. The returned rows use PascalCase property names.
                    var medctact_list = await dbOffline.GetMedicalContactsOffline(Shift_Summaries.shiftDetails_List[indexValue].appointmentId);
                    // A null result throws on Count and is logged by the outer catch. Only an
                    // empty list leads to the alert-and-pop below.
                    if (medctact_list.Count > 0) {
                        foreach(var object2 in medctact_list) {
                            // Builds exactly the same card layout as the online branch, from the
                            // stored rows. A layout change must be made in both branches to keep
                            // them alike.
                            int row = 0;
                            Grid grid = new Grid();
                            Frame frame = new Frame {
                                HasShadow = false
                            };
                            frame.BorderColor = Color.FromHex("#393f4d");
                            frame.Margin = new Thickness(10);
                            frame.BackgroundColor = Color.White;
                            grid.ColumnDefinitions.Add(new ColumnDefinition {
                                Width = new GridLength(1, GridUnitType.Star)
                            });
                            if (!String.IsNullOrWhiteSpace(object2.PhysicianName)) {
                                grid.RowDefinitions.Add(new RowDefinition {
                                    Height = new GridLength(1, GridUnitType.Auto)
                                });
                                Label label1 = new Label {
                                    Text = AppResources.lbl_Physician_Name,
                                    FontSize = 20
                                };
                                label1.FontAttributes = FontAttributes.Bold;
                                grid.Children.Add(label1, 0, row);
                                label1 = new Label {
                                    Text = object2.PhysicianName,
                                    FontSize = 18
                                };
                                grid.Children.Add(label1, 1, row);
                                row++;
                            }
                            if (!String.IsNullOrWhiteSpace(object2.PhysicianOfficePhone)) {
                                grid.RowDefinitions.Add(new RowDefinition {
                                    Height = new GridLength(1, GridUnitType.Auto)
                                });
                                Label label2 = new Label {
                                    Text = AppResources.lbl_Phone,
                                    FontSize = 20
                                };
                                label2.FontAttributes = FontAttributes.Bold;
                                grid.Children.Add(label2, 0, row);
                                label2 = new Label {
                                    Text = object2.PhysicianOfficePhone,
                                    FontSize = 18
                                };
                                grid.Children.Add(label2, 1, row);
                                row++;
                            }
                            if (!String.IsNullOrWhiteSpace(object2.PhysicianFax)) {
                                grid.RowDefinitions.Add(new RowDefinition {
                                    Height = new GridLength(1, GridUnitType.Auto)
                                });
                                Label label3 = new Label {
                                    Text = AppResources.lbl_Fax,
                                    FontSize = 20
                                };
                                label3.FontAttributes = FontAttributes.Bold;
                                grid.Children.Add(label3, 0, row);
                                label3 = new Label {
                                    Text = object2.PhysicianFax,
                                    FontSize = 18
                                };
                                grid.Children.Add(label3, 1, row);
                                row++;
                            }
                            if (!String.IsNullOrWhiteSpace(object2.PhysicianAddressLine1)) {
                                grid.RowDefinitions.Add(new RowDefinition {
                                    Height = new GridLength(1, GridUnitType.Auto)
                                });
                                Label label4 = new Label {
                                    Text = AppResources.lbl_Address,
                                    FontSize = 20
                                };
                                label4.FontAttributes = FontAttributes.Bold;
                                grid.Children.Add(label4, 0, row);
                                label4 = new Label {
                                    Text = object2.PhysicianAddressLine1,
                                    FontSize = 18
                                };
                                grid.Children.Add(label4, 1, row);
                                row++;
                                if (!String.IsNullOrWhiteSpace(object2.PhysicianAddressLine2)) {
                                    label4.Text = label4.Text + ", " + object2.PhysicianAddressLine2;
                                }
                            }
                            if (!String.IsNullOrWhiteSpace(object2.PhysicianCity)) {
                                grid.RowDefinitions.Add(new RowDefinition {
                                    Height = new GridLength(1, GridUnitType.Auto)
                                });
                                Label label5 = new Label {
                                    Text = AppResources.lbl_City,
                                    FontSize = 20
                                };
                                label5.FontAttributes = FontAttributes.Bold;
                                grid.Children.Add(label5, 0, row);
                                label5 = new Label {
                                    Text = object2.PhysicianCity,
                                    FontSize = 18
                                };
                                grid.Children.Add(label5, 1, row);
                                row++;
                            }
                            if (!String.IsNullOrWhiteSpace(object2.PhysicianState)) {
                                grid.RowDefinitions.Add(new RowDefinition {
                                    Height = new GridLength(1, GridUnitType.Auto)
                                });
                                Label label6 = new Label {
                                    Text = AppResources.lbl_State,
                                    FontSize = 20
                                };
                                label6.FontAttributes = FontAttributes.Bold;
                                grid.Children.Add(label6, 0, row);
                                label6 = new Label {
                                    Text = object2.PhysicianState,
                                    FontSize = 18
                                };
                                grid.Children.Add(label6, 1, row);
                                row++;
                            }
                            if (!String.IsNullOrWhiteSpace(object2.PhysicianCountry)) {
                                grid.RowDefinitions.Add(new RowDefinition {
                                    Height = new GridLength(1, GridUnitType.Auto)
                                });
                                Label label7 = new Label {
                                    Text = AppResources.lbl_Country,
                                    FontSize = 20
                                };
                                label7.FontAttributes = FontAttributes.Bold;
                                grid.Children.Add(label7, 0, row);
                                label7 = new Label {
                                    Text = object2.PhysicianCountry,
                                    FontSize = 18
                                };
                                grid.Children.Add(label7, 1, row);
                                row++;
                            }
                            frame.Content = grid;
                            parent.Children.Add(frame);
                        }
                        // As online, parent is wrapped in a new ScrollView that replaces the
                        // page's Content.
                        Content = new ScrollView {
                            Content = parent
                        };
                    } else {
                        // This try only guards the scheduling call. Exceptions thrown later inside
                        // the queued async lambda are not caught by this block.
                        try {
                            // The alert and the pop are marshalled onto the UI thread. The queued
                            // lambda may run after getData has already hidden the indicator and
                            // returned.
                            Device.BeginInvokeOnMainThread(async () => {
                                await DisplayAlert(AppResources.alert_message, AppResources.alert_emergencycontacts_notFound, AppResources.alert_ok);
                                await Navigation.PopAsync();
                            });
                        } catch (Exception) {
                            Device.BeginInvokeOnMainThread(async () => {
                                await Navigation.PopAsync();
                            });
                        }
                    }
                }
                // Hides the indicator on the normal path once rendering or the alert has finished.
                indicatorLayout.IsVisible = false;
                actIndicator2.IsVisible = false;
                actIndicator2.IsRunning = false;
            } catch (Exception ex) {
                // Any failure, whether network, HTTP status, JSON, an index out of range or a
                // database error, ends here. It is reported with its stack trace, message and this
                // class name, and the user is shown nothing.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Medical_Contacts" }
                });
            }
            // Repeated after the catch so the indicator is also turned off when an exception
            // skipped the lines at the end of the try block.
            indicatorLayout.IsVisible = false;
            actIndicator2.IsVisible = false;
            actIndicator2.IsRunning = false;
        }
        /// <summary>
        /// Opens Notification_Form on top of this page. PushAsync is not awaited, so only
        /// exceptions raised before its first await reach this catch.
        /// </summary>
        void OnCancel(object sender, System.EventArgs e) {
            try {
                Navigation.PushAsync(new Notification_Form());
            } catch (Exception ex) {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Medical_Contacts" }
                });
            }
        }
        /// <summary>
        /// Leaves the shift screens entirely: replacing MainPage with a fresh NavigationPage rooted
        /// at Home_Page discards the current navigation stack, this page included.
        /// </summary>
        void OnClick(System.Object sender, System.EventArgs e) {
            try {
                // The bar colours are set here because the new NavigationPage does not take them
                // from the page it replaces.
                Application.Current.MainPage = new NavigationPage(new Home_Page()) {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White,
                };
            } catch (Exception ex) {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "Medical_Contacts" }
                });
            }
        }
    }
}
