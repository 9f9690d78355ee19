// Stand-in for Google.Android.Material.BottomSheet of the Xamarin Material binding (Xamarin.Android platform is not available on Linux).
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.BottomSheet
{
    /// <summary>A dialog sliding up from the bottom with a layout of the app; the device prints and taps its views.</summary>
    public class BottomSheetDialog : Dialog
    {
        public BottomSheetDialog(Context context) : base(context) { }

        public void SetContentView(int layoutResId) => ContentView = LayoutInflater.From(Context).Inflate(layoutResId, null, false);

        public void SetContentView(View view) => ContentView = view;

        FrameLayout sheet;

        /// <summary>A view of the content, or the sheet itself (Material's design_bottom_sheet).</summary>
        public T FindViewById<T>(int id) where T : View => (T)(ContentView?.FindViewById(id)
            ?? (AndroidStubs.Device.Require.Resources.GetName(id) == "design_bottom_sheet" ? sheet ??= new FrameLayout(Context) { Id = id } : null));
    }

    /// <summary>The sheet state of a view (expanded / collapsed); nothing moves, the callback hears the changes.</summary>
    public class BottomSheetBehavior : Java.Lang.Object
    {
        public const int StateDragging = 1, StateSettling = 2, StateExpanded = 3, StateCollapsed = 4, StateHidden = 5;

        static readonly Dictionary<View, BottomSheetBehavior> Behaviors = new Dictionary<View, BottomSheetBehavior>();

        readonly View sheet;
        BottomSheetCallback callback;
        int state = StateCollapsed;

        BottomSheetBehavior(View sheet) { this.sheet = sheet; }

        public static BottomSheetBehavior From(View view)
        {
            if (!Behaviors.TryGetValue(view, out var behavior))
            {
                Behaviors[view] = behavior = new BottomSheetBehavior(view);
            }
            return behavior;
        }

        public int State
        {
            get => state;
            set
            {
                if (state == value)
                {
                    return;
                }
                state = value;
                callback?.OnStateChanged(sheet, value);
            }
        }

        public void SetBottomSheetCallback(BottomSheetCallback callback) => this.callback = callback;

        public int PeekHeight { get; set; }

        public bool FitToContents { get; set; }

        public abstract class BottomSheetCallback : Java.Lang.Object
        {
            public abstract void OnSlide(View bottomSheet, float slideOffset);

            public abstract void OnStateChanged(View bottomSheet, int newState);
        }
    }
}

namespace Google.Android.Material.BottomSheet
{
    /// <summary>A dialog fragment shown as a bottom sheet.</summary>
    public class BottomSheetDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
        public override Dialog OnCreateDialog(global::Android.OS.Bundle savedInstanceState) => new BottomSheetDialog(RequireActivity());
    }
}
