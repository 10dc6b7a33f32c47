// Stands in for Android.Widget.IListAdapter: an adapter for a ListView.
namespace Android.Widget
{
    public interface IListAdapter : IAdapter
    {
    }
}
