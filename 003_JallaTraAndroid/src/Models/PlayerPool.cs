/*
 * Java-object wrapper for an IProjection list named playerPool.
 */
using System;
using JallaTra.Core.Models;

namespace JallaTra.Android.Models
{
    public class PlayerPool : Java.Lang.Object
    {
        public System.Collections.Generic.List<IProjection> playerPool;
    }

}
