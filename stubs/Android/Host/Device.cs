// Stand-in for an Android device running one app, driven by tests and the Device exe (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Navigation.Fragment;

namespace AndroidStubs
{
    /// <summary>
    /// Runs an app assembly as a device would: starts its Application and its launcher activity
    /// (`[Activity(MainLauncher = true)]`) on one UI thread, then takes commands one a line
    /// (`screen`, `tap ID`, `tap LIST[ROW]` (or the ROW-th child of a layout), `tap LIST[ROW]/ID`, `type ID TEXT`, `ime ID [ACTION]`, `select ID POS`, `swipe LIST[ROW] left|right`,
    /// `back`, `dialog BUTTON`, `nav DESTINATION [KEY=VALUE ...]`, `wait`, `quit`). Toasts, dialogs, started intents and analytics
    /// events are printed as they happen. One device runs in a process at a time.
    /// </summary>
    public sealed class Device : IDisposable
    {
        static readonly object CurrentGate = new object();

        readonly object printGate = new object();
        readonly StringBuilder printed = new StringBuilder();
        readonly TextWriter output;
        readonly TextWriter log;
        readonly UiLoop loop;
        internal readonly List<Activity> Activities = new List<Activity>();
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal readonly List<(BroadcastReceiver, IntentFilter)> Receivers = new List<(BroadcastReceiver, IntentFilter)>();
        Action<int, Intent> pendingResult;
        bool started;
        bool quit;

        /// <param name="app">The app assembly (built with stubs/Android/Resources.targets).</param>
        /// <param name="dataDir">The app's data folder: preferences.json, secure_storage.json.</param>
        /// <param name="output">Where the device prints what the user sees (also returned by Start and Run).</param>
        /// <param name="log">Where the device log (Log.Debug, crashes) goes; null drops it.</param>
        public Device(Assembly app, string dataDir, TextWriter output, TextWriter log = null)
        {
            App = app;
            DataDir = Path.GetFullPath(dataDir);
            this.output = output ?? TextWriter.Null;
            this.log = log ?? TextWriter.Null;
            Resources = new AppResources(app);
            Types = new TypeIndex(app);
            ResourcesObject = new Android.Content.Res.Resources();
            PackageManagerObject = new PackageManager();
            loop = new UiLoop(Crash);
        }

        internal static Device Current { get; private set; }

        internal static Device Require => Current ?? throw new InvalidOperationException(
            "No Android device is running: start the app with new AndroidStubs.Device(appAssembly, dataDir, output).Start().");

        public Assembly App { get; }

        public string DataDir { get; }

        /// <summary>The package from the app's Properties/AndroidManifest.xml.</summary>
        public string PackageName => Resources.PackageName;

        public bool IsRunning => started && !quit;

        internal AppResources Resources { get; }
        internal TypeIndex Types { get; }
        internal Android.Content.Res.Resources ResourcesObject { get; }
        internal PackageManager PackageManagerObject { get; }
        internal bool IsUiThread => loop.IsUiThread;
        internal Activity Top => Activities.LastOrDefault();

