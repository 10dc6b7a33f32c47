using System;
using Android.App;
using Android.Views;
using Android.Widget;

namespace BeamAnalysisGlobal
{
    /// <summary>
    /// Builds the styled controls of the app's dialogs.
    /// </summary>
    internal static class ButtonStyleLibrary
    {
        /// <summary>
        /// Adds to Root a row of Title and its control: a Spinner for "Loadcase", else an EditText. The control is the
        /// row's second child.
        /// </summary>
        public static LinearLayout CreateControlPanel(Activity Parent, string Title, int Padding, ViewGroup Root)
        {
            LinearLayout Panel = new LinearLayout(Parent);
            Panel.Orientation = Orientation.Horizontal;
            Panel.SetPadding(Padding, Padding, Padding, Padding);

            TextView Label = new TextView(Parent);
            Label.Text = Title;
            Panel.AddView(Label);
            Panel.AddView(Title == "Loadcase" ? new Spinner(Parent) : (View)new EditText(Parent));

            Root.AddView(Panel);
            return Panel;
        }

        /// <summary>
        /// A faint button showing Title, which runs OnClick when tapped.
        /// </summary>
        public static View CreateFaintedButton(Activity Parent, string Title, EventHandler OnClick, int Padding)
        {
            Button FaintedButton = new Button(Parent);
            FaintedButton.Text = Title;
            FaintedButton.Alpha = 0.7f;
            FaintedButton.SetPadding(Padding, Padding, Padding, Padding);
            FaintedButton.Click += OnClick;
            return FaintedButton;
        }
    }
}
