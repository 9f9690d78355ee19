using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Widget;
using AndroidX.Lifecycle;
using JallaTra.Core.Models;

namespace VelriDor.Android
{
    /// <summary>
    /// The day's parlay markets and the bet slip, shared by the home and the bet slip (one per activity). A selection
    /// hits in a sim by its market's rule; the slip hits in sim i when every selection hits in sim i of its game.
    /// </summary>
    public class ParlayViewModel : AndroidX.Lifecycle.ViewModel
    {
        public List<ZENVOVIOParlayMarket> parlayMarkets = new List<ZENVOVIOParlayMarket>();
        public List<ZENVOVIOParlayMarket> selectedParlayMarkets = new List<ZENVOVIOParlayMarket>();
        public MutableLiveData marketsData = new MutableLiveData();
        public MutableLiveData betSlipData = new MutableLiveData();
        public string betSlipPercent = "";
        public string betSlipImplied = "";
        private readonly Dictionary<string, List<ZENVOVIOSim>> sims = new Dictionary<string, List<ZENVOVIOSim>>();

        /// <summary>one market a side of each odds of the sport's games, with the percent of its game's sims it hits in.</summary>
        public async Task LoadMarkets(string sport)
        {
            var markets = new List<ZENVOVIOParlayMarket>();
            foreach (var root in await DataManager.Manager.getParlayIQ(sport))
            {
                sims[root.game.id] = root.sims;
                foreach (var odds in root.markets.current.Concat(root.markets.teamProps).Concat(root.markets.playerProps))
                {
                    foreach (var side in odds.price.Keys)
                    {
                        var market = new ZENVOVIOParlayMarket { odds = odds, type = odds.type, side = side, game = root.game };
                        market.percent = (long)Math.Round(100.0 * root.sims.Count(sim => Hits(market, sim)) / root.sims.Count);
                        markets.Add(market);
                    }
                }
            }
            parlayMarkets = markets;
            marketsData.PostValue(null);
        }

        /// <summary>adds the selection to the slip; the same one again removes it, the other side of its market replaces it.</summary>
        public void PropSelected(ZENVOVIOParlayMarket market)
        {
            var same = selectedParlayMarkets.FirstOrDefault(selected => selected.odds.meta.xid == market.odds.meta.xid);
            selectedParlayMarkets.Remove(same);
            if (same?.side != market.side)
            {
                selectedParlayMarkets.Add(market);
            }
            betSlipData.PostValue(null);
            marketsData.PostValue(null);
        }

        public void ClearBets()
        {
            selectedParlayMarkets.Clear();
            betSlipData.PostValue(null);
            marketsData.PostValue(null);
        }

        /// <summary>
        /// betSlipPercent: the share of the sims the whole slip hits in; betSlipImplied: the parlay's price (the legs'
        /// decimal odds multiplied), the chance it implies and the value of $100 on it at the simulated chance.
        /// </summary>
        public void setupBetslipText(TextView percentView, TextView impliedView)
        {
            betSlipPercent = "";
            betSlipImplied = "";
            if (selectedParlayMarkets.Count > 0)
            {
                int count = selectedParlayMarkets.Min(market => sims[market.game.id].Count);
                int hits = Enumerable.Range(0, count).Count(i => selectedParlayMarkets.All(market => Hits(market, sims[market.game.id][i])));
                double chance = (double)hits / count;
                double payout = selectedParlayMarkets.Aggregate(1.0, (odds, market) => odds * DecimalOdds(market.odds.price[market.side]));
                betSlipPercent = $"{100 * chance:0.0}% of {count} sims";
                betSlipImplied = $"{AmericanOdds(payout)} ({100 / payout:0.0}% implied), EV {100 * (chance * payout - 1):+$0.00;-$0.00} per $100";
            }
            if (percentView != null)
                percentView.Text = betSlipPercent;
            if (impliedView != null)
                impliedView.Text = betSlipImplied;
        }

        /// <summary>moneyline: the side's team wins the final; total: the final's points over/under the line; player: his stat over/under it.</summary>
        private static bool Hits(ZENVOVIOParlayMarket market, ZENVOVIOSim sim)
        {
            double value = market.odds.type switch
            {
                "moneyline" => sim.final.home - sim.final.away,
                "player" => Convert.ToDouble(sim.stats[market.odds.stat]),
                _ => sim.final.home + sim.final.away,
            };
            return market.side switch
            {
                "home" => value > 0,
                "away" => value < 0,
                "over" => value > market.odds.line,
                _ => value < market.odds.line,
            };
        }

        private static double DecimalOdds(int american) => american > 0 ? 1 + american / 100.0 : 1 + 100.0 / -american;

        private static string AmericanOdds(double decimalOdds) =>
            decimalOdds >= 2 ? "+" + Math.Round((decimalOdds - 1) * 100) : "-" + Math.Round(100 / (decimalOdds - 1));
    }
}
