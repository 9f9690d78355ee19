using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Models;

namespace JallaTra.Core.Data
{
    /// <summary>
    /// The lineup builder's state for one site and sport: its slots, the slate, the player pool and entered lineups.
    /// </summary>
    public class LHQManager
    {
        public long currentSite;
        public long currentSport;
        public Slate currentSlate;
        public IEnumerable<LBSlots> slots = new List<LBSlots>();
        public List<IProjection> optimalList = new List<IProjection>();

        public bool isManage;
        public string manageEntriesCsv;
        public string firstEntryRow;
        public List<EnteredLineup> enteredLineups = new List<EnteredLineup>();

        public LHQManager(long site_id, long sport_id)
        {
            currentSite = site_id;
            currentSport = sport_id;
        }

        /// <summary>
        /// the site player id in a DraftKings entry cell such as "Name (12345)", or the cell itself when it has none.
        /// </summary>
        public string matchPlayer(string player)
        {
            int open = player.IndexOf('(');
            int close = player.IndexOf(')', open + 1);
            return open >= 0 && close > open ? player.Substring(open + 1, close - open - 1) : player.Trim();
        }

        /// <summary>
        /// applies a live projections message to the player pool: removals leave it, updates replace and adds join it.
        /// </summary>
        public virtual void updateProjections(ProjectionSocketRoot proj_updates)
        {
            var none = new Dictionary<string, Projection>();
            var updates = proj_updates.updates ?? none;
            var leaving = (proj_updates.removals ?? none).Keys.Concat(updates.Keys).ToList();
            optimalList.RemoveAll(proj => leaving.Contains(proj.player?.id));
            optimalList.AddRange(updates.Values);
            optimalList.AddRange((proj_updates.adds ?? none).Values);
        }
    }
}
