// The start: does the Android host's part and no more. It gives the app a home folder (holding the app's documents
// folder, System.Environment's MyDocuments) and an EXTERNAL_STORAGE folder, both under the folder named on the command
// line (default: ./device), launches the activity marked MainLauncher through the Android stand-in, runs the UI looper
// and prints what is shown as it changes: the activity, dialogs and popups with their texts (an empty field its hint),
// the floating action buttons by their labels, the toolbar's, the drawer's and a showing popup menu's items; and each
// toast once, when it appears. A line typed in is what a person does on the screen: "tap TEXT" taps the view showing
// TEXT (or an action button labelled TEXT) in the top window (the click goes to the nearest view that takes it, the
// view itself or a container around it), else chooses the menu item titled TEXT (the popup menu's; the toolbar's and
// the drawer's unless a dialog shows); "touch X Y" taps the drawing at that screen point in the top window; "screen
// FILE" writes what the screen's views draw to a PNG; "type N TEXT" types TEXT into the Nth text field of the top
// window; "file PATH" is the file picked the next time the app asks for one ("file" alone cancels); "back" presses
// Back, "quit" ends.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
        public static void Main(string[] args)
        {
            BlockingCollection<string> input = new BlockingCollection<string>();
            new Thread(() => { string line; while ((line = Console.ReadLine()) != null) input.Add(line); input.CompleteAdding(); }) { IsBackground = true }.Start();

            Launch(args.Length > 0 ? args[0] : "device");
            string shown = "";
            int toasts = 0;
            while (!Host.RunUntil(() => Host.CurrentActivity == null, TimeSpan.FromMilliseconds(100)))
            {
                string now = Describe();
                if (now != shown) Console.WriteLine(now);
                shown = now;
                foreach (string toast in Host.Toasts.Skip(toasts)) Console.WriteLine("   toast: " + toast);
                toasts = Host.Toasts.Count;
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

        private static IEnumerable<View> Visible(View view)
        {
            if (view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            if (view is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    foreach (View child in Visible(group.GetChildAt(i))) yield return child;
        }

        /// <summary>The app's own views in the window: its drawings.</summary>
        private static IEnumerable<View> Drawings(View window) => Visible(window).Where(v => v.GetType().Assembly != typeof(View).Assembly);

        /// <summary>Where a view's left edge lies on the screen.</summary>
        private static int Left(View view) => view == null ? 0 : view.Left + Left(view.Parent as View);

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
                    if (view is TextView text && !string.IsNullOrWhiteSpace(text.Text)) lines.Add("   " + (view is EditText ? "[" + text.Text + "]" : text.Text.Trim()));
                    else if (view is EditText field && !string.IsNullOrEmpty(field.Hint)) lines.Add("   [hint: " + field.Hint + "]");
                    else if (view is FloatingActionButton button && !string.IsNullOrEmpty(button.LabelText)) lines.Add("   action button: " + button.LabelText);
                    else if (view.GetType().Assembly != typeof(View).Assembly) lines.Add("   <" + view.GetType().Name + " " + view.Width + "x" + view.Height + ">");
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
                    Func<string, bool> named = text => string.Equals(text?.Trim(), command.Substring(4).Trim(), StringComparison.OrdinalIgnoreCase);
                    View tapped = Visible(top).FirstOrDefault(v => named((v as TextView)?.Text ?? (v as FloatingActionButton)?.LabelText));
                    (IMenu Menu, IMenuItem Item) choice = Menus().Take(Host.Dialogs.Any(d => d.IsShowing) ? 1 : 3).SelectMany(m => Items(m.Menu).Select(i => (m.Menu, i))).FirstOrDefault(c => named(c.i.TitleFormatted.ToString()));
                    while (tapped != null && !tapped.PerformClick()) tapped = tapped.Parent as View;
                    if (tapped == null) choice.Menu?.PerformIdentifierAction(choice.Item.ItemId, MenuPerformFlags.None);
                    return true;
                case "touch" when words.Length == 3 && int.TryParse(words[1], out int x) && int.TryParse(words[2], out int y):
                    View touched = Drawings(top).LastOrDefault(v => x >= Left(v) && x < Left(v) + v.Width && y >= 0 && y < v.Height);
                    if (touched != null) Host.Tap(touched, x - Left(touched), y);
                    return true;
                case "screen" when words.Length > 1:
                    using (Bitmap bitmap = Bitmap.CreateBitmap(Host.ScreenWidth, Host.ScreenHeight, Bitmap.Config.Argb8888))
                    using (Canvas canvas = new Canvas(bitmap))
                    using (FileStream file = File.Create(command.Substring(7).Trim()))
                    {
                        foreach (View view in Windows().SelectMany(Drawings))
                        {
                            canvas.Save();
                            canvas.Translate(Left(view), 0);
                            view.GetType().GetMethod("OnDraw", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { canvas });
                            canvas.Restore();
                        }
                        bitmap.Compress(Bitmap.CompressFormat.Png, 100, file);
                    }
                    return true;
                case "file":
                    Host.FileChooserAnswer = words.Length > 1 ? command.Substring(5).Trim() : null;
                    return true;
                case "type" when words.Length == 3 && int.TryParse(words[1], out int field):
                    EditText edit = Visible(top).OfType<EditText>().ElementAtOrDefault(field - 1);
                    if (edit != null) edit.Text = words[2];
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
