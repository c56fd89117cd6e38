/*
 * Declares a register-or-authenticate call and a boolean SDK-level check.
 */
namespace Garsania.Interfaces
{
    public interface IBiometricPieAuthenticate
    {
        void RegisterOrAuthenticate();
        bool CheckSDKGreater29();
    }
}
