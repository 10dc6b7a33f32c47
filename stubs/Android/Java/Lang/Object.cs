// Stands in for Java.Lang.Object: the base of every Java-side object the app handles (views, fragments,
// adapters' items, tags). A string converts to one implicitly, as a Java string.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public static implicit operator Object(string value)
        {
            return value == null ? null : new String(value);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Frees what the object holds; nothing here, overridden where there is something to free.</summary>
        protected virtual void Dispose(bool disposing) { }
    }
}
