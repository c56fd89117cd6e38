// Stand-in for Syncfusion's SfRadioButton and SfRadioGroup: a Xamarin.Forms radio button with Text, CheckedColor and StateChanged; checking one unchecks the others in its SfRadioGroup.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(bool? isChecked)
        {
            IsChecked = isChecked;
        }

        public bool? IsChecked { get; }
    }

    public class SfRadioButton : RadioButton
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfRadioButton), null,
                propertyChanged: (bindable, oldValue, newValue) => ((SfRadioButton)bindable).Content = newValue);

        /// <summary>
        /// Only stored in this stub and never drawn, unlike Syncfusion's radio button, which paints
        /// its checked state in this color.
        /// </summary>
        public static readonly BindableProperty CheckedColorProperty =
            BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(SfRadioButton), Color.Default);

        public SfRadioButton()
        {
            CheckedChanged += (sender, e) =>
            {
                if (e.Value && Parent is SfRadioGroup group)
                {
                    group.Checked(this);
                }
                StateChanged?.Invoke(this, new StateChangedEventArgs(e.Value));
            };
        }

        // Raised whenever IsChecked changes, either way.
        public event EventHandler<StateChangedEventArgs> StateChanged;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color CheckedColor
        {
            get { return (Color)GetValue(CheckedColorProperty); }
            set { SetValue(CheckedColorProperty, value); }
        }
    }

    // The radio buttons it holds form one group.
    public class SfRadioGroup : StackLayout
    {
        internal void Checked(SfRadioButton checkedButton)
        {
            foreach (var other in Children.OfType<SfRadioButton>().Where(button => button != checkedButton && button.IsChecked).ToList())
            {
                other.IsChecked = false;
            }
        }
    }
}
