namespace JallaTra.Core.Models
{
    public class ZENVOVIOOddsMeta
    {
        public string over { get; set; }
        public string under { get; set; }
        public string away { get; set; }
        public string home { get; set; }
        public string xid { get; set; }
    }

    /// <summary>
    /// one market of a game: a moneyline (sides home/away, on the final score), a total (over/under the line on the
    /// final's points) or a player prop (over/under the line on the sims' stat); American prices by side.
    /// </summary>
    public class ZENVOVIOOdds
    {
        public ZENVOVIOOddsMeta meta { get; set; }
        public string type { get; set; }
        public string name { get; set; }
        public string stat { get; set; }
        public double line { get; set; }
        public System.Collections.Generic.Dictionary<string, int> price { get; set; }
    }

    public class ZENVOVIOScoring
    {
        public int home { get; set; }
        public int away { get; set; }
    }

    public class ZENVOVIOGame
    {
        public string id { get; set; }
        public string home { get; set; }
        public string away { get; set; }
    }

    public class ZENVOVIOBookObject { }

    public class ZENVOVIOMatchupsData { }
}
