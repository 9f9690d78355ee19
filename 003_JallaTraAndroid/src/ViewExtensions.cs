/*
 * Null-tolerant setters for a view's Selected, Enabled and Visibility properties. Each returns
 * without effect when the view is null, so a possibly-null result from FindViewById can be passed
 * straight in.
 */
using Android.Views;
using Android.Widget;
using AViews = Android.Views;

namespace JallaTra.Android
{
    public static class ViewExtensions
    {
        public static void SetSelected(this View view, bool selected)
        {
            if (view == null)
            {
                return;
            }

            view.Selected = selected;
        }

        public static void SetEnabled(this View view, bool enabled)
        {
            if (view == null)
            {
                return;
            }

            view.Enabled = enabled;
        }

        public static void SetVisibility(this View view, AViews.ViewStates viewState)
        {
            if (view == null)
            {
                return;
            }

            view.Visibility = viewState;
        }
    }
}
