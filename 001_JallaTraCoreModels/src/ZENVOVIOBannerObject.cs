/*
 * ZENVOVIOBannerObject holds one banner's id, logo, colors, redirect link, text pieces with their
 * values and button settings, all as strings, plus a urls dictionary that maps string keys to
 * string values.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class ZENVOVIOBannerObject
    {
        public string id { get; set; }
		public string logo { get; set; }
		public string cntbkgcolor { get; set; }
		public string bkgcolor { get; set; }
		public string redirecturl { get; set; }
		public string smtext { get; set; }
		public string lgtext { get; set; }
		public string smtextval { get; set; }
		public string lgtextval { get; set; }
		public string subtext { get; set; }
		public string btncolor { get; set; }
		public string btntext { get; set; }
		public string btntextval { get; set; }
		public Dictionary<string, string> urls { get; set; }
	}
}
