/*
 * Holds the Android app's fixed strings: package names, preference and argument keys, and store
 * product ids for the main app and for the lhqdk and lhqfd variants. The getters and arrays group
 * those product ids per app, so callers can work with one app's set at a time. The nested classes
 * at the end read colors, drawables and intent keys from Android resources through
 * Application.Context the first time each nested class is touched, so they depend on that context
 * being available.
 */
using Android.Content;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.App;
using AndroidX.Core.Content;
using Android.Content.Res;
using System.Linq;
using SharedQB;

namespace JallaTra.Android
{
    /// <summary>
    /// Every member is static, so values are shared across the whole process. Const strings are
    /// copied into calling code at compile time, so changing one means rebuilding every assembly
    /// that uses it.
    /// </summary>
    public static class Constants
    {
		public const string BACK_STACK_ROOT_TAG = "root_fragment";
        /// <summary>
        /// The three package-name constants differ only in their suffix: _dk, _fd, or none for the
        /// main app.
        /// </summary>
        public const string dk_app_id = "com.jallatra.rg_lineups_dk";
        public const string fd_app_id = "com.jallatra.rg_lineups_fd";
        public const string main_app_id = "com.jallatra.rg_lineups";
		/// <summary>
		/// Keys for filter, optimal-lineup and salary values. Each string is distinct, so these
		/// entries never overwrite one another.
		/// </summary>
		public const string POSITION_FILTERS = "positionFilters";
		public const string STATS_FILTERS = "statsFilters";
		public const string TEAM_FILTERS = "teamFilters";
        public const string USE_OPTIMAL = "useOptimal";
        public const string MIN_SALARY = "minSalary";
        public const string MAX_SALARY = "maxSalary";
        /// <summary>
        /// Several price keys share one value. COMBO_PRICE, LHQX_SINGLE_COMBO_PRICE and
        /// LHQX_MULTI_COMBO_PRICE are all "COMBO_PRICE", and each single/multi pair for DK, FD and
        /// FDFT is also identical, so a single lookup and its multi counterpart read and write the
        /// same entry.
        /// </summary>
        public const string COMBO_PRICE = "COMBO_PRICE";
        public const string LHQX_SINGLE_COMBO_PRICE = "COMBO_PRICE";
        public const string LHQX_SINGLE_DK_PRICE = "DK_PRICE";
        public const string LHQX_SINGLE_FD_PRICE = "FD_PRICE";
        public const string LHQX_SINGLE_FDFT_PRICE = "FDFT_PRICE";
        public const string LHQX_MULTI_COMBO_PRICE = "COMBO_PRICE";
        public const string LHQX_MULTI_DK_PRICE = "DK_PRICE";
        public const string LHQX_MULTI_FD_PRICE = "FD_PRICE";
        public const string LHQX_MULTI_FDFT_PRICE = "FDFT_PRICE";
        public const string HOME_SPORT = "homeSport";
        public const string IS_MULTI_KEY = "IS_MULTI_KEY";
        /// <summary>
        /// Unlike its neighbours this is a static field, not a const. It can be reassigned at run
        /// time and cannot be used where a compile-time constant is required, such as a switch case
        /// label.
        /// </summary>
        public static string SHOULD_SHOW_ONBOARDING = "SHOULD_SHOW_ONBOARDING";
        /// <summary>
        /// Store product ids. The getters and arrays below each take a subset of these, so a new id
        /// only joins a group once it is also added to the matching getter or array.
        /// </summary>
        public const string combo_prod_id = "com.jallatra.rgcombonotrial.subscription.duration1month";
        public const string single_dk_prod_id = "com.jallatra.lhqdraftkings.subscription.duration1month";
        public const string single_fd_prod_id = "com.jallatra.lhqfanduel.subscription.duration1month";
        public const string single_main_dk_prod_id = "com.jallatra.mainlhqdraftkings.subscription.duration1month";
        public const string single_main_fd_prod_id = "com.jallatra.mainlhqfanduel.subscription.duration1month";
        public const string multi_main_combo_prod_id = "com.jallatra.mainlhqcombo.multi.subscription.multi.duration1month";
        public const string multi_combo_dk_prod_id = "com.jallatra.dkcombo.multi.subscription.duration1month";
        public const string multi_combo_fd_prod_id = "com.jallatra.fdcombo.multi.subscription.duration1month";
        /// <summary>
        /// Some ids end in duration1month2 and others in duration1month. The suffix is part of the
        /// id string and must be kept exactly as written.
        /// </summary>
        public const string main_single_builder_prod_id = "com.jallatra.singlebuilder.subscription.duration1month2";
        public const string main_core_four_prod_id = "com.jallatra.corefour.subscription.duration1month2";
        public const string main_specialist_prod_id = "com.jallatra.specialist.subscription.duration1month";
        public const string main_core_four_plus_specialist_prod_id = "com.jallatra.corefourplus.subscription.duration1month2";
        /// <summary>
        /// The main app has three "all" ids: a high_cost form, an onboarding form and a plain form.
        /// The lhqdk and lhqfd sets have only the high_cost and plain forms.
        /// </summary>
        public const string high_cost_main_all_month_sub_id = "com.jallatra.main.all.high";
        public const string onboarding_main_all_month_sub_id = "com.jallatra.main.all.onboarding";
        public const string main_all_month_sub_id = "com.jallatra.main.all";
        public const string main_mlb_month_sub_id = "com.jallatra.main.mlb.subscription.duration1month";
        public const string main_nfl_month_sub_id = "com.jallatra.main.nfl.subscription.duration1month";
        public const string main_nba_month_sub_id = "com.jallatra.main.nba.subscription.duration1month";
        public const string main_pga_month_sub_id = "com.jallatra.main.pga.subscription.duration1month";
        public const string main_nhl_month_sub_id = "com.jallatra.main.nhl.subscription.duration1month";
        public const string main_cfb_month_sub_id = "com.jallatra.main.cfb.subscription.duration1month";
        public const string main_cbb_month_sub_id = "com.jallatra.main.cbb.subscription.duration1month";
        public const string main_soc_month_sub_id = "com.jallatra.main.soc.subscription.duration1month";
        public const string main_mma_month_sub_id = "com.jallatra.main.mma.subscription.duration1month";
        public const string main_esports_month_sub_id = "com.jallatra.main.esports.subscription.duration1month";
        public const string main_wnba_month_sub_id = "com.jallatra.main.wnba.subscription.duration1month";
        public const string main_ten_month_sub_id = "com.jallatra.main.tennis.subscription.duration1month";
        public const string main_afl_month_sub_id = "com.jallatra.main.afl.subscription.duration1month";
        public const string main_el_month_sub_id = "com.jallatra.main.el.subscription.duration1month";
        public const string main_nascar_month_sub_id = "com.jallatra.main.nascar.subscription.duration1month";
        /// <summary>
        /// Appears only in GetMainAppProductIds, not in the lhqdk or lhqfd groups.
        /// </summary>
        public const string rg_premium_picks = "com.jallatra.premium_picks";
        /// <summary>
        /// The lhqdk single-builder, core-four and specialist ids start with com.lhqdk. The lhqdk
        /// sport and "all" ids start with com.jallatra.lhqdk instead. The lhqfd ids below split the
        /// same way.
        /// </summary>
        public const string lhqdk_single_builder_prod_id = "com.lhqdk.singlebuilder.subscription.duration1month2";
        public const string lhqdk_core_four_prod_id = "com.lhqdk.corefour.subscription.duration1month2";
        public const string lhqdk_specialist_prod_id = "com.lhqdk.specialist.subscription.duration1month";
        public const string lhqdk_core_four_plus_specialist_prod_id = "com.lhqdk.corefourplus.subscription.duration1month2";
        public const string high_cost_lhqdk_all_month_sub_id = "com.jallatra.lhqdk.all.high";
        public const string lhqdk_all_month_sub_id = "com.jallatra.lhqdk.all";
        public const string lhqdk_mlb_month_sub_id = "com.jallatra.lhqdk.mlb.subscription.duration1month";
        public const string lhqdk_nfl_month_sub_id = "com.jallatra.lhqdk.nfl.subscription.duration1month";
        public const string lhqdk_nba_month_sub_id = "com.jallatra.lhqdk.nba.subscription.duration1month";
        public const string lhqdk_pga_month_sub_id = "com.jallatra.lhqdk.pga.subscription.duration1month";
        public const string lhqdk_nhl_month_sub_id = "com.jallatra.lhqdk.nhl.subscription.duration1month";
        public const string lhqdk_cfb_month_sub_id = "com.jallatra.lhqdk.cfb.subscription.duration1month";
        public const string lhqdk_cbb_month_sub_id = "com.jallatra.lhqdk.cbb.subscription.duration1month";
        public const string lhqdk_soc_month_sub_id = "com.jallatra.lhqdk.soc.subscription.duration1month";
        public const string lhqdk_mma_month_sub_id = "com.jallatra.lhqdk.mma.subscription.duration1month";
        public const string lhqdk_esports_month_sub_id = "com.jallatra.lhqdk.esports.subscription.duration1month";
        public const string lhqdk_wnba_month_sub_id = "com.jallatra.lhqdk.wnba.subscription.duration1month";
        public const string lhqdk_ten_month_sub_id = "com.jallatra.lhqdk.tennis.subscription.duration1month";
        public const string lhqdk_afl_month_sub_id = "com.jallatra.lhqdk.afl.subscription.duration1month";
        public const string lhqdk_el_month_sub_id = "com.jallatra.lhqdk.el.subscription.duration1month";
        public const string lhqdk_nascar_month_sub_id = "com.jallatra.lhqdk.nascar.subscription.duration1month";
        public const string lhqfd_single_builder_prod_id = "com.lhqfd.singlebuilder.subscription.duration1month2";
        public const string lhqfd_core_four_prod_id = "com.lhqfd.corefour.subscription.duration1month2";
        public const string lhqfd_specialist_prod_id = "com.lhqfd.specialist.subscription.duration1month";
        public const string lhqfd_core_four_plus_specialist_prod_id = "com.lhqfd.corefourplus.subscription.duration1month2";
        public const string high_cost_lhqfd_all_month_sub_id = "com.jallatra.lhqfd.all.high";
        public const string lhqfd_all_month_sub_id = "com.jallatra.lhqfd.all";
        public const string lhqfd_mlb_month_sub_id = "com.jallatra.lhqfd.mlb.subscription.duration1month";
        public const string lhqfd_nfl_month_sub_id = "com.jallatra.lhqfd.nfl.subscription.duration1month";
        public const string lhqfd_nba_month_sub_id = "com.jallatra.lhqfd.nba.subscription.duration1month";
        public const string lhqfd_pga_month_sub_id = "com.jallatra.lhqfd.pga.subscription.duration1month";
        public const string lhqfd_nhl_month_sub_id = "com.jallatra.lhqfd.nhl.subscription.duration1month";
        public const string lhqfd_cfb_month_sub_id = "com.jallatra.lhqfd.cfb.subscription.duration1month";
        public const string lhqfd_cbb_month_sub_id = "com.jallatra.lhqfd.cbb.subscription.duration1month";
        public const string lhqfd_soc_month_sub_id = "com.jallatra.lhqfd.soc.subscription.duration1month";
        public const string lhqfd_mma_month_sub_id = "com.jallatra.lhqfd.mma.subscription.duration1month";
        public const string lhqfd_esports_month_sub_id = "com.jallatra.lhqfd.esports.subscription.duration1month";
        public const string lhqfd_wnba_month_sub_id = "com.jallatra.lhqfd.wnba.subscription.duration1month";
        public const string lhqfd_ten_month_sub_id = "com.jallatra.lhqfd.tennis.subscription.duration1month";
        public const string lhqfd_afl_month_sub_id = "com.jallatra.lhqfd.afl.subscription.duration1month";
        public const string lhqfd_el_month_sub_id = "com.jallatra.lhqfd.el.subscription.duration1month";
        public const string lhqfd_nascar_month_sub_id = "com.jallatra.lhqfd.nascar.subscription.duration1month";

