// Applied jobs and the chat with the employer, for the stand-in for the app's backend web API (jobsPosts, jobsApplications, jobsMessages).
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class JobsChatEndpoints
    {
        public static void MapJobsChatEndpoints(this WebApplication app, Store store)
        {
            // The job posts with the caregiver's apply status (jobs host): {jwtToken, emailId} → ResponseCode "102", jobList.
            // A post's uuid is the caregiver's id at its agency, "<caregiverId>-<agencyId>".
            app.MapPost(Prefixes.Ext + "/jobs-api.example/WebServicesLormeTor-0.0.1-SNAPSHOT/api/JobPost/getJobPostByCaregiver", async (HttpRequest request) =>
            {
                var caregiver = ByEmail(store, (string)(await JsonReply.ReadAsync(request))["emailId"]);
                if (caregiver == null)
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No caregiver with this email" });
                }
                lock (store.Lock)
                {
                    var list = new JArray(store.Collection("jobsPosts").Select(post =>
                    {
                        var agency = store.Agencies.First(x => x.Id == (int)post["agencyId"]);
                        var applied = store.Collection("jobsApplications").FirstOrDefault(x => (string)x["jobPostId"] == (string)post["jobPostId"] && (int)x["caregiverId"] == caregiver.Id);
                        return new JObject
                        {
                            ["jobPostId"] = post["jobPostId"], ["jobTitle"] = post["jobTitle"], ["companyName"] = agency.Name, ["createdBy"] = post["createdBy"],
                            ["compContactNo"] = agency.Phone, ["compEmail"] = agency.Email, ["salaryLow"] = post["salaryLow"], ["salaryHigh"] = post["salaryHigh"],
                            ["SalaryType"] = post["salaryType"], ["experience"] = post["experience"], ["entrylevel"] = post["entrylevel"], ["JobCity"] = post["jobCity"],
                            ["JobState"] = post["jobState"], ["JobZipCode"] = post["jobZipCode"], ["JobExpiredDate"] = post["jobExpiredDate"],
                            ["ApplyStatus"] = applied?["applyStatus"] ?? "", ["uuid"] = caregiver.Id + "-" + agency.Id,
                        };
                    }));
                    return JsonReply.From(new JObject { ["ResponseCode"] = list.Count > 0 ? "102" : "103", ["ResponseMessage"] = "Job posts", ["jobList"] = list });
                }
            });

            // A job's thread, oldest first: {jwtToken, emailId, jobPostId, uuid} → responseCode "102", dataList; "inbox" for what the caregiver got.
            app.MapPost(Prefixes.Hr + "/JobMessages/getJobMessageForApp", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var caregiver = ByEmail(store, (string)body["emailId"]);
                var uuid = (string)body["uuid"] ?? "";
                if (caregiver == null || !uuid.StartsWith(caregiver.Id + "-", StringComparison.Ordinal))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "Not this caregiver's job" });
                }
                lock (store.Lock)
                {
                    var post = store.Collection("jobsPosts").FirstOrDefault(x => (string)x["jobPostId"] == (string)body["jobPostId"]);
                    var company = post == null ? "" : store.Agencies.First(x => x.Id == (int)post["agencyId"]).Name;
                    var list = new JArray(store.Collection("jobsMessages").Where(x => (string)x["jobPostId"] == (string)body["jobPostId"] && ((string)x["messageTo"] == uuid || (string)x["messageFrom"] == uuid))
                        .OrderBy(x => (string)x["createdOn"]).Select(x => new JObject
                        {
                            ["MessageId"] = x["messageId"].ToString(), ["JobPostId"] = x["jobPostId"], ["MessageFrom"] = x["messageFrom"], ["MessageTo"] = x["messageTo"],
                            ["Subject"] = x["subject"], ["Body"] = x["body"], ["message_Text"] = x["body"], ["CreatedOn"] = x["createdOn"], ["messageDateTime"] = x["createdOn"],
                            ["type"] = (string)x["messageTo"] == uuid ? "inbox" : "sent", ["caregiverName"] = (string)x["messageTo"] == uuid ? company : caregiver.FirstName + " " + caregiver.LastName,
                            ["imageUrl"] = x["imageUrl"], ["IsVisible"] = !string.IsNullOrEmpty((string)x["imageUrl"]),
                        }));
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Messages", ["dataList"] = list });
                }
            });

            // The caregiver's reply: {jwtToken, emailId, jobPostId, messageFrom, messageTo, subject, body, imageUrl} → responseCode "102".
            app.MapPost(Prefixes.Hr + "/JobMessages/sendJobMessagesCaregiverToAgency", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var caregiver = ByEmail(store, (string)body["emailId"]);
                var from = (string)body["messageFrom"] ?? "";
                bool applied;
                lock (store.Lock)
                {
                    applied = caregiver != null && from.StartsWith(caregiver.Id + "-", StringComparison.Ordinal)
                        && store.Collection("jobsApplications").Any(x => (string)x["jobPostId"] == (string)body["jobPostId"] && (int)x["caregiverId"] == caregiver.Id);
                }
                if (!applied || (string.IsNullOrWhiteSpace((string)body["body"]) && string.IsNullOrWhiteSpace((string)body["imageUrl"])))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "Message not sent" });
                }
                store.Write(() => store.Collection("jobsMessages").Add(new JObject
                {
                    ["messageId"] = store.NextId(), ["jobPostId"] = body["jobPostId"], ["messageFrom"] = from, ["messageTo"] = body["messageTo"], ["subject"] = body["subject"],
                    ["body"] = body["body"], ["imageUrl"] = body["imageUrl"], ["createdOn"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                }));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Message sent" });
            });
        }

        /// <summary>The caregiver with this email, or null.</summary>
        static Caregiver ByEmail(Store store, string email)
        {
            return store.Caregivers.FirstOrDefault(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase));
        }
    }
}
