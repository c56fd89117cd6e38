// Stand-in for Plugin.InputKit's RadioButton: a tappable "( ) text" / "(o) text" line; a tap checks it and unchecks the others of its group.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButton : StackLayout
    {
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false,
                BindingMode.TwoWay, propertyChanged: (radio, oldValue, newValue) => ((RadioButton)radio).OnIsCheckedChanged((bool)newValue));

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(RadioButton), string.Empty,
                propertyChanged: (radio, oldValue, newValue) => ((RadioButton)radio).ShowState());

        public static readonly BindableProperty TextFontSizeProperty =
            BindableProperty.Create(nameof(TextFontSize), typeof(double), typeof(RadioButton), 14.0,
                propertyChanged: (radio, oldValue, newValue) => ((RadioButton)radio).label.FontSize = (double)newValue);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RadioButton), Color.Default,
                propertyChanged: (radio, oldValue, newValue) => ((RadioButton)radio).label.TextColor = (Color)newValue);

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(RadioButton), null,
                propertyChanged: (radio, oldValue, newValue) => ((RadioButton)radio).label.FontFamily = (string)newValue);

        /// <summary>
        /// Color, CircleColor and CircleImage are only stored in this stub and nothing draws them,
        /// unlike InputKit, which paints the circle with them.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(RadioButton), Color.Default);

        public static readonly BindableProperty CircleColorProperty =
            BindableProperty.Create(nameof(CircleColor), typeof(Color), typeof(RadioButton), Color.Default);

        public static readonly BindableProperty CircleImageProperty =
            BindableProperty.Create(nameof(CircleImage), typeof(ImageSource), typeof(RadioButton), null);

        readonly Label label = new Label();

        public RadioButton()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(label);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Tap();
            GestureRecognizers.Add(tap);
            ShowState();
        }

        // Raised on each tap, once the tapped button is checked.
        public event EventHandler Clicked;

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public double TextFontSize
        {
            get => (double)GetValue(TextFontSizeProperty);
            set => SetValue(TextFontSizeProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        // The colour of the checked dot.
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        // The colour of the circle's ring.
        public Color CircleColor
        {
            get => (Color)GetValue(CircleColorProperty);
            set => SetValue(CircleColorProperty, value);
        }

        public ImageSource CircleImage
        {
            get => (ImageSource)GetValue(CircleImageProperty);
            set => SetValue(CircleImageProperty, value);
        }

        // What a finger does: a disabled button ignores it; a tap never unchecks a radio button.
        public void Tap()
        {
            if (!IsEnabled)
                return;
            IsChecked = true;
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        void OnIsCheckedChanged(bool isChecked)
        {
            if (isChecked)
                Group?.UncheckOthers(this);
            ShowState();
        }

        // The nearest group view above this button.
        RadioButtonGroupView Group
        {
            get
            {
                for (Element element = Parent; element != null; element = element.Parent)
                {
                    if (element is RadioButtonGroupView group)
                        return group;
                }
                return null;
            }
        }

        void ShowState()
        {
            // The checked state shows as "(o)" or "( )" text marks, not as the drawn circle
            // InputKit uses.
            label.Text = (IsChecked ? "(o) " : "( ) ") + Text;
        }
    }

    // Stand-in for Plugin.InputKit's RadioButtonGroupView: at most one radio button within it (at any depth) is checked.
    public class RadioButtonGroupView : StackLayout
    {
        // The position among the group's radio buttons (in layout order) of the checked one, -1 when none is;
        // setting it checks that one.
        public int SelectedIndex
        {
            get
            {
                var radios = RadioButtons();
                for (int i = 0; i < radios.Length; i++)
                {
                    if (radios[i].IsChecked)
                        return i;
                }
                return -1;
            }
            set
            {
                var radios = RadioButtons();
                if (value >= 0 && value < radios.Length)
                {
                    radios[value].IsChecked = true;
                }
                else
                {
                    foreach (var radio in radios)
                        radio.IsChecked = false;
                }
            }
        }

        internal void UncheckOthers(RadioButton checkedOne)
        {
            foreach (var radio in RadioButtons())
            {
                if (radio != checkedOne && radio.IsChecked)
                    radio.IsChecked = false;
            }
        }

        RadioButton[] RadioButtons() => Descendants(this).ToArray();

        // Radio buttons below this view, not those of a group view nested inside it.
        static System.Collections.Generic.IEnumerable<RadioButton> Descendants(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is RadioButton radio)
                {
                    yield return radio;
                }
                else if (!(child is RadioButtonGroupView))
                {
                    foreach (var nested in Descendants(child))
                        yield return nested;
                }
            }
        }
    }
}