        /// <summary>
        /// Builds a new 21-entry list on every call, so a caller may add or remove entries without
        /// affecting other callers. It holds the single-builder and core-four-plus-specialist ids,
        /// the 15 per-sport ids, the three "all" ids and premium picks. main_core_four_prod_id and
        /// main_specialist_prod_id are not included.
        /// </summary>
        public static List<string> GetMainAppProductIds()
        {
            return new string[]
            {
                main_single_builder_prod_id,
                main_core_four_plus_specialist_prod_id,
                main_mlb_month_sub_id,
                main_nfl_month_sub_id,
                main_nba_month_sub_id,
                main_pga_month_sub_id,
                main_nhl_month_sub_id,
                main_cfb_month_sub_id,
                main_cbb_month_sub_id,
                main_soc_month_sub_id,
                main_mma_month_sub_id,
                main_esports_month_sub_id,
                main_wnba_month_sub_id,
                main_ten_month_sub_id,
                main_afl_month_sub_id,
                main_el_month_sub_id,
                main_nascar_month_sub_id,
                main_all_month_sub_id,
                high_cost_main_all_month_sub_id,
                onboarding_main_all_month_sub_id,
                rg_premium_picks
            }.ToList();
        }

        /// <summary>
        /// Returns a fresh 19-entry list per call, in the same order as the main list but without
        /// the onboarding and premium-picks ids. The lhqdk core-four and specialist ids are not
        /// included.
        /// </summary>
        public static List<string> GetLHQDKProductIds()
        {
            return new string[]
            {
                lhqdk_single_builder_prod_id,
                lhqdk_core_four_plus_specialist_prod_id,
                lhqdk_mlb_month_sub_id,
                lhqdk_nfl_month_sub_id,
                lhqdk_nba_month_sub_id,
                lhqdk_pga_month_sub_id,
                lhqdk_nhl_month_sub_id,
                lhqdk_cfb_month_sub_id,
                lhqdk_cbb_month_sub_id,
                lhqdk_soc_month_sub_id,
                lhqdk_mma_month_sub_id,
                lhqdk_esports_month_sub_id,
                lhqdk_wnba_month_sub_id,
                lhqdk_ten_month_sub_id,
                lhqdk_afl_month_sub_id,
                lhqdk_el_month_sub_id,
                lhqdk_nascar_month_sub_id,
                lhqdk_all_month_sub_id,
                high_cost_lhqdk_all_month_sub_id
            }.ToList();
        }

