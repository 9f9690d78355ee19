using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    /// <summary>
    /// a projected player of a slate: who he is and where he plays on each site.
    /// </summary>
    public interface IProjection
    {
        ProjectionPlayer player { get; }
        ProjectionSchedule schedule { get; }
    }

    public class ProjectionPlayer
    {
        public string id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
    }

    public class ProjectionSchedule
    {
        /// <summary>per site id: the site's player id and positions ("QB" or "RB/WR") and, per slate import id, its own player id.</summary>
        public Dictionary<string, ProjectionSite> sites { get; set; } = new Dictionary<string, ProjectionSite>();

        public IList<string> GetPositionArray(long site)
        {
            return sites.TryGetValue(site.ToString(), out var s) && s.position != null ? s.position.Split('/') : new string[0];
        }

        public string GetPlayerIdForSiteAndSlate(long site, string importId)
        {
            if (!sites.TryGetValue(site.ToString(), out var s))
            {
                return null;
            }
            return importId != null && s.slate_ids != null && s.slate_ids.TryGetValue(importId, out var slateId) ? slateId : s.player_id;
        }
    }

    public class ProjectionSite
    {
        public string player_id { get; set; }
        public string position { get; set; }
        public Dictionary<string, string> slate_ids { get; set; }
    }

    public class Projection : IProjection
    {
        public ProjectionPlayer player { get; set; }
        public ProjectionSchedule schedule { get; set; }
    }

    public class ProjectionSocketRoot
    {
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
