namespace JallaTra.Core.Models
{
    /// <summary>Settings keys the apps share.</summary>
    public class Keys
    {
        /// <summary>whether the user is in a state where betting is legal (a bool preference).</summary>
        public const string IS_USER_IN_LEGAL_STATE = "IS_USER_IN_LEGAL_STATE";
    }
}
