/*
 * Describes the care client appointments reply: a message and an array of CareClientAppointment.
 * Each appointment mixes TimeSpan start and end times with text dates and clock data.
 */
using System;

namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_GetCareClientAppointment
    {
        public string responseMessage { get; set; }
        public CareClientAppointment[] list { get; set; }
    }
    public class CareClientAppointment
    {
        /// <summary>
        /// A TimeSpan needs a value Json.NET can parse as one. For example, "14:30:00" becomes 14
        /// hours 30 minutes, while text in another form fails to convert.
        /// </summary>
        public TimeSpan startTime { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public TimeSpan EndTime { get; set; }
        public string Notes { get; set; }
        public string Status { get; set; }
        public string CareClientName { get; set; }
        public double AppointmentId { get; set; }
        public string ClockInTime { get; set; }
        public string ClockOutTime { get; set; }
        public string ClockStatus { get; set; }
        public bool IsDeleteAvailable { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string geoFenceRadiusForClockIn { get; set; }
    }
}
