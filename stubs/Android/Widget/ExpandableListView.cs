// Stands in for Android.Widget.ExpandableListView: shows a row per group and, under an expanded group, a row per
// child; clicking a group row expands or collapses it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class ExpandableListView : ListView
    {
        private readonly HashSet<int> expanded = new HashSet<int>();
        private IExpandableListAdapter groups;

        public ExpandableListView(Context context) : base(context) { }

        public event EventHandler<GroupExpandEventArgs> GroupExpand;
        public event EventHandler<GroupCollapseEventArgs> GroupCollapse;

        public void SetAdapter(IExpandableListAdapter adapter)
        {
            groups = adapter;
            expanded.Clear();
            Populate();
        }

        public bool ExpandGroup(int groupPosition)
        {
            if (!expanded.Add(groupPosition)) return false;
            Populate();
            GroupExpand?.Invoke(this, new GroupExpandEventArgs(groupPosition));
            return true;
        }

        public bool CollapseGroup(int groupPosition)
        {
            if (!expanded.Remove(groupPosition)) return false;
            Populate();
            GroupCollapse?.Invoke(this, new GroupCollapseEventArgs(groupPosition));
            return true;
        }

        /// <summary>
        /// Rows are rebuilt on a new adapter, expand or collapse, but not when the adapter's data
        /// changes.
        /// </summary>
        internal override void Populate()
        {
            if (groups == null)
            {
                base.Populate();
                return;
            }
            RemoveAllViews();
            for (int group = 0; group < groups.GroupCount; group++)
            {
                int position = group;
                View row = groups.GetGroupView(position, expanded.Contains(position), null, this);
                row.DefaultClick = () => { if (!CollapseGroup(position)) ExpandGroup(position); };
                AddView(row);
                int children = expanded.Contains(position) ? groups.GetChildrenCount(position) : 0;
                for (int child = 0; child < children; child++)
                {
                    // Child rows get no click action here, so tapping one raises nothing, unlike
                    // Android's child-click listener.
                    AddView(groups.GetChildView(position, child, child == children - 1, null, this));
                }
            }
        }

        public class GroupExpandEventArgs : EventArgs
        {
            internal GroupExpandEventArgs(int groupPosition) { GroupPosition = groupPosition; }

            public int GroupPosition { get; }
        }

        public class GroupCollapseEventArgs : EventArgs
        {
            internal GroupCollapseEventArgs(int groupPosition) { GroupPosition = groupPosition; }

            public int GroupPosition { get; }
        }
    }
}
