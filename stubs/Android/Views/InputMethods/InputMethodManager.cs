// Stands in for Android.Views.InputMethods.InputMethodManager: the on-screen keyboard, which is never shown here.
using Android.OS;

namespace Android.Views.InputMethods
{
    public sealed class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }

        /// <summary>False: no keyboard was shown to hide.</summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}
