/*
 * Code-behind for a chat page that creates its own view model, binds it and passes chat-control
 * events to it. Sending copies the typed text into the view model, awaits the model query, then
 * clears the editor and the stored input. The rating buttons swap the thumb images and set the
 * rating to 5 or 0, and tapping a hyperlink message opens its URL in the system browser.
 */
using Syncfusion.XForms.Chat;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatBotView : ContentPage
    {
        #region Private Members
        

        private Garsania.ViewModels.ChatBotViewModel chatBotViewModel;
        #endregion


        #region Constructor
        public ChatBotView()
        {
            InitializeComponent();
            
            // Each page instance builds its own view model, so state such as the rating does not
            // outlast the page.
            chatBotViewModel = new Garsania.ViewModels.ChatBotViewModel();
            this.BindingContext =  chatBotViewModel;
        }
        #endregion


        #region Events


        private async void SfChat_SendMessage(object sender, SendMessageEventArgs e)
        {
            e.Handled = true;
            chatBotViewModel.InputValue = e.Message.Text;
            await chatBotViewModel.askQuestionFromGPTModel();
            // Clearing runs only after the awaited query completes, so the typed text stays
            // visible while the answer is pending.
            sfChat.Editor.Text = string.Empty;
            chatBotViewModel.InputValue = string.Empty;
        }

        void Close_Clicked(object sender, System.EventArgs es)
        {
            // Only hides the rating view; the current Rating value is left unchanged.
            chatBotViewModel.IsRatingView = false;
        }

        void ThumbsUp_Clicked(object sender, System.EventArgs e)
        {
            // Both images are set on each tap, so only the chosen thumb shows its selected image.
            imgUp.Source = "thumbs_up.png";
            imgDown.Source = "dislike_.png";
            chatBotViewModel.Rating = 5;
        }
        void ThumbsDown_Clicked(object sender, System.EventArgs e)
        {
            imgUp.Source = "thumbs_up_.png";
            imgDown.Source = "dislike.png";
            chatBotViewModel.Rating = 0;
        }
        async void sfChat_MessageTapped(object sender, MessageTappedEventArgs e)
        {
            try
            {

                var hyperlinkMessage = e.Message as HyperlinkMessage;
                // Taps on messages that are not hyperlink messages do nothing.
                if (hyperlinkMessage != null)
                {
                    var uri = hyperlinkMessage.Url;
                    await Browser.OpenAsync(uri, new BrowserLaunchOptions
                    {
                        LaunchMode = BrowserLaunchMode.SystemPreferred,
                        TitleMode = BrowserTitleMode.Show,
                        PreferredToolbarColor = Color.FromHex("#393f4d"),
                        PreferredControlColor = Color.White
                    });
                }

            }
            catch (Exception ex)
            {
            }
        }

        #endregion



    }
}
