// Stands in for Android.Views.LayoutInflater: builds a view tree from the app's Resources/layout/NAME.xml, NAME
// being the name of the Resource.Layout field whose value is the id. Each element becomes a view of its class:
// Android widget names (TextView, LinearLayout...), support-library and library names (android.support.v7.widget.Toolbar,
// com.github.clans.fab.FloatingActionMenu, com.google.android.gms.ads.AdView), and the app's own views by full name,
// made with their (Context) constructor (or the first taking a Context, other arguments null). Attributes read:
// android:id ("@+id/NAME" through Resource.Id), text, hint, tag, visibility, enabled, checked, orientation,
// layout_width/layout_height, and a NavigationView's app:menu and app:headerLayout; <include layout> and <merge> too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// Unlike Android's LayoutInflater, any attribute other than those named above, such as
    /// padding, margins, gravity, layout_weight or style, is ignored rather than applied to the
    /// view.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly Dictionary<string, Type> ViewTypes = new Dictionary<string, Type>();
        private static readonly Dictionary<string, string> JavaPackages = new Dictionary<string, string>
        {
            { "com.github.clans.fab.", "Clans.Fab." },
            { "com.google.android.gms.ads.", "Android.Gms.Ads." },
        };

        private readonly Context context;

        internal LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>The new tree; added to root and root returned when attachToRoot.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Inflate(AppResources.Name("Layout", resource), root, attachToRoot);

        private View Inflate(string name, ViewGroup root, bool attachToRoot)
        {
            XElement element = AppResources.File("layout", name);
            // Android throws an InflateException for a merge layout unless a root is given and
            // attachToRoot is true; here the children are added to root and root is returned even
            // when attachToRoot is false.
            if (element.Name.LocalName == "merge")
            {
                AddChildren(element, root);
                return root;
            }
            View view = Create(element);
            // Android builds the top view's layout parameters only when a root is given, and
            // leaves them unset otherwise. Here they always come from the element's layout_width
            // and layout_height, and root goes unused when attachToRoot is false.
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private View Create(XElement element)
        {
            View view = Construct(ViewType(element.Name.LocalName));
            string value;

            if ((value = Attribute(element, "id")) != null) view.Id = AppResources.Id(value);
            if ((value = Attribute(element, "tag")) != null) view.Tag = AppResources.Text(value);
            if ((value = Attribute(element, "visibility")) != null) view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if ((value = Attribute(element, "enabled")) != null) view.Enabled = value != "false";
            view.LayoutParameters = new ViewGroup.LayoutParams(Size(Attribute(element, "layout_width")), Size(Attribute(element, "layout_height")));

            if (view is TextView text)
            {
                if ((value = Attribute(element, "text")) != null) text.Text = AppResources.Text(value);
                if ((value = Attribute(element, "hint")) != null) text.Hint = AppResources.Text(value);
            }
            if (view is CompoundButton button && Attribute(element, "checked") == "true") button.Checked = true;
            if (view is LinearLayout linear && Attribute(element, "orientation") == "vertical") linear.Orientation = Orientation.Vertical;
            if (view is NavigationView navigation)
            {
                if ((value = Attribute(element, "headerLayout")) != null) Inflate(value.Substring(value.IndexOf('/') + 1), navigation, true);
                if ((value = Attribute(element, "menu")) != null) new MenuInflater().Inflate(AppResources.Reference(value, "Menu"), navigation.Menu);
            }

            if (view is ViewGroup group) AddChildren(element, group);
            return view;
        }

        private void AddChildren(XElement element, ViewGroup parent)
        {
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName == "include")
                {
                    string layout = (string)child.Attribute("layout");
                    View included = Inflate(layout.Substring(layout.IndexOf('/') + 1), parent, false);
                    string id = Attribute(child, "id");
                    if (id != null) included.Id = AppResources.Id(id);
                    if (included != parent) parent.AddView(included);
                }
                else
                {
                    parent.AddView(Create(child));
                }
            }
        }

        private View Construct(Type type)
        {
            ConstructorInfo constructor = type.GetConstructor(new[] { typeof(Context) })
                ?? type.GetConstructors().First(c => c.GetParameters().Length > 0 && c.GetParameters()[0].ParameterType == typeof(Context));
            object[] arguments = constructor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            arguments[0] = context;
            return (View)constructor.Invoke(arguments);
        }

        private static Type ViewType(string name)
        {
            lock (ViewTypes)
            {
                if (ViewTypes.TryGetValue(name, out Type type)) return type;

                List<string> candidates = new List<string>();
                if (!name.Contains('.'))
                {
                    candidates.Add("Android.Widget." + name);
                    candidates.Add("Android.Views." + name);
                }
                else
                {
                    candidates.Add(name);
                    KeyValuePair<string, string> package = JavaPackages.FirstOrDefault(p => name.StartsWith(p.Key));
                    if (package.Key != null) candidates.Add(package.Value + name.Substring(package.Key.Length));
                    candidates.Add(string.Join(".", name.Split('.').Select(part => char.ToUpperInvariant(part[0]) + part.Substring(1))));
                }

                IEnumerable<Assembly> assemblies = new[] { typeof(View).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies());
                type = candidates.SelectMany(candidate => assemblies.Select(a => a.GetType(candidate))).FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t))
                    ?? assemblies.SelectMany(AppResources.Types).FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase) && typeof(View).IsAssignableFrom(t))
                    ?? throw new InvalidOperationException("Binary XML: error inflating class " + name);
                return ViewTypes[name] = type;
            }
        }

        private static string Attribute(XElement element, string name)
        {
            return (string)element.Attribute(AppResources.AndroidNs + name) ?? (string)element.Attribute(AppResources.AppNs + name);
        }

        /// <summary>A layout size: match_parent/fill_parent, wrap_content, or an exact size in pixels.</summary>
        private static int Size(string value)
        {
            if (value == "match_parent" || value == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            float? size = AppResources.Dimension(value);
            return size.HasValue ? (int)size.Value : ViewGroup.LayoutParams.WrapContent;
        }
    }
}