        /// <summary>
        /// Mirrors GetLHQDKProductIds for the lhqfd ids: 19 entries in the same order, so index i
        /// names the same tier in both lists.
        /// </summary>
        public static List<string> GetLHQFDProductIds()
        {
            return new string[]
            {
                lhqfd_single_builder_prod_id,
                lhqfd_core_four_plus_specialist_prod_id,
                lhqfd_mlb_month_sub_id,
                lhqfd_nfl_month_sub_id,
                lhqfd_nba_month_sub_id,
                lhqfd_pga_month_sub_id,
                lhqfd_nhl_month_sub_id,
                lhqfd_cfb_month_sub_id,
                lhqfd_cbb_month_sub_id,
                lhqfd_soc_month_sub_id,
                lhqfd_mma_month_sub_id,
                lhqfd_esports_month_sub_id,
                lhqfd_wnba_month_sub_id,
                lhqfd_ten_month_sub_id,
                lhqfd_afl_month_sub_id,
                lhqfd_el_month_sub_id,
                lhqfd_nascar_month_sub_id,
                lhqfd_all_month_sub_id,
                high_cost_lhqfd_all_month_sub_id
            }.ToList();
        }

        /// <summary>
        /// static readonly only fixes the array reference. Any caller can still overwrite its
        /// elements, and that change is seen process-wide. It holds 14 per-sport ids (mlb through
        /// el, with no nascar) plus main_all_month_sub_id, 15 in all. The high-cost and onboarding
        /// "all" ids are not in it.
        /// </summary>
        public static readonly string[] main_individual_sport_ids =
        {
                main_mlb_month_sub_id,
                main_nfl_month_sub_id,
                main_nba_month_sub_id,
                main_pga_month_sub_id,
                main_nhl_month_sub_id,
                main_cfb_month_sub_id,
                main_cbb_month_sub_id,
                main_soc_month_sub_id,
                main_mma_month_sub_id,
                main_esports_month_sub_id,
                main_wnba_month_sub_id,
                main_ten_month_sub_id,
                main_afl_month_sub_id,
                main_el_month_sub_id,
                main_all_month_sub_id
        };

