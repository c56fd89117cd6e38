// Stand-in for Plugin.Media's CrossMedia: picking or taking a photo gives an image file from the phone's data folder.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly Lazy<IMedia> media = new Lazy<IMedia>(() => new FolderMedia());

        public static IMedia Current => media.Value;
    }

    // The gallery is the data folder's photos/ folder (or its top level): the newest .jpg/.jpeg/.png there.
    // With none there, a small PNG is written as photos/photo.png and given, as a camera would make one.
    class FolderMedia : IMedia
    {
        static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png" };

        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var file = Pick("picks");
            return Task.FromResult(file);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var file = Pick("takes");
            return Task.FromResult(file);
        }

        static MediaFile Pick(string verb)
        {
            var data = Environment.GetEnvironmentVariable("GARSANIA_DATA");
            if (string.IsNullOrEmpty(data))
                data = Path.Combine(Path.GetTempPath(), "garsania-data");
            var photos = Path.Combine(data, "photos");
            Directory.CreateDirectory(photos);
            var path = new[] { photos, data }
                .SelectMany(folder => Directory.GetFiles(folder))
                .Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderByDescending(File.GetLastWriteTimeUtc)
                .FirstOrDefault();
            if (path == null)
            {
                path = Path.Combine(photos, "photo.png");
                File.WriteAllBytes(path, OnePixelPng);
            }
            Console.WriteLine("[phone] " + verb + " the photo " + path);
            return new MediaFile(path, () => File.OpenRead(path));
        }

        // A 1 x 1 white PNG.
        static readonly byte[] OnePixelPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");
    }
}
