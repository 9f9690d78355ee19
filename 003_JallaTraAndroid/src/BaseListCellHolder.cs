using Android.Views;

using Java.Lang;

namespace JallaTra.Android
{
    public abstract class BaseListCellHolder<T> : Object, IListCellHolder<T>
    {
        public View DividerView { get; set; }

        /// <summary>
        /// A null item resets the cell through PrepareForReuse; subclasses fill in the views for
        /// non-null items.
        /// </summary>
        public virtual void UpdateWithItem(T item)
        {
            if(item == null)
            {
                PrepareForReuse();
            }
        }

        public virtual void SetSubviewsFromParentView(View parentView)
        {
            //gets called when cellholder is constructed for the first time
        }

        public virtual void PrepareForReuse()
        {
            //gets called before we get our first cell, and again when we are recycling a cell
        }
    }
}
