// Endpoints of the stand-in for the app's backend web API: login by SMS code, device id, a care receiver's agencies.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class StartEndpoints
    {
        public static void MapStartEndpoints(this WebApplication app, Store store)
        {
            // Request a login code: {mobilePhone, countryCode} → Response_MobileOTP; "102" = code sent by SMS.
            app.MapPost(Prefixes.Api + "/CgMobileVerification/addCgMobileVerification", async (HttpRequest request) => RequestCode(store, "Caregiver", await JsonReply.ReadAsync(request)));
            app.MapPost(Prefixes.Client + "/ClientMobileVerificationWS/addClientMobileVerification", async (HttpRequest request) => RequestCode(store, "Client", await JsonReply.ReadAsync(request)));

            // Resend the code: {mobilePhone}; the app reads nothing back.
            app.MapPost(Prefixes.Api + "/CgMobileVerification/resendOTPForCg", async (HttpRequest request) => RequestCode(store, "Caregiver", await JsonReply.ReadAsync(request)));
            app.MapPost(Prefixes.Client + "/ClientMobileVerificationWS/resendOTPForClient", async (HttpRequest request) => RequestCode(store, "Client", await JsonReply.ReadAsync(request)));

            // Verify the code: {mobilePhone, oTP, deviceRegistrationId, deviceType}; wrong code → 401.
            app.MapPost(Prefixes.Api + "/CgMobileVerification/verifyOTPForCg", async (HttpRequest request) => Verify(store, "Caregiver", await JsonReply.ReadAsync(request)));
            app.MapPost(Prefixes.Client + "/ClientMobileVerificationWS/verifyOTPForClient", async (HttpRequest request) => Verify(store, "Client", await JsonReply.ReadAsync(request)));

            // A caregiver's start: {mobilePhone, deviceRegistrationId}.
            app.MapPost(Prefixes.Api + "/CaregiverContactInformation/updateCgDeviceRegistrationIdByMobileNo", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                if (!store.Caregivers.Any(x => x.PhoneNumber == (string)body["mobilePhone"]))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No caregiver with this number" });
                }
                SaveDevice(store, (string)body["mobilePhone"], body);
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Device registered" });
            });

            // A care receiver's agencies: {mobileNo, deviceRegistrationId, deviceType}, header Authorization = session token.
            app.MapPost(Prefixes.Client + "/CareClientConnectionWS/getCareClientConnection", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var session = Session(store, request);
                var receiver = store.CareReceivers.FirstOrDefault(x => x.PhoneNumber == (string)body["mobileNo"]);
                if (session == null || (string)session["userType"] != "Client" || receiver == null || (int)session["userId"] != receiver.Id)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "401", ["responseMessage"] = "Session expired" }, StatusCodes.Status401Unauthorized);
                }
                SaveDevice(store, receiver.PhoneNumber, body);
                var list = new JArray(store.Clients.Where(x => x.Phone == receiver.PhoneNumber).Select(client =>
                {
                    var agency = store.Agencies.First(x => x.Id == client.AgencyId);
                    var office = AddressParts(agency.Address);
                    var home = AddressParts(client.Address);
                    return new JObject
                    {
                        ["careClientUUID"] = client.Id.ToString(), ["clientId"] = client.Id.ToString(), ["clientLocationId"] = agency.Id.ToString(),
                        ["companyName"] = agency.Name, ["contactNo"] = agency.Phone, ["imageUrl"] = Store.LogoUrl(request, agency), ["agencyPaymentEmailId"] = agency.Email,
                        ["userType"] = "Client", ["type"] = "client", ["clientFirstName"] = client.FirstName, ["clientLastName"] = client.LastName, ["clientImageUrl"] = "",
                        ["messageCount"] = "0", ["address"] = office[0], ["city"] = office[1], ["state"] = office[2], ["zip"] = office[3],
                        ["patientAddressLine1"] = home[0], ["patientCity"] = home[1], ["patientState"] = home[2], ["patientZip"] = home[3],
                    };
                }).Concat(CareReceiverEndpoints.CaregiverConnections(store, receiver)));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["dataList"] = list });
            });
        }

        /// <summary>An address written "street, city, ST zip" as its street, city, state and zip.</summary>
        static string[] AddressParts(string address)
        {
            var parts = address.Split(", ");
            return new[] { parts[0], parts[1] }.Concat(parts[2].Split(' ')).ToArray();
        }

        /// <summary>The startSessions record of the request's Authorization header (a token from verify or the seed), or null.</summary>
        public static JObject Session(Store store, HttpRequest request)
        {
            var token = request.Headers["Authorization"].ToString();
            lock (store.Lock)
            {
                return store.Collection("startSessions").FirstOrDefault(x => (string)x["token"] == token && token != "");
            }
        }

        static bool Disabled(Store store, string userType, string phone)
        {
            lock (store.Lock)
            {
                return store.Collection("startDisabledAccounts").Any(x => (string)x["userType"] == userType && (string)x["phoneNumber"] == phone);
            }
        }

        static bool Known(Store store, string userType, string phone)
        {
            return Disabled(store, userType, phone) || (userType == "Caregiver" ? store.Caregivers.Any(x => x.PhoneNumber == phone) : store.CareReceivers.Any(x => x.PhoneNumber == phone));
        }

        static IResult RequestCode(Store store, string userType, JObject body)
        {
            var phone = (string)body["mobilePhone"];
            if (!Known(store, userType, phone))
            {
                return JsonReply.From(new JObject { ["responseCode"] = "108", ["responseMessage"] = "No account is registered with this number. Please contact your agency." });
            }
            store.IssueOtp(phone);
            return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "OTP sent" });
        }

        static IResult Verify(Store store, string userType, JObject body)
        {
            var phone = (string)body["mobilePhone"];
            bool right;
            lock (store.Lock)
            {
                right = store.OtpCodes.TryGetValue(phone ?? "", out var code) && code == (string)body["oTP"];
                if (right)
                {
                    store.OtpCodes.Remove(phone);
                }
            }
            if (!right)
            {
                return JsonReply.From(new JObject { ["responseCode"] = "401", ["responseMessage"] = "Invalid OTP" }, StatusCodes.Status401Unauthorized);
            }
            if (Disabled(store, userType, phone))
            {
                return JsonReply.From(new JObject { ["responseCode"] = "114", ["responseMessage"] = "Account disabled" });
            }
            var reply = new JObject { ["responseCode"] = "102", ["responseMessage"] = "OTP verified" };
            int id;
            if (userType == "Caregiver")
            {
                var caregiver = store.Caregivers.First(x => x.PhoneNumber == phone);
                id = caregiver.Id;
                reply["uuid"] = caregiver.Id.ToString();
                reply["firstName"] = caregiver.FirstName;
                reply["lastName"] = caregiver.LastName;
                reply["email"] = caregiver.Email;
                reply["emailStatus"] = string.IsNullOrEmpty(caregiver.Email) ? "0" : "1";
                reply["isMailVerified"] = caregiver.EmailVerified ? "yes" : "no";
                reply["isConnectedWithAnyAgency"] = store.Agencies.Any(x => x.Id == caregiver.AgencyId) ? "1" : "0";
            }
            else
            {
                var receiver = store.CareReceivers.First(x => x.PhoneNumber == phone);
                var client = store.Clients.FirstOrDefault(x => x.Id == receiver.ClientId);
                id = receiver.Id;
                reply["clientUUID"] = receiver.Id.ToString();
                reply["firstName"] = receiver.FirstName;
                reply["lastName"] = receiver.LastName;
                reply["email"] = receiver.Email;
                reply["emailStatus"] = string.IsNullOrEmpty(receiver.Email) ? "0" : "1";
                reply["isConnectedWithAnyAgency"] = client != null ? "1" : "0";
                reply["address"] = client?.Address;
            }
            var token = Guid.NewGuid().ToString("N");
            reply["jwtToken"] = token;
            store.Write(() => store.Collection("startSessions").Add(new JObject { ["token"] = token, ["userType"] = userType, ["userId"] = id }));
            SaveDevice(store, phone, body);
            return JsonReply.From(reply);
        }

        // Keeps the phone's push registration (startDevices: mobilePhone, deviceRegistrationId, deviceType).
        static void SaveDevice(Store store, string phone, JObject body)
        {
            store.Write(() =>
            {
                var devices = store.Collection("startDevices");
                devices.RemoveAll(x => (string)x["mobilePhone"] == phone);
                devices.Add(new JObject { ["mobilePhone"] = phone, ["deviceRegistrationId"] = body["deviceRegistrationId"], ["deviceType"] = body["deviceType"] });
            });
        }
    }
}
