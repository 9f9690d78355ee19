using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class Player
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    /// <summary>
    /// a player in a team's lineup: a batting order, or none for the pitcher.
    /// </summary>
    public class LineupPlayer : ModelObject, ILineupPlayer
    {
        public int? Order { get; set; }
        public string Status { get; set; }
        public Player Player { get; set; }
    }

    public class Game : ModelObject, IGame
    {
        public ITeam TeamHome { get; set; }
        public ITeam TeamAway { get; set; }
        public double? HomeVegas { get; set; }
        public double? AwayVegas { get; set; }
    }

    /// <summary>
    /// a lineup builder slot: its name and the positions that may fill it.
    /// </summary>
    public class LBSlots
    {
        public string posName { get; set; }
        public IList<string> posOpts { get; set; }
    }

    /// <summary>a slot of the lineup being built: empty while proj is null.</summary>
    public class LHQSlots : LBSlots
    {
        public IProjection proj { get; set; }
    }

    public class QuickStack
    {
        public string key { get; set; }
        public int primaryStackSize { get; set; }
        public int secondaryStackSize { get; set; }
        public double exposure { get; set; }
    }

    public class NFLQuickStackObject
    {
        public string key { get; set; }
        public string priority { get; set; }
        public string slateid { get; set; }
        public bool enabled { get; set; }
        public long exposure { get; set; }
        public Dictionary<string, NFLQuickStackRulesObject> rules { get; set; }
        public List<string> teams { get; set; }
    }

    public class NFLQuickStackRulesObject
    {
        public List<string> pairWith { get; set; }
        public string team { get; set; }
        public long value { get; set; }
    }

    public class PlayerAlert { }

    /// <summary>the CSV service's answer: the site's upload file.</summary>
    public class CSVReturnObject
    {
        public string csv { get; set; }
    }

    /// <summary>the lineup builder's site ids.</summary>
    public static class LHQSite
    {
        public const long FD = 2;
        public const long DK = 20;
        public const long FANTASYDRAFT = 43;
    }

    /// <summary>FanDuel's open contests of a fixture list (its slate).</summary>
    public class LHQ_FDContests
    {
        public List<LHQFDContest> contests { get; set; }
    }

    public class LHQFDContest
    {
        public string id { get; set; }
        public string name { get; set; }
        public FDDisplayName display_name { get; set; }
        public FDCount entries { get; set; }
        public FDSize size { get; set; }
        public double entry_fee { get; set; }
        public FDPrizes prizes { get; set; }
        public FDContestType type { get; set; }

        public class FDDisplayName { public string format { get; set; } }
        public class FDCount { public long count { get; set; } }
        public class FDSize { public long max { get; set; } }
        public class FDPrizes { public string summary { get; set; } public double total { get; set; } }
        public class FDContestType { public List<string> _members { get; set; } }
    }

    /// <summary>an item of a podcast feed (DownloadHelper).</summary>
    public interface IFeedItem
    {
        string Link { get; }
        string Title { get; }
    }

    /// <summary>the optimizer request (LHQManager.formatOptimal); lineups already built come back with the new ones.</summary>
    public class LBObject
    {
        public long site { get; set; }
        public string sport { get; set; }
        public string slate { get; set; }
        public long salaryCap { get; set; }
        public List<LBSlots> slots { get; set; }
        public List<LBPlayer> players { get; set; }
        public List<string> locked { get; set; }
        public List<string> excluded { get; set; }
        public long playersPerTeam { get; set; }
        public int randomness { get; set; }
        public int uniquePlayers { get; set; }
        public bool noOffenseVsDefense { get; set; }
        public List<QuickStack> quickStacks { get; set; }
        public List<NFLQuickStackObject> nflQuickStacks { get; set; }
        public long numLineups { get; set; }
        public long outputCount { get; set; }
        public List<LBLineups> lineups { get; set; }
    }

    public class LBPlayer
    {
        public string id { get; set; }
        public List<string> positions { get; set; }
        public long salary { get; set; }
        public double projection { get; set; }
        public string team { get; set; }
        public string opponent { get; set; }
        public int minExposure { get; set; }
        public int maxExposure { get; set; }
    }

    public interface ILBResult
    {
        List<LBLineups> lineups { get; set; }
    }

    /// <summary>the optimizer's answer: every lineup built so far, best first.</summary>
    public class LBResult : ILBResult
    {
        public List<LBLineups> lineups { get; set; }
    }

    public class LBLineups : ModelObject
    {
        public List<LBPosition> positions { get; set; }
        public double projPts { get; set; }
        public long salary { get; set; }
    }

    /// <summary>a row of the built lineups' list: a lineup's header or one of its players (ObjType tells which).</summary>
    public abstract class MultiLineupType
    {
        public enum ObjectType
        {
            Header = 101,
            Projection = 102,
        }

        public int ObjType { get; set; }
    }

    public class Header : MultiLineupType
    {
        public LBLineups lineup { get; set; }
        public int index { get; set; }
    }

    public class ProjectionItem : MultiLineupType
    {
        public IProjection projection { get; set; }
    }

    /// <summary>a player of a built lineup and the slot he fills.</summary>
    public class LBPosition
    {
        public string player { get; set; }
        public string posName { get; set; }
    }
}
