// JSON in and out for the stand-in for the app's backend web API, through Newtonsoft.Json (JObject replies included).
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class JsonReply
    {
        /// <summary>A reply of the value as JSON (a JToken as it is, anything else serialized by Newtonsoft.Json).</summary>
        public static IResult From(object value, int statusCode = 200)
        {
            var text = value is JToken token ? token.ToString(Formatting.None) : JsonConvert.SerializeObject(value);
            return Results.Content(text, "application/json", null, statusCode);
        }

        /// <summary>The request body as a JObject; an empty one when the body is blank or not a JSON object.</summary>
        public static async Task<JObject> ReadAsync(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
            {
                var text = await reader.ReadToEndAsync();
                try
                {
                    return JToken.Parse(text) as JObject ?? new JObject();
                }
                catch (JsonException)
                {
                    return new JObject();
                }
            }
        }
    }
}
