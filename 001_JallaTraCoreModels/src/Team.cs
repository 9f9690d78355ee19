/*
 * Team holds a team's details and lineup players, and derives an ordered list, a lineup check and
 * a pitcher from them. The generic form accepts any ILineupPlayer list, while the plain Team fixes
 * the type to LineupPlayer.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections.Concurrent;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class Team: Team<LineupPlayer> {
        public Team(List<LineupPlayer> Lineups) : base(Lineups)
        {
        }
    }

    public class Team<TLineupPlayer> : ModelObject, ITeam where TLineupPlayer : ILineupPlayer    {


        /////
        // constructor
        /////
        public Team(List<TLineupPlayer> Lineups)
        {
            // A null list becomes an empty one, so LineupPlayers is non-null after construction
            // and the derived properties can read it.
            if (Lineups != null)
            { LineupPlayers = Lineups.Cast<ILineupPlayer>().ToList(); }
            else
            { LineupPlayers = new List<ILineupPlayer>(); }
        }

        #region ITeam
        public string Name { get; set; }
        public string Hashtag { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string Mascot { get; set; }
        public long SportId { get; set; }
        
        private IList<ILineupPlayer> _LineupPlayers;

        public IList<ILineupPlayer> LineupPlayers
        {
            get{ return _LineupPlayers; }
            set
            {
                if (value != _LineupPlayers)
                {
                    _LineupPlayers = value;
                    // This is rebuilt only when a different list is assigned; players with no
                    // Order are left out, and changing the list's contents in place does not
                    // refresh it.
                    OrderedLineupPlayers = _LineupPlayers.Where(lineupPlayer => lineupPlayer.Order.HasValue).OrderBy(lineupPlayer => lineupPlayer.Order.Value).ToList();
                }
            }
        }
  
        [JsonIgnore()]
        public bool HasLineup
        {
            // A lineup needs more than one player, so a team with exactly one player reports none.
            get { return LineupPlayers.Count > 1; }
        }

        [JsonIgnore()]
        public bool IsUnconfirmed
        {
            get { return LineupPlayers.Any(lineupPlayer => lineupPlayer.Status != null && lineupPlayer.Status.Equals("B")); }
        }

        [JsonIgnore()]
        public IList<ILineupPlayer> OrderedLineupPlayers { get; private set; }

        [JsonIgnore()]
        public ILineupPlayer Pitcher
        {
            // The pitcher is the first player with no Order, so it never appears in
            // OrderedLineupPlayers.
            get { return _LineupPlayers.FirstOrDefault(lineupPlayer => !lineupPlayer.Order.HasValue); }
        }
#endregion

    }

}
