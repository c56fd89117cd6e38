// Shift-details endpoints of the stand-in for the app's backend web API: done tasks, facility plan of care, medication, alerts, contacts, shift comments and progress notes.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class ShiftDetailsEndpoints
    {
        public static void MapShiftDetailsEndpoints(this WebApplication app, Store store)
        {
            // The shift's care log: form {jwtToken, clientUUID, appointmentIds} → careLogList[0].activityList, the last answer
            // of each task that the to-do saves (addAllSelectedTask, kept by the sync path in "shiftSync:completeAllTask"), by the caregiver who saved it; "101" none.
            app.MapPost(Prefixes.Api + "/CareLogWS/getClientsCareLogByApp", async (HttpRequest request) =>
            {
                var body = await Fields(request);
                lock (store.Lock)
                {
                    var answers = new Dictionary<string, JObject>();
                    foreach (var task in store.Collection("shiftSync:completeAllTask").Where(x => (string)x["appointmentId"] == (string)body["appointmentIds"]).SelectMany(x => x["activityList"] ?? new JArray()))
                    {
                        var id = (string)task["activityId"];
                        var by = (string)task.Parent.Parent.Parent["employeeId"];
                        var caregiver = store.Caregivers.FirstOrDefault(x => x.Id.ToString() == by);
                        answers[id] = new JObject
                        {
                            ["queId"] = id, ["activityName"] = store.CareTasks.FirstOrDefault(x => x.Id.ToString() == id)?.Name, ["activityStatus"] = task["activityStatus"],
                            ["activityReason"] = task["activityReason"], ["activityDuration"] = task["activityDuration"], ["createdBy"] = by, ["taskCompleteBy"] = caregiver == null ? null : caregiver.FirstName + " " + caregiver.LastName,
                        };
                    }
                    return JsonReply.From(answers.Count == 0 ? new JObject { ["ResponseCode"] = "101", ["ResponseMessage"] = "No care log" }
                        : new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Success", ["careLogList"] = new JArray(new JObject { ["activityList"] = new JArray(answers.Values) }) });
                }
            });

            // A facility client's plan of care: form {caregiverUUID, sessionId, patientId, appointmentId} → that client's tasks of the seeded facility shift (vital ones flagged "yes").
            app.MapPost(Prefixes.Api + "/ServicesList/getServiceClientMappingAnswerForFacility", async (HttpRequest request) =>
            {
                var body = await Fields(request);
                lock (store.Lock)
                {
                    var entry = store.Collection("clockInFacilityShifts").SelectMany(x => x["clients"]).FirstOrDefault(x => (string)x["appointmentId"] == (string)body["appointmentId"]);
                    if (entry == null)
                    {
                        return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such appointment" });
                    }
                    var tasks = entry["taskIds"].Select(id => store.CareTasks.First(x => x.Id == (int)id)).Select(t => new JObject
                    {
                        ["queId"] = t.Id.ToString(), ["questions"] = t.Name, ["category"] = t.Category, ["subCategory"] = t.Category, ["subCatId"] = t.Category, ["type"] = "T", ["PRN"] = "", ["vitalFlag"] = store.Collection("shiftDetailsVitalTasks").Any(x => (string)x["taskId"] == t.Id.ToString()) ? "yes" : "No",
                    });
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["servicesListBOList"] = new JArray(tasks) });
                }
            });

            // The client's medications (seeded "shiftDetailsMedications"): {CreatedBy, careClientUUID, jwtToken} → list; "101" none.
            app.MapPost(Prefixes.Api + "/WellnessWS/getMedication", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var list = store.Write(() => store.Collection("shiftDetailsMedications").Where(x => (string)x["clientId"] == (string)body["careClientUUID"]).Select(x => x.DeepClone()).ToList());
                return JsonReply.From(list.Count == 0 ? new JObject { ["responseCode"] = "101", ["responseMessage"] = "No medication" }
                    : new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["list"] = new JArray(list) });
            });
            // Doses given in a shift: {appointmentId} → list of {medicationId, medicineGivenTime}.
            app.MapPost(Prefixes.Api + "/WellnessWS/getMedicineAppointmentVise", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var list = store.Write(() => GivenDoses(store, body).Select(x => x.DeepClone()).ToList());
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["list"] = new JArray(list) });
            });
            // A dose given: {appointmentId, medicationId, TypeOfMedication, jwtToken, medicineGivenTime}, one per shift and medication
            // (the offline sync posts the same); undone: {appointmentId, medicationId, jwtToken, CreatedBy}.
            app.MapPost(Prefixes.Api + "/WellnessWS/addMedicineAppointmentVise", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                body.Remove("jwtToken");
                store.Write(() =>
                {
                    store.Collection("shiftDetailsGivenMedications").RemoveAll(x => GivenDoses(store, body).Contains(x));
                    store.Collection("shiftDetailsGivenMedications").Add(body);
                });
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Medication given" });
            });
            app.MapPost(Prefixes.Api + "/WellnessWS/deleteMedicineAppointmentVise", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var removed = store.Write(() => store.Collection("shiftDetailsGivenMedications").RemoveAll(x => GivenDoses(store, body).Contains(x)));
                return JsonReply.From(removed == 0 ? new JObject { ["responseCode"] = "104", ["responseMessage"] = "Not given" } : new JObject { ["responseCode"] = "102", ["responseMessage"] = "Undone" });
            });

            // The shift's alerts as saved by addClientsShiftAlerts (kept by the sync path in "shiftSync:addCaregiverAlerts"): {appointmentId, jwtToken} → dataList.
            app.MapPost(Prefixes.Api + "/Alerts/getCaregiverAlertsByAppointmentId", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var list = store.Write(() => store.Collection("shiftSync:addCaregiverAlerts").Where(x => (string)x["appointmentId"] == (string)body["appointmentId"]).Select(x => x.DeepClone()).ToList());
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Success", ["dataList"] = new JArray(list) });
            });

            // The client's physicians {uuid} and emergency contacts {careClientUUID}, seeded per client; "101" none.
            foreach (var (path, field, name) in new[] { ("/CareContactInformation/getClientPhysicianContactInfoForApp", "uuid", "shiftDetailsPhysicians"), ("/CareOtherContact/getCareEmergencyContactForApp", "careClientUUID", "shiftDetailsEmergencyContacts") })
            {
                app.MapPost(Prefixes.Api + path, async (HttpRequest request) =>
                {
                    var body = await JsonReply.ReadAsync(request);
                    var list = store.Write(() => store.Collection(name).Where(x => (string)x["clientId"] == (string)body[field]).Select(x => x.DeepClone()).ToList());
                    return JsonReply.From(list.Count == 0 ? new JObject { ["responseCode"] = "101", ["responseMessage"] = "No contacts" }
                        : new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["list"] = new JArray(list) });
                });
            }

            // The shift's comments as last saved by AddOtherTasks (or, for a facility client, addFacilityMilesExpenses of its facility shift),
            // kept by the sync paths: {appointmentId, loginUUID} → appointmentList[0].Comments; "101" none.
            app.MapPost(Prefixes.Api + "/Appointment/getServiceAndExpenses", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    var id = (string)body["appointmentId"];
                    var facility = (string)store.Collection("clockInFacilityShifts").FirstOrDefault(x => x["clients"].Any(c => (string)c["appointmentId"] == id))?["facilityShiftId"];
                    var saved = store.Collection("shiftSync:addServiceExpenses").Where(x => (string)x["appointmentId"] == id)
                        .Concat(store.Collection("shiftSync:addServiceExpensesForFacility").Where(x => facility != null && (string)x["facilityId"] == facility)).LastOrDefault();
                    return JsonReply.From(saved == null ? new JObject { ["responseCode"] = "101" }
                        : new JObject { ["responseCode"] = "102", ["appointmentList"] = new JArray(new JObject { ["Comments"] = saved["comments"], ["Miles"] = saved["miles"], ["Expenses"] = saved["expenses"],
                            ["WorkSafe"] = saved["workSafe"], ["Reason"] = saved["reason"], ["CaregiverShiftExperience"] = saved["caregiverShiftExperience"] }) });
                }
            });

            // The shift's progress notes as saved by addShiftProgressNotes (kept by the sync path): {appointmentId, loginUUID} → list[0].notes.
            app.MapPost(Prefixes.Api + "/ShiftForNotes/getShiftProgressNotes", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var saved = store.Write(() => store.Collection("shiftSync:addShiftProgressNotes").LastOrDefault(x => (string)x["appointmentId"] == (string)body["appointmentId"]));
                return JsonReply.From(saved == null ? new JObject { ["responseCode"] = "101", ["responseMessage"] = "No notes" }
                    : new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["list"] = new JArray(new JObject { ["notes"] = saved["notes"] }) });
            });
        }

        /// <summary>The doses kept for the request's appointment and medication; call under the lock.</summary>
        static List<JObject> GivenDoses(Store store, JObject body)
        {
            return store.Collection("shiftDetailsGivenMedications").Where(x => (string)x["appointmentId"] == (string)body["appointmentId"] && (body["medicationId"] == null || (string)x["medicationId"] == (string)body["medicationId"])).ToList();
        }

        /// <summary>The request's form fields, or its JSON object's, as one JObject.</summary>
        static async Task<JObject> Fields(HttpRequest request)
        {
            if (!request.HasFormContentType)
            {
                return await JsonReply.ReadAsync(request);
            }
            var form = await request.ReadFormAsync();
            return new JObject(form.Select(x => new JProperty(x.Key, x.Value.ToString())));
        }
    }
}
