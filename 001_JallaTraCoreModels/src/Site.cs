/*
 * Site holds a site's names, games and salary caps, and turns its positions JSON into a slots
 * table of LBSlots lists keyed by each top-level property name. The constructor copies its
 * arguments to properties and then builds slots in one pass. Setting positions afterwards does not
 * rebuild slots. A value that is neither an array nor an object leaves an empty list for its key.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JallaTra.Core.Models
{
    public class Site : ModelObject, ISite
    {
        /////
        // constructor
        /////
        public Site(string Name = null, string Hashtag = null, string IconName = null, string Lineups = null, string Promotional = null, ICollection<IGame> Games = null, JObject positions = null, Dictionary<string, long> salary_caps = null)
        {
            this.Name = Name;
            this.Hashtag = Hashtag;
            this.IconName = IconName;
            this.Lineups = Lineups;
            this.Promotional = Promotional;
            this.Games = Games;
            this.positions = positions;
            this.salary_caps = salary_caps;
            // slots is created before the positions check, so it is empty rather than null when
            // positions is null.
            slots = new Dictionary<string, IList<LBSlots>>();
            if (this.positions != null)
            {
                foreach (var jToken in this.positions.Properties())
                {
                    var arrPos = jToken.Value;
                    IList<LBSlots> posList = new List<LBSlots>();
                    // Array form: each name becomes its own slot whose only option is that name,
                    // e.g. ["P","C"] gives two slots, P with options [P] and C with options [C].
                    if (arrPos.Type == JTokenType.Array)
                    {
                        var elements = JsonConvert.DeserializeObject<List<string>>(arrPos.ToString());
                        foreach (var element in elements)
                        {
                            var pos = new List<string>();
                            pos.Add(element);
                            var posListItem = new LBSlots();
                            posListItem.posName = element;
                            posListItem.posOpts = pos;
                            posList.Add(posListItem);
                        }
                    }
                    else
                    {
                        if (arrPos.Type == JTokenType.Object)
                        {
                            var elements = JsonConvert.DeserializeObject<JObject>(arrPos.ToString());
                            foreach (var pElem in elements.Properties())
                            {
                                var pos = new List<string>();
                                var posListItem = new LBSlots();
                                // Object form: an array value gives a slot named by the key with
                                // those names as options, e.g. "UTIL": ["1B","2B"] gives slot UTIL
                                // with options 1B and 2B, while a string value names the slot by
                                // the value itself, not by the key.
                                if (pElem.Value.Type == JTokenType.Array)
                                    {
                                    pos = JsonConvert.DeserializeObject<List<string>>(pElem.Value.ToString());
                                        posListItem.posName = pElem.Name;
                                    }
                                else
                                {
                                    if (pElem.Value.Type == JTokenType.String)
                                    {
                                        posListItem.posName = pElem.Value.ToString();
                                        pos.Add(pElem.Value.ToString());
                                    };
                                }

                                // A property whose value is neither an array nor a string still
                                // adds a slot, with posName unset and an empty option list.
                                posListItem.posOpts = pos;
                                posList.Add(posListItem);
                            }
   
                        }
                    }
                 
                    // Add throws on a repeated key, but JObject property names are distinct, so
                    // each key is added once.
                    slots.Add(jToken.Name, posList);
                }
            }
        }

 
  
        #region ISite
        public Dictionary<string, IList<LBSlots>> slots { get; set; }
        public Dictionary<string, long> salary_caps { get; set; }
        public Dictionary<string, Dictionary<string, List<string>>> sportPositions { get; set; }
        public string Name { get; set; }
        public string IconName { get; set; }
        public string Lineups { get; set; }
        public string Promotional { get; set; }
        public string LHQX { get; set; }
		public string Hashtag { get; set; }
		public ICollection<IGame> Games { get; set; }
        public JObject positions { get; set; }
        #endregion
    }

}
