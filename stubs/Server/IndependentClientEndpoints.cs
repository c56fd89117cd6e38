// Shifts and care tasks of a caregiver's independent clients for the stand-in for the app's backend web API: scheduling, tasks, clock-in, miles, signatures and clock-out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    /// <summary>
    /// Registers handlers through Post, which maps each one under Prefixes.Api, runs it under
    /// store.Lock and turns a FormatException into 400. Shifts are JObjects in "independentShifts",
    /// and Shifts() gives seeded entries their dates on first read. Find matches a shift by
    /// caregiverUUID and appointmentId. Save rejects a shift that does not end after it starts
    /// (400), one that clashes with another independent shift (202, with start dates) or one that
    /// overlaps an agency shift (409), then either merges it into the old shift or adds it with new
    /// ids. Checks on clockInTime and caregiverSignature enforce clock-in, then signature, then
    /// clock-out.
    /// </summary>
    public static class IndependentClientEndpoints
    {
        // An independent client is a careReceiverCaregivers link (careReceiverId, caregiverId, careClientUUID,
        // latitude, longitude, geoFenceRadiusForClockIn); its shifts are "independentShifts" (appointmentId,
        // caregiverId, careClientUUID, startDate/endDate "MM-dd-yyyy" and startTime/endTime "HH:mm", or seeded
        // dayOffset/start/end) and its tasks "careReceiverCaregiverTasks", which the care receiver approves.
        const string Day = "MM-dd-yyyy";

        public static void MapIndependentClientEndpoints(this WebApplication app, Store store)
        {
            // The client's shifts in a range: {caregiverUUID, careClientUUID, startDate, endDate} → list; none → 404.
            Post(app, store, "IndependentCaregiverAppointmentWS/getIndependentCaregiverAppointmentCareClientVice", body =>
            {
                var from = Date(body["startDate"]);
                var to = Date(body["endDate"]).AddDays(1);
                var list = new JArray(Shifts(store).Where(x => Own(x, body) && (string)x["careClientUUID"] == (string)body["careClientUUID"] && Start(x) >= from && Start(x) < to)
                    .Select(x => Reply(store, x)));
                return JsonReply.From(new JObject { ["responseMessage"] = list.Count > 0 ? "Success" : "No shifts", ["list"] = list }, list.Count > 0 ? 200 : 404);
            });
            // A new shift, daily until repeatUntil: {caregiverUUID, careClientUUID, startDate, startTime, endDate, endTime, repeatUntil?, notes}.
            Post(app, store, "IndependentCaregiverAppointmentWS/addIndependentCaregiverAppointment", body =>
            {
                var first = new JObject { ["caregiverId"] = IntOf(body["caregiverUUID"]), ["careClientUUID"] = body["careClientUUID"], ["status"] = "Scheduled", ["notes"] = body["notes"] };
                foreach (var key in new[] { "startDate", "startTime", "endDate", "endTime" })
                {
                    first[key] = body[key];
                }
                var last = body["repeatUntil"] == null ? Start(first).Date : Date(body["repeatUntil"]);
                var shifts = new List<JObject>();
                for (var day = Start(first).Date; day <= last; day = day.AddDays(1))
                {
                    var shift = (JObject)first.DeepClone();
                    shift["startDate"] = day.ToString(Day, CultureInfo.InvariantCulture);
                    shift["endDate"] = day.Add(End(first).Date - Start(first).Date).ToString(Day, CultureInfo.InvariantCulture);
                    shifts.Add(shift);
                }
                return Save(store, shifts, null);
            });
            // Change a shift not yet clocked in: {caregiverUUID, careClientUUID, appointmentId, startDate, startTime, endDate, endTime, notes}.
            Post(app, store, "IndependentCaregiverAppointmentWS/updateIndependentCaregiverAppointment", body =>
            {
                var shift = Find(store, body);
                if (shift == null || (string)shift["clockInTime"] != null)
                {
                    return Status(404, "Shift not found");
                }
                var changed = (JObject)shift.DeepClone();
                foreach (var key in new[] { "startDate", "startTime", "endDate", "endTime", "notes" })
                {
                    changed[key] = body[key];
                }
                return Save(store, new List<JObject> { changed }, shift);
            });
            // Delete a shift not yet clocked in: {caregiverUUID, appointmentId}.
            Post(app, store, "IndependentCaregiverAppointmentWS/deleteIndependentCaregiverAppointmentByAppointmentId", body =>
            {
                var shift = Find(store, body);
                if (shift == null || (string)shift["clockInTime"] != null)
                {
                    return Status(404, "Shift not found");
                }
                store.Collection("independentShifts").Remove(shift);
                return Status(200, "Deleted");
            });
            // The client's tasks: {caregiverUUID, careClientUUID} → dataList of {Task, taskId, isApprove}; none → 404.
            Post(app, store, "IndependentClientCareTaskWS/getCareTaskForIndpendentClient", body =>
            {
                var list = new JArray(Tasks(store, body).Select(x => new JObject { ["Task"] = x["Task"], ["taskId"] = (string)x["Id"], ["isApprove"] = x["IsApprove"] }));
                return JsonReply.From(new JObject { ["careClientUUID"] = body["careClientUUID"], ["responseMessage"] = list.Count > 0 ? "Success" : "No tasks", ["dataList"] = list }, list.Count > 0 ? 200 : 404);
            });
            // A new task, pending the client's approval: {caregiverUUID, careClientUUID, task}.
            Post(app, store, "IndependentClientCareTaskWS/addCareTaskForIndpendentClient", body =>
            {
                store.Collection("careReceiverCaregiverTasks").Add(new JObject
                {
                    ["careClientUUID"] = body["careClientUUID"], ["caregiverId"] = body["caregiverUUID"], ["Id"] = store.NextId(), ["Task"] = body["task"], ["IsApprove"] = "Pending",
                });
                return Status(200, "Added");
            });
            // Delete one of the caregiver's tasks: {caregiverUUID, taskId}.
            Post(app, store, "IndependentClientCareTaskWS/deleteCareTaskForIndpendentClient", body =>
            {
                var removed = store.Collection("careReceiverCaregiverTasks").RemoveAll(x => (string)x["caregiverId"] == (string)body["caregiverUUID"] && (string)x["Id"] == (string)body["taskId"]);
                return removed > 0 ? Status(200, "Deleted") : Status(404, "Task not found");
            });
            // Ask the client to approve the pending tasks: {caregiverUUID, careClientUUID}; each is marked notified; none pending → 404.
            Post(app, store, "IndependentClientCareTaskWS/notifyCareClientForApproveTask", body =>
            {
                var pending = Tasks(store, body).Where(x => (string)x["IsApprove"] == "Pending").ToList();
                pending.ForEach(x => x["notified"] = true);
                return pending.Count > 0 ? Status(200, "Notified") : Status(404, "No pending tasks");
            });
            // The approved tasks, with this shift's answers once clocked in: {caregiverUUID, careClientUUID, appointmentId?}.
            Post(app, store, "IndependentClientCareTaskWS/getApproveCareTaskForIndpendentClient", body =>
            {
                var answers = (body["appointmentId"] == null ? null : Find(store, body)?["answers"]) as JObject ?? new JObject();
                var list = new JArray(Tasks(store, body).Where(x => (string)x["IsApprove"] == "Approved").Select(x => new JObject
                {
                    ["Task"] = x["Task"], ["taskId"] = (string)x["Id"], ["isApprove"] = x["IsApprove"],
                    ["TaskStatus"] = answers[(string)x["Id"]]?["taskStatus"] ?? false, ["TaskReason"] = answers[(string)x["Id"]]?["taskReason"],
                }));
                return JsonReply.From(new JObject { ["responseMessage"] = "Success", ["dataList"] = list });
            });
            // Clock in: {caregiverUUID, careClientUUID, appointmentId, inLatitude, inLongitude, clockInTime}; twice → 409.
            Post(app, store, "IndependentCaregiverClockInOutWS/addIndependentCaregiverClockIn", body =>
            {
                var shift = Find(store, body);
                if (shift == null || (string)shift["clockInTime"] != null)
                {
                    return Status(shift == null ? 404 : 409, "Not clocked in");
                }
                shift.Merge(new JObject { ["clockInTime"] = body["clockInTime"], ["inLatitude"] = body["inLatitude"], ["inLongitude"] = body["inLongitude"] });
                return Status(200, "Clocked in");
            });
            // Answers to tasks: {caregiverUUID, appointmentId, taskList:[{taskId, taskStatus, taskReason?}]}, kept per task.
            Post(app, store, "IndependentClientCareTaskWS/addCompletedTask", body =>
            {
                var shift = Find(store, body);
                if (shift == null)
                {
                    return Status(404, "Shift not found");
                }
                var answers = shift["answers"] as JObject ?? new JObject();
                foreach (var task in body["taskList"] ?? new JArray())
                {
                    answers[(string)task["taskId"]] = new JObject { ["taskStatus"] = task["taskStatus"], ["taskReason"] = task["taskReason"] };
                }
                shift["answers"] = answers;
                return Status(200, "Saved");
            });
            // Miles {type "miles", miles, expenses, notes, safeShift, safeShiftReason} or signatures
            // {type "signature", careClientSignature, caregiverSignature} of a clocked-in shift.
            Post(app, store, "IndependentCaregiverClockInOutWS/addIndependentCaregiverSignatureAndMiles", body =>
            {
                var shift = Find(store, body);
                if (shift == null || (string)shift["clockInTime"] == null)
                {
                    return Status(404, "Shift not clocked in");
                }
                var keys = (string)body["type"] == "signature" ? new[] { "careClientSignature", "caregiverSignature" } : new[] { "miles", "expenses", "notes", "safeShift", "safeShiftReason" };
                foreach (var key in keys)
                {
                    shift[key == "notes" ? "shiftComments" : key] = body[key];
                }
                return Status(200, "Saved");
            });
            // Clock out of a signed shift: {caregiverUUID, careClientUUID, appointmentId, inLatitude, inLongitude, clockOutTime, overGPS} → the shift with clockInTime.
            Post(app, store, "IndependentCaregiverClockInOutWS/addIndependentCaregiverClockOut", body =>
            {
                var shift = Find(store, body);
                if (shift == null || (string)shift["clockInTime"] == null || (string)shift["caregiverSignature"] == null || (string)shift["clockOutTime"] != null)
                {
                    return Status(404, "Shift not ready to clock out");
                }
                shift.Merge(new JObject { ["clockOutTime"] = body["clockOutTime"], ["outLatitude"] = body["inLatitude"], ["outLongitude"] = body["inLongitude"], ["overGPS"] = body["overGPS"], ["status"] = "Complete" });
                return JsonReply.From(new JObject { ["responseMessage"] = "Clocked out", ["clockInTime"] = shift["clockInTime"], ["clockOutTime"] = shift["clockOutTime"] });
            });
        }

        /// <summary>
        /// Saves the shifts (replacing old, if given) when none overlaps another of the caregiver's independent
        /// shifts (2xx other than 200, with their startDate) or agency shifts (409).
        /// </summary>
        static IResult Save(Store store, List<JObject> shifts, JObject old)
        {
            if (shifts.Any(x => End(x) <= Start(x)))
            {
                return Status(400, "The shift ends before it starts");
            }
            var caregiverId = (int)shifts[0]["caregiverId"];
            var others = Shifts(store).Where(x => (int)x["caregiverId"] == caregiverId && x != old && (string)x["status"] != "Cancel").ToList();
            var clashes = shifts.Where(x => others.Any(y => Start(y) < End(x) && Start(x) < End(y))).ToList();
            if (clashes.Count > 0)
            {
                return JsonReply.From(new JObject
                {
                    ["responseCode"] = "202", ["responseMessage"] = "Clash",
                    ["list"] = new JArray(clashes.Select(x => new JObject { ["startDate"] = x["startDate"] })),
                }, 202);
            }
            if (shifts.Any(x => store.Shifts.Any(y => y.CaregiverId == caregiverId && y.Status != "Cancel" && y.StartTime < End(x) && Start(x) < y.EndTime)))
            {
                return Status(409, "The caregiver is busy");
            }
            if (old != null)
            {
                old.Merge(shifts[0]);
                return Status(200, "Updated");
            }
            shifts.ForEach(x => x["appointmentId"] = store.NextId());
            store.Collection("independentShifts").AddRange(shifts);
            return Status(200, "Added");
        }

        /// <summary>A shift as CareClientAppointment reads it (startTime/EndTime as "hh:mm:ss").</summary>
        static JObject Reply(Store store, JObject shift)
        {
            var link = store.Collection("careReceiverCaregivers").FirstOrDefault(x => (string)x["careClientUUID"] == (string)shift["careClientUUID"]);
            var receiver = store.CareReceivers.FirstOrDefault(x => link != null && x.Id == (int)link["careReceiverId"]);
            return new JObject
            {
                ["AppointmentId"] = shift["appointmentId"], ["StartDate"] = shift["startDate"], ["startTime"] = shift["startTime"] + ":00",
                ["EndDate"] = shift["endDate"], ["EndTime"] = shift["endTime"] + ":00", ["Notes"] = shift["notes"], ["Status"] = shift["status"],
                ["CareClientName"] = receiver == null ? "" : receiver.FirstName + " " + receiver.LastName,
                ["ClockInTime"] = shift["clockInTime"], ["ClockOutTime"] = shift["clockOutTime"], ["IsDeleteAvailable"] = shift["clockInTime"] == null,
                ["latitude"] = link?["latitude"], ["longitude"] = link?["longitude"], ["geoFenceRadiusForClockIn"] = link?["geoFenceRadiusForClockIn"],
            };
        }

        /// <summary>The independent shifts, seeded ones given their dates from dayOffset/start/end the first time.</summary>
        static List<JObject> Shifts(Store store)
        {
            var shifts = store.Collection("independentShifts");
            foreach (var shift in shifts.Where(x => x["startDate"] == null))
            {
                var start = store.At((int)shift["dayOffset"], (string)shift["start"]);
                var end = store.At((int)shift["dayOffset"], (string)shift["end"]);
                end = end < start ? end.AddDays(1) : end;
                shift["startDate"] = start.ToString(Day, CultureInfo.InvariantCulture);
                shift["startTime"] = shift["start"];
                shift["endDate"] = end.ToString(Day, CultureInfo.InvariantCulture);
                shift["endTime"] = shift["end"];
            }
            return shifts;
        }

        /// <summary>The caregiver's shift of {caregiverUUID, appointmentId}, or null.</summary>
        static JObject Find(Store store, JObject body)
        {
            return Shifts(store).FirstOrDefault(x => Own(x, body) && double.TryParse((string)body["appointmentId"], NumberStyles.Float, CultureInfo.InvariantCulture, out var id) && (long)x["appointmentId"] == id);
        }

        static bool Own(JObject shift, JObject body)
        {
            return (int)shift["caregiverId"] == IntOf(body["caregiverUUID"]);
        }

        static IEnumerable<JObject> Tasks(Store store, JObject body)
        {
            return store.Collection("careReceiverCaregiverTasks").Where(x => (string)x["careClientUUID"] == (string)body["careClientUUID"] && (string)x["caregiverId"] == (string)body["caregiverUUID"]);
        }

        static DateTime Start(JObject shift)
        {
            return DateTime.ParseExact(shift["startDate"] + " " + shift["startTime"], Day + " HH:mm", CultureInfo.InvariantCulture);
        }

        static DateTime End(JObject shift)
        {
            return DateTime.ParseExact(shift["endDate"] + " " + shift["endTime"], Day + " HH:mm", CultureInfo.InvariantCulture);
        }

        static DateTime Date(JToken token)
        {
            return DateTime.ParseExact((string)token, Day, CultureInfo.InvariantCulture);
        }

        static IResult Status(int statusCode, string message)
        {
            return JsonReply.From(new JObject { ["responseCode"] = statusCode.ToString(CultureInfo.InvariantCulture), ["responseMessage"] = message }, statusCode);
        }

        /// <summary>A POST under the caregiver prefix, answered under the store's lock; a body that does not parse → 400.</summary>
        static void Post(WebApplication app, Store store, string path, Func<JObject, IResult> answer)
        {
            app.MapPost(Prefixes.Api + "/" + path, async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    try
                    {
                        return answer(body);
                    }
                    catch (FormatException)
                    {
                        return Status(400, "Bad request");
                    }
                }
            });
        }

        static int IntOf(JToken token)
        {
            return int.TryParse((string)token, out var value) ? value : 0;
        }
    }
}
