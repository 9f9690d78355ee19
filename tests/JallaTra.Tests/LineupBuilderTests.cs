/*
 * Runs the lineup builders end to end on the device. It covers one lineup from the optimizer or
 * the randomizer, the multi-lineup builder's rules and how they are saved with the slate, and the
 * lineups and exposure tab they produce. Rows are swiped right to lock a player and left to
 * exclude one, and with too few pool changes a toast refuses the build. Two tests start the app
 * twice on one data folder, quitting the first device, to show that the builder choice and the
 * rules come back from disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static JallaTra.Tests.LineupTests;

namespace JallaTra.Tests
{
    /// <summary>
    /// The optimizer from the lineup panel, the multi-lineup builder's rules and its N lineups with their exposures,
    /// on the device against the service stand-in's optimizer (DraftKings NFL Main).
    /// </summary>
    public class LineupBuilderTests
    {
        /// <summary>
        /// Reads each exposure row's lineup count, shown in parentheses such as "(3)", into an
        /// array in row order.
        /// </summary>
        static int[] Counts(string exposures) => Rows(exposures, "playerExposureRecyclerView")
            .Select(r => int.Parse(Text(r, "number_of_lineups").Trim('(', ')'))).ToArray();

        [Fact]
        public void OptimizeAndRandomizeFillTheLineupAroundTheLockedPlayer()
        {
            using var device = AppDevice.InPlayerPool();
            AppDevice.LeaveAndReturn(device);
            // Assert.Single over Regex.Matches counts the toast, so after the pause and resume one
            // tap must give exactly one toast.
            Assert.Single(Regex.Matches(device.Run("tap optimize_button"), "toast: Can't build without at least 2 player pool modifications"));
            Assert.Contains("toast: Can't build without at least 2 player pool modifications (lock or exclude).", device.Run("tap randomize_button"));

            var rows = Rows(device.Run("screen"), "player_list");
            var locked = Text(rows[0], "name");
            var excluded = Text(rows[1], "name");
            device.Run("swipe player_list[0] right");
            device.Run("swipe player_list[1] left");
            device.Run("tap optimize_button");

            var screen = device.Run("screen");
            var slots = Rows(screen, "slot_recycler").Select(r => Text(r, "name")).ToList();
            // Nine named slots make a full lineup. The locked player must be in it and the
            // excluded one must not, and the salary left must not be negative.
            Assert.Equal(9, slots.Count(name => name.Length > 0));
            Assert.Contains(locked, slots);
            Assert.DoesNotContain(excluded, slots);
            Assert.Contains("enter_contest_button Button \"Enter this lineup on DraftKings\"", screen);
            // A filled lineup replaces the optimize button with the enter button.
            Assert.DoesNotContain("optimize_button", screen);
            Assert.True(long.Parse(Text(screen, "remaining_salary_value")) >= 0);

            device.Run("tap x_button");
            device.Run("dialog Clear");
            device.Run("swipe player_list[0] right");
            device.Run("tap randomize_button");
            Assert.Equal(9, Rows(device.Run("screen"), "slot_recycler").Count(r => Text(r, "name").Length > 0));
        }

        [Fact]
        public void OptimizeWithoutAnyDefenseCannotMakeALineup()
        {
            using var device = AppDevice.InPlayerPool();
            device.Run("select position_spinner 6");
            // With position filter 6 chosen, row 0 is swiped left eight times, and the optimizer
            // is then expected to find no lineup that fits.
            for (int i = 0; i < 8; i++)
            {
                device.Run("swipe player_list[0] left");
            }
            Assert.Contains("toast: Unable to make a lineup with these settings. Please change your settings and try again.", device.Run("tap optimize_button"));
        }

        [Fact]
        public void TheStartScreensBuilderChoiceLastsAndLeadsToTheBuildRules()
        {
            // Both app starts below share this folder, which is what lets the second start read
            // what the first one saved.
            var dataDir = Path.Combine(Path.GetTempPath(), "lhq-test-" + Guid.NewGuid().ToString("N"));
            using (var device = AppDevice.InPlayerPool(dataDir: dataDir, multi: true))
            {
                Assert.Contains("build_rules_button Button \"BUILD RULES\"", device.Run("screen"));
                device.Run("back");
                Assert.Contains("getStarted Button \"BUILD LINEUPS\"", device.Run("screen"));
                device.Run("quit");
            }
            using var again = AppDevice.Start(dataDir);
            // After the restart the multi-lineup box is still ticked. Unticking it and opening the
            // slate again gives the single builder's "BUILD LINEUP" label.
            Assert.Contains("multi_builder_check CheckBox \"Multi-lineup builder\" [checked]", again.Run("screen"));
            again.Run("tap multi_builder_check");
            again.Run("tap myListView[0]");
            again.Run("dialog Ok");
            again.Run("nav lhqSlateSelectFragment");
            Assert.Contains("getStarted Button \"BUILD LINEUP\"", again.Run("screen"));
        }

        [Fact]
        public void BuildRulesAreSavedWithTheSlateAndPaidSourcesStayClosed()
        {
            var dataDir = Path.Combine(Path.GetTempPath(), "lhq-test-" + Guid.NewGuid().ToString("N"));
            using (var device = AppDevice.InPlayerPool(dataDir: dataDir, multi: true))
            {
                device.Run("tap build_rules_button");
                device.Run("tap teams_grid[1]");
                device.Run("tap ten_btn");
                device.Run("tap fifty_pct_exposure");
                // The custom exposure field is emptied and confirmed, and the only requirement is
                // that no crash is printed.
                device.Run("type custom_player_exposure_et ");
                Assert.DoesNotContain("crash:", device.Run("ime custom_player_exposure_et Done"));
                device.Run("tap balanced_range");
                device.Run("tap three_unique");
                device.Run("type max_players_per_team_et 3");
                device.Run("ime max_players_per_team_et Done");
                device.Run("tap primary_stacks_buttons");
                device.Run("type view[0]/wrSame 2");
                device.Run("ime view[0]/wrSame Done");
                AppDevice.LeaveAndReturn(device);
                // The paid source is refused with one toast, counted after a leave and return, and
                // the build button still reads 10 lineups.
                Assert.Single(Regex.Matches(device.Run("tap the_blitz_source"), "toast: This feature isn't available for your account."));
                Assert.Contains("build_lineups Button \"BUILD 10 LINEUPS\"", device.Run("screen"));
                device.Run("quit");
            }

            // The second start reopens the same slate from the shared folder. Every chosen rule
            // must come back selected, and the source stays on RG because the paid one was
            // refused.
            using var again = AppDevice.InPlayerPool(dataDir: dataDir, multi: true);
            again.Run("tap build_rules_button");
            var rules = again.Run("screen");
            Assert.Contains("- Button \"DEN\" bg=@drawable/build_rule_unselected", rules);
            Assert.Contains("- Button \"KC\" bg=@drawable/build_rule_selected", rules);
            Assert.Contains("ten_btn Button \"10\" bg=@drawable/build_rule_selected", rules);
            Assert.Contains("fifty_pct_exposure Button \"50%\" bg=@drawable/build_rule_selected", rules);
            Assert.Contains("balanced_range Button \"Balanced\" bg=@drawable/build_rule_selected", rules);
            Assert.Contains("three_unique Button \"3\" bg=@drawable/build_rule_selected", rules);
            Assert.Contains("max_players_per_team_et EditText \"3\"", rules);
            Assert.Contains("wrSame EditText \"2\"", rules);
            Assert.Contains("nfl_jallatra_source Button \"RG\" bg=@drawable/build_rule_selected", rules);
        }

        [Fact]
        public void AHitterQuickStackTurnedOffLeavesTheRules()
        {
            using var device = AppDevice.OnSlateScreen(sport: 1, multi: true);
            device.Run("tap getStarted");
            device.Run("tap continue_button");
            device.Run("tap build_rules_button");
            device.Run("tap five_three_btn");
            // The quick stack value 30 survives closing and reopening the rules. Tapping its
            // button again removes the field altogether.
            device.Run("type five_three_et 30");
            device.Run("ime five_three_et Done");
            device.Run("back");
            device.Run("tap build_rules_button");
            Assert.Contains("five_three_et EditText \"30\"", device.Run("screen"));

            device.Run("tap five_three_btn");
            device.Run("back");
            device.Run("tap build_rules_button");
            Assert.DoesNotContain("five_three_et", device.Run("screen"));
        }

        [Fact]
        public void TenLineupsAreBuiltUnderTheExposureLimitsAndRebuilt()
        {
            using var device = AppDevice.InPlayerPool(multi: true);
            var name = Text(Rows(device.Run("screen"), "player_list")[0], "name");
            // Sets a 30% maximum exposure on the first player. With only this change the build is
            // refused, and the output of both taps is joined because the toast can come from
            // either tap.
            device.Run("type player_list[0]/max_et 30");
            device.Run("ime player_list[0]/max_et Done");
            Assert.Contains("toast: Can't build without at least 2 player pool modifications (lock or exclude).", device.Run("tap build_rules_button") + device.Run("tap build_lineups"));
            device.Run("back");
            device.Run("swipe player_list[1] left");
            device.Run("tap build_rules_button");
            device.Run("tap ten_btn");
            device.Run("tap fifty_pct_exposure");
            device.Run("tap build_lineups");

            var lineups = device.Run("screen");
            Assert.Contains("{LHQMultiLineupParentFragment}", lineups);
            Assert.Equal(10, Rows(lineups, "multiLineupRecyclerView").Count(r => r.Contains("TextView \"Lineup ")));
            Assert.Contains("TextView \"Lineup 10: ", lineups);
            Assert.Contains("export_btn Button \"Export\"", lineups);

            device.Run("tap tabLayout[1]");
            var exposures = device.Run("screen");
            // A 50% exposure over 10 lineups caps each player at 5, and every listed player
            // appears at least once. Ten lineups of 9 players give 90 in all.
            Assert.All(Counts(exposures), count => Assert.InRange(count, 1, 5));
            Assert.Equal(90, Counts(exposures).Sum());
            var capped = Rows(exposures, "playerExposureRecyclerView").SingleOrDefault(r => Text(r, "player_name") == name);
            // The 30% cap allows the first player into at most 3 of the 10 lineups. He is absent
            // from the list if he made none.
            Assert.True(capped == null || int.Parse(Text(capped, "number_of_lineups").Trim('(', ')')) <= 3);

            device.Run("tap rebuild_btn");
            device.Run("tap tabLayout[0]");
            Assert.Contains("TextView \"Lineup 10: ", device.Run("screen"));
        }
    }
}
