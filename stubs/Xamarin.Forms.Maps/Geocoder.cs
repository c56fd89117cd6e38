// Stand-in for Xamarin.Forms.Maps' Geocoder: every address is found at the phone's location setting (GARSANIA_LOCATION "lat,long").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public class Geocoder
    {
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            IEnumerable<Position> positions = new[] { PhoneLocation() };
            return Task.FromResult(positions);
        }

        // Read on each call, so a test may move the phone while the app runs; by default near the seed's clients.
        static Position PhoneLocation()
        {
            var setting = Environment.GetEnvironmentVariable("GARSANIA_LOCATION");
            if (!string.IsNullOrWhiteSpace(setting))
            {
                var parts = setting.Split(',');
                if (parts.Length == 2
                    && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                    && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                {
                    return new Position(latitude, longitude);
                }
            }
            return new Position(39.7990, -89.6440);
        }
    }
}
