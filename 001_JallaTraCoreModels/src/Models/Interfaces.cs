/*
 * Declares the contracts for the shared models: sites, sports, users, games, teams, lineup players
 * and slates, plus interfaces with no members that only group types under IModelObject or
 * IViewModel. The site's per-sport dictionaries are keyed by the sport string a slate carries.
 * LHQManager looks up a slate's slots and salary cap by that key, and DataManager fills the stock
 * sites with the same kind of key, such as "nfl".
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace JallaTra.Core.Models
{
    public interface IViewModel
    {
        bool HasInitialized { get; }
    }

    public interface ISite : IModelObject
    {
        /// <summary>
        /// Keyed by the slate's sport; LHQManager takes the slot layout for a slate from here, and
        /// a missing key means no slots.
        /// </summary>
        Dictionary<string, IList<LBSlots>> slots { get; set; }
        /// <summary>
        /// Keyed by sport, such as "nfl" to 50000 for stock site 20; used only when the slate has
        /// no cap of its own.
        /// </summary>
        Dictionary<string, long> salary_caps { get; set; }
        Dictionary<string, Dictionary<string, List<string>>> sportPositions { get; set; }
        string Name { get; set; }
        string IconName { get; set; }
        string Lineups { get; set; }
        string Promotional { get; set; }
        string LHQX { get; set; }
        string Hashtag { get; set; }
        ICollection<IGame> Games { get; set; }
        /// <summary>
        /// Per sport hashtag, each slot name maps to one position or to an array of positions, as
        /// the FLEX slot does in the stock sites.
        /// </summary>
        JObject positions { get; set; }
    }

    public interface ISport : IModelObject
    {
        string Name { get; set; }
        string Hashtag { get; set; }
    }

    public interface IUser : IModelObject
    {
        string Username { get; set; }
        int GroupId { get; set; }
        string SessionKey { get; set; }
    }

    public interface IStringObject : IModelObject
    {
        string name { get; set; }
    }

    public interface IGame : IModelObject
    {
        ITeam TeamHome { get; }
        ITeam TeamAway { get; }
        /// <summary>
        /// The Vegas values are nullable, so a game can have none.
        /// </summary>
        double? HomeVegas { get; }
        double? AwayVegas { get; }
    }

    public interface ITeam : IModelObject
    {
        string Name { get; set; }
        string Hashtag { get; set; }
        string ZipCode { get; set; }
        string City { get; set; }
        string Mascot { get; set; }
        long SportId { get; set; }
        IList<ILineupPlayer> LineupPlayers { get; set; }
        bool HasLineup { get; }
        bool IsUnconfirmed { get; }
        IList<ILineupPlayer> OrderedLineupPlayers { get; }
        ILineupPlayer Pitcher { get; }
    }

    public interface ILineupPlayer
    {
        int? Order { get; }
        string Status { get; }
        Player Player { get; }
    }

    public interface ISlate : IModelObject
    {
        /// <summary>
        /// LHQManager keys saved slate data, salaries and site player ids by this value.
        /// </summary>
        string importId { get; set; }
        string date { get; set; }
        List<SlateGame> games { get; set; }
        string name { get; set; }
        bool isFirst { get; set; }
        string sport { get; set; }
        string start { get; set; }
        /// <summary>
        /// The path that readSlateData fetches the slate's players from.
        /// </summary>
        string slate_path { get; set; }
        bool @default { get; set; }
        bool hidden { get; set; }
        string timestamp { get; set; }
        string type { get; set; }
        /// <summary>
        /// When null, LHQManager falls back to the site's cap for the slate's sport.
        /// </summary>
        long? salaryCap { get; set; }
        string source { get; set; }
    }

    public interface ISlateType : IModelObject
    {
        Dictionary<string, ISlate> data { get; set; }
    }

    public interface ISlateData : IModelObject
    {
        string filters { get; set; }
        string message { get; set; }
        string type { get; set; }
    }

    public interface ISlateGame : IModelObject
    {
        string date { get; set; }
        string time { get; set; }
        string scheduleId { get; set; }
        string teamAwayId { get; set; }
        string teamHomeId { get; set; }
        string rgScheduleId { get; set; }
        string rgTeamAwayId { get; set; }
        string rgTeamHomeId { get; set; }
        string teamAwayHashtag { get; set; }
        string teamHomeHashtag { get; set; }
    }

    /// <summary>
    /// The interfaces from here on declare no members of their own.
    /// </summary>
    public interface ISlateObject : IModelObject { }

    public interface IGameTeamViewModel : IViewModel { }

    public interface IStat : IModelObject { }

    public interface IProduct : IModelObject { }

    public interface IExpertBio : IModelObject { }

    public interface ISearchRootObject : IModelObject { }

    public interface ISearchAlertRootObject : IModelObject { }
}
