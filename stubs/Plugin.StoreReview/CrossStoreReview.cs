// Stand-in for Plugin.StoreReview's CrossStoreReview: the review prompt is printed, not shown.
using System;
using System.Threading.Tasks;
using Plugin.StoreReview.Abstractions;

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        static readonly Lazy<IStoreReview> storeReview = new Lazy<IStoreReview>(() => new PhoneStoreReview());

        public static IStoreReview Current => storeReview.Value;
    }

    class PhoneStoreReview : IStoreReview
    {
        public Task RequestReview(bool testMode)
        {
            Console.WriteLine("[phone] asks the user to review the app in the store" + (testMode ? " (test mode)" : ""));
            return Task.CompletedTask;
        }
    }
}

namespace Plugin.StoreReview.Abstractions
{
    public interface IStoreReview
    {
        Task RequestReview(bool testMode);
    }
}
