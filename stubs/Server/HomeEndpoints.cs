// Endpoints of the stand-in for the app's backend web API: the caregiver's home, profile, agency links, care points, certificates, documents, applied jobs.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    /// <summary>
    /// Registers JSON handlers on the app that read the body with JsonReply.ReadAsync, find the
    /// caregiver by phone, by email or by a "caregiverId-agencyId" uuid, and answer with string
    /// response codes, "102" for success. Handlers that aggregate over collections take store.Lock,
    /// and changes go through store.Write. The Links and Points helpers expect the caller to hold
    /// that lock. Care points are summed from homeCarePoints. Redemptions live in homeRedemptions,
    /// keyed by the uuid string, and a request is refused with "114" while an unapproved one exists
    /// for that uuid.
    /// </summary>
    public static class HomeEndpoints
    {
        public static void MapHomeEndpoints(this WebApplication app, Store store)
        {
            // Is the phone linked to an agency: {loginUUID, email, mobilePhone} → "102" linked, "101" not.
            app.MapPost(Prefixes.Api + "/CaregiverContactInformation/checkCaregiverAgencyConnection", async (HttpRequest request) =>
            {
                var caregiver = ByPhone(store, (string)(await JsonReply.ReadAsync(request))["mobilePhone"]);
                var linked = caregiver != null && store.Agencies.Any(x => x.Id == caregiver.AgencyId);
                return JsonReply.From(new JObject { ["ResponseCode"] = linked ? "102" : "101", ["ResponseMessage"] = linked ? "Connected" : "Not connected with any agency" });
            });

            // Home counters: {emailId, mobileNumber, date} → dataList of unread messages, open shifts, new reminders.
            app.MapPost(Prefixes.Api + "/CaregiverSummaryWS/getCaregiverSummary", async (HttpRequest request) =>
            {
                var caregiver = ByPhone(store, (string)(await JsonReply.ReadAsync(request))["mobileNumber"]);
                if (caregiver == null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No caregiver" });
                }
                lock (store.Lock)
                {
                    var summary = new JObject
                    {
                        ["unreadMessageCount"] = store.Messages.Count(x => x.ToType == "caregiver" && x.ToId == caregiver.Id && !x.IsRead).ToString(),
                        ["openShiftCount"] = store.Shifts.Count(x => x.CaregiverId == 0 && x.AgencyId == caregiver.AgencyId && x.StartTime >= DateTime.Today).ToString(),
                        ["newRemindersCount"] = store.Collection("reminders").Count(x => (int?)x["caregiverId"] == caregiver.Id && (bool?)x["isNew"] != false).ToString(),
                    };
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["dataList"] = new JArray(summary) });
                }
            });

            // Hours and points per linked agency for a week: {emailId, jwtToken, fromDate, toDate} (MM-dd-yyyy).
            app.MapPost(Prefixes.Api + "/Shift/getCaregiverWorkedHours", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var caregiver = store.Caregivers.FirstOrDefault(x => x.Email == (string)body["emailId"]);
                if (caregiver == null || !DateTime.TryParseExact((string)body["fromDate"], "MM-dd-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var from)
                    || !DateTime.TryParseExact((string)body["toDate"], "MM-dd-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var to))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No caregiver or dates" });
                }
                lock (store.Lock)
                {
                    var list = new JArray(Links(store, caregiver).Select(link =>
                    {
                        var shifts = store.Shifts.Where(x => x.CaregiverId == caregiver.Id && x.AgencyId == (int)link["agencyId"] && x.StartTime.Date >= from && x.StartTime.Date <= to).ToList();
                        return new JObject
                        {
                            ["CompanyName"] = store.Agencies.First(x => x.Id == (int)link["agencyId"]).Name,
                            ["scheduledHour"] = shifts.Sum(x => (x.EndTime - x.StartTime).TotalHours).ToString(CultureInfo.InvariantCulture),
                            ["workedHour"] = shifts.Where(x => x.Status == "Completed").Sum(x => (x.EndTime - x.StartTime).TotalHours).ToString(CultureInfo.InvariantCulture),
                            ["carePoints"] = Points(store, caregiver.Id, (int)link["agencyId"]).ToString(CultureInfo.InvariantCulture),
                            ["HrStatus"] = link["hrStatus"],
                            ["CaregiverUUID"] = caregiver.Id.ToString(),
                        };
                    }));
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["list"] = list });
                }
            });

            // Save the profile: {email, mobilePhone, firstName, lastName, address, addressLine, city, state, postalCode, workFor, profileAccess, ...};
            // "109" when the email belongs to another phone; a changed email waits for verification again.
            app.MapPost(Prefixes.Api + "/CaregiverContactInformation/addCgEmailIdFromApp", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var caregiver = ByPhone(store, (string)body["mobilePhone"]);
                var email = (string)body["email"];
                var other = store.Caregivers.FirstOrDefault(x => x != caregiver && string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase));
                if (caregiver == null || other != null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = caregiver == null ? "104" : "109", ["responseMessage"] = "Email not saved", ["oldMobileNo"] = other?.PhoneNumber });
                }
                store.Write(() =>
                {
                    caregiver.EmailVerified &= string.Equals(caregiver.Email, email, StringComparison.OrdinalIgnoreCase);
                    caregiver.Email = email;
                    caregiver.FirstName = (string)body["firstName"];
                    caregiver.LastName = (string)body["lastName"];
                    var profiles = store.Collection("homeProfiles");
                    profiles.RemoveAll(x => (int)x["caregiverId"] == caregiver.Id);
                    body["caregiverId"] = caregiver.Id;
                    profiles.Add(body);
                });
                if (!caregiver.EmailVerified)
                {
                    // The verification mail is a stand-in: its link is printed, as the SMS code is.
                    Console.WriteLine($"Email to {email}: {request.Scheme}://{request.Host}{Prefixes.Api}/CaregiverContactInformation/verifyCgEmail?caregiverId={caregiver.Id}");
                }
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Email saved" });
            });

            // The link of the verification mail: marks that caregiver's email verified.
            app.MapGet(Prefixes.Api + "/CaregiverContactInformation/verifyCgEmail", (int caregiverId) =>
            {
                var caregiver = store.Caregivers.FirstOrDefault(x => x.Id == caregiverId);
                if (caregiver == null)
                {
                    return Results.NotFound("No caregiver with this id");
                }
                store.Write(() => caregiver.EmailVerified = true);
                return Results.Text("Email verified");
            });

            // Is the email verified: {email, mobilePhone, jwtToken} → "102" verified, "104" not yet.
            app.MapPost(Prefixes.Api + "/CaregiverContactInformation/checkIsCgEmailVerified", async (HttpRequest request) =>
            {
                var caregiver = ByPhone(store, (string)(await JsonReply.ReadAsync(request))["mobilePhone"]);
                var verified = caregiver != null && caregiver.EmailVerified;
                return JsonReply.From(new JObject { ["responseCode"] = verified ? "102" : "104", ["responseMessage"] = verified ? "Email verified" : "Email not verified" });
            });

            // The caregiver's connected agencies with their phone numbers: {jwtToken, email} → ResponseCode "102", list.
            app.MapPost(Prefixes.Api + "/CaregiverContactInformation/getConnectedAgencyContactNo", async (HttpRequest request) =>
            {
                var email = (string)(await JsonReply.ReadAsync(request))["email"];
                var caregiver = store.Caregivers.FirstOrDefault(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase));
                if (caregiver == null)
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No caregiver with this email" });
                }
                lock (store.Lock)
                {
                    var list = new JArray(Links(store, caregiver).Select(link => store.Agencies.First(x => x.Id == (int)link["agencyId"])).Select(agency => new JObject
                    {
                        // Her UUID at another linked agency is the link "{caregiverId}-{agencyId}", so the pages that choose an agency can tell them apart.
                        ["caregiverId"] = agency.Id == caregiver.AgencyId ? caregiver.Id.ToString() : caregiver.Id + "-" + agency.Id, ["clientLocation"] = agency.Id.ToString(), ["companyName"] = agency.Name, ["contactNo"] = agency.Phone, ["imageUrl"] = Store.LogoUrl(request, agency),
                        ["contactList"] = new JArray(new JObject { ["contactNo"] = agency.Phone, ["extraString"] = "Office", ["companyName"] = agency.Name, ["caregiverId"] = caregiver.Id.ToString() }),
                    }));
                    return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Agencies", ["list"] = list });
                }
            });

            // Invite one's agency: {agencyEmail, caregiverEmailId, contactNo, agencyName, city, jwtToken} → "102".
            app.MapPost(Prefixes.Api + "/CareLeadWS/addCareLead", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                if (string.IsNullOrWhiteSpace((string)body["agencyName"]) || string.IsNullOrWhiteSpace((string)body["contactNo"]))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "Invitation not saved" });
                }
                body["id"] = store.NextId();
                store.Write(() => store.Collection("homeAgencyInvites").Add(body));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Agency invited" });
            });

            // Ask for the account's deletion: {caregiverNote, loginUUID, firstName, lastName, uuid} → "102".
            app.MapPost(Prefixes.Api + "/CgMobileVerification/cgAccountDeleteRequest", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                if (!store.Caregivers.Any(x => x.Id.ToString() == (string)body["uuid"]))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such caregiver" }, StatusCodes.Status404NotFound);
                }
                body["id"] = store.NextId();
                store.Write(() => store.Collection("homeDeleteRequests").Add(body));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Request saved" });
            });

            // Care points (hard-coded host). A link's uuid is "<caregiverId>-<agencyId>".
            var points = Prefixes.Ext + "/api.example/WebServicesLormeTor-0.0.1-SNAPSHOT/api";
            app.MapPost(points + "/CaregiverContactInformation/getConnectedAgencyListByMobileNo", async (HttpRequest request) =>
            {
                var caregiver = ByPhone(store, (string)(await JsonReply.ReadAsync(request))["mobilePhone"]);
                lock (store.Lock)
                {
                    var list = caregiver == null ? new JArray() : new JArray(Links(store, caregiver).Select(link => store.Agencies.First(x => x.Id == (int)link["agencyId"])).Select(agency => new JObject
                    {
                        ["CompanyName"] = agency.Name, ["caregiverId"] = caregiver.Id + "-" + agency.Id, ["clientId"] = caregiver.Id.ToString(), ["ClientLocationId"] = agency.Id.ToString(),
                        ["AgencyImportFrom"] = "LormeTor", ["LogoImage"] = agency.LogoName, ["AgencyCOntactNo"] = agency.Phone,
                    }));
                    return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "103", ["responseMessage"] = "Agencies", ["list"] = list });
                }
            });

            // Rank by points among the agency's caregivers, last month and this year: {jwtToken, agencyType, uuid}.
            app.MapPost(points + "/CarePointLogicWS/getUserRank", async (HttpRequest request) =>
            {
                var (caregiverId, agencyId) = Link((string)(await JsonReply.ReadAsync(request))["uuid"]);
                var lastMonth = DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(-1);
                lock (store.Lock)
                {
                    var earned = store.Collection("homeCarePoints").Where(x => (int)x["agencyId"] == agencyId).ToList();
                    Func<Func<DateTime, bool>, string> rank = when =>
                    {
                        var totals = earned.Where(x => when((DateTime)x["date"])).GroupBy(x => (int)x["caregiverId"]).ToDictionary(g => g.Key, g => g.Sum(x => (int)x["points"]));
                        return totals.ContainsKey(caregiverId) ? (1 + totals.Values.Count(x => x > totals[caregiverId])).ToString() : "";
                    };
                    var board = new JObject
                    {
                        ["lastMonthRank"] = rank(x => x >= lastMonth && x < lastMonth.AddMonths(1)),
                        ["currentYearRank"] = rank(x => x.Year == DateTime.Today.Year),
                        ["total"] = Points(store, caregiverId, agencyId).ToString(),
                    };
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["dataList"] = new JArray(board) });
                }
            });

            // Points left to redeem (earned less approved redemptions): {jwtToken, agencyType, uuid}.
            app.MapPost(points + "/CarePointLogicWS/getCarePointHistory", async (HttpRequest request) =>
            {
                var uuid = (string)(await JsonReply.ReadAsync(request))["uuid"];
                var (caregiverId, agencyId) = Link(uuid);
                lock (store.Lock)
                {
                    var redeemed = store.Collection("homeRedemptions").Where(x => (string)x["caregiverUUID"] == uuid && (bool)x["isApprove"]).Sum(x => (int)x["requestedCarePoint"]);
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["dataList"] = new JArray(new JObject { ["totalCarePoint"] = Points(store, caregiverId, agencyId) - redeemed }) });
                }
            });

            // Ask to redeem points: {requestedCarePoint, agencyType, jwtToken, caregiverUUID} → "102", or "114" while one is pending.
            app.MapPost(points + "/CarePointRedemptionWS/requestCarePointRedemption", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var uuid = (string)body["caregiverUUID"];
                return store.Write(() =>
                {
                    var pending = store.Collection("homeRedemptions").FirstOrDefault(x => (string)x["caregiverUUID"] == uuid && !(bool)x["isApprove"]);
                    if (pending != null)
                    {
                        return JsonReply.From(new JObject { ["ResponseCode"] = "114", ["ResponseMessage"] = "Already requested", ["requestedCarePoint"] = pending["requestedCarePoint"].ToString() });
                    }
                    store.Collection("homeRedemptions").Add(new JObject { ["id"] = store.NextId(), ["caregiverUUID"] = uuid, ["requestedCarePoint"] = body["requestedCarePoint"], ["isApprove"] = false, ["redeemOn"] = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) });
                    return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Requested" });
                });
            });

            // Redemption requests of a link (carepoints host): {agencyType, loginUUID, caregiverUUID, ...} → list.
            app.MapPost(Prefixes.Ext + "/carepoints-api.example/WebServicesLormeTor-0.0.1-SNAPSHOT/api/CarePointRedemptionWS/getApprovedCarePointRedemptionForApp", async (HttpRequest request) =>
            {
                var uuid = (string)(await JsonReply.ReadAsync(request))["caregiverUUID"];
                lock (store.Lock)
                {
                    var list = new JArray(store.Collection("homeRedemptions").Where(x => (string)x["caregiverUUID"] == uuid).OrderByDescending(x => (string)x["redeemOn"]).Select(x => new JObject
                    {
                        ["Id"] = x["id"].ToString(), ["CaregiverUUID"] = uuid, ["RedeemCarePoint"] = x["requestedCarePoint"].ToString(), ["RedeemOn"] = x["redeemOn"], ["IsApprove"] = x["isApprove"],
                    }));
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["list"] = list });
                }
            });
        }

        /// <summary>The caregiver and agency ids of a link's uuid "<caregiverId>-<agencyId>" (0, 0 when it is not one).</summary>
        static (int, int) Link(string uuid)
        {
            var parts = (uuid ?? "").Split('-');
            return parts.Length == 2 && int.TryParse(parts[0], out var caregiverId) && int.TryParse(parts[1], out var agencyId) ? (caregiverId, agencyId) : (0, 0);
        }

        /// <summary>The caregiver with this phone number, or null.</summary>
        static Caregiver ByPhone(Store store, string phone)
        {
            return store.Caregivers.FirstOrDefault(x => x.PhoneNumber == phone);
        }

        /// <summary>The caregiver's agency links (homeAgencyLinks: caregiverId, agencyId, hrStatus); call under the lock.</summary>
        static JObject[] Links(Store store, Caregiver caregiver)
        {
            return store.Collection("homeAgencyLinks").Where(x => (int)x["caregiverId"] == caregiver.Id).ToArray();
        }

        /// <summary>Care points earned at an agency (homeCarePoints: caregiverId, agencyId, points, date); call under the lock.</summary>
        static int Points(Store store, int caregiverId, int agencyId)
        {
            return store.Collection("homeCarePoints").Where(x => (int)x["caregiverId"] == caregiverId && (int)x["agencyId"] == agencyId).Sum(x => (int)x["points"]);
        }
    }
}
