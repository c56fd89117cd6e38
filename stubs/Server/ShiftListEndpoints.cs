// Shift-list endpoints of the stand-in for the app's backend web API: the day's shifts, drives to a shift, device ids.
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
    /// Registers POST handlers that answer through JsonReply: a caregiver's shifts for one day,
    /// with the caregiver found by phone and each row built by ShiftRow from the shift, its client,
    /// its agency and stored collections; drive start and stop kept in "shiftListDrives", where a
    /// shift's last drive with no endTime is open and the next post closes it with a great-circle
    /// distance; sync uploads other than the checked-in queries, each stored under "shiftSync:"
    /// plus the path's last segment, with clock-in, clock-out and done-task records as side
    /// effects; and device ids, one per phone. Writes run in store.Write, reads under store.Lock,
    /// and ShiftRow and OpenDrive expect that lock held.
    /// </summary>
    public static class ShiftListEndpoints
    {
        public static void MapShiftListEndpoints(this WebApplication app, Store store)
        {
            // A day's shifts: {emailId, caregiverMobilePhone, fromDate (MM-dd-yyyy or yyyy-MM-dd), jwtToken} → "102" and list, "101" none.
            app.MapPost(Prefixes.Api + "/Shift/getCaregiverShiftForSummaryForApp", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var caregiver = store.Caregivers.FirstOrDefault(x => x.PhoneNumber == (string)body["caregiverMobilePhone"]);
                if (caregiver == null || !DateTime.TryParseExact((string)body["fromDate"], new[] { "MM-dd-yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                {
                    return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No caregiver or date" });
                }
                lock (store.Lock)
                {
                    var list = new JArray(store.Shifts.Where(x => x.CaregiverId == caregiver.Id && x.StartTime.Date == day).Select(x => ShiftRow(store, x)));
                    return JsonReply.From(list.Count == 0
                        ? new JObject { ["ResponseCode"] = "101", ["ResponseMessage"] = "No shifts" }
                        : new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Success", ["list"] = list });
                }
            });

            // Start or stop a drive: {caregiverUUID, appointmentId or facilityShiftId, latitude, longitude, jwtToken, readyToDriveType};
            // a shift with an open drive has it stopped, and the reply gives its time and distance in miles.
            foreach (var path in new[] { "/ReadyToDriveLatLong/addReadyToDriveLatLong", "/ReadyToDriveLatLong/addReadyToDriveLatLongForFacility" })
            {
                app.MapPost(Prefixes.Api + path, async (HttpRequest request) =>
                {
                    var body = await JsonReply.ReadAsync(request);
                    var id = (string)(body["appointmentId"] ?? body["facilityShiftId"]);
                    if (!store.Shifts.Any(x => x.Id.ToString() == id) || body["latitude"] == null || body["longitude"] == null)
                    {
                        return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No shift or position" });
                    }
                    return store.Write(() =>
                    {
                        var open = OpenDrive(store, id);
                        if (open == null)
                        {
                            store.Collection("shiftListDrives").Add(new JObject { ["appointmentId"] = id, ["caregiverUUID"] = body["caregiverUUID"], ["type"] = body["readyToDriveType"], ["startLatitude"] = body["latitude"], ["startLongitude"] = body["longitude"], ["startTime"] = DateTime.Now });
                            return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Drive started" });
                        }
                        var miles = Miles((double)open["startLatitude"], (double)open["startLongitude"], (double)body["latitude"], (double)body["longitude"]);
                        var time = DateTime.Now - (DateTime)open["startTime"];
                        open["endLatitude"] = body["latitude"];
                        open["endLongitude"] = body["longitude"];
                        open["endTime"] = DateTime.Now;
                        open["distance"] = miles.ToString("0.00", CultureInfo.InvariantCulture);
                        open["timeDiff"] = $"{(int)time.TotalHours:00}:{time.Minutes:00}:{time.Seconds:00}";
                        return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Drive stopped", ["distance"] = open["distance"], ["timeDiff"] = open["timeDiff"] });
                    });
                });
            }

            // Records the offline sync uploads (JSON or form fields), each kept whole (the clock-in state's asks excepted) in the collection "shiftSync:<endpoint>"
            // with the shift's appointmentId (or facilityId) in it → "102". Order 1: an endpoint that another part maps
            // on the same path answers instead.
            foreach (var path in SyncPaths)
            {
                var name = "shiftSync:" + path.Substring(path.LastIndexOf('/') + 1);
                app.MapPost(Prefixes.Api + path, async (HttpRequest request) =>
                {
                    var body = await ReadAsync(request);
                    body.Remove("jwtToken");
                    return store.Write(() =>
                    {
                        var id = (string)(body["appointmentId"] ?? body["facilityId"]);
                        var clockIn = store.Collection("shiftListClockIns").LastOrDefault(x => (string)x["appointmentId"] == id);
                        var reply = new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Saved" };
                        if (!path.EndsWith("CheckedIn"))
                        {
                            store.Collection(name).Add(body);
                        }
                        if (path.EndsWith("/checkIn") || path.EndsWith("/fecilityCheckIn"))
                        {
                            store.Collection("shiftListClockIns").Add(new JObject { ["appointmentId"] = id, ["checkInId"] = store.NextId().ToString(), ["checkInTime"] = body["checkInTime"] });
                        }
                        else if (path.EndsWith("CheckedIn"))
                        {
                            reply = clockIn == null ? new JObject { ["ResponseCode"] = "101", ["ResponseMessage"] = "Not clocked in" }
                                : new JObject { ["ResponseCode"] = "102", ["checkInId"] = clockIn["checkInId"], ["checkInTime"] = clockIn["checkInTime"], ["checkOutTime"] = clockIn["checkOutTime"] };
                        }
                        else if (path.EndsWith("/checkOut") || path.EndsWith("/fecilityCheckOut"))
                        {
                            if (clockIn == null)
                            {
                                return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "Not clocked in" });
                            }
                            clockIn["checkOutTime"] = body["checkOutTime"];
                            reply["checkInTime"] = clockIn["checkInTime"];
                            store.Shifts.Where(x => x.Id.ToString() == id).ToList().ForEach(x => x.Status = "Complete");
                        }
                        else if (path.EndsWith("/completeAllTask"))
                        {
                            foreach (var task in (body["activityList"] as JArray ?? new JArray()).Where(x => (string)x["activityStatus"] != "No"))
                            {
                                store.Collection("shiftListDoneTasks").Add(new JObject { ["appointmentId"] = id, ["taskId"] = task["activityId"] });
                            }
                        }
                        return JsonReply.From(reply);
                    });
                }).WithOrder(1);
            }

            // Push-notification id of a caregiver's phone (hard-coded host): {mobilePhone, deviceRegistrationId, deviceType}.
            app.MapPost(Prefixes.Ext + "/api.example/WebServices-0.0.1-SNAPSHOT/api/CaregiverMobileVerificationWS/addCaregiverDeviceId", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                store.Write(() =>
                {
                    var devices = store.Collection("shiftListDeviceIds");
                    devices.RemoveAll(x => (string)x["mobilePhone"] == (string)body["mobilePhone"]);
                    devices.Add(body);
                });
                return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Device id saved" });
            });
        }

        /// <summary>The endpoints the offline sync of a shift (Shift_Summaries' Sync button) posts to.</summary>
        static readonly string[] SyncPaths =
        {
            "/PatientCheckIn/checkIn", "/PatientCheckIn/fecilityCheckIn", "/PatientCheckIn/isCheckedIn", "/PatientCheckIn/isFacilityCheckedIn",
            "/PatientCheckIn/checkOut", "/PatientCheckIn/fecilityCheckOut", "/Appointment/completeAllTask", "/VitalsWS/addShiftVitals",
            "/WellnessWS/addMedicineAppointmentVise", "/WellnessWS/addClockOutWater", "/WellnessWS/addClockOutMeal", "/WellnessWS/addClockOutCoffee",
            "/WellnessWS/addClockOutTea", "/WellnessWS/addClockOutJuice", "/ActivityPain/addActivityPain", "/IntakeOutputRecord/addIntakeOutputRecordForClient",
            "/WellnessWS/addWellnessMood", "/FacilityShiftWS/addClientNotesForFacilityShift", "/DailyActivityWS/addDailyActivityByAppointmentId",
            "/FacilityShiftCareClientAttendenceWS/addFacilityShiftCareClientAttendence", "/WellnessWS/addBowelMovement",
            "/CareClientObservationWS/addCareClientObservationQuestionAnswer", "/CareClientBehavioralWS/addCareClientBehavioralQuestionAnswer",
            "/Alerts/addCaregiverAlerts", "/Appointment/addServiceExpenses", "/Appointment/addServiceExpensesForFacility", "/Appointment/addSignatureAndMiles",
            "/Appointment/addSignatureForFacility", "/FacilityShiftWS/addCareClientSignatureForFacilityShift", "/PatientCheckIn/addDiseaseScreeningByApp",
            "/PatientCheckIn/addCaregiverDiseaseScreeningForFacilityShift", "/FacilityShiftWS/addCoronaSymptomAlertForFacilityShift",
            "/PatientCheckIn/addCareDeliveryAddressForClockInOut", "/PatientCheckIn/addClockInOutReason", "/SkinIntegrityWS/addSkinIntegrityDetail",
            "/CareClientNowCompObjectiveWS/addCareClientNowCompGoalObjectiveMapping", "/ShiftForNotes/addShiftProgressNotes",
        };

        /// <summary>A request's form fields or JSON body as a JObject.</summary>
        static async Task<JObject> ReadAsync(HttpRequest request)
        {
            if (!request.HasFormContentType)
            {
                return await JsonReply.ReadAsync(request);
            }
            var form = await request.ReadFormAsync();
            return new JObject(form.Select(x => new JProperty(x.Key, x.Value.ToString())));
        }

        /// <summary>
        /// A shift as ShiftDetailsModel reads it; call under the lock. The seed's "Scheduled" is the app's "Pending";
        /// a shift in "clockInFacilityShifts" is a facility shift under its name (adult day care when flagged);
        /// clock-in and clock-out times come from "shiftListClockIns", done tasks from "shiftListDoneTasks", the
        /// agency's clock-in window, clock-out grace minutes, task-minutes flag, geofence (miles) and reason rules from
        /// "shiftListAgencyRules", and the COVID screening before clock-in from the client's entry in "shiftListScreenedClients".
        /// </summary>
        static JObject ShiftRow(Store store, Shift shift)
        {
            var client = store.Clients.First(x => x.Id == shift.ClientId);
            var id = shift.Id.ToString();
            var clockIn = store.Collection("shiftListClockIns").LastOrDefault(x => (string)x["appointmentId"] == id);
            var rule = store.Collection("shiftListAgencyRules").FirstOrDefault(x => (int)x["agencyId"] == shift.AgencyId) ?? new JObject();
            var facility = store.Collection("clockInFacilityShifts").FirstOrDefault(x => (string)x["facilityShiftId"] == id);
            return new JObject
            {
                ["appointmentId"] = id,
                ["status"] = shift.Status == "Scheduled" ? "Pending" : shift.Status,
                ["careClientName"] = (string)facility?["name"] ?? client.FirstName + " " + client.LastName,
                ["address"] = client.Address,
                ["latitude"] = client.Latitude.ToString(CultureInfo.InvariantCulture),
                ["longitude"] = client.Longitude.ToString(CultureInfo.InvariantCulture),
                ["careClientMobilePhone"] = client.Phone,
                ["uuid"] = client.Id.ToString(),
                ["caregiverUUID"] = shift.CaregiverId.ToString(),
                ["fromDate"] = shift.StartTime.ToString("yyyy-MM-dd"),
                ["toDate"] = shift.EndTime.ToString("yyyy-MM-dd"),
                ["startTime"] = shift.StartTime.ToString("HH:mm"),
                ["endTime"] = shift.EndTime.ToString("HH:mm"),
                ["appointmentType"] = "agency",
                ["nowCompFlag"] = store.Collection("nowCompClients").Any(x => (int)x["clientId"] == shift.ClientId),
                ["totalTask"] = shift.TaskIds.Count.ToString(),
                ["completeTask"] = store.Collection("shiftListDoneTasks").Where(x => (string)x["appointmentId"] == id).Select(x => (string)x["taskId"]).Distinct().Count().ToString(),
                ["checkInTime"] = clockIn?["checkInTime"],
                ["checkOutTime"] = clockIn?["checkOutTime"],
                ["readyTodriveStatus"] = OpenDrive(store, id) != null ? "DriveIn" : "DriveOut",
                ["clockInOutMinuteLimit"] = (string)rule["clockInOutMinuteLimit"] ?? "30",
                ["clockOutAfterMinute"] = (int?)rule["clockOutAfterMinute"] ?? 0,
                ["geoFenceRadiusForClockIn"] = (string)rule["geoFenceRadiusForClockIn"] ?? "500",
                ["clockInOutReasonView"] = (bool?)rule["clockInOutReasonView"] ?? false,
                ["allowClockinOut"] = (bool?)rule["allowClockinOut"] ?? false,
                ["isDiseaseForm"] = store.Collection("shiftListScreenedClients").Any(x => (int)x["clientId"] == shift.ClientId) ? "yes" : "no",
                ["agencyContactNo"] = store.Agencies.First(x => x.Id == shift.AgencyId).Phone,
                ["isTaskTimeRecord"] = (string)rule["isTaskTimeRecord"] ?? "no",
                ["isMiles"] = (bool?)rule["isMiles"] ?? false,
                ["isFacility"] = facility == null ? null : "yes",
                ["facilityShiftId"] = facility?["facilityShiftId"],
                ["adultDayCare"] = (bool?)facility?["adultDayCare"] ?? false,
            };
        }

        /// <summary>The shift's drive that has started and not stopped, or null; call under the lock.</summary>
        static JObject OpenDrive(Store store, string id)
        {
            return store.Collection("shiftListDrives").LastOrDefault(x => (string)x["appointmentId"] == id && x["endTime"] == null);
        }

        /// <summary>Great-circle distance in miles.</summary>
        static double Miles(double lat1, double lon1, double lat2, double lon2)
        {
            double rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
            return 3958.8 * 2 * Math.Asin(Math.Sqrt(a));
        }
    }
}
