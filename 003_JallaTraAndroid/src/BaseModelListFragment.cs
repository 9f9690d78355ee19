using Android.OS;
using Android.Widget;
using Android.Views;

using JallaTra.Android;
using JallaTra.Core.Models;

namespace JallaTra.Android {
    /// <summary>
    /// Custom ListFragment designed to work with my custom IModelObject data
    /// It has properties and methods for all of the lsit view functionality needed for the application
    /// </summary>
    public abstract class BaseModelListFragment<TModel, TCellHolder, TModelListAdapter>:
        BaseListFragment<TModel, TCellHolder, TModelListAdapter>
        where TModel: IModelObject
        where TCellHolder: class, IModelListCellHolder<TModel>
        where TModelListAdapter : class, IModelListAdapter<TModel, TCellHolder>, IListAdapter {

        public new TModelListAdapter ListAdapter {
            get { return base.ListAdapter; }
            set { base.ListAdapter = value; }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
            // Loading starts once the list view and adapter are in place; the task is not awaited,
            // so this returns before the data arrives.
            UpdateData();
        }
    }
}
