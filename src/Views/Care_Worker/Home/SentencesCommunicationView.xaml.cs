/*
 * Builds a picture sentence by drag and drop. Each card carries its Image in the drag data, and
 * three drop handlers place it into sentence slots 1 to 3. A drop copies the card picture into the
 * slot, takes the word from the card's label, rebuilds the view model's Sentence from the four
 * word fields, and passes the slot number and picture to ShowImgPhraseSentenceController. The
 * dropped card is then dimmed, disabled and blanked to square.png, and used cards are restored:
 * every group for slot 1, verbs for slot 2, and numbers (plus fruits after a skip) for slot 3.
 * Drops into slots 2 and 3 lock the earlier columns, and the constructor fills a language picker
 * from the device's speech locales.
 */
using System;
using System.IO;
using Garsania.Controllers.Care_Worker.Home;
using Garsania.Models;
using Garsania.Resources;
using Garsania.Views.Care_Worker.Home.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Garsania.Controllers.Care_Worker.Home.CommunicationController;

namespace Garsania.Views.Care_Worker.Home
{
    public partial class SentencesCommunicationView : ContentPage
    {
        /// <summary>
        /// Set as the BindingContext in the constructor; LoadLocales writes LocalesList on it and
        /// every drop handler writes Sentence on it.
        /// </summary>
        SentenceCommunicationVModel communicationVModel = new SentenceCommunicationVModel();
        // The four words of the sentence, one per slot.
        string firstSentence = "", secondSentence = "", thirdSentence = "", forthSentence = "";
        // Set when the numbers view is skipped, so a fruit goes into slot 3.
        bool isSkipPress;

        public SentencesCommunicationView()
        {
            // Must run before LoadLocales, because LoadLocales adds items to pickLanguage, which
            // InitializeComponent creates.
            InitializeComponent();
            BindingContext = communicationVModel;
            // LoadLocales is async void, so the constructor returns before the locales arrive and
            // the picker holds only the placeholder entry until then.
            LoadLocales();
        }

        /// <summary>
        /// Fills the language picker with the device's speech locales. Index 0 is the "no choice"
        /// entry that ImageButton_Clicked skips.
        /// </summary>
        private async void LoadLocales()
        {
            // Added before the await so that it sits at index 0 even when the locale lookup
            // throws.
            pickLanguage.Items.Add(AppResources.appsettings_selectLanguage);
            try
            {
                // Names are added in LocalesList order after the placeholder, so picker index n
                // matches LocalesList[n - 1].
                communicationVModel.LocalesList = await TextToSpeech.GetLocalesAsync();
                foreach (var locale in communicationVModel.LocalesList)
                {
                    pickLanguage.Items.Add(locale.Name);
                }
            }
            catch (Exception ex)
            {
                // The error is reported to Segment under the stored phone number and is not
                // rethrown, so the picker is left with only the placeholder entry.
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties
                {
                    { "Exception Class", "SentencesCommunicationView/LoadLocales" },
                    { "Exception Message", ex.Message },
                    { "Exception", ex.StackTrace }
                });
            }
        }

        /// <summary>
        /// A card drag carries the card's Image under "Layout"; the drop handlers read it there.
        /// </summary>
        private void OnDragStarting(object sender, DragStartingEventArgs e)
        {
            // The sender is the drag recognizer, and its Parent is the view it is attached to. If
            // that view is not an Image, null is stored and every drop handler ignores the drag.
            e.Data.Properties["Layout"] = (sender as Element).Parent as Image;
        }

        /// <summary>
        /// A new first word starts the sentence again, so every sentence column and its slot take
        /// drops again.
        /// </summary>
        private void EnableChildrenFrame()
        {
            // Columns 1 and 2 are switched off by the slot 2 and slot 3 handlers; this is the
            // shown code that switches them back on.
            fmColumn1.IsEnabled = true;
            fmColumn2.IsEnabled = true;
            fmColumn3.IsEnabled = true;
            fmColumn4.IsEnabled = true;
            imgDown1.IsEnabled = true;
            imgDown2.IsEnabled = true;
            imgDown3.IsEnabled = true;
            imgDown4.IsEnabled = true;
        }