        /// <summary>Starts the app (Application, then the launcher activity), waits until it is idle and returns what was printed.</summary>
        public string Start()
        {
            lock (CurrentGate)
            {
                if (started)
                {
                    throw new InvalidOperationException("The device was started already.");
                }
                if (Current != null)
                {
                    throw new InvalidOperationException("Another device is running in this process: Quit it first.");
                }
                Current = this;
                started = true;
            }
            Directory.CreateDirectory(DataDir);
            // The app's home is its data folder, as on a device: its documents (SpecialFolder.MyDocuments) go there.
            Directory.CreateDirectory(Path.Combine(DataDir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", DataDir);
            loop.Start();
            Post(Boot);
            WaitIdle();
            return Collect();
        }

        /// <summary>Executes one command on the UI thread, waits until the app is idle and returns what was printed meanwhile.</summary>
        public string Run(string command)
        {
            var line = command?.Trim() ?? "";
            if (!IsRunning)
            {
                return "error: the device is not running" + Environment.NewLine;
            }
            if (line.Length == 0)
            {
                return Collect();
            }
            if (line == "quit")
            {
                Quit();
                return Collect();
            }
            Post(() => Execute(line));
            WaitIdle();
            return Collect();
        }

        /// <summary>Runs code of the caller (e.g. a test's own call) on the UI thread and returns when it is done.</summary>
        public void Invoke(Action action) => loop.Invoke(action);

        public T Invoke<T>(Func<T> func)
        {
            T result = default;
            loop.Invoke(() => result = func());
            return result;
        }

        /// <summary>Closes the app: every activity is paused, stopped and destroyed; the UI thread ends.</summary>
        public void Quit()
        {
            if (!started || quit)
            {
                return;
            }
            quit = true;
            try
            {
                loop.Invoke(() =>
                {
                    foreach (var activity in Activities.AsEnumerable().Reverse().ToList())
                    {
                        Close(activity);
                    }
                    Activities.Clear();
                    Dialogs.Clear();
                });
            }
            catch (Exception e)
            {
                Crash(e);
            }
            loop.Stop();
            Application.SetContext(null);
            lock (CurrentGate)
            {
                Current = null;
            }
        }

        public void Dispose() => Quit();

        internal void Print(string line)
        {
            lock (printGate)
            {
                printed.AppendLine(line);
                output.WriteLine(line);
                output.Flush();
            }
        }

        internal void WriteLog(string line)
        {
            lock (printGate)
            {
                log.WriteLine(line);
                log.Flush();
            }
        }

        string Collect()
        {
            lock (printGate)
            {
                var text = printed.ToString();
                printed.Clear();
                return text;
            }
        }

        void WaitIdle()
        {
            if (!loop.WaitIdle())
            {
                Print("error: the app is still busy after 20 s");
            }
        }

        internal void Post(Action action) => loop.Enqueue(action);

        internal void RunOnUi(Action action)
        {
            if (IsUiThread)
            {
                action();
            }
            else
            {
                Post(action);
            }
        }

        void Crash(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Print("crash: " + e.GetType().FullName + ": " + e.Message);
            WriteLog("E/AndroidRuntime: FATAL EXCEPTION: main" + Environment.NewLine + e);
        }

        static object Create(Type type, params object[] args)
        {
            try
            {
                return Activator.CreateInstance(type, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // ---- app model ------------------------------------------------------------------------------------

        void Boot()
        {
            var types = App.GetTypes();
            var applicationType = types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
            Application application;
            if (applicationType == null)
            {
                application = new Application();
            }
            else if (applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(JniHandleOwnership) }) != null)
            {
                application = (Application)Create(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            }
            else
            {
                application = (Application)Create(applicationType);
            }
            Application.SetContext(application);
            application.OnCreate();
            var launcher = types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            if (launcher == null)
            {
                Print("error: no activity has [Activity(MainLauncher = true)]");
                return;
            }
            Launch(launcher, new Intent(Intent.ActionMain));
        }

        internal void StartActivity(Context from, Intent intent)
        {
            if (intent.Component != null && typeof(Activity).IsAssignableFrom(intent.Component))
            {
                Print("activity: " + intent.Component.Name + (intent.Extras == null || intent.Extras.IsEmpty ? "" : " " + intent.Extras.Describe()));
                Post(() => Launch(intent.Component, intent));
            }
            else
            {
                // An intent that names no activity class is only printed here; on Android,
                // StartActivity would resolve it to a matching activity of this or another app, or
                // throw ActivityNotFoundException when none matches.
                Print("intent: " + intent);
            }
        }

        /// <summary>Starts an activity whose result the `result` command answers (the last one started waits).</summary>
        internal void StartActivityForResult(Context from, Intent intent, Action<int, Intent> deliver)
        {
            // Only one result request is kept: a second StartActivityForResult replaces the first
            // callback, which then never gets an answer. Android instead tracks each request
            // separately by its request code.
            pendingResult = deliver;
            StartActivity(from, intent);
        }

        /// <summary>Delivers a broadcast to the receivers registered for its action.</summary>
        internal void SendBroadcast(Intent intent)
        {
            // Each matching receiver gets the broadcast at once, on the calling thread, before
            // SendBroadcast returns. Android's SendBroadcast is asynchronous and calls OnReceive
            // later on the main thread.
            foreach (var (receiver, filter) in Receivers.ToList())
            {
                if (filter.Actions.Contains(intent.Action))
                {
                    receiver.OnReceive(Top ?? (Context)Application.Context, intent);
                }
            }
        }

        void Launch(Type type, Intent intent)
        {
            var activity = (Activity)Create(type);
            activity.Intent = intent;
            var previous = Top;
            if (previous != null && previous.HostState >= 4)
            {
                previous.PerformPause();
            }
            Activities.Add(activity);
            activity.PerformCreate();
            if (!activity.Finishing)
            {
                activity.PerformStart();
                activity.PerformResume();
            }
            if (previous != null && previous.HostState >= 3)
            {
                previous.PerformStop();
            }
        }

        internal void FinishActivity(Activity activity)
        {
            if (activity.Finishing || !Activities.Contains(activity))
            {
                return;
            }
            activity.Finishing = true;
            Post(() =>
            {
                bool wasTop = Top == activity;
                if (activity.HostState >= 4)
                {
                    activity.PerformPause();
                }
                Activities.Remove(activity);
                var next = Top;
                if (wasTop && next != null)
                {
                    if (next.HostState < 3)
                    {
                        next.PerformStart();
                    }
                    if (next.HostState < 4)
                    {
                        next.PerformResume();
                    }
                }
                Close(activity);
                if (Activities.Count == 0)
                {
                    Print("app: closed");
                }
            });
        }

        void Close(Activity activity)
        {
            foreach (var dialog in Dialogs.Where(d => d.Context == activity).ToList())
            {
                dialog.Dismiss();
            }
            if (activity.HostState >= 4)
            {
                activity.PerformPause();
            }
            if (activity.HostState >= 3)
            {
                activity.PerformStop();
            }
            if (activity.HostState > 0)
            {
                activity.PerformDestroy();
            }
        }

        // ---- commands -------------------------------------------------------------------------------------

        void Execute(string line)
        {
            int space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).TrimStart();
            switch (verb)
            {
                case "screen":
                    Screen();
                    break;
                case "tap":
                    Tap(rest);
                    break;
                case "type":
                    int split = rest.IndexOf(' ');
                    TypeText(split < 0 ? rest : rest.Substring(0, split), split < 0 ? "" : rest.Substring(split + 1));
                    break;
                case "ime":
                    var imeArgs = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Ime(imeArgs.ElementAtOrDefault(0) ?? "", imeArgs.ElementAtOrDefault(1) ?? "Done");
                    break;
                case "select":
                    var selectArgs = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Select(selectArgs.ElementAtOrDefault(0) ?? "", selectArgs.ElementAtOrDefault(1));
                    break;
                case "swipe":
                    var swipeArgs = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Swipe(swipeArgs.ElementAtOrDefault(0) ?? "", swipeArgs.ElementAtOrDefault(1) ?? "");
                    break;
                case "back":
                    Back();
                    break;
                case "dialog":
                    DialogButton(rest);
                    break;
                case "nav":
                    Nav(rest);
                    break;
                case "upload":
                    Upload(rest);
                    break;
                case "result":
                    Result(rest);
                    break;
                case "wait":
                    break;
                default:
                    Print("error: unknown command " + verb + " (screen, tap, type, ime, select, swipe, back, dialog, nav, upload, result, wait, quit)");
                    break;
            }
        }

        string IdName(View view) => view.Id == View.NoId ? "-" : Resources.GetName(view.Id) ?? "0x" + view.Id.ToString("x");

        static View FindVisible(View view, int id)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return null;
            }
            if (view.Id == id)
            {
                return view;
            }
            if (view is ViewGroup group)
            {
                foreach (var child in group.Children)
                {
                    var found = FindVisible(child, id);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        IEnumerable<MenuItem> MenuItems => Top?.OptionsMenu?.Items.Where(i => i.Visible) ?? Enumerable.Empty<MenuItem>();

        /// <summary>A visible view by id name in the top dialog, else the top activity (its fragments included) or its options menu.</summary>
        View FindView(string name)
        {
            int id = Resources.GetId("id", name);
            if (id == 0 || Top == null)
            {
                return null;
            }
            var sheet = Dialogs.LastOrDefault()?.ContentView;
            return (sheet != null ? FindVisible(sheet, id) : null) ?? FindVisible(Top.Content, id) ?? MenuItems.FirstOrDefault(i => i.ItemId == id)?.ActionView;
        }

        /// <summary>Resolves ID, LIST[ROW] or LIST[ROW]/ID; prints an error and returns false when there is no such view.</summary>
        bool Resolve(string spec, out View view, out AdapterView list, out int row)
        {
            view = null;
            list = null;
            row = -1;
            var path = spec.Split('/', 2);
            var head = path[0];
            int bracket = head.IndexOf('[');
            var name = bracket < 0 ? head : head.Substring(0, bracket);
            view = FindView(name);
            if (view == null)
            {
                Print("error: no view " + name);
                return false;
            }
            if (bracket < 0)
            {
                return true;
            }
            list = view as AdapterView;
            if (!(view is ViewGroup group) || !int.TryParse(head.Substring(bracket + 1).TrimEnd(']'), out row))
            {
                Print("error: " + head + " is not a list row");
                return false;
            }
            view = group.GetChildAt(row);
            if (view == null)
            {
                Print("error: no row " + head);
                return false;
            }
            if (path.Length > 1)
            {
                list = null;
                var inner = FindVisible(view, Resources.GetId("id", path[1]));
                if (inner == null)
                {
                    Print("error: no view " + spec);
                    return false;
                }
                view = inner;
            }
            return true;
        }

        void Tap(string spec)
        {
            if (!Resolve(spec, out var view, out var list, out int row))
            {
                return;
            }
            if (!view.Enabled || (list != null && !list.Enabled))
            {
                Print("error: view " + spec + " is disabled");
                return;
            }
            if (list is Spinner spinner)
            {
                spinner.SetSelection(row);
            }
            else if (list != null && list.RawAdapter != null)
            {
                list.PerformItemClick(view, row, list.RawAdapter.GetItemId(row));
            }
            else
            {
                view.PerformClick();
            }
        }

        void TypeText(string spec, string text)
        {
            if (!Resolve(spec, out var view, out _, out _))
            {
                return;
            }
            if (!(view is TextView field) || !view.Enabled)
            {
                Print("error: view " + spec + " is not an enabled text field");
                return;
            }
            field.RequestFocus();
            InputMethodManager.Instance.KeyboardShown = true;
            field.Text = text;
        }

        void Ime(string spec, string action)
        {
            if (!Resolve(spec, out var view, out _, out _))
            {
                return;
            }
            if (!(view is TextView field) || !Enum.TryParse<ImeAction>(action, true, out var ime))
            {
                Print("error: ime needs a text field and an action (Done, Next, Go, Search, Send)");
                return;
            }
            if (!field.OnEditorAction(ime) && ime == ImeAction.Done)
            {
                InputMethodManager.Instance.KeyboardShown = false;
            }
        }

        void Select(string spec, string position)
        {
            if (!Resolve(spec, out var view, out _, out _))
            {
                return;
            }
            if (!(view is Spinner spinner) || !int.TryParse(position, out int pos) || pos < 0 || pos >= (spinner.Adapter?.Count ?? 0))
            {
                Print("error: select needs a spinner and a position in it");
                return;
            }
            spinner.SetSelection(pos);
        }

        /// <summary>A swipe of a row of a list with an item touch helper, left or right.</summary>
        void Swipe(string spec, string direction)
        {
            if (!Resolve(spec, out _, out var list, out int row))
            {
                return;
            }
            int dir = direction == "left" ? AndroidX.RecyclerView.Widget.ItemTouchHelper.Left : direction == "right" ? AndroidX.RecyclerView.Widget.ItemTouchHelper.Right : 0;
            var recycler = list as AndroidX.RecyclerView.Widget.RecyclerView;
            var holder = recycler?.HolderAt(row);
            if (dir == 0 || holder == null || recycler.TouchHelper == null || !recycler.TouchHelper.Swipe(recycler, holder, dir))
            {
                Print("error: swipe needs a row of a swipeable list and left or right");
            }
        }

        void Back()
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.Cancelable)
                {
                    dialog.Cancel();
                }
                return;
            }
            if (Top == null)
            {
                Print("error: no activity");
                return;
            }
            Top.OnBackPressed();
        }

        void DialogButton(string text)
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog == null || !dialog.Click(text))
            {
                Print("error: no dialog button " + text);
            }
        }

