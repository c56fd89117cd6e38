// Stand-in for Syncfusion's SfSchedule: a month view that lists the month's appointments as buttons (a tap raises MonthInlineAppointmentTapped) and raises VisibleDatesChangedEvent when the page first appears and on every move.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    public enum ScheduleView
    {
        DayView,
        WeekView,
        WorkWeekView,
        MonthView,
        TimelineView
    }

    public class MonthViewSettings
    {
        public int AppointmentIndicatorCount { get; set; }
    }

    public class SfSchedule : ContentView
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfSchedule), null,
                propertyChanged: (bindable, oldValue, newValue) => ((SfSchedule)bindable).OnDataSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));

        /// <summary>
        /// Kept but never read here, since the stub always shows the month list; the real control
        /// lays out day, week, work week, month or timeline views by this value.
        /// </summary>
        public static readonly BindableProperty ScheduleViewProperty =
            BindableProperty.Create(nameof(ScheduleView), typeof(ScheduleView), typeof(SfSchedule), ScheduleView.WeekView);

        readonly StackLayout layout = new StackLayout();
        readonly Label monthLabel = new Label();
        DateTime month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        Element watchedTop;
        Page page;
        bool shown;

        public SfSchedule()
        {
            Content = layout;
            Refresh();
        }

        public event EventHandler<VisibleDatesChangedEventArgs> VisibleDatesChangedEvent;

        public event EventHandler<MonthInlineAppointmentTappedEventArgs> MonthInlineAppointmentTapped;

        /// <summary>
        /// The stub never raises this event or the two loaded events below; the real control raises
        /// them on a long press and as it loads appointment views.
        /// </summary>
        public event EventHandler<CellTappedEventArgs> CellLongPressed;

        public event EventHandler<AppointmentLoadedEventArgs> OnAppointmentLoadedEvent;

        public event EventHandler<MonthInlineAppointmentLoadedEventArgs> OnMonthInlineAppointmentLoadedEvent;

        // The appointments: a ScheduleAppointmentCollection (or any list of ScheduleAppointment).
        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public ScheduleView ScheduleView
        {
            get { return (ScheduleView)GetValue(ScheduleViewProperty); }
            set { SetValue(ScheduleViewProperty, value); }
        }

        /// <summary>
        /// ShowAppointmentsInline and MonthViewSettings change nothing here; the real month view
        /// uses them for the inline list of a tapped day and for how many appointment indicators a
        /// cell shows.
        /// </summary>
        public bool ShowAppointmentsInline { get; set; }

        public MonthViewSettings MonthViewSettings { get; set; } = new MonthViewSettings();

        // 0 hides the month header (the app shows its own month picker).
        double headerHeight = 50;
        public double HeaderHeight
        {
            get { return headerHeight; }
            set
            {
                headerHeight = value;
                Refresh();
            }
        }

        public void Backward()
        {
            MoveTo(month.AddMonths(-1));
        }

        public void Forward()
        {
            MoveTo(month.AddMonths(1));
        }

        public void NavigateTo(DateTime date)
        {
            MoveTo(new DateTime(date.Year, date.Month, 1));
        }

        // Shows the appointments as DataSource holds them now.
        public void ResumeAppointmentUpdate()
        {
            Refresh();
        }

        void MoveTo(DateTime firstOfMonth)
        {
            if (firstOfMonth == month)
            {
                return;
            }
            month = firstOfMonth;
            Refresh();
            RaiseVisibleDatesChanged();
        }

        void RaiseVisibleDatesChanged()
        {
            DateTime first = month.AddDays(-(((int)month.DayOfWeek - (int)DayOfWeek.Sunday + 7) % 7));
            var dates = Enumerable.Range(0, 42).Select(day => first.AddDays(day)).ToList();
            VisibleDatesChangedEvent?.Invoke(this, new VisibleDatesChangedEventArgs(dates));
        }

        void OnDataSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= DataSourceCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += DataSourceCollectionChanged;
            }
            Refresh();
        }

        void DataSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        // The month header (unless hidden) and a button for each appointment that starts in the shown month.
        void Refresh()
        {
            layout.Children.Clear();
            if (HeaderHeight > 0)
            {
                monthLabel.Text = month.ToString("MMMM yyyy");
                layout.Children.Add(monthLabel);
            }
            // Only ScheduleAppointment items are listed and other objects are dropped here; the
            // real control can also show custom objects through an appointment mapping.
            var appointments = (DataSource ?? new object[0]).OfType<ScheduleAppointment>()
                .Where(appointment => appointment.StartTime.Year == month.Year && appointment.StartTime.Month == month.Month)
                .OrderBy(appointment => appointment.StartTime)
                .ToList();
            foreach (var appointment in appointments)
            {
                var button = new Button
                {
                    Text = appointment.StartTime.ToString("ddd MMM d, h:mm tt") + " - " + appointment.EndTime.ToString("h:mm tt") + " " + appointment.Subject,
                    BackgroundColor = appointment.Color
                };
                ScheduleAppointment tapped = appointment;
                button.Clicked += (sender, e) => MonthInlineAppointmentTapped?.Invoke(this, new MonthInlineAppointmentTappedEventArgs(tapped));
                layout.Children.Add(button);
            }
        }

        // The control first lays out when its page first appears: then it reports the dates it shows.
        protected override void OnParentSet()
        {
            base.OnParentSet();
            WatchForPage();
        }

        void WatchForPage()
        {
            if (page != null)
            {
                return;
            }
            Element top = this;
            while (top.Parent != null && !(top is Page))
            {
                top = top.Parent;
            }
            if (watchedTop != null)
            {
                watchedTop.PropertyChanged -= TopPropertyChanged;
                watchedTop = null;
            }
            if (top is Page found)
            {
                page = found;
                page.Appearing += PageAppearing;
            }
            else
            {
                watchedTop = top;
                watchedTop.PropertyChanged += TopPropertyChanged;
            }
        }

        void TopPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Parent))
            {
                WatchForPage();
            }
        }

        void PageAppearing(object sender, EventArgs e)
        {
            if (shown)
            {
                return;
            }
            shown = true;
            RaiseVisibleDatesChanged();
        }
    }
}
