/*
 * Drives the slate screen, the player pool and the lineup slots through a device that takes text
 * commands and returns printed screens, then asserts on that text. Rows, Children and Text cut the
 * printed widget tree into blocks by indentation and pull quoted widget text out of them. Number
 * turns printed money and percent text into doubles. The helpers are public static so other test
 * classes can import them. Most tests start from the AppDevice entry points that already sit on
 * the slate screen or inside the player pool, and every test holds its device in a using so it is
 * disposed at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace JallaTra.Tests
{
    /// <summary>
    /// The slate screen, the player pool and the lineup slots of LineupHQ, driven on the device against the service
    /// stand-in's slates (DraftKings NFL: Main and Afternoon; FanDuel NFL: Main; DraftKings NBA: none).
    /// </summary>
    public class LineupTests
    {
        /// <summary>The printed rows of a list (or children of a layout), each with the lines under it.</summary>
        public static List<string> Rows(string screen, string list)
        {
            // A row starts at a line made of spaces, the list id, an index in brackets and a
            // space, and it takes in every following line indented deeper than that start. For "
            // gridview[0] View" followed by "    gameview TextView ..." and then "  gridview[1]
            // ...", the first block holds two lines and the second row starts fresh. A list that
            // is not on the screen gives an empty list.
            var rows = new List<string>();
            var lines = screen.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                // Regex.Escape keeps an id that contains regex characters literal. Requiring "[n]
                // " right after the id stops an id that is only a prefix of a longer id from
                // matching, so "slot" does not match "slot_recycler[0]".
                var match = Regex.Match(lines[i], @"^( *)" + Regex.Escape(list) + @"\[\d+\] ");
                if (!match.Success)
                {
                    continue;
                }
                int indent = match.Groups[1].Length;
                var block = new List<string> { lines[i] };
                // The block ends at the first line whose leading spaces are not more than the
                // row's, which includes the next row at the same depth and any blank line. ++i
                // consumes the taken lines so the outer loop does not test them again.
                while (i + 1 < lines.Length && lines[i + 1].Length - lines[i + 1].TrimStart().Length > indent)
                {
                    block.Add(lines[++i]);
                }
                rows.Add(string.Join("\n", block));
            }
            return rows;
        }

        /// <summary>The printed children of a layout (each with the lines under it).</summary>
        public static List<string> Children(string screen, string id)
        {
            var lines = screen.Split('\n');
            // Only the first line that starts with the id followed by a space is treated as the
            // layout; if no line matches, the result is empty.
            int at = Array.FindIndex(lines, l => Regex.IsMatch(l, @"^ *" + Regex.Escape(id) + " "));
            var children = new List<string>();
            if (at < 0)
            {
                return children;
            }
            // Children sit exactly two spaces deeper than the layout line. Lines deeper still are
            // appended to the child above them, and the scan stops at the first line shallower
            // than the child depth.
            int indent = lines[at].Length - lines[at].TrimStart().Length + 2;
            for (int i = at + 1; i < lines.Length && lines[i].Length - lines[i].TrimStart().Length >= indent; i++)
            {
                if (lines[i].Length - lines[i].TrimStart().Length == indent)
                {
                    children.Add(lines[i]);
                }
                else
                {
                    children[children.Count - 1] += "\n" + lines[i];
                }
            }
            return children;
        }

        /// <summary>
        /// Returns the quoted text of the first place where the id is followed by a widget type and
        /// a quoted string, so name TextView "X" gives X. With no match it returns an empty string.
        /// The id is used as a regex fragment without escaping.
        /// </summary>
        public static string Text(string block, string id) => Regex.Match(block, id + @" \w+ ""([^""]*)""").Groups[1].Value;

        /// <summary>
        /// Strips dollar signs, thousands commas and a trailing percent, so "$8,500" reads 8500 and
        /// "12.5%" reads 12.5. InvariantCulture keeps the dot as the decimal separator whatever the
        /// machine's locale. Any other text makes double.Parse throw.
        /// </summary>
        static double Number(string text) => double.Parse(text.Replace("$", "").Replace(",", "").TrimEnd('%'), System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void SlateScreenShowsTheSlateAndItsGamesAndSwitchesSlates()
        {
            using var device = AppDevice.OnSlateScreen();
            var screen = device.Run("screen");
            Assert.Contains("site_sport_name TextView \"DRAFTKINGS / NFL\"", screen);
            Assert.Contains("current_slate_name TextView \"MAIN\"", screen);
            // The default slate prints four game rows in its grid.
            Assert.Equal(4, Rows(screen, "gridview").Count);
            Assert.Contains("gameview TextView \"DEN @ KC\"", screen);

            // Tapping the site header opens the slate chooser, where slates[1] is the second
            // entry. After the switch the header prints that slate's name in upper case and the
            // grid holds its games in the order shown.
            device.Run("tap site_layout");
            var chooser = device.Run("screen");
            Assert.Contains("- TextView \"Main\"", chooser);
            Assert.Contains("- TextView \"Afternoon\"", chooser);
            device.Run("tap slates[1]");

            screen = device.Run("screen");
            Assert.Contains("current_slate_name TextView \"AFTERNOON\"", screen);
            Assert.Equal(new[] { "DAL @ PHI", "SEA @ SF" }, Rows(screen, "gridview").Select(r => Text(r, "gameview")));
            Assert.Contains("getStarted Button \"BUILD LINEUP\"", screen);
        }

        [Fact]
        public void SportWithoutASlateSaysCheckBackLaterAndHidesBuild()
        {
            using var device = AppDevice.Start();
            AppDevice.LogIn(device, "demo", "lineups123");
            // Logs in, then picks the first site spinner entry and the third sport row before
            // opening the slate screen. That pick has no slate, so navigation reports the notice
            // dialog and the build button is left off the screen.
            device.Run("select site_select_spinner_menu_item 0");
            device.Run("tap myListView[2]");
            device.Run("dialog Ok");

            var output = device.Run("nav lhqSlateSelectFragment");
            Assert.Contains("dialog: Check Back Later — Content for this sport/site is currently unavailable. During the NBA season", output);
            Assert.DoesNotContain("getStarted", device.Run("screen"));
        }

        [Fact]
        public void BuildAsksForAReviewAndOpensThePlayerPoolWithoutZeroProjections()
        {
            using var device = AppDevice.OnSlateScreen();
            AppDevice.LeaveAndReturn(device);
            var output = device.Run("tap getStarted");
            Assert.Contains("store review: not supported", output);
            // Assert.Single on the regex matches fails if the build-click analytics event is
            // logged zero times or more than once for a single tap, even after leaving and
            // returning to the screen.
            Assert.Single(Regex.Matches(output, "analytics: lhqx_slate_page_build_lineups_clicked"));

            var screen = device.Run("screen");
            Assert.Contains("{LHQPlayerPoolParentFragment}", screen);
            Assert.Contains("{SlotsFragment}", screen);
            var rows = Rows(screen, "player_list");
            // 46 players remain in the pool, and the two named players, whose projections the test
            // name marks as zero, are not listed.
            Assert.Equal(46, rows.Count);
            Assert.DoesNotContain(rows, r => Text(r, "name") == "Julian Hill" || Text(r, "name") == "Jalen Tolbert");
            Assert.Contains("slate_name_view TextView \"DRAFTKINGS / nfl / MAIN\"", screen);
            Assert.Contains("remaining_salary_value TextView \"50000\"", screen);
            // The average is the remaining salary over the open slots in integer math: 50000 / 9 =
            // 5555 with all nine slots empty.
            Assert.Contains("average_salary_value TextView \"5555\"", screen);
            Assert.Equal(9, Rows(screen, "slot_recycler").Count);
        }

        [Fact]
        public void PoolFiltersByPositionAndSearchAndSortsByEachCode()
        {
            using var device = AppDevice.InPlayerPool();
            // Maps a sort spinner index to the value that sort must keep in descending order.
            // Indexes 1, 2, 3 and 6 are all checked against projected points. Index 5 is left out
            // because it sorts by team name ascending, which is checked below.
            var sorts = new Dictionary<int, Func<string, double>>
            {
                [0] = r => Number(Text(r, "salary")),
                [1] = r => Number(Text(r, "projected_points_value")),
                [2] = r => Number(Text(r, "projected_points_value")),
                [3] = r => Number(Text(r, "projected_points_value")),
                [4] = r => Number(Text(r, "p_own_value")),
                [6] = r => Number(Text(r, "projected_points_value")),
            };
            var labels = new Dictionary<int, string> { [0] = "PROJ PTS", [1] = "PROJ PTS", [2] = "PT/$", [3] = "RG VAL", [4] = "PROJ PTS", [6] = "SMASH" };
            foreach (var sort in sorts)
            {
                device.Run("select sort_spinner " + sort.Key);
                var rows = Rows(device.Run("screen"), "player_list");
                var values = rows.Select(sort.Value).ToList();
                Assert.Equal(values.OrderByDescending(v => v), values);
                // Each sort also sets the label printed on the rows, and only the first row's
                // label is read.
                Assert.Equal(labels[sort.Key], Text(rows[0], "sort_type_label"));
            }
            device.Run("select sort_spinner 5");
            var teams = Rows(device.Run("screen"), "player_list").Select(r => Text(r, "team")).ToList();
            // Ordinal comparison, so team codes are compared by character code.
            Assert.Equal(teams.OrderBy(t => t, StringComparer.Ordinal), teams);

            device.Run("select position_spinner 5");
            // Distinct and OrderBy make the check independent of row order and row count: position
            // filter index 5 holds exactly RB, TE and WR players.
            var flex = Rows(device.Run("screen"), "player_list").Select(r => Text(r, "position")).Distinct().OrderBy(p => p);
            Assert.Equal(new[] { "RB", "TE", "WR" }, flex);
            // The search is typed in lower case and still matches team KC, giving four rows.
            device.Run("type search_text kc");
            var kc = Rows(device.Run("screen"), "player_list");
            Assert.Equal(4, kc.Count);
            Assert.All(kc, r => Assert.Equal("KC", Text(r, "team")));
        }

        [Fact]
        public void LockRemoveExcludeAndIncludeAgain()
        {
            using var device = AppDevice.InPlayerPool();
            var first = Rows(device.Run("screen"), "player_list")[0];
            var name = Text(first, "name");
            var salary = (long)Number(Text(first, "salary"));

            // A right swipe locks the row: it turns blue, its icon becomes remove and the player
            // fills slot row 1. The remaining salary drops by his salary, and the average spreads
            // it over the eight open slots; a salary of 8000 gives 42000 and 42000 / 8 = 5250.
            device.Run("swipe player_list[0] right");
            var screen = device.Run("screen");
            var row = Rows(screen, "player_list")[0];
            Assert.Contains("bg=@color/player_added_blue", row);
            Assert.Contains("add_remove_player_icon ImageView bg=@drawable/remove", row);
            Assert.Contains("name TextView \"" + name + "\"", Rows(screen, "slot_recycler")[1]);
            Assert.Contains("remaining_salary_value TextView \"" + (50000 - salary) + "\"", screen);
            Assert.Contains("average_salary_value TextView \"" + (50000 - salary) / 8 + "\"", screen);

            // Tapping the remove icon unlocks him and restores the full 50000.
            device.Run("tap player_list[0]/add_remove_player_icon");
            screen = device.Run("screen");
            Assert.Contains("bg=@color/white", Rows(screen, "player_list")[0]);
            Assert.Contains("remaining_salary_value TextView \"50000\"", screen);

            // A left swipe excludes him: he leaves the pool list and becomes the only row of the
            // excluded list, shown in red with an add icon.
            device.Run("swipe player_list[0] left");
            screen = device.Run("screen");
            Assert.DoesNotContain(Rows(screen, "player_list"), r => Text(r, "name") == name);
            var excluded = Rows(screen, "excluded_list").Single();
            Assert.Contains("bg=@color/player_removed_red", excluded);
            Assert.Contains("add_remove_player_icon ImageView bg=@drawable/add_dark", excluded);

            // Including him again empties the excluded list and puts him back as the pool's first
            // row.
            device.Run("tap excluded_list[0]/add_remove_player_icon");
            screen = device.Run("screen");
            Assert.Empty(Rows(screen, "excluded_list"));
            Assert.Equal(name, Text(Rows(screen, "player_list")[0], "name"));
        }

        [Fact]
        public void FullSlotsGreyOutAPositionAndTheCapAndClearShow()
        {
            using var device = AppDevice.InPlayerPool();
            // Filters by position index 1 and locks its first row. With that slot full, every
            // other row of the filter is greyed as ineligible.
            device.Run("select position_spinner 1");
            device.Run("swipe player_list[0] right");
            var qbs = Rows(device.Run("screen"), "player_list");
            Assert.All(qbs.Skip(1), r => Assert.Contains("bg=@color/player_not_eligible_gray", r));

            device.Run("select position_spinner 0");
            // Locking the first eight rows of the unfiltered pool goes over the cap. The exceeded
            // message then prints a whole dollar amount, the optimize button is hidden and the red
            // rounded frame appears.
            for (int i = 0; i < 8; i++)
            {
                device.Run("swipe player_list[" + i + "] right");
            }
            var screen = device.Run("screen");
            Assert.Matches("cap_exceeded_tv TextView \"Cap Exceeded by \\$\\d+\"", screen);
            Assert.DoesNotContain("optimize_button", screen);
            Assert.Contains("rectangle_rounded_corners_red", screen);

            // Clearing asks for confirmation first. Once confirmed nothing is locked, so a second
            // tap only shows the no-locked-players toast.
            Assert.Contains("dialog: Clear Lineup? [Clear] [Cancel]", device.Run("tap x_button"));
            device.Run("dialog Clear");
            screen = device.Run("screen");
            Assert.Contains("remaining_salary_value TextView \"50000\"", screen);
            Assert.DoesNotContain("player_added_blue", screen);
            Assert.Contains("toast: No Locked Players", device.Run("tap x_button"));
        }

        [Fact]
        public void SeeAllOpensThePoolFilteredToTheSlotsPosition()
        {
            using var device = AppDevice.InPlayerPool();
            // Slot row 6's see-all opens the pool filtered to that slot's position, with the
            // position spinner on TE at index 4.
            device.Run("tap slot_recycler[6]/see_all_view");
            var screen = device.Run("screen");
            Assert.Contains("position_spinner[4] TextView \"TE\" [selected]", screen);
            Assert.All(Rows(screen, "player_list"), r => Assert.Equal("TE", Text(r, "position")));
            // Two back presses lead from the filtered pool back to the slate screen.
            device.Run("back");
            device.Run("back");
            Assert.Contains("{LHQSlateSelectFragment}", device.Run("screen"));
        }

        [Fact]
        public void LocksAndExclusionsComeBackWithTheSlate()
        {
            // Uses a fresh directory per run so saved locks and exclusions from other runs cannot
            // leak in; both sessions in this test share it.
            var dataDir = Path.Combine(Path.GetTempPath(), "lhq-test-" + Guid.NewGuid().ToString("N"));
            string locked, excluded;
            // The first device is disposed when this block ends, after quit, and only then does
            // the second one open the same data directory.
            using (var device = AppDevice.InPlayerPool(dataDir: dataDir))
            {
                var rows = Rows(device.Run("screen"), "player_list");
                locked = Text(rows[0], "name");
                excluded = Text(rows[1], "name");
                device.Run("swipe player_list[0] right");
                device.Run("swipe player_list[1] left");
                device.Run("quit");
            }

            // A new session on the same directory must restore the lock into slot row 1 and the
            // exclusion as the single excluded row.
            using var again = AppDevice.InPlayerPool(dataDir: dataDir);
            var screen = again.Run("screen");
            Assert.Contains("name TextView \"" + locked + "\"", Rows(screen, "slot_recycler")[1]);
            Assert.Equal(excluded, Text(Rows(screen, "excluded_list").Single(), "name"));
        }
    }
}
