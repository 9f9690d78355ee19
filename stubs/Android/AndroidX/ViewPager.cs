// Stand-in for AndroidX.ViewPager and the fragment pager adapter of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    /// <summary>Pages side by side; only the current page is shown (its fragment is put into the pager).</summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int current;

        public ViewPager(Context context) : base(context) { }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal event Action PageChanged;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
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
            if (adapter != null && current < adapter.Count)
            {
                adapter.ShowPage(this, current);
            }
            PageChanged?.Invoke();
        }
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        internal abstract void ShowPage(ViewPager pager, int position);
    }
}

namespace AndroidX.Fragment.App
{
    /// <summary>Pages that are fragments: the current one is put into the pager through the fragment manager.</summary>
    public abstract class FragmentPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        public const int BehaviorResumeOnlyCurrentFragment = 1;

        readonly FragmentManager manager;

        protected FragmentPagerAdapter(FragmentManager fm) { manager = fm; }

        protected FragmentPagerAdapter(FragmentManager fm, int behavior) : this(fm) { }

        public abstract Fragment GetItem(int position);

        internal override void ShowPage(AndroidX.ViewPager.Widget.ViewPager pager, int position) =>
            manager.BeginTransaction().Replace(pager.Id, GetItem(position)).Commit();
    }
}
