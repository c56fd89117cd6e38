// Stands in for the phone's platform services that the app fetches with DependencyService.Get<I…>(): each prints what the device would do and returns what the app needs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.Models.OtherModels;
using Garsania.Utils;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garsania.Phone
{
    public static class DeviceServices
    {
        // Registers one stand-in per device service; DependencyService.Get then gives the same instance each time.
        public static void Register()
        {
            DependencyService.Register<IAndroidVersion, PhoneAndroidVersion>();
            DependencyService.Register<IAudioRecorder, PhoneAudioRecorder>();
            DependencyService.Register<IBiometricAuthenticateService, PhoneBiometrics>();
            DependencyService.Register<ICheckAndroidSDK, PhoneAndroidSdk>();
            DependencyService.Register<ICheckPasscodeIOS, PhonePasscode>();
            DependencyService.Register<ICheck_LocationAccess, PhoneLocationAccess>();
            DependencyService.Register<IClearBadge, PhoneClearBadge>();
            DependencyService.Register<IDevicePasscodeSettings, PhonePasscodeSettings>();
            DependencyService.Register<IDownloader, PhoneDownloader>();
            DependencyService.Register<IFileStore, PhoneFileStore>();
            DependencyService.Register<IImagePicker, PhoneImagePicker>();
            DependencyService.Register<ILatestVersion, PhoneBuild>();
            DependencyService.Register<ILocSettings, PhoneLocationSettings>();
            DependencyService.Register<ILockedHandler, PhoneLockedHandler>();
            DependencyService.Register<IMyLocation, PhoneMyLocation>();
            DependencyService.Register<INotificationManager, PhoneNotificationManager>();
            DependencyService.Register<IOpenSettings, PhoneAppSettings>();
            DependencyService.Register<IPostNotificationPermissionService, PhoneNotificationPermission>();
            DependencyService.Register<IRateYourApp, PhoneRateYourApp>();
            DependencyService.Register<ISave, PhoneSave>();
            DependencyService.Register<ISelectContacts, PhoneContacts>();
            DependencyService.Register<IToolbarItemBadgeService, PhoneToolbarBadge>();
        }

        // The app's own files on the phone: the files/ folder of the data folder.
        internal static string FilesFolder
        {
            get
            {
                string folder = Path.Combine(PhoneSettings.DataFolder, "files");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        internal static string FilePath(string fileName)
        {
            return Path.Combine(FilesFolder, Path.GetFileName(fileName ?? string.Empty));
        }

        // GARSANIA_FINGERPRINT "no": a phone without biometrics; anything else, a fingerprint that matches.
        internal static bool FingerprintAccepted
        {
            get
            {
                return !string.Equals(Environment.GetEnvironmentVariable("GARSANIA_FINGERPRINT")?.Trim(), "no", StringComparison.OrdinalIgnoreCase);
            }
        }

        internal static void Say(string what)
        {
            Console.WriteLine("[phone] " + what);
        }
    }

    // The installed build is the store's latest: no update prompt.
    sealed class PhoneAndroidVersion : IAndroidVersion
    {
        public double GetVersion()
        {
            return 1.0;
        }

        public double GetBuildNumber()
        {
            return 1;
        }

        public double GetVersionNumber()
        {
            return 1.0;
        }
    }

    // Records into files/NAME.3gpp, the name given when recording starts (the name given to stop is not used, as on the phone).
    sealed class PhoneAudioRecorder : IAudioRecorder
    {
        // The header of an empty 3GPP file: what a recording with no sound holds.
        static readonly byte[] EmptyRecording =
        {
            0x00, 0x00, 0x00, 0x18, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'3', (byte)'g', (byte)'p', (byte)'4',
            0x00, 0x00, 0x00, 0x00, (byte)'3', (byte)'g', (byte)'p', (byte)'4', (byte)'i', (byte)'s', (byte)'o', (byte)'m',
        };

        string _recording;
        string _lastFile;

        public void StartRecording(string strAudioFileName)
        {
            _recording = strAudioFileName;
            DeviceServices.Say("microphone records " + strAudioFileName);
        }

        public void StopRecording(string strAudioFileName)
        {
            if (_recording == null)
            {
                return;
            }
            _lastFile = DeviceServices.FilePath(_recording + ".3gpp");
            File.WriteAllBytes(_lastFile, EmptyRecording);
            DeviceServices.Say("microphone stopped; recording saved as " + _lastFile);
            _recording = null;
        }

        public void PlayRecording()
        {
            DeviceServices.Say("plays the recording " + (_lastFile ?? "(none)"));
        }

        public void SaveRecording()
        {
            DeviceServices.Say("keeps the recording " + (_lastFile ?? "(none)"));
        }

        public void ResetRecording()
        {
            DeviceServices.Say("discards the recording " + (_lastFile ?? "(none)"));
            _recording = null;
            _lastFile = null;
        }
    }

    sealed class PhoneBiometrics : IBiometricAuthenticateService
    {
        public string GetAuthenticationType()
        {
            return DeviceServices.FingerprintAccepted ? "TouchId" : "None";
        }

        public Task<bool> AuthenticateUserIDWithTouchID()
        {
            bool accepted = DeviceServices.FingerprintAccepted;
            DeviceServices.Say("asks for a fingerprint: " + (accepted ? "accepted" : "no biometrics on this phone"));
            return Task.FromResult(accepted);
        }

        public bool fingerprintEnabled()
        {
            return DeviceServices.FingerprintAccepted;
        }

        public bool PinPasscodeEnabled()
        {
            return true;
        }
    }

    // The phone's Android version can open downloaded files.
    sealed class PhoneAndroidSdk : ICheckAndroidSDK
    {
        public Task<bool> SDKConfigration()
        {
            return Task.FromResult(true);
        }
    }

    // The phone has a passcode set.
    sealed class PhonePasscode : ICheckPasscodeIOS
    {
        public Task<bool> CheckPasscodeEnableDisable()
        {
            return Task.FromResult(true);
        }
    }

    // Answers "is location access off?": never, the phone's location is on.
    sealed class PhoneLocationAccess : ICheck_LocationAccess
    {
        public bool GetLocationStatus()
        {
            return false;
        }
    }

    // Clears the app icon's notification count.
    sealed class PhoneClearBadge : IClearBadge
    {
        public void ClearBadge()
        {
            DeviceServices.Say("clears the app icon's badge");
        }
    }

    sealed class PhonePasscodeSettings : IDevicePasscodeSettings
    {
        public Task OpenPasscode()
        {
            DeviceServices.Say("opens the passcode settings");
            return Task.CompletedTask;
        }
    }

    // Downloads into FOLDER/ of the data folder and says where.
    sealed class PhoneDownloader : IDownloader
    {
        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public async Task<string> DownloadFile(string url, string folder)
        {
            string target = Path.Combine(PhoneSettings.DataFolder, folder ?? "Download");
            Directory.CreateDirectory(target);
            string name = Path.GetFileName(new Uri(url).LocalPath);
            if (string.IsNullOrEmpty(name))
            {
                name = "download";
            }
            string path = Path.Combine(target, name);
            using (var client = new HttpClient())
            {
                File.WriteAllBytes(path, await client.GetByteArrayAsync(url));
            }
            DeviceServices.Say("downloaded " + url + " to " + path);
            OnFileDownloaded?.Invoke(this, new DownloadEventArgs());
            return path;
        }
    }

    // Files kept in files/ of the data folder; the "stream" calls upload a kept file to the storage container and give its blob name.
    sealed class PhoneFileStore : IFileStore
    {
        public string GetFilePath()
        {
            return DeviceServices.FilesFolder;
        }

        public Task<string> Get_SavePath(string fileName, MemoryStream stream)
        {
            string path = DeviceServices.FilePath(fileName);
            File.WriteAllBytes(path, stream.ToArray());
            DeviceServices.Say("saved " + path);
            return Task.FromResult(path);
        }

        public Task<string> Get_SavedFileStream(string fileName)
        {
            return Upload(fileName);
        }

        public Task<string> Get_PDFFileStream(string fileName)
        {
            return Upload(fileName);
        }

        public Task<string> Get_VoiceFileStream(string fileName)
        {
            return Upload(fileName);
        }

        // Keeps a recording for a later upload under NAME_APPOINTMENT.3gpp.
        public Task<string> Save_VoiceFileStream(string fileName, string aptID)
        {
            string from = DeviceServices.FilePath(fileName + ".3gpp");
            string to = DeviceServices.FilePath(fileName + "_" + aptID + ".3gpp");
            File.Copy(from, to, true);
            DeviceServices.Say("saved " + to);
            return Task.FromResult(to);
        }

        static async Task<string> Upload(string fileName)
        {
            string path = DeviceServices.FilePath(fileName);
            using (var stream = File.OpenRead(path))
            {
                string name = await BlobContainer.Instance.UploadSignatureAsync(stream, Path.GetExtension(path));
                DeviceServices.Say("uploaded " + path + " as " + name);
                return name;
            }
        }
    }

    // The gallery and the camera give the photo that Plugin.Media's stand-in picks from the data folder,
    // sent to the app as the "ImageSelected" message, as the picker's result arrives on the phone.
    sealed class PhoneImagePicker : IImagePicker
    {
        public void BringUpCamera()
        {
            Pick("camera");
        }

        public void BringUpPhotoGallery()
        {
            Pick("gallery");
        }

        public void LaunchCamera(FileFormat_Enum imageType, string imageId = null)
        {
            Pick("camera");
        }

        public void LaunchGallery(FileFormat_Enum imageType, string imageId = null)
        {
            Pick("gallery");
        }

        public void LaunchGallery(object jPEG, string fileName)
        {
            Pick("gallery");
        }

        static void Pick(string from)
        {
            DeviceServices.Say("opens the " + from);
            Device.BeginInvokeOnMainThread(async () =>
            {
                var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync();
                byte[] bytes;
                using (var stream = file.GetStream())
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    bytes = memory.ToArray();
                }
                MessagingCenter.Send(bytes, "ImageSelected");
            });
        }
    }

    // This build's number and its push-notification player id.
    sealed class PhoneBuild : ILatestVersion
    {
        public string GetNumber()
        {
            return "1";
        }

        public string GetPlayerId()
        {
            return "phone-stand-in-player";
        }
    }

    sealed class PhoneLocationSettings : ILocSettings
    {
        public Task OpenSettings()
        {
            DeviceServices.Say("opens the location settings");
            return Task.CompletedTask;
        }
    }

    sealed class PhoneLockedHandler : ILockedHandler
    {
        public void isStopLocked()
        {
            DeviceServices.Say("leaves the locked task mode");
        }
    }

    // Location updates while tracking runs: the phone's place (GARSANIA_LOCATION) is written where the app reads it.
    sealed class PhoneMyLocation : IMyLocation
    {
        public void Start_ClockInLocation()
        {
            Location location = Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(10))).Result;
            LocalDB.Settings.Latitute = location.Latitude.ToString();
            LocalDB.Settings.Longitute = location.Longitude.ToString();
            DeviceServices.Say("tracks the location: " + location.Latitude + ", " + location.Longitude);
        }

        public void Stop_ClockInLocation()
        {
            DeviceServices.Say("stops tracking the location");
        }
    }

    sealed class PhoneNotificationManager : INotificationManager
    {
        int _lastId;

        public event EventHandler NotificationReceived;

        public void Initialize()
        {
            DeviceServices.Say("notifications ready");
        }

        public int ScheduleNotification(string title, string message)
        {
            _lastId++;
            DeviceServices.Say("notification " + _lastId + ": " + title + " - " + message);
            return _lastId;
        }

        public void ReceiveNotification(string title, string message)
        {
            DeviceServices.Say("notification received: " + title + " - " + message);
            NotificationReceived?.Invoke(this, EventArgs.Empty);
        }
    }

    sealed class PhoneAppSettings : IOpenSettings
    {
        public void OpenAppSettings()
        {
            DeviceServices.Say("opens the app's settings");
        }
    }

    sealed class PhoneNotificationPermission : IPostNotificationPermissionService
    {
        public Task<bool> CheckAndRequestPermissions()
        {
            DeviceServices.Say("grants the notification permission");
            return Task.FromResult(true);
        }
    }

    sealed class PhoneRateYourApp : IRateYourApp
    {
        public void RateMyApp()
        {
            DeviceServices.Say("opens the store to rate the app");
        }
    }

    // Saves into files/ and says what it would open it with.
    sealed class PhoneSave : ISave
    {
        public Task Save(string filename, string contentType, MemoryStream stream)
        {
            string path = DeviceServices.FilePath(filename);
            File.WriteAllBytes(path, stream.ToArray());
            DeviceServices.Say("saved " + path + " (" + contentType + ")");
            return Task.CompletedTask;
        }
    }

    // The phone's address book: contacts.json in the data folder, a list of
    // { "GivenName", "FamilyName", "PhoneNumbers": [..], "EmailId": [..] }; none when the file is missing.
    sealed class PhoneContacts : ISelectContacts
    {
        sealed class StoredContact
        {
            public string GivenName { get; set; }

            public string FamilyName { get; set; }

            public List<string> PhoneNumbers { get; set; }

            public List<string> EmailId { get; set; }
        }

        public Task<List<ContactModel>> GetMobileContacts()
        {
            string path = Path.Combine(PhoneSettings.DataFolder, "contacts.json");
            var stored = File.Exists(path)
                ? JsonConvert.DeserializeObject<List<StoredContact>>(File.ReadAllText(path)) ?? new List<StoredContact>()
                : new List<StoredContact>();
            DeviceServices.Say("reads " + stored.Count + " contacts from " + path);
            return Task.FromResult(stored.Select(c => new ContactModel
            {
                GivenName = c.GivenName ?? string.Empty,
                FamilyName = c.FamilyName ?? string.Empty,
                PhoneNumbers = c.PhoneNumbers ?? new List<string>(),
                EmailId = c.EmailId ?? new List<string>(),
            }).ToList());
        }
    }

    // Prints a toolbar item's badge when its value changes (the bell's count).
    sealed class PhoneToolbarBadge : IToolbarItemBadgeService
    {
        readonly ConditionalWeakTable<ToolbarItem, string> _shown = new ConditionalWeakTable<ToolbarItem, string>();

        public void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor)
        {
            if (item == null)
            {
                return;
            }
            if (_shown.TryGetValue(item, out string shown) && shown == value)
            {
                return;
            }
            _shown.AddOrUpdate(item, value);
            DeviceServices.Say("badge on \"" + (item.Text ?? page?.Title) + "\": " + (string.IsNullOrEmpty(value) || value == "0" ? "none" : value));
        }
    }
}
