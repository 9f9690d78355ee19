/*
 * Drives the app through an AppDevice with text commands and checks the screen dumps it returns.
 * The tests cover the Get Access sales flow with its plan list and an unpaid purchase, the sport
 * the sales view model sells for a given sport id, and the web-view screens. Each test starts its
 * own device in a using declaration, so it is disposed when the test ends.
 */
using System.Linq;
using Xunit;
using static JallaTra.Tests.LineupTests;

namespace JallaTra.Tests
{
    /// <summary>
    /// The sales page and plans behind "Get Access" (the billing stand-in answers unpaid), and the app's web pages.
    /// </summary>
    public class SalesTests
    {
        [Fact]
        public void GetAccessShowsTheSportsPlansAndAnUnpaidPurchaseLeavesItClosed()
        {
            using var device = AppDevice.Start();
            AppDevice.LogIn(device, "demo", "lineups123");
            device.Run("select site_select_spinner_menu_item 0");
            device.Run("tap myListView[0]");
            device.Run("dialog Get Access");
            Assert.Contains("sales_sport_name TextView \"LineupHQ Premium NFL\"", device.Run("screen"));

            device.Run("tap view_plans_button");
            var plans = Children(device.Run("screen"), "product_button_holder");
            // The expected titles end with a space, so this exact comparison fails if that space
            // is dropped.
            Assert.Equal(new[] { "Single Lineup Builder ", "NFL Monthly ", "Specialist ", "Core Four ", "Core Four + Specialist " },
                plans.Select(p => Text(p, "product_title")));
            Assert.Equal(new[] { "$19.99/mo", "$12.99/mo", "$14.99/mo", "$19.99/mo", "$29.99/mo" }, plans.Select(p => Text(p, "product_price")));
            // Only the fourth and fifth plans expect label text.
            Assert.Equal(new[] { "", "", "", "MOST POPULAR", "BEST VALUE" }, plans.Select(p => Text(p, "upsell_label")));
            Assert.Contains("product_icon ImageView @drawable/ic_single_lineup", plans[0]);

            // Index 3 is the fourth plan, Core Four at $19.99/mo, and its purchase is expected to
            // come back not completed.
            var purchase = device.Run("tap product_button_holder[3]");
            Assert.Contains("billing: purchase com.lhqdk.corefour.subscription.duration1month2 not completed", purchase);
            Assert.Contains("toast: Purchase not completed.", purchase);
            // After the failed purchase, access to sport 1 must still be false.
            Assert.False(device.Invoke(() => JallaTra.Android.DataManager.Manager.checkForAccessBySport(1, false)));
            // Two back steps return to the list, so tapping the first row again now gives the
            // no-access dialog instead of the sales screen.
            device.Run("back");
            device.Run("back");
            Assert.Contains("dialog: Error — You don't have access to that sport.", device.Run("tap myListView[0]"));
        }

        [Fact]
        public void EsportsSellThePremiumEsportsProduct()
        {
            using var device = AppDevice.Start();
            // Each call builds a new view model, so one sport's setting cannot carry into the
            // next. For example, 112 and 111 both give id 11, while 2 stays 2.
            long Premium(int sport) => device.Invoke(() =>
            {
                var viewModel = new JallaTra.Android.LHQSalesViewModel();
                viewModel.setCurrentSport(sport);
                return viewModel.currentSport.Id;
            });
            Assert.Equal(11, Premium(112));
            Assert.Equal(11, Premium(111));
            Assert.Equal(2, Premium(2));
        }

        [Fact]
        public void EachWebPageLoadsItsUrlAndThePremiumLinkLeadsToSales()
        {
            using var device = AppDevice.OnSlateScreen();
            Assert.Contains("web: https://jallatra.com/", device.Run("nav webViewFragment"));
            Assert.Contains("web_view WebView https://jallatra.com/ \"JallaTra\"", device.Run("screen"));

            // With URL_KEY set to the premium path, the fragment opens the sales screen rather
            // than a web page.
            device.Run("nav webViewFragment URL_KEY=https://jallatra.com/premium/");
            Assert.Contains("sales_sport_name TextView \"LineupHQ Premium NFL\"", device.Run("screen"));

            Assert.Contains("web: https://jallatra.com/chat/", device.Run("nav chatWebView"));
            Assert.Contains("webview WebView {ChatWebView} https://jallatra.com/chat/ \"JallaTra\"", device.Run("screen"));

            var activity = device.Run("nav webViewActivity");
            // The activity gets its URL as the INTENT_WEBVIEW_URL_KEY extra.
            Assert.Contains("activity: WebViewActivity {INTENT_WEBVIEW_URL_KEY=https://jallatra.com/}", activity);
            Assert.Contains("activity: WebViewActivity", device.Run("screen"));
        }
    }
}
