// Endpoints of the stand-in for the app's backend web API: a care receiver's invoices and invoice PDF data, the payment gateway (always unpaid), messages.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class CareReceiverInvoicesEndpoints
    {
        public static void MapCareReceiverInvoicesEndpoints(this WebApplication app, Store store)
        {
            // Invoices of a connection: {careClientUUID, loginUUID, clientLocationid} → Res_GetInvoiceList; none → 404.
            app.MapPost(Prefixes.Client + "/Invoice/getCreatedInvoiceByUUID", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var client = OwnClient(store, request, (string)body["careClientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                lock (store.Lock)
                {
                    var list = new JArray(store.Collection("careReceiverInvoices").Where(x => (int)x["clientId"] == client.Id).Select(x => Invoice(store, client, x)));
                    return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["responseMessage"] = list.Count > 0 ? "Invoices" : "No invoices found", ["dataList"] = list }, list.Count > 0 ? 200 : 404);
                }
            });

            // One invoice with its payments, for the PDF: {invoiceId, loginUUID}.
            app.MapPost(Prefixes.Client + "/Invoice/getInvoiceByInvoiceId", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    var invoice = store.Collection("careReceiverInvoices").FirstOrDefault(x => (string)x["invoiceId"] == (string)body["invoiceId"]);
                    var client = invoice == null ? null : OwnClient(store, request, (string)invoice["clientId"]);
                    if (client == null)
                    {
                        return Unauthorized(store, request);
                    }
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["dataList"] = new JArray(Invoice(store, client, invoice)) });
                }
            });

            // The care log of a period, for the PDF: {clientUUID, fromDate, toDate (MM-dd-yyyy), loginUUID} → the activities of the invoiced visits in it.
            app.MapPost(Prefixes.Client + "/CareLogWS/getClientsCareLog", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var client = OwnClient(store, request, (string)body["clientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                var from = DateTime.ParseExact((string)body["fromDate"], "MM-dd-yyyy", CultureInfo.InvariantCulture);
                var to = DateTime.ParseExact((string)body["toDate"], "MM-dd-yyyy", CultureInfo.InvariantCulture);
                lock (store.Lock)
                {
                    var visits = store.Collection("careReceiverInvoices").Where(x => (int)x["clientId"] == client.Id).SelectMany(x => x["lines"])
                        .Where(x => store.At((int)x["dayOffset"], null) >= from && store.At((int)x["dayOffset"], null) <= to).ToList();
                    var log = new JArray(visits.Select(x => new JObject
                    {
                        ["createdOn"] = Date(store, x, "yyyy-MM-dd"),
                        ["activityList"] = new JArray(x["activities"].Select(a => new JObject
                        {
                            ["appointmentId"] = (int)x["appointmentId"], ["activityName"] = (string)a, ["activityStatus"] = "Complete",
                            ["createdOn"] = Date(store, x, "yyyy-MM-dd"), ["employeeName"] = x["caregiverName"],
                        })),
                    }));
                    var signatures = new JArray(visits.Select(x => new JObject { ["appointmentId"] = x["appointmentId"], ["caregiverSignature"] = "", ["clientSignature"] = "" }));
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["careLogList"] = log, ["signatureList"] = signatures });
                }
            });

            // The payment gateway's page (a billing service): its stand-in takes no payment and answers unpaid; the invoice stays as it is.
            app.MapGet(Prefixes.Ext + "/web.payments.example/apps/view/payment/Payment.php", (HttpRequest request) =>
            {
                lock (store.Lock)
                {
                    var invoice = store.Collection("careReceiverInvoices").FirstOrDefault(x => (string)x["invoiceId"] == request.Query["invoiceId"].ToString());
                    var text = invoice == null ? "Unknown invoice" : "Payment not completed: invoice " + invoice["invoiceUniqueId"] + " is unpaid (" + invoice["paymentStatus"] + ")";
                    return Results.Content("<html><body><p>" + System.Net.WebUtility.HtmlEncode(text) + "</p></body></html>", "text/html");
                }
            });

            // Inbox or Outbox of a connection: {loginUUID, careClientUUID, boxType, clientId, clientIdentifier, patientIdentifier}.
            app.MapPost(Prefixes.Client + "/messages/specificMessages", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var client = OwnClient(store, request, (string)body["careClientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                var inbox = (string)body["boxType"] == "Inbox";
                lock (store.Lock)
                {
                    var list = new JArray(store.Messages
                        .Where(x => inbox ? x.ToType == "client" && x.ToId == client.Id : x.FromType == "client" && x.FromId == client.Id)
                        .OrderByDescending(x => x.SentAt).Select(x => Message(store, client, x)));
                    return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Messages", ["messageList"] = list });
                }
            });

            // Mark one received message read: {loginUUID, fromIdentifier, careClientUUID, messageId, clientIdentifier}.
            app.MapPost(Prefixes.Client + "/messages/messageMarkAsRead", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var client = OwnClient(store, request, (string)body["careClientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                var message = store.Messages.FirstOrDefault(x => x.Id.ToString() == (string)body["messageId"] && x.ToType == "client" && x.ToId == client.Id);
                if (message == null)
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No such message" }, 404);
                }
                store.Write(() => message.IsRead = true);
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Marked as read" });
            });

            // Send to the connection's agency: {loginUUID, messageTitle, message, careClientUUID, fromIdentifier, toIdentifier, sendBy, clientLocationId, attachment[]}.
            app.MapPost(Prefixes.Client + "/messages/sendMessageWithAttachment", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var client = OwnClient(store, request, (string)body["careClientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                var message = new Message
                {
                    Id = store.NextId(), FromType = "client", FromId = client.Id, ToType = "agency", ToId = client.AgencyId,
                    Subject = (string)body["messageTitle"], Body = (string)body["message"], SentAt = DateTime.Now, Time = DateTime.Now.ToString("HH:mm"),
                };
                store.Write(() =>
                {
                    store.Messages.Add(message);
                    foreach (var url in (body["attachment"] as JArray ?? new JArray()).Values<string>())
                    {
                        store.Collection("careReceiverMessageAttachments").Add(new JObject { ["messageId"] = message.Id, ["url"] = url });
                    }
                });
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Message sent" });
            });

            // Delete messages of the care receiver's boxes: {type, jwtToken, messageIdList[{messageId, fromIdentifier}]}.
            app.MapPost(Prefixes.Client + "/messages/deleteMessage", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var clients = OwnClients(store, request).Select(x => x.Id).ToList();
                var ids = (body["messageIdList"] as JArray ?? new JArray()).Select(x => (string)x["messageId"]).ToList();
                var removed = store.Write(() => store.Messages.RemoveAll(x => ids.Contains(x.Id.ToString())
                    && ((x.ToType == "client" && clients.Contains(x.ToId)) || (x.FromType == "client" && clients.Contains(x.FromId)))));
                return JsonReply.From(new JObject { ["ResponseCode"] = removed > 0 ? "102" : "104", ["ResponseMessage"] = removed + " deleted" });
            });
            // The agencies to call or give feedback to: {loginUUID, mobileNumber} → list of agencies with their numbers.
            app.MapPost(Prefixes.Client + "/CareContactInformation/getClientConnectedAgencyContactNo", async (HttpRequest request) =>
            {
                await JsonReply.ReadAsync(request);
                var clients = OwnClients(store, request);
                if (clients.Length == 0)
                {
                    return Unauthorized();
                }
                var list = new JArray(clients.Select(client =>
                {
                    var agency = store.Agencies.First(x => x.Id == client.AgencyId);
                    return new JObject
                    {
                        ["companyName"] = agency.Name, ["contactNo"] = agency.Phone, ["patientUUID"] = client.Id.ToString(), ["clientId"] = client.Id.ToString(),
                        ["FirstName"] = client.FirstName, ["LastName"] = client.LastName, ["imageUrl"] = Store.LogoUrl(request, agency),
                        ["contactList"] = new JArray(new JObject { ["contactNo"] = agency.Phone, ["extraString"] = "Office", ["companyName"] = agency.Name }),
                    };
                }));
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Agencies", ["list"] = list });
            });

            // Feedback to one agency: {loginUUID, clientUUID, likes, feedbackBy, clientName, issue, suggest, attachment[]}.
            app.MapPost(Prefixes.Client + "/FeedbackWS/addFeedbackCareHubApp", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var client = OwnClient(store, request, (string)body["clientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                store.Write(() => store.Collection("careReceiverFeedback").Add(new JObject
                {
                    ["clientId"] = client.Id, ["issue"] = body["issue"], ["suggest"] = body["suggest"], ["likes"] = body["likes"], ["feedbackBy"] = body["feedbackBy"],
                    ["createdOn"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), ["status"] = "Open",
                }));
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Feedback saved" });
            });

            // Past feedback of all the phone's connections: {mobileNo, loginUUID}; a reply is HTML.
            app.MapPost(Prefixes.Client + "/FeedbackWS/getFeedbackForCareHubApp", async (HttpRequest request) =>
            {
                await JsonReply.ReadAsync(request);
                var clients = OwnClients(store, request);
                if (clients.Length == 0)
                {
                    return Unauthorized();
                }
                lock (store.Lock)
                {
                    var list = new JArray(store.Collection("careReceiverFeedback").Where(x => clients.Any(c => c.Id == (int)x["clientId"])).Select(x => new JObject
                    {
                        ["Issue"] = x["issue"], ["Suggest"] = x["suggest"], ["Likes"] = x["likes"], ["CreatedOn"] = x["createdOn"] ?? Date(store, x, "yyyy-MM-dd"),
                        ["FeedbackStatus"] = x["status"], ["FeedbackResponse"] = x["reply"], ["RepliedOn"] = x["repliedDayOffset"] == null ? null : store.At((int)x["repliedDayOffset"], null).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                        ["FeedbackFrom"] = x["feedbackBy"], ["AgencyName"] = store.Agencies.First(a => a.Id == clients.First(c => c.Id == (int)x["clientId"]).AgencyId).Name,
                    }));
                    return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["dataList"] = list }, list.Count > 0 ? 200 : 404);
                }
            });
            // Caregivers the care receiver may invite: {careClientUUID (the receiver's id)} → those not yet connected or invited by him.
            app.MapPost(Prefixes.Client + "/CareClientRequestWS/getAllCaregiverList", async (HttpRequest request) =>
            {
                var receiver = Receiver(store, request, await JsonReply.ReadAsync(request));
                if (receiver == null)
                {
                    return Unauthorized();
                }
                lock (store.Lock)
                {
                    var taken = store.Collection("careReceiverCaregivers").Where(x => (int)x["careReceiverId"] == receiver.Id).Select(x => (int)x["caregiverId"])
                        .Concat(store.Collection("careCircleRequests").Where(x => (int)x["careReceiverId"] == receiver.Id && (string)x["fromType"] == "client" && x["caregiverId"]?.Type == JTokenType.Integer).Select(x => (int)x["caregiverId"])).ToList();
                    var list = new JArray(store.Caregivers.Where(x => !taken.Contains(x.Id)).Select(x => new JObject { ["FirstName"] = x.FirstName, ["LastName"] = x.LastName, ["ImageUrl"] = "", ["UUID"] = x.Id.ToString() }));
                    return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["dataList"] = list }, list.Count > 0 ? 200 : 404);
                }
            });

            // An invitation: to an app caregiver {careClientUUID, requestType "appuser", caregiverUUID}, or by the form
            // {careClientUUID, requestPersonEmailId, requestPersonMobileNo, requestPersonFirstName, requestPersonLastName, countryCode}.
            app.MapPost(Prefixes.Client + "/CareClientRequestWS/addCareClientRequest", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var receiver = Receiver(store, request, body);
                if (receiver == null)
                {
                    return Unauthorized();
                }
                var caregiver = store.Caregivers.FirstOrDefault(x => x.Id.ToString() == (string)body["caregiverUUID"]
                    || (!string.IsNullOrEmpty(x.PhoneNumber) && x.PhoneNumber == (string)body["requestPersonMobileNo"]) || (!string.IsNullOrEmpty(x.Email) && x.Email == (string)body["requestPersonEmailId"]));
                var invite = new JObject
                {
                    ["requestId"] = store.NextId(), ["careReceiverId"] = receiver.Id, ["caregiverId"] = caregiver?.Id, ["fromType"] = "client", ["status"] = "Pending",
                    ["firstName"] = caregiver?.FirstName ?? (string)body["requestPersonFirstName"], ["lastName"] = caregiver?.LastName ?? (string)body["requestPersonLastName"],
                    ["email"] = body["requestPersonEmailId"] ?? caregiver?.Email, ["mobileNo"] = body["requestPersonMobileNo"] ?? caregiver?.PhoneNumber,
                    ["countryCode"] = body["countryCode"] ?? caregiver?.CountryCode, ["createdOn"] = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                };
                store.Write(() => store.Collection("careCircleRequests").Add(invite));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Request sent" });
            });

            // Invitations sent and still pending: {careClientUUID}.
            app.MapPost(Prefixes.Client + "/CareClientRequestWS/getCareClientSendRequest", async (HttpRequest request) =>
            {
                var receiver = Receiver(store, request, await JsonReply.ReadAsync(request));
                if (receiver == null)
                {
                    return Unauthorized();
                }
                return Requests(store, receiver, "client", x => new JObject
                {
                    ["RequestId"] = x["requestId"], ["RequestPersonFirstName"] = x["firstName"], ["RequestPersonLastName"] = x["lastName"], ["RequestPersonEmailId"] = x["email"],
                    ["RequestPersonMobileNo"] = x["mobileNo"], ["RequestStatus"] = x["status"], ["RequestDate"] = x["createdOn"],
                });
            });

            // Cancel a sent invitation: {careClientUUID, requestId}.
            app.MapPost(Prefixes.Client + "/CareClientRequestWS/cancelCareClientRequest", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var receiver = Receiver(store, request, body);
                if (receiver == null)
                {
                    return Unauthorized();
                }
                var removed = store.Write(() => store.Collection("careCircleRequests").RemoveAll(x => (string)x["requestId"] == (string)body["requestId"] && (int)x["careReceiverId"] == receiver.Id && (string)x["fromType"] == "client"));
                return JsonReply.From(new JObject { ["responseCode"] = removed > 0 ? "102" : "104", ["responseMessage"] = removed > 0 ? "Request cancelled" : "No such request" }, removed > 0 ? 200 : 404);
            });

            // Invitations from caregivers, pending: {careClientUUID}.
            app.MapPost(Prefixes.Client + "/CareClientRequestWS/getCareClientReceiveRequestList", async (HttpRequest request) =>
            {
                var receiver = Receiver(store, request, await JsonReply.ReadAsync(request));
                if (receiver == null)
                {
                    return Unauthorized();
                }
                return Requests(store, receiver, "caregiver", x => new JObject
                {
                    ["RequestId"] = x["requestId"], ["FirstName"] = x["firstName"], ["LastName"] = x["lastName"], ["RequestStatus"] = x["status"],
                    ["RequestReceiveDate"] = x["createdOn"], ["RequestUUID"] = (string)x["caregiverId"],
                });
            });

            // Accept a caregiver's invitation: {careClientUUID, requestId, caregiverUUID} → the caregiver becomes a connection.
            app.MapPost(Prefixes.Client + "/CareClientRequestWS/acceptConnectRequestByCareClient", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var receiver = Receiver(store, request, body);
                if (receiver == null)
                {
                    return Unauthorized();
                }
                var accepted = store.Write(() =>
                {
                    var invite = store.Collection("careCircleRequests").FirstOrDefault(x => (string)x["requestId"] == (string)body["requestId"] && (int)x["careReceiverId"] == receiver.Id
                        && (string)x["fromType"] == "caregiver" && (string)x["status"] == "Pending");
                    if (invite == null)
                    {
                        return false;
                    }
                    invite["status"] = "Accepted";
                    store.Collection("careReceiverCaregivers").Add(new JObject { ["careReceiverId"] = receiver.Id, ["caregiverId"] = invite["caregiverId"], ["careClientUUID"] = store.NextId().ToString() });
                    return true;
                });
                return JsonReply.From(new JObject { ["responseCode"] = accepted ? "102" : "104", ["responseMessage"] = accepted ? "Connected" : "No such request" }, accepted ? 200 : 404);
            });
            // Training video topics of an app: {loginUUID, jwtToken, type "Care Cruiser"} → list of tiles.
            app.MapPost(Prefixes.Client + "/VideoLinkWS/getVideoLinkTopics", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    var list = new JArray(store.Collection("careReceiverVideoTopics").Where(x => (string)x["type"] == (string)body["type"])
                        .Select(x => new JObject { ["id"] = x["id"], ["topicName"] = x["topicName"], ["imgLink"] = x["imgLink"] }));
                    return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["list"] = list });
                }
            });
            // Fall-risk and other events of a connection: {loginUUID, careClientUUID}.
            app.MapPost(Prefixes.Client + "/CareClientEventsInformationWS/getCareClientEventsInformationBO", async (HttpRequest request) =>
            {
                var client = OwnClient(store, request, (string)(await JsonReply.ReadAsync(request))["careClientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                lock (store.Lock)
                {
                    var list = new JArray(store.Collection("careReceiverEvents").Where(x => (int)x["clientId"] == client.Id).Select(x => new JObject(((JObject)x).Properties().Where(p => p.Name != "clientId")) { ["careClientUUID"] = client.Id.ToString() }));
                    return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["list"] = list });
                }
            });

            // Vitals the caregivers recorded in the period: {loginUUID, careClientUUID, startDate, endDate (MM-dd-yyyy), userType} → one entry with every reading.
            app.MapPost(Prefixes.Client + "/VitalsWS/getShiftVitalsByCareClientUUIDForApp", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var client = OwnClient(store, request, (string)body["careClientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                var readings = new JArray(Recorded(store, client, "vitals", body).Select(r => new JObject
                {
                    ["appointmentId"] = r.Item2["appointmentId"], ["startDate"] = r.Item1.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), ["CreatedOn"] = r.Item1.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                    ["weight"] = r.Item2["weight"], ["highBloodPressure"] = r.Item2["highBloodPressure"], ["lowBloodPressure"] = r.Item2["lowBloodPressure"], ["BloodGluocse"] = r.Item2["bloodGlucose"],
                    ["respiration"] = r.Item2["respirations"], ["pulse"] = r.Item2["pulse"], ["temperature"] = r.Item2["temperature"],
                }));
                var entry = new JObject { ["CreateAlertAtBPSys"] = "140", ["CreateAlertAtBPDia"] = "90", ["CreateAlertWhenPulseGreterThan"] = "100", ["CreateAlertWhenPulseLessThan"] = "50", ["shiftVitals"] = readings };
                return JsonReply.From(new JObject { ["responseCode"] = readings.Count > 0 ? "102" : "104", ["dataList"] = readings.Count > 0 ? new JArray(entry) : new JArray() });
            });

            // Mood, sleep, meal or hydration by day: {loginUUID, careClientUUID, startDate, endDate, tabName overallmood|sleepquality|meal|hydration}.
            app.MapPost(Prefixes.Client + "/WellnessWS/getWellnessDataByDate", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var client = OwnClient(store, request, (string)body["careClientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                var tab = ((string)body["tabName"] ?? "").ToLowerInvariant();
                var kind = tab == "meal" || tab == "hydration" ? "intake" : "wellness";
                var field = tab == "overallmood" ? "overAllMood" : tab == "sleepquality" ? "sleepQuality" : tab == "meal" ? "meal" : "waterValue";
                var list = new JArray(Recorded(store, client, kind, body).Where(r => !string.IsNullOrEmpty((string)r.Item2[field])).Select(r => new JObject
                {
                    [tab == "overallmood" ? "overAllMood" : tab == "sleepquality" ? "sleepQuality" : tab] = r.Item2[field],
                    ["createOn"] = r.Item1.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), ["createdBy"] = r.Item2["caregiverName"] ?? "Maria Lopez",
                }));
                return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["list"] = list });
            });

            // Activities by day: {..., tabName "activity"} → moodList of the activities done.
            app.MapPost(Prefixes.Client + "/WellnessWS/getWellnessPhysicalActivity", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var client = OwnClient(store, request, (string)body["careClientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                var list = new JArray(Recorded(store, client, "wellness", body).Where(r => !string.IsNullOrEmpty((string)r.Item2["activity"])).Select(r =>
                {
                    var names = ((string)r.Item2["activity"]).Split('~');
                    var flags = ((string)r.Item2["activityStatus"] ?? "").Split('~');
                    return new JObject { ["createOn"] = r.Item1.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), ["moodList"] = new JArray(names.Where((n, i) => n != "" && (i >= flags.Length || flags[i] != "0" && flags[i] != "false"))) };
                }));
                return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["list"] = list });
            });

            // Pain by day: {..., patientId, tabName "pain"} → datalist of days with their painList.
            app.MapPost(Prefixes.Client + "/ActivityPain/getActivityPainBetweenDates", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var client = OwnClient(store, request, (string)body["careClientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                var list = new JArray(Recorded(store, client, "pain", body).Select(r =>
                {
                    var pain = (JObject)r.Item2.DeepClone();
                    pain["createdOn"] = r.Item1.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    return new JObject { ["Date"] = r.Item1.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), ["painList"] = new JArray(pain) };
                }));
                return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["datalist"] = list });
            });
            // Reminders the agency posted for a connection: {careClientUUID, jwtToken, logInUUID}.
            app.MapPost(Prefixes.Client + "/CareClientRemindersWS/getCareClientRemindersForApp", async (HttpRequest request) =>
            {
                var client = OwnClient(store, request, (string)(await JsonReply.ReadAsync(request))["careClientUUID"]);
                if (client == null)
                {
                    return Unauthorized(store, request);
                }
                lock (store.Lock)
                {
                    var list = new JArray(store.Collection("careReceiverReminders").Where(x => (int)x["clientId"] == client.Id).Select(x => new JObject
                    {
                        ["taskId"] = x["taskId"], ["taskName"] = x["taskName"], ["taskStatus"] = x["taskStatus"], ["agencyName"] = store.Agencies.First(a => a.Id == client.AgencyId).Name,
                        ["createdOn"] = store.At((int)x["dayOffset"], (string)x["time"]).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                    }));
                    return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["dataList"] = list }, list.Count > 0 ? 200 : 404);
                }
            });

            // Mark a reminder done or not: {taskId, reason, taskStatus "Completed"|"Incompleted", logInUUID}.
            app.MapPost(Prefixes.Client + "/CareClientRemindersWS/updateCareClientReminder", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var clients = OwnClients(store, request).Select(x => x.Id).ToList();
                var reminder = store.Write(() =>
                {
                    var found = store.Collection("careReceiverReminders").FirstOrDefault(x => (string)x["taskId"] == (string)body["taskId"] && clients.Contains((int)x["clientId"]));
                    if (found != null)
                    {
                        found["taskStatus"] = ((string)body["taskStatus"] ?? "").ToLowerInvariant();
                        found["reason"] = body["reason"];
                    }
                    return found;
                });
                return reminder == null ? Unauthorized(store, request) : JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Reminder updated" });
            });
        }

        // The records of a shift collection (vitals, wellness, intake, pain: one per appointmentId, as the caregiver saved them)
        // for the client's shifts in the body's startDate..endDate, with the shift's date; seeded history records carry clientId and dayOffset instead.
        static System.Collections.Generic.List<Tuple<DateTime, JObject>> Recorded(Store store, Client client, string collection, JObject body)
        {
            DateTime.TryParseExact((string)body["startDate"], "MM-dd-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var from);
            if (!DateTime.TryParseExact((string)body["endDate"], "MM-dd-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var to))
            {
                to = DateTime.MaxValue.Date;
            }
            lock (store.Lock)
            {
                return store.Collection(collection).Select(x =>
                {
                    var shift = store.Shifts.FirstOrDefault(s => s.Id.ToString() == (string)x["appointmentId"] && s.ClientId == client.Id);
                    var when = shift != null ? shift.StartTime : x["dayOffset"] != null && (int?)x["clientId"] == client.Id ? store.At((int)x["dayOffset"], "09:00") : (DateTime?)null;
                    return when == null ? null : Tuple.Create(when.Value, x);
                }).Where(r => r != null && r.Item1.Date >= from && r.Item1.Date <= to).OrderBy(r => r.Item1).ToList();
            }
        }

        // The care receiver of the session, if the body's careClientUUID is his own id; else null.
        static CareReceiver Receiver(Store store, HttpRequest request, JObject body)
        {
            var session = StartEndpoints.Session(store, request);
            return session == null || (string)session["userType"] != "Client" || (string)session["userId"] != (string)body["careClientUUID"] ? null
                : store.CareReceivers.FirstOrDefault(x => x.Id == (int)session["userId"]);
        }

        // The receiver's pending invitations of one direction (fromType) as the app's list; none → 404.
        static IResult Requests(Store store, CareReceiver receiver, string fromType, Func<JObject, JObject> shape)
        {
            lock (store.Lock)
            {
                var list = new JArray(store.Collection("careCircleRequests").Where(x => (int)x["careReceiverId"] == receiver.Id && (string)x["fromType"] == fromType && (string)x["status"] == "Pending").Select(shape));
                return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["dataList"] = list }, list.Count > 0 ? 200 : 404);
            }
        }

        // No valid session → 401 (the app logs out); a connection that is not one of the session's clients → 404.
        static IResult Unauthorized(Store store = null, HttpRequest request = null)
        {
            if (store != null && OwnClients(store, request).Length > 0)
            {
                return JsonReply.From(new JObject { ["responseCode"] = "104", ["ResponseCode"] = "104", ["responseMessage"] = "No such connection", ["dataList"] = new JArray(), ["messageList"] = new JArray() }, 404);
            }
            return JsonReply.From(new JObject { ["responseCode"] = "401", ["ResponseCode"] = "401", ["responseMessage"] = "Session expired" }, StatusCodes.Status401Unauthorized);
        }

        /// <summary>The clients (one per agency) of the care receiver whose session the request carries.</summary>
        public static Client[] OwnClients(Store store, HttpRequest request)
        {
            var session = StartEndpoints.Session(store, request);
            var receiver = session == null || (string)session["userType"] != "Client" ? null : store.CareReceivers.FirstOrDefault(x => x.Id == (int)session["userId"]);
            return receiver == null ? new Client[0] : store.Clients.Where(x => x.Phone == receiver.PhoneNumber).ToArray();
        }

        /// <summary>The client with this careClientUUID (the client id, as getAgencies gives it), if it is the session's own; else null.</summary>
        public static Client OwnClient(Store store, HttpRequest request, string careClientUUID)
        {
            return OwnClients(store, request).FirstOrDefault(x => x.Id.ToString() == careClientUUID);
        }

        static string Date(Store store, JToken record, string format)
        {
            return store.At((int)record["dayOffset"], null).ToString(format, CultureInfo.InvariantCulture);
        }

        // An invoice record of careReceiverInvoices as the app's InvoiceList: day offsets become dates, lines become invoiceCareClient.
        static JObject Invoice(Store store, Client client, JObject x)
        {
            return new JObject
            {
                ["invoiceId"] = x["invoiceId"], ["invoiceUniqueId"] = x["invoiceUniqueId"], ["patientId"] = client.Id.ToString(),
                ["patientName"] = client.FirstName + " " + client.LastName, ["total"] = x["total"], ["subTotal"] = x["total"],
                ["paymentStatus"] = x["paymentStatus"], ["remainAmmount"] = x["remainAmmount"], ["paymentMade"] = x["paymentMade"],
                ["fromDate"] = store.At((int)x["fromDayOffset"], null).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["toDate"] = store.At((int)x["toDayOffset"], null).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["createdDate"] = store.At((int)x["toDayOffset"] + 1, null).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["invoiceCareClient"] = new JArray(x["lines"].Select(l => new JObject
                {
                    ["appointmentId"] = l["appointmentId"], ["caregiverName"] = l["caregiverName"], ["dates"] = Date(store, l, "yyyy-MM-dd"),
                    ["toDate"] = Date(store, l, "yyyy-MM-dd"), ["time"] = l["start"] + " - " + l["end"], ["unit"] = l["unit"], ["rate"] = l["rate"],
                    ["total"] = l["total"], ["callTypeDescription"] = l["service"],
                })),
                ["invoicePaymentChequeList"] = new JArray((x["payments"] ?? new JArray()).Select(p => new JObject
                {
                    ["paymentDate"] = Date(store, p, "yyyy-MM-dd"), ["paymentMade"] = p["paymentMade"], ["paidAmount"] = p["paidAmount"], ["referranceNumber"] = p["referranceNumber"],
                })),
            };
        }

        // A message of the store as the app's JsonResponseSendMsgList, with its attachments as the JSON array text the details pages parse.
        static JObject Message(Store store, Client client, Message x)
        {
            var sender = x.FromType == "agency" ? store.Agencies.FirstOrDefault(a => a.Id == x.FromId)?.Name
                : x.FromType == "caregiver" ? store.Caregivers.Where(c => c.Id == x.FromId).Select(c => c.FirstName + " " + c.LastName).FirstOrDefault()
                : client.FirstName + " " + client.LastName;
            var urls = store.Collection("careReceiverMessageAttachments").Where(a => (int)a["messageId"] == x.Id).Select(a => new JObject { ["url"] = a["url"] }).ToList();
            return new JObject
            {
                ["messageId"] = x.Id.ToString(), ["messageTitle"] = x.Subject, ["message"] = x.Body, ["senderName"] = sender,
                ["messageFrom"] = x.FromType == "client" ? store.Agencies.FirstOrDefault(a => a.Id == x.ToId)?.Name : sender,
                ["createdOn"] = x.SentAt.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), ["time"] = x.SentAt.ToString("hh:mm tt", CultureInfo.InvariantCulture),
                ["isView"] = x.IsRead ? "yes" : "no", ["patientId"] = client.Id.ToString(), ["sendBy"] = sender,
                ["messageAttachment"] = urls.Count > 0 ? new JArray(new JObject { ["url"] = new JArray(urls).ToString(Newtonsoft.Json.Formatting.None) }) : null,
            };
        }
    }
}
