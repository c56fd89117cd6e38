// Endpoints of the stand-in for the app's backend web API: a shift's option tiles, client address, care plan, clock-in, COVID screening, facility clients.
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class ClockInEndpoints
    {
        // Clock-ins are kept with the shift list's, in "shiftListClockIns" by appointmentId (a facility shift's by its facility id).
        public static void MapClockInEndpoints(this WebApplication app, Store store)
        {
            // Clock-in state of a visit: form {employeeId, sessionId, clientLocationId, appointmentId | facilityId}; "102" = clocked in, with isCaregiverSign
            // "yes" once the caregiver signed the facility shift (at clock-out or late), else "no".
            app.MapPost(Prefixes.Api + "/PatientCheckIn/isCheckedIn", async (HttpRequest request) => CheckedIn(store, (await Fields(request))["appointmentId"]));
            app.MapPost(Prefixes.Api + "/PatientCheckIn/isFacilityCheckedIn", async (HttpRequest request) => CheckedIn(store, (await Fields(request))["facilityId"]));

            // Clock in: form {inLatitude, inLongitude, sessionId, patientId, clientLocationId, checkInTime, appointmentId | facilityId,
            // careClientUUID, checkedBy, agencyUUID, clockInOverRule}; "102" with the new checkInId, "105" when already clocked in.
            app.MapPost(Prefixes.Api + "/PatientCheckIn/checkIn", async (HttpRequest request) => ClockIn(store, await Fields(request), "appointmentId"));
            app.MapPost(Prefixes.Api + "/PatientCheckIn/fecilityCheckIn", async (HttpRequest request) => ClockIn(store, await Fields(request), "facilityId"));

            // COVID screening before a clock-in: {appointmentId, caregiverUUID, clientSignature, caregiverSignature, isCoronaSymptoms,
            // isTravelHistory, facilityId, list[{symptoms, temperature}]}; "108" = no caregiver signature (a facility client's, with facilityId, has none).
            foreach (var path in new[] { "/PatientCheckIn/addDiseaseScreeningByApp", "/PatientCheckIn/addCaregiverDiseaseScreeningForFacilityShift" })
            {
                app.MapPost(Prefixes.Api + path, async (HttpRequest request) =>
                {
                    var body = await JsonReply.ReadAsync(request);
                    if (string.IsNullOrWhiteSpace((string)body["caregiverSignature"]) && (path.Contains("Facility") || string.IsNullOrWhiteSpace((string)body["facilityId"])))
                    {
                        return JsonReply.From(new JObject { ["ResponseCode"] = "108", ["ResponseMessage"] = "Caregiver signature missing" });
                    }
                    body["screenedBy"] = path.Contains("Facility") ? "facility" : "visit";
                    store.Write(() => store.Collection("clockInScreenings").Add(body));
                    return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Screening saved" });
                });
            }

            // A facility shift's clients: {facilityShiftId} → "102" and a row per client (attendance, signature, tasks), "101" none.
            app.MapPost(Prefixes.Api + "/Shift/getAllCaregiverShiftOfFacilityForApp", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    var shift = store.Collection("clockInFacilityShifts").FirstOrDefault(x => (string)x["facilityShiftId"] == (string)body["facilityShiftId"]);
                    if (shift == null)
                    {
                        return JsonReply.From(new JObject { ["ResponseCode"] = "101", ["ResponseMessage"] = "No clients" });
                    }
                    return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Success", ["list"] = new JArray(shift["clients"].Select(x => FacilityClient(store, shift, (JObject)x))) });
                }
            });

            // Reasons a facility client may be absent: {loginUUID} → the seed's "clockInAbsenceReasons".
            app.MapPost(Prefixes.Api + "/Appointment/getAdcCancelReason", () =>
            {
                lock (store.Lock)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["appointmentList"] = new JArray(store.Collection("clockInAbsenceReasons")) });
                }
            });

            // A facility client present or absent: {caregiverUUID, appointmentId, facilityShiftId, careClientUUID, isAttend "yes" | "no", reason}.
            app.MapPost(Prefixes.Api + "/FacilityShiftCareClientAttendenceWS/addFacilityShiftCareClientAttendence", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                if ((string)body["isAttend"] == "no" && string.IsNullOrWhiteSpace((string)body["reason"]))
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "A reason is needed" });
                }
                store.Write(() => store.Collection("clockInFacilityAttendance").Add(new JObject { ["appointmentId"] = body["appointmentId"], ["facilityShiftId"] = body["facilityShiftId"], ["isAttend"] = body["isAttend"], ["absentReason"] = body["reason"] }));
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Attendance saved" });
            });

            // A facility client's notes for the shift: {appointmentID, loginUUID} → the saved notes; save: {..., notes, facilityShiftId}, blank → "104".
            app.MapPost(Prefixes.Api + "/FacilityShiftWS/getClientNotesForFacilityShift", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    var notes = store.Collection("clockInFacilityNotes").Where(x => (string)x["appointmentID"] == (string)body["appointmentID"]).Select(x => new JObject { ["notes"] = x["notes"] });
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["dataList"] = new JArray(notes) });
                }
            });
            app.MapPost(Prefixes.Api + "/FacilityShiftWS/addClientNotesForFacilityShift", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                if (string.IsNullOrWhiteSpace((string)body["notes"]))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "Notes are empty" });
                }
                body.Remove("jwtToken");
                store.Write(() => store.Collection("clockInFacilityNotes").Add(body));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Notes saved" });
            });

            // Where and how a clock-in was made: form {patientId, latitude, longitude, appointmentId, clockInStatus}.
            app.MapPost(Prefixes.Api + "/PatientCheckIn/logCheckIn", async (HttpRequest request) =>
            {
                var body = await Fields(request);
                store.Write(() => store.Collection("clockInLogs").Add(body));
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Logged" });
            });

            // Why a clock-in or -out is outside the window or fence: {isFacilityShift, appointmentId, clockInOutReason, caregiverUUID, reasonFor}.
            app.MapPost(Prefixes.Api + "/PatientCheckIn/addClockInOutReason", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                if (string.IsNullOrWhiteSpace((string)body["clockInOutReason"]))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "A reason is needed" }, StatusCodes.Status400BadRequest);
                }
                store.Write(() => store.Collection("clockInReasons").Add(body));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Reason saved" });
            });

            // A client's care-delivery addresses: {uuid, loginUUID, appointmentid}; the one chosen for the visit is isSelectedAddress.
            app.MapPost(Prefixes.Api + "/CareContactInformation/getCareClientCareDeliveryAddress", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    var chosen = store.Collection("clockInChosenAddresses").LastOrDefault(x => (string)x["appointmentId"] == (string)body["appointmentid"]);
                    var list = new JArray(store.Collection("clockInAddresses").Where(x => (string)x["clientId"] == (string)body["uuid"]).Select(x =>
                    {
                        var row = (JObject)x.DeepClone();
                        row["isSelectedAddress"] = chosen != null && (string)chosen["careDeliveryAddressId"] == (string)x["Id"];
                        return row;
                    }));
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["list"] = list });
                }
            });

            // The address chosen for the visit: {appointmentId, createdBy, careDeliveryAddressId, careClientSelfAddress}.
            app.MapPost(Prefixes.Api + "/PatientCheckIn/addCareDeliveryAddressForClockInOut", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                store.Write(() => store.Collection("clockInChosenAddresses").Add(body));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Address saved" });
            });

            // A visit's plan of care: form {caregiverUUID, sessionId, patientId, appointmentId} → the shift's tasks and their PRN flags.
            app.MapPost(Prefixes.Api + "/ServicesList/getServiceClientMappingAnswerForApp", async (HttpRequest request) =>
            {
                var body = await Fields(request);
                var shift = store.Shifts.FirstOrDefault(x => x.Id.ToString() == (string)body["appointmentId"]);
                if (shift == null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such appointment" });
                }
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["notes"] = "Plan of care for " + store.Clients.First(x => x.Id == shift.ClientId).FirstName, ["goals"] = Seeded(store, "clockInGoals", shift.ClientId)?["goals"], ["servicesListBOList"] = PlanOfCare(store, shift) });
            });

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

        /// <summary>A facility shift's client as ShiftDetailsModel reads it, screened no more once its screening is saved; call under the lock.</summary>
        static JObject FacilityClient(Store store, JObject shift, JObject entry)
        {
            var client = store.Clients.First(x => x.Id == (int)entry["clientId"]);
            var id = (string)entry["appointmentId"];
            var attendance = store.Collection("clockInFacilityAttendance").LastOrDefault(x => (string)x["appointmentId"] == id);
            var tasks = ((JArray)entry["taskIds"]).Select(x => store.CareTasks.First(t => t.Id == (int)x)).ToList();
            return new JObject
            {
                ["appointmentId"] = id, ["uuid"] = client.Id.ToString(), ["facilityShiftId"] = shift["facilityShiftId"], ["careClientName"] = client.FirstName + " " + client.LastName,
                ["clientName"] = client.FirstName + " " + client.LastName, ["startTime"] = shift["start"], ["endTime"] = shift["end"], ["totalTask"] = tasks.Count.ToString(),
                ["completeTask"] = store.Collection("shiftListDoneTasks").Count(x => (string)x["appointmentId"] == id).ToString(),
                ["isAttend"] = attendance?["isAttend"], ["isAttendReason"] = attendance?["absentReason"], ["lastShiftTaskViewFlag"] = (bool?)shift["lastShiftTaskViewFlag"] ?? false,
                ["isDiseaseScreening"] = store.Collection("clockInScreenings").Any(x => (string)x["appointmentId"] == id && (string)x["facilityId"] == (string)shift["facilityShiftId"]) ? "no" : shift["isDiseaseScreening"],
                ["isTaskTimeRecord"] = (string)store.Collection("shiftListAgencyRules").FirstOrDefault(x => (int)x["agencyId"] == client.AgencyId)?["isTaskTimeRecord"] ?? "no",
                ["clientSign"] = store.Collection("clockInFacilitySignatures").Any(x => (string)x["appointmentId"] == id) || store.Collection("shiftSync:addCareClientSignatureForFacilityShift").Any(x => (string)x["appointmentID"] == id),
                ["taskList"] = new JArray(tasks.Select(t => new JObject { ["queId"] = t.Id.ToString(), ["questions"] = t.Name, ["category"] = t.Category, ["subCategory"] = t.Category, ["subCatId"] = t.Category, ["type"] = "T", ["PRN"] = "" })),
            };
        }

        /// <summary>The seeded row of a collection for a client, or null.</summary>
        static JObject Seeded(Store store, string name, int clientId)
        {
            lock (store.Lock)
            {
                return store.Collection(name).FirstOrDefault(x => (string)x["clientId"] == clientId.ToString());
            }
        }

        /// <summary>
        /// The shift's plan of care: its tasks (type "T"; the seed's "clockInPrnTasks" ids are as needed, PRN "Yes")
        /// and the client's care details from "clockInCareDetails" (type "I").
        /// </summary>
        static JArray PlanOfCare(Store store, Shift shift)
        {
            lock (store.Lock)
            {
                var prn = store.Collection("clockInPrnTasks").Select(x => (string)x["taskId"]).ToList();
                var tasks = shift.TaskIds.Select(id => store.CareTasks.First(x => x.Id == id)).Select(task => new JObject
                {
                    ["queId"] = task.Id.ToString(), ["questions"] = task.Name, ["category"] = task.Category, ["subCategory"] = task.Category, ["subCatId"] = task.Category,
                    ["type"] = "T", ["answer"] = "", ["isActive"] = "1", ["isActiveIn"] = "1", ["PRN"] = prn.Contains(task.Id.ToString()) ? "Yes" : "", ["vitalFlag"] = store.Collection("shiftDetailsVitalTasks").Any(x => (string)x["taskId"] == task.Id.ToString()) ? "yes" : "No", ["activityDuration"] = 0,
                });
                var details = store.Collection("clockInCareDetails").Where(x => (string)x["clientId"] == shift.ClientId.ToString()).Select(x => new JObject
                {
                    ["queId"] = x["queId"], ["questions"] = x["questions"], ["category"] = x["subCategory"], ["subCategory"] = x["subCategory"], ["subCatId"] = x["subCategory"],
                    ["type"] = "I", ["answer"] = "", ["isActive"] = "1", ["isActiveIn"] = "1", ["PRN"] = "", ["vitalFlag"] = "No", ["activityDuration"] = 0, ["notes"] = x["notes"],
                });
                return new JArray(tasks.Concat(details));
            }
        }

        static IResult ClockIn(Store store, JObject body, string field)
        {
            return store.Write(() =>
            {
                var clockIns = store.Collection("shiftListClockIns");
                if (clockIns.Any(x => (string)x["appointmentId"] == (string)body[field] && x["checkOutTime"]?.Type != JTokenType.String))
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "105", ["ResponseMessage"] = "Already clocked in" });
                }
                var row = (JObject)body.DeepClone();
                row["appointmentId"] = body[field];
                row["checkInId"] = store.NextId().ToString();
                row["checkOutTime"] = null;
                clockIns.Add(row);
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Clocked in", ["checkInId"] = row["checkInId"], ["checkInTime"] = row["checkInTime"] });
            });
        }

        static IResult CheckedIn(Store store, JToken id)
        {
            lock (store.Lock)
            {
                var row = store.Collection("shiftListClockIns").LastOrDefault(x => (string)x["appointmentId"] == (string)id);
                if (row == null)
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "Not checked in" });
                }
                var signed = store.Collection("shiftSync:addSignatureForFacility").Any(x => (string)x["facilityId"] == (string)id)
                    || store.Collection("clockOutPastSignatures").Any(x => (string)x["appointmentId"] == (string)id && !string.IsNullOrEmpty((string)x["signatureUrl"]));
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Checked in", ["checkInId"] = row["checkInId"], ["checkInTime"] = row["checkInTime"], ["checkOutTime"] = row["checkOutTime"], ["isCaregiverSign"] = signed ? "yes" : "no" });
            }
        }
    }
}
