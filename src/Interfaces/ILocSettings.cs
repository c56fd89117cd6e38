/*
 * Declares one asynchronous OpenSettings call that returns a plain Task.
 */
using System.Threading.Tasks;

namespace Garsania.Interfaces
{
    public interface ILocSettings
    {
        Task OpenSettings();
    }
}
