// Stand-in for Xamarin.Essentials' Location, Geolocation and Geocoding: the phone is where GARSANIA_LOCATION says; distances are computed for real.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum DistanceUnits
    {
        Kilometers = 0,
        Miles = 1
    }

    /// <summary>
    /// Xamarin.Essentials' GeolocationAccuracy also has Default, Lowest, Low and High, so Medium is
    /// 0 in this stub and not the same number as in the library.
    /// </summary>
    public enum GeolocationAccuracy
    {
        Medium,
        Best
    }

    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double? Altitude { get; set; }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            return CalculateDistance(locationStart.Latitude, locationStart.Longitude, locationEnd.Latitude, locationEnd.Longitude, units);
        }

        // Great-circle distance by the haversine formula on a sphere of the earth's mean radius.
        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            const double EarthRadiusKilometers = 6371.0;
            const double KilometersPerMile = 1.609344;
            double dLatitude = ToRadians(latitudeEnd - latitudeStart);
            double dLongitude = ToRadians(longitudeEnd - longitudeStart);
            double a = Math.Sin(dLatitude / 2) * Math.Sin(dLatitude / 2)
                + Math.Cos(ToRadians(latitudeStart)) * Math.Cos(ToRadians(latitudeEnd)) * Math.Sin(dLongitude / 2) * Math.Sin(dLongitude / 2);
            double kilometers = EarthRadiusKilometers * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? kilometers / KilometersPerMile : kilometers;
        }

        static double ToRadians(double degrees) => degrees * Math.PI / 180.0;

        public override string ToString() => $"Latitude: {Latitude}, Longitude: {Longitude}, Altitude: {Altitude}";
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => GetLocationAsync(request, CancellationToken.None);

        /// <summary>
        /// Unlike Xamarin.Essentials, which asks the device's location services and may return null
        /// or throw, this stub ignores the request's accuracy and timeout. It always answers at
        /// once with the GARSANIA_LOCATION setting or its default.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            return Task.FromResult(PhoneFolder.CurrentLocation);
        }
    }

    public class Placemark
    {
        public Location Location { get; set; }
    }

    // The phone has no address book of the world: every address is found at the phone's location setting,
    // and every position names the placemark there.
    public static class Geocoding
    {
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            IEnumerable<Placemark> placemarks = new[] { new Placemark { Location = new Location(latitude, longitude) } };
            return Task.FromResult(placemarks);
        }

        public static Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            IEnumerable<Location> locations = new[] { PhoneFolder.CurrentLocation };
            return Task.FromResult(locations);
        }
    }
}
