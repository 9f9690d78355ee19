/*
 * Java-object wrapper for an IProjection list named excludedPlayers.
 */
using System;
using JallaTra.Core.Models;

namespace JallaTra.Android.Models
{
    public class ExcludedPlayers : Java.Lang.Object
    {
        public System.Collections.Generic.List<IProjection> excludedPlayers;
    }

}
