// Stand-in for Android.Views.LayoutInflater of Mono.Android (Xamarin.Android platform is not available on Linux).
using Android.Content;
using AndroidStubs;

namespace Android.Views
{
    /// <summary>Builds views from the app's Resources/layout/*.xml.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        internal readonly AndroidX.Fragment.App.Fragment ParentFragment;

        internal LayoutInflater(Context context, AndroidX.Fragment.App.Fragment parentFragment = null)
        {
            Context = context;
            ParentFragment = parentFragment;
        }

        public Context Context { get; }

        /// <summary>
        /// Each call makes a new inflater with no parent fragment; Android instead returns the
        /// context's own inflater service.
        /// </summary>
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot) => Inflation.Inflate(this, resource, root, attachToRoot);
    }
}
