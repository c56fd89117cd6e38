/*
 * A Xamarin.Forms chat page for one applied job, bound to a JobChatViewModel built from that job.
 * Users attach a picture from the gallery or camera through the platform IImagePicker service. The
 * picked bytes arrive as an "ImageSelected" message and are uploaded to blob storage. The upload
 * URL is kept in a static field and shown as a preview. Tapping a message can open its PDF link,
 * toolbar handlers go home or to notifications, and failures are reported to Segment analytics
 * rather than rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;

using Garsania.ViewModels;

using Plugin.Media.Abstractions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Garsania.Data;
using Garsania.Interfaces;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Controls;
using Garsania.Models;
using Garsania.Models.ResponseJSON;

namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class YaaHrJobMessages : ContentPage
    {
        JobChatViewModel jobChatModel;
        AppliedJobs.AllJobPostsModel selectedJob;
        /// <summary>
        /// Static, so every instance of this page shares it; it keeps the most recent upload URL
        /// until the next upload replaces it.
        /// </summary>
        public static string strAttachmentUrl = "";
        String strJobId = "";
        String CreatedBy = "";

        public YaaHrJobMessages(AppliedJobs.AllJobPostsModel selectedJob)
        {
            InitializeComponent();
            this.selectedJob = selectedJob;
            // The view model gets the same job object; the XAML bindings read from it, and the
            // page title shows the job's company name.
            jobChatModel = new JobChatViewModel(selectedJob);
            BindingContext = jobChatModel;
            this.Title = selectedJob.companyName;
        }
        public void Handle_Completed(object sender, EventArgs e)
        {
            try
            {
                // Hides the attachment preview and clears the entry after a message is completed,
                // then puts focus back so the user can type again. strAttachmentUrl is not cleared
                // here.
                this.stack_UploadImage.IsVisible = false;
                chatTextInput.Text = string.Empty;
                chatTextInput.Focus();
            }
            catch (Exception ex)
            {
                chatTextInput.Text = string.Empty;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Handle_Completed", "ChatPage");
            }
        }
        public void CloseOverlay(object sender, EventArgs es)
        {

        }

        public void Cancel_Tapped(object sender, EventArgs es)
        {
            this.stack_UploadImage.IsVisible = false;
        }
        public void OnListTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var item = (AllJobMessageListModel)e.Item;
                // A PDF opens only when both ImageUrl and PdfUrl are non-blank and PdfUrl contains
                // ".pdf". The check is case-sensitive, so "file.PDF" is ignored.
                if (!string.IsNullOrWhiteSpace(item.ImageUrl))
                {
                    if (!string.IsNullOrWhiteSpace(item.PdfUrl))
                    {
                        if (item.PdfUrl.Contains(".pdf"))
                        {
                            Device.OpenUri(new Uri(item.PdfUrl));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "OnListTapped", "ChatPage");
            }
        }
        public async void OnTakePhoto(object sender, EventArgs e)
        {
            try
            {

                var strArray = new[]
                {
                ".pdf/.Pdf"
            };
                // Only queues the action sheet; the method does not wait for the user's choice and
                // goes straight on to register the message handler below.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var strTypeAttach = await DisplayActionSheet("Add an attachment photo", "Cancel", null, "Choose Existing", "Take Photo"); // This give you the input from the user as a string

                    // The result is compared with the option labels, so Cancel or dismissing the
                    // sheet (null) does nothing.
                    if (strTypeAttach == "Choose Existing")
                    {
                        // On Android the picker gets JPEG and a newly generated file name; the iOS
                        // calls take no arguments.
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            var newFileName = SaveImageName.SetImageFileName(null);
                            DependencyService.Get<IImagePicker>().LaunchGallery(FileFormat_Enum.JPEG, newFileName);
                        }
                        else if (Device.RuntimePlatform == Device.iOS)
                        {
                            DependencyService.Get<IImagePicker>().BringUpPhotoGallery();
                        }
                    }
                    else if (strTypeAttach == "Take Photo")
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                var newFileName = SaveImageName.SetImageFileName(null);
                                DependencyService.Get<IImagePicker>().LaunchCamera(FileFormat_Enum.JPEG, newFileName);
                            }
                            else if (Device.RuntimePlatform == Device.iOS)
                            {
                                DependencyService.Get<IImagePicker>().BringUpCamera();
                            }
                        });
                    }
                });

                // Removing any earlier subscription first stops repeated taps from stacking
                // handlers. Otherwise one picked image would be uploaded once per tap.
                MessagingCenter.Unsubscribe<byte[]>(this, "ImageSelected");
                MessagingCenter.Subscribe<byte[]>(this, "ImageSelected", (args) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                      try
                      {
                        indicatorLayout.IsVisible = true;
                        // Two streams are needed: imgStream goes to the upload, while the preview
                        // factory makes a fresh stream each time it is called.
                        var imgStream = new MemoryStream(args);

                        // Shows the local bytes right away, before the upload finishes.
                        upload_image.Source = ImageSource.FromStream(() => new MemoryStream(args));

                        var serversideurl = await BlobContainer.Instance.UploadFileAsync(imgStream);

                        // The stored URL is Constants.blobImgURI followed by the name the upload
                        // returns. The preview source then switches from the local bytes to this
                        // remote URL.
                        strAttachmentUrl = Constants.blobImgURI + serversideurl;
                        upload_image.Source = strAttachmentUrl;
                        if (upload_image.Source != null)
                        {
                            upload_image.IsVisible = true;
                            stack_UploadImage.IsVisible = true;
                        }

                        // If the upload throws, this line is not reached; the catch below hides the
                        // loading overlay, because the outer catch does not cover this lambda.
                        indicatorLayout.IsVisible = false;
                      }
                      catch (Exception ex)
                      {
                          indicatorLayout.IsVisible = false;
                          Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "OnTakePhoto", "ChatPage");
                      }
                    });



                });
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "OnTakePhoto", "ChatPage");
            }
        }
        void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application app = (Application)Application.Current;
                // Replaces the whole root page with a new NavigationPage on Home_Page, so the
                // current navigation stack, this page included, is dropped.
                app.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one reports straight to the Segment client,
                // keyed by the stored mobile phone number.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "YaaHrJobMessages"));
            }
        }
        void ClickNotifications(object sender, EventArgs e)
        {

            try
            {
                // PushAsync is not awaited, so the catch only sees exceptions thrown before the
                // push returns its task.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                    .Add("Exception ", ex.StackTrace)
                    .Add("Exception Message ", ex.Message)
                    .Add("Exception Class ", "YaaHrJobMessages"));
            }
        }
    }
}
