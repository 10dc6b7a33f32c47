// Stands in for Android.Widget.IExpandableListAdapter: groups of rows for an ExpandableListView.
using Android.Views;

namespace Android.Widget
{
    public interface IExpandableListAdapter
    {
        int GroupCount { get; }

        int GetChildrenCount(int groupPosition);

        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
    }
}