        /// <summary>
        /// Drop handler for slot 1, which takes the first word of the sentence.
        /// </summary>
        private void OnDragOver(object sender, Xamarin.Forms.DropEventArgs e)
        {
            // The as cast gives null when the stored value is not an Image, and the whole drop is
            // then skipped.
            Image image = e.Data.Properties["Layout"] as Image;
            if (image != null)
            {
                // This runs before the placeholder check, so dropping a blanked card still shows
                // the sentence panel.
                fmViewSentence.IsVisible = true;
                // A card that has already been placed has its Source set to square.png. The string
                // form of a file image source is "File: " plus the file name, so this test skips
                // blanked cards.
                if (!image.Source.ToString().Equals("File: square.png"))
                {

                    // The card Image sits in a container inside a Frame. The slot's frame (the
                    // Parent of the slot Image, which is the drop recognizer's Parent) takes that
                    // card frame's background colour.
                    Frame frame = (Frame)image.Parent.Parent;
                    ((Frame)((Image)(sender as Element).Parent).Parent).BackgroundColor = frame.BackgroundColor;

                    // The card Frame's parent StackLayout holds the word Label as its second
                    // child; its text becomes the slot's word.
                    StackLayout childFrame = (StackLayout)frame.Parent;
                    Label lblFrame = (Label)childFrame.Children[1];

                    var StrLayout = (StackLayout)((Frame)childFrame.Children[0]).Content;
                    Image iconFrame = (Image)StrLayout.Children[0];

                    // A first word starts the sentence again, so all columns and slots are
                    // reopened before the cards are reset.
                    EnableChildrenFrame();

                    // A disabled card is one placed earlier. It is re-enabled, undimmed and given
                    // its own picture back, because placing it replaced its picture with
                    // square.png. Cards that are still enabled are left as they are.
                    if (!fmChild1.IsEnabled)
                    {
                        fmChild1.IsEnabled = true; fmChild1.Opacity = 10;
                        imgSee.Source = "isee.png";
                    }
                    if (!fmChild2.IsEnabled)
                    {
                        fmChild2.IsEnabled = true; fmChild2.Opacity = 10;
                        imgHear.Source = "ihear.png";
                    }
                    if (!fmChild3.IsEnabled)
                    {
                        fmChild3.IsEnabled = true; fmChild3.Opacity = 10;
                        imgSmell.Source = "ismell.png";
                    }
                    if (!fmChild4.IsEnabled)
                    {
                        fmChild4.IsEnabled = true; fmChild4.Opacity = 10;
                        imgWant.Source = "iwant.png";
                    }
                    if (!fmChild5.IsEnabled)
                    {
                        fmChild5.IsEnabled = true; fmChild5.Opacity = 10;
                        imgFeel.Source = "ifeel.png";
                    }
                    //Fruit
                    if (!fmWatermelon.IsEnabled)
                    {
                        // Fruit cards are reset here as well, because a fruit can occupy slot 3
                        // after a skip.
                        fmWatermelon.IsEnabled = true; fmWatermelon.Opacity = 10;
                        imgWatermelon.Source = "watermelon.png";
                    }
                    if (!fmApple.IsEnabled)
                    {
                        fmApple.IsEnabled = true; fmApple.Opacity = 10;
                        imgApple.Source = "apple.png";
                    }
                    if (!fmPineapple.IsEnabled)
                    {
                        fmPineapple.IsEnabled = true; fmPineapple.Opacity = 10;
                        imgPineapple.Source = "pineapple.png";
                    }
                    if (!fmBanana.IsEnabled)
                    {
                        fmBanana.IsEnabled = true; fmBanana.Opacity = 10;
                        imgBanana.Source = "icon_banana.png";
                    }
                    if (!fmStrawberry.IsEnabled)
                    {
                        fmStrawberry.IsEnabled = true; fmStrawberry.Opacity = 10;
                        imgStrawberry.Source = "strawberry";
                    }
                    if (!fmKiwi.IsEnabled)
                    {
                        fmKiwi.IsEnabled = true; fmKiwi.Opacity = 10;
                        imgKiwi.Source = "kiwi.png";
                    }
                    if (!fmOrange.IsEnabled)
                    {
                        fmOrange.IsEnabled = true; fmOrange.Opacity = 10;
                        imgOrange.Source = "ic_orange.png";
                    }
                    if (!fmGrapes.IsEnabled)
                    {
                        fmGrapes.IsEnabled = true; fmGrapes.Opacity = 10;
                        imgGrapes.Source = "ic_grapes.png";
                    }
                    if (!fmPear.IsEnabled)
                    {
                        fmPear.IsEnabled = true; fmPear.Opacity = 10;
                        imgPear.Source = "ic_pear.png";
                    }
                    //Verb
                    if (!fmEating.IsEnabled)
                    {
                        // Verb cards, the group slot 2 takes, are reset in the same way.
                        fmEating.IsEnabled = true; fmEating.Opacity = 10;
                        imgEating.Source = "ic_eating.png";
                    }
                    if (!fmDrink.IsEnabled)
                    {
                        fmDrink.IsEnabled = true; fmDrink.Opacity = 10;
                        imgDrink.Source = "ic_drink.png";
                    }
                    if (!fmSleep.IsEnabled)
                    {
                        fmSleep.IsEnabled = true; fmSleep.Opacity = 10;
                        imgSleep.Source = "ic_sleep.png";
                    }
                    if (!fmBrush.IsEnabled)
                    {
                        fmBrush.IsEnabled = true; fmBrush.Opacity = 10;
                        imgBrush.Source = "ic_brush.png";
                    }
                    if (!fmWatch.IsEnabled)
                    {
                        fmWatch.IsEnabled = true; fmWatch.Opacity = 10;
                        imgTvWatch.Source = "ic_tvwatch.png";
                    }
                    if (!fmToilet.IsEnabled)
                    {
                        fmToilet.IsEnabled = true; fmToilet.Opacity = 10;
                        imgToilet.Source = "ic_toilet";
                    }
                    if (!fmShawer.IsEnabled)
                    {
                        fmShawer.IsEnabled = true; fmShawer.Opacity = 10;
                        imgShawer.Source = "ic_shawer.png";
                    }
                    if (!fmClothes.IsEnabled)
                    {
                        fmClothes.IsEnabled = true; fmClothes.Opacity = 10;
                        imgClothes.Source = "ic_clothes.png";
                    }
                    if (!fmDraw.IsEnabled)
                    {
                        fmDraw.IsEnabled = true; fmDraw.Opacity = 10;
                        imgDraw.Source = "ic_draw.png";
                    }
                    //Numbers
                    if (!fmOne.IsEnabled)
                    {
                        // Number cards, the group slot 3 takes without a skip, are reset in the
                        // same way.
                        fmOne.IsEnabled = true; fmOne.Opacity = 10;
                        imgOne.Source = "ic_one.png";
                    }
                    if (!fmTwo.IsEnabled)
                    {
                        fmTwo.IsEnabled = true; fmTwo.Opacity = 10;
                        imgTwo.Source = "ic_two.png";
                    }

                    if (!fmThree.IsEnabled)
                    {
                        fmThree.IsEnabled = true; fmThree.Opacity = 10;
                        imgThree.Source = "ic_three.png";
                    }

                    if (!fmForth.IsEnabled)
                    {
                        fmForth.IsEnabled = true; fmForth.Opacity = 10;
                        imgFour.Source = "ic_four.png";
                    }

                    if (!fmFive.IsEnabled)
                    {
                        fmFive.IsEnabled = true; fmFive.Opacity = 10;
                        imgFive.Source = "ic_five.png";
                    }

                    if (!fmSix.IsEnabled)
                    {
                        fmSix.IsEnabled = true; fmSix.Opacity = 10;
                        imgSix.Source = "ic_six.png";
                    }

                    if (!fmSeven.IsEnabled)
                    {
                        fmSeven.IsEnabled = true; fmSeven.Opacity = 10;
                        imgSeven.Source = "ic_seven.png";
                    }

                    if (!fmEight.IsEnabled)
                    {
                        fmEight.IsEnabled = true; fmEight.Opacity = 10;
                        imgEight.Source = "ic_eight.png";
                    }

                    if (!fmNine.IsEnabled)
                    {
                        fmNine.IsEnabled = true; fmNine.Opacity = 10;
                        imgNine.Source = "ic_nine.png";
                    }


                    // The dropped card is dimmed and disabled so it cannot be placed again until a
                    // later reset restores it.
                    frame.IsEnabled = false; frame.Opacity = 0.3;

                    
                    // The picture is copied before the card's Source is blanked below, so the slot
                    // keeps the card image.
                    imgDown1.Source = image.Source;
                    firstSentence = lblFrame.Text;
                    // Joins all four fields with single spaces. Only the first field changes here,
                    // so words already in later fields stay in the text. With only slot 1 filled
                    // as W, the result is W followed by three spaces.
                    communicationVModel.Sentence = firstSentence + " " + secondSentence + " " + thirdSentence + " " + forthSentence;
                    // Receives the slot number as a string and the picture just placed.
                    ShowImgPhraseSentenceController("1", imgDown1.Source);
                    // Blanks the card so that the placeholder test above skips it on a later drag.
                    image.Source = "square.png";
                    // Marked handled only after a real card has been placed, so the platform
                    // does not copy the picture itself. Ignored drops are left to that default.
                    e.Handled = true;

                }
            }



        }

