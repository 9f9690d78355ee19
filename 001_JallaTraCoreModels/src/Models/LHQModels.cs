/*
 * Models of a slate's projected players and the lineup tools around them. A Projection holds a
 * player, his schedule and base numbers, and its per-site getters read the schedule's sites
 * dictionary, keyed by the site id as text. When the schedule or that site is missing, they fall
 * back to the base fpts or to zero. A site's slate_ids and slate_salaries, keyed by slate import
 * id, override the site's own player id and salary for that slate. The other classes and enums are
 * plain data shapes for expert picks, news, game logs, socket updates and contest entries.
 */
using System.Collections.Generic;
using System.Globalization;

namespace JallaTra.Core.Models
{
    /// <summary>
    /// a projected player of a slate: who he is, where he plays on each site and what he is expected to score.
    /// </summary>
    public interface IProjection
    {
        ProjectionPlayer player { get; }
        ProjectionSchedule schedule { get; }
        double fpts { get; }
        double projection { get; }
        double ptsPerSalary { get; }
        Dictionary<string, object> vegas { get; }
        ProjectionWeather weather { get; }
        Projection pitcher { get; }
        ProjectionBattingOrder batting_order { get; }
        bool isShowdown { get; }
        string showdownid { get; }
        string showdownType { get; }
        int minLiked { get; set; }
        int maxLiked { get; set; }
        bool hasChangedMax { get; set; }
        int percentExposure { get; set; }
        int lineupCount { get; set; }
        string getTeamHashTag();
        string getOpponentHashTag();
        /// <summary>
        /// Projection answers each site-taking getter from schedule.sites, looking the site up by
        /// its id's decimal text.
        /// </summary>
        double getProjection(long site);
        double getPtsPerSalary(long site, string importId);
        double getRGValue(long site, long sport);
        /// <summary>
        /// In Projection neither sport nor importId changes the result: both overloads read the
        /// site's rg_value.
        /// </summary>
        double getRGValue(long site, long sport, string importId);
        double getOwnership(long site);
        double getSmash(long site);
    }

    public class ProjectionPlayer
    {
        public string id { get; set; }
        public string xml_id { get; set; }
        public string team_id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string position { get; set; }
        public string hand { get; set; }
    }

    public class ProjectionTeam : IModelObject
    {
        public long id { get; set; }
        public string hashtag { get; set; }
        public bool isHome { get; set; }
        public string date { get; set; }
        public string opponent { get; set; }
        /// <summary>
        /// Id is implemented explicitly, so it is reached only through IModelObject and gives the
        /// same value as id.
        /// </summary>
        long IModelObject.Id => id;
    }

    /// <summary>a game of the slate, as its players' schedules tell it.</summary>
    public class ProjectionSlateGame
    {
        public ProjectionTeam team_home { get; set; }
        public ProjectionTeam team_away { get; set; }
    }

    public class ProjectionSchedule
    {
        public ProjectionTeam team_home { get; set; }
        public ProjectionTeam team_away { get; set; }

        /// <summary>per site id: the site's player id, positions ("QB" or "RB/WR"), salary and numbers, and per slate import id its own player id and salary.</summary>
        public Dictionary<string, ProjectionSite> sites { get; set; } = new Dictionary<string, ProjectionSite>();

        /// <summary>
        /// Site 20 reads sites["20"]. An absent site gives null rather than throwing, and each
        /// caller below guards for that with ?. or a null check.
        /// </summary>
        public ProjectionSite GetSite(long site)
        {
            return sites.TryGetValue(site.ToString(), out var s) ? s : null;
        }

        public IList<string> GetPositionArray(long site)
        {
            var s = GetSite(site);
            // A missing site or position gives an empty array. "RB/WR" splits into ["RB", "WR"]
            // and "QB" into ["QB"].
            return s?.position != null ? s.position.Split('/') : new string[0];
        }

        public string GetPositionString(long site)
        {
            return GetSite(site)?.position ?? "";
        }

        public string GetPlayerIdForSiteAndSlate(long site, string importId)
        {
            var s = GetSite(site);
            if (s == null)
            {
                return null;
            }
            // The slate's own id is used only when importId is given and slate_ids holds it.
            // Otherwise the answer is player_id, so a null importId always gives player_id.
            return importId != null && s.slate_ids != null && s.slate_ids.TryGetValue(importId, out var slateId) ? slateId : s.player_id;
        }

