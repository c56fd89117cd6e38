// Starts the server stand-in and the app on the phone stand-in, in-process, as a job test needs them.
using System;
using System.IO;
using System.Linq;
using Garsania.Phone;
using Garsania.Server;
using Xamarin.Forms;

namespace Garsania.Tests
{
    public sealed class PhoneSession : IDisposable
    {
        static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "garsania-tests-" + Guid.NewGuid().ToString("N"));

        public ServerHost Server { get; }
        public Screen Screen { get; }

        // prepare runs before the app starts, e.g. to save the settings of a returning user.
        public PhoneSession(Action prepare = null)
        {
            HeadlessForms.Init(DataFolder);
            LocalDB.Settings.ClearAllValues();
            prepare?.Invoke();
            Server = ServerHost.Start();
            AppAddresses.PointAt(Server.BaseUrl);
            Screen = new Screen();
            Screen.Start(() => new App());
        }

        // The page on top of the navigation stack that MainPage shows.
        public Page CurrentPage => Screen.OnUi(() =>
        {
            var page = Application.Current.MainPage;
            return page is NavigationPage navigation ? navigation.CurrentPage : page;
        });

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
