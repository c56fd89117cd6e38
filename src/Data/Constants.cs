/*
 * Holds the strings the app's network and UI code build requests and messages from: a set of base
 * addresses, bare host names, a few complete endpoint URLs, and many relative endpoint paths
 * grouped by feature. The relative paths begin with "/" and the base addresses end without a
 * trailing slash, so joining them needs no extra separator. For example, baseUrl ends in "/api",
 * and adding getSummaryProfile gives a path ending in
 * "/api/CaregiverSummaryWS/getCaregiverSummary". The static string fields are shared process-wide
 * and can be reassigned at run time, so a change affects every later read. The const fields are
 * fixed at compile time. The class also holds a JSON list of U.S. states, a JSON array of
 * role/content chat messages, the success response code, a bar colour and alert captions.
 */
using System.Collections.Generic;

namespace Garsania.Data
{
    /// <summary>
    /// The class is not static, but all of its members are static or const, so an instance carries
    /// no state. Callers read the values as Constants.member and never need to construct it.
    /// </summary>
    public class Constants
    {
        // API Base URL
        public static string baseUrl = "https://api.careapp.example/WebServices-0.0.1-SNAPSHOT/api";

        /// <summary>
        /// Second base address, with no trailing slash so that "/"-prefixed paths join cleanly.
        /// Like baseUrl it can be switched at run time.
        /// </summary>
        public static string baseUrlYaaHr = "https://hrapi.careapp.example/WebServices-0.0.1-SNAPSHOT/api"; // New Prod

        // Hosts the code names as literal strings; callers append the rest of the address
        public static string apiExampleHost = "https://api.example";
        /// <summary>
        /// These host strings carry only scheme and host, with no path and no trailing slash, so
        /// anything appended to them must start with "/". None of them is joined to a base address
        /// inside this class.
        /// </summary>
        public static string trainingApiHost = "https://trainingapi.example";
        public static string carePointsApiHost = "https://carepoints-api.example";
        public static string certsApiHost = "https://certs-api.example";
        public static string docsApiHost = "https://docs-api.example";
        public static string jobsApiHost = "https://jobs-api.example";
        public static string onboardingApiHost = "https://api.onboarding.example";
        /// <summary>
        /// Google's public API host; the rest of the request address is added by the caller.
        /// </summary>
        public static string identityToolkitHost = "https://www.googleapis.com";
        /// <summary>
        /// Like the neighbouring hosts, this is a public static string, so code elsewhere can
        /// replace it at run time.
        /// </summary>
        public static string realtimeDbHost = "https://realtime-db.example";
        public static string mobileApiHost = "https://mobileapi.example";

        // Support chat bot answers
        public static string chatBotAnswerUrl = "https://support-bot.example/api/GetAnswer";

        // Mobile app address the offline store's client is created with (LocalDB.DBConnection)
        public static string homecareApiUrl = "https://api.homecare.example/WebServices-0.0.1-SNAPSHOT/api";

        /// <summary>
        /// A JSON object whose "state_dataList" array holds 51 name/value pairs, the 50 states plus
        /// District of Columbia, each pairing a full name with its two-letter code. The extra
        /// spaces between array elements are legal JSON whitespace and do not affect parsing. An
        /// edit here must keep the escaped quotes balanced, or deserialising the whole list fails
        /// rather than just one entry.
        /// </summary>
        public static string us_statesJson = "{\"state_dataList\":[{\"name\": \"Alabama\", \"value\": \"AL\"},{\"name\": \"Alaska\", \"value\": \"AK\"}, {\"name\": \"Arizona\", \"value\": \"AZ\"},{\"name\": \"Arkansas\", \"value\": \"AR\"},    {\"name\": \"California\", \"value\": \"CA\"},{\"name\": \"Colorado\", \"value\": \"CO\"},    {\"name\": \"Connecticut\", \"value\": \"CT\"},{\"name\": \"Delaware\", \"value\": \"DE\"},    {\"name\": \"District Of Columbia\", \"value\": \"DC\"},{\"name\": \"Florida\", \"value\": \"FL\"},    {\"name\": \"Georgia\", \"value\": \"GA\"},{\"name\": \"Hawaii\", \"value\": \"HI\"},    {\"name\": \"Idaho\", \"value\": \"ID\"},{\"name\": \"Illinois\", \"value\": \"IL\"},    { \"name\": \"Indiana\", \"value\": \"IN\"},{\"name\": \"Iowa\", \"value\": \"IA\"},    {\"name\": \"Kansas\", \"value\": \"KS\"},{\"name\": \"Kentucky\", \"value\": \"KY\"},    {\"name\": \"Louisiana\", \"value\": \"LA\"},{\"name\": \"Maine\", \"value\": \"ME\"},    {\"name\": \"Maryland\", \"value\": \"MD\"},{\"name\": \"Massachusetts\", \"value\": \"MA\"},    {\"name\": \"Michigan\", \"value\": \"MI\"},{\"name\": \"Minnesota\", \"value\": \"MN\"},    {\"name\": \"Mississippi\", \"value\": \"MS\"},{\"name\": \"Missouri\", \"value\": \"MO\"},    {\"name\": \"Montana\", \"value\": \"MT\"},{\"name\": \"Nebraska\", \"value\": \"NE\"},    {\"name\": \"Nevada\", \"value\": \"NV\"},{\"name\": \"New Hampshire\", \"value\": \"NH\"},    {\"name\": \"New Jersey\", \"value\": \"NJ\"},{\"name\": \"New Mexico\", \"value\": \"NM\"},    {\"name\": \"New York\", \"value\": \"NY\"},{\"name\": \"North Carolina\", \"value\": \"NC\"},    {\"name\": \"North Dakota\", \"value\": \"ND\"},{\"name\": \"Ohio\", \"value\": \"OH\"},    {\"name\": \"Oklahoma\", \"value\": \"OK\"}, {\"name\": \"Oregon\", \"value\": \"OR\"},    {\"name\": \"Pennsylvania\", \"value\": \"PA\"},{\"name\": \"Rhode Island\", \"value\": \"RI\"},    {\"name\": \"South Carolina\", \"value\": \"SC\"},{\"name\": \"South Dakota\", \"value\": \"SD\"},    {\"name\": \"Tennessee\", \"value\": \"TN\"},{\"name\": \"Texas\", \"value\": \"TX\"},    {\"name\": \"Utah\", \"value\": \"UT\"},{\"name\": \"Vermont\", \"value\": \"VT\"},    {\"name\": \"Virginia\", \"value\": \"VA\"},{\"name\": \"Washington\", \"value\": \"WA\"},    {\"name\": \"West Virginia\", \"value\": \"WV\"},{\"name\": \"Wisconsin\", \"value\": \"WI\"},{\"name\": \"Wyoming\", \"value\": \"WY\"}]}";

