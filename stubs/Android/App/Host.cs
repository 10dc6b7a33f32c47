// The stand-in's host (no platform type): the device around the app, for the start and for tests.
// - Launch(activityType) starts the app afresh on the calling thread, which becomes the UI thread: it empties the
//   looper, the records below and FileChooserAnswer, makes the app's documents folder (System.Environment's
//   MyDocuments), and runs the activity's OnCreate, OnResume, OnPostResume and OnCreateOptionsMenu. Later starts
//   and finishes (StartActivity, Finish, FinishAffinity) happen on the looper, as on a device.
// - The looper: RunUntilIdle() runs every message that is due (and those they post that are due); RunFor(time)
//   runs messages as they come due for that long; RunUntil(condition, timeout) until the condition holds (true) or
//   the time is up (false). Posted delays are real time. The thread that calls these becomes the UI thread.
// - What a person would see: CurrentActivity (the top one), OptionsMenu (its options menu: choose an item with
//   OptionsMenu.PerformIdentifierAction(id, MenuPerformFlags.None)), Toasts (their texts), Dialogs and PopupWindows
//   (each one shown, with IsShowing), Overlays (dialogs, popup windows and menus in the order shown), PopupMenus (those open), Intents (intents for other apps: recorded, not carried
//   out). The screen is ScreenWidth x ScreenHeight pixels.
// - A person's actions: Tap(view, x, y) and Touch(view, action, x0, y0, x1, y1...) (through the activity's
//   DispatchTouchEvent when the view is in its window; positions relative to the view), PressBack() (closes the
//   newest popup window or popup menu, gives a dialog the Back key, else the activity's OnBackPressed), and
//   FileChooserAnswer: the file a person picks when the app starts another app's activity for a result (the file
//   chooser): a path, taken under EXTERNAL_STORAGE when relative; null cancels. The answer comes back through
//   OnActivityResult (Result.Ok with the file's Uri as Data, else Result.Canceled), between OnPause and OnResume.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static class Host
    {
        public const int ScreenWidth = 1080;
        public const int ScreenHeight = 1920;

        private static readonly object Gate = new object();
        private static readonly List<Activity> activities = new List<Activity>();
        private static readonly List<string> toasts = new List<string>();
        private static readonly List<Dialog> dialogs = new List<Dialog>();
        private static readonly List<PopupWindow> popupWindows = new List<PopupWindow>();
        private static readonly List<PopupMenu> popupMenus = new List<PopupMenu>();
        private static readonly List<Intent> intents = new List<Intent>();
        /// <summary>Dialogs, popup windows and popup menus in the order shown, for the Back key.</summary>
        private static readonly List<object> overlays = new List<object>();
        private static bool framePending;

        public static string FileChooserAnswer { get; set; }

        public static Activity CurrentActivity => Locked(() => activities.LastOrDefault());

        public static IMenu OptionsMenu => CurrentActivity?.OptionsMenu;

        public static IReadOnlyList<string> Toasts => Locked(() => toasts.ToArray());
        public static IReadOnlyList<Dialog> Dialogs => Locked(() => dialogs.ToArray());
        public static IReadOnlyList<PopupWindow> PopupWindows => Locked(() => popupWindows.ToArray());
        public static IReadOnlyList<object> Overlays => Locked(() => overlays.ToArray());
        public static IReadOnlyList<PopupMenu> PopupMenus => Locked(() => popupMenus.ToArray());
        public static IReadOnlyList<Intent> Intents => Locked(() => intents.ToArray());

        public static Activity Launch(Type activityType)
        {
            Looper.Clear();
            Looper.BindToCurrentThread();
            lock (Gate)
            {
                activities.Clear();
                toasts.Clear();
                dialogs.Clear();
                popupWindows.Clear();
                popupMenus.Clear();
                intents.Clear();
                overlays.Clear();
                framePending = false;
            }
            FileChooserAnswer = null;
            AppResources.AppAssembly = activityType.Assembly;
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments, System.Environment.SpecialFolderOption.DoNotVerify));
            StartNow(new Intent(Application.Context, activityType));
            return CurrentActivity;
        }

        public static void RunUntilIdle() => Looper.RunUntilIdle();

        public static void RunFor(TimeSpan time) => Looper.RunUntil(() => false, time);

        public static bool RunUntil(Func<bool> condition, TimeSpan timeout) => Looper.RunUntil(condition, timeout);

        public static void Tap(View view, float x, float y)
        {
            Touch(view, MotionEventActions.Down, x, y);
            Touch(view, MotionEventActions.Up, x, y);
        }

        /// <summary>A touch event on the view, one x, y pair per finger; true if something handled it.</summary>
        public static bool Touch(View view, MotionEventActions action, params float[] xy)
        {
            MotionEvent e = new MotionEvent(view, action, xy.Where((v, i) => i % 2 == 0).ToArray(), xy.Where((v, i) => i % 2 == 1).ToArray());
            Activity activity = CurrentActivity;
            return activity != null && view.Root == activity.Decor ? activity.DispatchTouchEvent(e) : view.DispatchTouchEvent(e);
        }

        public static void PressBack()
        {
            object[] shown = Locked(() => overlays.ToArray());
            for (int i = shown.Length - 1; i >= 0; i--)
            {
                switch (shown[i])
                {
                    case PopupWindow window when window.IsShowing:
                        window.Dismiss();
                        return;
                    case PopupMenu menu when PopupMenus.Contains(menu):
                        menu.Dismiss();
                        return;
                    case Dialog dialog when dialog.IsShowing:
                        dialog.PressBack();
                        return;
                }
            }
            CurrentActivity?.OnBackPressed();
        }

        #region The stand-in's side
        internal static void Record(string toast) => Locked(() => { toasts.Add(toast); return 0; });

        internal static void Record(Dialog dialog)
        {
            Locked(() =>
            {
                if (!dialogs.Contains(dialog)) dialogs.Add(dialog);
                overlays.Add(dialog);
                return 0;
            });
            ScheduleFrame();
        }

        internal static void Record(PopupWindow window)
        {
            Locked(() =>
            {
                if (!popupWindows.Contains(window)) popupWindows.Add(window);
                overlays.Add(window);
                return 0;
            });
            ScheduleFrame();
        }

        internal static void Record(PopupMenu menu, bool open)
        {
            Locked(() =>
            {
                popupMenus.Remove(menu);
                if (open)
                {
                    popupMenus.Add(menu);
                    overlays.Add(menu);
                }
                return 0;
            });
        }

        internal static bool IsStarted(Activity activity) => Locked(() => activities.Contains(activity));

        internal static IEnumerable<Activity> ActivitiesUpTo(Activity activity) => Locked(() => activities.Take(activities.IndexOf(activity) + 1).ToArray());

        /// <summary>Starts the app's activity the intent names, on the looper; records an intent for another app and,
        /// when a result is asked for, answers it as the file chooser.</summary>
        internal static void Start(Intent intent, Activity from, int requestCode)
        {
            if (intent.ComponentType != null)
            {
                Looper.Post(() => StartNow(intent), 0);
                return;
            }
            Locked(() => { intents.Add(intent); return 0; });
            if (requestCode < 0 || from == null) return;

            Intent answer = null;
            if (FileChooserAnswer != null)
            {
                answer = new Intent { Data = new Android.Net.Uri("file://" + System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, FileChooserAnswer)) };
            }
            Looper.Post(() =>
            {
                from.PerformPause();
                from.PerformActivityResult(requestCode, answer != null ? Result.Ok : Result.Canceled, answer);
                from.PerformResume();
            }, 0);
        }

        private static void StartNow(Intent intent)
        {
            Activity top = CurrentActivity;
            if (top != null && top.IsResumed) top.PerformPause();
            Activity activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            Locked(() => { activities.Add(activity); return 0; });
            activity.PerformCreate();
            activity.PerformResume();
        }

        internal static void FinishNow(Activity activity)
        {
            if (!IsStarted(activity)) return;
            bool wasTop = activity == CurrentActivity;
            if (activity.IsResumed) activity.PerformPause();
            Locked(() => activities.Remove(activity));
            Activity next = CurrentActivity;
            if (wasTop && next != null && !next.IsFinishing && !next.IsResumed) next.PerformResume();
            activity.PerformDestroy();
            ScheduleFrame();
        }

        /// <summary>Draws, on the looper, the views invalidated since the last frame in the windows showing.</summary>
        internal static void ScheduleFrame()
        {
            lock (Gate)
            {
                if (framePending) return;
                framePending = true;
            }
            Looper.Post(DrawFrame, 0);
        }

        private static void DrawFrame()
        {
            lock (Gate) framePending = false;
            List<View> windows = new List<View>();
            Activity activity = CurrentActivity;
            if (activity != null) windows.Add(activity.Decor);
            windows.AddRange(Dialogs.Where(d => d.IsShowing).Select(d => d.Decor));
            windows.AddRange(PopupWindows.Where(w => w.IsShowing).Select(w => w.ContentView.Root));
            foreach (View window in windows) Draw(window);
        }

        private static void Draw(View view)
        {
            if (view.Visibility != ViewStates.Visible) return;
            if (view.Dirty)
            {
                view.Dirty = false;
                MethodInfo onDraw = view.GetType().GetMethod("OnDraw", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Canvas) }, null);
                if (onDraw.DeclaringType != typeof(View) && view.Width > 0 && view.Height > 0)
                {
                    using (Bitmap bitmap = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888))
                    using (Canvas canvas = new Canvas(bitmap))
                    {
                        view.PerformDraw(canvas);
                    }
                }
            }
            if (view is ViewGroup group)
            {
                foreach (View child in group.Children) Draw(child);
            }
        }

        private static T Locked<T>(Func<T> read)
        {
            lock (Gate) return read();
        }
        #endregion
    }
}
