// Stand-in for the Plugin.StoreReview NuGet package (its Android code needs the Play Store): reviews are not supported here.
using System.Threading.Tasks;

namespace Plugin.StoreReview
{
    public interface IStoreReview
    {
        Task RequestReview(bool testMode);
    }

    public static class CrossStoreReview
    {
        /// <summary>
        /// Always false here, while the plugin reports Android as supported.
        /// </summary>
        public static bool IsSupported => false;

        public static IStoreReview Current { get; } = new Unsupported();

        /// <summary>A device without the store: the request is printed and ends at once, nothing is shown.</summary>
        sealed class Unsupported : IStoreReview
        {
            public Task RequestReview(bool testMode)
            {
                AndroidStubs.Device.Current?.Print("store review: not supported");
                return Task.CompletedTask;
            }
        }
    }
}
