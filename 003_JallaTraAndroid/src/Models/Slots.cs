/*
 * Java-object wrapper for a list of LHQSlots values.
 */
using System;
using JallaTra.Core.Models;

namespace JallaTra.Android.Models
{
    public class Slots : Java.Lang.Object
    {
        public System.Collections.Generic.List<LHQSlots> slots;
    }

}
