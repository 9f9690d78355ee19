/*
 * ZENVOVIOMatchupsRootObject only wraps a single ZENVOVIOMatchupsData object.
 */
namespace JallaTra.Core.Models
{
    public class ZENVOVIOMatchupsRootObject
    {
        public ZENVOVIOMatchupsData data { get; set; }
    }
}
