// Stand-in for Xamarin.Essentials.Connectivity: the network state is what the phone stand-in says (its `network on|off` command).
namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        static volatile NetworkAccess networkAccess = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => networkAccess;

        // Called by the phone stand-in to turn the phone's network on (Internet) or off (None).
        public static void SetNetworkAccess(NetworkAccess access)
        {
            networkAccess = access;
        }
    }
}
