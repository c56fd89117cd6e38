/*
 * A Frame subclass that hides the built-in CornerRadius behind its own bindable CornerRadius and
 * sets the base frame's radius to zero when constructed.
 */
using Xamarin.Forms;

       
namespace Garsania.Views.Controls
{
    public class CustomFrame : Frame
    {
        /// <summary>
        /// Backing store for the new CornerRadius, registered under the name "CustomFrame" with
        /// one-way binding.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CustomFrame", typeof(CornerRadius), typeof(CustomFrame), null, BindingMode.OneWay);

        //Set or Get the corner  
        public new CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public CustomFrame()
        {
            //Without below line you may see border  
            base.CornerRadius = 0;
        }
    }
}
