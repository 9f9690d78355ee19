// Stand-in for AndroidX.Navigation of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using AndroidStubs;

namespace AndroidX.Navigation
{
    public static class Navigation
    {
        /// <summary>The NavController of the nav host that is (or contains) the view with this id.</summary>
        public static NavController FindNavController(Activity activity, int viewId)
        {
            var view = activity.FindViewById(viewId)
                ?? throw new Java.Lang.IllegalArgumentException("ID does not reference a View inside this Activity");
            return FindNavController(view);
        }

        /// <summary>The NavController of the nav host this view is in.</summary>
        public static NavController FindNavController(View view)
        {
            for (var v = view; v != null; v = v.ParentGroup)
            {
                if (v.NavController != null)
                {
                    return v.NavController;
                }
            }
            throw new Java.Lang.IllegalStateException("View " + view + " does not have a NavController set");
        }
    }

    /// <summary>
    /// Moves between the destinations of a navigation graph (Resources/navigation/*.xml): each destination is a
    /// fragment put into the nav host; the back stack remembers the way back.
    /// </summary>
    public class NavController : Java.Lang.Object
    {
        sealed class Destination
        {
            public int Id;
            public string ClassName;
            public bool IsActivity;
            public readonly Dictionary<string, string> Defaults = new Dictionary<string, string>(); // <argument android:defaultValue>
            public readonly Dictionary<int, NavAction> Actions = new Dictionary<int, NavAction>();
        }

        sealed class NavAction
        {
            public int Destination;
            public int PopUpTo;
            public bool Inclusive;
        }

        readonly global::AndroidX.Navigation.Fragment.NavHostFragment host;
        readonly Dictionary<int, Destination> destinations = new Dictionary<int, Destination>();
        readonly Dictionary<int, int> graphStarts = new Dictionary<int, int>(); // nested <navigation> id -> its start
        readonly Dictionary<int, NavAction> globalActions = new Dictionary<int, NavAction>();
        readonly List<Destination> backStack = new List<Destination>();

        internal NavController(global::AndroidX.Navigation.Fragment.NavHostFragment host) { this.host = host; }

        internal void SetGraph(int graphResId)
        {
            var table = Device.Require.Resources;
            var root = table.GetXml(graphResId, "navigation").Root;
            ReadGraph(root, table);
            int start = graphStarts.TryGetValue(table.Resolve((string)root.Attribute(AppResources.AndroidNs + "id")), out var s) ? s
                : Resolve(table.Resolve((string)root.Attribute(AppResources.AppNs + "startDestination")));
            if (start != 0)
            {
                Navigate(start, host.Arguments);
            }
        }

        void ReadGraph(XElement graph, AppResources table)
        {
            int graphId = table.Resolve((string)graph.Attribute(AppResources.AndroidNs + "id"));
            int start = table.Resolve((string)graph.Attribute(AppResources.AppNs + "startDestination"));
            if (graphId != 0)
            {
                graphStarts[graphId] = start;
            }
            foreach (var e in graph.Elements())
            {
                switch (e.Name.LocalName)
                {
                    case "navigation":
                        ReadGraph(e, table);
                        break;
                    case "action":
                        globalActions[table.Resolve((string)e.Attribute(AppResources.AndroidNs + "id"))] = ReadAction(e, table);
                        break;
                    default:
                        var destination = new Destination
                        {
                            Id = table.Resolve((string)e.Attribute(AppResources.AndroidNs + "id")),
                            ClassName = (string)e.Attribute(AppResources.AndroidNs + "name"),
                            IsActivity = e.Name.LocalName == "activity",
                        };
                        foreach (var a in e.Elements().Where(a => a.Name.LocalName == "argument" && a.Attribute(AppResources.AndroidNs + "defaultValue") != null))
                        {
                            destination.Defaults[(string)a.Attribute(AppResources.AndroidNs + "name")] = (string)a.Attribute(AppResources.AndroidNs + "defaultValue");
                        }
                        foreach (var a in e.Elements().Where(a => a.Name.LocalName == "action"))
                        {
                            destination.Actions[table.Resolve((string)a.Attribute(AppResources.AndroidNs + "id"))] = ReadAction(a, table);
                        }
                        destinations[destination.Id] = destination;
                        break;
                }
            }
        }

        /// <summary>
        /// Only the destination, popUpTo and popUpToInclusive attributes are read. Other AndroidX
        /// action attributes, such as launchSingleTop and the enter and exit animations, are
        /// ignored.
        /// </summary>
        static NavAction ReadAction(XElement e, AppResources table) => new NavAction
        {
            Destination = table.Resolve((string)e.Attribute(AppResources.AppNs + "destination")),
            PopUpTo = table.Resolve((string)e.Attribute(AppResources.AppNs + "popUpTo")),
            Inclusive = (string)e.Attribute(AppResources.AppNs + "popUpToInclusive") == "true",
        };

        int Resolve(int id)
        {
            // Nested graph starts are followed at most ten levels deep. AndroidX has no such
            // limit.
            for (int i = 0; i < 10 && graphStarts.TryGetValue(id, out var start); i++)
            {
                id = start;
            }
            return id;
        }

        public void Navigate(int resId) => Navigate(resId, null);

