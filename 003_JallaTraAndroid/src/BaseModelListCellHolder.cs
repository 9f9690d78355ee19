using JallaTra.Core.Models;

namespace JallaTra.Android
{
    /// <summary>
    /// List Cell holders are designed to allow quick recycling of cells
    /// by removing the need to traverse the hierarchy every time a row needs
    /// to be displayed
    /// </summary>
    public abstract class BaseModelListCellHolder<TModel> : BaseListCellHolder<TModel>, IModelListCellHolder<TModel>
        where TModel:IModelObject
    {
    }
}
