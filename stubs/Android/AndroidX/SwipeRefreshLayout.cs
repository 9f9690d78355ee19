// Stand-in for AndroidX.SwipeRefreshLayout of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    /// <summary>Pull-to-refresh around a list; no pull is made here.</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Refreshing { get; set; }

        public void SetOnRefreshListener(IOnRefreshListener listener) { }

        public void SetColorSchemeResources(params int[] colorResIds) { }

        public interface IOnRefreshListener
        {
            void OnRefresh();
        }
    }
}
