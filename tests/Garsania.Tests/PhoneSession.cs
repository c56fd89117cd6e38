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
            // A fresh start has tapped no shift card yet: an earlier test's facility shift stays out of pages a test opens directly.
            Views.Care_Worker.Home.Views_Shifts.Options_Screen.isFacilityShift = false;
            // Nor has it synced a facility shift, whose clients' check-in rows would grey the shift's details tile.
            var checkIns = LocalDB.DBConnection.DefaultManager.CurrentClient.GetSyncTable<LocalDB.Tables.CheckedIn>();
            foreach (var row in checkIns.ToEnumerableAsync().Result.Where(x => !string.IsNullOrEmpty(x.FacShiftId)))
            {
                checkIns.DeleteAsync(row).Wait();
            }
            prepare?.Invoke();
            Server = ServerHost.Start();
            AppAddresses.PointAt(Server.BaseUrl);
            Screen = new Screen();
            Screen.Start(() => new App());
            // The splash holds its logo for 3 seconds and then routes, replacing whatever page a test set before that.
            for (int tries = 0; tries < 100 && PhoneDialogs.Current == null && CurrentPage is Views.SplashPage; tries++)
            {
                Screen.Wait(0.1);
            }
        }

        // prepare: the settings the seed's caregiver (Maria Lopez, 5550100001) has after logging in by SMS code
        // and choosing the app PIN 1234; her session token is in the seed's startSessions, EmployeUUID is her id.
        public static void SavedCaregiver()
        {
            LocalDB.Settings.UserType = "Caregiver";
            LocalDB.Settings.MobilePhone = "5550100001";
            LocalDB.Settings.SessionId = "session-caregiver-11";
            LocalDB.Settings.EmployeUUID = "11";
            LocalDB.Settings.Name = "Maria Lopez";
            LocalDB.Settings.Email = "maria.lopez@example.com";
            LocalDB.Settings.isEmailVerified = true;
            LocalDB.Settings.isAgencyConnected = true;
            LocalDB.Settings.hasEnteredAgency = true;
            LocalDB.Settings.PasscodeType = "OwnPasscode";
            LocalDB.Settings.LockPassword = "1234";
        }

        // prepare: the settings the seed's care receiver (Robert Chen, 5550100002) has after logging in by SMS
        // code and choosing the app PIN 1234; CareClientId is his id.
        public static void SavedCareReceiver()
        {
            LocalDB.Settings.UserType = "Client";
            LocalDB.Settings.MobilePhone = "5550100002";
            LocalDB.Settings.SessionId = "session-carereceiver-21";
            LocalDB.Settings.CareClientId = "21";
            LocalDB.Settings.Name = "Robert Chen";
            LocalDB.Settings.Email = "robert.chen@example.com";
            LocalDB.Settings.PasscodeType = "OwnPasscode";
            LocalDB.Settings.LockPassword = "1234";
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
