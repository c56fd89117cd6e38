/*
 * Declares one asynchronous configuration check that yields a boolean.
 */
using System.Threading.Tasks;

namespace Garsania.Interfaces
{
    public interface ICheckAndroidSDK
    {
        Task<bool> SDKConfigration();
    }
}
