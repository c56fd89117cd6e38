/*
 * Holds the client reply and a flat record for one client shift. JsonResponse_ClientModel wraps an
 * array of ShiftDetailsModel together with a status pair. FacilityClientListModel gathers in one
 * object the appointment times, client and caregiver identity, location, clock-in limits, task
 * counts and care plan tasks.
 */
namespace Garsania.Models.ResponseJSON
{
    public class JsonResponse_ClientModel
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public ShiftDetailsModel[] list { get; set; }
    }

    public class FacilityClientListModel
    {
        public string clientLocation { get; set; }
        public string clientRate { get; set; }
        public string recurrence { get; set; }
        public string status { get; set; }
        public string cancelBy { get; set; }
        public string careClientName { get; set; }
        public string appointmentId { get; set; }
        public string clientIdentifier { get; set; }
        public string imgUrl { get; set; }
        public string careClientHomePhone { get; set; }
        public string careClientMobilePhone { get; set; }
        public string notifyStatus { get; set; }
        public string isInvoiceCreate { get; set; }
        public string bookId { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        /// <summary>
        /// Dates and times arrive as separate text fields (fromDate/toDate and startTime/endTime),
        /// so a caller combines and parses them itself.
        /// </summary>
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string uuid { get; set; }
        public string shiftId { get; set; }
        public string address { get; set; }
        public string clientName { get; set; }
        public string agencyContactNo { get; set; }
        public string loginUUID { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string caregiverUUID { get; set; }
        public string cgAckTime { get; set; }
        public string caregiverImageUrl { get; set; }
        public string caregiverName { get; set; }
        /// <summary>
        /// totalTask and completeTask are text counts. A ratio such as "3" of "5" needs both values
        /// parsed first, and an empty or zero total must be handled before dividing.
        /// </summary>
        public string totalTask { get; set; }
        public string completeTask { get; set; }
        public string isFacility { get; set; }
        public string facilityShiftId { get; set; }
        public string facilityUUID { get; set; }
        public string patientDeviceToken { get; set; }
        public string patientDeviceType { get; set; }
        public string geoFenceRadiusForClockIn { get; set; }
        public string clockInOutMinuteLimit { get; set; }
        public string isAttend { get; set; }
        public string isAttendReason { get; set; }
        public string carePlanNotes { get; set; }
        public string isDiseaseForm { get; set; }
        public string isDiseaseScreening { get; set; }
        /// <summary>
        /// taskList reuses the care plan entry type, so each task has the same question, answer and
        /// flag fields as in the care plan reply.
        /// </summary>
        public Json_GetCarePlan[] taskList { get; set; }
        public string isEmployee { get; set; }
        public string employeeUUID { get; set; }
        public string employeeName { get; set; }
        public string employeeImageUrl { get; set; }
        /// <summary>
        /// In this record only lastShiftTaskViewFlag is a bool and only readyToDriveDistance is a
        /// double; the other flags, such as isFacility and isAttend, are text.
        /// </summary>
        public bool lastShiftTaskViewFlag { get; set; }
        public string notes { get; set; }
        public string readyTodriveStatus { get; set; }
        public string isVitalReceive { get; set; }
        public double readyToDriveDistance { get; set; }
    }
}
