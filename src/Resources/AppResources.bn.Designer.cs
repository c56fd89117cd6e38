namespace Garsania.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Build.Tasks.StronglyTypedResourceBuilder", "15.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class AppResources_bn {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources_bn() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Garsania.Resources.AppResources.bn", typeof(AppResources_bn).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ____Clock_Out_Time__ {
            get {
                return ResourceManager.GetString("    Clock-Out Time -", resourceCulture);
            }
        }
        
        internal static string ____Reason__ {
            get {
                return ResourceManager.GetString("    Reason: ", resourceCulture);
            }
        }
        
        internal static string agencycertificates_selectAgency {
            get {
                return ResourceManager.GetString("agencycertificates_selectAgency", resourceCulture);
            }
        }
        
        internal static string agencydocs_agency {
            get {
                return ResourceManager.GetString("agencydocs_agency", resourceCulture);
            }
        }
        
        internal static string agencydocs_nodocs {
            get {
                return ResourceManager.GetString("agencydocs_nodocs", resourceCulture);
            }
        }
        
        internal static string agencydocs_selectAgency {
            get {
                return ResourceManager.GetString("agencydocs_selectAgency", resourceCulture);
            }
        }
        
        internal static string agencydocs_validFrom {
            get {
                return ResourceManager.GetString("agencydocs_validFrom", resourceCulture);
            }
        }
        
        internal static string agencydocs_validTill {
            get {
                return ResourceManager.GetString("agencydocs_validTill", resourceCulture);
            }
        }
        
        internal static string alert_addcaretasks_success {
            get {
                return ResourceManager.GetString("alert_addcaretasks_success", resourceCulture);
            }
        }
        
        internal static string alert_alert {
            get {
                return ResourceManager.GetString("alert_alert", resourceCulture);
            }
        }
        
        internal static string alert_Alerts_saveError {
            get {
                return ResourceManager.GetString("alert_Alerts_saveError", resourceCulture);
            }
        }
        
        internal static string alert_Alerts_saveSuccess {
            get {
                return ResourceManager.GetString("alert_Alerts_saveSuccess", resourceCulture);
            }
        }
        
        internal static string alert_Alerts_saveWarn {
            get {
                return ResourceManager.GetString("alert_Alerts_saveWarn", resourceCulture);
            }
        }
        
        internal static string alert_availability_addSuccess {
            get {
                return ResourceManager.GetString("alert_availability_addSuccess", resourceCulture);
            }
        }
        
        internal static string alert_availability_daySelectWarn {
            get {
                return ResourceManager.GetString("alert_availability_daySelectWarn", resourceCulture);
            }
        }
        
        internal static string alert_availability_dayWarn {
            get {
                return ResourceManager.GetString("alert_availability_dayWarn", resourceCulture);
            }
        }
        
        internal static string alert_availability_deleteConfirm {
            get {
                return ResourceManager.GetString("alert_availability_deleteConfirm", resourceCulture);
            }
        }
        
        internal static string alert_availability_deleteFailed {
            get {
                return ResourceManager.GetString("alert_availability_deleteFailed", resourceCulture);
            }
        }
        
        internal static string alert_availability_deleteSuccess {
            get {
                return ResourceManager.GetString("alert_availability_deleteSuccess", resourceCulture);
            }
        }
        
        internal static string alert_availability_timeWarn {
            get {
                return ResourceManager.GetString("alert_availability_timeWarn", resourceCulture);
            }
        }
        
        internal static string alert_calendarpage_connectionError {
            get {
                return ResourceManager.GetString("alert_calendarpage_connectionError", resourceCulture);
            }
        }
        
        internal static string alert_calendarpage_noShifts {
            get {
                return ResourceManager.GetString("alert_calendarpage_noShifts", resourceCulture);
            }
        }
        
        internal static string alert_calendarpage_unavailabel_1 {
            get {
                return ResourceManager.GetString("alert_calendarpage_unavailabel_1", resourceCulture);
            }
        }
        
        internal static string alert_calendarpage_unavailabel_2 {
            get {
                return ResourceManager.GetString("alert_calendarpage_unavailabel_2", resourceCulture);
            }
        }
        
        internal static string alert_calendarpage_unavailabelSuccess {
            get {
                return ResourceManager.GetString("alert_calendarpage_unavailabelSuccess", resourceCulture);
            }
        }
        
        internal static string alert_calendarpage_unavailabelValid {
            get {
                return ResourceManager.GetString("alert_calendarpage_unavailabelValid", resourceCulture);
            }
        }
        
        internal static string alert_certification_addedd {
            get {
                return ResourceManager.GetString("alert_certification_addedd", resourceCulture);
            }
        }
        
        internal static string alert_certification_addFailed {
            get {
                return ResourceManager.GetString("alert_certification_addFailed", resourceCulture);
            }
        }
        
        internal static string alert_clientobservation_notFound {
            get {
                return ResourceManager.GetString("alert_clientobservation_notFound", resourceCulture);
            }
        }
        
        internal static string alert_clientobservation_saveError {
            get {
                return ResourceManager.GetString("alert_clientobservation_saveError", resourceCulture);
            }
        }
        
        internal static string alert_clientobservation_saveSuccess {
            get {
                return ResourceManager.GetString("alert_clientobservation_saveSuccess", resourceCulture);
            }
        }
        
        internal static string alert_clientscheduling_addSuccess {
            get {
                return ResourceManager.GetString("alert_clientscheduling_addSuccess", resourceCulture);
            }
        }
        
        internal static string alert_clientscheduling_busy {
            get {
                return ResourceManager.GetString("alert_clientscheduling_busy", resourceCulture);
            }
        }
        
        internal static string alert_clientscheduling_busy_1 {
            get {
                return ResourceManager.GetString("alert_clientscheduling_busy_1", resourceCulture);
            }
        }
        
        internal static string alert_clientscheduling_busy_2 {
            get {
                return ResourceManager.GetString("alert_clientscheduling_busy_2", resourceCulture);
            }
        }
        
        internal static string alert_clientscheduling_notfound1 {
            get {
                return ResourceManager.GetString("alert_clientscheduling_notfound1", resourceCulture);
            }
        }
        
        internal static string alert_clientscheduling_updateSuccess {
            get {
                return ResourceManager.GetString("alert_clientscheduling_updateSuccess", resourceCulture);
            }
        }
        
        internal static string alert_clientscheduling_valid_1 {
            get {
                return ResourceManager.GetString("alert_clientscheduling_valid_1", resourceCulture);
            }
        }
        
        internal static string alert_clientscheduling_valid_2 {
            get {
                return ResourceManager.GetString("alert_clientscheduling_valid_2", resourceCulture);
            }
        }
        
        internal static string alert_clientscheduling_valid_3 {
            get {
                return ResourceManager.GetString("alert_clientscheduling_valid_3", resourceCulture);
            }
        }
        
        internal static string alert_clientscheduling_valid_4 {
            get {
                return ResourceManager.GetString("alert_clientscheduling_valid_4", resourceCulture);
            }
        }
        
        internal static string alert_clientsignature_clSignSuccess {
            get {
                return ResourceManager.GetString("alert_clientsignature_clSignSuccess", resourceCulture);
            }
        }
        
        internal static string alert_clientsignature_facSignSuccess {
            get {
                return ResourceManager.GetString("alert_clientsignature_facSignSuccess", resourceCulture);
            }
        }
        
        internal static string alert_clientsignature_facSignWarn {
            get {
                return ResourceManager.GetString("alert_clientsignature_facSignWarn", resourceCulture);
            }
        }
        
        internal static string alert_clientsignature_notAble {
            get {
                return ResourceManager.GetString("alert_clientsignature_notAble", resourceCulture);
            }
        }
        
        internal static string alert_clockin_careplanError {
            get {
                return ResourceManager.GetString("alert_clockin_careplanError", resourceCulture);
            }
        }
        
        internal static string alert_clockin_clockinfailed {
            get {
                return ResourceManager.GetString("alert_clockin_clockinfailed", resourceCulture);
            }
        }
        
        internal static string alert_clockin_clockInNotEnable {
            get {
                return ResourceManager.GetString("alert_clockin_clockInNotEnable", resourceCulture);
            }
        }
        
        internal static string alert_clockin_clockInSuccess {
            get {
                return ResourceManager.GetString("alert_clockin_clockInSuccess", resourceCulture);
            }
        }
        
        internal static string alert_clockin_earlyClockIn {
            get {
                return ResourceManager.GetString("alert_clockin_earlyClockIn", resourceCulture);
            }
        }
        
        internal static string alert_clockIn_stopDrive {
            get {
                return ResourceManager.GetString("alert_clockIn_stopDrive", resourceCulture);
            }
        }
        
        internal static string alert_compose_descError {
            get {
                return ResourceManager.GetString("alert_compose_descError", resourceCulture);
            }
        }
        
        internal static string alert_compose_failed {
            get {
                return ResourceManager.GetString("alert_compose_failed", resourceCulture);
            }
        }
        
        internal static string alert_compose_subError {
            get {
                return ResourceManager.GetString("alert_compose_subError", resourceCulture);
            }
        }
        
        internal static string alert_compose_success {
            get {
                return ResourceManager.GetString("alert_compose_success", resourceCulture);
            }
        }
        
        internal static string alert_compose_validError {
            get {
                return ResourceManager.GetString("alert_compose_validError", resourceCulture);
            }
        }
        
        internal static string alert_congratulations {
            get {
                return ResourceManager.GetString("alert_congratulations", resourceCulture);
            }
        }
        
        internal static string alert_connections_notFound {
            get {
                return ResourceManager.GetString("alert_connections_notFound", resourceCulture);
            }
        }
        
        internal static string Alert_DataNotSaved {
            get {
                return ResourceManager.GetString("Alert_DataNotSaved", resourceCulture);
            }
        }
        
        internal static string alert_emergencycontacts_notFound {
            get {
                return ResourceManager.GetString("alert_emergencycontacts_notFound", resourceCulture);
            }
        }
        
        internal static string alert_error {
            get {
                return ResourceManager.GetString("alert_error", resourceCulture);
            }
        }
        
        internal static string alert_expirySession {
            get {
                return ResourceManager.GetString("alert_expirySession", resourceCulture);
            }
        }
        
        internal static string alert_facilityactivities_notFound {
            get {
                return ResourceManager.GetString("alert_facilityactivities_notFound", resourceCulture);
            }
        }
        
        internal static string alert_facilityactivities_saveError {
            get {
                return ResourceManager.GetString("alert_facilityactivities_saveError", resourceCulture);
            }
        }
        
        internal static string alert_facilityactivities_saveSuccess {
            get {
                return ResourceManager.GetString("alert_facilityactivities_saveSuccess", resourceCulture);
            }
        }
        
        internal static string alert_facilityclients_attendanceError {
            get {
                return ResourceManager.GetString("alert_facilityclients_attendanceError", resourceCulture);
            }
        }
        
        internal static string alert_facilityclients_attendanceSuccess {
            get {
                return ResourceManager.GetString("alert_facilityclients_attendanceSuccess", resourceCulture);
            }
        }
        
        internal static string alert_feedback_error {
            get {
                return ResourceManager.GetString("alert_feedback_error", resourceCulture);
            }
        }
        
        internal static string alert_feedback_success {
            get {
                return ResourceManager.GetString("alert_feedback_success", resourceCulture);
            }
        }
        
        internal static string alert_feedback_validation {
            get {
                return ResourceManager.GetString("alert_feedback_validation", resourceCulture);
            }
        }
        
        internal static string alert_feedingrecords_saveError {
            get {
                return ResourceManager.GetString("alert_feedingrecords_saveError", resourceCulture);
            }
        }
        
        internal static string alert_feedingrecords_saveSuccess {
            get {
                return ResourceManager.GetString("alert_feedingrecords_saveSuccess", resourceCulture);
            }
        }
        
        internal static string alert_fetchInvoices {
            get {
                return ResourceManager.GetString("alert_fetchInvoices", resourceCulture);
            }
        }
        
        internal static string alert_home_agencyInvite {
            get {
                return ResourceManager.GetString("alert_home_agencyInvite", resourceCulture);
            }
        }
        
        internal static string alert_home_alreadyConnect {
            get {
                return ResourceManager.GetString("alert_home_alreadyConnect", resourceCulture);
            }
        }
        
        internal static string alert_home_connectMobile {
            get {
                return ResourceManager.GetString("alert_home_connectMobile", resourceCulture);
            }
        }
        
        internal static string alert_home_emailVerify {
            get {
                return ResourceManager.GetString("alert_home_emailVerify", resourceCulture);
            }
        }
        
        internal static string alert_home_noAgencyConnect {
            get {
                return ResourceManager.GetString("alert_home_noAgencyConnect", resourceCulture);
            }
        }
        
        internal static string alert_home_noEmailVerified {
            get {
                return ResourceManager.GetString("alert_home_noEmailVerified", resourceCulture);
            }
        }
        
        internal static string alert_homewellness_saveError {
            get {
                return ResourceManager.GetString("alert_homewellness_saveError", resourceCulture);
            }
        }
        
        internal static string alert_homewellness_saveSuccess {
            get {
                return ResourceManager.GetString("alert_homewellness_saveSuccess", resourceCulture);
            }
        }
        
        internal static string alert_inbox_deleteSuccess {
            get {
                return ResourceManager.GetString("alert_inbox_deleteSuccess", resourceCulture);
            }
        }
        
        internal static string alert_inbox_deleteValidation {
            get {
                return ResourceManager.GetString("alert_inbox_deleteValidation", resourceCulture);
            }
        }
        
        internal static string alert_inbox_failed {
            get {
                return ResourceManager.GetString("alert_inbox_failed", resourceCulture);
            }
        }
        
        internal static string alert_inboxFetchData {
            get {
                return ResourceManager.GetString("alert_inboxFetchData", resourceCulture);
            }
        }
        
        internal static string alert_invite_noUserFound {
            get {
                return ResourceManager.GetString("alert_invite_noUserFound", resourceCulture);
            }
        }
        
        internal static string alert_invite_sentFail {
            get {
                return ResourceManager.GetString("alert_invite_sentFail", resourceCulture);
            }
        }
        
        internal static string alert_invite_sentSuccess_1 {
            get {
                return ResourceManager.GetString("alert_invite_sentSuccess_1", resourceCulture);
            }
        }
        
        internal static string alert_invite_sentSuccess_2 {
            get {
                return ResourceManager.GetString("alert_invite_sentSuccess_2", resourceCulture);
            }
        }
        
        internal static string alert_invite_singleInviteSent {
            get {
                return ResourceManager.GetString("alert_invite_singleInviteSent", resourceCulture);
            }
        }
        
        internal static string alert_loading {
            get {
                return ResourceManager.GetString("alert_loading", resourceCulture);
            }
        }
        
        internal static string alert_location {
            get {
                return ResourceManager.GetString("alert_location", resourceCulture);
            }
        }
        
        internal static string alert_login_accountDisable {
            get {
                return ResourceManager.GetString("alert_login_accountDisable", resourceCulture);
            }
        }
        
        internal static string alert_login_sendOTPFailed {
            get {
                return ResourceManager.GetString("alert_login_sendOTPFailed", resourceCulture);
            }
        }
        
        internal static string alert_login_verificationFailed {
            get {
                return ResourceManager.GetString("alert_login_verificationFailed", resourceCulture);
            }
        }
        
        internal static string alert_medicationform_notFound {
            get {
                return ResourceManager.GetString("alert_medicationform_notFound", resourceCulture);
            }
        }
        
        internal static string alert_message {
            get {
                return ResourceManager.GetString("alert_message", resourceCulture);
            }
        }
        
        internal static string alert_newversion {
            get {
                return ResourceManager.GetString("alert_newversion", resourceCulture);
            }
        }
        
        internal static string alert_no {
            get {
                return ResourceManager.GetString("alert_no", resourceCulture);
            }
        }
        
        internal static string alert_no_request {
            get {
                return ResourceManager.GetString("alert_no_request", resourceCulture);
            }
        }
        
        internal static string alert_normalactivity_saveWarn {
            get {
                return ResourceManager.GetString("alert_normalactivity_saveWarn", resourceCulture);
            }
        }
        
        internal static string alert_notification_deleteConfirm {
            get {
                return ResourceManager.GetString("alert_notification_deleteConfirm", resourceCulture);
            }
        }
        
        internal static string alert_ok {
            get {
                return ResourceManager.GetString("alert_ok", resourceCulture);
            }
        }
        
        internal static string alert_openshift_applyFailed {
            get {
                return ResourceManager.GetString("alert_openshift_applyFailed", resourceCulture);
            }
        }
        
        internal static string alert_openshift_applySuccess {
            get {
                return ResourceManager.GetString("alert_openshift_applySuccess", resourceCulture);
            }
        }
        
        internal static string alert_openshift_notFound {
            get {
                return ResourceManager.GetString("alert_openshift_notFound", resourceCulture);
            }
        }
        
        internal static string alert_optionscreen_drive {
            get {
                return ResourceManager.GetString("alert_optionscreen_drive", resourceCulture);
            }
        }
        
        internal static string alert_optionscreen_drive_1 {
            get {
                return ResourceManager.GetString("alert_optionscreen_drive_1", resourceCulture);
            }
        }
        
        internal static string alert_optionscreen_drive_2 {
            get {
                return ResourceManager.GetString("alert_optionscreen_drive_2", resourceCulture);
            }
        }
        
        internal static string alert_optionscreen_drive_3 {
            get {
                return ResourceManager.GetString("alert_optionscreen_drive_3", resourceCulture);
            }
        }
        
        internal static string alert_optionscreen_startDrive {
            get {
                return ResourceManager.GetString("alert_optionscreen_startDrive", resourceCulture);
            }
        }
        
        internal static string alert_optionscreen_stopDrive {
            get {
                return ResourceManager.GetString("alert_optionscreen_stopDrive", resourceCulture);
            }
        }
        
        internal static string alert_optionscreen_syncSuccess {
            get {
                return ResourceManager.GetString("alert_optionscreen_syncSuccess", resourceCulture);
            }
        }
        
        internal static string alert_othercomments_safeShiftError {
            get {
                return ResourceManager.GetString("alert_othercomments_safeShiftError", resourceCulture);
            }
        }
        
        internal static string alert_othercomments_taskErrors {
            get {
                return ResourceManager.GetString("alert_othercomments_taskErrors", resourceCulture);
            }
        }
        
        internal static string alert_outboxFetchData {
            get {
                return ResourceManager.GetString("alert_outboxFetchData", resourceCulture);
            }
        }
        
        internal static string alert_pending_requestdelete {
            get {
                return ResourceManager.GetString("alert_pending_requestdelete", resourceCulture);
            }
        }
        
        internal static string alert_recieved_connectSuccess {
            get {
                return ResourceManager.GetString("alert_recieved_connectSuccess", resourceCulture);
            }
        }
        
        internal static string alert_recordmood_saveWarn {
            get {
                return ResourceManager.GetString("alert_recordmood_saveWarn", resourceCulture);
            }
        }
        
        internal static string alert_recordsleep_saveWarn {
            get {
                return ResourceManager.GetString("alert_recordsleep_saveWarn", resourceCulture);
            }
        }
        
        internal static string Alert_SelectSymptoms {
            get {
                return ResourceManager.GetString("Alert_SelectSymptoms", resourceCulture);
            }
        }
        
        internal static string alert_settings_enterPass {
            get {
                return ResourceManager.GetString("alert_settings_enterPass", resourceCulture);
            }
        }
        
        internal static string alert_settings_matchPass {
            get {
                return ResourceManager.GetString("alert_settings_matchPass", resourceCulture);
            }
        }
        
        internal static string alert_settings_newPass {
            get {
                return ResourceManager.GetString("alert_settings_newPass", resourceCulture);
            }
        }
        
        internal static string alert_settings_newPassConfirm {
            get {
                return ResourceManager.GetString("alert_settings_newPassConfirm", resourceCulture);
            }
        }
        
        internal static string alert_settings_oldPass {
            get {
                return ResourceManager.GetString("alert_settings_oldPass", resourceCulture);
            }
        }
        
        internal static string alert_settings_successPass {
            get {
                return ResourceManager.GetString("alert_settings_successPass", resourceCulture);
            }
        }
        
        internal static string alert_settings_wrongPass {
            get {
                return ResourceManager.GetString("alert_settings_wrongPass", resourceCulture);
            }
        }
        
        internal static string alert_shiftmilesexpenses_saveSuccess {
            get {
                return ResourceManager.GetString("alert_shiftmilesexpenses_saveSuccess", resourceCulture);
            }
        }
        
        internal static string alert_shiftoptions_deletesuccess {
            get {
                return ResourceManager.GetString("alert_shiftoptions_deletesuccess", resourceCulture);
            }
        }
        
        internal static string alert_shiftoptions_noTaskError {
            get {
                return ResourceManager.GetString("alert_shiftoptions_noTaskError", resourceCulture);
            }
        }
        
        internal static string alert_shiftoptions_TaskApproveError {
            get {
                return ResourceManager.GetString("alert_shiftoptions_TaskApproveError", resourceCulture);
            }
        }
        
        internal static string alert_shiftsummaries_noShiftsToday {
            get {
                return ResourceManager.GetString("alert_shiftsummaries_noShiftsToday", resourceCulture);
            }
        }
        
        internal static string alert_shiftsummaries_syncSuccess {
            get {
                return ResourceManager.GetString("alert_shiftsummaries_syncSuccess", resourceCulture);
            }
        }
        
        internal static string alert_signout {
            get {
                return ResourceManager.GetString("alert_signout", resourceCulture);
            }
        }
        
        internal static string alert_success {
            get {
                return ResourceManager.GetString("alert_success", resourceCulture);
            }
        }
        
        internal static string alert_taskdetailswell_clockOutError {
            get {
                return ResourceManager.GetString("alert_taskdetailswell_clockOutError", resourceCulture);
            }
        }
        
        internal static string alert_taskdetailswell_clockOutNotEnable {
            get {
                return ResourceManager.GetString("alert_taskdetailswell_clockOutNotEnable", resourceCulture);
            }
        }
        
        internal static string alert_taskdetailswell_clockOutSuccess_1 {
            get {
                return ResourceManager.GetString("alert_taskdetailswell_clockOutSuccess_1", resourceCulture);
            }
        }
        
        internal static string alert_taskdetailswell_clockOutSuccess_2 {
            get {
                return ResourceManager.GetString("alert_taskdetailswell_clockOutSuccess_2", resourceCulture);
            }
        }
        
        internal static string alert_taskdetailswell_signError {
            get {
                return ResourceManager.GetString("alert_taskdetailswell_signError", resourceCulture);
            }
        }
        
        internal static string alert_taskreminders_notFound {
            get {
                return ResourceManager.GetString("alert_taskreminders_notFound", resourceCulture);
            }
        }
        
        internal static string alert_thankyou {
            get {
                return ResourceManager.GetString("alert_thankyou", resourceCulture);
            }
        }
        
        internal static string alert_todowell_reasonError {
            get {
                return ResourceManager.GetString("alert_todowell_reasonError", resourceCulture);
            }
        }
        
        internal static string alert_todowell_unitTimeError {
            get {
                return ResourceManager.GetString("alert_todowell_unitTimeError", resourceCulture);
            }
        }
        
        internal static string alert_unavailability_deleteSuccess {
            get {
                return ResourceManager.GetString("alert_unavailability_deleteSuccess", resourceCulture);
            }
        }
        
        internal static string alert_viewtasks_deleteSuccess {
            get {
                return ResourceManager.GetString("alert_viewtasks_deleteSuccess", resourceCulture);
            }
        }
        
        internal static string alert_viewtasks_notfound {
            get {
                return ResourceManager.GetString("alert_viewtasks_notfound", resourceCulture);
            }
        }
        
        internal static string alert_viewtasks_notifySuccess {
            get {
                return ResourceManager.GetString("alert_viewtasks_notifySuccess", resourceCulture);
            }
        }
        
        internal static string alert_vitalswellness_saveSuccess {
            get {
                return ResourceManager.GetString("alert_vitalswellness_saveSuccess", resourceCulture);
            }
        }
        
        internal static string alert_webServiceDown {
            get {
                return ResourceManager.GetString("alert_webServiceDown", resourceCulture);
            }
        }
        
        internal static string alert_yes {
            get {
                return ResourceManager.GetString("alert_yes", resourceCulture);
            }
        }
        
        internal static string Alert_YourSign {
            get {
                return ResourceManager.GetString("Alert_YourSign", resourceCulture);
            }
        }
        
        internal static string alertAddressNotUpdate {
            get {
                return ResourceManager.GetString("alertAddressNotUpdate", resourceCulture);
            }
        }
        
        internal static string alertClockOutAppRating {
            get {
                return ResourceManager.GetString("alertClockOutAppRating", resourceCulture);
            }
        }
        
        internal static string alertHome_title {
            get {
                return ResourceManager.GetString("alertHome_title", resourceCulture);
            }
        }
        
        internal static string alertLearnMoreGarsania {
            get {
                return ResourceManager.GetString("alertLearnMoreGarsania", resourceCulture);
            }
        }
        
        internal static string alertRateGarsania {
            get {
                return ResourceManager.GetString("alertRateGarsania", resourceCulture);
            }
        }
        
        internal static string alertRespHwzShift {
            get {
                return ResourceManager.GetString("alertRespHwzShift", resourceCulture);
            }
        }
        
        internal static string alertRespondCorona {
            get {
                return ResourceManager.GetString("alertRespondCorona", resourceCulture);
            }
        }
        
        internal static string alerts_EmergencyContacts {
            get {
                return ResourceManager.GetString("alerts_EmergencyContacts", resourceCulture);
            }
        }
        
        internal static string alerts_MedicalContacts {
            get {
                return ResourceManager.GetString("alerts_MedicalContacts", resourceCulture);
            }
        }
        
        internal static string alerts_Record {
            get {
                return ResourceManager.GetString("alerts_Record", resourceCulture);
            }
        }
        
        internal static string alertUpdateClientAddress {
            get {
                return ResourceManager.GetString("alertUpdateClientAddress", resourceCulture);
            }
        }
        
        internal static string alertWelcomeGarsania {
            get {
                return ResourceManager.GetString("alertWelcomeGarsania", resourceCulture);
            }
        }
        
        internal static string appsettings_language {
            get {
                return ResourceManager.GetString("appsettings_language", resourceCulture);
            }
        }
        
        internal static string appsettings_newPasscode {
            get {
                return ResourceManager.GetString("appsettings_newPasscode", resourceCulture);
            }
        }
        
        internal static string appsettings_newPasscodeConfirm {
            get {
                return ResourceManager.GetString("appsettings_newPasscodeConfirm", resourceCulture);
            }
        }
        
        internal static string appsettings_oldPasscode {
            get {
                return ResourceManager.GetString("appsettings_oldPasscode", resourceCulture);
            }
        }
        
        internal static string appsettings_passcode {
            get {
                return ResourceManager.GetString("appsettings_passcode", resourceCulture);
            }
        }
        
        internal static string appsettings_selectLanguage {
            get {
                return ResourceManager.GetString("appsettings_selectLanguage", resourceCulture);
            }
        }
        
        internal static string availability_notFound {
            get {
                return ResourceManager.GetString("availability_notFound", resourceCulture);
            }
        }
        
        internal static string bengali {
            get {
                return ResourceManager.GetString("bengali", resourceCulture);
            }
        }
        
        internal static string btn_Absent {
            get {
                return ResourceManager.GetString("btn_Absent", resourceCulture);
            }
        }
        
        internal static string btn_Accept {
            get {
                return ResourceManager.GetString("btn_Accept", resourceCulture);
            }
        }
        
        internal static string btn_addNotes {
            get {
                return ResourceManager.GetString("btn_addNotes", resourceCulture);
            }
        }
        
        internal static string btn_AddTasks {
            get {
                return ResourceManager.GetString("btn_AddTasks", resourceCulture);
            }
        }
        
        internal static string btn_Applied {
            get {
                return ResourceManager.GetString("btn_Applied", resourceCulture);
            }
        }
        
        internal static string btn_Apply {
            get {
                return ResourceManager.GetString("btn_Apply", resourceCulture);
            }
        }
        
        internal static string btn_ApplyOpenShift {
            get {
                return ResourceManager.GetString("btn_ApplyOpenShift", resourceCulture);
            }
        }
        
        internal static string btn_AppointmComplete {
            get {
                return ResourceManager.GetString("btn_AppointmComplete", resourceCulture);
            }
        }
        
        internal static string btn_AttachImages {
            get {
                return ResourceManager.GetString("btn_AttachImages", resourceCulture);
            }
        }
        
        internal static string btn_Back {
            get {
                return ResourceManager.GetString("btn_Back", resourceCulture);
            }
        }
        
        internal static string btn_Cancel {
            get {
                return ResourceManager.GetString("btn_Cancel", resourceCulture);
            }
        }
        
        internal static string btn_Cancel1 {
            get {
                return ResourceManager.GetString("btn_Cancel1", resourceCulture);
            }
        }
        
        internal static string btn_CenterClosed {
            get {
                return ResourceManager.GetString("btn_CenterClosed", resourceCulture);
            }
        }
        
        internal static string btn_ClockedIn {
            get {
                return ResourceManager.GetString("btn_ClockedIn", resourceCulture);
            }
        }
        
        internal static string btn_CLOCKOUT {
            get {
                return ResourceManager.GetString("btn_CLOCKOUT", resourceCulture);
            }
        }
        
        internal static string btn_Close {
            get {
                return ResourceManager.GetString("btn_Close", resourceCulture);
            }
        }
        
        internal static string btn_Confirm {
            get {
                return ResourceManager.GetString("btn_Confirm", resourceCulture);
            }
        }
        
        internal static string btn_Continue {
            get {
                return ResourceManager.GetString("btn_Continue", resourceCulture);
            }
        }
        
        internal static string btn_createInvite {
            get {
                return ResourceManager.GetString("btn_createInvite", resourceCulture);
            }
        }
        
        internal static string btn_Decline {
            get {
                return ResourceManager.GetString("btn_Decline", resourceCulture);
            }
        }
        
        internal static string btn_Delete {
            get {
                return ResourceManager.GetString("btn_Delete", resourceCulture);
            }
        }
        
        internal static string btn_deleteshift {
            get {
                return ResourceManager.GetString("btn_deleteshift", resourceCulture);
            }
        }
        
        internal static string btn_Details {
            get {
                return ResourceManager.GetString("btn_Details", resourceCulture);
            }
        }
        
        internal static string btn_Discharged {
            get {
                return ResourceManager.GetString("btn_Discharged", resourceCulture);
            }
        }
        
        internal static string btn_DrAppointment {
            get {
                return ResourceManager.GetString("btn_DrAppointment", resourceCulture);
            }
        }
        
        internal static string btn_GoHome {
            get {
                return ResourceManager.GetString("btn_GoHome", resourceCulture);
            }
        }
        
        internal static string btn_GoShiftDetails {
            get {
                return ResourceManager.GetString("btn_GoShiftDetails", resourceCulture);
            }
        }
        
        internal static string btn_HaveSafeShift {
            get {
                return ResourceManager.GetString("btn_HaveSafeShift", resourceCulture);
            }
        }
        
        internal static string btn_HomeIllness {
            get {
                return ResourceManager.GetString("btn_HomeIllness", resourceCulture);
            }
        }
        
        internal static string btn_Hospitalized {
            get {
                return ResourceManager.GetString("btn_Hospitalized", resourceCulture);
            }
        }
        
        internal static string btn_Invite {
            get {
                return ResourceManager.GetString("btn_Invite", resourceCulture);
            }
        }
        
        internal static string btn_LetsStart {
            get {
                return ResourceManager.GetString("btn_LetsStart", resourceCulture);
            }
        }
        
        internal static string btn_Login {
            get {
                return ResourceManager.GetString("btn_Login", resourceCulture);
            }
        }
        
        internal static string btn_MarkAbsent {
            get {
                return ResourceManager.GetString("btn_MarkAbsent", resourceCulture);
            }
        }
        
        internal static string btn_membarRefuse {
            get {
                return ResourceManager.GetString("btn_membarRefuse", resourceCulture);
            }
        }
        
        internal static string btn_Next {
            get {
                return ResourceManager.GetString("btn_Next", resourceCulture);
            }
        }
        
        internal static string btn_No {
            get {
                return ResourceManager.GetString("btn_No", resourceCulture);
            }
        }
        
        internal static string btn_PastFeedback {
            get {
                return ResourceManager.GetString("btn_PastFeedback", resourceCulture);
            }
        }
        
        internal static string btn_Record {
            get {
                return ResourceManager.GetString("btn_Record", resourceCulture);
            }
        }
        
        internal static string btn_Remove {
            get {
                return ResourceManager.GetString("btn_Remove", resourceCulture);
            }
        }
        
        internal static string btn_Reply {
            get {
                return ResourceManager.GetString("btn_Reply", resourceCulture);
            }
        }
        
        internal static string btn_Respite {
            get {
                return ResourceManager.GetString("btn_Respite", resourceCulture);
            }
        }
        
        internal static string btn_Save {
            get {
                return ResourceManager.GetString("btn_Save", resourceCulture);
            }
        }
        
        internal static string btn_SaveClockIn {
            get {
                return ResourceManager.GetString("btn_SaveClockIn", resourceCulture);
            }
        }
        
        internal static string btn_Send {
            get {
                return ResourceManager.GetString("btn_Send", resourceCulture);
            }
        }
        
        internal static string btn_sendInvite {
            get {
                return ResourceManager.GetString("btn_sendInvite", resourceCulture);
            }
        }
        
        internal static string btn_SignClear {
            get {
                return ResourceManager.GetString("btn_SignClear", resourceCulture);
            }
        }
        
        internal static string btn_SignSave {
            get {
                return ResourceManager.GetString("btn_SignSave", resourceCulture);
            }
        }
        
        internal static string btn_Skip {
            get {
                return ResourceManager.GetString("btn_Skip", resourceCulture);
            }
        }
        
        internal static string btn_SkipTour {
            get {
                return ResourceManager.GetString("btn_SkipTour", resourceCulture);
            }
        }
        
        internal static string btn_StartTour {
            get {
                return ResourceManager.GetString("btn_StartTour", resourceCulture);
            }
        }
        
        internal static string btn_Submit {
            get {
                return ResourceManager.GetString("btn_Submit", resourceCulture);
            }
        }
        
        internal static string btn_SubmitFeedback {
            get {
                return ResourceManager.GetString("btn_SubmitFeedback", resourceCulture);
            }
        }
        
        internal static string btn_Switch {
            get {
                return ResourceManager.GetString("btn_Switch", resourceCulture);
            }
        }
        
        internal static string btn_TakeTour {
            get {
                return ResourceManager.GetString("btn_TakeTour", resourceCulture);
            }
        }
        
        internal static string btn_TaskNotify {
            get {
                return ResourceManager.GetString("btn_TaskNotify", resourceCulture);
            }
        }
        
        internal static string btn_TaskStatus {
            get {
                return ResourceManager.GetString("btn_TaskStatus", resourceCulture);
            }
        }
        
        internal static string btn_Update {
            get {
                return ResourceManager.GetString("btn_Update", resourceCulture);
            }
        }
        
        internal static string btn_Upload {
            get {
                return ResourceManager.GetString("btn_Upload", resourceCulture);
            }
        }
        
        internal static string btn_Wellness {
            get {
                return ResourceManager.GetString("btn_Wellness", resourceCulture);
            }
        }
        
        internal static string btn_Yes {
            get {
                return ResourceManager.GetString("btn_Yes", resourceCulture);
            }
        }
        
        internal static string btnAllClient {
            get {
                return ResourceManager.GetString("btnAllClient", resourceCulture);
            }
        }
        
        internal static string btnCommunitySignature {
            get {
                return ResourceManager.GetString("btnCommunitySignature", resourceCulture);
            }
        }
        
        internal static string btnDelete {
            get {
                return ResourceManager.GetString("btnDelete", resourceCulture);
            }
        }
        
        internal static string btnIndividualClient {
            get {
                return ResourceManager.GetString("btnIndividualClient", resourceCulture);
            }
        }
        
        internal static string btnLaterRateApp {
            get {
                return ResourceManager.GetString("btnLaterRateApp", resourceCulture);
            }
        }
        
        internal static string btnOkRateApp {
            get {
                return ResourceManager.GetString("btnOkRateApp", resourceCulture);
            }
        }
        
        internal static string btnPayNow {
            get {
                return ResourceManager.GetString("btnPayNow", resourceCulture);
            }
        }
        
        internal static string btnPDF {
            get {
                return ResourceManager.GetString("btnPDF", resourceCulture);
            }
        }
        
        internal static string btnRateCG {
            get {
                return ResourceManager.GetString("btnRateCG", resourceCulture);
            }
        }
        
        internal static string btnVerifyAddress {
            get {
                return ResourceManager.GetString("btnVerifyAddress", resourceCulture);
            }
        }
        
        internal static string calendarpage_addUnavailability {
            get {
                return ResourceManager.GetString("calendarpage_addUnavailability", resourceCulture);
            }
        }
        
        internal static string calendarpage_markWholeDay {
            get {
                return ResourceManager.GetString("calendarpage_markWholeDay", resourceCulture);
            }
        }
        
        internal static string callagency_select {
            get {
                return ResourceManager.GetString("callagency_select", resourceCulture);
            }
        }
        
        internal static string callagency_selectAgency {
            get {
                return ResourceManager.GetString("callagency_selectAgency", resourceCulture);
            }
        }
        
        internal static string Cambodian {
            get {
                return ResourceManager.GetString("Cambodian", resourceCulture);
            }
        }
        
        internal static string certification_title {
            get {
                return ResourceManager.GetString("certification_title", resourceCulture);
            }
        }
        
        internal static string certification_uploading {
            get {
                return ResourceManager.GetString("certification_uploading", resourceCulture);
            }
        }
        
        internal static string cgprofile_appFeedback {
            get {
                return ResourceManager.GetString("cgprofile_appFeedback", resourceCulture);
            }
        }
        
        internal static string cgprofile_appLanguage {
            get {
                return ResourceManager.GetString("cgprofile_appLanguage", resourceCulture);
            }
        }
        
        internal static string cgprofile_appTour {
            get {
                return ResourceManager.GetString("cgprofile_appTour", resourceCulture);
            }
        }
        
        internal static string cgprofile_appTraining {
            get {
                return ResourceManager.GetString("cgprofile_appTraining", resourceCulture);
            }
        }
        
        internal static string cgprofile_inviteFriends {
            get {
                return ResourceManager.GetString("cgprofile_inviteFriends", resourceCulture);
            }
        }
        
        internal static string cgprofile_LearnApp {
            get {
                return ResourceManager.GetString("cgprofile_LearnApp", resourceCulture);
            }
        }
        
        internal static string cgprofile_passcode {
            get {
                return ResourceManager.GetString("cgprofile_passcode", resourceCulture);
            }
        }
        
        internal static string cgprofile_points {
            get {
                return ResourceManager.GetString("cgprofile_points", resourceCulture);
            }
        }
        
        internal static string cgprofile_rating {
            get {
                return ResourceManager.GetString("cgprofile_rating", resourceCulture);
            }
        }
        
        internal static string cgprofile_schHours {
            get {
                return ResourceManager.GetString("cgprofile_schHours", resourceCulture);
            }
        }
        
        internal static string cgprofile_signout {
            get {
                return ResourceManager.GetString("cgprofile_signout", resourceCulture);
            }
        }
        
        internal static string cgprofile_totalpoints {
            get {
                return ResourceManager.GetString("cgprofile_totalpoints", resourceCulture);
            }
        }
        
        internal static string cgprofile_weekHours {
            get {
                return ResourceManager.GetString("cgprofile_weekHours", resourceCulture);
            }
        }
        
        internal static string cgprofile_workHours {
            get {
                return ResourceManager.GetString("cgprofile_workHours", resourceCulture);
            }
        }
        
        internal static string chinese {
            get {
                return ResourceManager.GetString("chinese", resourceCulture);
            }
        }
        
        internal static string client_wellness_add {
            get {
                return ResourceManager.GetString("client_wellness_add", resourceCulture);
            }
        }
        
        internal static string clockin_confirm_1 {
            get {
                return ResourceManager.GetString("clockin_confirm_1", resourceCulture);
            }
        }
        
        internal static string clockin_confirm_2 {
            get {
                return ResourceManager.GetString("clockin_confirm_2", resourceCulture);
            }
        }
        
        internal static string compose_msgInfo {
            get {
                return ResourceManager.GetString("compose_msgInfo", resourceCulture);
            }
        }
        
        internal static string compose_selectAgency {
            get {
                return ResourceManager.GetString("compose_selectAgency", resourceCulture);
            }
        }
        
        internal static string compose_subject {
            get {
                return ResourceManager.GetString("compose_subject", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardAlerts {
            get {
                return ResourceManager.GetString("Des_OnBoardAlerts", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardCalendar {
            get {
                return ResourceManager.GetString("Des_OnBoardCalendar", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardCareCircle {
            get {
                return ResourceManager.GetString("Des_OnBoardCareCircle", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardCareCircle1 {
            get {
                return ResourceManager.GetString("Des_OnBoardCareCircle1", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardCertificates {
            get {
                return ResourceManager.GetString("Des_OnBoardCertificates", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardDocuments {
            get {
                return ResourceManager.GetString("Des_OnBoardDocuments", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardInvoices {
            get {
                return ResourceManager.GetString("Des_OnBoardInvoices", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardLanguages {
            get {
                return ResourceManager.GetString("Des_OnBoardLanguages", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardMessages {
            get {
                return ResourceManager.GetString("Des_OnBoardMessages", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardOpenShifts {
            get {
                return ResourceManager.GetString("Des_OnBoardOpenShifts", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardTimeSheets {
            get {
                return ResourceManager.GetString("Des_OnBoardTimeSheets", resourceCulture);
            }
        }
        
        internal static string Des_OnBoardWellness {
            get {
                return ResourceManager.GetString("Des_OnBoardWellness", resourceCulture);
            }
        }
        
        internal static string Des_TakeTour {
            get {
                return ResourceManager.GetString("Des_TakeTour", resourceCulture);
            }
        }
        
        internal static string edit_profile_alert {
            get {
                return ResourceManager.GetString("edit_profile_alert", resourceCulture);
            }
        }
        
        internal static string english {
            get {
                return ResourceManager.GetString("english", resourceCulture);
            }
        }
        
        internal static string entry_addcaretasks_taskname {
            get {
                return ResourceManager.GetString("entry_addcaretasks_taskname", resourceCulture);
            }
        }
        
        internal static string entry_PlEExpenses {
            get {
                return ResourceManager.GetString("entry_PlEExpenses", resourceCulture);
            }
        }
        
        internal static string entry_PlEMiles {
            get {
                return ResourceManager.GetString("entry_PlEMiles", resourceCulture);
            }
        }
        
        internal static string entry_PlGComments {
            get {
                return ResourceManager.GetString("entry_PlGComments", resourceCulture);
            }
        }
        
        internal static string feedback_heading {
            get {
                return ResourceManager.GetString("feedback_heading", resourceCulture);
            }
        }
        
        internal static string feedback_issues {
            get {
                return ResourceManager.GetString("feedback_issues", resourceCulture);
            }
        }
        
        internal static string feedback_issuesEntry {
            get {
                return ResourceManager.GetString("feedback_issuesEntry", resourceCulture);
            }
        }
        
        internal static string feedback_past_active {
            get {
                return ResourceManager.GetString("feedback_past_active", resourceCulture);
            }
        }
        
        internal static string feedback_past_close {
            get {
                return ResourceManager.GetString("feedback_past_close", resourceCulture);
            }
        }
        
        internal static string feedback_past_issueDate {
            get {
                return ResourceManager.GetString("feedback_past_issueDate", resourceCulture);
            }
        }
        
        internal static string feedback_past_noFeedbacks {
            get {
                return ResourceManager.GetString("feedback_past_noFeedbacks", resourceCulture);
            }
        }
        
        internal static string feedback_past_response {
            get {
                return ResourceManager.GetString("feedback_past_response", resourceCulture);
            }
        }
        
        internal static string feedback_selectAgency {
            get {
                return ResourceManager.GetString("feedback_selectAgency", resourceCulture);
            }
        }
        
        internal static string feedback_suggest {
            get {
                return ResourceManager.GetString("feedback_suggest", resourceCulture);
            }
        }
        
        internal static string feedback_suggestEntry {
            get {
                return ResourceManager.GetString("feedback_suggestEntry", resourceCulture);
            }
        }
        
        internal static string gujarati {
            get {
                return ResourceManager.GetString("gujarati", resourceCulture);
            }
        }
        
        internal static string headingClientAddress {
            get {
                return ResourceManager.GetString("headingClientAddress", resourceCulture);
            }
        }
        
        internal static string headingEnterHere {
            get {
                return ResourceManager.GetString("headingEnterHere", resourceCulture);
            }
        }
        
        internal static string headingProgressNotes {
            get {
                return ResourceManager.GetString("headingProgressNotes", resourceCulture);
            }
        }
        
        internal static string hindi {
            get {
                return ResourceManager.GetString("hindi", resourceCulture);
            }
        }
        
        internal static string home_addressEntry {
            get {
                return ResourceManager.GetString("home_addressEntry", resourceCulture);
            }
        }
        
        internal static string home_addressLineEntry {
            get {
                return ResourceManager.GetString("home_addressLineEntry", resourceCulture);
            }
        }
        
        internal static string home_appTraining {
            get {
                return ResourceManager.GetString("home_appTraining", resourceCulture);
            }
        }
        
        internal static string home_cityAgencyEntry {
            get {
                return ResourceManager.GetString("home_cityAgencyEntry", resourceCulture);
            }
        }
        
        internal static string home_CityEntry {
            get {
                return ResourceManager.GetString("home_CityEntry", resourceCulture);
            }
        }
        
        internal static string home_contactAgencyEntry {
            get {
                return ResourceManager.GetString("home_contactAgencyEntry", resourceCulture);
            }
        }
        
        internal static string home_des_profile {
            get {
                return ResourceManager.GetString("home_des_profile", resourceCulture);
            }
        }
        
        internal static string home_emailAgencyEntry {
            get {
                return ResourceManager.GetString("home_emailAgencyEntry", resourceCulture);
            }
        }
        
        internal static string home_emailEntry {
            get {
                return ResourceManager.GetString("home_emailEntry", resourceCulture);
            }
        }
        
        internal static string home_firstNameEntry {
            get {
                return ResourceManager.GetString("home_firstNameEntry", resourceCulture);
            }
        }
        
        internal static string home_lastNameEntry {
            get {
                return ResourceManager.GetString("home_lastNameEntry", resourceCulture);
            }
        }
        
        internal static string home_nameAgencyEntry {
            get {
                return ResourceManager.GetString("home_nameAgencyEntry", resourceCulture);
            }
        }
        
        internal static string home_postalEntry {
            get {
                return ResourceManager.GetString("home_postalEntry", resourceCulture);
            }
        }
        
        internal static string home_profile_img {
            get {
                return ResourceManager.GetString("home_profile_img", resourceCulture);
            }
        }
        
        internal static string home_StateEntry {
            get {
                return ResourceManager.GetString("home_StateEntry", resourceCulture);
            }
        }
        
        internal static string home_tab_agencydocs {
            get {
                return ResourceManager.GetString("home_tab_agencydocs", resourceCulture);
            }
        }
        
        internal static string home_tab_calendar {
            get {
                return ResourceManager.GetString("home_tab_calendar", resourceCulture);
            }
        }
        
        internal static string home_tab_callagency {
            get {
                return ResourceManager.GetString("home_tab_callagency", resourceCulture);
            }
        }
        
        internal static string home_tab_carecircle {
            get {
                return ResourceManager.GetString("home_tab_carecircle", resourceCulture);
            }
        }
        
        internal static string home_tab_certificates {
            get {
                return ResourceManager.GetString("home_tab_certificates", resourceCulture);
            }
        }
        
        internal static string home_tab_communication {
            get {
                return ResourceManager.GetString("home_tab_communication", resourceCulture);
            }
        }
        
        internal static string home_tab_documents {
            get {
                return ResourceManager.GetString("home_tab_documents", resourceCulture);
            }
        }
        
        internal static string home_tab_feedback {
            get {
                return ResourceManager.GetString("home_tab_feedback", resourceCulture);
            }
        }
        
        internal static string home_tab_invoices {
            get {
                return ResourceManager.GetString("home_tab_invoices", resourceCulture);
            }
        }
        
        internal static string home_tab_messages {
            get {
                return ResourceManager.GetString("home_tab_messages", resourceCulture);
            }
        }
        
        internal static string home_tab_openshifts {
            get {
                return ResourceManager.GetString("home_tab_openshifts", resourceCulture);
            }
        }
        
        internal static string home_tab_reminders {
            get {
                return ResourceManager.GetString("home_tab_reminders", resourceCulture);
            }
        }
        
        internal static string home_tab_shifts {
            get {
                return ResourceManager.GetString("home_tab_shifts", resourceCulture);
            }
        }
        
        internal static string home_tab_wellness {
            get {
                return ResourceManager.GetString("home_tab_wellness", resourceCulture);
            }
        }
        
        internal static string home_textAgencyLbl {
            get {
                return ResourceManager.GetString("home_textAgencyLbl", resourceCulture);
            }
        }
        
        internal static string home_title_profile {
            get {
                return ResourceManager.GetString("home_title_profile", resourceCulture);
            }
        }
        
        internal static string home_titleTraining {
            get {
                return ResourceManager.GetString("home_titleTraining", resourceCulture);
            }
        }
        
        internal static string home_txtLabel {
            get {
                return ResourceManager.GetString("home_txtLabel", resourceCulture);
            }
        }
        
        internal static string imageupload_camera {
            get {
                return ResourceManager.GetString("imageupload_camera", resourceCulture);
            }
        }
        
        internal static string imageupload_gallery {
            get {
                return ResourceManager.GetString("imageupload_gallery", resourceCulture);
            }
        }
        
        internal static string imageupload_title {
            get {
                return ResourceManager.GetString("imageupload_title", resourceCulture);
            }
        }
        
        internal static string imageupload_uploading {
            get {
                return ResourceManager.GetString("imageupload_uploading", resourceCulture);
            }
        }
        
        internal static string inboxdetails_attachments {
            get {
                return ResourceManager.GetString("inboxdetails_attachments", resourceCulture);
            }
        }
        
        internal static string inboxdetails_from {
            get {
                return ResourceManager.GetString("inboxdetails_from", resourceCulture);
            }
        }
        
        internal static string inboxdetails_message {
            get {
                return ResourceManager.GetString("inboxdetails_message", resourceCulture);
            }
        }
        
        internal static string inboxdetails_sentBy {
            get {
                return ResourceManager.GetString("inboxdetails_sentBy", resourceCulture);
            }
        }
        
        internal static string inboxdetails_subject {
            get {
                return ResourceManager.GetString("inboxdetails_subject", resourceCulture);
            }
        }
        
        internal static string inboxdetails_viewAttachments {
            get {
                return ResourceManager.GetString("inboxdetails_viewAttachments", resourceCulture);
            }
        }
        
        internal static string invite_selectContacts {
            get {
                return ResourceManager.GetString("invite_selectContacts", resourceCulture);
            }
        }
        
        internal static string korean {
            get {
                return ResourceManager.GetString("korean", resourceCulture);
            }
        }
        
        internal static string label_todowell_unitTimeLabel {
            get {
                return ResourceManager.GetString("label_todowell_unitTimeLabel", resourceCulture);
            }
        }
        
        internal static string lao {
            get {
                return ResourceManager.GetString("lao", resourceCulture);
            }
        }
        
        internal static string lbl_Active {
            get {
                return ResourceManager.GetString("lbl_Active", resourceCulture);
            }
        }
        
        internal static string lbl_Activity {
            get {
                return ResourceManager.GetString("lbl_Activity", resourceCulture);
            }
        }
        
        internal static string lbl_AddBP {
            get {
                return ResourceManager.GetString("lbl_AddBP", resourceCulture);
            }
        }
        
        internal static string lbl_AddGlucose {
            get {
                return ResourceManager.GetString("lbl_AddGlucose", resourceCulture);
            }
        }
        
        internal static string lbl_AddPulse {
            get {
                return ResourceManager.GetString("lbl_AddPulse", resourceCulture);
            }
        }
        
        internal static string lbl_AddRespiration {
            get {
                return ResourceManager.GetString("lbl_AddRespiration", resourceCulture);
            }
        }
        
        internal static string lbl_Address {
            get {
                return ResourceManager.GetString("lbl_Address", resourceCulture);
            }
        }
        
        internal static string lbl_AddTemperature {
            get {
                return ResourceManager.GetString("lbl_AddTemperature", resourceCulture);
            }
        }
        
        internal static string lbl_AddWeight {
            get {
                return ResourceManager.GetString("lbl_AddWeight", resourceCulture);
            }
        }
        
        internal static string lbl_ALERTS {
            get {
                return ResourceManager.GetString("lbl_ALERTS", resourceCulture);
            }
        }
        
        internal static string lbl_Amount {
            get {
                return ResourceManager.GetString("lbl_Amount", resourceCulture);
            }
        }
        
        internal static string lbl_Awful {
            get {
                return ResourceManager.GetString("lbl_Awful", resourceCulture);
            }
        }
        
        internal static string lbl_Back {
            get {
                return ResourceManager.GetString("lbl_Back", resourceCulture);
            }
        }
        
        internal static string lbl_Bad {
            get {
                return ResourceManager.GetString("lbl_Bad", resourceCulture);
            }
        }
        
        internal static string lbl_BehaviourBold {
            get {
                return ResourceManager.GetString("lbl_BehaviourBold", resourceCulture);
            }
        }
        
        internal static string lbl_Behaviours {
            get {
                return ResourceManager.GetString("lbl_Behaviours", resourceCulture);
            }
        }
        
        internal static string lbl_BloodPressure {
            get {
                return ResourceManager.GetString("lbl_BloodPressure", resourceCulture);
            }
        }
        
        internal static string lbl_BMP {
            get {
                return ResourceManager.GetString("lbl_BMP", resourceCulture);
            }
        }
        
        internal static string lbl_bowelMovement {
            get {
                return ResourceManager.GetString("lbl_bowelMovement", resourceCulture);
            }
        }
        
        internal static string lbl_Breath {
            get {
                return ResourceManager.GetString("lbl_Breath", resourceCulture);
            }
        }
        
        internal static string lbl_CareDetails {
            get {
                return ResourceManager.GetString("lbl_CareDetails", resourceCulture);
            }
        }
        
        internal static string lbl_CaregiverSign {
            get {
                return ResourceManager.GetString("lbl_CaregiverSign", resourceCulture);
            }
        }
        
        internal static string lbl_CareTask {
            get {
                return ResourceManager.GetString("lbl_CareTask", resourceCulture);
            }
        }
        
        internal static string lbl_CGConform {
            get {
                return ResourceManager.GetString("lbl_CGConform", resourceCulture);
            }
        }
        
        internal static string lbl_CGDeviceHand {
            get {
                return ResourceManager.GetString("lbl_CGDeviceHand", resourceCulture);
            }
        }
        
        internal static string lbl_CGESign {
            get {
                return ResourceManager.GetString("lbl_CGESign", resourceCulture);
            }
        }
        
        internal static string lbl_CGInjuredAssist {
            get {
                return ResourceManager.GetString("lbl_CGInjuredAssist", resourceCulture);
            }
        }
        
        internal static string lbl_CGInjuredCombative {
            get {
                return ResourceManager.GetString("lbl_CGInjuredCombative", resourceCulture);
            }
        }
        
        internal static string lbl_cgLearnToday {
            get {
                return ResourceManager.GetString("lbl_cgLearnToday", resourceCulture);
            }
        }
        
        internal static string lbl_CGSign {
            get {
                return ResourceManager.GetString("lbl_CGSign", resourceCulture);
            }
        }
        
        internal static string lbl_Chat {
            get {
                return ResourceManager.GetString("lbl_Chat", resourceCulture);
            }
        }
        
        internal static string lbl_Chest {
            get {
                return ResourceManager.GetString("lbl_Chest", resourceCulture);
            }
        }
        
        internal static string lbl_City {
            get {
                return ResourceManager.GetString("lbl_City", resourceCulture);
            }
        }
        
        internal static string lbl_ClientConditionChange {
            get {
                return ResourceManager.GetString("lbl_ClientConditionChange", resourceCulture);
            }
        }
        
        internal static string lbl_ClientESign {
            get {
                return ResourceManager.GetString("lbl_ClientESign", resourceCulture);
            }
        }
        
        internal static string lbl_ClientHospital {
            get {
                return ResourceManager.GetString("lbl_ClientHospital", resourceCulture);
            }
        }
        
        internal static string lbl_ClientHospitalized {
            get {
                return ResourceManager.GetString("lbl_ClientHospitalized", resourceCulture);
            }
        }
        
        internal static string lbl_ClientNoInjury {
            get {
                return ResourceManager.GetString("lbl_ClientNoInjury", resourceCulture);
            }
        }
        
        internal static string lbl_ClientNoSign {
            get {
                return ResourceManager.GetString("lbl_ClientNoSign", resourceCulture);
            }
        }
        
        internal static string lbl_ClientReview {
            get {
                return ResourceManager.GetString("lbl_ClientReview", resourceCulture);
            }
        }
        
        internal static string lbl_clientscheduling_addshift {
            get {
                return ResourceManager.GetString("lbl_clientscheduling_addshift", resourceCulture);
            }
        }
        
        internal static string lbl_clientscheduling_isrecurring {
            get {
                return ResourceManager.GetString("lbl_clientscheduling_isrecurring", resourceCulture);
            }
        }
        
        internal static string lbl_clientscheduling_repeatUntil {
            get {
                return ResourceManager.GetString("lbl_clientscheduling_repeatUntil", resourceCulture);
            }
        }
        
        internal static string lbl_ClientSign {
            get {
                return ResourceManager.GetString("lbl_ClientSign", resourceCulture);
            }
        }
        
        internal static string lbl_ClientSignPad {
            get {
                return ResourceManager.GetString("lbl_ClientSignPad", resourceCulture);
            }
        }
        
        internal static string lbl_ClientSurferringCorona {
            get {
                return ResourceManager.GetString("lbl_ClientSurferringCorona", resourceCulture);
            }
        }
        
        internal static string lbl_ClienttravelQuestion {
            get {
                return ResourceManager.GetString("lbl_ClienttravelQuestion", resourceCulture);
            }
        }
        
        internal static string lbl_ClientVoicePad {
            get {
                return ResourceManager.GetString("lbl_ClientVoicePad", resourceCulture);
            }
        }
        
        internal static string lbl_ClientVoiceTitle {
            get {
                return ResourceManager.GetString("lbl_ClientVoiceTitle", resourceCulture);
            }
        }
        
        internal static string lbl_clockout {
            get {
                return ResourceManager.GetString("lbl_clockout", resourceCulture);
            }
        }
        
        internal static string lbl_Coffee {
            get {
                return ResourceManager.GetString("lbl_Coffee", resourceCulture);
            }
        }
        
        internal static string lbl_CompleteTask {
            get {
                return ResourceManager.GetString("lbl_CompleteTask", resourceCulture);
            }
        }
        
        internal static string lbl_ConsiderAns {
            get {
                return ResourceManager.GetString("lbl_ConsiderAns", resourceCulture);
            }
        }
        
        internal static string lbl_contactAgency {
            get {
                return ResourceManager.GetString("lbl_contactAgency", resourceCulture);
            }
        }
        
        internal static string lbl_CoronaClientSign {
            get {
                return ResourceManager.GetString("lbl_CoronaClientSign", resourceCulture);
            }
        }
        
        internal static string lbl_Cough {
            get {
                return ResourceManager.GetString("lbl_Cough", resourceCulture);
            }
        }
        
        internal static string lbl_Country {
            get {
                return ResourceManager.GetString("lbl_Country", resourceCulture);
            }
        }
        
        internal static string lbl_Done {
            get {
                return ResourceManager.GetString("lbl_Done", resourceCulture);
            }
        }
        
        internal static string lbl_Dosage {
            get {
                return ResourceManager.GetString("lbl_Dosage", resourceCulture);
            }
        }
        
        internal static string lbl_Easy {
            get {
                return ResourceManager.GetString("lbl_Easy", resourceCulture);
            }
        }
        
        internal static string lbl_EatOut {
            get {
                return ResourceManager.GetString("lbl_EatOut", resourceCulture);
            }
        }
        
        internal static string lbl_ElbowLeft {
            get {
                return ResourceManager.GetString("lbl_ElbowLeft", resourceCulture);
            }
        }
        
        internal static string lbl_ElbowRight {
            get {
                return ResourceManager.GetString("lbl_ElbowRight", resourceCulture);
            }
        }
        
        internal static string lbl_Email {
            get {
                return ResourceManager.GetString("lbl_Email", resourceCulture);
            }
        }
        
        internal static string lbl_EmergInst {
            get {
                return ResourceManager.GetString("lbl_EmergInst", resourceCulture);
            }
        }
        
        internal static string lbl_Exercise {
            get {
                return ResourceManager.GetString("lbl_Exercise", resourceCulture);
            }
        }
        
        internal static string lbl_Expenses {
            get {
                return ResourceManager.GetString("lbl_Expenses", resourceCulture);
            }
        }
        
        internal static string lbl_EXPENSESCAP {
            get {
                return ResourceManager.GetString("lbl_EXPENSESCAP", resourceCulture);
            }
        }
        
        internal static string lbl_F {
            get {
                return ResourceManager.GetString("lbl_F", resourceCulture);
            }
        }
        
        internal static string lbl_FacilityCareSign {
            get {
                return ResourceManager.GetString("lbl_FacilityCareSign", resourceCulture);
            }
        }
        
        internal static string lbl_FacilityMSign {
            get {
                return ResourceManager.GetString("lbl_FacilityMSign", resourceCulture);
            }
        }
        
        internal static string lbl_facilityShiftCompletion {
            get {
                return ResourceManager.GetString("lbl_facilityShiftCompletion", resourceCulture);
            }
        }
        
        internal static string lbl_Family {
            get {
                return ResourceManager.GetString("lbl_Family", resourceCulture);
            }
        }
        
        internal static string lbl_Fax {
            get {
                return ResourceManager.GetString("lbl_Fax", resourceCulture);
            }
        }
        
        internal static string lbl_Fever {
            get {
                return ResourceManager.GetString("lbl_Fever", resourceCulture);
            }
        }
        
        internal static string lbl_FirstName {
            get {
                return ResourceManager.GetString("lbl_FirstName", resourceCulture);
            }
        }
        
        internal static string lbl_FootLeft {
            get {
                return ResourceManager.GetString("lbl_FootLeft", resourceCulture);
            }
        }
        
        internal static string lbl_FootRight {
            get {
                return ResourceManager.GetString("lbl_FootRight", resourceCulture);
            }
        }
        
        internal static string lbl_Formula {
            get {
                return ResourceManager.GetString("lbl_Formula", resourceCulture);
            }
        }
        
        internal static string lbl_Frequency {
            get {
                return ResourceManager.GetString("lbl_Frequency", resourceCulture);
            }
        }
        
        internal static string lbl_Friday {
            get {
                return ResourceManager.GetString("lbl_Friday", resourceCulture);
            }
        }
        
        internal static string lbl_Friends {
            get {
                return ResourceManager.GetString("lbl_Friends", resourceCulture);
            }
        }
        
        internal static string lbl_Game {
            get {
                return ResourceManager.GetString("lbl_Game", resourceCulture);
            }
        }
        
        internal static string lbl_GeneralComments {
            get {
                return ResourceManager.GetString("lbl_GeneralComments", resourceCulture);
            }
        }
        
        internal static string lbl_Glucose {
            get {
                return ResourceManager.GetString("lbl_Glucose", resourceCulture);
            }
        }
        
        internal static string lbl_Goals {
            get {
                return ResourceManager.GetString("lbl_Goals", resourceCulture);
            }
        }
        
        internal static string lbl_Goals1 {
            get {
                return ResourceManager.GetString("lbl_Goals1", resourceCulture);
            }
        }
        
        internal static string lbl_Good {
            get {
                return ResourceManager.GetString("lbl_Good", resourceCulture);
            }
        }
        
        internal static string lbl_Hard {
            get {
                return ResourceManager.GetString("lbl_Hard", resourceCulture);
            }
        }
        
        internal static string lbl_Headache {
            get {
                return ResourceManager.GetString("lbl_Headache", resourceCulture);
            }
        }
        
        internal static string lbl_HeadWater {
            get {
                return ResourceManager.GetString("lbl_HeadWater", resourceCulture);
            }
        }
        
        internal static string lbl_Help {
            get {
                return ResourceManager.GetString("lbl_Help", resourceCulture);
            }
        }
        
        internal static string lbl_HipsLeft {
            get {
                return ResourceManager.GetString("lbl_HipsLeft", resourceCulture);
            }
        }
        
        internal static string lbl_HipsRight {
            get {
                return ResourceManager.GetString("lbl_HipsRight", resourceCulture);
            }
        }
        
        internal static string lbl_HoWas {
            get {
                return ResourceManager.GetString("lbl_HoWas", resourceCulture);
            }
        }
        
        internal static string lbl_HowWasShift {
            get {
                return ResourceManager.GetString("lbl_HowWasShift", resourceCulture);
            }
        }
        
        internal static string lbl_HwzMood {
            get {
                return ResourceManager.GetString("lbl_HwzMood", resourceCulture);
            }
        }
        
        internal static string lbl_HwzSleepQuality {
            get {
                return ResourceManager.GetString("lbl_HwzSleepQuality", resourceCulture);
            }
        }
        
        internal static string lbl_InCompleteTask {
            get {
                return ResourceManager.GetString("lbl_InCompleteTask", resourceCulture);
            }
        }
        
        internal static string lbl_Instructions {
            get {
                return ResourceManager.GetString("lbl_Instructions", resourceCulture);
            }
        }
        
        internal static string lbl_Intake {
            get {
                return ResourceManager.GetString("lbl_Intake", resourceCulture);
            }
        }
        
        internal static string lbl_invite_heading {
            get {
                return ResourceManager.GetString("lbl_invite_heading", resourceCulture);
            }
        }
        
        internal static string lbl_Juice {
            get {
                return ResourceManager.GetString("lbl_Juice", resourceCulture);
            }
        }
        
        internal static string lbl_KneeLeft {
            get {
                return ResourceManager.GetString("lbl_KneeLeft", resourceCulture);
            }
        }
        
        internal static string lbl_KneeRight {
            get {
                return ResourceManager.GetString("lbl_KneeRight", resourceCulture);
            }
        }
        
        internal static string lbl_LastName {
            get {
                return ResourceManager.GetString("lbl_LastName", resourceCulture);
            }
        }
        
        internal static string lbl_LB {
            get {
                return ResourceManager.GetString("lbl_LB", resourceCulture);
            }
        }
        
        internal static string lbl_LeftHand {
            get {
                return ResourceManager.GetString("lbl_LeftHand", resourceCulture);
            }
        }
        
        internal static string lbl_Meal {
            get {
                return ResourceManager.GetString("lbl_Meal", resourceCulture);
            }
        }
        
        internal static string lbl_Medication {
            get {
                return ResourceManager.GetString("lbl_Medication", resourceCulture);
            }
        }
        
        internal static string lbl_Meh {
            get {
                return ResourceManager.GetString("lbl_Meh", resourceCulture);
            }
        }
        
        internal static string lbl_MGDL {
            get {
                return ResourceManager.GetString("lbl_MGDL", resourceCulture);
            }
        }
        
        internal static string lbl_Miles {
            get {
                return ResourceManager.GetString("lbl_Miles", resourceCulture);
            }
        }
        
        internal static string lbl_MMHG {
            get {
                return ResourceManager.GetString("lbl_MMHG", resourceCulture);
            }
        }
        
        internal static string lbl_MobilePhone {
            get {
                return ResourceManager.GetString("lbl_MobilePhone", resourceCulture);
            }
        }
        
        internal static string lbl_Monday {
            get {
                return ResourceManager.GetString("lbl_Monday", resourceCulture);
            }
        }
        
        internal static string lbl_months {
            get {
                return ResourceManager.GetString("lbl_months", resourceCulture);
            }
        }
        
        internal static string lbl_Music {
            get {
                return ResourceManager.GetString("lbl_Music", resourceCulture);
            }
        }
        
        internal static string lbl_NEXT {
            get {
                return ResourceManager.GetString("lbl_NEXT", resourceCulture);
            }
        }
        
        internal static string lbl_No_Rec_Requests {
            get {
                return ResourceManager.GetString("lbl_No_Rec_Requests", resourceCulture);
            }
        }
        
        internal static string lbl_None {
            get {
                return ResourceManager.GetString("lbl_None", resourceCulture);
            }
        }
        
        internal static string lbl_NoPills {
            get {
                return ResourceManager.GetString("lbl_NoPills", resourceCulture);
            }
        }
        
        internal static string lbl_NoRequests {
            get {
                return ResourceManager.GetString("lbl_NoRequests", resourceCulture);
            }
        }
        
        internal static string lbl_NotAbleSign {
            get {
                return ResourceManager.GetString("lbl_NotAbleSign", resourceCulture);
            }
        }
        
        internal static string lbl_Notes {
            get {
                return ResourceManager.GetString("lbl_Notes", resourceCulture);
            }
        }
        
        internal static string lbl_Notes1 {
            get {
                return ResourceManager.GetString("lbl_Notes1", resourceCulture);
            }
        }
        
        internal static string lbl_NotGiven {
            get {
                return ResourceManager.GetString("lbl_NotGiven", resourceCulture);
            }
        }
        
        internal static string lbl_Ok {
            get {
                return ResourceManager.GetString("lbl_Ok", resourceCulture);
            }
        }
        
        internal static string lbl_Oral {
            get {
                return ResourceManager.GetString("lbl_Oral", resourceCulture);
            }
        }
        
        internal static string lbl_OtherPhone {
            get {
                return ResourceManager.GetString("lbl_OtherPhone", resourceCulture);
            }
        }
        
        internal static string lbl_Output {
            get {
                return ResourceManager.GetString("lbl_Output", resourceCulture);
            }
        }
        
        internal static string lbl_OverAllMood {
            get {
                return ResourceManager.GetString("lbl_OverAllMood", resourceCulture);
            }
        }
        
        internal static string lbl_Parentral {
            get {
                return ResourceManager.GetString("lbl_Parentral", resourceCulture);
            }
        }
        
        internal static string lbl_Passive {
            get {
                return ResourceManager.GetString("lbl_Passive", resourceCulture);
            }
        }
        
        internal static string lbl_pending_sentRequestOn {
            get {
                return ResourceManager.GetString("lbl_pending_sentRequestOn", resourceCulture);
            }
        }
        
        internal static string lbl_pending_sentRequests {
            get {
                return ResourceManager.GetString("lbl_pending_sentRequests", resourceCulture);
            }
        }
        
        internal static string lbl_Phone {
            get {
                return ResourceManager.GetString("lbl_Phone", resourceCulture);
            }
        }
        
        internal static string lbl_Physician_Name {
            get {
                return ResourceManager.GetString("lbl_Physician_Name", resourceCulture);
            }
        }
        
        internal static string lbl_PRN {
            get {
                return ResourceManager.GetString("lbl_PRN", resourceCulture);
            }
        }
        
        internal static string lbl_PublicProfile {
            get {
                return ResourceManager.GetString("lbl_PublicProfile", resourceCulture);
            }
        }
        
        internal static string lbl_Pulse {
            get {
                return ResourceManager.GetString("lbl_Pulse", resourceCulture);
            }
        }
        
        internal static string lbl_Rad {
            get {
                return ResourceManager.GetString("lbl_Rad", resourceCulture);
            }
        }
        
        internal static string lbl_Reading {
            get {
                return ResourceManager.GetString("lbl_Reading", resourceCulture);
            }
        }
        
        internal static string lbl_ReasonSelect {
            get {
                return ResourceManager.GetString("lbl_ReasonSelect", resourceCulture);
            }
        }
        
        internal static string lbl_recieved_recievedRequests {
            get {
                return ResourceManager.GetString("lbl_recieved_recievedRequests", resourceCulture);
            }
        }
        
        internal static string lbl_recieved_recievedRequestsOn {
            get {
                return ResourceManager.GetString("lbl_recieved_recievedRequestsOn", resourceCulture);
            }
        }
        
        internal static string lbl_RecordedAT {
            get {
                return ResourceManager.GetString("lbl_RecordedAT", resourceCulture);
            }
        }
        
        internal static string lbl_Reject {
            get {
                return ResourceManager.GetString("lbl_Reject", resourceCulture);
            }
        }
        
        internal static string lbl_Relation {
            get {
                return ResourceManager.GetString("lbl_Relation", resourceCulture);
            }
        }
        
        internal static string lbl_ReqSchedule {
            get {
                return ResourceManager.GetString("lbl_ReqSchedule", resourceCulture);
            }
        }
        
        internal static string lbl_Respirations {
            get {
                return ResourceManager.GetString("lbl_Respirations", resourceCulture);
            }
        }
        
        internal static string lbl_RightHand {
            get {
                return ResourceManager.GetString("lbl_RightHand", resourceCulture);
            }
        }
        
        internal static string lbl_RightShoulder {
            get {
                return ResourceManager.GetString("lbl_RightShoulder", resourceCulture);
            }
        }
        
        internal static string lbl_SafeShift {
            get {
                return ResourceManager.GetString("lbl_SafeShift", resourceCulture);
            }
        }
        
        internal static string lbl_Saturday {
            get {
                return ResourceManager.GetString("lbl_Saturday", resourceCulture);
            }
        }
        
        internal static string lbl_SelectReason {
            get {
                return ResourceManager.GetString("lbl_SelectReason", resourceCulture);
            }
        }
        
        internal static string lbl_Shopping {
            get {
                return ResourceManager.GetString("lbl_Shopping", resourceCulture);
            }
        }
        
        internal static string lbl_ShoulderLeft {
            get {
                return ResourceManager.GetString("lbl_ShoulderLeft", resourceCulture);
            }
        }
        
        internal static string lbl_SkinBlack {
            get {
                return ResourceManager.GetString("lbl_SkinBlack", resourceCulture);
            }
        }
        
        internal static string lbl_SkinCheckAll {
            get {
                return ResourceManager.GetString("lbl_SkinCheckAll", resourceCulture);
            }
        }
        
        internal static string lbl_SkinCheckAmbulation {
            get {
                return ResourceManager.GetString("lbl_SkinCheckAmbulation", resourceCulture);
            }
        }
        
        internal static string lbl_SkinCheckDepend {
            get {
                return ResourceManager.GetString("lbl_SkinCheckDepend", resourceCulture);
            }
        }
        
        internal static string lbl_SkinCheckIndepend {
            get {
                return ResourceManager.GetString("lbl_SkinCheckIndepend", resourceCulture);
            }
        }
        
        internal static string lbl_SkinCheckToileting {
            get {
                return ResourceManager.GetString("lbl_SkinCheckToileting", resourceCulture);
            }
        }
        
        internal static string lbl_SkinCheckTransfer {
            get {
                return ResourceManager.GetString("lbl_SkinCheckTransfer", resourceCulture);
            }
        }
        
        internal static string lbl_SkinComments {
            get {
                return ResourceManager.GetString("lbl_SkinComments", resourceCulture);
            }
        }
        
        internal static string lbl_SkinContinence {
            get {
                return ResourceManager.GetString("lbl_SkinContinence", resourceCulture);
            }
        }
        
        internal static string lbl_SkinDescribe {
            get {
                return ResourceManager.GetString("lbl_SkinDescribe", resourceCulture);
            }
        }
        
        internal static string lbl_SkinDescribeColor {
            get {
                return ResourceManager.GetString("lbl_SkinDescribeColor", resourceCulture);
            }
        }
        
        internal static string lbl_SkinDescribeSize {
            get {
                return ResourceManager.GetString("lbl_SkinDescribeSize", resourceCulture);
            }
        }
        
        internal static string lbl_SkinInContinence {
            get {
                return ResourceManager.GetString("lbl_SkinInContinence", resourceCulture);
            }
        }
        
        internal static string lbl_SkinIntake {
            get {
                return ResourceManager.GetString("lbl_SkinIntake", resourceCulture);
            }
        }
        
        internal static string lbl_SkinMarkBody {
            get {
                return ResourceManager.GetString("lbl_SkinMarkBody", resourceCulture);
            }
        }
        
        internal static string lbl_SkinMBroken {
            get {
                return ResourceManager.GetString("lbl_SkinMBroken", resourceCulture);
            }
        }
        
        internal static string lbl_SkinNormal {
            get {
                return ResourceManager.GetString("lbl_SkinNormal", resourceCulture);
            }
        }
        
        internal static string lbl_SkinNotIntake {
            get {
                return ResourceManager.GetString("lbl_SkinNotIntake", resourceCulture);
            }
        }
        
        internal static string lbl_SkinOther {
            get {
                return ResourceManager.GetString("lbl_SkinOther", resourceCulture);
            }
        }
        
        internal static string lbl_SkinPink {
            get {
                return ResourceManager.GetString("lbl_SkinPink", resourceCulture);
            }
        }
        
        internal static string lbl_SkinPurpleBlue {
            get {
                return ResourceManager.GetString("lbl_SkinPurpleBlue", resourceCulture);
            }
        }
        
        internal static string lbl_SkinRed {
            get {
                return ResourceManager.GetString("lbl_SkinRed", resourceCulture);
            }
        }
        
        internal static string lbl_SkinSizeDime {
            get {
                return ResourceManager.GetString("lbl_SkinSizeDime", resourceCulture);
            }
        }
        
        internal static string lbl_SkinSizeNickel {
            get {
                return ResourceManager.GetString("lbl_SkinSizeNickel", resourceCulture);
            }
        }
        
        internal static string lbl_SkinSizeOther {
            get {
                return ResourceManager.GetString("lbl_SkinSizeOther", resourceCulture);
            }
        }
        
        internal static string lbl_SkinSizeQuarter {
            get {
                return ResourceManager.GetString("lbl_SkinSizeQuarter", resourceCulture);
            }
        }
        
        internal static string lbl_SkinTear {
            get {
                return ResourceManager.GetString("lbl_SkinTear", resourceCulture);
            }
        }
        
        internal static string lbl_SkinUlcers {
            get {
                return ResourceManager.GetString("lbl_SkinUlcers", resourceCulture);
            }
        }
        
        internal static string lbl_SkinUnusual {
            get {
                return ResourceManager.GetString("lbl_SkinUnusual", resourceCulture);
            }
        }
        
        internal static string lbl_SkinYellow {
            get {
                return ResourceManager.GetString("lbl_SkinYellow", resourceCulture);
            }
        }
        
        internal static string lbl_SleepQuality {
            get {
                return ResourceManager.GetString("lbl_SleepQuality", resourceCulture);
            }
        }
        
        internal static string lbl_State {
            get {
                return ResourceManager.GetString("lbl_State", resourceCulture);
            }
        }
        
        internal static string lbl_Sunday {
            get {
                return ResourceManager.GetString("lbl_Sunday", resourceCulture);
            }
        }
        
        internal static string lbl_SurferringCorona {
            get {
                return ResourceManager.GetString("lbl_SurferringCorona", resourceCulture);
            }
        }
        
        internal static string lbl_Tasks {
            get {
                return ResourceManager.GetString("lbl_Tasks", resourceCulture);
            }
        }
        
        internal static string lbl_Tea {
            get {
                return ResourceManager.GetString("lbl_Tea", resourceCulture);
            }
        }
        
        internal static string lbl_Temperature {
            get {
                return ResourceManager.GetString("lbl_Temperature", resourceCulture);
            }
        }
        
        internal static string lbl_Thursday {
            get {
                return ResourceManager.GetString("lbl_Thursday", resourceCulture);
            }
        }
        
        internal static string lbl_TMileage {
            get {
                return ResourceManager.GetString("lbl_TMileage", resourceCulture);
            }
        }
        
        internal static string lbl_TOD {
            get {
                return ResourceManager.GetString("lbl_TOD", resourceCulture);
            }
        }
        
        internal static string lbl_TrainingCircle {
            get {
                return ResourceManager.GetString("lbl_TrainingCircle", resourceCulture);
            }
        }
        
        internal static string lbl_TrainingComShift {
            get {
                return ResourceManager.GetString("lbl_TrainingComShift", resourceCulture);
            }
        }
        
        internal static string lbl_TrainingLanguage {
            get {
                return ResourceManager.GetString("lbl_TrainingLanguage", resourceCulture);
            }
        }
        
        internal static string lbl_TrainingOpenShift {
            get {
                return ResourceManager.GetString("lbl_TrainingOpenShift", resourceCulture);
            }
        }
        
        internal static string lbl_Travel {
            get {
                return ResourceManager.GetString("lbl_Travel", resourceCulture);
            }
        }
        
        internal static string lbl_travelHistory {
            get {
                return ResourceManager.GetString("lbl_travelHistory", resourceCulture);
            }
        }
        
        internal static string lbl_Tube {
            get {
                return ResourceManager.GetString("lbl_Tube", resourceCulture);
            }
        }
        
        internal static string lbl_Tuesday {
            get {
                return ResourceManager.GetString("lbl_Tuesday", resourceCulture);
            }
        }
        
        internal static string lbl_Tv {
            get {
                return ResourceManager.GetString("lbl_Tv", resourceCulture);
            }
        }
        
        internal static string lbl_Unable {
            get {
                return ResourceManager.GetString("lbl_Unable", resourceCulture);
            }
        }
        
        internal static string lbl_uploadCertificates {
            get {
                return ResourceManager.GetString("lbl_uploadCertificates", resourceCulture);
            }
        }
        
        internal static string lbl_useOffline {
            get {
                return ResourceManager.GetString("lbl_useOffline", resourceCulture);
            }
        }
        
        internal static string lbl_viewMsgReminders {
            get {
                return ResourceManager.GetString("lbl_viewMsgReminders", resourceCulture);
            }
        }
        
        internal static string lbl_Water {
            get {
                return ResourceManager.GetString("lbl_Water", resourceCulture);
            }
        }
        
        internal static string lbl_Wednesday {
            get {
                return ResourceManager.GetString("lbl_Wednesday", resourceCulture);
            }
        }
        
        internal static string lbl_Weight {
            get {
                return ResourceManager.GetString("lbl_Weight", resourceCulture);
            }
        }
        
        internal static string lbl_WellnessClObserv {
            get {
                return ResourceManager.GetString("lbl_WellnessClObserv", resourceCulture);
            }
        }
        
        internal static string lbl_WellnessHydration {
            get {
                return ResourceManager.GetString("lbl_WellnessHydration", resourceCulture);
            }
        }
        
        internal static string lbl_WellnessMood {
            get {
                return ResourceManager.GetString("lbl_WellnessMood", resourceCulture);
            }
        }
        
        internal static string lbl_WellnessNutrition {
            get {
                return ResourceManager.GetString("lbl_WellnessNutrition", resourceCulture);
            }
        }
        
        internal static string lbl_WellnessPain {
            get {
                return ResourceManager.GetString("lbl_WellnessPain", resourceCulture);
            }
        }
        
        internal static string lbl_WellnessSleep {
            get {
                return ResourceManager.GetString("lbl_WellnessSleep", resourceCulture);
            }
        }
        
        internal static string lbl_What {
            get {
                return ResourceManager.GetString("lbl_What", resourceCulture);
            }
        }
        
        internal static string lbl_WhatDidToday {
            get {
                return ResourceManager.GetString("lbl_WhatDidToday", resourceCulture);
            }
        }
        
        internal static string lbl_WokenUp {
            get {
                return ResourceManager.GetString("lbl_WokenUp", resourceCulture);
            }
        }
        
        internal static string lbl_WorkFor {
            get {
                return ResourceManager.GetString("lbl_WorkFor", resourceCulture);
            }
        }
        
        internal static string lbl_WorkPhone {
            get {
                return ResourceManager.GetString("lbl_WorkPhone", resourceCulture);
            }
        }
        
        internal static string lbl_ZipC {
            get {
                return ResourceManager.GetString("lbl_ZipC", resourceCulture);
            }
        }
        
        internal static string lblApple {
            get {
                return ResourceManager.GetString("lblApple", resourceCulture);
            }
        }
        
        internal static string lblBanana {
            get {
                return ResourceManager.GetString("lblBanana", resourceCulture);
            }
        }
        
        internal static string lblBeef {
            get {
                return ResourceManager.GetString("lblBeef", resourceCulture);
            }
        }
        
        internal static string lblBowelDate {
            get {
                return ResourceManager.GetString("lblBowelDate", resourceCulture);
            }
        }
        
        internal static string lblBrushTeeth {
            get {
                return ResourceManager.GetString("lblBrushTeeth", resourceCulture);
            }
        }
        
        internal static string lblCareCirlce {
            get {
                return ResourceManager.GetString("lblCareCirlce", resourceCulture);
            }
        }
        
        internal static string lblChangeClothes {
            get {
                return ResourceManager.GetString("lblChangeClothes", resourceCulture);
            }
        }
        
        internal static string lblChicken {
            get {
                return ResourceManager.GetString("lblChicken", resourceCulture);
            }
        }
        
        internal static string lblClientAddress {
            get {
                return ResourceManager.GetString("lblClientAddress", resourceCulture);
            }
        }
        
        internal static string lblClientRelation {
            get {
                return ResourceManager.GetString("lblClientRelation", resourceCulture);
            }
        }
        
        internal static string lblCompletedTask {
            get {
                return ResourceManager.GetString("lblCompletedTask", resourceCulture);
            }
        }
        
        internal static string lblCoronaSymptoms {
            get {
                return ResourceManager.GetString("lblCoronaSymptoms", resourceCulture);
            }
        }
        
        internal static string lblCovid19 {
            get {
                return ResourceManager.GetString("lblCovid19", resourceCulture);
            }
        }
        
        internal static string lblCurrentShifts {
            get {
                return ResourceManager.GetString("lblCurrentShifts", resourceCulture);
            }
        }
        
        internal static string lblDocs {
            get {
                return ResourceManager.GetString("lblDocs", resourceCulture);
            }
        }
        
        internal static string lblDraw {
            get {
                return ResourceManager.GetString("lblDraw", resourceCulture);
            }
        }
        
        internal static string lblDrink {
            get {
                return ResourceManager.GetString("lblDrink", resourceCulture);
            }
        }
        
        internal static string lblEat {
            get {
                return ResourceManager.GetString("lblEat", resourceCulture);
            }
        }
        
        internal static string lblFallHistory {
            get {
                return ResourceManager.GetString("lblFallHistory", resourceCulture);
            }
        }
        
        internal static string lblFeedback {
            get {
                return ResourceManager.GetString("lblFeedback", resourceCulture);
            }
        }
        
        internal static string lblFish {
            get {
                return ResourceManager.GetString("lblFish", resourceCulture);
            }
        }
        
        internal static string lblGoBathroom {
            get {
                return ResourceManager.GetString("lblGoBathroom", resourceCulture);
            }
        }
        
        internal static string lblGrapes {
            get {
                return ResourceManager.GetString("lblGrapes", resourceCulture);
            }
        }
        
        internal static string lblIFeel {
            get {
                return ResourceManager.GetString("lblIFeel", resourceCulture);
            }
        }
        
        internal static string lblIHear {
            get {
                return ResourceManager.GetString("lblIHear", resourceCulture);
            }
        }
        
        internal static string lblInCompletedTask {
            get {
                return ResourceManager.GetString("lblInCompletedTask", resourceCulture);
            }
        }
        
        internal static string lblISee {
            get {
                return ResourceManager.GetString("lblISee", resourceCulture);
            }
        }
        
        internal static string lblISmell {
            get {
                return ResourceManager.GetString("lblISmell", resourceCulture);
            }
        }
        
        internal static string lblIWant {
            get {
                return ResourceManager.GetString("lblIWant", resourceCulture);
            }
        }
        
        internal static string lblKiwi {
            get {
                return ResourceManager.GetString("lblKiwi", resourceCulture);
            }
        }
        
        internal static string lblLast30Days {
            get {
                return ResourceManager.GetString("lblLast30Days", resourceCulture);
            }
        }
        
        internal static string lblLast7Days {
            get {
                return ResourceManager.GetString("lblLast7Days", resourceCulture);
            }
        }
        
        internal static string lblName {
            get {
                return ResourceManager.GetString("lblName", resourceCulture);
            }
        }
        
        internal static string lblNoRequests {
            get {
                return ResourceManager.GetString("lblNoRequests", resourceCulture);
            }
        }
        
        internal static string lblOrange {
            get {
                return ResourceManager.GetString("lblOrange", resourceCulture);
            }
        }
        
        internal static string lblPasscode {
            get {
                return ResourceManager.GetString("lblPasscode", resourceCulture);
            }
        }
        
        internal static string lblPayMode {
            get {
                return ResourceManager.GetString("lblPayMode", resourceCulture);
            }
        }
        
        internal static string lblPear {
            get {
                return ResourceManager.GetString("lblPear", resourceCulture);
            }
        }
        
        internal static string lblPineapple {
            get {
                return ResourceManager.GetString("lblPineapple", resourceCulture);
            }
        }
        
        internal static string lblPlanOfCare {
            get {
                return ResourceManager.GetString("lblPlanOfCare", resourceCulture);
            }
        }
        
        internal static string lblReceivedRequests {
            get {
                return ResourceManager.GetString("lblReceivedRequests", resourceCulture);
            }
        }
        
        internal static string lblSentRequests {
            get {
                return ResourceManager.GetString("lblSentRequests", resourceCulture);
            }
        }
        
        internal static string lblShower {
            get {
                return ResourceManager.GetString("lblShower", resourceCulture);
            }
        }
        
        internal static string lblSignNotUploaded {
            get {
                return ResourceManager.GetString("lblSignNotUploaded", resourceCulture);
            }
        }
        
        internal static string lblSignUploaded {
            get {
                return ResourceManager.GetString("lblSignUploaded", resourceCulture);
            }
        }
        
        internal static string lblSkip {
            get {
                return ResourceManager.GetString("lblSkip", resourceCulture);
            }
        }
        
        internal static string lblSleep {
            get {
                return ResourceManager.GetString("lblSleep", resourceCulture);
            }
        }
        
        internal static string lblStrawberry {
            get {
                return ResourceManager.GetString("lblStrawberry", resourceCulture);
            }
        }
        
        internal static string lblTrainingQuiz {
            get {
                return ResourceManager.GetString("lblTrainingQuiz", resourceCulture);
            }
        }
        
        internal static string lblTrainingVideos {
            get {
                return ResourceManager.GetString("lblTrainingVideos", resourceCulture);
            }
        }
        
        internal static string lblUpdateDetails {
            get {
                return ResourceManager.GetString("lblUpdateDetails", resourceCulture);
            }
        }
        
        internal static string lblValidTill {
            get {
                return ResourceManager.GetString("lblValidTill", resourceCulture);
            }
        }
        
        internal static string lblVitalsHistory {
            get {
                return ResourceManager.GetString("lblVitalsHistory", resourceCulture);
            }
        }
        
        internal static string lblWatchTv {
            get {
                return ResourceManager.GetString("lblWatchTv", resourceCulture);
            }
        }
        
        internal static string lblWatermelon {
            get {
                return ResourceManager.GetString("lblWatermelon", resourceCulture);
            }
        }
        
        internal static string lblWellnessHistory {
            get {
                return ResourceManager.GetString("lblWellnessHistory", resourceCulture);
            }
        }
        
        internal static string loginscreen_10_DigitMobile {
            get {
                return ResourceManager.GetString("loginscreen_10_DigitMobile", resourceCulture);
            }
        }
        
        internal static string loginscreen_certificate {
            get {
                return ResourceManager.GetString("loginscreen_certificate", resourceCulture);
            }
        }
        
        internal static string loginscreen_countryCodeWarn {
            get {
                return ResourceManager.GetString("loginscreen_countryCodeWarn", resourceCulture);
            }
        }
        
        internal static string loginscreen_enterMobile {
            get {
                return ResourceManager.GetString("loginscreen_enterMobile", resourceCulture);
            }
        }
        
        internal static string loginscreen_mobilePhoneEntry {
            get {
                return ResourceManager.GetString("loginscreen_mobilePhoneEntry", resourceCulture);
            }
        }
        
        internal static string loginscreen_otp {
            get {
                return ResourceManager.GetString("loginscreen_otp", resourceCulture);
            }
        }
        
        internal static string loginscreen_otpWarn {
            get {
                return ResourceManager.GetString("loginscreen_otpWarn", resourceCulture);
            }
        }
        
        internal static string loginscreen_phoneWarn {
            get {
                return ResourceManager.GetString("loginscreen_phoneWarn", resourceCulture);
            }
        }
        
        internal static string loginscreen_sendOTP {
            get {
                return ResourceManager.GetString("loginscreen_sendOTP", resourceCulture);
            }
        }
        
        internal static string loginscreen_terms_1 {
            get {
                return ResourceManager.GetString("loginscreen_terms_1", resourceCulture);
            }
        }
        
        internal static string loginscreen_terms_2 {
            get {
                return ResourceManager.GetString("loginscreen_terms_2", resourceCulture);
            }
        }
        
        internal static string loginscreen_timesheet {
            get {
                return ResourceManager.GetString("loginscreen_timesheet", resourceCulture);
            }
        }
        
        internal static string loginscreen_verifyOTP {
            get {
                return ResourceManager.GetString("loginscreen_verifyOTP", resourceCulture);
            }
        }
        
        internal static string loginscreen_viewOpenShift {
            get {
                return ResourceManager.GetString("loginscreen_viewOpenShift", resourceCulture);
            }
        }
        
        internal static string loginscreen_warn {
            get {
                return ResourceManager.GetString("loginscreen_warn", resourceCulture);
            }
        }
        
        internal static string medication_Title {
            get {
                return ResourceManager.GetString("medication_Title", resourceCulture);
            }
        }
        
        internal static string notification_deleteAll {
            get {
                return ResourceManager.GetString("notification_deleteAll", resourceCulture);
            }
        }
        
        internal static string notification_noFound {
            get {
                return ResourceManager.GetString("notification_noFound", resourceCulture);
            }
        }
        
        internal static string openshift_allergies {
            get {
                return ResourceManager.GetString("openshift_allergies", resourceCulture);
            }
        }
        
        internal static string openshift_attributes {
            get {
                return ResourceManager.GetString("openshift_attributes", resourceCulture);
            }
        }
        
        internal static string openshift_bonus {
            get {
                return ResourceManager.GetString("openshift_bonus", resourceCulture);
            }
        }
        
        internal static string openshift_noAllergies {
            get {
                return ResourceManager.GetString("openshift_noAllergies", resourceCulture);
            }
        }
        
        internal static string openshift_noBonus {
            get {
                return ResourceManager.GetString("openshift_noBonus", resourceCulture);
            }
        }
        
        internal static string openshift_noPets {
            get {
                return ResourceManager.GetString("openshift_noPets", resourceCulture);
            }
        }
        
        internal static string openshift_pets {
            get {
                return ResourceManager.GetString("openshift_pets", resourceCulture);
            }
        }
        
        internal static string openshift_title {
            get {
                return ResourceManager.GetString("openshift_title", resourceCulture);
            }
        }
        
        internal static string optionscreen_clockin {
            get {
                return ResourceManager.GetString("optionscreen_clockin", resourceCulture);
            }
        }
        
        internal static string optionscreen_facilitydetails {
            get {
                return ResourceManager.GetString("optionscreen_facilitydetails", resourceCulture);
            }
        }
        
        internal static string optionscreen_shiftdetails {
            get {
                return ResourceManager.GetString("optionscreen_shiftdetails", resourceCulture);
            }
        }
        
        internal static string optionscreen_startdrive {
            get {
                return ResourceManager.GetString("optionscreen_startdrive", resourceCulture);
            }
        }
        
        internal static string optionscreen_stopdrive {
            get {
                return ResourceManager.GetString("optionscreen_stopdrive", resourceCulture);
            }
        }
        
        internal static string optionscreen_sync {
            get {
                return ResourceManager.GetString("optionscreen_sync", resourceCulture);
            }
        }
        
        internal static string optionsScreen_callAgency {
            get {
                return ResourceManager.GetString("optionsScreen_callAgency", resourceCulture);
            }
        }
        
        internal static string optionsScreen_careplan {
            get {
                return ResourceManager.GetString("optionsScreen_careplan", resourceCulture);
            }
        }
        
        internal static string optionsScreen_clockout {
            get {
                return ResourceManager.GetString("optionsScreen_clockout", resourceCulture);
            }
        }
        
        internal static string optionsScreen_direction {
            get {
                return ResourceManager.GetString("optionsScreen_direction", resourceCulture);
            }
        }
        
        internal static string outboxdetails_to {
            get {
                return ResourceManager.GetString("outboxdetails_to", resourceCulture);
            }
        }
        
        internal static string pastvisit_addSign {
            get {
                return ResourceManager.GetString("pastvisit_addSign", resourceCulture);
            }
        }
        
        internal static string pastvisit_addSignSuccess {
            get {
                return ResourceManager.GetString("pastvisit_addSignSuccess", resourceCulture);
            }
        }
        
        internal static string pastvisit_checkInT {
            get {
                return ResourceManager.GetString("pastvisit_checkInT", resourceCulture);
            }
        }
        
        internal static string pastvisit_checkOutT {
            get {
                return ResourceManager.GetString("pastvisit_checkOutT", resourceCulture);
            }
        }
        
        internal static string pastvisit_clients {
            get {
                return ResourceManager.GetString("pastvisit_clients", resourceCulture);
            }
        }
        
        internal static string pastvisit_clname {
            get {
                return ResourceManager.GetString("pastvisit_clname", resourceCulture);
            }
        }
        
        internal static string pastvisit_comTask {
            get {
                return ResourceManager.GetString("pastvisit_comTask", resourceCulture);
            }
        }
        
        internal static string pastvisit_name {
            get {
                return ResourceManager.GetString("pastvisit_name", resourceCulture);
            }
        }
        
        internal static string pastvisit_noRating {
            get {
                return ResourceManager.GetString("pastvisit_noRating", resourceCulture);
            }
        }
        
        internal static string pastvisit_notComTask {
            get {
                return ResourceManager.GetString("pastvisit_notComTask", resourceCulture);
            }
        }
        
        internal static string pastvisit_rating {
            get {
                return ResourceManager.GetString("pastvisit_rating", resourceCulture);
            }
        }
        
        internal static string pastvisit_reason {
            get {
                return ResourceManager.GetString("pastvisit_reason", resourceCulture);
            }
        }
        
        internal static string persian {
            get {
                return ResourceManager.GetString("persian", resourceCulture);
            }
        }
        
        internal static string placeHolder_Whappen {
            get {
                return ResourceManager.GetString("placeHolder_Whappen", resourceCulture);
            }
        }
        
        internal static string radio_HCA {
            get {
                return ResourceManager.GetString("radio_HCA", resourceCulture);
            }
        }
        
        internal static string radio_Myself {
            get {
                return ResourceManager.GetString("radio_Myself", resourceCulture);
            }
        }
        
        internal static string radio_Others {
            get {
                return ResourceManager.GetString("radio_Others", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ1 {
            get {
                return ResourceManager.GetString("ShiftNotesQ1", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ10 {
            get {
                return ResourceManager.GetString("ShiftNotesQ10", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ11 {
            get {
                return ResourceManager.GetString("ShiftNotesQ11", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ12 {
            get {
                return ResourceManager.GetString("ShiftNotesQ12", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ2 {
            get {
                return ResourceManager.GetString("ShiftNotesQ2", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ3 {
            get {
                return ResourceManager.GetString("ShiftNotesQ3", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ4 {
            get {
                return ResourceManager.GetString("ShiftNotesQ4", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ5 {
            get {
                return ResourceManager.GetString("ShiftNotesQ5", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ6 {
            get {
                return ResourceManager.GetString("ShiftNotesQ6", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ7 {
            get {
                return ResourceManager.GetString("ShiftNotesQ7", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ8 {
            get {
                return ResourceManager.GetString("ShiftNotesQ8", resourceCulture);
            }
        }
        
        internal static string ShiftNotesQ9 {
            get {
                return ResourceManager.GetString("ShiftNotesQ9", resourceCulture);
            }
        }
        
        internal static string shiftsummaries_cancelled {
            get {
                return ResourceManager.GetString("shiftsummaries_cancelled", resourceCulture);
            }
        }
        
        internal static string shiftsummaries_cgcancelled {
            get {
                return ResourceManager.GetString("shiftsummaries_cgcancelled", resourceCulture);
            }
        }
        
        internal static string shiftsummaries_clcancelled {
            get {
                return ResourceManager.GetString("shiftsummaries_clcancelled", resourceCulture);
            }
        }
        
        internal static string shiftsummaries_clockIn {
            get {
                return ResourceManager.GetString("shiftsummaries_clockIn", resourceCulture);
            }
        }
        
        internal static string shiftsummaries_completeAllTasks {
            get {
                return ResourceManager.GetString("shiftsummaries_completeAllTasks", resourceCulture);
            }
        }
        
        internal static string shiftsummaries_completed {
            get {
                return ResourceManager.GetString("shiftsummaries_completed", resourceCulture);
            }
        }
        
        internal static string shiftsummaries_pending {
            get {
                return ResourceManager.GetString("shiftsummaries_pending", resourceCulture);
            }
        }
        
        internal static string shiftsummaries_syncBtn {
            get {
                return ResourceManager.GetString("shiftsummaries_syncBtn", resourceCulture);
            }
        }
        
        internal static string shiftsummaries_upcoming {
            get {
                return ResourceManager.GetString("shiftsummaries_upcoming", resourceCulture);
            }
        }
        
        internal static string shiftsummarries_earlyClockIn_1 {
            get {
                return ResourceManager.GetString("shiftsummarries_earlyClockIn_1", resourceCulture);
            }
        }
        
        internal static string shiftsummarries_earlyClockIn_2 {
            get {
                return ResourceManager.GetString("shiftsummarries_earlyClockIn_2", resourceCulture);
            }
        }
        
        internal static string shiftsummarries_moreInfo {
            get {
                return ResourceManager.GetString("shiftsummarries_moreInfo", resourceCulture);
            }
        }
        
        internal static string shiftsummarries_shiftStatus {
            get {
                return ResourceManager.GetString("shiftsummarries_shiftStatus", resourceCulture);
            }
        }
        
        internal static string shiftsummarries_tasks {
            get {
                return ResourceManager.GetString("shiftsummarries_tasks", resourceCulture);
            }
        }
        
        internal static string spanish {
            get {
                return ResourceManager.GetString("spanish", resourceCulture);
            }
        }
        
        internal static string swahili {
            get {
                return ResourceManager.GetString("swahili", resourceCulture);
            }
        }
        
        internal static string Symptoms_Chills {
            get {
                return ResourceManager.GetString("Symptoms_Chills", resourceCulture);
            }
        }
        
        internal static string Symptoms_Loss {
            get {
                return ResourceManager.GetString("Symptoms_Loss", resourceCulture);
            }
        }
        
        internal static string Symptoms_MusclePain {
            get {
                return ResourceManager.GetString("Symptoms_MusclePain", resourceCulture);
            }
        }
        
        internal static string Symptoms_Shaking {
            get {
                return ResourceManager.GetString("Symptoms_Shaking", resourceCulture);
            }
        }
        
        internal static string Symptoms_Throat {
            get {
                return ResourceManager.GetString("Symptoms_Throat", resourceCulture);
            }
        }
        
        internal static string tab_home {
            get {
                return ResourceManager.GetString("tab_home", resourceCulture);
            }
        }
        
        internal static string tab_myprofile {
            get {
                return ResourceManager.GetString("tab_myprofile", resourceCulture);
            }
        }
        
        internal static string tab_received {
            get {
                return ResourceManager.GetString("tab_received", resourceCulture);
            }
        }
        
        internal static string tab_sent {
            get {
                return ResourceManager.GetString("tab_sent", resourceCulture);
            }
        }
        
        internal static string tab_shifttoday {
            get {
                return ResourceManager.GetString("tab_shifttoday", resourceCulture);
            }
        }
        
        internal static string tab_title_profile {
            get {
                return ResourceManager.GetString("tab_title_profile", resourceCulture);
            }
        }
        
        internal static string tab_title_shiftsummarry {
            get {
                return ResourceManager.GetString("tab_title_shiftsummarry", resourceCulture);
            }
        }
        
        internal static string tab_voicesign {
            get {
                return ResourceManager.GetString("tab_voicesign", resourceCulture);
            }
        }
        
        internal static string tabCompose {
            get {
                return ResourceManager.GetString("tabCompose", resourceCulture);
            }
        }
        
        internal static string tabConnections {
            get {
                return ResourceManager.GetString("tabConnections", resourceCulture);
            }
        }
        
        internal static string tabInbox {
            get {
                return ResourceManager.GetString("tabInbox", resourceCulture);
            }
        }
        
        internal static string tabOutbox {
            get {
                return ResourceManager.GetString("tabOutbox", resourceCulture);
            }
        }
        
        internal static string taketour_applyOpenShifts {
            get {
                return ResourceManager.GetString("taketour_applyOpenShifts", resourceCulture);
            }
        }
        
        internal static string taketour_timesheets {
            get {
                return ResourceManager.GetString("taketour_timesheets", resourceCulture);
            }
        }
        
        internal static string taketour_viewOpenShifts {
            get {
                return ResourceManager.GetString("taketour_viewOpenShifts", resourceCulture);
            }
        }
        
        internal static string taketour_viewShifts {
            get {
                return ResourceManager.GetString("taketour_viewShifts", resourceCulture);
            }
        }
        
        internal static string taketour_welcomeText {
            get {
                return ResourceManager.GetString("taketour_welcomeText", resourceCulture);
            }
        }
        
        internal static string taketour_welcomeTitle {
            get {
                return ResourceManager.GetString("taketour_welcomeTitle", resourceCulture);
            }
        }
        
        internal static string taskreminders_on {
            get {
                return ResourceManager.GetString("taskreminders_on", resourceCulture);
            }
        }
        
        internal static string taskreminders_postedby {
            get {
                return ResourceManager.GetString("taskreminders_postedby", resourceCulture);
            }
        }
        
        internal static string taskreminders_reasonRecord {
            get {
                return ResourceManager.GetString("taskreminders_reasonRecord", resourceCulture);
            }
        }
        
        internal static string taskreminders_reasonTitle {
            get {
                return ResourceManager.GetString("taskreminders_reasonTitle", resourceCulture);
            }
        }
        
        internal static string thai {
            get {
                return ResourceManager.GetString("thai", resourceCulture);
            }
        }
        
        internal static string time_from {
            get {
                return ResourceManager.GetString("time_from", resourceCulture);
            }
        }
        
        internal static string time_to {
            get {
                return ResourceManager.GetString("time_to", resourceCulture);
            }
        }
        
        internal static string tital_documents {
            get {
                return ResourceManager.GetString("tital_documents", resourceCulture);
            }
        }
        
        internal static string tital_messages {
            get {
                return ResourceManager.GetString("tital_messages", resourceCulture);
            }
        }
        
        internal static string title_addAvailability {
            get {
                return ResourceManager.GetString("title_addAvailability", resourceCulture);
            }
        }
        
        internal static string title_agencydocs {
            get {
                return ResourceManager.GetString("title_agencydocs", resourceCulture);
            }
        }
        
        internal static string title_agencyInfo {
            get {
                return ResourceManager.GetString("title_agencyInfo", resourceCulture);
            }
        }
        
        internal static string title_agencySelect {
            get {
                return ResourceManager.GetString("title_agencySelect", resourceCulture);
            }
        }
        
        internal static string title_Availability {
            get {
                return ResourceManager.GetString("title_Availability", resourceCulture);
            }
        }
        
        internal static string title_bowelMovement {
            get {
                return ResourceManager.GetString("title_bowelMovement", resourceCulture);
            }
        }
        
        internal static string title_calendar {
            get {
                return ResourceManager.GetString("title_calendar", resourceCulture);
            }
        }
        
        internal static string title_CarePlan {
            get {
                return ResourceManager.GetString("title_CarePlan", resourceCulture);
            }
        }
        
        internal static string title_cgRating {
            get {
                return ResourceManager.GetString("title_cgRating", resourceCulture);
            }
        }
        
        internal static string title_clientObservations {
            get {
                return ResourceManager.GetString("title_clientObservations", resourceCulture);
            }
        }
        
        internal static string title_ClockIn {
            get {
                return ResourceManager.GetString("title_ClockIn", resourceCulture);
            }
        }
        
        internal static string title_EmCon {
            get {
                return ResourceManager.GetString("title_EmCon", resourceCulture);
            }
        }
        
        internal static string title_FacilityActivity {
            get {
                return ResourceManager.GetString("title_FacilityActivity", resourceCulture);
            }
        }
        
        internal static string title_FacilityClients {
            get {
                return ResourceManager.GetString("title_FacilityClients", resourceCulture);
            }
        }
        
        internal static string title_Feeding {
            get {
                return ResourceManager.GetString("title_Feeding", resourceCulture);
            }
        }
        
        internal static string title_medicalContacts {
            get {
                return ResourceManager.GetString("title_medicalContacts", resourceCulture);
            }
        }
        
        internal static string title_mycircle {
            get {
                return ResourceManager.GetString("title_mycircle", resourceCulture);
            }
        }
        
        internal static string title_NActivity {
            get {
                return ResourceManager.GetString("title_NActivity", resourceCulture);
            }
        }
        
        internal static string title_Nutritions {
            get {
                return ResourceManager.GetString("title_Nutritions", resourceCulture);
            }
        }
        
        internal static string Title_OnBoardLanguages {
            get {
                return ResourceManager.GetString("Title_OnBoardLanguages", resourceCulture);
            }
        }
        
        internal static string Title_OnBoardTimeSheet {
            get {
                return ResourceManager.GetString("Title_OnBoardTimeSheet", resourceCulture);
            }
        }
        
        internal static string title_OtherDetails {
            get {
                return ResourceManager.GetString("title_OtherDetails", resourceCulture);
            }
        }
        
        internal static string title_Pain {
            get {
                return ResourceManager.GetString("title_Pain", resourceCulture);
            }
        }
        
        internal static string title_PastSHift {
            get {
                return ResourceManager.GetString("title_PastSHift", resourceCulture);
            }
        }
        
        internal static string title_RecordMood {
            get {
                return ResourceManager.GetString("title_RecordMood", resourceCulture);
            }
        }
        
        internal static string title_Reminders {
            get {
                return ResourceManager.GetString("title_Reminders", resourceCulture);
            }
        }
        
        internal static string title_Signature {
            get {
                return ResourceManager.GetString("title_Signature", resourceCulture);
            }
        }
        
        internal static string title_Sleep {
            get {
                return ResourceManager.GetString("title_Sleep", resourceCulture);
            }
        }
        
        internal static string title_Summary {
            get {
                return ResourceManager.GetString("title_Summary", resourceCulture);
            }
        }
        
        internal static string title_Vitals {
            get {
                return ResourceManager.GetString("title_Vitals", resourceCulture);
            }
        }
        
        internal static string titleClientAddress {
            get {
                return ResourceManager.GetString("titleClientAddress", resourceCulture);
            }
        }
        
        internal static string titleInvoices {
            get {
                return ResourceManager.GetString("titleInvoices", resourceCulture);
            }
        }
        
        internal static string titleOptions {
            get {
                return ResourceManager.GetString("titleOptions", resourceCulture);
            }
        }
        
        internal static string unavailability_agencyName {
            get {
                return ResourceManager.GetString("unavailability_agencyName", resourceCulture);
            }
        }
        
        internal static string unavailability_endDate {
            get {
                return ResourceManager.GetString("unavailability_endDate", resourceCulture);
            }
        }
        
        internal static string unavailability_startDate {
            get {
                return ResourceManager.GetString("unavailability_startDate", resourceCulture);
            }
        }
        
        internal static string update {
            get {
                return ResourceManager.GetString("update", resourceCulture);
            }
        }
        
        internal static string vietnamese {
            get {
                return ResourceManager.GetString("vietnamese", resourceCulture);
            }
        }
        
        internal static string View_and_apply_for_open_shifts_ {
            get {
                return ResourceManager.GetString("View and apply for open shifts.", resourceCulture);
            }
        }
        
        internal static string wellnesshome_title {
            get {
                return ResourceManager.GetString("wellnesshome_title", resourceCulture);
            }
        }
    }
}
