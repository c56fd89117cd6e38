// Blob storage of the stand-in for the app's backend web API: what the Azure storage client PUTs is kept in the store and served back.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    public static class BlobEndpoints
    {
        /// <summary>
        /// Under each storage prefix: PUT {prefix}/{name} keeps the bytes (Put Blob: 201 with ETag and
        /// Last-Modified), GET serves them with the content type they were PUT with, HEAD gives their
        /// headers, and PUT {prefix}?restype=container answers 201 the first time and 409 after.
        /// Block uploads (?comp=block / ?comp=blocklist) are not kept: they answer 501.
        /// </summary>
        public static void MapBlobEndpoints(this WebApplication app, Store store)
        {
            foreach (var prefix in new[] { Prefixes.Blob, Prefixes.ClientBlob })
            {
                var container = prefix;
                app.MapPut(container, (HttpContext context) => PutContainer(context, store, container));
                app.MapPut(container + "/{**name}", (HttpContext context, string name) => PutBlob(context, store, container + "/" + name));
                app.MapMethods(container + "/{**name}", new[] { "GET", "HEAD" }, (HttpContext context, string name) => GetBlob(context, store, container + "/" + name));
            }
        }

        private static IResult PutContainer(HttpContext context, Store store, string container)
        {
            if (context.Request.Query["restype"] != "container")
            {
                return JsonReply.From(new JObject { ["error"] = "a PUT on the container needs ?restype=container" }, StatusCodes.Status400BadRequest);
            }
            var made = store.Write(() => store.Containers.Add(container));
            if (!made)
            {
                return Error(context, StatusCodes.Status409Conflict, "ContainerAlreadyExists", "The specified container already exists.");
            }
            context.Response.Headers.ETag = "\"0x" + Guid.NewGuid().ToString("N").Substring(0, 15).ToUpperInvariant() + "\"";
            context.Response.Headers.LastModified = DateTimeOffset.UtcNow.ToString("R");
            return Results.StatusCode(StatusCodes.Status201Created);
        }

        private static async Task<IResult> PutBlob(HttpContext context, Store store, string path)
        {
            if (!string.IsNullOrEmpty(context.Request.Query["comp"]))
            {
                return Error(context, StatusCodes.Status501NotImplemented, "NotImplemented", "The storage stand-in keeps single Put Blob uploads only.");
            }
            byte[] data;
            using (var buffer = new MemoryStream())
            {
                await context.Request.Body.CopyToAsync(buffer);
                data = buffer.ToArray();
            }
            string contentType = context.Request.Headers["x-ms-blob-content-type"];
            if (string.IsNullOrEmpty(contentType))
            {
                contentType = context.Request.ContentType;
            }
            // The blob is kept whether or not a PUT ?restype=container created its container
            // first, whereas Azure Storage answers 404 ContainerNotFound for a blob in a missing
            // container.
            var blob = store.PutBlob(path, data, contentType);
            Console.WriteLine($"Blob kept: {path} ({data.Length} bytes, {blob.ContentType})");

            var headers = context.Response.Headers;
            headers.ETag = blob.ETag;
            headers.LastModified = blob.LastModified.ToString("R");
            // This header always reports the blob as not encrypted, whereas Azure Storage encrypts
            // stored data and reports true.
            headers["x-ms-request-server-encrypted"] = "false";
            // A Content-MD5 the client sent is echoed back without being checked, whereas the
            // service compares it with the body and answers 400 on a mismatch.
            string md5 = context.Request.Headers["Content-MD5"];
            if (!string.IsNullOrEmpty(md5))
            {
                headers["Content-MD5"] = md5;
            }
            return Results.StatusCode(StatusCodes.Status201Created);
        }

        private static IResult GetBlob(HttpContext context, Store store, string path)
        {
            var blob = store.GetBlob(path);
            if (blob == null)
            {
                return Error(context, StatusCodes.Status404NotFound, "BlobNotFound", "The specified blob does not exist.");
            }
            var headers = context.Response.Headers;
            headers.ETag = blob.ETag;
            headers.LastModified = blob.LastModified.ToString("R");
            headers["x-ms-blob-type"] = "BlockBlob";
            if (HttpMethods.IsHead(context.Request.Method))
            {
                context.Response.ContentType = blob.ContentType;
                context.Response.ContentLength = blob.Data.Length;
                return Results.Empty;
            }
            // Range headers are ignored here and the whole blob is sent, whereas the service
            // answers a ranged GET with 206 and only the requested bytes.
            return Results.Bytes(blob.Data, blob.ContentType);
        }

        /// <summary>An error as the storage service writes it (XML with a code), which the Azure client reads.</summary>
        private static IResult Error(HttpContext context, int statusCode, string code, string message)
        {
            context.Response.Headers["x-ms-error-code"] = code;
            var xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Error><Code>" + code + "</Code><Message>" + message + "</Message></Error>";
            return Results.Content(xml, "application/xml", null, statusCode);
        }
    }
}
