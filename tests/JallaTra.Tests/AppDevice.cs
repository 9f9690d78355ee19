using System;
using System.IO;
using AndroidStubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JallaTra.Tests
{
    /// <summary>
    /// Starts LineupHQ (or another app: ParlayIQ) on the device stand-in, as the start command does, with its own data folder.
    /// </summary>
    public static class AppDevice
    {
        /// <summary>
        /// Each start without a dataDir gets a new empty folder, so nothing stored by an earlier
        /// start carries over. Pass the same folder to keep state between starts.
        /// </summary>
        public static Device Start(string dataDir = null, System.Reflection.Assembly app = null)
        {
            dataDir ??= Path.Combine(Path.GetTempPath(), "lhq-test-" + Guid.NewGuid().ToString("N"));
            // The device's own log is discarded. Tests assert only on what Run returns.
            var device = new Device(app ?? typeof(JallaTra.Android.MainActivity).Assembly, dataDir, TextWriter.Null);
            device.Start();
            return device;
        }

        public static string LogIn(Device device, string username, string password)
        {
            device.Run("type username " + username);
            device.Run("type password " + password);
            return device.Run("tap loginButton");
        }

        /// <summary>Opens a web page in its own activity and comes back: the screen below pauses and resumes with the same views.</summary>
        public static void LeaveAndReturn(Device device)
        {
            device.Run("nav webViewActivity");
            device.Run("back");
        }

        /// <summary>Fills the register screen and taps register; returns what it printed.</summary>
        public static string Register(Device device, string username, string email, string password)
        {
            device.Run("type register_username " + username);
            device.Run("type register_email " + email);
            device.Run("type register_password " + password);
            return device.Run("tap register_button");
        }

        /// <summary>
        /// Logs the seeded user in, picks the builder, a site and its sport row (behind the paywall) and opens the slate
        /// screen by its deep link.
        /// </summary>
        public static Device OnSlateScreen(int site = 0, int sport = 0, string dataDir = null, bool multi = false)
        {
            var device = Start(dataDir);
            // A reused dataDir may already log in from stored credentials, so log in only when the
            // home screen is not showing.
            if (!device.Run("screen").Contains("{LHQHomeFragment}"))
            {
                LogIn(device, "demo", "lineups123");
            }
            // Tapping toggles the checkbox, so tap only when its state differs from the wanted
            // one.
            if (multi != device.Run("screen").Contains("multi_builder_check CheckBox \"Multi-lineup builder\" [checked]"))
            {
                device.Run("tap multi_builder_check");
            }
            device.Run("select site_select_spinner_menu_item " + site);
            device.Run("tap myListView[" + sport + "]");
            // The sport row is behind the paywall and answers with an error dialog. That dialog is
            // dismissed here before the deep link opens the slate screen.
            device.Run("dialog Ok");
            device.Run("nav lhqSlateSelectFragment");
            return device;
        }

        /// <summary>The player pool of the site's default NFL slate.</summary>
        public static Device InPlayerPool(int site = 0, string dataDir = null, bool multi = false)
        {
            var device = OnSlateScreen(site, 0, dataDir, multi);
            device.Run("tap getStarted");
            return device;
        }
    }
}
