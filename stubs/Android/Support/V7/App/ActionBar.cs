// Stands in for Android.Support.V7.App.ActionBar: the title bar of an activity (over its toolbar).
using Android.Runtime;

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar() { }

        public string Title { get; set; }

        public void SetTitle(int resId) => Title = AppResources.Text("@string/" + AppResources.Name("String", resId));

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }

        public void SetDisplayShowHomeEnabled(bool showHome) { }

        public void SetHomeButtonEnabled(bool enabled) { }
    }
}