        /// <summary>`upload WEBVIEW`: the page's file input asks its web view's chrome client for a file.</summary>
        void Upload(string spec)
        {
            if (Resolve(spec, out var view, out _, out _))
            {
                if (view is Android.Webkit.WebView webView)
                {
                    webView.ChooseFile();
                }
                else
                {
                    Print("error: upload needs a web view");
                }
            }
        }

        /// <summary>`result PATH` answers the activity started for a result with that file, `result cancel` cancels it.</summary>
        void Result(string answer)
        {
            var deliver = pendingResult;
            if (deliver == null)
            {
                Print("error: no activity is waiting for a result");
                return;
            }
            if (answer != "cancel" && !File.Exists(answer))
            {
                Print("error: no file " + answer);
                return;
            }
            pendingResult = null;
            if (answer == "cancel")
            {
                deliver((int)Android.App.Result.Canceled, null);
            }
            else
            {
                deliver((int)Android.App.Result.Ok, new Intent { Data = Android.Net.Uri.Parse(new Uri(Path.GetFullPath(answer)).AbsoluteUri) });
            }
        }

        /// <summary>A deep link: `nav DESTINATION [KEY=VALUE ...]` (the values are string arguments).</summary>
        void Nav(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var name = words.FirstOrDefault() ?? "";
            Android.OS.Bundle args = null;
            foreach (var pair in words.Skip(1).Select(w => w.Split('=', 2)).Where(p => p.Length == 2))
            {
                (args ??= new Android.OS.Bundle()).PutString(pair[0], pair[1]);
            }
            // Only the top activity's current nav host is searched. A destination is reached only
            // by an id that this host's graph holds, and every value is passed as a string
            // argument, with no typed argument parsing.
            var host = Top is FragmentActivity activity ? NavHostFragment.FindCurrent(activity) : null;
            if (host == null)
            {
                Print("error: no nav host on the screen");
                return;
            }
            int id = Resources.GetId("id", name);
            if (id == 0 || !host.NavController.HasDestination(id))
            {
                Print("error: no destination " + name);
                return;
            }
            host.NavController.Navigate(id, args);
        }

