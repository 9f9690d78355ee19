/*
 * Covers the player card, the expert pick lists and live projection updates, all through the
 * device harness and the Rows and Text helpers from LineupTests. RowOf finds a player's row index
 * in the printed pool so a test can tap that row and check it again after returning.
 * PostProjection pushes a new projection for one player to the projections service and returns the
 * reply, whose pushed count the live test reads. The live test restores the value to 17.7 in a
 * finally block.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xunit;
using static JallaTra.Tests.LineupTests;

namespace JallaTra.Tests
{
    /// <summary>
    /// The player card (news, game logs, add/remove), the expert lists of a slate and the live projections, on the
    /// device against the service stand-in.
    /// </summary>
    public class PlayerCardTests
    {
        /// <summary>
        /// Returns -1 when no row has that name. The index is used to build tap paths such as
        /// player_list[3]/name.
        /// </summary>
        static int RowOf(string screen, string name) => Rows(screen, "player_list").FindIndex(r => Text(r, "name") == name);

        /// <summary>
        /// Posts {"fpts":n} for one player of one grid. InvariantCulture keeps the decimal point a
        /// dot, so 17.7 is sent as 17.7 on any locale. Blocks on .Result.
        /// </summary>
        static string PostProjection(string grid, string playerId, double fpts)
        {
            using var http = new HttpClient();
            var response = http.PostAsync("https://api-p.fantasy-data.example/projections/" + grid + "/players/" + playerId,
                new StringContent("{\"fpts\":" + fpts.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}", Encoding.UTF8, "application/json")).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void TheCardShowsThePlayerHisNewestNewsAndGameLogsAndLocksHim()
        {
            using var device = AppDevice.InPlayerPool();
            // Position index 2 is selected before the lookup, so the returned index belongs to
            // that filtered list.
            device.Run("select position_spinner 2");
            int row = RowOf(device.Run("screen"), "Saquon Barkley");
            device.Run("tap player_list[" + row + "]/name");

            var card = device.Run("screen");
            Assert.Contains("{LHQPlayerCardFragment}", card);
            Assert.Contains("player_name TextView \"Saquon Barkley\"", card);
            Assert.Contains("team_name TextView \"PHI\"", card);
            Assert.Contains("salary TextView \"$8,500\"", card);
            Assert.Contains("news_text TextView \"Barkley was a full participant in Thursday's practice", card);

            device.Run("tap sliding_tabs[1]");
            var games = Rows(device.Run("screen"), "game_recycler").Single();
            // Game-log date lines are those whose text starts with 1. Each is parsed as a month
            // and day with a fixed year appended, and the list must run newest first.
            var dates = games.Split('\n').Where(l => l.Contains("TextView \"1")).Select(l => l.Trim()).ToList();
            Assert.Equal(dates.OrderByDescending(d => DateTime.Parse(d.Split('"')[1] + "/2026")), dates);
            Assert.Contains("TextView \"FPTS\"", device.Run("screen"));

            Assert.Contains("add_btn ImageView bg=@drawable/add", device.Run("screen"));
            // The card's add button locks the player and turns into remove, and back on the pool
            // the same row is blue. Reopening the card and tapping again unlocks him, and the row
            // returns to white.
            device.Run("tap add_btn");
            Assert.Contains("add_btn ImageView bg=@drawable/remove", device.Run("screen"));
            device.Run("back");
            Assert.Contains("bg=@color/player_added_blue", Rows(device.Run("screen"), "player_list")[row]);
            device.Run("tap player_list[" + row + "]/name");
            device.Run("tap add_btn");
            device.Run("back");
            Assert.Contains("bg=@color/white", Rows(device.Run("screen"), "player_list")[row]);
        }

        [Fact]
        public void ASlateWithExpertListsShowsTheFirstExpertsPicksThenThePoolWithTheirDots()
        {
            using var device = AppDevice.OnSlateScreen(sport: 1);
            // On this slate, build opens the expert filter page instead of the pool. The first
            // expert is preselected, and its six picks are listed with matchup, batting order,
            // weather and line details.
            device.Run("tap getStarted");
            var filters = device.Run("screen");
            Assert.Contains("{LHQFilterFragment}", filters);
            Assert.Equal(new[] { "RG", "Staff", "CVR", "User" }, Rows(filters, "expert_list").Select(r => Text(r, "expert_username")));
            Assert.Contains("current_expert TextView \"RG\"", filters);
            var picks = Rows(filters, "filter_list");
            Assert.Equal(6, picks.Count);
            var judge = picks.Single(r => Text(r, "name") == "A. Judge");
            Assert.Contains("opposing_pitcer TextView \"Crochet (L)\"", judge);
            Assert.Contains("batting_order TextView \"Bats: 2 (R)\"", judge);
            Assert.Contains("weather_icon ImageView @drawable/icn_sunny", judge);
            Assert.Contains("vegas_line TextView \"Line: -135\"", picks.Single(r => Text(r, "name") == "G. Cole"));

            device.Run("tap continue_button");
            var pool = device.Run("screen");
            var judgeRow = Rows(pool, "player_list").Single(r => Text(r, "name") == "Aaron Judge");
            // In the pool, the picked player's row carries three circle dots and a write-up
            // indicator.
            Assert.Equal(3, judgeRow.Split('\n').Count(l => l.Contains("- View bg=@drawable/circle_no_border")));
            Assert.Contains("writeup_image_indicator ImageView", judgeRow);
        }

        [Fact]
        public void TappingAnExpertShowsTheirPicksInsteadOfTheFirstOnes()
        {
            using var device = AppDevice.OnSlateScreen(sport: 1);
            device.Run("tap getStarted");
            // Tapping an expert makes it the current expert and replaces the list with that
            // expert's picks in the order shown.
            device.Run("tap expert_list[1]");
            var staff = device.Run("screen");
            Assert.Contains("current_expert TextView \"Staff\"", staff);
            Assert.Equal(new[] { "G. Crochet", "A. Judge", "F. Freeman", "T. Hernandez", "M. Yastrzemski" }, Rows(staff, "filter_list").Select(r => Text(r, "name")));

            // Betts takes the row Judge's confirmed batting order had: his is not confirmed.
            device.Run("tap expert_list[3]");
            // The second row's player carries no confirmed batting order marker.
            var betts = Rows(device.Run("screen"), "filter_list")[1];
            Assert.Equal("M. Betts", Text(betts, "name"));
            Assert.DoesNotContain("batting_order_confirmed", betts);

            device.Run("tap expert_list[2]");
            // The expert at index 2 has no picks, so the list is empty.
            Assert.Empty(Rows(device.Run("screen"), "filter_list"));
        }

        [Fact]
        public void APushedProjectionReSortsTheOpenPoolUntilItIsLeft()
        {
            using var device = AppDevice.InPlayerPool();
            // Sort index 1 orders the pool by projected points, so a higher pushed projection
            // moves the player to the top row.
            device.Run("select sort_spinner 1");
            try
            {
                // A pushed count of 1 shows the open pool received the update.
                Assert.Contains("\"pushed\":1", PostProjection("3372516", "2203", 41));
                var first = "";
                // Polls up to 20 waits for the re-sort and stops as soon as the expected player
                // tops the list; his row must then show 41.00.
                for (int i = 0; i < 20 && first != "A.J. Brown"; i++)
                {
                    device.Run("wait");
                    first = Text(Rows(device.Run("screen"), "player_list")[0], "name");
                }
                Assert.Equal("A.J. Brown", first);
                Assert.Equal("41.00", Text(Rows(device.Run("screen"), "player_list")[0], "projected_points_value"));

                device.Run("back");
                Assert.Contains("{LHQSlateSelectFragment}", device.Run("screen"));
                var pushed = "";
                // After the pool is left, the test keeps posting until the reply's pushed count
                // drops to 0. Posting 17.7 each time also puts the value back.
                for (int i = 0; i < 20 && !pushed.Contains("\"pushed\":0"); i++)
                {
                    device.Run("wait");
                    pushed = PostProjection("3372516", "2203", 17.7);
                }
                Assert.Contains("\"pushed\":0", pushed);
            }
            finally
            {
                // Runs even when an assertion fails, so the player's projection ends at 17.7 for
                // other tests.
                PostProjection("3372516", "2203", 17.7);
            }
        }
    }
}
