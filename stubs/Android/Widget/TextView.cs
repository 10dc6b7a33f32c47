// Stands in for Android.Widget.TextView: shows text. Setting Text raises AfterTextChanged, as any edit does on a device.
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text = "";

        public TextView(Context context) : base(context) { }

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }

        public string Hint { get; set; }

        public void SetText(ICharSequence text, BufferType type) => Text = text?.ToString();

        /// <summary>
        /// The color is dropped here, unlike Android, which redraws the text in it.
        /// </summary>
        public void SetTextColor(Color color) { }

        public Typeface Typeface { get; set; }

        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);

        public sealed class BufferType : Java.Lang.Object
        {
            private BufferType() { }

            public static BufferType Spannable { get; } = new BufferType();
        }
    }
}
