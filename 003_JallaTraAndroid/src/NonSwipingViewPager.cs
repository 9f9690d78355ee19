/*
 * ViewPager that ignores touch input, so pages change only through code. It also asks its parent
 * not to intercept touches that reach it.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace JallaTra.Android
{
    public class NonSwipingViewPager : ViewPager
    {
        public NonSwipingViewPager(Context context) : base(context)
        {
        }

        public NonSwipingViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Runs for every touch passing through and stops ancestors from taking over the
            // gesture. Returning false leaves the event to child views.
            Parent.RequestDisallowInterceptTouchEvent(true);
            return false;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Declining every touch keeps the pager from scrolling when the user drags.
            return false;
        }
    }
}
