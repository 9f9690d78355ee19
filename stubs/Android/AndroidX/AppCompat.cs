// Stand-in for AndroidX.AppCompat.App of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using Android.Content;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ActionBar();
    }

    /// <summary>The app bar a toolbar stands for; its buttons and title are not shown here.</summary>
    public class ActionBar : Java.Lang.Object
    {
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
    }

    /// <summary>The AppCompat alert dialog: printed when shown, answered with the device's `dialog BUTTON`.</summary>
    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public new class Builder : Builder<AlertDialog, Builder>
        {
            public Builder(Context context) : base(new AlertDialog(context)) { }
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Android.Content.Context context) : base(context) { }

        public Toolbar(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }
}
