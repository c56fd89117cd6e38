/*
 * Declares one asynchronous OpenPasscode call that returns a plain Task.
 */
using System.Threading.Tasks;

namespace Garsania.Interfaces
{
    public interface IDevicePasscodeSettings
    {
        Task OpenPasscode();
    }
}
