/*
 * Runs a Xamarin.Forms page that gathers feedback (issue text, idea text, image attachments and
 * one chosen agency contact) and posts it as JSON. The constructor starts getAgencyList, which
 * builds one tappable frame per agency; frame_Tapped looks the tapped company name up in
 * listContacts and stores its patient UUID in uuid. Attaching subscribes to an "ImageSelected"
 * message carrying image bytes, uploads them, then appends a {url, tag} object to url_array and a
 * preview with a Remove button to image_grid. The two are kept in the same order. Sending checks
 * that one text field is filled, then CallSendFeedback posts everything and returns to
 * Cruiser_Home on success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Diagnostics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.Utils;
using Garsania.Data;
using Garsania.Models.ResponseJSON;
using Garsania.LocalDB;
using Garsania.Resources;
using Garsania.Interfaces;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems.Feedbacks
{
    public partial class FeedBack : ContentPage
    {
        /// <summary>
        /// One {url, tag} object per uploaded attachment, in the same order as the previews in
        /// image_grid; Button_Remove_Clicked removes by a grid index, so both must be appended and
        /// removed together.
        /// </summary>
        JArray url_array = new JArray();
        /// <summary>
        /// Sent as clientUUID. It stays empty until a contact frame is tapped, so feedback sent
        /// without a pick carries an empty string.
        /// </summary>
        string uuid = "";
        /// <summary>
        /// Filled by getAgencyList and searched by company name in frame_Tapped to find the patient
        /// UUID.
        /// </summary>
        public List<Agencylist> listContacts = new List<Agencylist>();

        /// <summary>
        /// Replaces the whole main page with a new navigation stack rooted at Cruiser_Home;
        /// returning true stops the default back handling from also popping this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White
            };
            return true;
        }
       
        /// <summary>
        /// Does the same root replacement as the hardware back button, so this page is dropped
        /// rather than popped.
        /// </summary>
        private void OnClick(System.Object sender, EventArgs e)
        {         
                Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };      
        }

        /// <summary>
        /// Pushes onto the current stack, so going back from notifications returns to this page
        /// with its entered text and attachments.
        /// </summary>
        void ClickNotifications(System.Object sender, System.EventArgs e) =>
        Navigation.PushAsync(new Notification_Form());

        public FeedBack()
        {
            InitializeComponent();
            Segment_Analytics.Segment_Screen("Feedback");
           
            // The badge sits on toolbar item 1 on iOS and is set once here; Android sets item 0 in
            // OnAppearing instead.
            if (Device.RuntimePlatform == "iOS")
            {
                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
            }
            // Not awaited: the request runs after the constructor returns, and the overlay it
            // shows stays up until the call completes.
            getAgencyList();



        }

        async void Handle_Attach_Clicked(object sender, System.EventArgs e)
        {
            // Dropping any earlier subscription first keeps repeated attach taps from stacking
            // handlers, which would upload one picked image several times.
            MessagingCenter.Unsubscribe<byte[]>(this,"ImageSelected");
            overlay.IsVisible = true;
            // The action sheet is only queued here, so the subscription below is registered before
            // the user picks a source.
            Device.BeginInvokeOnMainThread(ImageSelectionAction);
            // The picker publishes the image bytes themselves as the message sender, which is why
            // the handler's argument is the byte array.
            MessagingCenter.Subscribe<byte[]>(this, "ImageSelected", args =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {       
                    try
                    {
                    var stream = new MemoryStream(args);
                    // The upload returns a blob name, and the full image address is
                    // Constants.blobImgURI plus that name.
                    string uri = await BlobContainer.Instance.UploadFileAsync(stream);
                    string path = Constants.blobImgURI + uri;
                    loadingLabel.Text = "uploading your attachment";
                    JObject tempJo = new JObject();
                    tempJo.Add("url", Constants.blobImgURI + uri);
                    tempJo.Add("tag", "");
                    // The URL is stored before the preview is placed, so both lists grow by one
                    // for each successful upload.
                    url_array.Add(tempJo);

                    //grid
                    StackLayout stackLayout = new StackLayout() { Spacing = 0 };
                    Frame frame = new Frame
                    {
                        Padding = 5,
                        BorderColor = Color.FromHex("#393f4d"),
                    };
                    Image image = new Image
                    {
                        HeightRequest = 50,
                        Source = path,
                    };
                    Button button = new Button() {
                        Text = "Remove",
                        TextColor = Color.Red, HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.White };
                    button.Clicked += Button_Remove_Clicked;
                    frame.Content = image;
                    stackLayout.Children.Add(frame);
                    stackLayout.Children.Add(button);
                    // Previews go three per row, with the child count before the add choosing the
                    // cell: row = count / 3, columns filled in the order 0, 2, 1. For example,
                    // with 4 existing previews, 4 % 3 = 1 puts the new one in column 2 of row 1. A
                    // row definition is added only when a new row starts.
                    if (image_grid.Children.Count % 3 == 0)
                    {
                        image_grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                        image_grid.Children.Add(stackLayout, 0, image_grid.Children.Count / 3);

                    }
                    else if (image_grid.Children.Count % 3 == 1)
                    {
                        image_grid.Children.Add(stackLayout, 2, image_grid.Children.Count / 3);
                    }
                    else if (image_grid.Children.Count % 3 == 2)
                    {
                        image_grid.Children.Add(stackLayout, 1, image_grid.Children.Count / 3);
                    }
                    loadingLabel.Text = "Loading...";
                    }
                    catch (Exception error)
                    {
                        // On a failed upload nothing is added to url_array or the grid, so their
                        // indices stay matched.
                        Segment_Analytics.Segment_Exception(error.Message, error.StackTrace, "Handle_Attach_Clicked()", "FeedBack");
                        loadingLabel.Text = "Loading...";
                    }
                });

            });

            // Nothing above is awaited, so the overlay is hidden again right away, before the
            // picker returns or any upload runs.
            overlay.IsVisible = false;

        }
        /// <summary>
        /// Maps the action-sheet choice to the platform picker. Cancel, or dismissing the sheet,
        /// matches neither branch and does nothing, while the "ImageSelected" subscription stays
        /// registered.
        /// </summary>
        async void ImageSelectionAction()
        {
            string result = await this.DisplayActionSheet("Please select an action to proceed", "Cancel", null, "Pick from Gallery", "Open Camera");

            if (result == "Pick from Gallery")
            {
                if (Device.RuntimePlatform == "Android")
                {
                    // Android's picker takes a format and a file name from SaveImageName; the iOS
                    // calls take neither.
                    string file_name = SaveImageName.SetImageFileName(null);
                    DependencyService.Get<IImagePicker>().LaunchGallery(FileFormat_Enum.JPEG,file_name);
                }
                else if (Device.RuntimePlatform == "iOS")
                {
                    DependencyService.Get<IImagePicker>().BringUpPhotoGallery();
                }
            }
            else if (result == "Open Camera")
            {
              

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        string file_name = SaveImageName.SetImageFileName(null);
                        DependencyService.Get<IImagePicker>().LaunchCamera(FileFormat_Enum.JPEG,file_name);
                    }
                    else if (Device.RuntimePlatform == "iOS")
                    {
                        DependencyService.Get<IImagePicker>().BringUpCamera();
                    }
                });

            }
        }

        /// <summary>
        /// Shows the field's caption label only while the issue box holds text.
        /// </summary>
        void Handle_Issue_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (issues.Text.Length > 0)
            {
                lbl_issues.IsVisible = true;
            }
            else
            {
                lbl_issues.IsVisible = false;
            }
        }
        /// <summary>
        /// Same caption toggle as the issue field, for the idea box.
        /// </summary>
        void Handle_Feature_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (features.Text.Length > 0)
            {
                lbl_feature.IsVisible = true;
            }
            else
            {
                lbl_feature.IsVisible = false;
            }
        }
        void Button_Remove_Clicked(object sender, EventArgs e)
        {
            var button = (Button)sender;
            var stack = (StackLayout)button.Parent;
            // The preview's position in the grid is also its attachment's position in url_array,
            // so the same index removes the matching URL.
            int index = image_grid.Children.IndexOf(stack);
            image_grid.Children.Remove(stack);
            url_array.RemoveAt(index);
            var temp = image_grid.Children;
            // Rows are rebuilt from scratch so that removing one preview closes the gap; each
            // remaining child i is placed at row i / 3 and column 0, 2 or 1 for i % 3 = 0, 1, 2,
            // the same pattern used when adding. For example, removing the first of four previews
            // moves the other three into row 0.
            image_grid.RowDefinitions.Clear();
            for (int i = 0; i < temp.Count; i++)
            {
                if (i % 3 == 0)
                {
                    image_grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    image_grid.Children.Add(temp[i], 0, i / 3);

                }
                else if (i % 3 == 1)
                {
                    image_grid.Children.Add(temp[i], 2, i / 3);
                }
                else if (i % 3 == 2)
                {
                    image_grid.Children.Add(temp[i], 1, i / 3);
                }
            }

        }

        private void Handle_Clicked(object sender, EventArgs e)
        {
            // Opens the list of earlier feedback on top of this page.
            Navigation.PushAsync(new PastFeedbacks());
        }

        async void btnSendFeedback(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Feedback needs at least one of the two text fields to have non-whitespace
                // content; the attachments and the chosen contact alone are not enough.
                if (string.IsNullOrWhiteSpace(issues.Text) &&
                   string.IsNullOrWhiteSpace(features.Text))
                {
                    await DisplayAlert("Message", "Please enter atleast one, issue or idea, for feedback", "Ok");
                    return;
                }
                else
                {
                    await CallSendFeedback();
                }
            }
            catch (Exception)
            { 
        
            }
        }

        /// <summary>
        /// Builds the request from the page's state: the login and session come from Settings, the
        /// chosen contact from uuid and the attachments from url_array. The result shown to the
        /// user depends on the HTTP status alone.
        /// </summary>
        public async Task CallSendFeedback()
        {
            overlay.IsVisible = true;
            try
            {
                using HttpClient client = new HttpClient();
                string content = "application/json";
                JObject jsonObject = new JObject();
                jsonObject.Add("loginUUID", Settings.CareClientId);
                jsonObject.Add("clientUUID", uuid);
                jsonObject.Add("likes", "");
                jsonObject.Add("feedbackBy", "CareHubApp");
                // clientName is filled with the stored mobile phone number.
                jsonObject.Add("clientName", Settings.MobilePhone);
                jsonObject.Add("issue", issues.Text);
                jsonObject.Add("suggest", features.Text);
                jsonObject.Add("attachment", url_array);
                // The session id goes into Authorization as-is, with no scheme prefix.
                client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                HttpResponseMessage httpResponse = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.sendFeedback, new StringContent(jsonObject.ToString(), Encoding.UTF8, content));
                // This serialized copy of the request is used only for the analytics log call.
                string json_Request = JsonConvert.SerializeObject(jsonObject);
                var jsonResult = await httpResponse.Content.ReadAsStringAsync();
                // The response body is parsed before the status code is checked. A body that is
                // empty or not JSON leaves the response code empty, and the status code still decides.
                Json_GeneralResponse objResponseListOfActivities = null;
                try
                {
                    objResponseListOfActivities = JsonConvert.DeserializeObject<Json_GeneralResponse>(jsonResult);
                }
                catch (JsonException)
                {
                }
                string res_code = objResponseListOfActivities?.ResponseCode ?? "";

                overlay.IsVisible = false;
                Segment_Analytics.Segment_Webservice(Cruiser_Constants.sendFeedback, res_code, jsonResult, json_Request);
                // Success replaces the main page, which discards this page's entered text and
                // attachments; other statuses keep the page so the user can retry.
                if (httpResponse.IsSuccessStatusCode)
                {
                    await DisplayAlert("Message", "Thank you for your feedback.", "Ok");
                    Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
                    {
                        BarBackgroundColor = Color.FromHex("#393f4d"),
                        BarTextColor = Color.White
                    };

                }
                else
                 if (httpResponse.StatusCode.Equals(HttpStatusCode.Unauthorized))
                {
                    await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                    // A 401 means the session has expired: the user is told, then logged out.
                    Cruiser_Constants.SessionInvalidLogout();


                }
                else
                {
                    await DisplayAlert("Message", "Your feedback is not submitted please try again.", "Ok");
                }
            }
            catch (Exception error)
            {
                Segment_Analytics.Segment_Exception(error.Message, error.StackTrace, "CallSendFeedback()", "FeedBack");
                overlay.IsVisible = false;
                await DisplayAlert("Error", "Feedback Not working,please try again.", "Ok");

            }
            // Runs after both the normal and the error paths, so the overlay ends hidden either
            // way.
            overlay.IsVisible = false;

        }

        /// <summary>
        /// Runs each time the page becomes visible, so on Android the badge count is refreshed
        /// after returning from pushed pages such as notifications.
        /// </summary>
        protected override void OnAppearing()
        {

            if (Device.RuntimePlatform == "Android")
            {
                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
            }
        }

        /// <summary>
        /// Fetches the agencies tied to the stored phone number and login. Any failure in the
        /// request, the parsing or the UI building lands in the catch, which only logs, so the
        /// contact list then stays hidden.
        /// </summary>
        public async Task getAgencyList()
        {
            overlay.IsVisible = true;
            try
            {
                using HttpClient client = new HttpClient();

                string content = "application/json";
                JObject jsonObject = new JObject();
                jsonObject.Add("mobileNumber", Settings.MobilePhone);
                jsonObject.Add("loginUUID", Settings.CareClientId);


                client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);

                HttpResponseMessage httpResponse = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getCallAgencyList, new StringContent(jsonObject.ToString(), Encoding.UTF8, content));
                string json_Request = JsonConvert.SerializeObject(jsonObject);
                var jsonResult = await httpResponse.Content.ReadAsStringAsync();
                // Unlike CallSendFeedback, this parse has no local guard; a body that cannot be
                // read as this type throws into the outer catch.
                var objResponse_Version = JsonConvert.DeserializeObject<JsonResponseAgencyData>(jsonResult);
                string res_code = objResponse_Version.ResponseCode;
                Segment_Analytics.Segment_Webservice(Constants.getCallAgencyList, res_code, jsonResult, json_Request);


                if (httpResponse.IsSuccessStatusCode)
                {
                    // The contact containers become visible only on a successful status; on other
                    // statuses besides 401, no message is shown.
                    stackContacts.IsVisible = true;
                    contact_View.IsVisible = true;

                    foreach (var contact in objResponse_Version.list)
                    {
                        Agencylist data = new Agencylist();
                        data.companyName = contact.companyName;
                        data.patientUUID = contact.patientUUID;
                        listContacts.Add(data);

                        // ClassId holds the company name, and frame_Tapped uses it as the lookup
                        // key into listContacts.
                        Frame frame = new Frame
                        {
                            BorderColor = Color.FromHex("#21194c"),
                            Padding = 10,
                            HasShadow = false,
                            Margin = 10,
                            ClassId = contact.companyName
                        };

                        StackLayout column = new StackLayout() { Orientation = StackOrientation.Horizontal };
                        Label nameLabel = new Label() { Text = contact.companyName, VerticalTextAlignment = TextAlignment.Center };
                        nameLabel.VerticalOptions = LayoutOptions.Center;
                        nameLabel.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                        nameLabel.FontAttributes = FontAttributes.Bold;
                        nameLabel.FontSize = 20;
                        nameLabel.Margin = new Thickness(6, 1, 0, 0);
                        // The second label reads "As " followed by last name then first name.
                        Label descrp = new Label() {
                            Text = "As " + contact.LastName + " " + contact.FirstName,
                            VerticalTextAlignment = TextAlignment.Center
                        };
                        descrp.VerticalOptions = LayoutOptions.Center;
                        descrp.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                        descrp.FontSize = 16;
                        descrp.Margin = new Thickness(6,0,0, 0);

                        column.Children.Add(nameLabel);
                        column.Children.Add(descrp);

                        frame.Content = column;
                        stackContacts.Children.Add(frame);
                        var tapGestureRecognizer = new TapGestureRecognizer();

                        tapGestureRecognizer.Tapped += frame_Tapped;

                        frame.GestureRecognizers.Add(tapGestureRecognizer);
                    }


                }
                else if (httpResponse.StatusCode.Equals(HttpStatusCode.Unauthorized))
                {
                    await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                    Cruiser_Constants.SessionInvalidLogout();


                }


            }
            catch (Exception error)
            {
                Segment_Analytics.Segment_Exception(error.Message, error.StackTrace, " getAgencyList()", "FeedBack");
                 
            }
            overlay.IsVisible = false;

        }
        private void frame_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Choosing a contact hides the contact list.
                overlay.IsVisible = false;
                stackContacts.IsVisible = false;
                contact_View.IsVisible = false;




                string name = ((Frame)sender).ClassId;
                // There is no break, so if two agencies share a company name the last match in
                // listContacts sets uuid; with no match, uuid keeps its earlier value.
                foreach (Agencylist template in listContacts)
                {
                    if (template.companyName.Equals(name))
                    {
                        uuid = template.patientUUID;

                    }
                }

            }
            catch (Exception error)
            {
                Segment_Analytics.Segment_Exception(error.Message, error.StackTrace, "frame_Tapped(object sender, EventArgs e)", "FeedBack");
                 
            }



        }

    }
}
