// Stands in for Android.Widget.AbsSpinner: shows the selected item of its adapter. As on a device, ItemSelected is
// raised at the next layout pass (the next looper turn) when the selection differs from the one last reported:
// so once for the first item after the adapter is set, and after each SetSelection that changes it.
using Android.Content;
using Android.OS;

namespace Android.Widget
{
    public abstract class AbsSpinner : AdapterView
    {
        private int reportedPosition = -1;

        protected AbsSpinner(Context context) : base(context) { }

        public ISpinnerAdapter Adapter
        {
            get { return (ISpinnerAdapter)Source; }
            set
            {
                SelectedItemPosition = -1;
                reportedPosition = -1;
                Source = value;
            }
        }

        /// <summary>Selects the item; a position outside the adapter's items is ignored.</summary>
        public void SetSelection(int position)
        {
            if (Source == null || position < 0 || position >= Source.Count) return;
            SelectedItemPosition = position;
            Populate();
        }

        internal override void Populate()
        {
            RemoveAllViews();
            int count = Source == null ? 0 : Source.Count;
            SelectedItemPosition = count == 0 ? -1 : System.Math.Max(0, System.Math.Min(SelectedItemPosition, count - 1));
            if (SelectedItemPosition >= 0) AddView(Source.GetView(SelectedItemPosition, null, this));
            Looper.Post(ReportSelection, 0);
        }

        private void ReportSelection()
        {
            if (SelectedItemPosition == reportedPosition) return;
            reportedPosition = SelectedItemPosition;
            if (reportedPosition >= 0) OnItemSelected(GetChildAt(0), reportedPosition);
        }
    }
}
