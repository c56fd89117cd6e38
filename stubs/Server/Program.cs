// Start of the stand-in for the app's backend web API: builds the minimal API on 127.0.0.1 over the seeded store.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Garsania.Server
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        /// <summary>dotnet run -- [--urls http://127.0.0.1:5080] [--seed path/to/seed.json]</summary>
        public static void Main(string[] args)
        {
            var app = Build(args);
            app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("Server stand-in listening on " + string.Join(", ", app.Urls)));
            app.Run();
        }

        /// <summary>
        /// The app, not yet started: listening on --urls (default DefaultUrl), with the Store (seeded
        /// from seedPath, else --seed, else seed.json beside the assembly) as a singleton service.
        /// </summary>
        public static WebApplication Build(string[] args, string seedPath = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args ?? Array.Empty<string>(),
                ContentRootPath = AppContext.BaseDirectory,
            });
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls(DefaultUrl);
            }
            builder.Logging.SetMinimumLevel(LogLevel.Warning);

            var store = Store.Load(seedPath ?? builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(store);

            var app = builder.Build();

            // Bases that end in "/" joined to paths that start with "/" give "//": read them as one.
            app.Use((context, next) =>
            {
                var path = context.Request.Path.Value;
                if (path != null && path.Contains("//"))
                {
                    context.Request.Path = Regex.Replace(path, "/{2,}", "/");
                }
                return next(context);
            });
            app.UseRouting();

            app.MapServiceEndpoints();
            app.MapBlobEndpoints(store);
            // Each part adds its endpoints here in its own file, e.g. app.MapStartEndpoints(store);
            app.MapCalendarMessagesEndpoints(store);
            app.MapStartEndpoints(store);
            app.MapClockInEndpoints(store);
            app.MapCareReceiverEndpoints(store);
            app.MapCareReceiverInvoicesEndpoints(store);
            app.MapHomeEndpoints(store);
            app.MapJobsChatEndpoints(store);
            app.MapVitalsWellnessEndpoints(store);
            app.MapShiftListEndpoints(store);
            app.MapAgencyFeedbackEndpoints(store);
            app.MapCertificatesEndpoints(store);
            app.MapClockOutEndpoints(store);
            app.MapShiftDetailsEndpoints(store);
            app.MapTrainingEndpoints(store);
            app.MapIndependentClientEndpoints(store);
            app.MapCareCircleEndpoints(store);
            app.MapAdultDayCareEndpoints(store);

            return app;
        }
    }
}
