// Stand-in for the text and button widgets of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Text
        {
            get => text;
            set
            {
                var before = text;
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before.Length, text.Length));
            }
        }

        public string Hint { get; set; }

        public GravityFlags Gravity { get; set; }

        public void SetText(string text) => Text = text;

        /// <summary>
        /// The buffer type is ignored here, while Android uses it to choose a spannable or editable
        /// text buffer.
        /// </summary>
        public void SetText(string text, BufferType type) => Text = text;

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }

        public void SetHint(int resId) => Hint = Context.GetString(resId);

        /// <summary>
        /// These three setters do nothing here, while Android changes how the text is drawn.
        /// </summary>
        public void SetTextColor(Graphics.Color color) { }

        public void SetTypeface(Graphics.Typeface tf, Graphics.TypefaceStyle style) { }

        public void SetTextSize(ComplexUnitType unit, float size) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        IOnEditorActionListener editorActionListener;

        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorActionListener = l;

        /// <summary>The keyboard's action key (Done, Next, ...) on this field; true when a handler took it.</summary>
        internal bool OnEditorAction(ImeAction action)
        {
            var args = new EditorActionEventArgs(false, action);
            EditorAction?.Invoke(this, args);
            return (editorActionListener?.OnEditorAction(this, action, null) ?? false) | args.Handled;
        }

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId)
            {
                Handled = handled;
                ActionId = actionId;
            }

            public ImeAction ActionId { get; }

            public bool Handled { get; set; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context) : base(context) { }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            // Always true here, while Android's CompoundButton returns whether a click listener
            // handled the click.
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>Shows a drawable; the name of the drawable is remembered and printed by the device.</summary>
    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal string ImageName { get; set; }

        /// <summary>The URL an image loader was asked to show here.</summary>
        internal string ImageUrl { get; set; }

        public void SetImageResource(int resId)
        {
            ImageName = resId == 0 ? null : Drawable.FromResource(resId).Name;
            ImageUrl = null;
        }

        public void SetImageDrawable(Drawable drawable) => ImageName = drawable?.Name;

        /// <summary>
        /// Each read builds a new Drawable from the remembered name, while Android returns the same
        /// drawable object that was set.
        /// </summary>
        public Drawable Drawable => ImageName == null ? null : new Drawable(ImageName);

        public void SetColorFilter(Graphics.Color color) { }

        public void SetColorFilter(Graphics.Color color, Graphics.PorterDuff.Mode mode) { }

        public void SetAdjustViewBounds(bool adjustViewBounds) { }

        public void SetScaleType(ScaleType scaleType) { }

        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType() { }

            public static ScaleType FitXy { get; } = new ScaleType();
            public static ScaleType CenterCrop { get; } = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Stored as given, while Android clamps progress to the bar's range.
        /// </summary>
        public int Progress { get; set; }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Orientation Orientation { get; set; }

        public void SetGravity(GravityFlags gravity) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public GravityFlags Gravity { get; set; }

            /// <summary>
            /// Does nothing here, so BottomMargin keeps its value, while Android's setMargins sets
            /// all four margins.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom) { }

            public int BottomMargin { get; set; }
        }
    }

    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context) { }

        public GridLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>A short message; the device prints `toast: TEXT` when it is shown.</summary>
    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));

        public virtual void Show() => AndroidStubs.Device.Require.Print("toast: " + text);
    }
}
