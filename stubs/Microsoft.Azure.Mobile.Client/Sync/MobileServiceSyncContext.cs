// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.IMobileServiceSyncContext: it holds the local store the sync tables read and write.
using System;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public interface IMobileServiceSyncContext
    {
        Task InitializeAsync(MobileServiceSQLiteStore store);
    }

    class MobileServiceSyncContext : IMobileServiceSyncContext
    {
        MobileServiceSQLiteStore store;

        // Opens the store and makes its defined tables at once, so a caller that does not await
        // it (DBConnection) can use the tables right after.
        public Task InitializeAsync(MobileServiceSQLiteStore store)
        {
            if (store == null)
            {
                throw new ArgumentNullException(nameof(store));
            }
            store.Initialize();
            this.store = store;
            return Task.CompletedTask;
        }

        internal MobileServiceSQLiteStore Store
        {
            get
            {
                if (store == null)
                {
                    throw new InvalidOperationException("SyncContext is not yet initialized.");
                }
                return store;
            }
        }
    }
}
