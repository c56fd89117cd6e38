// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.IMobileServiceSyncTable<T> and its query: rows of one local table, filtered in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public interface IMobileServiceTableQuery<T>
    {
        IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);

        Task<IEnumerable<T>> ToEnumerableAsync();
    }

    public interface IMobileServiceSyncTable<T>
    {
        IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);

        Task<IEnumerable<T>> ToEnumerableAsync();

        // Gives the item a new Guid id when it has none; throws MobileServiceInvalidOperationException
        // when a row with its id is already there.
        Task InsertAsync(T instance);

        // Replaces the row that has the item's id (or adds it when there is none).
        Task UpdateAsync(T instance);

        Task DeleteAsync(T instance);
    }

    class MobileServiceSyncTable<T> : IMobileServiceSyncTable<T>
    {
        readonly MobileServiceSyncContext context;

        public MobileServiceSyncTable(MobileServiceSyncContext context, string tableName)
        {
            this.context = context;
            TableName = tableName;
        }

        public string TableName { get; }

        public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new MobileServiceTableQuery<T>(this, new[] { predicate.Compile() });
        }

        public Task<IEnumerable<T>> ToEnumerableAsync()
        {
            return Task.FromResult(ReadAll());
        }

        public Task InsertAsync(T instance)
        {
            return Run(() => context.Store.Insert(TableName, instance));
        }

        public Task UpdateAsync(T instance)
        {
            return Run(() => context.Store.Update(TableName, instance));
        }

        public Task DeleteAsync(T instance)
        {
            return Run(() => context.Store.Delete(TableName, instance));
        }

        // Done at once; a failure comes back in the task, as an awaited call would throw it.
        static Task Run(Action action)
        {
            try
            {
                action();
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        internal IEnumerable<T> ReadAll()
        {
            return context.Store.ReadAll<T>(TableName);
        }
    }

    class MobileServiceTableQuery<T> : IMobileServiceTableQuery<T>
    {
        readonly MobileServiceSyncTable<T> table;
        readonly Func<T, bool>[] filters;

        public MobileServiceTableQuery(MobileServiceSyncTable<T> table, Func<T, bool>[] filters)
        {
            this.table = table;
            this.filters = filters;
        }

        public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new MobileServiceTableQuery<T>(table, filters.Concat(new[] { predicate.Compile() }).ToArray());
        }

        public Task<IEnumerable<T>> ToEnumerableAsync()
        {
            IEnumerable<T> rows = table.ReadAll();
            foreach (var filter in filters)
            {
                rows = rows.Where(filter);
            }
            return Task.FromResult<IEnumerable<T>>(rows.ToList());
        }
    }
}
