/*
 * Answers per-sport display questions. The SportHas methods check whether a sport id appears in an
 * integer array resource. Divider positions and ball drawable ids come from fixed switch tables.
 */
using Android.Content;
using System.Linq;
using Android.Graphics;
using AndroidX.Core.Content;
using SharedQB;
using JallaTra.Core.Services;
using JallaTra.Core.Models;
using AndroidX.Fragment.App;
using Android.Preferences;
using Java.Interop;

namespace JallaTra.Android
{
    public static class SportsHelper
    {
        public static bool SportHasWeather(Context context, int sportId)
        {
            // The null-conditional chain plus "== true" gives false when the context, its
            // resources or the array is null, instead of throwing.
            return context?.Resources?.GetIntArray(SharedQB.Resource.Array.sports_with_weather)?.Contains(sportId) == true;
        }

        public static bool SportHasPitcher(Context context, int sportId)
        {
            return context?.Resources?.GetIntArray(SharedQB.Resource.Array.sports_with_pitcher)?.Contains(sportId) == true;
        }

        public static bool SportHasOrder(Context context, int sportId)
        {
            return context?.Resources?.GetIntArray(SharedQB.Resource.Array.sports_with_order)?.Contains(sportId) == true;
        }

        public static bool SportHasHandedness(Context context, int sportId)
        {
            return context?.Resources?.GetIntArray(SharedQB.Resource.Array.sports_with_handedness)?.Contains(sportId) == true;
        }

        private static readonly int[] __EmptyPositions = new int[] { };
        private static readonly int[] __BasketballPositions = new int[] { 4 };
        /// <summary>
        /// Sport id 3 gets {4}, and every other id gets an empty array. The same static array
        /// instances are returned on each call, so callers must not write into them. The context
        /// argument is not read.
        /// </summary>
        public static int[] SportDividerPositions(Context context, int sportId)
        {
            switch (sportId)
            {
                case 3:
                    return __BasketballPositions;
            }
            return __EmptyPositions;
        }

        /// <summary>
        /// Ids 1, Sport.MLB and 3 map to ball drawables. Any other id returns 0, which is not a
        /// valid Android resource id, so callers should check for it.
        /// </summary>
        public static int GetDrawableIdForSportId(long sportId)
        {
            switch (sportId)
            {
                case 1:
                    return SharedQB.Resource.Drawable.ic_football_ball;

                case Sport.MLB:
                    return SharedQB.Resource.Drawable.ic_baseball_ball;

                case 3:
                    return SharedQB.Resource.Drawable.ic_basketball_ball;
            }

            return 0;
        }
    }
}
