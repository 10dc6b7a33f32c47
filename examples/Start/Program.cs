// The start: does the Android host's part and no more. It gives the app a home folder (holding the app's documents
// folder, System.Environment's MyDocuments) and an EXTERNAL_STORAGE folder, both under the folder named on the command
// line (default: ./device), launches the activity marked MainLauncher through the Android stand-in, runs the UI looper
// and prints what is shown as it changes: the activity, dialogs and popups with their texts, and toasts.
// A line typed in is what a person does on the screen: "tap TEXT" taps the view showing TEXT in the top window
// (the click goes to the nearest view that takes it, the view itself or a container around it),
// "type N TEXT" types TEXT into the Nth text field of the top window, "back" presses Back, "quit" ends.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;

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
            while (Host.CurrentActivity != null)
            {
                Host.RunFor(TimeSpan.FromMilliseconds(100));
                string now = Describe();
                if (now != shown) Console.WriteLine(now);
                shown = now;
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

        public static string Describe()
        {
            List<string> lines = new List<string> { "== " + Host.CurrentActivity.GetType().Name };
            foreach (Dialog dialog in Host.Dialogs.Where(d => d.IsShowing)) lines.Add("-- dialog: " + dialog.Title);
            foreach (View window in Windows())
                foreach (View view in Visible(window))
                {
                    if (view is TextView text && !string.IsNullOrWhiteSpace(text.Text)) lines.Add("   " + (view is EditText ? "[" + text.Text + "]" : text.Text.Trim()));
                    else if (view.GetType().Assembly != typeof(View).Assembly) lines.Add("   <" + view.GetType().Name + " " + view.Width + "x" + view.Height + ">");
                }
            foreach (string toast in Host.Toasts) lines.Add("   toast: " + toast);
            return string.Join(System.Environment.NewLine, lines);
        }

        public static bool Act(string command)
        {
            string[] words = command.Split(' ', 3);
            View top = Windows().Last();
            switch (words[0])
            {
                case "tap":
                    View tapped = Visible(top).OfType<TextView>().FirstOrDefault(v => string.Equals(v.Text?.Trim(), command.Substring(4).Trim(), StringComparison.OrdinalIgnoreCase));
                    while (tapped != null && !tapped.PerformClick()) tapped = tapped.Parent as View;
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
