namespace VelriDor.Android.Models
{
    /// <summary>ParlayIQ's settings keys: the core's.</summary>
    public class Keys : JallaTra.Core.Models.Keys
    {
    }
}
