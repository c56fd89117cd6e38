// In-memory store of the stand-in for the app's backend web API, seeded from seed.json at start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    /// <summary>
    /// Typed lists of the seeded records, a bag of loose collections for anything added later,
    /// the blobs, and the login codes. Endpoints read the lists directly and make every change
    /// inside Write (one lock), which is enough for one app talking to it.
    /// </summary>
    public class Store
    {
        public readonly object Lock = new object();

        /// <summary>The day that seed day offsets count from (today, unless given).</summary>
        public DateTime StartDate { get; private set; }

        public List<Agency> Agencies { get; private set; }
        public List<Caregiver> Caregivers { get; private set; }
        public List<CareReceiver> CareReceivers { get; private set; }
        public List<Client> Clients { get; private set; }
        public List<CareTask> CareTasks { get; private set; }
        public List<Shift> Shifts { get; private set; }
        public List<Message> Messages { get; private set; }

        /// <summary>Collections added by later endpoints, by name; see Collection(name).</summary>
        public Dictionary<string, List<JObject>> Collections { get; private set; }

        /// <summary>Blobs by request path, e.g. "/blob/media/sign.png" (see Prefixes).</summary>
        public Dictionary<string, StoredBlob> Blobs { get; } = new Dictionary<string, StoredBlob>();

        /// <summary>Containers made by a container PUT, by path, e.g. "/blob/media".</summary>
        public HashSet<string> Containers { get; } = new HashSet<string>();

        /// <summary>Every SMS the stand-in "sent", as printed: "SMS to {phone}: {code}".</summary>
        public List<string> SmsLog { get; } = new List<string>();

        /// <summary>The last login code issued to each phone number.</summary>
        public Dictionary<string, string> OtpCodes { get; } = new Dictionary<string, string>();

        private int lastId;

        public Store(Seed seed, DateTime? startDate = null)
        {
            StartDate = (startDate ?? DateTime.Today).Date;
            Agencies = seed.Agencies ?? new List<Agency>();
            Caregivers = seed.Caregivers ?? new List<Caregiver>();
            CareReceivers = seed.CareReceivers ?? new List<CareReceiver>();
            Clients = seed.Clients ?? new List<Client>();
            CareTasks = seed.CareTasks ?? new List<CareTask>();
            Shifts = seed.Shifts ?? new List<Shift>();
            Messages = seed.Messages ?? new List<Message>();
            Collections = seed.Collections ?? new Dictionary<string, List<JObject>>();

            foreach (var shift in Shifts)
            {
                shift.StartTime = At(shift.DayOffset, shift.Start);
                shift.EndTime = At(shift.DayOffset, shift.End);
                if (shift.EndTime < shift.StartTime)
                {
                    shift.EndTime = shift.EndTime.AddDays(1);
                }
            }
            foreach (var message in Messages)
            {
                message.SentAt = At(message.DayOffset, message.Time);
            }

            var ids = Agencies.Select(x => x.Id)
                .Concat(Caregivers.Select(x => x.Id))
                .Concat(CareReceivers.Select(x => x.Id))
                .Concat(Clients.Select(x => x.Id))
                .Concat(CareTasks.Select(x => x.Id))
                .Concat(Shifts.Select(x => x.Id))
                .Concat(Messages.Select(x => x.Id));
            lastId = Math.Max(1000, ids.DefaultIfEmpty(0).Max());
        }

        /// <summary>Reads the seed file (camelCase JSON, see Seed) and builds the store.</summary>
        public static Store Load(string seedPath, DateTime? startDate = null)
        {
            var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath));
            var store = new Store(seed ?? new Seed(), startDate);
            // The agencies' logos, as if uploaded to the storage container: logos/ beside the seed.
            var logos = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(seedPath)), "logos");
            foreach (var file in Directory.Exists(logos) ? Directory.GetFiles(logos) : new string[0])
            {
                store.PutBlob(Prefixes.Blob + "/" + Path.GetFileName(file), File.ReadAllBytes(file), "image/png");
            }
            return store;
        }

        /// <summary>The address of an agency's logo in the storage container, on the host the request came to.</summary>
        public static string LogoUrl(Microsoft.AspNetCore.Http.HttpRequest request, Agency agency)
        {
            return request.Scheme + "://" + request.Host + Prefixes.Blob + "/" + agency.LogoName;
        }

        /// <summary>The date and time of a day offset from StartDate and an "HH:mm" time.</summary>
        public DateTime At(int dayOffset, string time)
        {
            var of = string.IsNullOrEmpty(time) ? TimeSpan.Zero : TimeSpan.ParseExact(time, @"hh\:mm", CultureInfo.InvariantCulture);
            return StartDate.AddDays(dayOffset) + of;
        }

        /// <summary>Runs a change under the store's lock.</summary>
        public void Write(Action change)
        {
            lock (Lock)
            {
                change();
            }
        }

        /// <summary>Runs a change under the store's lock and returns its result.</summary>
        public T Write<T>(Func<T> change)
        {
            lock (Lock)
            {
                return change();
            }
        }

        /// <summary>A fresh id, above every seeded id, for a new record of any kind.</summary>
        public int NextId()
        {
            lock (Lock)
            {
                return ++lastId;
            }
        }

        /// <summary>The loose collection with this name, made empty the first time it is asked for.</summary>
        public List<JObject> Collection(string name)
        {
            lock (Lock)
            {
                if (!Collections.TryGetValue(name, out var list))
                {
                    list = new List<JObject>();
                    Collections[name] = list;
                }
                return list;
            }
        }

        /// <summary>
        /// The SMS stand-in: makes a random 6-digit code for the phone, keeps it in OtpCodes,
        /// logs it in SmsLog and prints it to the console.
        /// </summary>
        public string IssueOtp(string phone)
        {
            var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6", CultureInfo.InvariantCulture);
            var sms = $"SMS to {phone}: {code}";
            lock (Lock)
            {
                OtpCodes[phone] = code;
                SmsLog.Add(sms);
            }
            Console.WriteLine(sms);
            return code;
        }

        /// <summary>Keeps bytes under a path such as "/blob/media/x.png" and returns what was kept.</summary>
        public StoredBlob PutBlob(string path, byte[] data, string contentType)
        {
            var blob = new StoredBlob
            {
                Data = data,
                ContentType = string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType,
                ETag = "\"0x" + Guid.NewGuid().ToString("N").Substring(0, 15).ToUpperInvariant() + "\"",
                LastModified = DateTimeOffset.UtcNow,
            };
            lock (Lock)
            {
                Blobs[path] = blob;
            }
            return blob;
        }

        /// <summary>The blob kept under a path such as "/blob/media/x.png", or null.</summary>
        public StoredBlob GetBlob(string path)
        {
            lock (Lock)
            {
                return Blobs.TryGetValue(path, out var blob) ? blob : null;
            }
        }
    }
}
