// Stand-in for the adapters and adapter views of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Util;
using Android.Views;
using AndroidStubs;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>The views showing this adapter create and bind their rows again.</summary>
        public virtual void NotifyDataSetChanged()
        {
            foreach (var observer in observers.ToArray())
            {
                observer.OnChanged();
            }
        }

        public void RegisterDataSetObserver(DataSetObserver observer) => observers.Add(observer);

        public void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }

    /// <summary>
    /// A view of adapter rows. Whenever the adapter is set or changes, every row is really created and bound
    /// through the adapter's GetView (on the UI loop) and kept as a child, so rows can be printed and tapped.
    /// </summary>
    public abstract class AdapterView : ViewGroup
    {
        readonly RowObserver rowObserver;
        bool rowsPending;

        protected AdapterView(Context context) : base(context) { rowObserver = new RowObserver(this); }

        /// <summary>
        /// The attribute set is ignored here, while Android reads the view's XML attributes from
        /// it.
        /// </summary>
        protected AdapterView(Context context, IAttributeSet attrs) : this(context) { }

        /// <summary>
        /// Setting this on a Spinner is accepted in this stub, while Android's Spinner throws when
        /// given an item-click listener.
        /// </summary>
        public IOnItemClickListener OnItemClickListener { get; set; }

        public IOnItemSelectedListener OnItemSelectedListener { get; set; }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal abstract IAdapter RawAdapter { get; }

        internal void SwapAdapter(IAdapter old, IAdapter value)
        {
            old?.UnregisterDataSetObserver(rowObserver);
            value?.RegisterDataSetObserver(rowObserver);
            RequestRows();
        }

        internal void RequestRows()
        {
            if (rowsPending)
            {
                return;
            }
            rowsPending = true;
            Device.Require.Post(BuildRows);
        }

        void BuildRows()
        {
            rowsPending = false;
            var old = new List<View>(Children);
            RemoveAllViews();
            foreach (var row in MakeRows(old))
            {
                (row.ParentGroup)?.RemoveView(row);
                AddView(row);
            }
            RowsBuilt();
        }

        /// <summary>Every row of the adapter, bound again; old rows are handed back for reuse.</summary>
        internal virtual IEnumerable<View> MakeRows(List<View> old)
        {
            var adapter = RawAdapter;
            int count = adapter?.Count ?? 0;
            for (int i = 0; i < count; i++)
            {
                // Old rows go back to GetView as convertView by position alone, while Android's
                // list views create only the rows on screen and recycle them through a pool kept
                // per view type.
                yield return adapter.GetView(i, i < old.Count ? old[i] : null, this)
                    ?? throw new Java.Lang.IllegalStateException("The adapter returned no view for row " + i);
            }
        }

        internal virtual void RowsBuilt() { }

        public bool PerformItemClick(View view, int position, long id)
        {
            bool handled = false;
            if (OnItemClickListener != null)
            {
                OnItemClickListener.OnItemClick(this, view, position, id);
                handled = true;
            }
            if (ItemClick != null)
            {
                ItemClick(this, new ItemClickEventArgs(this, view, position, id));
                handled = true;
            }
            return handled;
        }

        internal void FireItemSelected(int position)
        {
            if (position < 0)
            {
                OnItemSelectedListener?.OnNothingSelected(this);
                return;
            }
            var view = GetChildAt(position);
            long id = RawAdapter.GetItemId(position);
            OnItemSelectedListener?.OnItemSelected(this, view, position, id);
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));
        }

        public interface IOnItemClickListener
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        /// <summary>What ItemClick and ItemSelected both tell: the row's view, position and id.</summary>
        public abstract class ItemEventArgs : EventArgs
        {
            protected ItemEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemClickEventArgs : ItemEventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public class ItemSelectedEventArgs : ItemEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        sealed class RowObserver : DataSetObserver
        {
            readonly AdapterView view;

            public RowObserver(AdapterView view) { this.view = view; }

            public override void OnChanged() => view.RequestRows();
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : IAdapter
    {
        protected AdapterView(Context context) : base(context) { }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        T adapter;

        /// <summary>Setting it drops the old adapter's rows and builds the new one's.</summary>
        public virtual T Adapter
        {
            get => adapter;
            set
            {
                var old = adapter;
                adapter = value;
                SwapAdapter(old, value);
            }
        }

        internal override IAdapter RawAdapter => Adapter;
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context) { }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>Raised when the list scrolls: nothing scrolls on this device.</summary>
        public event EventHandler<ScrollEventArgs> Scroll;

        public class ScrollEventArgs : EventArgs
        {
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A grid of adapter rows; every cell is a row here.</summary>
    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void InvalidateViews() => RequestRows();
    }

    /// <summary>Rows of strings (or of any object's ToString) in a layout that is, or holds, a TextView.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        readonly int textViewResourceId;
        protected readonly List<object> Items;

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, new List<object>()) { }

        public ArrayAdapter(Context context, int resource, int textViewResourceId) : this(context, resource, textViewResourceId, new List<object>()) { }

        protected ArrayAdapter(Context context, int resource, int textViewResourceId, List<object> items)
        {
            this.context = context;
            this.resource = resource;
            this.textViewResourceId = textViewResourceId;
            Items = items;
        }

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId) =>
            new ArrayAdapter(context, textViewResId, 0, new List<object>(context.Resources.GetStringArray(textArrayResId)));

        public override int Count => Items.Count;

        public override Java.Lang.Object GetItem(int position) => Items[position] as Java.Lang.Object ?? new Java.Lang.String(Items[position]?.ToString());

        public override long GetItemId(int position) => position;

        /// <summary>
        /// Ignored here, while Android keeps this layout for the rows of the drop-down.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
            // When no text view id is given, Android's ArrayAdapter casts the whole row layout to
            // TextView and throws IllegalStateException if it is not one, while this stub searches
            // the layout for a fixed id instead.
            var text = view as TextView ?? view.FindViewById<TextView>(textViewResourceId != 0 ? textViewResourceId : 0x01020014);
            text.Text = Items[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource) { }

        public ArrayAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }

        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, 0, new List<object>(objects.Cast<object>())) { }

        public ArrayAdapter(Context context, int resource, T[] objects) : this(context, resource, (IList<T>)objects) { }

        public T this[int position] => (T)Items[position];
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context) : base(context) { }

        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A drop-down: every item is a row; the selected one is reported through ItemSelected.</summary>
    public class Spinner : AbsSpinner
    {
        int selected = -1;
        int reported = -1;

        public Spinner(Context context) : base(context) { }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public override ISpinnerAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                selected = value != null && value.Count > 0 ? 0 : -1;
                reported = -1;
                base.Adapter = value;
            }
        }

        public int SelectedItemPosition => selected;

        public Java.Lang.Object SelectedItem => Adapter != null && selected >= 0 && selected < Adapter.Count ? Adapter.GetItem(selected) : null;

        public void SetSelection(int position)
        {
            selected = position;
            Device.Require.Post(ReportSelection);
        }

        internal override void RowsBuilt() => ReportSelection();

        void ReportSelection()
        {
            int count = Adapter?.Count ?? 0;
            if (selected >= count)
            {
                selected = count - 1;
            }
            if (selected == -1 && count > 0)
            {
                selected = 0;
            }
            if (selected != reported)
            {
                reported = selected;
                FireItemSelected(selected);
            }
        }
    }
}
