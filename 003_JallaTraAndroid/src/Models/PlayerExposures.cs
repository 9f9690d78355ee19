/*
 * Java-object wrapper for an IProjection list named playerExposures.
 */
using System;
using JallaTra.Core.Models;

namespace JallaTra.Android.Models
{
    public class PlayerExposures : Java.Lang.Object
    {
        public System.Collections.Generic.List<IProjection> playerExposures;
    }
}
