/*
 * Supplies list rows by inflating the cell layout, attaching a cell holder to each row view and
 * letting the holder fill the row from the item at that position. GetView reuses a recycled view
 * when one is given, fetches or creates its holder through GetCellHolder, then calls
 * ConfigureCell, which subclasses can override. The adapter also keeps one selected position and
 * marks the matching row as selected on every redraw.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Widget;

using Java.Lang;

using Activity = Android.App.Activity;
using Object = Java.Lang.Object;

namespace JallaTra.Android
{
    public abstract class BaseListAdapter<T, TCellHolder> : BaseAdapter<T>, IListAdapter<T, TCellHolder>
        where TCellHolder : Object, IListCellHolder<T>, new()
    {
        #region Properties

        protected Context _Context;
        private int _CellResourceId;
        /// <summary>
        /// Starts at 0, so the first row is drawn as selected until SetSelectedPosition is called.
        /// </summary>
        public int SelectedPosition { get; private set; }

        #endregion Properties

        #region Constructor
        protected BaseListAdapter(Context context, int cellResourceId) {
            _Context = context;
            _CellResourceId = cellResourceId;
        }
        #endregion Constructor

        #region Functions
        public void SetSelectedPosition(int position)
        {
            SelectedPosition = position;
            // Redraws the visible rows so both the old and the new selected cells update their
            // Selected state.
            NotifyDataSetChanged();
        }

        public TCellHolder GetCellHolder(View view)
        {
            // The holder is stored as a tag keyed by the cell layout id, so a recycled view brings
            // its holder back and its subviews are looked up only once.
            TCellHolder cellHolder = (TCellHolder)view.GetTag(_CellResourceId);

            if (cellHolder == null)
            {
                cellHolder = new TCellHolder();

                cellHolder.SetSubviewsFromParentView(view);
                view.SetTag(_CellResourceId, cellHolder);
            }

            return cellHolder;
        }

        public virtual void ConfigureCell(TCellHolder cellHolder, T obj, int position)
        {
            if (cellHolder != null)
            {
                cellHolder.UpdateWithItem(obj);
            }
        }

        #region BaseAdapter Overrides

        public override Java.Lang.Object GetItem(int position) {
            return null;
        }

        public override View GetView(int position, View convertView, ViewGroup parent) {
            View view = convertView;

            if (view == null) {
                var activity = _Context as Activity;

                if (activity != null) {
                    view = activity.LayoutInflater.Inflate(_CellResourceId, null);
                }
            }

            TCellHolder cellHolder = GetCellHolder(view);
            if (cellHolder != null)
            {
                T obj = this[position];
                ConfigureCell(cellHolder, obj, position);
            }

            /*
             * The call to ListView.SetItemChecked doesn't actually select the cell
             * this call ensures the cell is selected if it matches the SelectedPosition index
             */
            view.Selected = (position == SelectedPosition);

            return view;
        }
        #endregion BaseAdapter Overrides

        #endregion Functions
    }
}
