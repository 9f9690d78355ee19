using JallaTra.Android;
using JallaTra.Core.Models;

namespace SharedQB
{
    public static class ProjectionUtils
    {
        /// <summary>the player's name as the lists show it: "Patrick Mahomes".</summary>
        public static string GetNameFromProjection(this IProjection proj)
        {
            return (proj.player.first_name + " " + proj.player.last_name).Trim();
        }

        /// <summary>the player's salary on the preferred site and the current slate.</summary>
        public static float GetSalaryFloat(IProjection proj)
        {
            return proj.schedule.GetSalaryFloatForSlate(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate?.importId);
        }
    }
}
