/*
 * Exercises the core lineup manager with no device. Player makes a projection on the KC–DEN game,
 * priced under site key "20", and Manager wraps a pool in a four-slot roster with a 20000 cap.
 * Adding a player both locks and seats him, and excluding him unlocks him and frees his seat.
 * Adding him again reverses this. Salary, zero-projection pruning, live updates and expert filters
 * are all checked against that shared state.
 */
using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Models;
using Xunit;
using CoreLHQManager = JallaTra.Core.Data.LHQManager;

namespace JallaTra.Tests
{
    /// <summary>The lineup builder's rules in the core: slots by position, the cap, locks and exclusions.</summary>
    public class LineupRuleTests
    {
        public static Projection Player(string id, string position, long salary, double fpts, string team = "KC", long teamId = 12)
        {
            return new Projection
            {
                player = new ProjectionPlayer { id = id, first_name = "P", last_name = id, position = position, team_id = teamId.ToString() },
                schedule = new ProjectionSchedule
                {
                    team_home = new ProjectionTeam { id = 12, hashtag = "KC" },
                    team_away = new ProjectionTeam { id = 7, hashtag = "DEN" },
                    sites = new Dictionary<string, ProjectionSite> { ["20"] = new ProjectionSite { player_id = "dk" + id, position = position, salary = salary, fpts = fpts } },
                },
                fpts = fpts,
            };
        }

        /// <summary>A DraftKings-like manager: QB, RB, RB, FLEX (RB/WR) under a 20000 cap.</summary>
        public static CoreLHQManager Manager(params Projection[] players)
        {
            // Slots are listed QB, FLEX, RB, RB, so running backs fill indexes 2 and 3 before
            // FLEX.
            var manager = new CoreLHQManager(20, 1)
            {
                currentSlate = new Slate { importId = "s1", sport = "nfl", salaryCap = 20000 },
                slots = new List<LBSlots>
                {
                    new LBSlots { posName = "QB", posOpts = new List<string> { "QB" } },
                    new LBSlots { posName = "FLEX", posOpts = new List<string> { "RB", "WR" } },
                    new LBSlots { posName = "RB", posOpts = new List<string> { "RB" } },
                    new LBSlots { posName = "RB", posOpts = new List<string> { "RB" } },
                },
                optimalList = players.Cast<IProjection>().ToList(),
            };
            // This runs after the object initializer, so whatever it builds already sees the
            // slots, slate and pool set above.
            manager.setCurrentLineup(false);
            return manager;
        }

        [Fact]
        public void APlayerGoesOnlyIntoAnOpenSlotOfHisPositionTheNarrowestFirst()
        {
            var rb1 = Player("rb1", "RB", 5000, 10);
            var rb2 = Player("rb2", "RB", 5000, 10);
            var rb3 = Player("rb3", "RB", 5000, 10);
            var rb4 = Player("rb4", "RB", 5000, 10);
            var te = Player("te", "TE", 3000, 5);
            var manager = Manager(rb1, rb2, rb3, rb4, te);

            // The TE has no slot, because no slot lists TE among its options.
            Assert.False(manager.checkForSlotForPlayer(te));
            Assert.False(manager.addPlayer(te));
            Assert.True(manager.addPlayer(rb1));
            // Adding a player who is already in the lineup is refused.
            Assert.False(manager.addPlayer(rb1));
            Assert.True(manager.addPlayer(rb2));
            // rb1 and rb2 take the two RB-only slots and leave FLEX open. rb3 then goes to FLEX at
            // index 1, and rb4 finds every RB-capable slot full.
            Assert.Equal(new[] { null, null, rb1, rb2 }, manager.current_slots.Select(s => s.proj));
            Assert.True(manager.addPlayer(rb3));
            Assert.Same(rb3, manager.current_slots[1].proj);
            Assert.False(manager.checkForSlotForPlayer(rb4));
            Assert.False(manager.addPlayer(rb4));
            // lockedPlayers holds only the adds that were accepted, in the order they were made.
            Assert.Equal(new IProjection[] { rb1, rb2, rb3 }, manager.lockedPlayers);
        }

        [Fact]
        public void RemainingAndAverageSalaryFollowTheFilledSlotsAndCanGoBelowZero()
        {
            var qb = Player("qb", "QB", 8000, 20);
            var rb1 = Player("rb1", "RB", 7000, 15);
            var rb2 = Player("rb2", "RB", 6500, 15);
            var manager = Manager(qb, rb1, rb2);
            Assert.Equal(20000, manager.salaryTotal);
            // Before any pick, 20000 spread over 4 open slots gives 5000 each.
            Assert.Equal(5000, manager.avgRemaining);

            manager.addPlayer(qb);
            // After the QB at 8000, 12000 is left over 3 open slots, which is 4000 each.
            Assert.Equal(12000, manager.salaryRemaining);
            Assert.Equal(4000, manager.avgRemaining);
            manager.addPlayer(rb1);
            manager.addPlayer(rb2);
            // The cap does not refuse the adds: 12000 minus 7000 minus 6500 gives -1500.
            Assert.Equal(-1500, manager.salaryRemaining);

            manager.removePlayer(rb1);
            // Removing rb1 gives back 7000, leaving 5500 over 2 open slots, which is 2750 each.
            Assert.Equal(5500, manager.salaryRemaining);
            Assert.Equal(2750, manager.avgRemaining);
            manager.clearLineup();
            Assert.Equal(20000, manager.salaryRemaining);
            Assert.Empty(manager.lockedPlayers);
        }

