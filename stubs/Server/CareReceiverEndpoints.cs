// Care receiver endpoints of the stand-in for the app's backend web API: home counters, own profile, visits, ratings and signatures.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class CareReceiverEndpoints
    {
        // careClientUUID is a connection's client id (see getCareClientConnection); loginUUID and the
        // profile's careClientUUID are the care receiver's own id. Extra per-visit data (cancelBy,
        // notes, done tasks, rating, signature) is kept in the careReceiverVisits collection.
        public static void MapCareReceiverEndpoints(this WebApplication app, Store store)
        {
            // Home badges: {loginUUID, careClientUUID} → the unread messages to the selected client.
            Post(app, store, "messages/getHomeScreenCounter", (body, request) =>
            {
                var clientId = IntOf(body["careClientUUID"]);
                var unread = store.Messages.Count(x => x.ToType == "client" && x.ToId == clientId && !x.IsRead);
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["unreadMessageCount"] = unread.ToString() });
            });

            // Own profile: {careClientUUID} → dataList of one profile (the receiver, with the address of his client record and no map position until he saves one).
            Post(app, store, "CareCruiserProfileWS/getCareCruiserProfile", (body, request) =>
            {
                var receiver = store.CareReceivers.FirstOrDefault(x => x.Id.ToString() == (string)body["careClientUUID"]);
                if (receiver == null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such care receiver" }, StatusCodes.Status404NotFound);
                }
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["dataList"] = new JArray(Profile(store, receiver)) });
            });

            // Save own profile: {careClientUUID, firstName, lastName, emailId, profileAccess, address, addressLine, city, state, zipCode, country, imageUrl, latitude, longitude}.
            Post(app, store, "CareCruiserProfileWS/addCareCruiserProfile", (body, request) =>
            {
                var receiver = store.CareReceivers.FirstOrDefault(x => x.Id.ToString() == (string)body["careClientUUID"]);
                if (receiver == null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such care receiver" }, StatusCodes.Status404NotFound);
                }
                receiver.FirstName = (string)body["firstName"];
                receiver.LastName = (string)body["lastName"];
                receiver.Email = (string)body["emailId"];
                var profiles = store.Collection("careReceiverProfiles");
                profiles.RemoveAll(x => (int)x["careReceiverId"] == receiver.Id);
                profiles.Add(new JObject
                {
                    ["careReceiverId"] = receiver.Id, ["Address"] = body["address"], ["AddressLine"] = body["addressLine"], ["City"] = body["city"], ["State"] = body["state"],
                    ["ZipCode"] = body["zipCode"], ["Country"] = body["country"], ["ImgURL"] = body["imageUrl"], ["ProfileAccess"] = body["profileAccess"],
                    ["Latitude"] = ((double?)body["latitude"] ?? 0).ToString(CultureInfo.InvariantCulture), ["Longitude"] = ((double?)body["longitude"] ?? 0).ToString(CultureInfo.InvariantCulture),
                });
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Profile updated" });
            });

            // Visits of a client between two days: {uuid, fromDate, toDate (MM-dd-yyyy), mobileNo, userType} → list; none → "103".
            Post(app, store, "Shift/getAllShiftByCareClientUsingDateForFamily", (body, request) =>
            {
                var clientId = IntOf(body["uuid"]);
                if (!DateTime.TryParseExact((string)body["fromDate"], "MM-dd-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var from)
                    || !DateTime.TryParseExact((string)body["toDate"], "MM-dd-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var to))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "101", ["responseMessage"] = "Dates must be MM-dd-yyyy", ["list"] = new JArray() }, StatusCodes.Status400BadRequest);
                }
                var appointmentType = (string)body["userType"] == "independent" ? "independent" : "agency";
                var list = new JArray(store.Shifts.Where(x => x.ClientId == clientId && x.StartTime.Date >= from && x.StartTime.Date <= to)
                    .Select(shift => Appointment(store, shift, appointmentType)));
                return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "103", ["responseMessage"] = list.Count > 0 ? "Shifts found" : "No shifts found", ["list"] = list });
            });

            // A visit's tasks and notes: {appointmentId, loginUUID, careClientUUID, appointmentType} → appointmentList and careClientSignature.
            Post(app, store, "Appointment/getTotalTaskByAppointmentIdForCareHub", (body, request) =>
            {
                var shift = ShiftOf(store, body);
                if (shift == null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such visit" }, StatusCodes.Status404NotFound);
                }
                var visit = Visit(store, shift.Id);
                var done = ((JArray)visit["doneTaskIds"] ?? new JArray()).Select(x => (int)x).ToList();
                var list = new JArray(shift.TaskIds.Select(id => new JObject
                {
                    ["SubCategoryQuestion"] = store.CareTasks.FirstOrDefault(x => x.Id == id)?.Name,
                    ["ActivityStatus"] = shift.Status != "Complete" ? "" : done.Contains(id) ? "yes" : "no",
                    ["ActivityReason"] = visit["reasons"]?[id.ToString()],
                    ["Comments"] = visit["notes"],
                }));
                var sign = (string)visit["signatureUrl"];
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["careClientSignature"] = string.IsNullOrEmpty(sign) ? "No Sign" : sign, ["appointmentList"] = list });
            });

            // Rate the caregiver of a visit: {caregiverUUID, appointmentId, rating "1"/"0", loginUUID, clientLocationId, notes, careClientUUID, ratingType}.
            Post(app, store, "Ratings/addRatings", (body, request) =>
            {
                var shift = ShiftOf(store, body);
                if (shift == null || shift.CaregiverId.ToString() != (string)body["caregiverUUID"])
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No such visit" }, StatusCodes.Status404NotFound);
                }
                var visit = Visit(store, shift.Id);
                visit["rating"] = body["rating"];
                visit["ratingNotes"] = body["notes"];
                visit["ratingType"] = body["ratingType"];
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Rating saved" });
            });

            // The care receiver signs a visit: {appointmentId, careClientUUID, signatureUrl, loginUUID}.
            Post(app, store, "Appointment/updateCareClientSignatureForAppointment", (body, request) =>
            {
                var shift = ShiftOf(store, body);
                if (shift == null || string.IsNullOrEmpty((string)body["signatureUrl"]))
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No such visit or signature" }, StatusCodes.Status404NotFound);
                }
                Visit(store, shift.Id)["signatureUrl"] = body["signatureUrl"];
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Signature saved" });
            });

            // A client's documents: {loginUUID, uuid} → dataList of {url, tag, createdOn}, each file under the care receiver storage; none → 404.
            Post(app, store, "CareContactInformation/getCareClientAttachment", (body, request) =>
            {
                var list = new JArray(store.Collection("careReceiverDocuments").Where(x => (int)x["clientId"] == IntOf(body["uuid"])).Select(x => new JObject
                {
                    ["url"] = request.Scheme + "://" + request.Host + Prefixes.ClientBlob + "/" + x["file"], ["tag"] = x["tag"], ["createdOn"] = x["createdOn"],
                }));
                return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["dataList"] = list }, list.Count > 0 ? 200 : StatusCodes.Status404NotFound);
            });

            // A client's plan of care types: {careClientUUID, loginUUID} → servicesListBOList; none → 404.
            Post(app, store, "ServicesList/getServicePlanForCareClient", (body, request) =>
            {
                var list = new JArray(store.Collection("careReceiverCarePlans").Where(x => (int)x["clientId"] == IntOf(body["careClientUUID"]))
                    .Select(x => new JObject { ["carePlanType"] = x["carePlanType"], ["carePlanId"] = x["carePlanId"], ["isUserCarePlan"] = x["isUserCarePlan"] }));
                return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["servicesListBOList"] = list }, list.Count > 0 ? 200 : StatusCodes.Status404NotFound);
            });

            // One plan of care: {clientId, careClientUUID, carePlanType (any case), catId "1" tasks / "2" details, loginUUID}; no such plan → 404.
            Post(app, store, "ServicesList/getServiceCarePlan", (body, request) =>
            {
                var plan = store.Collection("careReceiverCarePlans").FirstOrDefault(x => (int)x["clientId"] == IntOf(body["careClientUUID"])
                    && string.Equals((string)x["carePlanType"], (string)body["carePlanType"], StringComparison.OrdinalIgnoreCase));
                if (plan == null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such plan of care" }, StatusCodes.Status404NotFound);
                }
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["notes"] = plan["notes"], ["servicesListBOList"] = plan[(string)body["catId"] == "1" ? "tasks" : "details"] });
            });

            // An independent caregiver's tasks for the client: {careClientUUID, caregiverUUID} → dataList of {Task, Id, IsApprove}; none → 404.
            Post(app, store, "CareClientTaskWS/getCareClientTask", (body, request) =>
            {
                var list = new JArray(store.Collection("careReceiverCaregiverTasks").Where(x => (string)x["careClientUUID"] == (string)body["careClientUUID"] && (string)x["caregiverId"] == (string)body["caregiverUUID"])
                    .Select(x => new JObject { ["Task"] = x["Task"], ["Id"] = x["Id"], ["IsApprove"] = x["IsApprove"] }));
                return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["dataList"] = list }, list.Count > 0 ? 200 : StatusCodes.Status404NotFound);
            });

            // Approve or reject one: {careClientUUID, taskId, isApprove "Approved"/"Rejected"}; not that client's task → 404.
            Post(app, store, "CareClientTaskWS/approveTaskByCareClient", (body, request) =>
            {
                var task = store.Collection("careReceiverCaregiverTasks").FirstOrDefault(x => (string)x["careClientUUID"] == (string)body["careClientUUID"] && (long)x["Id"] == (long?)body["taskId"]);
                if (task == null || ((string)body["isApprove"] != "Approved" && (string)body["isApprove"] != "Rejected"))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such task" }, StatusCodes.Status404NotFound);
                }
                task["IsApprove"] = body["isApprove"];
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Task " + task["IsApprove"] });
            });
        }

        /// <summary>
        /// The care receiver's independent caregivers (careReceiverCaregivers: careReceiverId, caregiverId,
        /// careClientUUID, his client record at that caregiver), as connections of getCareClientConnection.
        /// </summary>
        public static JObject[] CaregiverConnections(Store store, CareReceiver receiver)
        {
            lock (store.Lock)
            {
                return store.Collection("careReceiverCaregivers").Where(x => (int)x["careReceiverId"] == receiver.Id).Select(link =>
                {
                    var caregiver = store.Caregivers.First(x => x.Id == (int)link["caregiverId"]);
                    return new JObject
                    {
                        ["careClientUUID"] = link["careClientUUID"], ["clientId"] = link["careClientUUID"], ["clientLocationId"] = "0", ["contactUUID"] = caregiver.Id.ToString(),
                        ["companyName"] = caregiver.FirstName + " " + caregiver.LastName, ["contactNo"] = caregiver.PhoneNumber, ["userType"] = "caregiver",
                        ["clientFirstName"] = receiver.FirstName, ["clientLastName"] = receiver.LastName, ["clientImageUrl"] = "", ["messageCount"] = "0",
                    };
                }).ToArray();
            }
        }

        /// <summary>A POST under the care receiver prefix, answered under the store's lock; no valid care receiver session → 401.</summary>
        static void Post(WebApplication app, Store store, string path, Func<JObject, HttpRequest, IResult> answer)
        {
            app.MapPost(Prefixes.Client + "/" + path, async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var session = StartEndpoints.Session(store, request);
                if (session == null || (string)session["userType"] != "Client")
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "401", ["responseMessage"] = "Session expired" }, StatusCodes.Status401Unauthorized);
                }
                lock (store.Lock)
                {
                    return answer(body, request);
                }
            });
        }

        static int IntOf(JToken token)
        {
            return int.TryParse((string)token, out var value) ? value : 0;
        }

        /// <summary>The visit of {appointmentId, careClientUUID} when it is that client's, else null.</summary>
        static Shift ShiftOf(Store store, JObject body)
        {
            return store.Shifts.FirstOrDefault(x => x.Id == IntOf(body["appointmentId"]) && x.ClientId == IntOf(body["careClientUUID"]));
        }

        /// <summary>The careReceiverVisits record of a visit, made the first time it is asked for.</summary>
        static JObject Visit(Store store, int shiftId)
        {
            var visits = store.Collection("careReceiverVisits");
            var visit = visits.FirstOrDefault(x => (int)x["shiftId"] == shiftId);
            if (visit == null)
            {
                visit = new JObject { ["shiftId"] = shiftId };
                visits.Add(visit);
            }
            return visit;
        }

        static JObject Appointment(Store store, Shift shift, string appointmentType)
        {
            var caregiver = store.Caregivers.FirstOrDefault(x => x.Id == shift.CaregiverId);
            var visit = Visit(store, shift.Id);
            return new JObject
            {
                ["appointmentId"] = shift.Id.ToString(), ["shiftId"] = shift.Id.ToString(), ["clientLocation"] = shift.AgencyId.ToString(), ["status"] = shift.Status,
                ["caregiverUUID"] = shift.CaregiverId.ToString(), ["caregiverName"] = caregiver == null ? "null, null" : caregiver.LastName + ", " + caregiver.FirstName,
                ["caregiverMobilePhone"] = caregiver?.PhoneNumber, ["fromDate"] = shift.StartTime.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture),
                ["toDate"] = shift.EndTime.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture), ["startTime"] = shift.Start, ["endTime"] = shift.End,
                ["cancelBy"] = visit["cancelBy"], ["rating"] = visit["rating"], ["ratingNotes"] = visit["ratingNotes"], ["imgUrl"] = "", ["appointmentType"] = appointmentType,
            };
        }

        /// <summary>The saved profile, else the receiver's name with the address of his client record ("street, city, ST zip").</summary>
        static JObject Profile(Store store, CareReceiver receiver)
        {
            var profile = new JObject { ["FirstName"] = receiver.FirstName, ["LastName"] = receiver.LastName, ["EmailId"] = receiver.Email, ["MobileNo"] = receiver.PhoneNumber };
            var saved = store.Collection("careReceiverProfiles").FirstOrDefault(x => (int)x["careReceiverId"] == receiver.Id);
            if (saved != null)
            {
                profile.Merge(saved);
                profile.Remove("careReceiverId");
                return profile;
            }
            var client = store.Clients.FirstOrDefault(x => x.Id == receiver.ClientId);
            var parts = (client?.Address ?? "").Split(", ");
            var stateZip = parts.Length > 2 ? parts[2].Split(' ') : new string[0];
            profile["Address"] = parts[0];
            profile["City"] = parts.Length > 1 ? parts[1] : "";
            profile["State"] = stateZip.FirstOrDefault() ?? "";
            profile["ZipCode"] = stateZip.Skip(1).FirstOrDefault() ?? "";
            profile["ProfileAccess"] = true;
            return profile;
        }
    }
}
