/*
 * Declares one asynchronous passcode status query that yields a boolean.
 */
using System.Threading.Tasks;

namespace Garsania.Interfaces
{
    public interface IsPasscodeEnableDisable
    {
        Task<bool> IsPasscodeStatus();
    }
}
