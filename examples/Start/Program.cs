// The start: does the Android host's part and no more. It gives the app a home folder (holding the app's documents
// folder, System.Environment's MyDocuments) and an EXTERNAL_STORAGE folder, both under the folder named on the command
// line (default: ./device), launches the activity marked MainLauncher through the Android stand-in, runs the UI looper
// and prints what is on the screen as it changes (not a ViewPager's other pages): the activity, dialogs and popups with
// their texts (an empty field its hint, a switch or check box its state), drop-down lists by their id's name with their
// choices (* the chosen one), sliders' values, clickable views showing no text by their id's name, the floating action
// buttons by their labels, the toolbar's, the drawer's and a showing popup menu's items; and each toast and each intent
// for another app once, when it appears. A line typed in is what a person does on the screen: "tap TEXT" taps the view
// showing TEXT (or a line of it; runs of spaces count as one), the action button labelled TEXT or the view or list
// named TEXT in the top window (the click goes to the nearest view that takes it, the view itself or a container around
// it; a list opens), else picks the choice TEXT of the list opened last, or of the top window's first list offering it,
// else chooses the menu item titled TEXT (the popup menu's; the toolbar's and the drawer's unless a dialog shows);
// "touch X Y" taps the drawing at that screen point in the top window; "screen FILE" writes what the screen's views
// draw to a PNG; "type N TEXT" taps the Nth text field of the top window and types TEXT into it ("type N" empties it);
// "slide N VALUE" drags the Nth slider of the top window to VALUE (0 to 100); "file PATH" is the file picked the next
// time the app asks for one ("file" alone cancels); "back" presses Back, "quit" ends. A disabled view shows
// "(disabled)" after its line, and a tap, typing, a slide or a choice that lands on it does nothing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Graphics;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using Clans.Fab;
using Path = System.IO.Path;

namespace Start
{
    public static class Program
    {
        /// <summary>The drop-down list tapped last: its choices come first.</summary>
        private static Spinner opened;

        public static void Main(string[] args)
        {
            BlockingCollection<string> input = new BlockingCollection<string>();
            new Thread(() => { string line; while ((line = Console.ReadLine()) != null) input.Add(line); input.CompleteAdding(); }) { IsBackground = true }.Start();

            Launch(args.Length > 0 ? args[0] : "device");
            string shown = "";
            int toasts = 0, intents = 0;
            while (!Host.RunUntil(() => Host.CurrentActivity == null, TimeSpan.FromMilliseconds(100)))
            {
                string now = Describe();
                if (now != shown) Console.WriteLine(now);
                shown = now;
                foreach (string toast in Host.Toasts.Skip(toasts)) Console.WriteLine("   toast: " + toast);
                toasts = Host.Toasts.Count;
                foreach (Android.Content.Intent intent in Host.Intents.Skip(intents)) Console.WriteLine("   intent: " + intent);
                intents = Host.Intents.Count;
                if (input.TryTake(out string command) && !Act(command.Trim())) break;
            }
        }

