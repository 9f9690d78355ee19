// Stand-in for AndroidX.RecyclerView of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// A list whose rows are view holders of its adapter. Every row is created and bound on the UI loop whenever the
    /// adapter is set or changes (holders are reused by view type, as on a device), so rows can be printed and tapped;
    /// an attached ItemTouchHelper takes the device's `swipe LIST[ROW] left|right`.
    /// </summary>
    public class RecyclerView : AdapterView
    {
        public const int NoPosition = -1;
        public const int Horizontal = 0;
        public const int Vertical = 1;

        Adapter adapter;
        readonly Dictionary<View, ViewHolder> holders = new Dictionary<View, ViewHolder>();
        internal ItemTouchHelper TouchHelper;

        public RecyclerView(Context context) : base(context) { }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal override IAdapter RawAdapter => null;

        public LayoutManager GetLayoutManager() => layoutManager;

        LayoutManager layoutManager;

        public void SetLayoutManager(LayoutManager layout) => layoutManager = layout;

        public Adapter GetAdapter() => adapter;

        public void SetAdapter(Adapter value)
        {
            adapter?.Views.Remove(this);
            adapter = value;
            value?.Views.Add(this);
            RequestRows();
        }

        /// <summary>
        /// Decorations are dropped here, so OnDrawOver is never called, whereas AndroidX keeps them
        /// and draws them over the rows.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor) { }

        /// <summary>
        /// This stub does nothing here; AndroidX scrolls the list to the given position.
        /// </summary>
        public void ScrollToPosition(int position) { }

        public int GetChildAdapterPosition(View child) => holders.TryGetValue(child, out var holder) ? holder.AdapterPosition : NoPosition;

        internal ViewHolder HolderAt(int position) => GetChildAt(position) is View row && holders.TryGetValue(row, out var holder) ? holder : null;

        internal override IEnumerable<View> MakeRows(List<View> old)
        {
            var spare = old.Where(holders.ContainsKey).Select(v => holders[v]).ToList();
            holders.Clear();
            int count = adapter?.ItemCount ?? 0;
            for (int i = 0; i < count; i++)
            {
                int type = adapter.GetItemViewType(i);
                var holder = spare.FirstOrDefault(h => h.ItemViewType == type);
                if (holder != null)
                {
                    spare.Remove(holder);
                    adapter.OnViewRecycled(holder);
                }
                else
                {
                    holder = adapter.OnCreateViewHolder(this, type)
                        ?? throw new Java.Lang.IllegalStateException("The adapter made no view holder for view type " + type);
                    holder.ItemViewType = type;
                }
                holder.AdapterPosition = i;
                adapter.OnBindViewHolder(holder, i);
                holders[holder.ItemView] = holder;
                yield return holder.ItemView;
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Views = new List<RecyclerView>();

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => NoPosition;

            public virtual void OnViewRecycled(Java.Lang.Object holder) { }

            /// <summary>The lists showing this adapter bind all their rows again (on the UI loop).</summary>
            public void NotifyDataSetChanged()
            {
                foreach (var view in Views.ToArray())
                {
                    view.RequestRows();
                }
            }

            /// <summary>
            /// All three notifications rebind every row of each attached list, whereas AndroidX
            /// updates only the affected item and animates the change.
            /// </summary>
            public void NotifyItemChanged(int position) => NotifyDataSetChanged();

            public void NotifyItemRemoved(int position) => NotifyDataSetChanged();

            public void NotifyItemInserted(int position) => NotifyDataSetChanged();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            public View ItemView { get; }

            public int AdapterPosition { get; internal set; } = NoPosition;

            /// <summary>
            /// This is always the adapter position here; in AndroidX the two can differ while
            /// adapter updates are still pending.
            /// </summary>
            public int LayoutPosition => AdapterPosition;

            public int ItemViewType { get; internal set; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state) { }
        }

        public class State : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            // The reverseLayout argument is ignored, and rows are not laid out by this manager at
            // all.
            Orientation = orientation;
        }

        public int Orientation { get; }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public DividerItemDecoration(Context context, int orientation) { }
    }

    /// <summary>Swipes (and drags) on a list's rows, told to its Callback; the device's `swipe` command performs one.</summary>
    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1, Down = 2, Left = 4, Right = 8, Start = 16, End = 32;
        public const int ActionStateIdle = 0, ActionStateSwipe = 1, ActionStateDrag = 2;

        internal readonly Callback TouchCallback;

        public ItemTouchHelper(Callback callback) { TouchCallback = callback; }

        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            // Null is ignored here, so the list attached before keeps this helper; AndroidX
            // detaches the helper from its previous list when given null.
            if (recyclerView != null)
            {
                recyclerView.TouchHelper = this;
            }
        }

        /// <summary>A finished swipe of a row in a direction (Left or Right), if the callback allows it.</summary>
        internal bool Swipe(RecyclerView list, RecyclerView.ViewHolder holder, int direction)
        {
            int swipeFlags = (TouchCallback.GetMovementFlags(list, holder) >> 8) & 0xff;
            if (!TouchCallback.IsItemViewSwipeEnabled || (swipeFlags & direction) == 0)
            {
                return false;
            }
            TouchCallback.OnSelectedChanged(holder, ActionStateSwipe);
            TouchCallback.OnSwiped(holder, direction);
            TouchCallback.OnSelectedChanged(null, ActionStateIdle);
            return true;
        }

        public abstract class Callback : Java.Lang.Object
        {
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) =>
                (swipeFlags | dragFlags) | swipeFlags << 8 | dragFlags << 16;

            public virtual bool IsLongPressDragEnabled => true;

            public virtual bool IsItemViewSwipeEnabled => true;

            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);

            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);

            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState) { }

            public virtual void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive) { }
        }
    }
}
