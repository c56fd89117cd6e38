// Adult-day-care endpoints of the stand-in for the app's backend web API: one save of a facility shift's tasks and activities for all its clients.
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class AdultDayCareEndpoints
    {
        public static void MapAdultDayCareEndpoints(this WebApplication app, Store store)
        {
            // The shift's task answers: {activityList, clientLocationId, employeeId, facilityShiftId} → one care-log row
            // per client of the facility shift in "shiftSync:completeAllTask" (which getClientsCareLogByApp reads); "104" no shift or answers.
            app.MapPost(Prefixes.Api + "/Appointment/completeAllFacilityTaskForApp", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                return store.Write(() =>
                {
                    var shift = store.Collection("clockInFacilityShifts").FirstOrDefault(x => (string)x["facilityShiftId"] == (string)body["facilityShiftId"]);
                    if (shift == null || !(body["activityList"] is JArray list) || list.Count == 0)
                    {
                        return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No shift or answers" });
                    }
                    foreach (var client in shift["clients"])
                    {
                        store.Collection("shiftSync:completeAllTask").Add(new JObject { ["appointmentId"] = client["appointmentId"], ["employeeId"] = body["employeeId"], ["facilityShiftId"] = body["facilityShiftId"], ["activityList"] = list.DeepClone() });
                    }
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Tasks saved" });
                });
            });

            // The shift's activity answers and notes: {facilityShiftId, caregiverUUID, dailyNotes, dailyActivitiesList} → kept for every
            // client of the facility shift in "dailyActivityAnswers" (which getDailyActivityByAppointmentId reads); "104" no shift.
            app.MapPost(Prefixes.Api + "/DailyActivityWS/addDailyActivityByFacilityId", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                return store.Write(() =>
                {
                    var shift = store.Collection("clockInFacilityShifts").FirstOrDefault(x => (string)x["facilityShiftId"] == (string)body["facilityShiftId"]);
                    if (shift == null)
                    {
                        return JsonReply.From(new JObject { ["responseCode"] = "104", ["responseMessage"] = "No such facility shift" });
                    }
                    var answers = store.Collection("dailyActivityAnswers");
                    foreach (var id in shift["clients"].Select(x => (string)x["appointmentId"]))
                    {
                        answers.RemoveAll(x => (string)x["appointmentId"] == id);
                        answers.Add(new JObject { ["appointmentId"] = id, ["caregiverUUID"] = body["caregiverUUID"], ["facilityShiftId"] = body["facilityShiftId"], ["dailyNotes"] = body["dailyNotes"], ["dailyActivitiesList"] = body["dailyActivitiesList"]?.DeepClone() });
                    }
                    return JsonReply.From(new JObject { ["responseCode"] = "102", ["responseMessage"] = "Activities saved" });
                });
            });
        }
    }
}