        /// <summary>Starts the app on the device folder named (its home, and its EXTERNAL_STORAGE unless that is set).</summary>
        public static void Launch(string deviceFolder)
        {
            string device = Path.GetFullPath(deviceFolder);
            System.Environment.SetEnvironmentVariable("HOME", Path.Combine(device, "home"));
            if (string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE")))
                System.Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Path.Combine(device, "sdcard"));
            Directory.CreateDirectory(System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE"));

            Type launcher = typeof(BeamAnalysisGlobal.SplashScreen).Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Host.Launch(launcher);
        }

        /// <summary>The windows showing, top last: the activity's, then dialogs and popups in the order shown.</summary>
        private static List<View> Windows()
        {
            List<View> windows = new List<View> { Host.CurrentActivity.Window.DecorView };
            foreach (object shown in Host.Overlays.Reverse().Distinct().Reverse())
                if (shown is Dialog dialog && dialog.IsShowing) windows.Add(dialog.Window.DecorView);
                else if (shown is PopupWindow window && window.IsShowing) windows.Add(window.ContentView);
            return windows;
        }

        /// <summary>The view and those in it that are shown on the screen (not a ViewPager's other pages, placed beside
        /// it); a drop-down list's rows are its choices.</summary>
        private static IEnumerable<View> Visible(View view)
        {
            if (view.Visibility != ViewStates.Visible || view.Left != 0) yield break;
            yield return view;
            if (view is ViewGroup group && !(view is Spinner))
                for (int i = 0; i < group.ChildCount; i++)
                    foreach (View child in Visible(group.GetChildAt(i))) yield return child;
        }

        /// <summary>An app's own view: a drawing.</summary>
        private static bool IsDrawing(View view) => view.GetType().Assembly != typeof(View).Assembly;

        private static IEnumerable<View> Drawings(View window) => Visible(window).Where(IsDrawing);

        /// <summary>The names of the app's view ids (its Resource.Id).</summary>
        private static readonly ILookup<int, string> IdNames = typeof(BeamAnalysisGlobal.Resource.Id).GetFields().Where(f => f.IsLiteral).ToLookup(f => (int)f.GetValue(null), f => f.Name);

        private static string Name(View view) => IdNames[view.Id].FirstOrDefault();

        /// <summary>The texts of a drop-down list's choices, as its opened list shows them.</summary>
        private static string[] Choices(Spinner list) => Enumerable.Range(0, list.Adapter?.Count ?? 0)
            .Select(i => string.Join(" ", Visible(list.Adapter.GetDropDownView(i, null, list)).OfType<TextView>().Select(t => t.Text.Trim()))).ToArray();

        /// <summary>The menus a person can choose from, top first: the popup menu showing, the toolbar's, the drawer's.</summary>
        private static (string Name, IMenu Menu)[] Menus() => new[] { ("menu", Host.PopupMenus.LastOrDefault()?.Menu), ("toolbar", Host.OptionsMenu),
            ("drawer", Visible(Host.CurrentActivity.Window.DecorView).OfType<NavigationView>().FirstOrDefault()?.Menu) };

        private static IEnumerable<IMenuItem> Items(IMenu menu) => Enumerable.Range(0, menu?.Size() ?? 0).Select(i => menu.GetItem(i)).Where(i => i.IsVisible);

        public static string Describe()
        {
            List<string> lines = new List<string> { "== " + Host.CurrentActivity.GetType().Name };
            foreach (Dialog dialog in Host.Dialogs.Where(d => d.IsShowing)) lines.Add("-- dialog: " + dialog.Title);
            foreach (View window in Windows())
                foreach (View view in Visible(window))
                {
                    string state = view is CompoundButton check ? (check.Checked ? " (on)" : " (off)") : "";
                    int count = lines.Count;
                    if (view is TextView text && !string.IsNullOrWhiteSpace(text.Text)) lines.Add("   " + (view is EditText ? "[" + text.Text + "]" : text.Text.Trim().Replace("\n", "\n   ")) + state);
                    else if (view is EditText field && !string.IsNullOrEmpty(field.Hint)) lines.Add("   [hint: " + field.Hint + "]");
                    else if (view is FloatingActionButton button && !string.IsNullOrEmpty(button.LabelText)) lines.Add("   action button: " + button.LabelText);
                    else if (view is Spinner list) lines.Add("   list " + Name(list) + ": " + string.Join(" | ", Choices(list).Select((c, i) => (i == list.SelectedItemPosition ? "*" : "") + c)));
                    else if (view is SeekBar slider) lines.Add("   slider: " + slider.Progress);
                    else if (view.Clickable && Name(view) != null && !Visible(view).OfType<TextView>().Any(t => !string.IsNullOrWhiteSpace(t.Text))) lines.Add("   button: " + Name(view) + state);
                    else if (IsDrawing(view)) lines.Add("   <" + view.GetType().Name + " " + view.Width + "x" + view.Height + ">");
                    if (!view.Enabled && lines.Count > count) lines[count] += " (disabled)";
                }
            foreach ((string name, IMenu menu) in Menus().Reverse().Where(m => Items(m.Menu).Any()))
                lines.Add("   " + name + ": " + string.Join(" | ", Items(menu).Select(i => i.TitleFormatted)));
            return string.Join(System.Environment.NewLine, lines);
        }

        public static bool Act(string command)
        {
            string[] words = command.Split(' ', 3);
            View top = Windows().Last();
            switch (words[0])
            {
                case "tap":
                    Func<string, string> plain = text => Regex.Replace(text ?? "", @"\s+", " ").Trim();
                    Func<string, bool> named = text => (text ?? "").Split('\n').Any(line => string.Equals(plain(line), plain(command.Substring(4)), StringComparison.OrdinalIgnoreCase));
                    View tapped = Visible(top).FirstOrDefault(v => named((v as TextView)?.Text ?? (v as FloatingActionButton)?.LabelText) || (v.Clickable || v is Spinner) && named(Name(v)));
                    opened = tapped is Spinner list && list.Enabled ? list : opened;
                    Spinner picked = tapped == null ? Visible(top).OfType<Spinner>().OrderBy(s => s != opened).FirstOrDefault(s => Choices(s).Any(named)) : null;
                    if (picked != null && picked.Enabled)
                    {
                        Host.Tap(picked, 1, 1);                                    // opens the list, then a choice is picked
                        Host.RunUntilIdle();
                        picked.SetSelection(Array.FindIndex(Choices(picked), c => named(c)));
                    }
                    (IMenu Menu, IMenuItem Item) choice = Menus().Take(Host.Dialogs.Any(d => d.IsShowing) ? 1 : 3).SelectMany(m => Items(m.Menu).Select(i => (m.Menu, i))).FirstOrDefault(c => named(c.i.TitleFormatted.ToString()));
                    while (tapped != null && !(tapped is Spinner) && !(tapped.Enabled ? tapped.PerformClick() : tapped.Clickable)) tapped = tapped.Parent as View;
                    if (tapped == null && picked == null) choice.Menu?.PerformIdentifierAction(choice.Item.ItemId, MenuPerformFlags.None);
                    return true;
                case "touch" when words.Length == 3 && int.TryParse(words[1], out int x) && int.TryParse(words[2], out int y):
                    View touched = Drawings(top).LastOrDefault(v => x >= 0 && x < v.Width && y >= 0 && y < v.Height);
                    if (touched != null) Host.Tap(touched, x, y);
                    return true;
                case "screen" when words.Length > 1:
                    using (Bitmap bitmap = Bitmap.CreateBitmap(Host.ScreenWidth, Host.ScreenHeight, Bitmap.Config.Argb8888))
                    using (Canvas canvas = new Canvas(bitmap))
                    using (FileStream file = File.Create(command.Substring(7).Trim()))
                    {
                        foreach (View view in Windows().SelectMany(Drawings))
                            view.GetType().GetMethod("OnDraw", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { canvas });
                        bitmap.Compress(Bitmap.CompressFormat.Png, 100, file);
                    }
                    return true;
                case "file":
                    Host.FileChooserAnswer = words.Length > 1 ? command.Substring(5).Trim() : null;
                    return true;
                case "type" when words.Length > 1 && int.TryParse(words[1], out int field):
                    EditText edit = Visible(top).OfType<EditText>().ElementAtOrDefault(field - 1);
                    if (edit == null || !edit.Enabled) return true;
                    Host.Tap(edit, 1, 1);
                    edit.Text = words.ElementAtOrDefault(2) ?? "";
                    return true;
                case "slide" when words.Length == 3 && int.TryParse(words[1], out int index) && int.TryParse(words[2], out int value):
                    SeekBar slid = Visible(top).OfType<SeekBar>().ElementAtOrDefault(index - 1);
                    if (slid != null && slid.Enabled) slid.Progress = Math.Clamp(value, 0, 100);
                    return true;
                case "back":
                    Host.PressBack();
                    return true;
                default:
                    return command != "quit";
            }
        }
    }
}
