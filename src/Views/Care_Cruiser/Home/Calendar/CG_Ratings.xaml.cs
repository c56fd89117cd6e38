/*
 * Shows one appointment taken from CalendarPage.monthly_appointments by position. The client can
 * give the caregiver a thumbs up or down with notes, or see a rating already given in read-only
 * form. For agency appointments the client can also add a drawn signature. The constructor fills
 * the header and picks read-only or editable mode, then starts GetTaskSummary, which builds the
 * completed and incomplete task lists from the server reply. RatingImages_Tapped records the
 * choice in selectedRating, and SubmitRating_Clicked posts it. Every request reads the appointment
 * through indexOfAppointment and shows the busy overlay while it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SignaturePad.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home.Calendar
{
    public partial class CG_Ratings : ContentPage
    {
        /// <summary>
        /// Position in CalendarPage.monthly_appointments. The constructor and every request read
        /// the appointment through it, so it must still point at the same entry whenever a handler
        /// runs.
        /// </summary>
        int indexOfAppointment;
        /// <summary>
        /// "" means nothing is chosen, "0" means thumbs down and "1" means thumbs up. The value is
        /// sent unchanged as the rating field, and submitting is refused while it is blank.
        /// </summary>
        string selectedRating = "";
        /// <summary>
        /// Set to true when an existing rating is loaded in the constructor or after the server
        /// accepts a new one.
        /// </summary>
        bool isRatingSubmitted;

        /// <summary>
        /// Only builds the XAML. No appointment is loaded, indexOfAppointment stays 0 and no task
        /// summary is requested.
        /// </summary>
        public CG_Ratings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// index must be a valid position in CalendarPage.monthly_appointments. The lookups below
        /// run outside any try block, so a bad index throws from the constructor.
        /// </summary>
        public CG_Ratings(int index)
        {
            selectedRating = "";
            indexOfAppointment = index;
            InitializeComponent();
            Segment_Analytics.Segment_Screen("CG Ratings");
            NavigationPage.SetBackButtonTitle(this, "Back");
            cg_name.Text = CalendarPage.monthly_appointments[index].caregiverName;
            if (!string.IsNullOrWhiteSpace(CalendarPage.monthly_appointments[index].imgUrl) && CalendarPage.monthly_appointments[index].imgUrl.Contains("https://"))
            {
                cg_image.Source = CalendarPage.monthly_appointments[index].imgUrl;
            }

            // Any non-empty stored rating switches the page to read-only mode, whatever its value.
            if (!string.IsNullOrEmpty(CalendarPage.monthly_appointments[index].rating))
            {
                //Means already rated and show in read only mode.

                try
                {
                    // This is set before the rating is parsed, so it stays true even if parsing
                    // fails below.
                    isRatingSubmitted = true;

                    //Disable Thumbs Image taps
                    thumbsUp.GestureRecognizers.Remove(ratingImages_Up);
                    // Removing both named recognizers stops the thumbs from reacting to taps, so a
                    // stored rating cannot be changed here.
                    thumbsDown.GestureRecognizers.Remove(ratingImages_Down);

                    //Check and Update Thumbs Image
                    if (double.Parse(CalendarPage.monthly_appointments[index].rating) > 0)
                    {
                        // The stored rating is parsed as a double. "1" gives 1 > 0 and lights
                        // thumbs up, while "0" or any negative value lights dislike instead. Only
                        // one image is changed, and the other keeps its XAML source.
                        thumbsUp.Source = "thumbs_up";
                    }
                    else
                    {
                        thumbsDown.Source = "dislike";
                    }

                    //Add and Make Editor Readonly
                    feedback_editor.Text = CalendarPage.monthly_appointments[index].ratingNotes;
                    // The stored notes stay visible but cannot be edited.
                    feedback_editor.IsEnabled = false;

                    //Hide Submit Button
                    stackSubmitRatings.IsVisible = false;

                }
                catch (Exception ex)
                {
                    // A rating that is not a number makes double.Parse throw. The gestures are
                    // already removed at that point, but the notes, the disabled editor and the
                    // hidden submit button are never applied.
                    Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CG_Ratings(int index)", "CG_Ratings");
                    Console.WriteLine("Rating Parsed Failed" + ex);
                }
            }
            try
            {
                // On iOS the badge goes on the second toolbar item, while on Android OnAppearing
                // uses the first. Any exception here is swallowed so the page still loads.
                if (Device.RuntimePlatform == "iOS")
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);

                    }
                }
            }
            catch (Exception)
            {
            }

            // GetTaskSummary is async void and is not awaited. The constructor returns at its
            // first await, and the summary fills in later when the response arrives.
            GetTaskSummary();
        }


        /// <summary>
        /// Works out which thumb was tapped from its image source name. The unselected images end
        /// in an underscore ("thumbs_up_", "dislike_") and the selected ones do not. The parent
        /// must be a StackLayout with thumbs up at Children[0] and dislike at Children[1]. Example:
        /// tapping thumbs up while it shows "thumbs_up_.png" sets it to "thumbs_up.png", sets the
        /// sibling to "dislike_.png" and sets selectedRating to "1".
        /// </summary>
        private void RatingImages_Tapped(object sender, EventArgs args)
        {
            Image mTappedImageView = (Image)sender;
            StackLayout parentView = (StackLayout)mTappedImageView.Parent;
            // Both dislike names contain "dislike", so this test catches either state. Any other
            // source is treated as the thumbs up image.
            if (mTappedImageView.Source.ToString().Contains("dislike"))
            {
                //Thumbs down
                if (mTappedImageView.Source.ToString().Contains("dislike_"))
                {
                    Image siblingImageView = (Image)parentView.Children[0];

                    mTappedImageView.Source = "dislike.png";
                    siblingImageView.Source = "thumbs_up_.png";
                    selectedRating = "0";
                }
                else
                {
                    // Tapping the dislike that is already selected clears the rating but leaves
                    // both images as they are. Submit will then ask the user to rate again, even
                    // though dislike still looks selected.
                    selectedRating = "";
                }
            }
            else
            {
                //Thumbs Up
                if (mTappedImageView.Source.ToString().Contains("thumbs_up_"))
                {
                    Image siblingImageView = (Image)parentView.Children[1];
                    siblingImageView.Source = "dislike_.png";
                    mTappedImageView.Source = "thumbs_up.png";
                    selectedRating = "1";
                }
                else
                {
                    // Same case for thumbs up: a second tap clears the rating but the highlighted
                    // image stays.
                    selectedRating = "";
                }
            }

        }

        private async void SubmitRating_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;

            try
            {
                // With no choice made, only an alert is shown and no request is sent.
                if (string.IsNullOrWhiteSpace(selectedRating))
                {
                    await DisplayAlert("Message", "Please rate a caregiver by tapping on smileys shown above.", "Ok");
                }
                else
                {
                    using (var cl = new HttpClient())
                    {
                        string mediaType = "application/json";
                        JObject reqJSON = new JObject();
                        reqJSON.Add("caregiverUUID", CalendarPage.monthly_appointments[indexOfAppointment].caregiverUUID);
                        reqJSON.Add("appointmentId", CalendarPage.monthly_appointments[indexOfAppointment].appointmentId);
                        reqJSON.Add("rating", selectedRating);
                        reqJSON.Add("loginUUID", Settings.CareClientId);
                        reqJSON.Add("clientLocationId", CalendarPage.monthly_appointments[indexOfAppointment].clientLocation);
                        reqJSON.Add("notes", feedback_editor.Text);
                        // The care client comes from Cruiser_Home.agencyData at
                        // Settings.indexOfClient, not from the appointment itself.
                        reqJSON.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                        cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                        // Only the exact, case-sensitive value "agency" sends ratingType "agency",
                        // and any other value sends "independent". A null appointmentType throws
                        // here and ends up in the catch below.
                        if (CalendarPage.monthly_appointments[indexOfAppointment].appointmentType.Equals("agency"))
                        {
                            reqJSON.Add("ratingType", "agency");
                        }
                        else
                        {
                            reqJSON.Add("ratingType", "independent");
                        }
                        // This serialized copy is only passed to analytics. The request body is
                        // built from reqJSON.ToString().
                        string reqJSONString = JsonConvert.SerializeObject(reqJSON);
                        var request = await cl.PostAsync(
                          Cruiser_Constants.baseURL + Cruiser_Constants.giveCaregiverRating,
                          new StringContent(reqJSON.ToString(), Encoding.UTF8, mediaType));
                        var resultString = await request.Content.ReadAsStringAsync();
                        // The body is deserialized before the status is checked. If the reply does
                        // not produce an object, reading ResponseCode throws, and the catch runs
                        // without showing the user any alert.
                        Json_GeneralResponse jsonResponse = JsonConvert.DeserializeObject<Json_GeneralResponse>(resultString);

                        Segment_Analytics.Segment_Webservice(Cruiser_Constants.giveCaregiverRating, jsonResponse.ResponseCode, resultString, reqJSONString);
                        if (request.IsSuccessStatusCode)
                        {
                            isRatingSubmitted = true;
                            await DisplayAlert("Message", "Your rating is submitted.", "Ok");
                            // A success alert is followed by popping this page, which returns to
                            // the previous screen.
                            await Navigation.PopAsync();
                        }
                        else if (request.StatusCode.Equals(HttpStatusCode.NotFound))
                        {
                            // 404 and other non-success codes both leave the page open with the
                            // choice kept, so the user can submit again.
                            await DisplayAlert("Message", "Rating submitted failed. Try Again.", "Ok");
                        }
                        else if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            // On 401 the user is told the session expired and is then logged out.
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            await DisplayAlert("Error", "Rating submitted failed. Try Again.", "Ok");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged only, with no alert. The overlay is still hidden afterwards
                // because that line sits after the catch.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "SubmitRating_Clicked(object sender, System.EventArgs e)", "CG_Ratings");
                Console.WriteLine("submitRatingException:" + ex);
            }

            overlay.IsVisible = false;
        }

        /// <summary>
        /// Runs every time the page appears, so the Android badge count refreshes, for example
        /// after returning from the notifications page. Errors are swallowed.
        /// </summary>
        protected override void OnAppearing()
        {
            try
            {
                if (Device.RuntimePlatform == "Android")
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<Interfaces.IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);

                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Asks the server for the shift tasks of this appointment. On success it appends the shift
        /// notes, a completed-task grid and an incomplete-task grid to taskSummary. It then decides
        /// whether to offer the signature button.
        /// </summary>
        private async void GetTaskSummary()
        {
            overlay.IsVisible = true;

            try
            {
                using (var cl = new HttpClient())
                {
                    JObject reqJSON = new JObject();
                    reqJSON.Add("appointmentId", CalendarPage.monthly_appointments[indexOfAppointment].appointmentId);
                    reqJSON.Add("loginUUID", Settings.CareClientId);
                    reqJSON.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    reqJSON.Add("appointmentType", CalendarPage.monthly_appointments[indexOfAppointment].appointmentType);
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    string reqJSONString = JsonConvert.SerializeObject(reqJSON);
                    var request = await cl.PostAsync(
                 Cruiser_Constants.baseURL + Cruiser_Constants.getClientsShiftTasks,
                 new StringContent(reqJSON.ToString(), Encoding.UTF8, "application/json"));
                    var resultString = await request.Content.ReadAsStringAsync();
                    Res_ClientsTaskSummary resJSON = JsonConvert.DeserializeObject<Res_ClientsTaskSummary>(resultString);
                    // resJSON is read for analytics before the status check. A reply that does not
                    // deserialize to an object throws here and skips both the summary and the
                    // signature section.
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getClientsShiftTasks, resJSON.responseCode, resultString, reqJSONString);
                    if (request.IsSuccessStatusCode)
                    {
                        Label submittedHeading = new Label { Text = AppResources.lblCompletedTask };
                        submittedHeading.TextColor = Color.FromHex("#21194c");
                        submittedHeading.FontAttributes = FontAttributes.Bold;
                        Label notSubmittedHeading = new Label { Text = AppResources.lblInCompletedTask };
                        notSubmittedHeading.TextColor = Color.FromHex("#21194c");
                        notSubmittedHeading.FontAttributes = FontAttributes.Bold;
                        Grid yesGrid = new Grid()
                        {
                            Padding = 10
                        };
                        Grid noGrid = new Grid()
                        {
                            Padding = 10
                        };
                        // These count the rows already used, so each new label goes into the next
                        // row of its grid.
                        int Yrow = 0;
                        int Nrow = 0;
                        // These new grids replace the padded ones created just above. The grids
                        // that reach the page have RowSpacing 5 and default padding.
                        yesGrid = new Grid()
                        {
                            RowSpacing = 5
                        };
                        noGrid = new Grid()
                        {
                            RowSpacing = 5
                        };
                        string shiftNotes = "";
                        foreach (var item in resJSON.appointmentList)
                        {
                            // Overwritten for every item, so only the last item's Comments is
                            // shown. With an empty list it stays "" and no notes section is added.
                            shiftNotes = item.Comments;
                            Label lbl = new Label { Text = item.SubCategoryQuestion };
                            lbl.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                            // Only the exact lowercase "yes" counts as completed. Any other
                            // status, including null or "Yes", goes to the incomplete grid.
                            if ("yes".Equals(item.ActivityStatus))
                            {
                                yesGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                                yesGrid.Children.Add(lbl, 0, Yrow);
                                Yrow += 1;
                            }
                            else
                            {
                                // A reason is appended only when both the status and the reason
                                // are non-blank. Example: status "no" with reason "asleep" shows
                                // the question text followed by a new line and "Reason: asleep". A
                                // blank status shows the question alone.
                                if (!string.IsNullOrWhiteSpace(item.ActivityStatus))
                                {
                                    lbl.Text = lbl.Text;
                                    if (!string.IsNullOrWhiteSpace(item.ActivityReason))
                                    {
                                        lbl.Text += "\nReason: " + item.ActivityReason;
                                    }
                                }
                                noGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                                noGrid.Children.Add(lbl, 0, Nrow);
                                Nrow += 1;
                            }
                        }
                        // The page order is shift notes, then completed tasks, then incomplete
                        // tasks. Each heading is added only when its grid received at least one
                        // row.
                        if (!string.IsNullOrWhiteSpace(shiftNotes))
                        {
                            Label shiftNoteLabel = new Label { Text = "Shift Notes ", FontAttributes = FontAttributes.Bold };
                            shiftNoteLabel.TextColor = Color.FromHex("#21194c");
                            Label shiftNoteDescLabel = new Label { Text = shiftNotes };
                            shiftNoteDescLabel.TextColor = Color.FromHex("#21194c");
                            taskSummary.Children.Add(shiftNoteLabel);
                            taskSummary.Children.Add(shiftNoteDescLabel);
                        }
                        if (yesGrid.Children.Count > 0)
                        {
                            taskSummary.Children.Add(submittedHeading);
                            taskSummary.Children.Add(yesGrid);
                        }
                        if (noGrid.Children.Count > 0)
                        {
                            taskSummary.Children.Add(notSubmittedHeading);
                            taskSummary.Children.Add(noGrid);
                        }
                    }
                    else if (request.StatusCode.Equals(HttpStatusCode.NotFound))
                    {
                        // 404 and every other non-success code except 401 hide the whole summary
                        // area.
                        taskSummary.IsVisible = false;
                    }
                    else if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        //session invalid
                        await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                    else
                    {
                        taskSummary.IsVisible = false;
                    }

                    //Do code for CG signature
                    if (CalendarPage.monthly_appointments[indexOfAppointment].appointmentType.Equals("agency"))
                    {
                        // This runs after any status that did not throw, including 404 and 401.
                        // For agency appointments the sign button is shown when no signature is
                        // stored, or when the stored value is exactly "No Sign". Non-agency
                        // appointments never get the button.
                        if (string.IsNullOrWhiteSpace(resJSON.careClientSignature))
                        {
                            btn_sign.IsVisible = true;
                        }
                        else
                        {
                            if (resJSON.careClientSignature.Equals("No Sign"))
                            {
                                btn_sign.IsVisible = true;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetTaskSummary()", "CG_Ratings");
                Console.WriteLine(ex);
            }

            overlay.IsVisible = false;
        }

        /// <summary>
        /// Opens the signature overlay. The signature is saved only by SaveSignClicked.
        /// </summary>
        private void BtnAddSign_Clicked(object sender, EventArgs e)
        {
            overlay_sign.IsVisible = true;
        }

        /// <summary>
        /// Closes the signature overlay without saving anything.
        /// </summary>
        private void remindLater(object sender, EventArgs e)
        {
            overlay_sign.IsVisible = false;
        }

        /// <summary>
        /// Hides the signature overlay and shows the busy overlay first. It then reads the drawn
        /// signature as a PNG, uploads it with BlobContainer, and records the resulting URL for
        /// this appointment on the server.
        /// </summary>
        private async void SaveSignClicked(object sender, EventArgs e)
        {
            try
            {
                overlay.IsVisible = true;
                overlay_sign.IsVisible = false;

                using (Stream stream = await signature_pad.GetImageStreamAsync(SignatureImageFormat.Png, true, true))
                {
                    string signatureUri;
                    // If the pad returns no stream, nothing is uploaded and no message is shown.
                    if (stream != null)
                    {
                        signatureUri = await BlobContainer.Instance.UploadSignatureAsync(stream, ".png");
                        // The upload returns a name, and the stored URL is that name appended to
                        // Constants.blobImgURI.
                        string signatureUrl = Constants.blobImgURI + signatureUri;
                        using (var cl = new HttpClient())
                        {
                            string mediaType = "application/json";
                            JObject requestJSON = new JObject();
                            requestJSON.Add("appointmentId", CalendarPage.monthly_appointments[indexOfAppointment].appointmentId);
                            requestJSON.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                            requestJSON.Add("signatureUrl", signatureUrl);
                            requestJSON.Add("loginUUID", Settings.CareClientId);
                            string reqJSON = JsonConvert.SerializeObject(requestJSON);
                            cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                            var request = await cl.PostAsync(
                              Cruiser_Constants.baseURL + Cruiser_Constants.updateCareClientShiftSign,
                              new StringContent(requestJSON.ToString(), Encoding.UTF8, mediaType));
                            var resultString = await request.Content.ReadAsStringAsync();
                            Json_GeneralResponse jsonResponse = JsonConvert.DeserializeObject<Json_GeneralResponse>(resultString);
                            Segment_Analytics.Segment_Webservice(Cruiser_Constants.updateCareClientShiftSign, jsonResponse.ResponseCode, resultString, reqJSON);
                            // On success the sign button is hidden, so the user cannot add a
                            // second signature from this page. Failures other than 401 show no
                            // message and leave the button visible.
                            if (request.IsSuccessStatusCode)
                            {
                                await DisplayAlert("Message", "Your signature is recorded and saved.", "Ok");
                                btn_sign.IsVisible = false;
                            }
                            else
                            {
                                if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                                {
                                    await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                                    Cruiser_Constants.SessionInvalidLogout();
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "SaveSignClicked(object sender, EventArgs e)", "CG_Ratings");
                Console.WriteLine(ex);
            }

            overlay.IsVisible = false;
        }

        /// <summary>
        /// Replaces the whole MainPage with a new navigation stack rooted at Cruiser_Home, so the
        /// current pages are discarded rather than popped.
        /// </summary>
        void OnClick(object sender, System.EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new Cruiser_Home())
            { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }

        /// <summary>
        /// The push is not awaited, so this handler returns before the navigation finishes.
        /// </summary>
        void ClickNotifications(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new Notification_Form());
        }
    }
}
