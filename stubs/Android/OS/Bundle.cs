// Stands in for Android.OS.Bundle: the saved state handed to activities and fragments.
namespace Android.OS
{
    public sealed class Bundle : BaseBundle
    {
        public bool GetBoolean(string key) => Values.TryGetValue(key, out object value) && value is bool b && b;

        public void PutBoolean(string key, bool value) => Values[key] = value;
    }
}