        // Update Device token
        public static string updateDeviceId = "/CaregiverContactInformation/updateCgDeviceRegistrationIdByMobileNo";

        // Request OTP to login
        public static string requestOtpToLogin = "/CgMobileVerification/addCgMobileVerification";
        /// <summary>
        /// Shares the CgMobileVerification controller with the request and resend paths. Those
        /// three paths together make up the login code exchange.
        /// </summary>
        public static string verifyOtpToLogin = "/CgMobileVerification/verifyOTPForCg";

        // Resend the login code
        public static string getVerificationCodeAPI = "/CgMobileVerification/resendOTPForCg";

        // Get Profile detail
        public static string getSummaryProfile = "/CaregiverSummaryWS/getCaregiverSummary";

        // Get CG tasks summary based on agencies
        public static string getCgHours_Agency = "/Shift/getCaregiverWorkedHours";

        // Account Delete
        public static string deleteAccount = "/CgMobileVerification/cgAccountDeleteRequest";

        // Request Connection
        public static string addCgEmailAddress = "/CaregiverContactInformation/addCgEmailIdFromApp";
        /// <summary>
        /// Uses the CareLeadWS controller, while the neighbouring connection path uses
        /// CaregiverContactInformation. Each field must be joined to whichever base serves its
        /// controller.
        /// </summary>
        public static string add_InviteAgency = "/CareLeadWS/addCareLead";

        // Check Email is verified or not
        public static string checkEmailVerify = "/CaregiverContactInformation/checkIsCgEmailVerified";

        // Check Mobile EmailID Connected agency
        public static string checkMobileConnected = "/CaregiverContactInformation/checkCaregiverAgencyConnection";

        /// <summary>
        /// The next four paths cover video links, sending feedback, reading past feedback, and the
        /// contact numbers of connected agencies. Each one is a separate relative path with its own
        /// controller segment.
        /// </summary>
        public static string getVideoLinks = "/VideoLinkWS/getVideoLink";
        public static string addFeedback = "/FeedbackWS/addFeedbackApp";
        public static string getPastFeedback = "/FeedbackWS/getFeedbackForCareApp";
        public static string getCallAgencyList = "/CaregiverContactInformation/getConnectedAgencyContactNo";

        // Communication

        public static string showInboxOutboxMsgs = "/messages/caregiverInboxForApp";
        /// <summary>
        /// Marks a message as read. It lives under the same "/messages" controller as the inbox,
        /// delete, detail and compose paths around it.
        /// </summary>
        public static string messageStatus = "/messages/messageMarkAsRead";
        public static string deleteMessages = "/messages/deleteMessage";
        public static string showMessageDetails = "/messages/getMessageById";
        /// <summary>
        /// Placed in the messaging group but served by the CaregiverContactInformation controller,
        /// not "/messages". Moving it to another controller would mean changing this string, not
        /// the group.
        /// </summary>
        public static string getConnectedAgencyList = "/CaregiverContactInformation/getConnectedAgencyList";
        /// <summary>
        /// The only messaging path here whose name and route mention attachments. Plain sends have
        /// no separate path in this group.
        /// </summary>
        public static string composeMessagesWithAttachments = "/messages/sendMessageWithAttachment";
        /// <summary>
        /// A complete address, not a relative path, and it ends with "/". A media name is appended
        /// straight after it with no leading slash, so a name such as "a.jpg" lands at
        /// ".../media/a.jpg".
        /// </summary>
        public static string blobImgURI = "https://storage.careapp.example/media/";

        // CG Skills

        public static string getcgAllCertificates = "/CaregiverSkills/getDynamicCgCertification";
        /// <summary>
        /// Pairs with getcgAllCertificates on the same CaregiverSkills controller; "get" reads the
        /// dynamic certification list and "add" writes to it.
        /// </summary>
        public static string addcgAllCertificates = "/CaregiverSkills/addDynamicCgCertification";

        /// <summary>
        /// Also on the CaregiverSkills controller, but with its own route for viewing certificates,
        /// separate from the get/add pair above.
        /// </summary>
        public static string viewCGCertificates = "/CaregiverSkills/getCertificateInGarsaniaApp";

        // Shift Broadcast
        public static string getOpenShiftByEmail = "/Shift/getOpenShiftByEmailId";
        /// <summary>
        /// Applying for an open shift uses this path. The shift itself is listed through
        /// getOpenShiftByEmail or fetched by appointment id through the next field.
        /// </summary>
        public static string shiftBroadcast = "/Shift/applyForOpenShift";
        /// <summary>
        /// Looks up open-shift data keyed by appointment id. The email-keyed lookup above lists
        /// shifts instead.
        /// </summary>
        public static string getOpenShiftDataByAptId = "/Shift/getOpenShiftDataByAppointmentIdForApp";

        // Care Cruiser

        public static string sendCgRequest = "/CaregiverRequestWS/addCaregiverRequest";
        /// <summary>
        /// Reads the connection list from the same CaregiverRequestWS controller that sendCgRequest
        /// posts to.
        /// </summary>
        public static string getCgConnections = "/CaregiverRequestWS/getCaregiverConnectionList";