        // ---- screen ---------------------------------------------------------------------------------------

        void Screen()
        {
            var top = Top;
            if (top == null)
            {
                Print("screen: no activity");
                return;
            }
            var lines = new List<string> { "activity: " + top.GetType().Name };
            foreach (var child in top.Content.Children)
            {
                Describe(child, 0, null, false, lines);
            }
            foreach (var item in MenuItems)
            {
                lines.Add("menu: " + (item.ItemId == 0 ? "-" : Resources.GetName(item.ItemId)) + (string.IsNullOrEmpty(item.Title) ? "" : " \"" + item.Title + "\""));
                if (item.ActionView != null)
                {
                    Describe(item.ActionView, 1, null, false, lines);
                }
            }
            foreach (var dialog in Dialogs)
            {
                lines.Add(dialog.Describe());
                if (dialog.ContentView != null)
                {
                    Describe(dialog.ContentView, 1, null, false, lines);
                }
            }
            Print(string.Join(Environment.NewLine, lines));
        }

        static string Quote(string text) => "\"" + text.Replace("\n", "\\n") + "\"";

        void Describe(View view, int depth, string name, bool selectedRow, List<string> lines)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            var type = view.GetType().Name;
            var sb = new StringBuilder().Append(' ', depth * 2).Append(name ?? IdName(view)).Append(' ').Append(type.Split('`')[0]);
            if (view.Fragment != null)
            {
                sb.Append(" {").Append(view.Fragment.GetType().Name).Append('}');
            }
            switch (view)
            {
                case EditText edit:
                    sb.Append(edit.Text.Length > 0 ? " " + Quote(edit.Text) : string.IsNullOrEmpty(edit.Hint) ? "" : " hint " + Quote(edit.Hint));
                    break;
                case TextView text when text.Text.Length > 0:
                    sb.Append(' ').Append(Quote(text.Text));
                    break;
                case Android.Webkit.WebView web when web.Url != null:
                    sb.Append(' ').Append(web.Url).Append(string.IsNullOrEmpty(web.Title) ? "" : " " + Quote(web.Title));
                    break;
                case ImageView image when image.ImageName != null || image.ImageUrl != null:
                    sb.Append(' ').Append(image.ImageUrl ?? image.ImageName);
                    break;
            }
            if (view.Background != null)
            {
                sb.Append(" bg=").Append(view.Background.Name);
            }
            if (view is CompoundButton button && button.Checked)
            {
                sb.Append(" [checked]");
            }
            if (!view.Enabled)
            {
                sb.Append(" [disabled]");
            }
            if (view.Selected || selectedRow)
            {
                sb.Append(" [selected]");
            }
            lines.Add(sb.ToString());
            if (view is AdapterView list)
            {
                var listName = name ?? IdName(view);
                int selected = (view as Spinner)?.SelectedItemPosition ?? -1;
                for (int i = 0; i < list.ChildCount; i++)
                {
                    Describe(list.GetChildAt(i), depth + 1, listName + "[" + i + "]", i == selected, lines);
                }
            }
            else if (view is ViewGroup group)
            {
                foreach (var child in group.Children)
                {
                    Describe(child, depth + 1, null, false, lines);
                }
            }
        }
    }
}
