// Stands in for Android.App.Activity: a screen of the app, with its view tree and lifecycle. Activities are started
// and finished on the looper (see Host): started, an activity runs OnCreate, OnResume and OnPostResume, then
// OnCreateOptionsMenu; finished, OnPause and OnDestroy.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public class Activity : ContextWrapper
    {
        public Activity()
        {
            Decor = new DecorView(this, () => Host.IsStarted(this));
        }

        internal DecorView Decor { get; }

        private Window window;

        internal bool IsResumed { get; private set; }

        internal bool IsFinishing { get; private set; }

        /// <summary>The menu made by OnCreateOptionsMenu when the activity first resumed.</summary>
        internal IMenu OptionsMenu { get; private set; }

        public Intent Intent { get; set; }

        public Window Window => window ??= new Window(Decor);

        public View CurrentFocus => Decor.FocusedDescendant;

        public MenuInflater MenuInflater => new MenuInflater();

        public void SetContentView(int layoutResID)
        {
            Decor.RemoveAllViews();
            new LayoutInflater(this).Inflate(layoutResID, Decor, true);
        }

        public T FindViewById<T>(int id) where T : View => Decor.FindViewById<T>(id);

        /// <summary>Runs the action now on the UI thread, else puts it on the looper.</summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.IsUiThread) action();
            else Looper.Post(action, 0);
        }

        public void Finish()
        {
            IsFinishing = true;
            Looper.Post(() => Host.FinishNow(this), 0);
        }

        /// <summary>Finishes this activity and those below it.</summary>
        public void FinishAffinity()
        {
            foreach (Activity activity in Host.ActivitiesUpTo(this).Reverse()) activity.Finish();
        }

        /// <summary>Answered as a person tapping Allow: every permission granted, on the looper.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Looper.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()), 0);
        }

        /// <summary>Starts an activity of the app; an intent for another app is recorded in Host.Intents and answered
        /// as the file chooser (see Host.FileChooserAnswer).</summary>
        public void StartActivityForResult(Intent intent, int requestCode) => Host.Start(intent, this, requestCode);

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnResume() { }

        protected virtual void OnPostResume() { }

        protected virtual void OnPause() { }

        protected virtual void OnDestroy() { }

        protected virtual void OnSaveInstanceState(Bundle outState) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        /// <summary>A touch on the activity's window goes to the view it lands on.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev) => ev.Target.DispatchTouchEvent(ev);

        /// <summary>Runs after OnCreate (fragments get their views).</summary>
        internal virtual void OnCreated() { }

        internal void PerformCreate()
        {
            OnCreate(null);
            OnCreated();
        }

        internal void PerformResume()
        {
            IsResumed = true;
            OnResume();
            OnPostResume();
            if (OptionsMenu == null)
            {
                OptionsMenu = new MenuBuilder(OnOptionsItemSelected);
                OnCreateOptionsMenu(OptionsMenu);
            }
        }

        internal void PerformPause()
        {
            IsResumed = false;
            OnPause();
        }

        internal void PerformDestroy() => OnDestroy();

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }
}
