// Stand-in for Android.Views.View and ViewGroup of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using AndroidStubs;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public interface IViewParent
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    /// <summary>A touch on the screen: the device sends none (taps are clicks).</summary>
    public class MotionEvent : Java.Lang.Object
    {
    }

    /// <summary>A node of the view tree the device prints and taps.</summary>
    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        IOnClickListener clickListener;
        ClickImplementor clickEvents;
        Dictionary<int, Java.Lang.Object> keyedTags;

        internal ViewGroup ParentGroup;
        internal Activity OwnerActivity;                  // set on an activity's content frame
        internal AndroidX.Fragment.App.Fragment Fragment; // set on a fragment's root view
        internal AndroidX.Navigation.NavController NavController;

        public View(Context context) { Context = context; }

        public View(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public Java.Lang.Object Tag { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        /// <summary>The background set by code: a drawable, or a color (its resource name when it is one).</summary>
        public Drawable Background { get; private set; }

        public float Alpha { get; set; } = 1;

        public float TranslationX { get; set; }

        // Nothing is measured or drawn: the geometry of every view is empty.
        public int Left => 0;
        public int Top => 0;
        public int Right => 0;
        public int Bottom => 0;
        public int Width => 0;
        public int Height => 0;
        public int MeasuredWidth => 0;
        public int MeasuredHeight => 0;
        public int PaddingLeft => 0;
        public int PaddingTop => 0;
        public int PaddingRight => 0;
        public int PaddingBottom => 0;

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { }

        public void Layout(int l, int t, int r, int b) { }

        public virtual void Draw(Graphics.Canvas canvas) { }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>Inflates a layout into root (attached), as View.inflate does.</summary>
        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public IOnFocusChangeListener OnFocusChangeListener { get; set; }

        public void SetVisibility(ViewStates visibility) => Visibility = visibility;

        public void SetEnabled(bool enabled) => Enabled = enabled;

        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Drawable.FromResource(resid);

        public void SetBackgroundDrawable(Drawable background) => Background = background;

        public void SetBackgroundColor(Graphics.Color color) => Background = new Drawable(Device.Current?.Resources.ColorName(color.ToArgb()) ?? color.ToString());

        /// <summary>
        /// Ignored here, so every Padding property stays 0; on Android these values are stored and
        /// read back by PaddingLeft and the others.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void ClearFocus()
        {
            if (Context is Activity activity && activity.Focus == this)
            {
                activity.Focus = null;
                FocusChanged(false);
            }
        }

        void FocusChanged(bool hasFocus)
        {
            FocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));
            OnFocusChangeListener?.OnFocusChange(this, hasFocus);
        }

        public virtual ViewStates Visibility { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public virtual bool Selected { get; set; }

        public IViewParent Parent => ParentGroup;

        public IBinder WindowToken
        {
            get
            {
                var root = this;
                while (root.ParentGroup != null)
                {
                    root = root.ParentGroup;
                }
                return root.OwnerActivity?.WindowToken;
            }
        }

        public Java.Lang.Object GetTag(int key) => keyedTags != null && keyedTags.TryGetValue(key, out var tag) ? tag : null;

        /// <summary>
        /// Any integer key is accepted here; Android's View.setTag(int, Object) throws
        /// IllegalArgumentException unless the key is an id from the app's resources.
        /// </summary>
        public void SetTag(int key, Java.Lang.Object tag) => (keyedTags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag;

        public event EventHandler Click
        {
            add
            {
                if (clickEvents == null || clickListener != clickEvents)
                {
                    clickEvents = new ClickImplementor();
                    clickListener = clickEvents;
                }
                clickEvents.Handler += value;
            }
            remove
            {
                if (clickEvents != null)
                {
                    clickEvents.Handler -= value;
                }
            }
        }

        /// <summary>Sets the one click listener (replacing Click handlers, as on Android).</summary>
        public void SetOnClickListener(IOnClickListener l) => clickListener = l;

        public virtual bool PerformClick()
        {
            if (clickListener == null)
            {
                return false;
            }
            clickListener.OnClick(this);
            return true;
        }

        public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        internal virtual View FindViewTraversal(int id) => id == Id ? this : null;

        public virtual void BringToFront() { }

        /// <summary>
        /// Any visible, enabled view takes focus here; Android also requires the view to be
        /// focusable, so a view that is not focusable refuses it there.
        /// </summary>
        public bool RequestFocus()
        {
            if (Visibility != ViewStates.Visible || !Enabled)
            {
                return false;
            }
            if (Context is Activity activity && activity.Focus != this)
            {
                var old = activity.Focus;
                activity.Focus = this;
                old?.FocusChanged(false);
                FocusChanged(true);
            }
            return true;
        }

        public interface IOnFocusChangeListener
        {
            void OnFocusChange(View v, bool hasFocus);
        }

        public static class MeasureSpec
        {
            /// <summary>
            /// Returns the size alone and drops the mode; Android packs the mode into the top two
            /// bits of the int, so specs built here cannot be decoded as on Android.
            /// </summary>
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size;
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }

            public bool HasFocus { get; }
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        sealed class ClickImplementor : Java.Lang.Object, IOnClickListener
        {
            public EventHandler Handler;

            public void OnClick(View v) => Handler?.Invoke(v, EventArgs.Empty);
        }
    }

    public abstract partial class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int ChildCount => children.Count;

        /// <summary>
        /// Does nothing here; Android passes the request up to each ancestor.
        /// </summary>
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>
        /// Returns the child's dimension unchanged, ignoring the parent spec and padding that
        /// Android combines into a new spec.
        /// </summary>
        public static int GetChildMeasureSpec(int spec, int padding, int childDimension) => childDimension;

        internal IReadOnlyList<View> Children => children;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            if (child.ParentGroup != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            // An index past the end appends here; Android's ViewGroup.addView throws
            // IndexOutOfBoundsException for it, and only a negative index means append there.
            children.Insert(index < 0 || index > children.Count ? children.Count : index, child);
            child.ParentGroup = this;
        }

        public virtual void RemoveView(View view)
        {
            if (view != null && children.Remove(view))
            {
                view.ParentGroup = null;
            }
        }

        public void RemoveViewAt(int index) => RemoveView(GetChildAt(index));

        public void RemoveViews(int start, int count)
        {
            for (int i = start + count - 1; i >= start; i--)
            {
                RemoveViewAt(i);
            }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in children)
            {
                child.ParentGroup = null;
            }
            children.Clear();
        }

        internal override View FindViewTraversal(int id)
        {
            if (id == Id)
            {
                return this;
            }
            foreach (var child in children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    /// <summary>A placeholder for a layout inflated later; nothing here inflates it.</summary>
    public sealed class ViewStub : View
    {
        public ViewStub(Context context) : base(context) { Visibility = ViewStates.Gone; }

        public ViewStub(Context context, IAttributeSet attrs) : this(context) { }
    }

    /// <summary>Detects gestures on a view; no gesture is ever made here.</summary>
    public class GestureDetector : Java.Lang.Object
    {
    }

    /// <summary>A key press; the device sends none (editor actions come without one).</summary>
    public class KeyEvent : Java.Lang.Object
    {
    }

    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80,
        Start = 8388611,
        End = 8388613,
    }

    public abstract partial class ViewGroup
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public int MarginStart { get; set; }
            public int MarginEnd { get; set; }
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException() { }
        public InflateException(string message) : base(message) { }
    }
}
