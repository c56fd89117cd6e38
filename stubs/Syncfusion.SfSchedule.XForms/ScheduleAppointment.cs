// Stand-in for Syncfusion's ScheduleAppointment and ScheduleAppointmentCollection: one entry of the schedule and the list the app gives it.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    public class ScheduleAppointment
    {
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public Color Color { get; set; }

        public string Subject { get; set; }

        public string Notes { get; set; }

        public double MinHeight { get; set; }
    }

    public class ScheduleAppointmentCollection : ObservableCollection<ScheduleAppointment>
    {
    }
}
