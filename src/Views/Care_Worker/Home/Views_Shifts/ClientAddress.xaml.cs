/*
 * Shows the delivery addresses recorded for one appointment as a list of tappable cards and saves
 * the one the care worker picks. The constructor starts GetAddressAPI. It reads the addresses from
 * a web service when the device has internet access, or from the local database otherwise. It then
 * builds one Frame per address into userList, with the address object as the frame's
 * BindingContext and an Image acting as its check box. Every check box shares one tap recognizer
 * whose handler leaves only the tapped box checked. save_Clicked walks the frames, finds the
 * checked image by its source, and either posts the choice to the server or writes it to the local
 * table, identifying the appointment through Shift_Summaries.shiftDetails_List at the index given
 * to the constructor.
 */
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Care_Worker.Home.Views_Home;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientAddress : ContentPage
    {
        /// <summary>
        /// Local database handle, taken from DBConnection.DefaultManager in the constructor; used
        /// for the offline read of addresses and for the offline save.
        /// </summary>
        DBConnection dbOffline;
        /// <summary>
        /// Position of the current shift in Shift_Summaries.shiftDetails_List. Every request and
        /// database call reads uuid, loginUUID or appointmentId from that entry, so it must be a
        /// valid index into that list both when the page loads and when it saves.
        /// </summary>
        int index;
        /// <summary>
        /// One recognizer instance is added to every check box image, so RadioButton_CheckedChanged
        /// receives the tapped Image as sender and finds its row from that image.
        /// </summary>
        TapGestureRecognizer tappedChecked = new TapGestureRecognizer();
        /// <summary>
        /// Filled with the online results in the order the cards are built. The offline path works
        /// on a local list of the same name instead, so this field is left as it was when the load
        /// runs offline.
        /// </summary>
        ObservableCollection<AddressListModel> AddressList = new ObservableCollection<AddressListModel>();

        public ClientAddress(int index)
        {
            // index is set before GetAddressAPI runs, because the load reads the shift entry at
            // this position straight away.
            this.index = index;
            InitializeComponent();
            dbOffline = DBConnection.DefaultManager;
            tappedChecked.Tapped += RadioButton_CheckedChanged;
            // The load is not awaited, so the constructor returns once GetAddressAPI reaches its
            // first await and the cards appear later.
            GetAddressAPI();
        }

        // FOR GETTING CLIENT ADDRESS TO UPDATE
        async Task GetAddressAPI()
        {
            // Any exception, including a non-success status raised by EnsureSuccessStatusCode, an
            // index outside the shift list or a reply that does not deserialize, ends in the catch
            // below, which only hides the overlay and keeps whatever cards were already built.
            try
            {
                // Internet access chooses the source: the server when online, the locally stored
                // addresses for this appointment otherwise.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // stackFrame acts as a busy overlay for the request and is hidden again after
                    // the cards are built or on failure.
                    stackFrame.IsVisible = true;
                    // Old cards are removed first so a repeat load does not append a second set.
                    userList.Children.Clear();
                    using (var cl = new HttpClient())
                    {
                        var contentType = "application/json";
                        var myMessage = new JObject();
                        // The request names the shift through the same entry's uuid, loginUUID and
                        // appointment id.
                        myMessage.Add("uuid", Shift_Summaries.shiftDetails_List[index].uuid);
                        myMessage.Add("loginUUID", Shift_Summaries.shiftDetails_List[index].loginUUID);
                        myMessage.Add("appointmentid", Shift_Summaries.shiftDetails_List[index].appointmentId);
                        var request = await cl.PostAsync(Constants.baseUrl + "/CareContactInformation/getCareClientCareDeliveryAddress"
                                                         , new StringContent(myMessage.ToString(), Encoding.UTF8, contentType));
                        // The serialized request is kept only for the analytics call below, which
                        // logs the endpoint, the response code from the body, the raw reply and
                        // this request.
                        var finalReqJSON = JsonConvert.SerializeObject(myMessage);
                        // Throws on any non-success status, so the parsing below runs only for a
                        // successful reply.
                        request.EnsureSuccessStatusCode();
                        var response = await request.Content.ReadAsStringAsync();
                        var contactDetails = JsonConvert.DeserializeObject<ClientAddressModel>(response);
                        var responseCode = contactDetails.responseCode;
                        Segment_Analytics.Segment_Webservice("/CareContactInformation/getCareClientCareDeliveryAddress", contactDetails.responseCode, response, finalReqJSON);
                        if (request.IsSuccessStatusCode)
                        {
                            // The field is cleared so that it holds only the items from this
                            // reply, in card order.
                            AddressList.Clear();
                            // A null list leaves userList empty, since it was cleared above.
                            if (contactDetails.list != null)
                            {
                                foreach (var item in contactDetails.list)
                                {
                                    List<string> fullAddress = new List<string>();
                                    if (!string.IsNullOrWhiteSpace(item.CareDeliveryAddress))
                                        fullAddress.Add(item.CareDeliveryAddress);
                                    if (!string.IsNullOrWhiteSpace(item.CareDeliveryAddressLine2))
                                        fullAddress.Add(item.CareDeliveryAddressLine2);
                                    if (!string.IsNullOrWhiteSpace(item.CareDeliveryCity))
                                        fullAddress.Add(item.CareDeliveryCity);
                                    if (!string.IsNullOrWhiteSpace(item.CareDeliveryState))
                                        fullAddress.Add(item.CareDeliveryState);
                                    if (!string.IsNullOrWhiteSpace(item.CareDeliveryCountry))
                                        fullAddress.Add(item.CareDeliveryCountry);
                                    if (!string.IsNullOrWhiteSpace(item.CareDeliveryZipCode))
                                        fullAddress.Add(item.CareDeliveryZipCode);
                                    item.ClientFullAddress = string.Join(", ", fullAddress);
                                    // The name is built only when FirstName is present. LastName
                                    // is appended as it is, so a missing last name leaves a
                                    // trailing space, and a blank FirstName hides the name row
                                    // even when LastName is set.
                                    if (!string.IsNullOrWhiteSpace(item.FirstName))
                                    {
                                        item.ClientFullName = item.FirstName + " " + item.LastName;
                                        item.IsNameVisible = true;
                                    }
                                    // These visibility flags are set on the item only in the
                                    // online path; the cards here are built in code and decide
                                    // what to show with their own blank checks.
                                    if (!string.IsNullOrWhiteSpace(item.RelationShip))
                                        item.IsRelationVisible = true;
                                    if (!string.IsNullOrWhiteSpace(item.ClientFullAddress))
                                        item.IsAddressVisible = true;

                                    // Each address becomes a Frame whose content is a horizontal
                                    // StackLayout holding the vertical stack of label rows at
                                    // position 0 and the check box image at position 1.
                                    // save_Clicked and RadioButton_CheckedChanged both reach the
                                    // image as Children[1] of the frame content, so this order
                                    // must be kept.
                                    var frame = new Frame
                                    {
                                        HasShadow = false,
                                        Padding = 10,
                                        BackgroundColor = Color.White,
                                        BorderColor = Color.LightGray,
                                        CornerRadius = 2,
                                    };
                                    var Contentstack = new StackLayout
                                    {
                                        Orientation = StackOrientation.Horizontal,
                                    };
                                    frame.Content = Contentstack;

                                    var frameContentstack = new StackLayout
                                    {
                                        Orientation = StackOrientation.Vertical,
                                    };

                                    // Each row is a two-column Grid: a bold caption in a 100-unit
                                    // column and the value in a column that takes the remaining
                                    // width.
                                    if (!string.IsNullOrWhiteSpace(item.ClientFullName))
                                    {
                                        Grid g0 = new Grid();
                                        Label l0 = new Label
                                        {
                                            Text = AppResources.lblName,
                                            FontAttributes = FontAttributes.Bold,
                                            TextColor = Color.Black,
                                            FontSize = 15,
                                        };
                                        Label l1 = new Label
                                        {
                                            Text = item.ClientFullName,
                                            TextColor = Color.Black,
                                            FontSize = 13,
                                        };
                                        g0.Children.Add(l0, 0, 0);
                                        g0.Children.Add(l1, 1, 0);
                                        g0.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
                                        g0.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                        frameContentstack.Children.Add(g0);
                                    }
                                    // The relation row appears only when RelationShip is
                                    // non-blank.
                                    if (!string.IsNullOrWhiteSpace(item.RelationShip))
                                    {
                                        Grid g1 = new Grid();

                                        Label l0 = new Label
                                        {
                                            Text = AppResources.lblClientRelation,
                                            TextColor = Color.Black,
                                            FontAttributes = FontAttributes.Bold,
                                            FontSize = 15,
                                        };
                                        Label l1 = new Label
                                        {
                                            Text = item.RelationShip,
                                            TextColor = Color.Black,
                                            FontSize = 13,
                                        };
                                        g1.Children.Add(l0, 0, 0);
                                        g1.Children.Add(l1, 1, 0);
                                        g1.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
                                        g1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                        frameContentstack.Children.Add(g1);
                                    }
                                    // Uses the joined address from above. The column definitions
                                    // are added before the labels here, which gives the same
                                    // layout as the other rows.
                                    if (!string.IsNullOrWhiteSpace(item.ClientFullAddress))
                                    {
                                        Grid g2 = new Grid();
                                        g2.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
                                        g2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                        Label l0 = new Label
                                        {
                                            Text = AppResources.lblClientAddress,
                                            TextColor = Color.Black,
                                            FontAttributes = FontAttributes.Bold,
                                            FontSize = 15,
                                        };
                                        Label l1 = new Label
                                        {
                                            Text = item.ClientFullAddress,
                                            TextColor = Color.Black,
                                            FontSize = 13,
                                        };
                                        g2.Children.Add(l0, 0, 0);
                                        g2.Children.Add(l1, 1, 0);
                                        frameContentstack.Children.Add(g2);
                                    }

                                    // The text stack is added before the image so that the image
                                    // ends up at index 1.
                                    Contentstack.Children.Add(frameContentstack);

                                    // An Image stands in for the check box. Its Source file name
                                    // is the only record of whether the row is picked, and the
                                    // save reads it back from there.
                                    var checkBox1 = new Image
                                    {
                                        HeightRequest = 20,
                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                    };

                                    // Initial state: a row the server marks as selected is
                                    // checked. Otherwise a row whose addressType is "self" is
                                    // checked only when no row in the reply is marked selected,
                                    // and every other row, including one with no addressType,
                                    // starts unchecked. For example, with a self row not selected
                                    // and another row selected, the other row shows checked; with
                                    // neither selected, the self row is checked. The comparison
                                    // with "self" is case sensitive.
                                    if (!item.isSelectedAddress)
                                    {
                                        if (!string.IsNullOrWhiteSpace(item.addressType))
                                        {
                                            if (item.addressType.Equals("self"))
                                            {
                                                if (contactDetails.list.Where(arg => arg.isSelectedAddress).ToList().Count > 0)
                                                {
                                                    checkBox1.Source = "check_box_Unchecked.png";
                                                }
                                                else
                                                {
                                                    checkBox1.Source = "check_box_Checked.png";
                                                }
                                            }
                                            else
                                                checkBox1.Source = "check_box_Unchecked.png";
                                        }
                                        else
                                            checkBox1.Source = "check_box_Unchecked.png";
                                    }
                                    else
                                        checkBox1.Source = "check_box_Checked.png";

                                    // The item is attached to the frame so that save_Clicked can
                                    // read the address Id and type from the checked row.
                                    frame.BindingContext = item;
                                    // Every image gets the same recognizer instance, so one
                                    // handler serves all rows.
                                    checkBox1.GestureRecognizers.Add(tappedChecked);

                                    Contentstack.Children.Add(checkBox1);
                                    userList.Children.Add(frame);
                                    AddressList.Add(item);
                                }
                            }
                        }
                        // Reached after a successful load, whether or not any card was built.
                        stackFrame.IsVisible = false;
                    }
                }
                else
                {
                    // The overlay is not kept up offline; it is hidden before the local read.
                    stackFrame.IsVisible = false;
                    // Holds the rows stored for this appointment. This local variable hides the
                    // AddressList field for the rest of the branch.
                    var AddressList = await dbOffline.Get_ClientAddress(Shift_Summaries.shiftDetails_List[index].appointmentId);
                    // When nothing is stored, userList is not cleared and keeps its current
                    // children.
                    if (AddressList.Count > 0)
                    {
                        userList.Children.Clear();
                        foreach (var item in AddressList)
                        {
                            // Same joining and naming rules as the online path, but the visibility
                            // flags are not set here.
                            List<string> fullAddress = new List<string>();
                            if (!string.IsNullOrWhiteSpace(item.CareDeliveryAddress))
                                fullAddress.Add(item.CareDeliveryAddress);
                            if (!string.IsNullOrWhiteSpace(item.CareDeliveryAddressLine2))
                                fullAddress.Add(item.CareDeliveryAddressLine2);
                            if (!string.IsNullOrWhiteSpace(item.CareDeliveryCity))
                                fullAddress.Add(item.CareDeliveryCity);
                            if (!string.IsNullOrWhiteSpace(item.CareDeliveryState))
                                fullAddress.Add(item.CareDeliveryState);
                            if (!string.IsNullOrWhiteSpace(item.CareDeliveryCountry))
                                fullAddress.Add(item.CareDeliveryCountry);
                            if (!string.IsNullOrWhiteSpace(item.CareDeliveryZipCode))
                                fullAddress.Add(item.CareDeliveryZipCode);
                            item.ClientFullAddress = string.Join(", ", fullAddress);
                            if (!string.IsNullOrWhiteSpace(item.FirstName))
                            {
                                item.ClientFullName = item.FirstName + " " + item.LastName;
                            }

                            // Same card structure as online, with the image at index 1 of the
                            // frame content.
                            var frame = new Frame
                            {
                                HasShadow = false,
                                Padding = 10,
                                BackgroundColor = Color.White,
                                BorderColor = Color.LightGray,
                                CornerRadius = 2,
                            };
                            var Contentstack = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                            };
                            frame.Content = Contentstack;

                            var frameContentstack = new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                            };

                            if (!string.IsNullOrWhiteSpace(item.ClientFullName))
                            {
                                Grid g0 = new Grid();
                                Label l0 = new Label
                                {
                                    Text = AppResources.lblName,
                                    FontAttributes = FontAttributes.Bold,
                                    TextColor = Color.Black,
                                    FontSize = 15,
                                };
                                Label l1 = new Label
                                {
                                    Text = item.ClientFullName,
                                    TextColor = Color.Black,
                                    FontSize = 13,
                                };
                                g0.Children.Add(l0, 0, 0);
                                g0.Children.Add(l1, 1, 0);
                                g0.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
                                g0.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                frameContentstack.Children.Add(g0);
                            }

                            if (!string.IsNullOrWhiteSpace(item.RelationShip))
                            {
                                Grid g1 = new Grid();
                                Label l0 = new Label
                                {
                                    Text = AppResources.lblClientRelation,
                                    TextColor = Color.Black,
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = 15,
                                };
                                Label l1 = new Label
                                {
                                    Text = item.RelationShip,
                                    TextColor = Color.Black,
                                    FontSize = 13,
                                };
                                g1.Children.Add(l0, 0, 0);
                                g1.Children.Add(l1, 1, 0);
                                g1.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
                                g1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                frameContentstack.Children.Add(g1);
                            }
                            if (!string.IsNullOrWhiteSpace(item.ClientFullAddress))
                            {
                                Grid g2 = new Grid();
                                g2.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
                                g2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                Label l0 = new Label
                                {
                                    Text = AppResources.lblClientAddress,
                                    TextColor = Color.Black,
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = 15,
                                };
                                Label l1 = new Label
                                {
                                    Text = item.ClientFullAddress,
                                    TextColor = Color.Black,
                                    FontSize = 13,
                                };
                                g2.Children.Add(l0, 0, 0);
                                g2.Children.Add(l1, 1, 0);
                                frameContentstack.Children.Add(g2);
                            }

                            Contentstack.Children.Add(frameContentstack);

                            var checkBox2 = new Image
                            {
                                HeightRequest = 20,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                            };

                            // Same initial-state rule as online, read from the stored
                            // IsSelectedAddress and AddressType. After an offline save, the stored
                            // row marked selected is the one shown checked.
                            if (!item.IsSelectedAddress)
                            {
                                if (!string.IsNullOrWhiteSpace(item.AddressType))
                                {
                                    if (item.AddressType.Equals("self"))
                                    {
                                        if (AddressList.Where(arg => arg.IsSelectedAddress).ToList().Count > 0)
                                        {
                                            checkBox2.Source = "check_box_Unchecked.png";
                                        }
                                        else
                                        {
                                            checkBox2.Source = "check_box_Checked.png";
                                        }
                                    }
                                    else
                                        checkBox2.Source = "check_box_Unchecked.png";
                                }
                                else
                                    checkBox2.Source = "check_box_Unchecked.png";
                            }
                            else
                                checkBox2.Source = "check_box_Checked.png";

                            // The stored row becomes the frame's BindingContext, which the offline
                            // save can then use without copying.
                            frame.BindingContext = item;
                            checkBox2.GestureRecognizers.Add(tappedChecked);

                            Contentstack.Children.Add(checkBox2);
                            // Unlike the online path, these rows are not added to the AddressList
                            // field.
                            userList.Children.Add(frame);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The exception is discarded; the user sees only the overlay disappear and the
                // list as far as it got.
                stackFrame.IsVisible = false;
            }
        }

        // FOR UPDATING CLIENT ADDRESS
        async void save_Clicked(object sender, EventArgs es)
        {
            // The body starts empty and gains properties only for a checked row; the offline save
            // below treats an empty body as nothing chosen.
            var jsonBody = new JObject();
            // Default instances, replaced by the checked row's data when one is found.
            var data = new AddressListModel();
            var offlineData = new ClientMultipleAddressTable();

            // This first try only gathers the choice into jsonBody; the second try sends it or
            // stores it.
            try
            {
                // Online and offline gather from the rows the same way but copy into different
                // types, because the two load paths attach different BindingContext types.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Every row is visited. JObject.Add throws when a key is already present, so a
                    // second checked row would raise on appointmentId and the catch below would
                    // end the save.
                    for (int i = 0; i < userList.Children.Count; i++)
                    {
                        var frame = (Frame)userList.Children[i];
                        // A row counts as checked when its image source, turned to text, is "File:
                        // check_box_Checked.png". File image sources built from these names,
                        // whether by implicit string conversion or as FileImageSource, print as
                        // "File: " followed by the file name.
                        if (((((StackLayout)frame.Content).Children[1] as Image).Source).ToString().Equals("File: check_box_Checked.png"))
                        {
                            // Rows built while online carry an AddressListModel as BindingContext.
                            // Rows built from the local database are copied into one by name.
                            data = frame.BindingContext as AddressListModel
                                   ?? JsonConvert.DeserializeObject<AddressListModel>(JsonConvert.SerializeObject(frame.BindingContext));

                            // createdBy takes the shift's uuid, and careDeliveryAddressId is the
                            // Id of the chosen address.
                            jsonBody.Add("appointmentId", Shift_Summaries.shiftDetails_List[index].appointmentId);
                            jsonBody.Add("createdBy", Shift_Summaries.shiftDetails_List[index].uuid);
                            jsonBody.Add("careDeliveryAddressId", (data.Id));
                            // careClientSelfAddress is true only when addressType is exactly
                            // "self"; a blank or any other type sends false.
                            if (!string.IsNullOrWhiteSpace(data.addressType))
                            {
                                if (data.addressType.Equals("self"))
                                {
                                    jsonBody.Add("careClientSelfAddress", true);
                                }
                                else
                                {
                                    jsonBody.Add("careClientSelfAddress", false);
                                }
                            }
                            else
                            {
                                jsonBody.Add("careClientSelfAddress", false);
                            }
                        }
                    }
                }
                else
                {
                    // Same scan as the online branch, keeping the checked row in offlineData so
                    // that the stored copy below can be built from it.
                    for (int i = 0; i < userList.Children.Count; i++)
                    {
                        var frame = (Frame)userList.Children[i];
                        if (((((StackLayout)frame.Content).Children[1] as Image).Source).ToString().Equals("File: check_box_Checked.png"))
                        {
                            // Rows built while offline carry a ClientMultipleAddressTable as
                            // BindingContext. Rows built while online are copied into one by name.
                            // offlineData keeps its empty default instance when no row is checked,
                            // and the save below then stops.
                            offlineData = frame.BindingContext as ClientMultipleAddressTable
                                          ?? JsonConvert.DeserializeObject<ClientMultipleAddressTable>(JsonConvert.SerializeObject(frame.BindingContext));

                            jsonBody.Add("appointmentId", Shift_Summaries.shiftDetails_List[index].appointmentId);
                            jsonBody.Add("createdBy", Shift_Summaries.shiftDetails_List[index].uuid);
                            jsonBody.Add("careDeliveryAddressId", (offlineData.Id));
                            // Same self rule as online, read from AddressType.
                            if (!string.IsNullOrWhiteSpace(offlineData.AddressType))
                            {
                                if (offlineData.AddressType.Equals("self"))
                                {
                                    jsonBody.Add("careClientSelfAddress", true);
                                }
                                else
                                {
                                    jsonBody.Add("careClientSelfAddress", false);
                                }
                            }
                            else
                            {
                                jsonBody.Add("careClientSelfAddress", false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while building the body hides the overlay and ends the save.
                stackFrame.IsVisible = false;
                return;
            }


            // Internet access is read again for the sending step.
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // The overlay covers the page while the request runs.
                    stackFrame.IsVisible = true;
                    using (var cl = new HttpClient())
                    {
                        var contentType = "application/json";
                        // Online, the body is sent as built; when no row was checked it serializes
                        // as an empty object.
                        var finalReqJSON = JsonConvert.SerializeObject(jsonBody);
                        var request = await cl.PostAsync(Constants.baseUrl + "/PatientCheckIn/addCareDeliveryAddressForClockInOut"
                                                         , new StringContent(finalReqJSON, Encoding.UTF8, contentType));

                        // No exception is raised for the status here. The reply body is read for
                        // analytics either way, and the status code picks the alert.
                        var responseJSON = await request.Content.ReadAsStringAsync();
                        // Unlike the load, this analytics call gets the HTTP status code text
                        // rather than a response code from the body.
                        Segment_Analytics.Segment_Webservice("/PatientCheckIn/addCareDeliveryAddressForClockInOut", request.StatusCode.ToString(), responseJSON, finalReqJSON);
                        if (request.IsSuccessStatusCode)
                        {
                            // On success the alert is awaited before the page is popped, so the
                            // user dismisses it first.
                            await DisplayAlert(AppResources.alert_message, AppResources.alertUpdateClientAddress, AppResources.alert_ok);
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            // A failed status keeps the page open so that another address can be
                            // tried.
                            await DisplayAlert(AppResources.alert_message, AppResources.alertAddressNotUpdate, AppResources.alert_ok);
                        }
                        stackFrame.IsVisible = false;
                    }
                }
                else
                {
                    // Offline, an empty body means no checked row was found, so nothing is stored
                    // and the user is told the address was not updated.
                    if (!jsonBody.HasValues)
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alertAddressNotUpdate, AppResources.alert_ok);
                        return;
                    }
                    // A new row copies the chosen address and ties it to this appointment.
                    // IsSelectedAddress is set to true whatever the source row held.
                    var OfFlineAddress = new ClientMultipleAddressTable
                    {
                        AppointmentId = Shift_Summaries.shiftDetails_List[index].appointmentId,
                        AddressType = offlineData.AddressType,
                        CareDeliveryAddress = offlineData.CareDeliveryAddress,
                        CareDeliveryAddressLine2 = offlineData.CareDeliveryAddressLine2,
                        CareDeliveryCity = offlineData.CareDeliveryCity,
                        CareDeliveryCountry = offlineData.CareDeliveryCountry,
                        CareDeliveryState = offlineData.CareDeliveryState,
                        CareDeliveryZipCode = offlineData.CareDeliveryZipCode,
                        FirstName = offlineData.FirstName,
                        LastName = offlineData.LastName,
                        Id = offlineData.Id,
                        IsSelectedAddress = true,
                        UUID = offlineData.UUID,
                        RelationShip = offlineData.RelationShip
                    };
                    // The previous choice is cleared and the row is stored with IsSelectedAddress
                    // set to true, so the next offline load shows only it checked.
                    foreach (var old in (await dbOffline.Get_ClientAddress(OfFlineAddress.AppointmentId)).Where(x => x.IsSelectedAddress))
                    {
                        old.IsSelectedAddress = false;
                        await dbOffline.AddClient_Address(old);
                    }
                    await dbOffline.AddClient_Address(OfFlineAddress);
                    // The offline path reports success once the local writes return; the overlay
                    // is not shown in this branch.
                    await DisplayAlert(AppResources.alert_message, AppResources.alertUpdateClientAddress, AppResources.alert_ok);
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // Errors from the request, the database or navigation only hide the overlay; no
                // alert is shown.
                stackFrame.IsVisible = false;
            }
        }

        /// <summary>
        /// Tap handler shared by every check box image, giving radio-button behaviour: all rows are
        /// set unchecked, then the tapped one is checked.
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Failures, such as a child that is not a Frame with this layout, are swallowed and
            // leave the boxes as they were at the point of failure.
            try
            {
                // sender is the tapped Image, because the recognizer is attached to each image.
                var radio = (Image)sender;
                var selectedFrame = (Frame)((StackLayout)radio.Parent).Parent;
                var selectedIndex = userList.Children.IndexOf(selectedFrame);
                for (int i = 0; i < userList.Children.Count; i++)
                {
                    // Every image is reached as Children[1] of its frame's content stack, the
                    // layout built in GetAddressAPI.
                    var todoObject = ((((Frame)userList.Children[i]).Content) as StackLayout).Children[1] as Image;
                    // Sources are set as FileImageSource, so their text form matches the check in
                    // save_Clicked.
                    todoObject.Source = new FileImageSource
                    {
                        File = "check_box_Unchecked.png"
                    };
                }
                // The tapped image is checked last, so tapping a box that is already checked
                // leaves it checked and no tap can clear all rows.
                radio.Source = new FileImageSource
                {
                    File = "check_box_Checked.png"
                };
            }
            catch (Exception ex)
            {
            }
        }
    }
}
