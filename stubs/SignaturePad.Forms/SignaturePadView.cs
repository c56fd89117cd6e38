// Stand-in for SignaturePad.Forms' SignaturePadView: keeps the strokes drawn on it (by the phone's `sign` command) and gives a PNG image of them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat
    {
        Png = 0
    }

    // On the text screen the pad is a line that says whether it is blank, and a "Clear" to tap once signed.
    public class SignaturePadView : Grid
    {
        public static readonly BindableProperty StrokeColorProperty =
            BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SignaturePadView), Color.Black);

        public static readonly BindableProperty StrokeWidthProperty =
            BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(SignaturePadView), 2f);

        public static readonly BindableProperty ClearTextColorProperty =
            BindableProperty.Create(nameof(ClearTextColor), typeof(Color), typeof(SignaturePadView), Color.Default,
                propertyChanged: (pad, oldValue, newValue) => ((SignaturePadView)pad).clearLabel.TextColor = (Color)newValue);

        public static readonly BindableProperty ClearFontSizeProperty =
            BindableProperty.Create(nameof(ClearFontSize), typeof(double), typeof(SignaturePadView), 14.0,
                propertyChanged: (pad, oldValue, newValue) => ((SignaturePadView)pad).clearLabel.FontSize = (double)newValue);

        readonly List<List<Point>> strokes = new List<List<Point>>();
        readonly Label padLabel = new Label();
        readonly Label clearLabel = new Label { Text = "Clear", IsVisible = false };

        public SignaturePadView()
        {
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var clearTap = new TapGestureRecognizer();
            clearTap.Tapped += (sender, e) => Clear();
            clearLabel.GestureRecognizers.Add(clearTap);
            Children.Add(padLabel, 0, 0);
            Children.Add(clearLabel, 0, 1);
            ShowState();
        }

        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        public float StrokeWidth
        {
            get => (float)GetValue(StrokeWidthProperty);
            set => SetValue(StrokeWidthProperty, value);
        }

        public Color ClearTextColor
        {
            get => (Color)GetValue(ClearTextColorProperty);
            set => SetValue(ClearTextColorProperty, value);
        }

        public double ClearFontSize
        {
            get => (double)GetValue(ClearFontSizeProperty);
            set => SetValue(ClearFontSizeProperty, value);
        }

        public bool IsBlank => strokes.Count == 0;

        // Each stroke's points, in the order drawn.
        public IReadOnlyList<IEnumerable<Point>> Strokes => strokes.Select(s => (IEnumerable<Point>)s.ToArray()).ToList();

        // Every point of every stroke, one stroke after another.
        public IEnumerable<Point> Points => strokes.SelectMany(s => s).ToArray();

        // What the user's finger draws: one stroke through the given points, in pad units.
        public void AddStroke(IEnumerable<Point> points)
        {
            var stroke = (points ?? Enumerable.Empty<Point>()).ToList();
            if (stroke.Count == 0)
                return;
            strokes.Add(stroke);
            ShowState();
        }

        public void Clear()
        {
            strokes.Clear();
            ShowState();
        }

        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, bool shouldCrop = true, bool keepAspectRatio = true)
        {
            if (IsBlank)
                return Task.FromResult<Stream>(null);
            var image = SignatureImage.Draw(strokes, StrokeColor, StrokeWidth, BackgroundColor, shouldCrop, PadSize());
            return Task.FromResult<Stream>(new MemoryStream(image, false));
        }

        Size PadSize()
        {
            double width = Width > 0 ? Width : WidthRequest;
            double height = Height > 0 ? Height : HeightRequest;
            return new Size(Math.Max(width, 0), Math.Max(height, 0));
        }

        void ShowState()
        {
            padLabel.Text = IsBlank
                ? "[signature pad: blank]"
                : "[signature pad: signed, " + strokes.Count + (strokes.Count == 1 ? " stroke]" : " strokes]");
            clearLabel.IsVisible = !IsBlank;
        }
    }
}
