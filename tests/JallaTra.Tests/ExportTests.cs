/*
 * Drives a built lineup to the export and entry screens and checks what leaves the app. A shared
 * CSV is found by cutting its file path out of the printed share intent and is then read straight
 * from disk. Site pages are checked through the VIEW intents that the taps print. OptimizedLineup
 * makes the two pool changes a build needs, one lock and one exclusion, before it taps the
 * optimizer.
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
    /// Export and entry of built lineups: the CSV file and its share, FanDuel's contests, DraftKings' entries file
    /// (downloaded, rebuilt, written back) and the contest page, on the device against the service stand-in.
    /// </summary>
    public class ExportTests
    {
        static AndroidStubs.Device OptimizedLineup(int site)
        {
            var device = AppDevice.InPlayerPool(site);
            device.Run("swipe player_list[0] right");
            device.Run("swipe player_list[1] left");
            device.Run("tap optimize_button");
            return device;
        }

        /// <summary>
        /// Takes what follows the provider's /root prefix in the STREAM extra, which is a path that
        /// File.ReadAllLines can open. With no match, Groups[1].Value is an empty string and the
        /// file read throws.
        /// </summary>
        static string SharedFile(string output) =>
            Regex.Match(output, @"android\.intent\.extra\.STREAM=content://com\.jallatra\.rg_lineups_dk\.provider/root(\S+\.csv)").Groups[1].Value;

        [Fact]
        public void EnterOnDraftKingsSharesTheLineupsCsvAndOpensTheUploadPage()
        {
            using var device = OptimizedLineup(0);
            var slots = Rows(device.Run("screen"), "slot_recycler").Select(r => Text(r, "name")).ToList();
            device.Run("tap enter_contest_button");
            Assert.Contains("second_step TextView \"Go to DraftKings, login, tap on the \"Upload CSV\" button, and browse for the saved file.\"", device.Run("screen"));

            var share = device.Run("tap csv_export");
            Assert.Contains("intent: android.intent.action.SEND text/comma_separated_values/csv", share);
            var file = SharedFile(share);
            Assert.Matches(@"/Documents/DraftKings_\d\d_\d\d_NFL_\d\d_\d\d[AP]M\.csv$", file);
            var lines = File.ReadAllLines(file);
            // The file holds one header of nine positions, then one row for the single lineup.
            // That row has nine five-digit ids starting with 3, all different, so no player fills
            // two slots.
            Assert.Equal("QB,RB,RB,WR,WR,WR,TE,FLEX,DST", lines[0]);
            Assert.Equal(2, lines.Length);
            Assert.All(lines[1].Split(','), id => Assert.Matches(@"^3\d{4}$", id));
            Assert.Equal(9, lines[1].Split(',').Distinct().Count());
            Assert.Contains("intent: android.intent.action.VIEW https://www.draftkings.com/lineup/upload", device.Run("tap enter_on_site"));
        }

        [Fact]
        public void EnterOnFanDuelListsSortsAndSearchesTheContestsAndEntersOne()
        {
            using var device = OptimizedLineup(1);
            device.Run("tap enter_contest_button");
            var contests = Rows(device.Run("screen"), "recyclerView");
            Assert.Equal(8, contests.Count);

            double Fee(string row) => double.Parse(Text(row, "price_value_tv").TrimStart('$'));
            // Sort 1 orders fees ascending and sort 2 descending. Sort 0 restores the default
            // order, with the Million contest first.
            device.Run("select contests_sort_spinner 1");
            var fees = Rows(device.Run("screen"), "recyclerView").Select(Fee).ToList();
            Assert.Equal(new[] { 3.0, 5, 25 }, fees);
            device.Run("select contests_sort_spinner 2");
            Assert.Equal(new[] { 25.0, 5, 3 }, Rows(device.Run("screen"), "recyclerView").Select(Fee));
            device.Run("select contests_sort_spinner 0");
            Assert.Equal("$1M Sunday NFL Million", Text(Rows(device.Run("screen"), "recyclerView")[0], "contest_title_tv"));

            // Type filter 2 leaves two contests, and the search text narrows them to the one
            // primetime duel, which is then row 0.
            device.Run("select contest_type_spinner 2");
            Assert.Equal(2, Rows(device.Run("screen"), "recyclerView").Count);
            device.Run("type contest_search_view primetime");
            var found = Rows(device.Run("screen"), "recyclerView").Single();
            Assert.Equal("$10 NFL Primetime Duel", Text(found, "contest_title_tv"));

            var enter = device.Run("tap recyclerView[0]");
            // The entry link carries the contest id and nine player ids: eight "digits," groups
            // followed by a last id.
            Assert.Matches(@"intent: android\.intent\.action\.VIEW https://www\.fanduel\.com/games/fd-nfl-main/contests/170000106/enter\?btag=YOUR_AFFILIATE_TAG&players=(\d+,){8}\d+", enter);
        }

        [Fact]
        public void ASlateWithoutContestsSaysSo()
        {
            using var device = AppDevice.OnSlateScreen(site: 1);
            device.Run("tap site_layout");
            device.Run("tap slates[1]");
            device.Run("tap getStarted");
            device.Run("swipe player_list[0] right");
            device.Run("tap optimize_button");
            device.Run("tap enter_contest_button");
            var screen = device.Run("screen");
            Assert.Contains("no_contests_text TextView \"No contests are open for this slate.\"", screen);
            Assert.Empty(Rows(screen, "recyclerView"));
        }

        [Fact]
        public void DraftKingsEntriesAreDownloadedGroupedAndWrittenBackRebuilt()
        {
            using var device = AppDevice.InPlayerPool(multi: true);
            // Opening the manage screen downloads the NFL entries file. The test then reads the
            // parsed result from the app's static manager.
            Assert.Contains("download: https://www.draftkings.com/bulkentryedit?sport=NFL -> Download/DKEntries.csv", device.Run("nav manageEntriesFragment"));
            var manager = JallaTra.Android.LHQManager.Manager;
            try
            {
            Assert.True(manager.isManage);
            // Four entries are grouped into three lineups holding 1, 2 and 1 entries. The third
            // lineup's first slot comes back locked to player 32701, with QB as both its only
            // option and its used position.
            Assert.Equal(new[] { 1, 2, 1 }, manager.enteredLineups.Select(l => l.entries.Count));
            var locked = manager.enteredLineups[2].slots[0];
            Assert.True(locked.locked);
            Assert.Equal("32701", locked.playerId);
            Assert.Equal(new[] { "QB" }, locked.positionOptions);
            Assert.Equal("QB", locked.posUsed);

            device.Run("back");
            device.Run("swipe player_list[0] left");
            device.Run("swipe player_list[0] left");
            device.Run("tap build_rules_button");
            device.Run("tap three_btn");
            device.Run("tap build_lineups");
            device.Run("tap export_btn");
            var lines = File.ReadAllLines(SharedFile(device.Run("tap csv_export")));
            // The written file keeps the downloaded layout: entry, contest name, contest id, fee,
            // the nine positions, an empty column and Instructions. The header plus four entry
            // rows gives 5 lines.
            Assert.Equal("Entry ID,Contest Name,Contest ID,Entry Fee,QB,RB,RB,WR,WR,WR,TE,FLEX,DST,,Instructions", lines[0]);
            Assert.Equal(5, lines.Length);
            Assert.StartsWith("4000000002,NFL $5 Double Up,170001001,$5,", lines[2]);
            Assert.StartsWith("4000000004,NFL $20 Sunday Special,170001002,$20,", lines[4]);
            // Rows 2 and 3 are expected to share their players from the fifth column on, as the
            // two entries of one grouped lineup.
            Assert.Equal(lines[2].Split(',').Skip(4), lines[3].Split(',').Skip(4));
            // Each entry row has four fields, then nine "Name (id)" cells with ids starting with
            // 3, and nothing after them.
            Assert.All(lines.Skip(1), line => Assert.Matches(@"^\d+,[^,]+,\d+,\$\d+(,[^,()]+ \(3\d{4}\)){9}$", line));
            Assert.Contains("intent: android.intent.action.VIEW https://www.draftkings.com/entry/upload", device.Run("tap enter_on_site"));
            }
            finally
            {
                manager.isManage = false; // the manager outlives the device here: the next app start begins without entries
            }
        }

        [Fact]
        public void TheContestPageLoadsItsUrl()
        {
            using var device = AppDevice.OnSlateScreen();
            Assert.Contains("web: https://www.fanduel.com/contests", device.Run("nav lhqContestWebview"));
            Assert.Contains("webview WebView {LHQContestWebview} https://www.fanduel.com/contests \"FanDuel\"", device.Run("screen"));
        }
    }
}
