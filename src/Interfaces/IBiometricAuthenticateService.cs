/*
 * Declares a type query, an async authentication yielding a boolean, and two synchronous enabled
 * checks.
 */
using System.Threading.Tasks;

namespace Garsania.Interfaces
{
    public interface IBiometricAuthenticateService
    {
        string GetAuthenticationType();
        Task<bool> AuthenticateUserIDWithTouchID();
        bool fingerprintEnabled();
        bool PinPasscodeEnabled();
    }
}
