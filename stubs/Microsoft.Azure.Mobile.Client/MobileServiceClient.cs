// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceClient: only its offline sync tables; the url names a host to which nothing is sent.
using Microsoft.WindowsAzure.MobileServices.Sync;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceClient
    {
        readonly MobileServiceSyncContext syncContext = new MobileServiceSyncContext();

        // The address of the app's backend: nothing is ever sent to it.
        public MobileServiceClient(string mobileAppUri)
        {
        }

        public IMobileServiceSyncContext SyncContext
        {
            get { return syncContext; }
        }

        // A table of the local store, named after the class, as DefineTable named it.
        public IMobileServiceSyncTable<T> GetSyncTable<T>()
        {
            return new MobileServiceSyncTable<T>(syncContext, typeof(T).Name);
        }
    }
}
