// Vitals and wellness records of a shift for the stand-in for the app's backend web API: one record per appointment and kind, kept in the store's collections.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class VitalsWellnessEndpoints
    {
        public static void MapVitalsWellnessEndpoints(this WebApplication app, Store store)
        {
            // Agency and independent shifts keep their vitals alike: one record per appointment,
            // each save sets the fields it sends, and a get answers that record as dataList[0].
            foreach (var pair in new[] { ("getShiftVitals", "addShiftVitals"), ("getIndependentCaregiverShiftVitals", "addIndependentCaregiverShiftVitals") })
            {
                app.MapPost(Prefixes.Api + "/VitalsWS/" + pair.Item2, async (HttpRequest request) =>
                {
                    var body = await ReadAsync(request);
                    store.Write(() => Record(store, "vitals", body).Merge(Without(body, "actionType", "jwtToken")));
                    if (pair.Item2 == "addShiftVitals")
                    {
                        store.Write(() => VitalTaskDone(store, body));
                    }
                    return Saved();
                });
                app.MapPost(Prefixes.Api + "/VitalsWS/" + pair.Item1, async (HttpRequest request) =>
                {
                    var body = await ReadAsync(request);
                    return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Success", ["dataList"] = new JArray(store.Write(() => Record(store, "vitals", body)).DeepClone()) });
                });
            }
            // Mood, sleep and daily activities share one record per appointment: a save sets the
            // fields it sends with a value, and a get answers the record in "list".
            app.MapPost(Prefixes.Api + "/WellnessWS/addWellnessMood", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                store.Write(() => Record(store, "wellness", body).Merge(new JObject(Without(body, "jwtToken").Properties().Where(x => (string)x.Value != ""))));
                return Saved();
            });
            app.MapPost(Prefixes.Api + "/WellnessWS/getWellnessByAppointment", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                var record = (JObject)store.Write(() => Record(store, "wellness", body)).DeepClone();
                // "activity" names and "activityStatus" flags, each "~"-joined, answer as one activityList object.
                var names = ((string)record["activity"] ?? "").Split('~');
                var flags = ((string)record["activityStatus"] ?? "").Split('~');
                record["activityList"] = new JObject(names.Zip(flags, (name, flag) => new JProperty(name, flag)).Where(x => x.Name != ""));
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["list"] = new JArray(record) });
            });
            // Facility daily activities: the seeded "dailyActivities", each with the answer saved for the appointment.
            app.MapPost(Prefixes.Api + "/DailyActivityWS/addDailyActivityByAppointmentId", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                store.Write(() => Record(store, "dailyActivityAnswers", body).Merge(Without(body, "jwtToken"), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace }));
                return Saved("responseCode", "responseMessage");
            });
            app.MapPost(Prefixes.Api + "/DailyActivityWS/getDailyActivityByAppointmentId", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                return store.Write(() =>
                {
                    var record = Record(store, "dailyActivityAnswers", body);
                    var answers = (record["dailyActivitiesList"] as JArray ?? new JArray()).ToDictionary(x => (string)x["dailyActivitesId"], x => (string)x["answer"]);
                    var list = store.Collection("dailyActivities").Select(x => new JObject { ["DailyActivity"] = x["DailyActivity"], ["Id"] = x["Id"], ["answer"] = answers.GetValueOrDefault((string)x["Id"]) });
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["dataList"] = new JArray(list), ["dailyNotes"] = record["dailyNotes"] });
                });
            });
            // Pain: the face of each of the 14 body areas, one record per appointment; the app reads it under "datalist".
            app.MapPost(Prefixes.Api + "/ActivityPain/addActivityPain", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                store.Write(() => Record(store, "pain", body).Merge(Without(body, "jwtToken")));
                return Saved("responseCode", "responseMessage");
            });
            app.MapPost(Prefixes.Api + "/ActivityPain/getActivityPainByAppointment", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                var appointmentId = (string)body["appointmentId"];
                var list = store.Write(() => store.Collection("pain").Where(x => (string)x["appointmentId"] == appointmentId).Select(x => x.DeepClone()).ToList());
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["datalist"] = new JArray(list) });
            });
            // Meals and drinks: one count record per appointment; each add sets the count it sends.
            foreach (var kind in new[] { "Meal", "Water", "Coffee", "Tea", "Juice" })
            {
                app.MapPost(Prefixes.Api + "/WellnessWS/addClockOut" + kind, async (HttpRequest request) =>
                {
                    var body = await ReadAsync(request);
                    store.Write(() => Record(store, "intake", body).Merge(Without(body, "jwtToken")));
                    return Saved();
                });
            }
            app.MapPost(Prefixes.Api + "/WellnessWS/getClockOutWater", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Success", ["list"] = new JArray(store.Write(() => Record(store, "intake", body)).DeepClone()) });
            });
            // Feeding intake and output: per appointment, the last values sent for each type (Oral, Tube_Formula…).
            app.MapPost(Prefixes.Api + "/IntakeOutputRecord/addIntakeOutputRecordForClient", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                store.Write(() =>
                {
                    var record = Record(store, "feeding", body);
                    var sent = body["list"] as JArray ?? new JArray();
                    var kept = (record["list"] as JArray ?? new JArray()).Where(x => !sent.Any(y => (string)y["type"] == (string)x["type"]));
                    record["list"] = new JArray(kept.Concat(sent).Select(x => x.DeepClone()));
                });
                return Saved();
            });
            app.MapPost(Prefixes.Api + "/IntakeOutputRecord/getIntakeOutputRecordByAppointment", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                var list = store.Write(() => Record(store, "feeding", body)["list"]?.DeepClone()) ?? new JArray();
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["list"] = list });
            });
            // Observation and behaviour questions: the seeded questions, each with the answer and notes saved for the appointment.
            foreach (var (service, prefix, questions) in new[] { ("CareClientObservationWS/", "careClientObservation", "observationQuestions"), ("CareClientBehavioralWS/", "careClientBehavioral", "behaviourQuestions") })
            {
                var listName = prefix + "QuestionList";
                app.MapPost(Prefixes.Api + "/" + service + "add" + char.ToUpper(prefix[0]) + prefix.Substring(1) + "QuestionAnswer", async (HttpRequest request) =>
                {
                    var body = await ReadAsync(request);
                    store.Write(() => Record(store, prefix, body)[listName] = body[listName]?.DeepClone() ?? new JArray());
                    return Saved("responseCode", "responseMessage");
                });
                app.MapPost(Prefixes.Api + "/" + service + "get" + char.ToUpper(prefix[0]) + prefix.Substring(1) + "Question", async (HttpRequest request) =>
                {
                    var body = await ReadAsync(request);
                    return store.Write(() =>
                    {
                        var answers = (Record(store, prefix, body)[listName] as JArray ?? new JArray()).ToDictionary(x => (string)x[prefix + "QuestionId"]);
                        var list = store.Collection(questions).Select(x => new JObject
                        {
                            [prefix + "QuestionId"] = x["id"],
                            [prefix + "Question"] = x["question"],
                            [prefix + "Answer"] = answers.GetValueOrDefault((string)x["id"])?[prefix + "Answer"],
                            ["notes"] = answers.GetValueOrDefault((string)x["id"])?["notes"],
                        });
                        return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["dataList"] = new JArray(list) });
                    });
                });
            }
            // Bowel movement: the last record saved for the appointment; no list until one is saved.
            app.MapPost(Prefixes.Api + "/WellnessWS/addBowelMovement", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                store.Write(() => Record(store, "bowelMovement", body).Merge(Without(body, "jwtToken")));
                return Saved();
            });
            app.MapPost(Prefixes.Api + "/WellnessWS/getBowelMovement", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                var record = store.Write(() => store.Collection("bowelMovement").FirstOrDefault(x => (string)x["appointmentId"] == (string)body["appointmentId"])?.DeepClone() as JObject);
                var list = record == null ? null : new JArray(new JObject
                {
                    ["Notes"] = record["notes"],
                    ["BowelDate"] = DateTime.ParseExact((string)record["startDate"], "MM-dd-yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd"),
                    ["AbdominalPain"] = record["abdominalPain"],
                    ["ObservedNumbers"] = record["observedNumbers"],
                    ["TypeConsistency"] = record["typeConsistency"],
                });
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Success", ["list"] = list });
            });
            // Skin integrity: the last form saved for the appointment, as sent; no list until one is saved.
            app.MapPost(Prefixes.Api + "/SkinIntegrityWS/addSkinIntegrityDetail", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                store.Write(() =>
                {
                    var list = store.Collection("skinIntegrity");
                    list.RemoveAll(x => (string)x["appointmentId"] == (string)body["appointmentId"]);
                    list.Add(body);
                });
                return Saved("responseCode", "responseMessage");
            });
            app.MapPost(Prefixes.Api + "/SkinIntegrityWS/getSkinIntegrityDetail", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                var record = store.Write(() => store.Collection("skinIntegrity").FirstOrDefault(x => (string)x["appointmentId"] == (string)body["appointmentId"])?.DeepClone() as JObject);
                var list = record == null ? null : new JArray(new JObject
                {
                    ["Id"] = record["appointmentId"],
                    ["CareClientUUID"] = record["careClientUUID"],
                    ["CaregiverUUID"] = record["caregiverUUID"],
                    ["Comments"] = record["comments"],
                    ["SkinIntake"] = record["skinIntake"],
                    ["SkinNotIntake"] = record["skinNotIntake"],
                    ["SkinIntegrityValues"] = new JArray((record["list"] ?? new JArray()).Select((x, i) => new JObject { ["Id"] = i.ToString(), ["Keys"] = x["keys"], ["values"] = x["values"], ["Other"] = x["other"] })),
                });
                return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Success", ["list"] = list });
            });
            // NowComp goals: the seeded "nowCompGoals" with their objectives, each objective with the mapping saved for the appointment.
            app.MapPost(Prefixes.Api + "/CareClientNowCompObjectiveWS/addCareClientNowCompGoalObjectiveMapping", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                store.Write(() =>
                {
                    var record = Record(store, "goalMappings", body);
                    var sent = body["list"] as JArray ?? new JArray();
                    var kept = (record["list"] as JArray ?? new JArray()).Where(x => !sent.Any(y => (string)y["id"] == (string)x["id"]));
                    record["list"] = new JArray(kept.Concat(sent).Select(x => x.DeepClone()));
                });
                return Saved("responseCode", "responseMessage");
            });
            app.MapPost(Prefixes.Api + "/CareClientNowCompObjectiveWS/getCareClientNowCompGoalObjectiveForApp", async (HttpRequest request) =>
            {
                var body = await ReadAsync(request);
                return store.Write(() =>
                {
                    var saved = (Record(store, "goalMappings", body)["list"] as JArray ?? new JArray()).ToDictionary(x => (string)x["id"]);
                    var goals = store.Collection("nowCompGoals").Select(goal => new JObject
                    {
                        ["goalId"] = goal["goalId"],
                        ["goals"] = goal["goals"],
                        ["objectiveList"] = new JArray(goal["objectiveList"].Select(objective =>
                        {
                            var mapping = saved.GetValueOrDefault((string)objective["id"]);
                            return new JObject
                            {
                                ["id"] = objective["id"],
                                ["objective"] = objective["objective"],
                                ["nowCompObjectiveMapping"] = mapping == null ? null : new JArray(new JObject
                                {
                                    ["Id"] = mapping["id"],
                                    ["GoalMet"] = mapping["goalMet"],
                                    ["Other"] = mapping["other"],
                                    ["promptedTime"] = mapping["promptedTime"],
                                    ["interventionList"] = new JArray((mapping["interventionList"] ?? new JArray()).Select(x => new JObject { ["Intervention"] = x })),
                                }),
                            };
                        })),
                    });
                    return JsonReply.From(new JObject { ["responseCode"] = 102, ["responseMessage"] = "Success", ["list"] = new JArray(goals) });
                });
            });
        }

        /// <summary>The request as a JObject: a form's fields, or the JSON body.</summary>
        private static async Task<JObject> ReadAsync(HttpRequest request)
        {
            if (!request.HasFormContentType)
            {
                return await JsonReply.ReadAsync(request);
            }
            var form = await request.ReadFormAsync();
            return new JObject(form.Select(field => new JProperty(field.Key, field.Value.ToString())));
        }

        /// <summary>The activity id of each vital's task (by the actionType a save sends), as the app's offline save ticks it.</summary>
        private static readonly Dictionary<string, int> VitalTaskIds = new Dictionary<string, int>
        {
            ["weight"] = 2590, ["bloodpressure"] = 2499, ["bloodglucose"] = 2635, ["respirations"] = 2592, ["pulse"] = 2591, ["temperature"] = 2593, ["o2sats"] = 2594,
        };

        /// <summary>Records the shift's task of the saved vital as done, as completeAllTask keeps it; for a facility shift's id, for each of
        /// its clients whose tasks hold it, as completeAllFacilityTaskForApp keeps answers per client; call under the lock.</summary>
        private static void VitalTaskDone(Store store, JObject body)
        {
            var id = (string)body["appointmentId"];
            if (VitalTaskIds.TryGetValue((string)body["actionType"] ?? "", out var taskId))
            {
                var ids = store.Shifts.Where(x => x.Id.ToString() == id && x.TaskIds.Contains(taskId)).Select(x => id)
                    .Concat(store.Collection("clockInFacilityShifts").Where(x => (string)x["facilityShiftId"] == id).SelectMany(x => x["clients"]).Where(x => x["taskIds"].Any(t => (int)t == taskId)).Select(x => (string)x["appointmentId"]));
                foreach (var appointmentId in ids)
                {
                    store.Collection("shiftSync:completeAllTask").Add(new JObject { ["appointmentId"] = appointmentId, ["employeeId"] = body["caregiverUUID"], ["activityList"] = new JArray(new JObject { ["activityId"] = taskId.ToString(), ["activityStatus"] = "yes", ["activityDuration"] = 0 }) });
                    store.Collection("shiftListDoneTasks").Add(new JObject { ["appointmentId"] = appointmentId, ["taskId"] = taskId.ToString() });
                }
            }
        }

        /// <summary>The record of the body's appointment in a collection, made the first time (call inside Write).</summary>
        private static JObject Record(Store store, string collection, JObject body)
        {
            var appointmentId = (string)body["appointmentId"] ?? "";
            var list = store.Collection(collection);
            var record = list.FirstOrDefault(x => (string)x["appointmentId"] == appointmentId);
            if (record == null)
            {
                record = new JObject { ["appointmentId"] = appointmentId };
                list.Add(record);
            }
            return record;
        }

        private static JObject Without(JObject body, params string[] names)
        {
            var copy = (JObject)body.DeepClone();
            foreach (var name in names)
            {
                copy.Remove(name);
            }
            return copy;
        }

        private static IResult Saved(string codeName = "ResponseCode", string messageName = "ResponseMessage")
        {
            return JsonReply.From(new JObject { [codeName] = "102", [messageName] = "Saved" });
        }
    }
}
