// Stand-in for Syncfusion's SfChart: it holds its title, axes, legend and series, and shows the title and each series' points ("SYS: Mar 01 = 120, ...") as labels.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SfChart : ContentView
    {
        readonly StackLayout layout = new StackLayout();

        public SfChart()
        {
            Content = layout;
            Series.CollectionChanged += (sender, e) => Refresh();
        }

        public ChartTitle Title { get; } = new ChartTitle();

        public ChartAxis PrimaryAxis { get; set; }

        public ChartAxis SecondaryAxis { get; set; }

        public ChartLegend Legend { get; set; }

        public Color AreaBorderColor { get; set; }

        public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();

        // Built when a series is added; the title is set before that in the app.
        void Refresh()
        {
            layout.Children.Clear();
            if (!string.IsNullOrEmpty(Title.Text))
            {
                layout.Children.Add(new Label { Text = Title.Text });
            }
            foreach (var series in Series)
            {
                var points = (series.ItemsSource ?? new object[0]).Cast<object>()
                    .Select(item => Value(item, series.XBindingPath) + " = " + Value(item, series.YBindingPath));
                string name = string.IsNullOrEmpty(series.Label) ? string.Empty : series.Label + ": ";
                layout.Children.Add(new Label { Text = name + string.Join(", ", points) });
            }
        }

        static string Value(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            var property = item.GetType().GetProperty(path);
            return property == null ? string.Empty : Convert.ToString(property.GetValue(item));
        }
    }
}
