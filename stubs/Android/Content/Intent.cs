// Stands in for Android.Content.Intent: a request to start an activity of the app (by type) or to have another app
// act (by action: e-mail, viewer, file chooser), with extras.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        internal Intent() { }

        public Intent(Context packageContext, Type type) { ComponentType = type; }

        public Intent(string action) { Action = action; }

        /// <summary>The app's activity class the intent starts; null for an intent to another app.</summary>
        internal Type ComponentType { get; }

        public string Action { get; }

        public Android.Net.Uri Data { get; internal set; }

        public Intent PutExtra(string name, bool value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, string value) => Put(name, value);

        public bool GetBooleanExtra(string name, bool defaultValue) => Extras.TryGetValue(name, out object value) && value is bool b ? b : defaultValue;

        public int GetIntExtra(string name, int defaultValue) => Extras.TryGetValue(name, out object value) && value is int i ? i : defaultValue;

        public string GetStringExtra(string name) => Extras.TryGetValue(name, out object value) ? value as string : null;

        private Intent Put(string name, object value)
        {
            Extras[name] = value;
            return this;
        }
    }
}
