/*
 * Backs a list adapter with a list of model objects: Count, the indexer and item ids all read from
 * ModelObjects, and replacing that list triggers a redraw.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Widget;

using Java.Lang;

using JallaTra.Core.Models;


namespace JallaTra.Android
{
    public abstract class BaseModelListAdapter<TModel, TCellHolder> : BaseListAdapter<TModel, TCellHolder>, IModelListAdapter<TModel, TCellHolder>
        where TModel: IModelObject
        where TCellHolder:Java.Lang.Object, IModelListCellHolder<TModel>, new()
    {
        #region Properties

        private IList<TModel> _ModelObjects = new List<TModel>();
        #endregion Properties

        #region Constructor
        protected BaseModelListAdapter(Context context, int resource) : base(context, resource) {
        }
        #endregion Constructor

        #region BaseAdapter overrides

        public override int Count {
            get {
                // A null list is shown as an empty list instead of failing.
                if(ModelObjects == null)
                {
                    return 0;
                }
                return ModelObjects.Count;
            }
        }

        public override Object GetItem(int position) {
            return null;
        }

        /// <summary>
        /// Routing through the virtual GetModelObject lets subclasses change where an item comes
        /// from, and GetView and GetItemId follow along.
        /// </summary>
        public override TModel this[int index] => GetModelObject(index);

        public override long GetItemId(int position) {
            // Row ids come from each model's Id, so an id stays with its model rather than with
            // the row position.
            return this[position].Id;
        }

        #endregion BaseAdapter overrides

        public virtual IList<TModel> ModelObjects
        {
            get { return _ModelObjects; }
            set {
                _ModelObjects = value;
                NotifyDataSetChanged();
            }
        }

        public virtual TModel GetModelObject(int position)
        {
            return ModelObjects[position];
        }
    }

    
}
