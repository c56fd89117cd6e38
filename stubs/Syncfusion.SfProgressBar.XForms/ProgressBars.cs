// Stand-in for Syncfusion's SfLinearProgressBar and SfCircularProgressBar: Progress from 0 to Maximum (100 unless set), shown by a Xamarin.Forms ProgressBar inside; the circular one shows the Content the app gives it instead.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public abstract class ProgressBarBase : ContentView
    {
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(double), typeof(ProgressBarBase), 0d,
                propertyChanged: (bindable, oldValue, newValue) => ((ProgressBarBase)bindable).UpdateBar());

        public static readonly BindableProperty MaximumProperty =
            BindableProperty.Create(nameof(Maximum), typeof(double), typeof(ProgressBarBase), 100d,
                propertyChanged: (bindable, oldValue, newValue) => ((ProgressBarBase)bindable).UpdateBar());

        public static readonly BindableProperty ProgressColorProperty =
            BindableProperty.Create(nameof(ProgressColor), typeof(Color), typeof(ProgressBarBase), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((ProgressBarBase)bindable).bar.ProgressColor = (Color)newValue);

        readonly Xamarin.Forms.ProgressBar bar = new Xamarin.Forms.ProgressBar();

        protected ProgressBarBase()
        {
            Content = bar;
        }

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public Color ProgressColor
        {
            get { return (Color)GetValue(ProgressColorProperty); }
            set { SetValue(ProgressColorProperty, value); }
        }

        void UpdateBar()
        {
            bar.Progress = Maximum <= 0 ? 0 : Math.Max(0, Math.Min(1, Progress / Maximum));
        }
    }

    public class SfLinearProgressBar : ProgressBarBase
    {
        /// <summary>
        /// Stored but never drawn here; the real linear bar splits its track into this many
        /// segments.
        /// </summary>
        public int SegmentCount { get; set; }
    }

    /// <summary>
    /// A flat bar here until Content is set, which then replaces it; the real control draws a ring
    /// and shows Content inside it.
    /// </summary>
    public class SfCircularProgressBar : ProgressBarBase
    {
    }
}
