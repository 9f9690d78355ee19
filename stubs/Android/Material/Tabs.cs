// Stand-in for Google.Android.Material.Tabs of the Xamarin Material binding (Xamarin.Android platform is not available on Linux).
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
            RemoveAllViews();
            var adapter = viewPager?.Adapter;
            if (adapter == null)
            {
                return;
            }
            var tabs = new List<TextView>();
            for (int i = 0; i < adapter.Count; i++)
            {
                int page = i;
                var tab = new TextView(Context) { Text = adapter.GetPageTitleFormatted(i)?.ToString() };
                tab.Click += (sender, args) => viewPager.CurrentItem = page;
                tabs.Add(tab);
                AddView(tab);
            }
            void Select()
            {
                for (int i = 0; i < tabs.Count; i++)
                {
                    tabs[i].Selected = i == viewPager.CurrentItem;
                }
            }
            viewPager.PageChanged += Select;
            Select();
        }
    }
}
