using JallaTra.Core.Models;

namespace VelriDor.Android
{
    /// <summary>The signed-in user as the value of MainViewModel's live data.</summary>
    public class User : Java.Lang.Object
    {
        public UserObject user;
    }
}