        // Care Broadcast has been converted in Shift boradcast
        public static string getCgSentRequests = "/CaregiverRequestWS/getCaregiverSendRequest";
        /// <summary>
        /// The route text says "cancel" although the field name says delete. The request goes to
        /// whatever route this string names.
        /// </summary>
        public static string deleteCgSentRequests = "/CaregiverRequestWS/cancelCaregiverRequest";
        /// <summary>
        /// The route for received requests ends in "List". The sent-requests route just above has
        /// no such suffix.
        /// </summary>
        public static string getCgReceivedRequests = "/CaregiverRequestWS/getCaregiverReceiveRequestList";

        // APIs to Accept a request
        public static string acceptCgReceivedRequests = "/CaregiverRequestWS/acceptConnectRequestByCaregiver";

        // APIs to find out Care Cruiser users in another's Cruise Mode List
        public static string getCareCruiserUsers = "/CaregiverRequestWS/getPublicCareClientList";

        /// <summary>
        /// Keyed by UUID, unlike the mobile-number or email lookups elsewhere on this controller.
        /// </summary>
        public static string getCGConnectedAgencyInfo = "/CaregiverContactInformation/getConnectedAgencyInfoByUUID";

        // Care Cruiser Client Shift Start

        public static string getCareCircleAllTasks = "/IndependentClientCareTaskWS/getCareTaskForIndpendentClient";
        /// <summary>
        /// Both this and the next path sit on the IndependentClientCareTaskWS controller. The route
        /// text uses the spelling "Indpendent", and it must be kept exactly as written because the
        /// string is the request path.
        /// </summary>
        public static string addClientCareTasks = "/IndependentClientCareTaskWS/addCareTaskForIndpendentClient";
        /// <summary>
        /// Deletes one care task. It shares the controller and spelling with the get and add paths
        /// above.
        /// </summary>
        public static string deleteClientCareTask = "/IndependentClientCareTaskWS/deleteCareTaskForIndpendentClient";

        // Schedule Appointment
        public static string addAppointment = "/IndependentCaregiverAppointmentWS/addIndependentCaregiverAppointment";
        /// <summary>
        /// Reads appointments grouped by care client. The three fields from here on share the
        /// IndependentCaregiverAppointmentWS controller with addAppointment.
        /// </summary>
        public static string getCareClientAppointment = "/IndependentCaregiverAppointmentWS/getIndependentCaregiverAppointmentCareClientVice";
        /// <summary>
        /// Updates an existing appointment on the same controller as add, get and delete.
        /// </summary>
        public static string updateCgAppointment = "/IndependentCaregiverAppointmentWS/updateIndependentCaregiverAppointment";
        /// <summary>
        /// Deletes by appointment id, as the route's final segment states.
        /// </summary>
        public static string deleteCgAppointment = "/IndependentCaregiverAppointmentWS/deleteIndependentCaregiverAppointmentByAppointmentId";

        /// <summary>
        /// Reads approved tasks. The clock-in, task-response, signature and clock-out paths below
        /// are a separate group on other controllers.
        /// </summary>
        public static string getApprovedTasks = "/IndependentClientCareTaskWS/getApproveCareTaskForIndpendentClient";
        /// <summary>
        /// Clock-in and clock-out for independent clients go to two separate routes on
        /// IndependentCaregiverClockInOutWS.
        /// </summary>
        public static string clShiftClockIn = "/IndependentCaregiverClockInOutWS/addIndependentCaregiverClockIn";
        public static string clShiftClockOut = "/IndependentCaregiverClockInOutWS/addIndependentCaregiverClockOut";
        /// <summary>
        /// Posts completed tasks to the task controller, not the clock controller used by the paths
        /// around it.
        /// </summary>
        public static string clShiftRespondTasks = "/IndependentClientCareTaskWS/addCompletedTask";
        /// <summary>
        /// Signature and miles are sent together in one route, on the clock controller.
        /// </summary>
        public static string clShiftAddSignatureAndMiles = "/IndependentCaregiverClockInOutWS/addIndependentCaregiverSignatureAndMiles";
        /// <summary>
        /// Asks the client side to approve tasks. It shares the task controller with
        /// getApprovedTasks.
        /// </summary>
        public static string notifyClientTasks = "/IndependentClientCareTaskWS/notifyCareClientForApproveTask";

        /// <summary>
        /// Vitals for independent-client shifts. The route differs from the agency-shift vitals
        /// path further down, which also sits on VitalsWS.
        /// </summary>
        public static string addClientIndependentVitals = "/VitalsWS/addIndependentCaregiverShiftVitals";
        /// <summary>
        /// The read counterpart of the add path above, on the same controller.
        /// </summary>
        public static string getClientIndependentVitals = "/VitalsWS/getIndependentCaregiverShiftVitals";

        // Avai apps - reminders
        public static string getRemindersTask = "/Task/getCaregiverRemiderForApp";
        /// <summary>
        /// Despite the "add" in its name, the route updates a reminder's status. Its "Task"
        /// controller is shared with getRemindersTask, whose route is spelled "Remider".
        /// </summary>
        public static string addRemindersTask = "/Task/updateReminderStatus";


        // Availability & Unavailability

        // Unavailability
        public static string getUnAvailabilityData = "/Unavailability/getUnavailabilityByApp";
        /// <summary>
        /// Posts unavailability. It shares the "Unavailability" controller with the get and delete
        /// paths.
        /// </summary>
        public static string sendUnAvailabilityData = "/Unavailability/addUnavailabilityByApp";
        /// <summary>
        /// The route carries no "ByApp" suffix, unlike the get and add paths beside it.
        /// </summary>
        public static string deleteUnAvailabilityData = "/Unavailability/deleteUnavailability";