        /// <summary>
        /// Gives 0 for a missing site.
        /// </summary>
        public float GetSalaryFloatForSlate(long site, string importId)
        {
            var s = GetSite(site);
            if (s == null)
            {
                return 0;
            }
            // Same fallback as the player id: slate_salaries[importId] when present, else salary.
            // The long becomes a float, which holds whole numbers exactly up to 16,777,216.
            return importId != null && s.slate_salaries != null && s.slate_salaries.TryGetValue(importId, out var salary) ? salary : s.salary;
        }

        public string GetSalaryString(long site, string importId = null)
        {
            // Uses thousands separators, no decimals and the invariant culture, so 8500 becomes
            // "$8,500" whatever the device's locale. A missing site gives "$0".
            return "$" + GetSalaryFloatForSlate(site, importId).ToString("N0", CultureInfo.InvariantCulture);
        }
    }

    public class ProjectionSite
    {
        public string player_id { get; set; }
        public string position { get; set; }
        public Dictionary<string, string> slate_ids { get; set; }
        public long salary { get; set; }
        public Dictionary<string, long> slate_salaries { get; set; }
        public double fpts { get; set; }
        public double ownership { get; set; }
        public double smash { get; set; }
        public double rg_value { get; set; }
    }

    public class ProjectionWeather
    {
        public string color { get; set; }
        public string description { get; set; }
    }

    public class ProjectionBattingOrder
    {
        public int order { get; set; }
        public int confirmed { get; set; }
    }

    public class Projection : IProjection
    {
        public ProjectionPlayer player { get; set; }
        public ProjectionSchedule schedule { get; set; }
        public double fpts { get; set; }
        public double projection { get; set; }
        public double ptsPerSalary { get; set; }
        public Dictionary<string, object> vegas { get; set; }
        public ProjectionWeather weather { get; set; }
        public Projection pitcher { get; set; }
        public ProjectionBattingOrder batting_order { get; set; }
        public bool isShowdown { get; set; }
        public string showdownid { get; set; }
        public string showdownType { get; set; }
        public int minLiked { get; set; }
        /// <summary>
        /// maxLiked starts at 100, and minLiked at 0, until set.
        /// </summary>
        public int maxLiked { get; set; } = 100;
        public bool hasChangedMax { get; set; }
        public int percentExposure { get; set; }
        public int lineupCount { get; set; }

        /// <summary>as the opposing pitcher of a hitter: his name and throwing hand.</summary>
        public string last_name { get; set; }
        public string hand { get; set; }

        /// <summary>
        /// The player counts as home only when his team_id string equals the home team's id as
        /// text. With no schedule, no home team or a mismatched id, he is treated as away, and
        /// getTeamHashTag then reads team_away.
        /// </summary>
        bool IsHome => schedule?.team_home != null && player?.team_id == schedule.team_home.id.ToString();

        public string getTeamHashTag()
        {
            // A missing team or hashtag gives an empty string rather than null.
            return (IsHome ? schedule?.team_home : schedule?.team_away)?.hashtag ?? "";
        }

        public string getOpponentHashTag()
        {
            // The mirror of getTeamHashTag: the other side of the same IsHome test.
            return (IsHome ? schedule?.team_away : schedule?.team_home)?.hashtag ?? "";
        }

        public double getProjection(long site)
        {
            // The site's fpts wins whenever that site exists, even when it is 0. Only an absent
            // schedule or site falls back to the top-level fpts. With sites["2"].fpts 14.5 and
            // fpts 12, site 2 gives 14.5 and an absent site 20 gives 12.
            return schedule?.GetSite(site)?.fpts ?? fpts;
        }

        public double getPtsPerSalary(long site, string importId)
        {
            // The salary is that of the slate when importId matches one, else the site's. A
            // missing schedule or site gives 0.
            var salary = schedule?.GetSalaryFloatForSlate(site, importId) ?? 0;
            // Dividing the salary by 1000 gives points per $1,000: 30 points at $7,500 gives 30 /
            // 7.5 = 4. A zero salary gives 0 instead of dividing by zero.
            return salary > 0 ? getProjection(site) / (salary / 1000) : 0;
        }

