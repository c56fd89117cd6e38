// Builds the plain controls that pages add to their layouts in code.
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
    }
}