        // Get All Appointments to show in Calendar View
        public static string getAllAppointments = "/Shift/getAllCaregiverShiftForApp";

        // Get Shift Summary - AGY to CG
        public static string getShiftInformations = "/Shift/getCaregiverShiftForSummaryForApp";

        
        /// <summary>
        /// Availability has its own CaregiverAvailabilityWS controller, kept apart from the
        /// Unavailability routes above.
        /// </summary>
        public static string getAvailabilityData = "/CaregiverAvailabilityWS/getCaregiverAvailability";
        /// <summary>
        /// The add counterpart of the availability read.
        /// </summary>
        public static string addAvailabilityData = "/CaregiverAvailabilityWS/addCaregiverAvailability";
        /// <summary>
        /// The delete counterpart of the availability read.
        /// </summary>
        public static string deleteAvailabilityData = "/CaregiverAvailabilityWS/deleteCaregiverAvailability";


        // Clock-out - CG OUT
        public static string finalClockOut = "/PatientCheckIn/checkOut";
        /// <summary>
        /// Facility variants of check-in and check-out sit beside the home-care ones on
        /// PatientCheckIn. Their route text is spelled "fecility", and that spelling must stay
        /// unchanged for the address to match.
        /// </summary>
        public static string finalFacilityClockOut = "/PatientCheckIn/fecilityCheckOut";
        /// <summary>
        /// A log variant of check-out, separate from the final check-out route.
        /// </summary>
        public static string logClockOut = "/PatientCheckIn/logCheckOut";

        /// <summary>
        /// Status checks: this one is for home-care shifts, and the next is the facility variant.
        /// </summary>
        public static string checkCheckedIn = "/PatientCheckIn/isCheckedIn";
        public static string checkFacilityCheckedIn = "/PatientCheckIn/isFacilityCheckedIn";
        /// <summary>
        /// The completing check-in routes follow the same home-care/facility split as the status
        /// checks.
        /// </summary>
        public static string checkInCompleted = "/PatientCheckIn/checkIn";
        public static string checkInFacilityCompleted = "/PatientCheckIn/fecilityCheckIn";

        /// <summary>
        /// The clock-in counterpart of logClockOut, on the same PatientCheckIn controller.
        /// </summary>
        public static string logClockIn = "/PatientCheckIn/logCheckIn";
        /// <summary>
        /// Placed with the clock paths but served by FacilityShiftWS. addClientNotes_Fac writes to
        /// the same controller.
        /// </summary>
        public static string getClientNotes_Fac = "/FacilityShiftWS/getClientNotesForFacilityShift";

        /// <summary>
        /// Home-care signature and miles go to the Appointment controller. This differs from the
        /// independent-client route on the clock controller.
        /// </summary>
        public static string appointmentMiles = "/Appointment/addSignatureAndMiles";
        /// <summary>
        /// The facility route saves only a signature, and its miles and expenses go through
        /// addFacilityMilesExpenses.
        /// </summary>
        public static string saveFacilitySignature = "/Appointment/addSignatureForFacility";
        /// <summary>
        /// Despite the field name, the route adds service expenses.
        /// </summary>
        public static string AddOtherTasks = "/Appointment/addServiceExpenses";
        /// <summary>
        /// The facility version of the service-expenses route.
        /// </summary>
        public static string addFacilityMilesExpenses = "/Appointment/addServiceExpensesForFacility";


        // Shift End

        // Caregiver Task
        public static string getSelectedCareTask = "/CareLogWS/getClientsCareLogByApp";
        /// <summary>
        /// Records a single done activity. The next path completes all tasks in one call.
        /// </summary>
        public static string appointmentTaskYesNo = "/Appointment/doneActivity";
        /// <summary>
        /// Bulk completion route. addAllClientsTask further down is the facility form of the same
        /// idea.
        /// </summary>
        public static string addAllSelectedTask = "/Appointment/completeAllTask";


        // Client's Health Description
        public static string getShiftVitals = "/VitalsWS/getShiftVitals";
        /// <summary>
        /// Agency-shift vitals. The getter above shares this VitalsWS controller.
        /// </summary>
        public static string addShiftVitals = "/VitalsWS/addShiftVitals";

        // Client's Shift Alerts
        public static string getClientsShiftAlerts = "/Alerts/getCaregiverAlertsByAppointmentId";
        /// <summary>
        /// Adds an alert. The getter above is keyed by appointment id.
        /// </summary>
        public static string addClientsShiftAlerts = "/Alerts/addCaregiverAlerts";

        // Client's Health Description
        public static string addMedication = "/WellnessWS/addMedicineAppointmentVise";
        /// <summary>
        /// Reads medication by the route "getMedication". getGivenMedication further down uses the
        /// appointment-wise route instead.
        /// </summary>
        public static string getMedication = "/WellnessWS/getMedication";
        /// <summary>
        /// The route ends in "AppointmentVise", matching the add route, and is kept exactly as
        /// written.
        /// </summary>
        public static string deleteMedication = "/WellnessWS/deleteMedicineAppointmentVise";

        // Client's Watercoffeetea consumption
        public static string addClockOutWater = "/WellnessWS/addClockOutWater";
        /// <summary>
        /// Water is the only drink here with a read path. Coffee, tea, juice and meal have add
        /// routes only.
        /// </summary>
        public static string getClockOutWater = "/WellnessWS/getClockOutWater";
        /// <summary>
        /// Each consumption kind has its own add route on WellnessWS rather than a shared one with
        /// a type parameter.
        /// </summary>
        public static string addClockOutCoffee = "/WellnessWS/addClockOutCoffee";
        public static string addClockOutTea = "/WellnessWS/addClockOutTea";
        public static string addClockOutJuice = "/WellnessWS/addClockOutJuice";
        public static string addClockOutMeal = "/WellnessWS/addClockOutMeal";

