namespace JallaTra.Core.Models
{
    public interface IModelObject
    {
        long Id { get; }
    }

    /// <summary>
    /// base class for all models: every model has a long identifier.
    /// </summary>
    public class ModelObject : IModelObject
    {
        /// <summary>
        /// The setter is on the class only; IModelObject exposes just the getter.
        /// </summary>
        public long Id { get; set; }
    }
}
