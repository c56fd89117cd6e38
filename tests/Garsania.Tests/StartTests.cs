// Part 1: the start of the app, as SplashPage routes a user by the saved settings.
using Garsania.LocalDB;
using Garsania.Views.Login;
using Garsania.Views.LockScreen;
using Xunit;

namespace Garsania.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_NewUserLandsOnLoginWithTheTwoRoles()
        {
            using (var session = new PhoneSession())
            {
                session.Screen.Wait(4);

                Assert.IsType<Mobile_Login>(session.CurrentPage);
                Assert.True(session.Screen.Find("Providing Care"));
                Assert.True(session.Screen.Find("Receiving Care"));
            }
        }

        [Fact]
        public void Start_SavedUserWithOwnPinLandsOnPinPage()
        {
            using (var session = new PhoneSession(() =>
            {
                Settings.MobilePhone = "5550100001";
                Settings.UserType = "Caregiver";
                Settings.PasscodeType = "OwnPasscode";
                Settings.LockPassword = "1234";
            }))
            {
                session.Screen.Wait(4);

                Assert.IsType<PinAuthPage>(session.CurrentPage);
            }
        }
    }
}