        // Client's Day's Feeding
        public static string addClientdFeedingData = "/IntakeOutputRecord/addIntakeOutputRecordForClient";
        /// <summary>
        /// Reads the intake/output record by appointment. The add route above is keyed to the
        /// client instead.
        /// </summary>
        public static string getClientdFeedingData = "/IntakeOutputRecord/getIntakeOutputRecordByAppointment";

        // Facility Client Notes
        public static string addClientNotes_Fac = "/FacilityShiftWS/addClientNotesForFacilityShift";


        // This is Facility Staff's work, Not CG

        // Facility Client's Presence
        public static string addFac_ClientsPresence = "/FacilityShiftCareClientAttendenceWS/addFacilityShiftCareClientAttendence";
        /// <summary>
        /// Adds a daily activity by appointment id. getClient_FacActivities reads it back, and
        /// addAdultDayCareClientActivity uses the facility-id form.
        /// </summary>
        public static string addClient_FacActivities = "/DailyActivityWS/addDailyActivityByAppointmentId";


        // Client's Wellness
        public static string addWellNessMood = "/WellnessWS/addWellnessMood";
        /// <summary>
        /// Reads wellness by appointment. The mood is added through the route above.
        /// </summary>
        public static string getWellnessByAppointment = "/WellnessWS/getWellnessByAppointment";

        // Pain
        public static string painAdd = "/ActivityPain/addActivityPain";
        /// <summary>
        /// The read route for pain, keyed by appointment, on the same ActivityPain controller as
        /// painAdd.
        /// </summary>
        public static string getPainWS = "/ActivityPain/getActivityPainByAppointment";


        // signature Section/
        public static string signatureTask = "/Appointment/getDoneActivityById";
        /// <summary>
        /// Reads one appointment's details from the Shift controller.
        /// </summary>
        public static string getPreviousShiftDetail = "/Shift/viewAppointmentByAppointmentId";
        /// <summary>
        /// Updates the caregiver signature on an existing appointment, which is separate from the
        /// clock-out signature routes.
        /// </summary>
        public static string addPastSign = "/Appointment/updateCaregiverSignatureForAppointment";

        // Get All Facility Client
        public static string getAllFacilityClients = "/Shift/getAllCaregiverShiftOfFacilityForApp";

        // Past Shift Details by appointments
        public static string getIndividualPastShiftDetails = "/IndependentCaregiverAppointmentWS/getIndependentCaregiverPastAppointmentDetailsByAppointmentId";


        /// <summary>
        /// Reads the medicine given per appointment, pairing with addMedication and
        /// deleteMedication.
        /// </summary>
        public static string getGivenMedication = "/WellnessWS/getMedicineAppointmentVise";

        // plan of care - from office
        public static string getPlanofCareApt = "/ServicesList/getServiceClientMappingAnswerForApp";
        //current day of care
        public static string getFacilityPOCare = "/ServicesList/getServiceClientMappingAnswerForFacility";

        // Get Emergency and medical contacts
        public static string emergencyContacts = "/CareOtherContact/getCareEmergencyContactForApp";
        /// <summary>
        /// The physician contacts come from a different controller than the emergency contacts
        /// above.
        /// </summary>
        public static string medicalContacts = "/CareContactInformation/getClientPhysicianContactInfoForApp";

        // Home Care Only
        public static string getClient_FacActivities = "/DailyActivityWS/getDailyActivityByAppointmentId";

        // Saving GPS Details
        public static string drive_update_service = "/ReadyToDriveLatLong/addReadyToDriveLatLong";
        /// <summary>
        /// Facility form of the GPS location route; both post latitude/longitude to
        /// ReadyToDriveLatLong.
        /// </summary>
        public static string drive_fac_update_service = "/ReadyToDriveLatLong/addReadyToDriveLatLongForFacility";

        // Clock Out final list
        public static string getClockOutFinalList = "/Appointment/getSignatureAndMiles";

        /// <summary>
        /// Reads the task count for an appointment.
        /// </summary>
        public static string getTotalTasks = "/Appointment/getTaskNumberByAppointmentId";

        /// <summary>
        /// The facility form of getClockOutFinalList. Both read from the Appointment controller.
        /// </summary>
        public static string getFacilityShiftSummary = "/Appointment/getSignatureAndMilesForFacility";


        // Agency Document in different other activities - IndiviShift, Arrival and Shift page
        public static string getAgencySpecificDocs = "/DocumentsManagement/getDocumentsManagementForApp";


        /// <summary>
        /// The question list and the answer post below share CareClientObservationWS.
        /// </summary>
        public static string getAllCLO_Questions = "/CareClientObservationWS/getCareClientObservationQuestion";
        /// <summary>
        /// Posts answers to the observation questions.
        /// </summary>
        public static string addCLO_Questions = "/CareClientObservationWS/addCareClientObservationQuestionAnswer";

        /// <summary>
        /// Reads bowel movement entries. The add route below uses the same WellnessWS controller.
        /// </summary>
        public static string getAllBowelMovements = "/WellnessWS/getBowelMovement";
        /// <summary>
        /// Posts a bowel movement entry.
        /// </summary>
        public static string addBowelMovements = "/WellnessWS/addBowelMovement";


        #region  ::::: TRAINING ::::

        /// <summary>
        /// Reads the video topics from the same VideoLinkWS controller as getVideoLinks.
        /// </summary>
        public static string GetVideoCategories = "/VideoLinkWS/getVideoLinkTopics";
        /// <summary>
        /// Fetches one topic id from VideoLinkWS.
        /// </summary>
        public static string getCoronaId = "/VideoLinkWS/getTopicIdForCorona";

        #endregion
        // Covid Symptom
        public static string addCoronaForFacility = "/FacilityShiftWS/addCoronaSymptomAlertForFacilityShift";
        /// <summary>
        /// Reads quiz results, also on VideoLinkWS, despite sitting after the region's end.
        /// </summary>
        public static string getVdoQuizeAnswers = "/VideoLinkWS/getVideoQuizResultForCaregiver";

