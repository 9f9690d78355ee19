/*
 * Drives the second app on the same device harness: its markets home, login and logout through the
 * More tab, the web pages and file picker behind the More rows, registration, the bet slip's odds
 * and sharing, and password reset. StartParlayIQ boots the app from the other MainActivity's
 * assembly. BetSlipOf taps market rows on the home, then opens the slip tab and returns its
 * printed screen. Rows and Text come from LineupTests, and login and registration reuse
 * AppDevice's helpers.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using AndroidStubs;
using Xunit;
using static JallaTra.Tests.LineupTests;

namespace JallaTra.Tests
{
    /// <summary>
    /// ParlayIQ (002) on the device against the service stand-in: its home of parlay markets, the bet slip, the More
    /// menu with the shared login, and its own password reset.
    /// </summary>
    public class ParlayTests
    {
        static Device StartParlayIQ()
        {
            // The MainActivity's assembly selects which app the device runs, and one wait runs
            // before the device is handed back.
            var device = AppDevice.Start(app: typeof(VelriDor.Android.MainActivity).Assembly);
            device.Run("wait");
            return device;
        }

        /// <summary>Taps the home's market rows, then opens the bet slip.</summary>
        static string BetSlipOf(Device device, params int[] rows)
        {
            // Rows are tapped in the given order. A row already on the slip toggles off, and the
            // other side of a market replaces its selection, as BetSlipRules shows.
            foreach (var row in rows)
            {
                device.Run("tap recycler[" + row + "]");
            }
            device.Run("tap parlayBetSlipFragment");
            return device.Run("screen");
        }

        [Fact]
        public void StartsOnTheMarketsAndLogsInAndOutFromMore()
        {
            using var device = StartParlayIQ();
            var home = device.Run("screen");
            Assert.Contains("{ParlayMarketsFragment}", home);
            // The home lists sixteen market rows.
            Assert.Equal(16, Rows(home, "recycler").Count);
            Assert.Contains("Josh Allen passing yards: over 255.5", home);

            device.Run("tap moreFragment");
            device.Run("tap login_label");
            AppDevice.LogIn(device, "demo", "lineups123");
            Assert.Contains("{ParlayMarketsFragment}", device.Run("screen"));

            // Once logged in, the More row reads Logout. Tapping it logs out and shows the login
            // page, and leaving that page shows Login again.
            device.Run("tap moreFragment");
            Assert.Contains("login_label TextView \"Logout\"", device.Run("screen"));
            device.Run("tap login_label");
            Assert.Contains("{LoginFragment}", device.Run("screen"));
            device.Run("back");
            Assert.Contains("login_label TextView \"Login\"", device.Run("screen"));
        }

        [Fact]
        public void MoreMenuRowsOpenTheirPagesInTheWebView()
        {
            using var device = StartParlayIQ();
            device.Run("tap moreFragment");
            // Each More row must load its page in the web view; back returns to the menu before
            // the next row is tapped.
            foreach (var (row, url) in new[] { ("privacy_policy", "https://velridor.com/"),
                ("support_feedback", "https://velridor.zendesk.com/hc/en-us/requests/new"), ("responsible_gaming_label", "https://responsiblegambling.org/") })
            {
                device.Run("tap " + row);
                Assert.Contains("web_view WebView " + url, device.Run("screen"));
                device.Run("back");
            }
        }

        [Fact]
        public void TheSupportPagesFileInputReceivesTheChosenFileOrNullWhenCancelled()
        {
            using var device = StartParlayIQ();
            // Writes a real temp file so the path handed back through the picker result exists;
            // the unique name keeps runs apart.
            var file = Path.Combine(Path.GetTempPath(), "parlay-upload-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllText(file, "screenshot");
            device.Run("tap moreFragment");
            device.Run("tap support_feedback");
            // The page's file input fires an open-document intent for images. Feeding back the
            // path delivers it to the page as a single file URI, and a cancelled pick delivers
            // null.
            Assert.Contains("intent: android.intent.action.OPEN_DOCUMENT image/*", device.Run("upload web_view"));
            Assert.Contains("web: file input received [file://" + file + "]", device.Run("result " + file));

            device.Run("upload web_view");
            Assert.Contains("web: file input received null", device.Run("result cancel"));
        }

        [Fact]
        public void RegisterReturnsToTheMarkets()
        {
            // Eight hex characters of a new Guid make the username unique for each run.
            var name = "bettor_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using var device = StartParlayIQ();
            device.Run("tap moreFragment");
            device.Run("tap login_label");
            device.Run("tap register");
            Assert.Contains("dialog: Registration successful!", AppDevice.Register(device, name, name + "@example.com", "secret99"));
            device.Run("dialog Ok");
            Assert.Contains("{ParlayMarketsFragment}", device.Run("screen"));
            // The registered name is read from the Android DataManager's static Manager, so the
            // registration made in this app is visible there.
            Assert.Equal(name, JallaTra.Android.DataManager.Manager.thisUser.data.results.username);
        }

        [Fact]
        public void BetSlipScoresTheSelectionsSharesThemAndClears()
        {
            using var device = StartParlayIQ();
            // Rows 0 and 5 put two legs on the slip. The summary is the share of 50 simulations in
            // which both legs hit; 20.0% means 10 of them.
            var slip = BetSlipOf(device, 0, 5);
            Assert.Equal(new[] { "BUF @ MIA: home", "Josh Allen passing yards: under 255.5" }, Rows(slip, "recycler").ConvertAll(r => Text(r, "market")));
            Assert.Equal("2", Text(slip, "prop_count"));
            Assert.Equal("20.0% of 50 sims", Text(slip, "simulation_summary"));
            // +320 pays 3.2 times the stake, so its implied chance is 100 / 420 = 23.8%.
            Assert.Equal("+320 (23.8% implied), EV -$16.05 per $100", Text(slip, "estimated_value"));

            var shared = device.Run("tap share");
            Assert.Contains("intent: android.intent.action.SEND content://com.velridor.parlayiq.provider/", shared);
            Assert.Contains("image.png image/jpeg", shared);
            // The shared text ends with a link carrying each leg's market and selection id in slip
            // order.
            Assert.Contains("android.intent.extra.TEXT=I built this parlay with #ParlayIQ and bet it on #FanDuel. Check it out! "
                + "https://www.velridor.com/nfl/parlay?quickslip=true&marketId[0]=42.1001&selectionId[0]=5001&marketId[1]=42.1003&selectionId[1]=5006&shareBetId=10019_-443033149", shared);

            // Clear empties the slip, resets the count to 0 and hides the share button.
            device.Run("tap clear");
            var cleared = device.Run("screen");
            Assert.Empty(Rows(cleared, "recycler"));
            Assert.Equal("0", Text(cleared, "prop_count"));
            Assert.DoesNotContain("share TextView", cleared);
        }

        [Fact]
        public void BetSlipRules()
        {
            using var device = StartParlayIQ();
            // One leg: its own hit percent, and the value of its price.
            var one = BetSlipOf(device, 6);
            // 68.0% means 34 of 50 sims. At -110 a $100 stake wins 100 × 100 / 110 = 90.91, so EV
            // = 0.68 × 90.91 − 0.32 × 100 = 61.82 − 32 = +29.82, and the implied chance is 110 /
            // 210 = 52.4%.
            Assert.Equal("68.0% of 50 sims", Text(one, "simulation_summary"));
            Assert.Equal("-110 (52.4% implied), EV +$29.82 per $100", Text(one, "estimated_value"));

            // Row 6 again leaves the slip. Legs of two games hit together in the same sims; the price is the legs'
            // decimal odds multiplied.
            device.Run("tap homeFragment");
            // Row 6 toggles off, leaving rows 1, 9 and 12 as three legs that all hit together in 5
            // of 50 sims. +750 implies 100 / 850 = 11.8%.
            var several = BetSlipOf(device, 6, 1, 9, 12);
            Assert.Equal("10.0% of 50 sims", Text(several, "simulation_summary"));
            Assert.Equal("+750 (11.8% implied), EV -$15.04 per $100", Text(several, "estimated_value"));
            // The share link lists the three remaining legs in the order they were added.
            Assert.Contains("marketId[0]=42.1001&selectionId[0]=5002&marketId[1]=42.1005&selectionId[1]=5010&marketId[2]=42.1007&selectionId[2]=5013&",
                device.Run("tap share"));

            // The same selections again leave the slip; the other side of a market replaces its selection.
            device.Run("tap homeFragment");
            // Rows 1 and 9 toggle off again, and row 13, the other side of row 12's market, takes
            // its place, leaving one leg.
            var replaced = BetSlipOf(device, 1, 9, 13);
            Assert.Equal(new[] { "Patrick Mahomes passing yards: under 245.5" }, Rows(replaced, "recycler").ConvertAll(r => Text(r, "market")));
            Assert.Equal("1", Text(replaced, "prop_count"));
        }

        [Fact]
        public void PasswordResetChecksTheEmailAndPostsItToVelriDor()
        {
            using var device = StartParlayIQ();
            device.Run("tap moreFragment");
            device.Run("tap login_label");
            device.Run("tap forgot_password");
            device.Run("type email not-an-email");
            // A malformed address is refused on the device with a dialog before anything is
            // posted.
            Assert.Contains("Invalid email format. Please check it and try again.", device.Run("tap send_button"));
            device.Run("dialog Ok");

            // The server refuses an address without a top-level domain: the reset is not reported as sent.
            device.Run("type email parlay@velridor");
            var refused = device.Run("tap send_button");
            Assert.Contains("dialog: Error", refused);
            Assert.DoesNotContain("Sent", refused);
            device.Run("dialog Ok");

            device.Run("type email parlay@velridor.example");
            // Only an accepted address reports Sent and returns to the login page.
            Assert.Contains("dialog: Sent — Check your email", device.Run("tap send_button"));
            device.Run("dialog Ok");
            Assert.Contains("{LoginFragment}", device.Run("screen"));
            // Reads the recorded reset requests from password_resets.json in the state directory
            // named by an environment variable; the record must carry the address and the host.
            var resets = File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("STUB_STATE_DIR"), "password_resets.json"));
            Assert.Matches(new Regex(@"""email"":\s*""parlay@velridor.example"",[^}]*""host"":\s*""www.velridor.com"""), resets);
        }
    }
}
