/*
 * A list of a client's appointments, each row naming its caregiver, contact phones, dates, times,
 * status and rating.
 */
namespace Garsania.Models.ResponseJSON
{
    public class ResponseJson_GetAppointmentByDate
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        /// <summary>
        /// A null array means no list was set; check it before looping.
        /// </summary>
        public ResponseJson_ClientAppointmentsModel[] list { get; set; }
    }

    public class ResponseJson_ClientAppointmentsModel
    {
        public string clientLocation { get; set; }
        public string billShiftType { get; set; }
        public string status { get; set; }
        public string appointmentId { get; set; }
        public string caregiverUUID { get; set; }
        public string isInvoiceCreate { get; set; }
        public string bookId { get; set; }
        public string callTypeId { get; set; }
        public string callTypeCode { get; set; }
        public string caregiverName { get; set; }
        public string caregiverMobilePhone { get; set; }
        public string caregiverHomePhone { get; set; }
        /// <summary>
        /// Dates, times, rating and ids are all strings; sorting or comparing them as dates or
        /// numbers needs parsing first, since in string order "10" comes before "9".
        /// </summary>
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string shiftId { get; set; }
        public string cancelBy { get; set; }
        public string rating { get; set; }
        public string ratingNotes { get; set; }
        public string imgUrl { get; set; }
        public string appointmentType { get; set; }
    }
}