        [Fact]
        public void ExcludingALockedPlayerFreesHisSlotAndLockingIncludesHimAgain()
        {
            var qb = Player("qb", "QB", 8000, 20);
            var manager = Manager(qb);
            manager.addPlayer(qb);

            manager.excludePlayer(qb);
            // Excluding the same player twice leaves a single entry.
            manager.excludePlayer(qb);
            Assert.Equal(new IProjection[] { qb }, manager.excludedPlayers);
            Assert.Empty(manager.lockedPlayers);
            Assert.Null(manager.current_slots[0].proj);

            // addPlayer on an excluded player takes him off the excluded list and seats him back
            // in the QB slot.
            manager.addPlayer(qb);
            Assert.Empty(manager.excludedPlayers);
            Assert.Same(qb, manager.current_slots[0].proj);
        }

        [Fact]
        public void ZeroProjectionsLeaveThePoolButLockedPlayersStay()
        {
            var hurt = Player("hurt", "RB", 3000, 0);
            var lockedHurt = Player("lockedHurt", "QB", 3000, 0);
            var fine = Player("fine", "RB", 3000, 8);
            var manager = Manager(hurt, lockedHurt, fine);
            manager.addPlayer(lockedHurt);

            manager.RemoveZeroProjections();
            // Only hurt leaves the pool. lockedHurt also projects 0 but stays because he is
            // locked, and the pool keeps its order.
            Assert.Equal(new IProjection[] { lockedHurt, fine }, manager.optimalList);
        }

        [Fact]
        public void LiveUpdatesReplaceThePlayerEverywhereRemovalsLeaveTheLineupAddsJoin()
        {
            var qb = Player("qb", "QB", 8000, 20);
            var rb = Player("rb", "RB", 6000, 12);
            var manager = Manager(qb, rb);
            manager.addPlayer(qb);
            manager.addPlayer(rb);
            qb.maxLiked = 40;
            manager.filterLists = new List<List<IProjection>> { new List<IProjection> { qb } };
            var newQb = Player("qb", "QB", 8000, 31);
            var added = Player("wr", "WR", 4000, 9);

            // Updates are keyed by player id. newQb replaces qb in the pool, the locked list and
            // the slot, and it takes over the maxLiked 40 and the place in filter 0, even though
            // that list holds the old object. The removal takes rb out of both pool and lineup,
            // and the add goes to the end of the pool.
            manager.updateProjections(new ProjectionSocketRoot
            {
                updates = new Dictionary<string, Projection> { ["qb"] = newQb },
                removals = new Dictionary<string, Projection> { ["rb"] = rb },
                adds = new Dictionary<string, Projection> { ["wr"] = added },
            });

            Assert.Equal(new IProjection[] { newQb, added }, manager.optimalList);
            Assert.Equal(new IProjection[] { newQb }, manager.lockedPlayers);
            Assert.Same(newQb, manager.current_slots[0].proj);
            Assert.DoesNotContain(manager.current_slots, slot => slot.proj == rb);
            Assert.Equal(40, newQb.maxLiked);
            Assert.True(manager.isProjectionInFilter(newQb, 0));
        }

        [Fact]
        public void OnlyTheExpertsPicksStayInThePoolWithTheLockedPlayers()
        {
            var picked = Player("picked", "RB", 5000, 10);
            var locked = Player("locked", "QB", 7000, 20);
            var other = Player("other", "RB", 4000, 8);
            var manager = Manager(picked, locked, other);
            manager.filterLists = new List<List<IProjection>> { new List<IProjection>(), new List<IProjection> { picked } };
            manager.addPlayer(locked);

            // Filter 0 is empty and filter 1 holds picked. Index 2 is past the end of filterLists
            // and gives false rather than throwing.
            Assert.True(manager.isProjectionInFilter(picked, 1));
            Assert.False(manager.isProjectionInFilter(picked, 0));
            Assert.False(manager.isProjectionInFilter(picked, 2));
            manager.excludeAllExceptFilters();
            // Only other is excluded: picked stays because it is in a filter, and locked stays
            // because it is locked.
            Assert.Equal(new IProjection[] { other }, manager.excludedPlayers);
        }
    }
}
