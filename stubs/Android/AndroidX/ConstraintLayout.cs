// Stand-in for AndroidX.ConstraintLayout of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }

        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A group of a constraint layout's views (shown or hidden together): a plain view here.</summary>
    public class Group : View
    {
        public Group(Context context) : base(context) { }

        public Group(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
