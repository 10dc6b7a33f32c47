// Stands in for Android.Widget.EditText: a text field a person types into; a tap gives it the focus.
using Android.Content;

namespace Android.Widget
{
    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        internal override bool FocusableInTouchMode => true;
    }
}
