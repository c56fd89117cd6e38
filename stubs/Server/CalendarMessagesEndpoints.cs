// Endpoints of the stand-in for the app's backend web API: the caregiver's calendar, unavailability, weekly availability, messages and agency polls.
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    /// <summary>
    /// A caregiver's link to an agency (homeAgencyLinks) is named "{caregiverId}-{agencyId}": the caregiverId and
    /// caregiverIdentifier that messages and polls get for that agency; elsewhere the caregiver's UUID is her id, as
    /// getConnectedAgencyContactNo (HomeEndpoints) gives it. An agency is named "agency-{id}".
    /// Seeded records count days from the store's start date (dayOffset); unavailability and availability
    /// live in calendarUnavailability and calendarAvailability, polls in agencyPolls and agencyPollAnswers,
    /// message attachments in messageAttachments.
    /// </summary>
    public static class CalendarMessagesEndpoints
    {
        static readonly string[] DateFormats = { "MM-dd-yyyy", "yyyy-MM-dd", "MM-dd-yyyy HH:mm:ss" };

        public static void MapCalendarMessagesEndpoints(this WebApplication app, Store store)
        {
            // Month of shifts: F {emailId, caregiverMobilePhone, fromDate, toDate (MM-dd-yyyy), jwtToken}; "103" when none.
            Post(app, store, Prefixes.Api + "/Shift/getAllCaregiverShiftForApp", body =>
            {
                var caregiver = store.Caregivers.FirstOrDefault(x => x.PhoneNumber == (string)body["caregiverMobilePhone"]);
                var range = Range(body);
                var shifts = store.Shifts.Where(x => caregiver != null && x.CaregiverId == caregiver.Id && x.StartTime.Date >= range.Item1 && x.StartTime.Date <= range.Item2).ToList();
                var list = new JArray(shifts.Select(x =>
                {
                    var client = store.Clients.FirstOrDefault(c => c.Id == x.ClientId);
                    return new JObject
                    {
                        ["appointmentId"] = x.Id.ToString(), ["status"] = x.Status, ["caregiverUUID"] = caregiver.Id.ToString(),
                        ["careClientName"] = client == null ? "" : client.FirstName + " " + client.LastName, ["clientName"] = AgencyName(store, x.AgencyId),
                        ["fromDate"] = x.StartTime.ToString("yyyy-MM-dd"), ["toDate"] = x.EndTime.ToString("yyyy-MM-dd"),
                        ["startTime"] = x.StartTime.ToString("HH:mm:ss"), ["endTime"] = x.EndTime.ToString("HH:mm:ss"),
                    };
                }));
                return Code(list.Count > 0 ? "102" : "103", "list", list);
            });

            // Unavailability overlapping a range: F {emailId, jwtToken, fromDate, toDate} (MM-dd-yyyy or yyyy-MM-dd); "103" when none.
            Post(app, store, Prefixes.Api + "/Unavailability/getUnavailabilityByApp", body =>
            {
                var caregiver = ByEmail(store, body);
                var range = Range(body);
                var list = new JArray(store.Collection("calendarUnavailability")
                    .Where(x => caregiver != null && (int)x["caregiverId"] == caregiver.Id && Start(store, x).Date <= range.Item2 && End(store, x).Date >= range.Item1)
                    .Select(x => new JObject
                    {
                        ["id"] = (string)x["id"], ["employeeUUID"] = caregiver.Id.ToString(), ["agencyName"] = AgencyName(store, caregiver.AgencyId),
                        ["startDate"] = Start(store, x).ToString("yyyy-MM-dd HH:mm:ss"), ["endDate"] = End(store, x).ToString("yyyy-MM-dd HH:mm:ss"),
                        ["startTime"] = Start(store, x).ToString("HH:mm:ss"), ["endTime"] = End(store, x).ToString("HH:mm:ss"),
                    }));
                return Code(list.Count > 0 ? "102" : "103", "dataList", list);
            });

            // Add a period: F {emailId, jwtToken, StartDate, EndDate ("MM-dd-yyyy HH:mm:ss"), ...}; "109" with the clients of the caregiver's shifts in it.
            Post(app, store, Prefixes.Api + "/Unavailability/addUnavailabilityByApp", body =>
            {
                var caregiver = ByEmail(store, body);
                if (caregiver == null || !DateTime.TryParseExact((string)body["StartDate"], DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var start)
                    || !DateTime.TryParseExact((string)body["EndDate"], DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var end))
                {
                    return Code("104", "dataList", new JArray());
                }
                var clashes = store.Shifts.Where(x => x.CaregiverId == caregiver.Id && x.Status != "Cancel" && x.StartTime < end && x.EndTime > start)
                    .Select(x => store.Clients.First(c => c.Id == x.ClientId)).Distinct()
                    .Select(c => new JObject { ["FirstName"] = c.FirstName, ["LastName"] = c.LastName }).ToList();
                if (clashes.Count > 0)
                {
                    return Code("109", "dataList", new JArray(clashes));
                }
                store.Collection("calendarUnavailability").Add(new JObject
                {
                    ["id"] = store.NextId().ToString(), ["caregiverId"] = caregiver.Id,
                    ["startDayOffset"] = (start.Date - store.StartDate).Days, ["start"] = start.ToString("HH:mm"),
                    ["endDayOffset"] = (end.Date - store.StartDate).Days, ["end"] = end.ToString("HH:mm"),
                });
                return Code("102", "dataList", new JArray());
            });

            // Delete a period: F {unavailabilityId, jwtToken, uuid (the employeeUUID it was listed with: the caregiver id)}.
            Post(app, store, Prefixes.Api + "/Unavailability/deleteUnavailability", body =>
            {
                var removed = store.Collection("calendarUnavailability").RemoveAll(x => (string)x["id"] == (string)body["unavailabilityId"] && (string)x["caregiverId"] == (string)body["uuid"]);
                return Code(removed > 0 ? "102" : "104", "dataList", new JArray());
            });

            // Weekly availability: J {jwtToken, caregiverUUID (the caregiver id)} → dataList of days, each with its Timing; 404 when none.
            Post(app, store, Prefixes.Api + "/CaregiverAvailabilityWS/getCaregiverAvailability", body =>
            {
                var days = store.Collection("calendarAvailability").Where(x => (string)x["caregiverUUID"] == (string)body["caregiverUUID"]).GroupBy(x => (string)x["day"]).ToList();
                if (days.Count == 0)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "103", ["responseMessage"] = "No availability" }, StatusCodes.Status404NotFound);
                }
                var list = new JArray(days.Select(day => new JObject
                {
                    ["Days"] = day.Key, ["dayId"] = (string)day.First()["id"],
                    ["Timing"] = new JArray(day.Select(x => new JObject { ["StartTime"] = (string)x["startTime"], ["EndTime"] = (string)x["endTime"] })),
                }));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Availability", ["dataList"] = list });
            });

            // Add a time range on weekdays: J {jwtToken, caregiverUUID, startTime, endTime ("hh:mm:ss"), weekDays:[{days}]}.
            Post(app, store, Prefixes.Api + "/CaregiverAvailabilityWS/addCaregiverAvailability", body =>
            {
                var uuid = (string)body["caregiverUUID"];
                var weekDays = (body["weekDays"] as JArray ?? new JArray()).Select(x => (string)x["days"]).ToList();
                if (string.IsNullOrEmpty(uuid) || weekDays.Count == 0)
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No caregiver or days" });
                }
                foreach (var day in weekDays)
                {
                    store.Collection("calendarAvailability").Add(new JObject
                    {
                        ["id"] = store.NextId().ToString(), ["caregiverUUID"] = uuid, ["day"] = day,
                        ["startTime"] = (string)body["startTime"], ["endTime"] = (string)body["endTime"],
                    });
                }
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Availability added" });
            });

            // Delete a day: J {jwtToken, caregiverUUID, daysId (the dayId it was listed with)} removes every range of that day.
            Post(app, store, Prefixes.Api + "/CaregiverAvailabilityWS/deleteCaregiverAvailability", body =>
            {
                var all = store.Collection("calendarAvailability");
                var first = all.FirstOrDefault(x => (string)x["id"] == (string)body["daysId"] && (string)x["caregiverUUID"] == (string)body["caregiverUUID"]);
                var removed = first == null ? 0 : all.RemoveAll(x => (string)x["caregiverUUID"] == (string)first["caregiverUUID"] && (string)x["day"] == (string)first["day"]);
                return JsonReply.From(new JObject { ["ResponseCode"] = removed > 0 ? "102" : "104", ["ResponseMessage"] = removed > 0 ? "Deleted" : "No such day" });
            });

            // Agencies to write to: J {jwtToken, email} → list of {firstName (the agency's account name), companyName, ids}.
            Post(app, store, Prefixes.Api + "/CaregiverContactInformation/getConnectedAgencyList", body =>
            {
                var caregiver = store.Caregivers.FirstOrDefault(x => x.Email == (string)body["email"]);
                var list = new JArray(Links(store, caregiver).Select(agency => new JObject
                {
                    ["firstName"] = (string)store.Collection("agencyAccounts").FirstOrDefault(x => (int)x["agencyId"] == agency.Id)?["firstName"] ?? agency.Name,
                    ["companyName"] = agency.Name, ["clientId"] = agency.Id.ToString(), ["clientIdentifier"] = "agency-" + agency.Id,
                    ["caregiverId"] = caregiver.Id + "-" + agency.Id, ["caregiverIdentifier"] = caregiver.Id + "-" + agency.Id,
                }));
                return JsonReply.From(new JObject { ["ResponseCode"] = list.Count > 0 ? "102" : "103", ["ResponseMessage"] = list.Count > 0 ? "Agencies" : "Not connected with any agency", ["list"] = list });
            });

            // Inbox or outbox: F {emailId, mobileNumber, boxType "Inbox"|"Outbox", jwtToken} → messageList, newest first.
            Post(app, store, Prefixes.Api + "/messages/caregiverInboxForApp", body =>
            {
                var caregiver = ByEmail(store, body);
                var inbox = (string)body["boxType"] == "Inbox";
                var list = new JArray(store.Messages
                    .Where(x => caregiver != null && (inbox ? x.ToType == "caregiver" && x.ToId == caregiver.Id && x.FromType == "agency" : x.FromType == "caregiver" && x.FromId == caregiver.Id && x.ToType == "agency"))
                    .OrderByDescending(x => x.SentAt)
                    .Select(x =>
                    {
                        var agencyId = inbox ? x.FromId : x.ToId;
                        return new JObject
                        {
                            ["messageId"] = x.Id.ToString(), ["messageTitle"] = x.Subject, ["message"] = x.Body, ["companyName"] = AgencyName(store, agencyId),
                            ["createdOn"] = x.SentAt.ToString("yyyy-MM-dd"), ["time"] = x.SentAt.ToString("hh:mm tt", CultureInfo.InvariantCulture),
                            ["isView"] = x.IsRead ? "Read" : "Unread", ["patientId"] = agencyId.ToString(), ["logoImage"] = "msg_logo.png",
                            ["fromIdentifier"] = inbox ? "agency-" + agencyId : caregiver.Id + "-" + agencyId,
                            ["patientIdentifier"] = caregiver.Id + "-" + agencyId,
                        };
                    }));
                return Code("102", "messageList", list);
            });

            // Mark read: F {fromIdentifier, messageId, toIdentifier, jwtToken}.
            Post(app, store, Prefixes.Api + "/messages/messageMarkAsRead", body =>
            {
                var message = MessageOf(store, (string)body["messageId"], (string)body["fromIdentifier"], (string)body["toIdentifier"]);
                if (message != null)
                {
                    message.IsRead = true;
                }
                return Code(message != null ? "102" : "104", "messageList", new JArray());
            });

            // One message with its attachments: F {clientIdentifier, sessionId, patientId, boxType, patientIdentifier, messageId}.
            // The inbox reads each attachment's url as a JSON array of {url}; the outbox reads a plain url.
            Post(app, store, Prefixes.Api + "/messages/getMessageById", body =>
            {
                var inbox = (string)body["boxType"] == "Inbox";
                var message = inbox ? MessageOf(store, (string)body["messageId"], (string)body["clientIdentifier"], (string)body["patientIdentifier"])
                    : MessageOf(store, (string)body["messageId"], (string)body["patientIdentifier"], "agency-" + (string)body["patientId"]);
                if (message == null)
                {
                    return Code("104", "dataList", new JArray());
                }
                var urls = store.Collection("messageAttachments").Where(x => (int)x["messageId"] == message.Id).Select(x => (string)x["url"]).ToList();
                var attachments = inbox ? (urls.Count > 0 ? new JArray(new JObject { ["url"] = new JArray(urls.Select(u => new JObject { ["url"] = u })).ToString(Newtonsoft.Json.Formatting.None) }) : new JArray())
                    : new JArray(urls.Select(u => new JObject { ["url"] = u }));
                return Code("102", "dataList", new JArray(new JObject
                {
                    ["messageId"] = message.Id.ToString(), ["messageTitle"] = message.Subject, ["message"] = message.Body,
                    ["createdOn"] = message.SentAt.ToString("yyyy-MM-dd"), ["boxType"] = (string)body["boxType"], ["messageAttachment"] = attachments,
                }));
            });

            // Delete: J {type "inbox"|"outbox", messageIdList:[{messageId, fromIdentifier}]}, no token; every pair must name
            // a message of the caregiver's at that agency link (fromIdentifier is the patientIdentifier it was listed with), or nothing is deleted.
            Post(app, store, Prefixes.Api + "/messages/deleteMessage", body =>
            {
                var inbox = (string)body["type"] == "inbox";
                var found = (body["messageIdList"] as JArray ?? new JArray()).Select(x =>
                {
                    var link = ((string)x["fromIdentifier"] ?? "").Split('-');
                    return link.Length != 2 ? null : inbox ? MessageOf(store, (string)x["messageId"], "agency-" + link[1], (string)x["fromIdentifier"])
                        : MessageOf(store, (string)x["messageId"], (string)x["fromIdentifier"], "agency-" + link[1]);
                }).ToList();
                if (found.Count == 0 || found.Contains(null))
                {
                    return Code("104", "messageList", new JArray());
                }
                store.Messages.RemoveAll(found.Contains);
                return Code("102", "messageList", new JArray());
            });

            // Send to an agency: F {messageTitle, message, sessionId, patientId, fromIdentifier, toIdentifier, sendBy, clientLocationId, photoUrl, attachment}.
            Post(app, store, Prefixes.Api + "/messages/sendMessageWithAttachment", body =>
            {
                var from = ((string)body["fromIdentifier"] ?? "").Split('-');
                var to = (string)body["toIdentifier"] ?? "";
                if (from.Length != 2 || !int.TryParse(from[0], out var caregiverId) || to != "agency-" + from[1] || string.IsNullOrWhiteSpace((string)body["messageTitle"]))
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No sender, agency or title" });
                }
                var message = new Message
                {
                    Id = store.NextId(), FromType = "caregiver", FromId = caregiverId, ToType = "agency", ToId = int.Parse(from[1]),
                    Subject = (string)body["messageTitle"], Body = (string)body["message"], SentAt = DateTime.Now, IsRead = false,
                };
                store.Messages.Add(message);
                if (!string.IsNullOrEmpty((string)body["attachment"]))
                {
                    store.Collection("messageAttachments").Add(new JObject { ["messageId"] = message.Id, ["url"] = (string)body["attachment"] });
                }
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Message sent" });
            });

            // Agencies for polls (hard-coded host): J {jwtToken, mobilePhone} → JsonResponseAgencies.
            var polls = Prefixes.Ext + "/mobileapi.example/WebServices-0.0.1-SNAPSHOT/api";
            Post(app, store, polls + "/CaregiverContactInformation/getConnectedAgencyListByMobileNo", body =>
            {
                var caregiver = store.Caregivers.FirstOrDefault(x => x.PhoneNumber == (string)body["mobilePhone"]);
                var list = Links(store, caregiver).Select(agency => new JObject { ["CompanyName"] = agency.Name, ["caregiverId"] = caregiver.Id + "-" + agency.Id, ["clientId"] = agency.Id.ToString() }).ToList();
                return JsonReply.From(new JObject
                {
                    ["responseCode"] = list.Count > 0 ? "102" : "103", ["responseMessage"] = "Agencies", ["totalUnreadMessages"] = 0, ["totalUnappliedJobs"] = 0,
                    ["list"] = list.Count > 0 ? new JArray(list) : null,
                });
            });

            // Open polls of the link's agency: J {jwtToken, uuid}; 404 when none.
            Post(app, store, polls + "/IndividualPollingWS/getIndividualPollingQuestionForApp", body =>
            {
                var uuid = (string)body["uuid"] ?? "";
                var agencyId = uuid.Contains('-') ? uuid.Split('-')[1] : "";
                var answers = store.Collection("agencyPollAnswers").Where(x => (string)x["uuid"] == uuid).ToList();
                var list = store.Collection("agencyPolls").Where(x => (string)x["agencyId"] == agencyId).Select(poll => new JObject
                {
                    ["PollId"] = (string)poll["pollId"], ["PollQuestion"] = (string)poll["question"], ["type"] = (string)poll["type"],
                    ["isReacted"] = answers.Any(a => (string)a["pollId"] == (string)poll["pollId"]),
                    ["optionsList"] = new JArray(poll["options"].Select(o => new JObject
                    {
                        ["PollOptionId"] = (string)o["optionId"], ["PollOptions"] = (string)o["text"],
                        ["pollAnswer"] = answers.Any(a => (string)a["optionId"] == (string)o["optionId"]) ? (string)o["text"] : "",
                    })),
                }).ToList();
                return list.Count == 0 ? JsonReply.From(new JObject { ["responseCode"] = "103", ["responseMessage"] = "No polls" }, StatusCodes.Status404NotFound)
                    : JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Polls", ["dataList"] = new JArray(list) });
            });

            // Answer a poll: J {jwtToken, optionId, pollId, type, uuid}; 409 when this link already answered it.
            Post(app, store, polls + "/IndividualPollingWS/addIndividualPollAnswerByMember", body =>
            {
                var answers = store.Collection("agencyPollAnswers");
                if (answers.Any(x => (string)x["uuid"] == (string)body["uuid"] && (string)x["pollId"] == (string)body["pollId"]))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "109", ["responseMessage"] = "Already answered" }, StatusCodes.Status409Conflict);
                }
                answers.Add(new JObject { ["uuid"] = (string)body["uuid"], ["pollId"] = (string)body["pollId"], ["optionId"] = (string)body["optionId"], ["type"] = (string)body["type"] });
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Answer saved" });
            });
        }

        /// <summary>A POST answered under the store's lock from its body, form fields or JSON alike.</summary>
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

        static IResult Code(string code, string listName, JArray list)
        {
            return JsonReply.From(new JObject { ["ResponseCode"] = code, ["ResponseMessage"] = code == "102" ? "Success" : "Not found", [listName] = list });
        }

        static Caregiver ByEmail(Store store, JObject body)
        {
            return store.Caregivers.FirstOrDefault(x => x.Email == (string)body["emailId"]);
        }

        static string AgencyName(Store store, int agencyId)
        {
            return store.Agencies.FirstOrDefault(x => x.Id == agencyId)?.Name ?? "";
        }

        /// <summary>The agencies the caregiver is linked to (homeAgencyLinks, else the caregiver's own agency).</summary>
        static Agency[] Links(Store store, Caregiver caregiver)
        {
            if (caregiver == null)
            {
                return new Agency[0];
            }
            var ids = store.Collection("homeAgencyLinks").Where(x => (int)x["caregiverId"] == caregiver.Id).Select(x => (int)x["agencyId"]).DefaultIfEmpty(caregiver.AgencyId);
            return store.Agencies.Where(x => ids.Contains(x.Id)).ToArray();
        }

        /// <summary>The message with this id from one party to the other, each named as the app names it ("agency-1" or a link "11-1").</summary>
        static Message MessageOf(Store store, string messageId, string fromIdentifier, string toIdentifier)
        {
            return store.Messages.FirstOrDefault(x => x.Id.ToString() == messageId && Party(x.FromType, x.FromId, x.ToId) == fromIdentifier && Party(x.ToType, x.ToId, x.FromId) == toIdentifier);
        }

        static string Party(string type, int id, int otherId)
        {
            return type == "agency" ? "agency-" + id : id + "-" + otherId;
        }

        /// <summary>fromDate and toDate as dates; a missing toDate gives an empty range.</summary>
        static Tuple<DateTime, DateTime> Range(JObject body)
        {
            DateTime.TryParseExact((string)body["fromDate"], DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var from);
            DateTime.TryParseExact((string)body["toDate"], DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var to);
            return Tuple.Create(from, to);
        }

        static DateTime Start(Store store, JObject period)
        {
            return store.At((int)period["startDayOffset"], (string)period["start"]);
        }

        static DateTime End(Store store, JObject period)
        {
            return store.At((int)period["endDayOffset"], (string)period["end"]);
        }
    }
}
