// Stands in for Android.App.AlertDialog: a dialog with a title, a view and up to three buttons. Clicking a button
// runs its SetButton handler and dismisses the dialog, unless Click handlers were added to GetButton(...) after Show:
// those then run instead.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Builds a dialog whose view sits above a bar of buttons, made once on the first Show in
    /// positive, negative, neutral order; each button's default click runs its SetButton handler
    /// and then dismisses the dialog.
    /// </summary>
    public class AlertDialog : Dialog
    {
        private static readonly int[] ButtonOrder = { (int)DialogButtonType.Positive, (int)DialogButtonType.Negative, (int)DialogButtonType.Neutral };

        private readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> buttonSettings = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        private readonly Dictionary<int, Button> buttons = new Dictionary<int, Button>();
        private View view;

        protected AlertDialog(Context context) : base(context) { }

        public void SetView(View view) => this.view = view;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttonSettings[whichButton] = (text, handler);

        /// <summary>Sets the positive button.</summary>
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Positive, text, handler);

        /// <summary>The button, once the dialog has been shown; else null.</summary>
        public Button GetButton(int whichButton) => buttons.TryGetValue(whichButton, out Button button) ? button : null;

        internal override void OnCreate()
        {
            if (view != null) Decor.AddView(view);
            LinearLayout buttonBar = new LinearLayout(Context);
            foreach (int which in ButtonOrder)
            {
                if (!buttonSettings.TryGetValue(which, out var setting)) continue;
                Button button = new Button(Context) { Text = setting.Text };
                button.DefaultClick = () =>
                {
                    setting.Handler?.Invoke(this, new DialogClickEventArgs(which));
                    Dismiss();
                };
                buttons[which] = button;
                buttonBar.AddView(button);
            }
            Decor.AddView(buttonBar);
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context context;
            private string title;
            private View view;
            private bool cancelable = true;
            private (string Text, EventHandler<DialogClickEventArgs> Handler)? positiveButton;
            private (string Text, EventHandler<DialogClickEventArgs> Handler)? negativeButton;

            public Builder(Context context) { this.context = context; }

            /// <summary>
            /// The theme id is ignored in this stub, unlike Android, which styles the dialog with
            /// that theme.
            /// </summary>
            public Builder(Context context, int themeResId) { this.context = context; }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetView(View view)
            {
                this.view = view;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                positiveButton = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                negativeButton = (text, handler);
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                this.cancelable = cancelable;
                return this;
            }

            public AlertDialog Create()
            {
                AlertDialog dialog = new AlertDialog(context);
                dialog.SetTitle(title);
                dialog.SetView(view);
                dialog.SetCancelable(cancelable);
                if (positiveButton.HasValue) dialog.SetButton((int)DialogButtonType.Positive, positiveButton.Value.Text, positiveButton.Value.Handler);
                if (negativeButton.HasValue) dialog.SetButton((int)DialogButtonType.Negative, negativeButton.Value.Text, negativeButton.Value.Handler);
                return dialog;
            }
        }
    }
}