        /// <summary>
        /// Same 15-entry layout as main_individual_sport_ids, for lhqdk: no nascar id and no
        /// high-cost "all" id.
        /// </summary>
        public static readonly string[] lhqdk_individual_sport_ids =
        {
                lhqdk_mlb_month_sub_id,
                lhqdk_nfl_month_sub_id,
                lhqdk_nba_month_sub_id,
                lhqdk_pga_month_sub_id,
                lhqdk_nhl_month_sub_id,
                lhqdk_cfb_month_sub_id,
                lhqdk_cbb_month_sub_id,
                lhqdk_soc_month_sub_id,
                lhqdk_mma_month_sub_id,
                lhqdk_esports_month_sub_id,
                lhqdk_wnba_month_sub_id,
                lhqdk_ten_month_sub_id,
                lhqdk_afl_month_sub_id,
                lhqdk_el_month_sub_id,
                lhqdk_all_month_sub_id
        };

        /// <summary>
        /// This array has 17 entries. After the 14 sports it adds lhqfd_nascar_month_sub_id before
        /// the plain "all" id and high_cost_lhqfd_all_month_sub_id after it. Position-based
        /// matching against the other two arrays therefore lines up only for the first 14 entries.
        /// </summary>
        public static readonly string[] lhqfd_individual_sport_ids =
        {
                lhqfd_mlb_month_sub_id,
                lhqfd_nfl_month_sub_id,
                lhqfd_nba_month_sub_id,
                lhqfd_pga_month_sub_id,
                lhqfd_nhl_month_sub_id,
                lhqfd_cfb_month_sub_id,
                lhqfd_cbb_month_sub_id,
                lhqfd_soc_month_sub_id,
                lhqfd_mma_month_sub_id,
                lhqfd_esports_month_sub_id,
                lhqfd_wnba_month_sub_id,
                lhqfd_ten_month_sub_id,
                lhqfd_afl_month_sub_id,
                lhqfd_el_month_sub_id,
                lhqfd_nascar_month_sub_id,
                lhqfd_all_month_sub_id,
                high_cost_lhqfd_all_month_sub_id
        };

