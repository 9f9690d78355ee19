/*
 * Slate types and the saved settings around them. A Slate carries its games as SlateGame entries,
 * SlateType maps string keys to ISlate, and SlateObject wraps one ISlateData. SlateDataSaveObject
 * bundles a lineup build's player lists, exposure limits, stacks and rule flags, with each player
 * given as a PlayerData id and last name pair. ZENVOVIOMyGamesSaveObject groups saved games and
 * props in lists under string keys.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JallaTra.Core.Models
{
	///////////////
	// Slate
	///////////////

	public class Slate : ModelObject, ISlate
	{
        #region ISlate
        public string importId { get; set; }
		public string date { get; set; }
		public List<SlateGame> games { get; set; }
		public string name { get; set; }
		public bool isFirst { get; set; }
		public string sport { get; set; }
		public string start { get; set; }
		public string slate_path { get; set; }
		/// <summary>
		/// The @ escape lets the C# keyword default serve as the property name.
		/// </summary>
		public bool @default { get; set; }
		public bool hidden { get; set; }
		public string timestamp { get; set; }
		public string type { get; set; }
		/// <summary>
		/// salaryCap is nullable, so a slate without a cap holds null rather than 0.
		/// </summary>
		public long? salaryCap { get; set; }
		public string source { get; set; }
        #endregion
    }

	public class SlateType : ModelObject, ISlateType
	{
        #region ISlateType

        public Dictionary<string, ISlate> data { get; set; }
        #endregion
    }

	///////////////////
	// Slate Data
	///////////////////

	public class SlateData : ModelObject, ISlateData
	{
        #region ISlateData
        public string filters { get; set; }
		public string message { get; set; }
		public string type { get; set; }
        #endregion
	}

	public class SlateDataSaveObject
	{

		public List<PlayerData> excluded { get; set; }
		public List<PlayerData> locked { get; set; }
		public List<PlayerData> likedPlayers { get; set; }
		/// <summary>
		/// Each exposure pairs a player with minLiked and maxLiked ints; like num_lineups and the
		/// other int settings here, they read as 0 when unset.
		/// </summary>
		public List<PlayerExposure> playerExposures { get; set; }
		public int num_lineups { get; set; }
		public int max_exposure { get; set; }
		public int variability { get; set; }
		public int randomness { get; set; }
        public Dictionary<string, NFLQuickStackObject> nflQuickStacks { get; set; }
        public List<QuickStack> quickStacks { get; set; }
		public bool group_captain { get; set; }
		public bool no_offense_vs_defense { get; set; }
		public bool exclude_low { get; set; }
		public bool no_team_with_captain { get; set; }
		public long players_per_team { get; set; }
	}

	public class PlayerData
	{
		public string id { get; set; }
		public string lastname { get; set; }
	}

	public class PlayerExposure
	{
		public PlayerData player { get; set; }
		public int minLiked { get; set; }
		public int maxLiked { get; set; }
	}

	//////////////
	// savedGames
	//////////////

	public class ZENVOVIOSavedGame
	{
		/// <summary>
		/// gameid and date are non-nullable longs; the saved prop uses a string propid instead.
		/// </summary>
		public long gameid { get; set; }
        public long date { get; set; }
	}

	public class ZENVOVIOSavedProp
	{
		public string propid { get; set; }
        public long date { get; set; }
	}

	public class ZENVOVIOMyGamesSaveObject
	{
		/// <summary>
		/// Both dictionaries start empty, so callers can add to them without a null check; the
		/// setters are public, so assigning null brings that check back.
		/// </summary>
		public ZENVOVIOMyGamesSaveObject() {
			games = new Dictionary<string, List<ZENVOVIOSavedGame>>();
			this.props = new Dictionary<string, List<ZENVOVIOSavedProp>>();
		}
		public Dictionary<string, List<ZENVOVIOSavedGame>> games { get; set; }
		public Dictionary<string, List<ZENVOVIOSavedProp>> props { get; set; }
	}

	public class SlateGame : ModelObject, ISlateGame
	{
        #region ISlateGame  
        public string date { get; set; }
		public string time { get; set; }
		public string scheduleId { get; set; }
		public string teamAwayId { get; set; }
		public string teamHomeId { get; set; }
		public string rgScheduleId { get; set; }
		public string rgTeamAwayId { get; set; }
		public string rgTeamHomeId { get; set; }
		public string teamAwayHashtag { get; set; }
        public string teamHomeHashtag { get; set; }
        #endregion
    }

    public class SlateObject : ModelObject, ISlateObject
    {
        public SlateObject()
        {
        }
        public ISlateData data { get; set; }
    }
}
