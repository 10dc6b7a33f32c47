// Stands in for Android.Content.Intent: a request to start an activity of the app (by type) or to have another app
// act (by action: e-mail, viewer, file chooser), with extras.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionCreateDocument = "android.intent.action.CREATE_DOCUMENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        internal Intent() { }

        public Intent(Context packageContext, Type type) { ComponentType = type; }

        public Intent(string action) { Action = action; }

        public Intent(string action, Android.Net.Uri uri) : this(action) { Data = uri; }

        /// <summary>A chooser of the apps that can act on the target intent (kept in the ExtraIntent extra), titled
        /// title.</summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).PutExtra(ExtraTitle, title).Put(ExtraIntent, target);
        }

        /// <summary>The app's activity class the intent starts; null for an intent to another app.</summary>
        internal Type ComponentType { get; }

        public string Action { get; }

        public Android.Net.Uri Data { get; internal set; }

        /// <summary>The MIME type of the data asked for or given.</summary>
        public string Type { get; private set; }

        public ICollection<string> Categories { get; } = new List<string>();

        public ActivityFlags Flags { get; private set; }

        public Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public Intent PutExtra(string name, bool value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, string value) => Put(name, value);

        public bool GetBooleanExtra(string name, bool defaultValue) => Extras.TryGetValue(name, out object value) && value is bool b ? b : defaultValue;

        public int GetIntExtra(string name, int defaultValue) => Extras.TryGetValue(name, out object value) && value is int i ? i : defaultValue;

        public string GetStringExtra(string name) => Extras.TryGetValue(name, out object value) ? value as string : null;

        public string[] GetStringArrayExtra(string name) => Extras.TryGetValue(name, out object value) ? value as string[] : null;

        /// <summary>An object extra, such as a chooser's target intent (ExtraIntent).</summary>
        public Java.Lang.Object GetParcelableExtra(string name) => Extras.TryGetValue(name, out object value) ? value as Java.Lang.Object : null;

        /// <summary>The intent as Android writes it (action, data, type), with its extras.</summary>
        public override string ToString() => "Intent { act=" + Action + (Data == null ? "" : " dat=" + Data) + (Type == null ? "" : " typ=" + Type)
            + string.Concat(Extras.Select(e => " " + e.Key + "=" + (e.Value is string[] items ? string.Join(",", items) : e.Value))) + " }";

        private Intent Put(string name, object value)
        {
            Extras[name] = value;
            return this;
        }
    }
}