        /// <summary>
        /// Sport keys in the same order as the first 14 entries of each *_individual_sport_ids
        /// array. Each key equals the sport segment inside those ids; for example "tennis" matches
        /// main_ten_month_sub_id, whose value contains ".main.tennis.". There is no nascar key and
        /// no key for the "all" ids.
        /// </summary>
        public static readonly string[] individual_premium_sports_packages =
        {
                "mlb",
                "nfl",
                "nba",
                "pga",
                "nhl",
                "cfb",
                "cbb",
                "soc",
                "mma",
                "esports",
                "wnba",
                "tennis",
                "afl",
                "el"
        };

		/// <summary>
		/// Both key strings are identical to their constant names.
		/// </summary>
		public const string LAST_DATE = "LAST_DATE";
		public const string UNIQUE_DAY_COUNT = "UNIQUE_DAY_COUNT";

		public static class Colors
        {
            /// <summary>
            /// Resolved once, on first access to Colors, and reused for the life of the process. A
            /// later configuration change, such as switching night mode, does not refresh it.
            /// </summary>
            public static readonly Color Confirmed = ColorHelper.GetColor(Application.Context, Resource.Color.confirmed);
            public static readonly Color Unconfirmed = ColorHelper.GetColor(Application.Context, Resource.Color.unconfirmed);
        }

