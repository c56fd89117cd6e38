/*
 * Declares paired start and stop calls for clock-in location, both parameterless.
 */
namespace Garsania.Interfaces
{
    public interface IMyLocation
    {
        void Start_ClockInLocation();

        void Stop_ClockInLocation();
    }
}
