/*
 * Builds the last part of a four-word sentence, reads the sentence aloud and steps between four
 * panels, using fields shared with the rest of the page (firstSentence to forthSentence,
 * isSkipPress, communicationVModel). A drop on the fourth slot copies the dragged tile's image and
 * colour and takes its label text as the fourth word. It re-enables every fruit tile, dims the
 * used one, joins the four words into communicationVModel.Sentence and locks the first three
 * columns. The speaker button passes that Sentence to Xamarin.Essentials TextToSpeech, taking the
 * locale from the picker or from Settings.SelectedLanguage. Speech failures are sent to Segment
 * analytics. The other handlers switch which panel is visible and show or hide each column and its
 * Next control.
 */
using Garsania.LocalDB;
using Segment;
using Segment.Model;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class SentencesCommunicationView : ContentPage
    {
        void OnDragOver4(object sender, DropEventArgs e)
        {
            // The drag data holds the dragged tile's Image under the key "Layout".
            var pass = (Image)e.Data.Properties["Layout"];
            if (pass != null)
            {
                if (!pass.Source.ToString().Equals("File: square.png"))
                {
                    // The dragged Image sits in a StackLayout inside the tile's Frame. That Frame
                    // gives the colour to copy and is the one dimmed below.
                    var parent = (((pass.Parent) as StackLayout).Parent) as Frame;

                    ((Frame)(((sender as Element).Parent) as Image).Parent).BackgroundColor = parent.BackgroundColor;
                    // Each of the following blocks restores one fruit tile that an earlier drop
                    // disabled, bringing back its enabled state and its own picture, so every tile
                    // can be picked again.
                    if (fmWatermelon.IsEnabled == false)
                    {
                        fmWatermelon.IsEnabled = true;
                        // Opacity is clamped to the range 0 to 1, so 10 shows the tile fully
                        // opaque.
                        fmWatermelon.Opacity = 10;
                        imgWatermelon.Source = "watermelon.png";
                    }
                    if (fmApple.IsEnabled == false)
                    {
                        fmApple.IsEnabled = true;
                        fmApple.Opacity = 10;
                        imgApple.Source = "apple.png";
                    }
                    if (fmPineapple.IsEnabled == false)
                    {
                        fmPineapple.IsEnabled = true;
                        fmPineapple.Opacity = 10;
                        imgPineapple.Source = "pineapple.png";
                    }
                    if (fmBanana.IsEnabled == false)
                    {
                        fmBanana.IsEnabled = true;
                        fmBanana.Opacity = 10;
                        imgBanana.Source = "icon_banana.png";
                    }
                    if (fmStrawberry.IsEnabled == false)
                    {
                        fmStrawberry.IsEnabled = true;
                        fmStrawberry.Opacity = 10;
                        imgStrawberry.Source = "strawberry.png";
                    }
                    if (fmKiwi.IsEnabled == false)
                    {
                        fmKiwi.IsEnabled = true;
                        fmKiwi.Opacity = 10;
                        imgKiwi.Source = "kiwi.png";
                    }
                    if (fmOrange.IsEnabled == false)
                    {
                        fmOrange.IsEnabled = true;
                        fmOrange.Opacity = 10;
                        imgOrange.Source = "ic_orange.png";
                    }
                    if (fmGrapes.IsEnabled == false)
                    {
                        fmGrapes.IsEnabled = true;
                        fmGrapes.Opacity = 10;
                        imgGrapes.Source = "ic_grapes.png";
                    }
                    if (fmPear.IsEnabled == false)
                    {
                        fmPear.IsEnabled = true;
                        fmPear.Opacity = 10;
                        imgPear.Source = "ic_pear.png";
                    }
                    // The dragged tile is disabled and dimmed to 0.3 so it cannot be dropped
                    // twice. The restore blocks above bring it back on a later drop only if it is
                    // one of the nine fruit tiles.
                    parent.IsEnabled = false;
                    parent.Opacity = 0.3;
                    imgDown4.Source = pass.Source;
                    // The word shown under the tile is the second child of the StackLayout that
                    // holds the tile Frame.
                    Label lblppp = (Label)(((parent.Parent) as StackLayout).Children[1]);
                    forthSentence = lblppp.Text;

                    communicationVModel.Sentence = firstSentence + " " + secondSentence + " " + thirdSentence + " " + forthSentence;
                    imgSpeaker.Source = "ic_sound.png";
                    pass.Source = "square.png";

                    // Once the fourth word is set, the first three columns and their drop images
                    // are disabled, so earlier words cannot change behind the built sentence.
                    fmColumn1.IsEnabled = false;
                    fmColumn2.IsEnabled = false;
                    fmColumn3.IsEnabled = false;
                    imgDown1.IsEnabled = false;
                    imgDown2.IsEnabled = false;
                    imgDown3.IsEnabled = false;
                    // Handled tells the drag system that this target has taken the drop itself.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Reads communicationVModel.Sentence aloud at volume 0.95. Any exception is caught and
        /// tracked rather than shown to the user.
        /// </summary>
        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (communicationVModel.LocalesList != null)
                {
                    // Index 0 is not treated as a locale choice. Only a later entry makes the
                    // picked text the locale name.
                    if (pickLanguage.SelectedIndex > 0)
                    {
                        var locale = communicationVModel.LocalesList.Single(l => l.Name == pickLanguage.SelectedItem.ToString());
                        await TextToSpeech.SpeakAsync(communicationVModel.Sentence, new SpeechOptions()
                        {
                            Locale = communicationVModel.LocalesList.Single(l => l.Name == pickLanguage.SelectedItem.ToString()),
                            Volume = 0.95f
                        });
                    }
                    else
                    {
                        // On Android the engine's default voice is used and no locale is looked
                        // up.
                        if (Device.RuntimePlatform == "Android")
                        {
                            await TextToSpeech.SpeakAsync(communicationVModel.Sentence, new SpeechOptions()
                            {
                                Volume = 0.95f
                            });
                        }
                        else
                        {
                            // On other platforms, an empty or missing saved language means the
                            // default voice is used.
                            if (!string.IsNullOrWhiteSpace(Settings.SelectedLanguage))
                            {
                                // "en-US" uses the default voice. Any other saved language is
                                // matched against each locale's Language code.
                                if (Settings.SelectedLanguage.Equals("en-US"))
                                {
                                    await TextToSpeech.SpeakAsync(communicationVModel.Sentence, new SpeechOptions()
                                    {
                                        Volume = 0.95f
                                    });
                                }
                                else
                                {
                                    // Again Single needs exactly one locale with this Language
                                    // value, or it throws InvalidOperationException.
                                    var locale = communicationVModel.LocalesList.Single(l => l.Language == Settings.SelectedLanguage.ToString());
                                    await TextToSpeech.SpeakAsync(communicationVModel.Sentence, new SpeechOptions()
                                    {
                                        Locale = locale,
                                        Volume = 0.95f
                                    });
                                }
                            }
                            else
                            {
                                await TextToSpeech.SpeakAsync(communicationVModel.Sentence, new SpeechOptions()
                                {
                                    Volume = 0.95f
                                });
                            }
                        }
                    }
                }
                else
                {
                    // Same choice of voice as above, used when no locale list has been loaded.
                    if (Device.RuntimePlatform == "Android")
                    {
                        await TextToSpeech.SpeakAsync(communicationVModel.Sentence, new SpeechOptions()
                        {
                            Volume = 0.95f
                        });
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(Settings.SelectedLanguage))
                        {
                            if (Settings.SelectedLanguage.Equals("en-US"))
                            {
                                await TextToSpeech.SpeakAsync(communicationVModel.Sentence, new SpeechOptions()
                                {
                                    Volume = 0.95f
                                });
                            }
                            else
                            {
                                var locale = communicationVModel.LocalesList.Single(l => l.Language == Settings.SelectedLanguage.ToString());
                                await TextToSpeech.SpeakAsync(communicationVModel.Sentence, new SpeechOptions()
                                {
                                    Locale = locale,
                                    Volume = 0.95f
                                });
                            }
                        }
                        else
                        {
                            await TextToSpeech.SpeakAsync(communicationVModel.Sentence, new SpeechOptions()
                            {
                                Volume = 0.95f
                            });
                        }
                    }
                }
            }
            catch (InvalidOperationException exx)
            {
                // Records the failure against the user's phone number, together with the sentence
                // and the saved language.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                    {
                      { "User Email", Settings.Email },
                     { "Sentence" ,communicationVModel.Sentence},
                       {"Exception Class","SentencesCommunicationView/ImageButton_Clicked" },
                        { "Exception Message",exx.Message},
                    {"Exception",exx.StackTrace},
                    {"Language",Settings.SelectedLanguage}
                    });
            }
            catch (Exception ex)
            {
                // Any other failure is tracked the same way, without the language.
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                    {
                      { "User Email", Settings.Email },
                     { "Sentence" , communicationVModel.Sentence},
                     {"Exception Class","SentencesCommunicationView/ImageButton_Clicked" },
                    { "Exception Message",ex.Message},
                    {"Exception",ex.StackTrace}

                    });
            }
        }

        /// <summary>
        /// Jumps straight from the third panel to the fourth. isSkipPress records the skip, column
        /// 3 is shown and the fourth column is hidden.
        /// </summary>
        void Skip3rdViewTapped(object sender, EventArgs e)
        {
            try
            {
                isSkipPress = true;
                FirstView.IsVisible = false;
                SecondView.IsVisible = false;
                ThirdView.IsVisible = false;
                ForthView.IsVisible = true;
                fmColumn3.IsVisible = true;
                fmColumn4.IsVisible = false;
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Properties
                    {
                      { "User Email", Settings.Email },
                     { "Sentence" , communicationVModel.Sentence},
                     {"Exception Class","SentencesCommunicationView/Skip3rdViewTapped" },
                    { "Exception Message",ex.Message},
                    {"Exception",ex.StackTrace}

                    });
            }
        }

        /// <summary>
        /// The Back and Next handlers keep exactly one of the four panels visible. Any exception
        /// while switching is ignored.
        /// </summary>
        void BackFrom4thView(object sender, EventArgs es)
        {
            try
            {
                FirstView.IsVisible = false;
                SecondView.IsVisible = false;
                ThirdView.IsVisible = true;
                ForthView.IsVisible = false;
            }
            catch (Exception)
            {

            }
        }

        void BackFrom3rdView(object sender, EventArgs es)
        {
            try
            {
                FirstView.IsVisible = false;
                SecondView.IsVisible = true;
                ThirdView.IsVisible = false;
                ForthView.IsVisible = false;
            }
            catch (Exception)
            {

            }
        }

        void BackFrom2ndView(object sender, EventArgs es)
        {
            try
            {
                FirstView.IsVisible = true;
                SecondView.IsVisible = false;
                ThirdView.IsVisible = false;
                ForthView.IsVisible = false;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Moving on also reveals the next word column and hides that panel's Next control until a
        /// drop finishes (see DragGestureRecognizer_DropCompleted).
        /// </summary>
        void NextFrom1stView(object sender, EventArgs es)
        {
            try
            {
                FirstView.IsVisible = false;
                SecondView.IsVisible = true;
                ThirdView.IsVisible = false;
                ForthView.IsVisible = false;
                fmColumn2.IsVisible = true;
                stackNext2.IsVisible = false;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Same step from the second panel to the third, revealing column 3 and hiding its Next
        /// control.
        /// </summary>
        void NextFrom2ndView(object sender, EventArgs es)
        {
            try
            {
                FirstView.IsVisible = false;
                SecondView.IsVisible = false;
                ThirdView.IsVisible = true;
                ForthView.IsVisible = false;
                fmColumn3.IsVisible = true;
                stackNext3.IsVisible = false;
            }
            catch (Exception)
            {

            }
        }
        void NextFrom3rdView(object sender, EventArgs es)
        {
            try
            {
                FirstView.IsVisible = false;
                SecondView.IsVisible = false;
                ThirdView.IsVisible = false;
                ForthView.IsVisible = true;
                // Clears any flag left by Skip3rdViewTapped, because this is the normal path into
                // the fourth panel.
                isSkipPress = false;
                if (!isSkipPress)
                {
                    // On the normal path the fourth column is shown so a fourth word can be
                    // dropped.
                    fmColumn4.IsVisible = true;
                }
                else
                {
                    imgSpeaker.Source = "ic_sound.png";
                }
                // Hides the third panel's Next control again.
                stackNext3.IsVisible = false;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// After any drag ends, the first panel's Next control is shown, plus the one for panel 2
        /// or panel 3 if that panel is visible. SecondView is checked first, and the fourth panel
        /// has no Next control to show.
        /// </summary>
        private void DragGestureRecognizer_DropCompleted(object sender, DropCompletedEventArgs e)
        {
            stackNext1.IsVisible = true;
            if (SecondView.IsVisible)
            {
                stackNext2.IsVisible = true;
            }
            else if (ThirdView.IsVisible)
            {
                stackNext3.IsVisible = true;
            }
        }
    }
}
