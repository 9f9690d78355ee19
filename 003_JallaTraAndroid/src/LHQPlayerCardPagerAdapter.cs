/*
 * Supplies the two pages of the player card pager. Page 0 is a news page built from the given
 * text, and page 1 is a game log page for the projection.
 */
using System;
using Android.OS;
using AndroidX.ViewPager2.Adapter;
using AndroidX.Fragment.App;
using Java.Util;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class LHQPlayerCardPagerAdapter : FragmentStateAdapter
    {
        private String mNews;
        IProjection projection;

        public LHQPlayerCardPagerAdapter(Fragment fragment, String news, IProjection projection) : base(fragment)
        {
            mNews = news;
            this.projection = projection;
        }


        public LHQPlayerCardPagerAdapter(FragmentActivity fragmentActivity, String news, IProjection projection) : base(fragmentActivity)
        {
            mNews = news;
            this.projection = projection;
        }

        /// <summary>
        /// Always reports two pages, which matches the two tab titles.
        /// </summary>
        public override int ItemCount { get => 2; }

        public override Fragment CreateFragment(int position)
        {
            switch (position)
            {
                case 0: return LHQPlayerCardNewsFragment.NewInstance(mNews);
                case 1:
                    // A null projection gives a blank fragment in place of the game log page.
                    if (projection == null) return new Fragment();
                    return LHQGameLogFragment.NewInstance(projection);
                // With ItemCount fixed at 2, only positions 0 and 1 are requested.
                default: return null;
            }
        }
    }
}
