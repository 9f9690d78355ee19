// Stand-in for AndroidX.ViewPager2 of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;


namespace AndroidX.ViewPager2.Widget
{
    /// <summary>Pages of a fragment state adapter; only the current page is shown (its fragment is put into the pager).</summary>
    public class ViewPager2 : ViewGroup
    {
        global::AndroidX.RecyclerView.Widget.RecyclerView.Adapter adapter;
        int current;

        public ViewPager2(Context context) : base(context) { }

        public ViewPager2(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal event Action PageChanged;

        public global::AndroidX.RecyclerView.Widget.RecyclerView.Adapter Adapter
        {
            get => adapter;
            set
            {
                (adapter as Adapter.FragmentStateAdapter)?.HidePage();
                adapter = value;
                current = 0;
                ShowPage();
            }
        }

        public int CurrentItem
        {
            get => current;
            set
            {
                current = value;
                ShowPage();
            }
        }

        void ShowPage()
        {
            if (adapter is Adapter.FragmentStateAdapter pages && current < pages.ItemCount)
            {
                pages.ShowPage(this, current);
            }
            PageChanged?.Invoke();
        }
    }
}

namespace AndroidX.ViewPager2.Adapter
{
    public abstract class FragmentStateAdapter : global::AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        readonly FragmentManager manager;
        AndroidX.Fragment.App.Fragment shown;

        protected FragmentStateAdapter(FragmentActivity fragmentActivity) { manager = fragmentActivity.SupportFragmentManager; }

        protected FragmentStateAdapter(AndroidX.Fragment.App.Fragment fragment) { manager = fragment.ChildFragmentManager; }

        public abstract AndroidX.Fragment.App.Fragment CreateFragment(int position);

        /// <summary>
        /// This stub throws; in AndroidX the adapter builds its own fragment view holders.
        /// </summary>
        public override global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) => throw new NotSupportedException("Pages are fragments");

        public override void OnBindViewHolder(global::AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position) { }

        internal void ShowPage(Widget.ViewPager2 pager, int position)
        {
            // A new fragment is created every time a page is shown, whereas AndroidX keeps created
            // fragments by item id and reuses them.
            shown = CreateFragment(position);
            manager.BeginTransaction().Replace(pager.Id, shown).Commit();
        }

        internal void HidePage()
        {
            if (shown != null)
            {
                manager.BeginTransaction().Remove(shown).Commit();
                shown = null;
            }
        }
    }
}
