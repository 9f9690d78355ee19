// Stand-in for the Android layout and menu inflaters, building views from the app's XML (Xamarin.Android platform is not available on Linux).
using System;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidStubs
{
    internal static class Inflation
    {
        static AppResources Table => Device.Require.Resources;

        public static View Inflate(LayoutInflater inflater, int layoutId, ViewGroup root, bool attach)
        {
            var element = Table.GetXml(layoutId, "layout").Root;
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attach)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                AddChildren(inflater, element, root);
                return root;
            }
            var view = Build(inflater, element);
            // No layout params are taken from root here; Android builds them from root and the
            // layout_* attributes whenever root is not null, attached or not.
            if (root != null && attach)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        static void AddChildren(LayoutInflater inflater, XElement element, ViewGroup parent)
        {
            foreach (var child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    case "include":
                        var included = Table.GetXml(Table.Resolve((string)child.Attribute("layout")), "layout").Root;
                        if (included.Name.LocalName == "merge")
                        {
                            AddChildren(inflater, included, parent);
                            break;
                        }
                        var view = Build(inflater, included);
                        ApplyAttributes(view, child);
                        parent.AddView(view);
                        break;
                    // The <requestFocus> and <tag> children are skipped here, so the parent gets
                    // neither focus nor a keyed tag, unlike Android, which applies both to the
                    // enclosing view.
                    case "requestFocus":
                    case "tag":
                        break;
                    default:
                        parent.AddView(Build(inflater, child));
                        break;
                }
            }
        }

        static View Build(LayoutInflater inflater, XElement element)
        {
            var name = element.Name.LocalName;
            // A <fragment> tag becomes a FragmentContainerView that holds the fragment, whereas
            // AndroidX puts the fragment's own view in place of the tag.
            bool fragmentTag = name == "fragment";
            if (name == "view")
            {
                name = (string)element.Attribute("class");
            }
            var type = fragmentTag ? typeof(FragmentContainerView) : Device.Require.Types.FindView(name)
                ?? throw new InflateException("Binary XML file line #" + Line(element) + ": Error inflating class " + name);
            var view = Construct(type, inflater.Context, element);
            ApplyAttributes(view, element);
            if (view is ViewGroup group)
            {
                AddChildren(inflater, element, group);
            }
            var fragmentClass = (string)element.Attribute(AppResources.AndroidNs + "name") ?? (fragmentTag ? (string)element.Attribute("class") : null);
            if (view is FragmentContainerView && fragmentClass != null)
            {
                AddFragment(inflater, view, element, fragmentClass);
            }
            return view;
        }

        static int Line(XElement element) => ((IXmlLineInfo)element).LineNumber;

        static View Construct(Type type, Context context, XElement element)
        {
            try
            {
                var withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (withAttributes != null)
                {
                    // The constructor always gets an empty attribute set, so views read no XML
                    // attributes themselves, unlike Android, which passes the element's
                    // attributes.
                    return (View)withAttributes.Invoke(new object[] { context, new XmlAttributeSet() });
                }
                var plain = type.GetConstructor(new[] { typeof(Context) })
                    ?? throw new InflateException("Binary XML file line #" + Line(element) + ": " + type.FullName + " has no (Context) or (Context, IAttributeSet) constructor");
                return (View)plain.Invoke(new object[] { context });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Only the android: attributes in this switch take effect, and a background only as a
        /// resource reference; Android also applies layout_*, color literals and every other
        /// attribute the view reads.
        /// </summary>
        static void ApplyAttributes(View view, XElement element)
        {
            foreach (var attribute in element.Attributes())
            {
                if (attribute.Name.Namespace != AppResources.AndroidNs)
                {
                    continue;
                }
                var value = attribute.Value;
                switch (attribute.Name.LocalName)
                {
                    case "id":
                        view.Id = Table.Resolve(value);
                        break;
                    case "tag":
                        view.Tag = new Java.Lang.String(Table.ResolveText(value));
                        break;
                    case "visibility":
                        view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                        break;
                    case "enabled":
                        view.Enabled = value != "false";
                        break;
                    case "text" when view is TextView text:
                        text.Text = Table.ResolveText(value);
                        break;
                    case "hint" when view is TextView hinted:
                        hinted.Hint = Table.ResolveText(value);
                        break;
                    case "checked" when view is CompoundButton button:
                        button.Checked = value == "true";
                        break;
                    case "background" when value.StartsWith("@", StringComparison.Ordinal):
                        view.SetBackgroundResource(Table.Resolve(value));
                        break;
                    case "src" when view is ImageView image:
                        image.SetImageResource(Table.Resolve(value));
                        break;
                }
            }
        }

        static void AddFragment(LayoutInflater inflater, View container, XElement element, string className)
        {
            if (container.Id == View.NoId)
            {
                throw new InflateException("Binary XML file line #" + Line(element) + ": a fragment container needs an android:id");
            }
            var type = Device.Require.Types.FindFragment(className)
                ?? throw new InflateException("Binary XML file line #" + Line(element) + ": Error inflating class fragment " + className);
            var manager = inflater.ParentFragment?.ChildFragmentManager
                ?? (inflater.Context as FragmentActivity)?.SupportFragmentManager
                ?? throw new InflateException("Binary XML file line #" + Line(element) + ": fragments need a FragmentActivity");
            manager.AddFromLayout(() =>
            {
                var fragment = (Fragment)Activator.CreateInstance(type);
                if (fragment is AndroidX.Navigation.Fragment.NavHostFragment host)
                {
                    host.GraphId = Table.Resolve((string)element.Attribute(AppResources.AppNs + "navGraph"));
                }
                return fragment;
            }, container);
        }

        public static void InflateMenu(Context context, int menuRes, Menu menu)
        {
            // Descendants flattens the menu, so items of a <group> or a nested <menu> land at the
            // top level, whereas Android's MenuInflater builds groups and submenus.
            foreach (var item in Table.GetXml(menuRes, "menu").Root.Descendants())
            {
                if (item.Name.LocalName != "item")
                {
                    continue;
                }
                var entry = new MenuItem
                {
                    ItemId = Table.Resolve((string)item.Attribute(AppResources.AndroidNs + "id")),
                    Title = Table.ResolveText((string)item.Attribute(AppResources.AndroidNs + "title")),
                    Visible = (string)item.Attribute(AppResources.AndroidNs + "visible") != "false",
                };
                var actionLayout = (string)item.Attribute(AppResources.AppNs + "actionLayout");
                if (actionLayout != null)
                {
                    entry.ActionView = LayoutInflater.From(context).Inflate(Table.Resolve(actionLayout), null, false);
                }
                var actionClass = (string)item.Attribute(AppResources.AppNs + "actionViewClass");
                if (actionClass != null)
                {
                    var type = Device.Require.Types.FindView(actionClass)
                        ?? throw new InflateException("Menu item action view class " + actionClass + " was not found");
                    entry.ActionView = Construct(type, context, item);
                }
                menu.Items.Add(entry);
            }
        }

        sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
        {
        }
    }
}