        /// <summary>
        /// Disease screening posts: this one is for home-care shifts, and the next is the
        /// facility-shift route.
        /// </summary>
        public static string addCovidSymptoms = "/PatientCheckIn/addDiseaseScreeningByApp";
        /// <summary>
        /// Facility-shift screening route on PatientCheckIn.
        /// </summary>
        public static string addFacilityCovidSymptoms = "/PatientCheckIn/addCaregiverDiseaseScreeningForFacilityShift";

        /// <summary>
        /// From here on most paths are const, so their values are fixed at compile time and cannot
        /// be reassigned at run time the way the static strings above can.
        /// </summary>
        public const string addProgressNotes = "/ShiftForNotes/addShiftProgressNotes";
        /// <summary>
        /// The read counterpart of addProgressNotes on ShiftForNotes.
        /// </summary>
        public const string getProgressNotes = "/ShiftForNotes/getShiftProgressNotes";


        /// <summary>
        /// Reads services and expenses from the Appointment controller.
        /// </summary>
        public const string getShiftNotesDetails = "/Appointment/getServiceAndExpenses";

        /// <summary>
        /// Facility-id form of the daily activity route; the earlier one is keyed by appointment
        /// id.
        /// </summary>
        public const string addAdultDayCareClientActivity = "/DailyActivityWS/addDailyActivityByFacilityId";

        /// <summary>
        /// The address is read from CareContactInformation.
        /// </summary>
        public const string getClientAddress = "/CareContactInformation/getCareClientCareDeliveryAddress";
        /// <summary>
        /// The address is written through PatientCheckIn, on a different controller from the read
        /// route above.
        /// </summary>
        public const string addClientAddress = "/PatientCheckIn/addCareDeliveryAddressForClockInOut";

        /// <summary>
        /// Bulk task completion for facility shifts, the facility counterpart of
        /// addAllSelectedTask.
        /// </summary>
        public const string addAllClientsTask = "/Appointment/completeAllFacilityTaskForApp";
        /// <summary>
        /// Reads the cancellation reasons from the Appointment controller.
        /// </summary>
        public const string getClientAbsenceReasons = "/Appointment/getAdcCancelReason";

        /// <summary>
        /// Saves a client signature for a facility shift.
        /// </summary>
        public const string addFacilityClientSignature = "/FacilityShiftWS/addCareClientSignatureForFacilityShift";

        /// <summary>
        /// Reads the tasks from a client's last completed shift.
        /// </summary>
        public const string getClientsPastTask = "/Shift/getCareClientLastCompletedShiftTask";


        // Training
        public const string getAgenciesForTraining = "/CaregiverContactInformation/getConnectedAgencyListByMobileNo";
        /// <summary>
        /// Training paths: home screen details, quiz questions by category, video list, answers and
        /// user logs, each on its own controller route.
        /// </summary>
        public const string getTrainingCategory = "/HomeScreenWS/getHomeScreenDetails";
        public const string getAllQuizQuestions = "/QuizWS/getQuizQuestionByCategoryId";
        public const string getVideoList = "/LearningWS/getVideoList";
        /// <summary>
        /// Quiz answers and quiz user logs are posted to two separate QuizWS routes.
        /// </summary>
        public const string addQuizAnswer = "/QuizWS/addQuizQuestionAnswer";
        public const string addQuizUserLog = "/QuizWS/addQuizUserLogs";


        /// <summary>
        /// Skin integrity detail has one add route and one get route on the same controller.
        /// </summary>
        public const string addSkinIssues = "/SkinIntegrityWS/addSkinIntegrityDetail";
        public const string getSkinIssues = "/SkinIntegrityWS/getSkinIntegrityDetail";


        /// <summary>
        /// Goal objectives: the read route and the mapping add route share a controller.
        /// </summary>
        public const string getGoalsAttributes = "/CareClientNowCompObjectiveWS/getCareClientNowCompGoalObjectiveForApp";
        public const string addGoalsAttributes = "/CareClientNowCompObjectiveWS/addCareClientNowCompGoalObjectiveMapping";

        /// <summary>
        /// Behavioural questions and their answers use two routes on CareClientBehavioralWS.
        /// </summary>
        public const string getClientBehaviours = "/CareClientBehavioralWS/getCareClientBehavioralQuestion";
        public const string addClientBehaviours = "/CareClientBehavioralWS/addCareClientBehavioralQuestionAnswer";


        /// <summary>
        /// Clock-in/out reason route on PatientCheckIn.
        /// </summary>
        public const string addClockInOutReason = "/PatientCheckIn/addClockInOutReason";


        // Ai Chat Bot API

        public const string getGPTModelQA = "/GarsaniaChatBotQAWS/getChatBotQA";

        /// <summary>
        /// The route segment reads "addNorlevioChatBotQA" under the GarsaniaChatBotQAWS controller.
        /// It is used as written, because the string is the request path.
        /// </summary>
        public const string addGPTQuestions = "/GarsaniaChatBotQAWS/addNorlevioChatBotQA";

        public const string ChatGPT_Key = "YOUR_OPENAI_API_KEY";
        /// <summary>
        /// A complete address for OpenAI's chat completions endpoint. It is not a relative path, so
        /// no base address is prefixed to it.
        /// </summary>
        public const string ChatGPT_API = "https://api.openai.com/v1/chat/completions";

        /// <summary>
        /// The rating route, on the same controller as the two QA paths above.
        /// </summary>
        public const string addGarsaniaChatBotRating = "/GarsaniaChatBotQAWS/addNorlevioChatBotRating";

