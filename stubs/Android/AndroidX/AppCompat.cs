// Stand-in for AndroidX.AppCompat.App of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using Android.Content;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ActionBar();

        public bool SupportRequestWindowFeature(int featureId) => true;
    }

    /// <summary>The drawer button of an app bar (no drawer is shown here).</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object
    {
    }

    /// <summary>The app bar a toolbar stands for; its buttons and title are not shown here.</summary>
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }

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
    public class AppCompatButton : Android.Widget.Button
    {
        public AppCompatButton(Android.Content.Context context) : base(context) { }

        public AppCompatButton(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A search field: typing into it raises QueryTextChange.</summary>
    public class SearchView : Android.Widget.EditText
    {
        public SearchView(Android.Content.Context context) : base(context) { TextChanged += (sender, args) => QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, Text)); }

        public SearchView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : this(context) { }

        public event System.EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public class QueryTextChangeEventArgs : System.EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }
            public string NewText { get; }
        }
    }

    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Android.Content.Context context) : base(context) { }

        public Toolbar(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }
}
