// Stands in for the Xamarin.Forms Android platform's services: UI thread, timers, sizes, hashes, open URI, app storage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Garsania.Phone
{
    public sealed class PhonePlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        readonly PhoneDispatcher _dispatcher;

        public PhonePlatformServices(PhoneDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public bool IsInvokeRequired => !_dispatcher.IsOnDispatcher;

        /// <summary>
        /// Always Light here, whereas the Android platform reports Dark when the device's night
        /// mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            _dispatcher.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new PhoneTicker(_dispatcher);
        }

        // The app's own assemblies and those they reference, so DependencyService and the Registrar find their attributes.
        public Assembly[] GetAssemblies()
        {
            var seen = new HashSet<string>();
            var pending = new Stack<Assembly>();
            pending.Push(typeof(PhonePlatformServices).Assembly);
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null)
            {
                pending.Push(entry);
            }
            while (pending.Count > 0)
            {
                Assembly assembly = pending.Pop();
                if (!seen.Add(assembly.FullName))
                {
                    continue;
                }
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    if (seen.Contains(reference.FullName) || IsFrameworkName(reference.Name))
                    {
                        continue;
                    }
                    try
                    {
                        pending.Push(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                        // A reference that is not shipped here is not needed to run.
                    }
                }
            }
            // The Android platform returns the domain's loaded assemblies as they are; here the
            // loop above has first loaded each non-framework assembly reachable by reference from
            // this assembly and the entry assembly, and dynamic assemblies are dropped from the
            // result.
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
        }

        static bool IsFrameworkName(string name)
        {
            return name == "mscorlib" || name == "netstandard" || name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft.", StringComparison.Ordinal);
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input ?? string.Empty));
            return string.Concat(hash.Select(b => b.ToString("x2")));
        }

        // Android's text sizes in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Title:
                    return 24;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            try
            {
                byte[] bytes = await Http.GetByteArrayAsync(uri, cancellationToken).ConfigureAwait(false);
                return new MemoryStream(bytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new PhoneIsolatedStorage(Path.Combine(PhoneSettings.DataFolder, "isolated"));
        }

        public void OpenUriAction(Uri uri)
        {
            // Only printed here; the Android platform starts an activity that views the URI.
            Console.WriteLine("[phone] open " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            _dispatcher.StartTimer(interval, callback);
        }

        public void QuitApplication()
        {
            Console.WriteLine("[phone] the app quits");
        }

        // No native views measure themselves here: every view asks for the same fixed size.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Both constraints are ignored, where the Android platform measures the view's native
            // renderer within them.
            return new SizeRequest(new Size(100, 40), new Size(40, 40));
        }
    }

    // Stands in for the screen of the phone: a 1080 x 2160 Android phone at 2.625 pixels per unit.
    public sealed class PhoneDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed sizes, whereas the Android platform reads the display's metrics and updates them
        /// when the screen turns.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2160);

        public override Size ScaledScreenSize => new Size(1080 / 2.625, 2160 / 2.625);

        public override double ScalingFactor => 2.625;
    }

    // Stands in for the platform's animation clock: ticks on the UI thread every 16 ms while animations run.
    sealed class PhoneTicker : Ticker
    {
        readonly PhoneDispatcher _dispatcher;
        Timer _timer;

        public PhoneTicker(PhoneDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        protected override void EnableTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer(_ => _dispatcher.Post(() => SendSignals(-1)), null, 16, 16);
            }
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    // Stands in for the platform's system styles (Device.Styles): plain styles, enough for DynamicResource to resolve.
    public sealed class PhoneSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            // Each style has no setters, unlike the Android platform, which fills these styles
            // from the theme's text appearances such as font size and text colour.
            dictionary[Device.Styles.TitleStyleKey] = new Style(typeof(Label));
            dictionary[Device.Styles.SubtitleStyleKey] = new Style(typeof(Label));
            dictionary[Device.Styles.BodyStyleKey] = new Style(typeof(Label));
            dictionary[Device.Styles.CaptionStyleKey] = new Style(typeof(Label));
            dictionary[Device.Styles.ListItemTextStyleKey] = new Style(typeof(Label));
            dictionary[Device.Styles.ListItemDetailTextStyleKey] = new Style(typeof(Label));
            return dictionary;
        }
    }

    // Stands in for the platform's store of Application.Properties: a JSON file in the data folder.
    public sealed class PhoneDeserializer : IDeserializer
    {
        static string StoreFile => Path.Combine(PhoneSettings.DataFolder, "app-properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            try
            {
                if (File.Exists(StoreFile))
                {
                    properties = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(StoreFile)) ?? new Dictionary<string, object>();
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[phone] could not read " + StoreFile + ": " + e.Message);
            }
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(StoreFile, Newtonsoft.Json.JsonConvert.SerializeObject(properties, Newtonsoft.Json.Formatting.Indented));
            return Task.CompletedTask;
        }
    }

    // Stands in for the app's isolated storage (the platform's image cache uses it): a folder in the data folder.
    public sealed class PhoneIsolatedStorage : IIsolatedStorageFile
    {
        readonly string _root;

        public PhoneIsolatedStorage(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        string Full(string path)
        {
            return Path.Combine(_root, path.TrimStart('/', '\\'));
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Full(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Full(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return Task.FromResult<Stream>(File.Open(Full(path), mode, access));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }
    }
}
