// Stand-in for Xamarin.Essentials' DeviceInfo, DeviceDisplay, AppInfo and VersionTracking: the phone stand-in's fixed Android phone and app build.
using System;

namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Physical,
        Virtual
    }

    /// <summary>
    /// This enum has no Unspecified value, which is the first value of the real enum, so
    /// default(AppTheme) is Light here but Unspecified there.
    /// </summary>
    public enum AppTheme
    {
        Light,
        Dark
    }

    // A named platform, compared by name.
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;

        DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => string.Equals(name, other.name, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => name == null ? 0 : name.GetHashCode();

        public override string ToString() => name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    // A named kind of device, compared by name.
    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string name;

        DeviceIdiom(string name)
        {
            this.name = name;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public bool Equals(DeviceIdiom other) => string.Equals(name, other.name, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => name == null ? 0 : name.GetHashCode();

        public override string ToString() => name ?? string.Empty;

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }

    // The phone stand-in is an Android 11 phone run as a virtual device.
    public static class DeviceInfo
    {
        /// <summary>
        /// Every value is fixed here, while the real class reads the device it runs on.
        /// </summary>
        public static string Model => "Phone stand-in";

        public static string Manufacturer => "Garsania";

        public static string Name => "Phone stand-in";

        public static string VersionString => "11";

        public static Version Version => new Version(11, 0);

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    /// <summary>
    /// This struct has no orientation or rotation, which the real struct also carries.
    /// </summary>
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    // The same 1080 x 2160 screen at 2.625 pixels per unit that the phone stand-in gives Xamarin.Forms.
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2160, 2.625);
    }

    public static class AppInfo
    {
        /// <summary>
        /// Always Light here; the real property follows the system theme setting.
        /// </summary>
        public static AppTheme RequestedTheme => AppTheme.Light;
    }

    // The app build the phone runs.
    public static class VersionTracking
    {
        public static string CurrentVersion => "1.0.0";
    }
}
