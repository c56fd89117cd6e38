// Stands in for the phone's own settings: where the app's backend lives and where the app keeps its files.
using System;
using System.IO;

namespace Garsania.Phone
{
    public static class PhoneSettings
    {
        static string _apiBase;
        static string _dataFolder;

        // The base URL every API address of the app points at (the server stand-in).
        // GARSANIA_API, default http://127.0.0.1:5080. No trailing slash.
        public static string ApiBase
        {
            get
            {
                if (_apiBase == null)
                {
                    string fromEnvironment = Environment.GetEnvironmentVariable("GARSANIA_API");
                    _apiBase = string.IsNullOrWhiteSpace(fromEnvironment) ? "http://127.0.0.1:5080" : fromEnvironment.Trim();
                    _apiBase = _apiBase.TrimEnd('/');
                }
                return _apiBase;
            }
            set
            {
                _apiBase = value?.TrimEnd('/');
            }
        }

        // The folder that holds the app's settings, local database and files. It exists once read.
        // GARSANIA_DATA; otherwise stubs/Phone/data of the repo when run from the repo root or from
        // stubs/Phone, else a folder under the system temp folder.
        public static string DataFolder
        {
            get
            {
                if (_dataFolder == null)
                {
                    _dataFolder = DefaultDataFolder();
                }
                Directory.CreateDirectory(_dataFolder);
                // The package stand-ins (settings, local store, files) find the same folder here.
                Environment.SetEnvironmentVariable("GARSANIA_DATA", _dataFolder);
                return _dataFolder;
            }
            set
            {
                _dataFolder = string.IsNullOrWhiteSpace(value) ? null : Path.GetFullPath(value);
                // Read at once, so the package stand-ins (settings above all) use it from now on.
                _ = DataFolder;
            }
        }

        static string DefaultDataFolder()
        {
            string fromEnvironment = Environment.GetEnvironmentVariable("GARSANIA_DATA");
            if (!string.IsNullOrWhiteSpace(fromEnvironment))
            {
                return Path.GetFullPath(fromEnvironment);
            }
            string current = Directory.GetCurrentDirectory();
            if (File.Exists(Path.Combine(current, "stubs", "Phone", "Phone.csproj")))
            {
                return Path.Combine(current, "stubs", "Phone", "data");
            }
            if (File.Exists(Path.Combine(current, "Phone.csproj")))
            {
                return Path.Combine(current, "data");
            }
            return Path.Combine(Path.GetTempPath(), "garsania-phone-data");
        }
    }
}
