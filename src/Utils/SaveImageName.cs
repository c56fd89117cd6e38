// Names the image file that the image picker saves; the rule is the one of the caregiver's compose page.
namespace Garsania.Utils
{
    public static class SaveImageName
    {
        public static string SetImageFileName(string fileName = null)
        {
            return Views.Care_Worker.Home.Views_Home.Messages.Compose.SetImageFileName(fileName);
        }
    }
}
