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
}