		public static class Drawables
		{
			public static class Weather
			{
				/// <summary>
				/// Each field is one Drawable instance shared by every caller. Setting bounds, tint
				/// or alpha on it for one view affects every other view using it unless that caller
				/// calls Mutate() first.
				/// </summary>
				public static readonly Drawable Stormy = ContextCompat.GetDrawable(Application.Context, Resource.Drawable.ic_weather_stormy);
				public static readonly Drawable Rainy = ContextCompat.GetDrawable(Application.Context, Resource.Drawable.ic_weather_rainy);
				public static readonly Drawable Cloudy = ContextCompat.GetDrawable(Application.Context, Resource.Drawable.ic_weather_cloudy);
				public static readonly Drawable Sunny = ContextCompat.GetDrawable(Application.Context, Resource.Drawable.ic_weather_sunny);
			}
		}

		/// <summary>
		/// These keys come from string resources rather than literals here, so the key text is
		/// edited in the resource files. They are plain static fields, not readonly, and can be
		/// reassigned at run time.
		/// </summary>
		public static class DataKeys
		{
			public static class Intent
			{
				public static class GamesList
				{
					/// <summary>
					/// Reads the same resource, intent_game_detail_sport_id_key, as
					/// GameDetail.SportId, so the two keys hold the same text unless one is
					/// reassigned.
					/// </summary>
					public static string SportId = Application.Context.Resources.GetString(Resource.String.intent_game_detail_sport_id_key);
				}

				public static class GameDetail
				{
					public static string ShouldRefresh = Application.Context.Resources.GetString(Resource.String.intent_game_detail_should_refresh_key);
					public static string SportId = Application.Context.Resources.GetString(Resource.String.intent_game_detail_sport_id_key);
					public static string GameId = Application.Context.Resources.GetString(Resource.String.intent_game_detail_game_id_key);
					public static string TeamId = Application.Context.Resources.GetString(Resource.String.intent_game_detail_team_id_key);
				}

				public static class LineupBuilder
				{
					/// <summary>
					/// LBListId and LBStringId come from different resources, so a list value and a
					/// string value can be sent side by side without clashing.
					/// </summary>
					public static string LBListId = Application.Context.Resources.GetString(Resource.String.intent_lineup_builder_optimal_list_key);
					public static string LBStringId = Application.Context.Resources.GetString(Resource.String.intent_lineup_builder_optimal_string_key);
					public static string SiteId = Application.Context.Resources.GetString(Resource.String.intent_lineup_builder_site_id_key);
					public static string UseOptimal = Application.Context.Resources.GetString(Resource.String.intent_lineup_builder_use_optimal_key);
				}

				public static class WebView
				{
					public static string Url = Application.Context.Resources.GetString(Resource.String.intent_webview_url_key);
				}
			}

			/// <summary>
			/// App-link keys come from their own applink_* resources, so they can differ from the
			/// Intent.GameDetail keys with the same names.
			/// </summary>
			public static class AppLink
			{
				public static class GameDetail
				{
					public static string SportId = Application.Context.Resources.GetString(Resource.String.applink_game_detail_sport_id_key);
					public static string GameId = Application.Context.Resources.GetString(Resource.String.applink_game_detail_game_id_key);
					public static string TeamId = Application.Context.Resources.GetString(Resource.String.applink_game_detail_team_id_key);
				}
			}
		}
    }
}
