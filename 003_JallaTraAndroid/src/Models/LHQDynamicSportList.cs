/*
 * Java-object wrapper for an ISport list, created empty rather than null.
 */
using System;

using JallaTra.Core.Models;
using System.Collections.Generic;

namespace JallaTra.Android.Models
{
    public class LHQDynamicSportList : Java.Lang.Object
    {
        public List<ISport> sports = new List<ISport>();
    }
}
