// Device service that tells the app's build number and the push-notification player id.
namespace Garsania.Interfaces
{
    public interface ILatestVersion
    {
        string GetNumber();
        string GetPlayerId();
    }
}
