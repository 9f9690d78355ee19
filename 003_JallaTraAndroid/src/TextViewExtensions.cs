/*
 * Sets a TextView's text and does nothing when the view is null.
 */
using Android.Views;
using Android.Widget;
using AViews = Android.Views;

namespace JallaTra.Android
{
    public static class TextViewExtensions
    {
        public static void SetText(this TextView textView, string text)
        {
            if (textView != null)
            {
                textView.Text = text;
            }
        }
    }
}
