namespace JallaTra.Core.Models
{
    /// <summary>
    /// base class for all ViewModels.
    /// </summary>
    public class ViewModel : IViewModel
    {
        #region IViewModel

        /// <summary>
        /// Gets a value indicating whether this instance has initialized.
        /// </summary>
        /// <value><c>true</c> if this instance has initialized; otherwise, <c>false</c>.</value>
        public bool HasInitialized { get; protected set; }

        #endregion

    }

}
