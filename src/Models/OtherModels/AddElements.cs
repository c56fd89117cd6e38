// Builds the plain controls that pages add to their layouts in code.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Garsania.Models.OtherModels
{
    public class AddElements
    {
        /// <summary>
        /// A label with the given text, colour (hex, with or without '#') and font size.
        /// </summary>
        public Label addLabels(string text, string hexColor, int size)
        {
            return new Label
            {
                Text = text,
                TextColor = Color.FromHex(hexColor),
                FontSize = size
            };
        }

        /// <summary>
        /// A button with the given text, text colour (hex) and font size.
        /// </summary>
        public Button addButtons(string text, string hexColor, int size)
        {
            return new Button
            {
                Text = text,
                TextColor = Color.FromHex(hexColor),
                FontSize = size
            };
        }

        /// <summary>
        /// An unset switch.
        /// </summary>
        public Switch addSwitch()
        {
            return new Switch();
        }

        /// <summary>
        /// A black label for the shift and unavailability details.
        /// </summary>
        public Label addLabelsShifts(string text)
        {
            return new Label
            {
                Text = text,
                TextColor = Color.Black,
                FontSize = 15
            };
        }

        /// <summary>
        /// One unticked box per item: each row is a StackLayout of [Image, Label] carrying the tap
        /// recognizer, and the returned layout's ClassId is id.
        /// </summary>
        public StackLayout createCheckboxGroup(List<string> list, TapGestureRecognizer checkBtn, string id)
        {
            StackLayout checkBoxLayout = new StackLayout
            {
                ClassId = id
            };
            foreach (string item in list)
            {
                StackLayout checkStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                checkStack.Children.Add(new Image
                {
                    Source = "check_box_Unchecked.png",
                    WidthRequest = 20,
                    HeightRequest = 20
                });
                Label checkboxText = addLabels(item, "#000000", 15);
                checkboxText.VerticalTextAlignment = TextAlignment.Center;
                checkStack.Children.Add(checkboxText);
                checkStack.GestureRecognizers.Add(checkBtn);
                checkBoxLayout.Children.Add(checkStack);
            }
            return checkBoxLayout;
        }

        /// <summary>
        /// One unchecked radio option per item, one grid row each: each option is a StackLayout of
        /// [Image, Label] carrying the tap recognizer, and the returned grid's ClassId is id.
        /// </summary>
        public Grid createRadioGroup(List<string> list, TapGestureRecognizer radioBtn, string id)
        {
            Grid radioGrid = new Grid
            {
                ClassId = id
            };
            for (int i = 0; i < list.Count; i++)
            {
                StackLayout radioStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                radioStack.Children.Add(new Image
                {
                    Source = "radio_unchecked.png",
                    WidthRequest = 20,
                    HeightRequest = 20
                });
                Label radioText = addLabels(list[i], "#000000", 15);
                radioText.VerticalTextAlignment = TextAlignment.Center;
                radioStack.Children.Add(radioText);
                radioStack.GestureRecognizers.Add(radioBtn);
                radioGrid.Children.Add(radioStack, 0, i);
            }
            return radioGrid;
        }

        /// <summary>
        /// An image of a captured signature or picture, from its address or file name.
        /// </summary>
        public Image imageforCapture(string source)
        {
            return new Image
            {
                Source = source,
                HeightRequest = 150,
                Aspect = Aspect.AspectFit
            };
        }
    }
}
