// Records kept by the stand-in for the app's backend web API; seed.json uses the same names in camelCase.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public class Agency
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string LogoName { get; set; }
    }

    public class Caregiver
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CountryCode { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public int AgencyId { get; set; }
        public bool EmailVerified { get; set; }
    }

    /// <summary>The care receiver who signs in to the client side of the app.</summary>
    public class CareReceiver
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CountryCode { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public int ClientId { get; set; }
    }

    public class Client
    {
        public int Id { get; set; }
        public int AgencyId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Phone { get; set; }
        public string Gender { get; set; }
        public DateTime DateOfBirth { get; set; }
    }

    public class CareTask
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
    }

    /// <summary>
    /// A visit. The seed gives DayOffset (0 is the start date), Start and End ("HH:mm");
    /// the store fills StartTime and EndTime from them when it loads.
    /// </summary>
    public class Shift
    {
        public int Id { get; set; }
        public int AgencyId { get; set; }
        public int ClientId { get; set; }
        public int CaregiverId { get; set; }
        public int DayOffset { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Status { get; set; }
        public List<int> TaskIds { get; set; } = new List<int>();
    }

    /// <summary>
    /// A message between the agency and the caregiver. FromType and ToType are "agency" or
    /// "caregiver". The seed gives DayOffset and Time ("HH:mm"); the store fills SentAt.
    /// </summary>
    public class Message
    {
        public int Id { get; set; }
        public string FromType { get; set; }
        public int FromId { get; set; }
        public string ToType { get; set; }
        public int ToId { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int DayOffset { get; set; }
        public string Time { get; set; }
        public DateTime SentAt { get; set; }
        public bool IsRead { get; set; }
    }

    /// <summary>Bytes kept under a storage prefix, as they were PUT.</summary>
    public class StoredBlob
    {
        public byte[] Data { get; set; }
        public string ContentType { get; set; }
        public string ETag { get; set; }
        public DateTimeOffset LastModified { get; set; }
    }

    /// <summary>The shape of seed.json.</summary>
    public class Seed
    {
        public List<Agency> Agencies { get; set; } = new List<Agency>();
        public List<Caregiver> Caregivers { get; set; } = new List<Caregiver>();
        public List<CareReceiver> CareReceivers { get; set; } = new List<CareReceiver>();
        public List<Client> Clients { get; set; } = new List<Client>();
        public List<CareTask> CareTasks { get; set; } = new List<CareTask>();
        public List<Shift> Shifts { get; set; } = new List<Shift>();
        public List<Message> Messages { get; set; } = new List<Message>();
        public Dictionary<string, List<JObject>> Collections { get; set; } = new Dictionary<string, List<JObject>>();
    }
}