        /// <summary>
        /// Drop handler for slot 2. It resets only the verb cards, so each drop here swaps which
        /// verb is in use.
        /// </summary>
        private void OnDragOver2(object sender, Xamarin.Forms.DropEventArgs e)
        {
            Image image = e.Data.Properties["Layout"] as Image;

            if (image != null)
            {
                // Skips cards already blanked to square.png, using the same file-source string
                // test as slot 1.
                if (!image.Source.ToString().Equals("File: square.png"))
                {

                    // The slot frame takes the card frame's colour, as in slot 1.
                    Frame frame = (Frame)image.Parent.Parent;
                    Console.WriteLine("color" + frame.BackgroundColor);
                    ((Frame)((Image)(sender as Element).Parent).Parent).BackgroundColor = frame.BackgroundColor;


                    // Only verb cards are restored, which frees any verb placed before; cards of
                    // other groups stay as they are.
                    if (!fmEating.IsEnabled)
                    {
                        fmEating.IsEnabled = true; fmEating.Opacity = 10;
                        imgEating.Source = "ic_eating.png";
                    }
                    if (!fmDrink.IsEnabled)
                    {
                        fmDrink.IsEnabled = true; fmDrink.Opacity = 10;
                        imgDrink.Source = "ic_drink.png";
                    }
                    if (!fmSleep.IsEnabled)
                    {
                        fmSleep.IsEnabled = true; fmSleep.Opacity = 10;
                        imgSleep.Source = "ic_sleep.png";
                    }
                    if (!fmBrush.IsEnabled)
                    {
                        fmBrush.IsEnabled = true; fmBrush.Opacity = 10;
                        imgBrush.Source = "ic_brush.png";
                    }
                    if (!fmWatch.IsEnabled)
                    {
                        fmWatch.IsEnabled = true; fmWatch.Opacity = 10;
                        imgTvWatch.Source = "ic_tvwatch.png";
                    }
                    if (!fmToilet.IsEnabled)
                    {
                        fmToilet.IsEnabled = true; fmToilet.Opacity = 10;
                        imgToilet.Source = "ic_toilet";
                    }
                    if (!fmShawer.IsEnabled)
                    {
                        fmShawer.IsEnabled = true; fmShawer.Opacity = 10;
                        imgShawer.Source = "ic_shawer.png";
                    }
                    if (!fmClothes.IsEnabled)
                    {
                        fmClothes.IsEnabled = true; fmClothes.Opacity = 10;
                        imgClothes.Source = "ic_clothes.png";
                    }
                    if (!fmDraw.IsEnabled)
                    {
                        fmDraw.IsEnabled = true; fmDraw.Opacity = 10;
                        imgDraw.Source = "ic_draw.png";
                    }


                    // The dropped verb card is dimmed and disabled until a later reset restores
                    // it.
                    frame.IsEnabled = false; frame.Opacity = 0.3;

                    // Copied before the card's Source becomes square.png below, so the slot shows
                    // the card picture.
                    imgDown2.Source = image.Source;
                    StackLayout childFrame = (StackLayout)frame.Parent;
                    Label lblFrame = (Label)childFrame.Children[1];
                    secondSentence = lblFrame.Text;
                    // With slot 1 holding W1 and this word W2, Sentence becomes "W1 W2" followed
                    // by two spaces.
                    communicationVModel.Sentence = firstSentence + " " + secondSentence + " " + thirdSentence + " " + forthSentence;
                    // Slot number "2" and the placed picture go to the controller, as in slot 1.
                    ShowImgPhraseSentenceController("2", imgDown2.Source);
                    image.Source = "square.png";

                    //Deactivate column1
                    fmColumn1.IsEnabled = false;
                    // Column 1 and its slot are switched off once a second word is placed;
                    // EnableChildrenFrame is the shown code that switches them back on.
                    imgDown1.IsEnabled = false;

                    // Marked handled only after a real placement, the same as in slot 1.
                    e.Handled = true;


                }
            }
        }


