using System;
using Android.App;
using Android.Views;
using Android.Widget;

namespace BeamAnalysisGlobal
{
    internal static partial class Database
    {
        /// <summary>
        /// A field showing one value, added to Root in a row under its Title, with the unit as its hint and an
        /// optional note after it.
        /// </summary>
        public class KeyValueField : EditText
        {
            public KeyValueField(Activity Parent, ViewGroup Root, string Title, Units.Quantities Quantity, EventHandler OnClick, string Suffix = "")
                : this(Parent, Root, Title, Settings.GetQuantityFormatter().Symbol(Quantity), OnClick, Suffix) { }

            public KeyValueField(Activity Parent, ViewGroup Root, string Title, string Unit, EventHandler OnClick, string Suffix = "") : base(Parent)
            {
                LinearLayout Row = new LinearLayout(Parent);
                Row.Orientation = Orientation.Horizontal;

                TextView Label = new TextView(Parent);
                Label.Text = Title;
                Row.AddView(Label);

                Hint = Unit;
                if (OnClick != null) Click += OnClick;
                Row.AddView(this);

                if (Suffix != "")
                {
                    TextView Note = new TextView(Parent);
                    Note.Text = Suffix;
                    Row.AddView(Note);
                }
                Root.AddView(Row);
            }
        }
    }
}
