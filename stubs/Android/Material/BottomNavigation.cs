// Stand-in for Google.Android.Material.BottomNavigation of the Xamarin Material binding (Xamarin.Android platform is not available on Linux).
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.BottomNavigation
{
    /// <summary>The tab bar at the bottom: one tab a menu item, a tab view with the item's id; a tap selects the item.</summary>
    public class BottomNavigationView : LinearLayout
    {
        readonly Menu menu = new Menu();

        public BottomNavigationView(Context context) : base(context) { }

        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IMenu Menu => menu;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public void InflateMenu(int resId)
        {
            new MenuInflater(Context).Inflate(resId, menu);
            foreach (var item in menu.Items)
            {
                var tab = new TextView(Context) { Id = item.ItemId, Text = item.Title };
                tab.Click += (sender, args) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(item));
                AddView(tab);
            }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(IMenuItem item) { Item = item; }

            public IMenuItem Item { get; }

            public bool Handled { get; set; } = true;
        }
    }
}
