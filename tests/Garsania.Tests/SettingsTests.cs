// The local settings that logout and the lock screens rest on.
using Garsania.LocalDB;
using Xunit;

namespace Garsania.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void Logout_ClearsTheUserButKeepsTheDeviceToken()
        {
            Settings.DeviceToken = "device-token-1";
            Settings.MobilePhone = "5550100001";
            Settings.LockPassword = "1234";
            Settings.isEmailVerified = true;

            // ClearAllValues empties the user's settings to "" or false, but the device token must
            // survive a logout.
            Settings.ClearAllValues();

            Assert.Equal("device-token-1", Settings.DeviceToken);
            Assert.Equal("", Settings.MobilePhone);
            Assert.Equal("", Settings.LockPassword);
            Assert.False(Settings.isEmailVerified);
        }
    }
}
