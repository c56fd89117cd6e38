// Stand-in for the event arguments of Syncfusion's schedule control, with the members the app reads.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    public class VisibleDatesChangedEventArgs : EventArgs
    {
        public VisibleDatesChangedEventArgs(List<DateTime> visibleDates)
        {
            this.visibleDates = visibleDates;
        }

        // The days the month view shows: six weeks from the first day of the week on or before the 1st.
        public List<DateTime> visibleDates { get; }
    }

    public class MonthInlineAppointmentTappedEventArgs : EventArgs
    {
        public MonthInlineAppointmentTappedEventArgs(object appointment)
        {
            Appointment = appointment;
        }

        public object Appointment { get; }
    }

    public class CellTappedEventArgs : EventArgs
    {
    }

    public class AppointmentLoadedEventArgs : EventArgs
    {
        public object appointment { get; set; }

        public View view { get; set; }
    }

    public class MonthInlineAppointmentLoadedEventArgs : EventArgs
    {
        public object appointment { get; set; }

        public View view { get; set; }
    }

    public class MonthInlineLoadedEventArgs : EventArgs
    {
        public MonthInlineViewStyle monthInlineViewStyle { get; set; } = new MonthInlineViewStyle();

        public object appointments { get; set; }
    }

    public class MonthInlineViewStyle
    {
        public string TimeTextFormat { get; set; }
    }
}
