/*
 * ZENVOVIOParlayIQRoot gathers one game, simulation counts, odds markets and a list of simulation
 * results, each with a final score, a scoring list and free-form stats.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class ZENVOVIOSim
    {
		public ZENVOVIOScoring final { get; set; }
		public List<ZENVOVIOScoring> scoring { get; set; }
		public Dictionary<string, Object> stats { get; set; }
    }

    public class ZENVOVIOParlayIQMeta
    {
        public long sims { get; set; }
        public long subset { get; set; }
    }

    public class ZENVOVIOParlayIQMarkets
    {
		public List<ZENVOVIOOdds> current { get; set; }
		/// <summary>
		/// JsonProperty maps the JSON keys "team props" and "player props", whose spaces cannot
		/// appear in C# names, onto teamProps and playerProps.
		/// </summary>
		[JsonProperty("team props")]
        public List<ZENVOVIOOdds> teamProps { get; set; }
        [JsonProperty("player props")]
        public List<ZENVOVIOOdds> playerProps { get; set; }
    }

    public class ZENVOVIOParlayIQRoot
    {
        public ZENVOVIOGame game { get; set; }
        public ZENVOVIOParlayIQMeta meta { get; set; }
        public ZENVOVIOParlayIQMarkets markets { get; set; }
        public List<ZENVOVIOSim> sims { get; set; }
    }

}