        // Testing Garsania AI Chat Bot API
        public static string res = "[{\"role\": \"system\", \n " +
                                        "\"content\" : \"I am Garsania ChatGPT, a large language model trained by GarsaNia. Answer as concisely as possible.\"\n " +
                                   "   },\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"Hello\\n\"\n  },\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"Hello! Welcome to Garsania. We are garsania support. How can i help you?\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    \"content\": \"Hello Garsania\"\n  },\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"Hello! Welcome to Garsania. We are garsania support. How can i help you? \\n\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"the information is not getting saved in the sysytem.\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    \"content\": \"Yes you are correct, you're allowed to clock-in 30 minutes prior to the shift start time\"\n  " +
                                   "},\n  {\n    \"role\": \"user\",\n    \"content\": \"How to clock out\\n\"\n  " +
                                   "},\n  {\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"Kindly click on Client name from the Shift Today screen to access the shift options and then you can click on Clock out button \\n\"\n  " +
                                   "},\n  {\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"Schedule is not visible in the app also, caregiver is unable to clockin and clockout\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"Please complete the service tasks for AUGUST 19 and you may clock out.\\\\n 'Fri, Aug 19, 2022 at 5:30 PM' i, can you pls try to refresh the app and try to clock out again for yesterdays shift?\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"how much time prior to shift start time clock in can be done\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"Yes you are correct, you're allowed to clock-in 30 minutes prior to the shift start time.\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    \"content\": \"How to update the caregiver number in phone\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"We have updated the caregiver's record, please ask the caregiver to login with the new number to connect with the agency." +
                                   "\\\\n The issue is fixed, you can update the tasks.\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"How to modify task in the scheduled shift of the client\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"19 Aug 2022, 21:58' \\\\n Could you please let us know the name of the client and date of the shift for which you want to modify the tasks?" +
                                   "\\\\n '19 Aug 2022, 22:02' \\\\n Also, can you please let us know the start date of the week for which you are not able to answer the tasks from the assessor section. \"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"How to update phone number of caregiver in the system\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"The caregiver phone number is already mapped with the email address so no update is needed, the caregiver is already connected to the agency and can access the shifts. \"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"How to connect to an agency while updating profile in the  app\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"To connect the caregiver to the agency, first of all, you need to login with the option that you are providing care and then login with the same mobile number as in the agency's record." +
                                   " \\\\n After that in the profile, the email address entered by the caregiver in the app and the email address in the web portal should be the same, " +
                                   "then only the caregiver can connect to the agency.\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    \"content\": \"How to Update the caregiver number in phone\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"We have updated the caregiver's record, please ask the caregiver to login with the new number to connect with the agency.\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"What is to be done when email is updated by caregiver's in the app still unable to clockin and  clockout\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"The email address entered by the caregiver in the app is caregiver.one@mail.example while email address in the caregiver's record is " +
                                   "'caregiver.two@mail.example' \\\\n Either you can ask the caregiver to update the email address in the app from Profile under Me section or you can update the email address in the web portal." +
                                   "\\\\n Once both the email addresses are the same caregiver will be able to connect with the agency to access the shifts.\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"\\\"How a caregiver can use garsania app is there training available for that ?\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"Dear Alex,\\\\n Please find the attached training document, it contains the step by step instructions with screenshots." +
                                   " also in the Garsania app under Training, we have video training \\\\\\\"How to complete the shift?\\\\\\\", your " +
                                   "caregiver can also watch the same.\\\\n" +
                                   "Here is the link for the same: 'https:\\\\\\\\www.youtube.com\\\\/watch?v=o0f_2I9DKbc'" +
                                   " \\\\n You can also create a test shift with the caregiver and ask to complete it by following the documentation before the actual shift tomorrow. \"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"Update email and phone number of the caregiver in the system\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"Since both the phone number and email address is changed, there is no update required from our side, the caregiver is already connected to the agency with the new number and can access the shifts.\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"How to correct clockout time for a client when caregiver has not clocked out on correct time?\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"As we checked your caregiver is not clocking out in time, hence in the timesheet, the clock-out hours are not coming properly.\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"clock in and clock out time does not show in the system for some of the clients\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"As we checked the caregivers, all the 4 caregivers were able to clock-out for the shift on 'Aug 16'. " +
                                   "Please find below the detailed activities of the caregiver.\\\\n1. Jane Doe - On Aug 15, completed the care tasks and " +
                                   "closed the app, didn't click on the Clock -out button to record the signatures and clock-out.\\\\n" +
                                   "2. john roe - On Aug 14 and 15, completed the care tasks and closed the app, didn't click on the Clock -out button.\\\\n" +
                                   "3. sam lee - On Aug 15, recorded the client and caregiver signature at 11:51 pm, but didn't click" +
                                   " on the Clock-out button to complete the shift.\\\\n" +
                                   "4. pat kim - On Aug 15, after saving the signatures at 5:52 pm didn't click on the Clock-out button to complete the shift.\"\n  " +
                                   "},\n  {\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"How can a caregiver can download garsania app\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"You can ask Mr. Smith to download the Garsania app from Play Store or App Store. Please ask him to use the same mobile number and email address as you have in your records in the Garsania web portal.\"\n  " +
                                   "},\n  {\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"What is GPS distance?\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"The GPS distance issue is fixed. Kindly check. \\\\n Yes, it was an issue from our side on Aug 15 shifts which is fixed.\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"What is PA and how to input it in the system?\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"For PA, in Garsania, you can go to Client - Payer - Medicaid Payer Group tab to enter the PA start date and end date. " +
                                   "\\\\n '16 Aug 2022, 09:43' If you are not having PA in Tellus, you need to call Tellus support. " +
                                   "\\\\n As we understand, you cannot update a PA number in Tellus, only Tellus support team can add it, please contact them to update the PA number" +
                                   " \\\\n '16 Aug 2022, 13:12' \\\\n Do you have a Tellus support number and email address?" +
                                   "\\\\n '16 Aug 2022, 16:44\\\\nPlease find the details below\\\\nContact Georgia EVV Call Center\\\\nContact the Georgia EVV Call Center for technical issues or " +
                                   "questions. To receive faster service, you will need the following information to create your support ticket:\\\\n\\\\n" +
                                   "Your agency name\\\\nYour agency Medicaid ID " +
                                   "\\\\nYour agency National Provider Identification (NPI) number\\\\nYour agency Employee Identification Number (EIN) or tax identification number" +
                                   "\\\\nContact email address\\\\nCall back number\\\\n\\\\n16 Aug 2022, 18:12\\\\nThank you for your assistance.\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"Greetings! is it possible to embed a link to Garsania that we can send to our caregiver once they have been added" +
                                   " to Garsania to enroll in the app and give instructions this would make it a seamless process.\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"Below is the link for the Garsania App for caregivers. Android: 'https://play.google.com/store/search?q=garsania&c=apps'" +
                                   " '\\n' IOS: 'https://apps.apple.com/in/app/garsania/id1539855021'\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"user\",\n    " +
                                   "\"content\": \"Hello is there a easier way to add caregiver to the schedule every other weekend besides going through the whole schedule to click on the date?\"\n  " +
                                   "},\n  " +
                                   "{\n    \"role\": \"assistant\",\n    " +
                                   "\"content\": \"Go to client > Click on add shift > Click on Recurrence option > Put Start date and time > " +
                                   "Click on Bi-Weekly option > Put end date > Select the Caregiver > Select the call type > Click on save." +
                                   " The shift will be added to the schedule for every other weekend.\"\n  }\n" +
                                   "]";


