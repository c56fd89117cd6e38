/*
 * Grid subclass that adds nothing; its constructor is empty.
 */
using Xamarin.Forms;

namespace Garsania.Views.Controls
{
    public class KeyboardView: Grid
    {
        public KeyboardView() { 
            
        }
    }
}
