// The clock-in location tracker sent with the "My_Start_GPS" message; it hands over to the device's IMyLocation service.
using Garsania.Interfaces;
using Xamarin.Forms;

namespace Garsania
{
    public class ClockInGPS : IMyLocation
    {
        public void Start_ClockInLocation()
        {
            DependencyService.Get<IMyLocation>()?.Start_ClockInLocation();
        }

        public void Stop_ClockInLocation()
        {
            DependencyService.Get<IMyLocation>()?.Stop_ClockInLocation();
        }
    }
}
