using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Widget;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region List Adapters
        /// <summary>
        /// Makes a spinner adapter listing Items (in alphabetical order when Sorted, else in their
        /// own order, so positions match Items); with DropDown its drop-down rows take the drop-down style.
        /// </summary>
        public static ArrayAdapter ListAdapter(Context Parent, List<string> Items, bool Sorted, bool DropDown)
        {
            ArrayAdapter Adapter = new ArrayAdapter(Parent, Resource.Layout.global_SpinnerStyle, Sorted ? Items.OrderBy(Item => Item).ToList() : Items);
            if (DropDown)
            {
                Adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            }

            return Adapter;
        }
        #endregion
    }
}
