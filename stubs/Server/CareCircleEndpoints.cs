// Caregiver care circle endpoints of the stand-in for the app's backend web API: connections, agency info, invites sent and received.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class CareCircleEndpoints
    {
        // Invites of both sides are kept in careCircleRequests (requestId, careReceiverId (0 for a person
        // with no account), caregiverId, fromType "caregiver"/"client", status "Pending"/"Accepted", createdOn,
        // and the caregiver side's firstName, lastName, email, mobileNo, countryCode); a caregiver's invite
        // also keeps the invited person's as receiverFirstName, receiverLastName, … An accepted one makes a
        // careReceiverCaregivers link: the receiver becomes the caregiver's independent client.
        public static void MapCareCircleEndpoints(this WebApplication app, Store store)
        {
            // Connections: {caregiverUUID, jwtToken} → the linked agencies and the independent clients; none → 404.
            Post(app, store, "CaregiverRequestWS/getCaregiverConnectionList", (caregiver, body) =>
            {
                var agencies = Agencies(store, caregiver).Select(x => new JObject
                {
                    ["FirstName"] = x.Name, ["LastName"] = "", ["MobileNo"] = x.Phone, ["EmailId"] = x.Email, ["clientImageUrl"] = "",
                    ["CareClientConnectUUID"] = x.Id.ToString(), ["type"] = "Agency",
                });
                var clients = store.Collection("careReceiverCaregivers").Where(x => (int)x["caregiverId"] == caregiver.Id).Select(link =>
                {
                    var receiver = store.CareReceivers.First(x => x.Id == (int)link["careReceiverId"]);
                    return new JObject
                    {
                        ["FirstName"] = receiver.FirstName, ["LastName"] = receiver.LastName, ["MobileNo"] = receiver.PhoneNumber, ["EmailId"] = receiver.Email,
                        ["clientImageUrl"] = "", ["CareClientConnectUUID"] = link["careClientUUID"], ["type"] = "Independent",
                    };
                });
                var list = new JArray(agencies.Concat(clients));
                return JsonReply.From(new JObject { ["responseMessage"] = list.Count > 0 ? "Connections" : "No connections", ["dataList"] = list }, list.Count > 0 ? 200 : 404);
            });

            // A connected agency's details: {loginUUID, jwtToken, uuid (the agency's id)} → list; not one of the caregiver's agencies → 404.
            Post(app, store, "CaregiverContactInformation/getConnectedAgencyInfoByUUID", (caregiver, body) =>
            {
                var list = new JArray(Agencies(store, caregiver).Where(x => x.Id.ToString() == (string)body["uuid"]).Select(x =>
                {
                    var parts = (x.Address ?? "").Split(", ");
                    var stateZip = parts.Length > 2 ? parts[2].Split(' ') : new string[0];
                    return new JObject
                    {
                        ["CompanyName"] = x.Name, ["ContactNo"] = x.Phone, ["EmailId"] = x.Email, ["Address"] = parts[0], ["AddressLine"] = "",
                        ["City"] = parts.Length > 1 ? parts[1] : "", ["State"] = stateZip.FirstOrDefault(), ["Zip"] = stateZip.Skip(1).FirstOrDefault(), ["Country"] = "USA",
                        ["LogoImage"] = "", ["ClientId"] = x.Id.ToString(), ["Name"] = x.Name,
                    };
                }));
                return JsonReply.From(new JObject { ["responseMessage"] = list.Count > 0 ? "Agency" : "No such agency", ["list"] = list }, list.Count > 0 ? 200 : 404);
            });

            // Care receivers to suggest: {jwtToken, caregiverUUID} → those with a public profile, not connected or invited either way; none → 404.
            Post(app, store, "CaregiverRequestWS/getPublicCareClientList", (caregiver, body) =>
            {
                var taken = store.Collection("careReceiverCaregivers").Where(x => (int)x["caregiverId"] == caregiver.Id).Select(x => (int)x["careReceiverId"])
                    .Concat(Requests(store, caregiver, null).Select(x => (int)x["careReceiverId"])).ToList();
                var hidden = store.Collection("careReceiverProfiles").Where(x => string.Equals((string)x["ProfileAccess"], "false", StringComparison.OrdinalIgnoreCase)).Select(x => (int)x["careReceiverId"]).ToList();
                var list = new JArray(store.CareReceivers.Where(x => !taken.Contains(x.Id) && !hidden.Contains(x.Id))
                    .Select(x => new JObject { ["FirstName"] = x.FirstName, ["LastName"] = x.LastName, ["ImageUrl"] = "", ["UUID"] = x.Id.ToString() }));
                return JsonReply.From(new JObject { ["responseMessage"] = list.Count > 0 ? "Users" : "No users found", ["dataList"] = list }, list.Count > 0 ? 200 : 404);
            });

            // An invite: to an app user {requestType "appuser", careClientUUID (the receiver's id)}, or by the form
            // {requestPersonEmailId, requestPersonMobileNo, requestPersonFirstName, requestPersonLastName, countryCode}; no such app user → 404.
            Post(app, store, "CaregiverRequestWS/addCaregiverRequest", (caregiver, body) =>
            {
                var appUser = (string)body["requestType"] == "appuser";
                var receiver = store.CareReceivers.FirstOrDefault(x => appUser ? x.Id.ToString() == (string)body["careClientUUID"]
                    : (!string.IsNullOrEmpty(x.PhoneNumber) && x.PhoneNumber == (string)body["requestPersonMobileNo"]) || (!string.IsNullOrEmpty(x.Email) && x.Email == (string)body["requestPersonEmailId"]));
                if (appUser && receiver == null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such user" }, 404);
                }
                store.Collection("careCircleRequests").Add(new JObject
                {
                    ["requestId"] = store.NextId(), ["careReceiverId"] = receiver?.Id ?? 0, ["caregiverId"] = caregiver.Id, ["fromType"] = "caregiver", ["status"] = "Pending",
                    ["firstName"] = caregiver.FirstName, ["lastName"] = caregiver.LastName, ["email"] = caregiver.Email, ["mobileNo"] = caregiver.PhoneNumber, ["countryCode"] = caregiver.CountryCode,
                    ["receiverFirstName"] = appUser ? receiver.FirstName : (string)body["requestPersonFirstName"], ["receiverLastName"] = appUser ? receiver.LastName : (string)body["requestPersonLastName"],
                    ["receiverEmail"] = appUser ? receiver.Email : (string)body["requestPersonEmailId"], ["receiverMobileNo"] = appUser ? receiver.PhoneNumber : (string)body["requestPersonMobileNo"],
                    ["receiverCountryCode"] = appUser ? receiver.CountryCode : (string)body["countryCode"], ["createdOn"] = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                });
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Request sent" });
            });

            // Invites sent and still pending: {jwtToken, caregiverUUID}.
            Post(app, store, "CaregiverRequestWS/getCaregiverSendRequest", (caregiver, body) => JsonReply.From(new JObject
            {
                ["responseMessage"] = "Sent requests",
                ["dataList"] = new JArray(Requests(store, caregiver, "caregiver").Select(x => new JObject
                {
                    ["RequestId"] = x["requestId"], ["RequestPersonFirstName"] = x["receiverFirstName"], ["RequestPersonLastName"] = x["receiverLastName"], ["RequestPersonEmailId"] = x["receiverEmail"],
                    ["RequestPersonMobileNo"] = x["receiverMobileNo"], ["RequestStatus"] = x["status"], ["RequestDate"] = x["createdOn"],
                })),
            }));

            // Withdraw a sent invite: {jwtToken, caregiverUUID, requestId}; not a pending one of the caregiver's → 404.
            Post(app, store, "CaregiverRequestWS/cancelCaregiverRequest", (caregiver, body) =>
            {
                var invite = Requests(store, caregiver, "caregiver").FirstOrDefault(x => (string)x["requestId"] == (string)body["requestId"]);
                store.Collection("careCircleRequests").Remove(invite);
                return JsonReply.From(new JObject { ["responseMessage"] = invite != null ? "Request cancelled" : "No such request" }, invite != null ? 200 : 404);
            });

            // Invites from care receivers, pending: {jwtToken, caregiverUUID}; the names are the sender's.
            Post(app, store, "CaregiverRequestWS/getCaregiverReceiveRequestList", (caregiver, body) => JsonReply.From(new JObject
            {
                ["responseMessage"] = "Received requests",
                ["dataList"] = new JArray(Requests(store, caregiver, "client").Select(x =>
                {
                    var receiver = store.CareReceivers.FirstOrDefault(r => r.Id == (int)x["careReceiverId"]);
                    return new JObject
                    {
                        ["RequestId"] = x["requestId"], ["FirstName"] = receiver?.FirstName, ["LastName"] = receiver?.LastName, ["RequestStatus"] = x["status"],
                        ["RequestReceiveDate"] = x["createdOn"], ["RequestUUID"] = x["careReceiverId"].ToString(),
                    };
                })),
            }));

            // Accept a care receiver's invite: {jwtToken, caregiverUUID, requestId} → the receiver becomes an independent client; no such pending invite → 404.
            Post(app, store, "CaregiverRequestWS/acceptConnectRequestByCaregiver", (caregiver, body) =>
            {
                var invite = Requests(store, caregiver, "client").FirstOrDefault(x => (string)x["requestId"] == (string)body["requestId"]);
                if (invite == null)
                {
                    return JsonReply.From(new JObject { ["responseMessage"] = "No such request" }, 404);
                }
                invite["status"] = "Accepted";
                store.Collection("careReceiverCaregivers").Add(new JObject { ["careReceiverId"] = invite["careReceiverId"], ["caregiverId"] = caregiver.Id, ["careClientUUID"] = store.NextId().ToString() });
                return JsonReply.From(new JObject { ["responseMessage"] = "Connected" });
            });
        }

        /// <summary>The caregiver's pending invites from one side (fromType), or from both when null.</summary>
        static JObject[] Requests(Store store, Caregiver caregiver, string fromType)
        {
            return store.Collection("careCircleRequests").Where(x => (int?)x["caregiverId"] == caregiver.Id && (string)x["status"] == "Pending" && (fromType == null || (string)x["fromType"] == fromType)).ToArray();
        }

        /// <summary>The agencies the caregiver is linked to (homeAgencyLinks, else the caregiver's own agency).</summary>
        static Agency[] Agencies(Store store, Caregiver caregiver)
        {
            var ids = store.Collection("homeAgencyLinks").Where(x => (int)x["caregiverId"] == caregiver.Id).Select(x => (int)x["agencyId"]).DefaultIfEmpty(caregiver.AgencyId);
            return store.Agencies.Where(x => ids.Contains(x.Id)).ToArray();
        }

        /// <summary>
        /// A POST under the caregiver prefix, answered under the store's lock for the caregiver whose session
        /// token (jwtToken) it carries with his caregiverUUID or loginUUID; anything else → 401.
        /// </summary>
        static void Post(WebApplication app, Store store, string path, Func<Caregiver, JObject, IResult> answer)
        {
            app.MapPost(Prefixes.Api + "/" + path, async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    var token = (string)body["jwtToken"];
                    var session = store.Collection("startSessions").FirstOrDefault(x => (string)x["token"] == token && !string.IsNullOrEmpty(token) && (string)x["userType"] == "Caregiver");
                    var caregiver = session == null ? null : store.Caregivers.FirstOrDefault(x => x.Id == (int)session["userId"] && x.Id.ToString() == (string)(body["caregiverUUID"] ?? body["loginUUID"]));
                    if (caregiver == null)
                    {
                        return JsonReply.From(new JObject { ["responseCode"] = "401", ["responseMessage"] = "Session expired" }, StatusCodes.Status401Unauthorized);
                    }
                    return answer(caregiver, body);
                }
            });
        }
    }
}
