// Stand-in helper for Xamarin.Essentials: the phone's data folder (GARSANIA_DATA) and location setting (GARSANIA_LOCATION).
using System;
using System.Globalization;
using System.IO;

namespace Xamarin.Essentials
{
    static class PhoneFolder
    {
        // The folder the phone stand-in names in GARSANIA_DATA, else one under the temp folder.
        internal static string Path
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("GARSANIA_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "garsania-data");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        internal static string File(string name) => System.IO.Path.Combine(Path, name);

        // Where the phone is: GARSANIA_LOCATION "latitude,longitude", by default near the seed's clients.
        internal static Location CurrentLocation
        {
            get
            {
                var setting = Environment.GetEnvironmentVariable("GARSANIA_LOCATION");
                if (!string.IsNullOrWhiteSpace(setting))
                {
                    var parts = setting.Split(',');
                    if (parts.Length == 2
                        && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                        && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                    {
                        return new Location(latitude, longitude);
                    }
                }
                return new Location(39.7990, -89.6440);
            }
        }
    }
}
