// Stand-in for AndroidX.Fragment.App of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidStubs;
using LifecycleState = AndroidX.Lifecycle.Lifecycle;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// A part of a screen. Its lifecycle follows its host (activity or parent fragment):
    /// OnAttach → OnCreate → OnCreateView → OnViewCreated → OnStart → OnResume, and back down
    /// OnPause → OnStop → OnDestroyView (→ OnDestroy → OnDetach when it is gone for good).
    /// </summary>
    public class Fragment : Java.Lang.Object, ILifecycleOwner, IViewModelStoreOwner
    {
        // 0 none, 1 created, 2 view created, 3 started, 4 resumed.
        internal int State;
        internal FragmentManager Manager;
        internal int ContainerId;
        internal View LayoutContainer; // the FragmentContainerView / <fragment> element it was declared in
        bool hasOptionsMenu;
        FragmentManager childManager;
        ViewModelStore store;
        LifecycleState lifecycle = new LifecycleState();

        public Fragment() { }

        public FragmentActivity Activity => State > 0 ? Manager?.Activity : null;

        public Context Context => Activity;

        public View View { get; private set; }

        public Bundle Arguments { get; set; }

        public int Id => ContainerId;

        public FragmentManager ChildFragmentManager => childManager ??= new FragmentManager(null, this);

        public LayoutInflater LayoutInflater => new LayoutInflater(RequireActivity(), this);

        public LifecycleState Lifecycle => lifecycle;

        public ViewModelStore ViewModelStore => store ??= new ViewModelStore();

        public bool HasOptionsMenu
        {
            get => hasOptionsMenu;
            set
            {
                if (hasOptionsMenu != value)
                {
                    hasOptionsMenu = value;
                    if (Manager != null && Manager.Added.Contains(this))
                    {
                        Activity?.InvalidateOptionsMenu();
                    }
                }
            }
        }

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");

        public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);

        /// <summary>Starts an activity for its result, which the device's `result` command hands to OnActivityResult.</summary>
        public void StartActivityForResult(Intent intent, int requestCode) =>
            Device.Require.StartActivityForResult(RequireActivity(), intent, (resultCode, data) => OnActivityResult(requestCode, resultCode, data));

        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }

        /// <summary>Called between OnCreateView and OnViewCreated (list fragments wire their list here).</summary>
        internal virtual void ViewCreatedHook(View view) { }

        /// <summary>Called after OnStart, and before OnDestroyView (dialog fragments show and close their dialog).</summary>
        internal virtual void StartedHook() { }
        internal virtual void DestroyViewHook() { }

        public bool IsAdded => State > 0 && Manager != null && Manager.Added.Contains(this);

        internal void MoveTo(int target)
        {
            while (State < target)
            {
                switch (State)
                {
                    case 0:
                        State = 1;
                        OnAttach(Manager.Activity);
                        // OnCreate always gets a null bundle, as OnCreateView and OnViewCreated do
                        // in CreateView, so no saved state is ever restored. AndroidX passes the
                        // saved state when a fragment is recreated.
                        OnCreate(null);
                        lifecycle.MoveTo(LifecycleState.Created);
                        break;
                    case 1:
                        CreateView();
                        State = 2;
                        break;
                    case 2:
                        OnStart();
                        State = 3;
                        lifecycle.MoveTo(LifecycleState.Started);
                        StartedHook();
                        break;
                    case 3:
                        OnResume();
                        State = 4;
                        lifecycle.MoveTo(LifecycleState.Resumed);
                        break;
                }
                childManager?.Sync();
            }
            while (State > target)
            {
                State--;
                childManager?.Sync();
                switch (State)
                {
                    case 3:
                        lifecycle.MoveTo(LifecycleState.Started);
                        OnPause();
                        break;
                    case 2:
                        lifecycle.MoveTo(LifecycleState.Created);
                        OnStop();
                        break;
                    case 1:
                        DestroyViewHook();
                        OnDestroyView();
                        View?.ParentGroup?.RemoveView(View);
                        if (View != null)
                        {
                            View.Fragment = null;
                        }
                        View = null;
                        break;
                    case 0:
                        lifecycle.MoveTo(LifecycleState.Destroyed);
                        OnDestroy();
                        OnDetach();
                        store?.Clear();
                        lifecycle = new LifecycleState();
                        break;
                }
            }
        }

        void CreateView()
        {
            var container = Manager.FindContainer(this);
            var view = OnCreateView(new LayoutInflater(Manager.Activity, this), container, null);
            View = view;
            if (view == null)
            {
                return;
            }
            view.Fragment = this;
            container?.AddView(view);
            ViewCreatedHook(view);
            OnViewCreated(view, null);
        }

        public override string ToString() => GetType().Name + "{" + (Manager?.Describe(ContainerId) ?? "") + "}";
    }

    /// <summary>The fragments of an activity (SupportFragmentManager) or of a fragment (ChildFragmentManager).</summary>
    public class FragmentManager : Java.Lang.Object
    {
        sealed class Op
        {
            public bool Add;
            public Fragment Fragment;
            public int ContainerId;
        }

        sealed class Record
        {
            public readonly List<Op> Done = new List<Op>();
        }

        readonly FragmentActivity activity;
        readonly Fragment parent;
        internal readonly List<Fragment> Added = new List<Fragment>();
        readonly List<Fragment> active = new List<Fragment>();
        readonly List<Record> backStack = new List<Record>();
        readonly List<Action> pending = new List<Action>();
        bool scheduled;
        bool menuChanged;

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            this.activity = activity;
            this.parent = parent;
        }

        internal FragmentActivity Activity => activity ?? parent?.Manager?.Activity;

        internal Fragment ParentFragment => parent;

        int HostState => activity != null ? activity.HostState : parent.State;

        internal int BackStackEntryCount => backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id) =>
            Added.LastOrDefault(f => f.ContainerId == id) ?? active.LastOrDefault(f => f.ContainerId == id);

        /// <summary>Undoes the last transaction that was added to the back stack (on the UI loop).</summary>
        internal void PopBackStack() => Enqueue(() => PopNow());

        internal string Describe(int id) => "id=0x" + id.ToString("x") + (id != 0 ? " " + Device.Current?.Resources.GetName(id) : "");

        internal void Enqueue(Action op)
        {
            pending.Add(op);
            if (!scheduled)
            {
                scheduled = true;
                Device.Require.Post(ExecutePending);
            }
        }

        internal void ExecutePending()
        {
            scheduled = false;
            if (pending.Count > 0)
            {
                var ops = pending.ToArray();
                pending.Clear();
                foreach (var op in ops)
                {
                    op();
                }
                Sync();
                if (menuChanged)
                {
                    menuChanged = false;
                    Activity?.InvalidateOptionsMenu();
                }
            }
            foreach (var f in Added.ToArray())
            {
                f.ChildFragmentManager.ExecutePending();
            }
        }

        /// <summary>Replace (kind 0): the fragments in the container leave, the new one is added; add (1); remove (2).</summary>
        internal void Apply(List<(int containerId, Fragment fragment, int kind)> ops, bool addToBackStack)
        {
            var record = new Record();
            foreach (var (containerId, fragment, kind) in ops)
            {
                if (kind == 2)
                {
                    if (Added.Remove(fragment))
                    {
                        record.Done.Add(new Op { Add = false, Fragment = fragment, ContainerId = fragment.ContainerId });
                    }
                    continue;
                }
                foreach (var old in Added.Where(f => kind == 0 && f.ContainerId == containerId && f != fragment).ToList())
                {
                    Added.Remove(old);
                    record.Done.Add(new Op { Add = false, Fragment = old, ContainerId = old.ContainerId });
                    menuChanged |= old.HasOptionsMenu;
                }
                AddFragment(fragment, containerId);
                record.Done.Add(new Op { Add = true, Fragment = fragment, ContainerId = containerId });
            }
            if (addToBackStack)
            {
                backStack.Add(record);
            }
        }

        void AddFragment(Fragment fragment, int containerId)
        {
            if (fragment.Manager != null && fragment.Manager != this)
            {
                throw new Java.Lang.IllegalStateException("Fragment already added to another FragmentManager: " + fragment);
            }
            fragment.Manager = this;
            fragment.ContainerId = containerId;
            if (!Added.Contains(fragment))
            {
                Added.Add(fragment);
            }
            if (!active.Contains(fragment))
            {
                active.Add(fragment);
            }
            menuChanged |= fragment.HasOptionsMenu;
        }

        internal bool PopNow()
        {
            if (backStack.Count == 0)
            {
                return false;
            }
            var record = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            for (int i = record.Done.Count - 1; i >= 0; i--)
            {
                var op = record.Done[i];
                if (op.Add)
                {
                    Added.Remove(op.Fragment);
                    menuChanged |= op.Fragment.HasOptionsMenu;
                }
                else
                {
                    AddFragment(op.Fragment, op.ContainerId);
                }
            }
            return true;
        }

        /// <summary>A fragment declared in a layout (FragmentContainerView android:name or &lt;fragment&gt;): added at once.</summary>
        internal void AddFromLayout(Func<Fragment> create, View container)
        {
            var fragment = Added.FirstOrDefault(f => f.LayoutContainer != null && f.ContainerId == container.Id);
            if (fragment == null)
            {
                fragment = create();
                AddFragment(fragment, container.Id);
            }
            fragment.LayoutContainer = container;
            Sync();
        }

        internal ViewGroup FindContainer(Fragment fragment)
        {
            if (fragment.LayoutContainer is ViewGroup declared)
            {
                return declared;
            }
            if (fragment.ContainerId == 0)
            {
                return null;
            }
            var found = activity != null
                ? activity.FindViewById(fragment.ContainerId) ?? Device.Require.Dialogs.Select(d => d.ContentView?.FindViewById(fragment.ContainerId)).FirstOrDefault(v => v != null)
                : parent.View?.FindViewById(fragment.ContainerId);
            return found as ViewGroup ?? throw new Java.Lang.IllegalArgumentException(
                "No view found for id 0x" + fragment.ContainerId.ToString("x") + " (" + Device.Current?.Resources.GetName(fragment.ContainerId) + ") for fragment " + fragment);
        }

        bool InBackStack(Fragment f) => backStack.Any(r => r.Done.Any(op => !op.Add && op.Fragment == f));

        int Target(Fragment f, int host) => Added.Contains(f) ? host : InBackStack(f) ? Math.Min(1, host) : 0;

        /// <summary>Brings every fragment to the state its host and the back stack allow: leaving ones first.</summary>
        internal void Sync()
        {
            int host = HostState;
            foreach (var f in active.ToArray())
            {
                int target = Target(f, host);
                if (f.State > target)
                {
                    f.MoveTo(target);
                }
            }
            foreach (var f in active.ToArray())
            {
                int target = Target(f, HostState);
                if (f.State < target)
                {
                    f.MoveTo(target);
                }
            }
            active.RemoveAll(f => f.State == 0 && !Added.Contains(f) && !InBackStack(f));
        }

        internal void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            foreach (var f in Added.Where(f => f.State >= 1).ToArray())
            {
                if (f.HasOptionsMenu)
                {
                    f.OnCreateOptionsMenu(menu, inflater);
                }
                f.ChildFragmentManager.DispatchCreateOptionsMenu(menu, inflater);
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<(int, Fragment, int)> replacements = new List<(int, Fragment, int)>();
        bool addToBackStack;
        bool committed;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            replacements.Add((containerViewId, fragment, 0));
            return this;
        }

        /// <summary>Adds a fragment without a container (a dialog fragment).</summary>
        public FragmentTransaction Add(Fragment fragment, string tag)
        {
            // The tag is ignored, and this stub has no FindFragmentByTag. AndroidX records the tag
            // so the fragment can be looked up by it.
            replacements.Add((0, fragment, 1));
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            replacements.Add((0, fragment, 2));
            return this;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            // The name is dropped here. AndroidX keeps it on the back stack entry.
            addToBackStack = true;
            return this;
        }

        /// <summary>Runs the transaction on the UI loop, after the current work.</summary>
        public int Commit()
        {
            if (committed)
            {
                throw new Java.Lang.IllegalStateException("commit already called");
            }
            committed = true;
            var list = new List<(int, Fragment, int)>(replacements);
            manager.Enqueue(() => manager.Apply(list, addToBackStack));
            // This always returns 0. AndroidX returns the new back stack entry's identifier when
            // AddToBackStack was called, and a negative number otherwise.
            return 0;
        }
    }

    /// <summary>An activity that hosts fragments (and nav hosts) and owns lifecycle and view models.</summary>
    public class FragmentActivity : Android.App.Activity, ILifecycleOwner, IViewModelStoreOwner
    {
        FragmentManager fragments;
        readonly LifecycleState lifecycle = new LifecycleState();
        ViewModelStore store;

        public FragmentManager SupportFragmentManager => fragments ??= new FragmentManager(this, null);

        public LifecycleState Lifecycle => lifecycle;

        public ViewModelStore ViewModelStore => store ??= new ViewModelStore();

        /// <summary>Back: the shown nav host pops its destination, else the fragment back stack pops, else the activity finishes.</summary>
        public override void OnBackPressed()
        {
            // The nav host takes the back press without checking app:defaultNavHost. In AndroidX,
            // only a nav host marked as the default one intercepts back.
            var host = global::AndroidX.Navigation.Fragment.NavHostFragment.FindCurrent(this);
            if (host != null && host.NavController.PopBackStack())
            {
                return;
            }
            if (SupportFragmentManager.BackStackEntryCount > 0)
            {
                SupportFragmentManager.PopBackStack();
                return;
            }
            Finish();
        }

        internal override void SyncFragments() => SupportFragmentManager.Sync();

        internal override void ExecutePendingFragments() => SupportFragmentManager.ExecutePending();

        internal override void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater) => SupportFragmentManager.DispatchCreateOptionsMenu(menu, inflater);

        internal override void LifecycleChanged()
        {
            switch (HostState)
            {
                case 0:
                    lifecycle.MoveTo(LifecycleState.Destroyed);
                    store?.Clear();
                    break;
                case 1:
                case 2:
                    lifecycle.MoveTo(LifecycleState.Created);
                    break;
                case 3:
                    lifecycle.MoveTo(LifecycleState.Started);
                    break;
                case 4:
                    lifecycle.MoveTo(LifecycleState.Resumed);
                    break;
            }
        }
    }

    /// <summary>A fragment shown in a dialog of its own (its view is the dialog's content); dismissing one ends the other.</summary>
    public class DialogFragment : Fragment
    {
        public Android.App.Dialog Dialog { get; private set; }

        public virtual Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new Android.App.Dialog(RequireActivity());

        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        public virtual void Dismiss()
        {
            Dialog?.Dismiss();
            if (IsAdded)
            {
                Manager.BeginTransaction().Remove(this).Commit();
            }
        }

        internal override void StartedHook()
        {
            if (Dialog == null)
            {
                Dialog = OnCreateDialog(null);
                Dialog.DismissEvent += (sender, args) => Dismiss();
            }
            Dialog.ContentView = View;
            Dialog.Show();
        }

        internal override void DestroyViewHook() => Dialog?.Dismiss();
    }

    /// <summary>A frame for fragments; in a layout with android:name it creates and adds that fragment.</summary>
    public class FragmentContainerView : FrameLayout
    {
        public FragmentContainerView(Context context) : base(context) { }

        public FragmentContainerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A fragment showing a ListView (android.R.id.list) filled by ListAdapter.</summary>
    public class ListFragment : Fragment
    {
        const int ListId = 0x0102000a;
        IListAdapter adapter;

        public virtual IListAdapter ListAdapter
        {
            get => adapter;
            set
            {
                adapter = value;
                if (ListView != null)
                {
                    ListView.Adapter = value;
                }
            }
        }

        public ListView ListView => View?.FindViewById(ListId) as ListView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The frame holds only the list. The AndroidX default ListFragment view also has a
            // progress indicator and an empty-text view.
            var frame = new FrameLayout(inflater.Context);
            frame.AddView(new ListView(inflater.Context) { Id = ListId });
            return frame;
        }

        public virtual void OnListItemClick(ListView l, View v, int position, long id) { }

        internal override void ViewCreatedHook(View view)
        {
            var list = ListView;
            if (list == null)
            {
                return;
            }
            list.ItemClick += (sender, e) => OnListItemClick(list, e.View, e.Position, e.Id);
            if (adapter != null)
            {
                list.Adapter = adapter;
            }
        }
    }
}
