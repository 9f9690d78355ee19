/*
 * Java-object holder of a sort type, a query, and a position filter defaulting to "ALL".
 */
using System;

namespace JallaTra.Android.Models
{
    public class PlayerPoolSortParams : Java.Lang.Object
    {
        public int sortType;
        public string positionFilter = "ALL";
        public string query;
    }
}
