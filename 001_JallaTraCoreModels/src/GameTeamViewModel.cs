namespace JallaTra.Core.Models
{
    /// <summary>
    /// Team model. This is to show views of each of the teams
    /// </summary>
    public class GameTeamViewModel : ViewModel, IGameTeamViewModel
    {

        protected IGame _Game;
        protected ITeam _Team;
        protected long _SportId;
        protected  double? _RunTotal;
        protected ITeam _OpposingTeam;
        protected ILineupPlayer _OpposingPitcher;
        protected string _OpposingPitcherShortName;
        protected bool _IsHomeTeam;

        /// <summary>
        /// Gets the game.
        /// </summary>
        /// <value>The game.</value>
        public IGame Game
        {
            get
            {
                return _Game;
            }
        }

        /// <summary>
        /// Gets the team.
        /// </summary>
        /// <value>The team.</value>
        public ITeam Team
        {
            get
            {
                return _Team;
            }
        }

        /// <summary>
        /// Gets the sport identifier.
        /// </summary>
        /// <value>The sport identifier.</value>
        public long SportId
        {
            get
            {
                return _SportId;
            }
        }

        /// <summary>
        /// Gets the run total.
        /// </summary>
        /// <value>The run total.</value>
        public double? RunTotal
        {
            get
            {
                return _RunTotal;
            }
        }

        /// <summary>
        /// Gets the opposing team.
        /// </summary>
        /// <value>The opposing team.</value>
        public ITeam OpposingTeam
        {
            get
            {
                return _OpposingTeam;
            }
        }

        /// <summary>
        /// Gets the opposing pitcher.
        /// </summary>
        /// <value>The opposing pitcher.</value>
        public ILineupPlayer OpposingPitcher
        {
            get
            {
                return _OpposingPitcher;
            }
        }

        /// <summary>
        /// Gets the name of the opposing pitcher short.
        /// </summary>
        /// <value>The name of the opposing pitcher short.</value>
        public string OpposingPitcherShortName
        {
            get
            {
                return _OpposingPitcherShortName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is home team.
        /// </summary>
        /// <value><c>true</c> if this instance is home team; otherwise, <c>false</c>.</value>
        public bool IsHomeTeam
        {
            get
            {
                return _IsHomeTeam;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JallaTra.Core.Models.GameTeamViewModel"/> class.
        /// </summary>
        /// <param name="game">Game.</param>
        /// <param name="team">Team.</param>
        public GameTeamViewModel(IGame game, ITeam team)
        {
            this._Game = game;
            this._Team = team;

            // This setup runs only once. The getters just return the stored fields, so later
            // changes to the game or team are not picked up.
            CommonInitialize();
        }

        /// <summary>
        /// Commons the initialize.
        /// </summary>
        void CommonInitialize()
        {
            // If the game or team is missing, HasInitialized stays false and every derived field
            // keeps its default: 0, null or false.
            if (_Game == null || _Team == null)
            {
                return;
            }

            _SportId = Team.SportId;

            // Both sides are interface types, so == compares references. A copy of the home team
            // that looks equal still counts as away.
            _IsHomeTeam = Team == Game.TeamHome;

            // IsHomeTeam must be set before this line. The run total and the opposing team are
            // both chosen from it.
            _RunTotal = IsHomeTeam ? Game.HomeVegas : Game.AwayVegas;

            _OpposingTeam = IsHomeTeam ? Game.TeamAway : Game.TeamHome;

            // The opposing pitcher is the first player in the opposing lineup who has no Order. It
            // is null when every player has one.
            _OpposingPitcher = OpposingTeam.Pitcher;
            // The short name is set only when a player is present. Otherwise it stays null.
            if (OpposingPitcher?.Player != null)
            {
                _OpposingPitcherShortName = ShortName(OpposingPitcher.Player.FirstName, OpposingPitcher.Player.LastName);
            }

            HasInitialized = true;
        }

        /// <summary>
        /// Shorts the name.
        /// </summary>
        /// <returns>The name.</returns>
        /// <param name="firstName">First name.</param>
        /// <param name="lastName">Last name.</param>
        static string ShortName(string firstName, string lastName)
        {
            // ("Sam", "Cole") gives "S. Cole". A null or empty first name returns the last name
            // unchanged, and that may itself be null.
            return string.IsNullOrEmpty(firstName) ? lastName : string.Format("{0}. {1}", firstName[0], lastName);
        }
    }
}
