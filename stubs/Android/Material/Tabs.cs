// Stand-in for Google.Android.Material.Tabs of the Xamarin Material binding (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Google.Android.Material.Tabs
{
    /// <summary>A row of tabs, one TextView each (selected = the current page); tapping a tab shows its page.</summary>
    public class TabLayout : LinearLayout
    {
        public TabLayout(Context context) : base(context) { }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager)
        {
            var adapter = viewPager?.Adapter;
            var titles = new List<string>();
            for (int i = 0; adapter != null && i < adapter.Count; i++)
            {
                titles.Add(adapter.GetPageTitleFormatted(i)?.ToString());
            }
            // A null pager throws here; Material's TabLayout accepts null and removes its tabs.
            viewPager.PageChanged += ShowTabs(titles, () => viewPager.CurrentItem, page => viewPager.CurrentItem = page);
        }

        /// <summary>One tab a title; answers what marks the current one again (for the pager's page changes).</summary>
        internal Action ShowTabs(IList<string> titles, Func<int> current, Action<int> select)
        {
            RemoveAllViews();
            var tabs = new List<TextView>();
            for (int i = 0; i < titles.Count; i++)
            {
                int page = i;
                var tab = new TextView(Context) { Text = titles[i] };
                tab.Click += (sender, args) => select(page);
                tabs.Add(tab);
                AddView(tab);
            }
            void Mark()
            {
                for (int i = 0; i < tabs.Count; i++)
                {
                    tabs[i].Selected = i == current();
                }
            }
            Mark();
            return Mark;
        }

        public class Tab : Java.Lang.Object
        {
            internal string Text;

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }
        }
    }

    /// <summary>Ties a tab layout to a ViewPager2: one tab a page, named by the strategy.</summary>
    public class TabLayoutMediator : Java.Lang.Object
    {
        readonly TabLayout tabLayout;
        readonly AndroidX.ViewPager2.Widget.ViewPager2 viewPager;
        readonly ITabConfigurationStrategy strategy;
        Action mark;

        /// <summary>
        /// autoRefresh and smoothScroll are ignored here; Material uses them to rebuild the tabs
        /// when the adapter changes and to animate page changes.
        /// </summary>
        public TabLayoutMediator(TabLayout tabLayout, AndroidX.ViewPager2.Widget.ViewPager2 viewPager, bool autoRefresh, bool smoothScroll, ITabConfigurationStrategy strategy)
        {
            this.tabLayout = tabLayout;
            this.viewPager = viewPager;
            this.strategy = strategy;
        }

        public void Attach()
        {
            var titles = new List<string>();
            // A missing adapter yields no tabs here, whereas Material's attach throws
            // IllegalStateException.
            for (int i = 0; i < (viewPager.Adapter?.ItemCount ?? 0); i++)
            {
                var tab = new TabLayout.Tab();
                strategy.OnConfigureTab(tab, i);
                titles.Add(tab.Text);
            }
            mark = tabLayout.ShowTabs(titles, () => viewPager.CurrentItem, page => viewPager.CurrentItem = page);
            viewPager.PageChanged += mark;
        }

        public void Detach()
        {
            viewPager.PageChanged -= mark;
            tabLayout.RemoveAllViews();
        }

        public interface ITabConfigurationStrategy
        {
            void OnConfigureTab(TabLayout.Tab tab, int position);
        }
    }
}
