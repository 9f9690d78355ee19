// Stand-in for Android.App.Activity of Mono.Android (Xamarin.Android platform is not available on Linux).
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidStubs;

namespace Android.App
{
    /// <summary>An activity's result code.</summary>
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    /// <summary>
    /// A screen of the app. The device drives its lifecycle on the UI thread:
    /// OnCreate → OnStart → OnResume, and OnPause → OnStop → OnDestroy when it is left or finished.
    /// </summary>
    public class Activity : ContextWrapper
    {
        // 0 destroyed/new, 1 creating, 2 created, 3 started, 4 resumed (fragments follow this state).
        internal int HostState;
        internal bool Finishing;
        internal readonly Binder WindowToken = new Binder();
        internal View Focus;
        internal Views.Menu OptionsMenu;
        bool menuPending;
        FrameLayout content;

        public Intent Intent { get; set; }

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public MenuInflater MenuInflater => new MenuInflater(this);

        public View CurrentFocus => Focus != null && Focus.WindowToken == WindowToken ? Focus : null;

        /// <summary>The window's content frame (android.R.id.content) that SetContentView fills.</summary>
        internal FrameLayout Content => content ??= new FrameLayout(this) { Id = 0x01020002, OwnerActivity = this };

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnStart() { }

        protected virtual void OnResume() { }

        protected virtual void OnPause() { }

        protected virtual void OnStop() { }

        protected virtual void OnDestroy() { }

        protected virtual void OnNewIntent(Intent intent) { }

        /// <summary>Finishes the activity; fragment activities first pop their navigation / back stack.</summary>
        public virtual void OnBackPressed() => Finish();

        public virtual void Finish() => Device.Require.FinishActivity(this);

        public virtual void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }

        public virtual void SetContentView(View view)
        {
            Content.RemoveAllViews();
            Content.AddView(view);
        }

        public View FindViewById(int id) => Content.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>Runs the action now when on the UI thread, else queues it there.</summary>
        public void RunOnUiThread(Action action) => Device.Require.RunOnUi(action);

        /// <summary>Builds the options menu again from the fragments that have one (on the UI loop).</summary>
        internal void InvalidateOptionsMenu()
        {
            if (menuPending)
            {
                return;
            }
            menuPending = true;
            Device.Require.Post(() =>
            {
                menuPending = false;
                if (HostState >= 2)
                {
                    OptionsMenu ??= new Views.Menu();
                    OptionsMenu.Clear();
                    DispatchCreateOptionsMenu(OptionsMenu, MenuInflater);
                }
            });
        }

        // Hooks for fragment activities.
        internal virtual void SyncFragments() { }
        internal virtual void ExecutePendingFragments() { }
        internal virtual void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        internal virtual void LifecycleChanged() { }

        void Move(int state)
        {
            HostState = state;
            LifecycleChanged();
            SyncFragments();
        }

        internal void PerformCreate()
        {
            HostState = 1;
            LifecycleChanged();
            OnCreate(null);
            ExecutePendingFragments();
            Move(2);
        }

        internal void PerformStart()
        {
            OnStart();
            ExecutePendingFragments();
            Move(3);
        }

        internal void PerformResume()
        {
            OnResume();
            Move(4);
            if (OptionsMenu == null)
            {
                InvalidateOptionsMenu();
            }
        }

        internal void PerformPause()
        {
            Move(3);
            OnPause();
        }

        internal void PerformStop()
        {
            Move(2);
            OnStop();
        }

        internal void PerformDestroy()
        {
            Move(0);
            OnDestroy();
        }
    }
}
