// Path prefixes of the stand-in for the app's backend web API: one per base URL that the app names.
using System.Collections.Generic;

namespace Garsania.Server
{
    public static class Prefixes
    {
        /// <summary>Constants.baseUrl: the caregiver web services, e.g. /api/CaregiverSummaryWS/getCaregiverSummary.</summary>
        public const string Api = "/api";

        /// <summary>Constants.baseUrlYaaHr: the HR web services.</summary>
        public const string Hr = "/hr/api";

        /// <summary>Cruiser_Constants.baseURL: the care receiver web services.</summary>
        public const string Client = "/client/api";

        /// <summary>Constants.blobImgURI: the storage container.</summary>
        public const string Blob = "/blob/media";

        /// <summary>Cruiser_Constants.blobImgURI: the care receiver storage container.</summary>
        public const string ClientBlob = "/clientblob/media";

        /// <summary>The chat bot answer host (…/api/GetAnswer).</summary>
        public const string ChatBot = "/chatbot/api";

        /// <summary>Hosts the app wrote as literal strings, each as /ext/&lt;host&gt; (e.g. /ext/api.example).</summary>
        public const string Ext = "/ext";

        /// <summary>Each prefix with the service name that a GET on it answers.</summary>
        public static readonly IReadOnlyDictionary<string, string> Services = new Dictionary<string, string>
        {
            { Api, "caregiver web services" },
            { Hr, "hr web services" },
            { Client, "care receiver web services" },
            { Blob, "storage" },
            { ClientBlob, "care receiver storage" },
            { ChatBot, "chat bot" },
            { Ext, "other hosts" },
        };
    }
}
