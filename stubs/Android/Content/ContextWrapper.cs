// Stands in for Android.Content.ContextWrapper: the base of activities and of the application.
namespace Android.Content
{
    public class ContextWrapper : Context
    {
    }
}
