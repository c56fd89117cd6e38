/*
 * Declares a single parameterless void method named isStopLocked.
 */
namespace Garsania.Interfaces
{
    public interface ILockedHandler
    {
        void isStopLocked();
    }
}
