// Endpoints of the stand-in for the app's backend web API: open shifts, agency documents, feedback and the caregiver's task reminders.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    /// <summary>
    /// Open shifts are the store's shifts with no caregiver and status "Open" (details in openShiftDetails,
    /// applications in openShiftApplications); documents in agencyDocuments; feedback in agencyFeedback;
    /// the caregiver's reminders in reminders (as the home counter reads them). The caregiver's UUID is her id,
    /// at her own agency and the link "{caregiverId}-{agencyId}" at another, as getConnectedAgencyContactNo gives them.
    /// </summary>
    public static class AgencyFeedbackEndpoints
    {
        public static void MapAgencyFeedbackEndpoints(this WebApplication app, Store store)
        {
            // Open shifts of the caregiver's agencies: F {emailId, caregiverMobilePhone, jwtToken}; isActive "true" once she applied.
            Post(app, store, Prefixes.Api + "/Shift/getOpenShiftByEmailId", body =>
            {
                var caregiver = store.Caregivers.FirstOrDefault(x => x.PhoneNumber == (string)body["caregiverMobilePhone"]);
                var agencies = Agencies(store, caregiver, null);
                var list = new JArray(store.Shifts.Where(x => x.CaregiverId == 0 && x.Status == "Open" && agencies.Contains(x.AgencyId) && x.StartTime >= DateTime.Today).OrderBy(x => x.StartTime).Select(x =>
                {
                    var client = store.Clients.First(c => c.Id == x.ClientId);
                    var extra = Detail(store, x.Id);
                    return new JObject
                    {
                        ["appointmentId"] = x.Id.ToString(), ["caregiverUUID"] = caregiver.Id.ToString(), ["clientIdentifier"] = "agency-" + x.AgencyId, ["clientName"] = store.Agencies.First(a => a.Id == x.AgencyId).Name,
                        ["careClientName"] = client.FirstName + " " + client.LastName, ["address"] = client.Address, ["shiftType"] = "agency",
                        ["fromDate"] = x.StartTime.ToString("yyyy-MM-dd"), ["toDate"] = x.EndTime.ToString("yyyy-MM-dd"), ["startTime"] = x.StartTime.ToString("HH:mm:ss"), ["endTime"] = x.EndTime.ToString("HH:mm:ss"),
                        ["isActive"] = Applied(store, x.Id.ToString(), caregiver.Id.ToString()) ? "true" : "false",
                        ["title"] = extra?["title"], ["bonus"] = extra?["bonus"], ["message"] = extra?["message"],
                    };
                }));
                return JsonReply.From(new JObject { ["ResponseCode"] = list.Count > 0 ? "102" : "104", ["ResponseMessage"] = list.Count > 0 ? "Open shifts" : "No open shifts", ["list"] = list });
            });

            // One open shift: J {appointmentId, jwtToken, shiftType} → date, times, place, allergies, pets, bonus, attributes, position.
            Post(app, store, Prefixes.Api + "/Shift/getOpenShiftDataByAppointmentIdForApp", body =>
            {
                var shift = store.Shifts.FirstOrDefault(x => x.Id.ToString() == (string)body["appointmentId"] && x.Status == "Open");
                if (shift == null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such open shift" });
                }
                var client = store.Clients.First(c => c.Id == shift.ClientId);
                var extra = Detail(store, shift.Id) ?? new JObject();
                // "14 Oak Street, Springfield, IL 62701": street, city, then state and zip.
                var parts = client.Address.Split(',').Select(x => x.Trim()).ToArray();
                var stateZip = parts.Length > 2 ? parts[2].Split(' ') : new string[0];
                var detail = new JObject
                {
                    ["clientName"] = client.FirstName + " " + client.LastName, ["address"] = parts[0], ["cityAddress"] = string.Join(", ", parts.Skip(1)),
                    ["city"] = parts.Length > 1 ? parts[1] : "", ["state"] = stateZip.FirstOrDefault() ?? "", ["zipCode"] = stateZip.Skip(1).FirstOrDefault() ?? "",
                    ["fromDate"] = shift.StartTime.ToString("yyyy-MM-dd"), ["toDate"] = shift.EndTime.ToString("yyyy-MM-dd"), ["startTime"] = shift.StartTime.ToString("HH:mm:ss"), ["endTime"] = shift.EndTime.ToString("HH:mm:ss"),
                    ["latitude"] = client.Latitude.ToString(CultureInfo.InvariantCulture), ["longitude"] = client.Longitude.ToString(CultureInfo.InvariantCulture),
                    ["allergies"] = extra["allergies"], ["pets"] = extra["pets"], ["bonus"] = extra["bonus"],
                    ["serviceAttributeList"] = new JArray((extra["attributes"] ?? new JArray()).Select((a, i) => new JObject { ["Id"] = (i + 1).ToString(), ["ServiceAttribute"] = a })),
                };
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Open shift", ["list"] = new JArray(detail) });
            });

            // Apply for an open shift: F {appointmentId, jwtToken, caregiverUUID, shiftType} → "102", "109" when already applied.
            Post(app, store, Prefixes.Api + "/Shift/applyForOpenShift", body =>
            {
                var id = (string)body["appointmentId"];
                var uuid = (string)body["caregiverUUID"];
                if (!store.Shifts.Any(x => x.Id.ToString() == id && x.Status == "Open") || !store.Caregivers.Any(x => x.Id.ToString() == uuid) || Applied(store, id, uuid))
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "109", ["ResponseMessage"] = "Not applied" });
                }
                store.Collection("openShiftApplications").Add(new JObject { ["appointmentId"] = id, ["caregiverUUID"] = uuid, ["shiftType"] = body["shiftType"], ["appliedOn"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) });
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Applied" });
            });

            // Documents of the agency the caregiver's UUID names (her id: her own agency): J {jwtToken, uuid}; "104" when none.
            app.MapPost(Prefixes.Api + "/DocumentsManagement/getDocumentsManagementForApp", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    var caregiver = ByUuid(store, (string)body["uuid"], out var agencyId);
                    var agencies = Agencies(store, caregiver, agencyId ?? caregiver?.AgencyId);
                    var list = new JArray(store.Collection("agencyDocuments").Where(x => agencies.Contains((int)x["agencyId"])).Select(x => new JObject
                    {
                        ["Id"] = x["id"], ["documentsName"] = x["documentsName"], ["esignature"] = "", ["validForm"] = x["validForm"], ["validTill"] = x["validTill"],
                        ["imageUrl"] = request.Scheme + "://" + request.Host + Prefixes.Blob + "/" + x["file"],
                    }));
                    return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["responseMessage"] = "Documents", ["dataList"] = list });
                }
            });

            // Feedback on an agency: J {jwtToken, clientUUID, likes, feedbackBy, clientName (phone), issue, suggest, attachment}.
            Post(app, store, Prefixes.Api + "/FeedbackWS/addFeedbackApp", body =>
            {
                var caregiver = ByUuid(store, (string)body["clientUUID"], out var agencyId);
                if (caregiver == null)
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No such caregiver" });
                }
                store.Collection("agencyFeedback").Add(new JObject
                {
                    ["id"] = store.NextId(), ["caregiverId"] = caregiver.Id, ["agencyId"] = agencyId ?? caregiver.AgencyId, ["issue"] = body["issue"], ["suggest"] = body["suggest"],
                    ["likes"] = body["likes"], ["feedbackBy"] = body["feedbackBy"], ["attachment"] = body["attachment"], ["status"] = "Open",
                    ["createdOn"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                });
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Feedback saved", ["attechment"] = new JArray() });
            });

            // The caregiver's past feedback, newest first: J {jwtToken, mobileNo}; "104" when none.
            Post(app, store, Prefixes.Api + "/FeedbackWS/getFeedbackForCareApp", body =>
            {
                var caregiver = store.Caregivers.FirstOrDefault(x => x.PhoneNumber == (string)body["mobileNo"]);
                var list = new JArray(store.Collection("agencyFeedback").Where(x => caregiver != null && (int)x["caregiverId"] == caregiver.Id)
                    .Select(x => new { x, on = (string)x["createdOn"] ?? store.At((int)x["dayOffset"], "09:00").ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) }).OrderByDescending(y => y.on).Select(y => new JObject
                    {
                        ["Issue"] = y.x["issue"], ["Suggest"] = y.x["suggest"], ["Likes"] = y.x["likes"], ["CreatedOn"] = y.on, ["FeedbackStatus"] = y.x["status"], ["FeedbackFrom"] = "byApp",
                        ["FeedbackResponse"] = y.x["reply"], ["RepliedOn"] = y.x["repliedDayOffset"] == null ? null : store.At((int)y.x["repliedDayOffset"], "09:00").ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                        ["AgencyName"] = store.Agencies.FirstOrDefault(a => a.Id == (int)y.x["agencyId"])?.Name ?? "",
                    }));
                return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["responseMessage"] = "Past feedback", ["dataList"] = list });
            });

            // The caregiver's task reminders: F {emailId, mobileNumber, jwtToken}; taskStatus as last sent, none while open.
            Post(app, store, Prefixes.Api + "/Task/getCaregiverRemiderForApp", body =>
            {
                var caregiver = store.Caregivers.FirstOrDefault(x => x.PhoneNumber == (string)body["mobileNumber"]);
                var list = new JArray(store.Collection("reminders").Where(x => caregiver != null && (int)x["caregiverId"] == caregiver.Id).Select(x => new JObject
                {
                    ["taskId"] = x["id"], ["taskName"] = x["taskName"], ["taskStatus"] = x["taskStatus"], ["agencyName"] = store.Agencies.FirstOrDefault(a => a.Id == (int)x["agencyId"])?.Name ?? "",
                    ["createdOn"] = store.At((int)x["dayOffset"], (string)x["time"]).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                }));
                return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["responseMessage"] = "Reminders", ["dataList"] = list });
            });

            // Mark a reminder done or not: F {id, jwtToken, reason, taskStatus "Completed"|"Incompleted"}.
            Post(app, store, Prefixes.Api + "/Task/updateReminderStatus", body =>
            {
                var reminder = store.Collection("reminders").FirstOrDefault(x => (string)x["id"] == (string)body["id"]);
                if (reminder == null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such reminder" });
                }
                reminder["taskStatus"] = body["taskStatus"];
                reminder["reason"] = body["reason"];
                reminder["isNew"] = false;
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Reminder updated" });
            });
        }

        /// <summary>The caregiver of a UUID (her id, or a link "{caregiverId}-{agencyId}", whose agency comes out too).</summary>
        static Caregiver ByUuid(Store store, string uuid, out int? agencyId)
        {
            var parts = (uuid ?? "").Split('-');
            agencyId = parts.Length == 2 && int.TryParse(parts[1], out var id) ? id : (int?)null;
            return store.Caregivers.FirstOrDefault(x => x.Id.ToString() == parts[0]);
        }

        /// <summary>The one agency given, else the caregiver's linked agencies (homeAgencyLinks, else her own); call under the lock.</summary>
        static int[] Agencies(Store store, Caregiver caregiver, int? agencyId)
        {
            if (caregiver == null)
            {
                return new int[0];
            }
            return agencyId != null ? new[] { agencyId.Value } : store.Collection("homeAgencyLinks").Where(x => (int)x["caregiverId"] == caregiver.Id).Select(x => (int)x["agencyId"]).DefaultIfEmpty(caregiver.AgencyId).ToArray();
        }

        static JObject Detail(Store store, int appointmentId)
        {
            return store.Collection("openShiftDetails").FirstOrDefault(x => (string)x["appointmentId"] == appointmentId.ToString());
        }

        static bool Applied(Store store, string appointmentId, string caregiverUUID)
        {
            return store.Collection("openShiftApplications").Any(x => (string)x["appointmentId"] == appointmentId && (string)x["caregiverUUID"] == caregiverUUID);
        }

        /// <summary>A POST answered under the store's lock from its form fields or JSON alike.</summary>
        static void Post(WebApplication app, Store store, string path, Func<JObject, IResult> answer)
        {
            app.MapPost(path, async (HttpRequest request) =>
            {
                var body = request.HasFormContentType ? new JObject((await request.ReadFormAsync()).Select(x => new JProperty(x.Key, x.Value.ToString()))) : await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    return answer(body);
                }
            });
        }
    }
}
