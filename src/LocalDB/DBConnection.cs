/*
 * Keeps one on-device SQLite store, through the Azure Mobile Apps offline sync client, for every
 * kind of record a care shift produces, and gives most record types an add method and a get
 * method. The constructor defines every table on the store, binds the client's sync context to it
 * and then fetches one sync table per type into a field; that client and those fields are the
 * state every method shares. Most add methods are upserts: they query a local table for rows with
 * the same key, usually the appointment id, copy the first match's Id onto the incoming item and
 * update, or insert when nothing matches. Get methods filter one table by an appointment or shift
 * id, wrap the rows in an ObservableCollection, and return null instead of throwing when the query
 * fails. None of the methods push or pull; they only read and write the local store, and callers
 * reach the shared instance through DefaultManager.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Garsania.LocalDB.Tables;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Microsoft.WindowsAzure.MobileServices.Sync;

namespace Garsania.LocalDB
{
    /// <summary>
    /// One instance owns the client, the store and all table handles. The static defaultInstance is
    /// built during type initialization, so the constructor has already run by the time any caller
    /// reads DefaultManager.
    /// </summary>
    public class DBConnection
    {
        /// <summary>
        /// Client created for the homecare API URL. Its sync context is what every table field
        /// below is read from, and it is also handed out through CurrentClient.
        /// </summary>
        MobileServiceClient client;


        /// <summary>
        /// Each field below is a handle to one local table, assigned once in the constructor. A new
        /// field here also needs a DefineTable call and a GetSyncTable call there; otherwise the
        /// field stays null, or its type has no table in the store's schema.
        /// </summary>
        IMobileServiceSyncTable<AppointmentInfo> appointmentTable;
        IMobileServiceSyncTable<CheckedIn> checkinTable;
        IMobileServiceSyncTable<Clockin_CareTask> clockinTaskTable;
        IMobileServiceSyncTable<ClockInTable> clockinTable;
        IMobileServiceSyncTable<YesNoTask> yesnoTask;
        IMobileServiceSyncTable<SelectedTask> selectedTask;
        IMobileServiceSyncTable<MedicationTable> medicationTable;
        IMobileServiceSyncTable<VitalsWeight_Table> weightVitalsTable;
        IMobileServiceSyncTable<VitalsBP_Table> vitalsBP_Table;
        IMobileServiceSyncTable<BloodGlucose_Table> bloodGlucose;
        IMobileServiceSyncTable<Respiration_Table> respiration_Table;
        /// <summary>
        /// Holds Vitals_Table rows; AddVitalsPulse and GetVitalsPulse are the methods that use it.
        /// </summary>
        IMobileServiceSyncTable<Vitals_Table> pulseTable;
        IMobileServiceSyncTable<Temperature_Table> temperatures_Table;
        IMobileServiceSyncTable<O2Sats_Table> o2SatsTable;
        IMobileServiceSyncTable<Alerts_Table> alert_Table;
        IMobileServiceSyncTable<Wellness_Table> wellnessTable;
        /// <summary>
        /// Holds ClientObservationsTable rows, one per appointment as AddObservationsYesNoTask
        /// writes them.
        /// </summary>
        IMobileServiceSyncTable<ClientObservationsTable> clientObservationTask;
        IMobileServiceSyncTable<ClientBehaviorsTable> clientBehaviorsTask;
        IMobileServiceSyncTable<Pain_Table> pain_Table;
        IMobileServiceSyncTable<Wellness_Activity_Table> activityTable;
        IMobileServiceSyncTable<AppointmentInfo_Fac_Clients> facClientTable;
        IMobileServiceSyncTable<CoronaSignature> coronaSignature_Table;
        /// <summary>
        /// Holds NormalShift_CovidInfo rows, written by AddCGCoronaSymptoms and read by
        /// GetCGCoronaSymptoms.
        /// </summary>
        IMobileServiceSyncTable<NormalShift_CovidInfo> normalShiftCGCorona;
        IMobileServiceSyncTable<FacilityClient_CoronaSymptoms> facilityShiftCorona_Table;
        IMobileServiceSyncTable<OtherComments_Table> otherComments_Table;
        IMobileServiceSyncTable<Signature_Table> signature_Table;
        IMobileServiceSyncTable<ClockOut_Table> clockoutTable;
        IMobileServiceSyncTable<Alerts_EmergencyContacts> emergencyContactTable;
        IMobileServiceSyncTable<Alerts_MedicalContacts> medicalContactTable;
        IMobileServiceSyncTable<FeedingRecords_Table> feedingDataTable;
        IMobileServiceSyncTable<BowelMovement_Table> bowelDataTable;
        IMobileServiceSyncTable<Fac_Client_Notes_Table> fac_notes_Table;
        IMobileServiceSyncTable<Fac_DailyActivities_Shift_Table> fac_DA_shift_Table;
        IMobileServiceSyncTable<Fac_Client_Attendance_Table> fac_CL_Attendance_Table;
        /// <summary>
        /// The only table with delete methods, and the only one whose write path picks insert or
        /// update from the item's Id instead of looking up a stored row first.
        /// </summary>
        IMobileServiceSyncTable<NotificationTable> notificationTable;
        IMobileServiceSyncTable<CoronaSymptomsInfo> coronaSymptomsClients;
        IMobileServiceSyncTable<Fac_ClientAbsenceReasons> clientAbsenceReasons;
        IMobileServiceSyncTable<Fac_CL_SignTable> fac_CLSignature_Table;
        IMobileServiceSyncTable<ClientMultipleAddressTable> clientAddress;
        IMobileServiceSyncTable<Fac_ClientPastShiftDetailsTable> fac_ClientPastShiftInfo;
        IMobileServiceSyncTable<SkinIntegrityTable> skinIntegrityTable;
        IMobileServiceSyncTable<WellnessGoalsTable> goalsTableData;
        IMobileServiceSyncTable<ProgressNotesTable> progressNotesTable;
        IMobileServiceSyncTable<ClockInReasonTable> clockInReason;
        IMobileServiceSyncTable<ClockOutReasonTable> clockOutReason;




        /// <summary>
        /// File name handed to the SQLite store. Every DBConnection passes this same name, so all
        /// instances open one database file.
        /// </summary>
        private const string offlineDbPath = @"localAppointment.db";
        /// <summary>
        /// Created when the type is first used; DefaultManager returns this object.
        /// </summary>
        private static DBConnection defaultInstance = new DBConnection();

        /// <summary>
        /// Order matters here: tables are defined on the store first, the sync context is bound to
        /// that store, and only then are the table handles fetched. Table types fetched with
        /// GetSyncTable must be among those defined on the store.
        /// </summary>
        public DBConnection()
        {

            // The URL fixes the service this client's sync context belongs to; the methods in this
            // class only touch the local store.
            this.client = new MobileServiceClient(Data.Constants.homecareApiUrl);
            // Store for the local database file; it holds table definitions until the sync context
            // is bound to it.
            var store = new MobileServiceSQLiteStore(offlineDbPath);
            // Each DefineTable registers a local table whose columns come from that type's public
            // properties. The set defined here has to include every type passed to GetSyncTable
            // further down.
            store.DefineTable<AppointmentInfo>();
            store.DefineTable<CheckedIn>();
            store.DefineTable<Clockin_CareTask>();
            store.DefineTable<ClockInTable>();
            store.DefineTable<YesNoTask>();
            store.DefineTable<SelectedTask>();
            store.DefineTable<MedicationTable>();
            store.DefineTable<VitalsWeight_Table>();
            store.DefineTable<VitalsBP_Table>();
            store.DefineTable<BloodGlucose_Table>();
            store.DefineTable<Respiration_Table>();
            store.DefineTable<Vitals_Table>();
            store.DefineTable<Temperature_Table>();
            store.DefineTable<O2Sats_Table>();
            store.DefineTable<Alerts_Table>();
            store.DefineTable<Wellness_Table>();
            store.DefineTable<ClientObservationsTable>();
            store.DefineTable<Pain_Table>();
            store.DefineTable<Wellness_Activity_Table>();
            store.DefineTable<OtherComments_Table>();
            store.DefineTable<Signature_Table>();
            store.DefineTable<ClockOut_Table>();
            store.DefineTable<AppointmentInfo_Fac_Clients>();
            store.DefineTable<Alerts_EmergencyContacts>();
            store.DefineTable<Alerts_MedicalContacts>();
            store.DefineTable<FeedingRecords_Table>();
            store.DefineTable<BowelMovement_Table>();
            store.DefineTable<Fac_Client_Notes_Table>();
            store.DefineTable<Fac_DailyActivities_Shift_Table>();
            store.DefineTable<Fac_Client_Attendance_Table>();
            store.DefineTable<NotificationTable>();
            store.DefineTable<CoronaSymptomsInfo>();
            store.DefineTable<FacilityClient_CoronaSymptoms>();
            store.DefineTable<NormalShift_CovidInfo>();
            store.DefineTable<CoronaSignature>();
            store.DefineTable<Fac_ClientAbsenceReasons>();
            store.DefineTable<Fac_CL_SignTable>();
            store.DefineTable<ClientMultipleAddressTable>();
            store.DefineTable<Fac_ClientPastShiftDetailsTable>();
            store.DefineTable<SkinIntegrityTable>();
            store.DefineTable<WellnessGoalsTable>();
            store.DefineTable<ProgressNotesTable>();
            store.DefineTable<ClientBehaviorsTable>();
            store.DefineTable<ClockInReasonTable>();
            store.DefineTable<ClockOutReasonTable>();




            // Binds the sync context to the store. The store's table list is taken as it stands at
            // this call, so any DefineTable call must come before this line.
            this.client.SyncContext.InitializeAsync(store);

            // Handles are fetched once the store is bound. Each call returns the local sync table
            // for that type, and every add and get method below works only through these fields.
            this.appointmentTable = client.GetSyncTable<AppointmentInfo>();
            this.checkinTable = client.GetSyncTable<CheckedIn>();
            this.clockinTaskTable = client.GetSyncTable<Clockin_CareTask>();
            this.clockinTable = client.GetSyncTable<ClockInTable>();
            this.yesnoTask = client.GetSyncTable<YesNoTask>();
            this.selectedTask = client.GetSyncTable<SelectedTask>();
            this.medicationTable = client.GetSyncTable<MedicationTable>();
            this.weightVitalsTable = client.GetSyncTable<VitalsWeight_Table>();
            this.vitalsBP_Table = client.GetSyncTable<VitalsBP_Table>();
            bloodGlucose = client.GetSyncTable<BloodGlucose_Table>();
            respiration_Table = client.GetSyncTable<Respiration_Table>();
            temperatures_Table = client.GetSyncTable<Temperature_Table>();
            o2SatsTable = client.GetSyncTable<O2Sats_Table>();
            pulseTable = client.GetSyncTable<Vitals_Table>();
            alert_Table = client.GetSyncTable<Alerts_Table>();
            wellnessTable = client.GetSyncTable<Wellness_Table>();
            clientObservationTask = client.GetSyncTable<ClientObservationsTable>();
            clientBehaviorsTask = client.GetSyncTable<ClientBehaviorsTable>();
            pain_Table = client.GetSyncTable<Pain_Table>();
            activityTable = client.GetSyncTable<Wellness_Activity_Table>();
            otherComments_Table = client.GetSyncTable<OtherComments_Table>();
            signature_Table = client.GetSyncTable<Signature_Table>();
            clockoutTable = client.GetSyncTable<ClockOut_Table>();
            facClientTable = client.GetSyncTable<AppointmentInfo_Fac_Clients>();
            emergencyContactTable = client.GetSyncTable<Alerts_EmergencyContacts>();
            medicalContactTable = client.GetSyncTable<Alerts_MedicalContacts>();
            feedingDataTable = client.GetSyncTable<FeedingRecords_Table>();
            bowelDataTable = client.GetSyncTable<BowelMovement_Table>();
            fac_notes_Table = client.GetSyncTable<Fac_Client_Notes_Table>();
            fac_DA_shift_Table = client.GetSyncTable<Fac_DailyActivities_Shift_Table>();
            fac_CL_Attendance_Table = client.GetSyncTable<Fac_Client_Attendance_Table>();
            notificationTable = client.GetSyncTable<NotificationTable>();
            coronaSymptomsClients = client.GetSyncTable<CoronaSymptomsInfo>();
            normalShiftCGCorona = client.GetSyncTable<NormalShift_CovidInfo>();
            facilityShiftCorona_Table = client.GetSyncTable<FacilityClient_CoronaSymptoms>();
            coronaSignature_Table = client.GetSyncTable<CoronaSignature>();
            clientAbsenceReasons = client.GetSyncTable<Fac_ClientAbsenceReasons>();
            fac_CLSignature_Table = client.GetSyncTable<Fac_CL_SignTable>();
            clientAddress = client.GetSyncTable<ClientMultipleAddressTable>();
            fac_ClientPastShiftInfo = client.GetSyncTable<Fac_ClientPastShiftDetailsTable>();
            skinIntegrityTable = client.GetSyncTable<SkinIntegrityTable>();
            goalsTableData = client.GetSyncTable<WellnessGoalsTable>();
            progressNotesTable = client.GetSyncTable<ProgressNotesTable>();
            clockInReason = client.GetSyncTable<ClockInReasonTable>();
            clockOutReason = client.GetSyncTable<ClockOutReasonTable>();
        }

        /// <summary>
        /// Static accessor for the shared instance. The setter is private, so only this class can
        /// replace the object that callers get.
        /// </summary>
        public static DBConnection DefaultManager
        {
            get
            {
                return defaultInstance;
            }
            private set
            {
                DBConnection.defaultInstance = value;
            }
        }

        /// <summary>
        /// Exposes the same client whose sync context owns every table used here.
        /// </summary>
        public MobileServiceClient CurrentClient
        {
            get { return client; }
        }

        /// <summary>
        /// appointmentTable is declared as IMobileServiceSyncTable&lt;AppointmentInfo&gt;, so this
        /// type test amounts to a null check: it is true once the constructor has assigned the
        /// field.
        /// </summary>
        public bool IsOfflineEnabled
        {
            get { return appointmentTable is IMobileServiceSyncTable<AppointmentInfo>; }
        }





        //Appointment Base
        public async Task AddNewAppointment(AppointmentInfo item)
        {

            // Upsert keyed on AppointmentId. Prefixing with an empty string converts the id to its
            // string form, so the comparison is text against text, and the lambda parameter only
            // shares its name with the type. Example: with a stored row {Id "a1", AppointmentId
            // "42"}, saving an item for appointment 42 finds that row, the item takes Id "a1" and
            // UpdateAsync replaces the stored values; an item for appointment 43 matches nothing
            // and InsertAsync adds a new row.
            var appointmentData = await appointmentTable.Where(AppointmentInfo => AppointmentInfo.AppointmentId == "" + item.AppointmentId)
                   .ToEnumerableAsync();
            // Only the first match's Id is reused. If several rows share the appointment id, the
            // rest are left unchanged.
            if (appointmentData.Any())
            {
                // The item must carry the stored row's Id, because UpdateAsync finds the row to
                // replace by Id; without this line the update would not target the row that was
                // found.
                item.Id = appointmentData.ToList()[0].Id;
                await appointmentTable.UpdateAsync(item);
                return;
            }

            // Reached only when no row has this appointment id, so the table gains one row for it.
            await appointmentTable.InsertAsync(item);


        }
        /// <summary>
        /// Returns every stored appointment whose FromDate is not null, in a new
        /// ObservableCollection. Both catch blocks discard the exception and fall through to return
        /// null, so a caller gets null when the query fails and an empty collection when no row
        /// matches. The get methods below all follow this same pattern.
        /// </summary>
        public async Task<ObservableCollection<AppointmentInfo>> GetOfflineAppointment(string startDate)
        {
            try
            {

                return new ObservableCollection<AppointmentInfo>(await appointmentTable
                    .Where(AppointmentInfo => AppointmentInfo.FromDate != null).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }
        /// <summary>
        /// True when at least one appointment row has this id. A failed query also ends in false,
        /// so false does not tell a missing appointment apart from an unreadable table.
        /// </summary>
        public async Task<bool> GetOfflineAppointmentID(string aptId)
        {
            try
            {
                // The result is materialized with ToList before Any is checked, so the query runs
                // once.
                var appoitment = (await appointmentTable
                   .Where(AppointmentInfo => AppointmentInfo.AppointmentId == "" + aptId).ToEnumerableAsync()).ToList();

                if (appoitment.Any())
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return false;
        }
        /// <summary>
        /// Exact text match on FromDate: a stored date matches only when its string is identical to
        /// startDate, so the same day written in another format or with a time part is not
        /// returned.
        /// </summary>
        public async Task<ObservableCollection<AppointmentInfo>> GetOfflineDateAppointment(string startDate)
        {
            try
            {
                return new ObservableCollection<AppointmentInfo>(await appointmentTable
                    .Where(AppointmentInfo => AppointmentInfo.FromDate == "" + startDate)
                    .ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }





        //Check-In
        public async Task AddCheckedIn(CheckedIn checkedIn)
        {
            // Upsert keyed on AppointmentId, with the branches in the opposite order to
            // AddNewAppointment: no match inserts, a match copies the first row's Id and updates.
            // The same table also receives rows from AddFacilityCheckedIn, which matches on
            // FacShiftId.
            var checkInData = await checkinTable.Where(CheckedIn => CheckedIn.AppointmentId == "" + checkedIn.AppointmentId)
                   .ToEnumerableAsync();
            if (!checkInData.Any())
            {
                await checkinTable.InsertAsync(checkedIn);
                return;
            }

            checkedIn.Id = checkInData.ToList()[0].Id;
            await checkinTable.UpdateAsync(checkedIn);



        }
        /// <summary>
        /// Returns every check-in row for the appointment; with the upsert above, that is normally
        /// a single row.
        /// </summary>
        public async Task<ObservableCollection<CheckedIn>> GetCheckedIn(string aptID)
        {
            try
            {

                return new ObservableCollection<CheckedIn>(await checkinTable
                       .Where(CheckedIn => CheckedIn.AppointmentId == "" + aptID)
                       .ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }





        //Clockin tasks
        public async Task AddClockInTask(Clockin_CareTask clockin_Care)
        {
            // Composite key of AppointmentId and QueId, giving one row per question per
            // appointment. Example: saving QueId 3 and then QueId 5 for appointment 42 inserts two
            // rows; saving QueId 3 again for 42 updates the first one.
            var clientsData = await clockinTaskTable.Where(Clockin_CareTask => Clockin_CareTask.AppointmentId == "" + clockin_Care.AppointmentId && Clockin_CareTask.QueId == "" + clockin_Care.QueId)
                   .ToEnumerableAsync();
            if (!clientsData.Any())
            {
                await clockinTaskTable.InsertAsync(clockin_Care);
                return;
            }

            clockin_Care.Id = clientsData.ToList()[0].Id;
            await clockinTaskTable.UpdateAsync(clockin_Care);


        }
        /// <summary>
        /// Returns the rows for every question saved under the appointment, since only
        /// AppointmentId is filtered here.
        /// </summary>
        public async Task<ObservableCollection<Clockin_CareTask>> GetClockInTask(string aptId)
        {
            try
            {
                return new ObservableCollection<Clockin_CareTask>(await clockinTaskTable
                    .Where(Clockin_CareTask => Clockin_CareTask.AppointmentId == ("" + aptId)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }




        /// <summary>
        /// One clock-in row per appointment; saving again replaces the stored values through
        /// UpdateAsync.
        /// </summary>
        public async Task AddClockIn(ClockInTable clockin)
        {
            var clientsData = await clockinTable.Where(ClockInTable => ClockInTable.AppointmentId == "" + clockin.AppointmentId)
                    .ToEnumerableAsync();
            if (!clientsData.Any())
            {
                await clockinTable.InsertAsync(clockin);
                return;
            }

            clockin.Id = clientsData.ToList()[0].Id;
            await clockinTable.UpdateAsync(clockin);


        }
        /// <summary>
        /// Reads back the clock-in row or rows written by AddClockIn for this appointment.
        /// </summary>
        public async Task<ObservableCollection<ClockInTable>> GetClockins(string aptId)
        {
            try
            {

                return new ObservableCollection<ClockInTable>(await clockinTable
                    .Where(ClockInTable => ClockInTable.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }





        /// <summary>
        /// AppointmentId is compared without the string conversion used elsewhere, so both sides
        /// keep the property's own type. One observation row is kept per appointment, and each save
        /// replaces it.
        /// </summary>
        public async Task AddObservationsYesNoTask(ClientObservationsTable clientObservations)
        {
            var qYNOData = await clientObservationTask.Where(ClientObservationsTable => ClientObservationsTable.AppointmentId == clientObservations.AppointmentId)
                   .ToEnumerableAsync();


            if (!qYNOData.Any())
            {
                await clientObservationTask.InsertAsync(clientObservations);
                return;
            }

            clientObservations.Id = qYNOData.ToList()[0].Id;
            await clientObservationTask.UpdateAsync(clientObservations);


        }
        /// <summary>
        /// Returns the observation rows for the appointment; the filter here does convert the
        /// argument to a string.
        /// </summary>
        public async Task<ObservableCollection<ClientObservationsTable>> GetObservationsYesNoTasks(string aptId)
        {
            try
            {

                return new ObservableCollection<ClientObservationsTable>(await clientObservationTask
                    .Where(ClientObservationsTable => ClientObservationsTable.AppointmentId == ("" + aptId)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }


        /// <summary>
        /// Key is QueId plus AppointmentId, so each question is stored once per appointment. QueId
        /// goes through the string conversion, while AppointmentId is compared directly.
        /// </summary>
        public async Task AddYesNoTask(YesNoTask task)
        {
            var qYNOData = await yesnoTask.Where(YesNoTask => YesNoTask.QueId == "" + task.QueId && YesNoTask.AppointmentId == task.AppointmentId)
                   .ToEnumerableAsync();
            if (!qYNOData.Any())
            {
                await yesnoTask.InsertAsync(task);
                return;
            }

            task.Id = qYNOData.ToList()[0].Id;
            await yesnoTask.UpdateAsync(task);


        }

        /// <summary>
        /// Reads behaviour rows by appointment; AddBehaviorsYesNoTask keeps one such row per
        /// appointment.
        /// </summary>
        public async Task<ObservableCollection<ClientBehaviorsTable>> GetBehaviorsList(string aptId)
        {
            try
            {

                return new ObservableCollection<ClientBehaviorsTable>(await clientBehaviorsTask
                    .Where(ClientBehaviorsTable => ClientBehaviorsTable.AppointmentId == ("" + aptId)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }

        /// <summary>
        /// One behaviour row per appointment, matched on AppointmentId without string conversion; a
        /// later save replaces the earlier one.
        /// </summary>
        public async Task AddBehaviorsYesNoTask(ClientBehaviorsTable clientBehaviors)
        {
            var task = await clientBehaviorsTask.Where(ClientBehaviorsTable => ClientBehaviorsTable.AppointmentId == clientBehaviors.AppointmentId)
                   .ToEnumerableAsync();
            if (!task.Any())
            {
                await clientBehaviorsTask.InsertAsync(clientBehaviors);
                return;
            }

            clientBehaviors.Id = task.ToList()[0].Id;
            await clientBehaviorsTask.UpdateAsync(clientBehaviors);


        }

        /// <summary>
        /// Returns every question row saved for the appointment by AddYesNoTask.
        /// </summary>
        public async Task<ObservableCollection<YesNoTask>> GetYesNoTasks(string aptId)
        {
            try
            {
                return new ObservableCollection<YesNoTask>(await yesnoTask
                    .Where(YesNoTask => YesNoTask.AppointmentId == ("" + aptId)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }

        /// <summary>
        /// Returns the selected-task rows for the appointment; GetYesNoSelectedTasks runs the same
        /// filter on the same table.
        /// </summary>
        public async Task<ObservableCollection<SelectedTask>> GetSelectedTasks(string aptId)
        {
            try
            {

                return new ObservableCollection<SelectedTask>(await selectedTask
                    .Where(SelectedTask => SelectedTask.AppointmentId == ("" + aptId)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }

        /// <summary>
        /// Keyed on AppointmentId alone, so there is at most one selected-task row per appointment
        /// no matter which task the item describes; each save replaces the stored row.
        /// </summary>
        public async Task AddYesNoSelectedTask(SelectedTask selected)
        {
            var qYNOData = await selectedTask.Where(SelectedTask => SelectedTask.AppointmentId == "" + selected.AppointmentId)
                   .ToEnumerableAsync();
            if (!qYNOData.Any())
            {
                await selectedTask.InsertAsync(selected);
                return;
            }

            selected.Id = qYNOData.ToList()[0].Id;
            await selectedTask.UpdateAsync(selected);


        }

        /// <summary>
        /// Looks a question up by QueId across every appointment and returns the Questions text of
        /// the first match, or a single space when none exists. There is no try block here, so a
        /// failing query throws to the caller instead of yielding a default.
        /// </summary>
        public async Task<string> GetActivityTaskName(string queID)
        {
            var due = await yesnoTask.Where(YesNoTask => YesNoTask.QueId == ("" + queID)).ToEnumerableAsync();
            if (due.Any())
            {
                return due.ToList()[0].Questions;
            }
            return " ";
        }

        public async Task<ObservableCollection<SelectedTask>> GetYesNoSelectedTasks(string aptId)
        {
            try
            {

                return new ObservableCollection<SelectedTask>(await selectedTask
                    .Where(SelectedTask => SelectedTask.AppointmentId == ("" + aptId)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }





        public async Task AddMedications(MedicationTable medication)
        {
            // Medications are keyed by MedicationId and AppointmentId, so each shift keeps its own row.
            var medData = await medicationTable.Where(MedicationTable => MedicationTable.MedicationId == "" + medication.MedicationId && MedicationTable.AppointmentId == "" + medication.AppointmentId)
                   .ToEnumerableAsync();
            if (!medData.Any())
            {
                await medicationTable.InsertAsync(medication);
                return;
            }

            // Example of the two-part key: medication 7 saved for appointment 42 and then for
            // appointment 43 gives two rows; saving medication 7 for 42 again copies the first
            // row's Id here and updates it.
            medication.Id = medData.ToList()[0].Id;
            await medicationTable.UpdateAsync(medication);


        }

        /// <summary>
        /// Returns all medication rows for the appointment, one per MedicationId saved for it.
        /// </summary>
        public async Task<ObservableCollection<MedicationTable>> GetMedications(string aptId)
        {
            try
            {

                return new ObservableCollection<MedicationTable>(await medicationTable
                    .Where(MedicationTable => MedicationTable.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }





        /// <summary>
        /// One weight row per appointment: a second save replaces the earlier values instead of
        /// adding another reading.
        /// </summary>
        public async Task AddVitalsWeight(VitalsWeight_Table weight_Table)
        {
            var weightData = await weightVitalsTable.Where(VitalsWeight_Table => VitalsWeight_Table.AppointmentId == "" + weight_Table.AppointmentId)
                   .ToEnumerableAsync();
            if (!weightData.Any())
            {
                await weightVitalsTable.InsertAsync(weight_Table);
                return;
            }

            weight_Table.Id = weightData.ToList()[0].Id;
            await weightVitalsTable.UpdateAsync(weight_Table);




        }
        /// <summary>
        /// Reads the weight row or rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<VitalsWeight_Table>> GetVitalsWeight(string aptId)
        {
            try
            {

                return new ObservableCollection<VitalsWeight_Table>(await weightVitalsTable
                    .Where(VitalsWeight_Table => VitalsWeight_Table.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }





        /// <summary>
        /// Same single-row-per-appointment upsert for blood pressure; a repeated save overwrites
        /// the stored reading.
        /// </summary>
        public async Task AddVitalsBP(VitalsBP_Table bP_Table)
        {
            var bpData = await vitalsBP_Table.Where(VitalsBP_Table => VitalsBP_Table.AppointmentId == "" + bP_Table.AppointmentId)
                   .ToEnumerableAsync();
            if (!bpData.Any())
            {
                await vitalsBP_Table.InsertAsync(bP_Table);
                return;
            }

            bP_Table.Id = bpData.ToList()[0].Id;
            await vitalsBP_Table.UpdateAsync(bP_Table);



        }
        /// <summary>
        /// Reads blood-pressure rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<VitalsBP_Table>> GetVitalsBP(string aptId)
        {
            try
            {

                return new ObservableCollection<VitalsBP_Table>(await vitalsBP_Table
                    .Where(VitalsBP_Table => VitalsBP_Table.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }





        /// <summary>
        /// The trailing underscore separates the parameter from the bloodGlucose field, which is
        /// the table being written.
        /// </summary>
        public async Task AddVitalsGlucose(BloodGlucose_Table bloodGlucose_)
        {
            // Blood glucose is also kept as one row per appointment and overwritten on each save.
            var vitalsGlData = await bloodGlucose.Where(BloodGlucose_Table => BloodGlucose_Table.AppointmentId == "" + bloodGlucose_.AppointmentId)
                  .ToEnumerableAsync();
            if (!vitalsGlData.Any())
            {
                await bloodGlucose.InsertAsync(bloodGlucose_);
                return;
            }


            bloodGlucose_.Id = vitalsGlData.ToList()[0].Id;
            await bloodGlucose.UpdateAsync(bloodGlucose_);



        }
        /// <summary>
        /// Reads glucose rows for the appointment from the bloodGlucose table.
        /// </summary>
        public async Task<ObservableCollection<BloodGlucose_Table>> GetVitalsGlucose(string aptID)
        {
            try
            {

                return new ObservableCollection<BloodGlucose_Table>(await bloodGlucose
                    .Where(BloodGlucose_Table => BloodGlucose_Table.AppointmentId == "" + aptID).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }






        /// <summary>
        /// One respiration row per appointment, inserted on the first save and updated afterwards.
        /// </summary>
        public async Task AddVitalsRespiration(Respiration_Table respiration)
        {
            var respirationData = await respiration_Table.Where(Respiration_Table => Respiration_Table.AppointmentId == "" + respiration.AppointmentId)
                   .ToEnumerableAsync();
            if (!respirationData.Any())
            {
                await respiration_Table.InsertAsync(respiration);

                return;
            }

            respiration.Id = respirationData.ToList()[0].Id;
            await respiration_Table.UpdateAsync(respiration);



        }
        /// <summary>
        /// Reads respiration rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<Respiration_Table>> GetVitalsRespiration(string aptId)
        {
            try
            {

                return new ObservableCollection<Respiration_Table>(await respiration_Table
                    .Where(Respiration_Table => Respiration_Table.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }




        /// <summary>
        /// Temperature follows the same upsert, writing to the temperatures_Table field.
        /// </summary>
        public async Task AddVitalsTemp(Temperature_Table temperature)
        {
            var temperatureData = await temperatures_Table.Where(Temperature_Table => Temperature_Table.AppointmentId == "" + temperature.AppointmentId)
                   .ToEnumerableAsync();
            if (!temperatureData.Any())
            {
                await temperatures_Table.InsertAsync(temperature);

                return;
            }

            temperature.Id = temperatureData.ToList()[0].Id;
            await temperatures_Table.UpdateAsync(temperature);


        }

        /// <summary>
        /// One oxygen-saturation row per appointment, replaced on each later save.
        /// </summary>
        public async Task AddVitalsO2Sats(O2Sats_Table o2Sats)
        {
            var o2SatsData = await o2SatsTable.Where(O2Sats_Table => O2Sats_Table.AppointmentId == "" + o2Sats.AppointmentId)
                 .ToEnumerableAsync();
            if (!o2SatsData.Any())
            {
                await o2SatsTable.InsertAsync(o2Sats);
                return;
            }

            o2Sats.Id = o2SatsData.ToList()[0].Id;
            await o2SatsTable.UpdateAsync(o2Sats);



        }
        /// <summary>
        /// Reads temperature rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<Temperature_Table>> GetVitalsTemp(string aptId)
        {
            try
            {

                return new ObservableCollection<Temperature_Table>(await temperatures_Table
                    .Where(Temperature_Table => Temperature_Table.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }
        /// <summary>
        /// Reads oxygen-saturation rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<O2Sats_Table>> GetVitalsO2Sats(string aptId)
        {
            try
            {

                return new ObservableCollection<O2Sats_Table>(await o2SatsTable
                    .Where(O2Sats_Table => O2Sats_Table.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }





        /// <summary>
        /// Pulse values go into the Vitals_Table type held by pulseTable, one row per appointment.
        /// </summary>
        public async Task AddVitalsPulse(Vitals_Table pulse)
        {
            var pulseData = await pulseTable.Where(Vitals_Table => Vitals_Table.AppointmentId == "" + pulse.AppointmentId)
                   .ToEnumerableAsync();
            if (!pulseData.Any())
            {
                await pulseTable.InsertAsync(pulse);

                return;
            }

            pulse.Id = pulseData.ToList()[0].Id;
            await pulseTable.UpdateAsync(pulse);

        }
        /// <summary>
        /// Reads pulse rows from pulseTable for the appointment.
        /// </summary>
        public async Task<ObservableCollection<Vitals_Table>> GetVitalsPulse(string aptId)
        {
            try
            {
                return new ObservableCollection<Vitals_Table>(await pulseTable
                   .Where(Vitals_Table => Vitals_Table.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }





        /// <summary>
        /// One alerts row per appointment; later saves update it.
        /// </summary>
        public async Task AddAlerts(Alerts_Table alerts)
        {
            var alertData = await alert_Table.Where(Alerts_Table => Alerts_Table.AppointmentId == "" + alerts.AppointmentId)
                 .ToEnumerableAsync();
            if (!alertData.Any())
            {
                await alert_Table.InsertAsync(alerts);

                return;
            }

            alerts.Id = alertData.ToList()[0].Id;
            await alert_Table.UpdateAsync(alerts);


        }
        /// <summary>
        /// Reads the alerts rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<Alerts_Table>> GetAlerts(string aptId)
        {
            try
            {

                return new ObservableCollection<Alerts_Table>(await alert_Table.Where(Alerts_Table => Alerts_Table.AppointmentId == ("" + aptId)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }




        /// <summary>
        /// One wellness row per appointment, inserted first and updated on later saves.
        /// </summary>
        public async Task AddWellness(Wellness_Table wellness)
        {
            var wellnessData = await wellnessTable.Where(Wellness_Table => Wellness_Table.AppointmentId == "" + wellness.AppointmentId)
                      .ToEnumerableAsync();
            if (!wellnessData.Any())
            {
                await wellnessTable.InsertAsync(wellness);


                return;
            }

            wellness.Id = wellnessData.ToList()[0].Id;
            await wellnessTable.UpdateAsync(wellness);


        }
        /// <summary>
        /// Reads wellness rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<Wellness_Table>> GetWellness(string aptId)
        {
            try
            {

                return new ObservableCollection<Wellness_Table>(await wellnessTable
                    .Where(Wellness_Table => Wellness_Table.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }


        /// <summary>
        /// One pain row per appointment; a second save replaces the values already stored.
        /// </summary>
        public async Task AddPain(Pain_Table pain)
        {
            var painData = await pain_Table.Where(Pain_Table => Pain_Table.AppointmentId == "" + pain.AppointmentId)
                     .ToEnumerableAsync();
            if (!painData.Any())
            {
                await pain_Table.InsertAsync(pain);


                return;
            }

            pain.Id = painData.ToList()[0].Id;
            await pain_Table.UpdateAsync(pain);



        }
        /// <summary>
        /// Reads pain rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<Pain_Table>> GetPain(string aptId)
        {
            try
            {

                return new ObservableCollection<Pain_Table>(await pain_Table
                    .Where(Pain_Table => Pain_Table.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }


        /// <summary>
        /// One wellness-activity row per appointment, upserted the same way.
        /// </summary>
        public async Task AddWellnessActivity(Wellness_Activity_Table activity)
        {
            var activityData = await activityTable.Where(Wellness_Activity_Table => Wellness_Activity_Table.AppointmentId == "" + activity.AppointmentId)
                        .ToEnumerableAsync();
            if (!activityData.Any())
            {
                await activityTable.InsertAsync(activity);

                return;
            }

            activity.Id = activityData.ToList()[0].Id;
            await activityTable.UpdateAsync(activity);




        }
        /// <summary>
        /// Reads wellness-activity rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<Wellness_Activity_Table>> GetWellnessActivity(string aptId)
        {
            try
            {

                return new ObservableCollection<Wellness_Activity_Table>(await activityTable
                    .Where(Wellness_Activity_Table => Wellness_Activity_Table.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }


        /// <summary>
        /// Writes to otherComments_Table, one row per appointment. Unlike the other add methods,
        /// lookup and write sit inside try blocks that discard any exception, so a failed save
        /// returns normally and the caller cannot tell it apart from success.
        /// </summary>
        public async Task AddMilesExpenses(OtherComments_Table milesTable)
        {

            try
            {
                var commentsDetails = await otherComments_Table.Where(OtherComments_Table => OtherComments_Table.AppointmentId == "" + milesTable.AppointmentId)
                       .ToEnumerableAsync();
                if (!commentsDetails.Any())
                {
                    await otherComments_Table.InsertAsync(milesTable);

                    return;
                }


                milesTable.Id = commentsDetails.ToList()[0].Id;
                await otherComments_Table.UpdateAsync(milesTable);
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
        }
        /// <summary>
        /// Reads OtherComments_Table rows; the lambda parameter is named Vitals_Table but only
        /// stands for each comments row.
        /// </summary>
        public async Task<ObservableCollection<OtherComments_Table>> GetMilesExpenses(string aptId)
        {
            try
            {

                return new ObservableCollection<OtherComments_Table>(await otherComments_Table
                    .Where(Vitals_Table => Vitals_Table.AppointmentId == "" + aptId). ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }






        /// <summary>
        /// Signature rows use AppointmentID, with a capital D, as the key; one signature row per
        /// appointment.
        /// </summary>
        public async Task AddSignature(Signature_Table signData)
        {
            var signDetails = await signature_Table.Where(Signature_Table => Signature_Table.AppointmentID == "" + signData.AppointmentID)
                     .ToEnumerableAsync();
            if (!signDetails.Any())
            {
                await signature_Table.InsertAsync(signData);

                return;
            }

            signData.Id = signDetails.ToList()[0].Id;
            await signature_Table.UpdateAsync(signData);

        }
        /// <summary>
        /// Reads signature rows by the same AppointmentID property.
        /// </summary>
        public async Task<ObservableCollection<Signature_Table>> GetSignatureData(string aptId)
        {
            try
            {

                return new ObservableCollection<Signature_Table>(await signature_Table
                    .Where(Signature_Table => Signature_Table.AppointmentID == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }



        /// <summary>
        /// The parameter named signData holds a clock-out row; one such row is kept per
        /// appointment.
        /// </summary>
        public async Task AddClockOutData(ClockOut_Table signData)
        {
            var signDetails = await clockoutTable.Where(ClockOut_Table => ClockOut_Table.AppointmentId == "" + signData.AppointmentId)
                     .ToEnumerableAsync();
            if (!signDetails.Any())
            {
                await clockoutTable.InsertAsync(signData);


                return;
            }

            signData.Id = signDetails.ToList()[0].Id;
            await clockoutTable.UpdateAsync(signData);

        }
        /// <summary>
        /// Reads clock-out rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<ClockOut_Table>> GetClockOutData(string aptId)
        {
            try
            {

                return new ObservableCollection<ClockOut_Table>(await clockoutTable
                    .Where(ClockOut_Table => ClockOut_Table.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }




        /// <summary>
        /// Rows are matched on AppointmentId when written, but GetClientsList reads them by
        /// FacilityShiftId, so each client appointment is one row and a shift's clients are
        /// gathered through their shift id.
        /// </summary>
        public async Task AddFacilityClients(AppointmentInfo_Fac_Clients clientData)
        {
            var clientsData = await facClientTable.Where(AppointmentInfo_Fac_Clients => AppointmentInfo_Fac_Clients.AppointmentId == "" + clientData.AppointmentId)
                      .ToEnumerableAsync();
            if (!clientsData.Any())
            {
                await facClientTable.InsertAsync(clientData);
                return;
            }

            clientData.Id = clientsData.ToList()[0].Id;
            await facClientTable.UpdateAsync(clientData); ;
        }
        //Clients
        public async Task<ObservableCollection<AppointmentInfo_Fac_Clients>> GetClientsList(string facShiftId)
        {
            // Returns every facility client row whose FacilityShiftId equals the given id, after
            // converting it to a string.
            try
            {

                return new ObservableCollection<AppointmentInfo_Fac_Clients>(await facClientTable
                    .Where(AppointmentInfo_Fac_Clients => AppointmentInfo_Fac_Clients.FacilityShiftId == ("" + facShiftId)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }
        /// <summary>
        /// Upsert keyed on FacShiftId in the same table AddCheckedIn uses. When rows exist, the
        /// loop reuses the one incoming object for each row: it takes that row's Id and
        /// AppointmentId and updates it, so all rows for the shift receive the new values while
        /// keeping their own appointment ids. Example: shift S with rows for appointments 10 and 11
        /// ends with both rows holding the new data, AppointmentId 10 and 11 respectively, and
        /// checkedIn itself left with the last row's Id and AppointmentId.
        /// </summary>
        public async Task AddFacilityCheckedIn(CheckedIn checkedIn)
        {
            var checkInData = await checkinTable.Where(CheckedIn => CheckedIn.FacShiftId == "" + checkedIn.FacShiftId)
                  .ToEnumerableAsync();
            if (!checkInData.Any())
            {
                await checkinTable.InsertAsync(checkedIn);

                return;
            }
            foreach (var item in checkInData)
            {

                checkedIn.Id = item.Id;
                checkedIn.AppointmentId = item.AppointmentId;
                await checkinTable.UpdateAsync(checkedIn);

            }


        }
        /// <summary>
        /// Returns all check-in rows that share the facility shift id, including those written per
        /// appointment through AddFacilityCheckedIn.
        /// </summary>
        public async Task<ObservableCollection<CheckedIn>> GetFacilityCheckedInData(string facShiftId)
        {
            try
            {

                return new ObservableCollection<CheckedIn>(await checkinTable
                    .Where(CheckedIn => CheckedIn.FacShiftId == "" + facShiftId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }




        public async Task AddAlertsEmergencyContacts(Alerts_EmergencyContacts contact)
        {
            // There is one emergency-contact row per appointment and contact name, so saving the
            // same contact again replaces its own record.
            var emergencyData = await emergencyContactTable.Where(Alerts_EmergencyContacts => Alerts_EmergencyContacts.AppointmentID == "" + contact.AppointmentID && Alerts_EmergencyContacts.FirstName == contact.FirstName && Alerts_EmergencyContacts.LastName == contact.LastName)
                     .ToEnumerableAsync();
            // The names are matched exactly as stored, so a contact whose name is spelled
            // differently is saved as a new row instead of replacing the old one.
            if (emergencyData.Any())
            {
                contact.Id = emergencyData.ToList()[0].Id;
                await emergencyContactTable.UpdateAsync(contact);
                return;
            }

            await emergencyContactTable.InsertAsync(contact);
        }
        /// <summary>
        /// Returns every emergency contact saved for the appointment, one row per distinct first
        /// and last name.
        /// </summary>
        public async Task<ObservableCollection<Alerts_EmergencyContacts>> GetEmergencyContactsOffline(string aptID)
        {
            try
            {

                return new ObservableCollection<Alerts_EmergencyContacts>(await emergencyContactTable
                    .Where(Alerts_EmergencyContacts => Alerts_EmergencyContacts.AppointmentID == ("" + aptID))
                    .ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }
        public async Task AddAlertsMedicalContacts(Alerts_MedicalContacts contact)
        {
            // There is one medical-contact row per appointment and physician; the lambda name is
            // only a parameter name.
            var contactData = await medicalContactTable.Where(AddAlertsMedicalContacts => AddAlertsMedicalContacts.AppointmentID == "" + contact.AppointmentID && AddAlertsMedicalContacts.PhysicianName == contact.PhysicianName)
                    .ToEnumerableAsync();
            // A different PhysicianName for the same appointment lands in InsertAsync, so an
            // appointment can hold several medical contacts.
            if (contactData.Any())
            {
                contact.Id = contactData.ToList()[0].Id;
                await medicalContactTable.UpdateAsync(contact);
                return;
            }

            await medicalContactTable.InsertAsync(contact);
        }
        /// <summary>
        /// Returns every medical contact saved for the appointment.
        /// </summary>
        public async Task<ObservableCollection<Alerts_MedicalContacts>> GetMedicalContactsOffline(string aptID)
        {
            try
            {

                return new ObservableCollection<Alerts_MedicalContacts>(await medicalContactTable
                    .Where(Alerts_MedicalContacts => Alerts_MedicalContacts.AppointmentID == ("" + aptID)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }





        /// <summary>
        /// One feeding row per appointment, updated in place when it already exists.
        /// </summary>
        public async Task Add_Clients_FeedingRecords(FeedingRecords_Table feedData)
        {
            var feedingDetails = await feedingDataTable.Where(FeedingRecords_Table => FeedingRecords_Table.AppointmentId == "" + feedData.AppointmentId)
                    .ToEnumerableAsync();
            if (feedingDetails.Any())
            {
                feedData.Id = feedingDetails.ToList()[0].Id;
                await feedingDataTable.UpdateAsync(feedData);
                return;
            }

            await feedingDataTable.InsertAsync(feedData);
        }
        /// <summary>
        /// Reads feeding rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<FeedingRecords_Table>> Get_Clients_FeedingRecords(string aptID)
        {
            try
            {

                return new ObservableCollection<FeedingRecords_Table>(await feedingDataTable
                    .Where(FeedingRecords_Table => FeedingRecords_Table.AppointmentId == ("" + aptID)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }







        /// <summary>
        /// The parameter named feedData holds a bowel-movement row; one such row is kept per
        /// appointment.
        /// </summary>
        public async Task Add_Clients_BowelsRecords(BowelMovement_Table feedData)
        {
            var bowelDetails = await bowelDataTable.Where(BowelMovement_Table => BowelMovement_Table.AppointmentId == "" + feedData.AppointmentId)
                    .ToEnumerableAsync();
            if (bowelDetails.Any())
            {
                feedData.Id = bowelDetails.ToList()[0].Id;
                await bowelDataTable.UpdateAsync(feedData);
                return;
            }

            await bowelDataTable.InsertAsync(feedData);
        }
        /// <summary>
        /// Reads bowel-movement rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<BowelMovement_Table>> Get_Clients_BowelsRecords(string aptID)
        {
            try
            {

                return new ObservableCollection<BowelMovement_Table>(await bowelDataTable
                    .Where(BowelMovement_Table => BowelMovement_Table.AppointmentId == ("" + aptID)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }




        /// <summary>
        /// Facility notes are keyed on AppointmentID, one row per appointment.
        /// </summary>
        public async Task Add_Fac_Notes(Fac_Client_Notes_Table fac_Notes)
        {
            var facNotes = await fac_notes_Table.Where(Fac_Client_Notes_Table => Fac_Client_Notes_Table.AppointmentID == "" + fac_Notes.AppointmentID)
                    .ToEnumerableAsync();
            if (facNotes.Any())
            {
                fac_Notes.Id = facNotes.ToList()[0].Id;
                await fac_notes_Table.UpdateAsync(fac_Notes);
                return;
            }

            await fac_notes_Table.InsertAsync(fac_Notes);
        }
        /// <summary>
        /// Reads facility note rows by AppointmentID.
        /// </summary>
        public async Task<ObservableCollection<Fac_Client_Notes_Table>> Get_Clients_Fac_Notes(string aptID)
        {
            try
            {

                return new ObservableCollection<Fac_Client_Notes_Table>(await fac_notes_Table
                    .Where(Fac_Client_Notes_Table => Fac_Client_Notes_Table.AppointmentID == ("" + aptID)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }




        /// <summary>
        /// Key is AppointmentId plus DailyActivityId, so each daily activity has its own row per
        /// appointment. Example: activities 1 and 2 saved for appointment 42 give two rows; saving
        /// activity 1 again updates the first.
        /// </summary>
        public async Task Add_Fac_Shift_DA(Fac_DailyActivities_Shift_Table fac_Shift_DA)
        {
            var fac_Shift_DAData = await fac_DA_shift_Table.Where(Fac_DailyActivities_Shift_Table => Fac_DailyActivities_Shift_Table.AppointmentId == "" + fac_Shift_DA.AppointmentId
            && Fac_DailyActivities_Shift_Table.DailyActivityId == fac_Shift_DA.DailyActivityId)
                    .ToEnumerableAsync();
            if (fac_Shift_DAData.Any())
            {
                fac_Shift_DA.Id = fac_Shift_DAData.ToList()[0].Id;
                // Copies the stored DailyActivity onto the item before the update, so the activity
                // value already saved is kept whatever the caller put in that property.
                fac_Shift_DA.DailyActivity = fac_Shift_DAData.ToList()[0].DailyActivity;
                await fac_DA_shift_Table.UpdateAsync(fac_Shift_DA);
                return;
            }

            await fac_DA_shift_Table.InsertAsync(fac_Shift_DA);
        }
        public async Task<ObservableCollection<Fac_DailyActivities_Shift_Table>> Get_Fac_Shift_DA(string aptID)
        {
            try
            {

                return new ObservableCollection<Fac_DailyActivities_Shift_Table>(await fac_DA_shift_Table
                    .Where(Fac_DailyActivities_Shift_Table => Fac_DailyActivities_Shift_Table.AppointmentId == ("" + aptID)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }




        /// <summary>
        /// One attendance row per appointment, replaced on later saves.
        /// </summary>
        public async Task Add_Fac_CL_Attendance(Fac_Client_Attendance_Table fac_CL_Attendance)
        {
            var fac_CL_AttendanceData = await fac_CL_Attendance_Table.Where(Fac_Client_Attendance_Table => Fac_Client_Attendance_Table.AppointmentId == "" + fac_CL_Attendance.AppointmentId)
                    .ToEnumerableAsync();
            if (fac_CL_AttendanceData.Any())
            {
                fac_CL_Attendance.Id = fac_CL_AttendanceData.ToList()[0].Id;
                await fac_CL_Attendance_Table.UpdateAsync(fac_CL_Attendance);
                return;
            }

            await fac_CL_Attendance_Table.InsertAsync(fac_CL_Attendance);
        }
        /// <summary>
        /// Reads attendance rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<Fac_Client_Attendance_Table>> Get_Fac_CL_Attendance(string aptID)
        {
            try
            {

                return new ObservableCollection<Fac_Client_Attendance_Table>(await fac_CL_Attendance_Table
                    .Where(Fac_Client_Attendance_Table => Fac_Client_Attendance_Table.AppointmentId == ("" + aptID)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }





        /// <summary>
        /// Picks the operation from the item's Id alone, without querying: a null Id inserts, any
        /// other Id updates the row with that Id. Being void, it returns as soon as the write has
        /// been started, and callers cannot await its completion.
        /// </summary>
        public void InsertNotification(NotificationTable item)
        {
            if (item.Id == null)
            {
                notificationTable.InsertAsync(item);
                return;
            }
            notificationTable.UpdateAsync(item);





        }
        /// <summary>
        /// AppointmentId is compared without the string conversion; one symptoms row per
        /// appointment.
        /// </summary>
        public async Task AddCoronaSymptoms(CoronaSymptomsInfo coronaSymptoms)
        {
            var clientdata = await coronaSymptomsClients.Where(CoronaSymptomsInfo => CoronaSymptomsInfo.AppointmentId == coronaSymptoms.AppointmentId)
                    .ToEnumerableAsync();
            if (!clientdata.Any())
            {
                await coronaSymptomsClients.InsertAsync(coronaSymptoms);
                return;
            }

            coronaSymptoms.Id = clientdata.ToList()[0].Id;
            await coronaSymptomsClients.UpdateAsync(coronaSymptoms);
        }
        /// <summary>
        /// Reads symptom rows for the appointment, with the id converted to a string.
        /// </summary>
        public async Task<ObservableCollection<CoronaSymptomsInfo>> GetCoronaClients(string aptId)
        {
            try
            {
                return new ObservableCollection<CoronaSymptomsInfo>(await coronaSymptomsClients
                    .Where(CoronaSymptomsInfo => CoronaSymptomsInfo.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }
        /// <summary>
        /// Returns only notifications whose FlagRead is exactly "UnRead"; any other value,
        /// including a different casing, is left out.
        /// </summary>
        public async Task<ObservableCollection<NotificationTable>> GetNotificationAsync()
        {
            try
            {
                return new ObservableCollection<NotificationTable>(await notificationTable
                    .Where(NotificationTable => NotificationTable.FlagRead == "UnRead").ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }
        /// <summary>
        /// Writes CoronaSignature rows, one per AppointmentID; the lambda parameter named
        /// Signature_Table only stands for each row.
        /// </summary>
        public async Task AddCoronaSignature(CoronaSignature signData)
        {
            var signDetails = await coronaSignature_Table.Where(Signature_Table => Signature_Table.AppointmentID == "" + signData.AppointmentID)
                     .ToEnumerableAsync();
            if (!signDetails.Any())
            {
                await coronaSignature_Table.InsertAsync(signData);
                return;
            }

            signData.Id = signDetails.ToList()[0].Id;
            await coronaSignature_Table.UpdateAsync(signData);

        }
        /// <summary>
        /// Reads CoronaSignature rows by AppointmentID.
        /// </summary>
        public async Task<ObservableCollection<CoronaSignature>> GetCoronaSignatureData(string aptId)
        {
            try
            {

                return new ObservableCollection<CoronaSignature>(await coronaSignature_Table
                    .Where(Signature_Table => Signature_Table.AppointmentID == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }

        /// <summary>
        /// One NormalShift_CovidInfo row per appointment; the lambda parameter named SelectedTask
        /// is only a name for each row.
        /// </summary>
        public async Task AddCGCoronaSymptoms(NormalShift_CovidInfo normalShift_CovidInfo)
        {
            var oShiftinfo = await normalShiftCGCorona.Where(SelectedTask => SelectedTask.AppointmentId == "" + normalShift_CovidInfo.AppointmentId)
                 .ToEnumerableAsync();
            if (!oShiftinfo.Any())
            {
                await normalShiftCGCorona.InsertAsync(normalShift_CovidInfo);
                return;
            }

            normalShift_CovidInfo.Id = oShiftinfo.ToList()[0].Id;
            await normalShiftCGCorona.UpdateAsync(normalShift_CovidInfo);
        }
        /// <summary>
        /// Reads NormalShift_CovidInfo rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<NormalShift_CovidInfo>> GetCGCoronaSymptoms(string aptId)
        {
            try
            {

                return new ObservableCollection<NormalShift_CovidInfo>(await normalShiftCGCorona
                    .Where(SelectedTask => SelectedTask.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }


        /// <summary>
        /// One facility-client symptoms row per appointment, updated when found and inserted
        /// otherwise.
        /// </summary>
        public async Task Add_Fac_CL_Corona(FacilityClient_CoronaSymptoms facClientSymptoms)
        {
            var facSymptData = await facilityShiftCorona_Table.Where(FacilityClient_CoronaSymptoms => FacilityClient_CoronaSymptoms.AppointmentId == "" + facClientSymptoms.AppointmentId)
                    .ToEnumerableAsync();
            if (facSymptData.Any())
            {
                facClientSymptoms.Id = facSymptData.ToList()[0].Id;
                await facilityShiftCorona_Table.UpdateAsync(facClientSymptoms);
                return;
            }

            await facilityShiftCorona_Table.InsertAsync(facClientSymptoms);
        }
        /// <summary>
        /// Reads facility-client symptoms rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<FacilityClient_CoronaSymptoms>> Get_Fac_CL_Corona(string aptID)
        {
            try
            {

                return new ObservableCollection<FacilityClient_CoronaSymptoms>(await facilityShiftCorona_Table
                    .Where(FacilityClient_CoronaSymptoms => FacilityClient_CoronaSymptoms.AppointmentId == ("" + aptID)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }



        /// <summary>
        /// The match includes the item's own Id as well as AppointmentId, so only an item already
        /// carrying the Id of a stored row for that same appointment is updated; any other item
        /// goes to InsertAsync, which lets one appointment hold several absence rows.
        /// </summary>
        public async Task Add_Fac_CL_AbsenceReasons(Fac_ClientAbsenceReasons facClientSymptoms)
        {
            var absentsClientData = await clientAbsenceReasons.Where(Fac_ClientAbsenceReasons => Fac_ClientAbsenceReasons.Id == "" + facClientSymptoms.Id && Fac_ClientAbsenceReasons.AppointmentId == facClientSymptoms.AppointmentId)
                    .ToEnumerableAsync();
            if (!absentsClientData.Any())
            {
                await clientAbsenceReasons.InsertAsync(facClientSymptoms);
                return;
            }

            // Assigns the Id the query already matched on, so the item's Id does not change here.
            facClientSymptoms.Id = absentsClientData.ToList()[0].Id;
            await clientAbsenceReasons.UpdateAsync(facClientSymptoms);
        }
        /// <summary>
        /// Returns every absence-reason row saved for the appointment.
        /// </summary>
        public async Task<ObservableCollection<Fac_ClientAbsenceReasons>> Get_Fac_CL_AbsentReasons(string aptID)
        {
            try
            {
                return new ObservableCollection<Fac_ClientAbsenceReasons>(await clientAbsenceReasons
                    .Where(Fac_ClientAbsenceReasons => Fac_ClientAbsenceReasons.AppointmentId == ("" + aptID)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }


        /// <summary>
        /// Returns all address rows for the appointment; AddClient_Address can store several.
        /// </summary>
        public async Task<ObservableCollection<ClientMultipleAddressTable>> Get_ClientAddress(string aptID)
        {
            try
            {
                return new ObservableCollection<ClientMultipleAddressTable>(await clientAddress
                    .Where(ClientMultipleAddressTable => ClientMultipleAddressTable.AppointmentId == ("" + aptID)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }


        /// <summary>
        /// Keyed on the item's own Id plus AppointmentId, like Add_Fac_CL_AbsenceReasons, so an
        /// address is updated only when its Id already exists for that appointment and is inserted
        /// otherwise.
        /// </summary>
        public async Task AddClient_Address(ClientMultipleAddressTable clientMultipleAddress)
        {
            var clientAddData = await clientAddress.Where(ClientMultipleAddressTable => ClientMultipleAddressTable.Id == "" + clientMultipleAddress.Id && ClientMultipleAddressTable.AppointmentId == clientMultipleAddress.AppointmentId)
                   .ToEnumerableAsync();
            if (!clientAddData.Any())
            {
                await clientAddress.InsertAsync(clientMultipleAddress);
                return;
            }

            clientMultipleAddress.Id = clientAddData.ToList()[0].Id;
            await clientAddress.UpdateAsync(clientMultipleAddress);



        }

        /// <summary>
        /// Matched on FacilityShiftId compared directly, so one past-shift row is kept per facility
        /// shift and each save replaces it.
        /// </summary>
        public async Task AddFac_ClientPastShiftDetails(Fac_ClientPastShiftDetailsTable details)
        {
            var facPShift = await fac_ClientPastShiftInfo.Where(Fac_ClientPastShiftDetailsTable => Fac_ClientPastShiftDetailsTable.FacilityShiftId == details.FacilityShiftId)
                    .ToEnumerableAsync();
            if (facPShift.Any())
            {
                details.Id = facPShift.ToList()[0].Id;
                await fac_ClientPastShiftInfo.UpdateAsync(details);
                return;
            }

            await fac_ClientPastShiftInfo.InsertAsync(details);
        }
        /// <summary>
        /// The parameter, though named aptId, is compared against FacilityShiftId after string
        /// conversion.
        /// </summary>
        public async Task<ObservableCollection<Fac_ClientPastShiftDetailsTable>> GetFacClientsPastShiftInfo(string aptId)
        {
            try
            {
                return new ObservableCollection<Fac_ClientPastShiftDetailsTable>(await fac_ClientPastShiftInfo
                    .Where(Fac_ClientPastShiftDetailsTable => Fac_ClientPastShiftDetailsTable.FacilityShiftId == ("" + aptId)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }

        /// <summary>
        /// Deletes just the row passed in, located by its Id, not every notification.
        /// </summary>
        public async Task DeleteAllNotifications(NotificationTable item)
        {
            await notificationTable.DeleteAsync(item);
        }
        /// <summary>
        /// Loads every notification with a non-null Id and deletes them one at a time, each awaited
        /// before the next; an empty table does nothing.
        /// </summary>
        public async Task DeleteAllNotifications()
        {
            var notification = await notificationTable.Where(NotificationTable => NotificationTable.Id != null).ToEnumerableAsync();
            foreach (var item in notification)
            {
                await notificationTable.DeleteAsync(item);
            }
        }

        /// <summary>
        /// Deletes the first notification with this Id. When no row has it, indexing the empty list
        /// throws ArgumentOutOfRangeException to the caller, since nothing here catches it.
        /// </summary>
        public async Task DeleteSingleNotifications(string delID)
        {
            var notification = await notificationTable.Where(NotificationTable => NotificationTable.Id == ("" + delID)).ToEnumerableAsync();

            await notificationTable.DeleteAsync(notification.ToList()[0]);
        }


        /// <summary>
        /// One facility-client signature row per appointment, replaced on later saves.
        /// </summary>
        public async Task AddFacClientSignature(Fac_CL_SignTable signData)
        {
            var signDetails = await fac_CLSignature_Table.Where(Fac_CL_SignTable => Fac_CL_SignTable.AppointmentId == "" + signData.AppointmentId)
                     .ToEnumerableAsync();
            if (!signDetails.Any())
            {
                await fac_CLSignature_Table.InsertAsync(signData);
                return;
            }

            signData.Id = signDetails.ToList()[0].Id;
            await fac_CLSignature_Table.UpdateAsync(signData);

        }
        /// <summary>
        /// Reads facility-client signature rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<Fac_CL_SignTable>> GetFacCLSignatureData(string aptId)
        {
            try
            {

                return new ObservableCollection<Fac_CL_SignTable>(await fac_CLSignature_Table
                    .Where(Fac_CL_SignTable => Fac_CL_SignTable.AppointmentId == ("" + aptId)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }


        //Add Skin Integrity
        public async Task AddSkinIntegrityData(SkinIntegrityTable skinIntegrity)
        {
            // One skin-integrity row per appointment, inserted first and updated afterwards.
            var itineraryData = await skinIntegrityTable.Where(SkinIntegrityTable => SkinIntegrityTable.AppointmentId == "" + skinIntegrity.AppointmentId)
                    .ToEnumerableAsync();
            if (!itineraryData.Any())
            {
                await skinIntegrityTable.InsertAsync(skinIntegrity);
                return;
            }

            skinIntegrity.Id = itineraryData.ToList()[0].Id;
            await skinIntegrityTable.UpdateAsync(skinIntegrity);
        }

        //Add Fac_CL_Goals

        public async Task AddGoals(WellnessGoalsTable goals_Table)
        {
            // Key is AppointmentId plus GoalId, GoalId compared directly, so each goal keeps its
            // own row within an appointment.
            var goalData = await goalsTableData.Where(WellnessGoalsTable => WellnessGoalsTable.AppointmentId == "" + goals_Table.AppointmentId && WellnessGoalsTable.GoalId == goals_Table.GoalId)
                   .ToEnumerableAsync();
            if (!goalData.Any())
            {
                await goalsTableData.InsertAsync(goals_Table);
                return;
            }

            goals_Table.Id = goalData.ToList()[0].Id;
            await goalsTableData.UpdateAsync(goals_Table);
        }
        /// <summary>
        /// Returns all goal rows for the appointment, one per GoalId saved.
        /// </summary>
        public async Task<ObservableCollection<WellnessGoalsTable>> GetGoals(string aptId)
        {
            try
            {
                return new ObservableCollection<WellnessGoalsTable>(await goalsTableData
                    .Where(WellnessGoalsTable => WellnessGoalsTable.AppointmentId == ("" + aptId))
                    .ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }

        /// <summary>
        /// Reads skin-integrity rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<SkinIntegrityTable>> GetSkinIntegrityData(string aptId)
        {
            try
            {
                return new ObservableCollection<SkinIntegrityTable>(await skinIntegrityTable
                    .Where(SkinIntegrityTable => SkinIntegrityTable.AppointmentId == ("" + aptId))
                    .ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }



        /// <summary>
        /// Reads progress-note rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<ProgressNotesTable>> GetProgressNotes(string aptId)
        {
            try
            {
                return new ObservableCollection<ProgressNotesTable>(await progressNotesTable
                    .Where(ProgressNotesTable => ProgressNotesTable.AppointmentId == ("" + aptId)).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e ) { }
            return null;
        }


        /// <summary>
        /// One progress-note row per appointment; a later save overwrites the stored text.
        /// </summary>
        public async Task AddProgressNotes(ProgressNotesTable notesTable)
        {
            var notesData = await progressNotesTable.Where(ProgressNotesTable => ProgressNotesTable.AppointmentId == ""+ notesTable.AppointmentId)
                    .ToEnumerableAsync();
            if (!notesData.Any())
            {
                await progressNotesTable.InsertAsync(notesTable);
                return;
            }

            notesTable.Id = notesData.ToList()[0].Id;
            await progressNotesTable.UpdateAsync(notesTable);
        }



        /// <summary>
        /// The parameter is named clockOutReason, which hides the field of that name inside this
        /// method: every clockOutReason here is the ClockInReasonTable item, and the table written
        /// is the clockInReason field. One row per appointment.
        /// </summary>
        public async Task AddClockInReasonData(ClockInReasonTable clockOutReason)
        {
            var temperatureData = await clockInReason.Where(ClockInOutReasonTable => ClockInOutReasonTable.AppointmentId == "" + clockOutReason.AppointmentId)
                   .ToEnumerableAsync();
            if (!temperatureData.Any())
            {
                await clockInReason.InsertAsync(clockOutReason);

                return;
            }

            clockOutReason.Id = temperatureData.ToList()[0].Id;
            await clockInReason.UpdateAsync(clockOutReason);


        }

        /// <summary>
        /// Reads clock-in reason rows for the appointment.
        /// </summary>
        public async Task<ObservableCollection<ClockInReasonTable>> GetClockInReasonData(string aptId)
        {
            try
            {
                return new ObservableCollection<ClockInReasonTable>(await clockInReason
                    .Where(ClockInOutReasonTable => ClockInOutReasonTable.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }
        /// <summary>
        /// The leading underscore keeps the parameter apart from the clockOutReason field, which is
        /// the table written; one row per appointment.
        /// </summary>
        public async Task AddClockOutReasonData(ClockOutReasonTable _clockOutReason)
        {
            var o2SatsData = await clockOutReason.Where(ClockOutReasonTable => ClockOutReasonTable.AppointmentId == "" + _clockOutReason.AppointmentId)
                 .ToEnumerableAsync();
            if (!o2SatsData.Any())
            {
                await clockOutReason.InsertAsync(_clockOutReason);
                return;
            }

            _clockOutReason.Id = o2SatsData.ToList()[0].Id;
            await clockOutReason.UpdateAsync(_clockOutReason);



        }
        /// <summary>
        /// Reads clock-out reason rows from the clockOutReason table for the appointment.
        /// </summary>
        public async Task<ObservableCollection<ClockOutReasonTable>> GetClockOutReasonData(string aptId)
        {
            try
            {

                return new ObservableCollection<ClockOutReasonTable>(await clockOutReason
                    .Where(ClockInOutReasonTable => ClockInOutReasonTable.AppointmentId == "" + aptId).ToEnumerableAsync());
            }
            catch (MobileServiceInvalidOperationException e) { }
            catch (Exception e) { }
            return null;
        }


    }


}
