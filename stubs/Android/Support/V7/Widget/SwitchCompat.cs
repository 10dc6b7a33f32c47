// Stands in for Android.Support.V7.Widget.SwitchCompat: an on/off switch.
using Android.Content;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
    }
}
