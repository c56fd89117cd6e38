// Training and chatbot endpoints of the stand-in for the app's backend web API: how-to videos, Caregiver Academy and quizzes, Covid-19 training, and the support chatbot with its answering service.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class TrainingEndpoints
    {
        /// <summary>Words too common to tell one question from another.</summary>
        static readonly string[] StopWords = { "a", "an", "the", "i", "my", "me", "you", "your", "to", "do", "does", "how", "what", "where", "when", "is", "are", "can", "of", "in", "on", "for", "and", "or", "it", "with", "at", "be" };

        public static void MapTrainingEndpoints(this WebApplication app, Store store)
        {
            // How-to-use video topics: {loginUUID, jwtToken} → list of {id, topicName, imgLink}.
            app.MapPost(Prefixes.Api + "/VideoLinkWS/getVideoLinkTopics", () =>
            {
                lock (store.Lock)
                {
                    var list = new JArray(store.Collection("trainingVideoTopics").Select(x => new JObject { ["id"] = x["id"], ["topicName"] = x["topicName"], ["imgLink"] = x["imgLink"] }));
                    return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "104", ["list"] = list });
                }
            });

            // The Covid-19 topic: {jwtToken, loginUUID} → {topicId, topicName}.
            app.MapPost(Prefixes.Api + "/VideoLinkWS/getTopicIdForCorona", () =>
            {
                var topic = store.Collection("trainingVideoTopics").FirstOrDefault(x => (bool?)x["corona"] == true);
                return topic == null ? JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No Covid-19 topic" }, StatusCodes.Status404NotFound)
                    : JsonReply.From(new JObject { ["responseCode"] = "102", ["topicId"] = topic["id"], ["topicName"] = topic["topicName"] });
            });

            // The caregiver's quiz results per video of a topic: {jwtToken, loginUUID, topicId} → list of {videoName, answer[]}.
            app.MapPost(Prefixes.Api + "/VideoLinkWS/getVideoQuizResultForCaregiver", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var topicId = (string)body["topicId"];
                lock (store.Lock)
                {
                    var list = new JArray(store.Collection("trainingVideoQuizResults")
                        .Where(x => x["caregiverId"].ToString() == (string)body["loginUUID"] && (string.IsNullOrEmpty(topicId) || (string)x["topicId"] == topicId))
                        .Select(x => new JObject
                        {
                            ["CaregiverUUID"] = x["caregiverId"].ToString(), ["videoName"] = x["videoName"], ["PlayerVideoId"] = x["videoId"], ["totalQuestion"] = x["answers"].Count().ToString(),
                            ["answer"] = new JArray(x["answers"].Select(a => new JObject { ["question"] = a["question"], ["correctAnswer"] = a["correctAnswer"], ["PlayerVideoQuestionAnswer"] = a["answer"] })),
                        }));
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["list"] = list });
                }
            });

            // Caregiver Academy agencies (training host): {jwtToken, mobilePhone} → JsonResponseAgencies; a link's uuid is "<caregiverId>-<agencyId>".
            var academy = Prefixes.Ext + "/trainingapi.example/api";
            app.MapPost(academy + "/CaregiverContactInformation/getConnectedAgencyListByMobileNo", async (HttpRequest request) =>
            {
                var phone = (string)(await JsonReply.ReadAsync(request))["mobilePhone"];
                var caregiver = store.Caregivers.FirstOrDefault(x => x.PhoneNumber == phone);
                lock (store.Lock)
                {
                    var list = new JArray(store.Collection("homeAgencyLinks").Where(x => caregiver != null && (int)x["caregiverId"] == caregiver.Id)
                        .Select(link => store.Agencies.First(x => x.Id == (int)link["agencyId"])).Select(agency => new JObject
                        {
                            ["CompanyName"] = agency.Name, ["caregiverId"] = caregiver.Id + "-" + agency.Id, ["cgConnectUUID"] = caregiver.Id + "-" + agency.Id,
                            ["ClientLocationId"] = agency.Id.ToString(), ["clientId"] = caregiver.Id.ToString(), ["LogoImage"] = agency.LogoName,
                        }));
                    return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "103", ["responseMessage"] = "Agencies", ["list"] = list.Count > 0 ? list : null });
                }
            });

            // An agency's academy for the caregiver: {loginUUID, clientLocationId} → categories (done when every question is answered right),
            // trainedHrs in minutes, trainingTotalHrs in hours, the programme dates and the on-premises trainings.
            app.MapPost(academy + "/HomeScreenWS/getHomeScreenDetails", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var uuid = (string)body["loginUUID"];
                var agencyId = (string)body["clientLocationId"];
                lock (store.Lock)
                {
                    var categories = store.Collection("trainingCategories").Where(x => x["agencyId"].ToString() == agencyId).ToList();
                    var done = categories.Select(c => new { c, date = Completed(store, uuid, c) }).ToList();
                    var programme = store.Collection("trainingPrograms").FirstOrDefault(x => x["agencyId"].ToString() == agencyId);
                    var onPremises = new JArray(store.Collection("trainingOnPremises").Where(x => x["agencyId"].ToString() == agencyId && x["caregiverId"] + "-" + agencyId == uuid)
                        .Select(x => new JObject { ["TrainingId"] = x["trainingId"], ["TrainingName"] = x["trainingName"], ["StartDate"] = x["startDate"], ["OnPrimisesTrainingMinuts"] = x["minutes"] }));
                    var data = new JObject
                    {
                        ["categoryList"] = new JArray(done.Select(x => new JObject
                        {
                            ["Id"] = x.c["id"], ["TopicName"] = x.c["topicName"], ["ImageUrl"] = x.c["imageUrl"], ["flag"] = x.date != null, ["trainingCompletionDate"] = x.date ?? "",
                        })),
                        ["trainedHrs"] = done.Where(x => x.date != null).Sum(x => (int)x.c["minutes"]),
                        ["trainingTotalHrs"] = categories.Sum(x => (int)x["minutes"]) / 60d,
                        ["trainingStartDate"] = programme?["startDate"] ?? "", ["trainingEndDate"] = programme?["endDate"] ?? "",
                        ["OnPrimisesTrainingList"] = onPremises.Count > 0 ? onPremises : null,
                    };
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["dataList"] = new JArray(data) });
                }
            });

            // A category's quiz (form: jwtToken, categoryId, caregiverEmailId, clientLocationId, caregiverUUID) → questions with answerStatus "1"
            // when already answered right, and the category video's total and watched seconds.
            var quiz = Prefixes.Ext + "/api.example/WebServices-0.0.1-SNAPSHOT/api/QuizWS";
            app.MapPost(quiz + "/getQuizQuestionByCategoryId", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                var uuid = (string)body["caregiverUUID"];
                lock (store.Lock)
                {
                    var category = store.Collection("trainingCategories").FirstOrDefault(x => (string)x["id"] == (string)body["categoryId"]);
                    if (category == null || !category["questions"].Any())
                    {
                        return JsonReply.From(new JObject { ["ResponseCode"] = "103", ["ResponseMessage"] = "No quiz" });
                    }
                    var questions = new JArray(category["questions"].Select(q => new JObject(((JObject)q).Properties())
                    {
                        ["answerStatus"] = Answered(store, uuid, (string)q["quizQuestionId"]) ? "1" : "0",
                    }));
                    var watched = store.Collection("trainingVideoWatch").FirstOrDefault(x => (string)x["caregiverUUID"] == uuid && (string)x["categoryId"] == (string)category["id"]);
                    return JsonReply.From(new JObject
                    {
                        ["ResponseCode"] = "102", ["dataList"] = new JArray(new JObject { ["categoryId"] = category["id"], ["emailId"] = body["caregiverEmailId"], ["quationList"] = questions }),
                        ["totalDuration"] = category["videoSeconds"], ["watchDuration"] = (int?)watched?["seconds"] ?? 0,
                    });
                }
            });

            // A right answer (form: jwtToken, questionId, caregiverEmailId, clientLocationId, uuid).
            app.MapPost(quiz + "/addQuizQuestionAnswer", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                if (!store.Collection("trainingCategories").Any(c => c["questions"].Any(q => (string)q["quizQuestionId"] == (string)body["questionId"])))
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No such question" });
                }
                body.Remove("jwtToken");
                body["date"] = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                store.Write(() => store.Collection("trainingQuizAnswers").Add(body));
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Answer saved" });
            });

            // Every tapped option: {loginUUID, option, quizQuestionId}.
            app.MapPost(quiz + "/addQuizUserLogs", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                store.Write(() => store.Collection("trainingQuizLogs").Add(body));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Logged" });
            });

            // The answering service (an outside AI service): {question} → the answer of the seed's chatbotQA entry sharing most words with it;
            // it has no answer when none shares a word, and fails (500) while it holds no question-and-answer list.
            app.MapPost(Prefixes.ChatBot + "/GetAnswer", async (HttpRequest request) =>
            {
                var words = Words((string)(await JsonReply.ReadAsync(request))["question"]);
                lock (store.Lock)
                {
                    var entries = store.Collection("chatbotQA");
                    if (entries.Count == 0)
                    {
                        return JsonReply.From(new JObject { ["responseCode"] = "500", ["responseMessage"] = "No answers loaded" }, StatusCodes.Status500InternalServerError);
                    }
                    var best = entries.Select(x => new { x, score = Words((string)x["question"]).Intersect(words).Count() }).OrderByDescending(x => x.score).First();
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["answer"] = best.score > 0 ? (string)best.x["answer"] : "Sorry, I have no answer to that question." });
                }
            });

            // Record a question and its answer: {uuid, answer, question}; and rate the answers: {uuid, rating, notes}.
            foreach (var (path, collection) in new[] { ("/addNorlevioChatBotQA", "chatbotRecords"), ("/addNorlevioChatBotRating", "chatbotRatings") })
            {
                app.MapPost(Prefixes.Api + "/GarsaniaChatBotQAWS" + path, async (HttpRequest request) =>
                {
                    var body = await JsonReply.ReadAsync(request);
                    if (!store.Caregivers.Any(x => x.Id.ToString() == (string)body["uuid"]))
                    {
                        return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such caregiver" }, StatusCodes.Status404NotFound);
                    }
                    store.Write(() => store.Collection(collection).Add(body));
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Saved" });
                });
            }
        }

        /// <summary>The body of a form post or a JSON post as a JObject.</summary>
        static async Task<JObject> ReadAsync(HttpRequest request)
        {
            return request.HasFormContentType ? new JObject((await request.ReadFormAsync()).Select(x => new JProperty(x.Key, x.Value.ToString()))) : await JsonReply.ReadAsync(request);
        }

        /// <summary>Has the link's caregiver answered the question right; call under the lock.</summary>
        static bool Answered(Store store, string uuid, string questionId)
        {
            return store.Collection("trainingQuizAnswers").Any(x => (string)x["uuid"] == uuid && (string)x["questionId"] == questionId);
        }

        /// <summary>The date the link's caregiver answered the category's last question right, or null while one is open; call under the lock.</summary>
        static string Completed(Store store, string uuid, JObject category)
        {
            var ids = category["questions"].Select(q => (string)q["quizQuestionId"]).ToList();
            var answers = store.Collection("trainingQuizAnswers").Where(x => (string)x["uuid"] == uuid && ids.Contains((string)x["questionId"])).ToList();
            return ids.Count > 0 && ids.All(id => answers.Any(a => (string)a["questionId"] == id)) ? answers.Max(a => (string)a["date"]) : null;
        }

        /// <summary>The distinct lower-case words of a text, less the common ones.</summary>
        static string[] Words(string text)
        {
            return Regex.Split((text ?? "").ToLowerInvariant(), "[^a-z0-9]+").Where(w => w.Length > 0 && !StopWords.Contains(w)).Distinct().ToArray();
        }
    }
}