        /// <summary>
        /// Drop handler for slot 3, which takes a number or, after a skip, a fruit.
        /// </summary>
        private void OnDragOver3(object sender, Xamarin.Forms.DropEventArgs e)
        {
            Image image = e.Data.Properties["Layout"] as Image;

            if (image != null)
            {
                if (!image.Source.ToString().Equals("File: square.png"))
                {
                    Frame frame = (Frame)image.Parent.Parent;
                    Console.WriteLine("color" + frame.BackgroundColor);
                    ((Frame)((Image)(sender as Element).Parent).Parent).BackgroundColor = frame.BackgroundColor;
                    // The card Frame's parent StackLayout holds the word Label that is read
                    // further down.
                    StackLayout childFrame = (StackLayout)frame.Parent;

                    // After a skip, the speaker icon is set to its sound picture when slot 3
                    // receives a word.
                    if (isSkipPress)
                    {
                        imgSpeaker.Source = "ic_sound.png";
                    }
                    // Number cards are restored on every slot 3 drop, which frees any number
                    // placed before.
                    if (!fmOne.IsEnabled)
                    {
                        fmOne.IsEnabled = true; fmOne.Opacity = 10;
                        imgOne.Source = "ic_one.png";
                    }
                    if (!fmTwo.IsEnabled)
                    {
                        fmTwo.IsEnabled = true; fmTwo.Opacity = 10;
                        imgTwo.Source = "ic_two.png";
                    }

                    if (!fmThree.IsEnabled)
                    {
                        fmThree.IsEnabled = true; fmThree.Opacity = 10;
                        imgThree.Source = "ic_three.png";
                    }

                    if (!fmForth.IsEnabled)
                    {
                        fmForth.IsEnabled = true; fmForth.Opacity = 10;
                        imgFour.Source = "ic_four.png";
                    }

                    if (!fmFive.IsEnabled)
                    {
                        fmFive.IsEnabled = true; fmFive.Opacity = 10;
                        imgFive.Source = "ic_five.png";
                    }

                    if (!fmSix.IsEnabled)
                    {
                        fmSix.IsEnabled = true; fmSix.Opacity = 10;
                        imgSix.Source = "ic_six.png";
                    }

                    if (!fmSeven.IsEnabled)
                    {
                        fmSeven.IsEnabled = true; fmSeven.Opacity = 10;
                        imgSeven.Source = "ic_seven.png";
                    }

                    if (!fmEight.IsEnabled)
                    {
                        fmEight.IsEnabled = true; fmEight.Opacity = 10;
                        imgEight.Source = "ic_eight.png";
                    }

                    if (!fmNine.IsEnabled)
                    {
                        fmNine.IsEnabled = true; fmNine.Opacity = 10;
                        imgNine.Source = "ic_nine.png";
                    }

                    // Fruit cards are restored only when the numbers view was skipped, the case in
                    // which slot 3 holds a fruit.
                    if (isSkipPress)
                    {
                        if (!fmWatermelon.IsEnabled)
                        {
                            fmWatermelon.IsEnabled = true; fmWatermelon.Opacity = 10;
                            imgWatermelon.Source = "watermelon.png";
                        }
                        if (!fmApple.IsEnabled)
                        {
                            fmApple.IsEnabled = true; fmApple.Opacity = 10;
                            imgApple.Source = "apple.png";
                        }
                        if (!fmPineapple.IsEnabled)
                        {
                            fmPineapple.IsEnabled = true; fmPineapple.Opacity = 10;
                            imgPineapple.Source = "pineapple.png";
                        }
                        if (!fmBanana.IsEnabled)
                        {
                            fmBanana.IsEnabled = true; fmBanana.Opacity = 10;
                            imgBanana.Source = "icon_banana.png";
                        }
                        if (!fmStrawberry.IsEnabled)
                        {
                            fmStrawberry.IsEnabled = true; fmStrawberry.Opacity = 10;
                            imgStrawberry.Source = "strawberry";
                        }
                        if (!fmKiwi.IsEnabled)
                        {
                            fmKiwi.IsEnabled = true; fmKiwi.Opacity = 10;
                            imgKiwi.Source = "kiwi.png";
                        }
                        if (!fmOrange.IsEnabled)
                        {
                            fmOrange.IsEnabled = true; fmOrange.Opacity = 10;
                            imgOrange.Source = "ic_orange.png";
                        }
                        if (!fmGrapes.IsEnabled)
                        {
                            fmGrapes.IsEnabled = true; fmGrapes.Opacity = 10;
                            imgGrapes.Source = "ic_grapes.png";
                        }
                        if (!fmPear.IsEnabled)
                        {
                            fmPear.IsEnabled = true; fmPear.Opacity = 10;
                            imgPear.Source = "ic_pear.png";
                        }
                    }


                    // The dropped card is dimmed and disabled until a later reset restores it.
                    frame.IsEnabled = false; frame.Opacity = 0.3;
                    // Copied before the card is blanked below.
                    imgDown3.Source = image.Source;
                    Label lblFrame = (Label)childFrame.Children[1];
                    thirdSentence = lblFrame.Text;
                    // With three slots filled as W1, W2 and W3, Sentence becomes "W1 W2 W3"
                    // followed by one space.
                    communicationVModel.Sentence = firstSentence + " " + secondSentence + " " + thirdSentence + " " + forthSentence;
                    ShowImgPhraseSentenceController("3", imgDown3.Source);

                    // Blanks the card so later drags of it are skipped.
                    image.Source = "square.png";

                    //Deactivate column1
                    fmColumn1.IsEnabled = false;
                    //Deactivate Column2
                    fmColumn2.IsEnabled = false;
                    // Both earlier slots are locked together with their columns once a third word
                    // is placed.
                    imgDown1.IsEnabled = false;
                    imgDown2.IsEnabled = false;

                    // Marked handled only after a real placement, as in the other slot handlers.
                    e.Handled = true;


                }
            }
        }
    }
}
