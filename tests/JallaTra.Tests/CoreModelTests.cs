/*
 * Unit checks of the core models with no device. A site turns a JSON map of positions into slots
 * for each sport. A team orders its lineup and picks out the player with no order as its pitcher.
 * A game-team view model reads the other side and its own Vegas total from the game. Helper P
 * builds lineup players with status "C" unless it is given another status.
 */
using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JallaTra.Tests
{
    public class CoreModelTests
    {
        [Fact]
        public void SiteBuildsSlotsFromArrayAndObjectPositions()
        {
            // The mlb object mixes three value kinds to show how each becomes a slot: an array of
            // options, one string, and a number that fits neither.
            var positions = JObject.Parse(@"{
                ""nfl"": [""QB"", ""RB"", ""WR""],
                ""mlb"": { ""UTIL"": [""1B"", ""2B"", ""OF""], ""P"": ""SP"", ""BAD"": 5 }
            }");

            var site = new Site(Name: "DraftKings", positions: positions);

            Assert.Equal(new[] { "QB", "RB", "WR" }, site.slots["nfl"].Select(s => s.posName));
            Assert.All(site.slots["nfl"], s => Assert.Equal(new[] { s.posName }, s.posOpts));

            var mlb = site.slots["mlb"];
            Assert.Equal(3, mlb.Count);
            Assert.Equal("UTIL", mlb[0].posName);
            Assert.Equal(new[] { "1B", "2B", "OF" }, mlb[0].posOpts);
            Assert.Equal("SP", mlb[1].posName);
            Assert.Equal(new[] { "SP" }, mlb[1].posOpts);
            // The numeric BAD entry still yields a slot, with a null name and no options, so mlb
            // counts 3 slots.
            Assert.Null(mlb[2].posName);
            Assert.Empty(mlb[2].posOpts);
        }

        [Fact]
        public void SiteWithoutPositionsHasNoSlots()
        {
            Assert.Empty(new Site("FanDuel").slots);
        }

        static LineupPlayer P(string first, string last, int? order, string status = "C") =>
            new LineupPlayer { Order = order, Status = status, Player = new Player { FirstName = first, LastName = last } };

        [Fact]
        public void TeamOrdersLineupAndFindsPitcher()
        {
            // The orders given are 3, null, 1 and 2. The ordered lineup keeps the three numbered
            // players sorted 1, 2, 3, and the player with the null order is the expected Pitcher.
            var team = new Team(new List<LineupPlayer> { P("Cal", "Third", 3), P("Max", "Ace", null), P("Ann", "First", 1), P("Bo", "Second", 2) });

            Assert.Equal(new[] { "First", "Second", "Third" }, team.OrderedLineupPlayers.Select(p => p.Player.LastName));
            Assert.Equal("Ace", team.Pitcher.Player.LastName);
            Assert.True(team.HasLineup);
            Assert.False(team.IsUnconfirmed);

            // Setting LineupPlayers after construction re-derives every property. A lone player
            // with status "B" makes the team unconfirmed, and there is no pitcher because no
            // player has a null order.
            team.LineupPlayers = new List<ILineupPlayer> { P("Ann", "First", 1, "B") };
            Assert.True(team.IsUnconfirmed);
            Assert.False(team.HasLineup);
            Assert.Null(team.Pitcher);
        }

        [Fact]
        public void TeamWithoutLineupIsEmpty()
        {
            var team = new Team(null);
            Assert.Empty(team.OrderedLineupPlayers);
            Assert.False(team.IsUnconfirmed);
        }

        [Fact]
        public void GameTeamViewModelSeesTheOtherSide()
        {
            var home = new Team(new List<LineupPlayer> { P("Home", "Pitcher", null) }) { SportId = 3 };
            var away = new Team(new List<LineupPlayer> { P("Visiting", "Arm", null) }) { SportId = 3 };
            var game = new Game { TeamHome = home, TeamAway = away, HomeVegas = 4.5, AwayVegas = 3.5 };

            var homeView = new GameTeamViewModel(game, home);
            Assert.True(homeView.HasInitialized);
            Assert.True(homeView.IsHomeTeam);
            Assert.Same(away, homeView.OpposingTeam);
            // The short name is the first name's initial, a dot and the last name, so "Visiting
            // Arm" gives "V. Arm".
            Assert.Equal("V. Arm", homeView.OpposingPitcherShortName);
            // RunTotal comes from the viewed team's own side of the game: HomeVegas 4.5 for the
            // home view, AwayVegas 3.5 for the away view.
            Assert.Equal(4.5, homeView.RunTotal);
            Assert.Equal(3, homeView.SportId);

            var awayView = new GameTeamViewModel(game, away);
            Assert.False(awayView.IsHomeTeam);
            Assert.Same(home, awayView.OpposingTeam);
            Assert.Equal("H. Pitcher", awayView.OpposingPitcherShortName);
            Assert.Equal(3.5, awayView.RunTotal);
        }

        [Fact]
        public void GameTeamViewModelWithoutGameStaysUninitialized()
        {
            var view = new GameTeamViewModel(null, new Team(null));
            Assert.False(view.HasInitialized);
            Assert.Null(view.OpposingTeam);
        }
    }
}
