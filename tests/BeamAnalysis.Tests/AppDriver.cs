using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using BeamAnalysisGlobal;

namespace BeamAnalysis.Tests
{
    /// <summary>
    /// Starts the app as examples/Start does, on its own device folder (home and EXTERNAL_STORAGE), and acts on it as
    /// a person does, through the start's own commands ("tap TEXT", "touch X Y", "type N TEXT", "slide N VALUE", "file PATH", "back").
    /// </summary>
    internal static class AppDriver
    {
        public static string Device;

        /// <summary>Starts the app; a new device folder unless one is given (a second start on the same device).</summary>
        public static void Start(string DeviceFolder = null)
        {
            Device = DeviceFolder ?? Path.Combine(Path.GetTempPath(), "BeamAnalysisTests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", Path.Combine(Device, "sdcard"));
            NewProcess();
            global::Start.Program.Launch(Device);
        }

        /// <summary>The app's static Database as this process started with it, before any start.</summary>
        private static readonly (FieldInfo Field, object Value)[] FirstState = typeof(Database).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => !f.IsInitOnly && !f.IsLiteral).Select(f => (f, Copy(f.GetValue(null)))).ToArray();

        private static object Copy(object Value) => Value is Array Items ? Items.Clone() : Value is System.Collections.IList ? Activator.CreateInstance(Value.GetType(), Value) : Value;

        /// <summary>Gives the app's static Database what a new process starts with (tips state, last-tip time, folders, flags ...).</summary>
        private static void NewProcess()
        {
            foreach ((FieldInfo Field, object Value) in FirstState) Field.SetValue(null, Copy(Value));
        }

        /// <summary>Starts the app on a new device and registers it, ending on the home screen.</summary>
        public static void StartRegistered()
        {
            Start();
            WaitFor("I agree to the terms of use");
            Do("tap I agree to the terms of use", "tap ACCEPT");
            WaitFor("Register Your App!");
            Do("type 1 Ada", "type 2 Lagos, Nigeria", "type 3 ada@example.com", "tap CONTINUE");
            WaitFor("View Demo");
        }

        /// <summary>What is shown, as the start prints it.</summary>
        public static string Shown => global::Start.Program.Describe();

        public static bool WaitFor(string Text, int Seconds = 60)
        {
            return Host.RunUntil(() => Shown.Contains(Text), TimeSpan.FromSeconds(Seconds));
        }

        /// <summary>Runs the app until Done holds (the end it shows: a toast, a dialog, a file), failing after a generous time.</summary>
        public static void WaitUntil(Func<bool> Done, int Seconds = 60)
        {
            Xunit.Assert.True(Host.RunUntil(Done, TimeSpan.FromSeconds(Seconds)), Shown);
        }

        /// <summary>Waits for the toast, among those made after the first After toasts.</summary>
        public static void WaitForToast(string Toast, int After = 0) => WaitUntil(() => Host.Toasts.Skip(After).Contains(Toast));

        /// <summary>Chooses an item of the popup menu of a home screen's toolbar item (More unless named), tapping their titles.</summary>
        public static void ChooseOption(int ItemId, string ToolbarItem = "More")
        {
            Do("tap " + ToolbarItem);
            Do("tap " + Host.PopupMenus.Last().Menu.FindItem(ItemId).TitleFormatted);
        }

        /// <summary>Chooses an item of the navigation drawer, tapping its title.</summary>
        public static void ChooseInDrawer(int ItemId) => Do("tap " + Host.CurrentActivity.FindViewById<NavigationView>(Resource.Id.NavigationViewMenu).Menu.FindItem(ItemId).TitleFormatted);

        /// <summary>The regions the current beam's drawing shows (its hot spots: spans, supports, loads, diagrams).</summary>
        public static List<Utility.HotRectF> HotSpots =>
            (List<Utility.HotRectF>)typeof(CustomBeamView).GetField("HotSpots", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Database.Project.CurrentBeamFragment.FragmentView);

        /// <summary>Taps the middle of a drawn region, as a finger does, and waits for its popup.</summary>
        public static void TapDrawing(Utility.HotRectF Spot)
        {
            CustomBeamView View = Database.Project.CurrentBeamFragment.FragmentView;
            View.ToScreenCoordinates(Spot.Bounds.CenterX(), Spot.Bounds.CenterY(), out float X, out float Y);
            int Before = Host.Overlays.Count;
            Do("touch " + (int)X + " " + (int)Y);
            WaitUntil(() => Host.Overlays.Count > Before);
        }

        public static void Do(params string[] Commands)
        {
            foreach (string Command in Commands)
            {
                global::Start.Program.Act(Command);
                Host.RunUntilIdle();
            }
        }
    }
}
