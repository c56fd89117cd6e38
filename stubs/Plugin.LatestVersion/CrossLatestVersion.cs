// Stand-in for Plugin.LatestVersion's CrossLatestVersion: the installed app is always the store's latest, and the store page is printed, not opened.
using System;
using System.Threading.Tasks;
using Plugin.LatestVersion.Abstractions;

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        static readonly Lazy<ILatestVersion> latestVersion = new Lazy<ILatestVersion>(() => new PhoneLatestVersion());

        public static ILatestVersion Current => latestVersion.Value;
    }

    class PhoneLatestVersion : ILatestVersion
    {
        public Task<bool> IsUsingLatestVersion() => Task.FromResult(true);

        public Task OpenAppInStore()
        {
            Console.WriteLine("[phone] opens the app's page in the store");
            return Task.CompletedTask;
        }
    }
}

namespace Plugin.LatestVersion.Abstractions
{
    public interface ILatestVersion
    {
        Task<bool> IsUsingLatestVersion();

        Task OpenAppInStore();
    }
}
