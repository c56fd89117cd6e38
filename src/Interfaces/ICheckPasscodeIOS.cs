/*
 * Declares one asynchronous passcode check that yields a boolean.
 */
using System.Threading.Tasks;

namespace Garsania.Interfaces
{
    public interface ICheckPasscodeIOS
    {
        Task<bool> CheckPasscodeEnableDisable();
    }
}
