// The prefix roots and the not-found replies of the stand-in for the app's backend web API.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class ServiceEndpoints
    {
        /// <summary>
        /// GET (or HEAD) on each prefix answers {"service": "..."}; any other path under a prefix that no
        /// endpoint takes answers 404 {"service": "...", "error": "no such endpoint", "path": "..."}
        /// and is printed, so a call the app makes that nobody has written yet shows on the console.
        /// </summary>
        public static void MapServiceEndpoints(this WebApplication app)
        {
            foreach (var entry in Prefixes.Services)
            {
                var prefix = entry.Key;
                var service = entry.Value;
                app.MapMethods(prefix, new[] { "GET", "HEAD" }, () => JsonReply.From(new JObject { ["service"] = service }));
                app.MapFallback(prefix + "/{**rest}", (HttpContext context) => NotFound(context, service));
            }
            app.MapFallback((HttpContext context) => NotFound(context, null));
        }

        private static IResult NotFound(HttpContext context, string service)
        {
            var path = context.Request.Path.Value;
            Console.WriteLine($"No endpoint: {context.Request.Method} {path}");
            var reply = new JObject { ["error"] = "no such endpoint", ["path"] = path };
            if (service != null)
            {
                reply.AddFirst(new JProperty("service", service));
            }
            return JsonReply.From(reply, StatusCodes.Status404NotFound);
        }
    }
}