        /// <summary>Goes to a destination (or along an action of the current destination), with the arguments.</summary>
        public void Navigate(int resId, Bundle args)
        {
            var current = backStack.LastOrDefault();
            NavAction action = null;
            if (current != null && current.Actions.TryGetValue(resId, out var local))
            {
                action = local;
            }
            else if (globalActions.TryGetValue(resId, out var global))
            {
                action = global;
            }
            int destinationId = Resolve(action != null ? action.Destination : resId);
            if (!destinations.TryGetValue(destinationId, out var destination))
            {
                var name = Device.Current?.Resources.GetName(resId) ?? "0x" + resId.ToString("x");
                throw new Java.Lang.IllegalArgumentException("Navigation action/destination " + name + " cannot be found from the current destination " + Describe(current));
            }
            if (destination.IsActivity)
            {
                StartActivity(destination, args);
                return;
            }
            var type = Device.Require.Types.FindFragment(destination.ClassName)
                ?? throw new Java.Lang.IllegalStateException("Fragment class " + destination.ClassName + " of destination " + Describe(destination) + " was not found");
            if (action != null && action.PopUpTo != 0)
            {
                int index = backStack.FindLastIndex(d => d.Id == action.PopUpTo);
                if (index >= 0)
                {
                    int keep = action.Inclusive ? index : index + 1;
                    while (backStack.Count > keep)
                    {
                        Pop();
                    }
                }
            }
            var fragment = (global::AndroidX.Fragment.App.Fragment)Activator.CreateInstance(type);
            // Default values are always put as strings, whatever the argument's app:argType.
            // AndroidX parses a default into the declared type, such as an integer or boolean.
            foreach (var argument in destination.Defaults.Where(d => args == null || !args.ContainsKey(d.Key)))
            {
                (args ??= new Bundle()).PutString(argument.Key, argument.Value);
            }
            fragment.Arguments = args;
            var transaction = host.ChildFragmentManager.BeginTransaction().Replace(host.Id, fragment);
            if (backStack.Count > 0)
            {
                transaction.AddToBackStack(Device.Current?.Resources.GetName(destination.Id));
            }
            transaction.Commit();
            backStack.Add(destination);
        }

        /// <summary>An activity destination: started with the arguments (and their defaults) as the intent's extras.</summary>
        void StartActivity(Destination destination, Bundle args)
        {
            var activity = host.RequireActivity();
            var type = Device.Require.Types.FindActivity(destination.ClassName)
                ?? throw new Java.Lang.IllegalStateException("Activity class " + destination.ClassName + " of destination " + Describe(destination) + " was not found");
            var intent = new Android.Content.Intent(activity, type);
            // Only arguments that declare a default are passed, as strings. AndroidX puts every
            // entry of the argument bundle into the intent's extras.
            foreach (var argument in destination.Defaults)
            {
                intent.PutExtra(argument.Key, args?.GetString(argument.Key) ?? argument.Value);
            }
            activity.StartActivity(intent);
        }

        void Pop()
        {
            // The start destination has no back stack record: the next transaction replaces it.
            if (backStack.Count > 1)
            {
                host.ChildFragmentManager.PopBackStack();
            }
            backStack.RemoveAt(backStack.Count - 1);
        }

        /// <summary>Goes back to the previous destination; false at the start destination.</summary>
        public bool PopBackStack()
        {
            if (backStack.Count <= 1)
            {
                return false;
            }
            Pop();
            return true;
        }

        /// <summary>
        /// Up is the same as back in this stub. AndroidX can also go to a parent activity when the
        /// task was started from a deep link.
        /// </summary>
        public bool NavigateUp() => PopBackStack();

        internal bool HasDestination(int id) => destinations.ContainsKey(Resolve(id)) || globalActions.ContainsKey(id);

        static string Describe(Destination d) => d == null ? "(none)" : Device.Current?.Resources.GetName(d.Id) ?? d.ClassName;
    }
}

namespace AndroidX.Navigation.Fragment
{
    /// <summary>The fragment that shows the destinations of a navigation graph (app:navGraph).</summary>
    public class NavHostFragment : global::AndroidX.Fragment.App.Fragment
    {
        internal int GraphId;
        NavController controller;

        public NavController NavController => controller ?? throw new Java.Lang.IllegalStateException("NavController is not available before onCreate()");

        public static NavController FindNavController(global::AndroidX.Fragment.App.Fragment fragment)
        {
            for (var f = fragment; f != null; f = f.Manager?.ParentFragment)
            {
                if (f is NavHostFragment host)
                {
                    return host.NavController;
                }
            }
            return Navigation.FindNavController(fragment.View);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (controller == null)
            {
                controller = new NavController(this);
                if (LayoutContainer != null)
                {
                    LayoutContainer.NavController = controller;
                }
                if (GraphId != 0)
                {
                    controller.SetGraph(GraphId);
                }
            }
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) =>
            new global::AndroidX.Fragment.App.FragmentContainerView(inflater.Context) { Id = Id };

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            view.NavController = controller;
            if (view.ParentGroup != null && view.ParentGroup.Id == Id)
            {
                view.ParentGroup.NavController = controller;
            }
        }

        /// <summary>The nav host whose destinations are shown now (started, in a shown activity), or null.</summary>
        internal static NavHostFragment FindCurrent(global::AndroidX.Fragment.App.FragmentActivity activity) => Find(activity.SupportFragmentManager);

        static NavHostFragment Find(global::AndroidX.Fragment.App.FragmentManager manager)
        {
            foreach (var f in manager.Added.Where(f => f.State >= 3))
            {
                var inner = Find(f.ChildFragmentManager);
                if (inner != null)
                {
                    return inner;
                }
                if (f is NavHostFragment host && host.controller != null)
                {
                    return host;
                }
            }
            return null;
        }
    }
}
