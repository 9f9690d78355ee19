/*
 * StringObject wraps a single name string in a ModelObject.
 */
using System.Collections.Concurrent;

namespace JallaTra.Core.Models
{
    public class StringObject : ModelObject, IStringObject
    {
        #region IStringObject
        public string name { get; set; }
        #endregion
    }
}
