// Stands in for Android.OS.BaseBundle: a map of named values (the base of Bundle).
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// Keeps each value under its key in one dictionary; a Put replaces any earlier value under
    /// that key.
    /// </summary>
    public abstract class BaseBundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public int GetInt(string key) => GetInt(key, 0);

        public int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;

        public string GetString(string key) => GetString(key, null);

        public string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;

        public void PutInt(string key, int value) => Values[key] = value;

        public void PutString(string key, string value) => Values[key] = value;
    }
}