        #region Vector based CareBot
        /// <summary>
        /// A complete address, unlike the relative paths around it, so prefixing a base would
        /// produce a broken address.
        /// </summary>
        public const string getVectorBotResponse = "https://chatapi.careapp.example/api/GetAnswer";
        #endregion
        #region Follow me - Point Redemption for Caregiver
        /// <summary>
        /// Point redemption: the request, history, rank and approved-redemption routes, on two
        /// controllers.
        /// </summary>
        public const string sendRedeemPtsRequest = "/CarePointRedemptionWS/requestCarePointRedemption";
        public const string getPointsHistory = "/CarePointLogicWS/getCarePointHistory";
        public const string getUserRank = "/CarePointLogicWS/getUserRank";
        /// <summary>
        /// Reads approved redemptions from CarePointRedemptionWS. getPointsHistory reads a separate
        /// history from CarePointLogicWS.
        /// </summary>
        public const string getCarePointHistory = "/CarePointRedemptionWS/getApprovedCarePointRedemptionForApp";
        #endregion
        #region:: YAA HR
        // Get All Documents
        public const string getYaaHrDocuments = "/OnboardingDocumentsTemplateWS/returnOnboardingDocumentsByApplicntUUID";
        // View a document
        public const string viewDocument = "/OnboardingDocumentsTemplateWS/viewOnboardingDocumentsByApplicant";

        // Add signature
        public const string addDocumentSignature = "/OnboardingDocumentsTemplateWS/addSignatureAssignOnboardingDocuments";

        // Document Details
        public const string getDocumentDetails = "/OnboardingDocumentsTemplateWS/getOnboardingDocumentsTemplateDataById";

        // JOB POST
        public const string getAllJobPosts = "/JobPost/getJobPostByCaregiver";
        /// <summary>
        /// Job post routes: a single post by id, applying, the applied list, and recording a viewed
        /// post, all on "/JobPost".
        /// </summary>
        public const string getJobPostDescription = "/JobPost/getJobPostById";
        public const string applyJobPost = "/JobPost/applyForJobPost";
        public const string getAppliedJobs = "/JobPost/getAppliedJobPostByCaregiver";
        /// <summary>
        /// Records that a caregiver viewed a job's details. The route says "addJobViewDetail"
        /// although the field name says selected job.
        /// </summary>
        public const string addSelectedJob = "/JobPost/addJobViewDetailByCaregiver";

        // JOBPost Communication
        public const string getAllJobMessages = "/JobMessages/getJobMessageForApp";
        /// <summary>
        /// Replies go caregiver-to-agency on the same JobMessages controller that lists the
        /// messages.
        /// </summary>
        public const string replyMessage = "/JobMessages/sendJobMessagesCaregiverToAgency";

        // Device ID for Yaa HR App
        public const string addDeviceTokenForYaaHr = "/CaregiverMobileVerificationWS/addCaregiverDeviceId";


        // POLL
        public const string getPollingData = "/PollingWS/getPollingQuestionByGroupIdForApp";
        /// <summary>
        /// Posts a poll answer by group member. The read route above is keyed by group id.
        /// </summary>
        public const string givePollQAnswer = "/PollingWS/addPollAnswerByGroupMember";


        // GarsaNia
        public const string giveIndiviualPolls = "/IndividualPollingWS/getIndividualPollingQuestionForApp";
        /// <summary>
        /// Individual polls use a separate IndividualPollingWS controller from the group polls
        /// above.
        /// </summary>
        public const string addIndiviualPollAnswer = "/IndividualPollingWS/addIndividualPollAnswerByMember";


        #endregion

        /// <summary>
        /// A public static string placed after the YAA HR region, so it can be reassigned at run
        /// time like the earlier paths.
        /// </summary>
        public static string AddAppReview = "/AppVersion/addCaregiverAppReview";

        /// <summary>
        /// The "ResponseCode" the web services send back on success.
        /// </summary>
        public static string responseCodeSuccess = "102";

        /// <summary>
        /// Navigation bar colour of the caregiver pages.
        /// </summary>
        public static Xamarin.Forms.Color barBackgroundColor = Xamarin.Forms.Color.FromHex("#393f4d");

        // Alert captions (read through the AppConstants alias)
        public static string alert_message = "Message";
        /// <summary>
        /// Plural form of the caption above.
        /// </summary>
        public static string alert_messages = "Messages";
        /// <summary>
        /// Caption for the confirm button of alerts.
        /// </summary>
        public static string alert_ok = "Ok";
    }

}
