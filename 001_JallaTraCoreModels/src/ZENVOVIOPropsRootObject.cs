/*
 * ZENVOVIOPropsRootObject wraps data that holds books under string keys and, under separate string
 * keys, lists of ZENVOVIOOdds.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class ZENVOVIOPropsData
    {
		public Dictionary<string, ZENVOVIOBookObject> books { get; set; }
		public Dictionary<string, List<ZENVOVIOOdds>> props { get; set; }
    }

    public class ZENVOVIOPropsRootObject
    {
        public ZENVOVIOPropsData data { get; set; }
    }
}
