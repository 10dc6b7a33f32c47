/*
 * Feeds a list view with one vertical row per Setting: a bold title, the value and the subtitle.
 * Rows are built in code on first use and reused after, and each row's Tag is set to its setting's
 * Key so a row can be matched back to its setting. The adapter keeps the list it was given;
 * GetItem returns a title and ids are positions.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        /// <summary>
        /// Lists the settings of one category, a row each: the title, the value (body_title) and the subtitle. Each
        /// row's Tag holds its setting's Key.
        /// </summary>
        public class SectionBodyAdapter : BaseAdapter
        {
            private Context _Context = default(Context);
            private List<Setting> _Items = default(List<Setting>);

            public SectionBodyAdapter(Context Context, List<Setting> Items)
            {
                _Context = Context;
                _Items = Items;
            }

            #region Inherited
            public override int Count
            {
                get
                {
                    return _Items.Count;
                }
            }

            public override Java.Lang.Object GetItem(int Position)
            {
                return _Items[Position].Title;
            }

            /// <summary>
            /// Ids are only positions, so the same setting gets a new id if the list is reordered.
            /// </summary>
            public override long GetItemId(int Position)
            {
                return Position;
            }

            public override View GetView(int Position, View ConvertView, ViewGroup Parent)
            {
                // A recycled view is reused only when it is a LinearLayout; null or any other view
                // gets a fresh row.
                LinearLayout Row = ConvertView as LinearLayout;
                if (Row == null)
                {
                    Row = new LinearLayout(_Context);
                    Row.Orientation = Orientation.Vertical;
                    Row.AddView(new TextView(_Context));
                    // The setters below fill children 0, 1 and 2 by position, so this order must
                    // stay; body_title lets the value view be found by id.
                    Row.AddView(new TextView(_Context) { Id = Resource.Id.body_title });
                    Row.AddView(new TextView(_Context));
                }
                Setting Item = _Items[Position];

                ((TextView)Row.GetChildAt(0)).Text = Item.Title;
                ((TextView)Row.GetChildAt(0)).SetTypeface(null, TypefaceStyle.Bold);
                ((TextView)Row.GetChildAt(1)).Text = Item.Value;
                ((TextView)Row.GetChildAt(2)).Text = Item.SubTitle;
                // Set on every call, since a reused row still carries the Key of the setting it
                // last showed.
                Row.Tag = Item.Key;

                return Row;
            }
            #endregion
        }
    }
}
