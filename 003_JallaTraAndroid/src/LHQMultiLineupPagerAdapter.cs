/*
 * Two fixed pages: position 0 is the lineup list and every other position the exposure page, and
 * the titles follow the same split.
 */
using AndroidX.Fragment.App;

namespace JallaTra.Android
{
    /// <summary>The tabs of the built lineups: the lineups, and the players' exposures.</summary>
    public class LHQMultiLineupPagerAdapter : FragmentPagerAdapter
    {
        public LHQMultiLineupPagerAdapter(FragmentManager fm) : base(fm)
        {
        }

        public override int Count => 2;

        public override Fragment GetItem(int position)
        {
            // Builds a new fragment on each call; the base adapter decides when it calls this.
            return position == 0 ? new LHQMultiLineupListFragment() : new LHQPlayerExposureFragment();
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(position == 0 ? "LINEUPS" : "EXPOSURES");
        }
    }
}
