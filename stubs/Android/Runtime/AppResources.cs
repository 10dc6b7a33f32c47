// Part of the stand-in's runtime (no platform type): finds the app's resources as a device's resource table would.
// Ids come from the app's generated Resource class (TYPE.Resource with nested Layout, Id, Menu, String, Dimension...,
// found by reflection in the launched activity's assembly, else in any loaded assembly); the files are the app's
// Resources/layout, Resources/menu and Resources/values XML, copied to the output folder under Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Runtime
{
    internal static class AppResources
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        internal static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";

        private static readonly Dictionary<string, Dictionary<string, int>> Tables = new Dictionary<string, Dictionary<string, int>>();
        private static Dictionary<string, string> values;
        private static Type resourceClass;

        /// <summary>The assembly of the launched activity: its Resource class is the one used.</summary>
        internal static Assembly AppAssembly { get; set; }

        /// <summary>The name of the resource of the given kind (Layout, Menu, Id, String, Dimension...) with this id.</summary>
        internal static string Name(string kind, int id)
        {
            foreach (KeyValuePair<string, int> entry in Table(kind))
            {
                if (entry.Value == id) return entry.Key;
            }
            throw new InvalidOperationException("Resources$NotFoundException: " + kind + " resource ID #0x" + id.ToString("x"));
        }

        /// <summary>The id named in a layout or menu: "@+id/NAME", "@id/NAME" or "@android:id/NAME".</summary>
        internal static int Id(string reference)
        {
            if (reference.StartsWith("@android:"))
            {
                return (int)typeof(Android.Resource.Id).GetField(reference.Substring(reference.IndexOf('/') + 1)).GetValue(null);
            }
            return Reference(reference, "Id");
        }

        /// <summary>The id of a resource reference such as "@menu/NAME", from the nested class of that kind ("Menu").</summary>
        internal static int Reference(string reference, string kind)
        {
            string name = reference.Substring(reference.IndexOf('/') + 1);
            if (Table(kind).TryGetValue(name, out int id)) return id;
            throw new InvalidOperationException("No Resource." + kind + "." + name + " for " + reference);
        }

        /// <summary>A text attribute's value: "@string/NAME" from values/*.xml, else the literal text.</summary>
        internal static string Text(string value)
        {
            if (value.StartsWith("@string/")) return Value(value.Substring("@string/".Length)) ?? "";
            return value.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        }

        /// <summary>A dimension ("16dp", "12sp", "3px", or "@dimen/NAME") in pixels, one pixel to the dp; null if not a size.</summary>
        internal static float? Dimension(string value)
        {
            if (value == null) return null;
            if (value.StartsWith("@dimen/")) return Dimension(Value(value.Substring("@dimen/".Length)));
            string number = value.TrimEnd('d', 'i', 'p', 's', 'x', 't', 'm');
            return float.TryParse(number, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float size) ? size : (float?)null;
        }

        /// <summary>The named resource file, e.g. File("layout", "Layout_Main"), its name matched without regard to case.</summary>
        internal static XElement File(string folder, string name)
        {
            string directory = Path.Combine(AppContext.BaseDirectory, "Resources", folder);
            string path = Directory.Exists(directory)
                ? Directory.GetFiles(directory, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                : null;
            if (path == null) throw new FileNotFoundException("No resource file " + folder + "/" + name + ".xml under " + directory);
            return XDocument.Load(path).Root;
        }

        /// <summary>A string or dimension from values/*.xml, by name; null if there is none.</summary>
        private static string Value(string name)
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                string directory = Path.Combine(AppContext.BaseDirectory, "Resources", "values");
                if (Directory.Exists(directory))
                {
                    foreach (string file in Directory.GetFiles(directory, "*.xml"))
                    {
                        foreach (XElement element in XDocument.Load(file).Root.Elements().Where(e => e.Attribute("name") != null))
                        {
                            values[element.Attribute("name").Value] = element.Value;
                        }
                    }
                }
            }
            return values.TryGetValue(name, out string value) ? value : null;
        }

        private static Dictionary<string, int> Table(string kind)
        {
            lock (Tables)
            {
                if (!Tables.TryGetValue(kind, out Dictionary<string, int> table))
                {
                    table = new Dictionary<string, int>();
                    Type nested = ResourceClass().GetNestedType(kind);
                    if (nested != null)
                    {
                        foreach (FieldInfo field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        {
                            table[field.Name] = (int)field.GetValue(null);
                        }
                    }
                    Tables[kind] = table;
                }
                return table;
            }
        }

        /// <summary>The types of an assembly that load.</summary>
        internal static Type[] Types(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        private static Type ResourceClass()
        {
            if (resourceClass != null) return resourceClass;
            IEnumerable<Assembly> assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(AppResources).Assembly);
            if (AppAssembly != null) assemblies = new[] { AppAssembly }.Concat(assemblies);
            foreach (Assembly assembly in assemblies)
            {
                Type found = Types(assembly).FirstOrDefault(t => t.Name == "Resource" && !t.IsNested && t.GetNestedType("Layout") != null && t.GetNestedType("Id") != null);
                if (found != null) return resourceClass = found;
            }
            throw new InvalidOperationException("No app Resource class (with nested Layout and Id) in the loaded assemblies");
        }
    }
}
