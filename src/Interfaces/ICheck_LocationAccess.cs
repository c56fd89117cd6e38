/*
 * Declares one synchronous location status check that returns a boolean.
 */
namespace Garsania.Interfaces
{
    public interface ICheck_LocationAccess
    {
        bool GetLocationStatus();
    }
}
