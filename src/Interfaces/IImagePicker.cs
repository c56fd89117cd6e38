/*
 * Declares camera and gallery launchers: parameterless variants, overloads taking a
 * FileFormat_Enum with an optional imageId that defaults to null, and an object-typed gallery
 * variant.
 */
using Garsania.Utils;

namespace Garsania.Interfaces
{
    public interface IImagePicker
    {
        void BringUpCamera();
        void BringUpPhotoGallery();

        void LaunchCamera(FileFormat_Enum imageType, string imageId = null);
        void LaunchGallery(FileFormat_Enum imageType, string imageId = null);
        void LaunchGallery(object jPEG, string fileName);
    }
}
