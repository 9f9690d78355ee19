using Android.Views;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public delegate void SiteSelected(ISite site);

    public delegate void GenericSelected(IStringObject name);

    /// <summary>a list screen: its layout, its rows' layout and how it loads its items.</summary>
    public interface IListFragment<TItem, TCellHolder, TListAdapter> where TCellHolder : IListCellHolder<TItem> { }

    /// <summary>
    /// a cell holder keeps a list row's subviews and shows one item in them.
    /// </summary>
    public interface IListCellHolder<T>
    {
        void SetSubviewsFromParentView(View parentView);
        void UpdateWithItem(T item);
    }

    public interface IModelListCellHolder<TModel> : IListCellHolder<TModel> where TModel : IModelObject { }

    public interface IListAdapter<T, TCellHolder> where TCellHolder : IListCellHolder<T>
    {
        int SelectedPosition { get; }
        void SetSelectedPosition(int position);
    }

    public interface IModelListAdapter<TModel, TCellHolder> : IListAdapter<TModel, TCellHolder>
        where TModel : IModelObject where TCellHolder : IModelListCellHolder<TModel> { }
}
