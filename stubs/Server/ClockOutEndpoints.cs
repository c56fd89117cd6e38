// Clock-out endpoints of the stand-in for the app's backend web API: tasks answered, notes and miles, the shift summary, the clock-out log, past shifts.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class ClockOutEndpoints
    {
        // Notes, miles, signatures and the clock-out itself are saved by the shift list's sync endpoints ("shiftSync:<endpoint>"); these read them back.
        public static void MapClockOutEndpoints(this WebApplication app, Store store)
        {
            // Tasks of a visit (shiftType "regular", appointmentId) or of a facility shift ("facility", appointmentId = facility id):
            // "102" with appointmentList[{totalTask, completedTask}], the as-needed (PRN) tasks left out; "104" unknown.
            app.MapPost(Prefixes.Api + "/Appointment/getTaskNumberByAppointmentId", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    var visits = Visits(store, (string)body["appointmentId"], (string)body["shiftType"] == "facility");
                    if (visits.Count == 0)
                    {
                        return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such appointment" });
                    }
                    var prn = store.Collection("clockInPrnTasks").Select(x => (string)x["taskId"]).ToList();
                    var total = visits.Sum(x => x.Value.Count(t => !prn.Contains(t)));
                    var done = visits.Sum(x => Answered(store, x.Key).Count(t => !prn.Contains(t) && x.Value.Contains(t)));
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["appointmentList"] = new JArray(new JObject { ["totalTask"] = total, ["completedTask"] = done }) });
                }
            });

            // The clock-out summary of a visit, form {sessionId, appointmentId, caregiverUUID}, or of a facility shift, form {sessionId, facilityId,
            // caregiverUUID}: one object in an array, "102" with totalComplete, totalIncomplete, miles, comments, workSafe, reason, expenses.
            foreach (var path in new[] { "/Appointment/getSignatureAndMiles", "/Appointment/getSignatureAndMilesForFacility" })
            {
                app.MapPost(Prefixes.Api + path, async (HttpRequest request) =>
                {
                    var form = await request.ReadFormAsync();
                    var facility = path.EndsWith("Facility");
                    var id = (string)form[facility ? "facilityId" : "appointmentId"];
                    lock (store.Lock)
                    {
                        var visits = Visits(store, id, facility);
                        if (visits.Count == 0)
                        {
                            return JsonReply.From(new JArray(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such appointment" }));
                        }
                        var done = visits.Sum(x => Answered(store, x.Key, "no").Count(t => x.Value.Contains(t)));
                        var notes = Notes(Saved(store, facility ? "addServiceExpensesForFacility" : "addServiceExpenses", id) ?? new JObject());
                        return JsonReply.From(new JArray(new JObject
                        {
                            ["responseCode"] = "102", ["responseMessage"] = "Success", ["totalComplete"] = done, ["totalIncomplete"] = visits.Sum(x => x.Value.Count) - done,
                            ["miles"] = notes["Miles"], ["comments"] = notes["Comments"], ["workSafe"] = notes["WorkSafe"], ["reason"] = notes["Reason"], ["expenses"] = notes["Expenses"],
                        }));
                    }
                });
            }

            // A past visit (see PastVisit).
            app.MapPost(Prefixes.Api + "/Shift/viewAppointmentByAppointmentId", async (HttpRequest request) => PastVisit(store, (string)(await request.ReadFormAsync())["appointmentId"]));

            // A client's last completed shift (see LastCompleted).
            app.MapPost(Prefixes.Api + "/Shift/getCareClientLastCompletedShiftTask", async (HttpRequest request) => LastCompleted(store, (string)(await JsonReply.ReadAsync(request))["UUID"]));

            // A visit's answered tasks, form {sessionId, appointmentId, accessType} → "102" with appointmentList[{appointmentId, activityList[{activityName,
            // activityStatus, activityReason, activityDuration}]}], the last answer of each, the seed's "careReceiverVisits" answers first; "101" none.
            app.MapPost(Prefixes.Api + "/Appointment/getDoneActivityById", async (HttpRequest request) =>
            {
                var id = (string)(await request.ReadFormAsync())["appointmentId"];
                lock (store.Lock)
                {
                    var seeded = store.Collection("careReceiverVisits").Where(x => (string)x["shiftId"] == id && x["doneTaskIds"] != null).SelectMany(v => store.Shifts.First(x => x.Id == (int)v["shiftId"]).TaskIds.Select(t => new JObject
                    {
                        ["activityId"] = t.ToString(), ["activityStatus"] = v["doneTaskIds"].Any(x => (int)x == t) ? "yes" : "no", ["activityReason"] = v["reasons"]?[t.ToString()],
                    }));
                    var answers = seeded.Concat(store.Collection("shiftSync:completeAllTask").Where(x => (string)x["appointmentId"] == id).SelectMany(x => x["activityList"] as JArray ?? new JArray()))
                        .GroupBy(x => (string)x["activityId"]).Select(x => x.Last()).Select(x => new JObject
                        {
                            ["activityName"] = store.CareTasks.FirstOrDefault(t => t.Id.ToString() == (string)x["activityId"])?.Name, ["serviceId"] = x["activityId"], ["activityStatus"] = x["activityStatus"],
                            ["activityReason"] = x["activityReason"], ["activityDuration"] = x["activityDuration"] ?? 0,
                        }).ToList();
                    return JsonReply.From(answers.Count == 0 ? new JObject { ["ResponseCode"] = "101", ["ResponseMessage"] = "No tasks" }
                        : new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Success", ["appointmentList"] = new JArray(new JObject { ["appointmentId"] = id, ["status"] = "Complete", ["activityList"] = new JArray(answers) }) });
                }
            });

            // A late signature and/or notes for a past visit: {jwtToken, updatedBy, signatureUrl, isFacilityShift, appointmentId, notes}; neither → "104".
            app.MapPost(Prefixes.Api + "/Appointment/updateCaregiverSignatureForAppointment", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                if (string.IsNullOrWhiteSpace((string)body["signatureUrl"]) && string.IsNullOrWhiteSpace((string)body["notes"]))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "Nothing to save" });
                }
                body.Remove("jwtToken");
                store.Write(() => store.Collection("clockOutPastSignatures").Add(body));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Saved" });
            });

            // Where and how a clock-out was made: form {patientId, latitude, longitude, appointmentId, clockInStatus}.
            app.MapPost(Prefixes.Api + "/PatientCheckIn/logCheckOut", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                store.Write(() => store.Collection("clockOutLogs").Add(new JObject(form.Select(x => new JProperty(x.Key, x.Value.ToString())))));
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Logged" });
            });
        }

        // A past visit, form {sessionId, appointmentId} → "102" with list[{careClientName, checkInTime, checkOutTime, rating, notes, approvalStatus}]
        // (approvalStatus "yes" once the caregiver signed; rating from the seed's "clockOutRatings"; times from its clock-in row, else the seeded completed shift's); "104" not clocked out.
        static IResult PastVisit(Store store, string id)
        {
            lock (store.Lock)
            {
                var shift = store.Shifts.FirstOrDefault(x => x.Id.ToString() == id);
                var clockIn = store.Collection("shiftListClockIns").LastOrDefault(x => (string)x["appointmentId"] == id && x["checkOutTime"] != null && x["checkOutTime"].Type != JTokenType.Null);
                if (shift == null || clockIn == null && shift.Status != "Complete")
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No past visit" });
                }
                var client = store.Clients.First(x => x.Id == shift.ClientId);
                var late = store.Collection("clockOutPastSignatures").Where(x => (string)x["appointmentId"] == id).ToList();
                var signed = Saved(store, "addSignatureAndMiles", id) != null || late.Any(x => !string.IsNullOrEmpty((string)x["signatureUrl"]));
                return JsonReply.From(new JObject
                {
                    ["ResponseCode"] = "102", ["ResponseMessage"] = "Success", ["list"] = new JArray(new JObject
                    {
                        ["careClientName"] = client.FirstName + " " + client.LastName, ["checkInTime"] = clockIn?["checkInTime"] ?? shift.StartTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        ["checkOutTime"] = clockIn?["checkOutTime"] ?? shift.EndTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        ["rating"] = store.Collection("clockOutRatings").LastOrDefault(x => (string)x["appointmentId"] == id)?["rating"],
                        ["notes"] = late.Select(x => (string)x["notes"]).LastOrDefault(x => !string.IsNullOrEmpty(x)), ["approvalStatus"] = signed ? "yes" : "no",
                    }),
                });
            }
        }

        // A client's last completed shift, {loginUUID, UUID (the client), shiftType} → "102" with list[{Id, StartAppointmentDate, EndAppointmentDate, CaregiverName,
        // ClockInTime, ClockOutTime, TaskList[{SubCategoryQuestion, ActivityStatus "yes" | "no", ActivityReason}]}]: a facility shift counts for each of its clients with
        // the client's own tasks; times from its clock-in row, else the seeded shift's; answers from the saves, else the seed's "careReceiverVisits"; "101" none.
        static IResult LastCompleted(Store store, string uuid)
        {
            lock (store.Lock)
            {
                var entries = store.Collection("clockInFacilityShifts").SelectMany(f => f["clients"].Where(x => (string)x["clientId"] == uuid).Select(x => new JProperty((string)f["facilityShiftId"], x))).ToList();
                var shift = store.Shifts.Where(x => x.Status == "Complete" && (x.ClientId.ToString() == uuid || entries.Any(e => e.Name == x.Id.ToString()))).OrderBy(x => x.EndTime).LastOrDefault();
                if (shift == null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "101", ["responseMessage"] = "No completed shift" });
                }
                var entry = entries.FirstOrDefault(e => e.Name == shift.Id.ToString())?.Value;
                var id = (string)entry?["appointmentId"] ?? shift.Id.ToString();
                var clockIn = store.Collection("shiftListClockIns").LastOrDefault(x => (string)x["appointmentId"] == shift.Id.ToString() && x["checkOutTime"]?.Type == JTokenType.String);
                var visit = store.Collection("careReceiverVisits").FirstOrDefault(x => (int)x["shiftId"] == shift.Id) ?? new JObject();
                var done = Answered(store, id, "no").Concat(visit["doneTaskIds"]?.Select(x => (string)x) ?? new string[0]).ToList();
                var answers = store.Collection("shiftSync:completeAllTask").Concat(store.Collection("clockOutFacilityTasks")).Where(x => (string)x["appointmentId"] == id).SelectMany(x => x["activityList"] as JArray ?? new JArray()).ToList();
                var caregiver = store.Caregivers.First(x => x.Id == shift.CaregiverId);
                return JsonReply.From(new JObject
                {
                    ["responseCode"] = "102", ["responseMessage"] = "Success", ["list"] = new JArray(new JObject
                    {
                        ["Id"] = id, ["StartAppointmentDate"] = shift.StartTime.ToString("yyyy-MM-dd"), ["EndAppointmentDate"] = shift.EndTime.ToString("yyyy-MM-dd"), ["CaregiverName"] = caregiver.FirstName + " " + caregiver.LastName,
                        ["ClockInTime"] = clockIn?["checkInTime"] ?? shift.StartTime.ToString("yyyy-MM-dd HH:mm:ss"), ["ClockOutTime"] = clockIn?["checkOutTime"] ?? shift.EndTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        ["TaskList"] = new JArray((entry?["taskIds"].Select(x => (int)x) ?? shift.TaskIds).Select(t => new JObject
                        {
                            ["SubCategoryQuestion"] = store.CareTasks.First(x => x.Id == t).Name, ["ActivityStatus"] = done.Contains(t.ToString()) ? "yes" : "no",
                            ["ActivityReason"] = (string)answers.LastOrDefault(x => (string)x["activityId"] == t.ToString())?["activityReason"] ?? (string)visit["reasons"]?[t.ToString()],
                        })),
                    }),
                });
            }
        }

        /// <summary>The task ids of a visit, or of each client of a facility shift, by appointment id; call under the lock.</summary>
        static Dictionary<string, List<string>> Visits(Store store, string id, bool facility)
        {
            if (facility)
            {
                var shift = store.Collection("clockInFacilityShifts").FirstOrDefault(x => (string)x["facilityShiftId"] == id);
                var absent = store.Collection("clockInFacilityAttendance").Where(x => (string)x["isAttend"] == "no").Select(x => (string)x["appointmentId"]).ToList();
                return (shift?["clients"] ?? new JArray()).Where(x => !absent.Contains((string)x["appointmentId"]))
                    .ToDictionary(x => (string)x["appointmentId"], x => x["taskIds"].Select(t => (string)t).ToList());
            }
            return store.Shifts.Where(x => x.Id.ToString() == id).ToDictionary(x => id, x => x.TaskIds.Select(t => t.ToString()).ToList());
        }

        /// <summary>The ids of the visit's tasks answered (ToDo_Well's or the adult-day-care saves), those answered "but" left out; call under the lock.</summary>
        static List<string> Answered(Store store, string appointmentId, string but = "")
        {
            return store.Collection("shiftSync:completeAllTask").Concat(store.Collection("clockOutFacilityTasks"))
                .Where(x => (string)x["appointmentId"] == appointmentId)
                .SelectMany(x => x["activityList"] as JArray ?? new JArray()).Where(x => !string.IsNullOrEmpty((string)x["activityStatus"]) && ((string)x["activityStatus"]).ToLowerInvariant() != but)
                .Select(x => (string)x["activityId"]).Distinct().ToList();
        }

        /// <summary>The last record that a sync endpoint saved for a visit (appointmentId) or facility shift (facilityId), or null.</summary>
        static JObject Saved(Store store, string endpoint, string id)
        {
            lock (store.Lock)
            {
                return store.Collection("shiftSync:" + endpoint).LastOrDefault(x => (string)(x["appointmentId"] ?? x["facilityId"]) == id);
            }
        }

        /// <summary>Saved notes and miles as ResponseShiftMilesExpensesModel reads them.</summary>
        static JObject Notes(JObject saved)
        {
            return new JObject
            {
                ["Miles"] = saved["miles"], ["Expenses"] = saved["expenses"], ["Comments"] = saved["comments"], ["WorkSafe"] = saved["workSafe"],
                ["Reason"] = saved["reason"], ["CaregiverShiftExperience"] = saved["caregiverShiftExperience"],
            };
        }
    }
}
