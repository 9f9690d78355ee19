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

    public class ZENVOVIOOdds
    {
        public ZENVOVIOOddsMeta meta { get; set; }
    }

    public class ZENVOVIOScoring { }

    public class ZENVOVIOGame { }

    public class ZENVOVIOBookObject { }

    public class ZENVOVIOMatchupsData { }
}
