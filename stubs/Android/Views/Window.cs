// Stands in for Android.Views.Window: an activity's or dialog's window settings; nothing to lay out here.
namespace Android.Views
{
    public sealed class Window : Java.Lang.Object
    {
        internal Window(View decorView) { DecorView = decorView; }

        /// <summary>The window's top view, holding all it shows.</summary>
        public View DecorView { get; }

        public void SetLayout(int width, int height) { }

        public void SetSoftInputMode(SoftInput mode) { }
    }
}
