/*
 * Turns a finished horizontal swipe on a RecyclerView row into a call on the owner's callback with
 * the swipe direction and the row's adapter position. Dragging is switched off, so rows can be
 * swiped but never reordered.
 */
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android.Classes.LineupHQExpress
{
    /// <summary>
    /// Swipes on a player list: the list's owner hears the direction (ItemTouchHelper.Right adds, Left excludes).
    /// </summary>
    public class LHQItemTouchHelper : ItemTouchHelper.Callback
    {
        readonly ISwipeCallback swipeCallback;

        public LHQItemTouchHelper(ISwipeCallback swipeCallback)
        {
            this.swipeCallback = swipeCallback;
        }

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            // Zero drag flags rules out long-press reordering, and Left and Right are the only
            // swipe directions, so OnSwiped reports one of those two.
            return MakeMovementFlags(0, ItemTouchHelper.Left | ItemTouchHelper.Right);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            return false;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            swipeCallback.SwipeFinished(direction, viewHolder.AdapterPosition);
        }

        public interface ISwipeCallback
        {
            void SwipeFinished(int dir, int swipedPosition);
        }
    }
}
