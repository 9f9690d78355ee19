using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace JallaTra.Tests
{
    /// <summary>
    /// The account jobs of LineupHQ, driven on the device against the service stand-in (seeded user demo / lineups123).
    /// </summary>
    public class AccountTests
    {
        [Fact]
        public void GoodLoginStoresTheUserAndOpensTheStartScreen()
        {
            using var device = AppDevice.Start();
            AppDevice.LogIn(device, "demo", "lineups123");

            // The user is read from the app's static DataManager, not from the screen, so this
            // checks that login stored the server's answer as well as moving on to the home
            // screen.
            Assert.Equal("demo", JallaTra.Android.DataManager.Manager.thisUser.data.results.username);
            var screen = device.Run("screen");
            Assert.Contains("{LHQHomeFragment}", screen);
            Assert.Contains("{LHQSportSelectFragment}", screen);
        }

        [Fact]
        public void BadLoginShowsLoginFailed()
        {
            using var device = AppDevice.Start();
            var output = AppDevice.LogIn(device, "demo", "wrong-password");

            Assert.Contains("toast: Login Failed", output);
            Assert.Contains("{LoginFragment}", device.Run("screen"));
        }

        [Fact]
        public void LoginLinksOpenPasswordResetAndRegister()
        {
            using var device = AppDevice.Start();
            device.Run("tap forgot_password");
            Assert.Contains("{PasswordResetFragment}", device.Run("screen"));
            device.Run("back");
            device.Run("tap register");
            Assert.Contains("{RegisterFragment}", device.Run("screen"));
        }

        [Fact]
        public void RelaunchLogsInWithTheStoredCredentials()
        {
            // A fresh temp folder per run, named with a Guid, so no preferences left by an earlier
            // run can log the first device in on their own.
            var dataDir = Path.Combine(Path.GetTempPath(), "lhq-test-" + Guid.NewGuid().ToString("N"));
            // The block form disposes the first device before the second starts on the same
            // folder, so the relaunch sees only what the first one saved.
            using (var first = AppDevice.Start(dataDir))
            {
                AppDevice.LogIn(first, "demo", "lineups123");
                first.Run("quit");
            }
            // The stored preferences must not hold the password as plain text, even though the
            // relaunch still logs in from them.
            Assert.DoesNotContain("lineups123", File.ReadAllText(Path.Combine(dataDir, "preferences.json")));

            using var second = AppDevice.Start(dataDir);
            Assert.Contains("{LHQHomeFragment}", second.Run("screen"));
        }

        [Fact]
        public void RegisterCreatesTheAccountAndLogsIn()
        {
            // A random eight-character suffix, for example fan_1a2b3c4d. The stub keeps users in
            // its state folder across runs, so a fixed name would already exist the second time.
            var name = "fan_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using var device = AppDevice.Start();
            device.Run("tap register");
            Assert.Contains("dialog: Registration successful!", AppDevice.Register(device, name, name + "@example.com", "secret99"));
            // The success dialog has to be dismissed before the screen shows the home fragment.
            device.Run("dialog Ok");

            Assert.Contains("{LHQHomeFragment}", device.Run("screen"));
            Assert.Equal(name, JallaTra.Android.DataManager.Manager.thisUser.data.results.username);
        }

        /// <summary>
        /// The third case uses the seeded name demo, which already exists, so the rejection comes
        /// from the server's answer rather than from the form's own checks.
        /// </summary>
        [Theory]
        [InlineData("bad name!", "ok@example.com", "secret99", "Username can only include letters, numbers, and underscores")]
        [InlineData("good_name", "not-an-email", "secret99", "Invalid email format. Please check it and try again.")]
        [InlineData("demo", "someone@example.com", "secret99", "Error — Unprocessable Entity: UnprocessableEntity")]
        public void RegisterRejects(string username, string email, string password, string message)
        {
            using var device = AppDevice.Start();
            device.Run("tap register");
            Assert.Contains(message, AppDevice.Register(device, username, email, password));
            device.Run("dialog Ok");
            Assert.Contains("{RegisterFragment}", device.Run("screen"));
        }

        [Fact]
        public void PasswordResetSendsAValidEmail()
        {
            using var device = AppDevice.Start();
            device.Run("tap forgot_password");
            device.Run("type email demo@lineups.example");
            Assert.Contains("dialog: Sent — Check your email", device.Run("tap send_button"));
            device.Run("dialog Ok");

            Assert.Contains("{LoginFragment}", device.Run("screen"));
            // Reads the stub's state file directly. Its folder comes from STUB_STATE_DIR, the
            // variable Paths.StateDir also honours. If it is unset, Path.Combine gets null and
            // throws.
            var resets = File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("STUB_STATE_DIR"), "password_resets.json"));
            Assert.Contains("demo@lineups.example", resets);
        }

        [Fact]
        public void PasswordResetRejectsAnInvalidEmail()
        {
            using var device = AppDevice.Start();
            device.Run("tap forgot_password");
            device.Run("type email not-an-email");

            Assert.Contains("Invalid email format. Please check it and try again.", device.Run("tap send_button"));
            Assert.Contains("{PasswordResetFragment}", device.Run("screen"));
        }

        [Fact]
        public void StartScreenOffersTheChosenSitesSportsBehindThePaywall()
        {
            using var device = AppDevice.Start();
            AppDevice.LogIn(device, "demo", "lineups123");
            // Spinner item 1 is the site whose header must read FANDUEL.
            device.Run("select site_select_spinner_menu_item 1");

            var screen = device.Run("screen");
            Assert.Contains("site_sport_name TextView \"FANDUEL - Active Sports\"", screen);
            // Rows 0 to 2 present and no row 3 means exactly three sports are listed for that
            // site.
            Assert.Contains("myListView[2] LinearLayout", screen);
            Assert.DoesNotContain("myListView[3]", screen);
            AppDevice.LeaveAndReturn(device);
            // Assert.Single requires the access-denied dialog exactly once in this tap's output
            // after the screen was left and re-entered, not merely present.
            Assert.Single(Regex.Matches(device.Run("tap myListView[0]"), "dialog: Error — You don't have access to that sport."));
        }
    }
}
