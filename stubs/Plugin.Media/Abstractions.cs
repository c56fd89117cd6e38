// Stand-in for Plugin.Media.Abstractions: the media interface, the picked file and the option types the app sets.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public sealed class MediaFile
    {
        readonly Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            this.streamGetter = streamGetter;
        }

        public string Path { get; }

        public Stream GetStream() => streamGetter();
    }

    /// <summary>
    /// Only two sizes here; the library's enum also has Small, Large, Full and Custom.
    /// </summary>
    public enum PhotoSize
    {
        Medium,
        MaxWidthHeight
    }

    /// <summary>
    /// Only Rear here; the library also has Front.
    /// </summary>
    public enum CameraDevice
    {
        Rear
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Medium;

        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public bool SaveToAlbum { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public int CustomPhotoSize { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Medium;

        public int? MaxWidthHeight { get; set; }

        public CameraDevice DefaultCamera { get; set; }

        public bool SaveMetaData { get; set; } = true;

        public bool AllowCropping { get; set; }
    }
}
