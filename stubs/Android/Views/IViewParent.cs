// Stands in for Android.Views.IViewParent: what holds a view (a ViewGroup).
namespace Android.Views
{
    public interface IViewParent
    {
    }
}
