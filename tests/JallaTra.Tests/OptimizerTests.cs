/*
 * Checks the optimizer end to end. The core manager writes its request, the test posts it to the
 * optimizer service and reads back the lineups, then compares them with rules computed over an
 * eight-player pool. The Player and Manager helpers come from LineupRuleTests, and Players maps a
 * returned lineup's ids back to Pool entries. Some tests tune the manager's cap, exposure and
 * per-team limits before optimizing, and parseLineup is run on both a found lineup and an empty
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using JallaTra.Core.Models;
using Newtonsoft.Json;
using Xunit;
using static JallaTra.Tests.LineupRuleTests;

namespace JallaTra.Tests
{
    /// <summary>
    /// The optimizer's rules, through the request the core writes (formatOptimal) and the service stand-in's optimizer
    /// (QB, FLEX (RB/WR), RB, RB under a 20000 cap).
    /// </summary>
    public class OptimizerTests
    {
        /// <summary>
        /// Eight players: two QB, four RB and two WR, four of them given the extra DEN team
        /// arguments. The lock and exclusion test uses Pool indexes directly.
        /// </summary>
        static readonly Projection[] Pool =
        {
            Player("qb1", "QB", 7000, 22), Player("qb2", "QB", 5500, 18, "DEN", 7),
            Player("rb1", "RB", 6500, 17), Player("rb2", "RB", 6000, 16, "DEN", 7), Player("rb3", "RB", 4500, 11),
            Player("rb4", "RB", 3500, 9, "DEN", 7), Player("wr1", "WR", 6200, 15), Player("wr2", "WR", 4000, 12, "DEN", 7),
        };

        /// <summary>
        /// Deserializes the request JSON that formatOptimal builds for sport 1 on site 20 so the
        /// test can alter it. Passing built replaces the request's lineups and asks only for the
        /// rest: lineups 4 with two built sets outputCount to 4 - 2 = 2. The call blocks on .Result
        /// and returns the lineups list from the reply.
        /// </summary>
        static List<LBLineups> Optimize(JallaTra.Core.Data.LHQManager manager, int randomness = 0, int lineups = 1, bool multi = false, List<LBLineups> built = null)
        {
            var request = JsonConvert.DeserializeObject<LBObject>(
                manager.formatOptimal(new Sport { Id = 1, Hashtag = "nfl" }, new Site("DraftKings", "dk") { Id = 20 }, randomness, lineups, multi));
            if (built != null)
            {
                request.lineups = built;
                request.outputCount = lineups - built.Count;
            }
            using var http = new HttpClient();
            var response = http.PostAsync("https://api-p.fantasy-data.example/lhqx/optimizer",
                new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json")).Result;
            return JsonConvert.DeserializeObject<LBResult>(response.Content.ReadAsStringAsync().Result).lineups;
        }

        /// <summary>
        /// Single throws if a returned id is missing from Pool or matches more than one entry, so a
        /// lineup naming an unknown player fails the test.
        /// </summary>
        static IEnumerable<Projection> Players(LBLineups lineup) => lineup.positions.Select(pos => Pool.Single(p => p.player.id == pos.player));

        [Fact]
        public void TheBestLineupFillsEverySlotUnderTheCapWithTheHighestProjection()
        {
            var lineup = Optimize(Manager(Pool)).Single();

            Assert.Equal(new[] { "QB", "FLEX", "RB", "RB" }, lineup.positions.Select(p => p.posName));
            Assert.True(lineup.salary <= 20000);
            Assert.Equal(Players(lineup).Sum(p => p.schedule.GetSite(20).salary), lineup.salary);
            // Brute force over every QB, non-QB flex and RB pair made of four distinct players
            // within 20000, taking the highest projection sum. The optimizer's projPts must equal
            // it to two decimals.
            var best = (from qb in Pool.Where(p => p.player.position == "QB")
                        from flex in Pool.Where(p => p.player.position != "QB")
                        from rbA in Pool.Where(p => p.player.position == "RB")
                        from rbB in Pool.Where(p => p.player.position == "RB")
                        let team = new[] { qb, flex, rbA, rbB }
                        where team.Distinct().Count() == 4 && team.Sum(p => p.schedule.GetSite(20).salary) <= 20000
                        select team.Sum(p => p.fpts)).Max();
            Assert.Equal(best, lineup.projPts, 2);

            var manager = Manager(Pool);
            // Parsing the returned lineup into a fresh manager fills the slots in the same order
            // and counts all four players as locked.
            Assert.True(manager.parseLineup(JsonConvert.SerializeObject(new LBResult { lineups = new List<LBLineups> { lineup } })));
            Assert.Equal(lineup.positions.Select(p => p.player), manager.current_slots.Select(s => s.proj.player.id));
            Assert.Equal(4, manager.lockedPlayers.Count);
        }

        [Fact]
        public void LocksAreKeptAndExclusionsAndExcludedTeamsLeftOut()
        {
            var manager = Manager(Pool);
            // Locks Pool[5] and excludes Pool[2] before optimizing.
            manager.addPlayer(Pool[5]);
            manager.excludePlayer(Pool[2]);

            var players = Players(Optimize(manager).Single()).ToList();
            Assert.Contains(Pool[5], players);
            Assert.DoesNotContain(Pool[2], players);
            // Marking KC as excluded leaves only players whose team reads DEN in the next lineup.
            manager.updateTeam("KC", true);
            Assert.True(manager.checkTeam("KC"));
            Assert.All(Players(Optimize(manager).Single()), p => Assert.Equal("DEN", p.getTeamHashTag()));
        }

        [Fact]
        public void RandomnessSpreadsTheProjectionsIntoDifferentLineups()
        {
            var manager = Manager(Pool);
            // Runs eight times at randomness 100. Each lineup is reduced to its sorted player ids
            // so slot order does not count, and at least two different sets must come back.
            var lineups = Enumerable.Range(0, 8).Select(_ => string.Join(",", Optimize(manager, randomness: 100).Single().positions.Select(p => p.player).OrderBy(id => id)));
            Assert.True(lineups.Distinct().Count() > 1);
        }

        [Fact]
        public void ManyLineupsDifferByTheUniquePlayersAndKeepExposureAndPlayersPerTeam()
        {
            var manager = Manager(Pool);
            // Cap 30000, variability 2, at most 3 per team and 75% exposure. With four lineups a
            // player may appear in at most 3 of them, and any two lineups may share at most 2
            // players.
            manager.currentSlate.salaryCap = 30000;
            manager.variability = 2;
            manager.players_per_team = 3;
            manager.max_exposure = 75;
            manager.setMaxExposure();

            var first = Optimize(manager, lineups: 4, multi: true);
            // The second call passes the first two lineups as already built. They must come back
            // first with the same Ids, followed by the two the service adds.
            var all = Optimize(manager, lineups: 4, multi: true, built: first.Take(2).ToList());
            Assert.Equal(4, all.Count);
            Assert.Equal(first.Take(2).Select(l => l.Id), all.Take(2).Select(l => l.Id));
            var sets = all.Select(l => l.positions.Select(p => p.player).ToList()).ToList();
            for (int i = 0; i < sets.Count; i++)
            {
                for (int j = i + 1; j < sets.Count; j++)
                {
                    Assert.True(sets[i].Intersect(sets[j]).Count() <= 2);
                }
                Assert.True(Players(all[i]).GroupBy(p => p.getTeamHashTag()).All(team => team.Count() <= 3));
            }
            Assert.All(sets.SelectMany(s => s).GroupBy(id => id), player => Assert.True(player.Count() <= 3));
        }

        [Fact]
        public void AnImpossibleRequestBuildsNoLineup()
        {
            var manager = Manager(Pool);
            // Under a 12000 cap the test expects the service to return no lineup, and parseLineup
            // reports false for an empty list.
            manager.currentSlate.salaryCap = 12000;

            Assert.Empty(Optimize(manager));
            Assert.False(manager.parseLineup("{\"lineups\":[]}"));
        }
    }
}
