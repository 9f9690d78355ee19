/*
 * ZENVOVIOParlayMarket describes one market pick; the constructor presets book to a fixed default,
 * so it is never null unless a caller assigns null.
 */
namespace JallaTra.Core.Models
{
    public class ZENVOVIOParlayMarket
    {
        public ZENVOVIOParlayMarket() {
            this.book = "fanduel";
        }
        public ZENVOVIOOdds odds { get; set; }
        public string type { get; set; }
        public string side { get; set; }
        public string book { get; set; }
        public long percent { get; set; }
		public ZENVOVIOGame game { get; set; }
	}
}
