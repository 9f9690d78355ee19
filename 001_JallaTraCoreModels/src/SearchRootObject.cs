/*
 * Containers for a player search response: SearchRootObject holds data whose results list is of
 * PlayerAlert, while SearchPosition, with long ids and object-typed order and stat_group, is not
 * referenced by the other two types here.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace JallaTra.Core.Models
{
    public class SearchPosition
    {
        public long id { get; set; }
        public long sport_id { get; set; }
        public string name { get; set; }
        public string hashtag { get; set; }
        public object order { get; set; }
        public object stat_group { get; set; }
    }

    public class SearchData
    {
        public List<PlayerAlert> results { get; set; }
    }

    public class SearchRootObject : ModelObject, ISearchRootObject
    {
        public SearchData data { get; set; }
    }
}
