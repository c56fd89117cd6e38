/*
 * Declares a Picker subclass that adds no members and so behaves exactly like Picker.
 */
using Xamarin.Forms;

namespace Garsania.Views.Controls
{
    public class BorderLessPicker : Picker { }
}
