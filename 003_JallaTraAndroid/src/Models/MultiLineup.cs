/*
 * Java-object wrapper for a MultiLineupType list, which stays null until assigned.
 */
using System;
using System.Text.Json.Serialization;
using JallaTra.Core.Models;

namespace JallaTra.Android.Models
{
    public class MultiLineup : Java.Lang.Object
    {
        public System.Collections.Generic.List<MultiLineupType> multiLineupData;
    }
}
