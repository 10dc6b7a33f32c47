/*
 * Feeds an array of Color items to a spinner, inflating each row from color_spin_list with the
 * colour's name and a swatch in its background. When the adapter is growable, position 0 shows the
 * add-new caption and hides the swatch container. That caption takes the place of array item 0
 * rather than adding a row. Update swaps in a new array and notifies the spinner so it redraws.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace BeamAnalysisGlobal
{
    public class ColorArrayAdapter : BaseAdapter
    {
        private bool _IsGrowable = default( bool );
        private Context _Context = default( Context );
        private Color[] _Items = default( Color[] );
        private string _AddNewCaption = "<Create New>";

        public ColorArrayAdapter(Context Context, Color[] Items, bool IsGrowable = false, string AddNewCaption = "<Create New>")
        {
            _Context = Context;
            _Items = Items;
            _IsGrowable = IsGrowable;
            _AddNewCaption = AddNewCaption;
        }

        public void Update(Color[] UpdatedItems)
        {
            _Items = UpdatedItems;
            NotifyDataSetChanged();
        }

        #region Inherited
        public override int Count
        {
            get 
            { 
                // Equals the array length in both modes, so a growable list needs a slot at index
                // 0 for the caption row.
                return _Items.Length;
            }
        }

        public override Java.Lang.Object GetItem(int Position)
        {
            // Color derives from Java.Lang.Object, so the item is returned as it is, without
            // conversion.
            Java.Lang.Object LanguageObject = _Items[Position];

            return LanguageObject;
        }

        public override long GetItemId(int Position)
        {
            // The id is just the position, so ids shift when Update replaces the array.
            return Position;
        }

        public override View GetView(int Position, View ConvertView, ViewGroup Parent)
        {
            // The recycled view is discarded, and the closed spinner inflates a fresh row on each
            // call.
            ConvertView = null;
            ConvertView = ((LayoutInflater)_Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.color_spin_list, Parent, false);

            LinearLayout IndentLayout = ConvertView.FindViewById<LinearLayout>(Resource.Id.layIndent);
            // Gone in the closed spinner, but Invisible in the drop-down list, so there the indent
            // keeps its space.
            IndentLayout.Visibility = ViewStates.Gone;

            TextView ItemName = ConvertView.FindViewById<TextView>(Resource.Id.tvItemName);
            LinearLayout ItemView = ConvertView.FindViewById<LinearLayout>(Resource.Id.layItemView);
            LinearLayout ItemContainer = ConvertView.FindViewById<LinearLayout>(Resource.Id.itemcontainer);

            // For example, with IsGrowable true, position 0 shows "<Create New>" and position 1
            // shows _Items[1].Name over its colour.
            if ((Position == 0) && _IsGrowable)
            {
                ItemName.Text = _AddNewCaption;
                ItemContainer.Visibility = ViewStates.Gone; 
            }
            else
            {
                ItemName.Text = _Items[Position].Name;
                ItemView.SetBackgroundColor(_Items[Position].Value);

                ItemContainer.Visibility = ViewStates.Visible;  
            }

            return ConvertView;
        }

        public override View GetDropDownView (int Position, View ConvertView, ViewGroup Parent)
        {
            // The drop-down list reuses a recycled row when given one, and resets every field it
            // uses.
            if (ConvertView == null)
            {
                ConvertView = ((LayoutInflater)_Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.color_spin_list, Parent, false);
            }

            LinearLayout IndentLayout = ConvertView.FindViewById<LinearLayout>(Resource.Id.layIndent);
            IndentLayout.Visibility = ViewStates.Invisible;

            TextView ItemName = ConvertView.FindViewById<TextView>(Resource.Id.tvItemName);
            LinearLayout ItemView = ConvertView.FindViewById<LinearLayout>(Resource.Id.layItemView);
            LinearLayout ItemContainer = ConvertView.FindViewById<LinearLayout>(Resource.Id.itemcontainer);

            if ((Position == 0) && _IsGrowable)
            {
                ItemName.Text = _AddNewCaption;
                ItemContainer.Visibility = ViewStates.Gone;
            }
            else
            {
                ItemName.Text = _Items[Position].Name;
                ItemView.SetBackgroundColor(_Items[Position].Value);

                ItemContainer.Visibility = ViewStates.Visible;
            }

            return ConvertView;
        }
        #endregion
    }
}
