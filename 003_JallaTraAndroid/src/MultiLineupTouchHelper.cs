/*
 * A swipe-only ItemTouchHelper callback for the multi-lineup and player-exposure lists. Each
 * constructor stores one of the two adapters and the host activity. The activity supplies
 * resources for the painted swipe backgrounds. Dragging is off, and OnMove never reorders. A
 * finished swipe passes its direction and adapter position to swipeCallback. While a swipe is in
 * progress, OnChildDraw slides the row and paints a coloured strip with an icon under it. The
 * strip and icon depend on the swipe direction.
 */
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using SharedQB;
using System;
using Android.App;
using Android.Content;
using JallaTra.Android.Classes.LineupHQExpress;
using JallaTra.Core.Models;
using JallaTra.Core.Services;

namespace JallaTra.Android
{
    public class MultiLineupTouchHelper : ItemTouchHelper.Callback
    {
        RecyclerView mRecyclerView;
        LHQMultiLineupAdapter multiLineupAdapter;
        LHQPlayerExposureAdapter playerExposureAdapter;
        Activity mContext;
        /// <summary>
        /// Must be assigned before any swipe finishes, because OnSwiped calls it without a null
        /// check.
        /// </summary>
        public LHQItemTouchHelper.ISwipeCallback swipeCallback;
        private IItemTouchHelperAdapter mAdapter;
        public static float AlphaFull = 1.0f;

        public MultiLineupTouchHelper(Activity activity, LHQMultiLineupAdapter multiLineupAdapter)
        {
            this.multiLineupAdapter = multiLineupAdapter;
            mContext = activity;
        }

        public MultiLineupTouchHelper(Activity activity, LHQPlayerExposureAdapter playerExposureAdapter)
        {
            this.playerExposureAdapter = playerExposureAdapter;
            mContext = activity;
        }

        public override bool IsLongPressDragEnabled
        {
            get { return false; }
        }

        public override bool IsItemViewSwipeEnabled
        {
            get
            {
                return true;
            }
        }

        private bool dragEnabled = true;
        private bool swipeEnabled = true;
		
        /// <summary>
        /// Drag flags of 0 allow no drag direction. Left and right are the only swipe directions.
        /// </summary>
        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            int dragFlags = 0;

            int swipeFlags = ItemTouchHelper.Left | ItemTouchHelper.Right;

            return MakeMovementFlags(dragFlags, swipeFlags);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            return false;
        }

        /// <summary>
        /// Each constructor sets only one adapter field, so only one of these checks passes and the
        /// callback runs once per swipe.
        /// </summary>
        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            if (multiLineupAdapter != null)
            {
                swipeCallback.SwipeFinished(direction, viewHolder.AdapterPosition);
            }

            if (playerExposureAdapter != null)
            {
                swipeCallback.SwipeFinished(direction, viewHolder.AdapterPosition);
            }
        }

        /// <summary>
        /// The row is moved by setting TranslationX to dX, and the strip is drawn on the canvas
        /// behind it. Non-swipe states fall back to the base drawing.
        /// </summary>
        public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            if (actionState == ItemTouchHelper.ActionStateSwipe)
            {
                viewHolder.ItemView.TranslationX = dX;

                Paint paint = new Paint();
                if (dX > 0) //swipe the view to the right for add
                {
                    Bitmap icon = BitmapFactory.DecodeResource(mContext.Resources, SharedQB.Resource.Drawable.add_light);
                    // This centres the icon vertically. With Top 200, Height 100 and a 48px icon,
                    // top = 200+50-24 = 226.
                    var top = Math.Abs(viewHolder.ItemView.Top + viewHolder.ItemView.Height / 2 - icon.Height / 2);

                    paint.Color = ColorHelper.GetColor(mContext, SharedQB.Resource.Color.lhq_light_blue);
                    // The strip runs from the row's left edge to x = dX and grows as the row moves
                    // right. The icon sits 10px in from the left.
                    c.DrawRect(viewHolder.ItemView.Left, viewHolder.ItemView.Top, dX, viewHolder.ItemView.Bottom, paint);
                    c.DrawBitmap(icon, viewHolder.ItemView.Left + 10, top, paint);
                }
                else //swipe the view to the left for remove
                {
                    Bitmap icon = BitmapFactory.DecodeResource(mContext.Resources, SharedQB.Resource.Drawable.trash);
                    var top = Math.Abs(viewHolder.ItemView.Top + viewHolder.ItemView.Height / 2 - icon.Height / 2);

                    paint.Color = ColorHelper.GetColor(mContext, SharedQB.Resource.Color.weather_red);
                    // Here dX is negative, so Right+dX is left of Right and the strip grows
                    // leftward. The icon sits 20px in from the right edge.
                    c.DrawRect(viewHolder.ItemView.Right + dX, viewHolder.ItemView.Top, viewHolder.ItemView.Right, viewHolder.ItemView.Bottom, paint);
                    c.DrawBitmap(icon, viewHolder.ItemView.Right - (icon.Width + 20), top, paint);
                }
            }
            else
            {
                base.OnChildDraw(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            }
        }

        public override void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
        {
            base.OnSelectedChanged(viewHolder, actionState);
        }

        /// <summary>
        /// This type is separate from LHQItemTouchHelper.ISwipeCallback, which swipeCallback uses.
        /// Its SwipeFinished also takes a projection.
        /// </summary>
        public interface ISwipeCallback
        {
            void SwipeFinished(int dir, int swipedPosition, IProjection projection);
        }
    }
}