        public double getRGValue(long site, long sport)
        {
            // sport does not enter the result. A missing schedule or site gives 0.
            return schedule?.GetSite(site)?.rg_value ?? 0;
        }

        public double getRGValue(long site, long sport, string importId)
        {
            // Delegates and drops importId, so the slate never changes this value.
            return getRGValue(site, sport);
        }

        public double getOwnership(long site)
        {
            // 0 when the schedule or the site is missing. getSmash reads the site's smash the same
            // way.
            return schedule?.GetSite(site)?.ownership ?? 0;
        }

        public double getSmash(long site)
        {
            return schedule?.GetSite(site)?.smash ?? 0;
        }
    }

    /// <summary>the sort codes of the player pool that have their own number to show.</summary>
    public enum SortType
    {
        Preferred = 0,
        Projection = 1,
        PointsSalary = 2,
        RG = 3,
        Smash = 6,
    }

    public enum SportId : long
    {
        GOLF = 6,
        FORMULA_ONE = 16,
        BASEBALL_SHOWDOWN = 102,
        MMA_SHOWDOWN = 105,
    }

    /// <summary>the expert lists of a slate, in their order in ExpertTags.experts.</summary>
    public enum ExpertFilter
    {
        rg = 0,
        staff = 1,
        cvr = 2,
        user = 3,
    }

    /// <summary>the experts whose picks a slate has, and their write-ups per player id.</summary>
    public class ExpertTags
    {
        public List<Expert> experts { get; set; } = new List<Expert>();
        public Dictionary<string, List<LHQBlurb>> blurbs { get; set; } = new Dictionary<string, List<LHQBlurb>>();
    }

    public class Expert
    {
        public string title { get; set; }
        public string expert { get; set; }
        public string tagName { get; set; }
    }

    public class LHQBlurb
    {
        public string analysis { get; set; }
        public string author_name { get; set; }
    }

    /// <summary>a player's news: data.results, each an analysis and its date (UTC, "yyyy-MM-dd HH:mm:ss").</summary>
    public class PlayerNote
    {
        public PlayerNoteData data { get; set; } = new PlayerNoteData();

        public class PlayerNoteData
        {
            public List<PlayerNoteResult> results { get; set; } = new List<PlayerNoteResult>();
        }

        public class PlayerNoteResult
        {
            public string analysis { get; set; }
            public string date { get; set; }
        }
    }

    /// <summary>a game of a player: when, against whom, his stats and his fantasy points per site id.</summary>
    public class Gamelog
    {
        public GamelogId _id { get; set; }
        public bool is_home { get; set; }
        public string home { get; set; }
        public string away { get; set; }
        public Dictionary<string, double> stats { get; set; } = new Dictionary<string, double>();
        public Dictionary<string, double> fpts { get; set; } = new Dictionary<string, double>();

        public class GamelogId
        {
            public System.DateTime date { get; set; }
        }
    }

    public class ProjectionSocketRoot
    {
        /// <summary>
        /// Unlike the collections above, these three have no initializer, so a message that leaves
        /// one out leaves it null.
        /// </summary>
        public Dictionary<string, Projection> adds { get; set; }
        public Dictionary<string, Projection> removals { get; set; }
        public Dictionary<string, Projection> updates { get; set; }
    }

    /// <summary>one contest entry of a downloaded DraftKings entries file.</summary>
    public class Entry
    {
        public string id { get; set; }
        public string contestName { get; set; }
        public string contestID { get; set; }
        public double entryFee { get; set; }
    }

    public class EntrySlot
    {
        public bool locked { get; set; }
        public string positionName { get; set; }
        public List<string> positionOptions { get; set; }
        public string posUsed { get; set; }
        public string playerId { get; set; }
    }

    /// <summary>a lineup entered in one or more contests.</summary>
    public class EnteredLineup
    {
        public string key { get; set; }
        public bool isRebuildable { get; set; }
        public List<Entry> entries { get; set; }
        public List<EntrySlot> slots { get; set; }
    }
}
