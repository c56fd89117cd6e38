// Stand-in for the parts of a Syncfusion chart: titles, axes with strip lines, the legend, data markers and line series.
using System.Collections;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartTitle
    {
        public string Text { get; set; }

        public double FontSize { get; set; }

        public Color BackgroundColor { get; set; }

        public Color BorderColor { get; set; }

        public Color TextColor { get; set; }
    }

    public class ChartAxisTitle
    {
        public string Text { get; set; }

        public Color TextColor { get; set; }
    }

    public abstract class ChartAxis
    {
        public ChartAxisTitle Title { get; } = new ChartAxisTitle();
    }

    public class CategoryAxis : ChartAxis
    {
        public double LabelRotationAngle { get; set; }

        public double PlotOffset { get; set; }

        public double AxisLineOffset { get; set; }
    }

    public class NumericalAxis : ChartAxis
    {
        public double? Minimum { get; set; }

        public ObservableCollection<NumericalStripLine> StripLines { get; } = new ObservableCollection<NumericalStripLine>();
    }

    public class NumericalStripLine
    {
        public double Start { get; set; }

        public double Width { get; set; }

        public Color FillColor { get; set; }
    }

    /// <summary>
    /// No members here, so nothing about the legend can be set or shown; the library's ChartLegend
    /// has visibility, position and title settings.
    /// </summary>
    public class ChartLegend
    {
    }

    public enum ChartLegendIcon
    {
        SeriesType,
        HorizontalLine
    }

    public class ChartDataMarker
    {
        public double MarkerWidth { get; set; }

        public double MarkerHeight { get; set; }

        public bool ShowLabel { get; set; }

        public bool ShowMarker { get; set; }

        public double MarkerBorderWidth { get; set; }

        public Color MarkerColor { get; set; }

        public Color MarkerBorderColor { get; set; }
    }

    public abstract class ChartSeries
    {
        public IEnumerable ItemsSource { get; set; }

        public string XBindingPath { get; set; }

        public string YBindingPath { get; set; }

        // The series' name in the legend.
        public string Label { get; set; }

        public ChartLegendIcon LegendIcon { get; set; }

        public Color Color { get; set; }
    }

    public class LineSeries : ChartSeries
    {
        public ChartDataMarker DataMarker { get; set; }
    }
}
