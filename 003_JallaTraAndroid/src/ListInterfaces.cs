using Android.Views;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public delegate void SiteSelected(ISite site);

    /// <summary>
    /// a cell holder keeps a list row's subviews and shows one item in them.
    /// </summary>
    public interface IListCellHolder<T>
    {
        void SetSubviewsFromParentView(View parentView);
        void UpdateWithItem(T item);
    }

    public interface IModelListCellHolder<TModel> : IListCellHolder<TModel> where TModel : IModelObject { }

    public interface IListAdapter<T, TCellHolder> where TCellHolder : IListCellHolder<T> { }

    public interface IModelListAdapter<TModel, TCellHolder> : IListAdapter<TModel, TCellHolder>
        where TModel : IModelObject where TCellHolder : IModelListCellHolder<TModel> { }
}
