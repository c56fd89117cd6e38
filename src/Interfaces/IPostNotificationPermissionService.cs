/*
 * Declares one asynchronous check-and-request call that yields a boolean.
 */
using System.Threading.Tasks;

namespace Garsania.Interfaces
{
    public interface IPostNotificationPermissionService
    {
        Task<bool> CheckAndRequestPermissions();
    }
}
