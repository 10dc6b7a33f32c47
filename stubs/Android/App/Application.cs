// Stands in for Android.App.Application: the app's process-wide context.
using Android.Content;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        private Application() { }

        public static Context Context { get; } = new Application();
    }
}
