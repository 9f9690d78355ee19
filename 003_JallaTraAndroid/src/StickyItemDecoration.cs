/*
 * Draws a copy of the current section's header pinned at the top of a RecyclerView, over the
 * items. mListener maps item positions to header positions, supplies the header layout, binds its
 * data and says which positions are headers. Each draw pass inflates and measures a fresh header
 * for the top visible item. If the child crossing that header's bottom edge is itself a header,
 * the pinned header is shifted up so the next one appears to push it away.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace JallaTra.Android
{
    public class StickyItemDecoration : RecyclerView.ItemDecoration
    {
        public interface IStickyHeaderInterface
        {
            int getHeaderPositionForItem(int itemPosition);
            int getHeaderLayout(int headerPosition);
            void bindHeaderData(View header, int headerPosition);
            bool isHeader(int itemPosition);
        }

        private IStickyHeaderInterface mListener;
        private int mStickyHeaderHeight;

        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            base.OnDrawOver(c, parent, state);

            // Child 0 is the top visible child; an empty list draws nothing.
            View topChild = parent.GetChildAt(0);
            if (topChild == null)
            {
                return;
            }

            int topChildPosition = parent.GetChildAdapterPosition(topChild);
            // NoPosition is returned for a child that has no adapter position, for example one
            // being removed, and the pass is skipped.
            if (topChildPosition == RecyclerView.NoPosition)
            {
                return;
            }

            int headerPos = mListener.getHeaderPositionForItem(topChildPosition);
            View currentHeader = GetHeaderViewForItem(headerPos, parent);
            // Must run before getChildInContact, because measuring here sets mStickyHeaderHeight,
            // which that method reads.
            fixLayoutSize(parent, currentHeader);
            int contactPoint = currentHeader.Bottom;
            View childInContact = getChildInContact(parent, contactPoint, headerPos);

            if (childInContact != null && mListener.isHeader(parent.GetChildAdapterPosition(childInContact)))
            {
                moveHeader(c, currentHeader, childInContact);
                return;
            }
            drawHeader(c, currentHeader);
        }

        /// <summary>
        /// Inflated with attachToRoot false: the parent only supplies layout parameters, which
        /// fixLayoutSize reads.
        /// </summary>
        private View GetHeaderViewForItem(int headerPosition, RecyclerView parent)
        {
            int layoutResId = mListener.getHeaderLayout(headerPosition);
            View header = LayoutInflater.From(parent.Context).Inflate(layoutResId, parent, false);
            mListener.bindHeaderData(header, headerPosition);
            return header;
        }

        private void drawHeader(Canvas c, View header)
        {
            c.Save();

            c.Translate(0, 0);
            header.Draw(c);
            c.Restore();
        }

        private void moveHeader(Canvas c, View currentHeader, View nextHeader)
        {
            c.Save();

            // Example: a header 60 high and a next header whose top is at 40 give a shift of -20,
            // so the pinned header spans -20 to 40 and its bottom meets the next header.
            c.Translate(0, nextHeader.Top - currentHeader.Height);
            currentHeader.Draw(c);
            c.Restore();
        }

        private View getChildInContact(RecyclerView parent, int contactPoint, int currentHeaderPos)
        {
            View childInContact = null;
            for (int i = 0; i < parent.ChildCount; i++)
            {
                // A header other than the pinned one is treated as if it had the pinned header's
                // height: a 40-pixel header under a 60-pixel pinned header gets a tolerance of 20.
                int heightTolerance = 0;
                View child = parent.GetChildAt(i);

                if (currentHeaderPos != parent.GetChildAdapterPosition(child) && mListener.isHeader(parent.GetChildAdapterPosition(child)))
                {
                    heightTolerance = mStickyHeaderHeight - child.Height;
                }

                int childBottomPosition;
                // The tolerance applies only to children whose top is below the RecyclerView's top
                // edge.
                if (child.Top > 0)
                {
                    childBottomPosition = child.Bottom + heightTolerance;
                }
                else
                {
                    childBottomPosition = child.Bottom;
                }

                // A child is in contact when it spans the contact point. With contactPoint 60, a
                // child from 50 to 110 matches and one ending at 60 does not. The first match in
                // child order wins.
                if (childBottomPosition > contactPoint)
                {
                    if (child.Top <= contactPoint)
                    {
                        // This child overlaps the contactPoint
                        childInContact = child;
                        break;
                    }
                }
            }
            return childInContact;
        }

        /**
         * Properly measures/fixes sticky header's size, because we're not using one of:
         * - StickyHeaderAdapter/-Decoration
         * - RecyclerView's getChildViewHolder
         */
        private void fixLayoutSize(ViewGroup parent, View view)
        {
            int widthSpec = View.MeasureSpec.MakeMeasureSpec(parent.Width, MeasureSpecMode.Exactly);
            int heightSpec = View.MeasureSpec.MakeMeasureSpec(parent.Height, MeasureSpecMode.Unspecified);

            int childWidthSpec = ViewGroup.GetChildMeasureSpec(widthSpec, parent.PaddingLeft + parent.PaddingRight, view.LayoutParameters.Width);
            int childHeightSpec = ViewGroup.GetChildMeasureSpec(heightSpec, parent.PaddingTop + parent.PaddingBottom, view.LayoutParameters.Height);

            view.Measure(childWidthSpec, childHeightSpec);

            // Lays the header out at 0,0 and stores its measured height in mStickyHeaderHeight in
            // the same call.
            view.Layout(0, 0, view.MeasuredWidth, mStickyHeaderHeight = view.MeasuredHeight);
        }

    }

}
