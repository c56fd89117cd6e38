// In-process start of the stand-in for the app's backend web API, for tests: a free loopback port, the store, and Stop.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace Garsania.Server
{
    public sealed class ServerHost : IDisposable
    {
        public WebApplication App { get; }
        public Store Store { get; }

        /// <summary>"http://127.0.0.1:{port}", no trailing slash; add a Prefixes value to it.</summary>
        public string BaseUrl { get; }

        private ServerHost(WebApplication app)
        {
            App = app;
            Store = app.Services.GetRequiredService<Store>();
            BaseUrl = app.Urls.First().TrimEnd('/');
        }

        /// <summary>Starts the server on 127.0.0.1 (port 0 picks a free one) with the seed (default seed.json beside the assembly).</summary>
        public static ServerHost Start(int port = 0, string seedPath = null)
        {
            var app = Program.Build(new[] { "--urls", $"http://127.0.0.1:{port}" }, seedPath);
            app.StartAsync().GetAwaiter().GetResult();
            return new ServerHost(app);
        }

        private bool stopped;

        public void Stop()
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            App.StopAsync().GetAwaiter().GetResult();
            App.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
